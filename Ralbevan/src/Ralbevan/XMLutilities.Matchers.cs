using System.Collections.Generic;
using System.Xml;

namespace Ralbevan
{
    public partial class XMLutilities
    {
        // The matchers the readers build once as predicates and then point at the node or element
        // in hand.
        public class ElementContext
        {
            public XmlNode Node;

            public bool Matches(RDXMLElement element)
            {
                return element.Name == Node.Name;
            }
        }

        public class NodeNameMatcher
        {
            public ElementContext Context;
            public XmlNode Node;

            public bool MatchesNodeName(RDXMLElement element)
            {
                return element.Name == Node.Name;
            }
        }

        public class ElementNameMatcher
        {
            public ElementContext Context;
            public XmlNode Node;

            public bool MatchesName(RDXMLElement element)
            {
                return element.Name == Node.Name;
            }
        }

        public class ElementMatcher
        {
            public RDXMLElement Element;

            public bool MatchesElement(RDXMLElement element)
            {
                return element.Name == Element.Name;
            }
        }

        /// <summary>
        /// An observation of another file is the same observation when IsObservationEqual finds its
        /// Path, Technique, Year, Month, Media and Investigation equal to those of Node.
        /// </summary>
        public class ObservationNodeMatcher
        {
            public XmlNode Node;

            public bool Matches(XmlNode observation)
            {
                XMLutilities utilities = new XMLutilities();
                List<RDXMLElement> fields = new List<RDXMLElement>();
                foreach (XmlNode child in Node.ChildNodes)
                    fields.Add(utilities.ToElement(child));
                return utilities.IsObservationEqual(observation, fields);
            }
        }

        // The photo rows' "index" goes to the photo column and "beadheight" to its notes column,
        // the two fields ReadP330Photos reads from the same rows.
        private static bool IsPhotoElement(RDXMLElement element)
        {
            return element.Name == "RDK_Photo";
        }

        private static bool IsPhotoElementMatch(RDXMLElement element)
        {
            return IsPhotoElement(element);
        }

        private static bool IsNotesElement(RDXMLElement element)
        {
            return element.Name == "RDK_PhotoNotes";
        }

        private static bool IsNotesElementMatch(RDXMLElement element)
        {
            return IsNotesElement(element);
        }
    }
}
