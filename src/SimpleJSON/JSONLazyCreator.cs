/*
 * What a missing key or index reads as. It compares equal to null; assigning through it, or
 * asking it for an array or object, creates that value and adds it to its parent under its key.
 */
namespace SimpleJSON
{
    public class JSONLazyCreator : JSONNode
    {
        private JSONNode m_Node = null;
        private string m_Key = null;

        public JSONLazyCreator(JSONNode aNode) { m_Node = aNode; m_Key = null; }
        public JSONLazyCreator(JSONNode aNode, string aKey) { m_Node = aNode; m_Key = aKey; }

        private void Set(JSONNode aVal)
        {
            if (m_Key == null)
                m_Node.Add(aVal);
            else
                m_Node.Add(m_Key, aVal);
            m_Node = null;
        }

        public override JSONNode this[int aIndex]
        {
            get { return new JSONLazyCreator(this); }
            set { JSONArray tmp = new JSONArray(); tmp.Add(value); Set(tmp); }
        }
        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this, aKey); }
            set { JSONClass tmp = new JSONClass(); tmp.Add(aKey, value); Set(tmp); }
        }
        public override void Add(JSONNode aItem) { JSONArray tmp = new JSONArray(); tmp.Add(aItem); Set(tmp); }
        public override void Add(string aKey, JSONNode aItem) { JSONClass tmp = new JSONClass(); tmp.Add(aKey, aItem); Set(tmp); }

        public override string Value { get { return string.Empty; } set { Set(new JSONData(value)); } }
        public override string ToString() { return string.Empty; }
        public override string ToString(string aPrefix) { return string.Empty; }

        public override JSONArray AsArray { get { JSONArray tmp = new JSONArray(); Set(tmp); return tmp; } }
        public override JSONClass AsObject { get { JSONClass tmp = new JSONClass(); Set(tmp); return tmp; } }
    }
}
