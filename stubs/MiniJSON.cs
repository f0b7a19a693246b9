// Stand-in for MiniJSON (outside code no registry serves): decoding handed on to System.Text.Json.
using System.Collections;
using System.Linq;
using System.Text.Json;

public class MiniJSON
{
    // Hashtable, ArrayList, string, double, bool or null; null when the text is not JSON
    public static object JsonDecode(string json)
    {
        try
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                return Convert(doc.RootElement);
            }
        }
        catch (JsonException)
        {
            return null;
        }
    }

    static object Convert(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                Hashtable ht = new Hashtable();
                foreach (JsonProperty p in e.EnumerateObject()) ht[p.Name] = Convert(p.Value);
                return ht;
            case JsonValueKind.Array: return new ArrayList(e.EnumerateArray().Select(Convert).ToArray());
            case JsonValueKind.String: return e.GetString();
            case JsonValueKind.Number: return e.GetDouble();
            case JsonValueKind.True: return true;
            case JsonValueKind.False: return false;
            default: return null;
        }
    }
}
