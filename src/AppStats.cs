/*
 * Serializable lifetime counters for sessions, deaths, kills, store purchases and spending,
 * retries and player moves; it only holds integer fields and has no methods.
 */
using System;
using UnityEngine;

[System.Serializable]
public class AppStats
{
    public int numStarts;
    public int numDeaths;
    public int numRobosKilled;
    public int numGamesStarted;
    public int numStarsCollected;

    public int numHeadsPurchased;
    public int numBodiesPurchased;
    public int numJetsPurchased;
    public int numBootsPurchased;
    public int numCoinsSpent;
    public int numRetries;

    public int numJumps;
    public int numDrops;
    public int numDashes;
    public int numRockets;
}
