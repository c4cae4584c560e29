/*
 * A single value: a string, a number, a boolean or null. It keeps the value as text and knows its
 * kind, so ToString gives its JSON text (strings quoted and escaped, the others bare).
 */
using System.Globalization;

namespace SimpleJSON
{
    public class JSONData : JSONNode
    {
        private string m_Data;
        private JSONBinaryTag m_Tag = JSONBinaryTag.Value;
        internal bool IsNull;

        public override string Value { get { return m_Data; } set { m_Data = value; m_Tag = JSONBinaryTag.Value; IsNull = false; } }

        public JSONData(string aData) { m_Data = aData; }
        public JSONData(bool aData) { m_Data = aData ? "true" : "false"; m_Tag = JSONBinaryTag.BoolValue; }
        public JSONData(int aData) { m_Data = aData.ToString(CultureInfo.InvariantCulture); m_Tag = JSONBinaryTag.IntValue; }

        internal static JSONData Number(string text) { JSONData d = new JSONData(text); d.m_Tag = JSONBinaryTag.DoubleValue; return d; }
        internal static JSONData Null() { JSONData d = new JSONData((string)null); d.IsNull = true; return d; }

        public override string ToString()
        {
            if (IsNull)
                return "null";
            if (m_Tag == JSONBinaryTag.Value)
                return "\"" + Escape(m_Data) + "\"";
            return m_Data;
        }
        public override string ToString(string aPrefix) { return ToString(); }
    }
}
