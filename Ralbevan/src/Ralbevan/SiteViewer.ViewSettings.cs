/*
 * Saves the chart viewer's current state as named view entries in an XML configuration document
 * and reads those entries back. PromptAndSaveView asks for a name and repeats the prompt until the
 * user cancels, a new entry is added, or an overwrite is confirmed or refused. Each entry holds
 * the view mode, option text, display flag, a width value, zoom window, two selected points and a
 * label as child elements. The save reads the ViewMode field, which GetViewMode sets from the
 * radio buttons, so it must be current before a save because it decides which width value is
 * stored. LoadPageSettings and LoadPageValue find an entry by name and pass it to ApplyZoomFromXml
 * and AddPointFromXml.
 */
namespace Ralbevan
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Windows.Forms.DataVisualization.Charting;
    using System.Xml;
    using System.Globalization;
    using Support;

    public partial class SiteViewer : Form
    {
        /// <summary>
        /// Asks for a view name and writes the current view into the element n under that name,
        /// showing the prompt again until an outcome is reached. It returns OK after adding a new
        /// child element, None after overwriting an existing entry on Yes, and Cancel when the
        /// prompt is dismissed or the overwrite is refused. Form_Title is passed by reference, so
        /// the caller sees the name as finally entered.
        /// </summary>
        private DialogResult PromptAndSaveView(string doc, ref string Form_Title, XmlNode n)
        {

            // This starting value is never returned as it stands, because every branch that sets
            // LoopFlag also assigns diag.
            DialogResult diag = System.Windows.Forms.DialogResult.Cancel;
            PromptDialogs ra = new PromptDialogs();
            // While false, the prompt is shown again. Only the add, overwrite and refuse-overwrite
            // branches set it true, and that ends the loop.
            bool LoopFlag = false;

            while ( ! LoopFlag)
            {
                
                // Any result other than OK from the text prompt ends the method at once with
                // Cancel and leaves the document untouched. The dialog receives Form_Title by
                // reference and may change it.
                if (ra.ShowTextInputDialog(this.Category, this.Region, ref Form_Title) == DialogResult.OK) 
                {
                    // An empty name shows the warning in the else branch and loops back to the
                    // prompt.
                    if (Form_Title != string.Empty)
                    {
                        // The save continues only when ValidateFileName returns false. When it
                        // returns true, nothing is shown and the loop prompts again.
                        if (!ValidateFileName(Form_Title))
                        {
                            // A name that is not yet present builds a new entry element. An
                            // existing name goes to the overwrite branch below.
                            if ( !EntryExists(Form_Title))
                            {
                                //newNode
                                XmlNode ourNewGraph = this.configDocument.CreateNode(XmlNodeType.Element, EmbeddedStrings.ReadPackedString(52957), "");
                                //view mode
                                XmlNode newGraphNode = this.configDocument.CreateNode(XmlNodeType.Element, EmbeddedStrings.ReadPackedString(52494), "");
                                // Children are appended in a fixed order: view mode, option text,
                                // viewable flag, width value, item count, title, four zoom values,
                                // four point coordinates and the label. The view mode is written
                                // as plain integer text, which LoadPageValue reads back with
                                // Convert.ToInt32.
                                newGraphNode.InnerText = Convert.ToString(this.ViewMode);
                                XmlNode appendedNode = ourNewGraph.AppendChild(newGraphNode);
                                XmlNode newGraphNode2 = this.configDocument.CreateNode(XmlNodeType.Element, EmbeddedStrings.ReadPackedString(53269), "");
                                // Only the text after the first colon of the combo entry is
                                // stored; an entry without a colon stores empty text. For
                                // example, "Option:7" stores "7". Loading prepends a fixed prefix
                                // to rebuild the combo text.
                                string[] strArray = this.OptionsCombo.Text.Split(new char[] { ':' });
                                newGraphNode2.InnerText = strArray.Length > 1 ? strArray[1] : string.Empty;
                                ourNewGraph.AppendChild(newGraphNode2);
                                XmlNode newGraphNode3 = this.configDocument.CreateNode(XmlNodeType.Element, EmbeddedStrings.ReadPackedString(53282), "");
                                // The flag is stored as "True" only when both check boxes are
                                // ticked, since Convert.ToString on a bool writes "True" or
                                // "False".
                                bool bIsViewable = this.OptionOneCheck.Checked && this.AnnotateModeBox.Checked;
                                newGraphNode3.InnerText = Convert.ToString(bIsViewable);

                                XmlNode appendedNode2 = ourNewGraph.AppendChild(newGraphNode3);
                                XmlNode newGraphNode4 = this.configDocument.CreateNode(XmlNodeType.Element, EmbeddedStrings.ReadPackedString(53301), "");
                                // Modes 0, 2 and 4, which GetViewMode produces when ScaleRadioOne
                                // is unchecked, store lineWidth. Modes 1, 3 and 5 store
                                // modeOneValue. Any other ViewMode still appends the element but
                                // leaves it empty.
                                if (this.ViewMode == 0 || 4 == this.ViewMode || 2 == this.ViewMode)
                                {
                                    newGraphNode4.InnerText = Convert.ToString(this.lineWidth);
                                }
                                else if (1 == this.ViewMode || 5 == this.ViewMode || 3 == this.ViewMode)
                                {
                                    newGraphNode4.InnerText = Convert.ToString(this.modeOneValue);
                                }
                                XmlNode appendedNode3 = ourNewGraph.AppendChild(newGraphNode4);
                                XmlNode newGraphNode5 = this.configDocument.CreateNode(XmlNodeType.Element, EmbeddedStrings.ReadPackedString(53320), "");
                                // TotalItems is written with Convert.ToString and no explicit
                                // culture, unlike the zoom and point values below.
                                newGraphNode5.InnerText = Convert.ToString(this.TotalItems);
                                XmlNode appendedNode4 = ourNewGraph.AppendChild(newGraphNode5); 
                                //title
                                XmlNode newGraphNode6 = this.configDocument.CreateNode(XmlNodeType.Element, EmbeddedStrings.ReadPackedString(36642), "");
                                // The title goes inside a CDATA section, so characters such as <
                                // and & in the entered name are kept as text without escaping.
                                XmlCDataSection titleData = this.configDocument.CreateCDataSection(Form_Title);
                                newGraphNode6.InnerXml = titleData.OuterXml;
                                ourNewGraph.AppendChild(newGraphNode6);
                                //zoom
                                XmlNode child = this.configDocument.CreateNode(XmlNodeType.Element, EmbeddedStrings.ReadPackedString(52503),"");
                                XmlNode m = this.configDocument.CreateNode(XmlNodeType.Element, EmbeddedStrings.ReadPackedString(52508),"");
                                XmlNode b = this.configDocument.CreateNode(XmlNodeType.Element, EmbeddedStrings.ReadPackedString(52513),"");
                                XmlNode firstNode = this.configDocument.CreateNode(XmlNodeType.Element, EmbeddedStrings.ReadPackedString(52518), "");
                                // Only the X axis zoom state of the named chart area is tested,
                                // although the Y offset and scale are stored as well. When the X
                                // axis is not zoomed, all four values are written as zero.
                                if (this.chart.ChartAreas[EmbeddedStrings.ReadPackedString(42823)].AxisX.ScaleView.IsZoomed)
                                {
                                    // InvariantCulture keeps '.' as the decimal separator on every
                                    // machine. For example, a ScaleX of 1.5 is stored as "1.5"
                                    // rather than "1,5" under a comma-decimal locale.
                                    child.InnerText = Convert.ToString(this.OffsetX, CultureInfo.InvariantCulture);
                                    m.InnerText = Convert.ToString(this.ScaleX, CultureInfo.InvariantCulture);
                                    b.InnerText = Convert.ToString(this.OffsetY, CultureInfo.InvariantCulture);
                                    firstNode.InnerText = Convert.ToString(this.ScaleY, CultureInfo.InvariantCulture);
                                }
                                else
                                {
                                    child.InnerText = Convert.ToString((float)0f, CultureInfo.InvariantCulture);
                                    m.InnerText = Convert.ToString((float)0f, CultureInfo.InvariantCulture);
                                    b.InnerText = Convert.ToString((float)0f, CultureInfo.InvariantCulture);
                                    firstNode.InnerText = Convert.ToString((float)0f, CultureInfo.InvariantCulture);
                                }
                                XmlNode wrapperNode = ourNewGraph.AppendChild(child);
                                XmlNode secondNode = ourNewGraph.AppendChild(m);
                                XmlNode appendedNode2x = ourNewGraph.AppendChild(b);
                                ourNewGraph.AppendChild(firstNode);
                                //selected points
                                XmlNode newGraphNode13 = this.configDocument.CreateNode(XmlNodeType.Element, EmbeddedStrings.ReadPackedString(52523),"");
                                XmlNode newGraphNode14 = this.configDocument.CreateNode(XmlNodeType.Element, EmbeddedStrings.ReadPackedString(52528),"");
                                XmlNode newGraphNode15 = this.configDocument.CreateNode(XmlNodeType.Element, EmbeddedStrings.ReadPackedString(52533),"");
                                XmlNode newGraphNode16 = this.configDocument.CreateNode(XmlNodeType.Element, EmbeddedStrings.ReadPackedString(52538),"");
                                XmlNode newGraphNode17 = this.configDocument.CreateNode(XmlNodeType.Element, EmbeddedStrings.ReadPackedString(757),"");
                                // A point selection is stored only when the chart holds more than
                                // one series. The named series must then have at least two points,
                                // because Points[0] and Points[1] are read without a count check.
                                if (this.chart.Series.Count > 1)
                                {
                                    DataPoint point = this.chart.Series[EmbeddedStrings.ReadPackedString(51995)].Points[0];
                                    DataPoint point2 = this.chart.Series[EmbeddedStrings.ReadPackedString(51995)].Points[1];

                                    // Two points with equal X and first Y values count as no
                                    // selection and are saved as four zeros with an empty label.
                                    // For example, points (3, 7) and (3, 7) save zeros, while (3,
                                    // 7) and (4, 7) save their coordinates and the label text.
                                    if (point.XValue == point2.XValue && point.YValues[0] == point2.YValues[0])
                                    {
                                        newGraphNode13.InnerText = Convert.ToString((float)0f, CultureInfo.InvariantCulture);
                                        newGraphNode14.InnerText = Convert.ToString((float)0f, CultureInfo.InvariantCulture);
                                        newGraphNode15.InnerText = Convert.ToString((float)0f, CultureInfo.InvariantCulture);
                                        newGraphNode16.InnerText = Convert.ToString((float)0f, CultureInfo.InvariantCulture);
                                        newGraphNode17.InnerText = String.Empty;
                                    }
                                    else
                                    {
                                        newGraphNode13.InnerText = Convert.ToString(point.XValue, CultureInfo.InvariantCulture);
                                        newGraphNode14.InnerText = Convert.ToString(point.YValues[0], CultureInfo.InvariantCulture);
                                        newGraphNode15.InnerText = Convert.ToString(point2.XValue, CultureInfo.InvariantCulture);
                                        newGraphNode16.InnerText = Convert.ToString(point2.YValues[0], CultureInfo.InvariantCulture);
                                        // The label text is kept only together with a real
                                        // two-point selection.
                                        newGraphNode17.InnerText = this.labelTextBox.Text;
                                    }
                                }
                                else
                                {
                                    newGraphNode13.InnerText = Convert.ToString((float)0f, CultureInfo.InvariantCulture);
                                    newGraphNode14.InnerText = Convert.ToString((float)0f, CultureInfo.InvariantCulture);
                                    newGraphNode15.InnerText = Convert.ToString((float)0f, CultureInfo.InvariantCulture);
                                    newGraphNode16.InnerText = Convert.ToString((float)0f, CultureInfo.InvariantCulture);
                                    newGraphNode17.InnerText = String.Empty;
                                }
                                XmlNode node18 = ourNewGraph.AppendChild(newGraphNode13);
                                ourNewGraph.AppendChild(newGraphNode14);
                                ourNewGraph.AppendChild(newGraphNode15);
                                XmlNode node19 = ourNewGraph.AppendChild(newGraphNode16);
                                XmlNode node20 = ourNewGraph.AppendChild(newGraphNode17);
                                // The nodes above are created from configDocument but stay
                                // detached until this append places the finished entry under n.
                                // This method does not write the document to disk.
                                XmlNode nodeToAdd = n.AppendChild(ourNewGraph);

                                // Setting LoopFlag ends the while loop, so the method returns OK.
                                LoopFlag = true;
                                diag =  DialogResult.OK;
                            }
                            else
                            {
                                //name already exists
                                string xpath = EmbeddedStrings.ReadPackedString(53335) + this.xmlUtilities.WrapXPathString(Form_Title) + EmbeddedStrings.ReadPackedString(36911);
                                // The query is a fixed prefix, the wrapped name and a fixed
                                // suffix, evaluated relative to n. The lookups in LoadPageSettings
                                // and LoadPageValue instead start from configDocument.
                                XmlNode singleNode = n.SelectSingleNode(xpath);
                                if (singleNode != null)
                                {
                                    // if same name as own file, cannot overwrite
                                    string ownFileName = System.IO.Path.GetFileNameWithoutExtension(this.currentFilePath);
                                    // The name is compared case-insensitively with the current
                                    // file's name without its extension. For example, "Report"
                                    // blocks the overwrite when the open file is "report.xml".
                                    if ( string.Equals (Form_Title , ownFileName,StringComparison.OrdinalIgnoreCase))
                                    {
                                        string message = String.Format(EmbeddedStrings.ReadPackedString(53364), Form_Title, this.OutputFolder);
                                        // diag takes the OK from this message box, but LoopFlag
                                        // stays false, so this value is never returned and the
                                        // prompt is shown again.
                                        diag = System.Windows.Forms.MessageBox.Show(message, this.TemplateName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                        LoopFlag = false;
                                        // continue jumps straight back to the while condition and
                                        // skips the message box at the end of this branch.
                                        continue;
                                    }

                                    //another entry with the same name already exists; we ask if we overwrite?
                                    string msg = String.Format(EmbeddedStrings.ReadPackedString(53364), Form_Title, this.Zone);
                                    // Yes overwrites the existing entry in place. No, Cancel and
                                    // any other result end the method with Cancel and leave the
                                    // entry unchanged.
                                    diag =  System.Windows.Forms.MessageBox.Show(msg, this.Street, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                                    switch (diag)
                                    {
                                        case System.Windows.Forms.DialogResult.Yes:
                                            {
                                                //otherwise overwrite prev record..

                                                //view mode
                                                singleNode.SelectSingleNode(EmbeddedStrings.ReadPackedString(52494)).InnerText = Convert.ToString(ViewMode);
                                                // Like the add path, combo text without a colon
                                                // stores empty text.
                                                string[] parts = OptionsCombo.Text.Split(new char[] { ':' });
                                                singleNode.SelectSingleNode(EmbeddedStrings.ReadPackedString(53269)).InnerText = parts.Length > 1 ? parts[1] : string.Empty;
                                                bool bIsViewable = this.OptionOneCheck.Checked && this.AnnotateModeBox.Checked;
                                                singleNode.SelectSingleNode(EmbeddedStrings.ReadPackedString(53282)).InnerText = Convert.ToString(bIsViewable);

                                                // Each overwritten child is found by name with
                                                // SelectSingleNode, so the existing entry must
                                                // already contain all of these elements; a missing
                                                // one yields null and the assignment throws. The
                                                // title element is not rewritten.
                                                if (this.ViewMode == 0 || 4 == this.ViewMode || 2 == this.ViewMode)
                                                {
                                                    singleNode.SelectSingleNode(EmbeddedStrings.ReadPackedString(53301)).InnerText = Convert.ToString(this.lineWidth);
                                                }
                                                else if (1 == this.ViewMode || 5 == this.ViewMode || 3 == this.ViewMode)
                                                {
                                                    singleNode.SelectSingleNode(EmbeddedStrings.ReadPackedString(53301)).InnerText = Convert.ToString(this.modeOneValue);
                                                }
                                                singleNode.SelectSingleNode(EmbeddedStrings.ReadPackedString(53320)).InnerText = Convert.ToString(this.TotalItems);
                                                //zoom
                                                if (this.chart.ChartAreas[EmbeddedStrings.ReadPackedString(42823)].AxisX.ScaleView.IsZoomed)
                                                {
                                                    // The zoom rule matches the add path: the four
                                                    // fields when the X axis is zoomed, zeros otherwise,
                                                    // all in invariant culture.
                                                    singleNode.SelectSingleNode(EmbeddedStrings.ReadPackedString(52503)).InnerText = Convert.ToString(this.OffsetX, CultureInfo.InvariantCulture);
                                                    singleNode.SelectSingleNode(EmbeddedStrings.ReadPackedString(52508)).InnerText = Convert.ToString(this.ScaleX, CultureInfo.InvariantCulture);
                                                    singleNode.SelectSingleNode(EmbeddedStrings.ReadPackedString(52513)).InnerText = Convert.ToString(this.OffsetY, CultureInfo.InvariantCulture);
                                                    singleNode.SelectSingleNode(EmbeddedStrings.ReadPackedString(52518)).InnerText = Convert.ToString(this.ScaleY, CultureInfo.InvariantCulture);
                                                }
                                                else
                                                {
                                                    singleNode.SelectSingleNode(EmbeddedStrings.ReadPackedString(52503)).InnerText = Convert.ToString((float)0f, CultureInfo.InvariantCulture);
                                                    singleNode.SelectSingleNode(EmbeddedStrings.ReadPackedString(52508)).InnerText = Convert.ToString((float)0f, CultureInfo.InvariantCulture);
                                                    singleNode.SelectSingleNode(EmbeddedStrings.ReadPackedString(52513)).InnerText = Convert.ToString((float)0f, CultureInfo.InvariantCulture);
                                                    singleNode.SelectSingleNode(EmbeddedStrings.ReadPackedString(52518)).InnerText = Convert.ToString((float)0f, CultureInfo.InvariantCulture);
                                                }
                                                //selected points
                                                if (this.chart.Series.Count > 1)
                                                {
                                                    // The add path's precondition applies here too: more
                                                    // than one series, and at least two points in the
                                                    // named series.
                                                    DataPoint point3 = this.chart.Series[EmbeddedStrings.ReadPackedString(51995)].Points[0];
                                                    DataPoint point4 = this.chart.Series[EmbeddedStrings.ReadPackedString(51995)].Points[1];
                                                    if (point3.XValue == point4.XValue && point3.YValues[0] == point4.YValues[0])
                                                    {
                                                        singleNode.SelectSingleNode(EmbeddedStrings.ReadPackedString(52523)).InnerText = Convert.ToString((float)0f, CultureInfo.InvariantCulture);
                                                        singleNode.SelectSingleNode(EmbeddedStrings.ReadPackedString(52528)).InnerText = Convert.ToString((float)0f, CultureInfo.InvariantCulture);
                                                        singleNode.SelectSingleNode(EmbeddedStrings.ReadPackedString(52533)).InnerText = Convert.ToString((float)0f, CultureInfo.InvariantCulture);
                                                        singleNode.SelectSingleNode(EmbeddedStrings.ReadPackedString(52538)).InnerText = Convert.ToString((float)0f, CultureInfo.InvariantCulture);
                                                        singleNode.SelectSingleNode(EmbeddedStrings.ReadPackedString(757)).InnerText = String.Empty;
                                                    }
                                                    else
                                                    {
                                                        singleNode.SelectSingleNode(EmbeddedStrings.ReadPackedString(52523)).InnerText = Convert.ToString(point3.XValue, CultureInfo.InvariantCulture);
                                                        singleNode.SelectSingleNode(EmbeddedStrings.ReadPackedString(52528)).InnerText = Convert.ToString(point3.YValues[0], CultureInfo.InvariantCulture);
                                                        singleNode.SelectSingleNode(EmbeddedStrings.ReadPackedString(52533)).InnerText = Convert.ToString(point4.XValue, CultureInfo.InvariantCulture);
                                                        singleNode.SelectSingleNode(EmbeddedStrings.ReadPackedString(52538)).InnerText = Convert.ToString(point4.YValues[0], CultureInfo.InvariantCulture);
                                                        singleNode.SelectSingleNode(EmbeddedStrings.ReadPackedString(757)).InnerText = this.labelTextBox.Text;

                                                    }
                                                }
                                                else
                                                {
                                                    singleNode.SelectSingleNode(EmbeddedStrings.ReadPackedString(52523)).InnerText = Convert.ToString((float)0f, CultureInfo.InvariantCulture);
                                                    singleNode.SelectSingleNode(EmbeddedStrings.ReadPackedString(52528)).InnerText = Convert.ToString((float)0f, CultureInfo.InvariantCulture);
                                                    singleNode.SelectSingleNode(EmbeddedStrings.ReadPackedString(52533)).InnerText = Convert.ToString((float)0f, CultureInfo.InvariantCulture);
                                                    singleNode.SelectSingleNode(EmbeddedStrings.ReadPackedString(52538)).InnerText = Convert.ToString((float)0f, CultureInfo.InvariantCulture);
                                                    singleNode.SelectSingleNode(EmbeddedStrings.ReadPackedString(757)).InnerText = String.Empty;
                                                }

                                                // Only the overwrite path calls SaveChartImage, with
                                                // the title and false. The add path returns without
                                                // it.
                                                this.SaveChartImage(Form_Title, false);
                                                LoopFlag = true;
                                                // Returning None distinguishes an overwrite from the
                                                // OK of a new entry. Because LoopFlag is now true,
                                                // continue leaves the loop.
                                                diag = System.Windows.Forms.DialogResult.None;
                                                continue;
                                            }
                                        case System.Windows.Forms.DialogResult.Cancel:
                                        case System.Windows.Forms.DialogResult.No:
                                        default:
                                            // With LoopFlag true, this continue ends the loop, so
                                            // refusing the overwrite returns Cancel instead of
                                            // asking for another name.
                                            LoopFlag = true;
                                            diag = System.Windows.Forms.DialogResult.Cancel;
                                            continue;
                                    }
                                }

                                // Reached when EntryExists reported the name but the lookup under
                                // n found no node. The message shows the name, and the loop
                                // prompts again because LoopFlag is still false.
                                System.Windows.Forms.MessageBox.Show(Form_Title, this.Street, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            }
                        }
                    }
                    else
                    {
                        // This is the empty-name warning. LoopFlag is still false, so the prompt
                        // reappears.
                        System.Windows.Forms.MessageBox.Show(this.Town, this.warningTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
                else
                {   //cancel..
                    // Returning here bypasses the final return, so diag's current value is
                    // discarded.
                    return System.Windows.Forms.DialogResult.Cancel;
                }
            }
            // Reached only after LoopFlag is set, so diag holds OK, None or Cancel.
            return diag;
        }

        /// <summary>
        /// Maps the radio-button state to a view mode from 0 to 5, stores it in ViewMode and also
        /// returns it. The result is odd exactly when ScaleRadioOne is checked, which is the split
        /// the save code uses to choose modeOneValue over lineWidth.
        /// </summary>
        private int GetViewMode()
        {
            // The default of 0 stands for ViewRadioTwo checked with ScaleRadioOne unchecked.
            this.ViewMode = 0;
            // ViewRadioTwo takes precedence: when it is checked, SortRadioDesc is not consulted.
            // For example, ViewRadioTwo with ScaleRadioOne gives 1, SortRadioDesc alone gives 4,
            // and neither of them with ScaleRadioOne gives 3.
            if (this.ViewRadioTwo.Checked)
            {
                if (this.ScaleRadioOne.Checked)
                {
                    this.ViewMode = 1;
                }
            }
            else if (this.SortRadioDesc.Checked)
            {
                if (this.ScaleRadioOne.Checked)
                {
                    this.ViewMode = 5;
                }
                else
                {
                    this.ViewMode = 4;
                }
            }
            else if (this.ScaleRadioOne.Checked)
            {
                this.ViewMode = 3;
            }
            else
            {
                this.ViewMode = 2;
            }
            return this.ViewMode;
        }

        /// <summary>
        /// Finds the saved entry named Path_ButtonName anywhere in configDocument, applies its zoom
        /// through ApplyZoomFromXml, then rebuilds the options combo text. A name that is not found
        /// changes nothing.
        /// </summary>
        private void LoadPageSettings(string Path_ButtonName)
        {
            try
            {
                // The name is passed through WrapXPathString before being placed between the fixed
                // prefix and suffix of the query.
                XmlNode node2 = this.configDocument.SelectSingleNode(EmbeddedStrings.ReadPackedString(52926) + this.xmlUtilities.WrapXPathString(Path_ButtonName) + EmbeddedStrings.ReadPackedString(36911));
                if (node2 != null)
                {
                    ApplyZoomFromXml(node2);
                    XmlNode selectSingleNode = node2.SelectSingleNode(EmbeddedStrings.ReadPackedString(53269));
                    // The combo text is rebuilt as a fixed prefix plus the stored text, reversing
                    // the save, which keeps only the part after the colon. If the entry lacks that
                    // child, reading InnerText on null throws, and the catch below reports it
                    // after the zoom has already been applied.
                    this.OptionsCombo.Text = EmbeddedStrings.ReadPackedString(52041) + selectSingleNode.InnerText;

                }
            }
            catch (Exception ex)
            {
               // Any exception from the lookup or the apply steps is shown to the user and then
               // written to the exception file through caldeRex. It is not rethrown, so the caller
               // carries on.
               System.Windows.Forms.MessageBox.Show(EmbeddedStrings.ReadPackedString(53383) + ex.Message);
               this.caldeRex.AppendToExceptionFile(ex);
            }
        }

        /// <summary>
        /// Reads the stored view mode of the named entry and passes it, with the entry and true, to
        /// AddPointFromXml. Unlike LoadPageSettings, this method has no try block, so errors reach
        /// the caller; a name that is not found does nothing.
        /// </summary>
        private void LoadPageValue(string Path_ButtonName) {
            XmlNode n = this.configDocument.SelectSingleNode(EmbeddedStrings.ReadPackedString(52926) + this.xmlUtilities.WrapXPathString(Path_ButtonName) + EmbeddedStrings.ReadPackedString(36911));
            if (n != null)
            {
                XmlNode node3 = n.SelectSingleNode(EmbeddedStrings.ReadPackedString(52494));
                // Convert.ToInt32 throws FormatException when the stored text is not an integer.
                // If the view mode element is missing, node3 is null and reading InnerText throws
                // first.
                int viewMode = Convert.ToInt32(node3.InnerText);
                this.AddPointFromXml(viewMode, n, true);                
            }
        }
    }
}
