// Stand-in for MSXML2, the COM XML DOM of Windows, which Mono does not have. It hands each call
// the callers make on to System.Xml.
using System.Collections;
using System.IO;
using System.Xml;

namespace MSXML2
{
    public interface DOMDocument
    {
        bool load(object xmlSource);
        IXMLDOMElement selectSingleNode(string queryString);
    }

    public interface IXMLDOMElement
    {
        string nodeName { get; }
        object nodeTypedValue { get; }
        IEnumerable childNodes { get; }
    }

    public class DOMDocumentClass : DOMDocument
    {
        private readonly XmlDocument document = new XmlDocument();

        // As in MSXML, a file that can't be read or parsed gives false rather than an error.
        public bool load(object xmlSource)
        {
            try
            {
                using (Stream stream = File.OpenRead((string)xmlSource))
                    document.Load(stream);
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        public IXMLDOMElement selectSingleNode(string queryString) { return Element.Of(document.SelectSingleNode(queryString)); }
    }

    internal class Element : IXMLDOMElement
    {
        private readonly XmlNode node;
        private Element(XmlNode node) { this.node = node; }
        internal static Element Of(XmlNode node) { return node == null ? null : new Element(node); }

        public string nodeName { get { return node.Name; } }
        // An element without a data type gives its text.
        public object nodeTypedValue { get { return node.InnerText; } }

        // Only element children are elements; taking another child as one fails, as in MSXML.
        public IEnumerable childNodes
        {
            get
            {
                foreach (XmlNode child in node.ChildNodes)
                    yield return child is XmlElement ? Of(child) : (object)child;
            }
        }
    }
}
