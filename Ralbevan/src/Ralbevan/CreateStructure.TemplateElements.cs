/*
 * Gives the structure editor form its XML template handling: helpers that write one element with a
 * CDATA body, and handlers that open the EditXML dialog for a grid row or for a new element. The
 * StructureComboBox index, cast to XMLFileType, picks which of six template lists and six element
 * lists is used. Grid rows, template list entries and tree child nodes are matched by position, so
 * appends and replacements keep all three in step. Every committed edit ends with
 * WriteTemplateData(closeTagText), so the stored templates follow each change.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Ralbevan {
    public partial class CreateStructure : System.Windows.Forms.Form {

        /// <summary>
        /// Writes one element in a fixed order: start tag, then Name and Type attributes, then the
        /// value as a CDATA section, then the end tag. Attributes must be written before
        /// WriteCData, because XmlTextWriter closes the start tag once content begins.
        /// </summary>
        private void WriteElement(ref XmlTextWriter w, string XMLElementName, string NameValue, string TypeValue, string CdataValue) {
            // Standard write node function
            w.WriteStartElement(XMLElementName);
            w.WriteAttributeString("Name", NameValue);
            w.WriteAttributeString("Type", TypeValue);
            w.WriteCData(CdataValue);
            w.WriteEndElement();    // XMLElementName

        }

        /// <summary>
        /// Same as WriteElement, with a MaxLen attribute written after Type. The resulting
        /// attribute order is Name, Type, MaxLen.
        /// </summary>
        private void WriteElementWithExtra(ref XmlTextWriter w, string XMLElementName, string NameValue, string TypeValue, string CdataValue, string MaxLenValue) {
            // Standard write node function - with max length
            w.WriteStartElement(XMLElementName);
            w.WriteAttributeString("Name", NameValue);
            w.WriteAttributeString("Type", TypeValue);
            w.WriteAttributeString("MaxLen", MaxLenValue);
            w.WriteCData(CdataValue);
            w.WriteEndElement();    // XMLElementName
        }

        /// <summary>
        /// Writes four attributes: Name, Type, one whose name comes from packed string 439 holding
        /// AttributeValue, and MaxLen, then the CDATA body. The attribute name is fixed by the
        /// packed string lookup.
        /// </summary>
        private void WriteElementWithDetails(ref XmlTextWriter w, string XMLElementName, string NameValue, string TypeValue, string AttributeValue, string AttributeName, string CdataValue, string MaxLenValue) {
            // Standard write node function - with max length
            w.WriteStartElement(XMLElementName);
            w.WriteAttributeString("Name", NameValue);
            w.WriteAttributeString("Type", TypeValue);
            w.WriteAttributeString(Support.EmbeddedStrings.ReadPackedString(439), AttributeValue);
            w.WriteAttributeString("MaxLen", MaxLenValue);
            w.WriteCData(CdataValue);
            w.WriteEndElement();    // XMLElementName
        }

        /// <summary>
        /// Like WriteElementWithDetails, but the extra attribute's name comes from packed string
        /// 79327. Otherwise the output is identical: Name, Type, that attribute, MaxLen, then
        /// CDATA.
        /// </summary>
        private void WriteElementWithLabel(ref XmlTextWriter w, string XMLElementName, string NameValue, string TypeValue, string AttributeValue, string CdataValue, string MaxLenValue) {
            // Standard write node function - with max length
            w.WriteStartElement(XMLElementName);
            w.WriteAttributeString("Name", NameValue);
            w.WriteAttributeString("Type", TypeValue);
            w.WriteAttributeString(Support.EmbeddedStrings.ReadPackedString(79327), AttributeValue);
            w.WriteAttributeString("MaxLen", MaxLenValue);
            w.WriteCData(CdataValue);
            w.WriteEndElement();    // XMLElementName
        }


        /// <summary>
        /// The row's header cell holds the element name (AddTemplateElement sets it), so that name
        /// goes to UpdateCreateButton before the row is edited. A row whose header value is null
        /// would fail at ToString.
        /// </summary>
        private void OnGridCellClick(object sender, DataGridViewCellEventArgs e) {
            // Called to Edit the item defined by the current cell
            UpdateCreateButton(dataGrid.Rows[e.RowIndex].HeaderCell.Value.ToString());
            EditTemplateAt(e.RowIndex);

        }

        // Called to Edit the item defined by the current cell
        private void OnGridRowSelected(object sender, DataGridViewCellEventArgs e) {
            // Same steps as OnGridCellClick: update the create button from the header name, then
            // open the editor for that row index.
            UpdateCreateButton(dataGrid.Rows[e.RowIndex].HeaderCell.Value.ToString());
            EditTemplateAt(e.RowIndex);

        }

        /// <summary>
        /// Opens a modal EditXML on the template at grid row indx in the list for the selected
        /// structure type. After the dialog closes, that list entry and the row's first cell are
        /// replaced by the dialog's TemplateData, and the templates are written out. indx must be
        /// valid for both the list and the grid, which holds because rows and list entries are
        /// added in the same order.
        /// </summary>
        private void EditTemplateAt(int indx) {

            EditXML FrmXMLEdit = new EditXML();

            // The combo box index maps directly onto XMLFileType, so combo items must stay in enum
            // order. An index matching no case falls to default and nothing is edited.
            switch ((XMLFileType)StructureComboBox.SelectedIndex) {
                case XMLFileType.Company: {
                        FrmXMLEdit = new EditXML(companyTemplates[indx]);
                        DialogResult s = FrmXMLEdit.ShowDialog();
                        // The dialog's TemplateData is read before Dispose, because the form is
                        // not used after it is disposed.
                        companyTemplates[indx] = FrmXMLEdit.TemplateData;
                        dataGrid.Rows[indx].Cells[0].Value = FrmXMLEdit.TemplateData.Value;
                        FrmXMLEdit.Dispose();

                        // Persists all templates straight away, so the file matches the grid after
                        // each edit.
                        WriteTemplateData(closeTagText);
                        break;
                    }
                case XMLFileType.Client: {
                        FrmXMLEdit = new EditXML(clientTemplates[indx]);
                        DialogResult s = FrmXMLEdit.ShowDialog();
                        clientTemplates[indx] = FrmXMLEdit.TemplateData;
                        dataGrid.Rows[indx].Cells[0].Value = FrmXMLEdit.TemplateData.Value;
                        FrmXMLEdit.Dispose();

                        WriteTemplateData(closeTagText);
                        break;
                    }
                case XMLFileType.Site: {
                        FrmXMLEdit = new EditXML(siteTemplates[indx]);
                        FrmXMLEdit.ShowDialog();
                        siteTemplates[indx] = FrmXMLEdit.TemplateData;
                        dataGrid.Rows[indx].Cells[0].Value = FrmXMLEdit.TemplateData.Value;
                        FrmXMLEdit.Dispose();

                        WriteTemplateData(closeTagText);
                        break;
                    }
                case XMLFileType.Survey: {
                        FrmXMLEdit = new EditXML(surveyTemplates[indx]);
                        FrmXMLEdit.ShowDialog();
                        surveyTemplates[indx] = FrmXMLEdit.TemplateData;
                        dataGrid.Rows[indx].Cells[0].Value = FrmXMLEdit.TemplateData.Value;
                        FrmXMLEdit.Dispose();

                        WriteTemplateData(closeTagText);
                        break;
                    }
                case XMLFileType.Observation: {
                        FrmXMLEdit = new EditXML(observationTemplates[indx]);
                        DialogResult s = FrmXMLEdit.ShowDialog();
                        observationTemplates[indx] = FrmXMLEdit.TemplateData;
                        dataGrid.Rows[indx].Cells[0].Value = FrmXMLEdit.TemplateData.Value;
                        FrmXMLEdit.Dispose();

                        WriteTemplateData(closeTagText);
                        break;
                    }
                case XMLFileType.Freetext: {
                        FrmXMLEdit = new EditXML(freetextTemplates[indx]);
                        DialogResult s = FrmXMLEdit.ShowDialog();
                        freetextTemplates[indx] = FrmXMLEdit.TemplateData;
                        dataGrid.Rows[indx].Cells[0].Value = FrmXMLEdit.TemplateData.Value;
                        FrmXMLEdit.Dispose();

                        WriteTemplateData(closeTagText);
                        break;
                    }

                default: {
                        break;
                    }
            }

        }



        // This is called after an attribute is changed. It updates the
        // appropriate RDXMLelement list
        private void RefreshElement(int indx, List<RDXMLTemplateElement> listTemplate, ref List<XMLutilities.RDXMLElement> listElement) {
            // Updates the appropriate RDXML list element
            XMLutilities.RDXMLElement nn = new XMLutilities.RDXMLElement();

            // Copies the edited template's four fields into a new element value, and this copy is
            // what goes into the element list.
            nn.Name = listTemplate[indx].Name;
            nn.Type = listTemplate[indx].Type;
            nn.Maxlen = listTemplate[indx].Maxlen;
            nn.Value = listTemplate[indx].Value;

            // List.Find returns the type's default when nothing matches, so a null Name below
            // means no element with this name exists yet.
            XMLutilities.RDXMLElement ee = listElement.Find(delegate(XMLutilities.RDXMLElement e) { return e.Name == nn.Name; });
            if (ee.Name == null) {  // The attribute doesn't exist - so add it
                // A new name is appended to the element list and to the tree through treeMenuAdd,
                // so its position matches the next child node.
                listElement.Add(nn);
                treeMenuAdd(StructureComboBox.SelectedIndex, listTemplate, nn);
            }
            else {
                // Find the correct node number in the list
                for (int i = 0; i <= listElement.Count - 1; i++) {
                    XMLutilities.RDXMLElement jj = listElement[i];
                    if (jj.Name == nn.Name) {
                        // The tree has one root node per structure type, indexed like the combo
                        // box. The matching child node is selected and relabelled with the new
                        // value.
                        structureTree.SelectedNode = structureTree.Nodes[StructureComboBox.SelectedIndex];
                        structureTree.SelectedNode = structureTree.SelectedNode.Nodes[i];
                        structureTree.SelectedNode.Text = nn.Value;

                        // Writes the element into the per-type field chosen by the combo box. This
                        // is the same list RebuildElement passed in by ref, so the replacement
                        // lands in that list.
                        switch ((XMLFileType)StructureComboBox.SelectedIndex) {
                            case XMLFileType.Company: {
                                    companyElements[i] = nn;
                                    break;
                                }
                            case XMLFileType.Client: {
                                    clientElements[i] = nn;
                                    break;
                                }
                            case XMLFileType.Site: {
                                    siteElements[i] = nn;
                                    break;
                                }
                            case XMLFileType.Survey: {
                                    surveyElements[i] = nn;
                                    break;
                                }
                            case XMLFileType.Observation: {
                                    observationElements[i] = nn;
                                    break;
                                }
                            case XMLFileType.Freetext: {
                                    freetextElements[i] = nn;
                                    break;
                                }
                        }
                        // Stops at the first name match. If a name appeared twice, only its first
                        // entry and node would be updated.
                        break;
                    }
                }
            }
        }

        // Called to refresh the config element for the given row
        private void RebuildElement(int indx) {
            // Maps the combo box selection to the matching template list and element list, then
            // refreshes the element built from template row indx. Types outside the six cases do
            // nothing.
            EditXML FrmXMLEdit = new EditXML();

            switch ((XMLFileType)StructureComboBox.SelectedIndex) {
                case XMLFileType.Company: {
                        RefreshElement(indx, companyTemplates, ref companyElements);
                        break;
                    }
                case XMLFileType.Client: {
                        RefreshElement(indx, clientTemplates, ref clientElements);
                        break;
                    }
                case XMLFileType.Site: {
                        RefreshElement(indx, siteTemplates, ref siteElements);
                        break;
                    }
                case XMLFileType.Survey: {
                        RefreshElement(indx, surveyTemplates, ref surveyElements);
                        break;
                    }
                case XMLFileType.Observation: {
                        RefreshElement(indx, observationTemplates, ref observationElements);
                        break;
                    }
                case XMLFileType.Freetext: {
                        RefreshElement(indx, freetextTemplates, ref freetextElements);
                        break;
                    }
            }

        }

        /// <summary>
        /// Edits whichever row holds the current cell, for as long as the grid has rows.
        /// CurrentCellAddress.Y is that row index.
        /// </summary>
        private void OnCurrentCellChanged(object sender, EventArgs e) {
            // Called to Edit the item defined by the current cell
            if (dataGrid.RowCount > 0) {
                Point row = dataGrid.CurrentCellAddress;
                EditTemplateAt(row.Y);
            }
        }

        // Validation function to check for incorrect characters
        private bool HasSpecialCharacters(string valStr) {
            // Illegal characters .. just that ...
            int i = 0;
            // Rebuilds the shared invalidNameChars field on every call, then checks the string
            // against it.
            invalidNameChars = new char[] { '-', ':', '.', '?', '\'', '"', '¦' };

            // IndexOfAny returns -1 when none of the characters is present. For example,
            // "Area.Size" finds '.' at 4 and returns true, while "AreaSize" gives -1 and returns
            // false.
            i = valStr.IndexOfAny(invalidNameChars);

            if (i >= 0)
                return true;
            else
                return false;

        }

        /// <summary>
        /// Asks for a new attribute name until the user cancels or gives a valid name not already
        /// in the selected list, then opens EditXML on a new template. Only if that dialog reports
        /// EditResult is the element added to the grid and list and saved. In every case it ends by
        /// selecting the last grid row and refreshing the view.
        /// </summary>
        private void AddTemplateElement(object sender, EventArgs e) {
            RDXMLTemplateElement tn = new RDXMLTemplateElement();

            Support.PromptDialogs prompt = new Support.PromptDialogs();

            string attribName = string.Empty;

            bool bFinished = false;
            bool bNeedNew = false;
            // Name starts as null, so if the combo index matches none of the lookup cases, the
            // null check later treats the name as new.
            tn.Name = null;
            tn.Maxlen = null;
            tn.Value = null;
            tn.Description = null;

            // Without a selected structure type, nothing is prompted or added, but the selection
            // reset and RefreshView below still run.
            if (StructureComboBox.SelectedIndex >= 0) {
                while (!bFinished) {
                    // attribName is passed by ref as the dialog's starting text, so each repeat of
                    // the loop shows whatever the previous pass left in it.
                    if (prompt.ShowTextInputDialog(defaultValueText, Support.EmbeddedStrings.ReadPackedString(416), ref attribName) == DialogResult.OK) {
                        // Keeps the typed text so that, after a validation error, the next prompt
                        // shows the user's own input instead of the prefixed form.
                        string AttStr = attribName;  // Keep the original safe 

                        // Removes every occurrence of packed string 416, the same text used as the
                        // prompt's second argument, from the input.
                        attribName = attribName.Replace(Support.EmbeddedStrings.ReadPackedString(416), string.Empty);

                        // Need to make X- if not already 
                        if (!(attribName.IndexOf("X-") == 0))
                            attribName = "X-" + attribName;

                        // Trimming happens after the prefix is added, so trailing spaces go but
                        // spaces just after "X-" stay. For example, "Depth " becomes "X-Depth ",
                        // then "X-Depth".
                        attribName = attribName.Trim();

                        // Empty input becomes just "X-". That case clears the name and prompts
                        // again without showing a message.
                        if (attribName != "X-") {
                            // Names that fail IsAlphaNumericUnderscore show a message formatted
                            // with elementKind and the name, then the loop asks again.
                            if (!(CaldeRexHost.IsAlphaNumericUnderscore(attribName))) {
                                string strErr = string.Format(Support.EmbeddedStrings.ReadPackedString(11462), elementKind, attribName);
                                DialogResult response = MessageBox.Show(strErr);
                                attribName = AttStr;
                            }
                            else {
                                // ' Check if the attribute already exists
                                switch ((XMLFileType)StructureComboBox.SelectedIndex) {
                                    case XMLFileType.Company: {
                                            // Duplicate check against the template list for the
                                            // selected type. Find gives the default element when
                                            // nothing matches, which has a null Name.
                                            tn = companyTemplates.Find(delegate(RDXMLTemplateElement el) { return el.Name == attribName; });

                                            break;
                                        }
                                    case XMLFileType.Client: {
                                            tn = clientTemplates.Find(delegate(RDXMLTemplateElement el) { return el.Name == attribName; });
                                            break;
                                        }
                                    case XMLFileType.Site: {
                                            tn = siteTemplates.Find(delegate(RDXMLTemplateElement el) { return el.Name == attribName; });
                                            break;
                                        }
                                    case XMLFileType.Survey: {
                                            tn = surveyTemplates.Find(delegate(RDXMLTemplateElement el) { return el.Name == attribName; });
                                            break;
                                        }
                                    case XMLFileType.Observation: {
                                            tn = observationTemplates.Find(delegate(RDXMLTemplateElement el) { return el.Name == attribName; });
                                            break;
                                        }
                                    case XMLFileType.Freetext: {
                                            tn = freetextTemplates.Find(delegate(RDXMLTemplateElement el) { return el.Name == attribName; });
                                            break;
                                        }
                                }

                                // A free name ends the loop and marks that a new element must be
                                // built.
                                if (tn.Name == null) {
                                    bNeedNew = true;
                                    bFinished = true;
                                }
                                else {
                                    // For a duplicate, a warning naming the attribute and
                                    // fileLabel is shown. The loop then prompts again with the
                                    // prefixed name as its starting text.
                                    string strErr = string.Format(Support.EmbeddedStrings.ReadPackedString(6348), attribName, fileLabel);
                                    DialogResult response = MessageBox.Show(strErr, attributeValueText, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                }
                            }
                        }
                        else {
                            attribName = string.Empty;
                        }
                    }
                    else {
                        // Cancel ends the loop with bNeedNew still false, so nothing is created.
                        bFinished = true;

                    }
                }

                if (bNeedNew) {

                    // A fresh element replaces the Find result. Type and Maxlen get the
                    // placeholder values "dx_type" and "dx_maxlen" for the editor dialog to
                    // change.
                    tn = new RDXMLTemplateElement();
                    tn.Name = attribName;
                    tn.Type = "dx_type";
                    tn.Maxlen = "dx_maxlen";
                    tn.Description = string.Empty;

                    // Now, launch the dialog to edit the thing
                    EditXML FrmXMLEdit = new EditXML(tn);
                    DialogResult q = FrmXMLEdit.ShowDialog();

                    // Only a committed edit adds anything. If the dialog is declined, the grid,
                    // lists and file stay as they were, and the dialog is still disposed below.
                    if (FrmXMLEdit.EditResult) {
                        tn = FrmXMLEdit.TemplateData;

                        // Now need to add to DataGridView and the list set
                        dataGrid.Rows.Add(FrmXMLEdit.TemplateData.Value);
                        Point row = dataGrid.CurrentCellAddress;
                        // The header cell holds the element name, which the click handlers read
                        // back for UpdateCreateButton.
                        dataGrid.Rows[dataGrid.RowCount - 1].HeaderCell.Value = FrmXMLEdit.TemplateData.Name;

                        // add to the list
                        switch ((XMLFileType)StructureComboBox.SelectedIndex) {
                            case XMLFileType.Company: {

                                    companyTemplates.Add(FrmXMLEdit.TemplateData);
                                    break;
                                }
                            case XMLFileType.Client: {

                                    clientTemplates.Add(FrmXMLEdit.TemplateData);
                                    break;
                                }
                            case XMLFileType.Site: {

                                    siteTemplates.Add(FrmXMLEdit.TemplateData);
                                    break;
                                }
                            case XMLFileType.Survey: {

                                    surveyTemplates.Add(FrmXMLEdit.TemplateData);
                                    break;
                                }
                            case XMLFileType.Observation: {

                                    observationTemplates.Add(FrmXMLEdit.TemplateData);
                                    break;
                                }
                            case XMLFileType.Freetext: {

                                    freetextTemplates.Add(FrmXMLEdit.TemplateData);
                                    break;
                                }
                        }

                        // Saves the templates once the new element is in its list.
                        WriteTemplateData(closeTagText);
                    }
                    // clean up
                    FrmXMLEdit.Dispose();
                }
            }
            // set up so that we can delete the last created row ?
            dataGrid.ClearSelection();
            // The last row is only selected when the grid has at least one row.
            if (dataGrid.Rows.Count > 0) {
                // Selects the final row and makes its first cell current, so the newest row is the
                // active one after the add.
                dataGrid.Rows[dataGrid.Rows.Count - 1].Selected = true;
                dataGrid.CurrentCell = dataGrid.Rows[dataGrid.Rows.Count - 1].Cells[0];
            }
            // Redraws the view after any change made by the add.
            RefreshView();

        }
    }
}
