/*
 * Full Serializer direct converter for the settings object. It writes each of its ten fields under
 * a key spelled like the field and reads them back the same way, so the library need not reflect
 * over the type. Every member call adds its fsResult to a running total, so one bad value does not
 * stop the others. The key strings are the saved format: renaming one leaves existing data under
 * the old key unread.
 */
using UnityEngine;
using System.Collections.Generic;
using Seltemex.JumpJetRex;

namespace FullSerializer.Speedup {
	public class AppSettings_DirectConverter : fsDirectConverter<AppSettings> {
		/// <summary>
		/// keyMap goes back through the serializer like the scalar fields, so its nested form comes
		/// from whatever converter handles its type.
		/// </summary>
		protected override fsResult DoSerialize(AppSettings model, Dictionary<string, fsData> serialized) {
			fsResult result = fsResult.Success;
			result += SerializeMember(serialized, "isFullscreen", model.isFullscreen);
			result += SerializeMember(serialized, "isVsync", model.isVsync);
			result += SerializeMember(serialized, "screenWidth", model.screenWidth);
			result += SerializeMember(serialized, "screenHeight", model.screenHeight);
			result += SerializeMember(serialized, "fxVolume", model.fxVolume);
			result += SerializeMember(serialized, "musicVolume", model.musicVolume);
			result += SerializeMember(serialized, "targetFps", model.targetFps);
			result += SerializeMember(serialized, "disableAutoGhost", model.disableAutoGhost);
			result += SerializeMember(serialized, "disableDashCancel", model.disableDashCancel);
			result += SerializeMember(serialized, "keyMap", model.keyMap);
			return result;
		}

		/// <summary>
		/// Each field takes whatever DeserializeMember assigns through out, whether or not that
		/// member succeeded. The seeded local cannot feed an out parameter, so the field's prior
		/// value never survives the call.
		/// </summary>
		protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref AppSettings model) {
			fsResult result = fsResult.Success;
			var v_isFullscreen = model.isFullscreen;
			result += DeserializeMember(data, "isFullscreen", out v_isFullscreen);
			model.isFullscreen = v_isFullscreen;
			var v_isVsync = model.isVsync;
			result += DeserializeMember(data, "isVsync", out v_isVsync);
			model.isVsync = v_isVsync;
			var v_screenWidth = model.screenWidth;
			result += DeserializeMember(data, "screenWidth", out v_screenWidth);
			model.screenWidth = v_screenWidth;
			var v_screenHeight = model.screenHeight;
			result += DeserializeMember(data, "screenHeight", out v_screenHeight);
			model.screenHeight = v_screenHeight;
			var v_fxVolume = model.fxVolume;
			result += DeserializeMember(data, "fxVolume", out v_fxVolume);
			model.fxVolume = v_fxVolume;
			var v_musicVolume = model.musicVolume;
			result += DeserializeMember(data, "musicVolume", out v_musicVolume);
			model.musicVolume = v_musicVolume;
			var v_targetFps = model.targetFps;
			result += DeserializeMember(data, "targetFps", out v_targetFps);
			model.targetFps = v_targetFps;
			var v_disableAutoGhost = model.disableAutoGhost;
			result += DeserializeMember(data, "disableAutoGhost", out v_disableAutoGhost);
			model.disableAutoGhost = v_disableAutoGhost;
			var v_disableDashCancel = model.disableDashCancel;
			result += DeserializeMember(data, "disableDashCancel", out v_disableDashCancel);
			model.disableDashCancel = v_disableDashCancel;
			var v_keyMap = model.keyMap;
			result += DeserializeMember(data, "keyMap", out v_keyMap);
			model.keyMap = v_keyMap;
			return result;
		}

		/// <summary>
		/// Blank object that the library passes to DoDeserialize by ref to fill. The incoming data
		/// and storage type are not consulted.
		/// </summary>
		public override object CreateInstance(fsData data, System.Type storageType) {
			return new AppSettings();
		}
	}
}
