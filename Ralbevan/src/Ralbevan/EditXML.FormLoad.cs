/*
 * Sets up the EditXML form when it loads: it fills the option combo boxes from the Sewer code
 * template and adds the current observation's values to the grid. It then lays date pickers, combo
 * boxes, a check box and a button over chosen grid rows so those values are edited through the
 * controls. Each Place/Position helper finds its row with formatElements.FindIndex, so grid row i
 * must hold formatElements[i] before they run. Their returned row indexes (-1 when absent) are
 * kept in fields, and BindDefinitionCombo later uses them to pre-select each combo.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using Support;

namespace Ralbevan
{
    public partial class EditXML : Form
    {
        /// <summary>
        /// Overlays a date picker on the grid row named ElementId and returns that row's index, or
        /// -1 with nothing placed. Only a stored date earlier than today is loaded into the picker.
        /// For example, with today 10 June, "3 June" is shown, while "20 June" or unparsable text
        /// (which falls back to Today) leaves the picker's current value.
        /// </summary>
        private int PlaceDatePicker(string ElementId, DateTimePicker datePicker)
        {
            // The row index equals the element's index because grid rows are added in
            // formatElements order.
            int ElementNumber = formatElements.FindIndex(x => x.Name == ElementId);
            if (ElementNumber != -1)
            {
                dataGrid.Rows[ElementNumber].Selected = true;
                Rectangle cellLocation = new Rectangle();
                // With cutOverflow false the full cell bounds are returned, in grid client
                // coordinates, which is why the picker is added to dataGrid.Controls rather than
                // to the form.
                cellLocation = dataGrid.GetCellDisplayRectangle(0, ElementNumber, false);
                datePicker.Width = dataGrid.Columns[0].Width;
                datePicker.Height = dataGrid.RowTemplate.Height;
                datePicker.Location = cellLocation.Location;
                dataGrid.Controls.Add(datePicker);
                datePicker.Visible = true;
                string dataString = dataGrid.Rows[ElementNumber].Cells[0].Value.ToString();
                if (dataString != String.Empty)
                {
                    DateTime dt;
                    try
                    {
                        dt = DateTime.Parse(dataString);
                    }
                    catch
                    {
                        // An unparsable cell does not throw here; Today fails the "earlier than
                        // today" test below, so the picker keeps its value.
                        dt = DateTime.Today;
                    }
                    if (dt < DateTime.Today)
                    {
                        datePicker.Value = dt;
                    }
                    cellDatePicker.Value = datePicker.Value;
                }
                dataGrid.Rows[ElementNumber].Selected = false;
                // The underlying cell becomes read-only, so the value can only be changed through
                // the overlaid picker.
                dataGrid.Rows[ElementNumber].ReadOnly = true;
            }
            return ElementNumber;
        }

        /// <summary>
        /// Like PlaceDatePicker, but it uses the custom display format and always loads a value:
        /// the cell's text, or the parsed packed string 2599 when the cell is empty. Here an
        /// unparsable cell makes DateTime.Parse throw. The result is also copied into timePicker.
        /// </summary>
        private int PlaceCustomDatePicker(string ElementId, DateTimePicker datePicker)
        {
            int ElementNumber = formatElements.FindIndex(x => x.Name == ElementId);
            // The custom format is set even when the element is not found and -1 is returned.
            datePicker.CustomFormat = EmbeddedStrings.ReadPackedString(2490);
            if (ElementNumber != -1)
            {
                dataGrid.Rows[ElementNumber].Selected = true;
                Rectangle cellLocation = new Rectangle();
                cellLocation = dataGrid.GetCellDisplayRectangle(0, ElementNumber, false);
                datePicker.Width = dataGrid.Columns[0].Width;
                datePicker.Height = dataGrid.RowTemplate.Height;
                datePicker.Location = cellLocation.Location;
                dataGrid.Controls.Add(datePicker);
                datePicker.Visible = true;
                string dataString = dataGrid.Rows[ElementNumber].Cells[0].Value.ToString();
                if (dataString != String.Empty)
                {
                    DateTime dt = DateTime.Parse(dataString);
                    datePicker.Value = dt;
                }
                else
                {
                    DateTime dt = DateTime.Parse(EmbeddedStrings.ReadPackedString(2599));
                    datePicker.Value = dt;
                }
                timePicker.Value = datePicker.Value;
                dataGrid.Rows[ElementNumber].Selected = false;
                dataGrid.Rows[ElementNumber].ReadOnly = true;
            }
            return ElementNumber;
        }

        /// <summary>
        /// Puts a 50-pixel button at the right end of the row's first cell, covering its last 50
        /// pixels. For example, a cell with Right 300 and Top 40 gives a button at (250, 40). The
        /// return value and read-only rule are the same as for the pickers.
        /// </summary>
        private int PlaceButtonOnRow(string ElementId, Button button)
        {
            int ElementNumber = formatElements.FindIndex(x => x.Name == ElementId);
            if (ElementNumber != -1)
            {
                dataGrid.Rows[ElementNumber].Selected = true;
                Rectangle cellLocation = new Rectangle();
                cellLocation = dataGrid.GetCellDisplayRectangle(0, ElementNumber, false);
                button.Width = 50;
                button.Height = dataGrid.RowTemplate.Height;
                button.Location = new Point(cellLocation.Right - 50, cellLocation.Top);
                dataGrid.Controls.Add(button);
                button.Visible = true;
                dataGrid.Rows[ElementNumber].Selected = false;
                dataGrid.Rows[ElementNumber].ReadOnly = true;
            }
            return ElementNumber;
        }

        /// <summary>
        /// Load handler. Order matters: the code lists are read and the combos filled first, then
        /// Second mode adds the grid rows, and only then are the overlays placed and bound to those
        /// rows.
        /// </summary>
        private void OnFormLoad(object sender, EventArgs e)
        {
            Translator = new SettingsManager();
            KeyPreview = true;
            ApplyLocalizedText();

            SewerCodes = new List<Sewer.SewerCode>();
            Materials = new List<Sewer.SewerDefinition>();
            Percents = new List<Sewer.SewerDefinition>();
            Bands = new List<Sewer.SewerDefinition>();
            Shapes = new List<Sewer.SewerDefinition>();
            firstDefinitions = new List<Sewer.SewerDefinition>();
            secondDefinitions = new List<Sewer.SewerDefinition>();
            thirdDefinitions = new List<Sewer.SewerDefinition>();
            fourthDefinitions = new List<Sewer.SewerDefinition>();
            // The template named in appSettings.DefectCodeTemplate supplies every definition list;
            // the lists created above are replaced by the Sewer object's own lists.
            Sewer Codes = new Sewer(appSettings.DefectCodeTemplate);
            Materials = Codes.SewerMaterials;
            SewerCodes = Codes.SewerCodes;
            Percents = Codes.Percent;
            Bands = Codes.SewerBands;
            Shapes = Codes.Shapes;
            FlowDirections = Codes.FlowDirection;
            firstDefinitions = Codes.Use;
            secondDefinitions = Codes.Lining;
            thirdDefinitions = Codes.Purpose;
            fourthDefinitions = Codes.Weather;
            foreach (Sewer.SewerDefinition t in Materials)
            {
                optionCombo02.Items.Add(t.Definition);
            }
            foreach (Sewer.SewerDefinition t in Percents)
            {
                optionCombo03.Items.Add(t.Definition);
            }
            foreach (Sewer.SewerDefinition t in Bands)
            {
                optionCombo04.Items.Add(t.Definition);
            }
            foreach (Sewer.SewerDefinition t in Shapes)
            {
                optionCombo05.Items.Add(t.Definition);
            }
            foreach (Sewer.SewerDefinition t in FlowDirections)
            {
                optionCombo01.Items.Add(t.Definition);
            }
            // Adds a blank entry after the flow directions; Items.Add returns its index, which
            // equals the number of flow directions.
            int FlowIndex = optionCombo01.Items.Add(string.Empty);
            // optionCombo06 gets the same Percents definitions as optionCombo03.
            foreach (Sewer.SewerDefinition t in Percents)
            {
                optionCombo06.Items.Add(t.Definition);
            }
            foreach (Sewer.SewerDefinition t in firstDefinitions)
            {
                firstSewerBox.Items.Add(t.Definition);
            }
            foreach (Sewer.SewerDefinition t in secondDefinitions)
            {
                optionCombo09.Items.Add(t.Definition);
            }
            foreach (Sewer.SewerDefinition t in thirdDefinitions)
            {
                optionCombo10.Items.Add(t.Definition);
            }
            foreach (Sewer.SewerDefinition t in fourthDefinitions)
            {
                fourthSewerBox.Items.Add(t.Definition);
            }
            // When isChanged is set, the OK button is hidden.
            if (isChanged)
            {
                OkButton.Visible = false;
            }
            // -1 marks "no date/time row" until a picker is actually placed.
            DateRowIndex = -1;
            TimeRowIndex = -1;
            if (editMode == EditMode2.Fourth)
            {
              DateRowIndex = PlaceDatePicker(EmbeddedStrings.ReadPackedString(2610), cellDatePicker);
              TimeRowIndex = PlaceCustomDatePicker(EmbeddedStrings.ReadPackedString(2639), timePicker);
            }
            if (editMode == EditMode2.Second)
            {
                // These stay -1 unless a row with the matching element name is found below.
                FileRowIndex = -1;
                DirectoryRowIndex = -1;
                // In RowMode.On the values come from the last row of observationData
                // (GetUpperBound(0)); otherwise from the row at observationIndex.
                if (rowMode == RowMode.On)
                {
                    for (int i = 0; i < formatElements.Count; i++)
                    {
                        this.dataGrid.Rows.Add(new object[] { observationData[observationData.GetUpperBound(0), i].Value });
                        this.dataGrid.Rows[i].HeaderCell.Value = formatElements[i].Value;
                        if (formatElements[i].Name == EmbeddedStrings.ReadPackedString(2668))
                        {
                            ShowAltFileListForRow(i);
                        }
                        if (formatElements[i].Name == EmbeddedStrings.ReadPackedString(2576))
                        {
                            // This row's value is replaced with packed string 2557 rather than
                            // taken from observationData.
                            this.dataGrid.Rows[i].Cells[0].Value = EmbeddedStrings.ReadPackedString(2557);
                        }
                    }
                }
                else
                {
                    for(int i=0; i<formatElements.Count; i++)
                    {
                        this.dataGrid.Rows.Add(new object[] { observationData[observationIndex, i].Value });
                        this.dataGrid.Rows[i].HeaderCell.Value = formatElements[i].Value;
                        if (formatElements[i].Name == EmbeddedStrings.ReadPackedString(2668))
                        {
                            FileRowIndex = i;
                            ShowAltFileListForRow(i);
                            // Files matching the pattern are looked for in the folder of
                            // currentFilename; the existing value is only pre-selected when at
                            // least one such file exists.
                            DirectoryInfo Dir = new DirectoryInfo(Path.GetDirectoryName(currentFilename));
                            FileInfo[] ImageFile = Dir.GetFiles(EmbeddedStrings.ReadPackedString(2693));
                            if (ImageFile.Length > 0)
                            {
                                List<string> ImageFileNames = new List<string>();
                                foreach (FileInfo image in ImageFile)
                                {
                                    ImageFileNames.Add(image.Name);
                                }
                                // FindStringExact returns -1 when the stored name is not among the
                                // combo's items, and the selection is then left as it is.
                                int imageID = cellComboBox.FindStringExact(observationData[observationIndex, i].Value.ToString());
                                if (imageID >= 0)
                                {
                                    cellComboBox.SelectedIndex = imageID;
                                }
                            }
                        }
                        if (formatElements[i].Name == EmbeddedStrings.ReadPackedString(2704))
                        {
                            DirectoryRowIndex = i;
                            ShowFileListForRow(i);
                            DirectoryInfo Dir = new DirectoryInfo(Path.GetDirectoryName(currentFilename));
                            FileInfo[] ImageFile = Dir.GetFiles(EmbeddedStrings.ReadPackedString(2729));
                            if (ImageFile.Length > 0)
                            {
                                List<string> ImageFileNames = new List<string>();
                                foreach (FileInfo image in ImageFile)
                                {
                                    ImageFileNames.Add(image.Name);
                                }
                                int imageID = overlayComboBox.FindStringExact(observationData[observationIndex, i].Value.ToString());
                                if (imageID >= 0)
                                {
                                    overlayComboBox.SelectedIndex = imageID;
                                }
                            }
                        }
                    }
                }
                // The survey fields are cleared for every Second-mode load.
                surveyCrew = string.Empty;
                surveyStart = string.Empty;
                surveyFinish = string.Empty;
                surveyDate = string.Empty;
                SelectedTemplate = string.Empty;
                surveyTime = string.Empty;
            }
            // Every mode except Third gets the overlays; each helper returns -1 and places nothing
            // when its element is missing, and the indexes are checked for >= 0 before use.
            if (editMode != EditMode2.Third)
            {
                checkBoxRowIndex = PlaceCheckBoxOnRow(EmbeddedStrings.ReadPackedString(2576), cellCheckBox);
                DateRowIndex = PlaceDatePicker(EmbeddedStrings.ReadPackedString(2610), cellDatePicker);
                TimeRowIndex = PlaceCustomDatePicker(EmbeddedStrings.ReadPackedString(2639), timePicker);
                skipIndex1 = PositionComboBox(EmbeddedStrings.ReadPackedString(2740), optionCombo02);
                skipIndex2 = PositionComboBox(EmbeddedStrings.ReadPackedString(2765), optionCombo05);
                flowRowIndex = PositionComboBox(EmbeddedStrings.ReadPackedString(2784), optionCombo01);
                skipIndex3 = PositionComboBox(EmbeddedStrings.ReadPackedString(2811), optionCombo06);
                // Both calls target the same element: the file-name combo is placed with offset
                // 51, and the 50-pixel toggle button takes the right end of that row. The second
                // call's return value is the one stored.
                templateRowIndex = PositionComboBoxWithOffset(EmbeddedStrings.ReadPackedString(2840), fileNameBox, 51);
                templateRowIndex = PlaceButtonOnRow(EmbeddedStrings.ReadPackedString(2840), toggleButton);
                firstRowIndex = PositionComboBox(EmbeddedStrings.ReadPackedString(2863), firstSewerBox);
                secondRowIndex = PositionComboBox(EmbeddedStrings.ReadPackedString(2878), optionCombo09);
                skipIndex6 = PositionComboBox(EmbeddedStrings.ReadPackedString(2899), optionCombo10);
                fourthRowIndex = PositionComboBox(EmbeddedStrings.ReadPackedString(2922), fourthSewerBox);
                // Fills the template list before the row's current value is shown in fileNameBox.
                PopulateTemplateFiles();
                if (templateRowIndex >= 0)
                {
                    fileNameBox.Text = dataGrid.Rows[templateRowIndex].Cells[0].Value.ToString();
                }
                skipIndex4 = PositionComboBox(EmbeddedStrings.ReadPackedString(2945), optionCombo04);
                BindDefinitionCombo(optionCombo01, flowRowIndex, ref FlowDirections);
                BindDefinitionCombo(optionCombo05, skipIndex2, ref Shapes);
                BindDefinitionCombo(optionCombo02, skipIndex1, ref Materials);
                BindDefinitionCombo(optionCombo09, secondRowIndex, ref secondDefinitions);
                BindDefinitionCombo(optionCombo04, skipIndex4, ref Bands);
                if (skipIndex3 >= 0)
                {
                    // The percent combo shows the raw cell text without looking it up in Percents.
                    optionCombo06.Text = dataGrid.Rows[skipIndex3].Cells[0].Value.ToString();
                }
                BindDefinitionCombo(firstSewerBox, firstRowIndex, ref firstDefinitions);
                BindDefinitionCombo(optionCombo10, skipIndex6, ref thirdDefinitions);
                BindDefinitionCombo(fourthSewerBox, fourthRowIndex, ref fourthDefinitions);
            }
        }

        /// <summary>
        /// Lists the template files in a folder built from MyDocumentsFolder, packed strings and
        /// Application.ProductName. The list begins with a blank item so no template can be chosen.
        /// Names are matched on their ending with packed string 2977, ignoring case under the
        /// invariant culture. GetFiles throws if the folder does not exist.
        /// </summary>
        private void PopulateTemplateFiles()
        {
            DirectoryInfo templateDir = new DirectoryInfo(appSettings.MyDocumentsFolder + EmbeddedStrings.ReadPackedString(27) + Application.ProductName + EmbeddedStrings.ReadPackedString(2962));
            FileInfo[] templateFiles = templateDir.GetFiles();
            fileNameBox.Items.Clear();
            fileNameBox.Items.Add(string.Empty);
            for (int i = 0; i < templateFiles.Length; i++)
            {
                if (templateFiles[i].Name.EndsWith(EmbeddedStrings.ReadPackedString(2977), true, CultureInfo.InvariantCulture))
                {
                    fileNameBox.Items.Add(templateFiles[i].Name);
                }
            }
        }

        /// <summary>
        /// Pre-selects the combo entry matching the cell on rowIndex, doing nothing when rowIndex
        /// is negative. The cell text is looked up as a Code, and the matching Definition text is
        /// selected. An unknown value is kept: for example, cell "XY" with no matching code appends
        /// { Code = "", Definition = "XY" } to both the list and the combo and selects "XY".
        /// </summary>
        private void BindDefinitionCombo(ComboBox combo, int rowIndex, ref List<Sewer.SewerDefinition> definitions)
        {
            if (rowIndex >= 0)
            {
                string cellText = dataGrid.Rows[rowIndex].Cells[0].Value.ToString();
                int definitionIndex = definitions.FindIndex(d => d.Code == dataGrid.Rows[rowIndex].Cells[0].Value.ToString());
                if (definitionIndex >= 0)
                {
                    // If the definition text is not an item of the combo, FindStringExact gives -1
                    // and the selection is cleared.
                    combo.SelectedIndex = combo.FindStringExact(definitions[definitionIndex].Definition);
                    return;
                }
                Sewer.SewerDefinition newDefinition = new Sewer.SewerDefinition();
                newDefinition.Code = string.Empty;
                newDefinition.Definition = cellText;
                // The added definition has an empty Code, so a later lookup by this cell text
                // still finds no match.
                definitions.Add(newDefinition);
                combo.Items.Add(newDefinition.Definition);
                combo.SelectedIndex = combo.FindStringExact(newDefinition.Definition);
            }
        }
    }
}
