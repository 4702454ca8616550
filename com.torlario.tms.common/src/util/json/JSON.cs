using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace com.torlario.tms.common.util.json
{
    /// <summary>
    /// JSON text to and from plain collections: objects are Hashtables, arrays ArrayLists.
    /// </summary>
    public static class JSON
    {
        /// <summary>
        /// Null when the text is not JSON.
        /// </summary>
        public static object JsonDecode(string json)
        {
            try
            {
                // The text "null" also decodes to null, so it cannot be told apart from text that
                // is not JSON.
                return ToPlain(JToken.Parse(json));
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public static string JsonEncode(object json)
        {
            return JsonConvert.SerializeObject(json);
        }

        private static object ToPlain(JToken token)
        {
            switch (token)
            {
                case JObject obj:
                    Hashtable table = new Hashtable();
                    foreach (JProperty property in obj.Properties())
                    {
                        table[property.Name] = ToPlain(property.Value);
                    }
                    return table;
                case JArray array:
                    ArrayList list = new ArrayList();
                    foreach (JToken item in array)
                    {
                        list.Add(ToPlain(item));
                    }
                    return list;
                default:
                    // Leaves give JValue.Value: integers as long, fractions as double. Under
                    // Json.NET's default date handling, ISO-style date strings become DateTime.
                    return ((JValue)token).Value;
            }
        }
    }
}
