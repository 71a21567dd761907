/*
 * Direct converter for a galaxy state, storing its x and y position and current level under keys
 * named after the fields. The three members are read back in the same order, and their results are
 * combined into one fsResult.
 */
using UnityEngine;
using System.Collections.Generic;
using Seltemex.JumpJetRex;

namespace FullSerializer.Speedup {
	public class Seltemex_JumpJetRex_GalaxyState_DirectConverter : fsDirectConverter<GalaxyState> {
		protected override fsResult DoSerialize(GalaxyState model, Dictionary<string, fsData> serialized) {
			fsResult result = fsResult.Success;
			result += SerializeMember(serialized, "xPos", model.xPos);
			result += SerializeMember(serialized, "yPos", model.yPos);
			result += SerializeMember(serialized, "currentLevel", model.currentLevel);
			return result;
		}

		/// <summary>
		/// Each field is overwritten by the out value even when its key is missing, so partial data
		/// does not keep earlier positions.
		/// </summary>
		protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref GalaxyState model) {
			fsResult result = fsResult.Success;
			var v_xPos = model.xPos;
			result += DeserializeMember(data, "xPos", out v_xPos);
			model.xPos = v_xPos;
			var v_yPos = model.yPos;
			result += DeserializeMember(data, "yPos", out v_yPos);
			model.yPos = v_yPos;
			var v_currentLevel = model.currentLevel;
			result += DeserializeMember(data, "currentLevel", out v_currentLevel);
			model.currentLevel = v_currentLevel;
			return result;
		}

		public override object CreateInstance(fsData data, System.Type storageType) {
			return new GalaxyState();
		}
	}
}
