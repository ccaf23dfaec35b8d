using System.Xml;

namespace CustomExtensions
{
    public static class XmlNodeExtensions
    {
        /// <summary>
        /// Inserts newChild as the index-th child of parent, or appends it when index is past the
        /// last child.
        /// </summary>
        public static XmlNode InsertAt(this XmlNode parent, XmlNode newChild, int index)
        {
            if (index >= 0 && index < parent.ChildNodes.Count)
            {
                return parent.InsertBefore(newChild, parent.ChildNodes[index]);
            }
            return parent.AppendChild(newChild);
        }
    }
}
