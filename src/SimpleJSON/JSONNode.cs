/*
 * Base of every JSON node. A plain JSONNode holds nothing: its indexers read null and ignore
 * writes. Parse reads any JSON text into JSONClass, JSONArray and JSONData nodes; the As*
 * readers convert a node's text value, and a missing key compares equal to null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    /// <summary>
    /// Tags a node's kind. JSONData uses Value, IntValue, DoubleValue and BoolValue to decide
    /// whether its text is quoted when written out.
    /// </summary>
    public enum JSONBinaryTag
    {
        Array = 1,
        Class = 2,
        Value = 3,
        IntValue = 4,
        DoubleValue = 5,
        BoolValue = 6,
    }

    public class JSONNode
    {
        /// <summary>
        /// The base node reads as empty: null children, empty text, zero count, and writes are
        /// dropped.
        /// </summary>
        public virtual JSONNode this[int aIndex] { get { return null; } set { } }
        public virtual JSONNode this[string aKey] { get { return null; } set { } }
        public virtual string Value { get { return string.Empty; } set { } }
        public virtual int Count { get { return 0; } }

        public virtual void Add(string aKey, JSONNode aItem) { }
        /// <summary>
        /// An add without a key goes through the keyed overload with an empty key.
        /// </summary>
        public virtual void Add(JSONNode aItem) { Add(string.Empty, aItem); }
        public virtual JSONNode Remove(string aKey) { return null; }
        public virtual JSONNode Remove(int aIndex) { return null; }
        public virtual JSONNode Remove(JSONNode aNode) { return aNode; }
        public virtual IEnumerable<JSONNode> Childs { get { yield break; } }

        public override string ToString() { return "JSONNode"; }
        public virtual string ToString(string aPrefix) { return ToString(); }
        public virtual void Serialize(System.IO.BinaryWriter aWriter) { }

        public virtual int AsInt
        {
            // Tries a whole number first, then truncates the double value. "3.9" gives 3, and text
            // that is not a number gives 0.
            get { int v; return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : (int)AsDouble; }
        }
        public virtual float AsFloat
        {
            get { return (float)AsDouble; }
        }
        public virtual double AsDouble
        {
            // Text that does not parse as a number gives 0.
            get { double v; return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0; }
        }
        public virtual JSONArray AsArray { get { return this as JSONArray; } }
        public virtual JSONClass AsObject { get { return this as JSONClass; } }

        public static implicit operator JSONNode(string s) { return new JSONData(s); }
        /// <summary>
        /// Lets a node be used as its text value, and gives null for a null node.
        /// </summary>
        public static implicit operator string(JSONNode d) { return (d == null) ? null : d.Value; }

        public static bool operator ==(JSONNode a, object b)
        {
            // A lazy placeholder or a JSON null compares equal to null. For example,
            // node["missing"] == null is true. Anything else compares by reference.
            if (b == null && (a is JSONLazyCreator || (a is JSONData && ((JSONData)a).IsNull)))
                return true;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        public override bool Equals(object obj) { return ReferenceEquals(this, obj); }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// Only backslash, quote and the five listed control characters are escaped. All other
        /// characters are written as they are.
        /// </summary>
        public static string Escape(string aText)
        {
            StringBuilder result = new StringBuilder();
            foreach (char c in aText)
            {
                switch (c)
                {
                    case '\\': result.Append("\\\\"); break;
                    case '\"': result.Append("\\\""); break;
                    case '\n': result.Append("\\n"); break;
                    case '\r': result.Append("\\r"); break;
                    case '\t': result.Append("\\t"); break;
                    case '\b': result.Append("\\b"); break;
                    case '\f': result.Append("\\f"); break;
                    default: result.Append(c); break;
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// The text must hold exactly one value plus optional whitespace. Empty text gives no value
        /// and throws, and "{} x" throws at index 3.
        /// </summary>
        public static JSONNode Parse(string aJSON)
        {
            int i = 0;
            JSONNode node = ParseValue(aJSON, ref i);
            SkipSpace(aJSON, ref i);
            if (node == null || i < aJSON.Length)
                throw new FormatException("JSON parse: unexpected text at " + i);
            return node;
        }

        static void SkipSpace(string s, ref int i)
        {
            while (i < s.Length && char.IsWhiteSpace(s[i]))
                i++;
        }

        static JSONNode ParseValue(string s, ref int i)
        {
            // The first non-space character picks the kind: '{' for an object, '[' for an array,
            // '"' for a string, otherwise a bare token.
            SkipSpace(s, ref i);
            if (i >= s.Length)
                return null;
            char c = s[i];
            if (c == '{')
            {
                JSONClass obj = new JSONClass();
                i++;
                SkipSpace(s, ref i);
                if (i < s.Length && s[i] == '}') { i++; return obj; }
                while (true)
                {
                    SkipSpace(s, ref i);
                    // Object keys must be quoted strings.
                    string key = ParseString(s, ref i);
                    SkipSpace(s, ref i);
                    Expect(s, ref i, ':');
                    obj.Add(key, ParseValue(s, ref i));
                    SkipSpace(s, ref i);
                    // After a comma another key must follow. So {"a":1,} throws, because
                    // ParseString expects '"' where '}' stands.
                    if (i < s.Length && s[i] == ',') { i++; continue; }
                    Expect(s, ref i, '}');
                    return obj;
                }
            }
            if (c == '[')
            {
                JSONArray arr = new JSONArray();
                i++;
                SkipSpace(s, ref i);
                if (i < s.Length && s[i] == ']') { i++; return arr; }
                while (true)
                {
                    // After a comma another value must follow. So [1,] throws, because the empty
                    // token at ']' is not a number.
                    arr.Add(ParseValue(s, ref i));
                    SkipSpace(s, ref i);
                    if (i < s.Length && s[i] == ',') { i++; continue; }
                    Expect(s, ref i, ']');
                    return arr;
                }
            }
            if (c == '"')
                return new JSONData(ParseString(s, ref i));
            int start = i;
            // A bare token runs over letters, digits, '-', '+' and '.', so "-1.5e3" is read whole.
            while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '-' || s[i] == '+' || s[i] == '.'))
                i++;
            string token = s.Substring(start, i - start);
            // Only lowercase true and false are booleans.
            if (token == "true" || token == "false")
                return new JSONData(token == "true");
            if (token == "null")
                return JSONData.Null();
            double number;
            if (!double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                throw new FormatException("JSON parse: bad value '" + token + "' at " + start);
            // The token is checked as a double but kept as its original text. So 1e3 is written
            // back as 1e3, not 1000.
            return JSONData.Number(token);
        }

        static void Expect(string s, ref int i, char c)
        {
            if (i >= s.Length || s[i] != c)
                throw new FormatException("JSON parse: expected '" + c + "' at " + i);
            i++;
        }

        static string ParseString(string s, ref int i)
        {
            Expect(s, ref i, '"');
            StringBuilder sb = new StringBuilder();
            while (i < s.Length && s[i] != '"')
            {
                char c = s[i++];
                if (c != '\\') { sb.Append(c); continue; }
                char e = s[i++];
                switch (e)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u': sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber)); i += 4; break;
                    default: sb.Append(e); break;
                }
            }
            // A string with no closing quote throws here.
            Expect(s, ref i, '"');
            return sb.ToString();
        }
    }
}
