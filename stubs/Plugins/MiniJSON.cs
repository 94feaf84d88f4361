// Stand-in for MiniJSON: System.Text.Json parses; the result is turned into MiniJSON's plain objects.
using System.Collections.Generic;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		// Objects become Dictionary<string, object>, arrays List<object>, whole numbers long, other
		// numbers double; null for invalid JSON.
		public static object Deserialize(string json)
		{
			if (json == null)
			{
				return null;
			}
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
				Dictionary<string, object> dict = new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject())
				{
					dict[p.Name] = Convert(p.Value);
				}
				return dict;
			case JsonValueKind.Array:
				List<object> list = new List<object>();
				foreach (JsonElement item in e.EnumerateArray())
				{
					list.Add(Convert(item));
				}
				return list;
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.Number:
				long l;
				return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}
	}
}
