/*
 * Loads the survey data file kept under the user's documents folder, turns its CustomSensor and
 * Location elements into survey and customer lists, and drives the site-selection form's filtering
 * from them. ApplyFilter is the hub: it rereads the surveys, narrows them to a date window chosen
 * by the radio buttons, then optionally by customer and by crew, saves the result and reloads the
 * site tree. The view-mode handlers and ChangeBaseFolder all route through it. The two combo
 * fillers supply the crew and client values the later filters compare against. Most methods reload
 * the file on each call rather than sharing one parsed document.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;

namespace Ralbevan
{
    public partial class SiteSelect : Form
    {
        /// <summary>
        /// Reads every CustomSensor element into siteSurveys, then fills siteCombo with crew names.
        /// With a client name, only crews from surveys tied to that client are added, and the combo
        /// is not cleared first. With an empty name, the combo is rebuilt from all surveys.
        /// </summary>
        private void LoadSurveysAndCustomers(string clientName)
        {
            var xmlDoc = new XmlDocument();
            siteSurveys = new List<SiteSurvey>();
            allCustomers = new List<Customer>();
            // Each CustomSensor must carry all six child elements read below; a missing one makes
            // SelectSingleNode return null and the InnerText access throw.
            xmlDoc.Load(caldeRex.MyDocumentsFolder + "\\" + Application.ProductName + Support.EmbeddedStrings.ReadPackedString(36586));
            XmlNodeList SurveyList = xmlDoc.SelectNodes("/Data/CustomSensor");
            //Now list all the surveys:
            foreach (XmlNode xmlnode in SurveyList)
            {
                var item = default(SiteSelect.SiteSurvey);
                XmlNode xmlnode2 = xmlnode.SelectSingleNode("DSTART");
                XmlNode xmlnode3 = xmlnode.SelectSingleNode("DFINISH");
                XmlNode xmlnode4 = xmlnode.SelectSingleNode("PATH");
                XmlNode xmlnode5 = xmlnode.SelectSingleNode("sDATE");
                XmlNode xmlnode6 = xmlnode.SelectSingleNode("sTIME");
                XmlNode xmlnode7 = xmlnode.SelectSingleNode("Crew");

                item.Start = xmlnode2.InnerText;
                item.Finish = xmlnode3.InnerText;
                item.Path = xmlnode4.InnerText;
                item.sDate = xmlnode5.InnerText;
                item.sTime = xmlnode6.InnerText;
                item.Crew = xmlnode7.InnerText;
                siteSurveys.Add(item);
            }
            //Now List all the clients:
            if (clientName != string.Empty)
            {
                // Location elements are parsed only in this branch, so allCustomers stays empty
                // when no client name is given.
                XmlNodeList SurveyList2 = xmlDoc.SelectNodes("/Data/Location");
                
                foreach (XmlNode xmlnode in SurveyList2)
                {
                    var item = default(SiteSelect.Customer);
                    XmlNode xmlnode2 = xmlnode.SelectSingleNode("LNAME");
                    XmlNode xmlnode3 = xmlnode.SelectSingleNode("LADDRESS");
                    XmlNode xmlnode4 = xmlnode.SelectSingleNode("PATH");
                    item.Name = xmlnode2.InnerText;
                    item.Address = xmlnode3.InnerText;
                    item.Path = xmlnode4.InnerText;
                    allCustomers.Add(item);
                }

                // Exact, case-sensitive name match; several locations may share one client name,
                // and each is checked in turn.
                List<SiteSelect.Customer> list = allCustomers.FindAll((SiteSelect.Customer c) => c.Name == clientName);
                
                foreach (var customer in list)
                {
                    foreach (XmlNode xmlnode in SurveyList)
                    {
                        // InnerText concatenates the text of all child elements, so the tests
                        // below are substring checks over the whole record, not per-field matches.
                        // An empty address or path gives IndexOf 0 and so matches every record.
                        var match = xmlnode.InnerText;
                        
                        if ((match.IndexOf(customer.Name) != -1) && //Contains the client
                            (match.IndexOf(customer.Address) != -1) && //Contains the address
                            (match.IndexOf(customer.Path) != -1))  //Contains the job number
                        {   //If this job and location contain the info requested in the filter.
                            //Get the crew.
                            XmlNode xmlnode7 = xmlnode.SelectSingleNode("Crew");
                            // FindStringExact ignores case, so a crew listed as "North" blocks a
                            // later "north" from being added.
                            if (siteCombo.FindStringExact(xmlnode7.InnerText) == -1)
                            {//Add the crew to the filter list
                                if (siteCombo.FindStringExact(xmlnode7.InnerText) == -1)
                                {
                                    var index = siteCombo.Items.Add(xmlnode7.InnerText);
                                }
                            }

                        }
                    }
                }

            }
            else
            {
                // In this branch siteSurveys ends as a new empty list, replacing the surveys read
                // above.
                this.siteSurveys = new List<SiteSelect.SiteSurvey>();
                siteCombo.Items.Clear();
                // The blank first entry lets the user pick "no crew", which ApplyFilter treats as
                // no crew filter.
                var index2 = siteCombo.Items.Add(string.Empty);

                foreach (object obj in SurveyList)
                {
                    var xmlnode = (XmlNode)obj;
                    var item = default(SiteSelect.SiteSurvey);
                    XmlNode xmlnode7 = xmlnode.SelectSingleNode("Crew");
                    //This loads the list of unique crew names.
                    item.Crew = xmlnode7.InnerText;
                    if (siteCombo.FindStringExact(xmlnode7.InnerText) == -1)
                    {
                        var index = siteCombo.Items.Add(xmlnode7.InnerText);
                    }
                }

            }

        }

        /// <summary>
        /// Despite its name, fills clientCombo: a blank entry first, then the LNAME of every
        /// Location in file order. Duplicate names are kept.
        /// </summary>
        private void PopulateCrewList(string clientName)
        {
            var xmlDoc = new XmlDocument();
            xmlDoc.Load(caldeRex.MyDocumentsFolder + "\\" + Application.ProductName + Support.EmbeddedStrings.ReadPackedString(36586));
            XmlNodeList locationList = xmlDoc.SelectNodes("/Data/Location");
            clientCombo.Items.Clear();
            clientCombo.Items.Add(string.Empty);
            foreach (XmlNode xmlnode in locationList)
            {
                XmlNode nameNode = xmlnode.SelectSingleNode("LNAME");
                clientCombo.Items.Add(nameNode.InnerText);
            }
        }

        /// <summary>
        /// Takes the base folder from caldeRex. If the data file exists, it is deleted, rebuilt
        /// from that folder and reloaded before filtering again. The text box shows the new folder
        /// either way.
        /// </summary>
        public void ChangeBaseFolder()
        {
            //We don't have a valid base folder so we need to create a new one.
            BaseFolder = caldeRex.BaseFolder;
            if (System.IO.File.Exists(caldeRex.MyDocumentsFolder + "\\" + Application.ProductName + Support.EmbeddedStrings.ReadPackedString(36586)))
            {
                File.Delete(caldeRex.MyDocumentsFolder + "\\" + Application.ProductName + Support.EmbeddedStrings.ReadPackedString(36586));
                xmlUtilities.CreateJobStructure(BaseFolder);

                // Rebuilds the job structure again each time LoadSiteTree reports failure, so this
                // returns only once the tree has loaded.
                while (!LoadSiteTree(caldeRex.MyDocumentsFolder + "\\" + Application.ProductName + Support.EmbeddedStrings.ReadPackedString(36586)))
                {
                    xmlUtilities.CreateJobStructure(BaseFolder);
                }
                ApplyFilter();
            }

            folderTextBox.Text = BaseFolder;
        }

        /// <summary>
        /// Clears the current and pending selections, rebuilds siteSurveys from the file, sets the
        /// date window, and applies the date, customer and crew filters in that order. It then
        /// saves the filtered list and reloads the tree from the user settings file.
        /// </summary>
        public void ApplyFilter()
        {
            CurrentSurveyPath = string.Empty;
            CurrentFolderPath = string.Empty;
            PendingSurveyPath = string.Empty;
            var xmlDoc = new XmlDocument();
            xmlDoc.Load(caldeRex.MyDocumentsFolder + "\\" + Application.ProductName + Support.EmbeddedStrings.ReadPackedString(36586));
            XmlNodeList SurveyList = xmlDoc.SelectNodes("/Data/CustomSensor");

            siteSurveys = new List<SiteSelect.SiteSurvey>();

            foreach (XmlNode xmlnode in SurveyList)
            {
                var item = default(SiteSelect.SiteSurvey);
                XmlNode xmlnode2 = xmlnode.SelectSingleNode("DSTART");
                XmlNode xmlnode3 = xmlnode.SelectSingleNode("DFINISH");
                XmlNode xmlnode4 = xmlnode.SelectSingleNode("PATH");
                XmlNode xmlnode5 = xmlnode.SelectSingleNode("sDATE");
                XmlNode xmlnode6 = xmlnode.SelectSingleNode("sTIME");
                XmlNode xmlnode7 = xmlnode.SelectSingleNode("Crew");
                
                item.Start = xmlnode2.InnerText;
                item.Finish = xmlnode3.InnerText;
                item.Path = xmlnode4.InnerText;
                item.sDate = xmlnode5.InnerText;
                item.sTime = xmlnode6.InnerText;
                item.Crew = xmlnode7.InnerText;
                
                siteSurveys.Add(item);
            }

            if (allRadio.Checked)
            {
                // lastClientRefresh is the window's upper end and lastSiteRefresh its lower end;
                // both are set before CheckDate runs below.
                lastClientRefresh = DateTime.Now;
                lastSiteRefresh = new DateTime(lastClientRefresh.Year, lastClientRefresh.Month, lastClientRefresh.Day);
                // The day-truncated value from the line above is replaced here; the lower bound
                // keeps the current time of day, e.g. 100 years before now.
                lastSiteRefresh = lastClientRefresh.AddYears(-100);
            }
            else if (activeRadio.Checked)
            {//Most recent
                lastClientRefresh = DateTime.Now;
                lastSiteRefresh = new DateTime(lastClientRefresh.Year, lastClientRefresh.Month, lastClientRefresh.Day);
                // Seven days back from this moment, time included: at 10:00 the window opens at
                // 10:00 a week earlier.
                lastSiteRefresh = lastClientRefresh.AddDays(-7.0);
            }
            else if (archivedRadio.Checked)
            {//Most recent
                lastClientRefresh = DateTime.Now;
                lastSiteRefresh = new DateTime(lastClientRefresh.Year, lastClientRefresh.Month, lastClientRefresh.Day);
                // AddMonths clamps the day, so from the 31st of a month the window opens on the
                // last day of a shorter preceding month.
                lastSiteRefresh = lastClientRefresh.AddMonths(-1);
            }
            else if (customRadio.Checked)
            {//Most recent
                lastClientRefresh = DateTime.Now;
                lastSiteRefresh = new DateTime(lastClientRefresh.Year, lastClientRefresh.Month, lastClientRefresh.Day);
                lastSiteRefresh = lastClientRefresh.AddYears(-1);
            }
            else
            {//Date Range
                // Swaps reversed picker values so the range always runs from the earlier to the
                // later date; the pickers themselves show the swap.
                if (ToDatePicker.Value < FromDatePicker.Value)
                {
                    var dateTime3 = ToDatePicker.Value;
                    ToDatePicker.Value = FromDatePicker.Value;
                    FromDatePicker.Value = dateTime3;
                }
                lastClientRefresh = ToDatePicker.Value;
                lastSiteRefresh = FromDatePicker.Value;
            }
            // CheckDate is the date predicate; the result list then only shrinks in the steps
            // below.
            var list = siteSurveys.FindAll(CheckDate);
            // The all-clients box overrides both filters below, so when it is ticked only the date
            // window applies.
            if (!allClientsCheck.Checked)
            {//Apply filter on client, addres & path
                if (clientFilterCheck.Checked)
                {//Filter on the client, address and path
                    if (clientCombo.Text != string.Empty)
                    {
                        // The combo text only gates the call; the matching itself uses
                        // clientRecords.
                        FilterSurveysByCustomer(ref list);
                    }
                }
                if (showArchivedCheck.Checked)
                {//Filter on the crew
                    if (siteCombo.Text != string.Empty)
                    {
                        FilterSurveysByCrew(ref list);
                    }
                }
            }
            // The filtered list is saved before the tree reload that follows.
            SaveSurveys(list);

            // Reloads from the settings file, unlike the other tree loads here, which use the data
            // file.
            var flag = LoadSiteTree(caldeRex.MyDocumentsFolder + "\\" + Application.ProductName + @"\Settings\UserSetting.dat");
            fileList.Items.Clear();
        }

        /// <summary>
        /// Keeps only surveys whose Crew equals the combo text exactly, case included, and replaces
        /// the caller's list through the ref parameter.
        /// </summary>
        private void FilterSurveysByCrew(ref List<SiteSelect.SiteSurvey> surveyList)
        {
            var listOfSiteSurveys = new List<SiteSelect.SiteSurvey>();
            foreach (SiteSelect.SiteSurvey siteSurvey in surveyList)
            {//Build a new list with the filter applied
                if (siteSurvey.Crew == siteCombo.Text)
                {
                    listOfSiteSurveys.Add(siteSurvey);
                }
            }
            surveyList = listOfSiteSurveys;
        }
        /// <summary>
        /// For each survey, finds its CustomSensor element with an XPath predicate, reads the
        /// location fields two levels up, and keeps the survey once for each clientRecords entry
        /// whose name, address and path all match. The result replaces the caller's list.
        /// </summary>
        private void FilterSurveysByCustomer(ref List<SiteSelect.SiteSurvey> surveyList)
        {
            var listOfSiteSurveyRevised = new List<SiteSelect.SiteSurvey>();

            var xmlDoc = new XmlDocument();
            xmlDoc.Load(caldeRex.MyDocumentsFolder + "\\" + Application.ProductName + Support.EmbeddedStrings.ReadPackedString(36586));
            XPathNavigator xmlNav = xmlDoc.CreateNavigator();
            XPathExpression xPathExpression;
            string queryString;
            foreach (SiteSelect.SiteSurvey surveys in surveyList)
            {
                // Every value passes through WrapXPathString before being spliced into the query.
                // The clauses are joined by "or", so a node matching any single field qualifies.
                queryString = Support.EmbeddedStrings.ReadPackedString(137422) + xmlUtilities.WrapXPathString(surveys.Start.ToString()) + " ";
                queryString = queryString + "or string(DFINISH) = " + xmlUtilities.WrapXPathString(surveys.Finish.ToString()) + " ";
                queryString = queryString + "or string(PATH) = " + xmlUtilities.WrapXPathString(surveys.Path.ToString()) + " ";
                queryString = queryString + "or string(sDATE) = " + xmlUtilities.WrapXPathString(surveys.sDate.ToString()) + " ";
                queryString = queryString + "or string(sTIME) = " + xmlUtilities.WrapXPathString(surveys.sTime.ToString()) + "]";
                xPathExpression = xmlNav.Compile(queryString);
                var xmlSiteSurveys = xmlNav.SelectSingleNode(xPathExpression);
                // Takes the first node in document order that satisfies the predicate. The values
                // copied below come from that node, not from the survey being tested. A query with
                // no match gives null, and the reads that follow throw.
                var xmlNode = xmlDoc.SelectSingleNode(queryString);
                var xmlNode2 = xmlNode.SelectSingleNode("DSTART");
                var xmlNode3 = xmlNode.SelectSingleNode("DFINISH");
                var xmlNode4 = xmlNode.SelectSingleNode("PATH");
                var xmlNode5 = xmlNode.SelectSingleNode("sDATE");
                var xmlNode6 = xmlNode.SelectSingleNode("sTIME");
                var xmlNode7 = xmlNode.SelectSingleNode("Crew");
                // The location fields sit on the grandparent of the survey element.
                var parentNode = xmlNode.ParentNode;
                var parentNode2 = parentNode.ParentNode;
                var xmlNode8 = parentNode2.SelectSingleNode("LNAME");
                var xmlNode9 = parentNode2.SelectSingleNode("LADDRESS");
                var xmlNode10 = parentNode2.SelectSingleNode("PATH");
                // With clientRecords null, no survey is kept and the caller receives an empty
                // list.
                if (clientRecords != null)
                {
                    foreach (var customer in clientRecords)
                    {
                        // Each matching record adds another copy, so two identical client records
                        // produce the survey twice.
                        if (xmlNode8.InnerText == customer.Name && xmlNode9.InnerText == customer.Address && xmlNode10.InnerText == customer.Path)
                        {
                            var item = default(SiteSelect.SiteSurvey);
                            item.Start = xmlNode2.InnerText;
                            item.Finish = xmlNode3.InnerText;
                            item.Path = xmlNode4.InnerText;
                            item.sDate = xmlNode5.InnerText;
                            item.sTime = xmlNode6.InnerText;
                            item.Crew = xmlNode7.InnerText;
                            listOfSiteSurveyRevised.Add(item);
                        }
                    }
                }
            }
            surveyList = listOfSiteSurveyRevised;
        }

        /// <summary>
        /// Reloads the full site tree only when all dates are shown and neither filter box is
        /// ticked. In every case it then reruns ApplyFilter, clears the file list, and highlights
        /// the first site button.
        /// </summary>
        private void OnViewModeChanged(object sender, EventArgs e)
        {
            bool flag;
            if (allRadio.Checked)
            {
                if (!clientFilterCheck.Checked)
                {
                    if (!showArchivedCheck.Checked)
                    {
                        // The returned success flag is stored in a local and not checked.
                        flag = LoadSiteTree(caldeRex.MyDocumentsFolder + "\\" + Application.ProductName + Support.EmbeddedStrings.ReadPackedString(36586));
                    }
                }
            }
            ApplyFilter();
            fileList.Items.Clear();
            SiteOneButton.BackColor = Color.LightGreen;
            SiteTwoButton.BackColor = addButton.BackColor;
            SetNavigationState(0);
        }

        /// <summary>
        /// The path is the selected tree node's Tag joined with the list entry, so a site node must
        /// be selected. The list entry remains until the file list is next refreshed.
        /// </summary>
        private void OnDeleteSelectedClick(object sender, EventArgs e)
        {
            if (fileList.SelectedItem != null)
            {
                var siteFile = siteTree.SelectedNode.Tag.ToString() + "\\" + fileList.SelectedItem.ToString();
                File.Delete(siteFile);
            }
        }

        /// <summary>
        /// Opens the selected file on any mouse button press, before a click completes.
        /// </summary>
        private void OnItemMouseDown(object sender, MouseEventArgs e)
        {
            if (fileList.SelectedItem != null)
            {
                var fileName = siteTree.SelectedNode.Tag.ToString() + "\\" + fileList.SelectedItem.ToString();
                OpenInWord(fileName);
            }
        }

        /// <summary>
        /// Treats the argument as a folder path and builds ClientList from each immediate subfolder
        /// that holds the expected customer file, reading LNAME and LADDRESS from its CUSTOMSENSOR
        /// section. Returns false only when no clients were found and the user answers No.
        /// </summary>
        private bool LoadClientList(string ClientName)
        {
            ClientList = new List<Customer>();
            string result;
            var value = default(Customer);
            var directoryInfo = new DirectoryInfo(ClientName);
            DirectoryInfo[] directories = directoryInfo.GetDirectories();

            // GetUpperBound(0) is Length - 1, so a folder with no subfolders skips the loop.
            for (int i = 0; i <= directories.GetUpperBound(0); i++)
            {
                result = directories[i].FullName + Support.EmbeddedStrings.ReadPackedString(31144);
                if (File.Exists(result))
                {
                    try
                    {
                        value.Name = xmlUtilities.Read(result, "CUSTOMSENSOR", "LNAME");
                        value.Address = xmlUtilities.Read(result, "CUSTOMSENSOR", "LADDRESS");
                        value.Path = directories[i].FullName;
                        ClientList.Add(value);
                    }
                    catch
                    {
                        // A file that cannot be read is reported by its path and skipped; the
                        // OK/Cancel choice does not change what happens next.
                        var omessage = MessageBox.Show(result, " ", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand);
                    }

                }

            }
            if (ClientList.Count == 0)
            {
                MessageBoxButtons buttons = MessageBoxButtons.YesNo;
                MessageBoxIcon icon = MessageBoxIcon.Exclamation;
                DialogResult result1 = MessageBox.Show(cachedText42, cachedText43 + Support.EmbeddedStrings.ReadPackedString(53648) + ClientName + Support.EmbeddedStrings.ReadPackedString(6442), buttons, icon);
                if (result1 == DialogResult.No)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Same test as OnViewModeChanged, but ApplyFilter runs only when some filter is active.
        /// The tree is expanded and the second site button highlighted.
        /// </summary>
        private void OnTreeViewModeChanged(object sender, EventArgs e)
        {
            bool flag;
            if (allRadio.Checked && !clientFilterCheck.Checked && !showArchivedCheck.Checked)
            {
                flag = LoadSiteTree(caldeRex.MyDocumentsFolder + "\\" + Application.ProductName + Support.EmbeddedStrings.ReadPackedString(36586));
                fileList.Items.Clear();
            }
            else
            {
                ApplyFilter();
            }
            siteTree.ExpandAll();
            SiteOneButton.BackColor = addButton.BackColor;
            SiteTwoButton.BackColor = Color.LightGreen;
            SetNavigationState(0);
        }

        /// <summary>
        /// Searches all descendants of the first root node by key and reports the Index of the
        /// first hit. That index is its position within its own parent's collection, not a position
        /// in the whole tree.
        /// </summary>
        private bool TryFindNodeIndex(string name, ref int nodeNumberFound)
        {
            try
            {
                // An empty tree makes Nodes[0] throw; the catch turns that, like any other
                // failure, into a false result and leaves nodeNumberFound unchanged.
                TreeNode[] desiredsitenodes = siteTree.Nodes[0].Nodes.Find(name, true);
                if (desiredsitenodes.GetLength(0) > 0)
                {
                    nodeNumberFound = desiredsitenodes[0].Index;
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        private void OnDrawItem(object sender, DrawItemEventArgs e)
        {

        }
    }
}
