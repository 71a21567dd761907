/*
 * Plays music and sound effects by group name through MasterAudio and keeps the final volume of
 * each as group base volume × requested volume × master volume. Only one music track is tracked at
 * a time: its name and requested volume are stored so that changes to the master level, fades,
 * mute and pause act on it. Base volumes are read from MasterAudio the first time a name is mixed
 * and then cached, because this class later overwrites group volumes itself.
 */
using UnityEngine;
using System;

namespace Seltemex.JumpJetRex {
    public class Sounds : MonoBehaviour {

		public static string Fx_DeathLaser = "Fx_DeathLaser";
		public static string Fx_DeathBurn = "Fx_DeathBurn";
		public static string Fx_StartChime = "Fx_StartChime";
		public static string Fx_CollectRing = "Fx_CollectRing";
		public static string Fx_SwitchBeep = "Fx_SwitchBeep";
		public static string Fx_SwitchOpen = "Fx_SwitchOpen";
		public static string Fx_Thrust = "Fx_Thrust";
		public static string Fx_JumpSpin = "Fx_JumpSpin";
		public static string Fx_Checkpoint = "Fx_Checkpoint";
		public static string Fx_FireBooster = "Fx_FireBooster";
		public static string Fx_RingSpin = "Fx_RingSpin";
		public static string Fx_Explosion0 = "Fx_Explosion0";
		public static string Fx_Impact0 = "Fx_Impact0";
		public static string Fx_BonusCoins = "Fx_BonusCoins";
		public static string Fx_SoldOut = "Fx_SoldOut";
		public static string Fx_StartBeep = "Fx_StartBeep";
		public static string Fx_FoodEat = "Fx_FoodEat";
		public static string Fx_FoodBite = "Fx_FoodBite";
		public static string Fx_YetiHurt = "Fx_YetiHurt";
		public static string Fx_YetiRoar = "Fx_YetiRoar";
		public static string Fx_YetiSlam = "Fx_YetiSlam";
		public static string Fx_YetiDie = "Fx_YetiDie";
		public static string Fx_Boss4Hurt = "Fx_Boss4Hurt";
		public static string Fx_BossCry = "Fx_BossCry";
		public static string Fx_BossHit = "Fx_BossHit";
		public static string Fx_BossLaser = "Fx_BossLaser";
		public static string Fx_BossWoosh = "Fx_BossWoosh";
		public static string Fx_BossDoorClose = "Fx_BossDoorClose";
		public static string Fx_WarpIn = "Fx_WarpIn";
		public static string Fx_StarGet = "Fx_StarGet";
		public static string Fx_CoinGold = "Fx_CoinGold";
		public static string Fx_WallHit = "Fx_WallHit";
		public static string Fx_LauncherShot = "Fx_LauncherShot";
		public static string Fx_LevelComplete = "Fx_LevelComplete";
		public static string Fx_BossHealthRefill = "Fx_BossHealthRefill";
		public static string Fx_Boss1FinalHit = "Fx_Boss1FinalHit";
		public static string Fx_LongExplosion = "Fx_LongExplosion";
		public static string Fx_DetonatorBeep = "Fx_DetonatorBeep";
		public static string Fx_SmallChomp = "Fx_SmallChomp";
		public static string Fx_Thud = "Fx_Thud";
		public static string Fx_FlipWoosh = "Fx_FlipWoosh";
		public static string Fx_AsteroidHit1 = "Fx_AsteroidHit1";
		public static string Fx_AsteroidHit2 = "Fx_AsteroidHit2";
		public static string Fx_FadeOut = "Fx_FadeOut";

		public static string Music_SpaceSound = "Music_SpaceSounds";
		public static string Music_GbGameJam =    "Music_GbGameJam";
		public static string Music_GalaxyMap = "Music_GalaxyMap";
		public static string Music_BossFight = "Music_BossFight";
		public static string Music_BossFight2 = "Music_BossFight2";
		public static string Music_StageClearJingle = "Music_StageClearJingle";
		public static string Music_TitleScreen = "Music_TitleScreen";
		public static string Music_Story = "Music_Story";
		public static string Music_Level_01 = "Music_Level_01";
		public static string Music_Level_02 = "Music_Level_02";
		public static string Music_Level_03 = "Music_Level_03";
		public static string Music_Level_04 = "Music_Level_04";
		public static string Music_Level_06 = "Music_Level_06";
		public static string Music_Level_07 = "Music_Level_07";
		public static string Music_Level_09 = "Music_Level_09";
		public static string Music_Level_11 = "Music_Level_11";
		public static string Music_Level_12 = "Music_Level_12";
		public static string Music_Level_14 = "Music_Level_14";
		public static string Music_Level_16 = "Music_Level_16";
		public static string Music_Level_17 = "Music_Level_17";
		public static string Music_Level_18 = "Music_Level_18";
		public static string Music_Level_19 = "Music_Level_19";
		public static string Music_Level_20 = "Music_Level_20";
		public static string Music_Level_21 = "Music_Level_21";
		public static string Music_Level_22 = "Music_Level_22";
		public static string Music_Level_23 = "Music_Level_23";
		public static string Music_Level_24 = "Music_Level_24";
		public static string Music_DeathJingle = "Music_DeathJingle";
		public static string Music_EndingSad = "Music_EndingSad";
		public static string Music_EndingRad = "Music_EndingRad";
		public static string Music_EndingBad = "Music_EndingBad";
		public static string Music_Treasure = "Music_Treasure";

		/// <summary>
		/// Cache of each group's first-read volume. For example, a base of 0.8 with a request of
		/// 0.5 sets the group to 0.4, and the base stays 0.8 for later mixes because the cached
		/// value is used.
		/// </summary>
		static StringHash<float> volumeBySounds = new StringHash<float>();
		static string currentMusic = null;
		static float currentMusicVolume = 1;

        /// <summary>
        /// The list starts with a "None" entry, followed by the track names.
        /// </summary>
        public static string[] musicTracks = new string[]{
            "None", Music_Story, Music_Level_01, Music_Level_02, Music_Level_03, Music_Level_04, Music_Level_06, Music_Level_07, Music_Level_09 ,
            Music_Level_11 , Music_Level_12     , Music_Level_14 , Music_Level_16 , Music_Level_17 , Music_Level_18     , Music_Level_19     , Music_Level_20 ,
            Music_Level_21     , Music_Level_22     , Music_Level_23     , Music_Level_24     , Music_BossFight     , Music_BossFight2 , Music_GalaxyMap ,
            Music_GbGameJam, Music_SpaceSound
        };

        static float fxMaster = 1;
		static float musicMaster = 1;
		/// <summary>
		/// Only read when an effect starts, so changing it does not affect effects that are already
		/// playing.
		/// </summary>
		public static float FxMaster {
			get { return fxMaster; }
			set {fxMaster = value;}
		}
		public static float MusicMaster {
			get { return musicMaster; }
			// Reapplies the level to the playing track right away, using the volume stored for
			// that track.
			set {
				musicMaster = value;
				if(currentMusic != null)
					MasterAudio.SetGroupVolume(currentMusic, MixedVolume(currentMusic, currentMusicVolume, value));
			}
		}

		public static void PlayMusic(string type, float volume = 1, bool crossfade = false)
		{
			try
			{
				if(AppManager.DebugOptions.muteMusic) {
					// While the debug mute flag is set, the track still starts, but at volume 0.
					volume = 0;
				}
				if(currentMusic == type) {
					// Replaying the current track stops and restarts it instead of fading it into
					// itself.
					crossfade = false;
				}
				if(currentMusic != null) {
					if(crossfade) {
						MasterAudio.FadeOutAllOfSound(currentMusic, 0.5f);
					} else {
						MasterAudio.StopAllOfSound(currentMusic);
					}
				}
				var v =  MixedVolume(type, volume, MusicMaster);
				if(crossfade) {
					// For a crossfade, the new group starts silent, and the old group fades out
					// over 0.5 s while the new one fades in over 1 s.
					MasterAudio.SetGroupVolume(type, 0);
					MasterAudio.PlaySound(type);
					MasterAudio.FadeSoundGroupToVolume(type, v, 1);
				}else {
					// The near-instant fade sets the group level, which replaces any earlier fade
					// of this group to 0.
					MasterAudio.FadeSoundGroupToVolume(type, v, 0.01f);
					MasterAudio.PlaySound(type, v);
				}
				// These are only updated when nothing above throws, so a failed call leaves the
				// previous track recorded.
				currentMusic = type;
				currentMusicVolume = volume;
			}
			catch (Exception ex)
			{
				Debug.Log(ex.StackTrace);
			}
		}

		public static void Play(string type, float volume = 1, float delay = 0, float pitch = 1)
		{
			try
			{
				// Effects are scaled down by a further 0.65: a base of 1, a request of 1 and a
				// master of 1 give 0.65.
				MasterAudio.PlaySound(type, MixedVolume(type, volume, FxMaster * 0.65f), pitch, delay);
			}
			catch (System.Exception ex) { 
				Debug.Log(ex.StackTrace);
			}
		}

		/// <summary>
		/// The default is false, so calling this with no argument unmutes. The flag is stored so
		/// that later PlayMusic calls keep the mute.
		/// </summary>
		public static void MuteMusic(bool value = false) {
			if(value){
				MasterAudio.MuteGroup(currentMusic);
			}else {
				MasterAudio.UnmuteGroup(currentMusic);
			}

			AppManager.DebugOptions.muteMusic = value;
		}

		public static void FadeMusicTo(float volume = 1, float duration = 1) {
			if(currentMusic != null) {
				// The target is stored so that a later change to MusicMaster keeps the faded
				// level.
				currentMusicVolume = volume;
				MasterAudio.FadeSoundGroupToVolume(currentMusic, MixedVolume(currentMusic, volume, musicMaster), duration);
			}
		}

		static float MixedVolume(string type, float volume, float masterVolume) {
			if(!volumeBySounds.HasKey(type)) {
				volumeBySounds[type] = MasterAudio.GetGroupVolume(type);
			}
			return volumeBySounds[type]*volume*masterVolume;
		}

		internal static void Stop(string type)
		{
			MasterAudio.StopAllOfSound(type);
		}

		public static string CurrentMusic {get{return currentMusic;}}

		internal static void PauseMusic(bool value)
		{
			// With no current track, pausing and unpausing do nothing.
			if(currentMusic == null)
				return;
			if(value) {
				MasterAudio.PauseSoundGroup(currentMusic);
			}else {
				MasterAudio.UnpauseSoundGroup(currentMusic);
			}
		}
	}
}
