using System.Xml;
using System.Collections;
namespace Frameworks.IOC.XmlSimplePath
{
    /// <summary>
    /// Concrete XmlNodeList backed by an ArrayList, so search results can be built up one node at a
    /// time.
    /// </summary>
    public class XmlNodeListImpl : XmlNodeList
    {
        private ArrayList _nodeList;

        public XmlNodeListImpl()
        {
            _nodeList = new ArrayList();
        }

        /// <summary>
        /// Keeps insertion order and does not check for duplicates or null.
        /// </summary>
        public void AddNode(XmlNode node)
        {
            _nodeList.Add(node);
        }

        // gets the XmlNode value from a specific position
        public override XmlNode Item(int index)
        {
            // An index outside 0..Count-1 throws from the ArrayList instead of returning null.
            return _nodeList[index] as XmlNode;
        }

        // gets the number of nodes in the list
        public override int Count
        {
            get { return _nodeList.Count; }
        }

        // returns an enumerator for the nodes list
        public override IEnumerator GetEnumerator()
        {
            return _nodeList.GetEnumerator();
        }
    }
}
