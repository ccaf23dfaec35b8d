/*
 * Reads observation records from an XML file into a caller-supplied list of
 * ReportProcess.ReportObservation, in two overloads that differ only in how they filter. Each
 * child of the root's ObservationData node is one observation. Its child elements are first
 * gathered into a list of RDXMLElement (name, inner text, Type and Maxlen attributes). Named
 * values are then pulled out of that list through Find and copied onto a new ReportObservation.
 * The value named "Include" decides whether that observation is appended. Any exception is
 * reported in a message box and ends the read, so the list keeps only the observations added
 * before the failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ralbevan;
using System.Xml;
using System.Xml.Serialization;

namespace Ralbevan
{
    public partial class XMLutilities
    {
        /// <summary>
        /// ObsMode picks the filter: 3 keeps every observation, 1 keeps those whose Include is "1"
        /// or empty, and 2 keeps only those whose Include is exactly "0". Any other number still
        /// parses the whole file but adds nothing.
        /// </summary>
        public void ReadObservations(string FileName, ref List<ReportProcess.ReportObservation> ObservationData, Int32 ObsMode)
        {
            XmlDocument doc = new XmlDocument();
            int i = 0;
            int count = 0;
            XmlNode itemNode;
            XmlAttributeCollection att;
            XmlAttribute at;
            try
            {
                // The list is cleared before the file is loaded, so a missing or malformed file
                // leaves the caller with an empty list rather than stale data.
                ObservationData.Clear();
                // Clear the data list.
                // Load the document.
                doc.Load(FileName);
                XmlElement root = doc.DocumentElement;
                // SelectSingleNode with a bare name matches only a direct child of the root
                // element. If there is none, observationdata is null, the next line throws, and
                // the catch below reports it.
                XmlNode observationdata = root.SelectSingleNode("ObservationData");
                XmlNodeList children = observationdata.ChildNodes;
                // i counts every child node of ObservationData, whether or not the filters below
                // keep it.
                for (i = 0; i < children.Count; i++)
                {
                    count = 0;
                    // Read all the observations from the file
                    XmlNode child = children[i];
                    // Read each observation from the list in the form os XML Elements
                    XmlNodeList grandchildren = child.ChildNodes;
                    // Create a new list of the Observation Elements
                    List<RDXMLElement> list = new List<RDXMLElement>();
                    // Each element read here must carry both a Type and a Maxlen attribute. If
                    // either is missing, the indexer returns null and reading InnerText throws,
                    // which aborts the whole read. A node without an attribute collection, such as
                    // a text node, has the same effect.
                    foreach (XmlNode p in grandchildren)
                    {
                        // Read the text of each element, its type and maximum length

                        RDXMLElement r = new RDXMLElement();
                        r.Name = p.Name;
                        r.Value = p.InnerText;
                        itemNode = p;
                        att = itemNode.Attributes;
                        at = att["Type"];
                        r.Type = at.InnerText;
                        at = att["Maxlen"];
                        r.Maxlen = at.InnerText;
                        list.Add(r);
                        count++;
                    }

                    // Put the observation data from the above list into the ReportObservation structure.
                    // This might be better done from the Observation class but it causes a circular reference.
                    ReportProcess.ReportObservation r1 = new ReportProcess.ReportObservation();

                    // Mode 3 copies the observation with no test on Include.
                    if (ObsMode == 3)
                    {
                        // Index records the observation's position in the file, not in the output
                        // list. If observations are filtered out, the kept ones show gaps, for
                        // example 0, 2, 5.
                        r1.Index = i;
                        r1.RDK_ObsPosition = Find(list, "ObsPosition");
                        r1.RDK_ObsCode = Find(list, "ObsCode");
                        r1.RDK_ObsNotes = Find(list, "ObsNotes");
                        r1.RDK_ObsGrade = Find(list, "ObsGrade");
                        r1.RDK_ObsPhoto = Find(list, "ObsPhoto");
                        r1.RDK_ObsJoint = Find(list, "ObsJoint");
                        r1.RDK_ObsMaterial = Find(list, "ObsMaterial");
                        r1.RDK_ObsBand = Find(list, "ObsBand");
                        r1.RDK_ObsDim1 = Find(list, "ObsDim1");
                        r1.RDK_ObsDim2 = Find(list, "ObsDim2");
                        r1.RDK_ObsPercent = Find(list, "ObsPercent");
                        r1.RDK_ObsClock1 = Find(list, "ObsClock1");
                        r1.RDK_ObsClock2 = Find(list, "ObsClock2");
                        r1.RDK_ObsContDefect = Find(list, "ObsContDefect");
                        r1.RDK_ObsVideo = Find(list, "ObsVideo");
                        r1.RDK_ObsVideoTime = Find(list, "ObsVideoTime");
                        // The raw Include text is stored unchanged, so later code can still tell
                        // which filter case the record fell into.
                        r1.RDK_Include = Find(list, "Include");
                        ObservationData.Add(r1);
                    }

                    else if (ObsMode == 1)
                    {

                        // Worked cases: Include "1" or an empty value is kept, while "0" or any
                        // other text such as "yes" reaches continue. The partly built r1 is then
                        // dropped and the loop moves to the next child.
                        if ((Find(list, "Include") != "1") && (Find(list, "Include") != String.Empty)) continue;
                        r1.Index = i;
                        r1.RDK_ObsPosition = Find(list, "ObsPosition");
                        r1.RDK_ObsCode = Find(list, "ObsCode");
                        r1.RDK_ObsNotes = Find(list, "ObsNotes");
                        r1.RDK_ObsGrade = Find(list, "ObsGrade");
                        r1.RDK_ObsPhoto = Find(list, "ObsPhoto");
                        r1.RDK_ObsJoint = Find(list, "ObsJoint");
                        r1.RDK_ObsMaterial = Find(list, "ObsMaterial");
                        r1.RDK_ObsBand = Find(list, "ObsBand");
                        r1.RDK_ObsDim1 = Find(list, "ObsDim1");
                        r1.RDK_ObsDim2 = Find(list, "ObsDim2");
                        r1.RDK_ObsPercent = Find(list, "ObsPercent");
                        r1.RDK_ObsClock1 = Find(list, "ObsClock1");
                        r1.RDK_ObsClock2 = Find(list, "ObsClock2");
                        r1.RDK_ObsContDefect = Find(list, "ObsContDefect");
                        r1.RDK_ObsVideo = Find(list, "ObsVideo");
                        r1.RDK_ObsVideoTime = Find(list, "ObsVideoTime");
                        r1.RDK_Include = Find(list, "Include");
                        ObservationData.Add(r1);
                    }
                    else if (ObsMode == 2) 
                    {
                        // Only the exact text "0" passes this test. Values that are neither "1",
                        // empty nor "0" therefore appear in neither mode 1 nor mode 2, only in
                        // mode 3.
                        if (Find(list, "Include") != "0") continue;
                        r1.Index = i;
                        r1.RDK_ObsPosition = Find(list, "ObsPosition");
                        r1.RDK_ObsCode = Find(list, "ObsCode");
                        r1.RDK_ObsNotes = Find(list, "ObsNotes");
                        r1.RDK_ObsGrade = Find(list, "ObsGrade");
                        r1.RDK_ObsPhoto = Find(list, "ObsPhoto");
                        r1.RDK_ObsJoint = Find(list, "ObsJoint");
                        r1.RDK_ObsMaterial = Find(list, "ObsMaterial");
                        r1.RDK_ObsBand = Find(list, "ObsBand");
                        r1.RDK_ObsDim1 = Find(list, "ObsDim1");
                        r1.RDK_ObsDim2 = Find(list, "ObsDim2");
                        r1.RDK_ObsPercent = Find(list, "ObsPercent");
                        r1.RDK_ObsClock1 = Find(list, "ObsClock1");
                        r1.RDK_ObsClock2 = Find(list, "ObsClock2");
                        r1.RDK_ObsContDefect = Find(list, "ObsContDefect");
                        r1.RDK_ObsVideo = Find(list, "ObsVideo");
                        r1.RDK_ObsVideoTime = Find(list, "ObsVideoTime");
                        r1.RDK_Include = Find(list, "Include");
                        ObservationData.Add(r1);
                    }

                }
            }
            catch (Exception e)
            {
                // e.ToString() includes the exception type, message and stack trace. After the box
                // is dismissed, the method returns normally, so callers cannot tell a failed read
                // from a short file.
                MessageBox.Show(e.ToString());
                return;
            }
        }

        /// <summary>
        /// With bAllObservations true this behaves like ObsMode 3, and with false like ObsMode 1.
        /// Unlike the other overload it never clears ObservationData, so calling it twice on the
        /// same list appends the file's observations twice.
        /// </summary>
        public void ReadObservations(string FileName, ref List<ReportProcess.ReportObservation> ObservationData, bool bAllObservations)
        {
            XmlDocument doc = new XmlDocument();
            int i = 0;
            int count = 0;
            XmlNode itemNode;
            XmlAttributeCollection att;
            XmlAttribute at;
            try
            {

                
                // Load the document.
                doc.Load(FileName);
                XmlElement root = doc.DocumentElement;
                // As above, a missing ObservationData child makes observationdata null and the
                // next line throws, which is then reported by the catch.
                XmlNode observationdata = root.SelectSingleNode("ObservationData");
                XmlNodeList children = observationdata.ChildNodes;
                for (i = 0; i < children.Count; i++)
                {
                    count = 0;
                    // Read all the observations from the file
                    XmlNode child = children[i];
                    // Read each observation from the list in the form os XML Elements
                    XmlNodeList grandchildren = child.ChildNodes;
                    // Create a new list of the Observation Elements
                    List<RDXMLElement> list = new List<RDXMLElement>();
                    // The same attribute requirement applies here: an element without Type or
                    // Maxlen stops the whole read with an exception.
                    foreach (XmlNode p in grandchildren)
                    {
                        // Read the text of each element, its type and maximum length

                        RDXMLElement r = new RDXMLElement();
                        r.Name = p.Name;
                        r.Value = p.InnerText;
                        itemNode = p;
                        att = itemNode.Attributes;
                        at = att["Type"];
                        r.Type = at.InnerText;
                        at = att["Maxlen"];
                        r.Maxlen = at.InnerText;
                        list.Add(r);
                        count++;
                    }

                    // Put the observation data from the above list into the ReportObservation structure.
                    // This might be better done from the Observation class but it causes a circular reference.
                    ReportProcess.ReportObservation r1 = new ReportProcess.ReportObservation();

                    // The true branch copies every observation regardless of its Include value.
                    if (bAllObservations == true)
                    {
                        r1.Index = i;
                        r1.RDK_ObsPosition = Find(list, "ObsPosition");
                        r1.RDK_ObsCode = Find(list, "ObsCode");
                        r1.RDK_ObsNotes = Find(list, "ObsNotes");
                        r1.RDK_ObsGrade = Find(list, "ObsGrade");
                        r1.RDK_ObsPhoto = Find(list, "ObsPhoto");
                        r1.RDK_ObsJoint = Find(list, "ObsJoint");
                        r1.RDK_ObsMaterial = Find(list, "ObsMaterial");
                        r1.RDK_ObsBand = Find(list, "ObsBand");
                        r1.RDK_ObsDim1 = Find(list, "ObsDim1");
                        r1.RDK_ObsDim2 = Find(list, "ObsDim2");
                        r1.RDK_ObsPercent = Find(list, "ObsPercent");
                        r1.RDK_ObsClock1 = Find(list, "ObsClock1");
                        r1.RDK_ObsClock2 = Find(list, "ObsClock2");
                        r1.RDK_ObsContDefect = Find(list, "ObsContDefect");
                        r1.RDK_ObsVideo = Find(list, "ObsVideo");
                        r1.RDK_ObsVideoTime = Find(list, "ObsVideoTime");
                        r1.RDK_Include = Find(list, "Include");
                        ObservationData.Add(r1);
                    }

                    else if ((Find(list, "Include") == "1") || (Find(list, "Include") == String.Empty))
                    {
                        // Index again holds the position among all children, so skipped
                        // observations leave gaps in the kept indices.
                        r1.Index = i;
                        r1.RDK_ObsPosition = Find(list, "ObsPosition");
                        r1.RDK_ObsCode = Find(list, "ObsCode");
                        r1.RDK_ObsNotes = Find(list, "ObsNotes");
                        r1.RDK_ObsGrade = Find(list, "ObsGrade");
                        r1.RDK_ObsPhoto = Find(list, "ObsPhoto");
                        r1.RDK_ObsJoint = Find(list, "ObsJoint");
                        r1.RDK_ObsMaterial = Find(list, "ObsMaterial");
                        r1.RDK_ObsBand = Find(list, "ObsBand");
                        r1.RDK_ObsDim1 = Find(list, "ObsDim1");
                        r1.RDK_ObsDim2 = Find(list, "ObsDim2");
                        r1.RDK_ObsPercent = Find(list, "ObsPercent");
                        r1.RDK_ObsClock1 = Find(list, "ObsClock1");
                        r1.RDK_ObsClock2 = Find(list, "ObsClock2");
                        r1.RDK_ObsContDefect = Find(list, "ObsContDefect");
                        r1.RDK_ObsVideo = Find(list, "ObsVideo");
                        r1.RDK_ObsVideoTime = Find(list, "ObsVideoTime");
                        r1.RDK_Include = Find(list, "Include");
                        ObservationData.Add(r1);
                    }


                }
            }
            catch (Exception e)
            {
                // Observations appended before the exception stay in the list, which may already
                // have held entries from earlier calls.
                MessageBox.Show(e.ToString());
                return;
            }


        }
    }
}
