// Stand-in for the SimpleJSON parser (no package of that name is served): only the members that
// DataLoader calls, handing the parsing on to System.Text.Json.
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON {
	public static class JSON {
		public static JSONNode Parse(string aJSON) {
			return new JSONNode(JsonDocument.Parse(aJSON).RootElement);
		}
	}

	public class JSONNode {
		protected readonly JsonElement element;

		public JSONNode(JsonElement element) { this.element = element; }

		public JSONNode this[string aKey] { get { return new JSONNode(element.GetProperty(aKey)); } }
		public JSONNode this[int aIndex] { get { return new JSONNode(element[aIndex]); } }
		public JSONArray AsArray { get { return new JSONArray(element); } }
		public int AsInt { get { return (int)AsFloat; } }

		/// <summary>A number or a numeric string, in the invariant culture.</summary>
		public float AsFloat {
			get {
				return element.ValueKind == JsonValueKind.String
					? float.Parse(element.GetString(), CultureInfo.InvariantCulture)
					: element.GetSingle();
			}
		}

		public static implicit operator string(JSONNode aNode) {
			return aNode.element.ValueKind == JsonValueKind.String ? aNode.element.GetString() : aNode.element.GetRawText();
		}
	}

	public class JSONArray : JSONNode {
		public JSONArray(JsonElement element) : base(element) { }
		public int Count { get { return element.GetArrayLength(); } }
	}
}
