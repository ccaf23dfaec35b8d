/*
 * Commits edits made in the EditXML form and saves header, survey and observation data back to XML
 * files through XMLutilities. The OK handler branches on editMode: header modes copy grid rows
 * into dataElements and write a header file, the observation mode fills one row of observationData
 * and writes the observation file, the template mode fills templateElement, and the fourth mode
 * updates dataElements in memory only. These paths depend on shared form fields (formatElements,
 * dataElements, observationData, observationIndex, xmlUtilities, currentFilename), which must be
 * loaded before they run. Separate savers reload those fields from a file to store check states,
 * and a cell validator and combo box overlays support editing in the grid.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System;
using System.ComponentModel;

namespace Ralbevan {
    public partial class EditXML : Form {
        /// <summary>
        /// Grid row i stands for format and data element i throughout, so the grid must have been
        /// built in the same order as formatElements and dataElements.
        /// </summary>
        private void OkButton_Click(object sender, EventArgs args) {
            dataGrid.ClearSelection();
            // Template mode skips the full definition check because it has its own row checks
            // further down; in every other mode a false result returns early and the form stays
            // open.
            if (editMode != EditMode2.Third) {
                if (!ValidateAllDefinitions()) {
                    return;
                } 
            }
            List<XMLutilities.RDXMLElement> elements = new List<XMLutilities.RDXMLElement>();
            // elements refers to the same list object as dataElements, so the RemoveAt and Insert
            // calls below change dataElements in place.
            elements = dataElements;
            surveyStart = string.Empty;
            surveyFinish = string.Empty;
            surveyDate = string.Empty;
            SelectedTemplate = string.Empty;
            surveyTime = string.Empty;
            int startIndex;
            int finishIndex;
            int dateIndex;
            int timeIndex;
            int skippedIndex;
            int crewIndex;
            int fileNameIndex;
            int i;
            switch (editMode) {
                case EditMode2.NoHeader:
                case EditMode2.First:
                    // Each lookup returns -1 when no element has that name, and -1 never equals a
                    // loop index, so such an element simply falls through to the generic copy in
                    // the final else.
                    startIndex = formatElements.FindIndex(ElementNameIs16);
                    finishIndex = formatElements.FindIndex(ElementNameIs17);
                    dateIndex = formatElements.FindIndex(ElementNameIs18);
                    timeIndex = formatElements.FindIndex(ElementNameIs19);
                    skippedIndex = formatElements.FindIndex(ElementNameIs20);
                    crewIndex = formatElements.FindIndex(ElementNameIs21);
                    fileNameIndex = formatElements.FindIndex(ElementNameIs22);
                    for (i = 0; i < dataElements.Count; i++) {
                        XMLutilities.RDXMLElement element = new XMLutilities.RDXMLElement();
                        element = dataElements[i];
                        // The branches are tested in this order, so if two lookups return the same
                        // index the earlier branch wins, and that row is handled only once.
                        if (i == skippedIndex) {
                            // The skipped-flag row is copied like any other cell, but its text is
                            // not kept in a survey field.
                            string copied = CopyCellToElement(i, ref element);
                        } else if (i == startIndex) {
                            surveyStart = CopyCellToElement(i, ref element);
                        } else if (i == finishIndex) {
                            surveyFinish = CopyCellToElement(i, ref element);
                        } else if (i == crewIndex) {
                            surveyCrew = CopyCellToElement(i, ref element);
                        } else if (i == dateIndex) {
                            DateTime pickedDate = cellDatePicker.Value;
                            // The picked date is formatted with a packed format string, and the
                            // result becomes both the element value and surveyDate.
                            element.Value = pickedDate.ToString(Support.EmbeddedStrings.ReadPackedString(2469));
                            surveyDate = element.Value;
                            DateTime date = new DateTime();
                            // This split assumes the formatted date has three '-' separated
                            // numeric parts in year, month, day order, as the DateTime constructor
                            // expects; any other shape makes the parsing throw.
                            string[] dateParts = element.Value.Split('-');
                            date = new DateTime(Convert.ToInt16(dateParts[0]), Convert.ToInt16(dateParts[1]), Convert.ToInt16(dateParts[2]));
                            // SelectedTemplate receives the long date text, which is later used as
                            // a piece of surveyNode.
                            SelectedTemplate = date.Date.ToLongDateString();
                        } else if (i == timeIndex) {
                            DateTime pickedTime = timePicker.Value;
                            element.Value = pickedTime.ToString(Support.EmbeddedStrings.ReadPackedString(2490));
                            surveyTime = element.Value;
                        } else if (i == fileNameIndex) {
                            element.Value = fileNameBox.Text;
                        } else {
                            string copied = CopyCellToElement(i, ref element);
                        }
                        // Removing and reinserting at the same index replaces the element in
                        // place, so the list keeps its length and order.
                        elements.RemoveAt(i);
                        elements.Insert(i, element);
                        xmlData = elements;
                    }
                    MergeObservedElements();
                    elements = dataElements;
                    // surveyNode joins start, finish, the long date and time with packed separator
                    // strings, after the merge call has run.
                    surveyNode = surveyStart + Support.EmbeddedStrings.ReadPackedString(2501) + surveyFinish + Support.EmbeddedStrings.ReadPackedString(416) + SelectedTemplate + Support.EmbeddedStrings.ReadPackedString(416) + surveyTime;
                    // The header file is written to currentFilename using a schema path built from
                    // the documents folder, the product name and the current language.
                    xmlUtilities.WriteFile(currentFilename, CreateStructure.XMLFileType.Header, currentFileType, formatElements, elements, xmlUtilities.GetFileSchema(appSettings.MyDocumentsFolder + Support.EmbeddedStrings.ReadPackedString(27) + Application.ProductName + Support.EmbeddedStrings.ReadPackedString(2504) + appSettings.CurrentLanguage + Support.EmbeddedStrings.ReadPackedString(2515)));
                    break;
                case EditMode2.Second: {

                    // Each format column of the current observation row is filled: the file row
                    // comes from cellComboBox, the directory row from overlayComboBox, and all
                    // other rows from grid column 0.
                    for (int index = 0; index < formatElements.Count; index++) {
                        if (index == FileRowIndex) {
                            if (cellComboBox.SelectedItem == null) {
                                // A missing selection or empty cell is stored as an empty string
                                // rather than null.
                                observationData[observationIndex, index].Value = string.Empty;
                            } else {
                                observationData[observationIndex, index].Value = cellComboBox.SelectedItem.ToString();
                            }
                        } else {
                            if (index == DirectoryRowIndex) {
                                if (overlayComboBox.SelectedItem == null) {
                                    observationData[observationIndex, index].Value = string.Empty;
                                } else {
                                    observationData[observationIndex, index].Value = overlayComboBox.SelectedItem.ToString();
                                }
                            } else if (dataGrid.Rows[index].Cells[0].Value == null) {
                                observationData[observationIndex, index].Value = string.Empty;
                            } else {
                                observationData[observationIndex, index].Value = dataGrid.Rows[index].Cells[0].Value.ToString();
                            }
                        }
                    }
                    // The whole observationData array is written, not just the edited row.
                    xmlUtilities.WriteObservationFile(currentFilename, observationData);
                    break;
                }

                case EditMode2.Third:
                    // Row 0 holds the template value and must not be empty; both branches return
                    // without setting DialogResult, so the form stays open for another try.
                    if (dataGrid.Rows[0].Cells[0].Value == null) {
                        new Support.PromptDialogs();
                        DialogResult result = MessageBox.Show(missingValueMessage, missingValueCaption);
                        if (dataGrid.Rows[0].Cells[0].Value == null) {
                            // Moving the current cell back to row 0 puts the user on the field
                            // that needs a value.
                            dataGrid.CurrentCell = dataGrid.Rows[0].Cells[0];
                            return;
                        } else {
                            return;
                        }
                    } else {
                        templateElement.Value = dataGrid.Rows[0].Cells[0].Value.ToString();
                        // Row 1 holds the maximum length, which the validator below limits to a
                        // positive integer.
                        templateElement.Maxlen = dataGrid.Rows[1].Cells[0].Value.ToString();
                        if (dataGrid.Rows[2].Cells[0].Value == null) {
                            templateElement.Description = string.Empty;
                        } else {
                            templateElement.Description = dataGrid.Rows[2].Cells[0].Value.ToString();
                        }
                        break;
                    }
                case EditMode2.Fourth:
                    // In this mode only the survey date row is taken from the date picker, and
                    // every other row is copied from the grid.
                    int surveyDateIndex = formatElements.FindIndex(ElementNameIs23);
                    int position = 0;
                    try {
                        for (position = 0; position < dataElements.Count; position++) {
                            XMLutilities.RDXMLElement element = new XMLutilities.RDXMLElement();
                            element = dataElements[position];
                            if (position != surveyDateIndex) {
                                string copied = CopyCellToElement(position, ref element);
                            } else {
                                DateTime pickedDate = cellDatePicker.Value;
                                element.Value = pickedDate.ToString(Support.EmbeddedStrings.ReadPackedString(2469));
                            }
                            elements.RemoveAt(position);
                            elements.Insert(position, element);
                        }
                    } catch (Exception ex) {
                        DialogResult result = MessageBox.Show(Support.EmbeddedStrings.ReadPackedString(2540) + position.ToString() + Support.EmbeddedStrings.ReadPackedString(521) + ex.Message + Support.EmbeddedStrings.ReadPackedString(521) + ex.StackTrace);
                        appSettings.AppendToExceptionFile(Support.EmbeddedStrings.ReadPackedString(2540) + position.ToString(), ex);
                    }
                    // xmlData refers to the rebuilt list, and no file is written in this mode.
                    xmlData = elements;
                    break;
            }
            // Setting DialogResult ends a modal ShowDialog with OK, and editResult carries the
            // same outcome as a field; Hide leaves the form object and its fields in place for the
            // caller.
            editResult = true;
            DialogResult = DialogResult.OK;
            Hide();
        }

        /// <summary>
        /// Cancel saves nothing and only reports a false editResult and a Cancel result.
        /// </summary>
        private void CancelButton_Click(object sender, EventArgs args) {
            editResult = false;
            DialogResult = DialogResult.Cancel;
            Hide();
        }

        /// <summary>
        /// Validates only in template mode and only rows 0 and 1, skipping all checks once
        /// DialogResult is Cancel. Setting args.Cancel keeps focus in the cell until the value
        /// passes.
        /// </summary>
        private void ValueCell_Validating(object sender, DataGridViewCellValidatingEventArgs args) {
            if (DialogResult != DialogResult.Cancel) {
                if (editMode == EditMode2.Third) {
                    switch (args.RowIndex) {
                        case 0:
                            // Row 0 is required: a null or zero-length formatted value is
                            // rejected.
                            if (args.FormattedValue == null || args.FormattedValue.ToString().Length == 0) {
                                args.Cancel = true;
                                string message = string.Format(requiredMessage, new object[0]);
                                DialogResult result = MessageBox.Show(message);
                            }

                            break;
                        // Row 1 must be a positive integer: "12" is accepted and written back to
                        // the cell, "0" or "-3" gets the positive-number message, and "abc" or
                        // "1.5" gets the not-a-number message.
                        case 1: {
                            bool isInteger = IsInteger(args.FormattedValue.ToString());
                            if (IsInteger(args.FormattedValue.ToString())) {
                                int number = Convert.ToInt32(args.FormattedValue.ToString());
                                if (number <= 0) {
                                    args.Cancel = true;
                                    MessageBox.Show(positiveNumberMessage);
                                } else {
                                    dataGrid.Rows[args.RowIndex].Cells[0].Value = args.FormattedValue.ToString();
                                }
                            } else {
                                args.Cancel = true;
                                DialogResult result = MessageBox.Show(notNumberMessage);
                            }

                            break;
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Returns true when Convert.ToInt32 succeeds and false on any exception, so "42" gives
        /// true while "1.5" (format error) and "3000000000" (overflow) give false.
        /// </summary>
        public static bool IsInteger(string theValue) {
            try {
                int parsed = Convert.ToInt32(theValue);
                return true;
            } catch {
                return false;
            }
        }

        /// <summary>
        /// Builds a fixed modal dialog with one label and two buttons and returns the DialogResult
        /// of the button pressed. AcceptButton and CancelButton map Enter and Esc to OK and Cancel.
        /// </summary>
        public static DialogResult SelectionBox(string title, string promptText, string AcceptText, string CancelText) {
            Form box = new Form();
            Label textLabel = new Label() {
                Text = promptText
            };
            Button acceptButton = new Button() {
                Text = AcceptText
            };
            box.Text = title;
            Button cancelButton = new Button() {
                Text = CancelText
            };
            acceptButton.DialogResult = DialogResult.OK;
            cancelButton.DialogResult = DialogResult.Cancel;
            textLabel.SetBounds(9, 20, 372, 13);
            acceptButton.SetBounds(228, 72, 75, 23);
            cancelButton.SetBounds(309, 72, 75, 23);
            textLabel.AutoSize = true;
            acceptButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            box.ClientSize = new Size(396, 107);
            box.Controls.AddRange(new Control[] { textLabel, acceptButton, cancelButton });
            // Client width is widened to fit the auto-sized label: a label ending at x=250 gives
            // max(300, 260) = 300, and one ending at x=400 gives 410.
            box.ClientSize = new Size(Math.Max(300, textLabel.Right + 10), box.ClientSize.Height);
            box.FormBorderStyle = FormBorderStyle.FixedDialog;
            box.StartPosition = FormStartPosition.CenterScreen;
            box.MinimizeBox = false;
            box.MaximizeBox = false;
            box.AcceptButton = acceptButton;
            box.CancelButton = cancelButton;
            DialogResult ddd1 = box.ShowDialog();
            return ddd1;
        }

        /// <summary>
        /// Replaces the shared xmlUtilities, formatElements and dataElements fields with data
        /// loaded from Path joined to File by a packed separator. Any other member using those
        /// fields afterward sees this file's data.
        /// </summary>
        public void SaveSurveyCheckState(string Path, string File, bool Checked) {
            xmlUtilities = new XMLutilities();
            formatElements = new List<XMLutilities.RDXMLElement>();
            xmlUtilities.GetFileUserFormatInfo(Path + Support.EmbeddedStrings.ReadPackedString(27) + File, ref formatElements);
            dataElements = new List<XMLutilities.RDXMLElement>();
            xmlUtilities.GetFileDataInfo(Path + Support.EmbeddedStrings.ReadPackedString(27) + File, ref dataElements);
            // The element found by name is set to one of two packed values depending on Checked,
            // and then written back into the list at the same index.
            int index = dataElements.FindIndex(ElementNameIs24);
            XMLutilities.RDXMLElement element = dataElements[index];
            if (Checked) {
                element.Value = Support.EmbeddedStrings.ReadPackedString(2557);
            } else {
                element.Value = Support.EmbeddedStrings.ReadPackedString(2560);
            }

            dataElements[index] = element;
            // Written as a survey file with a packed file type string and the same language-based
            // schema path as the header save.
            xmlUtilities.WriteFile(Path + Support.EmbeddedStrings.ReadPackedString(27) + File, CreateStructure.XMLFileType.Survey, Support.EmbeddedStrings.ReadPackedString(2563), formatElements, dataElements, xmlUtilities.GetFileSchema(appSettings.MyDocumentsFolder + Support.EmbeddedStrings.ReadPackedString(27) + Application.ProductName + Support.EmbeddedStrings.ReadPackedString(2504) + appSettings.CurrentLanguage + Support.EmbeddedStrings.ReadPackedString(2515)));
            // xmlUtilities is left null, so any later save through it needs a new instance first.
            xmlUtilities = null;
        }

        /// <summary>
        /// The observation array is sized by the tree's node count, so tree node i must match
        /// observation row i in the file.
        /// </summary>
        public void SaveObservationCheckState(string Filename, ref TreeView trObservation) {
            xmlUtilities = new XMLutilities();
            formatElements = new List<XMLutilities.RDXMLElement>();
            xmlUtilities.GetFileUserFormatInfo(Filename, ref formatElements);
            observationData = new XMLutilities.RDXMLElement[trObservation.Nodes.Count, formatElements.Count];
            xmlUtilities.GetFileObservationData(Filename, formatElements, ref observationData, false);
            int column = 0;
            // The loop stops at the first format column whose name equals the packed name, and
            // that column receives each row's check state.
            for (column = 0; column < formatElements.Count; column++) {
                if (formatElements[column].Name == Support.EmbeddedStrings.ReadPackedString(2576)) {
                    break;
                }
            }

            int row = 0;
            while (row < trObservation.Nodes.Count) {
                if (trObservation.Nodes[row].Checked) {
                    observationData[row, column].Value = Support.EmbeddedStrings.ReadPackedString(2557);
                } else {
                    observationData[row, column].Value = Support.EmbeddedStrings.ReadPackedString(2560);
                }

                row++;
            }

            xmlUtilities.WriteObservationFile(Filename, observationData);
            xmlUtilities = null;
        }

        /// <summary>
        /// Copies TheData into the row at observationIndex and writes the whole array to
        /// currentFilename; TheData needs at least formatElements.Count entries, and xmlUtilities
        /// and observationData must already be loaded.
        /// </summary>
        public void SaveObservation(List<XMLutilities.RDXMLElement> TheData) {

            for (int i = 0; i < formatElements.Count; i++) {
                XMLutilities.RDXMLElement element = TheData[i];
                // A null value is stored as an empty string so that each cell gets a string.
                if (element.Value == null) {
                    observationData[observationIndex, i].Value = string.Empty;
                } else {
                    observationData[observationIndex, i].Value = TheData[i].Value.ToString();
                }
            }
            xmlUtilities.WriteObservationFile(currentFilename, observationData);
        }

        /// <summary>
        /// Same as the overload above, except the target row is chosen by ObsIndex rather than the
        /// observationIndex field.
        /// </summary>
        public void SaveObservation(int ObsIndex, List<XMLutilities.RDXMLElement> TheData) {
            for (int i = 0; i < formatElements.Count; i++) {
                if (TheData[i].Value == null) {
                    observationData[ObsIndex, i].Value = string.Empty;
                } else {
                    observationData[ObsIndex, i].Value = TheData[i].Value.ToString();
                }
            }

            xmlUtilities.WriteObservationFile(currentFilename, observationData);
        }

        /// <summary>
        /// Overlays comboBox on column 0 of the grid row whose format element has the given name,
        /// narrowed by widthOffset. The row is made read-only, so input comes from the combo box.
        /// Returns the row index, or -1 with nothing changed when no name matches.
        /// </summary>
        private int PositionComboBoxWithOffset(string elementName, ComboBox comboBox, int widthOffset) {
            ElementNameLookup lookup = new ElementNameLookup();
            lookup.storedName = elementName;
            int rowIndex = formatElements.FindIndex(lookup.MatchesStoredName);
            if (rowIndex != -1) {
                dataGrid.Rows[rowIndex].Selected = true;
                // The combo box is placed at the cell's on-screen rectangle with the grid's row
                // height, so it covers the value cell.
                Rectangle cellRect = dataGrid.GetCellDisplayRectangle(0, rowIndex, false);
                comboBox.Width = dataGrid.Columns[0].Width - widthOffset;
                comboBox.Height = dataGrid.RowTemplate.Height;
                comboBox.Location = cellRect.Location;
                dataGrid.Controls.Add(comboBox);
                comboBox.Visible = true;
                dataGrid.Rows[rowIndex].Selected = false;
                dataGrid.Rows[rowIndex].ReadOnly = true;
            }

            return rowIndex;
        }
        /// <summary>
        /// Same overlay as the method above, but the combo box takes the full column width and a
        /// different name-matching helper is used.
        /// </summary>
        private int PositionComboBox(string elementName, ComboBox comboBox) {
            ElementNameCheck lookup = new ElementNameCheck();
            lookup.storedName = elementName;
            int rowIndex = formatElements.FindIndex(lookup.MatchesStoredName2);
            if (rowIndex != -1) {
                dataGrid.Rows[rowIndex].Selected = true;
                Rectangle cellRect = dataGrid.GetCellDisplayRectangle(0, rowIndex, false);
                comboBox.Width = dataGrid.Columns[0].Width;
                comboBox.Height = dataGrid.RowTemplate.Height;
                comboBox.Location = cellRect.Location;
                dataGrid.Controls.Add(comboBox);
                comboBox.Visible = true;
                dataGrid.Rows[rowIndex].Selected = false;
                dataGrid.Rows[rowIndex].ReadOnly = true;
            }

            return rowIndex;
        }
    }
}
