/*
 * Writes and reads the application's XML data files with XmlTextWriter and XmlDocument.
 * WriteP330File and WriteFile emit a root element named by the caller that holds a fixed
 * RapidFireHeader version, an Info block built from format and data lists, and an Observations
 * block. WriteObservationFile rewrites an existing file from a two-dimensional grid of elements.
 * Template files come from WriteTemplateStart, then any number of WriteTemplateFileSection calls,
 * then WriteTemplateEnd, all on the same writer. Other methods collect distinct picture or video
 * file names from observations, pass grid loading to other members of the class, and copy
 * Settings.xml values from one folder into another.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using static Ralbevan.CreateStructure;

namespace Ralbevan
{
    public partial class XMLutilities
    {
        #region P330 File Utilities
        /// <summary>
        /// Works like WriteFile, except that it first merges the P330 template fields into the
        /// field list used for both Info and Observations.
        /// </summary>
        public void WriteP330File(string FileName, XMLFileType FileType, string Filestring,
            List<RDXMLTemplateElement> XMLformat, List<RDXMLTemplateElement> XMLP330format, List<RDXMLElement> XMLdata, string Schema)
        {
            List<RDXMLTemplateElement> XMLformatExtended = new List<RDXMLTemplateElement>();
            List<RDXMLTemplateElement> XMLfullformat = new List<RDXMLTemplateElement>();
            // This makes XMLformatExtended refer to the same list object as XMLformat, so each Add
            // below also grows the caller's XMLformat list.
            XMLformatExtended=XMLformat;
            // Adds each P330 field whose name is not yet in XMLformat, skipping PicCount and
            // VideoCount. A Find result whose Name is null counts as "not present".
            foreach (RDXMLTemplateElement el in XMLP330format)
            {
                RDXMLTemplateElement TempEl = new RDXMLTemplateElement();
                TempEl = XMLformat.Find(delegate(RDXMLTemplateElement xel) { return (xel.Name==el.Name); });
                if (el.Name != "PicCount")
                {
                    if (el.Name != "VideoCount" && TempEl.Name==null)
                        XMLformatExtended.Add(el);
                }
            }

            // XMLfullformat is again the same list object, so this loop only adds a field when its
            // name is missing from that shared list.
            XMLfullformat = XMLformatExtended;
            foreach (RDXMLTemplateElement el in XMLformat)
            {
                RDXMLTemplateElement TempEl = new RDXMLTemplateElement();
                TempEl = XMLformatExtended.Find(delegate(RDXMLTemplateElement xel) { return (xel.Name == el.Name); });
                if (TempEl.Name==null)
                    XMLfullformat.Add(el);
            }

            try
            {
                // Creating the writer on FileName overwrites any existing file, using the system
                // default encoding.
                XmlTextWriter XMLwriter =
                    new XmlTextWriter(FileName, Encoding.Default);
                string descstring = string.Empty;
                XMLwriter.Formatting = Formatting.Indented;
                XMLwriter.Indentation = 4;

                XMLwriter.WriteStartDocument();

                #region Write Root
                // The caller-supplied Filestring becomes the root element name, so it must be a
                // valid XML name.
                XMLwriter.WriteStartElement(Filestring);
                #endregion

                #region Write RapidFireHeader Element

                XMLwriter.WriteStartElement("RapidFireHeader");
                // The header version is a fixed string written into every file this class
                // produces.
                XMLwriter.WriteElementString("Version", "2.1.2.0");
                XMLwriter.WriteEndElement();
                #endregion

                #region Write Info Element

                XMLwriter.WriteStartElement("Info");

                // Each field becomes an element with type and maxlen attributes and its value as
                // CDATA. At the same time the loop builds a FIELDSIZE fragment for the description
                // text.
                for (int i = 0; i < XMLfullformat.Count; i++)
                {
                    XMLwriter.WriteStartElement(XMLfullformat[i].Name);
                    XMLwriter.WriteAttributeString("type", XMLfullformat[i].Type);
                    XMLwriter.WriteAttributeString("maxlen", XMLfullformat[i].Maxlen);
                    XMLwriter.WriteCData(XMLfullformat[i].Value);
                    XMLwriter.WriteEndElement();

                    // The id is the 1-based list position. For example, index 0 with Value "Dist"
                    // and Description "Distance" gives <FIELDSIZE id="1" ref="Dist"
                    // description="Distance" />. Hidden fields still use up an index, so the ids
                    // can skip numbers.
                    string thisdesc = string.Format("<FIELDSIZE id=\"{0}\" ref=\"{1}\" description=\"{2}\" />",
                        (i+1).ToString(), XMLfullformat[i].Value, XMLfullformat[i].Description);
                    // Fields of type TEXT_HIDDEN are still written above, but they are left out of
                    // the FIELDSIZE list.
                    if (XMLformat[i].Type!="TEXT_HIDDEN")
                        descstring  = descstring + thisdesc;
                }
                for (int i = 0; i < XMLdata.Count; i++)
                {
                    XMLwriter.WriteStartElement(XMLdata[i].Name);
                    XMLwriter.WriteAttributeString("type", XMLdata[i].Type);
                    XMLwriter.WriteAttributeString("maxlen", XMLdata[i].Maxlen);
                    // Only the DefectType and FileDescription data elements carry the collected
                    // FIELDSIZE fragments, placed after their own value and a line break.
                    if (XMLdata[i].Name == "DefectType" || XMLdata[i].Name == "FileDescription")
                    {
                        #region Write Defect Type
                        string s = XMLdata[i].Value + @"
" + descstring;
                        XMLwriter.WriteCData(s);
                        #endregion
                    }
                    else
                        XMLwriter.WriteCData(XMLdata[i].Value);
                    XMLwriter.WriteEndElement();
                }
                XMLwriter.WriteEndElement();

                #endregion

                #region Write Observations Element

                // Observations only holds an empty template row of the format fields. Real
                // observation rows are written by WriteObservationFile.
                XMLwriter.WriteStartElement("Observations");

                // For non-Observation files, each format field is written with empty CDATA, and
                // WriteEndDocument then closes the still-open root. For Observation files,
                // Observations is closed at once, and the next WriteEndElement closes the root.
                if (FileType != XMLFileType.Observation)
                {
                    for (int i = 0; i < XMLfullformat.Count; i++)
                    {
                        XMLwriter.WriteStartElement(XMLfullformat[i].Name);
                        XMLwriter.WriteAttributeString("type", XMLfullformat[i].Type);
                        XMLwriter.WriteAttributeString("maxlen", XMLfullformat[i].Maxlen);
                        XMLwriter.WriteCData(string.Empty);
                        XMLwriter.WriteEndElement();
                    }
                }
                else
                    XMLwriter.WriteEndElement();
                XMLwriter.WriteEndElement();
                #endregion

                // WriteEndDocument closes any elements still open, then Flush and Close release
                // the file.
                XMLwriter.WriteEndDocument();
                XMLwriter.Flush();
                XMLwriter.Close();

            }
            catch (Exception e)
            {
                // Errors are shown to the user and passed to exceptionLogger rather than rethrown,
                // so callers get no signal that writing failed.
                DialogResult RdRes=MessageBox.Show(e.ToString());
                exceptionLogger.AppendToExceptionFile(e);
            }


        }
        #endregion
        /// <summary>
        /// Produces the same layout as WriteP330File, but only from XMLformat and XMLdata, with no
        /// template merging.
        /// </summary>
        public void WriteFile(string FileName, XMLFileType FileType, string Filestring, List<RDXMLTemplateElement> XMLformat, List<RDXMLElement> XMLdata)
        {
            try
            {
                XmlTextWriter XMLwriter =
                    new XmlTextWriter(FileName, Encoding.Default);
                string descstring = string.Empty;
                XMLwriter.Formatting = Formatting.Indented;
                XMLwriter.Indentation = 4;

                XMLwriter.WriteStartDocument();

                #region Write Root
                XMLwriter.WriteStartElement(Filestring);
                #endregion

                #region Write RapidFireHeader Element

                XMLwriter.WriteStartElement("RapidFireHeader");
                XMLwriter.WriteElementString("Version", "2.1.2.0");
                XMLwriter.WriteEndElement();
                #endregion

                #region Write Info Element

                XMLwriter.WriteStartElement("Info");

                // Writes each format field into Info and builds the FIELDSIZE text from every
                // field whose type is not TEXT_HIDDEN. The ids stay 1-based list positions.
                for (int i = 0; i < XMLformat.Count; i++)
                {
                    XMLwriter.WriteStartElement(XMLformat[i].Name);
                    XMLwriter.WriteAttributeString("type", XMLformat[i].Type);
                    XMLwriter.WriteAttributeString("maxlen", XMLformat[i].Maxlen);
                    XMLwriter.WriteCData(XMLformat[i].Value);
                    XMLwriter.WriteEndElement();

                    string thisdesc = string.Format("<FIELDSIZE id=\"{0}\" ref=\"{1}\" description=\"{2}\" />", 
                        (i + 1).ToString(), XMLformat[i].Value, XMLformat[i].Description);
                    if (XMLformat[i].Type != "TEXT_HIDDEN")
                        descstring = descstring + thisdesc;
                }
                for (int i = 0; i < XMLdata.Count; i++)
                {
                    XMLwriter.WriteStartElement(XMLdata[i].Name);
                    XMLwriter.WriteAttributeString("type", XMLdata[i].Type);
                    XMLwriter.WriteAttributeString("maxlen", XMLdata[i].Maxlen);
                    // As in WriteP330File, the description text goes only into DefectType or
                    // FileDescription, after a line break.
                    if (XMLdata[i].Name == "DefectType" || XMLdata[i].Name == "FileDescription")
                    {
                        #region Write Defect Type
                        string s = XMLdata[i].Value+@"
"+descstring;
                        XMLwriter.WriteCData(s);
                        #endregion
                    }
                    else
                        XMLwriter.WriteCData(XMLdata[i].Value);
                    XMLwriter.WriteEndElement();
                }
                XMLwriter.WriteEndElement();

                #endregion

                #region Write Observations Element

                XMLwriter.WriteStartElement("Observations");

                // The same two closing paths as WriteP330File: an empty row of format fields, or
                // an immediately closed Observations element.
                if (FileType != XMLFileType.Observation)
                {
                    for (int i = 0; i < XMLformat.Count; i++)
                    {
                        XMLwriter.WriteStartElement(XMLformat[i].Name);
                        XMLwriter.WriteAttributeString("type", XMLformat[i].Type);
                        XMLwriter.WriteAttributeString("maxlen", XMLformat[i].Maxlen);
                        XMLwriter.WriteCData(string.Empty);
                        XMLwriter.WriteEndElement();
                    }
                }
                else
                    XMLwriter.WriteEndElement();
                XMLwriter.WriteEndElement();
                #endregion

                XMLwriter.WriteEndDocument();
                XMLwriter.Flush();
                XMLwriter.Close();
            }
            catch (Exception e)
            {
                DialogResult RdRes = MessageBox.Show(e.ToString());
                exceptionLogger.AppendToExceptionFile(e);
            }


        }

        #region Template file manipulations
        /// <summary>
        /// Opens the RapidFireMessage root. The caller must follow with WriteTemplateFileSection
        /// calls and finish with WriteTemplateEnd on the same writer.
        /// </summary>
        public void WriteTemplateStart(ref XmlTextWriter XMLwriter)
        {
            XMLwriter.Formatting = Formatting.Indented;
            XMLwriter.Indentation = 4;
            XMLwriter.WriteStartDocument();
            XMLwriter.WriteStartElement("RapidFireMessage");
        }
        /// <summary>
        /// Writes one section element holding the template elements (with a description attribute)
        /// and then the control elements (without one). Both lists must be non-null, but either may
        /// be empty.
        /// </summary>
        public void WriteTemplateFileSection(ref XmlTextWriter XMLwriter, string Section, List<RDXMLTemplateElement> XMLdata, List<RDXMLElement> XMLCTRL)
        {
            int i;
            XMLwriter.WriteStartElement(Section);
            // With an empty list, Count - 1 is -1, so the loop body is skipped.
            for (i = 0; i <= (XMLdata.Count - 1); i++)
            {
                XMLwriter.WriteStartElement(XMLdata[i].Name);
                XMLwriter.WriteAttributeString("type", XMLdata[i].Type);
                XMLwriter.WriteAttributeString("maxlen", XMLdata[i].Maxlen);
                XMLwriter.WriteAttributeString("description", XMLdata[i].Description);
                XMLwriter.WriteCData(XMLdata[i].Value);
                XMLwriter.WriteEndElement();
            }
            for (i = 0; i <= (XMLCTRL.Count - 1); i++)
            {
                XMLwriter.WriteStartElement(XMLCTRL[i].Name);
                XMLwriter.WriteAttributeString("type", XMLCTRL[i].Type);
                XMLwriter.WriteAttributeString("maxlen", XMLCTRL[i].Maxlen);
                XMLwriter.WriteCData(XMLCTRL[i].Value);
                XMLwriter.WriteEndElement();
            }
         XMLwriter.WriteEndElement();
        }
        /// <summary>
        /// Closes the RapidFireMessage root opened by WriteTemplateStart, then flushes and closes
        /// the writer, so the writer cannot be used after this call.
        /// </summary>
        public void WriteTemplateEnd(ref XmlTextWriter XMLwriter)
        {
            XMLwriter.WriteEndElement();
            XMLwriter.WriteEndDocument();
            XMLwriter.Flush();
            XMLwriter.Close();
        }
        #endregion

        #region Observation File Utilities
        /// <summary>
        /// Rewrites FileName with a P3300Data root, an Info block and one Observation element per
        /// grid row. There is no try/catch, so errors reach the caller.
        /// </summary>
        public void WriteObservationFile(string FileName, RDXMLElement[,] ObservationData)
        {
            List<RDXMLElement> XMLFormat = new List<RDXMLElement>();
            List<RDXMLElement> XMLUser = new List<RDXMLElement>();
            // Both lists are filled from FileName before the writer is created. That order matters
            // because creating the writer on the same path overwrites the file.
            GetFileFormatInfo(FileName,ref XMLFormat);
            GetFileUserFormatInfo(FileName , ref XMLUser);
            XmlTextWriter XMLwriter =
                new XmlTextWriter(FileName, System.Text.Encoding.Default);
            XMLwriter.Formatting = Formatting.Indented;
            XMLwriter.Indentation = 4;

            XMLwriter.WriteStartDocument();

            #region Write Root
            // The root name here is fixed to P3300Data, which is the path
            // GetObservationPictureList and GetObservationVideoList search.
            XMLwriter.WriteStartElement("P3300Data");
            #endregion

            #region Write RapidFireHeader Element

            XMLwriter.WriteStartElement("RapidFireHeader");
            XMLwriter.WriteElementString("Version", "2.1.2.0");
            XMLwriter.WriteEndElement();
            #endregion

            #region Write Info Element

            XMLwriter.WriteStartElement("Info");
            for (int i = 0; i < XMLFormat.Count; i++)
            {
                XMLwriter.WriteStartElement(XMLFormat[i].Name);
                XMLwriter.WriteAttributeString("type", XMLFormat[i].Type);
                XMLwriter.WriteAttributeString("maxlen", XMLFormat[i].Maxlen);
                // The origName attribute carries the TranslateName result for each element name.
                string s = TranslateName(XMLFormat[i].Name);
                XMLwriter.WriteAttributeString("origName", s);
                XMLwriter.WriteCData(XMLFormat[i].Value);
                XMLwriter.WriteEndElement();
            }
            XMLwriter.WriteEndElement();
            #endregion
            #region Write Observations Element

            XMLwriter.WriteStartElement("Observations");

            // Rows run from 0 to GetUpperBound(0), so a 3-by-5 grid gives three Observation
            // elements.
            for (int Row = 0; Row <= ObservationData.GetUpperBound(0); Row++)
            {
                XMLwriter.WriteStartElement("Observation");

                // The column count comes from XMLUser, not from the grid, so the grid needs at
                // least XMLUser.Count columns. Each column's type and maxlen also come from
                // XMLUser.
                for (int Col = 0; Col < XMLUser.Count; Col++)
                {
                    // The element name comes from the grid cell, while its attributes come from
                    // XMLUser for the same column.
                    XMLwriter.WriteStartElement(ObservationData[Row, Col].Name);
                    XMLwriter.WriteAttributeString("type", XMLUser[Col].Type);
                    XMLwriter.WriteAttributeString("maxlen", XMLUser[Col].Maxlen);
                    string s = TranslateName(ObservationData[Row, Col].Name);
                    XMLwriter.WriteAttributeString("origName", s);
                    XMLwriter.WriteCData(ObservationData[Row, Col].Value);
                    XMLwriter.WriteEndElement();
                }
                XMLwriter.WriteEndElement();
            }

            XMLwriter.WriteEndElement();

            #endregion

            XMLwriter.WriteEndElement();
            XMLwriter.WriteEndDocument();
            XMLwriter.Flush();
            XMLwriter.Close();
        }

        /// <summary>
        /// Passes the call straight to LoadObservationGrid with the same arguments.
        /// </summary>
        public void GetFileObservationData(string Filename, List<RDXMLElement> XMLformat, ref RDXMLElement[,] ObservationData,
            bool resize)
        {
            LoadObservationGrid(Filename, XMLformat, ref ObservationData, resize);
        }
        #endregion
        #region P330 Observation File Utilities
        /// <summary>
        /// Passes the call straight to LoadPhotoGrid with the same arguments.
        /// </summary>
        public void GetP330FileObservationData(string Filename, List<RDXMLElement> XMLformat, ref RDXMLElement[,] ObservationData,
            bool resize)
        {
            LoadPhotoGrid(Filename, XMLformat, ref ObservationData, resize);
        }

        /// <summary>
        /// Returns whatever GetObservationCount gives for FileName.
        /// </summary>
        public int GetPhotoCount(string FileName)
        {
            int count = 0;
            count = GetObservationCount(FileName);

            return count;
        }

        /// <summary>
        /// Passes the call straight to BuildElementGrid with the same arguments.
        /// </summary>
        public void GetP330FilePhotoData(string Filename, List<RDXMLElement> XMLformat, ref RDXMLElement[,] ObservationData,
            bool resize)
        {
            BuildElementGrid(Filename, XMLformat, ref ObservationData, resize);
        }
        #endregion 
        #region Picture Based XML Utilities
        /// <summary>
        /// Returns -1 for a missing or unreadable file and 0 when P3300Data/Observations is absent.
        /// Otherwise it returns PicList.Count after adding each distinct, non-empty
        /// Picture_file_name.
        /// </summary>
        public int GetObservationPictureList(string FileName, ref List<string> PicList)
        {
            int ListLength = -1;
            if (File.Exists(FileName))
            {
                XmlDocument Filedoc = new XmlDocument();
                // With no resolver set, external DTDs and entities referenced by the file are not
                // fetched while loading.
                Filedoc.XmlResolver = null;
                try
                {
                    Filedoc.Load(FileName);
                    XmlNode ND = Filedoc.SelectSingleNode("P3300Data/Observations");
                    if (ND != null)
                    {
                        foreach (XmlNode observations in ND.ChildNodes)
                        {
                            string picfile = null;
                            // An observation with no Picture_file_name child leaves PictureNode
                            // null. The exception from reading it is caught below and turns the
                            // whole result into -1.
                            XmlNode PictureNode = observations.SelectSingleNode("Picture_file_name");
                            picfile = PictureNode.InnerText;
                            if (picfile != string.Empty)
                            {
                                // The comparison is case-sensitive, and it also checks entries
                                // already in PicList. The returned count therefore includes names
                                // the caller passed in.
                                string f = PicList.Find(x => x.Equals(picfile));
                                if (f == null)
                                {
                                    PicList.Add(picfile);
                                }
                            }
                        }
                        // For example, three observations naming a.jpg, an empty string and a.jpg
                        // add one entry to an empty PicList, so the method returns 1.
                        ListLength = PicList.Count;
                    }
                    else
                        ListLength = 0;
                }
                catch (Exception e)
                {
                    DialogResult RdRes = MessageBox.Show(e.ToString());
                    exceptionLogger.AppendToExceptionFile(e);
                    return -1;
                }
            }
            else
                return -1;
            return ListLength;
        }
        /// <summary>
        /// Same rules and return values as GetObservationPictureList, but it reads Video_file_name
        /// into VideoList.
        /// </summary>
        public int GetObservationVideoList(string FileName, ref List<string> VideoList)
        {
            int ListLength = -1;
            if (File.Exists(FileName))
            {
                XmlDocument Filedoc = new XmlDocument();
                Filedoc.XmlResolver = null;
                try
                {
                    Filedoc.Load(FileName);
                    XmlNode ND = Filedoc.SelectSingleNode("P3300Data/Observations");
                    if (ND != null)
                    {
                        foreach (XmlNode observations in ND.ChildNodes)
                        {
                            string picfile = null;
                            // A missing Video_file_name child leads to the catch block, and the
                            // method returns -1.
                            XmlNode VideoNode = observations.SelectSingleNode("Video_file_name");
                            picfile = VideoNode.InnerText;
                            if (picfile != string.Empty)
                            {
                                string f = VideoList.Find(x => x.Equals(picfile));
                                if (f == null)
                                {
                                    VideoList.Add(picfile);
                                }
                            }
                        }
                        ListLength = VideoList.Count;
                    }
                    else
                        ListLength = 0;
                }
                catch (Exception e)
                {
                    DialogResult RdRes = MessageBox.Show(e.ToString());
                    exceptionLogger.AppendToExceptionFile(e);
                    return -1;
                }
            }
            else
                return -1;
            return ListLength;
        }
        #endregion 
        #region Setting Utilities
        /// <summary>
        /// Both paths are joined directly to "Settings.xml", so each must already end with a
        /// directory separator. A missing file or SETTINGS node raises an exception to the caller.
        /// </summary>
        public void GetLastGeneralSettings(string SourceFilepath, string DestFilepath)
        {
            XmlDocument GeneralSettings_s = new XmlDocument();
            XmlDocument GeneralSettings_d = new XmlDocument();
            GeneralSettings_s.XmlResolver = null;
            GeneralSettings_d.XmlResolver = null;
            GeneralSettings_s.Load(SourceFilepath + "Settings.xml");
            XmlNode GenSettings_s = GeneralSettings_s.SelectSingleNode("RapidFireMessage/SETTINGS");
            List<XmlNode> SourceList = new List<XmlNode>();
            foreach (XmlNode node in GenSettings_s.ChildNodes)
            {
                SourceList.Add(node);
            }
            GeneralSettings_d.Load(DestFilepath + "Settings.xml");
            XmlNode GenSettings_d = GeneralSettings_d.SelectSingleNode("RapidFireMessage/SETTINGS");
            List<XmlNode> DestList = new List<XmlNode>();
            foreach (XmlNode node in GenSettings_d.ChildNodes)
            {
                DestList.Add(node);
            }
            List<XmlNode> OutList = new List<XmlNode>();
            // The output follows the destination's order and names, taking the first source node
            // with the same name when there is one. For example, source {A=1, C=3} and destination
            // {A=0, B=2} give {A=1, B=2}, and settings found only in the source are dropped.
            foreach (XmlNode dest in DestList)
            {
                XmlNode item = SourceList.Find(delegate(XmlNode n) { return (n.Name == dest.Name); });
                if (item != null)
                    OutList.Add(item);
                else
                    OutList.Add(dest);
            }
            // The destination is fully loaded before this writer overwrites it. A null encoding
            // makes XmlTextWriter write UTF-8.
            XmlTextWriter XMLwriter =
                new XmlTextWriter(DestFilepath + "Settings.xml", null);
            XMLwriter.Formatting = Formatting.Indented;
            XMLwriter.Indentation = 4;

            XMLwriter.WriteStartDocument();
            XMLwriter.WriteStartElement("RapidFireMessage");
            XMLwriter.WriteStartElement("SETTINGS");
            foreach (XmlNode node in OutList)
            {
                // Only each node's InnerText is kept, so attributes and any nested child elements
                // are flattened to plain text.
                XMLwriter.WriteElementString(node.Name, node.InnerText);
            }
            XMLwriter.WriteEndElement();
            XMLwriter.WriteEndElement();
            XMLwriter.Close();
        }
        #endregion
    }
}
