/*
 * Handles row editing of template elements shown in the grid and reordering of nodes in the
 * structure tree. Each template operation picks one of six parallel lists from
 * StructureComboBox.SelectedIndex cast to XMLFileType. Grid row index N is treated as position N
 * in that list. Every add, delete or rename ends with WriteTemplateData(closeTagText). Tree moves
 * clone the node into its new slot, remove the old node, and then swap the matching entries in the
 * element list chosen by the parent node's index.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Windows.Forms;
using System.Drawing;
using Support;
using System.Security.Cryptography;
using System.Linq;

namespace Ralbevan
{
    public partial class CreateStructure : System.Windows.Forms.Form
    {
        /// <summary>
        /// Shows the EditXML dialog modally, so nothing below runs until it closes. Returns the
        /// dialog's EditResult. Only when that is true is the edited element appended to the end of
        /// the template list for Template and the templates written out. A cancelled dialog leaves
        /// the lists and output untouched.
        /// </summary>
        private bool TryEditTemplateElement(XMLFileType Template, RDXMLTemplateElement TemplateData)
        {
	        bool			ReturnValue;
            EditXML EditTemplateData = new EditXML(TemplateData);

	         EditTemplateData.ShowDialog();

            ReturnValue = EditTemplateData.EditResult;
	        if (ReturnValue)   // OK button pressed
		        {											 
	            TemplateData= EditTemplateData.TemplateData;
		        // Appends rather than inserts, so the new element gets the next index. That keeps
		        // it in step with a grid row added at the end.
		        switch ((XMLFileType)Template)
			        {
				    case XMLFileType.Company:
                        companyTemplates.Add(EditTemplateData.TemplateData);
				        break;
			        case XMLFileType.Client:
				        clientTemplates.Add(EditTemplateData.TemplateData);
				        break;
			        case XMLFileType.Site:
				        siteTemplates.Add(EditTemplateData.TemplateData);
				        break;
			        case XMLFileType.Survey:
				        surveyTemplates.Add(EditTemplateData.TemplateData);
				        break;
			        case XMLFileType.Observation:
				        observationTemplates.Add(EditTemplateData.TemplateData);
				        break;
			        case XMLFileType.Freetext:
				        freetextTemplates.Add(EditTemplateData.TemplateData);
				        break;
			        }								
			// Writes after the append, so the saved output includes the new element.
			WriteTemplateData(closeTagText);
		        }
       
	        return ReturnValue;
        }

        /// <summary>
        /// Colours a row by whether its header name appears in the default element list for the
        /// selected structure type. Rows with no header value keep their existing style.
        /// </summary>
        private void OnCellFormatting(object sender, System.Windows.Forms.DataGridViewCellFormattingEventArgs e)
        {
	        RDXMLTemplateElement TemplateElement = new RDXMLTemplateElement();

            if (dataGrid.Rows[e.RowIndex].HeaderCell.Value != null)
                {
                    string Temp = dataGrid.Rows[e.RowIndex].HeaderCell.Value.ToString();
                    // Name starts as null. If the combo index matches no case, the check below
                    // still sees null and treats the row as not a default.
                    TemplateElement.Name = null;
                    switch ((XMLFileType)  StructureComboBox.SelectedIndex)
                    {
                        case XMLFileType.Company:
                            TemplateElement = defaultCompanyElements.Find(delegate(RDXMLTemplateElement CTE) { return (CTE.Name == Temp); });
                            break;
                        case XMLFileType.Client:
                            TemplateElement = defaultClientElements.Find(delegate(RDXMLTemplateElement CLTE) { return (CLTE.Name == Temp); });
                            break;
                        case XMLFileType.Site:
                            TemplateElement = defaultSiteElements.Find(delegate(RDXMLTemplateElement STE) { return (STE.Name == Temp); });
                            break;
                        case XMLFileType.Survey:
                            // The Survey case searches cellTemplates, not a list of default
                            // elements like the other five cases.
                            TemplateElement = cellTemplates.Find(delegate(RDXMLTemplateElement SVTE) { return (SVTE.Name == Temp); });
                            break;
                        case XMLFileType.Observation:
                            TemplateElement = defaultObservationElements.Find(delegate(RDXMLTemplateElement OTE) { return (OTE.Name == Temp); });
                            break;
                        case XMLFileType.Freetext:
                            TemplateElement = defaultFreetextElements.Find(delegate(RDXMLTemplateElement FTE) { return (FTE.Name == Temp); });
                            break;
                    }

                    // The check reads Name directly on the Find result, with no null test first. A
                    // name that is not found therefore leaves Name null, and the row is painted
                    // Wheat. Rows named in the defaults are painted White.
                    if (TemplateElement.Name == null)
                    {
                        e.CellStyle.BackColor = System.Drawing.Color.Wheat;
                    }
                    else
                    {
                        e.CellStyle.BackColor = System.Drawing.Color.White;
                    }
                }
        }

        /// <summary>
        /// Uses the same name lookup as OnCellFormatting. createButton2 and helpButton are enabled
        /// only for rows that are not in the default list, so default rows cannot be acted on
        /// through those buttons.
        /// </summary>
        private void UpdateEditButtonsState(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            RDXMLTemplateElement TemplateElement = new RDXMLTemplateElement();

            if (dataGrid.Rows[e.RowIndex].HeaderCell.Value != null)
            {
                string Temp = dataGrid.Rows[e.RowIndex].HeaderCell.Value.ToString();
                TemplateElement.Name = null;
                switch ((XMLFileType)StructureComboBox.SelectedIndex)
                {
                    case XMLFileType.Company:
                        TemplateElement = defaultCompanyElements.Find(delegate(RDXMLTemplateElement CTE) { return (CTE.Name == Temp); });
                        break;
                    case XMLFileType.Client:
                        TemplateElement = defaultClientElements.Find(delegate(RDXMLTemplateElement CLTE) { return (CLTE.Name == Temp); });
                        break;
                    case XMLFileType.Site:
                        TemplateElement = defaultSiteElements.Find(delegate(RDXMLTemplateElement STE) { return (STE.Name == Temp); });
                        break;
                    case XMLFileType.Survey:
                        TemplateElement = cellTemplates.Find(delegate(RDXMLTemplateElement SVTE) { return (SVTE.Name == Temp); });
                        break;
                    case XMLFileType.Observation:
                        TemplateElement = defaultObservationElements.Find(delegate(RDXMLTemplateElement OTE) { return (OTE.Name == Temp); });
                        break;
                    case XMLFileType.Freetext:
                        TemplateElement = defaultFreetextElements.Find(delegate(RDXMLTemplateElement FTE) { return (FTE.Name == Temp); });
                        break;
                }

                if (TemplateElement.Name == null)
                {
                    createButton2.Enabled = true;
                    helpButton.Enabled = true;
                }
                else
                {
                    createButton2.Enabled = false;
                    helpButton.Enabled = false;
                }
            }
        }

       /// <summary>
       /// Removes the row holding the current cell from the grid, then removes the entry at the
       /// same index from the selected template list. The grid and the list must line up index by
       /// index, or the wrong element is deleted.
       /// </summary>
       private void DeleteCurrentRow(object sender, EventArgs e)
       {
             Point CurrentCell = dataGrid.CurrentCellAddress;
             // The row is fetched from CurrentCellAddress.Y before removal, because that address
             // can change once the row is gone.
             DataGridViewRow rowToRemove = dataGrid.Rows[CurrentCell.Y];
             dataGrid.Rows.Remove(rowToRemove);

             switch ((XMLFileType)StructureComboBox.SelectedIndex)
             {
                 case XMLFileType.Company:
                     companyTemplates.RemoveAt(CurrentCell.Y);
                     break;
                 case XMLFileType.Client:
                     clientTemplates.RemoveAt(CurrentCell.Y);
                     break;
                 case XMLFileType.Site:
                     siteTemplates.RemoveAt(CurrentCell.Y);
                     break;
                 case XMLFileType.Survey:
                     surveyTemplates.RemoveAt(CurrentCell.Y);
                     break;
                 case XMLFileType.Observation:
                     observationTemplates.RemoveAt(CurrentCell.Y);
                     break;
                 case XMLFileType.Freetext:
                     freetextTemplates.RemoveAt(CurrentCell.Y);
                     break;
             }

             // Saves the shortened list right away.
             WriteTemplateData(closeTagText);
       }
		
        /// <summary>
        /// Prompts for a new name until the user enters one that passes validation and is unused in
        /// the selected list, or cancels. On success it renames both the grid row header and the
        /// list entry at the same index, then saves.
        /// </summary>
        private void RenameCurrentRow(object sender, EventArgs e)
        {
            bool ESelected = false;
            bool EditOK = false;
            RDXMLTemplateElement TE = new RDXMLTemplateElement();
            PromptDialogs SelectName = new PromptDialogs();
            DataGridViewRow TableRow;

            string TempName = string.Empty;
            string OldName;
            string ReplyString;

            Point TableCell;

            ESelected = false;
            EditOK = false;

            TableCell = dataGrid.CurrentCellAddress;
            TableRow = dataGrid.Rows[TableCell.Y];

            TE.Name = null; TE.Maxlen = null; TE.Value = null; TE.Description = null;
            // A negative SelectedIndex means no structure type is chosen, so the method does
            // nothing.
            if (StructureComboBox.SelectedIndex >= 0)
            {
                while (!ESelected)
                {
                    // TempName is passed by ref. After a rejected name, the next prompt starts
                    // with whatever TempName was reset to.
                    if (SelectName.ShowTextInputDialog(helpButton.Text, EmbeddedStrings.ReadPackedString(416), ref TempName) == DialogResult.OK)
                    {
                        // Keeps the raw input so it can be shown again in the prompt if validation
                        // fails.
                        OldName = TempName;
                        TempName = TempName.Replace(EmbeddedStrings.ReadPackedString(416), string.Empty);
                        // Prepends the fixed prefix only when the name does not already start with
                        // it, so the prefix is never doubled.
                        if (TempName.IndexOf(EmbeddedStrings.ReadPackedString(79336)) != 0) TempName = EmbeddedStrings.ReadPackedString(79336) + TempName;
                        TempName = TempName.Trim();

                        // Names with characters other than letters, digits and underscores are
                        // refused. The loop runs again with the user's original text restored.
                        if (!CaldeRexHost.IsAlphaNumericUnderscore(TempName))
                        {
                            ReplyString = string.Format(EmbeddedStrings.ReadPackedString(11462), elementKind, TempName);
                            DialogResult Answer = MessageBox.Show(ReplyString);
                            TempName = OldName;
                        }
                        else
                        {
                            XMLFileType XMLType = (XMLFileType)StructureComboBox.SelectedIndex;
                            switch (XMLType)
                            {
                                case XMLFileType.Company:
                                     TE = companyTemplates.Find(delegate(RDXMLTemplateElement CTE) { return (CTE.Name == TempName); });
                                    break;
                                case XMLFileType.Client:
                                    TE = clientTemplates.Find(delegate(RDXMLTemplateElement CLTE) { return (CLTE.Name == TempName); });
                                    break;
                                case XMLFileType.Site:
                                    TE = siteTemplates.Find(delegate(RDXMLTemplateElement STE) { return (STE.Name == TempName); });
                                    break;
                                case XMLFileType.Survey:
                                    TE = surveyTemplates.Find(delegate(RDXMLTemplateElement SVTE) { return (SVTE.Name == TempName); });
                                    break;
                                case XMLFileType.Observation:
                                    TE = observationTemplates.Find(delegate(RDXMLTemplateElement OTE) { return (OTE.Name == TempName); });
                                    break;
                                case XMLFileType.Freetext:
                                    TE = freetextTemplates.Find(delegate(RDXMLTemplateElement FTE) { return (FTE.Name == TempName); });
                                    break;
                            }

                            // As in OnCellFormatting, a Find with no match leaves Name null. Only
                            // a name not yet present in the list is accepted.
                            if (TE.Name == null)
                            {
                                EditOK = true;
                                ESelected = true;
                            }
                            else
                            {
                                // A duplicate name shows a warning, and the loop prompts again.
                                ReplyString = string.Format(EmbeddedStrings.ReadPackedString(6348), TempName, fileLabel);
                                DialogResult Answer = MessageBox.Show(ReplyString, attributeValueText, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                        }
                    }
                    else
                    {
                        // Cancelling the prompt ends the loop with EditOK still false, so no
                        // rename happens.
                        ESelected = true;
                    }
                }

                if (EditOK)
                {
                    TableRow.HeaderCell.Value = TempName;
                    switch ((XMLFileType)StructureComboBox.SelectedIndex)
                    {
                        case XMLFileType.Company:
                            // The element is read, renamed and stored back into the same slot, so
                            // the change lands in the list itself. The same pattern repeats in
                            // every case below.
                            TE = companyTemplates[TableCell.Y]; TE.Name = TempName; companyTemplates[TableCell.Y] = TE;
                            break;
                        case XMLFileType.Client:
                            TE = clientTemplates[TableCell.Y]; TE.Name = TempName; clientTemplates[TableCell.Y] = TE;
                            break;
                        case XMLFileType.Site:
                            TE = siteTemplates[TableCell.Y]; TE.Name = TempName; siteTemplates[TableCell.Y] = TE;
                            break;
                        case XMLFileType.Survey:
                            TE = surveyTemplates[TableCell.Y]; TE.Name = TempName; surveyTemplates[TableCell.Y] = TE;
                            break;
                        case XMLFileType.Observation:
                            TE = observationTemplates[TableCell.Y]; TE.Name = TempName; observationTemplates[TableCell.Y] = TE;
                            break;
                        case XMLFileType.Freetext:
                            TE = freetextTemplates[TableCell.Y]; TE.Name = TempName; freetextTemplates[TableCell.Y] = TE;
                            break;
                    }

                    WriteTemplateData(closeTagText);
                }
            }
        }

		/// <summary>
		/// Moves the selected tree node one place up among its siblings. Nodes with no parent are
		/// never moved, which keeps the top-level nodes in fixed order. Refresh and Focus run
		/// either way.
		/// </summary>
		private void OnMoveUpClick(object sender, EventArgs e)
		{
			if (structureTree.SelectedNode != null)
				{
				if (structureTree.SelectedNode.Parent != null)
					{
					MoveTreeNode(structureTree.SelectedNode,MoveDirection.Standard);				
					}
				}
			structureTree.Refresh();
			var flag = structureTree.Focus();
		}

		
		/// <summary>
		/// Mirror of OnMoveUpClick. It moves the selected child node one place down.
		/// </summary>
		private void OnMoveDownClick(object sender, EventArgs e)
		{
			if (structureTree.SelectedNode != null)
				{
				if (structureTree.SelectedNode.Parent != null)
					{
					 MoveTreeNode(structureTree.SelectedNode,MoveDirection.Alternate);	
					}
				}

			structureTree.Refresh();
			bool h = structureTree.Focus();
		}
			   
		/// <summary>
		/// Reorders a node by inserting a clone at the target index and then removing the original.
		/// Moving up from index 2 inserts at 1: the clone sits at 1, the original shifts to 3, and
		/// removing it leaves the clone at 1. Moving down from 2 with a next sibling at 3 inserts
		/// at 4. Removing the original at 2 then leaves the clone at 3. A node with no sibling in
		/// that direction keeps NewPosition at -1 and is not moved.
		/// </summary>
		private void MoveTreeNode(TreeNode NodeToMove, MoveDirection Direction)			
		{
			int NewPosition = -1;
			
			int CurrentPosition = NodeToMove.Index;
			switch ( Direction)
				{
				case MoveDirection.Standard:
					if (NodeToMove.PrevNode != null) NewPosition = NodeToMove.PrevNode.Index;
					break;
				case MoveDirection.Alternate:
					if (NodeToMove.NextNode != null) NewPosition = NodeToMove.NextNode.Index + 1;
					break;
				}
			
			if (NewPosition != -1)
				{
				if ( NodeToMove.Parent != null)
					{
					// Selection is set to the clone before the original is removed, so the
					// selected node is the one that survives.
					NodeToMove.Parent.Nodes.Insert( NewPosition,(TreeNode) NodeToMove.Clone());
					structureTree.SelectedNode = NodeToMove.Parent.Nodes[NewPosition];
					// The parent's index is used as the structure type. The top-level node order
					// must therefore match the XMLFileType order for the right list to be swapped.
					MoveListElement( NodeToMove.Parent.Index, CurrentPosition,Direction);					
				}
				else
					{
					structureTree.Nodes.Insert(NewPosition, (TreeNode) NodeToMove.Clone());
					structureTree.SelectedNode = structureTree.Nodes[NewPosition];
					MoveListElement(NodeToMove.Parent.Index, CurrentPosition,Direction);
					}
				NodeToMove.Remove();
				}

			// Re-selects the node through the top-level collection, using its parent's index and
			// its own index after the removal. This assumes the selected node is a direct child of
			// a top-level node.
			structureTree.SelectedNode = structureTree.Nodes[structureTree.SelectedNode.Parent.Index].Nodes[structureTree.SelectedNode.Index];
		}
				
		/// <summary>
		/// Exchanges two entries in place. Both indices must be valid, or the list indexer throws.
		/// </summary>
		private void SwapElements(ref System.Collections.Generic.List<XMLutilities.RDXMLElement> DataTree, int  ElementToMove, int TargetPosition)
			{
			XMLutilities.RDXMLElement Temp = DataTree[ElementToMove];			
			XMLutilities.RDXMLElement Temp2 = DataTree[TargetPosition];
			DataTree[ElementToMove] = Temp2;
			DataTree[TargetPosition] = Temp;
			}
		
		/// <summary>
		/// Applies a tree move to the element list for the type given by Index. Standard swaps
		/// ObservationToMove with the entry before it, and Alternate swaps it with the entry after
		/// it. Moving item 3 up swaps positions 3 and 2, matching the one-step tree move.
		/// MoveTreeNode calls this only when a sibling exists in that direction, so the neighbour
		/// exists as long as the list mirrors the parent's children.
		/// </summary>
		private void MoveListElement(int  Index, int ObservationToMove, MoveDirection Direction)
			{
			switch (Direction)
				{
				case MoveDirection.Standard:
					switch ((XMLFileType) Index)
						{
						case XMLFileType.Company:
							SwapElements(ref companyElements, ObservationToMove,ObservationToMove-1);
							break;
						case XMLFileType.Client:
							SwapElements(ref clientElements, ObservationToMove,ObservationToMove-1);
							break;
						case XMLFileType.Site:
							SwapElements(ref siteElements, ObservationToMove,ObservationToMove-1);
							break;
						case XMLFileType.Survey:
							SwapElements(ref surveyElements, ObservationToMove,ObservationToMove-1);
							break;
						case XMLFileType.Observation:
							SwapElements(ref observationElements, ObservationToMove,ObservationToMove-1);
							break;
						case XMLFileType.Freetext:
							SwapElements(ref freetextElements, ObservationToMove,ObservationToMove-1);
							break;
						}
						break;
						case MoveDirection.Alternate:
							switch ((XMLFileType) Index)
								{
								case XMLFileType.Company:
									SwapElements(ref companyElements, ObservationToMove,ObservationToMove+1);
									break;
								case XMLFileType.Client:
									SwapElements(ref clientElements, ObservationToMove,ObservationToMove+1);
									break;
								case XMLFileType.Site:
									SwapElements(ref siteElements, ObservationToMove,ObservationToMove+1);
									break;
								case XMLFileType.Survey:
									SwapElements(ref surveyElements, ObservationToMove,ObservationToMove+1);
									break;
								case XMLFileType.Observation:
									SwapElements(ref observationElements, ObservationToMove,ObservationToMove+1);
									break;
								case XMLFileType.Freetext:
									SwapElements(ref freetextElements, ObservationToMove,ObservationToMove+1);
									break;
								}
							break;
				}			
			}
    }
}
