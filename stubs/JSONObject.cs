// Stand-in for the JSONObject plug-in: the members the game calls, with parsing and printing done by Newtonsoft.Json.
// Whole numbers are kept in `i` (long), so MatchSaver's long sums stay exact; other numbers in `n`.
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSONObject
{
    enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    Type type = Type.NULL;
    List<string> keys;
    double n;
    bool useInt, b;
    public List<JSONObject> list;
    public string str;
    public long i;

    public JSONObject() { }

    /// <summary>
    /// maxDepth, storeExcessLevels and strict are ignored here, and Newtonsoft.Json parses the
    /// whole text; the plug-in uses them to limit how deep it parses and to tighten parsing.
    /// </summary>
    public JSONObject(string str, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
    {
        if (string.IsNullOrWhiteSpace(str))
            return;
        try { From(JToken.Parse(str)); }
        catch (JsonException) { type = Type.NULL; }
    }

    JSONObject(JToken t) { From(t); }

    void From(JToken t)
    {
        switch (t.Type)
        {
            case JTokenType.Object:
                type = Type.OBJECT; list = new List<JSONObject>(); keys = new List<string>();
                foreach (var p in ((JObject)t).Properties()) { keys.Add(p.Name); list.Add(new JSONObject(p.Value)); }
                break;
            case JTokenType.Array:
                type = Type.ARRAY; list = new List<JSONObject>();
                foreach (var c in t) list.Add(new JSONObject(c));
                break;
            case JTokenType.Integer: type = Type.NUMBER; useInt = true; i = (long)t; n = i; break;
            case JTokenType.Float: type = Type.NUMBER; n = (double)t; i = (long)n; break;
            case JTokenType.Boolean: type = Type.BOOL; b = (bool)t; break;
            case JTokenType.Null: case JTokenType.Undefined: type = Type.NULL; break;
            default: type = Type.STRING; str = (string)t; break;
        }
    }

    public bool IsNull { get { return type == Type.NULL; } }

    public void Add(JSONObject obj)
    {
        if (type != Type.ARRAY)
        {
            type = Type.ARRAY;
            list = list ?? new List<JSONObject>();
        }
        list.Add(obj);
    }

    public void Add(string val) { Add(new JSONObject { type = Type.STRING, str = val }); }
    public void Add(long val) { Add(new JSONObject { type = Type.NUMBER, useInt = true, i = val, n = val }); }

    public void AddField(string name, JSONObject obj)
    {
        if (type != Type.OBJECT)
        {
            type = Type.OBJECT;
            list = new List<JSONObject>();
            keys = new List<string>();
        }
        keys.Add(name);
        list.Add(obj);
    }

    public void SetField(string name, JSONObject obj)
    {
        int i = keys == null ? -1 : keys.IndexOf(name);
        if (type == Type.OBJECT && i >= 0)
            list[i] = obj;
        else
            AddField(name, obj);
    }

    public void SetField(string name, string val) { SetField(name, new JSONObject { type = Type.STRING, str = val }); }
    public void SetField(string name, int val) { SetField(name, new JSONObject { type = Type.NUMBER, useInt = true, i = val, n = val }); }
    public void SetField(string name, float val) { SetField(name, new JSONObject { type = Type.NUMBER, n = val, i = (long)val }); }

    public bool HasField(string name) { return type == Type.OBJECT && keys.Contains(name); }

    public JSONObject GetField(string name)
    {
        int i = type == Type.OBJECT ? keys.IndexOf(name) : -1;
        return i >= 0 ? list[i] : null;
    }

    JToken ToToken()
    {
        switch (type)
        {
            case Type.OBJECT:
                var o = new JObject();
                for (int i = 0; i < list.Count; i++) o[keys[i]] = list[i].ToToken();
                return o;
            case Type.ARRAY:
                var a = new JArray();
                foreach (var c in list) a.Add(c.ToToken());
                return a;
            case Type.NUMBER: return useInt ? new JValue(i) : new JValue(n);
            case Type.STRING: return new JValue(str);
            case Type.BOOL: return new JValue(b);
            default: return JValue.CreateNull();
        }
    }

    public override string ToString() { return ToToken().ToString(Formatting.None); }
}
