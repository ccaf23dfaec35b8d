/*
 * Handlers and helpers for the site tree on the SiteSelect form. One compares two language-entry
 * text files and writes each side's unmatched keys to report files. The others show context menus,
 * draw survey nodes in red, and copy, edit or delete surveys. Copy, edit and delete each keep two
 * list files in the application's documents folder in step with the tree: one used to reload the
 * tree and a copy of it.
 */
namespace Ralbevan {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using Support;
    public partial class SiteSelect : System.Windows.Forms.Form {

        /// <summary>
        /// Reads keys from the log file and from the latest tab-separated file, then writes keys
        /// found only in the log to one report and keys found only in the latest file to another.
        /// If either read fails, a message box is shown and no report is written.
        /// </summary>
        private void MergeLanguageFiles(object sender, EventArgs e)
        {
            FileStream FS = null;
            StreamReader SR = null;
            StreamWriter SW = null;

            List<LangDef> oldList = new List<LangDef>();
            List<LangDef> newList = new List<LangDef>();
            List<LangDef> diffList = new List<LangDef>();

            try
            {
                FS = new FileStream(caldeRex.MyDocumentsFolder + @"\" + System.Windows.Forms.Application.ProductName + @"\LangEntriesLog.txt", FileMode.Open);
                SR = new StreamReader(FS);
                // Reading stops at the first empty line as well as at end of file, so entries
                // after a blank line are ignored.
                while (true)
                {
                    string line;
                    line = SR.ReadLine();
                    if (string.IsNullOrEmpty(line))
                    {
                        break;
                    }
                    const string C = "--";
                    // Any line containing "//" is skipped wherever the marker appears, not only at
                    // the start.
                    if (line.IndexOf("//") >= 0)
                    {
                        continue;
                    }
                    // Keeps the text after the first "--". For example, "x--a, Foo , {Bar}"
                    // becomes "a, Foo , {Bar}", giving Var "Foo" and ValueString "Bar". With no
                    // "--", IndexOf gives -1, so only the first character is dropped.
                    line = line.Substring(line.IndexOf(C) + C.Length);
                    string[] Splits;
                    Splits = line.Split(',');
                    if ((Splits.Length != 3))
                    {
                        continue;
                    }
                    LangDef item = new LangDef();
                    item.Var = Splits[1];
                    // All spaces are removed, not just the outer ones, so keys that differ only by
                    // spaces are treated as equal.
                    item.Var = item.Var.Replace(" ", string.Empty);
                    item.Var = item.Var.Trim();
                    item.ValueString = Splits[2];
                    item.ValueString = item.ValueString.Replace(" ", string.Empty);
                    item.ValueString = item.ValueString.Replace("{", string.Empty);
                    item.ValueString = item.ValueString.Replace("}", string.Empty);
                    item.ValueString = item.ValueString.Trim();
                    // Only the first entry for a key is kept. When nothing matches, Find returns
                    // default(LangDef), and the null Var check depends on that default having a
                    // null Var.
                    LangDef foundItem = oldList.Find(x => x.Var == item.Var);
                    if ((foundItem.Var == null))
                    {
                        oldList.Add(item);
                    }
                }
            }
            catch
            {

                string sLogFile = "LangEntriesLog.txt";
                string caption = "Lang Entries File Error";
                string txt = string.Format("There was a problem reading the {0} file {1}{2}", sLogFile, caldeRex.MyDocumentsFolder + @"\" + System.Windows.Forms.Application.ProductName + @"\LangEntriesLog.txt", caption);
                DialogResult myAnswer = MessageBox.Show(txt);
                return;
            }
            finally
            {
                SR?.Close();
                FS?.Close();
            }
            try
            {
                FS = new FileStream(caldeRex.MyDocumentsFolder + @"\" + System.Windows.Forms.Application.ProductName + @"\LangEntriesLatest.txt", FileMode.Open);
                SR = new StreamReader(FS);
                while (true)
                {
                    string line;
                    line = SR.ReadLine();
                    if (string.IsNullOrEmpty(line))
                    {
                        break;
                    }
                    string[] Splits;
                    Splits = line.Split('\t');
                    // A row is used only if it has at least four tab-separated columns and the
                    // fourth is non-empty. The key comes from column 0 and the value from column
                    // 1.
                    if (Splits.Length > 3 && Splits[3] != string.Empty)
                    {
                        LangDef item = new LangDef();
                        item.Var = Splits[0].Trim();
                        item.ValueString = Splits[1].Trim();
                        newList.Add(item);
                    }
                }
            }
            catch
            {
                string sLogFile = "LangEntriesLatest.txt";
                string txt = string.Format("There was a problem reading the {0} file {1}", sLogFile, caldeRex.MyDocumentsFolder + @"\" + System.Windows.Forms.Application.ProductName + @"\LangEntriesLatest.txt");
                MessageBox.Show(txt);
                return;
            }
            finally
            {
                SR?.Close();
                FS?.Close();
            }
            // Keys present in the log but missing from the latest file.
            foreach (LangDef currentItem in oldList)
            {
                int found;
                found = newList.FindIndex(x => x.Var == currentItem.Var);

                if ((found < 0))
                {
                    diffList.Add(currentItem);
                }
            }
            try
            {
                // FileMode.Create replaces any earlier report. Unlike the reads, write failures
                // are not caught here and propagate to the caller.
                FS = new FileStream(caldeRex.MyDocumentsFolder + @"\" + System.Windows.Forms.Application.ProductName + @"\ORPHANS_CONSIDER_ADDINGTO_ORIGSURVEY_LangEntriesLog.txt", FileMode.Create);
                SW = new StreamWriter(FS, System.Text.Encoding.UTF8);
                foreach (LangDef currentItem in diffList)
                {
                    // Each line is written as "key, value".
                    SW.WriteLine(currentItem.Var + ", " + currentItem.ValueString);

                }
            }
            finally
            {
                SW?.Flush();
                SW?.Close();
                FS?.Close();
            }
            // A fresh list so the second report holds only keys from the latest file that are
            // missing from the log.
            diffList = new List<LangDef>();
            foreach (LangDef currentItem in newList)
            {
                int found;
                found = oldList.FindIndex(x => x.Var == currentItem.Var);

                if ((found < 0))
                {
                    diffList.Add(currentItem);
                }
            }
            try
            {
                FS = new FileStream(caldeRex.MyDocumentsFolder + @"\" + System.Windows.Forms.Application.ProductName + @"\NEWINNEWSDK_CONSIDER_ADDINGTO_ORIGSURVEY_LangEntriesLog.txt", FileMode.Create);
                SW = new StreamWriter(FS, System.Text.Encoding.UTF8);
                foreach (LangDef currentItem in diffList)
                {
                    SW.WriteLine(currentItem.Var + ", " + currentItem.ValueString);

                }
            }
            finally
            {
                SW?.Flush();
                SW?.Close();
                FS?.Close();
            }
        }

        /// <summary>
        /// A right click first moves the selection to the node under the pointer, so the menu acts
        /// on that node. Nodes at levels 0 to 2 are matched against rootNodeName, ignoring case.
        /// Deeper nodes get no menu.
        /// </summary>
        private void ShowTreeContextMenu(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                siteTree.SelectedNode = siteTree.GetNodeAt(e.X, e.Y);
                if ((siteTree.SelectedNode != null))
                {
                    switch (siteTree.SelectedNode.Level)
                    {
                        case 0:
                            // Only the root node itself gets the root menu. Other top-level nodes
                            // get the default menu.
                            if ((siteTree.SelectedNode.Text.ToLower() == rootNodeName.ToLower()))
                            {
                                rootContextMenu.Show(siteTree, e.Location);
                            }
                            else
                            {
                                defaultContextMenu.Show(siteTree, e.Location);
                            }

                            break;
                        case 1:
                            if ((siteTree.SelectedNode.Parent.Text.ToLower() == rootNodeName.ToLower()))
                            {
                                // The action button and separator are shown for survey nodes.
                                // CopySurvey hides the button again when it finishes.
                                contextActionButton.Visible = true;
                                contextSeparator.Visible = true;
                                surveyContextMenu.Show(siteTree, e.Location);
                            }
                            else
                            {
                                defaultContextMenu.Show(siteTree, e.Location);
                            }

                            break;
                        case 2:
                            if ((siteTree.SelectedNode.Parent.Parent.Text.ToLower() == rootNodeName.ToLower()))
                            {
                                contextActionButton.Visible = true;
                                contextSeparator.Visible = true;
                                surveyContextMenu.Show(siteTree, e.Location);
                            }
                            else
                            {
                                defaultContextMenu.Show(siteTree, e.Location);
                            }

                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    // A right click on empty space clears the current folder, survey path and
                    // survey name.
                    CurrentFolderPath = string.Empty;
                    CurrentSurveyPath = string.Empty;
                    CurrentSurveyName = string.Empty;
                }
                return;
            }
        }

        private void OnFormLoad(object sender, EventArgs e)
        {
            // The tree is imported before the folder box and the current and pending paths are
            // set.
            ImportFromFolder();
            folderTextBox.Text = BaseFolder;
            CurrentSurveyPath = string.Empty;
            CurrentFolderPath = string.Empty;
            PendingSurveyPath = string.Empty;
        }

        private void OnCopyClick(object sender, EventArgs e)
        {
            CopySurvey();
        }

        /// <summary>
        /// Runs the copy dialog for the selected node. It continues when the dialog returns OK or
        /// when the dialog reports NewItems, even if it was cancelled.
        /// </summary>
        private void CopySurvey()
        {
            CopyDefault copyDialog = new CopyDefault(siteTree.SelectedNode);
            bool copied = copyDialog.ShowDialog() == DialogResult.OK;
            if (copied || copyDialog.NewItems)
            {
                // The job structure is rebuilt before the tree is refreshed, either by reapplying
                // the filter or by reloading the list file.
                xmlUtilities.CreateJobStructure(BaseFolder);
                if (filterCheckBox.Checked)
                {
                    ApplyFilter();
                }
                else
                {
                    string appFolder = caldeRex.MyDocumentsFolder + @"\" + System.Windows.Forms.Application.ProductName;
                    string listFile = appFolder + EmbeddedStrings.ReadPackedString(36586);
                    string backupFile = appFolder + EmbeddedStrings.ReadPackedString(137245);
                    LoadSiteTree(listFile);
                    // The backup file is replaced by a fresh copy of the list file that was just
                    // loaded.
                    if (File.Exists(backupFile))
                    {
                        File.Delete(backupFile);
                    }
                    File.Copy(listFile, backupFile, true);
                    // When only new items were reported, the All option is selected and the add
                    // buttons are disabled.
                    if (!copied)
                    {
                        allRadio.Checked = true;
                    }
                }
                if (!copied)
                {
                    addReportButton.Enabled = false;
                    addSiteButton.Enabled = false;
                }
            }
            contextActionButton.Visible = false;
        }

        private void DrawHighlightedNode(object sender, DrawTreeNodeEventArgs e)
        {
            // Node tags hold folder paths. For example, with base folder "C:\Jobs" and root name
            // "Surveys", "C:\Jobs\Surveys\A" is highlighted. "C:\Jobs\SurveysOld" is not, because
            // the prefix check includes the trailing backslash.
            string nodePath = e.Node.Tag.ToString().ToLower();
            string rootPath = (caldeRex.BaseFolder + @"\" + rootNodeName).ToLower();
            bool highlight = nodePath.Equals(rootPath)
                || (nodePath.IndexOf(rootPath + @"\") == 0 && e.Bounds.Left > 0);
            if (highlight)
            {
                // The width is widened by 40 so the text is not clipped. Returning without setting
                // DrawDefault leaves only the red text drawn.
                Rectangle textBounds = new Rectangle(e.Bounds.Left, e.Bounds.Top, e.Bounds.Width + 40, e.Bounds.Height - 1);
                e.Graphics.DrawString(e.Node.Text, e.Node.TreeView.Font, Brushes.Red, textBounds);
                return;
            }
            e.DrawDefault = true;
        }

        /// <summary>
        /// Same red drawing as DrawHighlightedNode, but it decides by level, checking whether the
        /// node, its parent or its grandparent is named rootNodeName. Nodes deeper than level 2 are
        /// drawn normally.
        /// </summary>
        private void DrawSurveyNode(object sender, DrawTreeNodeEventArgs e)
        {
            bool isSurveyNode = false;
            string rootName = rootNodeName.ToLower();
            switch (e.Node.Level)
            {
                case 0:
                    isSurveyNode = e.Node.Text.ToLower() == rootName;
                    break;
                case 1:
                    isSurveyNode = e.Node.Parent.Text.ToLower() == rootName;
                    break;
                case 2:
                    isSurveyNode = e.Node.Parent.Parent.Text.ToLower() == rootName;
                    break;
            }
            // The Top and Left checks limit custom drawing to nodes with a laid-out position.
            // Other nodes fall back to default drawing.
            if (isSurveyNode && e.Bounds.Top >= 0 && e.Bounds.Left > 0)
            {
                Rectangle textBounds = new Rectangle(e.Bounds.Left, e.Bounds.Top, e.Bounds.Width + 40, e.Bounds.Height - 1);
                e.Graphics.DrawString(e.Node.Text, e.Node.TreeView.Font, Brushes.Red, textBounds);
                return;
            }
            e.DrawDefault = true;
        }

        private void EditSurvey()
        {
            string surveyFile = siteTree.SelectedNode.Tag.ToString() + EmbeddedStrings.ReadPackedString(31232);
            // The survey XML is normalised before the editor opens it.
            xmlUtilities.NormaliseXML(surveyFile);
            EditXML editor = new EditXML(surveyFile, EmbeddedStrings.ReadPackedString(2563), EditSchemaName, true);
            if (editor.ShowDialog() == DialogResult.OK)
            {
                string appFolder = caldeRex.MyDocumentsFolder + @"\" + System.Windows.Forms.Application.ProductName;
                // After a confirmed edit, the parent's surveys are removed from both the list file
                // and its copy, and the node is renamed to the editor's SurveyNode.
                RemoveSurveysFromXml(siteTree.SelectedNode.Parent, appFolder + EmbeddedStrings.ReadPackedString(36586));
                RemoveSurveysFromXml(siteTree.SelectedNode.Parent, appFolder + EmbeddedStrings.ReadPackedString(137245));
                siteTree.SelectedNode.Text = editor.SurveyNode;
            }
        }

        /// <summary>
        /// Selects the node whose tag matches the path, deletes its folder, updates both list files
        /// and removes the node from the tree.
        /// </summary>
        public void DeleteSurvey(string strSurveyPath)
        {
            SelectByTag(strSurveyPath);
            xmlUtilities.delDir(siteTree.SelectedNode.Tag.ToString());
            // The count is taken before the node is removed, so 1 means this survey was its
            // parent's only child.
            int siblingCount = siteTree.SelectedNode.Parent.GetNodeCount(false);
            if (siblingCount == 1)
            {
                string folderFile = siteTree.SelectedNode.Tag.ToString() + EmbeddedStrings.ReadPackedString(55191);
                if (File.Exists(folderFile))
                {
                    File.Delete(folderFile);
                }
            }
            string appFolder = caldeRex.MyDocumentsFolder + @"\" + System.Windows.Forms.Application.ProductName;
            RemoveNodeByTag(siteTree.SelectedNode, appFolder + EmbeddedStrings.ReadPackedString(36586));
            RemoveNodeByTag(siteTree.SelectedNode, appFolder + EmbeddedStrings.ReadPackedString(137245));
            siteTree.SelectedNode.Remove();
            // The filter is reapplied only when the removed survey was the last one under its
            // parent.
            if (siblingCount == 1 && filterCheckBox.Checked)
            {
                ApplyFilter();
            }
        }
    }
}
