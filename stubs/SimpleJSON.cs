// Stand-in for QuickSDK's copy of SimpleJSON (quicksdk.SimpleJSON): JSONNode with a small real
// parser, JSONClass and JSONArray, and JSONBinaryTag. Not SimpleJSON's code. The game's own
// JSONData (TempSimpleJSON.cs) is the value node it derives; the parser keeps values as text in a
// node of its own, as SimpleJSON does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace quicksdk.SimpleJSON
{
    public enum JSONBinaryTag : byte { Value = 3, IntValue = 4, DoubleValue = 5, BoolValue = 6, FloatValue = 7 }

    public class JSONNode
    {
        public virtual JSONNode this[string aKey] { get { return null; } }
        public virtual JSONNode this[int aIndex] { get { return null; } }
        public virtual string Value { get { return ""; } set { } }

        public virtual int AsInt
        {
            get { int v; return int.TryParse(Value, out v) ? v : 0; }
            set { Value = value.ToString(); }
        }

        public virtual float AsFloat
        {
            get { float v; return float.TryParse(Value, out v) ? v : 0f; }
            set { Value = value.ToString(); }
        }

        public virtual double AsDouble
        {
            get { double v; return double.TryParse(Value, out v) ? v : 0.0; }
            set { Value = value.ToString(); }
        }

        public virtual bool AsBool
        {
            get { bool v; return bool.TryParse(Value, out v) ? v : !string.IsNullOrEmpty(Value); }
            set { Value = value ? "true" : "false"; }
        }

        public override string ToString() { return ToString(""); }
        public virtual string ToString(string aPrefix) { return ""; }
        /// <summary>
        /// Nothing here overrides Serialize, so no node writes anything, whereas SimpleJSON's
        /// objects, arrays and values write their binary form.
        /// </summary>
        public virtual void Serialize(BinaryWriter aWriter) { }

        // The characters JSON escapes, and the letter that follows the backslash for each.
        const string plain = "\\\"\n\r\t\b\f";
        const string coded = "\\\"nrtbf";

        public static string Escape(string aText)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in aText)
            {
                int k = plain.IndexOf(c);
                if (k < 0) sb.Append(c); else sb.Append('\\').Append(coded[k]);
            }
            return sb.ToString();
        }

        /// <summary>Parses JSON text; values (strings, numbers, true/false/null) are kept as text.</summary>
        public static JSONNode Parse(string aJSON)
        {
            int i = 0;
            JSONNode node = ParseAt(aJSON, ref i);
            SkipSpace(aJSON, ref i);
            if (i < aJSON.Length) throw new FormatException("JSON Parse: unexpected '" + aJSON[i] + "' at " + i);
            return node;
        }

        static void SkipSpace(string s, ref int i)
        {
            while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
        }

        static void Expect(string s, ref int i, char c)
        {
            SkipSpace(s, ref i);
            if (i >= s.Length || s[i] != c) throw new FormatException("JSON Parse: expected '" + c + "' at " + i);
            i++;
        }

        // Inside an object or array: true when an element follows; steps over the ',' or the close.
        static bool More(string s, ref int i, char close, bool first)
        {
            SkipSpace(s, ref i);
            if (first && i < s.Length && s[i] == close) { i++; return false; }
            if (first) return true;
            if (i < s.Length && s[i] == ',') { i++; return true; }
            Expect(s, ref i, close);
            return false;
        }

        static JSONNode ParseAt(string s, ref int i)
        {
            SkipSpace(s, ref i);
            if (i >= s.Length) throw new FormatException("JSON Parse: unexpected end");
            if (s[i] == '{')
            {
                JSONClass obj = new JSONClass();
                i++;
                for (bool first = true; More(s, ref i, '}', first); first = false)
                {
                    string key = ParseString(s, ref i);
                    Expect(s, ref i, ':');
                    obj.items.Add(new KeyValuePair<string, JSONNode>(key, ParseAt(s, ref i)));
                }
                return obj;
            }
            if (s[i] == '[')
            {
                JSONArray arr = new JSONArray();
                i++;
                for (bool first = true; More(s, ref i, ']', first); first = false) arr.list.Add(ParseAt(s, ref i));
                return arr;
            }
            if (s[i] == '"') return new JSONValue(ParseString(s, ref i));
            int start = i;
            while (i < s.Length && ",:]} \t\r\n".IndexOf(s[i]) < 0) i++;
            if (i == start) throw new FormatException("JSON Parse: unexpected '" + s[i] + "' at " + i);
            return new JSONValue(s.Substring(start, i - start));
        }

        static string ParseString(string s, ref int i)
        {
            Expect(s, ref i, '"');
            StringBuilder sb = new StringBuilder();
            while (i < s.Length && s[i] != '"')
            {
                char c = s[i++];
                if (c != '\\' || i >= s.Length) { sb.Append(c); continue; }
                char e = s[i++];
                if (e != 'u')
                {
                    int k = coded.IndexOf(e);
                    sb.Append(k < 0 ? e : plain[k]);
                    continue;
                }
                sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber));
                i += 4;
            }
            Expect(s, ref i, '"');
            return sb.ToString();
        }
    }

    public class JSONClass : JSONNode
    {
        /// <summary>
        /// A list, not a dictionary: a repeated key is stored twice and lookups return its first
        /// value, where SimpleJSON keeps the last one parsed.
        /// </summary>
        internal readonly List<KeyValuePair<string, JSONNode>> items = new List<KeyValuePair<string, JSONNode>>();

        public override JSONNode this[string aKey]
        {
            get
            {
                foreach (KeyValuePair<string, JSONNode> kv in items)
                    if (kv.Key == aKey) return kv.Value;
                // A missing key gives plain null here, so reading .Value or AsInt on it throws;
                // SimpleJSON returns a placeholder that compares equal to null yet still reads as
                // empty.
                return null;
            }
        }

        public override JSONNode this[int aIndex] { get { return aIndex >= 0 && aIndex < items.Count ? items[aIndex].Value : null; } }

        public override string ToString(string aPrefix)
        {
            List<string> parts = new List<string>();
            foreach (KeyValuePair<string, JSONNode> kv in items) parts.Add("\"" + Escape(kv.Key) + "\":" + kv.Value.ToString(aPrefix));
            return "{" + string.Join(", ", parts.ToArray()) + "}";
        }
    }

    public class JSONArray : JSONNode
    {
        internal readonly List<JSONNode> list = new List<JSONNode>();

        /// <summary>
        /// An index out of range also gives plain null here, where SimpleJSON returns the same kind
        /// of placeholder.
        /// </summary>
        public override JSONNode this[int aIndex] { get { return aIndex >= 0 && aIndex < list.Count ? list[aIndex] : null; } }

        public override string ToString(string aPrefix)
        {
            List<string> parts = new List<string>();
            foreach (JSONNode n in list) parts.Add(n.ToString(aPrefix));
            return "[" + string.Join(", ", parts.ToArray()) + "]";
        }
    }

    // A parsed value, kept as its text.
    sealed class JSONValue : JSONNode
    {
        string data;

        public JSONValue(string aData) { data = aData; }

        public override string Value { get { return data; } set { data = value; } }
        public override string ToString(string aPrefix) { return "\"" + Escape(data) + "\""; }
    }
}
