/*
 * Builds and keeps the site selection tree from XML. AppendDirectoryReports turns each subfolder's
 * XMLDescriptor.xml into a node element of clientXmlDocument. LoadSiteTree and RefreshSiteReports
 * read a saved document of nested node elements back into siteTree as client, site and report
 * levels. SiteTreeAfterSelect reacts to the selected level by setting the current survey, folder
 * and pending values and the toolbar state. Report entries need a dash-separated year-month-day
 * sitetime; a bad one raises a warning and opens that report's descriptor in an editor.
 */
#region Using directives

using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using Microsoft.Win32;

#endregion

namespace Ralbevan
{
	public partial class SiteSelect : System.Windows.Forms.Form
	{
		/// <summary>
		/// Scans only the immediate subfolders of path and appends one node element under parent
		/// for each folder that holds an XMLDescriptor.xml; other folders are skipped. An argument
		/// typed XmlElement binds to this overload, which normalises the descriptor first. parent
		/// must belong to clientXmlDocument, since AppendChild rejects nodes created by another
		/// document. GetDirectories throws if path does not exist.
		/// </summary>
		private void AppendDirectoryReports(string path, XmlElement parent)
		{
			DirectoryInfo directory = new DirectoryInfo(path);
			DirectoryInfo[] subDirectories = directory.GetDirectories();
			string descriptorPath;
			XmlElement nodeElement;
			XmlElement customerElement;
			XmlElement sampleElement;
			XmlElement tagElement;
			XmlElement siteTimeElement;
			XmlElement classElement;
			XmlElement typeElement;
			XmlText customerText;
			XmlText sampleText;
			XmlText tagText;
			XmlText siteText;
			XmlText dateTimeText;
			XmlText typeText;
			foreach(DirectoryInfo subDirectory in subDirectories)
			{
				descriptorPath = subDirectory.FullName + "\\" + "XMLDescriptor.xml";
				if ( File.Exists(descriptorPath) )
				{
					xmlUtilities.NormaliseXML( descriptorPath );
					nodeElement = clientXmlDocument.CreateElement( "node");
					customerElement = clientXmlDocument.CreateElement( "customer");
					sampleElement = clientXmlDocument.CreateElement( "sample");
					tagElement = clientXmlDocument.CreateElement( "tag");
					siteTimeElement = clientXmlDocument.CreateElement( "sitetime");

					classElement = clientXmlDocument.CreateElement( "class");
					typeElement = clientXmlDocument.CreateElement( "type");

					// Values come from the descriptor's SampleDetails section, but tag holds the
					// subfolder's own full path. Note the mapping as written: sitetime receives
					// the Site entry, class the Datetime entry and type the Tag entry.
					customerText = clientXmlDocument.CreateTextNode( xmlUtilities.Read( descriptorPath, "SampleDetails", "Customer") );
					sampleText = clientXmlDocument.CreateTextNode( xmlUtilities.Read( descriptorPath, "SampleDetails", "Sample"));
					tagText = clientXmlDocument.CreateTextNode( subDirectory.FullName );
					siteText = clientXmlDocument.CreateTextNode( xmlUtilities.Read( descriptorPath, "SampleDetails", "Site"));
					dateTimeText = clientXmlDocument.CreateTextNode( xmlUtilities.Read( descriptorPath, "SampleDetails", "Datetime"));
					typeText = clientXmlDocument.CreateTextNode( xmlUtilities.Read( descriptorPath, "SampleDetails", "Tag"));

					// The node is attached to parent before its children are added; the DOM allows
					// either order and the finished subtree is the same.
					parent.AppendChild(nodeElement);
					nodeElement.AppendChild( customerElement);
					nodeElement.AppendChild( sampleElement);
					nodeElement.AppendChild( tagElement );
					nodeElement.AppendChild( siteTimeElement );
					nodeElement.AppendChild( classElement );
					nodeElement.AppendChild( typeElement );

					customerElement.AppendChild( customerText );
					sampleElement.AppendChild( sampleText );
					tagElement.AppendChild( tagText );
					siteTimeElement.AppendChild( siteText );
					classElement.AppendChild( dateTimeText );
					typeElement.AppendChild( typeText );
				}
			}
		}
		
		/// <summary>
		/// Same scan and element layout as the XmlElement overload, but without the NormaliseXML
		/// call. It is chosen when the argument's static type is XmlNode rather than XmlElement.
		/// </summary>
		private void AppendDirectoryReports(string path, XmlNode parent)
		{
			DirectoryInfo directory = new DirectoryInfo( path);
			DirectoryInfo[] subDirectories = directory.GetDirectories();
			string descriptorPath;
			XmlElement nodeElement;
			XmlElement customerElement;
			XmlElement sampleElement;
			XmlElement tagElement;
			XmlElement siteTimeElement;
			XmlElement classElement;
			XmlElement typeElement;
			XmlText customerText;
			XmlText sampleText;
			XmlText tagText;
			XmlText siteText;
			XmlText dateTimeText;
			XmlText typeText;
			foreach (DirectoryInfo subDirectory in subDirectories)
			{
				descriptorPath = subDirectory.FullName + "\\" + "XMLDescriptor.xml";
				if ( File.Exists(descriptorPath) )
				{
					nodeElement = clientXmlDocument.CreateElement("node");
					customerElement = clientXmlDocument.CreateElement("customer");
					sampleElement = clientXmlDocument.CreateElement("sample");
					tagElement = clientXmlDocument.CreateElement("tag");
					siteTimeElement = clientXmlDocument.CreateElement("sitetime");

					classElement = clientXmlDocument.CreateElement("class");
					typeElement = clientXmlDocument.CreateElement("type");

					customerText = clientXmlDocument.CreateTextNode( xmlUtilities.Read( descriptorPath, "SampleDetails", "Customer"));
					sampleText = clientXmlDocument.CreateTextNode( xmlUtilities.Read( descriptorPath, "SampleDetails", "Sample"));
					tagText = clientXmlDocument.CreateTextNode( subDirectory.FullName );
					siteText = clientXmlDocument.CreateTextNode( xmlUtilities.Read( descriptorPath, "SampleDetails", "Site"));
					dateTimeText = clientXmlDocument.CreateTextNode( xmlUtilities.Read( descriptorPath, "SampleDetails", "Datetime"));
					typeText = clientXmlDocument.CreateTextNode( xmlUtilities.Read( descriptorPath, "SampleDetails", "Tag"));

					parent.AppendChild(nodeElement);
					nodeElement.AppendChild( customerElement);
					nodeElement.AppendChild( sampleElement);
					nodeElement.AppendChild( tagElement );
					nodeElement.AppendChild( siteTimeElement );
					nodeElement.AppendChild( classElement );
					nodeElement.AppendChild( typeElement );

					customerElement.AppendChild( customerText );
					sampleElement.AppendChild( sampleText );
					tagElement.AppendChild( tagText );
					siteTimeElement.AppendChild( siteText );
					classElement.AppendChild( dateTimeText );
					typeElement.AppendChild( typeText );
				}
			}
		}

		/// <summary>
		/// Mirrors an XML subtree into treeNode recursively: each XML child becomes a tree node
		/// named after the XML node, and each leaf shows its own markup. For example, the text
		/// inside customer first appears as "#text" and is then replaced by its trimmed value.
		/// </summary>
		private void BuildTreeFromXml(XmlNode xmlNode, TreeNode treeNode)
		{
			if (xmlNode.HasChildNodes)
			{
				XmlNodeList childNodes = xmlNode.ChildNodes;
				for ( int index = 0; index <= childNodes.Count - 1; index++)
				{
					XmlNode childXmlNode = xmlNode.ChildNodes[index];
					treeNode.Nodes.Add( new TreeNode( childXmlNode.Name));

					// Nodes[index] is the node just added only if treeNode started with no
					// children; existing children would shift the index and attach the subtree to
					// the wrong node.
					TreeNode childTreeNode = treeNode.Nodes[index];
					BuildTreeFromXml(childXmlNode, childTreeNode);
				}
			}
			else
			{
				// The text of a childless element is its trimmed outer markup, not an empty
				// string.
				treeNode.Text = xmlNode.OuterXml.Trim();
			}
		}
		
		/// <summary>
		/// Rebuilds the report children of the selected site node from fileName. Returns false if
		/// any report had an unreadable date. Any other exception, such as no selection or a load
		/// failure, is absorbed by the empty outer catch.
		/// </summary>
		private bool RefreshSiteReports(string fileName)
		{
			bool success = true;
			try
			{
				int childCount = siteTree.SelectedNode.Nodes.Count;
				int index;
				// Removing index 0 childCount times empties the collection, because each removal
				// shifts the remaining nodes down.
				for (index=0; index<childCount; index++)
				{
					siteTree.SelectedNode.Nodes.RemoveAt( 0 );
				}
				XmlDocument document = new XmlDocument();
				document.Load(fileName);
				
				// Finds the saved site node whose customer text equals the selected node's text
				// and whose tag text equals its Tag. The values pass through WrapXPathString
				// before they are placed in the expression.
				string query = String.Format( "//node[customer/text()={0} and tag/text()={1}]"
					, xmlUtilities.WrapXPathString( siteTree.SelectedNode.Text)
					, xmlUtilities.WrapXPathString( siteTree.SelectedNode.Tag.ToString() )
					);
				XmlNode siteNode = document.SelectSingleNode(query);
				// With no match, siteNode is null and this call throws. The outer catch then
				// returns true, with the selected node already emptied.
				XmlNodeList reportNodes = siteNode.SelectNodes("node");
				
				foreach ( XmlNode reportNode in reportNodes )
				{
					XmlNode customerNode = reportNode.SelectSingleNode("customer");
					XmlNode sampleNode = reportNode.SelectSingleNode("sample");
					XmlNode tagNode = reportNode.SelectSingleNode("tag");
					XmlNode siteTimeNode = reportNode.SelectSingleNode("sitetime");
					XmlNode classNode = reportNode.SelectSingleNode("class");
					DateTime siteTime = new DateTime();
					try
					{
						// Expects three dash-separated integers read as year, month and day.
						// Missing parts, non-numbers, values outside Int16 or an impossible date
						// all throw into the catch below.
						string[] dateParts = siteTimeNode.InnerText.Split('-');
						siteTime = new DateTime( Convert.ToInt16(dateParts[0]), Convert.ToInt16(dateParts[1]), Convert.ToInt16(dateParts[2]));
						TreeNode reportTreeNode = new TreeNode();
						// The Name holds only "customer - sample". The Text adds the long date and
						// the class text, each joined by " : ". The Tag carries the report's
						// folder path.
						reportTreeNode.Name = customerNode.InnerText + " - " + sampleNode.InnerText;
						reportTreeNode.Text = customerNode.InnerText  + " - " + sampleNode.InnerText + " : " + siteTime.Date.ToLongDateString() + " : " + classNode.InnerText;
						reportTreeNode.Tag = tagNode.InnerText;
						siteTree.SelectedNode.Nodes.Add( reportTreeNode );
					}
					catch
					{
						// Warns and opens the descriptor under the report's tag folder for
						// editing, then continues with the next report. A missing sitetime element
						// makes this handler throw too, and the outer catch then ends the whole
						// refresh.
						MessageBox.Show(
							"Sample : ["+ customerNode.InnerText + " - " + sampleNode.InnerText + "] has a corrupt datestamp : [" + siteTimeNode.InnerText, "Oops!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
						EditXML editor = new EditXML( tagNode.InnerText + "\\" + "XMLDescriptor.xml", "File Editor");
						editor.ShowDialog();
						success = false;
					}
				}
			}
			catch
			{
			}
			return success;
		}
		
		/// <summary>
		/// Replaces the whole tree with three levels read from fileName: clients under the document
		/// element, sites under each client, and reports under each site. Client and site nodes are
		/// named and labelled from customer and sample. Every tree node's Tag is its tag text.
		/// </summary>
		private bool LoadSiteTree(string fileName)
		{

			bool success = true;
			try
			{
				XmlDocument document = new XmlDocument();
				document.Load(fileName);

				// Clearing happens only after a successful load, so a parse failure leaves the
				// current tree on screen.
				siteTree.Nodes.Clear();

				// "/*/node" matches only the nodes directly under the document element, so site and
				// report nodes are read only through their parent nodes.
				XmlNodeList clientNodes = document.SelectNodes("/*/node");
				foreach (XmlNode clientNode in clientNodes)
				{
					XmlNode clientNameNode = clientNode.SelectSingleNode("customer");
					XmlNode clientTagNode = clientNode.SelectSingleNode("tag");
					TreeNode clientTreeNode = new TreeNode();
					clientTreeNode.Name = clientNameNode.InnerText;
					clientTreeNode.Text = clientNameNode.InnerText;
					clientTreeNode.Tag = clientTagNode.InnerText;
					siteTree.Nodes.Add( clientTreeNode );

					XmlNodeList siteNodes = clientNode.SelectNodes("node");
					foreach (XmlNode siteNode in siteNodes)
					{
						XmlNode siteNameNode = siteNode.SelectSingleNode("sample");
						XmlNode siteTagNode = siteNode.SelectSingleNode("tag");
						TreeNode siteTreeNode = new TreeNode();
						siteTreeNode.Name = siteNameNode.InnerText;
						siteTreeNode.Text = siteNameNode.InnerText;
						siteTreeNode.Tag = siteTagNode.InnerText;
						clientTreeNode.Nodes.Add( siteTreeNode );

						XmlNodeList reportNodes = siteNode.SelectNodes("node");
						foreach (XmlNode reportNode in reportNodes)
						{
							XmlNode customerNode = reportNode.SelectSingleNode("customer");
							XmlNode sampleNode = reportNode.SelectSingleNode("sample");
							XmlNode tagNode = reportNode.SelectSingleNode("tag");
							XmlNode siteTimeNode = reportNode.SelectSingleNode("sitetime");
							XmlNode classNode = reportNode.SelectSingleNode("class");
							DateTime siteTime = new DateTime();
							try
							{
								// Same parsing and error path as RefreshSiteReports; a bad date
								// only skips that report and marks the result false.
								string[] dateParts = siteTimeNode.InnerText.Split('-');
								siteTime = new DateTime( Convert.ToInt16(dateParts[0]), Convert.ToInt16(dateParts[1]), Convert.ToInt16(dateParts[2]));
								TreeNode reportTreeNode = new TreeNode();
								reportTreeNode.Name = customerNode.InnerText + " - " + sampleNode.InnerText;
								reportTreeNode.Text = customerNode.InnerText  + " - " + sampleNode.InnerText + " : " + siteTime.Date.ToLongDateString() + " : " + classNode.InnerText; 
								reportTreeNode.Tag = tagNode.InnerText;
								siteTreeNode.Nodes.Add( reportTreeNode );
							}
							catch
							{
								MessageBox.Show(
									"Sample : ["+ customerNode.InnerText + " - " + sampleNode.InnerText + "] has a corrupt datestamp : [" + siteTimeNode.InnerText, "Oops!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
								EditXML editor = new EditXML( tagNode.InnerText + "\\" + "XMLDescriptor.xml", "File Editor");
								editor.ShowDialog();
								success = false;
							}
						} // foreach
					} // foreach
				} // foreach
				// Turning Sorted on reorders all the nodes just added by their Text.
				siteTree.Sorted = true;
			}
			catch ( XmlException exception )
			{
				// Only XmlException is caught here; it shows the message and still returns true.
				// Other exceptions, such as a missing file or a missing customer element, reach
				// the caller.
				MessageBox.Show( exception.Message );
			}
			return success;
		}
		
		/// <summary>
		/// Runs after each selection change. The selected node's Tag drives the folder box, the
		/// window caption and the file list. The node's depth then decides which paths are recorded
		/// and which buttons are active. Any depth below 2 only gets the common part.
		/// </summary>
		private void SiteTreeAfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
           
            folderTextBox.Text = siteTree.SelectedNode.Tag.ToString();
			this.Text = siteTree.SelectedNode.Tag.ToString();
			PopulateFileList(siteTree.SelectedNode.Tag.ToString());
			// The context button is hidden first, and only the cases under the root client show it
			// again.
			contextActionButton.Visible = false;
            contextSeparator.Visible = false;
			switch (siteTree.SelectedNode.Level)
			{
			     default:
				    break;
				
			    // A client node. Here CurrentSurveyPath takes the Tag, whereas the deeper cases
			    // store the client's Text. CurrentSurveyName and currentNodeCount keep their
			    // earlier values.
			    case 0 : // customer
				    CurrentSurveyPath = siteTree.SelectedNode.Tag.ToString();
                    CurrentFolderPath = string.Empty;
                    PendingSurveyPath = string.Empty;
					addSiteButton.Enabled = true;
					addReportButton.Enabled = false;
					cancelButton.Enabled = true;
					finishButton.Enabled = false;
                    editButton.Enabled = true;
					editButton.ToolTipText = rootEditToolTip;
					deleteToolButton.ToolTipText = clientNodeText;
                    // The comparison ignores case through ToLower. Sites cannot be added to the
                    // root client.
                    if (siteTree.SelectedNode.Text.ToLower() == rootNodeName.ToLower()) addSiteButton.Enabled = false;
                break; 

			    case 1 :
				    System.Windows.Forms.TreeNode parentNode = siteTree.SelectedNode.Parent;
				    CurrentSurveyPath = parentNode.Text;
					CurrentSurveyName = parentNode.Tag.ToString();
					CurrentFolderPath = siteTree.SelectedNode.Text;
					// GetNodeCount(false) counts only the direct report children, not deeper
					// descendants.
					currentNodeCount = siteTree.SelectedNode.GetNodeCount(false);
                    PendingSurveyPath = string.Empty;
					addSiteButton.Enabled = false;
					addReportButton.Enabled = true;
					cancelButton.Enabled = false;
					finishButton.Enabled = true;
                    editButton.Enabled = true;
					editButton.ToolTipText = siteEditToolTip;
					deleteToolButton.ToolTipText = selectedClientKey;
                    // Under the root client, the context button offers the site import action and
                    // adding reports is disabled.
                    if( CurrentSurveyPath.ToLower() == rootNodeName.ToLower())
                    {
                        contextActionButton.Visible = true;
                        contextSeparator.Visible = true;
                        contextActionButton.ToolTipText = siteImportToolTip;
                        addReportButton.Enabled = false;
                    }
                break;

                // A report node. The folder, count and survey fields describe its parent site and
                // grandparent client, and the report's own Text becomes the pending value.
                case 2 :
				    System.Windows.Forms.TreeNode siteNode = siteTree.SelectedNode.Parent;
					CurrentFolderPath = siteNode.Text;
					currentNodeCount = siteNode.GetNodeCount(false);
					System.Windows.Forms.TreeNode clientNode = siteNode.Parent;
					CurrentSurveyPath = clientNode.Text;
					CurrentSurveyName = clientNode.Tag.ToString();
                    PendingSurveyPath = siteTree.SelectedNode.Text;
					addSiteButton.Enabled = false;
					addReportButton.Enabled = false;
					cancelButton.Enabled = false;
					finishButton.Enabled = false;
                    editButton.Enabled = true;
					editButton.ToolTipText = reportEditToolTip;
					deleteToolButton.ToolTipText = reportDeleteToolTip;
            
                    if( CurrentSurveyPath.ToLower() == rootNodeName.ToLower())
                    {
                        contextActionButton.Visible = true;
                        contextSeparator.Visible = true;
                        contextActionButton.ToolTipText = clientSearchText;
                    }
                break;
            }
        }
        
         /// <summary>
         /// Lists the *.rep files of selectedpath in fileList as FileInfo items. The list is
         /// cleared first, so a missing folder leaves it empty.
         /// </summary>
         public void PopulateReportFiles(string selectedpath)
        {
            fileList.Items.Clear();

            if ( Directory.Exists(selectedpath) )
            {
                DirectoryInfo directory = new DirectoryInfo(selectedpath) ;
                FileInfo[] files = directory.GetFiles("*.rep");

                foreach (FileInfo file in files)
                {
                    // This is an equality test, not a flag test. A file with any other attribute,
                    // for example Archive combined with ReadOnly, is left out.
                    if (file.Attributes == FileAttributes.Archive || file.Attributes == FileAttributes.Normal)
                    {
                        fileList.Items.Add((Object)file);
                    }
                }
            }
        }
    }
}
