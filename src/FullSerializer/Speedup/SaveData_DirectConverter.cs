/*
 * Direct converter for the top-level save record. It writes nine members under keys matching their
 * field names and reads them back in the same order. Nested values such as the settings, game
 * saves and stats are handed back to the serializer by SerializeMember and DeserializeMember, so
 * the other converters here can handle them in turn. Each step's fsResult joins a running total,
 * so one failing member does not stop the rest.
 */
using UnityEngine;
using System.Collections.Generic;
using Seltemex.JumpJetRex;

namespace FullSerializer.Speedup {
	public class SaveData_DirectConverter : fsDirectConverter<SaveData> {
		protected override fsResult DoSerialize(SaveData model, Dictionary<string, fsData> serialized) {
			fsResult result = fsResult.Success;
			// The whole settings object nests under one key, giving it its own sub-dictionary
			// rather than flattening its fields into this one.
			result += SerializeMember(serialized, "AppSettings", model.AppSettings);
			result += SerializeMember(serialized, "GameSaves", model.GameSaves);
			result += SerializeMember(serialized, "Stats", model.Stats);
			result += SerializeMember(serialized, "GlobalProgress", model.GlobalProgress);
			result += SerializeMember(serialized, "CompletedAchievements", model.CompletedAchievements);
			result += SerializeMember(serialized, "currentSaveIndex", model.currentSaveIndex);
			result += SerializeMember(serialized, "steamId", model.steamId);
			result += SerializeMember(serialized, "deviceId", model.deviceId);
            result += SerializeMember(serialized, "appVersion", model.appVersion);
            return result;
		}

		/// <summary>
		/// Every field, including nested objects, is replaced by what DeserializeMember assigns
		/// through out; the seeded locals cannot carry the old values through.
		/// </summary>
		protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref SaveData model) {
			fsResult result = fsResult.Success;
			var v_AppSettings = model.AppSettings;
			result += DeserializeMember(data, "AppSettings", out v_AppSettings);
			model.AppSettings = v_AppSettings;
			var v_GameSaves = model.GameSaves;
			result += DeserializeMember(data, "GameSaves", out v_GameSaves);
			model.GameSaves = v_GameSaves;
			var v_Stats = model.Stats;
			result += DeserializeMember(data, "Stats", out v_Stats);
			model.Stats = v_Stats;
			var v_GlobalProgress = model.GlobalProgress;
			result += DeserializeMember(data, "GlobalProgress", out v_GlobalProgress);
			model.GlobalProgress = v_GlobalProgress;
			var v_CompletedAchievements = model.CompletedAchievements;
			result += DeserializeMember(data, "CompletedAchievements", out v_CompletedAchievements);
			model.CompletedAchievements = v_CompletedAchievements;
			var v_currentSaveIndex = model.currentSaveIndex;
			result += DeserializeMember(data, "currentSaveIndex", out v_currentSaveIndex);
			model.currentSaveIndex = v_currentSaveIndex;
			var v_steamId = model.steamId;
			result += DeserializeMember(data, "steamId", out v_steamId);
			model.steamId = v_steamId;
			var v_deviceId = model.deviceId;
			result += DeserializeMember(data, "deviceId", out v_deviceId);
			model.deviceId = v_deviceId;
			var v_appVersion = model.appVersion;
			result += DeserializeMember(data, "appVersion", out v_appVersion);
			model.appVersion = v_appVersion;
			return result;
		}

		/// <summary>
		/// Empty record that DoDeserialize then populates member by member.
		/// </summary>
		public override object CreateInstance(fsData data, System.Type storageType) {
			return new SaveData();
		}
	}
}
