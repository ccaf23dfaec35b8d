/*
 * Manages the survey tree of the site selection form: deleting a survey node and its folder,
 * finding or selecting nodes by their Tag path, and routing menu, toolbar, scroll, filter, link
 * and key events. The survey loaders build SurveyList from a folder's subfolders, taking it from
 * the index file only when every index line matches a survey folder and the counts agree, and
 * otherwise rebuilding it from the folders themselves. SaveSurveyIndex then writes one key line
 * per survey, in the same Start/Finish/Date/Time form that LoadSurveys compares against. Deleting,
 * filtering and loading all use the node Tag as a folder path.
 */
#region using clause

using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Diagnostics;
using System.Management;
using System.DirectoryServices;
using System.Security.Principal;
using System.Drawing.Imaging;
using Support;

#endregion

namespace Ralbevan
{
	/// <summary>
	/// Summary description for SiteSelect.
	/// </summary>
	public partial class SiteSelect : Form
	{
		#region Do Delete Survey

		/// <summary>
		/// Asks for confirmation twice: Cancel on the first dialog stops at once, and only Yes on
		/// the second deletes. The selected node's Tag is the survey folder path that gets removed.
		/// </summary>
		private void DeleteSurvey2()
		{
			PromptDialogs Prompt = new PromptDialogs();
			if (Prompt.ShowConfirmDialog(cachedText50, cachedText55 + EmbeddedStrings.ReadPackedString(79284) + siteTree.SelectedNode.Text,
				cachedText46, cachedText47) == DialogResult.Cancel)
				return;

			if (MessageBox.Show(cachedText26+EmbeddedStrings.ReadPackedString(66315)+siteTree.SelectedNode.Text+ "\""+cachedText45, cachedText27, 
				MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button2)==DialogResult.Yes)
			{
				xmlUtilities.delDir(siteTree.SelectedNode.Tag.ToString());
				TreeNode ParentNode = siteTree.SelectedNode.Parent;
				// The sibling count is taken before the node is removed, so a value of 1 means
				// this survey is the last child of its parent.
				int cnt = ParentNode.GetNodeCount(false);
				if (cnt == 1)
				{
					// delete the index file if this is the only node left!
					if (File.Exists(siteTree.SelectedNode.Tag.ToString() + SiteSelectRes.SiteSelect_Q90))
						File.Delete(siteTree.SelectedNode.Tag.ToString() + SiteSelectRes.SiteSelect_Q90);
				}

				// Both calls receive the selected node while it is still in the tree, because it
				// is only detached afterwards.
				RemoveNodeByTag(siteTree.SelectedNode, caldeRex.MyDocumentsFolder + SiteSelectRes.SiteSelect_Q4 + Application.ProductName+SiteSelectRes.SiteSelect_Q2);
				RemoveNodeByTag(siteTree.SelectedNode, caldeRex.MyDocumentsFolder + SiteSelectRes.SiteSelect_Q4 + Application.ProductName+SiteSelectRes.SiteSelect_Q6);
				siteTree.SelectedNode.Remove();
				// Once the last child is gone, the filter is applied again when filtering is on,
				// so the filtered tree is rebuilt.
				if (cnt == 1)
				{
					if (filterCheckBox.Checked)
						ApplyFilter();
				}
			}
		}
		#endregion
		#region Search For Tag Text

		/// <summary>
		/// Walks the whole tree depth-first and compares each node's Tag text with SearchTag; it
		/// returns null when nothing matches.
		/// </summary>
		private TreeNode FindNodeByTag(TreeNodeCollection nodes, string SearchTag)
		{
			TreeNode retVal = null;

			bool Found = false;
			foreach(TreeNode node in nodes)
			{
				if (node.Tag.ToString() == SearchTag)
				{
					Found = true;
					retVal = node;
				}
				// Searching inside a node that matched is skipped. After a miss, retVal is
				// replaced with the subtree result only when that result is not null.
				if (!Found)
				{
					TreeNode subResult = FindNodeByTag(node.Nodes, SearchTag);
					if (subResult != null) retVal = subResult;
				}
			}
			return retVal;
		}

		/// <summary>
		/// Goes through the top-level nodes only until a match is found. SearchDone stays true
		/// while the search is still running and becomes false once a node has been selected.
		/// </summary>
		public void SelectByTag(string searchtext)
		{
			bool SearchDone = true;
			TreeNodeCollection nodes = siteTree.Nodes;
			foreach(TreeNode node in nodes)
			{
				if (!SearchDone)
					break;
				
				SelectNodeByTagRecursive(node, searchtext, ref SearchDone);
			}
		}

		/// <summary>
		/// Compares only the children of parentNode, so top-level nodes are never matched
		/// themselves. When a match is found, the node is selected and the search stops at every
		/// level of the recursion.
		/// </summary>
		private void SelectNodeByTagRecursive(TreeNode parentNode, string searchtext, ref bool SearchDone)
		{
			foreach (TreeNode node in parentNode.Nodes)
			{
				if (node.Tag.ToString() == searchtext)
				{
					siteTree.SelectedNode = node;
					SearchDone = false;
				}
				if (!SearchDone) break;
				SelectNodeByTagRecursive(node, searchtext, ref SearchDone);
			}
		}
		#endregion
		#region Delete Survey From Survey Table

		/// <summary>
		/// Uses the index file only when it can be checked against the folders. Example: with 3
		/// subfolders and 3 index lines that all match, found is 3 and equals the folder count, so
		/// the index is used; with a fourth folder the counts differ and the list is rebuilt from
		/// the folders. In every case the index is rewritten afterwards.
		/// </summary>
		private void LoadSurveys(string RefFile)
		{
			bool reclaimMemNeeded = false;
			string dFile = string.Empty;

			if (File.Exists(RefFile + SiteSelectRes.SiteSelect_Q90))
			{
				DirectoryInfo di = new DirectoryInfo(RefFile);
				DirectoryInfo[] DubDir = di.GetDirectories();
				
				// read a line of text from the dubs file
				TextReader tr = new StreamReader(RefFile + SiteSelectRes.SiteSelect_Q90);
				int found = 0;
				while (true)
				{
					string dubline = tr.ReadLine();
					if (dubline == null) break;
					
					SiteViewer.SiteSurvey dsi = new SiteViewer.SiteSurvey();
					bool saveFound = false;
					string s;

					// for each dub read the site details
					foreach (DirectoryInfo siteFile in DubDir)
					{
						// A line counts as found when any subfolder's survey file gives the same
						// key string; a subfolder with no survey file ends the scan and forces a
						// rebuild.
						dFile = siteFile.FullName + SiteSelectRes.SiteSelect_Q8;
						
						if (!File.Exists(dFile))
						{
							// file has been deleted
							reclaimMemNeeded = true;
							break;
						}
						dsi.Start = xmlUtilities.Read(dFile, SiteViewerRes.SiteSurvey_Q8, SiteViewerRes.Settings_Q109); 
						dsi.Finish = xmlUtilities.Read(dFile, SiteViewerRes.SiteSurvey_Q8, SiteViewerRes.Settings_Q45);
						dsi.Date = xmlUtilities.Read(dFile, SiteViewerRes.SiteSurvey_Q8, SiteSelectRes.SiteSelect_Q16);
						dsi.Time = xmlUtilities.Read(dFile, SiteViewerRes.SiteSurvey_Q8, LoaderRes.Loader_Q0);

						s = dsi.Start + SiteSelectRes.SiteSelect_Q18 + dsi.Finish + SiteSelectRes.SiteSelect_Q20 + dsi.Date + SiteSelectRes.SiteSelect_Q20 + dsi.Time;
						
						if (dubline == s)
						{
							saveFound = true;
							break;
						}
					}
					if (saveFound)
					{
						found++;
					}
					else
					{
						// An index line with no matching folder means the index is stale.
						reclaimMemNeeded = true;
					}
				}
				tr.Close();
				
				if (reclaimMemNeeded)
				{
					LoadSurveysFromFolders(RefFile);
				}
				else
				{
					DirectoryInfo dii = new DirectoryInfo(RefFile);
					DirectoryInfo[] diii = dii.GetDirectories();
					if (diii.Length == found)
					{
						LoadSurveysFromIndex(RefFile);
					}
					else
					{
						LoadSurveysFromFolders(RefFile);
					}
				}
			}
			else
			{
				LoadSurveysFromFolders(RefFile);
			}
			SaveSurveyIndex();
		}
		/// <summary>
		/// Rebuilds SurveyList from scratch, one entry per subfolder that holds a survey file, in
		/// the order GetDirectories returns them.
		/// </summary>
		private void LoadSurveysFromFolders(string RefFile)
		{
			SurveyList = new List<SiteViewer.SiteSurvey>();
			// si is used without new, so SiteSurvey must be a value type; each Add stores a copy,
			// which lets the same local be reused for every folder.
			SiteViewer.SiteSurvey si;
			
			string s;

			DirectoryInfo di2 = new DirectoryInfo(RefFile);
			DirectoryInfo[] DubDir2 = di2.GetDirectories();
			
			for (int i = 0; i <= DubDir2.GetUpperBound(0); i++)
			{
				s = DubDir2[i].FullName + SiteSelectRes.SiteSelect_Q8;
				
				if (File.Exists(s))
				{
					try
					{
						si.Start = xmlUtilities.Read(s, SiteViewerRes.SiteSurvey_Q8, SiteViewerRes.Settings_Q109); 
						si.Finish = xmlUtilities.Read(s, SiteViewerRes.SiteSurvey_Q8, SiteViewerRes.Settings_Q45);
						si.Path = DubDir2[i].FullName;
						si.Date = xmlUtilities.Read(s, SiteViewerRes.SiteSurvey_Q8, SiteSelectRes.SiteSelect_Q16);
						si.Time = xmlUtilities.Read(s, SiteViewerRes.SiteSurvey_Q8, LoaderRes.Loader_Q0);
						
						SurveyList.Add(si);
					}
					catch
					{
						// A file that cannot be read is reported by its path and then skipped. The
						// dialog result is not used, so the loop carries on either way.
						DialogResult res = MessageBox.Show(s,SiteSelectRes.SiteSelect_Q22,MessageBoxButtons.OKCancel,MessageBoxIcon.Error);
					}
				}
			}
		}
		/// <summary>
		/// Builds SurveyList in index-line order by finding, for each line, the folder whose key
		/// matches. A line that matches no folder adds nothing.
		/// </summary>
		private void LoadSurveysFromIndex(string RefFile)
		{
			SurveyList = new List<SiteViewer.SiteSurvey>();
			SiteViewer.SiteSurvey si;
			
			string s, line;

			TextReader tr = new StreamReader(RefFile + SiteSelectRes.SiteSelect_Q90);
			DirectoryInfo di = new DirectoryInfo(RefFile);
			DirectoryInfo[] DubDir = di.GetDirectories();
			while (true)
			{
				line = tr.ReadLine();
				if (line == null) break;
				
				si = new SiteViewer.SiteSurvey();

				foreach (DirectoryInfo siteFile in DubDir)
				{
					s = siteFile.FullName + SiteSelectRes.SiteSelect_Q8;
				
					// Stops scanning folders for this line as soon as a subfolder lacks its survey
					// file.
					if (!File.Exists(s)) break; // file deleted!!!
			
						si.Start = xmlUtilities.Read(s, SiteViewerRes.SiteSurvey_Q8, SiteViewerRes.Settings_Q109); 
						si.Finish = xmlUtilities.Read(s, SiteViewerRes.SiteSurvey_Q8, SiteViewerRes.Settings_Q45);
						si.Date = xmlUtilities.Read(s, SiteViewerRes.SiteSurvey_Q8, SiteSelectRes.SiteSelect_Q16);
						si.Time = xmlUtilities.Read(s, SiteViewerRes.SiteSurvey_Q8, LoaderRes.Loader_Q0);
						si.Path = siteFile.FullName;

						string line2 = si.Start + SiteSelectRes.SiteSelect_Q18+si.Finish+SiteSelectRes.SiteSelect_Q20+si.Date+SiteSelectRes.SiteSelect_Q20+si.Time;
				if (line == line2)
				{
					SurveyList.Add(si);
					break;
				}
				}
			}
			tr.Close();
		}
		/// <summary>
		/// Writes nothing when SurveyList is empty, so any existing index is left as it is.
		/// Otherwise the file is overwritten (append is false) with one key line per survey.
		/// </summary>
		private void SaveSurveyIndex()
		{
			List<XMLutilities.RDXMLElement> FILine = new List<XMLutilities.RDXMLElement>();
			if (SurveyList.Count > 0)
			{
				TextWriter tw = new StreamWriter(this.GetSitePath + SiteSelectRes.SiteSelect_Q88, false);
				EditXML etxml = new EditXML();
				for (int i=0; i < SurveyList.Count; i++)
				{
					SiteViewer.SiteSurvey dsi = (SiteViewer.SiteSurvey)SurveyList[i];
					FileInfo fi = new FileInfo(dsi.Path + SiteSelectRes.SiteSelect_Q40);
					xmlUtilities.GetFileDataInfo(SurveyList[i].Path+SiteSelectRes.SiteSelect_Q40, ref FILine);
					tw.WriteLine(SurveyList[i].Start + SiteSelectRes.SiteSelect_Q18
						+SurveyList[i].Finish +SiteSelectRes.SiteSelect_Q20
						+ SurveyList[i].Date +SiteSelectRes.SiteSelect_Q20
						+ SurveyList[i].Time);
				}
				tw.Flush();
				tw.Close();
			}
		}
		#endregion
		#region Menu Item Centric Button Operation Methods

		/// <summary>
		/// Opens the editor that fits the selected node's depth: 0 for the site document, 1 for
		/// site settings and 2 for a survey. Deeper levels and an empty selection do nothing.
		/// </summary>
		private void OnRemoveItemClicked(object sender, EventArgs e)
		{
			if (siteTree.SelectedNode != null)
			{
				switch (siteTree.SelectedNode.Level)
				{
					case 0:
						EditSiteDocument(); 
						break;
					case 1:
						EditSiteSettings();
						break;
					case 2:
						EditSurvey();
						break;
				}
			}
		}
		/// <summary>
		/// Deletes by depth: 0 deletes the job, 1 the selected survey and 2 runs DeleteSurvey2.
		/// </summary>
		private void OnDeleteItemClicked(object sender, EventArgs e)
		{
			if (siteTree.SelectedNode != null)
			{
				switch (siteTree.SelectedNode.Level)
				{
					case 0:
						DeleteSelectedJob();
						break;
					case 1:
						DeleteSelectedSurvey();
						break;
					case 2:
						DeleteSurvey2();
						break;
				}
			}
		}
		/// <summary>
		/// Same dispatch as OnDeleteItemClicked, but it reads SelectedNode directly.
		/// </summary>
		private void OnToolDeleteClicked(object sender, EventArgs e)
		{
			switch (siteTree.SelectedNode.Level)
			{
				case 0:
					DeleteSelectedJob();
					break;
				case 1:
					DeleteSelectedSurvey();
					break;
				case 2:
					DeleteSurvey2();
					break;
			}
		}
		/// <summary>
		/// Uses the same depth-to-editor mapping as OnRemoveItemClicked.
		/// </summary>
		private void OnToolOpenClicked(object sender, EventArgs e)
		{
			switch (siteTree.SelectedNode.Level)
			{
				case 0:
					EditSiteDocument();
					break;
				case 1:
					EditSiteSettings();
					break;
				case 2:
					EditSurvey();
					break;
			}
		}
		private void OnOpenMenuClicked(object sender, EventArgs e)
		{
			switch (siteTree.SelectedNode.Level)
			{
				case 0:
					EditSiteDocument();
					break;
				case 1:
					EditSiteSettings();
					break;
				case 2:
					EditSurvey();
					break;
			}
		}
		private void OnMenuDeleteClicked(object sender, EventArgs e)
		{
			switch (siteTree.SelectedNode.Level)
			{
				case 0:
					DeleteSelectedJob();
					break;
				case 1:
					DeleteSelectedSurvey();
					break;
				case 2:
					DeleteSurvey2();
					break;
			}
		}
		private void OnRefreshClicked(object sender, EventArgs e)
		{
			CopySurvey();
		}
		private void OnOpenRootClicked(object sender, EventArgs e)
		{
			EditSiteDocument();
		}
		private void OnDeleteRootClicked(object sender, EventArgs e)
		{
			DeleteSelectedJob();
		}

		/// <summary>
		/// Repaints the tree only when the topmost visible node, or its parent or grandparent for
		/// levels 1 and 2, is the root named rootNodeName. The comparison ignores case.
		/// </summary>
		private void OnTreeScrolled(object sender, TreeView2.ScrollEventArgs e)
		{
			bool DoUpdate = false;
			TreeNode tmpNode = siteTree.TopNode;
			TreeNode cNode = null;
			TreeNode gNode = null;

			switch (tmpNode.Level)
			{
				case 0:
					if (tmpNode.Text.ToLower() == rootNodeName.ToLower())
						DoUpdate = true;
					break;
					case 1:
					cNode = tmpNode.Parent;
					if (cNode.Text.ToLower() == rootNodeName.ToLower())
						DoUpdate = true;
					break;
				case 2:
					cNode = tmpNode.Parent;
					gNode = cNode.Parent;
					if (gNode.Text.ToLower() == rootNodeName.ToLower())
						DoUpdate = true;
					break;
			}
			if (DoUpdate)
				siteTree.Refresh();

		}

		/// <summary>
		/// Turning the filter on enables the filter controls, applies the filter and highlights the
		/// first site button. Turning it off recreates the job structure and reloads the full tree.
		/// Both branches store the new state in caldeRex.FilterSetting and save the settings.
		/// </summary>
		private void OnFilterCheckedChanged(object sender, EventArgs e)
		{
			if (filterCheckBox.Checked)
			{
				filterGroup.Enabled = true;
				ApplyFilter();
				SiteOneButton.BackColor = Color.LightGreen;
				SiteTwoButton.BackColor = contextActionButton.BackColor;
				caldeRex.FilterSetting = true;
			}
			else
			{
				filterGroup.Enabled = false;
				xmlUtilities.CreateJobStructure(BaseFolder);
				bool OK = LoadSiteTree(caldeRex.MyDocumentsFolder + SiteSelectRes.SiteSelect_Q4 +  Application.ProductName+SiteSelectRes.SiteSelect_Q2);
				caldeRex.FilterSetting = false;
			}
			configStore.SaveSettings();
		}

		/// <summary>
		/// Opens whatever path or target is in the folder box through the shell, and ignores any
		/// failure.
		/// </summary>
		private void OnLinkClicked(object sender, EventArgs e)
		{
			try
			{
				Process.Start(folderTextBox.Text);
			}
			catch
			{}
		}

		/// <summary>
		/// Ctrl+Shift+Q runs the export only when the marker file exists under the Personal folder.
		/// Afterwards it marks the key as handled and refreshes the displayed language text. Any
		/// exception is swallowed.
		/// </summary>
		private void OnExportKeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				if (File.Exists(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) 
					+ SiteSelectRes.SiteSelect_Q4 + Application.ProductName + SiteSelectRes.SiteSelect_Q24))
				{
					switch(e.KeyData)
					{
						case ((Keys)(Keys.Control | Keys.Shift | Keys.Q)):
							DataExporter	EIF = new DataExporter();
							EIF.Export(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + SiteSelectRes.SiteSelect_Q4 + Application.ProductName,
								SiteSelectRes.SiteSelect_Q26,caldeRex.CurrentLanguage.ToString(), SiteSelectRes.SiteSelect_Q28);
							e.Handled = true;
							SetDisplayLanguageText();
							break;
					}
				}
			}
			catch	
			{}
		}

		/// <summary>
		/// Raises event 1 only for nodes below the top level.
		/// </summary>
		private void OnSelectionChanged(object sender, EventArgs e)
		{
			if (siteTree.SelectedNode.Level > 0)
			{
				Event1.FireEvent(1);
			}
		}

		#endregion
		#region Dispose

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion
	}
}
