// Stands in for SimpleJSON (the old JSONClass/JSONData API, plus AsLong), outside code no registry
// serves. Written from its callers: only the members they use. JSONData.ToString() gives the raw
// value; JSONClass/JSONArray.ToString() give JSON text. Parsing hands on to System.Text.Json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        public virtual JSONNode this[string key] { get { return new JSONLazyCreator(); } set { } }
        public virtual JSONNode this[int index] { get { return new JSONLazyCreator(); } set { } }
        public virtual string Value { get { return ""; } set { } }
        public virtual int Count { get { return 0; } }
        public virtual void Add(string key, JSONNode item) { }
        public void Add(JSONNode item) { Add(null, item); }

        public int AsInt
        {
            get
            {
                int i; double d;
                if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
                // This differs from SimpleJSON, whose AsInt gives 0 for any text int.TryParse
                // rejects. Here a decimal such as "2.7" falls back to the double parse and
                // truncates to 2, and parsing uses the invariant culture.
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)d : 0;
            }
        }
        public long AsLong
        {
            get
            {
                long l; double d;
                if (long.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out l)) return l;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (long)d : 0;
            }
        }
        public double AsDouble
        {
            get { double d; return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0; }
        }
        public float AsFloat { get { return (float)AsDouble; } }
        public bool AsBool
        {
            get { bool b; return bool.TryParse(Value, out b) ? b : !string.IsNullOrEmpty(Value); }
        }

        public static implicit operator JSONNode(string s) { return new JSONData(s); }
        public static implicit operator string(JSONNode d) { return ReferenceEquals(d, null) ? null : d.Value; }

        // A missing key's node compares equal to null, as the callers' null checks expect.
        public static bool operator ==(JSONNode a, object b)
        {
            if (b == null && a is JSONLazyCreator) return true;
            if (ReferenceEquals(a, null) && b is JSONLazyCreator) return true;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        public override bool Equals(object obj) { return this == obj; }
        public override int GetHashCode() { return base.GetHashCode(); }

        internal virtual void Write(StringBuilder sb) { WriteString(sb, Value); }

        internal static void WriteString(StringBuilder sb, string s)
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
    }

    /// <summary>What a missing key or index reads as: Value "", equal to null.</summary>
    public class JSONLazyCreator : JSONNode
    {
        /// <summary>
        /// SimpleJSON's lazy creator attaches a new object to its parent when something is assigned
        /// through it. This one inherits the empty setters, so writing through a missing key or
        /// index is dropped.
        /// </summary>
        public override string ToString() { return ""; }
    }

    public class JSONData : JSONNode
    {
        string value;
        bool bare; // a number or bool, written without quotes

        public JSONData(string v) { value = v ?? ""; }
        public JSONData(int v) { value = v.ToString(CultureInfo.InvariantCulture); bare = true; }
        public JSONData(long v) { value = v.ToString(CultureInfo.InvariantCulture); bare = true; }
        public JSONData(float v) { value = v.ToString(CultureInfo.InvariantCulture); bare = IsNumber(value); }
        public JSONData(double v) { value = v.ToString(CultureInfo.InvariantCulture); bare = IsNumber(value); }
        public JSONData(bool v) { value = v ? "true" : "false"; bare = true; }

        public override string Value { get { return value; } set { this.value = value ?? ""; bare = false; } }
        public override string ToString() { return value; }

        internal override void Write(StringBuilder sb)
        {
            if (bare) sb.Append(value); else WriteString(sb, value);
        }

        static bool IsNumber(string s)
        {
            double d;
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d) && !double.IsInfinity(d) && !double.IsNaN(d);
        }

        internal static JSONData Raw(string v) { return new JSONData(v) { bare = true }; }
    }

    public class JSONClass : JSONNode
    {
        readonly Dictionary<string, JSONNode> items = new Dictionary<string, JSONNode>();

        public override JSONNode this[string key]
        {
            get { JSONNode n; return key != null && items.TryGetValue(key, out n) ? n : new JSONLazyCreator(); }
            set { Add(key, value); }
        }
        public override JSONNode this[int index]
        {
            get
            {
                if (index < 0 || index >= items.Count) return new JSONLazyCreator();
                int i = 0;
                foreach (var n in items.Values) if (i++ == index) return n;
                return null;
            }
        }
        public override int Count { get { return items.Count; } }
        public override void Add(string key, JSONNode item)
        {
            items[key ?? Guid.NewGuid().ToString()] = item ?? new JSONData("");
        }

        public override string ToString() { var sb = new StringBuilder(); Write(sb); return sb.ToString(); }
        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            bool first = true;
            foreach (var kv in items)
            {
                if (!first) sb.Append(',');
                first = false;
                WriteString(sb, kv.Key);
                sb.Append(':');
                kv.Value.Write(sb);
            }
            sb.Append('}');
        }
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> items = new List<JSONNode>();

        public override JSONNode this[int index]
        {
            get { return index < 0 || index >= items.Count ? new JSONLazyCreator() : items[index]; }
            set { if (index < 0 || index >= items.Count) Add(value); else items[index] = value; }
        }
        public override int Count { get { return items.Count; } }
        public override void Add(string key, JSONNode item) { items.Add(item ?? new JSONData("")); }

        public override string ToString() { var sb = new StringBuilder(); Write(sb); return sb.ToString(); }
        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < items.Count; ++i)
            {
                if (i > 0) sb.Append(',');
                items[i].Write(sb);
            }
            sb.Append(']');
        }
    }

    public static class JSON
    {
        /// <summary>Empty text gives null; malformed text throws.</summary>
        public static JSONNode Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return null;
            var options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
            using (var doc = JsonDocument.Parse(text.TrimStart('\uFEFF').Trim(), options))
                return From(doc.RootElement);
        }

        static JSONNode From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var c = new JSONClass();
                    foreach (var p in e.EnumerateObject()) c.Add(p.Name, From(p.Value));
                    return c;
                case JsonValueKind.Array:
                    var a = new JSONArray();
                    foreach (var i in e.EnumerateArray()) a.Add(From(i));
                    return a;
                case JsonValueKind.String: return new JSONData(e.GetString());
                case JsonValueKind.Null: return new JSONData("");
                default: return JSONData.Raw(e.GetRawText());
            }
        }
    }
}
