/*
 * Gathers survey data from folders on disk and turns it into XML indexes for the site selection
 * form, with a small standalone text prompt dialog alongside. LoadSurveys reads each subfolder's
 * SurveyInitSummary.SIS into a list of SiteSurvey values. SaveSurveys takes such a list, finds
 * each survey's details element in LogonData.xml, rebuilds the outputDocument field as an
 * ActiveSitesList tree and saves it as siteDisplayConfig.xml. The three record builders write into
 * outputDocument and nest their results: CreateSurveyRecord makes indexOfSurveys,
 * AppendSurveyEntry adds activePresetsList under it, and AppendSurveyDetails adds
 * detailsOfActivePreset under that, so they need SaveSurveys to have created the document and its
 * root first. AddDirectoryRecords builds similar indexOfSurveys records in clientXmlDocument and
 * passes each one on to AppendDirectoryReports.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using System.IO;
using System.Windows.Forms.DataVisualization.Charting;
using System.Management;

using System.Security.Principal;
namespace Ralbevan
{
    public partial class SiteSelect : Form
    {
        /// <summary>
        /// Shows a modal prompt with one text box and returns the button result. The value passed
        /// in prefills the box, and on return it holds the box text however the dialog was closed,
        /// so callers must check the result before using it. Button captions come from the
        /// okButtonText and cancelButtonText members.
        /// </summary>
        public static System.Windows.Forms.DialogResult InputBox(string title, string promptText, ref string value)
        {
            System.Windows.Forms.Form form = new System.Windows.Forms.Form();
            System.Windows.Forms.Label label = new System.Windows.Forms.Label();
            System.Windows.Forms.TextBox textBox = new System.Windows.Forms.TextBox();
            System.Windows.Forms.Button buttonOk = new System.Windows.Forms.Button();
            System.Windows.Forms.Button buttonCancel = new System.Windows.Forms.Button();

            form.Text = title;
            label.Text = promptText;
            textBox.Text = value;

            buttonOk.Text = okButtonText;
            buttonCancel.Text = cancelButtonText;
            buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;

            // Controls are placed in client coordinates for the 396 by 107 client area set below,
            // with both buttons on one row at the right.
            label.SetBounds(9, 20, 372, 13);
            textBox.SetBounds(12, 36, 372, 20);
            buttonOk.SetBounds(228, 72, 75, 23);
            buttonCancel.SetBounds(309, 72, 75, 23);

            // AutoSize lets the label grow to fit its text, and the width calculation below
            // depends on that.
            label.AutoSize = true;
            // Adding Right to the text box's existing anchors makes it stretch with the form's
            // width.
            textBox.Anchor = textBox.Anchor | System.Windows.Forms.AnchorStyles.Right;
            buttonOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            buttonCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;

            form.ClientSize = new System.Drawing.Size(396, 107);
            form.Controls.AddRange(new System.Windows.Forms.Control[] { label, textBox, buttonOk, buttonCancel });
            // The width is recalculated after the controls are added so that it can follow the
            // label's right edge. A label ending at x=200 gives max(300, 210) = 300, while one
            // ending at x=450 widens the client area to 460. The height stays 107.
            form.ClientSize = new System.Drawing.Size(Math.Max(300, label.Right + 10), form.ClientSize.Height);
            form.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            form.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            form.MinimizeBox = false;
            form.MaximizeBox = false;
            // Enter activates OK and Escape activates Cancel, and each closes the dialog with its
            // button's DialogResult.
            form.AcceptButton = buttonOk;
            form.CancelButton = buttonCancel;

            System.Windows.Forms.DialogResult dialogResult = form.ShowDialog();
            // This is read after ShowDialog returns. A form shown with ShowDialog is hidden rather
            // than disposed, so the text box still holds what was typed.
            value = textBox.Text;
            return dialogResult;
        }


        /// <summary>
        /// This function searches the subdirectories of dirPath
        /// and fills the list with the relevant data
        /// taken from the SIS files
        /// </summary>
        /// <param name="dirPath">Controller Data top level directory path</param>
        /// <param name="SiteList">A list containing information about each survey</param>
        /// <returns>true if data exists in the Controller Data directory</returns>
        private bool LoadSurveys(string dirPath, ref List<SiteSurvey> SiteList)
        {
            // Only the immediate subdirectories are scanned, and deeper folders are not searched.
            // A missing dirPath makes GetDirectories throw outside the try below.
            DirectoryInfo di = new DirectoryInfo(dirPath);
            DirectoryInfo[] srchDir = di.GetDirectories();
            for (int i = 0; i <= srchDir.GetUpperBound(0); i++)
            {
                // A folder counts as a survey only if it holds a file with exactly this name, and
                // each field below is read from a child of /SiteDetails in that file.
                string SISfilename = srchDir[i].FullName + "/SurveyInitSummary.SIS";
                if (File.Exists(SISfilename))
                {
                    // SiteSurvey is filled field by field without being constructed, which the
                    // compiler allows only for a struct, so each Add stores a copy of these
                    // values.
                    SiteSurvey NewSurvey;
                    try
                    {
                        NewSurvey.Start = xmlUtilities.Read(SISfilename, "/SiteDetails", "Waypoint");
                        NewSurvey.Finish = xmlUtilities.Read(SISfilename, "/SiteDetails", "Finish");
                        NewSurvey.Path = srchDir[i].FullName;
                        NewSurvey.sDate = xmlUtilities.Read(SISfilename, "/SiteDetails", "Date");
                        NewSurvey.sTime = xmlUtilities.Read(SISfilename, "/SiteDetails", "Time");
                        NewSurvey.Crew = xmlUtilities.Read(SISfilename, "/SiteDetails", "Crew");
                        // Add is the last step in the try, so a survey whose file fails on any
                        // read is left out rather than added half-filled.
                        SiteList.Add(NewSurvey);
                    }
                    catch
                    {
                        // The error box shows only the file path. The OK or Cancel choice is not
                        // acted on, and the scan continues with the next folder.
                        DialogResult dr = MessageBox.Show(SISfilename, "", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
                    }
                }

            }
            // The count covers the whole list, including entries the caller passed in, so a list
            // that was already non-empty returns true even when no new survey was found.
            if (SiteList.Count == 0)
            { return false; }
            else
            { return true; }

        }

        /// <summary>
        /// This function prepends an element to the memory copy
        /// of the output file
        /// </summary>
        /// <param name="nStart">The Start time node</param>
        /// <param name="nFinish">The Finish time node</param>
        /// <param name="nSummary">The summary node</param>
        /// <returns>A reference to the added element</returns>
        private XmlElement CreateSurveyRecord(XmlNode nStart, XmlNode nFinish, XmlNode nSummary)
        {

            // Prepending puts each new record before the existing ones, so the root lists survey
            // records in reverse order of creation. outputDocument must already have a root
            // element.
            XmlElement indexOfSurveysElement = outputDocument.CreateElement("indexOfSurveys");
            XmlNode nIndex = outputDocument.DocumentElement.PrependChild(indexOfSurveysElement);

            XmlElement nWaypointEle = outputDocument.CreateElement("Waypoint");
            XmlElement nFinishEle = outputDocument.CreateElement("Finish");
            XmlElement nSummaryEle = outputDocument.CreateElement("Summary");

            // Only the text of each source node is copied into new nodes owned by outputDocument,
            // because the source nodes belong to the LogonData document and cannot be appended
            // here directly.
            XmlText IndexWaypoint = outputDocument.CreateTextNode(nStart.InnerText);
            XmlText IndexFinish = outputDocument.CreateTextNode(nFinish.InnerText);
            XmlText IndexSummary = outputDocument.CreateTextNode(nSummary.InnerText);

            // The result is indexOfSurveys with Waypoint, Finish and Summary children, each
            // holding one text node.
            XmlNode nWaypoint = indexOfSurveysElement.AppendChild(nWaypointEle);
            indexOfSurveysElement.AppendChild(nFinishEle);
            XmlNode nSummaryTrue = indexOfSurveysElement.AppendChild(nSummaryEle);

            XmlNode nWaypointIWaypoint = nWaypointEle.AppendChild(IndexWaypoint);
            XmlNode nNodeFinishIFinish = nFinishEle.AppendChild(IndexFinish);
            XmlNode nSummaryIdSummary = nSummaryEle.AppendChild(IndexSummary);

            // The returned element is the parent that AppendSurveyEntry takes.
            return indexOfSurveysElement;
        }
        /// <summary>
        /// This function creates a new element node in the memory output file
        /// with the details specific to a preset grading configuration
        /// </summary>
        /// <param name="indexOfSurveysElement">The parent element</param>
        /// <param name="nWaypoint">The survey start time</param>
        /// <param name="nFinish">The survey finish time</param>
        /// <returns>A reference to the newly added element</returns>
        private XmlElement AppendSurveyEntry(XmlElement indexOfSurveysElement, XmlNode nWaypoint, XmlNode nFinish)
        {

            // Builds activePresetsList with Waypoint and Finish text copied from the LogonData
            // preset node. Unlike CreateSurveyRecord this appends, so entries keep their insertion
            // order under the parent.
            XmlElement presetElementListElement = outputDocument.CreateElement("activePresetsList");
            XmlElement nWaypointEle = outputDocument.CreateElement("Waypoint");
            XmlElement nFinishEle = outputDocument.CreateElement("Finish");

            XmlText IndexWaypoint = outputDocument.CreateTextNode(nWaypoint.InnerText);
            XmlText IndexFinish = outputDocument.CreateTextNode(nFinish.InnerText);

            XmlNode nPreset = indexOfSurveysElement.AppendChild(presetElementListElement);

            XmlNode nWaypointIWaypoint = presetElementListElement.AppendChild(nWaypointEle);
            XmlNode nNodeFinishIFinish = presetElementListElement.AppendChild(nFinishEle);

            XmlNode nWaypointIdWaypoint = nWaypointEle.AppendChild(IndexWaypoint);
            nFinishEle.AppendChild(IndexFinish);

            // The returned element is the parent that AppendSurveyDetails expects.
            return presetElementListElement;
        }

        /// <summary>
        /// This function creates a new element node in the memory output file with the 
        /// details of a preset configuration
        /// </summary>
        /// <param name="presetElementListElement">The parent element</param>
        /// <param name="nWaypoint">The Preset waypoint</param>
        /// <param name="nFinish">The Preset finish</param>
        /// <param name="nFinishTime">The Preset finish time</param>
        /// <param name="nMinHits">The minimum hit count</param>
        /// <param name="nPresetPath">The path to the preset configuration sub folder</param>
        /// <param name="nMaxRepeat">The maximum allowed overlap</param>
        private void AppendSurveyDetails(XmlElement presetElementListElement,
            XmlNode nWaypoint,
            XmlNode nFinish,
            XmlNode nFinishTime,
            XmlNode nMinHits,
            XmlNode nPresetPath,
            XmlNode nMaxRepeat)
        {

            // Six children are added in a fixed order: Waypoint, Finish, FinishTime, MinHits,
            // PresetPath, MaxRepeat. Each holds the InnerText of the matching LogonData node. All
            // texts are read before anything is attached, so a null argument throws before the
            // tree changes.
            XmlElement presetElementListDetailElement = outputDocument.CreateElement("detailsOfActivePreset");
            XmlElement nWaypointEle = outputDocument.CreateElement("Waypoint");
            XmlElement nFinishEle = outputDocument.CreateElement("Finish");
            XmlElement nFinishTimeEle = outputDocument.CreateElement("FinishTime");
            XmlElement nMinHitsEle = outputDocument.CreateElement("MinHits");
            XmlElement nPresetPathEle = outputDocument.CreateElement("PresetPath");
            XmlElement nMaxRepeatEle = outputDocument.CreateElement("MaxRepeat");

            XmlText IndexWaypoint = outputDocument.CreateTextNode(nWaypoint.InnerText);
            XmlText IndexFinish = outputDocument.CreateTextNode(nFinish.InnerText);
            XmlText IndexFinishTime = outputDocument.CreateTextNode(nFinishTime.InnerText);
            XmlText IndexMinHits = outputDocument.CreateTextNode(nMinHits.InnerText);
            XmlText IndexPresetPath = outputDocument.CreateTextNode(nPresetPath.InnerText);
            XmlText indexMaxRepeat = outputDocument.CreateTextNode(nMaxRepeat.InnerText);

            XmlNode nPresetDetail = presetElementListElement.AppendChild(presetElementListDetailElement);
            XmlNode nWaypointIWaypoint = presetElementListDetailElement.AppendChild(nWaypointEle);
            presetElementListDetailElement.AppendChild(nFinishEle);
            presetElementListDetailElement.AppendChild(nFinishTimeEle);
            XmlNode nWaypointMinHits = presetElementListDetailElement.AppendChild(nMinHitsEle);
            XmlNode nNodePresetPath = presetElementListDetailElement.AppendChild(nPresetPathEle);
            XmlNode nnMaxRepeat = presetElementListDetailElement.AppendChild(nMaxRepeatEle);

            XmlNode nWaypointIdWaypoint = nWaypointEle.AppendChild(IndexWaypoint);
            XmlNode nNodeFinishIFinish = nFinishEle.AppendChild(IndexFinish);
            nFinishTimeEle.AppendChild(IndexFinishTime);
            XmlNode nMinHitIMinHits = nMinHitsEle.AppendChild(IndexMinHits);
            XmlNode nPresetPathIPath = nPresetPathEle.AppendChild(IndexPresetPath);
            XmlNode nMaxRepeatIMaxRepeat = nMaxRepeatEle.AppendChild(indexMaxRepeat);



        }

        /// <summary>
        /// Rebuilds siteDisplayConfig.xml from scratch for the given surveys, using LogonData.xml
        /// as the source of each survey's full details.
        /// </summary>
        private void SaveSurveys(List<SiteSurvey> pathArray)
        {

            XmlDocument ControllerDataDoc = new XmlDocument();
            // With no resolver, loading does not fetch external DTDs or entities referenced by
            // LogonData.xml.
            ControllerDataDoc.XmlResolver = null;
            ControllerDataDoc.Load(caldeRex.MyDocumentsFolder + "/" + Application.ProductName + "/LogonData.xml");

            XPathNavigator nav = ControllerDataDoc.CreateNavigator();

            // A fresh document replaces any earlier outputDocument, so the helpers called below
            // write into this new tree.
            outputDocument = new XmlDocument();

            // Save at the end writes the file in this declared ISO-8859-15 encoding.
            XmlDeclaration version = outputDocument.CreateXmlDeclaration("1.0", "ISO-8859-15", null);
            XmlElement nStIndexElement = outputDocument.CreateElement("ActiveSitesList");
            // DocumentElement is still null here, so the declaration goes in as the first node,
            // and the root appended next follows it, as XML requires.
            XmlNode nDecl = outputDocument.InsertBefore(version, outputDocument.DocumentElement);
            XmlNode newStIndex = outputDocument.AppendChild(nStIndexElement);

            foreach (SiteSurvey s in pathArray)
            {
                // Matches a details element at any depth under ControllerData on five survey
                // values: Waypoint, Finish, Path, Date and Time. Each value goes through
                // xmlUtilities.WrapXPathString before entering its predicate. Crew plays no part
                // in the match.
                string s1 = "/ControllerData//details[Waypoint="
                    + xmlUtilities.WrapXPathString(s.Start.ToString())
                    + "]";
                s1 = s1 + "[Finish="
                    + xmlUtilities.WrapXPathString(s.Finish.ToString())
                    + "]";
                s1 = s1 + "[Path="
                    + xmlUtilities.WrapXPathString(s.Path.ToString())
                    + "]";
                s1 = s1 + "[Date="
                    + xmlUtilities.WrapXPathString(s.sDate.ToString())
                    + "]";
                s1 = s1 + "[Time="
                    + xmlUtilities.WrapXPathString(s.sTime.ToString())
                    + "]";
                // Kept unchanged for the later lookup of this same details path in the output
                // document.
                string s1raw = s1;
                XPathExpression expr = nav.Compile(s1);
                XPathNavigator expRes = nav.SelectSingleNode(expr);
                // Only the first match in document order is used, so two details elements with the
                // same five values resolve to the first.
                XmlNode nRootNode = ControllerDataDoc.SelectSingleNode(s1);
                XmlNode nCrewStart = nRootNode.SelectSingleNode("Waypoint");
                XmlNode nCrewFinish = nRootNode.SelectSingleNode("Finish");
                XmlNode nCrewFinishTime = nRootNode.SelectSingleNode("FinishTime");
                XmlNode nMinHits = nRootNode.SelectSingleNode("MinHits");
                XmlNode nPresetPath = nRootNode.SelectSingleNode("PresetPath");
                XmlNode nMaxRepeat = nRootNode.SelectSingleNode("MaxRepeat");
                // The details element's parent is treated as the preset level and its grandparent
                // as the survey level. LogonData is therefore expected to nest survey, preset and
                // details the same way the output does, and their Waypoint, Finish and Summary
                // children feed the records below.
                XmlNode nActivePresets = nRootNode.ParentNode;
                XmlNode nSIProses = nActivePresets.SelectSingleNode("Waypoint");
                XmlNode nSIPrFinish = nActivePresets.SelectSingleNode("Finish");
                // sACl selects an output indexOfSurveys whose Waypoint and Finish equal the
                // preset's values. It gives the insertion point in the branch that adds a details
                // copy.
                string sACl = "/ActiveSitesList/indexOfSurveys" + "[Waypoint=" + xmlUtilities.WrapXPathString(nSIProses.InnerText) + "]";
                sACl = sACl + "[Finish=" + xmlUtilities.WrapXPathString(nSIPrFinish.InnerText) + "]";
                expr = nav.Compile(sACl);
                // This navigator sits on the LogonData preset node, whose whole subtree is copied
                // into the output when that preset is missing there.
                XPathNavigator expResPreset = nActivePresets.CreateNavigator();

                XmlNode nIndexOfSurvey = nActivePresets.ParentNode;
                XmlNode nRefStart = nIndexOfSurvey.SelectSingleNode("Waypoint");
                XmlNode nRefFinish = nIndexOfSurvey.SelectSingleNode("Finish");
                XmlNode nRefsummary = nIndexOfSurvey.SelectSingleNode("Summary");

                // s2 identifies a survey record in the output by its Waypoint, Finish and Summary
                // text, the same values CreateSurveyRecord writes.
                string s2 = "/ActiveSitesList/indexOfSurveys[Waypoint=" + xmlUtilities.WrapXPathString(nRefStart.InnerText) + "]";
                s2 = s2 + "[Finish=" + xmlUtilities.WrapXPathString(nRefFinish.InnerText) + "]";
                s2 = s2 + "[Summary=" + xmlUtilities.WrapXPathString(nRefsummary.InnerText) + "]";
                string s2raw = s2;


                expr = nav.Compile(s2);
                XPathNavigator expResIndex = nav.SelectSingleNode(expr);
                // The lookup runs against outputDocument, so it finds records made earlier in this
                // same call. The first survey under a given LogonData survey creates the record,
                // and later ones take the else branch.
                XmlNode nRootIndex = outputDocument.SelectSingleNode(s2);
                if (nRootIndex == null)
                {
                    // For a new survey, the three builders run in nesting order, each taking the
                    // element the previous one returned.
                    XmlElement nIndexofSurveyElement = CreateSurveyRecord(nRefStart, nRefFinish, nRefsummary);
                    XmlElement nIndexofSurveyPresetElement = AppendSurveyEntry(nIndexofSurveyElement, nSIProses, nSIPrFinish);

                    AppendSurveyDetails(nIndexofSurveyPresetElement,
                        nCrewStart, nCrewFinish, nCrewFinishTime, nMinHits, nPresetPath,
                        nMaxRepeat);
                }
                else
                {
                    // Although it is evaluated from nRootIndex, this path starts at the root. It
                    // therefore matches an activePresetsList with the preset's Waypoint and Finish
                    // under any survey record in the output.
                    string sACpl = "/ActiveSitesList/indexOfSurveys/activePresetsList[Waypoint=" + xmlUtilities.WrapXPathString(nSIProses.InnerText) + "]";
                    sACpl = sACpl + "[Finish=" + xmlUtilities.WrapXPathString(nSIPrFinish.InnerText) + "]";
                    XmlNode NactivePresetsList = nRootIndex.SelectSingleNode(sACpl);
                    if (NactivePresetsList == null)
                    {
                        // When the preset is not yet in the output, the survey record is found
                        // again through s2raw.
                        XPathNavigator newnav = outputDocument.CreateNavigator();
                        expr = newnav.Compile(s2raw);
                        XPathNavigator navIndexofSurvey = newnav.SelectSingleNode(expr);
                        // MoveToChild leaves the navigator where it is when no such child exists.
                        // InsertAfter then adds a copy of the LogonData preset subtree as the next
                        // sibling of whichever node the navigator is on.
                        navIndexofSurvey.MoveToChild("indexOfSurveys", string.Empty);
                        navIndexofSurvey.InsertAfter(expResPreset);
                    }
                    else
                    {
                        // When the preset is already present, s1raw, the details path used against
                        // LogonData, is tried on the output document. A copy of the LogonData
                        // details element (expRes) is inserted only when that lookup finds
                        // nothing.
                        XmlNode nParticularPreset = outputDocument.SelectSingleNode(s1raw);
                        if (nParticularPreset == null)
                        {
                            XPathNavigator toAppendToPreset = outputDocument.CreateNavigator();
                            expr = toAppendToPreset.Compile(sACl);
                            XPathNavigator navToAppendToPreset = toAppendToPreset.SelectSingleNode(expr);
                            // Positioning works as in the branch above, starting from the output
                            // node matched by sACl.
                            navToAppendToPreset.MoveToChild("indexOfSurveys", string.Empty);
                            navToAppendToPreset.InsertAfter(expRes);
                        }
                    }
                }
            }

            // The whole tree is written once after the loop, replacing any earlier
            // siteDisplayConfig.xml in the folder that holds LogonData.xml.
            outputDocument.Save(caldeRex.MyDocumentsFolder + "/" + Application.ProductName + "/siteDisplayConfig.xml");
        }
        /// <summary>
        /// Appends an index record for each survey sub directory of dir
        /// </summary>
        /// <param name="dir">The directory to search</param>
        /// <param name="indexRoot">The element the records are appended to</param>
        private void AddDirectoryRecords(string dir, XmlElement indexRoot)
        {
            string SISfilename = dir;
            DirectoryInfo di = new DirectoryInfo(dir);
            DirectoryInfo[] srchDir = di.GetDirectories();
            // Only immediate subdirectories that contain SurveyInitSummary.SIS produce a record,
            // and the others are skipped without notice.
            foreach (DirectoryInfo ds in srchDir)
            {
                SISfilename = ds.FullName + "/SurveyInitSummary.SIS";
                if (File.Exists(SISfilename))
                {
                    // The SIS file is passed through xmlUtilities.NormaliseXML before its Waypoint
                    // value is read.
                    xmlUtilities.NormaliseXML(SISfilename);
                    // Every node is created by clientXmlDocument, so indexRoot must belong to that
                    // document for the appends to succeed.
                    XmlElement IndexElement = clientXmlDocument.CreateElement("indexOfSurveys");
                    XmlElement IndexWaypointElement = clientXmlDocument.CreateElement("Waypoint");
                    XmlElement IndexSummaryElement = clientXmlDocument.CreateElement("Summary");

                    XmlText IndexWaypoint = clientXmlDocument.CreateTextNode(xmlUtilities.Read(SISfilename, "/SiteDetails", "Waypoint"));
                    // Unlike the records from CreateSurveyRecord, Summary here holds the survey
                    // folder's full path, and there is no Finish child.
                    XmlText IndexSummary = clientXmlDocument.CreateTextNode(ds.FullName);

                    indexRoot.AppendChild(IndexElement);
                    XmlNode IndexWaypointN = IndexElement.AppendChild(IndexWaypointElement);
                    XmlNode Indexsumma = IndexElement.AppendChild(IndexSummaryElement);
                    XmlNode IndexWaypointNIdWaypoint = IndexWaypointElement.AppendChild(IndexWaypoint);
                    XmlNode nNodeIndexSummaryNSummary = IndexSummaryElement.AppendChild(IndexSummary);
                    // The record is already attached to indexRoot when AppendDirectoryReports
                    // receives it, together with the same folder path.
                    AppendDirectoryReports(ds.FullName, IndexElement);
                }
            }
        }
    }
}
