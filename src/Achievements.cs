/*
 * Tracks achievements by unlocking them through the Steamworks user stats API and mirroring
 * unlocks made this session in a static list. Each enum value's name is passed as the Steam
 * achievement identifier, so renaming a value changes which Steam achievement it refers to. All
 * Steam calls are skipped when SteamManager is not initialized.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Achievements
{
    public enum Type
    {
        backlogasaurus,
        basics,
        bettertogether,
        bigmoney,
        boss1,
        boss2,
        boss3,
        boss4,
        casual,
        chunky,
        coinosaur,
        combonaut,
        dribble,
        heads,
        ocdinosaur,
        fatstacks,
        fedrex,
        frontin,
        happyfamily,
        master,
        masterone,
        masterall,
        masterfighter,
        normal,
        nojumper,
        nothinspecial,
        speedpong,
        rexbox,
        pompeii,
        poweroftower,
        proper,
        quickshooting,
        ragequit,
        rekt,
        savage,
        scrollcut,
        shopaholic,
        shortcut,
        skillshot,
        skins,
        snowplow,
        spitfire,
        stayput,
        streams,
        shoes,
        tristar,
        turbosaur,
        trycera,
        wrecks,
        ragemaster,
        seedslam,
        speedmaster,
        rexinpiece,
        targetpractice,
        threepointer
    }

    /// <summary>
    /// Holds types unlocked through Submit since startup or the last Clear; Submit checks
    /// HasCompleted first, so a type is listed at most once.
    /// </summary>
    public static List<Type> completed = new List<Type>();

    /// <summary>
    /// Resets every achievement the Steam user currently has, then empties the local list; without
    /// Steam neither step happens.
    /// </summary>
    public static void Clear()
    {
        if (SteamManager.Initialized)
        {
            Array values = Enum.GetValues(typeof(Type));

            foreach (object val in values)
            {
                var result = false;
                var success = Steamworks.SteamUserStats.GetAchievement(val.ToString(), out result);
                if (result == true)
                {
                    Steamworks.SteamUserStats.ClearAchievement(val.ToString());
                }
            }

            completed.Clear();
        }
    }

    /// <summary>
    /// Unlocks and stores stats only when Steam reports the achievement as not yet achieved; if
    /// Steam already has it, the local list is left unchanged.
    /// </summary>
    public static void Submit(Type type)
    {
        var data = Seltemex.JumpJetRex.AppManager.SaveData;

        if (SteamManager.Initialized)
        {
            var isAchieved = false;
            var success = Steamworks.SteamUserStats.GetAchievement(type.ToString(), out isAchieved);

            if (!isAchieved)
            {
                Steamworks.SteamUserStats.SetAchievement(type.ToString());
                Steamworks.SteamUserStats.StoreStats();

                if (!HasCompleted(type))
                {
                    completed.Add(type);
                }
            }
        }
    }

    public static bool HasCompleted(Type type)
    {
        return completed.Contains(type);
    }
}
