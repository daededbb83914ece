// Stand-in for the JSONObject plug-in (global namespace): parses and prints JSON; only what src/ calls.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    public Type type = Type.NULL;
    public List<JSONObject> list;
    public List<string> keys;
    public string str;
    public float n;
    public int i;
    public bool b;
    bool isInt;

    public float f { get { return n; } }
    /// <summary>
    /// A NULL, string, number or bool value has no list and gives 0 here, whereas the JSONObject
    /// plug-in returns -1 in that case.
    /// </summary>
    public int Count { get { return list == null ? 0 : list.Count; } }

    public JSONObject() { }

    public JSONObject(Type t)
    {
        type = t;
        if (t == Type.ARRAY || t == Type.OBJECT) list = new List<JSONObject>();
        if (t == Type.OBJECT) keys = new List<string>();
    }

    public JSONObject(string json, bool strict = false)
    {
        if (string.IsNullOrEmpty(json)) return;
        try
        {
            int p = 0;
            JSONObject parsed = Parse(json, ref p);
            SkipWs(json, ref p);
            if (p == json.Length) CopyFrom(parsed);
        }
        catch (System.Exception) { }
    }

    public JSONObject this[string key]
    {
        get
        {
            if (type != Type.OBJECT) return null;
            int k = keys.IndexOf(key);
            return k < 0 ? null : list[k];
        }
    }

    public void Add(JSONObject obj)
    {
        if (type != Type.ARRAY) { type = Type.ARRAY; list = new List<JSONObject>(); keys = null; }
        list.Add(obj ?? new JSONObject());
    }

    public void AddField(string name, JSONObject obj)
    {
        if (type != Type.OBJECT) { type = Type.OBJECT; list = new List<JSONObject>(); keys = new List<string>(); }
        keys.Add(name);
        list.Add(obj ?? new JSONObject());
    }

    public void AddField(string name, string val) { AddField(name, val == null ? new JSONObject() : new JSONObject { type = Type.STRING, str = val }); }
    public void AddField(string name, float val) { AddField(name, new JSONObject { type = Type.NUMBER, n = val, i = (int)val }); }
    public void AddField(string name, int val) { AddField(name, new JSONObject { type = Type.NUMBER, n = val, i = val, isInt = true }); }
    public void AddField(string name, bool val) { AddField(name, new JSONObject { type = Type.BOOL, b = val }); }

    public override string ToString() { return ToString(false); }

    public string ToString(bool pretty)
    {
        var sb = new StringBuilder();
        Print(sb, pretty, 0);
        return sb.ToString();
    }

    void CopyFrom(JSONObject o)
    {
        type = o.type; list = o.list; keys = o.keys; str = o.str; n = o.n; i = o.i; b = o.b; isInt = o.isInt;
    }

    void Print(StringBuilder sb, bool pretty, int depth)
    {
        switch (type)
        {
            case Type.NULL: sb.Append("null"); break;
            case Type.BOOL: sb.Append(b ? "true" : "false"); break;
            case Type.NUMBER: sb.Append(isInt ? i.ToString(CultureInfo.InvariantCulture) : n.ToString("R", CultureInfo.InvariantCulture)); break;
            case Type.STRING: Quote(sb, str); break;
            case Type.ARRAY:
            case Type.OBJECT:
                bool obj = type == Type.OBJECT;
                sb.Append(obj ? '{' : '[');
                for (int k = 0; k < list.Count; k++)
                {
                    if (k > 0) sb.Append(',');
                    if (pretty) sb.Append('\n').Append('\t', depth + 1);
                    if (obj) { Quote(sb, keys[k]); sb.Append(pretty ? ": " : ":"); }
                    list[k].Print(sb, pretty, depth + 1);
                }
                if (pretty && list.Count > 0) sb.Append('\n').Append('\t', depth);
                sb.Append(obj ? '}' : ']');
                break;
        }
    }

    static void Quote(StringBuilder sb, string s)
    {
        sb.Append('"');
        foreach (char c in s)
        {
            switch (c)
            {
                case '"': sb.Append("\\\""); break;
                case '\\': sb.Append("\\\\"); break;
                case '\n': sb.Append("\\n"); break;
                case '\r': sb.Append("\\r"); break;
                case '\t': sb.Append("\\t"); break;
                default:
                    if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
                    break;
            }
        }
        sb.Append('"');
    }

    static void SkipWs(string s, ref int p) { while (p < s.Length && char.IsWhiteSpace(s[p])) p++; }

    static JSONObject Parse(string s, ref int p)
    {
        SkipWs(s, ref p);
        char c = s[p];
        if (c == '{' || c == '[')
        {
            bool obj = c == '{';
            var o = new JSONObject(obj ? Type.OBJECT : Type.ARRAY);
            p++;
            SkipWs(s, ref p);
            if (s[p] == (obj ? '}' : ']')) { p++; return o; }
            while (true)
            {
                if (obj)
                {
                    SkipWs(s, ref p);
                    string key = ParseString(s, ref p);
                    SkipWs(s, ref p);
                    if (s[p++] != ':') throw new System.FormatException();
                    o.keys.Add(key);
                }
                o.list.Add(Parse(s, ref p));
                SkipWs(s, ref p);
                char d = s[p++];
                if (d == (obj ? '}' : ']')) return o;
                if (d != ',') throw new System.FormatException();
            }
        }
        if (c == '"') return new JSONObject { type = Type.STRING, str = ParseString(s, ref p) };
        if (Word(s, ref p, "true")) return new JSONObject { type = Type.BOOL, b = true };
        if (Word(s, ref p, "false")) return new JSONObject { type = Type.BOOL, b = false };
        if (Word(s, ref p, "null")) return new JSONObject();
        int start = p;
        while (p < s.Length && "+-0123456789.eE".IndexOf(s[p]) >= 0) p++;
        string num = s.Substring(start, p - start);
        var v = new JSONObject { type = Type.NUMBER };
        if (int.TryParse(num, NumberStyles.Integer, CultureInfo.InvariantCulture, out v.i)) { v.n = v.i; v.isInt = true; }
        else { v.n = float.Parse(num, NumberStyles.Float, CultureInfo.InvariantCulture); v.i = (int)v.n; }
        return v;
    }

    static bool Word(string s, ref int p, string w)
    {
        if (string.CompareOrdinal(s, p, w, 0, w.Length) != 0) return false;
        p += w.Length;
        return true;
    }

    static string ParseString(string s, ref int p)
    {
        if (s[p++] != '"') throw new System.FormatException();
        var sb = new StringBuilder();
        while (true)
        {
            char c = s[p++];
            if (c == '"') return sb.ToString();
            if (c != '\\') { sb.Append(c); continue; }
            c = s[p++];
            switch (c)
            {
                case 'n': sb.Append('\n'); break;
                case 'r': sb.Append('\r'); break;
                case 't': sb.Append('\t'); break;
                case 'b': sb.Append('\b'); break;
                case 'f': sb.Append('\f'); break;
                case 'u': sb.Append((char)System.Convert.ToInt32(s.Substring(p, 4), 16)); p += 4; break;
                default: sb.Append(c); break;
            }
        }
    }
}
