/*
 * Reads and writes the program's XML data files by streaming through them with XmlTextReader and
 * XmlTextWriter, without building an in-memory document. WriteFile lays a file out as a root
 * element, a doubled RDFileSchema block, an RDFormatInformation section and an RDFormData section.
 * In those sections each field is an element with Type and Maxlen attributes and its value in
 * CDATA. ReadFile and its name-prefix variants walk forward to the first element with a requested
 * name and turn its child elements back into element objects, while the Read overloads fetch one
 * value by section and key name. The reading methods catch exceptions, show them in a message box,
 * log them through the shared CaldeRex logger, and return what they gathered so far.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Linq;
using System.ComponentModel;
using System.IO.Compression;

namespace Ralbevan
{
    public partial class XMLutilities
    {
        private XmlDocument xmlDocument;
        /// <summary>
        /// The shared CaldeRex.Instance is taken once in the constructor, so every method logs
        /// through the same object.
        /// </summary>
        CaldeRex exceptionLogger;

        // Read by SiteViewer. xmlSiteDone and x_SITEID stand where its parallel EditXML call
        // passes "\\" and SurveyFileName (which nothing assigns); surveyField[2] is the survey
        // field of the defect code set (LoadObservationRows reads it by name), [0] and [1] are
        // read nowhere; the two extensions by their names; FCOFileName is the key the new base
        // folder is saved under.
        public string xmlSiteDone = "\\", x_SITEID;
        public string[] surveyField = { null, null, "SN_NWC_Asset_No" };
        public string mpeg_extension = ".mpg", avi_extension = ".avi", FCOFileName = "BaseFolder";

        public XMLutilities()
        {
            exceptionLogger = CaldeRex.Instance;
        }

        /// <summary>
        /// Scans forward to the first element named Section, then reads node by node until any node
        /// named Key. The inner loop stops only at Key or at the end of the file, so the search can
        /// run past the end of Section. If Key has attributes, the value of the named Attribute is
        /// returned, otherwise its element text. If Section or Key is never found, the result is
        /// the empty string.
        /// </summary>
        public string Read(string FileName, string Section, string Key, string Attribute)
        {
            string Value = string.Empty;

            XmlTextReader textReader = new XmlTextReader(FileName);
            // With no resolver, the reader does not fetch external resources, such as a referenced
            // DTD, while parsing.
            textReader.XmlResolver = null;

            try
            {
                while (!textReader.EOF)
                {
                    XmlNodeType nType = textReader.MoveToContent();
                    if (nType == XmlNodeType.Element)
                    {
                        if (textReader.Name == Section)
                        {
                            while (textReader.Read())
                            {
                                if (textReader.Name == Key)
                                {
                                    // This branch needs the named attribute to exist. GetAttribute
                                    // returns null for a missing one and ToString then throws, so
                                    // the catch below shows and logs the error and the method
                                    // returns the empty string.
                                    if (textReader.HasAttributes)
                                        Value = textReader.GetAttribute(Attribute).ToString();
                                    else
                                        Value = textReader.ReadElementString();

                                    // The reader is closed here because the early return skips the
                                    // Close after the outer loop.
                                    textReader.Close();
                                    return Value;
                                }
                            }
                        }
                    }
                    // Moves past the current node; MoveToContent at the top of the loop then skips
                    // whitespace, comments and processing instructions, so only content nodes are
                    // tested against Section.
                    bool bret = textReader.Read();
                }
                textReader.Close();
            }
            catch (Exception e)
            {
                // The exception is shown to the user and written to the shared log. The reader is
                // closed on both the normal and the caught path, and Value is still empty when the
                // method returns from here.
                string mess = e.ToString() + "\nSource: " + e.Source.ToString();
                DialogResult res = MessageBox.Show(mess);
                exceptionLogger.AppendToExceptionFile(e);
                textReader.Close();
            }
            return Value;
        }

        /// <summary>
        /// Runs the same forward search as the four-argument overload, but always returns the
        /// element text of Key and ignores attributes. Its message box also names the file, section
        /// and key.
        /// </summary>
        public string Read(string FileName, string Section, string Key)
        {
            string Value = string.Empty;

            XmlTextReader textReader = new XmlTextReader(FileName);
            textReader.XmlResolver = null;

            try
            {
                while (!textReader.EOF)
                {
                    XmlNodeType nType = textReader.MoveToContent();
                    if (nType == XmlNodeType.Element)
                    {
                        if (textReader.Name == Section)
                        {
                            while (textReader.Read())
                            {
                                if (textReader.Name == Key)
                                {
                                    Value = textReader.ReadElementString();
                                    textReader.Close();
                                    return Value;
                                }
                            }
                        }
                    }
                    bool bret = textReader.Read();
                }
                textReader.Close();
            }
            catch (Exception e)
            {
                string mess = FileName + " Section: " + Section + " Key: " + Key + "\n" + e.ToString() + "\nSource: " + e.Source.ToString();
                DialogResult res = MessageBox.Show(mess);
                // Passes a context string with the section and key ahead of the exception, so the
                // log entry records which lookup failed.
                exceptionLogger.AppendToExceptionFile(" Section: " + Section + " Key: " + Key + "\n" + e.ToString(), e);
                textReader.Close();
            }
            return Value;
        }

        /// <summary>
        /// Reads back the RDFormatInformation section that WriteFile writes, keeping every child
        /// element of that section.
        /// </summary>
        public void GetFileFormatInfo(String Filename, ref List<RDXMLElement> formatInfo)
        {
            ReadFile(Filename, "RDFormatInformation", ref formatInfo);
        }
        /// <summary>
        /// Reads the same section through ReadFileRDK, which keeps only child elements whose names
        /// begin with fitvx.
        /// </summary>
        public void GetFileUserFormatInfo(String Filename, ref List<RDXMLElement> formatInfo)
        {
            ReadFileRDK(Filename, "RDFormatInformation", ref formatInfo);
        }
        /// <summary>
        /// Reads back the RDFormData section written by WriteFile.
        /// </summary>
        public void GetFileDataInfo(String Filename, ref List<RDXMLElement> dataInfo)
        {
            ReadFile(Filename, "RDFormData", ref dataInfo);
        }

        /// <summary>
        /// Works on a reader the caller already holds, so it neither opens nor closes it. It
        /// returns with the reader on the node that ended the section, where the caller carries on
        /// reading. Each child element of the first element named section becomes one entry in
        /// Info.
        /// </summary>
        private void ReadElementsUntil(XmlTextReader textReader, string section, ref List<RDXMLElement> Info)
        {
            string Value = string.Empty;

            try
            {
                // The loop ends once the current node is named section. After the inner loop
                // breaks on the section's end tag this test is true, so only the first such
                // section is collected.
                while (!textReader.EOF && textReader.Name != section)
                {
                    bool canRead=textReader.Read();

                    XmlNodeType nType = textReader.MoveToContent();
                    if (nType == XmlNodeType.Element)
                    {
                        if (textReader.Name == section)
                        {
                            while (textReader.Read())
                            {
                                // Any node with the section's name ends the collection, normally
                                // the end tag; a nested child of the same name would end it at
                                // that child.
                                if (textReader.Name == section)
                                    break;

                                RDXMLElement element = new RDXMLElement();
                                // Text, CDATA and whitespace nodes between the children fall
                                // through here without adding an entry.
                                if (textReader.NodeType == XmlNodeType.Element)
                                {
                                    element.Name = textReader.Name;

                                    // Children without attributes are still added with only Name
                                    // set. A child that has attributes but lacks Type or Maxlen
                                    // makes GetAttribute return null, and the ToString call throws
                                    // into the catch.
                                    if (textReader.HasAttributes)
                                    {
                                        element.Type = textReader.GetAttribute("Type").ToString();
                                        element.Maxlen = textReader.GetAttribute("Maxlen").ToString();
                                        // ReadString leaves the reader on the end tag, so the
                                        // loop's Read moves on to the next node.
                                        element.Value = textReader.ReadString();
                                    }

                                    Info.Add(element);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Entries added before the failure stay in Info, since the list is filled in place
                // rather than replaced.
                string mess = e.ToString() + "\nSource: " + e.Source.ToString();
                DialogResult res = MessageBox.Show(mess);
                exceptionLogger.AppendToExceptionFile(e);
            }
        }
        /// <summary>
        /// Opens FileName itself and runs the same section walk as ReadElementsUntil. For example,
        /// with &lt;RDFormData&gt;&lt;Width Type="int"
        /// Maxlen="4"&gt;&lt;![CDATA[12]]&gt;&lt;/Width&gt;&lt;/RDFormData&gt; and Section
        /// RDFormData, Info gains one entry: Width, int, 4, 12. A file without the section leaves
        /// Info unchanged.
        /// </summary>
        public void ReadFile(string FileName, string Section, ref List<RDXMLElement> Info)
        {
            string Value = string.Empty;

            XmlTextReader textReader = new XmlTextReader(FileName);
            textReader.XmlResolver = null;

            try
            {
                while (!textReader.EOF && textReader.Name != Section)
                {
                    bool canRead = textReader.Read();

                    XmlNodeType nType = textReader.MoveToContent();
                    if (nType == XmlNodeType.Element)
                    {
                        if (textReader.Name == Section)
                        {
                            while (textReader.Read())
                            {
                                if (textReader.Name == Section)
                                    break;

                                RDXMLElement element = new RDXMLElement();
                                if (textReader.NodeType == XmlNodeType.Element)
                                {
                                    element.Name = textReader.Name;

                                    if (textReader.HasAttributes)
                                    {
                                        element.Type = textReader.GetAttribute("Type").ToString();
                                        element.Maxlen = textReader.GetAttribute("Maxlen").ToString();
                                        element.Value = textReader.ReadString();
                                    }

                                    Info.Add(element);
                                }
                            }
                        }
                    }
                }
                textReader.Close();
            }
            catch (Exception e)
            {
                string mess = e.ToString() + "\nSource: " + e.Source.ToString();
                DialogResult res = MessageBox.Show(mess);
                exceptionLogger.AppendToExceptionFile(e);
                textReader.Close();
            }
        }

        /// <summary>
        /// Works like ReadFile but adds only children whose names start with fitvx. Each such child
        /// that has attributes must also carry OptID as well as Type and Maxlen, or the missing one
        /// throws into the catch.
        /// </summary>
        public void ReadObservationFileRDK(string FileName, string Section, ref List<RDXMLObservationElement> Info)
        {
            string Value = string.Empty;

            XmlTextReader textReader = new XmlTextReader(FileName);
            textReader.XmlResolver = null;

            try
            {
                while (!textReader.EOF && textReader.Name != Section)
                {
                    bool canRead = textReader.Read();

                    XmlNodeType nType = textReader.MoveToContent();
                    if (nType == XmlNodeType.Element)
                    {
                        if (textReader.Name == Section)
                        {
                            while (textReader.Read())
                            {
                                if (textReader.Name == Section)
                                    break;

                                RDXMLObservationElement element = new RDXMLObservationElement();
                                if (textReader.NodeType == XmlNodeType.Element)
                                {
                                    element.Name = textReader.Name;

                                    // IndexOf equal to zero is a prefix test: fitvx12 and fitvx
                                    // pass, while Afitvx, matched at position 1, and names without
                                    // the text, at -1, are read past without an entry.
                                    if (element.Name.IndexOf("fitvx") == 0)
                                    {
                                        if (textReader.HasAttributes)
                                        {
                                            element.Type = textReader.GetAttribute("Type").ToString();
                                            element.Maxlen = textReader.GetAttribute("Maxlen").ToString();
                                            element.OptID = textReader.GetAttribute("OptID").ToString();
                                            element.Value = textReader.ReadString();
                                        }

                                        Info.Add(element);
                                    }
                                }
                            }
                        }
                    }
                }
                textReader.Close();
            }
            catch (Exception e)
            {
                string mess = e.ToString() + "\nSource: " + e.Source.ToString();
                DialogResult res = MessageBox.Show(mess);
                exceptionLogger.AppendToExceptionFile(e);
                textReader.Close();
            }
        }

        /// <summary>
        /// Uses ReadFile's walk with a name filter: a child is kept only if its name starts with
        /// fitvx, and other children are passed over without an entry.
        /// </summary>
        public void ReadFileRDK(string FileName, string Section, ref List<RDXMLElement> Info)
        {
            string Value = string.Empty;

            XmlTextReader textReader = new XmlTextReader(FileName);
            textReader.XmlResolver = null;

            try
            {
                while (!textReader.EOF && textReader.Name != Section)
                {
                    bool canRead = textReader.Read();

                    XmlNodeType nType = textReader.MoveToContent();
                    if (nType == XmlNodeType.Element)
                    {
                        if (textReader.Name == Section)
                        {
                            while (textReader.Read())
                            {
                                if (textReader.Name == Section)
                                    break;

                                RDXMLElement element = new RDXMLElement();
                                if (textReader.NodeType == XmlNodeType.Element)
                                {
                                    element.Name = textReader.Name;

                                    if (element.Name.IndexOf("fitvx") == 0)
                                    {
                                        if (textReader.HasAttributes)
                                        {
                                            element.Type = textReader.GetAttribute("Type").ToString();
                                            element.Maxlen = textReader.GetAttribute("Maxlen").ToString();
                                            element.Value = textReader.ReadString();
                                        }

                                        Info.Add(element);
                                    }
                                }
                            }
                        }
                    }
                }
                textReader.Close();
            }
            catch (Exception e)
            {
                string mess = e.ToString() + "\nSource: " + e.Source.ToString();
                MessageBox.Show(mess);
                exceptionLogger.AppendToExceptionFile(e);
                textReader.Close();
            }
        }
        /// <summary>
        /// Same walk as ReadFileRDK, with the name prefix ssss in place of fitvx.
        /// </summary>
        public void ReadFileRDS(string FileName, string Section, ref List<RDXMLElement> Info)
        {
            string Value = string.Empty;

            XmlTextReader textReader = new XmlTextReader(FileName);
            textReader.XmlResolver = null;

            try
            {
                while (!textReader.EOF && textReader.Name != Section)
                {
                    bool canRead = textReader.Read();

                    XmlNodeType nType = textReader.MoveToContent();
                    if (nType == XmlNodeType.Element)
                    {
                        if (textReader.Name == Section)
                        {
                            while (textReader.Read())
                            {
                                if (textReader.Name == Section)
                                    break;

                                RDXMLElement element = new RDXMLElement();
                                if (textReader.NodeType == XmlNodeType.Element)
                                {
                                    element.Name = textReader.Name;

                                    if (element.Name.IndexOf("ssss") == 0)
                                    {
                                        if (textReader.HasAttributes)
                                        {
                                            element.Type = textReader.GetAttribute("Type").ToString();
                                            element.Maxlen = textReader.GetAttribute("Maxlen").ToString();
                                            element.Value = textReader.ReadString();
                                        }

                                        Info.Add(element);
                                    }
                                }
                            }
                        }
                    }
                }
                textReader.Close();
            }
            catch (Exception e)
            {
                string mess = e.ToString() + "\nSource: " + e.Source.ToString();
                DialogResult res = MessageBox.Show(mess);
                exceptionLogger.AppendToExceptionFile(e);
                textReader.Close();
            }
        }
        /// <summary>
        /// Overload for template elements with the same fitvx filter. Each kept element that has
        /// attributes also needs a Description attribute, which is stored alongside Type, Maxlen
        /// and Value.
        /// </summary>
        public void ReadFileRDK(string FileName, string Section, ref List<CreateStructure.RDXMLTemplateElement> Info)
        {
            string Value = string.Empty;

            XmlTextReader textReader = new XmlTextReader(FileName);
            textReader.XmlResolver = null;

            try
            {
                while (!textReader.EOF && textReader.Name != Section)
                {
                    bool canRead = textReader.Read();

                    XmlNodeType nType = textReader.MoveToContent();
                    // The two tests joined in one condition behave the same as the nested ifs in
                    // the other readers.
                    if (nType == XmlNodeType.Element && textReader.Name == Section)
                    {
                        while (textReader.Read())
                        {
                            if (textReader.Name == Section)
                                break;

                            CreateStructure.RDXMLTemplateElement element = new CreateStructure.RDXMLTemplateElement();
                            if (textReader.NodeType == XmlNodeType.Element)
                            {
                                element.Name = textReader.Name;

                                if (element.Name.IndexOf("fitvx") == 0)
                                {
                                    if (textReader.HasAttributes)
                                    {
                                        element.Type = textReader.GetAttribute("Type").ToString();
                                        element.Maxlen = textReader.GetAttribute("Maxlen").ToString();
                                        element.Description = textReader.GetAttribute("Description").ToString();
                                        element.Value = textReader.ReadString();
                                    }

                                    Info.Add(element);
                                }
                            }
                        }
                    }
                }
                textReader.Close();
            }
            catch (Exception e)
            {
                string mess = e.ToString() + "\nSource: " + e.Source.ToString();
                DialogResult res = MessageBox.Show(mess);
                exceptionLogger.AppendToExceptionFile(e);
                textReader.Close();
            }
        }
        /// <summary>
        /// Walks to the first Job element and then mixes ReadElementsUntil with its own loops on
        /// one shared reader. Every step moves the same reader forward, so each loop begins where
        /// the previous one stopped.
        /// </summary>
        public void ReadJoblist_(string FileName, ref List<MakeSchedule.Job> theJobs)
        {
            List<RDXMLElement> Info = new List<RDXMLElement>();
            string Value = string.Empty;

            XmlTextReader textReader = new XmlTextReader(FileName);
            textReader.XmlResolver = null;

            try
            {
                while (!textReader.EOF && textReader.Name != "Job")
                {
                    bool canRead = textReader.Read();

                    XmlNodeType nType = textReader.MoveToContent();
                    if (nType == XmlNodeType.Element)
                    {
                        if (textReader.Name == "Job")
                        {
                            Info = new List<RDXMLElement>();
                            MakeSchedule.Job theJob = new MakeSchedule.Job();
                            MakeSchedule tempScedule = new MakeSchedule();
                            theJob = tempScedule.InitBlankJob();

                            while (textReader.Read())
                            {
                                if (textReader.Name == "Job")
                                    break;

                                List<RDXMLElement> Client = new List<RDXMLElement>();
                                // ReadElementsUntil continues from the current position to the
                                // next SiteList element, takes that element's children into
                                // Client, and returns with the reader on the SiteList end tag.
                                ReadElementsUntil(textReader, "SiteList", ref Client);


                                // This loop begins after that end tag and records only the names
                                // of the elements it passes, up to the next node named SiteList.
                                while (textReader.Read())
                                {
                                    if (textReader.Name == "SiteList")
                                        break;

                                    RDXMLElement element = new RDXMLElement();
                                    if (textReader.NodeType == XmlNodeType.Element)
                                    {
                                        element.Name = textReader.Name;

                                        theJob.Client.Add(element);
                                    }
                                }

                                // Reading then goes on to the next node named SurveyList.
                                // ReadElementString leaves the reader after each element's end
                                // tag, so the loop's next Read starts one node further on.
                                while (textReader.Read())
                                {
                                    if (textReader.Name == "SurveyList")
                                        break;

                                    RDXMLElement element = new RDXMLElement();
                                    if (textReader.NodeType == XmlNodeType.Element)
                                    {
                                        element.Name = textReader.Name;

                                        if (textReader.HasAttributes)
                                        {
                                            element.Type = textReader.GetAttribute("Type").ToString();
                                            element.Maxlen = textReader.GetAttribute("Maxlen").ToString();
                                            element.Value = textReader.ReadElementString();
                                        }
                                    }
                                }
                                MessageBox.Show(textReader.Name);
                            }
                        }
                    }
                }
                textReader.Close();
            }
            catch (Exception e)
            {
                string mess = e.ToString() + "\nSource: " + e.Source.ToString();
                DialogResult res = MessageBox.Show(mess);
                exceptionLogger.AppendToExceptionFile(e);
                textReader.Close();
            }
        }

        /// <summary>
        /// Writes a Schedule root holding an RDFileSchema block, then one Job element per job with
        /// its client fields. Each site becomes a SiteList element with the site's fields, and
        /// inside it each survey becomes a SurveyList with the survey's fields. Each field is
        /// written as an element named by its Name, with Type and Maxlen attributes and its Value
        /// as CDATA. Nothing here catches, so a write failure reaches the caller.
        /// </summary>
        public void WriteJoblist(string FileName, List<MakeSchedule.Job> theJobs)
        {
            // XmlTextWriter creates or overwrites FileName, and Encoding.Default makes the output
            // bytes follow the platform's default encoding.
            XmlTextWriter textWriter = new XmlTextWriter(FileName, Encoding.Default);
            int counter = 0;

            //				Write the XML header
            textWriter.Formatting = Formatting.Indented;
            textWriter.Indentation = 4;

            //				'Write the XML document
            textWriter.WriteStartDocument();

            textWriter.WriteStartElement("Schedule");

            textWriter.WriteStartElement("RDFileSchema");
            XMLutilities utilities = new XMLutilities();
            CaldeRex theCaldeRex = CaldeRex.Instance;
            // The schema text comes from GetFileSchema on SchemeScheds.rds, found under the user's
            // documents folder, the product name and the current language, and read through a
            // second XMLutilities instance.
            string FileSchema = utilities.GetFileSchema(theCaldeRex.MyDocumentsFolder + @"/" + Application.ProductName + "/Configuration/" + theCaldeRex.CurrentLanguage + "/Conversions/Configuration/SchemeScheds.rds");
            // The schema value sits in an RDFileSchema element nested inside another of the same
            // name, the same layout WriteFile uses.
            textWriter.WriteElementString("RDFileSchema", FileSchema);
            textWriter.WriteEndElement();

            foreach (MakeSchedule.Job job in theJobs)
            {

                textWriter.WriteStartElement("Job");
                counter = 0;
                for (counter = 0; counter < job.Client.Count; counter++)
                {
                    textWriter.WriteStartElement(job.Client[counter].Name);
                    textWriter.WriteAttributeString("Type", job.Client[counter].Type);
                    textWriter.WriteAttributeString("Maxlen", job.Client[counter].Maxlen);
                    textWriter.WriteCData(job.Client[counter].Value);
                    textWriter.WriteEndElement();
                }
                // Sites and surveys are nested: each SiteList closes only after all of that site's
                // SurveyList elements have been written.
                foreach (MakeSchedule.JobSite site in job.SiteList)
                {
                    textWriter.WriteStartElement("SiteList");
                    counter = 0;
                    while (counter < site.Site.Count)
                    {
                        textWriter.WriteStartElement(site.Site[counter].Name);
                        textWriter.WriteAttributeString("Type", site.Site[counter].Type);
                        textWriter.WriteAttributeString("Maxlen", site.Site[counter].Maxlen);
                        textWriter.WriteCData(site.Site[counter].Value);
                        textWriter.WriteEndElement();
                        counter++;
                    }
                    foreach (MakeSchedule.JobSurvey Survey in site.SurveyList)
                    {
                        textWriter.WriteStartElement("SurveyList");
                        counter = 0;
                        while (counter < Survey.Survey.Count)
                        {
                            textWriter.WriteStartElement(Survey.Survey[counter].Name);
                            textWriter.WriteAttributeString("Type", Survey.Survey[counter].Type);
                            textWriter.WriteAttributeString("Maxlen", Survey.Survey[counter].Maxlen);
                            textWriter.WriteCData(Survey.Survey[counter].Value);
                            textWriter.WriteEndElement();
                            counter++;
                        }
                        textWriter.WriteEndElement();
                    }
                    textWriter.WriteEndElement();
                }
                textWriter.WriteEndElement();
            }

            // Closes Schedule; WriteEndDocument then ends the document and would also close any
            // element still left open.
            textWriter.WriteEndElement();
            textWriter.WriteEndDocument();

            textWriter.Flush();
            textWriter.Close();
        }
        /// <summary>
        /// Writes a file whose root element is named by Filestring. XMLformat goes into
        /// RDFormatInformation and XMLdata into RDFormData, each in list order. Every entry is
        /// written with both Type and Maxlen attributes, so ReadFile's GetAttribute calls find them
        /// on read-back.
        /// </summary>
        public void WriteFile(string FileName, CreateStructure.XMLFileType FileType, string Filestring, List<RDXMLElement> XMLformat, List<RDXMLElement> XMLdata, string Schema)
        {

            try
            {
                //				' Create an XmlTextWriter object
                XmlTextWriter textWriter = new XmlTextWriter(FileName, Encoding.Default);

                //				Write the XML header
                textWriter.Formatting = Formatting.Indented;
                textWriter.Indentation = 4;

                //				'Write the XML document
                textWriter.WriteStartDocument();

                textWriter.WriteStartElement(Filestring);

                textWriter.WriteStartElement("RDFileSchema");
                // Schema is wrapped twice, as in WriteJoblist: an outer RDFileSchema element
                // containing an RDFileSchema element with the text.
                textWriter.WriteElementString("RDFileSchema", Schema);
                textWriter.WriteEndElement();

                textWriter.WriteStartElement("RDFormatInformation");
                int i;
                for (i = 0; i < XMLformat.Count; i++)
                {
                    textWriter.WriteStartElement(XMLformat[i].Name);
                    textWriter.WriteAttributeString("Type", XMLformat[i].Type);
                    textWriter.WriteAttributeString("Maxlen", XMLformat[i].Maxlen);
                    // The value goes out as CDATA, which ReadString returns as plain text.
                    // XmlTextWriter throws on CDATA text containing ]]>, and that exception lands
                    // in the catch below.
                    textWriter.WriteCData(XMLformat[i].Value);
                    textWriter.WriteEndElement();
                }
                textWriter.WriteEndElement();

                // The readers find each section by name from the start of the file, so they do not
                // depend on RDFormData coming after RDFormatInformation.
                textWriter.WriteStartElement("RDFormData");
                int j = 0;
                while (j < XMLdata.Count)
                {
                    textWriter.WriteStartElement(XMLdata[j].Name);
                    textWriter.WriteAttributeString("Type", XMLdata[j].Type);
                    textWriter.WriteAttributeString("Maxlen", XMLdata[j].Maxlen);
                    textWriter.WriteCData(XMLdata[j].Value);
                    textWriter.WriteEndElement();
                    j++;
                }
                textWriter.WriteEndElement();

                textWriter.WriteEndElement();
                textWriter.WriteEndDocument();

                textWriter.Flush();
                // Flush then Close writes out the buffered output and releases the file.
                textWriter.Close();

            }
            catch (Exception e)
            {
                // The full exception text is shown and the exception is logged; the method then
                // returns normally to the caller.
                DialogResult res = MessageBox.Show(e.ToString());
                exceptionLogger.AppendToExceptionFile(e);
            }
        }
        public void Page_Load()
        {

        }
    }
}
