// Stands in for SimpleJSON: parses with System.Text.Json; a missing key or index gives a node equal to null.
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		/// <summary>
		/// Input that System.Text.Json rejects throws a JsonException here. SimpleJSON's own parser
		/// is more lenient, for example about unquoted tokens.
		/// </summary>
		public static JSONNode Parse(string aJSON)
		{
			using (JsonDocument d = JsonDocument.Parse(aJSON))
				return new JSONNode(d.RootElement.Clone());
		}
	}

	public class JSONNode
	{
		JsonElement e;

		internal JSONNode(JsonElement e)
		{
			this.e = e;
		}

		bool IsNull { get { return e.ValueKind == JsonValueKind.Undefined || e.ValueKind == JsonValueKind.Null; } }

		public JSONNode this[string aKey] {
			get {
				JsonElement c;
				return new JSONNode(e.ValueKind == JsonValueKind.Object && e.TryGetProperty(aKey, out c) ? c : default);
			}
		}

		public JSONNode this[int aIndex] {
			get {
				bool ok = e.ValueKind == JsonValueKind.Array && aIndex >= 0 && aIndex < e.GetArrayLength();
				return new JSONNode(ok ? e[aIndex] : default);
			}
		}

		public string Value {
			get {
				switch (e.ValueKind) {
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number:
				case JsonValueKind.True:
				case JsonValueKind.False: return e.GetRawText();
				default: return "";
				}
			}
		}

		public int AsInt { get { return (int)AsDouble; } }

		public float AsFloat { get { return (float)AsDouble; } }

		double AsDouble {
			get {
				double d;
				return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
			}
		}

		public static implicit operator string(JSONNode d)
		{
			return d == null ? null : d.Value;
		}

		public static bool operator ==(JSONNode a, JSONNode b)
		{
			if (ReferenceEquals(a, b))
				return true;
			return (a is null || a.IsNull) && (b is null || b.IsNull);
		}

		public static bool operator !=(JSONNode a, JSONNode b)
		{
			return !(a == b);
		}

		public override bool Equals(object o)
		{
			return o is JSONNode n ? this == n : o == null && IsNull;
		}

		public override int GetHashCode()
		{
			return IsNull ? 0 : e.GetRawText().GetHashCode();
		}
	}
}
