// Stand-in for FullSerializer: the converter bases (fsBaseConverter, fsDirectConverter<TModel>).
using System;
using System.Collections.Generic;

namespace FullSerializer {
	/// <summary>
	/// A converter turns one type into fsData and back; Serializer is the fsSerializer using it,
	/// which the member helpers hand nested values to.
	/// </summary>
	public abstract class fsBaseConverter {
		public fsSerializer Serializer;

		/// <summary>
		/// Builds the empty object that TryDeserialize then fills in.
		/// </summary>
		public virtual object CreateInstance(fsData data, Type storageType) {
			return fsSerializer.CreateEmpty(storageType);
		}

		public abstract fsResult TrySerialize(object instance, out fsData serialized, Type storageType);
		public abstract fsResult TryDeserialize(fsData data, ref object instance, Type storageType);

		protected fsResult SerializeMember<T>(Dictionary<string, fsData> data, string name, T value) {
			fsData memberData;
			var result = Serializer.TrySerialize(typeof(T), value, out memberData);
			if (result.Succeeded) data[name] = memberData;
			return result;
		}

		/// <summary>
		/// A member missing from the data fails and gives default(T), as in FullSerializer.
		/// </summary>
		protected fsResult DeserializeMember<T>(Dictionary<string, fsData> data, string name, out T value) {
			fsData memberData;
			if (!data.TryGetValue(name, out memberData)) {
				value = default(T);
				return fsResult.Fail("Unable to find member \"" + name + "\"");
			}
			object instance = null;
			var result = Serializer.TryDeserialize(memberData, typeof(T), ref instance);
			value = instance == null ? default(T) : (T)instance;
			return result;
		}
	}

	/// <summary>
	/// A converter bound to one model type, found by the serializer by that type.
	/// </summary>
	public abstract class fsDirectConverter : fsBaseConverter {
		public abstract Type ModelType { get; }
	}

	/// <summary>
	/// A converter that writes its model as a dictionary of named members.
	/// </summary>
	public abstract class fsDirectConverter<TModel> : fsDirectConverter {
		public override Type ModelType { get { return typeof(TModel); } }

		protected abstract fsResult DoSerialize(TModel model, Dictionary<string, fsData> serialized);
		protected abstract fsResult DoDeserialize(Dictionary<string, fsData> data, ref TModel model);

		public sealed override fsResult TrySerialize(object instance, out fsData serialized, Type storageType) {
			var members = new Dictionary<string, fsData>();
			var result = DoSerialize((TModel)instance, members);
			serialized = new fsData(members);
			return result;
		}

		public sealed override fsResult TryDeserialize(fsData data, ref object instance, Type storageType) {
			if (!data.IsDictionary) return fsResult.Fail(typeof(TModel).Name + " expects a dictionary, got " + data);
			var model = (TModel)instance;
			var result = DoDeserialize(data.AsDictionary, ref model);
			instance = model;
			return result;
		}
	}
}
