/*
 * Handles the site selection form's filter checkboxes, file list actions and folder import. The
 * filter handlers enable or clear the client and site combos and reload the lists. The file
 * actions build each path from the selected tree node's Tag plus the selected file name, then
 * open, delete or rename that file. Import checks the chosen folder, rebuilds FLXSites.ini in the
 * product folder under MyDocumentsFolder, classifies the import and opens the matching importer
 * dialog. RefreshJobTree then reloads the tree and refreshes the FLXSites^Original.ini snapshot
 * that UpdateDB also writes to, and most handlers set both site buttons back to red.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using Support;

namespace Ralbevan
{
	public partial class SiteSelect : Form
	{
        /// <summary>
        /// Turning "all clients" on clears and disables both the client and site filters so that no
        /// partial filter text remains. Turning it off re-enables nothing; only the button colours
        /// change.
        /// </summary>
        void AllClientsCheckChanged(object sender, EventArgs e)
        {
            // If checked then ensure other options are unchecked
            if (allClientsCheck.Checked)
            {
                clientFilterCheck.Checked = false;
                showArchivedCheck.Checked = false;
                clientCombo.Text = string.Empty;
                siteCombo.Text = string.Empty;
                clientCombo.Enabled = false;
                siteCombo.Enabled = false;
            }
            // The site buttons go red whatever the new check state is, and the other filter
            // handlers do the same.
            SiteOneButton.BackColor = Color.Red;
            SiteTwoButton.BackColor = Color.Red;
        }

        void ClientFilterCheckChanged(object sender, EventArgs e)
        {
            if (clientFilterCheck.Checked)
            {
                allClientsCheck.Checked = false;
                clientCombo.Enabled = true;
                // Turning the client filter on refreshes the crew list with an empty argument and
                // moves focus to the client combo; the bool returned by Focus is not used.
                PopulateCrewList(string.Empty);
                bool result = clientCombo.Focus();
            }
            else
            {
                // Turning the client filter off empties the combo text first, so the reload below
                // runs with an empty filter, the same as no client.
                clientCombo.Text = string.Empty;
                clientCombo.Enabled = false;
                LoadSurveysAndCustomers(string.Empty);
            }
            SiteOneButton.BackColor = Color.Red;
            SiteTwoButton.BackColor = Color.Red;
        }

        /// <summary>
        /// This is driven by showArchivedCheck, not by a site checkbox. Turning it on reloads
        /// surveys and customers for whatever client text is in the combo at that moment.
        /// </summary>
        void SiteFilterCheckChanged(object sender, EventArgs e)
        {
            if (showArchivedCheck.Checked)
            {
                allClientsCheck.Checked = false;
                siteCombo.Enabled = true;
                LoadSurveysAndCustomers(clientCombo.Text);
            }
            else
            {
                // Turning it off clears and disables the site combo but does not reload the lists.
                siteCombo.Text = string.Empty;
                siteCombo.Enabled = false;
            }
            SiteOneButton.BackColor = Color.Red;
            SiteTwoButton.BackColor = Color.Red;
        }

        /// <summary>
        /// Empties the site combo's items and unchecks showArchivedCheck; ClearSiteFilter below
        /// does exactly the same.
        /// </summary>
        void ResetSiteFilter(object sender, EventArgs e)
        {
            siteCombo.Items.Clear();
            showArchivedCheck.Checked=false;
            SiteOneButton.BackColor = Color.Red;
            SiteTwoButton.BackColor = Color.Red;
        }

        void ClearSiteFilter(object sender, EventArgs e)
        {
            siteCombo.Items.Clear();
            showArchivedCheck.Checked = false;
            SiteOneButton.BackColor = Color.Red;
            SiteTwoButton.BackColor = Color.Red;
        }

        /// <summary>
        /// Rebuilds siteSurveys and allCustomers from FLXSites.ini on every call, so earlier
        /// entries are dropped rather than added to.
        /// </summary>
        void LoadSurveyData(object sender, EventArgs e)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, the document load does not fetch external DTDs or entities.
            doc.XmlResolver = null;
            allCustomers = new List<Customer>();
            siteSurveys = new List<SiteSurvey>();
            doc.Load(caldeRex.MyDocumentsFolder + @"\" + Application.ProductName + @"\FLXSites.ini");
            XmlNodeList surveyNodes = doc.SelectNodes(EmbeddedStrings.ReadPackedString(148806));
            // Each selected survey node must have all six child nodes, because InnerText is read
            // from each one with no null check.
            foreach (XmlNode surveyNode in surveyNodes)
            {
                SiteSurvey survey = new SiteSurvey();
                XmlNode startNode = surveyNode.SelectSingleNode(EmbeddedStrings.ReadPackedString(20069));
                XmlNode finishNode = surveyNode.SelectSingleNode(EmbeddedStrings.ReadPackedString(20285));
                XmlNode pathNode = surveyNode.SelectSingleNode(EmbeddedStrings.ReadPackedString(36651));
                XmlNode dateNode = surveyNode.SelectSingleNode(EmbeddedStrings.ReadPackedString(36983));
                XmlNode timeNode = surveyNode.SelectSingleNode(EmbeddedStrings.ReadPackedString(36992));
                XmlNode crewNode = surveyNode.SelectSingleNode(EmbeddedStrings.ReadPackedString(86325));
                survey.Start = startNode.InnerText;
                survey.Finish = finishNode.InnerText;
                survey.Path = pathNode.InnerText;
                survey.sDate = dateNode.InnerText;
                survey.sTime = timeNode.InnerText;
                survey.Crew = crewNode.InnerText;
                siteSurveys.Add(survey);
            }
            // Customers are read only when a client name has been typed or chosen. With an empty
            // combo, allCustomers stays as the new empty list and clientRecords keeps its earlier
            // value.
            if (clientCombo.Text != string.Empty)
            {
                XmlNodeList customerNodes = doc.SelectNodes(EmbeddedStrings.ReadPackedString(36625));
                foreach (XmlNode customerNode in customerNodes)
                {
                    Customer customer = new Customer();
                    XmlNode nameNode = customerNode.SelectSingleNode(EmbeddedStrings.ReadPackedString(36642));
                    XmlNode addressNode = customerNode.SelectSingleNode(EmbeddedStrings.ReadPackedString(36929));
                    // The same path selector as the survey path is used for the customer's child
                    // node.
                    XmlNode pathNode = customerNode.SelectSingleNode(EmbeddedStrings.ReadPackedString(36651));
                    customer.Name = nameNode.InnerText;
                    customer.Address = addressNode.InnerText;
                    customer.Path = pathNode.InnerText;
                    allCustomers.Add(customer);
                }
                // clientRecords keeps only the customers that the CheckCustomerName predicate
                // accepts.
                clientRecords = allCustomers.FindAll(CheckCustomerName);
            }
        }

        /// <summary>
        /// Opens the selected file from the folder stored in the selected tree node's Tag; for
        /// example, Tag "D:\Jobs\A" and item "r.doc" give "D:\Jobs\A\r.doc".
        /// </summary>
        void ShowSelectedFile(object sender, EventArgs e)
        {
            if (fileList.SelectedItem != null)
            {
                OpenInWord(siteTree.SelectedNode.Tag.ToString() + @"\" + fileList.SelectedItem.ToString());
            }
        }

        void DeleteSelectedFile(object sender, EventArgs e)
        {
            if (fileList.SelectedItem != null)
            {
                try
                {
                    PromptDialogs prompt = new PromptDialogs();
                    // Cancel leaves both the file and the list unchanged. Any other result deletes
                    // the file and then removes it from the list.
                    if (prompt.ShowConfirmDialog(cachedText50, cachedText51 + "\r\n" + fileList.SelectedItem.ToString(), cachedText46, cachedText47) == DialogResult.Cancel)
                    {
                        return;
                    }
                    // If File.Delete throws, the catch shows the message and the item stays in the
                    // list, so the list still matches the disk.
                    File.Delete(siteTree.SelectedNode.Tag.ToString() + @"\" + fileList.SelectedItem.ToString());
                    fileList.Items.Remove(fileList.SelectedItem);
                }
                catch (Exception er)
                {
                    MessageBox.Show(er.Message);
                }
            }
        }
        
        /// <summary>
        /// All three highlight handlers only set both site buttons to red, whether the control is
        /// entered, left or loaded.
        /// </summary>
        void HighlightButtonsOnEnter(object sender, EventArgs e)
        {
            SiteOneButton.BackColor = Color.Red;
            SiteTwoButton.BackColor = Color.Red;
        }

        void HighlightButtonsOnLeave(object sender, EventArgs e)
        {
            SiteOneButton.BackColor = Color.Red;
            SiteTwoButton.BackColor = Color.Red;
        }

        void HighlightButtonsOnLoad(object sender, EventArgs e)
        {
            SiteOneButton.BackColor = Color.Red;
            SiteTwoButton.BackColor = Color.Red;
        }
        
        /// <summary>
        /// Does nothing unless a tree node is selected. It updates both the live FLXSites.ini and
        /// the ^Original snapshot, then rebuilds the site reports from the snapshot; the refresh
        /// result is not checked.
        /// </summary>
        public void UpdateDB()
        {
            if (siteTree.SelectedNode != null)
            {
                UpdateJobStructureSite(caldeRex.MyDocumentsFolder + @"\" + Application.ProductName + @"\FLXSites.ini");
                UpdateJobStructureSite(caldeRex.MyDocumentsFolder + @"\" + Application.ProductName + @"\FLXSites^Original.ini");

                bool result = RefreshSiteReports(caldeRex.MyDocumentsFolder + @"\" + Application.ProductName + @"\FLXSites^Original.ini");
            }
        }

        /// <summary>
        /// Uses a save dialog as the rename prompt. It starts in the selected node's folder with
        /// the current name, minus its extension, already filled in.
        /// </summary>
        void RenameSelectedFile(object sender, EventArgs e)
        {
            if (fileList.SelectedIndex >= 0)
            {
                string Title = System.IO.Path.GetFileNameWithoutExtension(fileList.SelectedItem.ToString());
                string A = siteTree.SelectedNode.Tag.ToString() + @"\" + fileList.SelectedItem.ToString();
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.InitialDirectory = siteTree.SelectedNode.Tag.ToString();
                // The filter label is read from configStore, and the section name is built from a
                // packed string plus the current language value.
                string TitlePardo = configStore.ReadSetting(EmbeddedStrings.ReadPackedString(137) + caldeRex.CurrentLanguage.ToString(), "UserEditor", "BTN3");
                sfd.Filter = TitlePardo + "*.xls";
                // FilterIndex is 1-based, so 2 picks the second filter pair in the filter string.
                sfd.FilterIndex = 2;
                sfd.RestoreDirectory = true;
                sfd.AddExtension = true;
                sfd.FileName = Title;
                //
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    string FName = sfd.FileName;
                    try
                    {
                        // The move goes from the old full path to whatever path the dialog
                        // returns, which can be in another folder. File.Move throws if the target
                        // already exists, and the message box then shows the error.
                        File.Move(siteTree.SelectedNode.Tag.ToString() + @"\" + fileList.SelectedItem.ToString(), sfd.FileName);
                        // Only the file name is written back into the list item at the selected
                        // index, so a file moved to another folder still shows under the current
                        // node.
                        fileList.Items[fileList.SelectedIndex] = Path.GetFileName(sfd.FileName);
                    }
                    catch (Exception er)
                    {
                        DialogResult errorMessage = MessageBox.Show(er.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Reads P330Sites.ini line by line and writes the result to P330Sites.tmp, creating or
        /// overwriting it. The .ini file itself is not replaced here.
        /// </summary>
        void ConvertFileFormat(object sender, EventArgs e)
        {
            FileStream FS = new FileStream(caldeRex.MyDocumentsFolder + @"\" + Application.ProductName + @"\P330Sites.ini", FileMode.Open);
            FileStream FS2 = new FileStream(caldeRex.MyDocumentsFolder + @"\" + Application.ProductName + @"\P330Sites.tmp", FileMode.Create);
            //
            StreamWriter sw = new StreamWriter(FS2, Encoding.UTF8);
            StreamReader sr = new StreamReader(FS);
            try
            {
                string str;
                while (true)
                {
                    str = sr.ReadLine();
                    // Reading stops at the first empty line as well as at end of file, so any
                    // lines after a blank line are not copied.
                    if (string.IsNullOrEmpty(str)) break;
                    string[] S = str.Split(new char[] { '\t' });
                    // Only lines with a non-empty fourth tab field are rewritten; shorter lines are
                    // copied as they are.
                    if (S.Length > 3 && S[3] != string.Empty)
                    {
                        string sLine = S[0];
                        int xC = 0;
                        // Each field after the first gets a running counter prefix that starts at
                        // 0. For example, "A\tB\tC\tD" becomes "A\t0B\t1C\t2D".
                        for (int x = 1; x < S.Length; x++) { sLine = sLine + "\t" + xC.ToString() + S[x]; xC++; }
                        sw.WriteLine(sLine);
                    }
                    else sw.WriteLine(str);
                }
            }
            finally
            {
                // The readers and writers are closed in the finally block, so the .tmp file is
                // flushed even if a read or write throws.
                if (sr != null) sr.Close();
                if (FS != null) FS.Close();
                if (sw != null) sw.Close();
                if (FS2 != null) FS2.Close();
            }
        }

        void ImportFromFolder()
        {
            try
            {
                // Clears folderList before the dialog, so it is empty even if the user cancels.
                folderList.Clear();
                FolderBrowserDialog fbd = new FolderBrowserDialog();
                fbd.ShowNewFolderButton = false;
                // Starts at the last import folder saved in settings, with C:\ as the default and
                // as the fallback when that folder no longer exists.
                fbd.SelectedPath = configStore.ReadSetting("General", "IMPORTFOLDER", @"C:\");
                if (Directory.Exists(fbd.SelectedPath) == false)

                {	// Ensure path exists !!!
                    fbd.SelectedPath = @"C:\";
                }
                //
                fbd.Description = browseDescription;
                //
                DialogResult result = fbd.ShowDialog();
                //
                
                if (result == DialogResult.OK)
                {
                    // Which drive is that location on?  The import steps depend on the type of drive
                    //
                    DirectoryInfo DIfbd = new DirectoryInfo(fbd.SelectedPath);
                    //
                    if (fbd.SelectedPath.Equals(DIfbd.Root.ToString()))
                    {
                        // Importing a whole drive root is refused. This also makes sure DI.Parent
                        // is not null in the P330 survey branch below.
                        DialogResult dr = MessageBox.Show(cachedText49, cachedText14, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }

                    // A path that starts with the BaseFolder text is refused, so data is never
                    // imported from inside the folder it is copied into.
                    if (fbd.SelectedPath.IndexOf(caldeRex.BaseFolder) == 0)
                    {	// Same base again - avoid copying across itself!
                        DialogResult dr = MessageBox.Show(cachedText49, cachedText14, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }

                    // The chosen folder is saved before the import itself, so it is remembered
                    // even if the import later fails.
                    configStore.SaveSetting("General", "IMPORTFOLDER", fbd.SelectedPath);
                    caldeRex.ImportFolder = fbd.SelectedPath;
                    configStore.SaveSettings();
                    //
                    xmlUtilities.CreateJobStructure(fbd.SelectedPath, caldeRex.MyDocumentsFolder + @"\" + Application.ProductName + @"\FLXSites.ini");
                    //
                    ImportProcess.ImportType importType = DetermineImportType(caldeRex.MyDocumentsFolder + @"\" + Application.ProductName + @"\FLXSites.ini", fbd.SelectedPath);
                    // DetermineImportType inspects the job structure just written to FLXSites.ini
                    // together with the selected folder.
                    if (importType == ImportProcess.ImportType.INVALID)
                    {
                        DialogResult dr = MessageBox.Show(cachedText49, cachedText14, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                    if ((importType == ImportProcess.ImportType.MEDIA)
                        || (importType == ImportProcess.ImportType.P330JOB)
                        || (importType == ImportProcess.ImportType.P330SURVEY))
                    {
                        caldeRex.ImportFolder = fbd.SelectedPath;
                        configStore.SaveSettings();
                        // For a P330 survey, the user picks one survey folder but the importer
                        // gets its parent. For example, picking C:\Data\S1 imports from C:\Data
                        // with the second argument true.
                        if (importType == ImportProcess.ImportType.P330SURVEY)
                        {	// New import of P330 surveys...
                            DirectoryInfo DI = new DirectoryInfo(fbd.SelectedPath);
                            DirectoryInfo DIParent = DI.Parent;
                            //
                            if (DIParent.FullName.ToUpper() != @"C:\")
                            {
                                P330DataImporter p3 = new P330DataImporter(DIParent.FullName, true);
                                DialogResult dr3 = p3.ShowDialog();
                                p3.Dispose();
                            }
                            else
                            {
                                string message1 = string.Format("Invalid folder \r\n\r\n{0} : {1} \r\n\r\nDo not select this survey, only the parent folder with sub-folders", fbd.SelectedPath, DIfbd.Name);
                                DialogResult dq1 = MessageBox.Show(message1, cachedText14, MessageBoxButtons.OK,
                                    MessageBoxIcon.Exclamation);
                                return;
                            }
                        }
                        else
                        {
                            P330DataImporter p3 = new P330DataImporter(fbd.SelectedPath, false);
                            DialogResult dr3 = p3.ShowDialog();
                            p3.Dispose();
                        }
                    }
                    else
                    {
                        DIfbd = new DirectoryInfo(fbd.SelectedPath);
                        // UNC paths (starting with \\) get no DriveInfo, so the removable-drive
                        // steps are skipped for network shares.
                        DriveInfo di = fbd.SelectedPath.StartsWith(@"\\") ? null : new DriveInfo(DIfbd.Root.ToString());
                        //
                        if (di != null && di.DriveType == DriveType.Removable)
                        {
                            // On a removable drive, Users.xml is removed from the source folder
                            // before ImportForm runs.
                            xmlUtilities.delDirFile(fbd.SelectedPath, @"Users.xml");
                        }
                        //
                        ImportForm fImp = new ImportForm(fbd.SelectedPath, BaseFolder, importType, false);
                        fImp.StartPosition = FormStartPosition.CenterParent;
                        DialogResult dialogResult = fImp.ShowDialog();
                        //
                        // 09/05/2022 : New routine - cleanup, remove all sites and phantom clients and users
                        //
                        if (di != null && di.DriveType == DriveType.Removable)
                        {
                            // After a JOB or CLIENT import from a removable drive, ImportDelete
                            // gets the client list collected by ImportForm.
                            if ((importType == ImportProcess.ImportType.JOB) || (importType == ImportProcess.ImportType.CLIENT))
                            {

                                List<string> XMLFilesToCheck = fImp.ClientList;
                                ImportDelete fDel = new ImportDelete(fImp.ClientList);
                                fDel.ShowDialog();
                                fDel.Dispose();
                            }
                        }
                    }
                    //
                    // Force the tree to be re-drawn
                    folderList.Clear();
                    RefreshJobTree();
                    siteTree.SelectedNode = null;
                    //
                }
                fbd.Dispose();
            }
            catch (Exception ex)
            {
                // Any exception is shown with its source and also appended to ExceptionLogFile.txt
                // through caldeRex.
                string messageString1 = ex.ToString() + "\r\n" + ex.Source.ToString();
                //
                DialogResult dr1 = MessageBox.Show(messageString1, "Import Exception, SiteSelect.cs=>" + ex);
                caldeRex.AppendToExceptionFile(@"ExceptionLogFile.txt", ex);
            }
        }
       
        /// <summary>
        /// Rebuilds the job structure from BaseFolder, then shows either the filtered tree or the
        /// full tree.
        /// </summary>
        void RefreshJobTree()
        {
            xmlUtilities.CreateJobStructure(BaseFolder);
            //            
            if (filterCheckBox.Checked == true)
            {
                ApplyFilter();
            }
            else
            {
                // On the unfiltered path the tree is loaded from FLXSites.ini, and then
                // FLXSites^Original.ini is replaced with a fresh copy of it. The filtered path
                // leaves the snapshot as it was.
                LoadSiteTree(caldeRex.MyDocumentsFolder + @"\" + Application.ProductName + @"\FLXSites.ini");
                if (System.IO.File.Exists(caldeRex.MyDocumentsFolder + @"\" + Application.ProductName + @"\FLXSites^Original.ini"))
                {
                    System.IO.File.Delete(caldeRex.MyDocumentsFolder + @"\" + Application.ProductName + @"\FLXSites^Original.ini");
                }
                System.IO.File.Copy(caldeRex.MyDocumentsFolder + @"\" + Application.ProductName +
                                                        @"\FLXSites.ini",
                                                caldeRex.MyDocumentsFolder + @"\" + Application.ProductName +
                                                        @"\FLXSites^Original.ini", true);
                // Selects the "all" radio option so that it matches the unfiltered tree just
                // loaded.
                allRadio.Checked = true;
            }
            // No node is selected after the reload, so both add buttons are disabled and the file
            // list is emptied until the user picks a node.
            addReportButton.Enabled = false;
            addSiteButton.Enabled = false;
            fileList.Items.Clear();
        }
    }
}
