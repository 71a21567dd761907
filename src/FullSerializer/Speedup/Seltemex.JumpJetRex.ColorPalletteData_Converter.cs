/*
 * Maps a palette data object to and from Full Serializer's key/value form without reflection, one
 * key per field, with each key spelled exactly like its field. DoSerialize and DoDeserialize cover
 * the same sixteen members in the same order. Both keep going after a failed member and return the
 * merged fsResult. CreateInstance supplies the blank object that DoDeserialize fills through its
 * ref parameter. A field added to the data class needs a matching line in both methods, or it
 * drops out of saved and loaded data.
 */
using UnityEngine;
using System.Collections.Generic;

namespace FullSerializer.Speedup {
	public class Seltemex_JumpJetRex_ColorPalletteData_DirectConverter : fsDirectConverter<Seltemex.JumpJetRex.ColorPalletteData> {
		/// <summary>
		/// After the name and the mid1, mid2, dark and light values come sellInStore and then a
		/// shop-chance field paired with a use-as flag for each of body, belly, boots and jets,
		/// ending with highContrast and baseCost. Each SerializeMember call adds one entry to the
		/// dictionary.
		/// </summary>
		protected override fsResult DoSerialize(Seltemex.JumpJetRex.ColorPalletteData model, Dictionary<string, fsData> serialized) {
			fsResult result = fsResult.Success;
			result += SerializeMember(serialized, "name", model.name);
			result += SerializeMember(serialized, "mid1", model.mid1);
			result += SerializeMember(serialized, "mid2", model.mid2);
			result += SerializeMember(serialized, "dark", model.dark);
			result += SerializeMember(serialized, "light", model.light);
			result += SerializeMember(serialized, "sellInStore", model.sellInStore);
			result += SerializeMember(serialized, "bodyShopChance", model.bodyShopChance);
			result += SerializeMember(serialized, "useAsBody", model.useAsBody);
			result += SerializeMember(serialized, "bellyShopChance", model.bellyShopChance);
			result += SerializeMember(serialized, "useAsBelly", model.useAsBelly);
			result += SerializeMember(serialized, "bootsShopChance", model.bootsShopChance);
			result += SerializeMember(serialized, "useAsBoots", model.useAsBoots);
			result += SerializeMember(serialized, "jetsShopChance", model.jetsShopChance);
			result += SerializeMember(serialized, "useAsJets", model.useAsJets);
			result += SerializeMember(serialized, "highContrast", model.highContrast);
			result += SerializeMember(serialized, "baseCost", model.baseCost);
			return result;
		}

		/// <summary>
		/// The key strings must match those in DoSerialize character for character, including the
		/// pallette spelling in the type name. A mismatch makes that member fail and its field take
		/// whatever DeserializeMember assigns through out.
		/// </summary>
		protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref Seltemex.JumpJetRex.ColorPalletteData model) {
			fsResult result = fsResult.Success;
			var v_name = model.name;
			result += DeserializeMember(data, "name", out v_name);
			model.name = v_name;
			var v_mid1 = model.mid1;
			result += DeserializeMember(data, "mid1", out v_mid1);
			model.mid1 = v_mid1;
			var v_mid2 = model.mid2;
			result += DeserializeMember(data, "mid2", out v_mid2);
			model.mid2 = v_mid2;
			var v_dark = model.dark;
			result += DeserializeMember(data, "dark", out v_dark);
			model.dark = v_dark;
			var v_light = model.light;
			result += DeserializeMember(data, "light", out v_light);
			model.light = v_light;
			var v_sellInStore = model.sellInStore;
			result += DeserializeMember(data, "sellInStore", out v_sellInStore);
			model.sellInStore = v_sellInStore;
			var v_bodyShopChance = model.bodyShopChance;
			result += DeserializeMember(data, "bodyShopChance", out v_bodyShopChance);
			model.bodyShopChance = v_bodyShopChance;
			var v_useAsBody = model.useAsBody;
			result += DeserializeMember(data, "useAsBody", out v_useAsBody);
			model.useAsBody = v_useAsBody;
			var v_bellyShopChance = model.bellyShopChance;
			result += DeserializeMember(data, "bellyShopChance", out v_bellyShopChance);
			model.bellyShopChance = v_bellyShopChance;
			var v_useAsBelly = model.useAsBelly;
			result += DeserializeMember(data, "useAsBelly", out v_useAsBelly);
			model.useAsBelly = v_useAsBelly;
			var v_bootsShopChance = model.bootsShopChance;
			result += DeserializeMember(data, "bootsShopChance", out v_bootsShopChance);
			model.bootsShopChance = v_bootsShopChance;
			var v_useAsBoots = model.useAsBoots;
			result += DeserializeMember(data, "useAsBoots", out v_useAsBoots);
			model.useAsBoots = v_useAsBoots;
			var v_jetsShopChance = model.jetsShopChance;
			result += DeserializeMember(data, "jetsShopChance", out v_jetsShopChance);
			model.jetsShopChance = v_jetsShopChance;
			var v_useAsJets = model.useAsJets;
			result += DeserializeMember(data, "useAsJets", out v_useAsJets);
			model.useAsJets = v_useAsJets;
			var v_highContrast = model.highContrast;
			result += DeserializeMember(data, "highContrast", out v_highContrast);
			model.highContrast = v_highContrast;
			var v_baseCost = model.baseCost;
			result += DeserializeMember(data, "baseCost", out v_baseCost);
			model.baseCost = v_baseCost;
			return result;
		}

		/// <summary>
		/// Fresh palette for DoDeserialize to fill; the data and storage type are ignored.
		/// </summary>
		public override object CreateInstance(fsData data, System.Type storageType) {
			return new Seltemex.JumpJetRex.ColorPalletteData();
		}
	}
}
