/*
 * Tracks up to four player slots, each a PlayerSource that may hold a spawned PlayerScript, and
 * fans group actions (state changes, warps, positions, input locks) out to every spawned player.
 * The sources list is the authority: removing a player nulls its slot instead of shrinking the
 * list, so slot indexes and PlayerIndex stay stable and AddPlayer refills the lowest empty slot.
 * The instances list is a cache of spawned players that UpdateInstances rebuilds every frame and
 * after each add, remove or InstantiateAll. The aggregate properties and broadcast methods read
 * that cache. Update also recomputes the static controller flag.
 */
using System;
using System.Collections.Generic;
using Seltemex.Libs;
using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;
using UnityEngine;
using InControl;

public class PlayersManager : MonoBehaviour
{
    public static bool isUsingController;

    public Transform RexPrefab;
    /// <summary>
    /// Holds only slots whose Instance is set, in slot order, so a position in this list differs
    /// from PlayerIndex once a slot is empty or not yet spawned.
    /// </summary>
    public List<PlayerScript> instances = new List<PlayerScript>();

    /// <summary>
    /// Indexed by PlayerIndex; freed slots hold null rather than being removed.
    /// </summary>
    public List<PlayerSource> sources = new List<PlayerSource>();
    private int maxPlayers = 4;


    public void Update()
    {
       
            // Rebuilding first lets the controller check and later reads this frame see players
            // spawned or destroyed since the last frame.
            UpdateInstances();

        if (instances.Count >= 2 || DeviceUtils.IsConsole)
        {
            isUsingController = true;
        }
        else
        {
            var activeDevice = InControl.InputManager.ActiveDevice as UnityInputDevice;
            // Outside consoles and multiplayer, controller mode needs a hidden cursor and an
            // active device without a keyboard-and-mouse profile; a device that is not a
            // UnityInputDevice casts to null and also counts as controller.
            isUsingController = !Cursor.visible && (activeDevice == null || !(activeDevice.Profile is KeyboardAndMouseProfile));
        }
    }

    public void UpdateInstances()
    {
        instances.Clear();

        foreach (PlayerSource source in sources)
        {
            if (source != null && source.Instance != null)
            {
                instances.Add(source.Instance);
            }
        }
    }

    /// <summary>
    /// Gives the source in slot 0, or null for an empty list; the slot itself may also be null
    /// after a removal, and Player2 to Player4 follow the same pattern.
    /// </summary>
    public PlayerSource Player1
    {
        get
        {
            if (sources.Count > 0)
                return this.sources[0];
            else return null;
        }
    }

    public PlayerSource Player2
    {
        get
        {
            if (sources.Count > 1)
                return this.sources[1];
            else return null;
        }
    }

    public PlayerSource Player3
    {
        get
        {
            if (sources.Count > 2)
                return this.sources[2];
            else return null;
        }
    }

    public PlayerSource Player4
    {
        get
        {
            if (sources.Count > 3)
                return this.sources[3];
            else return null;
        }
    }


    public int NumPlayersAlive
    {
        get
        {
            int count = 0;
            this.instances.ForEach(p =>
            {
                if (p.model.IsAlive)
                    count++;
            });
            return count;
        }
    }

    public int NumZombies
    {
        get
        {
            int count = 0;
            this.instances.ForEach(p =>
            {
                if (p.model.IsZombie)
                    count++;
            });
            return count;
        }
    }

    /// <summary>
    /// Counts slots, freed null ones included, so it can exceed NumPlayers: after removing the
    /// second of three spawned players, Count is 3 and NumPlayers is 2.
    /// </summary>
    public int Count
    {
        get
        {
            return sources.Count;
        }
    }

    /// <summary>
    /// Sums each spawned player's deathCount, so deaths of 2, 0 and 3 give 5.
    /// </summary>
    public int DeathCount
    {
        get
        {
            int count = 0;
            foreach (var player in instances)
            {
                count += player.deathCount;
            }
            return count;
        }
    }

    public bool AllDead
    {
        //returns true if no players are alive
        get
        {
            // Zombies count as dead here, empty slots are skipped, and with no slots at all the
            // result is true.
            if (Player1 && Player1.IsAlive && !Player1.IsZombie) return false;
            if (Player2 && Player2.IsAlive && !Player2.IsZombie) return false;
            if (Player3 && Player3.IsAlive && !Player3.IsZombie) return false;
            if (Player4 && Player4.IsAlive && !Player4.IsZombie) return false;
            return true;
        }
    }

    public int NumPlayers
    {
        get
        {
            return instances.Count;
        }
    }

    public Vector2 Pos
    {
        set
        {
            instances.ForEach(p => p.Pos = value);
          }
    }

    public Vector2 Vel
    {
        set
        {
            instances.ForEach(p => p.Rigidbody.velocity = value);
        }
    }

    /// <summary>
    /// The device is marked busy before the slot search. The lowest null slot is reused first, and
    /// the list grows only while below maxPlayers. Example: slots [A, null, C] place the new player
    /// at index 1 with PlayerIndex 1; four filled slots give null.
    /// </summary>
    public PlayerSource AddPlayer(InputSource input = null)
    {
        var newPlayer = new PlayerSource();
        newPlayer.InputSource = input;

        if (input != null && input.device != null)
        {
            InControl.InputManager.AddBusyDevice(input.device);
        }

        for (int i = 0; i < sources.Count; i++)
        {
            if (sources[i] == null)
            {
                sources[i] = newPlayer;
                newPlayer.PlayerIndex = i;
                UpdateInstances();
                return newPlayer;
            }
        }

        if (sources.Count < maxPlayers)
        {
            sources.Add(newPlayer);
            newPlayer.PlayerIndex = sources.Count - 1;
            UpdateInstances();
            return newPlayer;
        }
        return null;
    }

    internal void PlayAnimation(string animation)
    {
        foreach (var player in instances)
        {
            player.api.PlayAnimation(animation);
        }
    }

    public bool RemovePlayer(PlayerScript player)
    {
        foreach (var source in sources)
        {
            if (source != null && source.Instance == player)
            {
                return RemovePlayer(source);
            }
        }

        return false;
    }

    /// <summary>
    /// The device is released from the busy set before the lookup, even when the source is not
    /// found and false is returned. Nulling the slot keeps every other player's index.
    /// </summary>
    public bool RemovePlayer(PlayerSource player)
    {
        int index = sources.IndexOf(player);
        if (player.InputSource.device != null)
        {
            InControl.InputManager.RemoveBusyDevice(player.InputSource.device);
        }

        if (index != -1)
        {
            sources[index] = null;
            UpdateInstances();
            return true;
        }
        else
        {
            return false;
        }
    }

    public PlayerSource GetPlayerByDevice(InputDevice device)
    {
        foreach (var source in sources)
        {
            if (source != null && source.InputSource != null && source.InputSource.device == device)
            {
                return source;
            }
        }
        return null;
    }

    public void InitPlayers()
    {
        ClearPlayers();
        AddPlayer(new InputSource(null));
    }

    /// <summary>
    /// Each removal nulls a slot without changing the list length, so the loop visits every slot
    /// and the list ends full of nulls, not empty.
    /// </summary>
    public void ClearPlayers()
    {
        for (int i = 0; i < sources.Count; i++)
        {
            if (sources[i])
                RemovePlayer(sources[i]);
        }
    }

    internal PlayerScript InstantiateRex()
    {
        return (Instantiate(RexPrefab, Vector3.zero, Quaternion.identity) as Transform).GetComponent(typeof(PlayerScript)) as PlayerScript;
    }

    public void SetState(PlayerStateType playerStateType, bool ignoreIfDead = false)
    {
        foreach (var player in instances)
        {
            if (ignoreIfDead && !player.model.IsAlive) continue;
            player.model.ChangeState(playerStateType);
        }
    }


    /// <summary>
    /// Instantiate all the players
    /// </summary>

    public void InstantiateAll()
    {
        // Each set slot spawns itself, then the cache is rebuilt once so the new instances become
        // visible.
        for (int i = 0; i < sources.Count; i++)
        {
            if (sources[i])
                sources[i].Instantiate();
        
        }
        UpdateInstances();
    }

    /// <summary>
    /// Centres the row on pos by shifting left half the total span, then advances x per slot, empty
    /// slots included, so each slot keeps a fixed place. With four slots and spread 0.075 the x
    /// offsets are -0.1125, -0.0375, 0.0375 and 0.1125.
    /// </summary>
    public void SetPosition(Vector3 pos, float spread=0.075f)
    {
        pos.x -= spread  * ((sources.Count-1) * 0.5f);
       sources.ForEach(p =>
       {
           if(p && p.Instance)
            p.Instance.Pos = pos;
            pos.x += spread;
       });

    }

    /// <summary>
    /// Fills slots up to numBots, capped at four by the checks, and gives the extra slots player
    /// 1's InputSource before spawning everyone. Example: numBots 3 with only player 1 present adds
    /// slots 2 and 3 sharing that input.
    /// </summary>
    internal void InstantiateBots(int numBots)
    {
        if (AppManager.Players.Player1 == null) AppManager.Players.AddPlayer(new InputSource(null));
        if(numBots > 1 && AppManager.Players.Player2 == null) AppManager.Players.AddPlayer(AppManager.Players.Player1.InputSource);
        if (numBots > 2 && AppManager.Players.Player3 == null) AppManager.Players.AddPlayer(AppManager.Players.Player1.InputSource);
        if (numBots > 3 && AppManager.Players.Player4 == null) AppManager.Players.AddPlayer(AppManager.Players.Player1.InputSource);
        AppManager.Players.InstantiateAll();
    }

    /// <summary>
    /// The offset is centred on the full list count, but x advances only for players actually
    /// warped, so the warped ones pack from the left edge without gaps. Shuffling works on a copy,
    /// leaving the cached order alone.
    /// </summary>
    public void WarpToPosition(Vector3 pos, float delay, float spread=0.075f, bool onlyWarpDead = false, PlayerScript ignore = null, bool shuffle=false)
    {
        List<PlayerScript> list = instances;
        if (shuffle)
        {
            list = new List<PlayerScript>(instances);
            list.Shuffle();
        }

        pos.x -= spread * ((list.Count - 1) * 0.5f);
    foreach(var player in list)
       {
            if (player && player != ignore)
            {
                if (onlyWarpDead && player.model.IsAlive && !player.model.IsZombie) continue;
                player.api.WarpToPosition(pos, delay);
                pos.x += spread;
            }
       };
    }

    public void WarpOut(Action<PlayerScript> callback=null)
    {
        for (int i = 0; i < sources.Count; i++)
        {
            // Players already in WarpOut are skipped, so a repeat call does not restart their
            // warp.
            if (sources[i] && sources[i].Instance && sources[i].Instance.model.CurrentState != PlayerStateType.WarpOut)
            {
                //only need to get one callback, remaining dudes just disappear.
                sources[i].Instance.api.WarpOut(callback);
                callback = null;
            }
        }
    }

    /// <summary>
    /// For bosses, finds closest player
    /// </summary>
    public PlayerScript FindClosest(Vector3 Pos, float maxDistance = float.MaxValue)
    {
        // Ties keep the earlier player, and only x and y count toward distance. Nobody beyond
        // maxDistance is picked, so the result is null when no live, non-warping player qualifies.
        float dist = float.MaxValue;
        PlayerScript cachedPlayer = null;
        foreach(var player in instances)
        {
            if (!player || player.model.IsWarping || !player.model.IsAlive) continue;

            float d = Vector2.Distance(player.Pos, Pos);
            if(d < dist && d < maxDistance)
            {
                dist = d;
                cachedPlayer = player;
            } 
        }
        return cachedPlayer;
    }

    /// <summary>
    /// Dead players are left alone. Disabling switches only players not already Disabled, and
    /// enabling returns only Disabled players to Normal, so other states survive.
    /// </summary>
    public void Disable(bool value = true)
    {
        foreach (var player in instances)
        {
            if (!player.model.IsAlive) continue;
            if (value == true)
            {
                if (player.model.CurrentState != PlayerStateType.Disabled) player.model.ChangeState(PlayerStateType.Disabled);
            }
            else
            {
                if (player.model.CurrentState == PlayerStateType.Disabled)  player.model.ChangeState(PlayerStateType.Normal);
            }
        }
    }

    public bool DisableInputs
    {
        get
        {
            foreach (var player in instances)
            {
                if (!player) continue;
                if (player.DisableInputs) return true;
            }
            return false;
        }
        set
        {
            instances.ForEach(player =>
            {
                // Disabling reaches everyone, but enabling skips dead players, so they stay
                // locked.
                if(value || player.model.IsAlive)
                    player.DisableInputs = value;
            });
        }
    }

    /// <summary>
    /// True when the list is empty.
    /// </summary>
    public bool AllInStasis
    {
        get
        {
            foreach(var player in instances)
            {
                if (!player.model.IsInStasis) return false;
            }
            return true;
        }
    }

    //All Rexes blow up when this is true and one rex dies.
    public void EnableRexocide(bool value = true)
    {
        instances.ForEach(player => player.model.enableRexocide = value);
    }

    public void Invincible(bool value)
    {
        instances.ForEach(player => player.model.isInvincible = value);
    }

    public bool EnableCheckpointSkip
    {
        get
        {
            foreach(var player in instances)
            {
                if (!player.model.IsAlive && player.model.deadState.enableSkip) return true;
            }
            return false;
        }
    }

    public int Alpha
    {
        set
        {
            foreach(var player in instances)
            {
                player.api.Alpha = value;
            }
        }
    }

    public void Chill()
    {
        foreach(var player in instances)
        {
            if (!player.model.IsAlive) continue;
            player.api.Chill();
        }
    }
}
