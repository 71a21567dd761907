using System.Collections.Generic;
using UnityEngine;

using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;


/// <summary>
/// Get The Cookie: cookies held by a player count for nothing until fed to the pig; dying drops
/// them all for others to pick up.
/// </summary>
public class PvP_GetTheCookieManager : GameBehavior {

    PvPGameManager manager;

    Dictionary<PlayerScript, PvPCookieCounterGui> counterByPlayer;
    Dictionary<PlayerScript, List<CookieCoinScript>> cookiesByPlayer;

    CookieCoinScript[] cookies;

    public PvPCookieCounterGui cookieCounter;
    public PvPCookieDropScript cookieDrop;

    int coinCooldown = 5;

    [Space(10f)]
    public int targetScore = -1;

    void Awake() {
        manager = FindObjectOfType<PvPGameManager>();
        manager.gameCompleted += OnGameComplete;

        cookies = FindObjectsOfType<CookieCoinScript>();

        cookiesByPlayer = new Dictionary<PlayerScript, List<CookieCoinScript>>();
        counterByPlayer = new Dictionary<PlayerScript, PvPCookieCounterGui>();

        cookieCounter.gameObject.SetActive(false);
        cookieDrop.gameObject.SetActive(false);
    }

    public int NumCookies(PlayerScript player) {
        // Throws for a player not added in Start, so only call this after Start has run.
        return cookiesByPlayer[player].Count;
    }

    /// <summary>
    /// Feed a given player's cookies to the pig. Returns points earned from feeding
    /// </summary>
    /// <param name="player">Player to feed</param>
    internal int FeedPig(PlayerScript player) {
        // This is the live list, so clearing it below empties the player's hand.
        List<CookieCoinScript> cookies = cookiesByPlayer[player];
        int points = cookies.Count;

        if(points > 0) {
            manager.AddPoints(player, points);

            foreach(CookieCoinScript cookie in cookies) {
                // Runs before Clear so every fed cookie is sent back into the level, after its
                // cooldown.
                cookie.DelayedRespawn();
            }

            cookies.Clear();
        }

        return points;
    }

    void Start() {
        
        manager.StartGame("Get The Cookie", -1, targetScore);

        // Set all cookies to have 5 second cooldown
        foreach(CookieCoinScript coin in cookies) {
            coin.respawnDelay = coinCooldown;
            coin.collected += OnCookieCollected;
        }

        // Go through and create one cookie GUI per player
        foreach(PlayerScript player in AppManager.Players.instances) {

            // Listen to whenever a player has died so that we can drop their cookies for other players to collect
            player.actions.killed += (_player, killer) => {

                if(cookiesByPlayer[_player].Count > 0) {
                    // The drop gets a copy of the list, because the player's own list is cleared
                    // right after.
                    PvPCookieDropScript drop = Clone<PvPCookieDropScript>(cookieDrop);
                    drop.Pos = _player.Pos;
                    drop.Cookies = new List<CookieCoinScript>(cookiesByPlayer[_player]);
                    drop.collected = OnCookieDropCollected;
                    cookiesByPlayer[_player].Clear();
                }
            };

            PvPCookieCounterGui counter = Clone<PvPCookieCounterGui>(cookieCounter);
            counter.Init(player);

            // Keys are added only for the players present at Start; Update and the callbacks look
            // players up with no fallback.
            cookiesByPlayer.Add(player, new List<CookieCoinScript>());
            counterByPlayer.Add(player, counter);
        }
    }

    void OnCookieCollected(CookieCoinScript coin, PlayerScript player) {
        cookiesByPlayer[player].Add(coin);
    }

    void OnCookieDropCollected(PvPCookieDropScript drop, PlayerScript player) {
        cookiesByPlayer[player].AddRange(drop.Cookies);
    }

    void Update() {
        foreach(PlayerScript player in AppManager.Players.instances) {
            counterByPlayer[player].NumCookies = cookiesByPlayer[player].Count;
        }
    }

    void OnGameComplete() {
        foreach(CookieCoinScript cookie in cookies) {
            Destroy(cookie);
        }
    }
}
