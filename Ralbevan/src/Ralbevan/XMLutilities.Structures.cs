/*
 * Holds plain value structs for XML element data, plus a comparer that orders template elements by
 * their Name field.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;

namespace Ralbevan
{
    public partial class XMLutilities
    {
        /// <summary>
        /// Id and Tag are computed from Name on every read, so assigning Name changes all three at
        /// once.
        /// </summary>
        public struct RDXMLElement
        {
            public string Name;
            public string Type;
            public string Maxlen;
            public string Value;
            // No reader fills a separate key: elements are matched by their Name.
            public string Id { get { return Name; } }
            public string Tag { get { return Name; } }
        }

        public struct RDXMLObservationElement
        {
            public string Name;
            public string Type;
            public string Maxlen;
            public string OptID;
            public string Value;
        }
    }
}

public class SurveyComparer : IComparer<Ralbevan.CreateStructure.RDXMLTemplateElement>
{
    public SurveyComparer()
    {

    }

    // Compare template elements by name
    public int Compare(Ralbevan.CreateStructure.RDXMLTemplateElement Element1, Ralbevan.CreateStructure.RDXMLTemplateElement Element2)
    {
        string Name1 = Element1.Name;
        string Name2 = Element2.Name;
        // Uses culture-sensitive string ordering; a null Name on the first element throws, while a
        // null on the second sorts before any text.
        return Name1.CompareTo(Name2);
    }
}
