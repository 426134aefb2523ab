// Stand-in for the JSONObject plug-in the game's web requests read: the members they use,
// handing the parsing on to System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject
{
	private readonly JsonElement element;

	public List<string> keys = new List<string>();

	public JSONObject(string str, bool strict)
		: this(JsonDocument.Parse(str).RootElement)
	{
	}

	private JSONObject(JsonElement element)
	{
		this.element = element;
		if (element.ValueKind == JsonValueKind.Object)
		{
			foreach (JsonProperty property in element.EnumerateObject())
			{
				keys.Add(property.Name);
			}
		}
	}

	public bool IsBool { get { return element.ValueKind == JsonValueKind.True || element.ValueKind == JsonValueKind.False; } }
	public bool IsString { get { return element.ValueKind == JsonValueKind.String; } }
	public bool IsNumber { get { return element.ValueKind == JsonValueKind.Number; } }
	public bool IsObject { get { return element.ValueKind == JsonValueKind.Object; } }

	public bool b { get { return IsBool && element.GetBoolean(); } }
	public string str { get { return IsString ? element.GetString() : null; } }
	public float n { get { return IsNumber ? element.GetSingle() : 0f; } }
	public float f { get { return n; } }

	public bool HasField(string name)
	{
		return keys.Contains(name);
	}

	public JSONObject GetField(string name)
	{
		JsonElement field;
		return IsObject && element.TryGetProperty(name, out field) ? new JSONObject(field) : null;
	}

	public static implicit operator bool(JSONObject o)
	{
		return o != null;
	}
}
