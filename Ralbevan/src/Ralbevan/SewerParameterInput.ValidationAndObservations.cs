/*
 * Validates the code entry, builds description text from a template and the chosen qualities, and
 * writes the selected observation out as a parameter list. ResolveParameters fills the template's
 * "{codemacro}" markers with the qualities, or returns one of the form's status texts and sets
 * result to false. It relies on FindMatchRanges to locate markers and on AllEmpty and AllFilled to
 * judge the qualities. SaveObservations records the combo box states, copies the selected row of
 * cellGrid into the parameters read through XMLutilities, applies code rules and saves through
 * EditXML. FindObservation and EditContDefect choose or replace the rows that SaveObservations
 * reads.
 */
using static Ralbevan.Sewer;
using Support;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Ralbevan
{
    public partial class SewerParameterInput : System.Windows.Forms.Form
    {
        /// <summary>
        /// Returns false only when the box has text and TryNormalizeValue rejects it, so an empty
        /// box always passes.
        /// </summary>
        private bool ValidateInputText()
        {
            bool result = true;

            if (codeTextBox.Text.Length>0)
            {
                // Lowercasing and removing apostrophes come before normalization, so
                // TryNormalizeValue only sees the reduced form.
                codeTextBox.Text = codeTextBox.Text.ToLower();
                codeTextBox.Text = codeTextBox.Text.Replace(@"'", String.Empty); 
                string pText = codeTextBox.Text;

                if (!TryNormalizeValue(ref pText))
                {
                    // The error text is backText, a tab, the title label and then the rejected
                    // entry.
                    string messageBoxText = string.Format("{0}\t{1}{2}", backText, titleLabel.Text, codeTextBox.Text);
                    DialogResult rsMessageBox = MessageBox.Show(messageBoxText, backText, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    bool blnFlag = codeTextBox.Focus();
                    result = false;
                }
                // Written back on success and on failure alike, so the box shows whatever
                // TryNormalizeValue left in pText.
                codeTextBox.Text = pText;
            }
           
            return result;
        }
        /// <summary>
        /// The first element of macroCodes is skipped, and the rest become the qualities that fill
        /// the markers in order. The method returns cancelText when no quality is set. When the
        /// template contains helpText, the filled pattern of three slots picks a status text or a
        /// rewrite of helpText. Otherwise every quality must be filled before the markers are
        /// replaced.
        /// </summary>
        private string ResolveParameters(string pText, string[] macroCodes, out bool result)
        {
            // All three entries are '.', so the split breaks the text at every dot, and
            // RemoveEmptyEntries drops the gaps between adjacent dots.
            char[] codeSep = new char[] { '.', '.', '.' };
            string str = "{codemacro}";
            string code = String.Empty;
            string sDescription = String.Empty;

            // indexQ is where the first marker sits inside helpText. helpText must contain the
            // packed string, because a start index of -1 makes the IndexOf for the space throw.
            int indexQ = helpText.IndexOf(str);
            int indexMacro = helpText.IndexOf(EmbeddedStrings.ReadPackedString(17635));
            int indexSpaceQ = helpText.IndexOf(' ', indexMacro);
            result = true;
            List<string> qualities = new List<string>();
            for (int j = 1; j < macroCodes.Length; j++)
            {
                qualities.Add(macroCodes[j]);
            }
          
            // An empty list also counts as all empty, so a macroCodes array with one element or
            // none returns cancelText.
            if (AllEmpty(qualities))
            {
                result = false;
                return cancelText;
            }

            if (pText.IndexOf(helpText) != -1)
            {
                int indexCode = pText.IndexOf(helpText);
                List<int> codeMacroPosList = new List<int>();

                int pos = 0;
                // Collects the start of each marker and moves past the whole match each time, so
                // matches never overlap. For example, "a{codemacro}b{codemacro}" gives positions 1
                // and 13.
                while (pText.IndexOf(str, pos) != -1)
                {
                    pos = pText.IndexOf(str, pos);
                    codeMacroPosList.Add(pos);
                    pos = pos + str.Length;
                }

                // This is the ordinal of the macro found at indexQ of the help text, which starts
                // at indexCode of the template, among all macros in the template. The three checks
                // below read slots codeMacroPos to codeMacroPos + 2, so qualities needs at least
                // that many entries.
                int codeMacroPos = codeMacroPosList.FindIndex(delegate(int index)
                {
                    return index == indexCode + indexQ;
                });

                // The five tests look at the three slots. All filled returns confirmText. A filled
                // first slot with exactly one of the other two filled returns labelText. Only the
                // first filled, or only the first empty, leads to a rewrite of helpText below. Any
                // other pattern leaves code empty.
                if (qualities[codeMacroPos] != String.Empty)
                {
                    if (qualities[codeMacroPos + 1] != String.Empty)
                    {

                        if (qualities[codeMacroPos + 2] != String.Empty)
                        {
                            result = false;
                            return confirmText;
                        }

                    }
                }
                if (qualities[codeMacroPos] != String.Empty)
                {
                    if (qualities[codeMacroPos + 1] != String.Empty)
                    {

                        if (qualities[codeMacroPos + 2] == String.Empty)
                        {
                            result = false;
                            return labelText;
                        }

                    }
                }
                if (qualities[codeMacroPos] != String.Empty)
                {
                    if (qualities[codeMacroPos + 1] == String.Empty)
                    {

                        if (qualities[codeMacroPos + 2] != String.Empty)
                        {
                            result = false;
                            return labelText;
                        }

                    }
                }
                if (qualities[codeMacroPos] != String.Empty)
                {
                    if (qualities[codeMacroPos + 1] == String.Empty)
                    {

                        if (qualities[codeMacroPos + 2] == String.Empty)
                        {
                            // The higher index is removed first, so codeMacroPos + 1 still points
                            // at the intended slot when the second removal runs.
                            qualities.RemoveAt(codeMacroPos + 2);
                            qualities.RemoveAt(codeMacroPos + 1);
                            code = pText;
                            // helpText collapses to its own leading part, which runs from its
                            // start in the template through the end of its first marker.
                            code = code.Replace(helpText, pText.Substring(indexCode, indexQ + str.Length));

                        }

                    }
                }
                if (qualities[codeMacroPos] == String.Empty)
                {
                    if (qualities[codeMacroPos + 1] != String.Empty)
                    {
                        if (qualities[codeMacroPos + 2] != String.Empty)
                        {
                            qualities.RemoveAt(codeMacroPos);
                            code = pText;
                            // helpText is replaced by its tail after the first space that follows
                            // the packed string.
                            code = code.Replace(helpText, helpText.Substring(indexSpaceQ + 1, helpText.Length - indexSpaceQ - 1));

                        }
                    }
                }

                // With no rewrite, code is empty and pCode has no pieces. The description is then
                // empty once AllFilled passes.
                string[] pCode = code.Split(codeSep, System.StringSplitOptions.RemoveEmptyEntries);
                sDescription = string.Empty;

                // Runs after the slot removals, so only the qualities still in the list must be
                // filled.
                if (!AllFilled(qualities))
                {
                    result = false;
                    return nextText;
                }

                // Each dot-separated piece is followed by the quality with the same index, and the
                // last piece gets none. For example, pieces {"x","y","z"} with qualities {"1","2"}
                // give "x1y2z".
                for (int i = 0; i < pCode.Length; i++)
                {
                    if (i == pCode.Length - 1)
                        sDescription += pCode[i];
                    else
                        sDescription += pCode[i] + qualities[i];
                }

                return sDescription;
            }
            else
            {
                
                // With no helpText in the template, every quality is required before the markers
                // are substituted.
                sDescription = string.Empty;

                if (!AllFilled(qualities))
                {
                    result = false;
                    return nextText;
                }
                // pText must give at least one range here, because indices[0] is read without a
                // check.
                List<CharacterRange> indices = FindMatchRanges(pText, "{codemacro}");
                var code2 = pText;
                // Empty pieces are dropped, so a leading marker leaves no empty first piece. The
                // test below decides whether a quality or a text piece comes first.
                string[] pCode2 = code2.Split(new string[] { "{codemacro}" }, StringSplitOptions.RemoveEmptyEntries);

                if (indices[0].First == 0)
                {
                    // For example, "{codemacro} mm {codemacro} deep" with qualities {"5","2"}
                    // splits into {" mm "," deep"} and builds "5 mm 2 deep". With only one range,
                    // only the first quality and the first piece are used.
                    sDescription = qualities[0] + pCode2[0];

                    if (indices.Count > 1)
                    {
                        for (int j = 1; j < qualities.Count; j++)
                        {
                            if (j < pCode2.Length)
                                sDescription += qualities[j] + pCode2[j];
                            else
                                sDescription += qualities[j];
                        }
                        // When there are more pieces than qualities, only the last piece is
                        // appended as a trailing suffix.
                        if (pCode2.Length > qualities.Count)
                        {
                            sDescription += pCode2[(pCode2.Length - 1)];
                        }
                    }
                }
                else
                {
                    // For example, "depth {codemacro} m" with qualities {"3"} builds "depth 3" and
                    // then appends " m", because there are two pieces and one quality.
                    for (int j = 0; j < qualities.Count; j++)
                    {
                        if (j < pCode2.Length)
                            sDescription += pCode2[j] + qualities[j];
                        else
                            sDescription += qualities[j];
                    }
                    if (pCode2.Length > qualities.Count)
                    {
                        sDescription += pCode2[(pCode2.Length - 1)];
                    }
                }
                return sDescription;
            }
        }
        /// <summary>
        /// Returns a (start, length) range for each occurrence of stringToFind, or an empty list
        /// when there is none. When the input also holds the BinariseString form of the marker,
        /// that form is reported as one range. When selectedCode.Rule2 has three characters, that
        /// range is the only one. Otherwise it replaces every marker that starts strictly inside
        /// it, while markers before or after it, or starting exactly at its start, keep their own
        /// ranges.
        /// </summary>
        List<CharacterRange> FindMatchRanges(string inputString, string stringToFind)
        {
            string result = String.Empty;
            List<CharacterRange> indices = new List<CharacterRange>();
            int startIndex = 0;

            result = inputString;
            string binaryString = string.Empty;
            if (inputString.IndexOf(stringToFind) != -1)
            {
                // The literal marker is passed here rather than stringToFind, so this test is
                // about "{codemacro}" whatever the caller searches for.
                binaryString = Translator.BinariseString("{codemacro}", "a", "z");

                if (result.IndexOf(binaryString) != -1)
                {
                    if (selectedCode.Rule2.Length == 3)
                    {
                        startIndex = inputString.IndexOf(binaryString, startIndex);

                        CharacterRange currentRange = new CharacterRange(startIndex, binaryString.Length);
                        indices.Add(currentRange);
                    }
                    else
                    {
                        int firstIndexOfString = inputString.IndexOf(binaryString, startIndex);
                        bool insertedCodeMacro = false;
                        // result holds the text after the current match, and the loop ends when
                        // that remainder has no marker left. startIndex moves past each match so
                        // the next search finds the following one.
                        while (result.IndexOf(stringToFind) != -1)
                        {
                            result = inputString.Substring(inputString.IndexOf(stringToFind, startIndex) + stringToFind.Length);
                            startIndex = inputString.IndexOf(stringToFind, startIndex);
                            CharacterRange currentRange = new CharacterRange(startIndex, stringToFind.Length);
                            startIndex = startIndex + stringToFind.Length;
                            if (currentRange.First < firstIndexOfString)
                            {
                                indices.Add(currentRange);
                            }
                            else
                            {
                                if ((currentRange.First > firstIndexOfString) && (currentRange.First < firstIndexOfString + binaryString.Length))
                                {
                                    // The flag makes sure the binarised range is added only once,
                                    // even when several markers start inside it.
                                    if (!insertedCodeMacro)
                                    {
                                        currentRange = new CharacterRange(firstIndexOfString, binaryString.Length);
                                        indices.Add(currentRange);
                                        insertedCodeMacro = true;
                                    }
                                }
                                else
                                    indices.Add(currentRange);
                            }
                        }
                    }
                }
                else
                {
                    // For example, "a{codemacro}b{codemacro}" gives the ranges (1,11) and (13,11).
                    while (result.IndexOf(stringToFind) != -1)
                    {
                        result = inputString.Substring(inputString.IndexOf(stringToFind, startIndex) + stringToFind.Length);
                        startIndex = inputString.IndexOf(stringToFind, startIndex);
                        CharacterRange currentRange = new CharacterRange(startIndex, stringToFind.Length);
                        startIndex = startIndex + stringToFind.Length;
                        indices.Add(currentRange);
                    }
                }
            }
            return indices;
        }
        /// <summary>
        /// True for an empty list. A null entry is not equal to String.Empty, so it counts as set.
        /// </summary>
        bool AllEmpty(List<string> list)
        {
            bool result = true;
            foreach (string s in list)
            {
                if (s != String.Empty)
                    result = false;
            }
            return result;
        }

        /// <summary>
        /// True for an empty list. Only exact empty strings fail, so whitespace or null entries
        /// count as filled.
        /// </summary>
        bool AllFilled(List<string> list)
        {
            foreach (string s in list)
            {
                if (s == String.Empty)
                {
                    return false;
                }
            }
            return true;
        }

        private void HandleEmptyEvent(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Looks up the definition by Code and selects the combo item whose text exactly matches
        /// its Definition. If FindStringExact finds no such item, SelectedIndex becomes -1 and the
        /// selection is cleared. When the lookup fails, the raw value is added to both the list and
        /// the combo as a Definition with an empty Code. A later call with the same value then does
        /// not find that entry by Code and adds it again.
        /// </summary>
        private void SelectOrAddDefinition(ComboBox comboBox, string codeValue, ref List<SewerDefinition> definitions)
        {
            int index = definitions.FindIndex(delegate (SewerDefinition value)
            {
                return value.Code == codeValue;
            });
            if (index >= 0)
            {
                comboBox.SelectedIndex = comboBox.FindStringExact(definitions[index].Definition);
                return;
            }

            SewerDefinition definition = new SewerDefinition();
            definition.Code = string.Empty;
            definition.Definition = codeValue;
            definitions.Add(definition);
            comboBox.Items.Add(definition.Definition);
            comboBox.SelectedIndex = comboBox.FindStringExact(definition.Definition);
        }

        private void ApplyRuleVisibility(string rule)
        {
            // With no ':' in the rule, IndexOf gives -1 and the whole rule is split on commas.
            string rules = rule.Substring(rule.IndexOf(':') + 1);
            List<string> ruleList = new List<string>(rules.Split(','));

            // All six controls are hidden first, and only diameterCombo and tertiaryLabel can be
            // shown again. The other four always end hidden.
            firstDefinitionBox.Visible = false;
            descriptionLabel.Visible = false;
            gradeCombo.Visible = false;
            noteLabel.Visible = false;
            diameterCombo.Visible = false;
            tertiaryLabel.Visible = false;

            if (ruleList.FindIndex(IsLiteralValue01) >= 0)
            {
                diameterCombo.Visible = true;
                tertiaryLabel.Visible = true;
            }

            if (ruleList.FindIndex(IsLiteralValue02) >= 0)
            {
                diameterCombo.Visible = true;
                tertiaryLabel.Visible = true;
            }
        }

        private void HandleLoadEmpty(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// cellGrid is passed by ref, and on OK it is also replaced by the dialog's
        /// ObservationArray. The search runs only for a non-empty code. The form repaints whatever
        /// the dialog result, and the dialog is disposed only after its properties have been read.
        /// </summary>
        private void EditContDefect(object sender, EventArgs e)
        {
            ContDefect dlg = new ContDefect(ref cellGrid, xmlElements, this.searchTextBox.Text);
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                this.searchTextBox.Text = dlg.ContCode;
                if (dlg.ContCode != string.Empty)
                    SearchCode(dlg.ContCode);
                cellGrid = dlg.ObservationArray;
            }
            Invalidate();
            dlg.Dispose();
        }
        /// <summary>
        /// iSelectedIndex must be a valid first index of cellGrid, because every grid read below
        /// uses it.
        /// </summary>
        private void SaveObservations(int iSelectedIndex)
        {
            if (comboBoxes != null)
            {
                if (comboBoxes.Count > 0)
                {
                    pendingText = string.Empty;
                    flagStates = new List<bool>();

                    for (int i = 0; i < comboBoxes.Count; i++)
                    {
                        // Both branches append ':', so n boxes give n-1 colons once the first is
                        // cut. For example, three boxes give "::", and flagStates records which
                        // boxes had text.
                        if (comboBoxes[i].Text.Equals(string.Empty))
                        {
                            pendingText += ':';
                            flagStates.Add(false);
                        }
                        else
                        {
                            pendingText += ':';
                            flagStates.Add(true);
                        }
                        ResolveDefinitionCode(i, comboBoxes[i].Text);
                    }
                    if (pendingText != string.Empty)
                        pendingText = pendingText.Substring(1);
                }
            }
           
            XMLutilities xmlUtil = new XMLutilities();
            EditXML xmlObs = new EditXML();
            // The EditXML built just above is replaced at once. This instance receives the
            // observation count and the selected index for the save.
            xmlObs = new EditXML(dataFolder + EmbeddedStrings.ReadPackedString(12655), EmbeddedStrings.ReadPackedString(12690), "C:\\test.rdk", primaryValue, xmlUtil.GetObservationCount(dataFolder + EmbeddedStrings.ReadPackedString(12746)), iSelectedIndex);

            List<XMLutilities.RDXMLElement> paramList = new List<XMLutilities.RDXMLElement>();

            xmlUtil.ReadFileRDK(dataFolder + EmbeddedStrings.ReadPackedString(12258), EmbeddedStrings.ReadPackedString(2287), ref paramList);

            // Every value is cleared first, so a parameter whose name matches none of the cases
            // below is saved empty.
            for (int i = 0; i < paramList.Count; i++)
            {
                var param = paramList[i];
                param.Value = String.Empty;
                paramList[i] = param;
            }

            XMLutilities.RDXMLElement param2 = new XMLutilities.RDXMLElement();

            // Most names copy the selected observation's grid cell, whose second index is the one
            // FindRowIndex returns for the same name. Two names take currentCode and the language
            // combo text instead.
            for (int i = 0; i < paramList.Count; i++)
            {
                param2 = paramList[i];
                if (paramList[i].Name == EmbeddedStrings.ReadPackedString(12293))
                {
                    param2.Value = cellGrid[iSelectedIndex, FindRowIndex(EmbeddedStrings.ReadPackedString(12293))].Value;
                }
                else if (paramList[i].Name == EmbeddedStrings.ReadPackedString(12781))
                {
                    param2.Value = currentCode;
                }
                else if (paramList[i].Name == EmbeddedStrings.ReadPackedString(12324))
                {
                    param2.Value = cellGrid[iSelectedIndex, FindRowIndex(EmbeddedStrings.ReadPackedString(12324))].Value;
                }
                else if (paramList[i].Name == EmbeddedStrings.ReadPackedString(12349))
                {
                    param2.Value = languageComboBox.Text;
                }
                else if (paramList[i].Name == EmbeddedStrings.ReadPackedString(2668))
                {
                    param2.Value = cellGrid[iSelectedIndex, FindRowIndex(EmbeddedStrings.ReadPackedString(2668))].Value;
                }
                else if (paramList[i].Name == EmbeddedStrings.ReadPackedString(2704))
                {
                    param2.Value = cellGrid[iSelectedIndex, FindRowIndex(EmbeddedStrings.ReadPackedString(2704))].Value;
                }
                else if (paramList[i].Name == EmbeddedStrings.ReadPackedString(12817))
                {
                    param2.Value = cellGrid[iSelectedIndex, FindRowIndex(EmbeddedStrings.ReadPackedString(12817))].Value;
                }
                else if (paramList[i].Name == EmbeddedStrings.ReadPackedString(2576))
                {
                    param2.Value = cellGrid[iSelectedIndex, FindRowIndex(EmbeddedStrings.ReadPackedString(2576))].Value;
                }
                else if (paramList[i].Name == EmbeddedStrings.ReadPackedString(12374))
                {
                    param2.Value = cellGrid[iSelectedIndex, FindRowIndex(EmbeddedStrings.ReadPackedString(12374))].Value;
                }
                else if (paramList[i].Name == EmbeddedStrings.ReadPackedString(12428))
                {
                    param2.Value = cellGrid[iSelectedIndex, FindRowIndex(EmbeddedStrings.ReadPackedString(12428))].Value;
                }
                else if (paramList[i].Name == EmbeddedStrings.ReadPackedString(12405))
                {
                    param2.Value = cellGrid[iSelectedIndex, FindRowIndex(EmbeddedStrings.ReadPackedString(12405))].Value;
                }
                else if (paramList[i].Name == EmbeddedStrings.ReadPackedString(12453))
                {
                    param2.Value = cellGrid[iSelectedIndex, FindRowIndex(EmbeddedStrings.ReadPackedString(12453))].Value;
                }
                paramList[i] = param2;
            }

            // When the entry has a Code, ruleParts is set first, then control visibility, and then
            // ApplyCodeRules changes paramList. The list is saved whether or not a code was found.
            SewerCode code = sewerCodes2.Find(HasTargetCode05);
            if (code.Code != null)
            {
                this.ruleParts = code.Rule2.Split(',');
                ApplyRuleVisibility(code.Rule1);
                ApplyCodeRules(ref paramList);
            }
            xmlObs.SaveObservation(paramList);
        }
        private void FindObservation(string sKeyPressed)
        {
            if (string.IsNullOrEmpty(sKeyPressed))
                return;

            int index = -1;
            int iLocationColumn = FindRowIndex(EmbeddedStrings.ReadPackedString(12453));
            bool bFound = false;


            // A key that starts with altPrefix's first character searches rows whose location
            // starts with localizedUnits. Any other key searches rows that start with altPrefix.
            // In both cases the key after its first character must occur later than position 0.
            // Only the first matching row is saved, and nothing is saved when no row matches.
            if (sKeyPressed[0] == altPrefix[0])
            {

                for (index = 0; index <= cellGrid.GetUpperBound(0); index++)
                {
                    if (cellGrid[index, iLocationColumn].Value.IndexOf(localizedUnits) == 0)
                    {
                        if (cellGrid[index, iLocationColumn].Value.IndexOf(sKeyPressed.Substring(1)) > 0)
                        {
                            bFound = true;
                            break;
                        }
                    }
                }

            }
            else
            {
                for (index = 0; index <= cellGrid.GetUpperBound(0); index++)
                {
                    if (cellGrid[index, iLocationColumn].Value.IndexOf(altPrefix) == 0)
                    {
                        if (cellGrid[index, iLocationColumn].Value.IndexOf(sKeyPressed.Substring(1)) > 0)
                        {
                            bFound = true;
                            break;
                        }
                    }
                }

            }
            if (bFound)
                SaveObservations(index);

        }
    }
}
