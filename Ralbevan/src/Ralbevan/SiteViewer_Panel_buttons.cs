/*
 * Saves the current chart view as a named result entry under a given XML node, prompting for a
 * name until one is accepted or the user cancels. If the name passes the checks and has no entry
 * yet, a new element is built. Its children record the view mode, the option text, a store flag, a
 * mode-dependent value, the item count, the CDATA title, the axis zoom window and two comparison
 * reference points. If the name already has an entry, it is refused when it matches the open
 * file's name. Otherwise, after a Yes/No/Cancel question, the entry's children are overwritten
 * with the same values and the chart image is saved.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Xml;
using Ralbevan;
using Support;

namespace Ralbevan
{
    public partial class SiteViewer : Form
    {
        /// <summary>
        /// Returns OK after appending a new entry, None after overwriting an existing one, and
        /// Cancel when the prompt or the overwrite question is dismissed. comparonName seeds the
        /// prompt and, being passed by ref, comes back holding whatever the prompt left in it. SSR
        /// must belong to configDocument, because XmlNode.AppendChild accepts only nodes created by
        /// the same document.
        /// </summary>
        private DialogResult SaveChartNode(ref string comparonName, XmlNode SSR)
        {
            // Stays Cancel unless a branch below replaces it, and is what the method returns once
            // the loop ends.
            DialogResult fres = DialogResult.Cancel;
            PromptDialogs fthis = new PromptDialogs();
            bool fdone = false;

            // Each pass shows the prompt once. A rejected name leaves fdone false, and the prompt
            // reopens seeded with the last text entered. A name is rejected when it is empty, when
            // ValidateFileName returns true, when the XPath lookup finds nothing, or when it
            // equals the open file's name.
            while (!fdone)
            {
                if (fthis.ShowTextInputDialog(Category, Region, ref comparonName) == DialogResult.OK)
                {
                    // An empty name shows a warning and loops back to the prompt.
                    if (comparonName != string.Empty)
                    {
                        // Processing goes on only when ValidateFileName returns false; a true
                        // result drops back to the prompt with no message.
                        if (!ValidateFileName(comparonName))
                        {
                            // EntryExists decides between building a new entry here and looking up
                            // the existing one by XPath below.
                            if (!EntryExists(comparonName))
                            {
                                #region Create Element
                                // Children are appended in a fixed order under the same names the
                                // overwrite branch later finds with SelectSingleNode, so a child
                                // added here also needs a matching update there.
                                XmlNode rreNew = configDocument.CreateNode(XmlNodeType.Element, Strings.UserSiteResults, "");
                                XmlNode rncompType = configDocument.CreateNode(XmlNodeType.Element, Strings.compType, "");
                                rncompType.InnerText = ViewMode.ToString();
                                XmlNode ricompType = rreNew.AppendChild(rncompType);

                                XmlNode rntype = configDocument.CreateNode(XmlNodeType.Element, Strings.type, "");
                                // Keeps the part after the first colon of the combo text; text
                                // without a colon keeps empty text.
                                string[] fsType = OptionsCombo.Text.Split(new char[] { ':' });
                                rntype.InnerText = fsType.Length > 1 ? fsType[1] : string.Empty;
                                XmlNode ritype = rreNew.AppendChild(rntype);

                                XmlNode rnstore = configDocument.CreateNode(XmlNodeType.Element, Strings.store, "");
                                // Stored as the text of a bool, "True" only when both boxes are
                                // checked, otherwise "False".
                                bool fstore = (OptionOneCheck.Checked && AnnotateModeBox.Checked);
                                rnstore.InnerText = fstore.ToString();
                                rreNew.AppendChild(rnstore);

                                XmlNode rnoiseType = configDocument.CreateNode(XmlNodeType.Element, Strings.nnoiseType, "");
                                // ViewMode 0, 2 and 4 store lineWidth, and 1, 3 and 5 store
                                // modeOneValue. Any other mode leaves this element with empty
                                // text.
                                if (ViewMode == 0 || ViewMode == 4 || ViewMode == 2)
                                {
                                    rnoiseType.InnerText = lineWidth.ToString();
                                }
                                if (ViewMode == 1 || ViewMode == 5 || ViewMode == 3)
                                {
                                    rnoiseType.InnerText = modeOneValue.ToString();
                                }
                                XmlNode rnoisetype = rreNew.AppendChild(rnoiseType);

                                XmlNode rnnoiseoffset = configDocument.CreateNode(XmlNodeType.Element, Strings.noiseoffset, "");
                                rnnoiseoffset.InnerText = TotalItems.ToString();
                                XmlNode rinoiseoffset = rreNew.AppendChild(rnnoiseoffset);

                                XmlNode rnreco = configDocument.CreateNode(XmlNodeType.Element, Strings.UserSiteResultstitle, "");
                                // Wrapping the name in a CDATA section keeps characters such as <
                                // and & as literal text rather than markup; the element's InnerXml
                                // is set from the section's serialized form.
                                XmlCDataSection fnname = configDocument.CreateCDataSection(comparonName);
                                rnreco.InnerXml = fnname.OuterXml;
                                XmlNode ricaption = rreNew.AppendChild(rnreco);

                                XmlNode rnAxisMinX = configDocument.CreateNode(XmlNodeType.Element, Strings.AxisMinX, "");
                                XmlNode rnAxisMaxX = configDocument.CreateNode(XmlNodeType.Element, Strings.AxisMaxX, "");
                                XmlNode rnAxisMinY = configDocument.CreateNode(XmlNodeType.Element, Strings.AxisMinY, "");
                                XmlNode rnAxisMaxY = configDocument.CreateNode(XmlNodeType.Element, Strings.AxisMaxY, "");
                                // The X axis zoom state decides all four values. When zoomed, the
                                // window comes from OffsetX, ScaleX, OffsetY and ScaleY; otherwise
                                // each is "0". Invariant culture keeps a period as the decimal
                                // separator on any user locale, so the text parses back the same
                                // way.
                                if (chart.ChartAreas[Strings.AxesName].AxisX.ScaleView.IsZoomed)
                                {
                                    rnAxisMinX.InnerText = OffsetX.ToString(CultureInfo.InvariantCulture);
                                    rnAxisMaxX.InnerText = ScaleX.ToString(CultureInfo.InvariantCulture);
                                    rnAxisMinY.InnerText = OffsetY.ToString(CultureInfo.InvariantCulture);
                                    rnAxisMaxY.InnerText = ScaleY.ToString(CultureInfo.InvariantCulture);
                                }
                                else
                                {
                                    rnAxisMinX.InnerText = (0.0F).ToString(CultureInfo.InvariantCulture);
                                    rnAxisMaxX.InnerText = (0.0F).ToString(CultureInfo.InvariantCulture);
                                    rnAxisMinY.InnerText = (0.0F).ToString(CultureInfo.InvariantCulture);
                                    rnAxisMaxY.InnerText = (0.0F).ToString(CultureInfo.InvariantCulture);
                                }
                                XmlNode riAxisMinX = rreNew.AppendChild(rnAxisMinX);
                                XmlNode riAxisMaxX = rreNew.AppendChild(rnAxisMaxX);
                                XmlNode riAxisMinY = rreNew.AppendChild(rnAxisMinY);
                                XmlNode riAxisMaxY = rreNew.AppendChild(rnAxisMaxY);

                                XmlNode rnRefMinX = configDocument.CreateNode(XmlNodeType.Element, Strings.RefMinX, "");
                                XmlNode rnRefMaxX = configDocument.CreateNode(XmlNodeType.Element, Strings.RefMaxX, "");
                                XmlNode rnRefMinY = configDocument.CreateNode(XmlNodeType.Element, Strings.RefMinY, "");
                                XmlNode rnRefMaxY = configDocument.CreateNode(XmlNodeType.Element, Strings.RefMaxY, "");
                                XmlNode rnsensorloc = configDocument.CreateNode(XmlNodeType.Element, Strings.sensorlocation, "");
                                // When the chart has more than one series, the comparison series
                                // is expected to hold at least two points, since its first two are
                                // read.
                                if (chart.Series.Count > 1)
                                {
                                    DataPoint dp1 = chart.Series[Strings.ComparisonSeriesName].Points[0];
                                    DataPoint dp2 = chart.Series[Strings.ComparisonSeriesName].Points[1];

                                    // Two coinciding points are stored as if there were no
                                    // reference: four zeros and an empty sensor location.
                                    if (dp1.XValue == dp2.XValue && dp1.YValues[0] == dp2.YValues[0])
                                    {
                                        rnRefMinX.InnerText = (0.0F).ToString(CultureInfo.InvariantCulture);
                                        rnRefMaxX.InnerText = (0.0F).ToString(CultureInfo.InvariantCulture);
                                        rnRefMinY.InnerText = (0.0F).ToString(CultureInfo.InvariantCulture);
                                        rnRefMaxY.InnerText = (0.0F).ToString(CultureInfo.InvariantCulture);
                                        rnsensorloc.InnerText = string.Empty;
                                    }
                                    else
                                    {
                                        // Values are stored point by point, not by axis. For
                                        // points (2, 5) and (7, 9), RefMinX is "2", RefMaxX "5",
                                        // RefMinY "7" and RefMaxY "9". Only in this case is the
                                        // label text saved as the sensor location.
                                        rnRefMinX.InnerText = dp1.XValue.ToString(CultureInfo.InvariantCulture);
                                        rnRefMaxX.InnerText = dp1.YValues[0].ToString(CultureInfo.InvariantCulture);
                                        rnRefMinY.InnerText = dp2.XValue.ToString(CultureInfo.InvariantCulture);
                                        rnRefMaxY.InnerText = dp2.YValues[0].ToString(CultureInfo.InvariantCulture);
                                        rnsensorloc.InnerText = labelTextBox.Text;
                                    }
                                }
                                else
                                {
                                    rnRefMinX.InnerText = (0.0F).ToString(CultureInfo.InvariantCulture);
                                    rnRefMaxX.InnerText = (0.0F).ToString(CultureInfo.InvariantCulture);
                                    rnRefMinY.InnerText = (0.0F).ToString(CultureInfo.InvariantCulture);
                                    rnRefMaxY.InnerText = (0.0F).ToString(CultureInfo.InvariantCulture);
                                    rnsensorloc.InnerText = string.Empty;
                                }
                                XmlNode riRefMinX = rreNew.AppendChild(rnRefMinX);
                                XmlNode riRefMaxX = rreNew.AppendChild(rnRefMaxX);
                                XmlNode riRefMinY = rreNew.AppendChild(rnRefMinY);
                                XmlNode riRefMaxY = rreNew.AppendChild(rnRefMaxY);
                                XmlNode riSensorLoc = rreNew.AppendChild(rnsensorloc);
                                #endregion
                                // The new entry is attached to SSR only after every child is
                                // filled in, and OK tells the caller an entry was added.
                                XmlNode fnewNode = SSR.AppendChild(rreNew);
                                fdone = true;
                                fres = DialogResult.OK;
                            }
                            else
                            {
                                string XPath = Strings.ResultXPathStart + xmlUtilities.WrapXPathString(comparonName) + Strings.ResultXPathEnd;
                                XmlNode viewNode = SSR.SelectSingleNode(XPath);
                                // When EntryExists reports an entry but this lookup finds none, a
                                // warning showing the name is raised and the loop prompts again.
                                if (viewNode != null)
                                {
                                    // A name equal to the open file's name without its extension
                                    // is refused, compared ordinally and ignoring case. For a
                                    // currentFilePath ending in Site7.obs, both "Site7" and
                                    // "site7" are refused. fres takes the message box result, but
                                    // fdone stays false, so the prompt reopens.
                                    string compName = Path.GetFileNameWithoutExtension(currentFilePath);
                                    if (string.Equals(comparonName, compName, StringComparison.OrdinalIgnoreCase))
                                    {
                                        string dups = String.Format(Strings.PresentError, comparonName, OutputFolder);
                                        fres = MessageBox.Show(dups, TemplateName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        fdone = false;
                                    }
                                    else
                                    {
                                        // Any other existing entry may be overwritten. Only Yes
                                        // changes the document; No, Cancel or any other result
                                        // ends the method with Cancel.
                                        String dups = String.Format(Strings.PresentWarning, comparonName, Zone);
                                        fres = MessageBox.Show(dups, Street, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                                        switch (fres)
                                        {
                                            case DialogResult.Yes:
                                                // Each child is found by name under the existing
                                                // entry, so all of them are expected to be present.
                                                // The title child is left unchanged because the
                                                // entry was found by that name. The values follow
                                                // the same rules as for a new entry.
                                                viewNode.SelectSingleNode(Strings.compType).InnerText = ViewMode.ToString();
                                                string[] fsType = OptionsCombo.Text.Split(new char[] { ':' });
                                                viewNode.SelectSingleNode(Strings.type).InnerText = fsType.Length > 1 ? fsType[1] : string.Empty;
                                                bool fstore = (OptionOneCheck.Checked && AnnotateModeBox.Checked);
                                                viewNode.SelectSingleNode(Strings.store).InnerText = fstore.ToString();

                                                if (ViewMode == 0 || ViewMode == 4 || ViewMode == 2)
                                                {
                                                    viewNode.SelectSingleNode(Strings.nnoiseType).InnerText = lineWidth.ToString();
                                                }
                                                if (ViewMode == 1 || ViewMode == 5 || ViewMode == 3)
                                                {
                                                    viewNode.SelectSingleNode(Strings.nnoiseType).InnerText = modeOneValue.ToString();
                                                }
                                                viewNode.SelectSingleNode(Strings.noiseoffset).InnerText = TotalItems.ToString();

                                                if (chart.ChartAreas[Strings.AxesName].AxisX.ScaleView.IsZoomed)
                                                {
                                                    viewNode.SelectSingleNode(Strings.AxisMinX).InnerText = OffsetX.ToString(CultureInfo.InvariantCulture);
                                                    viewNode.SelectSingleNode(Strings.AxisMaxX).InnerText = ScaleX.ToString(CultureInfo.InvariantCulture);
                                                    viewNode.SelectSingleNode(Strings.AxisMinY).InnerText = OffsetY.ToString(CultureInfo.InvariantCulture);
                                                    viewNode.SelectSingleNode(Strings.AxisMaxY).InnerText = ScaleY.ToString(CultureInfo.InvariantCulture);
                                                }
                                                else
                                                {
                                                    viewNode.SelectSingleNode(Strings.AxisMinX).InnerText = (0.0F).ToString(CultureInfo.InvariantCulture);
                                                    viewNode.SelectSingleNode(Strings.AxisMaxX).InnerText = (0.0F).ToString(CultureInfo.InvariantCulture);
                                                    viewNode.SelectSingleNode(Strings.AxisMinY).InnerText = (0.0F).ToString(CultureInfo.InvariantCulture);
                                                    viewNode.SelectSingleNode(Strings.AxisMaxY).InnerText = (0.0F).ToString(CultureInfo.InvariantCulture);
                                                }
                                                if (chart.Series.Count > 1)
                                                {
                                                    DataPoint dp1 = chart.Series[Strings.ComparisonSeriesName].Points[0];
                                                    DataPoint dp2 = chart.Series[Strings.ComparisonSeriesName].Points[1];

                                                    if (dp1.XValue == dp2.XValue && dp1.YValues[0] == dp2.YValues[0])
                                                    {
                                                        viewNode.SelectSingleNode(Strings.RefMinX).InnerText = (0.0F).ToString(CultureInfo.InvariantCulture);
                                                        viewNode.SelectSingleNode(Strings.RefMaxX).InnerText = (0.0F).ToString(CultureInfo.InvariantCulture);
                                                        viewNode.SelectSingleNode(Strings.RefMinY).InnerText = (0.0F).ToString(CultureInfo.InvariantCulture);
                                                        viewNode.SelectSingleNode(Strings.RefMaxY).InnerText = (0.0F).ToString(CultureInfo.InvariantCulture);
                                                        viewNode.SelectSingleNode(Strings.sensorlocation).InnerText = string.Empty;
                                                    }
                                                    else
                                                    {
                                                        viewNode.SelectSingleNode(Strings.RefMinX).InnerText = dp1.XValue.ToString(CultureInfo.InvariantCulture);
                                                        viewNode.SelectSingleNode(Strings.RefMaxX).InnerText = dp1.YValues[0].ToString(CultureInfo.InvariantCulture);
                                                        viewNode.SelectSingleNode(Strings.RefMinY).InnerText = dp2.XValue.ToString(CultureInfo.InvariantCulture);
                                                        viewNode.SelectSingleNode(Strings.RefMaxY).InnerText = dp2.YValues[0].ToString(CultureInfo.InvariantCulture);
                                                        viewNode.SelectSingleNode(Strings.sensorlocation).InnerText = labelTextBox.Text;
                                                    }
                                                }
                                                else
                                                {
                                                    viewNode.SelectSingleNode(Strings.RefMinX).InnerText = (0.0F).ToString(CultureInfo.InvariantCulture);
                                                    viewNode.SelectSingleNode(Strings.RefMaxX).InnerText = (0.0F).ToString(CultureInfo.InvariantCulture);
                                                    viewNode.SelectSingleNode(Strings.RefMinY).InnerText = (0.0F).ToString(CultureInfo.InvariantCulture);
                                                    viewNode.SelectSingleNode(Strings.RefMaxY).InnerText = (0.0F).ToString(CultureInfo.InvariantCulture);
                                                    viewNode.SelectSingleNode(Strings.sensorlocation).InnerText = string.Empty;
                                                }
                                                // The overwrite path saves the chart image under the
                                                // same name here and returns None, which lets the
                                                // caller tell it apart from a newly added entry
                                                // (OK).
                                                SaveChartImage(comparonName, false);
                                                fdone = true;
                                                fres = DialogResult.None;
                                                break;
                                            case DialogResult.Cancel:
                                            case DialogResult.No:
                                            default:
                                                fdone = true;
                                                fres = DialogResult.Cancel;
                                                break;
                                        }
                                    }
                                }
                                else
                                {
                                    MessageBox.Show(comparonName, Street, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                }
                            }
                        }
                    }
                    else
                        MessageBox.Show(Town, warningTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    // Dismissing the prompt ends the method at once with Cancel, whatever fres
                    // holds from an earlier pass.
                    fdone = true;
                    return DialogResult.Cancel;
                }
            }

            return fres;
        }
    }
}
