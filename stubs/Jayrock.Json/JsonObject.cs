// Replacement for Jayrock.Json.JsonObject (Jayrock is served by no registry): named members put in order,
// written out as JSON text by ToString.
using Newtonsoft.Json;

namespace Jayrock.Json
{
    public class JsonObject
    {
        private readonly List<KeyValuePair<string, object>> _members = new List<KeyValuePair<string, object>>();

        public void Put(string name, object value)
        {
            _members.RemoveAll(m => m.Key == name);
            _members.Add(new KeyValuePair<string, object>(name, value));
        }

        public override string ToString()
        {
            var writer = new StringWriter();
            using (var json = new JsonTextWriter(writer))
            {
                json.WriteStartObject();
                foreach (var member in _members)
                {
                    json.WritePropertyName(member.Key);
                    json.WriteRawValue(JsonConvert.SerializeObject(member.Value));
                }
                json.WriteEndObject();
            }
            return writer.ToString();
        }
    }
}
