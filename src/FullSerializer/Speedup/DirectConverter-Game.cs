/*
 * Maps a set of game types to and from FullSerializer's string-keyed fsData entries, with one
 * fsDirectConverter per type. For each type, DoSerialize writes every listed member into the
 * serialized dictionary under a fixed string key. DoDeserialize reads the same keys back and
 * assigns each value to the model, and CreateInstance supplies the object that DoDeserialize
 * fills. Each method threads one fsResult through every member call, so all members are attempted
 * and their outcomes are merged into a single result. The directive here turns off warning CS0414
 * (private field assigned but never read) for the rest of the file, since nothing restores it.
 */
#pragma warning disable 414

using System;
using System.Collections.Generic;
using FullSerializer.Speedup;
using FullSerializer;
using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;

namespace FullSerializer.Speedup {
  /// <summary>
  /// Converts GameSaveApi through six members. The class name is the full type name with dots
  /// replaced by underscores, a pattern every converter here follows.
  /// </summary>
  public class Seltemex_JumpJetRex_GameSaveApi_DirectConverter : fsDirectConverter<Seltemex.JumpJetRex.GameSaveApi> {
    /// <summary>
    /// Each call adds one entry to serialized under the given key. There is no early return, so a
    /// member whose result reports failure does not stop the later members from being written.
    /// </summary>
    protected override fsResult DoSerialize(Seltemex.JumpJetRex.GameSaveApi model, Dictionary<string, fsData> serialized) {
      // Starting from Success means an object whose members all succeed returns a success result.
      // The += operator folds each member's result into this one.
      fsResult result = fsResult.Success;

      // These key strings are the names stored in save data. Renaming one means data written under
      // the old key is no longer found by DoDeserialize below.
      result += this.SerializeMember<List<LevelProgress>>(serialized, "levelProgressList", model.levelProgressList);
      // The generic argument fixes the declared type the member is written as: a string-keyed
      // dictionary whose values are lists, so each key carries its own list of CollectibleType
      // values.
      result += this.SerializeMember<Dictionary<string, List<CollectibleType>>>(serialized, "treasureCountByScene", model.treasureCountByScene);
      result += this.SerializeMember<List<CollectibleType>>(serialized, "collectedItems", model.collectedItems);
      result += this.SerializeMember<List<string>>(serialized, "activatedPSwitches", model.activatedPSwitches);
      result += this.SerializeMember<Dictionary<string, ShopInventoryData>>(serialized, "shopStocks", model.shopStocks);
      result += this.SerializeMember<ShopInventory>(serialized, "purchases", model.purchases);

      return result;
    }

    /// <summary>
    /// Rebuilds the six members from data by key. Because model arrives by ref, each write-back
    /// lands in the caller's object even if GameSaveApi is a value type.
    /// </summary>
    protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref Seltemex.JumpJetRex.GameSaveApi model) {
      fsResult result = fsResult.Success;

      { List<LevelProgress> t = model.levelProgressList;
      // Because t is an out argument, DeserializeMember must assign it before returning and cannot
      // read the value copied from the model just above. The field's previous value is therefore
      // never kept through this call.
      result += this.DeserializeMember<List<LevelProgress>>(data, "levelProgressList", out t);
      // This write-back runs whenever the call returns normally, so even when the key is absent
      // the field takes whatever DeserializeMember assigned to t.
      model.levelProgressList = t; }
      { Dictionary<string, List<CollectibleType>> t = model.treasureCountByScene;
      result += this.DeserializeMember<Dictionary<string, List<CollectibleType>>>(data, "treasureCountByScene", out t);
      model.treasureCountByScene = t; }
      { List<CollectibleType> t = model.collectedItems;
      result += this.DeserializeMember<List<CollectibleType>>(data, "collectedItems", out t);
      model.collectedItems = t; }
      { List<string> t = model.activatedPSwitches;
      result += this.DeserializeMember<List<string>>(data, "activatedPSwitches", out t);
      model.activatedPSwitches = t; }
      { Dictionary<string, ShopInventoryData> t = model.shopStocks;
      result += this.DeserializeMember<Dictionary<string, ShopInventoryData>>(data, "shopStocks", out t);
      model.shopStocks = t; }
      { ShopInventory t = model.purchases;
      result += this.DeserializeMember<ShopInventory>(data, "purchases", out t);
      model.purchases = t; }

      // The merged result is returned even when some members reported failure. The members that
      // were read have already been written into model.
      return result;      
    }      

    /// <summary>
    /// Ignores both data and storageType and always returns a fresh GameSaveApi, which the
    /// serializer then passes to DoDeserialize to fill.
    /// </summary>
    public override object CreateInstance(fsData data, System.Type storageType) {
      return new Seltemex.JumpJetRex.GameSaveApi();
    }
  }
}

namespace FullSerializer.Speedup {
  /// <summary>
  /// Converts GameSaveData, the largest record here, with twenty-five members written and read
  /// under the same keys in the same order.
  /// </summary>
  public class Seltemex_JumpJetRex_GameSaveData_DirectConverter : fsDirectConverter<Seltemex.JumpJetRex.GameSaveData> {
    protected override fsResult DoSerialize(Seltemex.JumpJetRex.GameSaveData model, Dictionary<string, fsData> serialized) {
      fsResult result = fsResult.Success;

      // Value-type members such as this int go through the same SerializeMember call as
      // collections; only the generic argument changes.
      result += this.SerializeMember<int>(serialized, "numCoins", model.numCoins);
      result += this.SerializeMember<GameStats>(serialized, "stats", model.stats);
      result += this.SerializeMember<SavedSkins>(serialized, "skins", model.skins);
      result += this.SerializeMember<GameModes>(serialized, "gameMode", model.gameMode);
      result += this.SerializeMember<GameDifficulty>(serialized, "difficulty", model.difficulty);
      result += this.SerializeMember<List<LevelProgress>>(serialized, "levelProgressList", model.levelProgressList);
      result += this.SerializeMember<List<CollectibleType>>(serialized, "collectedItems", model.collectedItems);
      // Three members carry the same types as in GameSaveApi but under different keys:
      // activatedPSwitchesByScene, shopStockByScene and shopPurchases, versus activatedPSwitches,
      // shopStocks and purchases. Data written by one converter is therefore not found by the
      // other under those names.
      result += this.SerializeMember<List<string>>(serialized, "activatedPSwitchesByScene", model.activatedPSwitchesByScene);
      result += this.SerializeMember<Dictionary<string, ShopInventoryData>>(serialized, "shopStockByScene", model.shopStockByScene);
      // Like levelProgressList and collectedItems, treasureCountByScene uses the same key and type
      // as in GameSaveApi.
      result += this.SerializeMember<Dictionary<string, List<CollectibleType>>>(serialized, "treasureCountByScene", model.treasureCountByScene);
      result += this.SerializeMember<List<string>>(serialized, "allCoinsFound", model.allCoinsFound);
      result += this.SerializeMember<ShopInventory>(serialized, "shopPurchases", model.shopPurchases);
      result += this.SerializeMember<GalaxyState>(serialized, "galaxyState", model.galaxyState);
      result += this.SerializeMember<int>(serialized, "numLives", model.numLives);
      result += this.SerializeMember<int>(serialized, "currentJukeboxTrack", model.currentJukeboxTrack);
      // The completion flags are independent bools, each under its own key. Adding a flag means
      // adding a line both here and in DoDeserialize with an identical key string.
      result += this.SerializeMember<bool>(serialized, "hasCompletedStory", model.hasCompletedStory);
      result += this.SerializeMember<bool>(serialized, "hasCompletedStory2", model.hasCompletedStory2);
      result += this.SerializeMember<bool>(serialized, "hasCompletedTutorial", model.hasCompletedTutorial);
      result += this.SerializeMember<bool>(serialized, "hasUnlockedTutorialDoor", model.hasUnlockedTutorialDoor);
      result += this.SerializeMember<bool>(serialized, "hasCompletedBadEnding", model.hasCompletedBadEnding);
      result += this.SerializeMember<bool>(serialized, "hasCompletedSadEnding", model.hasCompletedSadEnding);
      result += this.SerializeMember<bool>(serialized, "hasCompletedRadEnding", model.hasCompletedRadEnding);
      result += this.SerializeMember<int>(serialized, "numStarsTotal", model.numStarsTotal);
      result += this.SerializeMember<int>(serialized, "numItemsTotal", model.numItemsTotal);
      // Entries are added in call order, but DoDeserialize looks each one up by name, so
      // reordering these calls does not change what is read back.
      result += this.SerializeMember<int>(serialized, "globalRank", model.globalRank);

      return result;
    }

    /// <summary>
    /// Reads each of the twenty-five keys back into model. A block for one key never touches
    /// another field, so a missing key affects only its own member.
    /// </summary>
    protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref Seltemex.JumpJetRex.GameSaveData model) {
      fsResult result = fsResult.Success;

      { int t = model.numCoins;
      // Example: if data maps numCoins to 250, t comes out as 250 and the next line sets
      // model.numCoins to 250.
      result += this.DeserializeMember<int>(data, "numCoins", out t);
      model.numCoins = t; }
      { GameStats t = model.stats;
      result += this.DeserializeMember<GameStats>(data, "stats", out t);
      model.stats = t; }
      { SavedSkins t = model.skins;
      result += this.DeserializeMember<SavedSkins>(data, "skins", out t);
      model.skins = t; }
      { GameModes t = model.gameMode;
      result += this.DeserializeMember<GameModes>(data, "gameMode", out t);
      model.gameMode = t; }
      { GameDifficulty t = model.difficulty;
      result += this.DeserializeMember<GameDifficulty>(data, "difficulty", out t);
      model.difficulty = t; }
      { List<LevelProgress> t = model.levelProgressList;
      result += this.DeserializeMember<List<LevelProgress>>(data, "levelProgressList", out t);
      model.levelProgressList = t; }
      { List<CollectibleType> t = model.collectedItems;
      result += this.DeserializeMember<List<CollectibleType>>(data, "collectedItems", out t);
      model.collectedItems = t; }
      { List<string> t = model.activatedPSwitchesByScene;
      result += this.DeserializeMember<List<string>>(data, "activatedPSwitchesByScene", out t);
      model.activatedPSwitchesByScene = t; }
      { Dictionary<string, ShopInventoryData> t = model.shopStockByScene;
      result += this.DeserializeMember<Dictionary<string, ShopInventoryData>>(data, "shopStockByScene", out t);
      model.shopStockByScene = t; }
      { Dictionary<string, List<CollectibleType>> t = model.treasureCountByScene;
      result += this.DeserializeMember<Dictionary<string, List<CollectibleType>>>(data, "treasureCountByScene", out t);
      model.treasureCountByScene = t; }
      { List<string> t = model.allCoinsFound;
      result += this.DeserializeMember<List<string>>(data, "allCoinsFound", out t);
      model.allCoinsFound = t; }
      { ShopInventory t = model.shopPurchases;
      result += this.DeserializeMember<ShopInventory>(data, "shopPurchases", out t);
      model.shopPurchases = t; }
      { GalaxyState t = model.galaxyState;
      result += this.DeserializeMember<GalaxyState>(data, "galaxyState", out t);
      // galaxyState is read as one nested GalaxyState value and replaces the model's field as a
      // whole, not member by member.
      model.galaxyState = t; }
      { int t = model.numLives;
      result += this.DeserializeMember<int>(data, "numLives", out t);
      model.numLives = t; }
      { int t = model.currentJukeboxTrack;
      result += this.DeserializeMember<int>(data, "currentJukeboxTrack", out t);
      model.currentJukeboxTrack = t; }
      { bool t = model.hasCompletedStory;
      result += this.DeserializeMember<bool>(data, "hasCompletedStory", out t);
      // Each bool block is independent. A save holding hasCompletedStory but not
      // hasCompletedStory2 still sets the first from data, and the second from whatever the call
      // assigns for an absent key.
      model.hasCompletedStory = t; }
      { bool t = model.hasCompletedStory2;
      result += this.DeserializeMember<bool>(data, "hasCompletedStory2", out t);
      model.hasCompletedStory2 = t; }
      { bool t = model.hasCompletedTutorial;
      result += this.DeserializeMember<bool>(data, "hasCompletedTutorial", out t);
      model.hasCompletedTutorial = t; }
      { bool t = model.hasUnlockedTutorialDoor;
      result += this.DeserializeMember<bool>(data, "hasUnlockedTutorialDoor", out t);
      model.hasUnlockedTutorialDoor = t; }
      { bool t = model.hasCompletedBadEnding;
      result += this.DeserializeMember<bool>(data, "hasCompletedBadEnding", out t);
      model.hasCompletedBadEnding = t; }
      { bool t = model.hasCompletedSadEnding;
      result += this.DeserializeMember<bool>(data, "hasCompletedSadEnding", out t);
      model.hasCompletedSadEnding = t; }
      { bool t = model.hasCompletedRadEnding;
      result += this.DeserializeMember<bool>(data, "hasCompletedRadEnding", out t);
      model.hasCompletedRadEnding = t; }
      { int t = model.numStarsTotal;
      result += this.DeserializeMember<int>(data, "numStarsTotal", out t);
      model.numStarsTotal = t; }
      { int t = model.numItemsTotal;
      result += this.DeserializeMember<int>(data, "numItemsTotal", out t);
      model.numItemsTotal = t; }
      { int t = model.globalRank;
      result += this.DeserializeMember<int>(data, "globalRank", out t);
      model.globalRank = t; }

      // The returned fsResult carries every member's outcome, so callers see one combined result
      // for all twenty-five reads.
      return result;      
    }      

    /// <summary>
    /// Starts from a new GameSaveData; data and storageType are not consulted.
    /// </summary>
    public override object CreateInstance(fsData data, System.Type storageType) {
      return new Seltemex.JumpJetRex.GameSaveData();
    }
  }
}

namespace FullSerializer.Speedup {
  /// <summary>
  /// Converts GameStats: two float timers and seven int counters.
  /// </summary>
  public class Seltemex_JumpJetRex_GameStats_DirectConverter : fsDirectConverter<Seltemex.JumpJetRex.GameStats> {
    protected override fsResult DoSerialize(Seltemex.JumpJetRex.GameStats model, Dictionary<string, fsData> serialized) {
      fsResult result = fsResult.Success;

      result += this.SerializeMember<float>(serialized, "totalTime", model.totalTime);
      result += this.SerializeMember<float>(serialized, "totalTimeInGame", model.totalTimeInGame);
      result += this.SerializeMember<int>(serialized, "numCoinsSpent", model.numCoinsSpent);
      // Example: with numHeadsPurchased = 2, the dictionary gains the entry numHeadsPurchased
      // holding 2, alongside the other eight keys.
      result += this.SerializeMember<int>(serialized, "numHeadsPurchased", model.numHeadsPurchased);
      result += this.SerializeMember<int>(serialized, "numBodiesPurchased", model.numBodiesPurchased);
      result += this.SerializeMember<int>(serialized, "numJetsPurchased", model.numJetsPurchased);
      result += this.SerializeMember<int>(serialized, "numBootsPurchased", model.numBootsPurchased);
      result += this.SerializeMember<int>(serialized, "numGamesPlayed", model.numGamesPlayed);
      // bestTargetMachineScore is the ninth and last key. A field added to GameStats is not saved
      // until a matching line is added here and in DoDeserialize.
      result += this.SerializeMember<int>(serialized, "bestTargetMachineScore", model.bestTargetMachineScore);

      return result;
    }

    /// <summary>
    /// Reads the nine keys back in the order they were written. Each value goes through a local t
    /// before the field assignment.
    /// </summary>
    protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref Seltemex.JumpJetRex.GameStats model) {
      fsResult result = fsResult.Success;

      { float t = model.totalTime;
      // The value copied from the model into t is discarded by the out call, so totalTime ends up
      // as exactly what DeserializeMember assigned for it.
      result += this.DeserializeMember<float>(data, "totalTime", out t);
      model.totalTime = t; }
      { float t = model.totalTimeInGame;
      result += this.DeserializeMember<float>(data, "totalTimeInGame", out t);
      model.totalTimeInGame = t; }
      { int t = model.numCoinsSpent;
      result += this.DeserializeMember<int>(data, "numCoinsSpent", out t);
      model.numCoinsSpent = t; }
      { int t = model.numHeadsPurchased;
      result += this.DeserializeMember<int>(data, "numHeadsPurchased", out t);
      model.numHeadsPurchased = t; }
      { int t = model.numBodiesPurchased;
      result += this.DeserializeMember<int>(data, "numBodiesPurchased", out t);
      model.numBodiesPurchased = t; }
      { int t = model.numJetsPurchased;
      result += this.DeserializeMember<int>(data, "numJetsPurchased", out t);
      model.numJetsPurchased = t; }
      { int t = model.numBootsPurchased;
      result += this.DeserializeMember<int>(data, "numBootsPurchased", out t);
      model.numBootsPurchased = t; }
      { int t = model.numGamesPlayed;
      result += this.DeserializeMember<int>(data, "numGamesPlayed", out t);
      model.numGamesPlayed = t; }
      { int t = model.bestTargetMachineScore;
      result += this.DeserializeMember<int>(data, "bestTargetMachineScore", out t);
      model.bestTargetMachineScore = t; }

      return result;      
    }      

    public override object CreateInstance(fsData data, System.Type storageType) {
      return new Seltemex.JumpJetRex.GameStats();
    }
  }
}

namespace FullSerializer.Speedup {
  /// <summary>
  /// Converts GhostRideData's eight members, ending with the list of GhostState entries that has
  /// its own converter further down.
  /// </summary>
  public class Seltemex_JumpJetRex_GhostRideData_DirectConverter : fsDirectConverter<Seltemex.JumpJetRex.GhostRideData> {
    protected override fsResult DoSerialize(Seltemex.JumpJetRex.GhostRideData model, Dictionary<string, fsData> serialized) {
      fsResult result = fsResult.Success;

      // steamId is written with the ulong generic argument, the only unsigned 64-bit member in
      // this file, so its declared type must stay ulong on both sides.
      result += this.SerializeMember<ulong>(serialized, "steamId", model.steamId);
      // String members may be null; whatever the model holds is passed as is, and null handling is
      // left to SerializeMember.
      result += this.SerializeMember<string>(serialized, "sceneName", model.sceneName);
      result += this.SerializeMember<string>(serialized, "userName", model.userName);
      result += this.SerializeMember<float>(serialized, "finishTime", model.finishTime);
      result += this.SerializeMember<int>(serialized, "seed", model.seed);
      result += this.SerializeMember<GameDifficulty>(serialized, "difficulty", model.difficulty);
      // skin is written as one nested PlayerSkin value, the same type handled by the PlayerSkin
      // converter in this file.
      result += this.SerializeMember<Seltemex.JumpJetRex.Player.PlayerSkin>(serialized, "skin", model.skin);
      // states carries every GhostState in list order, since a List is written as a sequence.
      result += this.SerializeMember<List<GhostState>>(serialized, "states", model.states);

      return result;
    }

    /// <summary>
    /// Reads the eight GhostRideData keys. Each field, including states, is set from the out value
    /// rather than kept from what was there before.
    /// </summary>
    protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref Seltemex.JumpJetRex.GhostRideData model) {
      fsResult result = fsResult.Success;

      { ulong t = model.steamId;
      result += this.DeserializeMember<ulong>(data, "steamId", out t);
      model.steamId = t; }
      { string t = model.sceneName;
      result += this.DeserializeMember<string>(data, "sceneName", out t);
      model.sceneName = t; }
      { string t = model.userName;
      result += this.DeserializeMember<string>(data, "userName", out t);
      model.userName = t; }
      { float t = model.finishTime;
      result += this.DeserializeMember<float>(data, "finishTime", out t);
      model.finishTime = t; }
      { int t = model.seed;
      result += this.DeserializeMember<int>(data, "seed", out t);
      model.seed = t; }
      { GameDifficulty t = model.difficulty;
      result += this.DeserializeMember<GameDifficulty>(data, "difficulty", out t);
      model.difficulty = t; }
      { Seltemex.JumpJetRex.Player.PlayerSkin t = model.skin;
      result += this.DeserializeMember<Seltemex.JumpJetRex.Player.PlayerSkin>(data, "skin", out t);
      model.skin = t; }
      { List<GhostState> t = model.states;
      // The whole states list is replaced; entries already in model.states are not merged with the
      // ones read.
      result += this.DeserializeMember<List<GhostState>>(data, "states", out t);
      model.states = t; }

      return result;      
    }      

    /// <summary>
    /// A fresh GhostRideData; data and storageType play no part.
    /// </summary>
    public override object CreateInstance(fsData data, System.Type storageType) {
      return new Seltemex.JumpJetRex.GhostRideData();
    }
  }
}

namespace FullSerializer.Speedup {
  /// <summary>
  /// Converts GhostState's twelve members: three bools, two ints, four floats, a string and two
  /// types from the Player namespace.
  /// </summary>
  public class Seltemex_JumpJetRex_GhostState_DirectConverter : fsDirectConverter<Seltemex.JumpJetRex.GhostState> {
    protected override fsResult DoSerialize(Seltemex.JumpJetRex.GhostState model, Dictionary<string, fsData> serialized) {
      fsResult result = fsResult.Success;

      result += this.SerializeMember<bool>(serialized, "isAlive", model.isAlive);
      result += this.SerializeMember<bool>(serialized, "isFacingRight", model.isFacingRight);
      result += this.SerializeMember<bool>(serialized, "blockPlayback", model.blockPlayback);
      result += this.SerializeMember<int>(serialized, "vtBoost", model.vtBoost);
      result += this.SerializeMember<int>(serialized, "hzBoost", model.hzBoost);
      // Position is stored as two separate float keys, posX and posY, rather than one vector
      // value, so each reads back independently.
      result += this.SerializeMember<float>(serialized, "posX", model.posX);
      result += this.SerializeMember<float>(serialized, "posY", model.posY);
      result += this.SerializeMember<float>(serialized, "rotZ", model.rotZ);
      result += this.SerializeMember<float>(serialized, "clockTime", model.clockTime);
      result += this.SerializeMember<string>(serialized, "animation", model.animation);
      result += this.SerializeMember<Seltemex.JumpJetRex.Player.PlayerStateType>(serialized, "stateType", model.stateType);
      // stateType and inputState are written by their declared Player-namespace types. The fully
      // qualified generic arguments pin exactly which types are used.
      result += this.SerializeMember<Seltemex.JumpJetRex.Player.PlayerInputState>(serialized, "inputState", model.inputState);

      return result;
    }

    /// <summary>
    /// Reads all twelve GhostState keys. Each block is self-contained, so one absent key changes
    /// only its own field.
    /// </summary>
    protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref Seltemex.JumpJetRex.GhostState model) {
      fsResult result = fsResult.Success;

      { bool t = model.isAlive;
      result += this.DeserializeMember<bool>(data, "isAlive", out t);
      model.isAlive = t; }
      { bool t = model.isFacingRight;
      result += this.DeserializeMember<bool>(data, "isFacingRight", out t);
      model.isFacingRight = t; }
      { bool t = model.blockPlayback;
      result += this.DeserializeMember<bool>(data, "blockPlayback", out t);
      model.blockPlayback = t; }
      { int t = model.vtBoost;
      result += this.DeserializeMember<int>(data, "vtBoost", out t);
      model.vtBoost = t; }
      { int t = model.hzBoost;
      result += this.DeserializeMember<int>(data, "hzBoost", out t);
      model.hzBoost = t; }
      { float t = model.posX;
      // Example: data mapping posX to 3.5 and posY to -1.25 gives model.posX = 3.5 and model.posY
      // = -1.25 after these two blocks.
      result += this.DeserializeMember<float>(data, "posX", out t);
      model.posX = t; }
      { float t = model.posY;
      result += this.DeserializeMember<float>(data, "posY", out t);
      model.posY = t; }
      { float t = model.rotZ;
      result += this.DeserializeMember<float>(data, "rotZ", out t);
      model.rotZ = t; }
      { float t = model.clockTime;
      result += this.DeserializeMember<float>(data, "clockTime", out t);
      model.clockTime = t; }
      { string t = model.animation;
      result += this.DeserializeMember<string>(data, "animation", out t);
      model.animation = t; }
      { Seltemex.JumpJetRex.Player.PlayerStateType t = model.stateType;
      result += this.DeserializeMember<Seltemex.JumpJetRex.Player.PlayerStateType>(data, "stateType", out t);
      model.stateType = t; }
      { Seltemex.JumpJetRex.Player.PlayerInputState t = model.inputState;
      result += this.DeserializeMember<Seltemex.JumpJetRex.Player.PlayerInputState>(data, "inputState", out t);
      model.inputState = t; }

      return result;      
    }      

    public override object CreateInstance(fsData data, System.Type storageType) {
      return new Seltemex.JumpJetRex.GhostState();
    }
  }
}

namespace FullSerializer.Speedup {
  /// <summary>
  /// KeyMaps is stored as its list of bound keys, two per action.
  /// </summary>
  public class Seltemex_JumpJetRex_KeyMaps_DirectConverter : fsDirectConverter<Seltemex.JumpJetRex.KeyMaps> {
    /// <summary>
    /// Writes only the keys array, under the key "keys"; KeyMaps has no other member persisted
    /// here.
    /// </summary>
    protected override fsResult DoSerialize(Seltemex.JumpJetRex.KeyMaps model, Dictionary<string, fsData> serialized) {
      fsResult result = fsResult.Success;

      // The array is written with element type UnityEngine.KeyCode, so each binding is stored as a
      // KeyCode value in array order.
      result += this.SerializeMember<UnityEngine.KeyCode[]>(serialized, "keys", model.keys);

      return result;
    }

    /// <summary>
    /// Bindings missing from the stored list keep the defaults the KeyMaps constructor sets.
    /// </summary>
    protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref Seltemex.JumpJetRex.KeyMaps model) {
      fsResult result = fsResult.Success;

      { UnityEngine.KeyCode[] t = model.keys;
      // The out call replaces model.keys with the array it produces as a whole. Nothing here
      // copies individual elements over the array the model held before.
      result += this.DeserializeMember<UnityEngine.KeyCode[]>(data, "keys", out t);
      model.keys = t; }

      return result;      
    }      

    /// <summary>
    /// Builds a new KeyMaps for DoDeserialize to fill; the inputs are unused.
    /// </summary>
    public override object CreateInstance(fsData data, System.Type storageType) {
      return new Seltemex.JumpJetRex.KeyMaps();
    }
  }
}

namespace FullSerializer.Speedup {
  /// <summary>
  /// Converts PalletteType with no members at all: both directions leave the dictionary and the
  /// model untouched.
  /// </summary>
  public class Seltemex_JumpJetRex_PalletteType_DirectConverter : fsDirectConverter<Seltemex.JumpJetRex.PalletteType> {
    /// <summary>
    /// Nothing is added, so a PalletteType serializes to no entries and the result stays Success.
    /// </summary>
    protected override fsResult DoSerialize(Seltemex.JumpJetRex.PalletteType model, Dictionary<string, fsData> serialized) {
      fsResult result = fsResult.Success;


      return result;
    }

    /// <summary>
    /// No keys are read; the model keeps whatever CreateInstance produced.
    /// </summary>
    protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref Seltemex.JumpJetRex.PalletteType model) {
      fsResult result = fsResult.Success;


      return result;      
    }      

    /// <summary>
    /// The deserialized value is exactly this new PalletteType, since DoDeserialize changes
    /// nothing.
    /// </summary>
    public override object CreateInstance(fsData data, System.Type storageType) {
      return new Seltemex.JumpJetRex.PalletteType();
    }
  }
}

namespace FullSerializer.Speedup {
  /// <summary>
  /// Converts PlayerSkin: an int id, a head choice and three palette entries.
  /// </summary>
  public class Seltemex_JumpJetRex_Player_PlayerSkin_DirectConverter : fsDirectConverter<Seltemex.JumpJetRex.Player.PlayerSkin> {
    protected override fsResult DoSerialize(Seltemex.JumpJetRex.Player.PlayerSkin model, Dictionary<string, fsData> serialized) {
      fsResult result = fsResult.Success;

      // Example: a PlayerSkin with playerId 2 produces the entry playerId holding 2, then head,
      // body, boots and jets in that order.
      result += this.SerializeMember<int>(serialized, "playerId", model.playerId);
      result += this.SerializeMember<SkinHeadType>(serialized, "head", model.head);
      // body uses BodyPalletteData while boots and jets both use ColorPalletteData; the generic
      // arguments must keep matching the field types.
      result += this.SerializeMember<Seltemex.JumpJetRex.BodyPalletteData>(serialized, "body", model.body);
      result += this.SerializeMember<Seltemex.JumpJetRex.ColorPalletteData>(serialized, "boots", model.boots);
      result += this.SerializeMember<Seltemex.JumpJetRex.ColorPalletteData>(serialized, "jets", model.jets);

      return result;
    }

    /// <summary>
    /// Reads the five PlayerSkin keys. Because model comes by ref, the caller sees these writes
    /// even if PlayerSkin is a value type.
    /// </summary>
    protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref Seltemex.JumpJetRex.Player.PlayerSkin model) {
      fsResult result = fsResult.Success;

      { int t = model.playerId;
      result += this.DeserializeMember<int>(data, "playerId", out t);
      model.playerId = t; }
      { SkinHeadType t = model.head;
      result += this.DeserializeMember<SkinHeadType>(data, "head", out t);
      model.head = t; }
      { Seltemex.JumpJetRex.BodyPalletteData t = model.body;
      result += this.DeserializeMember<Seltemex.JumpJetRex.BodyPalletteData>(data, "body", out t);
      model.body = t; }
      { Seltemex.JumpJetRex.ColorPalletteData t = model.boots;
      result += this.DeserializeMember<Seltemex.JumpJetRex.ColorPalletteData>(data, "boots", out t);
      model.boots = t; }
      { Seltemex.JumpJetRex.ColorPalletteData t = model.jets;
      result += this.DeserializeMember<Seltemex.JumpJetRex.ColorPalletteData>(data, "jets", out t);
      model.jets = t; }

      return result;      
    }      

    public override object CreateInstance(fsData data, System.Type storageType) {
      return new Seltemex.JumpJetRex.Player.PlayerSkin();
    }
  }
}

namespace FullSerializer.Speedup {
  /// <summary>
  /// Converts SavedSkins as four fixed PlayerSkin slots, player1 through player4, each under a
  /// separate key rather than in a list.
  /// </summary>
  public class Seltemex_JumpJetRex_SavedSkins_DirectConverter : fsDirectConverter<Seltemex.JumpJetRex.SavedSkins> {
    protected override fsResult DoSerialize(Seltemex.JumpJetRex.SavedSkins model, Dictionary<string, fsData> serialized) {
      fsResult result = fsResult.Success;

      // Each slot is nested as a whole PlayerSkin value; a fifth slot would need its own key here
      // and in DoDeserialize.
      result += this.SerializeMember<Seltemex.JumpJetRex.Player.PlayerSkin>(serialized, "player1", model.player1);
      result += this.SerializeMember<Seltemex.JumpJetRex.Player.PlayerSkin>(serialized, "player2", model.player2);
      result += this.SerializeMember<Seltemex.JumpJetRex.Player.PlayerSkin>(serialized, "player3", model.player3);
      result += this.SerializeMember<Seltemex.JumpJetRex.Player.PlayerSkin>(serialized, "player4", model.player4);

      return result;
    }

    /// <summary>
    /// Reads the four slots independently, so a save lacking player4 still fills player1 to player3
    /// from data.
    /// </summary>
    protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref Seltemex.JumpJetRex.SavedSkins model) {
      fsResult result = fsResult.Success;

      { Seltemex.JumpJetRex.Player.PlayerSkin t = model.player1;
      result += this.DeserializeMember<Seltemex.JumpJetRex.Player.PlayerSkin>(data, "player1", out t);
      model.player1 = t; }
      { Seltemex.JumpJetRex.Player.PlayerSkin t = model.player2;
      result += this.DeserializeMember<Seltemex.JumpJetRex.Player.PlayerSkin>(data, "player2", out t);
      model.player2 = t; }
      { Seltemex.JumpJetRex.Player.PlayerSkin t = model.player3;
      result += this.DeserializeMember<Seltemex.JumpJetRex.Player.PlayerSkin>(data, "player3", out t);
      model.player3 = t; }
      { Seltemex.JumpJetRex.Player.PlayerSkin t = model.player4;
      result += this.DeserializeMember<Seltemex.JumpJetRex.Player.PlayerSkin>(data, "player4", out t);
      model.player4 = t; }

      return result;      
    }      

    public override object CreateInstance(fsData data, System.Type storageType) {
      return new Seltemex.JumpJetRex.SavedSkins();
    }
  }
}

namespace FullSerializer.Speedup {
  /// <summary>
  /// Converts ShopInventory as four lists: heads, bodies, boots and jets.
  /// </summary>
  public class Seltemex_JumpJetRex_ShopInventory_DirectConverter : fsDirectConverter<Seltemex.JumpJetRex.ShopInventory> {
    protected override fsResult DoSerialize(Seltemex.JumpJetRex.ShopInventory model, Dictionary<string, fsData> serialized) {
      fsResult result = fsResult.Success;

      // The element types mirror PlayerSkin's members: SkinHeadType for heads, BodyPalletteData
      // for bodies, and ColorPalletteData for boots and jets.
      result += this.SerializeMember<List<SkinHeadType>>(serialized, "heads", model.heads);
      result += this.SerializeMember<List<Seltemex.JumpJetRex.BodyPalletteData>>(serialized, "bodies", model.bodies);
      result += this.SerializeMember<List<Seltemex.JumpJetRex.ColorPalletteData>>(serialized, "boots", model.boots);
      result += this.SerializeMember<List<Seltemex.JumpJetRex.ColorPalletteData>>(serialized, "jets", model.jets);

      return result;
    }

    /// <summary>
    /// Each list is replaced whole by the out value, so items in the model's lists before the read
    /// are dropped.
    /// </summary>
    protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref Seltemex.JumpJetRex.ShopInventory model) {
      fsResult result = fsResult.Success;

      { List<SkinHeadType> t = model.heads;
      result += this.DeserializeMember<List<SkinHeadType>>(data, "heads", out t);
      model.heads = t; }
      { List<Seltemex.JumpJetRex.BodyPalletteData> t = model.bodies;
      result += this.DeserializeMember<List<Seltemex.JumpJetRex.BodyPalletteData>>(data, "bodies", out t);
      model.bodies = t; }
      { List<Seltemex.JumpJetRex.ColorPalletteData> t = model.boots;
      result += this.DeserializeMember<List<Seltemex.JumpJetRex.ColorPalletteData>>(data, "boots", out t);
      model.boots = t; }
      { List<Seltemex.JumpJetRex.ColorPalletteData> t = model.jets;
      result += this.DeserializeMember<List<Seltemex.JumpJetRex.ColorPalletteData>>(data, "jets", out t);
      model.jets = t; }

      return result;      
    }      

    public override object CreateInstance(fsData data, System.Type storageType) {
      return new Seltemex.JumpJetRex.ShopInventory();
    }
  }
}

namespace FullSerializer.Speedup {
  /// <summary>
  /// Converts SwappedPixel as a pair of Color32 values, sourceColor and swapColor.
  /// </summary>
  public class Seltemex_JumpJetRex_SwappedPixel_DirectConverter : fsDirectConverter<Seltemex.JumpJetRex.SwappedPixel> {
    protected override fsResult DoSerialize(Seltemex.JumpJetRex.SwappedPixel model, Dictionary<string, fsData> serialized) {
      fsResult result = fsResult.Success;

      // Color32 holds four byte channels r, g, b and a, each in 0..255; the two colours are
      // written under their own keys.
      result += this.SerializeMember<UnityEngine.Color32>(serialized, "sourceColor", model.sourceColor);
      result += this.SerializeMember<UnityEngine.Color32>(serialized, "swapColor", model.swapColor);

      return result;
    }

    /// <summary>
    /// Reads both colours back; the source and swap entries are independent, so one can be read
    /// without the other.
    /// </summary>
    protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref Seltemex.JumpJetRex.SwappedPixel model) {
      fsResult result = fsResult.Success;

      { UnityEngine.Color32 t = model.sourceColor;
      result += this.DeserializeMember<UnityEngine.Color32>(data, "sourceColor", out t);
      model.sourceColor = t; }
      { UnityEngine.Color32 t = model.swapColor;
      result += this.DeserializeMember<UnityEngine.Color32>(data, "swapColor", out t);
      model.swapColor = t; }

      return result;      
    }      

    public override object CreateInstance(fsData data, System.Type storageType) {
      return new Seltemex.JumpJetRex.SwappedPixel();
    }
  }
}

namespace FullSerializer.Speedup {
  /// <summary>
  /// Converts Seltemex.Libs.ActionDispatcher with no members, the same empty shape as the
  /// PalletteType converter.
  /// </summary>
  public class Seltemex_Libs_ActionDispatcher_DirectConverter : fsDirectConverter<Seltemex.Libs.ActionDispatcher> {
    /// <summary>
    /// No entries are written, so no state an ActionDispatcher holds at run time is part of its
    /// serialized form.
    /// </summary>
    protected override fsResult DoSerialize(Seltemex.Libs.ActionDispatcher model, Dictionary<string, fsData> serialized) {
      fsResult result = fsResult.Success;


      return result;
    }

    /// <summary>
    /// No keys are read, and the result is always Success.
    /// </summary>
    protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref Seltemex.Libs.ActionDispatcher model) {
      fsResult result = fsResult.Success;


      return result;      
    }      

    /// <summary>
    /// Deserializing therefore always yields a newly constructed ActionDispatcher, whatever the
    /// stored data contains.
    /// </summary>
    public override object CreateInstance(fsData data, System.Type storageType) {
      return new Seltemex.Libs.ActionDispatcher();
    }
  }
}
