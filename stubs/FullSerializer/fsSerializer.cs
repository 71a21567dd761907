// Stand-in for FullSerializer: fsSerializer, objects to fsData and back through direct converters or public fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace FullSerializer {
	/// <summary>
	/// A type with an fsDirectConverter (any loaded assembly) goes through it; otherwise primitives,
	/// enums (by name), strings, arrays, lists, dictionaries and the public instance fields of
	/// classes and structs are handled here. After an object is read, IDeserializationCallback is called.
	/// </summary>
	public class fsSerializer {
		readonly Dictionary<Type, fsDirectConverter> directConverters = new Dictionary<Type, fsDirectConverter>();

		public fsSerializer() {
			var self = typeof(fsSerializer).Assembly;
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies()) {
				if (assembly != self && !References(assembly, self)) continue;
				foreach (var type in LoadableTypes(assembly)) {
					if (type.IsAbstract || type.ContainsGenericParameters || !typeof(fsDirectConverter).IsAssignableFrom(type)) continue;
					if (type.GetConstructor(Type.EmptyTypes) == null) continue;
					var converter = (fsDirectConverter)Activator.CreateInstance(type);
					converter.Serializer = this;
					directConverters[converter.ModelType] = converter;
				}
			}
		}

		static bool References(Assembly assembly, Assembly target) {
			string name = target.GetName().Name;
			foreach (var reference in assembly.GetReferencedAssemblies()) {
				if (reference.Name == name) return true;
			}
			return false;
		}

		static IEnumerable<Type> LoadableTypes(Assembly assembly) {
			try {
				return assembly.GetTypes();
			} catch (ReflectionTypeLoadException e) {
				return Array.FindAll(e.Types, t => t != null);
			}
		}

		/// <summary>
		/// An object built without running a constructor when the type has no parameterless one.
		/// </summary>
		public static object CreateEmpty(Type type) {
			if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) {
				return Activator.CreateInstance(type, true);
			}
			return RuntimeHelpers.GetUninitializedObject(type);
		}

		// ------------------------------------------------------------------
		// Serialize
		// ------------------------------------------------------------------

		public fsResult TrySerialize(Type storageType, object instance, out fsData data) {
			if (instance == null) {
				data = fsData.Null;
				return fsResult.Success;
			}
			// The runtime type is used here, but nothing records it or the object's identity: no
			// $type, $id or $ref entries are written as FullSerializer writes them, so the data is
			// read back as the declared storage type.
			Type type = instance.GetType();

			fsDirectConverter converter;
			if (directConverters.TryGetValue(type, out converter)) {
				return converter.TrySerialize(instance, out data, type);
			}

			if (type.IsEnum) {
				data = new fsData(instance.ToString());
				return fsResult.Success;
			}
			if (instance is string) {
				data = new fsData((string)instance);
				return fsResult.Success;
			}
			if (instance is bool) {
				data = new fsData((bool)instance);
				return fsResult.Success;
			}
			if (instance is float) {
				// Through the float's shortest text, so 0.35f is written as 0.35.
				data = new fsData(double.Parse(((float)instance).ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture));
				return fsResult.Success;
			}
			if (instance is double || instance is decimal) {
				data = new fsData(Convert.ToDouble(instance, CultureInfo.InvariantCulture));
				return fsResult.Success;
			}
			if (instance is ulong) {
				// Kept bit for bit in the 64-bit integer.
				data = new fsData(unchecked((long)(ulong)instance));
				return fsResult.Success;
			}
			if (instance is char) {
				data = new fsData(instance.ToString());
				return fsResult.Success;
			}
			if (type.IsPrimitive) {
				data = new fsData(Convert.ToInt64(instance, CultureInfo.InvariantCulture));
				return fsResult.Success;
			}

			fsResult result = fsResult.Success;
			if (instance is IDictionary) {
				var dictionary = new Dictionary<string, fsData>();
				foreach (DictionaryEntry entry in (IDictionary)instance) {
					fsData value;
					result += TrySerialize(typeof(object), entry.Value, out value);
					dictionary[Convert.ToString(entry.Key, CultureInfo.InvariantCulture)] = value;
				}
				data = new fsData(dictionary);
				return result;
			}
			if (instance is IEnumerable) {
				var list = new List<fsData>();
				foreach (var item in (IEnumerable)instance) {
					fsData value;
					result += TrySerialize(typeof(object), item, out value);
					list.Add(value);
				}
				data = new fsData(list);
				return result;
			}

			var members = new Dictionary<string, fsData>();
			foreach (var field in SerializedFields(type)) {
				fsData value;
				result += TrySerialize(field.FieldType, field.GetValue(instance), out value);
				members[field.Name] = value;
			}
			data = new fsData(members);
			return result;
		}

		/// <summary>
		/// Only public, non-readonly instance fields without [NonSerialized] are taken;
		/// FullSerializer also takes public auto-properties and members marked [SerializeField] or
		/// [fsProperty], and skips [fsIgnore].
		/// </summary>
		static IEnumerable<FieldInfo> SerializedFields(Type type) {
			foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public)) {
				if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false)) continue;
				yield return field;
			}
		}

		// ------------------------------------------------------------------
		// Deserialize
		// ------------------------------------------------------------------

		/// <summary>
		/// Reads data as storageType into result; an object passed in is filled, else a new one is made.
		/// </summary>
		public fsResult TryDeserialize(fsData data, Type storageType, ref object result) {
			if (data == null || data.IsNull) {
				result = storageType.IsValueType ? Activator.CreateInstance(storageType) : null;
				return fsResult.Success;
			}
			try {
				var outcome = Read(data, storageType, ref result);
				var callback = result as IDeserializationCallback;
				if (callback != null) callback.OnDeserialization(this);
				return outcome;
			} catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException) {
				return fsResult.Fail("Cannot read " + storageType.Name + " from " + data + ": " + e.Message);
			}
		}

		fsResult Read(fsData data, Type storageType, ref object result) {
			fsDirectConverter converter;
			if (directConverters.TryGetValue(storageType, out converter)) {
				if (result == null || result.GetType() != storageType) result = converter.CreateInstance(data, storageType);
				return converter.TryDeserialize(data, ref result, storageType);
			}

			Type nullable = Nullable.GetUnderlyingType(storageType);
			if (nullable != null) storageType = nullable;

			if (storageType == typeof(object)) {
				result = PlainValue(data);
				return fsResult.Success;
			}
			if (storageType.IsEnum) {
				result = data.IsString ? Enum.Parse(storageType, data.AsString) : Enum.ToObject(storageType, data.AsInt64);
				return fsResult.Success;
			}
			if (storageType == typeof(string)) {
				result = data.AsString;
				return fsResult.Success;
			}
			if (storageType == typeof(bool)) {
				result = data.AsBool;
				return fsResult.Success;
			}
			if (storageType == typeof(char)) {
				result = data.AsString[0];
				return fsResult.Success;
			}
			if (storageType == typeof(ulong)) {
				result = unchecked((ulong)data.AsInt64);
				return fsResult.Success;
			}
			if (storageType.IsPrimitive || storageType == typeof(decimal)) {
				result = Convert.ChangeType(Number(data), storageType, CultureInfo.InvariantCulture);
				return fsResult.Success;
			}

			fsResult outcome = fsResult.Success;
			if (storageType.IsArray) {
				Type element = storageType.GetElementType();
				var items = data.AsList;
				var array = Array.CreateInstance(element, items.Count);
				for (int i = 0; i < items.Count; i++) {
					object item = null;
					outcome += TryDeserialize(items[i], element, ref item);
					array.SetValue(item, i);
				}
				result = array;
				return outcome;
			}
			if (storageType.IsGenericType && storageType.GetGenericTypeDefinition() == typeof(Dictionary<,>)) {
				var args = storageType.GetGenericArguments();
				var dictionary = (IDictionary)(result ?? Activator.CreateInstance(storageType));
				dictionary.Clear();
				foreach (var pair in data.AsDictionary) {
					object value = null;
					outcome += TryDeserialize(pair.Value, args[1], ref value);
					dictionary[Key(pair.Key, args[0])] = value;
				}
				result = dictionary;
				return outcome;
			}
			if (storageType.IsGenericType && storageType.GetGenericTypeDefinition() == typeof(List<>)) {
				Type element = storageType.GetGenericArguments()[0];
				var list = (IList)(result ?? Activator.CreateInstance(storageType));
				list.Clear();
				foreach (var itemData in data.AsList) {
					object item = null;
					outcome += TryDeserialize(itemData, element, ref item);
					list.Add(item);
				}
				result = list;
				return outcome;
			}

			var members = data.AsDictionary;
			if (result == null || result.GetType() != storageType) result = CreateEmpty(storageType);
			foreach (var field in SerializedFields(storageType)) {
				fsData memberData;
				if (!members.TryGetValue(field.Name, out memberData)) continue;
				object value = null;
				outcome += TryDeserialize(memberData, field.FieldType, ref value);
				field.SetValue(result, value);
			}
			return outcome;
		}

		static object Number(fsData data) {
			if (data.IsInt64) return data.AsInt64;
			if (data.IsDouble) return data.AsDouble;
			// Non-finite numbers are written as strings ("NaN", "Infinity").
			return double.Parse(data.AsString, CultureInfo.InvariantCulture);
		}

		static object Key(string key, Type keyType) {
			if (keyType == typeof(string)) return key;
			if (keyType.IsEnum) return Enum.Parse(keyType, key);
			return Convert.ChangeType(key, keyType, CultureInfo.InvariantCulture);
		}

		static object PlainValue(fsData data) {
			if (data.IsNull) return null;
			if (data.IsBool) return data.AsBool;
			if (data.IsDouble) return data.AsDouble;
			if (data.IsInt64) return data.AsInt64;
			if (data.IsString) return data.AsString;
			if (data.IsList) {
				var list = new List<object>();
				foreach (var item in data.AsList) list.Add(PlainValue(item));
				return list;
			}
			var dictionary = new Dictionary<string, object>();
			foreach (var pair in data.AsDictionary) dictionary[pair.Key] = PlainValue(pair.Value);
			return dictionary;
		}
	}
}
