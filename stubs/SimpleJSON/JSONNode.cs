// Stand-in for the SimpleJSON library's JSONNode, handing on to System.Text.Json.
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        readonly JsonElement e;
        JSONNode(JsonElement e) { this.e = e; }

        public static JSONNode Parse(string aJSON)
        {
            using (JsonDocument d = JsonDocument.Parse(aJSON)) return new JSONNode(d.RootElement.Clone());
        }

        public int Count => e.ValueKind == JsonValueKind.Array ? e.GetArrayLength()
            : e.ValueKind == JsonValueKind.Object ? e.EnumerateObject().Count() : 0;

        /// <summary>The i-th element of an array (or value of an object); null when there is none.</summary>
        public JSONNode this[int i] => i < 0 || i >= Count ? null
            : new JSONNode(e.ValueKind == JsonValueKind.Array ? e[i] : e.EnumerateObject().ElementAt(i).Value);

        /// <summary>The value under the key; null when the key is missing.</summary>
        public JSONNode this[string key] =>
            e.ValueKind == JsonValueKind.Object && e.TryGetProperty(key, out JsonElement v) ? new JSONNode(v) : null;

        /// <summary>A string's value; for anything else its JSON text (a number's digits).</summary>
        public string Value => e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();

        public static implicit operator string(JSONNode d) => d?.Value;

        public override string ToString() => e.GetRawText();
    }
}
