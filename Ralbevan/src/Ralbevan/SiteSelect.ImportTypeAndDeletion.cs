/*
 * Classifies an import folder and deletes jobs and surveys from both disk and the XML indexes, as
 * part of the site-selection form. DetermineImportType sorts a folder into an ImportType by its
 * files, its subfolder layout and the schema's question groups; the two structure checks handle
 * the layouts that the schema alone does not settle. Deleting a job or survey follows one order:
 * the folder goes first, then its entry in SiteIndex.xml and in VideoIndex.xml, and the tree node
 * goes last. Each XML helper loads a fresh document into the shared clientXmlDocument field and
 * saves it back to the same file.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Drawing;

namespace Ralbevan
{
	public partial class SiteSelect : System.Windows.Forms.Form
	{
		// The sub-type of the selected folder
		private ImportProcess.ImportType DetermineImportType(string SchemaName, string TestDir)
		{
			// This routine performs the checks for the various structures and
			// indicates the filemode being imported
			DirectoryInfo dirTest = new DirectoryInfo(TestDir);
			// Does folder have media files
			FileInfo[] thumb = dirTest.GetFiles("*.tmb");
			FileInfo[] media = dirTest.GetFiles("*.htm");
			DirectoryInfo[] dirList = dirTest.GetDirectories();

			// A folder counts as MEDIA only when it holds .tmb or .htm files and has no subfolders
			// at all. With any subfolder present, the checks below decide.
			if (thumb.Length > 0 || media.Length > 0)
			{
				if (dirList.Length == 0)
				{
					return ImportProcess.ImportType.MEDIA;
				}
			}

			XmlDocument myXml = new XmlDocument();
			// With no resolver, the loader does not fetch external DTDs or entities that the
			// schema references.
			myXml.XmlResolver = null;
			// The schema is loaded before the client.xml test, so a schema that fails to load
			// throws even for client folders.
			myXml.Load(SchemaName);
			// Only the number of matches is used. Exactly one Comment or DropDown group is
			// ambiguous, zero means the folder is not a plain job, and two or more mean JOB.
			XmlNodeList myNodeList = myXml.SelectNodes("/Schema/QuestionGroup[(SQLType='Comment') or (SQLType='DropDown')]");

			// Does folder contain client file
			if (File.Exists(TestDir + "\\client.xml"))
			{
				// Is this being converted by P330I
				if (File.Exists(TestDir + "\\P330SurveyData.xml"))
				{
					// A client.xml found next to P330SurveyData.xml is refused, not imported as
					// CLIENT.
					return ImportProcess.ImportType.INVALID;
				}
				else
				{
					return ImportProcess.ImportType.CLIENT;
				}
			}
			else if (myNodeList.Count > 0)
			{
				if (myNodeList.Count == 1)
				{
					// Job being converted by P330I would return 1 node as well as Alpha Job
					if (HasP330SurveyStructure(TestDir))
					{
						return ImportProcess.ImportType.P330SURVEY;
					}
					else
					{
						return ImportProcess.ImportType.JOB;
					}
				}
				else
				{
					return ImportProcess.ImportType.JOB;
				}
			}
			else
			{
				// With no matching groups, only the job layout checked in HasP330JobStructure can
				// save the folder from INVALID.
				if (HasP330JobStructure(TestDir))
				{
					return ImportProcess.ImportType.P330JOB;
				}
				else
				{
					return ImportProcess.ImportType.INVALID;
				}
			}
		}

		// Check for P330 structure - check if import folder has survey subfolders with tech, customer and surveydata sub-subfolders in each
		private bool HasP330JobStructure(string TestDir)
		{
			DirectoryInfo dirTest = new DirectoryInfo(TestDir);

			dirTest.GetFiles();
			DirectoryInfo[] folderList = dirTest.GetDirectories();
			bool found = false;

			// GetUpperBound(0) is -1 for an empty array, so this branch runs only when there is at
			// least one subfolder.
			if (folderList.GetUpperBound(0) >= 0)
			{
				foreach (DirectoryInfo surveyFolder in folderList)
				{
					DirectoryInfo[] tmpList = surveyFolder.GetDirectories();
					bool fldrTech = false;
					bool fldrCustomer = false;
					bool fldrSurvey = false;

					// Each survey folder starts with fresh flags, so all three names must appear
					// under the same folder. One qualifying folder sets found, and later folders
					// cannot clear it. Names are compared case-sensitively.
					foreach (DirectoryInfo tmpFldr in tmpList)
					{
						if (tmpFldr.Name == "customer")
						{
							fldrCustomer = true;
						}
						if (tmpFldr.Name == "surveydata")
						{
							fldrSurvey = true;
						}
						if (tmpFldr.Name == "tech")
						{
							fldrTech = true;
						}
						if (fldrCustomer == true && fldrSurvey == true && fldrTech == true)
						{
							found = true;
						}
					}
				}
				return found;
			}
			return found;
		}

		// Check for P330 structure - check if test folder has customer, surveydata and tech sub-folders
		private bool HasP330SurveyStructure(string TestDir)
		{
			DirectoryInfo dirTest = new DirectoryInfo(TestDir);
			FileInfo[] fileList = dirTest.GetFiles();
			DirectoryInfo[] folderList = dirTest.GetDirectories();

			bool fldrTech = false;
			bool fldrCustomer = false;
			bool fldrSurvey = false;

			// Unlike the job check, this looks at TestDir's own subfolders. It needs "customer",
			// "surveydata" and "tech" all present, compared case-sensitively, and ignores any
			// other folders.
			foreach (DirectoryInfo surveyFolder in folderList)
			{
				if (surveyFolder.Name == "customer")
				{
					fldrCustomer = true;
				}
				if (surveyFolder.Name == "surveydata")
				{
					fldrSurvey = true;
				}
				if (surveyFolder.Name == "tech")
				{
					fldrTech = true;
				}
			}
			if (fldrCustomer == true && fldrSurvey == true && fldrTech == true)
			{
				return true;
			}
			return false;
		}

		private void DeleteSelectedSurvey()
		{
			if (siteTree.SelectedNode != null) {
				List<SiteSurvey> lstSurveys = new List<SiteSurvey>();
				// LoadSurveys fills lstSurveys for the selected node's folder. A folder with no
				// surveys is deleted with no prompt.
				bool iSurveys = LoadSurveys(siteTree.SelectedNode.Tag.ToString(), ref lstSurveys);
				if (lstSurveys.Count == 0) {
					// The tree node is removed last because RemoveSurveyNodeFromXml reads its
					// Text, Tag and Parent.
					JobFileHelper.delDir(siteTree.SelectedNode.Tag.ToString());
					RemoveSurveyNodeFromXml(siteTree.SelectedNode, (AppSettings.MyDocumentsFolder + @"\" + Application.ProductName + @"\SiteIndex.xml"));
					RemoveSurveyNodeFromXml(siteTree.SelectedNode, (AppSettings.MyDocumentsFolder + @"\" + Application.ProductName + @"\VideoIndex.xml"));
					siteTree.SelectedNode.Remove();
				} else {
					string strSurveys = "";
					for (int i = 0; i < lstSurveys.Count; i++) {
						try {
							SiteSurvey _item = lstSurveys[i];
							// sDate is taken as year-month-day. A missing part, a non-numeric
							// part, a value beyond Int16, or an impossible date throws, and the
							// catch writes the raw sDate instead of the long date.
							string[] dtSurveys = _item.sDate.Split(new char[] { '-' });
							DateTime dtNodeDateTime = new DateTime(Convert.ToInt16(dtSurveys[0]), Convert.ToInt16(dtSurveys[1]), Convert.ToInt16(dtSurveys[2]));
							TreeNode nodSurveyPoints = new TreeNode();
							strSurveys = strSurveys + "\n" + "Survey starting at " + lstSurveys[i].Start + " and finishing at " + lstSurveys[i].Finish + ", on " + dtNodeDateTime.Date.ToLongDateString() + ", at " + lstSurveys[i].sTime + "\n";
						} catch {
							strSurveys = strSurveys + "\n" + "Survey starting at " + lstSurveys[i].Start + " and finishing at " + lstSurveys[i].Finish + ", on " + lstSurveys[i].sDate + ", at " + lstSurveys[i].sTime + "\n";
						}
					}
					// Button2 makes "No" the default, so pressing Enter keeps the data. Deletion
					// runs only on an explicit Yes.
					if (MessageBox.Show(cachedText23 + siteTree.SelectedNode.Text.ToString() + " on Location " + cachedText25 + "\n" + "\n" + strSurveys + "\n" + cachedText21 + ", " + cachedText45, cachedText24, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes) {
						JobFileHelper.delDir(siteTree.SelectedNode.Tag.ToString());
						RemoveSurveyNodeFromXml(siteTree.SelectedNode, (AppSettings.MyDocumentsFolder + @"\" + Application.ProductName + @"\SiteIndex.xml"));
						RemoveSurveyNodeFromXml(siteTree.SelectedNode, (AppSettings.MyDocumentsFolder + @"\" + Application.ProductName + @"\VideoIndex.xml"));
						siteTree.SelectedNode.Remove();
					}
				}
				// This runs whether the survey was deleted or the user declined.
				SetNavigationState(1);
			}
		}

		private void OnDeleteSurveyClick(object sender, EventArgs e)
		{
			DeleteSelectedSurvey();
		}

		// Delete the selected Job folder along with its entries in the XML indexes
		private void DeleteSelectedJob()
		{
			if (siteTree.SelectedNode != null) {
				// A job with no child nodes is deleted with no prompt. Otherwise the warning lists
				// each child and the number of surveys LoadSurveys finds in it.
				if (siteTree.SelectedNode.Nodes.Count == 0) {
					JobFileHelper.delDir(siteTree.SelectedNode.Tag.ToString());
					RemoveJobNodeFromXml(siteTree.SelectedNode, (AppSettings.MyDocumentsFolder + @"\" + Application.ProductName + @"\SiteIndex.xml"));
					RemoveJobNodeFromXml(siteTree.SelectedNode, (AppSettings.MyDocumentsFolder + @"\" + Application.ProductName + @"\VideoIndex.xml"));
					siteTree.SelectedNode.Remove();
				} else {
					string strSurveys = "";

					foreach (object objNode in siteTree.SelectedNode.Nodes) {
						TreeNode objSubNode = (TreeNode)objNode;
						strSurveys = strSurveys + "\n" + objSubNode.Text;

						List<SiteSurvey> lstSurveys = new List<SiteSurvey>();
						LoadSurveys(objSubNode.Tag.ToString(), ref lstSurveys);
						strSurveys = strSurveys + " has " + lstSurveys.Count.ToString() + " " + tempFolderValue + "\n";
					}
		
					if (MessageBox.Show(cachedText19 + siteTree.SelectedNode.Text + "' on Location '" + cachedText20 + "\n" + "\n" + strSurveys + "\n" + cachedText21 + ", " + cachedText45, cachedText22, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes) {


						// This is the same order as in the no-children branch: the directory, then
						// both indexes, then the tree node the lookups depend on.
						JobFileHelper.delDir(siteTree.SelectedNode.Tag.ToString());
						RemoveJobNodeFromXml(siteTree.SelectedNode, (AppSettings.MyDocumentsFolder + @"\" + Application.ProductName + @"\SiteIndex.xml"));
						RemoveJobNodeFromXml(siteTree.SelectedNode, (AppSettings.MyDocumentsFolder + @"\" + Application.ProductName + @"\VideoIndex.xml"));
						siteTree.SelectedNode.Remove();
					}
				}

				// After the removal, the navigation state depends on whether the tree still
				// reports a selected node.
				if (siteTree.SelectedNode != null) {
					SetNavigationState(1);
				} else {
					SetNavigationState(0);
				}
			}
				
		}

		private void OnDeleteJobClick(object sender, EventArgs e)
		{
			DeleteSelectedJob();
		}

		// Delete the Xml node associated with a Job
		private void RemoveJobNodeFromXml(TreeNode objNode, string strFileName)
		{
			clientXmlDocument = new XmlDocument();
			clientXmlDocument.Load(strFileName);

			// The Location entry must carry both the node's name and tag;
			// values go through WrapXPathString so quotes in names cannot break the query.
			string strXPath = string.Format("/SurveySites/Location[LocationName = {0} and LocationTag = {1}]",
			JobFileHelper.WrapXPathString(objNode.Text.ToString()),
			JobFileHelper.WrapXPathString(objNode.Tag.ToString()));

			// Only the first Location matching both name and tag is removed.
			XmlNode objReference = clientXmlDocument.SelectSingleNode(strXPath);

			if (objReference != null) {
				// RemoveAll clears the node's children and attributes before it is detached from
				// its parent. The file is saved only when a match was found.
				objReference.RemoveAll();
				XmlNode objNewNode = objReference.ParentNode.RemoveChild(objReference);
				clientXmlDocument.Save(strFileName);
			}
		}

		// Delete the Xml node associated with a Survey
		private void RemoveSurveyNodeFromXml(TreeNode objNode, string strFileName)
		{
			TreeNode objParentNode = objNode.Parent;

			clientXmlDocument = new XmlDocument();
			clientXmlDocument.Load(strFileName);

			// Get the Site Location
			string strXPath = string.Format("/SurveySites/Location[LocationTag = {0} and LocationName = {1}]",
			JobFileHelper.WrapXPathString(objParentNode.Tag.ToString()),
			JobFileHelper.WrapXPathString(objParentNode.Text.ToString()));

			XmlNode objLocationReference = clientXmlDocument.SelectSingleNode(strXPath);

			// Get the Folder node containing the sites 
			strXPath = string.Format("/SurveySites/Location[LocationName = {0}]/Folder[FolderName = {0} and FolderTag = {1}]",
			JobFileHelper.WrapXPathString(objNode.Text.ToString()),
			JobFileHelper.WrapXPathString(objNode.Tag.ToString()));

			XmlNode objReference = clientXmlDocument.SelectSingleNode(strXPath);

			if (objReference != null) {
				objReference.RemoveAll();
				XmlNode objNewNode = objReference.ParentNode.RemoveChild(objReference);
			}

			// Unlike RemoveJobNodeFromXml, the file is saved even when no Folder matched.
			clientXmlDocument.Save(strFileName);
		}

		// Delete the Xml node whose tag matches the node's tag
		private void RemoveNodeByTag(TreeNode objNode, string strFileName)
		{
			clientXmlDocument = new XmlDocument();
			clientXmlDocument.Load(strFileName);

			// The XPath pattern comes from the packed string table and takes one argument, the
			// quoted tag.
			string strXPath = string.Format(StringTable.EmbeddedStrings.ReadPackedString(138271),
				JobFileHelper.WrapXPathString(objNode.Tag.ToString()));

			XmlNode objReference = clientXmlDocument.SelectSingleNode(strXPath);

			if (objReference != null) {
				objReference.RemoveAll();
				XmlNode objNewNode = objReference.ParentNode.RemoveChild(objReference);
			}

			// The file is rewritten whether or not a node was removed.
			clientXmlDocument.Save(strFileName);
		}

		// Delete the Xml node whose tag matches the given survey tag
		public void DeleteXmlDBsurvey(string SelectedNode, string FileName)
		{
			clientXmlDocument = new XmlDocument();
			clientXmlDocument.Load(FileName);

			string strXPath = string.Format(StringTable.EmbeddedStrings.ReadPackedString(138271),
				JobFileHelper.WrapXPathString(SelectedNode));

			XmlNode objReference = clientXmlDocument.SelectSingleNode(strXPath);

			if (objReference != null) {
				objReference.RemoveAll();
				XmlNode objNewNode = objReference.ParentNode.RemoveChild(objReference);
			}

			clientXmlDocument.Save(FileName);
		}

		// Deletion of all video files for a Site within XML Database
		private void RemoveSurveysFromXml(TreeNode objNode, string strFileName)
		{
			TreeNode objParentNode = objNode.Parent;

			clientXmlDocument = new XmlDocument();
			clientXmlDocument.Load(strFileName);

			string strXPath = string.Format("/SurveySites/Location[LocationTag = {0} and LocationName = {1}]",
				JobFileHelper.WrapXPathString(objParentNode.Tag.ToString()),
				JobFileHelper.WrapXPathString(objParentNode.Text.ToString()));

			XmlNode objLocationReference = clientXmlDocument.SelectSingleNode(strXPath);

			strXPath = string.Format("/SurveySites/Location[LocationName = {0}]/Folder[FolderName = {0} and FolderTag = {1}]",
				JobFileHelper.WrapXPathString(objNode.Text.ToString()),
				JobFileHelper.WrapXPathString(objNode.Tag.ToString()));

			XmlNode objReference = clientXmlDocument.SelectSingleNode(strXPath);

			// Only the file entries under surveydata are removed; the Folder node itself stays.
			// AppendDirectoryReports then receives the folder path from the node's tag and this
			// Folder node before the document is saved.
			if (objReference != null) {
				strXPath = string.Format("surveydata/file");
				XmlNodeList myNodeList = objReference.SelectNodes(strXPath);
				XmlNode myNode;

				foreach (XmlNode myTempNode in myNodeList) {
					myNode = myTempNode;
					XmlNode objNewNode = myNode.ParentNode.RemoveChild(myNode);
				}
				AppendDirectoryReports(objNode.Tag.ToString(), objReference);
			}

			clientXmlDocument.Save(strFileName);
		}

		// Clear the value so the list is reset when a new folder is added
		public void ResetPage()
		{
			// Both "all" options are checked again, so the next folder starts unfiltered.
			fileList.Items.Clear();
			allRadio.Checked = true;
			allClientsCheck.Checked = true;
		}

		private void OnCreateNewJobClick(object sender, EventArgs e)
		{
			string val = string.Empty;

			// Open the screen to type the name of the new entry
			DialogResult result = InputBox(draftPath, archivePath, ref val);

			// Continue only if OK button was clicked
			if (result == DialogResult.OK) {
				string strNewName = val;

				// Has the folder already been created
				if (Directory.Exists(BaseFolder + @"\" + strNewName)) {
					// A name clash stops here, before anything is created on disk.
					string pMsg = string.Format("A Folder with the name {0} already exists on {1} ...\r\r.Please select a different name", importPath, (BaseFolder + @"\" + strNewName));
					DialogResult pResult = MessageBox.Show(pMsg, exportPath, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}

				// Create the new folder along with a template file
				Directory.CreateDirectory(BaseFolder + @"\" + strNewName);
				// The overwrite flag is true, but the folder was just created, so no earlier
				// VelravexData.xml can be lost here.
				File.Copy(TemplateFolder + @"\FlexisiteData1.xml", BaseFolder + @"\" + strNewName + @"\FlexisiteData.xml", true);

				// Change the Site Type and the comments of the new site
				EditXML EditSite = new EditXML(BaseFolder + @"\" + strNewName + @"\FlexisiteData.xml", "Folder", "folder", strNewName);
				DialogResult b = EditSite.ShowDialog();

				// If the user does not confirm the edit, the file is deleted first so that
				// Directory.Delete, which is not recursive here, finds the folder empty.
				if (!EditSite.EditResult) {
					// The default has not been changed .. delete folder
					File.Delete(BaseFolder + @"\" + strNewName + @"\FlexisiteData.xml");
					Directory.Delete(BaseFolder + @"\" + strNewName);
				} else {
					// Rebuild Subdirectories
					JobFileHelper.CreateJobStructure(BaseFolder);

					bool a = LoadSiteTree(AppSettings.MyDocumentsFolder + @"\" + Application.ProductName + @"\VideoIndex.xml");

					// Enable / Disable necessary buttons
					addReportButton.Enabled = false;
					addSiteButton.Enabled = false;
				}

			}

		}

		/// <summary>
		/// Locks the date range and marks both site buttons red. LockEditControlsAlt and
		/// LockEditControlsOnRefresh do exactly the same, so they can be wired to separate events.
		/// </summary>
		private void LockEditControls(object sender, EventArgs e)
		{
			FromDatePicker.Enabled = false;
			ToDatePicker.Enabled = false;
			SiteOneButton.BackColor = Color.Red;
			SiteTwoButton.BackColor = Color.Red;
		}

		private void LockEditControlsAlt(object sender, EventArgs e)
		{
			FromDatePicker.Enabled = false;
			ToDatePicker.Enabled = false;
			SiteOneButton.BackColor = Color.Red;
			SiteTwoButton.BackColor = Color.Red;
		}

		private void LockEditControlsOnRefresh(object sender, EventArgs e)
		{
			FromDatePicker.Enabled = false;
			ToDatePicker.Enabled = false;
			SiteOneButton.BackColor = Color.Red;
			SiteTwoButton.BackColor = Color.Red;
		}
	}
}
