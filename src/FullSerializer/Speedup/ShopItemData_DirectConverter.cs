/*
 * Direct converter for a shop item record holding a type, a head and two pallette values, each
 * saved under a key spelled like its field. Serialization and deserialization visit the four
 * members in the same order and add up their fsResults. CreateInstance provides the empty object
 * that deserialization fills.
 */
using UnityEngine;
using System.Collections.Generic;
using Seltemex.JumpJetRex;

namespace FullSerializer.Speedup {
	public class ShopItemData_DirectConverter : fsDirectConverter<ShopItemData> {
		protected override fsResult DoSerialize(ShopItemData model, Dictionary<string, fsData> serialized) {
			fsResult result = fsResult.Success;
			result += SerializeMember(serialized, "type", model.type);
			result += SerializeMember(serialized, "head", model.head);
			result += SerializeMember(serialized, "pallette1", model.pallette1);
			result += SerializeMember(serialized, "pallette2", model.pallette2);
			return result;
		}

		/// <summary>
		/// The failure of one member does not skip the later ones; all four fields are reassigned
		/// from their out values.
		/// </summary>
		protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref ShopItemData model) {
			fsResult result = fsResult.Success;
			var v_type = model.type;
			result += DeserializeMember(data, "type", out v_type);
			model.type = v_type;
			var v_head = model.head;
			result += DeserializeMember(data, "head", out v_head);
			model.head = v_head;
			var v_pallette1 = model.pallette1;
			result += DeserializeMember(data, "pallette1", out v_pallette1);
			model.pallette1 = v_pallette1;
			var v_pallette2 = model.pallette2;
			result += DeserializeMember(data, "pallette2", out v_pallette2);
			model.pallette2 = v_pallette2;
			return result;
		}

		public override object CreateInstance(fsData data, System.Type storageType) {
			return new ShopItemData();
		}
	}
}
