/*
 * Handles editing of the defect-code lists in this form. The radio-button handlers choose which
 * list the grid shows and record that choice in codeKind. The add and edit handlers branch on
 * codeKind to reach the matching list and its prompt texts. Each list entry is mirrored by a row
 * of defectTable shown in defectGrid, so every add or replace changes both the list and the grid,
 * and selectedRow, kept current by the click and selection handlers, names the row an edit works
 * on. The plain lists hold SewerDefinition code/definition pairs edited through the
 * SewerDefinitionBox modal, while sewerCodes holds SewerCode entries with three rules, named in
 * SewerCodeBox and built or changed in CodeBuilder.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Collections.Generic;
using System.Security.Permissions;
using static Ralbevan.Sewer;

namespace Ralbevan
{
	/// <summary>
	/// Summary description for DefectCodesXMLEdit.
	/// </summary>
    public partial class DefectCodesXMLEdit : System.Windows.Forms.Form
	{
        /// <summary>
        /// Updates a defect code in the list
        /// </summary>
        /// <param name="row">Datagrid row containing the code to be updated</param>
        /// <param name="NewCode">New defect code</param>
        /// <param name="OldCode">Original defect code</param>
        /// <param name="List">SewerDefinition or SewerCode list to be updated</param>
        private void ReplaceDefinitionRow(int row, SewerDefinition NewCode, SewerDefinition OldCode, ref List<SewerDefinition> List)
        {
            // Grid cells are written first, then the list entry is swapped in place so list order
            // is kept. Example: codes [A, B, C], old B, new X gives RemoveAt(1) then Insert(1, X),
            // leaving [A, X, C].
            int i;

            // Only the code and definition columns are set; the row index comes from the caller's
            // selectedRow.
            defectGrid.Rows[row].Cells[Support.EmbeddedStrings.ReadPackedString(6494)].Value = NewCode.Code;
            defectGrid.Rows[row].Cells[Support.EmbeddedStrings.ReadPackedString(721)].Value = NewCode.Definition;

            // Matches on the code the row held before editing, by exact string equality, so the
            // first entry with that code is replaced.
            i = List.FindIndex(delegate(SewerDefinition sc) { return sc.Code == OldCode.Code; });
            if (i >= 0)
            {
                List.RemoveAt(i);
                List.Insert(i, NewCode);
            }
            else
            {
                // When the old code is not found, the entry whose code is "999" is the one
                // overwritten instead.
                i = List.FindIndex(delegate(SewerDefinition sc) { return sc.Code.Equals("999"); });
                List.RemoveAt(i);
                List.Insert(i, NewCode);
            }
        }
        /// <summary>
        /// Updates a defect code in the list
        /// </summary>
        /// <param name="row">Datagrid row containing the code to be updated</param>
        /// <param name="NewCode">New defect code</param>
        /// <param name="OldCode">Original defect code</param>
        /// <param name="List">SewerDefinition or SewerCode list to be updated</param>
        private void ReplaceCodeRow(int row, SewerCode NewCode, SewerCode OldCode, ref List<SewerCode> List)
        {
            // Same replace-in-place as ReplaceDefinitionRow, but for SewerCode entries, which also
            // carry three rule columns written to the grid.
            int n;

            defectGrid.Rows[row].Cells[Support.EmbeddedStrings.ReadPackedString(6494)].Value = NewCode.Code;
            defectGrid.Rows[row].Cells[Support.EmbeddedStrings.ReadPackedString(721)].Value = NewCode.Definition;
            defectGrid.Rows[row].Cells[Support.EmbeddedStrings.ReadPackedString(6540)].Value = NewCode.Rule1;
            defectGrid.Rows[row].Cells[Support.EmbeddedStrings.ReadPackedString(6551)].Value = NewCode.Rule2;
            defectGrid.Rows[row].Cells[Support.EmbeddedStrings.ReadPackedString(6562)].Value = NewCode.Rule3;

            // Looks up by OldCode's code; EditSelectedRow passes in here the values it read from
            // the grid row.
            n = List.FindIndex(delegate(SewerCode sc) { return sc.Code == OldCode.Code; });
            if (n >= 0)
            {
                List.RemoveAt(n);
                List.Insert(n, NewCode);
            }
            else
            {
                n = List.FindIndex(delegate(SewerCode sc) { return sc.Code.Equals("999"); });
                List.RemoveAt(n);
                List.Insert(n, NewCode);
            }
        }
        /// <summary>
        /// Edits the code in the selected grid row
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
private void EditSelectedRow(object sender, EventArgs e)
{          
    // Acts only when exactly one row is selected, but the row actually read and written is
    // selectedRow, which the cell-click and selection-changed handlers keep in step with the grid.
    if (defectGrid.SelectedRows.Count == 1)
    {
        SewerDefinition NewCode;
        SewerCode NewCodeConstruct;
        SewerDefinition OldCode;
        SewerCode OldCodeConstruct;

        // Both holders are created so either branch below has an object to fill; only the one
        // matching codeKind receives values.
        OldCodeConstruct = new SewerCode();
        OldCode = new SewerDefinition();
  
        // The builder list (Level5) shows five columns and every other list two, so what is read
        // from the row depends on the mode.
        if (codeKind == EditMode2.Level5) 
        {
            OldCodeConstruct.Code = defectGrid.Rows[selectedRow].Cells[Support.EmbeddedStrings.ReadPackedString(6494)].Value.ToString();
            OldCodeConstruct.Definition = defectGrid.Rows[selectedRow].Cells[Support.EmbeddedStrings.ReadPackedString(721)].Value.ToString();
            OldCodeConstruct.Rule1 = defectGrid.Rows[selectedRow].Cells[Support.EmbeddedStrings.ReadPackedString(6540)].Value.ToString();
            OldCodeConstruct.Rule2 = defectGrid.Rows[selectedRow].Cells[Support.EmbeddedStrings.ReadPackedString(6551)].Value.ToString();
            OldCodeConstruct.Rule3 = defectGrid.Rows[selectedRow].Cells[Support.EmbeddedStrings.ReadPackedString(6562)].Value.ToString();
        }
        else
        {
            OldCode.Code = defectGrid.Rows[selectedRow].Cells[Support.EmbeddedStrings.ReadPackedString(6494)].Value.ToString();
            OldCode.Definition = defectGrid.Rows[selectedRow].Cells[Support.EmbeddedStrings.ReadPackedString(721)].Value.ToString();
        }

        // The edit starts from the values read from the row, so the box opens showing the current
        // code and definition; SewerDefinitionBox writes the edited values back through its ref
        // parameter.
        NewCode = OldCode;
        NewCodeConstruct = OldCodeConstruct;
        // Each case pairs a title and prompt text with the list codeKind names, the same pairs
        // OnSaveClick uses for adding; the row and list change only when the box returns OK.
        switch (codeKind)
        {
            case EditMode2.Level6:
                if (SewerDefinitionBox(codeSetDescription, locationText, ref NewCode, bands) == DialogResult.OK)
                    ReplaceDefinitionRow(selectedRow, NewCode, OldCode, ref bands);
                break;
            case EditMode2.Level3:
                if (SewerDefinitionBox(defectCodeText, distanceText, ref NewCode, clocks) == DialogResult.OK)
                    ReplaceDefinitionRow(selectedRow, NewCode, OldCode, ref clocks);
                break;
            case EditMode2.Level5:
                // The builder is seeded with the row's current code, definition and rules.
                CodeBuilder cb = new CodeBuilder(OldCodeConstruct);
                DialogResult None = cb.ShowDialog();

                if (cb.DialogResult == DialogResult.OK)
                {
                    // The builder's result becomes the new code; NewCodeConstruct, still holding
                    // the values read from the row, is passed as the code to look up and replace.
                    OldCodeConstruct = cb.FaultCode;
                    ReplaceCodeRow(selectedRow, OldCodeConstruct, NewCodeConstruct, ref sewerCodes);
                }
                break;
            case EditMode2.Level7:
                if (SewerDefinitionBox(defectNameText, inspectorText, ref NewCode, flowDirections) == DialogResult.OK)
                    ReplaceDefinitionRow(selectedRow, NewCode, OldCode, ref flowDirections);
                break;
            case EditMode2.Level4:
                if (SewerDefinitionBox(defectGroupText, remarksText, ref NewCode, grades) == DialogResult.OK)
                    ReplaceDefinitionRow(selectedRow, NewCode, OldCode, ref grades);
                break;
            case EditMode2.Level2:
                if (SewerDefinitionBox(sewerTypeText, photoPathText, ref NewCode, joints) == DialogResult.OK)
                    ReplaceDefinitionRow(selectedRow, NewCode, OldCode, ref joints);
                break;
            case EditMode2.Level0:
                if (SewerDefinitionBox(pipeSizeText, videoPathText, ref NewCode, errorDefinitions) == DialogResult.OK)
                    ReplaceDefinitionRow(selectedRow, NewCode, OldCode, ref errorDefinitions);
                break;
            case EditMode2.Level1:
                if (SewerDefinitionBox(pipeMaterialText, codeOneText, ref NewCode, fieldDefinitions) == DialogResult.OK)
                    ReplaceDefinitionRow(selectedRow, NewCode, OldCode, ref fieldDefinitions);
                break;
            case EditMode2.Level8:
                if (SewerDefinitionBox(severityText, codeTwoText, ref NewCode, infoDefinitions) == DialogResult.OK)
                    ReplaceDefinitionRow(selectedRow, NewCode, OldCode, ref infoDefinitions);
                break;
            case EditMode2.Level9:
                if (SewerDefinitionBox(codeFiveText, codeNineText, ref NewCode, levelDefinitions) == DialogResult.OK)
                    ReplaceDefinitionRow(selectedRow, NewCode, OldCode, ref levelDefinitions);
                break;
            case EditMode2.Level10:
                if (SewerDefinitionBox(codeSixText, codeTenText, ref NewCode, denaryDefinitions) == DialogResult.OK)
                    ReplaceDefinitionRow(selectedRow, NewCode, OldCode, ref denaryDefinitions);
                break;
            case EditMode2.Level11:
                if (SewerDefinitionBox(codeSevenText, codeElevenText, ref NewCode, elevenDefinitions) == DialogResult.OK)
                    ReplaceDefinitionRow(selectedRow, NewCode, OldCode, ref elevenDefinitions);
                break;
            case EditMode2.Level12:
                if (SewerDefinitionBox(codeEightText, codeTwelveText, ref NewCode, classDefinitions) == DialogResult.OK)
                    ReplaceDefinitionRow(selectedRow, NewCode, OldCode, ref classDefinitions);
                break;
        }
    }
}
        
        /// <summary>
        /// Handles checking the code builder radio button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void OnBuilderChecked(object sender, EventArgs e)
		{
			// Only the checked state reloads the grid, so a call for this button while it is
			// unchecked leaves the grid and codeKind as they are.
			if (codeRadioButton.Checked) 
			{
                // Load up the defect codes into the form
				FillCodes(ref defectTable); 
				// The title is built as set name, then a fixed separator string, then the button's
				// text; codeSetName follows the name box.
				this.Text = codeSetName;
				this.Text += Support.EmbeddedStrings.ReadPackedString(416);
				this.Text += codeRadioButton.Text;
				// EditSelectedRow and OnSaveClick switch on codeKind, so it has to match the list
				// just loaded into defectTable.
				codeKind = EditMode2.Level5;
                SetModeButtonsEnabled(true);
			}

		}

        /// <summary>
        /// Handles checking the second radio button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDetailedChecked(object sender, EventArgs e)
        {
            if (radioTwo.Checked)
            {
                // Load up the defect codes into the form
                FillDefinitions(ref defectTable, errorDefinitions);
                this.Text = codeSetName;
                this.Text += Support.EmbeddedStrings.ReadPackedString(416);
                this.Text += radioTwo.Text;
                codeKind = EditMode2.Level0;
                SetModeButtonsEnabled(true);
            }
        }

        /// <summary>
        /// Handles checking the third radio button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnRangeChecked(object sender, EventArgs e)
        {
            if (radioThree.Checked) 
			{
                // Load up the defect codes into the form
				FillDefinitions(ref defectTable, infoDefinitions); 
				this.Text = codeSetName;
				this.Text += Support.EmbeddedStrings.ReadPackedString(416);
				this.Text += radioThree.Text;
                codeKind = EditMode2.Level8;
                SetModeButtonsEnabled(true);
			}
        }

        /// <summary>
        /// Handles checking the fourth radio button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLegacyChecked(object sender, EventArgs e)
        {
            if (radioFour.Checked)
            {
                // Load up the defect codes into the form
                FillDefinitions(ref defectTable, grades);
                this.Text = codeSetName;
                this.Text += Support.EmbeddedStrings.ReadPackedString(416);
                this.Text += radioFour.Text;
                codeKind = EditMode2.Level4;
                // In this file, this list is the only one that turns the export and delete buttons
                // off; every other list button turns them back on.
                SetModeButtonsEnabled(false);
            }
        }

        /// <summary>
        /// Handles checking the fifth radio button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void OnGroupedChecked(object sender, EventArgs e)
		{
			if (radioFive.Checked) 
			{
                // Load up the defect codes into the form
				FillDefinitions(ref defectTable, joints); 
				this.Text = codeSetName;
				this.Text += Support.EmbeddedStrings.ReadPackedString(416);
				this.Text += radioFive.Text;
				codeKind = EditMode2.Level2;
                SetModeButtonsEnabled(true);
			}
		}

        /// <summary>
        /// Handles checking the sixth radio button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnStandardChecked(object sender, EventArgs e)
        {
            if (radioSix.Checked)
            {
                // Load up the defect codes into the form
                FillDefinitions(ref defectTable, bands);
                this.Text = codeSetName;
                this.Text += Support.EmbeddedStrings.ReadPackedString(416);
                this.Text += radioSix.Text;
                codeKind = EditMode2.Level6;
                SetModeButtonsEnabled(true);
            }
        }

        /// <summary>
        /// Handles checking the seventh radio button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void OnFlaggedChecked(object sender, EventArgs e)
		{
			if (radioSeven.Checked) 
			{
                // Load up the defect codes into the form
				FillDefinitions(ref defectTable, fieldDefinitions); 
				this.Text = codeSetName;
				this.Text += Support.EmbeddedStrings.ReadPackedString(416);
				this.Text += radioSeven.Text;
				codeKind = EditMode2.Level1;
                SetModeButtonsEnabled(true);
			}
		}

        /// <summary>
        /// Enables or disables the export and delete buttons
        /// </summary>
        /// <param name="enabled">True to enable the buttons</param>
        private void SetModeButtonsEnabled(bool enabled)
        {
            // The two buttons always share one enabled state.
            exportButton.Enabled = enabled;
            deleteButton.Enabled = enabled;
        }

        /// <summary>
        /// Adds a new definition for a SewerDefinition or SewerCode list
        /// </summary>
        /// <param name="SewerDefinitionList">SewerDefinition or SewerCode list to which to add a new definition</param>
        /// <param name="NewSewer">New SewerDefinition or SewerCode code to add</param>
		private void AddDefinitionRow(List<SewerDefinition> SewerDefinitionList, SewerDefinition NewSewer)
		{
            // The entry is appended to the list first; if the table rejects the row, the catch
            // below takes it back off.
            SewerDefinitionList.Add(NewSewer);
 
            // The new row gets only the code and definition columns.
            DataRow drow = defectTable.NewRow();
            drow[Support.EmbeddedStrings.ReadPackedString(6494)] = NewSewer.Code;
            drow[Support.EmbeddedStrings.ReadPackedString(721)] = NewSewer.Definition;

            try
            {
                defectTable.Rows.Add(drow);
                // The grid's last row is treated as the new row: it is selected, recorded in
                // selectedRow for later edits, scrolled into view and made current at column 0.
                defectGrid.Rows[defectGrid.Rows.Count - 1].Selected = true;
                selectedRow = defectGrid.Rows.Count - 1;
                defectGrid.FirstDisplayedScrollingRowIndex = defectGrid.Rows.Count - 1;
                defectGrid.CurrentCell = defectGrid[0, defectGrid.Rows.Count - 1];
            }
            catch 
            {
                // A row still Detached never joined the table, so the entry appended above is
                // removed to keep list and table in step; then an error naming the code and code
                // set is shown.
                if (drow.RowState == DataRowState.Detached)
                    SewerDefinitionList.RemoveAt(SewerDefinitionList.Count - 1);
                DialogResult result = MessageBox.Show(Support.EmbeddedStrings.ReadPackedString(6442) + NewSewer.Code + Support.EmbeddedStrings.ReadPackedString(11457) + codeSetLabel,
                                                        errorTitle,
                                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
		}

		/// <summary>
		/// Adds a built SewerCode to the list and a five-column row to defectTable, then selects
		/// and scrolls to it as AddDefinitionRow does; there is no catch here, so an exception from
		/// Rows.Add reaches the caller.
		/// </summary>
		private void AddCodeRow(List<SewerCode> SewerDefinitionList, SewerCode NewSewer)
		{
			SewerDefinitionList.Add( NewSewer );

			DataRow drow = defectTable.NewRow();

			drow[Support.EmbeddedStrings.ReadPackedString(6494)] = NewSewer.Code;
			drow[Support.EmbeddedStrings.ReadPackedString(721)] = NewSewer.Definition;
			drow[Support.EmbeddedStrings.ReadPackedString(6540)] = NewSewer.Rule1;
			drow[Support.EmbeddedStrings.ReadPackedString(6551)] = NewSewer.Rule2;
			drow[Support.EmbeddedStrings.ReadPackedString(6562)] = NewSewer.Rule3;

			defectTable.Rows.Add(drow);
			defectGrid.Rows[defectGrid.Rows.Count-1].Selected = true;
			selectedRow = defectGrid.Rows.Count-1;
			defectGrid.FirstDisplayedScrollingRowIndex = defectGrid.Rows.Count-1;
			defectGrid.CurrentCell = defectGrid[0, defectGrid.Rows.Count - 1];

		}
        // The six remaining lists, as DefectCodesXML's PU, US, GR, JO, PE and WE buttons.
        private void OnSecondaryChecked(object sender, EventArgs e) { ShowDefinitions(radioEight, clocks, EditMode2.Level3); }
        /// <summary>
        /// Pairings here do not follow the button numbering: for example radioThirteen shows
        /// levelDefinitions as Level9 and radioTen shows classDefinitions as Level12.
        /// </summary>
        private void OnTertiaryChecked(object sender, EventArgs e) { ShowDefinitions(radioNine, flowDirections, EditMode2.Level7); }
        private void OnNonaryChecked(object sender, EventArgs e) { ShowDefinitions(radioThirteen, levelDefinitions, EditMode2.Level9); }
        private void OnDenaryChecked(object sender, EventArgs e) { ShowDefinitions(radioTwelve, denaryDefinitions, EditMode2.Level10); }
        private void OnUndecimalChecked(object sender, EventArgs e) { ShowDefinitions(radioEleven, elevenDefinitions, EditMode2.Level11); }
        private void OnDuodecimalChecked(object sender, EventArgs e) { ShowDefinitions(radioTen, classDefinitions, EditMode2.Level12); }

        /// <summary>
        /// Shared body for the list handlers: the same steps as OnDetailedChecked and its siblings,
        /// with the title built in one expression and export/delete always enabled.
        /// </summary>
        private void ShowDefinitions(RadioButton button, List<SewerDefinition> definitions, EditMode2 kind)
        {
            if (button.Checked)
            {
                FillDefinitions(ref defectTable, definitions);
                this.Text = codeSetName + Support.EmbeddedStrings.ReadPackedString(416) + button.Text;
                codeKind = kind;
                SetModeButtonsEnabled(true);
            }
        }

        /// <summary>
        /// Adds an entry to the list on show; a defect code is named, based on a template and
        /// built in CodeBuilder, as in DefectCodesXML.
        /// </summary>
        private void OnSaveClick(object sender, EventArgs e)
        {
            // Adding branches on codeKind like EditSelectedRow; a codeKind value that matches no
            // case adds nothing.
            switch (codeKind)
            {
                case EditMode2.Level5:
                    // Three steps, each of which can be cancelled: name the code (the box starts
                    // empty), pick a template, then build the code from that template and name.
                    // Only an OK from the builder adds it.
                    string code = string.Empty;
                    if (SewerCodeBox(codeSetTitle, codeSetNote, ref code, sewerCodes) == DialogResult.OK)
                    {
                        SewerCodesTemplate templates = new SewerCodesTemplate(sewerCodeTemplates);
                        if (templates.ShowDialog() == DialogResult.OK)
                        {
                            // The chosen index is read before the picker is disposed and is then
                            // used directly to index sewerCodeTemplates.
                            int index = templates.Index;
                            templates.Dispose();
                            CodeBuilder cb = new CodeBuilder(sewerCodeTemplates[index], code);
                            cb.ShowDialog();
                            if (cb.DialogResult == DialogResult.OK)
                                AddCodeRow(sewerCodes, cb.FaultCode);
                        }
                    }
                    break;
                case EditMode2.Level6: AddDefinition(codeSetDescription, locationText, bands); break;
                case EditMode2.Level3: AddDefinition(defectCodeText, distanceText, clocks); break;
                case EditMode2.Level7: AddDefinition(defectNameText, inspectorText, flowDirections); break;
                case EditMode2.Level4: AddDefinition(defectGroupText, remarksText, grades); break;
                case EditMode2.Level2: AddDefinition(sewerTypeText, photoPathText, joints); break;
                case EditMode2.Level0: AddDefinition(pipeSizeText, videoPathText, errorDefinitions); break;
                case EditMode2.Level1: AddDefinition(pipeMaterialText, codeOneText, fieldDefinitions); break;
                case EditMode2.Level8: AddDefinition(severityText, codeTwoText, infoDefinitions); break;
                case EditMode2.Level9: AddDefinition(codeFiveText, codeNineText, levelDefinitions); break;
                case EditMode2.Level10: AddDefinition(codeSixText, codeTenText, denaryDefinitions); break;
                case EditMode2.Level11: AddDefinition(codeSevenText, codeElevenText, elevenDefinitions); break;
                case EditMode2.Level12: AddDefinition(codeEightText, codeTwelveText, classDefinitions); break;
            }
        }

        /// <summary>
        /// Starts from a blank SewerDefinition so the box opens empty; on OK the filled entry goes
        /// to both the list and the grid through AddDefinitionRow.
        /// </summary>
        private void AddDefinition(string title, string prompt, List<SewerDefinition> definitions)
        {
            SewerDefinition NewCode = new SewerDefinition();
            if (SewerDefinitionBox(title, prompt, ref NewCode, definitions) == DialogResult.OK)
                AddDefinitionRow(definitions, NewCode);
        }

        private void OnGridCellClick(object sender, DataGridViewCellEventArgs e)
        {
            // RowIndex is -1 for a click on the column header, which is ignored.
            if (e.RowIndex >= 0)
            {
                defectGrid.Rows[e.RowIndex].Selected = true;
                selectedRow = e.RowIndex;
            }
        }

        private void OnPlaceholderEvent(object sender, EventArgs e)
        {
        }

        private void OnGridSelectionChanged(object sender, EventArgs e)
        {
            // CurrentRow is null when the grid has no current cell, for example when it is empty;
            // selectedRow then keeps its last value.
            if (defectGrid.CurrentRow != null)
            {
                selectedRow = defectGrid.CurrentRow.Index;
            }
        }

        /// <summary>The set's name heads the title the list buttons set.</summary>
        private void OnNameTextChanged(object sender, EventArgs e)
        {
            // The title only picks up the new name the next time a list button's handler runs.
            codeSetName = nameTextBox.Text;
        }

        /// <summary>
        /// Shift+Ctrl+Q behind the per-machine marker file, as in DefectCodesXML.
        /// </summary>
        private void OnFormKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Both conditions must hold: a marker file exists in the user's Personal folder,
                // named from the product name and AssemblyInfo.cbMachineKey, and the keys pressed
                // are Shift+Ctrl+Q.
                if (System.IO.File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\" + Application.ProductName + "_" + AssemblyInfo.cbMachineKey + ".txt")
                    && e.KeyCode == Keys.Q && e.Modifiers == (Keys.Shift | Keys.Control))
                {
                    // The export path is built in the same folder from the product name; the
                    // current language and a fixed label are also passed.
                    new Support.DataExporter().Export(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\" + Application.ProductName,
                        AssemblyInfo.cbStdLicenceName, caldeRex.CurrentLanguage.ToString(), "Defect Codes");
                    // The key is marked handled and the localized texts are reapplied. Any
                    // exception from the check or the export is swallowed, so the form stays open
                    // and no message is shown.
                    e.Handled = true;
                    InitializeLocalizedText();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Modal box for a code and its definition, as DefectCodesXML's: the code is upper-cased
        /// and trimmed; a code already in the list (other than the one edited) or an empty one
        /// shows the box again; one that is not alphanumeric or underscore is refused.
        /// </summary>
        private DialogResult SewerDefinitionBox(string title, string promptText, ref SewerDefinition value, List<SewerDefinition> defectList)
        {
            // def keeps the starting code so the duplicate test can skip the entry being edited.
            SewerDefinition def = value;
            Form form = new Form();
            Label label = new Label { Text = promptText, AutoSize = true };
            Label definitionCode = new Label { Text = codeColumnHeader };
            Label definition = new Label { Text = nameColumnHeader };
            // The text boxes open with the passed-in code and definition, which are blank for a
            // new entry.
            TextBox textBoxCode = new TextBox { Text = value.Code };
            TextBox textBox = new TextBox { Text = value.Definition };
            Button buttonOk = new Button { Text = codeThreeText, DialogResult = DialogResult.OK };
            Button buttonCancel = new Button { Text = codeFourText, DialogResult = DialogResult.Cancel };
            label.SetBounds(2, 180, 372, 13);
            definitionCode.SetBounds(12, 17, 200, 13);
            textBoxCode.SetBounds(15, 33, 70, 20);
            definition.SetBounds(12, 68, 200, 13);
            textBox.SetBounds(15, 86, 383, 20);
            buttonOk.SetBounds(31, 134, 122, 30);
            buttonCancel.SetBounds(232, 134, 122, 30);
            form.Text = title;
            form.ClientSize = new System.Drawing.Size(420, 200);
            form.Controls.AddRange(new Control[] { label, definitionCode, textBoxCode, definition, textBox, buttonOk, buttonCancel });
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterParent;
            form.MinimizeBox = false;
            form.MaximizeBox = false;
            form.AcceptButton = buttonOk;
            form.CancelButton = buttonCancel;

            // A first Cancel sets done, so every check below is skipped.
            DialogResult dialogResult = form.ShowDialog();
            bool done = dialogResult == DialogResult.Cancel;
            textBoxCode.Text = textBoxCode.Text.ToUpper();
            // Each pass validates the typed code, and a failed check either shows the same form
            // again with its text kept or returns Cancel. Example: editing "AB", the user types "
            // ab ". It is upper-cased to " AB ", which differs from "AB", so it is trimmed to
            // "AB". The duplicate test ignores entries coded "AB" and finds none, the character
            // check passes, and the loop ends with "AB".
            while (!done)
            {
                textBoxCode.Text = textBoxCode.Text.ToUpper();
                // An unchanged non-empty code skips every check, so saving an entry under its own
                // code is accepted.
                if (textBoxCode.Text != def.Code || textBoxCode.Text == string.Empty)
                {
                    textBoxCode.Text = textBoxCode.Text.Trim();
                    // Case-insensitive duplicate test; entries whose code equals the starting code
                    // are excluded, so an edit does not collide with itself.
                    if (defectList.FindIndex(d => d.Code != def.Code && string.Equals(d.Code, textBoxCode.Text, StringComparison.OrdinalIgnoreCase)) >= 0)
                    {
                        MessageBox.Show("Code '" + textBoxCode.Text + "' already exists. " + codeSetLabel, errorTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        // On a duplicate the form is shown again; a Cancel there ends the loop,
                        // and the method returns Cancel.
                        dialogResult = form.ShowDialog();
                        done = dialogResult == DialogResult.Cancel;
                        continue;
                    }
                    if (textBoxCode.Text == string.Empty)
                    {
                        // An empty code shows the form again, and Cancel there returns at once.
                        if (form.ShowDialog() == DialogResult.Cancel)
                            return DialogResult.Cancel;
                        continue;
                    }
                    // A code that fails caldeRex.IsAlphaNumericUnderscore ends the prompt with
                    // Cancel after a message, without showing the form again.
                    if (!caldeRex.IsAlphaNumericUnderscore(textBoxCode.Text))
                    {
                        MessageBox.Show(string.Format("{0}: '{1}'", errorMessage, textBoxCode.Text));
                        return DialogResult.Cancel;
                    }
                }
                done = true;
            }
            // Reached on OK, and on a Cancel from the first showing or from the duplicate re-show;
            // in each case the boxes' text is written into value, and callers act on it only when
            // OK comes back.
            value.Code = textBoxCode.Text;
            value.Definition = textBox.Text;
            return dialogResult;
        }

        /// <summary>
        /// Modal box for a new defect code's name; a name already in the list, in any case, asks
        /// again, as in DefectCodesXML.
        /// </summary>
        private DialogResult SewerCodeBox(string title, string promptText, ref string value, List<SewerCode> defectList)
        {
            // def is the starting name; OnSaveClick passes an empty string.
            string def = value;
            Form form = new Form();
            Label label = new Label { Text = promptText, AutoSize = true };
            TextBox textBoxCode = new TextBox { Text = value };
            Button buttonOk = new Button { Text = codeFourteenText, DialogResult = DialogResult.OK };
            Button buttonCancel = new Button { Text = codeFifteenText, DialogResult = DialogResult.Cancel };
            label.SetBounds(9, 20, 372, 13);
            textBoxCode.SetBounds(12, 36, 372, 20);
            buttonOk.SetBounds(228, 72, 75, 23);
            buttonCancel.SetBounds(309, 72, 75, 23);
            form.Text = title;
            form.ClientSize = new System.Drawing.Size(396, 107);
            form.Controls.AddRange(new Control[] { label, textBoxCode, buttonOk, buttonCancel });
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterParent;
            form.MinimizeBox = false;
            form.MaximizeBox = false;
            form.AcceptButton = buttonOk;
            form.CancelButton = buttonCancel;

            DialogResult dialogResult = form.ShowDialog();
            // A first Cancel returns before value is touched.
            if (dialogResult == DialogResult.Cancel)
                return DialogResult.Cancel;
            bool done = false;
            while (!done)
            {
                // Unlike SewerDefinitionBox, the text is trimmed but not upper-cased.
                if (textBoxCode.Text != def || textBoxCode.Text == string.Empty)
                {
                    textBoxCode.Text = textBoxCode.Text.Trim();
                    // The duplicate test compares upper-cased forms with no exclusion, so "pipe"
                    // matches an existing "PIPE".
                    if (defectList.FindIndex(c => c.Code.ToUpper() == textBoxCode.Text.ToUpper()) >= 0)
                    {
                        MessageBox.Show("Code '" + textBoxCode.Text + "' already exists. " + codeSetLabel, errorTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        // A Cancel on this re-show ends the loop; value then receives the current
                        // text, and Cancel is returned.
                        dialogResult = form.ShowDialog();
                        done = dialogResult == DialogResult.Cancel;
                        continue;
                    }
                    if (textBoxCode.Text == string.Empty)
                    {
                        if (form.ShowDialog() == DialogResult.Cancel)
                            return DialogResult.Cancel;
                        continue;
                    }
                    // Same character rule as SewerDefinitionBox: a failing name returns Cancel
                    // after a message.
                    if (!caldeRex.IsAlphaNumericUnderscore(textBoxCode.Text))
                    {
                        MessageBox.Show(string.Format("{0}: '{1}'", errorMessage, textBoxCode.Text));
                        return DialogResult.Cancel;
                    }
                }
                done = true;
            }
            // value carries the trimmed name back to OnSaveClick, which passes it on to
            // CodeBuilder.
            value = textBoxCode.Text;
            return dialogResult;
        }
	}
}
