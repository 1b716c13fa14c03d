// Replacement for the JSONObject asset (Defective Studios): the parsing is handed on to
// System.Text.Json. An object keeps its keys and values in keys/list, an array its items in list.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

public class JSONObject
{
	public List<JSONObject> list;
	public List<string> keys;
	public string str;
	public long i;

	public JSONObject(string str)
	{
		try
		{
			using (var doc = JsonDocument.Parse(str, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
				Read(doc.RootElement);
		}
		catch (JsonException e) { Debug.LogWarning("improper JSON formatting: " + e.Message); }
	}

	JSONObject(JsonElement e) { Read(e); }

	void Read(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				list = new List<JSONObject>();
				keys = new List<string>();
				foreach (var p in e.EnumerateObject())
				{
					keys.Add(p.Name);
					list.Add(new JSONObject(p.Value));
				}
				break;
			case JsonValueKind.Array:
				list = new List<JSONObject>();
				foreach (var item in e.EnumerateArray()) list.Add(new JSONObject(item));
				break;
			case JsonValueKind.String:
				str = e.GetString();
				break;
			case JsonValueKind.Number:
				i = e.TryGetInt64(out var n) ? n : (long)e.GetDouble();
				break;
		}
	}

	public JSONObject GetField(string name)
	{
		int index = keys == null ? -1 : keys.IndexOf(name);
		return index < 0 ? null : list[index];
	}
}
