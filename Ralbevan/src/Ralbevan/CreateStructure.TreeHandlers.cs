/*
 * Handles the tree and button events of the structure-editing form and saves the edited structure.
 * Deleting a tree node also removes one entry from one of six element lists. The list is chosen by
 * the parent node's position and the entry by the node's own position, so tree order and list
 * order must stay aligned. Saving first runs createPandWFiles; when that returns false and the
 * user confirms, MergeTemplateElements checks each element list against its template list, the
 * structure files are built and exported, and UpdateCompanyData rewrites the company data file.
 * Closing sets Cancel and a completed save sets OK before the form is hidden.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Security;
using System.Security.Cryptography;

//--------------------------------------------------------------------------
// Class: CreateStructure
//--------------------------------------------------------------------------
namespace Ralbevan
{
    public partial class CreateStructure : Form
    {
		//--------------------------------------------------------------------------
		// Function: DeleteSelectedNode
		//
		// Removes the selected node and its element from the structure.
		//
		//--------------------------------------------------------------------------
		void DeleteSelectedNode(object sender, EventArgs e)
		{
		    // Nothing is removed without a selection, but the tree is still refreshed and focused
		    // at the end.
		    if (this.structureTree.SelectedNode != null)
		    {
		        // Root nodes have no parent and stay in place; only their children correspond to
		        // entries in the element lists.
		        if (this.structureTree.SelectedNode.Parent != null)
		        {
		            TreeNode selNode = this.structureTree.SelectedNode;

					string strRemoveMessage;
					// The node's image index, compared as text against a stored string, decides
					// whether the node is removed or only reported in a message.
					if (selNode.ImageIndex.ToString() != ResourceStrings.StringTable.ReadPackedString(36481))
					{
		                // The parent's position among the root nodes is cast to XMLFileType to
		                // pick the list, so the root order must match the enum values. The node's
		                // own Index is the list index, so removing the third child removes element
		                // 2 of that list.
		                switch ((XMLFileType)this.structureTree.SelectedNode.Parent.Index)
		                {
							case XMLFileType.Company:
								this.companyElements.RemoveAt(this.structureTree.SelectedNode.Index);
								break;
							case XMLFileType.Client:
								this.clientElements.RemoveAt(this.structureTree.SelectedNode.Index);
								break;
							case XMLFileType.Site:
								this.siteElements.RemoveAt(this.structureTree.SelectedNode.Index);
								break;
							case XMLFileType.Survey:
								this.surveyElements.RemoveAt(this.structureTree.SelectedNode.Index);
								break;
							case XMLFileType.Observation:
								this.observationElements.RemoveAt(this.structureTree.SelectedNode.Index);
								break;
							case XMLFileType.Freetext:
								this.freetextElements.RemoveAt(this.structureTree.SelectedNode.Index);
								break;
							// A parent position outside the listed types removes no list element,
							// but the node is still taken off the tree below.
							default:
								break;
						}
		                // Mono's TreeNodeCollection.Remove ignores a node of another collection, so the node
		                // removes itself from its parent.
		                this.structureTree.SelectedNode.Remove();
		            }
		            else
					{
						// A node that may not be removed produces a message built from
						// fileTypeName and the node text, and the lists are left unchanged.
						strRemoveMessage = String.Format(ResourceStrings.StringTable.ReadPackedString(54110), fileTypeName, selNode.Text);
						DialogResult result = MessageBox.Show(strRemoveMessage);
		            }
		        }
		    }
		    this.structureTree.Refresh();
		    this.structureTree.Focus();
		}
		//--------------------------------------------------------------------------
		// Function: HandleRefreshClick
		//
		// Refreshes the view.
		//
		//--------------------------------------------------------------------------
		void HandleRefreshClick(object sender, EventArgs e)
		{
		    RefreshView();
		}
		//--------------------------------------------------------------------------
		// Function: RefreshView
		//
		// Rebuilds the element of the current grid row and refreshes the tree.
		//
		//--------------------------------------------------------------------------
		void RefreshView()
		{
		    // With no grid rows there is no current cell, so no element is rebuilt.
		    if (this.dataGrid.RowCount > 0)
		    {
		        // CurrentCellAddress holds the column in X and the row in Y, so Y is the row index
		        // passed on.
		        Point cur = this.dataGrid.CurrentCellAddress;
		        RebuildElement((cur.Y));
		    }

		    this.structureTree.Refresh();
		    this.structureTree.Focus();
		}
		//--------------------------------------------------------------------------
		// Function: HandleNoOpClick
		//
		// Does nothing.
		//
		//--------------------------------------------------------------------------
		void HandleNoOpClick(object sender, EventArgs e)
		{
		}
		//--------------------------------------------------------------------------
		// Function: HandleTreeNodeSelected
		//
		// Looks up the selected node among the existing page names.
		//
		//--------------------------------------------------------------------------
		void HandleTreeNodeSelected(object sender, TreeViewEventArgs e)
		{
		    if (this.structureTree.SelectedNode != null)
		    {
		        // The finder holds the selected node so that its NodeNameEquals method can serve
		        // as the predicate for the page name search.
		        TreeNodeFinder arg = new TreeNodeFinder();
		        arg.Node = this.structureTree.SelectedNode;
		        this.existingPageNames.Find(new Predicate<string>(arg.NodeNameEquals));
		    }
		}
		//--------------------------------------------------------------------------
		// Function: HandleTreeNodeMouseClick
		//
		// Does nothing.
		//
		//--------------------------------------------------------------------------
		void HandleTreeNodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
		{
		}
		//--------------------------------------------------------------------------
		// Function: HandleCloseClick
		//
		// Hides the form.
		//
		//--------------------------------------------------------------------------
		void HandleCloseClick(object sender, EventArgs e)
		{
		    // The dialog result ends a dialog so that Mono gives the owner its input back.
		    DialogResult = DialogResult.Cancel;
		    // Hiding keeps the form instance alive, so its lists and tree keep their state for the
		    // next time it is shown.
		    this.Hide();
		}
		//--------------------------------------------------------------------------
		// Function: UpdateCompanyData
		//
		// Copies the values of the existing data file into the data of the new
		// template, cut to each element's maximum length, and writes the data file.
		//
		// Parameters:
		// NewTemplateFileName - the name of the new template file which has been created.
		// TemplateFileName - the name of the data file created from the template.
		//
		//--------------------------------------------------------------------------
		public void UpdateCompanyData(string NewTemplateFileName, string TemplateFileName)
		{
		    string strData = String.Empty;
		    XMLutilities utils = new XMLutilities();
			List<XMLutilities.RDXMLElement> arrelements = new List<XMLutilities.RDXMLElement>();

			List<XMLutilities.RDXMLElement> arrnewData = new List<XMLutilities.RDXMLElement>();
			List<XMLutilities.RDXMLElement> arrnewelements = new List<XMLutilities.RDXMLElement>();
			ElementListHolder tempstruct2 = new ElementListHolder();
			tempstruct2.Elements = new List<XMLutilities.RDXMLElement>();
			// The existing data file supplies its format and its values; the values go into the
			// holder so the index matcher can read them.
			utils.GetFileFormatInfo(TemplateFileName, ref arrelements);
		    utils.GetFileDataInfo(TemplateFileName, ref tempstruct2.Elements);
		    // The new template supplies the format list that is written out and the data list that
		    // receives the old values.
		    utils.GetFileFormatInfo(NewTemplateFileName, ref arrnewelements);
		    utils.GetFileDataInfo(NewTemplateFileName, ref arrnewData);
		    Predicate<XMLutilities.RDXMLElement> arrnewDataNameFoundelidx = null;
		    Predicate<XMLutilities.RDXMLElement> arrnewDataNameFoundelidx2 = null;
		
			// The matcher walks the old values by Index. Its two predicates are created once and
			// read Index at each call, so advancing Index changes which element they match.
			ElementListIndexMatcher tempstruct3 = new ElementListIndexMatcher();
			tempstruct3.Holder = tempstruct2;
		    tempstruct3.Index = 0;
		    while (tempstruct3.Index < tempstruct2.Elements.Count)
		    {
		        XMLutilities.RDXMLElement newData = arrnewData.Find(arrnewDataNameFoundelidx ?? (arrnewDataNameFoundelidx = new Predicate<XMLutilities.RDXMLElement>(tempstruct3.NameMatchesIndexed)));
		        // A result with a null Name means the old value has no counterpart in the new
		        // template, so it is dropped.
		        if (newData.Name != null)
		        {
		            int idx = arrnewData.FindIndex(arrnewDataNameFoundelidx2 ?? (arrnewDataNameFoundelidx2 = new Predicate<XMLutilities.RDXMLElement>(tempstruct3.NameMatchesIndexedElement)));
		            XMLutilities.RDXMLElement oldData = tempstruct2.Elements[tempstruct3.Index];
		            strData = oldData.Value;
		            // Old values longer than the new Maxlen are cut; with Maxlen 10, "Main Street
		            // 42" (14 characters) is stored as "Main Stree".
		            int maxlen = Convert.ToInt32(newData.Maxlen.ToString());
		            if (strData.Length > maxlen)
		            {
		                strData = strData.Substring(0, maxlen);
		            }
		            newData.Value = strData;
		            // Replacing the entry at idx puts the updated element back at the same
		            // position in the new data list.
		            arrnewData.RemoveAt(idx);
		            arrnewData.Insert(idx, newData);
		        }
		        tempstruct3.Index++;
		    }
		    // The result overwrites the existing data file. It uses the new template's format and
		    // a schema file chosen by the host's current language.
		    utils.WriteFile(TemplateFileName, XMLFileType.Company, "Data", arrnewelements, arrnewData, (utils.GetFileSchema(this.CaldeRexHost.MyDocumentsFolder + @"\" + Application.ProductName + @"\Schema\DataSchema_" + this.CaldeRexHost.CurrentLanguage.ToString() + @".XML")));
		}
		//--------------------------------------------------------------------------
		// Function: HandleSaveClick
		//
		// Event fired when the Save button is clicked
		//
		//--------------------------------------------------------------------------
		void HandleSaveClick(object sender, EventArgs e)
		{
			// createPandWFiles fills errors, and its first entry decides further down whether
			// company data is carried over.
			List<bool> errors = new List<bool>();
			this.Cursor = Cursors.WaitCursor;
			if (!createPandWFiles(ref errors))
			{
				this.Cursor = Cursors.WaitCursor;
				String txtFileNameMessage = String.Format(ResourceStrings.StringTable.ReadPackedString(79345), this.closeLabelText, this.clientName, this.ItemName);
				DialogResult newFileName = MessageBox.Show(txtFileNameMessage, this.attributeNameText, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);

				// Cancel restores the default cursor and returns with the form still open and
				// nothing saved.
				if ((newFileName) == DialogResult.Cancel)
				{
					this.Cursor = Cursors.Default;
					return;
				}
				bool bApply = false;
			  
			    // Every merge runs even after an earlier one returns true, so the user is asked
			    // about missing elements of all six types.
			    bApply = MergeTemplateElements(XMLFileType.Company, ref this.companyTemplates, this.companyElements);
				if (MergeTemplateElements(XMLFileType.Client, ref this.clientTemplates, this.clientElements) == true)
				{
				    bApply = true;
				}
				if (MergeTemplateElements(XMLFileType.Site, ref this.siteTemplates, this.siteElements) == true)
				{
				    bApply = true;
				}
				if (MergeTemplateElements(XMLFileType.Survey, ref this.surveyTemplates, this.surveyElements) == true)
				{
				    bApply = true;
				}
				if (MergeTemplateElements(XMLFileType.Observation, ref this.observationTemplates, this.observationElements) == true)
				{
				    bApply = true;
				}
				if (MergeTemplateElements(XMLFileType.Freetext, ref this.freetextTemplates, this.freetextElements) == true)
				{
				    bApply = true;
				}
				// If any element is still missing from its template, the user must confirm before
				// the files are built and exported; otherwise they are built without asking.
				if (bApply)
				{
				    this.confirmMessage = String.Format(ResourceStrings.StringTable.ReadPackedString(79370), this.oldCompanyName, this.newCompanyName, this.ItemName);
				    DialogResult newTempFile = MessageBox.Show(this.confirmMessage, this.attributeNameText, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
				    if ((newTempFile) == DialogResult.Yes)
				    {
				        BuildStructureFiles(false);
				        ExportStructure();
				    }
				}
				else
				{
				    BuildStructureFiles(false);
				    ExportStructure();
				}
				// Company data is carried over only when the first error flag is false.
				if (!errors[0])
				{
					UpdateCompanyData(this.DataFolder + ResourceStrings.StringTable.ReadPackedString(31037), this.CaldeRexHost.MyDocumentsFolder + @"\" + Application.ProductName + ResourceStrings.StringTable.ReadPackedString(31064));
				}
		    }
		    // OK is set even when the user declined the rebuild above, as long as the first prompt
		    // was not cancelled.
		    DialogResult = DialogResult.OK;
		    this.Hide();
		}
		//--------------------------------------------------------------------------
		// Function: MergeTemplateElements
		//
		// Looks for elements that are missing from the template and offers to add
		// them. Returns true if any missing element was not added.
		//
		//--------------------------------------------------------------------------
		bool MergeTemplateElements(XMLFileType XMLFileType, ref List<RDXMLTemplateElement> current_node, List<XMLutilities.RDXMLElement> generatedElements)
		{
		    // bApply becomes true when a generated element lacks a template entry and either the
		    // user declines to add it or TryEditTemplateElement returns false.
		    bool bApply = false;
		    Predicate<RDXMLTemplateElement> current_nodeelidx = null;
		    ElementMatcher2 tempstruct11 = new ElementMatcher2();
		    foreach (XMLutilities.RDXMLElement data in generatedElements)
		    {
		        tempstruct11.Reference = data;
		        // The matcher holds the current generated element in Reference. The cached
		        // predicate reads Reference at each call, so every pass searches the template list
		        // for the current element's name.
		        RDXMLTemplateElement currentTemplateElement = current_node.Find(current_nodeelidx ?? (current_nodeelidx = new Predicate<RDXMLTemplateElement>(tempstruct11.NameMatchesReferenceElement)));
		        // A result with a null Name means no template entry has this element's name.
		        if (currentTemplateElement.Name == null)
		        {
		            // The element is missing from the template, ask whether to add it
		            string txtMissingElementMessage =String.Format(ResourceStrings.StringTable.ReadPackedString(79395), XMLFileType, data.Name, data.Value, formatText);
		            DialogResult result = MessageBox.Show(txtMissingElementMessage, this.attributeNameText, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);

		            if ((result) == DialogResult.Yes)
		            {
		                // The new entry copies name, maximum length, type and value from the
		                // generated element before it is handed over for editing.
		                RDXMLTemplateElement newTemplateElement = default(RDXMLTemplateElement);
		                newTemplateElement.Name = data.Name;
		                newTemplateElement.Maxlen = data.Maxlen;
		                newTemplateElement.Type = data.Type;
		                newTemplateElement.Value = data.Value;
		                if (!TryEditTemplateElement(XMLFileType, newTemplateElement))
		                {
		                    bApply = true;
		                }
		            }
		            else
					{
		                bApply = true;
		            }
		        }
		    }
		    // For example, with three generated elements of which one is missing and declined, the
		    // result is true, and the caller then asks for confirmation before rebuilding.
		    return bApply;
		}
	}
}
