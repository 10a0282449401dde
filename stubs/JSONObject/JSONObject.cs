// Stand-in for the JSONObject library: a JSON value parsed with System.Text.Json, read by key, index and str.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using UnityEngine;

public class JSONObject {
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public Type type = Type.NULL;
	public List<JSONObject> list = new List<JSONObject>();
	public List<string> keys = new List<string>();
	public string str;
	public float n;
	public bool b;

	// Text that is not JSON gives a NULL object (and a warning).
	public JSONObject(string text) {
		try {
			using (JsonDocument doc = JsonDocument.Parse(text ?? "")) read(doc.RootElement);
		} catch (JsonException e) {
			Debug.LogWarning("JSONObject: cannot parse '" + text + "': " + e.Message);
		}
	}

	JSONObject(JsonElement e) {
		read(e);
	}

	void read(JsonElement e) {
		switch (e.ValueKind) {
		case JsonValueKind.String: type = Type.STRING; str = e.GetString(); break;
		case JsonValueKind.Number: type = Type.NUMBER; n = float.Parse(e.GetRawText(), CultureInfo.InvariantCulture); break;
		case JsonValueKind.True: case JsonValueKind.False: type = Type.BOOL; b = e.GetBoolean(); break;
		case JsonValueKind.Array:
			type = Type.ARRAY;
			foreach (JsonElement c in e.EnumerateArray()) list.Add(new JSONObject(c));
			break;
		case JsonValueKind.Object:
			type = Type.OBJECT;
			foreach (JsonProperty p in e.EnumerateObject()) { keys.Add(p.Name); list.Add(new JSONObject(p.Value)); }
			break;
		}
	}

	// The element at index; null when out of range.
	public JSONObject this[int index] {
		get { return index >= 0 && index < list.Count ? list[index] : null; }
	}

	public JSONObject this[string key] {
		get { return GetField(key); }
	}

	// The field named name of an object; null when missing.
	public JSONObject GetField(string name) {
		int i = type == Type.OBJECT ? keys.IndexOf(name) : -1;
		return i >= 0 ? list[i] : null;
	}
}
