/*
 * Reads survey XML files into in-memory structures: a list of jobs with their client fields, sites
 * and surveys, lists of ReportObservation rows, and two-dimensional grids of RDXMLElement cells
 * lined up with a header row. Every reader loads its file with XmlResolver set to null, so
 * external references such as DTDs are not resolved, and turns child elements into name/value
 * RDXMLElement pairs; the observation readers also take each child's type and maxlen attributes.
 * Find then pulls single named values out of a row. Results go back through ref parameters: lists
 * are appended to, grids are replaced. The job reader reports failure by returning false, while
 * the other readers show the exception in a message box, log it and keep whatever was built before
 * the failure.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using static Ralbevan.MakeSchedule;

namespace Ralbevan
{
    public partial class XMLutilities
    {
        // This function is used for reading Joblist XML file.
        //
        public bool ReadJoblist_Original(string FileName, ref List<Job> theJobList)
        {
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.XmlResolver = null;
            // Sitebool turns true at the first Survey inside a Site, after which that Site's other
            // children are ignored. Jobbool records whether the current top-level child held any
            // Site, which decides whether the Job is stored.
            bool Sitebool = false;
            bool Jobbool = false;

            // Job object
            Job theJob = new Job();
            // theJob and aSite are working objects: each is replaced by a fresh instance right
            // after it is added to its parent, so objects already stored are not changed by later
            // iterations.
            theJob.Client = new List<RDXMLElement>();
            theJob.SiteList = new List<JobSite>();

            // Site object
            JobSite aSite = new JobSite();
            aSite.Site = new List<RDXMLElement>();
            aSite.SurveyList = new List<JobSurvey>();

            try
            {
                xmldoc.Load(FileName);
                XmlElement root = xmldoc.DocumentElement;
                // Each direct child of the root not named Job is read as one job record whose
                // children are Site entries or client fields.
                foreach (XmlNode TopNode in root.ChildNodes)
                {
                    if (TopNode.Name != "Job")
                    {
                        Sitebool = false; // Site
                        foreach (XmlNode JobNode in TopNode.ChildNodes)
                        {
                            // Any child not named Site is taken as a client field of the current
                            // job.
                            if (JobNode.Name == "Site")//Site
                            {
                                Jobbool = true;
                                foreach (XmlNode SiteNode in JobNode.ChildNodes)
                                {
                                    if (SiteNode.Name == "Survey")//Survey
                                    {
                                        // Example: Site children Name, Survey, Ref give a Site
                                        // list of [Name] and one survey, and Ref is dropped
                                        // because it comes after the first Survey.
                                        if (!Sitebool)
                                            Sitebool = true;
                                        JobSurvey aJobSurvey = new JobSurvey();
                                        aJobSurvey.Survey = new List<RDXMLElement>();
                                        foreach (XmlNode SurveyNode in SiteNode.ChildNodes)
                                        {
                                            // Each Survey child is stored flat as its name and
                                            // inner text, so any nested elements are merged into
                                            // one concatenated string.
                                            RDXMLElement aRDXMLElement = ToElement(SurveyNode);
                                            aJobSurvey.Survey.Add(aRDXMLElement);
                                        }
                                        aSite.SurveyList.Add(aJobSurvey);
                                    }
                                    else
                                    {
                                        if (!Sitebool)
                                        {
                                            aSite.SurveyList = new List<JobSurvey>();
                                            RDXMLElement aRDXMLElement = ToElement(SiteNode);
                                            aSite.Site.Add(aRDXMLElement);
                                        }
                                    }
                                }
                                // The finished Site is stored and a new empty one is made, and
                                // Sitebool is reset so the next Site collects its header fields
                                // again.
                                theJob.SiteList.Add(aSite);
                                aSite = new JobSite();
                                aSite.Site = new List<RDXMLElement>();
                                aSite.SurveyList = new List<JobSurvey>();
                                Sitebool = false;
                            }
                            else//Client
                            {
                                RDXMLElement aRDXMLElement = ToElement(JobNode);
                                theJob.Client.Add(aRDXMLElement);
                            }
                        }
                        // Only a top-level child with at least one Site yields a Job. Client
                        // fields read from a child without any Site stay in theJob and end up in
                        // the next Job that is stored.
                        if (Jobbool)
                        {
                            theJobList.Add(theJob);
                            theJob = new Job();
                            theJob.Client = new List<RDXMLElement>();
                            theJob.SiteList = new List<JobSite>();
                            aSite = new JobSite();
                            aSite.Site = new List<RDXMLElement>();
                            aSite.SurveyList = new List<JobSurvey>();
                            Jobbool = false;
                        }
                    }
                }
            }
            catch
            {
                // Any exception returns false. Jobs already appended stay in theJobList, which is
                // appended to and never cleared here.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Copies only the node name and its InnerText, which joins the text of all descendants.
        /// Type and Maxlen are left unset.
        /// </summary>
        private RDXMLElement ToElement(XmlNode anXMLNode)
        {
            return new RDXMLElement
            {
                Name = anXMLNode.Name,
                Value = anXMLNode.InnerText,
            };
        }

        // This function is used for reading P330 Observations.
        public void ReadP330Observations(string FileName, ref List<ReportProcess.ReportObservation> ObservationData)
        {
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.XmlResolver = null;
            int nModelID = 0;
            int nRDXmlElementID = 0;

            try
            {
                xmldoc.Load(FileName);
                XmlElement root = xmldoc.DocumentElement;
                // A bare name in SelectNodes matches only direct children of the root with that
                // name, in document order.
                XmlNodeList TopNodeList = root.SelectNodes("RDK_Observation");

                // order becomes the row Index, i.e. the position among the RDK_Observation nodes.
                for (int order = 0; order < TopNodeList.Count; order++)
                {
                    nRDXmlElementID = 0;
                    XmlNode FirstNode = TopNodeList[order] as XmlNode;
                    XmlNodeList ChildNodes = FirstNode.ChildNodes;
                    List<RDXMLElement> elements = new List<RDXMLElement>();

                    // Every child must carry both type and maxlen attributes. A missing attribute,
                    // or a comment or text node that has no attribute collection, throws and ends
                    // the whole read at the catch, with the rows added so far kept.
                    foreach (XmlNode xn in ChildNodes)
                    {
                        RDXMLElement element = new RDXMLElement();
                        element.Name = xn.Name;
                        element.Value = xn.InnerText;
                        XmlAttributeCollection xac = xn.Attributes;
                        XmlAttribute atr = xac["type"];
                        element.Type = atr.InnerText;
                        atr = xac["maxlen"];
                        element.Maxlen = atr.InnerText;
                        elements.Add(element);
                        nRDXmlElementID++;
                    }

                    ReportProcess.ReportObservation RowData = new ReportProcess.ReportObservation();
                    RowData.Index = order;
                    // Values are looked up by tag name through Find, so the order of children
                    // doesn't matter, and a tag that is missing or cannot be read gives
                    // string.Empty.
                    RowData.RDK_ObsPosition = Find(elements, "RDK_ObsPosition");
                    RowData.RDK_ObsCode = Find(elements, "RDK_ObsCode");
                    RowData.RDK_ObsNotes = Find(elements, "RDK_ObsNotes");
                    RowData.RDK_ObsGrade = Find(elements, "RDK_ObsGrade");
                    RowData.RDK_ObsPhoto = Find(elements, "RDK_ObsPhoto");
                    RowData.RDK_ObsJoint = Find(elements, "RDK_ObsJoint");
                    RowData.RDK_ObsMaterial = Find(elements, "RDK_ObsMaterial");
                    RowData.RDK_ObsBand = Find(elements, "RDK_ObsBand");
                    RowData.RDK_ObsDim1 = Find(elements, "RDK_ObsDim1");
                    RowData.RDK_ObsDim2 = Find(elements, "RDK_ObsDim2");
                    RowData.RDK_ObsPercent = Find(elements, "RDK_ObsPercent");
                    RowData.RDK_ObsClock1 = Find(elements, "RDK_ObsClock1");
                    RowData.RDK_ObsClock2 = Find(elements, "RDK_ObsClock2");
                    RowData.RDK_ObsContDefect = Find(elements, "RDK_ObsContDefect");
                    RowData.RDK_ObsVideo = Find(elements, "RDK_ObsVideo");
                    RowData.RDK_ObsVideoTime = Find(elements, "RDK_ObsVideoTime");

                    ObservationData.Add(RowData);
                    nModelID++;
                }
            }
            catch (Exception ex)
            {
                // The error is shown and logged, and the method then returns normally with no
                // status, so the caller only sees the rows that were added before the failure.
                DialogResult dlgResult = MessageBox.Show(ex.ToString());
                exceptionLogger.AppendToExceptionFile(ex);
            }
        }

        // This function is used for reading P330 Photos.
        public void ReadP330Photos(string FileName,
                                    ref List<ReportProcess.ReportObservation> ObservationData)
        {
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.XmlResolver = null;
            int nModelID = 0;
            int nRDXmlElementID = 0;
            try
            {
                // NormaliseXML runs on the file before Load, so any change it makes to the file is
                // what gets parsed.
                NormaliseXML(FileName);
                xmldoc.Load(FileName);
                XmlElement root = xmldoc.DocumentElement;
                // Each direct RDK_Corridor child of the root becomes one row.
                XmlNodeList TopNodeList = root.SelectNodes("RDK_Corridor");

                for (int order = 0; order < TopNodeList.Count; order++)
                {
                    nRDXmlElementID = 0;
                    XmlNode FirstNode = TopNodeList[order] as XmlNode;
                    XmlNodeList ChildNodes = FirstNode.ChildNodes;
                    List<RDXMLElement> elements = new List<RDXMLElement>();

                    foreach (XmlNode xn in ChildNodes)
                    {
                        RDXMLElement element = new RDXMLElement();
                        element.Name = xn.Name;
                        element.Value = xn.InnerText;
                        XmlAttributeCollection xac = xn.Attributes;
                        XmlAttribute atr = xac["type"];
                        element.Type = atr.InnerText;
                        atr = xac["maxlen"];
                        element.Maxlen = atr.InnerText;
                        elements.Add(element);
                        nRDXmlElementID++;
                    }

                    ReportProcess.ReportObservation RowData = new ReportProcess.ReportObservation();

                    string Photo = Find(elements, "RDK_Photo");
                    string Notes = Find(elements, "RDK_PhotoNotes");

                    // Only two values are mapped: RDK_Photo goes to RDK_ObsPhoto and
                    // RDK_PhotoNotes goes to RDK_ObsNotes. Every other field is set to
                    // string.Empty, so photo rows have the same shape as observation rows.
                    RowData.Index = order;
                    RowData.RDK_ObsPosition = string.Empty;
                    RowData.RDK_ObsCode = string.Empty;
                    RowData.RDK_ObsNotes = Find(elements, "RDK_PhotoNotes");
                    RowData.RDK_ObsGrade = string.Empty;
                    RowData.RDK_ObsPhoto = Find(elements, "RDK_Photo");
                    RowData.RDK_ObsJoint = string.Empty;
                    RowData.RDK_ObsMaterial = string.Empty;
                    RowData.RDK_ObsBand = string.Empty;
                    RowData.RDK_ObsDim1 = string.Empty;
                    RowData.RDK_ObsDim2 = string.Empty;
                    RowData.RDK_ObsPercent = string.Empty;
                    RowData.RDK_ObsClock1 = string.Empty;
                    RowData.RDK_ObsClock2 = string.Empty;
                    RowData.RDK_ObsContDefect = string.Empty;
                    RowData.RDK_ObsVideo = string.Empty;
                    RowData.RDK_ObsVideoTime = string.Empty;

                    ObservationData.Add(RowData);
                    nModelID++;
                }
            }
            catch (Exception ex)
            {
                // As in the other readers, the exception is shown and logged, and the rows already
                // added stay in ObservationData.
                MessageBox.Show(ex.ToString());
                exceptionLogger.AppendToExceptionFile(ex);
            }
        }

        // This function is used for reading Observations.
        public void ReadObservations(string FileName, ref List<ReportProcess.ReportObservation> ObservationData)
        {
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.XmlResolver = null;
            int nModelID = 0;
            int nRDXmlElementID = 0;

            try
            {
                xmldoc.Load(FileName);
                XmlElement root = xmldoc.DocumentElement;
                // SelectSingleNode takes the first RDK_Video child of the root. If there is none,
                // SecNode is null and reading ChildNodes throws into the catch, so nothing is
                // added.
                XmlNode SecNode = root.SelectSingleNode("RDK_Video");
                // Every child node of RDK_Video is treated as one observation, whatever its name.
                XmlNodeList TopNodeList = SecNode.ChildNodes;

                for (int order = 0; order < TopNodeList.Count; order++)
                {
                    nRDXmlElementID = 0;
                    XmlNode FirstNode = TopNodeList[order] as XmlNode;
                    XmlNodeList ChildNodes = FirstNode.ChildNodes;
                    List<RDXMLElement> elements = new List<RDXMLElement>();

                    foreach (XmlNode xn in ChildNodes)
                    {
                        RDXMLElement element = new RDXMLElement();
                        element.Name = xn.Name;
                        element.Value = xn.InnerText;
                        XmlAttributeCollection xac = xn.Attributes;
                        XmlAttribute atr = xac["type"];
                        element.Type = atr.InnerText;
                        atr = xac["maxlen"];
                        element.Maxlen = atr.InnerText;
                        elements.Add(element);
                        nRDXmlElementID++;
                    }

                    // The comparison is case-sensitive. Example: flags "True", "False", missing
                    // and "true" keep only the first and third rows, the missing flag giving
                    // string.Empty through Find.
                    if (Find(elements, "RDK_ExcludeFromSurvey") == "True" || Find(elements, "RDK_ExcludeFromSurvey") == string.Empty)
                    {
                        ReportProcess.ReportObservation RowData = new ReportProcess.ReportObservation();

                        // Index keeps the position among all RDK_Video children, so rows filtered
                        // out leave gaps. With the flags above, the kept rows get Index 0 and 2.
                        RowData.Index = order;
                        RowData.RDK_ObsPosition = Find(elements, "RDK_ObsPosition");
                        RowData.RDK_ObsCode = Find(elements, "RDK_ObsCode");
                        RowData.RDK_ObsNotes = Find(elements, "RDK_ObsNotes");
                        RowData.RDK_ObsGrade = Find(elements, "RDK_ObsGrade");
                        RowData.RDK_ObsPhoto = Find(elements, "RDK_ObsPhoto");
                        RowData.RDK_ObsJoint = Find(elements, "RDK_ObsJoint");
                        RowData.RDK_ObsMaterial = Find(elements, "RDK_ObsMaterial");
                        RowData.RDK_ObsBand = Find(elements, "RDK_ObsBand");
                        RowData.RDK_ObsDim1 = Find(elements, "RDK_ObsDim1");
                        RowData.RDK_ObsDim2 = Find(elements, "RDK_ObsDim2");
                        RowData.RDK_ObsPercent = Find(elements, "RDK_ObsPercent");
                        RowData.RDK_ObsClock1 = Find(elements, "RDK_ObsClock1");
                        RowData.RDK_ObsClock2 = Find(elements, "RDK_ObsClock2");
                        RowData.RDK_ObsContDefect = Find(elements, "RDK_ObsContDefect");
                        RowData.RDK_ObsVideo = Find(elements, "RDK_ObsVideo");
                        RowData.RDK_ObsVideoTime = Find(elements, "RDK_ObsVideoTime");

                        ObservationData.Add(RowData);
                    }

                    nModelID++;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                exceptionLogger.AppendToExceptionFile(ex);
            }
        }

        /// <summary>
        /// Returns the Value of the element whose Name equals value. The name is matched with
        /// case-sensitive string equality.
        /// </summary>
        public string Find(List<RDXMLElement> elements, string value)
        {
            try
            {
                // List.Find returns the first match, so for duplicate names only the earliest
                // element counts.
                RDXMLElement element = elements.Find(item => item.Name == value);
                return element.Value;
            }
            catch
            {
                // Any exception from the lookup or from reading Value gives string.Empty, which
                // callers treat the same as an empty tag.
                return string.Empty;
            }
        }

        /// <summary>
        /// Loads the observation rows of an XML file into a table.
        /// </summary>
        /// <param name="FirstRow">First Row including all Tags.</param>
        private void LoadObservationGrid(string XMLFileName, List<RDXMLElement> FirstRow,
                                    ref RDXMLElement[,] aDataTable, bool OKwithDownstreamMH)
        {
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.XmlResolver = null;
            int nModelID = 0;
            int nRDXmlElementID = 0;
            int nRowCount = 0;

            try
            {
                xmldoc.Load(XMLFileName);
                XmlElement root = xmldoc.DocumentElement;
                XmlNode SecondNode = root.SelectSingleNode("RDK_Video");
                XmlNodeList TopNodeList = SecondNode.ChildNodes;
                // The flag adds one row after the data rows. Example: 3 RDK_Video children with
                // the flag true give 4 rows, and row 3 keeps only its pre-filled cells.
                if (OKwithDownstreamMH == true)
                    nRowCount = TopNodeList.Count + 1;
                else
                    nRowCount = TopNodeList.Count;

                // A new array replaces the caller's through ref. If Load or the RDK_Video lookup
                // fails before this point, the caller's array is left untouched.
                aDataTable = new RDXMLElement[nRowCount, FirstRow.Count];
                // Initialize
                for (int i = 0; i < nRowCount; i++)
                {
                    nRDXmlElementID = 0;
                    while (nRDXmlElementID < FirstRow.Count)
                    {
                        // Each cell is pre-filled with the column's header name and empty Value,
                        // Type and Maxlen, so cells that are never filled, such as the extra row,
                        // still carry their column names.
                        RDXMLElement aRDXMLElement = new RDXMLElement();
                        RDXMLElement temp = FirstRow[nRDXmlElementID];
                        aRDXMLElement.Name = temp.Name;
                        aRDXMLElement.Value = string.Empty;
                        aRDXMLElement.Type = string.Empty;
                        aRDXMLElement.Maxlen = string.Empty;

                        aDataTable[i, nRDXmlElementID] = aRDXMLElement;
                        nRDXmlElementID++;
                    }
                }

                for (int order = 0; order < TopNodeList.Count; order++)
                {
                    nRDXmlElementID = 0;
                    XmlNode FirstNode = TopNodeList[order] as XmlNode;
                    XmlNodeList ChildNodes = FirstNode.ChildNodes;

                    foreach (XmlNode xn in ChildNodes)
                    {
                        RDXMLElement aRDXMLElement = new RDXMLElement();
                        aRDXMLElement.Name = xn.Name;
                        aRDXMLElement.Value = xn.InnerText;
                        XmlAttributeCollection xac = xn.Attributes;
                        XmlAttribute atr = xac["type"];
                        aRDXMLElement.Type = atr.InnerText;
                        atr = xac["maxlen"];
                        aRDXMLElement.Maxlen = atr.InnerText;
                        // Cells are filled by position, not by name. The k-th child goes into
                        // column k, so children must be in the same order as FirstRow. A row with
                        // more children than FirstRow.Count throws at the column bound, leaving a
                        // partly filled table.
                        aDataTable[order, nRDXmlElementID] = aRDXMLElement;
                        nRDXmlElementID++;
                    }
                    nModelID++;
                }
            }
            catch (Exception ex)
            {
                DialogResult dlgResult = MessageBox.Show(ex.ToString());
                exceptionLogger.AppendToExceptionFile(ex);
            }
        }

        /// <summary>
        /// Builds the same kind of grid from RDK_Observation nodes, but places each child in its
        /// column by matching it against the header row, then sets every data row's
        /// RDK_ExcludeFromSurvey cell to "True".
        /// </summary>
        private void LoadPhotoGrid(string XMLFileName, List<RDXMLElement> FirstRow,
                            ref RDXMLElement[,] aDataTable, bool OKwithDownstreamMH)
        {
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.XmlResolver = null;
            int nRDXmlElementID = 0;
            int nRowCount = 0;

            try
            {
                xmldoc.Load(XMLFileName);
                XmlElement root = xmldoc.DocumentElement;
                // Rows come from the direct RDK_Observation children of the root, plus one extra
                // row when OKwithDownstreamMH is true.
                XmlNodeList TopNodeList = root.SelectNodes("RDK_Observation");
                if (OKwithDownstreamMH == true)
                    nRowCount = TopNodeList.Count + 1;
                else
                    nRowCount = TopNodeList.Count;

                aDataTable = new RDXMLElement[nRowCount, FirstRow.Count];
                // Initialize
                for (int i = 0; i < nRowCount; i++)
                {
                    nRDXmlElementID = 0;
                    while (nRDXmlElementID < (FirstRow.Count))
                    {
                        RDXMLElement aRDXMLElement = new RDXMLElement();
                        RDXMLElement temp = FirstRow[nRDXmlElementID];
                        aRDXMLElement.Name = temp.Name;
                        aRDXMLElement.Value = string.Empty;
                        // Unlike LoadObservationGrid, the pre-filled cells keep the header's Type
                        // and Maxlen, so only Value is blank in cells that are not filled.
                        aRDXMLElement.Type = temp.Type;
                        aRDXMLElement.Maxlen = temp.Maxlen;
                        aDataTable[i, nRDXmlElementID] = aRDXMLElement;
                        nRDXmlElementID++;
                    }
                }
                int nColumnCount;
                for (int order = 0; order < TopNodeList.Count; order++)
                {
                    XmlNode FirstNode = TopNodeList[order] as XmlNode;
                    XmlNodeList ChildNodes = FirstNode.ChildNodes;

                    foreach (XmlNode xn in ChildNodes)
                    {
                        ElementMatcher aSearch = new ElementMatcher();
                        aSearch.Element = new RDXMLElement();
                        aSearch.Element.Name = xn.Name;
                        // The value is trimmed here, so leading and trailing whitespace in the
                        // file is not stored.
                        aSearch.Element.Value = xn.InnerText.Trim();
                        XmlAttributeCollection xac = xn.Attributes;
                        XmlAttribute atr = xac["type"];
                        aSearch.Element.Type = atr.InnerText;
                        atr = xac["maxlen"];
                        aSearch.Element.Maxlen = atr.InnerText;
                        // The column is the first header entry that ElementMatcher.MatchesElement
                        // accepts. When none does, FindIndex returns -1 and the write below throws
                        // into the catch; when two children match the same column, the later one
                        // wins.
                        nColumnCount = FirstRow.FindIndex(aSearch.MatchesElement);
                        aDataTable[order, nColumnCount] = aSearch.Element;
                    }
                }
                // If FirstRow has no RDK_ExcludeFromSurvey entry, nIndex is -1 and the first write
                // throws. The rest of the table is already filled by then.
                int nIndex = FirstRow.FindIndex(item => item.Name == "RDK_ExcludeFromSurvey");
                // Only the data rows get the flag; the extra row added for OKwithDownstreamMH
                // keeps its empty Value.
                for (int i = 0; i < TopNodeList.Count; i++)
                {
                    // The cell is read, changed and stored back into the array, which keeps the
                    // change in the table even if RDXMLElement is a value type.
                    RDXMLElement aRDXMLElement = aDataTable[i, nIndex];
                    aRDXMLElement.Value = "True";
                    aDataTable[i, nIndex] = aRDXMLElement;
                }
            }
            catch (Exception ex)
            {
                // Failures are shown and logged without a return status. aDataTable keeps whatever
                // was written before the exception.
                MessageBox.Show(ex.ToString());
                exceptionLogger.AppendToExceptionFile(ex);
            }
        }
    }
}
