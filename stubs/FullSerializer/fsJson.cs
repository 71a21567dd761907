// Stand-in for FullSerializer: fsJsonParser and fsJsonPrinter, JSON text to fsData and back (System.Text.Json does the text).
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace FullSerializer {
	public static class fsJsonParser {
		public static fsResult Parse(string input, out fsData data) {
			try {
				using (var document = JsonDocument.Parse(input)) {
					data = FromElement(document.RootElement);
				}
				return fsResult.Success;
			} catch (JsonException e) {
				data = null;
				return fsResult.Fail("Bad JSON: " + e.Message);
			}
		}

		static fsData FromElement(JsonElement element) {
			switch (element.ValueKind) {
				case JsonValueKind.Object:
					var dictionary = new Dictionary<string, fsData>();
					foreach (var property in element.EnumerateObject()) dictionary[property.Name] = FromElement(property.Value);
					return new fsData(dictionary);
				case JsonValueKind.Array:
					var list = new List<fsData>();
					foreach (var item in element.EnumerateArray()) list.Add(FromElement(item));
					return new fsData(list);
				case JsonValueKind.String:
					return new fsData(element.GetString());
				case JsonValueKind.Number:
					long integer;
					if (element.TryGetInt64(out integer)) return new fsData(integer);
					return new fsData(element.GetDouble());
				case JsonValueKind.True:
					return new fsData(true);
				case JsonValueKind.False:
					return new fsData(false);
				default:
					return fsData.Null;
			}
		}
	}

	public static class fsJsonPrinter {
		public static string CompressedJson(fsData data) {
			return Print(data, false);
		}

		public static string PrettyJson(fsData data) {
			return Print(data, true);
		}

		static string Print(fsData data, bool indented) {
			using (var stream = new MemoryStream()) {
				using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = indented })) {
					Write(writer, data);
				}
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		static void Write(Utf8JsonWriter writer, fsData data) {
			if (data == null || data.IsNull) writer.WriteNullValue();
			else if (data.IsBool) writer.WriteBooleanValue(data.AsBool);
			else if (data.IsInt64) writer.WriteNumberValue(data.AsInt64);
			else if (data.IsDouble) {
				// A whole-number double such as 1.0 is written as 1 and parsed back as an Int64,
				// whereas FullSerializer's printer adds ".0" to keep it a double.
				double value = data.AsDouble;
				// JSON has no NaN or infinity: those go out as strings the serializer reads back.
				if (double.IsNaN(value) || double.IsInfinity(value)) writer.WriteStringValue(value.ToString(System.Globalization.CultureInfo.InvariantCulture));
				else writer.WriteNumberValue(value);
			}
			else if (data.IsString) writer.WriteStringValue(data.AsString);
			else if (data.IsList) {
				writer.WriteStartArray();
				foreach (var item in data.AsList) Write(writer, item);
				writer.WriteEndArray();
			}
			else {
				writer.WriteStartObject();
				foreach (var pair in data.AsDictionary) {
					writer.WritePropertyName(pair.Key);
					Write(writer, pair.Value);
				}
				writer.WriteEndObject();
			}
		}
	}
}
