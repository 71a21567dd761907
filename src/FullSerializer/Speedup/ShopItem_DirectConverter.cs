/*
 * Direct converter for the displayed shop item. It saves ten members under keys named after their
 * fields: the head, jets, boots and body visuals, then the same type, head and two pallette keys
 * used by the ShopItemData converter, then the disabled and hat flags. Both directions walk the
 * members in one order and merge each member's fsResult, so a failure is reported without stopping
 * the rest.
 */
using UnityEngine;
using System.Collections.Generic;
using Seltemex.JumpJetRex;

namespace FullSerializer.Speedup {
	public class ShopItem_DirectConverter : fsDirectConverter<ShopItem> {
		/// <summary>
		/// The visual members go through the serializer like plain values, so how they appear in
		/// the output depends on the converter registered for their types.
		/// </summary>
		protected override fsResult DoSerialize(ShopItem model, Dictionary<string, fsData> serialized) {
			fsResult result = fsResult.Success;
			result += SerializeMember(serialized, "headSprite", model.headSprite);
			result += SerializeMember(serialized, "jetsDisplay", model.jetsDisplay);
			result += SerializeMember(serialized, "bootsSprite", model.bootsSprite);
			result += SerializeMember(serialized, "bodySprite", model.bodySprite);
			result += SerializeMember(serialized, "type", model.type);
			result += SerializeMember(serialized, "head", model.head);
			result += SerializeMember(serialized, "pallette1", model.pallette1);
			result += SerializeMember(serialized, "pallette2", model.pallette2);
			result += SerializeMember(serialized, "isDisabled", model.isDisabled);
			result += SerializeMember(serialized, "isHat", model.isHat);
			return result;
		}

		/// <summary>
		/// The shared keys match ShopItemData's spelling, so data written from either type carries
		/// those four fields under identical names. Every field is replaced by its out value.
		/// </summary>
		protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref ShopItem model) {
			fsResult result = fsResult.Success;
			var v_headSprite = model.headSprite;
			result += DeserializeMember(data, "headSprite", out v_headSprite);
			model.headSprite = v_headSprite;
			var v_jetsDisplay = model.jetsDisplay;
			result += DeserializeMember(data, "jetsDisplay", out v_jetsDisplay);
			model.jetsDisplay = v_jetsDisplay;
			var v_bootsSprite = model.bootsSprite;
			result += DeserializeMember(data, "bootsSprite", out v_bootsSprite);
			model.bootsSprite = v_bootsSprite;
			var v_bodySprite = model.bodySprite;
			result += DeserializeMember(data, "bodySprite", out v_bodySprite);
			model.bodySprite = v_bodySprite;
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
			var v_isDisabled = model.isDisabled;
			result += DeserializeMember(data, "isDisabled", out v_isDisabled);
			model.isDisabled = v_isDisabled;
			var v_isHat = model.isHat;
			result += DeserializeMember(data, "isHat", out v_isHat);
			model.isHat = v_isHat;
			return result;
		}

		/// <summary>
		/// Blank item for DoDeserialize to populate through its ref parameter.
		/// </summary>
		public override object CreateInstance(fsData data, System.Type storageType) {
			return new ShopItem();
		}
	}
}
