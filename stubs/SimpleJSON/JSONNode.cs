// Stand-in for the SimpleJSON library's JSONNode: parses JSON text into a node of its values.
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        public readonly JsonElement Value;

        JSONNode(JsonElement value) { Value = value; }

        public static JSONNode Parse(string aJSON)
        {
            using (var doc = JsonDocument.Parse(aJSON)) return new JSONNode(doc.RootElement.Clone());
        }
    }
}
