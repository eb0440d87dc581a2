// Stand-in for the MiniJSON helper extensions (JSON text to Hashtable / ArrayList).
using System.Collections;
using System.Text.Json;

/// <summary>
/// Parses JSON with System.Text.Json into the loose shapes the callers walk: objects become
/// Hashtable, arrays ArrayList, strings string, true/false bool, null null, and numbers int when
/// they fit, else long, else double (callers read them through ToString()).
/// </summary>
public static class MiniJsonExtensions
{
	/// <summary>
	/// Returns null when the text is not valid JSON or is not an object.
	/// </summary>
	public static Hashtable hashtableFromJson(this string json)
	{
		try
		{
			using (JsonDocument document = JsonDocument.Parse(json))
			{
				return ToValue(document.RootElement) as Hashtable;
			}
		}
		catch (JsonException)
		{
			return null;
		}
	}

	private static object ToValue(JsonElement element)
	{
		switch (element.ValueKind)
		{
		case JsonValueKind.Object:
			Hashtable table = new Hashtable();
			foreach (JsonProperty property in element.EnumerateObject())
			{
				table[property.Name] = ToValue(property.Value);
			}
			return table;
		case JsonValueKind.Array:
			ArrayList list = new ArrayList();
			foreach (JsonElement item in element.EnumerateArray())
			{
				list.Add(ToValue(item));
			}
			return list;
		case JsonValueKind.String:
			return element.GetString();
		case JsonValueKind.Number:
			int i;
			long l;
			if (element.TryGetInt32(out i))
			{
				return i;
			}
			if (element.TryGetInt64(out l))
			{
				return l;
			}
			return element.GetDouble();
		case JsonValueKind.True:
			return true;
		case JsonValueKind.False:
			return false;
		default:
			return null;
		}
	}
}
