// Stand-in for the JSONObject script: a JSON value the game builds field by field and prints as JSON text.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    public Type type = Type.NULL;
    public List<string> keys = new List<string>();
    public List<JSONObject> list = new List<JSONObject>();
    public string str;
    public double n;
    public bool useInt;
    public long i;
    public bool b;

    public JSONObject() { }
    public JSONObject(Type t) { type = t; }

    public static JSONObject Create(string value) => new JSONObject(Type.STRING) { str = value };
    public static JSONObject Create(long value) => new JSONObject(Type.NUMBER) { i = value, n = value, useInt = true };
    public static JSONObject Create(double value) => new JSONObject(Type.NUMBER) { n = value };
    public static JSONObject Create(bool value) => new JSONObject(Type.BOOL) { b = value };

    public void AddField(string name, JSONObject value)
    {
        if (type != Type.OBJECT) type = Type.OBJECT;
        keys.Add(name);
        list.Add(value ?? new JSONObject());
    }
    public void AddField(string name, string value) => AddField(name, value == null ? new JSONObject() : Create(value));
    public void AddField(string name, int value) => AddField(name, Create(value));
    public void AddField(string name, long value) => AddField(name, Create(value));
    public void AddField(string name, float value) => AddField(name, Create(value));
    public void AddField(string name, double value) => AddField(name, Create(value));

    /// <summary>The value alone, as a query string would carry it: a string without quotes, a number as written.</summary>
    public string Value() => type == Type.STRING ? str : ToString();

    public override string ToString()
    {
        switch (type)
        {
            case Type.STRING: return JsonSerializer.Serialize(str);
            case Type.NUMBER: return useInt ? i.ToString(CultureInfo.InvariantCulture) : n.ToString("R", CultureInfo.InvariantCulture);
            case Type.BOOL: return b ? "true" : "false";
            case Type.OBJECT: return "{" + string.Join(",", keys.Select((k, x) => JsonSerializer.Serialize(k) + ":" + list[x])) + "}";
            case Type.ARRAY: return "[" + string.Join(",", list) + "]";
            default: return "null";
        }
    }
}
