// Stand-in for FullSerializer: fsData, the JSON-like value a serializer reads and writes.
using System;
using System.Collections.Generic;

namespace FullSerializer {
	/// <summary>
	/// One value: null, a bool, a double, a 64-bit integer, a string, a list or a string-keyed dictionary.
	/// </summary>
	public sealed class fsData {
		/// <summary>
		/// fsData.Null is a new, separate instance on each read here, whereas FullSerializer keeps
		/// one shared static fsData.Null.
		/// </summary>
		object value;

		public fsData() { }
		public fsData(bool value) { this.value = value; }
		public fsData(double value) { this.value = value; }
		public fsData(long value) { this.value = value; }
		public fsData(string value) { this.value = value; }
		public fsData(List<fsData> value) { this.value = value; }
		public fsData(Dictionary<string, fsData> value) { this.value = value; }

		public static fsData Null { get { return new fsData(); } }

		public bool IsNull { get { return value == null; } }
		public bool IsBool { get { return value is bool; } }
		public bool IsDouble { get { return value is double; } }
		public bool IsInt64 { get { return value is long; } }
		public bool IsString { get { return value is string; } }
		public bool IsList { get { return value is List<fsData>; } }
		public bool IsDictionary { get { return value is Dictionary<string, fsData>; } }

		public bool AsBool { get { return Cast<bool>(); } }
		public double AsDouble { get { return Cast<double>(); } }
		public long AsInt64 { get { return Cast<long>(); } }
		public string AsString { get { return Cast<string>(); } }
		public List<fsData> AsList { get { return Cast<List<fsData>>(); } }
		public Dictionary<string, fsData> AsDictionary { get { return Cast<Dictionary<string, fsData>>(); } }

		T Cast<T>() {
			if (value is T) return (T)value;
			throw new InvalidCastException("fsData holds " + (value == null ? "null" : value.GetType().Name) + ", not " + typeof(T).Name);
		}

		public override string ToString() {
			return fsJsonPrinter.CompressedJson(this);
		}
	}
}
