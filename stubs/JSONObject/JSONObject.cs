// Stand-in for the Unity JSON library class JSONObject: a JSON tree parsed and printed through System.Text.Json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class JSONObject {
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }
	public delegate void FieldNotFound(string name);

	public Type type;
	public List<JSONObject> list;
	public List<string> keys;
	public string str;
	public long i;
	public bool b;
	double n;

	public float f {
		get { return (float)n; }
	}

	public int Count {
		get { return list == null ? 0 : list.Count; }
	}

	public JSONObject this[string index] {
		get { return GetField(index); }
	}

	public JSONObject this[int index] {
		get { return list[index]; }
	}

	public JSONObject() {
	}

	public JSONObject(Type t) {
		Make(t);
	}

	public JSONObject(string str) {
		try {
			// Parsing goes through System.Text.Json rather than the library's own parser, with
			// comments and trailing commas allowed; any input it rejects is caught and leaves a
			// NULL object with no list or keys.
			JsonDocumentOptions o = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
			using (JsonDocument d = JsonDocument.Parse(str, o))
				Load(d.RootElement);
		} catch (Exception) {
			type = Type.NULL;
			list = null;
			keys = null;
		}
	}

	public JSONObject(Dictionary<string, JSONObject> dic) {
		Make(Type.OBJECT);
		foreach (KeyValuePair<string, JSONObject> kv in dic)
			AddField(kv.Key, kv.Value);
	}

	public static JSONObject Create(string val) {
		return new JSONObject(val);
	}

	void Make(Type t) {
		type = t;
		if (t == Type.OBJECT || t == Type.ARRAY)
			list = new List<JSONObject>();
		if (t == Type.OBJECT)
			keys = new List<string>();
	}

	void SetNumber(double v, long whole) {
		type = Type.NUMBER;
		n = v;
		i = whole;
	}

	void Load(JsonElement e) {
		switch (e.ValueKind) {
		case JsonValueKind.Object:
			Make(Type.OBJECT);
			foreach (JsonProperty p in e.EnumerateObject())
				AddField(p.Name, Parsed(p.Value));
			break;
		case JsonValueKind.Array:
			Make(Type.ARRAY);
			foreach (JsonElement v in e.EnumerateArray())
				Add(Parsed(v));
			break;
		case JsonValueKind.String:
			type = Type.STRING;
			str = e.GetString();
			break;
		case JsonValueKind.Number:
			long l;
			double d = e.GetDouble();
			SetNumber(d, e.TryGetInt64(out l) ? l : (long)d);
			break;
		case JsonValueKind.True:
		case JsonValueKind.False:
			type = Type.BOOL;
			b = e.GetBoolean();
			break;
		}
	}

	static JSONObject Parsed(JsonElement e) {
		JSONObject j = new JSONObject();
		j.Load(e);
		return j;
	}

	static JSONObject Str(string val) {
		JSONObject j = new JSONObject();
		if (val != null) {
			j.type = Type.STRING;
			j.str = val;
		}
		return j;
	}

	static JSONObject Num(double v, long whole) {
		JSONObject j = new JSONObject();
		j.SetNumber(v, whole);
		return j;
	}

	public void Add(JSONObject obj) {
		if (type == Type.NULL)
			Make(Type.ARRAY);
		list.Add(obj ?? new JSONObject());
	}

	public void Add(string str) {
		Add(Str(str));
	}

	public void AddField(string name, bool val) {
		JSONObject j = new JSONObject(Type.BOOL);
		j.b = val;
		AddField(name, j);
	}

	public void AddField(string name, int val) {
		AddField(name, Num(val, val));
	}

	public void AddField(string name, long val) {
		AddField(name, Num(val, val));
	}

	public void AddField(string name, float val) {
		double d = double.Parse(val.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
		AddField(name, Num(d, (long)d));
	}

	public void AddField(string name, string val) {
		AddField(name, Str(val));
	}

	public void AddField(string name, JSONObject obj) {
		if (type == Type.NULL)
			Make(Type.OBJECT);
		keys.Add(name);
		list.Add(obj ?? new JSONObject());
	}

	public void SetField(string name, JSONObject obj) {
		int k = keys == null ? -1 : keys.IndexOf(name);
		if (k < 0)
			AddField(name, obj);
		else
			list[k] = obj ?? new JSONObject();
	}

	public bool HasField(string name) {
		return keys != null && keys.Contains(name);
	}

	public JSONObject GetField(string name) {
		int k = keys == null ? -1 : keys.IndexOf(name);
		return k < 0 ? null : list[k];
	}

	// Finds the field of the given type; calls fail when it is missing or of another type.
	JSONObject Find(string name, Type t, FieldNotFound fail) {
		JSONObject j = GetField(name);
		if (j != null && j.type == t)
			return j;
		if (fail != null)
			fail(name);
		return null;
	}

	public bool GetField(ref bool field, string name, FieldNotFound fail = null) {
		JSONObject j = Find(name, Type.BOOL, fail);
		if (j != null)
			field = j.b;
		return j != null;
	}

	public bool GetField(ref int field, string name, FieldNotFound fail = null) {
		JSONObject j = Find(name, Type.NUMBER, fail);
		if (j != null)
			field = (int)j.i;
		return j != null;
	}

	public bool GetField(ref float field, string name, FieldNotFound fail = null) {
		JSONObject j = Find(name, Type.NUMBER, fail);
		if (j != null)
			field = j.f;
		return j != null;
	}

	public bool GetField(ref string field, string name, FieldNotFound fail = null) {
		JSONObject j = Find(name, Type.STRING, fail);
		if (j != null)
			field = j.str;
		return j != null;
	}

	public override string ToString() {
		return ToString(false);
	}

	public string ToString(bool pretty) {
		// Output comes from Utf8JsonWriter, so a NaN or infinite number throws here instead of
		// being written out.
		JsonWriterOptions o = new JsonWriterOptions { Indented = pretty, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
		using (MemoryStream ms = new MemoryStream()) {
			using (Utf8JsonWriter w = new Utf8JsonWriter(ms, o))
				Write(w);
			return Encoding.UTF8.GetString(ms.ToArray());
		}
	}

	void Write(Utf8JsonWriter w) {
		switch (type) {
		case Type.OBJECT:
			w.WriteStartObject();
			for (int k = 0; k < list.Count; k++) {
				w.WritePropertyName(keys[k]);
				list[k].Write(w);
			}
			w.WriteEndObject();
			break;
		case Type.ARRAY:
			w.WriteStartArray();
			foreach (JSONObject j in list)
				j.Write(w);
			w.WriteEndArray();
			break;
		case Type.STRING:
			w.WriteStringValue(str);
			break;
		case Type.NUMBER:
			if (n == Math.Truncate(n) && Math.Abs(n) < 9e18)
				w.WriteNumberValue(i);
			else
				w.WriteNumberValue(n);
			break;
		case Type.BOOL:
			w.WriteBooleanValue(b);
			break;
		default:
			w.WriteNullValue();
			break;
		}
	}
}
