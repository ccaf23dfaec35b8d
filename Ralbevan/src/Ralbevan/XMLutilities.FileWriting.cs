/*
 * Writes observation and format descriptions to XML files through XmlTextWriter, indented four
 * spaces per level. Each public method builds a root element named by Filestring that holds an
 * ObservationData header, a MyFormat section and a CaptureDetails section. In MyFormat, each
 * format entry becomes an element with Type and Maxlen attributes and a CDATA value, and a running
 * text of numbered "--TEXT" lines is collected along the way. That text is appended to any
 * Description or DescriptionE element written later in the same section, so format entries must be
 * written before data entries. CaptureDetails repeats the format entries with empty CDATA unless
 * the file type is Observation.
 */
namespace Ralbevan
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Windows.Forms;
    using System.Xml;

    public partial class XMLutilities
    {
        /// <summary>
        /// Looks up each user-format entry by Name in the template list. When a template matches,
        /// the template's Type, Maxlen and Value are written, together with an UpperName from
        /// TranslateName. Otherwise the entry's own values are written with an empty UpperName. The
        /// file is built in one pass and is closed only after the root element is finished.
        /// </summary>
        public void WriteObservationFile(CreateStructure.XMLFileType FileType, string FileName, string Filestring, List<RDXMLElement> XMLUserFormat, List<CreateStructure.RDXMLTemplateElement> XMLTemplateFormat, List<RDXMLElement> XMLformatRDS, string Schema)
        {
            CreateStructure.RDXMLTemplateElement objTemplate;
            XmlTextWriter objWriter;
            string strFullcomment;
            string textCommentstring;
            string upperName;
            int j;
            int m;
            // The XmlTextWriter(string, Encoding) constructor creates or overwrites the file at
            // FileName and encodes text with Encoding.Default.
            objWriter = new XmlTextWriter(FileName, Encoding.Default);
            strFullcomment = string.Empty;
            textCommentstring = string.Empty;
            upperName = string.Empty;
            objWriter.Formatting = Formatting.Indented;
            objWriter.Indentation = 4;
            objWriter.WriteStartDocument();
            objWriter.WriteStartElement(Filestring);
            objWriter.WriteStartElement("ObservationData");
            objWriter.WriteElementString("Schema", Schema);
            objWriter.WriteEndElement();
            objWriter.WriteStartElement("MyFormat");
            Predicate<CreateStructure.RDXMLTemplateElement> FindTemplateElement = null;
            int i = 0;
            while (i < XMLUserFormat.Count)
            {
                if (FindTemplateElement == null)
                {
                    // The anonymous delegate captures the variable i, not its current value.
                    // Building it once on the first pass is therefore enough, because every Find
                    // call compares against the XMLUserFormat[i].Name of the current pass.
                    FindTemplateElement = delegate (CreateStructure.RDXMLTemplateElement x) {
                        return (x.Name == XMLUserFormat[i].Name);
                    };
                }
                // Find returns the first template whose Name equals the user entry's Name,
                // compared case-sensitively by string ==.
                objTemplate = XMLTemplateFormat.Find(FindTemplateElement);
                objWriter.WriteStartElement(XMLUserFormat[i].Name);
                // A template with a null Name is treated as no match, so the user entry's own
                // values are written instead.
                if (objTemplate.Name != null)
                {
                    objWriter.WriteAttributeString("Type", objTemplate.Type);
                    objWriter.WriteAttributeString("Maxlen", objTemplate.Maxlen);
                    // TranslateName returns an empty string for any name outside its fixed list,
                    // so UpperName is empty for most entries.
                    upperName = TranslateName(objTemplate.Name);
                    objWriter.WriteAttributeString("UpperName", upperName);
                    objWriter.WriteCData(objTemplate.Value);
                    // The number is one-based. For i = 0, Value "X" and Description "Y", this
                    // produces a CRLF, a tab, then " --TEXT 1 X -- Y".
                    textCommentstring = string.Format("\r\n\t --TEXT {0} {1} -- {2}", i + 1, objTemplate.Value, objTemplate.Description);
                }
                else
                {
                    objWriter.WriteAttributeString("Type", XMLUserFormat[i].Type);
                    objWriter.WriteAttributeString("Maxlen", XMLUserFormat[i].Maxlen);
                    objWriter.WriteAttributeString("UpperName", string.Empty);
                    objWriter.WriteCData(XMLUserFormat[i].Value);
                    textCommentstring = string.Format("\r\n\t --TEXT {0} {1}", i + 1, XMLUserFormat[i].Value);
                }
                objWriter.WriteEndElement();
                // Lines are concatenated in format order, so the collected text lists the entries
                // in the order they appear in MyFormat.
                strFullcomment = strFullcomment + textCommentstring;
                i++;
            }
            j = 0;
            while (j < XMLformatRDS.Count)
            {
                objWriter.WriteStartElement(XMLformatRDS[j].Name);
                objWriter.WriteAttributeString("Type", XMLformatRDS[j].Type);
                objWriter.WriteAttributeString("Maxlen", XMLformatRDS[j].Maxlen);
                objWriter.WriteAttributeString("UpperName", string.Empty);
                // Only these two element names receive the collected TEXT lines, placed after
                // their own value and a CRLF. If XMLUserFormat is empty, the value is followed by
                // the CRLF alone.
                if ((XMLformatRDS[j].Name == "Description") || (XMLformatRDS[j].Name == "DescriptionE"))
                {
                    string commentString = XMLformatRDS[j].Value + "\r\n" + strFullcomment;
                    objWriter.WriteCData(commentString);
                }
                else
                {
                    objWriter.WriteCData(XMLformatRDS[j].Value);
                }
                objWriter.WriteEndElement();
                j++;
            }
            // Closes MyFormat. ObservationData was already closed, so CaptureDetails becomes a
            // direct child of the root element.
            objWriter.WriteEndElement();
            objWriter.WriteStartElement("CaptureDetails");
            // For any file type other than Observation, CaptureDetails gets one empty CDATA
            // element per user-format entry, with the same name, Type and Maxlen. For Observation
            // it stays empty.
            if (FileType != CreateStructure.XMLFileType.Observation)
            {
                for (m = 0; m < XMLUserFormat.Count; m++)
                {
                    objWriter.WriteStartElement(XMLUserFormat[m].Name);
                    objWriter.WriteAttributeString("Type", XMLUserFormat[m].Type);
                    objWriter.WriteAttributeString("Maxlen", XMLUserFormat[m].Maxlen);
                    objWriter.WriteCData(string.Empty);
                    objWriter.WriteEndElement();
                }
            }
            objWriter.WriteEndElement();
            // Closes the root element that was opened with the Filestring name.
            objWriter.WriteEndElement();
            objWriter.WriteEndDocument();
            // Flush pushes buffered output to the file before Close releases it.
            objWriter.Flush();
            objWriter.Close();
        }

        /// <summary>
        /// Maps a fixed set of display names, compared exactly and case-sensitively, to underscore
        /// forms; for example "Nom au permis" becomes "Nom_au_permis" and "De Mesure" becomes
        /// "de_Mesure". Any other name yields an empty string. Equals is called on name, so a null
        /// name throws.
        /// </summary>
        private string TranslateName(string name)
        {
            if (name.Equals("Code jurisdiction"))
            {
                return "Code_jurisdiction";
            }
            if (name.Equals("No tracé des mesures inscrit"))
            {
                return "No_trace";
            }
            if (name.Equals("Nom au permis"))
            {
                return "Nom_au_permis";
            }
            if (name.Equals("Pages annexes A"))
            {
                return "Pages_annexes_A";
            }
            if (name.Equals("De Mesure"))
            {
                return "de_Mesure";
            }
            if (name.Equals("A Mesure"))
            {
                return "a_Mesure";
            }
            if (name.Equals("Classes de terre"))
            {
                return "Classes_de_terre";
            }
            if (name.Equals("Nature des travaux"))
            {
                return "Nature_des_travaux";
            }
            if (name.Equals("Modes de travaux"))
            {
                return "Modes_de_travaux";
            }
            return string.Empty;
        }

        /// <summary>
        /// Produces the same layout as the first WriteObservationFile overload, except that no
        /// UpperName attribute is written anywhere. Any exception raised while writing is caught,
        /// shown to the user and logged; it is not rethrown, so the caller cannot tell whether the
        /// file was written.
        /// </summary>
        public void WriteFile(CreateStructure.XMLFileType FileType, string FileName, string Filestring, List<RDXMLElement> XMLUserFormat, List<CreateStructure.RDXMLTemplateElement> XMLTemplateFormat, List<RDXMLElement> XMLformatRDS, string Schema)
        {
            CreateStructure.RDXMLTemplateElement objTemplate;
            XmlTextWriter objWriter;
            string strFullcomment;
            string textCommentstring;
            int k;
            string commentString;
            int m;
            try
            {
                objWriter = new XmlTextWriter(FileName, Encoding.Default);
                strFullcomment = string.Empty;
                textCommentstring = string.Empty;
                objWriter.Formatting = Formatting.Indented;
                objWriter.Indentation = 4;
                objWriter.WriteStartDocument();
                objWriter.WriteStartElement(Filestring);
                objWriter.WriteStartElement("ObservationData");
                objWriter.WriteElementString("Schema", Schema);
                objWriter.WriteEndElement();
                objWriter.WriteStartElement("MyFormat");
                Predicate<CreateStructure.RDXMLTemplateElement> FindTemplateElement = null;
                int i = 0;
                while (i < XMLUserFormat.Count)
                {
                    if (FindTemplateElement == null)
                    {
                        FindTemplateElement = delegate (CreateStructure.RDXMLTemplateElement x) {
                            // As in the first overload, the delegate reads the captured i on every
                            // call, so it always matches the entry currently being written.
                            return (x.Name == XMLUserFormat[i].Name);
                        };
                    }
                    objTemplate = XMLTemplateFormat.Find(FindTemplateElement);
                    objWriter.WriteStartElement(XMLUserFormat[i].Name);
                    if (objTemplate.Name != null)
                    {
                        objWriter.WriteAttributeString("Type", objTemplate.Type);
                        objWriter.WriteAttributeString("Maxlen", objTemplate.Maxlen);
                        // Even on a template match only the template's Type, Maxlen and Value are
                        // used; the entry's name still comes from XMLUserFormat[i].
                        objWriter.WriteCData(objTemplate.Value);
                        textCommentstring = string.Format("\r\n\t --TEXT {0} {1} -- {2}", i + 1, objTemplate.Value, objTemplate.Description);
                    }
                    else
                    {
                        objWriter.WriteAttributeString("Type", XMLUserFormat[i].Type);
                        objWriter.WriteAttributeString("Maxlen", XMLUserFormat[i].Maxlen);
                        objWriter.WriteCData(XMLUserFormat[i].Value);
                        textCommentstring = string.Format("\r\n\t --TEXT {0} {1}", i + 1, XMLUserFormat[i].Value);
                    }
                    objWriter.WriteEndElement();
                    strFullcomment = strFullcomment + textCommentstring;
                    i++;
                }
                k = 0;
                while (k < XMLformatRDS.Count)
                {
                    objWriter.WriteStartElement(XMLformatRDS[k].Name);
                    objWriter.WriteAttributeString("Type", XMLformatRDS[k].Type);
                    objWriter.WriteAttributeString("Maxlen", XMLformatRDS[k].Maxlen);
                    if ((XMLformatRDS[k].Name == "Description") || (XMLformatRDS[k].Name == "DescriptionE"))
                    {
                        // The Description and DescriptionE elements get their own value, a CRLF,
                        // and then the TEXT lines collected from every user-format entry above.
                        commentString = XMLformatRDS[k].Value + "\r\n" + strFullcomment;
                        objWriter.WriteCData(commentString);
                    }
                    else
                    {
                        objWriter.WriteCData(XMLformatRDS[k].Value);
                    }
                    objWriter.WriteEndElement();
                    k++;
                }
                objWriter.WriteEndElement();
                objWriter.WriteStartElement("CaptureDetails");
                // CaptureDetails is filled only when FileType is not Observation, with the same
                // per-entry element shape as in the first overload.
                if (FileType != CreateStructure.XMLFileType.Observation)
                {
                    for (m = 0; m < XMLUserFormat.Count; m++)
                    {
                        objWriter.WriteStartElement(XMLUserFormat[m].Name);
                        objWriter.WriteAttributeString("Type", XMLUserFormat[m].Type);
                        objWriter.WriteAttributeString("Maxlen", XMLUserFormat[m].Maxlen);
                        objWriter.WriteCData(string.Empty);
                        objWriter.WriteEndElement();
                    }
                }
                objWriter.WriteEndElement();
                objWriter.WriteEndElement();
                objWriter.WriteEndDocument();
                objWriter.Flush();
                objWriter.Close();
            }
            catch (Exception ex)
            {
                // The message box shows the full exception text, including the stack trace. The
                // exception is then passed to exceptionLogger to be appended to the exception
                // file.
                DialogResult res = MessageBox.Show(ex.ToString());
                this.exceptionLogger.AppendToExceptionFile(ex);
            }
        }

        /// <summary>
        /// Writes the template list directly into MyFormat without any lookup, followed by the data
        /// entries. The ObservationData header here uses fixed ClientName and Schema values, and a
        /// CtDate element with a fixed value is written between ObservationData and MyFormat.
        /// </summary>
        public void WriteObservationFile(string FileName, CreateStructure.XMLFileType FileType, string Filestring, List<CreateStructure.RDXMLTemplateElement> XMLformat, List<RDXMLElement> XMLdata)
        {
            string str2;
            XmlTextWriter objWriter = new XmlTextWriter(FileName, Encoding.Default);
            string strLogEntry = string.Empty;
            objWriter.Formatting = Formatting.Indented;
            objWriter.Indentation = 4;
            objWriter.WriteStartDocument();
            objWriter.WriteStartElement(Filestring);
            objWriter.WriteStartElement("ObservationData");
            // These header values are literals, unlike the other overloads, which take the Schema
            // value from a parameter.
            objWriter.WriteElementString("ClientName", "RalbeVan");
            objWriter.WriteElementString("Schema", "ProfileXML");
            objWriter.WriteEndElement();
            objWriter.WriteElementString("CtDate", "2005-10-14");
            objWriter.WriteStartElement("MyFormat");
            for (int i = 0; i < XMLformat.Count; i++)
            {
                objWriter.WriteStartElement(XMLformat[i].Name);
                objWriter.WriteAttributeString("Type", XMLformat[i].Type);
                objWriter.WriteAttributeString("Maxlen", XMLformat[i].Maxlen);
                // Every template entry goes through TranslateName, so each entry's Name must be
                // non-null.
                str2 = TranslateName(XMLformat[i].Name);
                objWriter.WriteAttributeString("UpperName", str2);
                objWriter.WriteCData(XMLformat[i].Value);
                objWriter.WriteEndElement();
                // The line is always formatted, but it is collected only for entries whose Type is
                // not "HIDDEN".
                string str3 = string.Format("\r\n\t --TEXT {0} {1} -- {2}", (i + 1), XMLformat[i].Value, XMLformat[i].Description);
                // HIDDEN entries are still written to MyFormat but are left out of the text
                // appended to the Description elements.
                if (XMLformat[i].Type != "HIDDEN")
                {
                    strLogEntry = strLogEntry + str3;
                }
            }
            for (int j = 0; j < XMLdata.Count; j++)
            {
                objWriter.WriteStartElement(XMLdata[j].Name);
                objWriter.WriteAttributeString("Type", XMLdata[j].Type);
                objWriter.WriteAttributeString("Maxlen", XMLdata[j].Maxlen);
                objWriter.WriteAttributeString("UpperName", string.Empty);
                // Same rule as the other overloads: only Description and DescriptionE receive the
                // collected log text after their own value and a CRLF.
                if ((XMLdata[j].Name == "Description") || (XMLdata[j].Name == "DescriptionE"))
                {
                    string commentString = XMLdata[j].Value + "\r\n" + strLogEntry;
                    objWriter.WriteCData(commentString);
                }
                else
                {
                    objWriter.WriteCData(XMLdata[j].Value);
                }
                objWriter.WriteEndElement();
            }
            objWriter.WriteEndElement();
            objWriter.WriteStartElement("CaptureDetails");
            // For any file type other than Observation, every template entry is repeated in
            // CaptureDetails with empty CDATA.
            if (FileType != CreateStructure.XMLFileType.Observation)
            {
                for (int k = 0; k < XMLformat.Count; k++)
                {
                    objWriter.WriteStartElement(XMLformat[k].Name);
                    objWriter.WriteAttributeString("Type", XMLformat[k].Type);
                    objWriter.WriteAttributeString("Maxlen", XMLformat[k].Maxlen);
                    objWriter.WriteCData(string.Empty);
                    objWriter.WriteEndElement();
                }
            }
            else
            {
                objWriter.WriteEndElement();
            }
            objWriter.WriteEndElement();
            objWriter.WriteEndDocument();
            // Flush, then Close, so the buffered XML is written out and the file handle is
            // released.
            objWriter.Flush();
            objWriter.Close();
        }
    }
}
