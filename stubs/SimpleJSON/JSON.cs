// Stand-in for the SimpleJSON library, which no package registry serves: parsing into nodes read
// by key, as text, or written back as JSON, handing the work on to System.Text.Json. See README.
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON) { return new JSONNode(JsonNode.Parse(aJSON)); }
    }

    public class JSONNode
    {
        readonly JsonNode node;

        internal JSONNode(JsonNode node) { this.node = node; }

        /// <summary>A missing key gives an empty node.</summary>
        public JSONNode this[string aKey]
        {
            get { return new JSONNode(node is JsonObject ? node[aKey] : null); }
        }

        /// <summary>The node's value as text: a string without quotes, any other value as written.</summary>
        public static implicit operator string(JSONNode d)
        {
            if (d == null || d.node == null) return null;
            JsonValue value = d.node as JsonValue;
            string text;
            return value != null && value.TryGetValue(out text) ? text : d.node.ToJsonString();
        }

        public override string ToString() { return node == null ? "null" : node.ToJsonString(); }
    }
}
