/*
 * Lists Word documents in a folder, opens one in Word, and lets the user edit a job folder's XML
 * settings through the EditXML dialog. When an edit changes the jobname, the folder on disk is
 * moved or renamed and the matching entry in Jobfolders.xml is rewritten, including every stored
 * path that contains the old folder. After that the site tree is rebuilt and the edited node is
 * selected again. The selected tree node carries the job's folder path in its Tag and its label in
 * its Text, and both are updated after a successful rename. Both edit flows first copy the file to
 * Undo.xml and copy that back if the folder move throws.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Windows.Forms;

namespace Ralbevan
    {
    public partial class SiteSelect : System.Windows.Forms.Form
        {
        private void PopulateFileList(string p_path)
            {
            // The list is cleared first, so a missing folder leaves it empty rather than showing
            // the previous folder's files.
            fileList.Items.Clear();
            if (Directory.Exists(p_path))
                {
                DirectoryInfo l_DirectoryInfo = new DirectoryInfo(p_path);
                // The pattern matches names such as report.docx.
                FileInfo[] l_archiveFileInfo = l_DirectoryInfo.GetFiles("*.doc?");
                foreach (FileInfo l_archivefileobject in l_archiveFileInfo)
                    {
                    string l_shortame = l_archivefileobject.Attributes.ToString();
                    // The attributes must equal Archive or Normal exactly, so a file with any
                    // further flag set, such as ReadOnly or Hidden, is not listed.
                    if ((
				        (l_archivefileobject.Attributes == System.IO.FileAttributes.Archive)  
				        ||      
				        (l_archivefileobject.Attributes == System.IO.FileAttributes.Normal)  
				        ))
                        {
                        // The FileInfo object itself is stored, so the item keeps the whole file
                        // record, not just a name.
                        int l_index = fileList.Items.Add(l_archivefileobject);
                        }
                    }
                }
            }
         
        private void OpenInWord(string p_filename)
            {
            // Each call starts a new Word instance and overwrites the wordApplication field.
            wordApplication = new Word.ApplicationClass();
            // Word's Open takes all its optional arguments by ref, so Missing.Value fills each one
            // that is not set.
            object l_results = Missing.Value;
            object l_filename = p_filename;
            wordApplication.Visible=true;
            Word.WdWindowState state = wordApplication.WindowState;
            // The window is minimised and then put back to the state it had before.
            wordApplication.WindowState = Word.WdWindowState.wdWindowStateMinimize;
            wordApplication.WindowState = state;
            // Passed as the ReadOnly argument, so the document opens for editing.
            object readOnly = false;
            try
                {
                // If Open throws, the exception is dropped and wordDocument keeps whatever value
                // it held before.
                wordDocument = wordApplication.Documents.Open( ref l_filename,
				    ref l_results, ref readOnly, 
				    ref l_results, ref l_results, ref l_results, ref 
				    l_results, ref l_results, ref l_results, ref l_results);
                }
            catch
                {
                }
            }

        /// <summary>
        /// The dialog edits the job's settings file in place, so a failed rename is undone by
        /// restoring the Undo.xml copy taken before the loop.
        /// </summary>
        private void EditSiteSettings()
            {
            bool l_exitFlag = false;
            XMLutilities pXMLUtils = new XMLutilities();
            xmlUtilities.NormaliseXML(siteTree.SelectedNode.Tag.ToString()
			    +Support.EmbeddedStrings.ReadPackedString(31188));

            System.IO.File.Copy(siteTree.SelectedNode.Tag.ToString()
				+Support.EmbeddedStrings.ReadPackedString(31188), caldeRex.MyDocumentsFolder
				+"\\"+Application.ProductName
				+Support.EmbeddedStrings.ReadPackedString(137811), true);

            System.IO.File.Copy(siteTree.SelectedNode.Tag.ToString()
				+Support.EmbeddedStrings.ReadPackedString(31188), caldeRex.MyDocumentsFolder
				+"\\"+Application.ProductName
				+"\\Undo.xml", true);

            string l_oldFileName = caldeRex.MyDocumentsFolder
				+"\\"+Application.ProductName
				+Support.EmbeddedStrings.ReadPackedString(137811);

            // The jobname read before editing is what each pass compares against to detect a
            // rename.
            string l_oldjobname = pXMLUtils.Read(siteTree.SelectedNode.Tag.ToString()
				+Support.EmbeddedStrings.ReadPackedString(31188), "/jobfolder", "jobname");

            bool l_redo = false;

            while (!l_exitFlag)
                {
                // This is set only after RenameFolder reports S_FOLDEREXCEPTION. The folder was
                // not moved, so the original path is still valid for the restore.
                if (l_redo)
                    {
                    System.IO.File.Copy(caldeRex.MyDocumentsFolder
						+"\\"+Application.ProductName
						+"\\Undo.xml", 
                        siteTree.SelectedNode.Tag.ToString()
						+Support.EmbeddedStrings.ReadPackedString(31188), true);
                    break;
                    }
    
			    // The dialog result is not checked, so closing the dialog still leads to a re-read
			    // of the file.
			    EditXML w_XMLEdit = new EditXML(siteTree.SelectedNode.Tag.ToString()
				    +Support.EmbeddedStrings.ReadPackedString(31188), "jobname", addReportButton.Text, true);
                System.Windows.Forms.DialogResult l_result = w_XMLEdit.ShowDialog();
                string l_NewJobname = pXMLUtils.Read(siteTree.SelectedNode.Tag.ToString()
				    +Support.EmbeddedStrings.ReadPackedString(31188), "/jobfolder", "jobname");
                // An unchanged jobname ends the loop with no folder work.
                if (l_NewJobname != l_oldjobname)
				    {
                    // For this value the loop reopens the dialog without renaming anything.
                    if (l_NewJobname == Support.EmbeddedStrings.ReadPackedString(2384))
					    {
                        continue;
					    }
                    TreeNode l_node = siteTree.SelectedNode;
                    // The node is passed by ref so that RenameFolder can update its Text and Tag
                    // on success.
                    SAVETYPE l_saveResult = RenameFolder(ref l_node,l_NewJobname);

				    switch (l_saveResult)
				        {
					    // No flag is set, so the loop shows the dialog again and the user can
					    // enter a different name.
					    case SAVETYPE.S_FOLDEREXISTS:
						    {
						    string l_prompt = string.Format(Support.EmbeddedStrings.ReadPackedString(54110),
							    folderName, BaseFolder+"\\"+l_NewJobname);
						    MessageBox.Show(l_prompt, exportPath, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						    } break;
					    case SAVETYPE.S_OK:
						    {
						    // The parent is captured before the tree is reloaded, so its Text is
						    // still available for the search afterwards.
						    TreeNode l_parentNode = siteTree.SelectedNode.Parent;
						    l_exitFlag = true;
						    // The job structure is refreshed before the tree is rebuilt from
						    // Jobfolders.xml or from the filter.
						    xmlUtilities.CreateJobStructure(BaseFolder);
						    // Recreate treeView for search Filter
                            if (filterCheckBox.Checked)
                                {
                                ApplyFilter();
                                }
						    else
                                {
							    LoadSiteTree(caldeRex.MyDocumentsFolder
								    +"\\"+Application.ProductName
								    +"\\Jobfolders.xml");
                                }
						   // success so now re-select parent in tree view
						    TreeNode[] l_found;
						    // Find matches nodes by their Name key. If nothing matches, the
						    // indexing below throws, and the empty catch leaves the selection
						    // unchanged.
						    l_found = siteTree.Nodes.Find(l_parentNode.Text, true);
						    try
                                {
							    siteTree.SelectedNode = l_found[0];
                                // now select the node we've just amended
                                TreeNode[] l_foundnode;
						        // This is a recursive search below the reselected parent for the
						        // renamed job.
						        l_foundnode = siteTree.SelectedNode.Nodes.Find(l_NewJobname, true);
						        siteTree.SelectedNode = l_foundnode[0];
                                }   
						    catch
                                {
                                }
						    } break;
					    case SAVETYPE.S_FOLDEREXCEPTION:
						    {
						    // The next pass copies Undo.xml back and leaves the loop.
						    l_redo = true;
						    } break;
                        default: break;
                        }
				    }
                else
				    {
                    l_exitFlag = true;
				    }
                }
            }   

        private void EditSiteSettingsClick(object sender, System.EventArgs e)
        {
            EditSiteSettings();
        }

    /// <summary>
    /// Example: with Tag "C:\Jobs\A\Old", parent Tag "C:\Jobs\A" and new name "New", the folder
    /// moves to "C:\Jobs\A\New". Jobfolders.xml and the node are then updated to match.
    /// </summary>
    private SAVETYPE RenameFolder(ref TreeNode p_selectedNode, string p_NewJobName)
        {
            try
            {
                // If this move fails, nothing on disk has changed, so the caller can simply
                // restore its undo copy.
                Directory.Move(p_selectedNode.Tag.ToString(), p_selectedNode.Parent.Tag
                    +"\\"+p_NewJobName);

            }
            catch (System.Exception excpt)
            {
                string l_errorMessage;
                l_errorMessage = string.Format(Support.EmbeddedStrings.ReadPackedString(137879),
                    cachedText52, cachedText53);

                DialogResult l_result = MessageBox.Show(excpt.Message+l_errorMessage, cachedText54, MessageBoxButtons.OK, MessageBoxIcon.Hand); 
                // The error is shown to the user and also written to the exception file before the
                // failure result is returned.
                caldeRex.AppendToExceptionFile(excpt);
                return(SAVETYPE.S_FOLDEREXCEPTION);
            }
            clientXmlDocument = new XmlDocument();
            // With no resolver, loading the index never fetches external DTDs or entities.
            clientXmlDocument.XmlResolver = null;
            clientXmlDocument.Load(caldeRex.MyDocumentsFolder+"\\"+Application.ProductName
                +"\\Jobfolders.xml");

            // The parent entry is located by its jobname equal to the parent's Tag path and its
            // jobnumber equal to the parent's Text.
            string l_xpath = string.Format("//descendant::jobfolder[@jobname={0} "
			    + "and @jobnumber={1}]", 
                xmlUtilities.WrapXPathString(p_selectedNode.Parent.Tag.ToString()), 
                xmlUtilities.WrapXPathString(p_selectedNode.Parent.Text.ToString()));
            XmlNode l_newXmlnode = clientXmlDocument.SelectSingleNode(l_xpath);

            l_xpath = string.Format("//descendant::jobfolder[@jobname={0}]", 
				xmlUtilities.WrapXPathString(p_NewJobName));
            // Because the expression starts with "//", it searches the whole document even though
            // it is called on the parent node. A name used anywhere therefore counts as taken.
            XmlNodeList l_jobnamenode = l_newXmlnode.SelectNodes(l_xpath); 

            // The new name is written only when no entry already uses it. Otherwise the folder is
            // moved back and S_FOLDEREXISTS is returned.
            if (l_jobnamenode.Count == 0) 
            {
                l_xpath = string.Format("//descendant::jobfolder[@jobname={0}]", 
                    xmlUtilities.WrapXPathString(p_selectedNode.Text));
                // This is also document-wide, so it takes the first jobfolder in document order
                // whose jobname equals the node's current Text.
                XmlNode l_prexmlnode2 = l_newXmlnode.SelectSingleNode(l_xpath);
                XmlNode l_prexmlnode3 = l_prexmlnode2.SelectSingleNode("@jobname");
                l_prexmlnode3.InnerText = p_NewJobName;

                XmlNode l_prexmlnode4 = l_prexmlnode2.SelectSingleNode("jobpath");
                // The stored path is rebuilt from the parent's folder and the new name, the same
                // target passed to Directory.Move above.
                l_prexmlnode4.InnerText = p_selectedNode.Parent.Tag+"\\"+p_NewJobName;

                // Nested entries under the renamed job get the old folder prefix swapped for the
                // new one.
                ReplacePathInNodes(ref l_prexmlnode2, p_selectedNode.Tag.ToString(),p_selectedNode.Parent.Tag
                    +"\\"+p_NewJobName );

                clientXmlDocument.Save(caldeRex.MyDocumentsFolder+"\\"+Application.ProductName
                    +"\\Jobfolders.xml");
                // The tree node is updated only after the index has been saved, so the Tag and the
                // disk stay in step.
                p_selectedNode.Text = p_NewJobName;
                p_selectedNode.Tag = p_selectedNode.Parent.Tag
				    +"\\"+p_NewJobName;
                return(SAVETYPE.S_OK);
            }
            Directory.Move(p_selectedNode.Parent.Tag+"\\"+p_NewJobName, p_selectedNode.Tag.ToString());
            return(SAVETYPE.S_FOLDEREXISTS);
        }

        /// <summary>
        /// Unlike RenameFolder, this method checks for a duplicate name before touching the disk,
        /// then writes the edited file into the job folder and moves that folder under BaseFolder.
        /// </summary>
        private SAVETYPE CopySite(ref TreeNode p_selectedNode, string p_NewJobName, string p_filename)
        {
            clientXmlDocument = new XmlDocument();
            clientXmlDocument.XmlResolver = null;
            clientXmlDocument.Load(caldeRex.MyDocumentsFolder+"\\"+Application.ProductName
                +"\\Jobfolders.xml");

            string l_xpath = string.Format("//descendant::jobfolder[@jobname={0}]", 
				xmlUtilities.WrapXPathString(p_NewJobName));

            // Any existing entry with the new jobname anywhere in the index stops the operation
            // before any file is copied or moved.
            XmlNode l_newXmlnode = clientXmlDocument.SelectSingleNode(l_xpath);
            if (l_newXmlnode != null) 
            {
                return(SAVETYPE.S_FOLDEREXISTS);
            }
            // The Tag is a folder path compared against a bare name, so this branch runs unless
            // the two strings are identical.
            if (p_selectedNode.Tag.ToString() != p_NewJobName) 
            {
                try
                {
                    // This uses siteTree.SelectedNode rather than the parameter, which is the same
                    // node when called from EditSiteDocument.
                    System.IO.File.Copy(p_filename, siteTree.SelectedNode.Tag.ToString()
					    +"\\Jobfolder.xml", true);
                    Directory.Move(siteTree.SelectedNode.Tag.ToString(), 
					    BaseFolder+"\\"+p_NewJobName);
                }
                catch (System.Exception excpt)
                {
                    string l_errorMessage;
                    l_errorMessage = string.Format(Support.EmbeddedStrings.ReadPackedString(137879), 
					    cachedText52, cachedText53);
                    DialogResult l_result = MessageBox.Show(excpt.Message+l_errorMessage, 
					    cachedText54, MessageBoxButtons.OK, 
					    MessageBoxIcon.Hand); 
                    caldeRex.AppendToExceptionFile(excpt);
                    return(SAVETYPE.S_FOLDEREXCEPTION);
                }
            }

            // The entry is found by jobname equal to the node's old Tag path and jobnumber equal
            // to its Text. Both are read before the node is updated below.
            l_xpath = string.Format("//descendant::jobfolder[@jobname={0} "
			    + "and @jobnumber={1}]", 
                xmlUtilities.WrapXPathString(p_selectedNode.Tag.ToString()), 
                xmlUtilities.WrapXPathString(p_selectedNode.Text.ToString()));
            l_newXmlnode = clientXmlDocument.SelectSingleNode(l_xpath);

            XmlNode l_XmlJobname = l_newXmlnode.SelectSingleNode("jobnumber");
            // The jobnumber child element, not the attribute, receives the new name.
            l_XmlJobname.InnerText = p_NewJobName;
            XmlNode l_prexmlnode4 = l_newXmlnode.SelectSingleNode("jobpath");
            l_prexmlnode4.InnerText = BaseFolder+"\\"+p_NewJobName;

            ReplacePathInChildNodes(ref l_newXmlnode, 
					p_selectedNode.Tag.ToString(),
					BaseFolder+"\\"+p_NewJobName );

            clientXmlDocument.Save(caldeRex.MyDocumentsFolder
				+"\\"+Application.ProductName+"\\Jobfolders.xml");
            p_selectedNode.Text = p_NewJobName;
            p_selectedNode.Tag = BaseFolder+"\\"+p_NewJobName;
            return(SAVETYPE.S_OK);
        }   

        /// <summary>
        /// The "//jobpath" expression is absolute, so every jobpath element in the document is
        /// rewritten, not only those under the given node.
        /// </summary>
        private void ReplacePathInChildNodes(ref XmlNode p_xmlnode, string p_OldFolder,
                string p_folder )
            {
            XmlNodeList l_xmlnodes = p_xmlnode.SelectNodes("//jobpath");
            foreach  (XmlNode l_xmlnode in l_xmlnodes)
                {
                XmlNode l_pathxmlnode = l_xmlnode;
                string l_jobpath = l_pathxmlnode.InnerText;
                // Replace swaps every occurrence of the substring. For example, with old
                // "C:\Jobs\Old" and new "C:\Jobs\New", "C:\Jobs\Old\Media" becomes
                // "C:\Jobs\New\Media".
                l_jobpath = l_jobpath.Replace(p_OldFolder, p_folder);
                l_pathxmlnode.InnerText = l_jobpath;
                // Nodes are selected relative to each jobpath element, and each one found must
                // have a jobpath child, or the InnerText read below throws.
                XmlNodeList l_xmlmediapaths = l_xmlnode.SelectNodes(Support.EmbeddedStrings.ReadPackedString(36024));
                foreach (XmlNode l_mediapath in l_xmlmediapaths)
                    {
                    XmlNode l_mediaxmlnode = l_mediapath.SelectSingleNode("jobpath");
                    string l_mediaPath = l_mediaxmlnode.InnerText;
                    l_mediaPath = l_mediaPath.Replace(p_OldFolder, p_folder);
                    l_mediaxmlnode.InnerText = l_mediaPath;
                    }
                }
            }


        private void ReplacePathInNodes(ref XmlNode p_xmlnode, string p_OldFolder,
                string p_folder )
            {
            // Each selected node must have a jobpath child for the rewrite below.
            XmlNodeList l_xmlnodes = p_xmlnode.SelectNodes(Support.EmbeddedStrings.ReadPackedString(36024));
            foreach  (XmlNode l_xmlnode in l_xmlnodes)
                {
                XmlNode l_pathxmlnode = l_xmlnode.SelectSingleNode("jobpath");
                string l_jobpath = l_pathxmlnode.InnerText;
                l_jobpath = l_jobpath.Replace(p_OldFolder, p_folder);
                l_pathxmlnode.InnerText = l_jobpath;
                }
            }




        /// <summary>
        /// Unlike EditSiteSettings, the dialog edits a working copy, so the original Jobfolder.xml
        /// changes only on success or on an unchanged name.
        /// </summary>
        private void EditSiteDocument()
        {
            string l_oldFileName, l_NewJobname;
            bool l_exitFlag=false;
            XMLutilities l_XMLutilities = new XMLutilities();
            xmlUtilities.NormaliseXML(siteTree.SelectedNode.Tag.ToString()+"\\Jobfolder.xml");

            // The jobname read before editing is what each pass compares against to detect a
            // rename.
            l_oldFileName = l_XMLutilities.Read(siteTree.SelectedNode.Tag.ToString()
				+"\\Jobfolder.xml", "/jobfolder", "jobname");
            System.IO.File.Copy(siteTree.SelectedNode.Tag.ToString()
				+"\\Jobfolder.xml", caldeRex.MyDocumentsFolder
				+"\\"+Application.ProductName
				+Support.EmbeddedStrings.ReadPackedString(138041), true);
            System.IO.File.Copy(siteTree.SelectedNode.Tag.ToString()
				+"\\Jobfolder.xml", caldeRex.MyDocumentsFolder
				+"\\"+Application.ProductName
				+"\\Undo.xml", true);

            bool l_redo = false;

            while (!l_exitFlag)
                {
                // This is set after CopySite reports S_FOLDEREXCEPTION. Undo.xml is copied back
                // over the original and the method returns.
                if (l_redo)
                    {
                    System.IO.File.Copy(caldeRex.MyDocumentsFolder
						+"\\"+Application.ProductName+"\\Undo.xml", 
                        siteTree.SelectedNode.Tag.ToString()+"\\Jobfolder.xml", true);
                    return;
                    }
                EditXML w_XMLEdit = new EditXML(caldeRex.MyDocumentsFolder
					+"\\"+Application.ProductName+Support.EmbeddedStrings.ReadPackedString(138041), 
                    "jobname", addSiteButton.Text, true);
                // Cancel returns at once, leaving the original Jobfolder.xml untouched because
                // only the working copy was edited.
                if (w_XMLEdit.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                    {
                    return;
                    }
                l_NewJobname = l_XMLutilities.Read(caldeRex.MyDocumentsFolder
					+"\\"+Application.ProductName+Support.EmbeddedStrings.ReadPackedString(138041), 
                    "/jobfolder", "jobname");
                SAVETYPE l_saveResult;
                if (l_NewJobname != l_oldFileName)
                {
                    // For this value the loop reopens the dialog on the same working copy without
                    // renaming anything.
                    if (l_NewJobname == Support.EmbeddedStrings.ReadPackedString(2384))
                    {
                        continue;
                    }
                    // change Folder
                    TreeNode l_selectedNode = siteTree.SelectedNode;
                    // CopySite copies the working file into the folder itself before moving it.
                    l_saveResult = CopySite(ref l_selectedNode, l_NewJobname, caldeRex.MyDocumentsFolder
                        +"\\"+Application.ProductName+Support.EmbeddedStrings.ReadPackedString(138041));
                    switch (l_saveResult)
                    {
                        case SAVETYPE.S_FOLDEREXISTS:
                        {
                            string l_prompt;
                            // The existing folder path fills {1} and importPath fills {0}. No flag
                            // is set, so the dialog opens again.
                            l_prompt = string.Format("{1} already exists "
                                +"{0}Cancel {1} now or enter a different new name ",
                                importPath, BaseFolder+"\\"+l_NewJobname);
                            DialogResult l_Sresult = MessageBox.Show(l_prompt, 
                                exportPath, MessageBoxButtons.OK, 
                                MessageBoxIcon.Exclamation);
                            
                        }; break;
                        case SAVETYPE.S_OK:
                        {
                            l_exitFlag = true;
                            xmlUtilities.CreateJobStructure(BaseFolder);
                            // Recreate treeView for search Filter
                            if (filterCheckBox.Checked)
                                {
                                ApplyFilter();
                                }
                            else
                                {
                                LoadSiteTree(caldeRex.MyDocumentsFolder
                                    +"\\"+Application.ProductName+"\\Jobfolders.xml");
                                }

                            // now select the node we've just amended
                            TreeNode[] l_found;
                            // Find is given false, so only top-level nodes are searched by their
                            // Name key. A miss throws on the index, and the empty catch absorbs
                            // it.
                            l_found = siteTree.Nodes.Find(l_NewJobname, false);
                            try
                            {
                                siteTree.SelectedNode = l_found[0];
                            }   
                            catch
                            {
                            }
                        }; break;
                        case SAVETYPE.S_FOLDEREXCEPTION:
                                {
                                // The next pass restores Undo.xml over the original and returns.
                                l_redo = true;
                                }; break;
                        default: break;
                    }
                }
                else // File details have NOT changed so assume Reuse existing file 
                    {
                    // With the name unchanged there is no folder work. The edited copy simply
                    // replaces the original.
                    System.IO.File.Copy(caldeRex.MyDocumentsFolder
						+"\\"+Application.ProductName+Support.EmbeddedStrings.ReadPackedString(138041), 
                        siteTree.SelectedNode.Tag.ToString()+"\\Jobfolder.xml", true);
                    l_exitFlag = true;

                    xmlUtilities.CreateJobStructure(BaseFolder);
                    // Recreate treeView for search Filter
                    if (filterCheckBox.Checked)
                        {
                        ApplyFilter();
                        }
                    else
                        {
                        LoadSiteTree(caldeRex.MyDocumentsFolder
						    +"\\"+Application.ProductName
						    +"\\Jobfolders.xml");
                        }
                    TreeNode[] l_found;

                    // now select the node we've just amended
                    try
                    {
                        // The name is unchanged here, so the search uses the same name the node
                        // already had.
                        l_found = siteTree.Nodes.Find(l_NewJobname, false);
                        siteTree.SelectedNode = l_found[0];
                    }
                    catch
                    {
                    }
                }
            }
        }

        private void EditSiteDocumentClick(object sender, System.EventArgs e)
        {
            EditSiteDocument();
        }
    }
}
