/*
 * Saves one sewer observation from this form and lets the user change the defect code whose
 * parameter inputs the form shows. SaveChanges checks the parameter combo boxes through
 * ResolveParameters and normalises the notes. It then reads the survey folder's element list and
 * fills each element by matching its name against the header fields. Next it applies the code's
 * rules through ApplyCodeRules, saves through EditXML, sorts the folder's observations and closes
 * the form. SaveChanges must run its combo-box pass before ApplyCodeRules, because it fills
 * flagStates and ruleParts, which ApplyCodeRules indexes. SetDefectCode and BrowseDefectCode both
 * rebuild the inputs through InitializeParameters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.IO;

namespace Ralbevan
{
    /// <summary>
    /// Class SewerParameterInput.
    /// </summary>
    /// <seealso cref="System.Windows.Forms.Form" />
    public partial class SewerParameterInput : Form
    {
        // The survey folder's files and the observation's element names, as SaveObservations and
        // the IsElementNamed checks read them.
        private string m_XMLDescriptor = Support.EmbeddedStrings.ReadPackedString(12258);
        private string m_strXMLPath = Support.EmbeddedStrings.ReadPackedString(2287);
        /// <summary>
        /// Appended to dataFolder and passed to GetObservationCount, so the number of observations
        /// already saved reaches the EditXML constructor.
        /// </summary>
        private string m_strObservationHeader = Support.EmbeddedStrings.ReadPackedString(12746);
        private string m_SewerNotesHeader = Support.EmbeddedStrings.ReadPackedString(12690);
        // No packed id pairs with this one; the EditXML constructor it goes to does not read it.
        private string m_SewerConditionHeader = string.Empty;
        /// <summary>
        /// The names from here to m_strAdjustIncorrectClockPosHeader are compared against element
        /// names with ordinal string equality in the else-if chain of SaveChanges, so an element
        /// takes only the first branch whose name matches.
        /// </summary>
        private string m_strHeaderNotes = Support.EmbeddedStrings.ReadPackedString(12293);
        private string m_strHeaderSewerDefectXMLData = Support.EmbeddedStrings.ReadPackedString(12781);
        private string m_strSewerOnlyCommentHeader = Support.EmbeddedStrings.ReadPackedString(12324);
        private string m_strSewerOnlyCriticalFurtherhHeader = Support.EmbeddedStrings.ReadPackedString(12349);
        private string m_strHeaderPicture = Support.EmbeddedStrings.ReadPackedString(2668);
        private string m_strHeaderVideoFile = Support.EmbeddedStrings.ReadPackedString(2704);
        private string m_strQuantityAHeader = Support.EmbeddedStrings.ReadPackedString(12817);
        private string m_strClockPosHeader = Support.EmbeddedStrings.ReadPackedString(2576);
        private string m_strQuantityNHeader = Support.EmbeddedStrings.ReadPackedString(12374);
        private string m_strQuantityZHeader = Support.EmbeddedStrings.ReadPackedString(12428);
        private string m_strSewerOnlyCriticalImmediateHeader = Support.EmbeddedStrings.ReadPackedString(12405);
        private string m_strAdjustIncorrectClockPosHeader = Support.EmbeddedStrings.ReadPackedString(12453);
        // The names the settings and the binarised macro are read under.
        private CaldeRex AppSettings { get { return caldeRex; } }
        private Support.SettingsManager Translator { get { return translator; } }

        /// <summary>
        /// Validates the input and saves the observation.
        /// </summary>
        private void SaveChanges()
        {
            string sSewerDefectXMLtag;
            string sSewerDefectXMLdata = String.Empty;
            string[] arrNonEmptyClockPositions = null;
            string sMessage;
            bool bDuplicateClockPosition = false;
            string sSewerDefectXMLTagFromClockPosition;
            EditXML editXML;
            XMLutilities xmlUtilities;
            List<XMLutilities.RDXMLElement> oRDXMLElementList;
            string strPicturePath;
            DialogResult result;
            // When comboBoxes is null or empty, this whole pass is skipped, and flagStates and
            // pendingText keep whatever they held before.
            if (comboBoxes != null)
            {
                if (comboBoxes.Count > 0)
                {
                    sSewerDefectXMLtag = String.Empty;
                    sSewerDefectXMLdata = String.Empty;
                    pendingText = String.Empty;
                    flagStates = new List<bool>();
                    // Each box adds a flag and a value in the same order. For boxes "A", "" and
                    // "B", pendingText becomes ",1,0,1", which is trimmed to "1,0,1" below,
                    // flagStates becomes true,false,true and the data becomes ",A,,B".
                    for (int i = 0; i < comboBoxes.Count; i++)
                    {
                        if (comboBoxes[i].Text.Equals(String.Empty))
                        {
                            pendingText = pendingText + @",0";
                            flagStates.Add(false);
                        }
                        else
                        {
                            pendingText = pendingText + @",1";
                            flagStates.Add(true);
                        }
                        sSewerDefectXMLTagFromClockPosition = ResolveDefinitionCode(i, comboBoxes[i].Text);
                        sSewerDefectXMLdata = sSewerDefectXMLdata + @",";
                        sSewerDefectXMLdata = sSewerDefectXMLdata + comboBoxes[i].Text;
                    }
                    // The code leads the split array. With code "XYZ" and the data above, the
                    // split gives "XYZ", "A", "" and "B", so empty boxes keep their slots.
                    sSewerDefectXMLtag = currentCode + sSewerDefectXMLdata;
                    if (pendingText != String.Empty)
                    {
                        pendingText = pendingText.Substring(1);
                    }
                    arrNonEmptyClockPositions = sSewerDefectXMLtag.Split(',');
                    // Saving goes on only when the out flag is true and the user answers Yes. A
                    // false flag means the message is an error, and the save stops there.
                    sMessage = ResolveParameters(codeDefinition, arrNonEmptyClockPositions, out bDuplicateClockPosition);
                    if (bDuplicateClockPosition)
                    {
                        if (MessageBox.Show(sMessage, inputTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.No)
                        {
                            return;
                        }
                    }
                    else
                    {
                        MessageBox.Show(sMessage, commentText, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
            }
            if (searchTextBox.Text != string.Empty)
            {
                FindObservation(searchTextBox.Text);
            }
            // Line breaks are removed before TryNormalizeValue runs. On failure the raw text is
            // shown under the label's caption, focus returns to the box and nothing is saved. On
            // success the normalised text replaces what the user typed.
            if (codeTextBox.Text.Length > 0)
            {
                codeTextBox.Text = codeTextBox.Text.Replace("\r\n", string.Empty);
                string notes = codeTextBox.Text;
                if (!TryNormalizeValue(ref notes))
                {
                    String formatException = String.Format(@"{0}" + Environment.NewLine + @"{1}: {2}", backText, titleLabel.Text, codeTextBox.Text);
                    DialogResult formException = MessageBox.Show(formatException, backText, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    bool r = codeTextBox.Focus();
                    return;
                }
                codeTextBox.Text = notes;
            }
            xmlUtilities = new XMLutilities();
            editXML = new EditXML();
            // Both constructors get the current observation count. The loaded branch also passes
            // primaryValue and observationIndex, which identify the observation being edited.
            if (loaded)
            {
                editXML = new EditXML(dataFolder + m_XMLDescriptor, m_SewerNotesHeader, m_SewerConditionHeader, primaryValue,
                    xmlUtilities.GetObservationCount(dataFolder + m_strObservationHeader),
                    observationIndex);
            }
            else
            {
                editXML = new EditXML(dataFolder + m_XMLDescriptor, m_SewerNotesHeader,
                    xmlUtilities.GetObservationCount(dataFolder + m_strObservationHeader));
            }
            oRDXMLElementList = new List<XMLutilities.RDXMLElement>();
            // ReadFileRDK fills the list from the folder's descriptor file under m_strXMLPath. The
            // loop after it blanks every value, so an element that no branch below matches is
            // saved empty.
            xmlUtilities.ReadFileRDK(dataFolder + m_XMLDescriptor, m_strXMLPath, ref oRDXMLElementList);
            for (int iListIndex = 0; iListIndex < oRDXMLElementList.Count; iListIndex++)
            {
                XMLutilities.RDXMLElement Element = oRDXMLElementList[iListIndex];
                Element.Value = String.Empty;
                oRDXMLElementList[iListIndex] = Element;
            }
            XMLutilities.RDXMLElement oTag = new XMLutilities.RDXMLElement();
            // Each element is copied into oTag, possibly given a value and written back at the end
            // of the pass. That write-back is what stores the change in the list.
            for (int iIndex = 0; iIndex < oRDXMLElementList.Count; iIndex++)
            {
                oTag = oRDXMLElementList[iIndex];
                if (oRDXMLElementList[iIndex].Name == m_strHeaderNotes)
                {
                    oTag.Value = codeTextBox.Text;
                }
                else if (oRDXMLElementList[iIndex].Name == m_strHeaderSewerDefectXMLData)
                {
                    oTag.Value = currentCode;
                }
                else if (oRDXMLElementList[iIndex].Name == m_strSewerOnlyCommentHeader)
                {
                    oTag.Value = extraTextBox.Text;
                }
                else if (oRDXMLElementList[iIndex].Name == m_strSewerOnlyCriticalFurtherhHeader)
                {
                    oTag.Value = languageComboBox.Text;
                }
                else if (oRDXMLElementList[iIndex].Name == m_strHeaderPicture)
                {
                    // A loaded observation keeps its file name as it is. Otherwise the picture is
                    // stored only when the include box is checked or hasChanges is set, and the
                    // file name is stored even when no source file exists to copy.
                    if (loaded)
                    {
                        oTag.Value = fileName;
                    }
                    else if (fileExistsCheck.Checked || hasChanges)
                    {
                        string destPath = AppSettings.MyDocumentsFolder + "\\" + Application.ProductName + @"\" + fileName;
                        // The copy source is the product's folder under the user's documents
                        // folder. If the target already exists in the survey folder, it is
                        // replaced only after a Yes answer.
                        if (File.Exists(destPath))
                        {
                            if (File.Exists(dataFolder + @"\" + fileName))
                            {
                                if (MessageBox.Show(headerText, footerText, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                                {
                                    // The attributes are reset first so that a read-only target
                                    // can be deleted before the copy.
                                    File.SetAttributes(dataFolder + @"\" + fileName, FileAttributes.Normal);
                                    File.Delete(dataFolder + @"\" + fileName);
                                    string sourcePath = AppSettings.MyDocumentsFolder + "\\" + Application.ProductName + @"\" + fileName;
                                    File.Copy(sourcePath, dataFolder + @"\" + fileName, true);
                                }
                            }
                            else
                            {
                                string sourcePath = AppSettings.MyDocumentsFolder + "\\" + Application.ProductName + @"\" + fileName;
                                File.Copy(sourcePath, dataFolder + @"\" + fileName, true);
                            }
                        }
                        oTag.Value = fileName;
                        // The picture editor opens on the copied file only for a new picture with
                        // both boxes checked. An OK result swaps in the editor's file name,
                        // stripped to its name part so it joins with dataFolder like the other
                        // paths.
                        if (!hasChanges)
                        {
                            if (editPictureCheckBox.Checked)
                            {
                                if (fileExistsCheck.Checked)
                                {
                                    PictEdit pict = new PictEdit();
                                    strPicturePath = dataFolder + @"\" + fileName;
                                    if (File.Exists(strPicturePath))
                                    {
                                        result = pict.ShowDialog(this, strPicturePath, true, false, true);
                                        if (result == DialogResult.OK)
                                        {
                                            fileName = Path.GetFileName(pict.GetFileName);
                                        }
                                        oTag.Value = fileName;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        oTag.Value = String.Empty;
                    }
                }
                else if (oRDXMLElementList[iIndex].Name == m_strHeaderVideoFile)
                {
                    // Only the file name part of gammaValue is stored, not its folder.
                    oTag.Value = Path.GetFileName(gammaValue);
                }
                else if (oRDXMLElementList[iIndex].Name == m_strQuantityAHeader)
                {
                    oTag.Value = deltaValue;
                }
                else if (oRDXMLElementList[iIndex].Name == m_strClockPosHeader)
                {
                    // The checkbox is saved as the text "1" or "0".
                    if (emptyCheck.Checked)
                    {
                        oTag.Value = @"1";
                    }
                    else
                    {
                        oTag.Value = @"0";
                    }
                }
                else if (oRDXMLElementList[iIndex].Name == m_strQuantityNHeader)
                {
                    // The code of the matching definition is preferred. When that code is empty,
                    // the box's own text is saved instead. The next two branches follow the same
                    // rule with their own lists and boxes.
                    Sewer.SewerDefinition oFirstDefinition = connectionDefinitions.Find(MatchesFirstDefinition);
                    if (oFirstDefinition.Code != string.Empty)
                    {
                        oTag.Value = oFirstDefinition.Code;
                    }
                    else
                    {
                        oTag.Value = firstDefinitionBox.Text;
                    }
                }
                else if (oRDXMLElementList[iIndex].Name == m_strQuantityZHeader)
                {
                    Sewer.SewerDefinition oSecondDefinition = secondaryDefinitions.Find(MatchesSecondDefinition);
                    if (oSecondDefinition.Code != string.Empty)
                    {
                        oTag.Value = oSecondDefinition.Code;
                    }
                    else
                    {
                        oTag.Value = diameterCombo.Text;
                    }
                }
                else if (oRDXMLElementList[iIndex].Name == m_strSewerOnlyCriticalImmediateHeader)
                {
                    Sewer.SewerDefinition oThirdDefinition = lateralDefinitions.Find(MatchesThirdDefinition);
                    if (oThirdDefinition.Code != string.Empty)
                    {
                        oTag.Value = oThirdDefinition.Code;
                    }
                    else
                    {
                        oTag.Value = gradeCombo.Text;
                    }
                }
                else if (oRDXMLElementList[iIndex].Name == m_strAdjustIncorrectClockPosHeader)
                {
                    oTag.Value = searchTextBox.Text;
                }
                oRDXMLElementList[iIndex] = oTag;
            }
            // Code rules apply only when a code entry is found, judged by a non-null Code. Rule2
            // must be split into ruleParts before ApplyCodeRules, which reads one part per
            // character range.
            Sewer.SewerCode oSewerCode = sewerCodes2.Find(HasTargetCode04);
            if (oSewerCode.Code != null)
            {
                ruleParts = oSewerCode.Rule2.Split(',');
                ApplyRuleVisibility(oSewerCode.Rule1);
                ApplyCodeRules(ref oRDXMLElementList);
            }
            // elementRows gives the caller the saved elements. OnCancelClicked sets it to an empty
            // list instead.
            elementRows = oRDXMLElementList;
            editXML.SaveObservation(oRDXMLElementList);
            // The folder is re-sorted after each save, so the new observation takes its sorted
            // place. DialogResult is set before Dispose so the caller sees OK.
            xmlUtilities.SortObservations(dataFolder);
            DialogResult = DialogResult.OK;
            Dispose();
        }

        /// <summary>
        /// Applies the rules of the defect code to the elements.
        /// </summary>
        /// <param name="oRDXMLElementList">The o RDXML element list.</param>
        private void ApplyCodeRules(ref List<XMLutilities.RDXMLElement> oRDXMLElementList)
        {
            // The form file is loaded with no XmlResolver, so no external entities or DTDs are
            // fetched while it is parsed.
            string sCatalogTag = String.Empty;
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(dataFolder + @"\customsewerform.xml");
            // Pass one blanks every element whose Tag a rule part names, whether or not its box
            // was filled. This relies on the child nodes of SewerDefect being in the same order as
            // oRDXMLElementList, because the child's index is used as the list index.
            for (int iDefectChecker = 0; iDefectChecker < characterRanges.Count; iDefectChecker++)
            {
                sCatalogTag = ruleParts[iDefectChecker];
                // Only the text after the last '?' is kept. For example "x?y?TAG" gives "TAG", and
                // a part with no '?' is kept whole, since LastIndexOf returns -1 and Substring(0)
                // follows.
                sCatalogTag = sCatalogTag.Substring(sCatalogTag.LastIndexOf('?') + 1);
                string nodes = String.Format(@"/Bazaarvoice/SewerDefect");
                XmlNode oSewerDefect = doc.SelectSingleNode(nodes);
                for (int iEachCodeChecker = 0; iEachCodeChecker < oSewerDefect.ChildNodes.Count; iEachCodeChecker++)
                {
                    XmlAttributeCollection attrList = oSewerDefect.ChildNodes[iEachCodeChecker].Attributes;
                    XmlAttribute Attr = attrList[@"Tag"];
                    if (Attr.Value == sCatalogTag)
                    {
                        XMLutilities.RDXMLElement oTag = oRDXMLElementList[iEachCodeChecker];
                        oTag.Value = String.Empty;
                        oRDXMLElementList[iEachCodeChecker] = oTag;
                    }
                }
            }
            // Pass two runs after every rule tag has been cleared, and it refills only the
            // positions whose box was non-empty. It uses the definition code for that box's text,
            // so a tag named twice keeps the last filled value.
            for (int iDefectChecker = 0; iDefectChecker < characterRanges.Count; iDefectChecker++)
            {
                sCatalogTag = ruleParts[iDefectChecker];
                sCatalogTag = sCatalogTag.Substring(sCatalogTag.LastIndexOf('?') + 1);
                if (flagStates[iDefectChecker])
                {
                    string nodes = String.Format(@"/Bazaarvoice/SewerDefect");
                    XmlNode oSewerDefect = doc.SelectSingleNode(nodes);
                    for (int iEachCodeChecker = 0; iEachCodeChecker < oSewerDefect.ChildNodes.Count; iEachCodeChecker++)
                    {
                        XmlAttributeCollection attrList = oSewerDefect.ChildNodes[iEachCodeChecker].Attributes;
                        XmlAttribute Attr = attrList[@"Tag"];
                        if (Attr.Value == sCatalogTag)
                        {
                            XMLutilities.RDXMLElement oTag = oRDXMLElementList[iEachCodeChecker];
                            oTag.Value = FindDefinitionCode(sCatalogTag, this.comboBoxes[iDefectChecker].Text);
                            oRDXMLElementList[iEachCodeChecker] = oTag;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Initializes the input controls.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void InitializeControls(object sender, EventArgs e)
        {
            // The handler connects the text-box array to OnTextBoxArray, which sets the current
            // language.
            TextBoxArray ControlEvent = new TextBoxArray(this);
            TextBoxArrayHandler t_EventHandler = new TextBoxArrayHandler(OnTextBoxArray);
            ControlEvent.Event += t_EventHandler;
            // The controls start from the values the form was given. The picture defaults are
            // include on and edit off, set both in caldeRex and on the checkboxes.
            codeTextBox.Text = primaryValue;
            languageComboBox.Text = betaValue;
            extraTextBox.Text = alphaValue;
            searchTextBox.Text = epsilonValue;
            caldeRex.ObsParamIncludePicture = true;
            editPictureCheckBox.Enabled = true;
            fileExistsCheck.Checked = true;
            caldeRex.ObsParamEditPicture = false;
            editPictureCheckBox.Checked = false;
            // When not editing, the action buttons are hidden and the text inputs are disabled, so
            // the form only displays the observation.
            if (!editing)
            {
                deleteButton.Visible = false;
                applyButton.Visible = false;
                downloadButton.Visible = false;
                addButton.Visible = false;
                languageComboBox.Enabled = false;
                extraTextBox.Enabled = false;
                codeTextBox.Enabled = false;
                emptyCheck.Enabled = false;
            }
            // With KeyPreview on, the form sees key events before the focused control does.
            KeyPreview = true;
        }

        /// <summary>
        /// Called when [text box array].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="TextBoxEventArgs" /> instance containing the event data.</param>
        public void OnTextBoxArray(object sender, TextBoxEventArgs e)
        {
            // The id is taken as one-based and stored zero-based. An id of "3" selects language 2.
            caldeRex.CurrentLanguage = Convert.ToInt16(e.m_id) - 1;
        }

        /// <summary>
        /// Discards the elements and closes the form.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void OnCancelClicked(object sender, EventArgs e)
        {
            // An empty list tells the caller nothing was saved, and DialogResult is left unset.
            elementRows = new List<XMLutilities.RDXMLElement>();
            Dispose();
        }

        /// <summary>
        /// Sets the defect code.
        /// </summary>
        /// <param name="sDefectCode">The s defect code.</param>
        private void SetDefectCode(string sDefectCode)
        {
            // The code is stored in caldeRex and currentCode first. The inputs are rebuilt only
            // when the form's Text differs from the stored code.
            caldeRex.DefectCode = sDefectCode;
            currentCode = sDefectCode;
            if (this.Text != caldeRex.DefectCode)
            {
                currentCode = caldeRex.DefectCode;
                currentParameterText = caldeRex.DefectCodeDescription;
                codeDefinition = currentParameterText;
                try
                {
                    // Any exception while clearing the boxes is ignored, and the rebuild below
                    // still runs.
                    if (comboBoxes != null)
                    {
                        comboBoxes.RemoveAll();
                    }
                    currentValue = currentCode;
                }
                catch
                {
                }
                // The code and definition are taken from sewerCodes2, overriding the description
                // just copied from caldeRex.
                Sewer.SewerCode oSewerCode = sewerCodes2.Find(delegate(Sewer.SewerCode s) { return s.Code == sDefectCode; });
                currentCode = oSewerCode.Code;
                codeDefinition = oSewerCode.Definition;
                InitializeParameters(currentCode, codeDefinition);
                this.Invalidate();
            }
        }

        /// <summary>
        /// Lets the user pick a defect code.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void BrowseDefectCode(object sender, EventArgs e)
        {
            // The dialog starts from the form's Text as the current code, and sDefCode keeps it so
            // it can be restored.
            caldeRex.DefectCode = this.Text;

            string sDefCode = caldeRex.DefectCode;
            DefectCodesXML oDefCodeDialog = new DefectCodesXML(true, sDefCode, codeSet);
            if (oDefCodeDialog.ShowDialog(this) == DialogResult.OK)
            {
                // A null code after OK restores the previous code, and nothing is rebuilt.
                if (caldeRex.DefectCode == null)
                {
                    caldeRex.DefectCode = sDefCode;
                    return;
                }
                // Choosing the code already shown changes nothing. A new code clears the boxes and
                // two text inputs before the rebuild. Any failure here is ignored, which also
                // skips Invalidate.
                if (this.Text != caldeRex.DefectCode)
                {
                    currentCode = caldeRex.DefectCode;
                    currentParameterText = caldeRex.DefectCodeDescription;
                    codeDefinition = currentParameterText;
                    try
                    {
                        if (comboBoxes != null)
                        {
                            comboBoxes.RemoveAll();
                        }
                        languageComboBox.Text = String.Empty;
                        extraTextBox.Text = String.Empty;

                        currentValue = currentCode;
                        InitializeParameters(currentCode, codeDefinition);
                        this.Invalidate();
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Loads the defect codes from a tab separated file.
        /// </summary>
        /// <param name="oSewerDefects">The o sewer defects.</param>
        /// <param name="strDescriptorFile">The string descriptor file.</param>
        private void LoadDefectCodes(ref List<DefectCode> oSewerDefects, string strDescriptorFile)
        {
            DefectCode oDefect = new DefectCode();
            StreamReader sr = new StreamReader(strDescriptorFile);
            int nError = 0;
            while (!(sr.EndOfStream))
            {
                string s = sr.ReadLine();
                // Double spaces are collapsed until none are left. For example "A    B" becomes "A
                // B" and then "A B", while tabs are left alone so the split below still works.
                do
                {
                    s = s.Replace(@"  ", @" ");
                    nError = s.IndexOf(@"  ");
                } while (nError != -1);
                // Column one is the code and column two the description, and any further columns
                // are ignored. A line with no tab has no second token, so indexing it throws.
                string[] tokens = s.Split('\t');
                oDefect.Code = tokens[0];
                oDefect.Description = tokens[1];
                oSewerDefects.Add(oDefect);
            }
            sr.Close();
        }

        /// <summary>
        /// Opens the picture in the editor.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void EditPicture(object sender, EventArgs e)
        {
            // A missing picture file makes the button do nothing.
            if (!File.Exists(dataFolder + @"\" + fileName))
            {
                return;
            }
            // The editor opens with the form's editing flag. An OK result keeps only the file name
            // part of the returned path, because the picture is always looked up in dataFolder.
            PictEdit drawtool = new PictEdit(editing);
            DialogResult Result = drawtool.ShowDialog(this, dataFolder + @"\" + fileName, true, true, false);
            if (Result == DialogResult.OK)
            {
                fileName = Path.GetFileName(drawtool.GetFileName);
            }
        }
    }
}
