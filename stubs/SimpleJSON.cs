// Stand-in for SimpleJSON (namespace SimpleJSON), handed on to System.Text.Json.
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        internal readonly JsonElement element;

        internal JSONNode(JsonElement element)
        {
            this.element = element;
        }

        public static JSONNode Parse(string aJSON) => new JSONNode(JsonDocument.Parse(aJSON).RootElement.Clone());

        public JSONNode this[string key] => new JSONNode(element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out var v) ? v : default);

        public JSONNode this[int index] => new JSONNode(element.ValueKind == JsonValueKind.Array && index < element.GetArrayLength() ? element[index] : default);

        /// <summary>
        /// An object counts 0 here, unlike SimpleJSON, whose JSONObject counts its keys; only
        /// arrays give a length.
        /// </summary>
        public int Count => element.ValueKind == JsonValueKind.Array ? element.GetArrayLength() : 0;

        public string Value => element.ValueKind switch
        {
            JsonValueKind.String => element.GetString(),
            JsonValueKind.Number or JsonValueKind.True or JsonValueKind.False => element.GetRawText(),
            _ => ""
        };

        public int AsInt => double.TryParse(Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var d) ? (int)d : 0;

        public JSONArray AsArray => element.ValueKind == JsonValueKind.Array ? new JSONArray(element) : null;

        public static implicit operator string(JSONNode node) => node?.Value;
    }

    public class JSONArray : JSONNode
    {
        internal JSONArray(JsonElement element) : base(element) { }
    }

    public static class JSON
    {
        public static JSONNode Parse(string aJSON) => JSONNode.Parse(aJSON);
    }
}
