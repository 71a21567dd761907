/*
 * Direct converter for SerializeTest that writes and reads no members. Its dictionary stays empty,
 * and deserializing leaves the freshly created instance unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

namespace FullSerializer.Speedup {
	public class SerializeTest_DirectConverter : fsDirectConverter<SerializeTest> {
		protected override fsResult DoSerialize(SerializeTest model, Dictionary<string, fsData> serialized) {
			fsResult result = fsResult.Success;

			return result;
		}

		protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref SerializeTest model) {
			fsResult result = fsResult.Success;

			return result;
		}

		public override object CreateInstance(fsData data, System.Type storageType) {
			return new SerializeTest();
		}
	}
}
