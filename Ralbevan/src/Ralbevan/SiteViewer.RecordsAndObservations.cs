/*
 * Handles record management and chart output for the site viewer. Grid events build a record's
 * file path from the survey folder and a row cell, load it into configDocument, and then add,
 * rename or delete that record, persisting grid rows afterwards. Chart helpers write the current
 * chart as a JPEG, optionally scaled to a fixed size. Toolbar handlers redraw the graph when
 * IsDirty is set and toggle option panels. Observations read from the source file are rewritten
 * into configDocument, and configDocument must already be loaded from currentFilePath, because
 * SaveObservationsToXml saves back to that path.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Xml;
using Support;

namespace Ralbevan
{
    public partial class SiteViewer : Form
    {
        #region DataGridView events

        /// <summary>
        /// Loads the current row's record, then calls SaveChartNode, which fills RDKxmlChanged with
        /// a name. That name becomes the new grid row's second value and the chart image's file
        /// name. An OK result adds the row and saves everything. A None result only saves the chart
        /// XML. Any other result leaves the grid and files untouched.
        /// </summary>
        void LoadSelectedRecord(object sender, EventArgs e)
        {
            // The record path is the survey folder, a packed string, the row's second cell and a
            // packed suffix. OpenSourceFile compares file extensions against that same suffix.
            currentFilePath = currentSurveyPath + EmbeddedStrings.ReadPackedString(27) + this.DetailGrid.Rows[this.DetailGrid.CurrentRow.Index].Cells[1].Value.ToString()
                + EmbeddedStrings.ReadPackedString(43);

            configDocument.Load(currentFilePath);
            string RDKxmlChanged = string.Empty;
            System.Xml.XmlNode saveNode = configDocument.SelectSingleNode(EmbeddedStrings.ReadPackedString(52911));
            DialogResult boundaryResult = SaveChartNode(ref RDKxmlChanged, saveNode);

            if (boundaryResult == DialogResult.OK)
            {
                AddRow(Path.GetFileNameWithoutExtension(ReportTitle), RDKxmlChanged);

                SaveChartXmlIfEnabled();

                RefreshPitchCount();

                // The image is written at the chart's own size (resize is false), into
                // currentSurveyPath.
                SaveChartImage(RDKxmlChanged, false);

                // put back on too
                ContentButtonThree.Enabled = true;
                ContentButtonTwo.Enabled = true;

                SaveGridRows();
            }

            if (boundaryResult == DialogResult.None)
            {
                SaveChartXmlIfEnabled();
            }
        }

        /// <summary>
        /// Selection with no cells, such as after ClearSelection, is ignored before any cell is
        /// indexed.
        /// </summary>
        void OnSelectionChanged(object sender, EventArgs e)
        {
            if (this.DetailGrid.SelectedCells.Count == 0)
            {
                return;
            }

            currentFilePath = currentSurveyPath + EmbeddedStrings.ReadPackedString(27) + this.DetailGrid.Rows[this.DetailGrid.SelectedCells[0].RowIndex].Cells[1].Value.ToString() + EmbeddedStrings.ReadPackedString(43);

            configDocument.Load(currentFilePath);
            if (this.DetailGrid.SelectedCells[0].RowIndex >= 0)
            {
                // Passes the first cell's value. The refresh and the grid save run only when
                // RenameSelectedEntry reports a change.
                if (RenameSelectedEntry(this.DetailGrid.Rows[this.DetailGrid.SelectedCells[0].RowIndex].Cells[0].Value.ToString()))
                {
                    RefreshPitchCount();
                    SaveGridRows();
                }
            }
        }

        /// <summary>
        /// The row index is captured before removal so that a neighbouring row can be reselected
        /// afterwards.
        /// </summary>
        void DeleteSelectedRecord(object sender, EventArgs e)
        {
            int rowIndex = this.DetailGrid.SelectedCells[0].RowIndex;
            string cellValue = this.DetailGrid.Rows[this.DetailGrid.SelectedCells[0].RowIndex].Cells[1].Value.ToString();
            currentFilePath = currentSurveyPath + EmbeddedStrings.ReadPackedString(27) + cellValue + EmbeddedStrings.ReadPackedString(43);

            configDocument.Load(currentFilePath);

            string airName = this.DetailGrid.Rows[this.DetailGrid.SelectedCells[0].RowIndex].Cells[0].Value.ToString();
            try
            {
                // No is answered by returning before any series, entry, image or row is removed.
                DialogResult result = MessageBox.Show(ExportPath + EmbeddedStrings.ReadPackedString(53648) + airName + EmbeddedStrings.ReadPackedString(6442), DomainName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result != DialogResult.Yes)
                {
                    return;
                }

                // Clearing the series first keeps the chart from showing the record being removed.
                chart.Series.Clear();

                DeleteEntry(airName);

                // remove the chart image of the entry being removed
                string ff = currentSurveyPath + EmbeddedStrings.ReadPackedString(27) + airName + EmbeddedStrings.ReadPackedString(53435);
                // The image name uses the first cell (airName), whereas the XML file name uses the
                // second cell.
                if (File.Exists(ff))
                {
                    File.Delete(ff);
                }

                this.DetailGrid.Rows.RemoveAt(rowIndex);
                this.DetailGrid.ClearSelection();
                SaveGridRows();

                // Chooses the row to show after removal. Deleting row 3 selects row 2. Deleting
                // row 0 selects the new row 0 only when exactly one row remains, and otherwise
                // nothing is selected.
                if (rowIndex > 0)
                {
                    this.DetailGrid.CurrentCell = this.DetailGrid.Rows[rowIndex - 1].Cells[0];
                    SelectRow(rowIndex - 1);
                }
                else if (this.DetailGrid.Rows.Count == 1)
                {
                    this.DetailGrid.CurrentCell = this.DetailGrid.Rows[0].Cells[0];
                    SelectRow(0);
                }

                RefreshPitchCount();

                SaveGridRows();
            }
            catch (Exception ex)
            {
                // A failure in the dialog, deletion or reselection is shown and logged instead of
                // propagating out of the event handler.
                MessageBox.Show(EmbeddedStrings.ReadPackedString(53653) + ex.Message);
                caldeRex.AppendToExceptionFile(ex);
            }
        }
        #endregion

        #region Chart images

        /// <summary>
        /// The final file is folder + packed string + name + packed suffix. With resize set, the
        /// chart goes first to a temporary file in the same folder, and ResizeImage writes the
        /// final file and deletes the temporary one.
        /// </summary>
        private void SaveChartImage(string folder, string name, bool resize)
        {
            if (resize)
            {
                // save full size first, then scale it down into the final file
                string tempFile = folder + EmbeddedStrings.ReadPackedString(53629);
                chart.SaveImage(tempFile, ChartImageFormat.Jpeg);
                ResizeImage(tempFile, folder + EmbeddedStrings.ReadPackedString(27) + name + EmbeddedStrings.ReadPackedString(53435), 1d);
                return;
            }

            chart.SaveImage(folder + EmbeddedStrings.ReadPackedString(27) + name + EmbeddedStrings.ReadPackedString(53435), ChartImageFormat.Jpeg);
        }

        /// <summary>
        /// Same as the three-argument overload, with the folder fixed to currentSurveyPath.
        /// </summary>
        private void SaveChartImage(string name, bool resize)
        {
            SaveChartImage(currentSurveyPath, name, resize);
        }

        /// <summary>
        /// Stretches the source onto a 900 by 300 bitmap whatever its original proportions, then
        /// deletes the source file.
        /// </summary>
        private void ResizeImage(string sourceFile, string targetFile, double scale)
        {
            // Image.FromFile keeps the file locked until disposed, so the using block has to close
            // before the File.Delete that follows it.
            using (Image source = Image.FromFile(sourceFile))
            {
                int width = 900;
                int height = 300;
                using (Bitmap resized = new Bitmap(width, height))
                {
                    using (Graphics graphics = Graphics.FromImage(resized))
                    {
                        graphics.SmoothingMode = SmoothingMode.AntiAlias;
                        graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                        graphics.DrawImage(source, new Rectangle(0, 0, width, height));
                        resized.Save(targetFile);
                    }
                }
            }

            // remove the temporary full size image
            File.Delete(sourceFile);
        }
        #endregion

        #region Graph toolbar

        /// <summary>
        /// When IsDirty is set, redraws with the current view mode, reloads the page value for the
        /// current row's first cell and reapplies zoom, in that order.
        /// </summary>
        private void UpdateSeriesControls(object sender, EventArgs e)
        {
            if (IsDirty)
            {
                GetViewMode();
                DrawGraph(currentList, ViewMode, false);
                string airname = this.DetailGrid.Rows[this.DetailGrid.CurrentRow.Index].Cells[0].Value.ToString();
                LoadPageValue(airname);
                ApplyZoom();
            }

            // The label box and hint are only ever shown here, never hidden. They appear when the
            // second view is active, more than one series is drawn, and OptionOneCheck is checked.
            if (ViewRadioTwo.Checked)
            {
                if (chart.Series.Count > 1)
                {
                    if (OptionOneCheck.Checked)
                    {
                        labelTextBox.Visible = true;
                        HintLabel.Visible = true;
                    }
                }
            }
        }

        /// <summary>
        /// Redraws without reloading the page value or zoom, and clears the status text.
        /// </summary>
        private void ResetFilter(object sender, EventArgs e)
        {
            if (IsDirty)
            {
                GetViewMode();
                DrawGraph(currentList, ViewMode, false);

                // reset the status text
                statusLabel2.Text = string.Empty;
            }
        }

        /// <summary>
        /// Redraws as UpdateSeriesControls does, then switches the panels. Leaving the second view
        /// shows sorting, disables filtering and hides options.
        /// </summary>
        private void OnModeChanged(object sender, EventArgs e)
        {
            if (IsDirty)
            {
                GetViewMode();
                DrawGraph(currentList, ViewMode, false);
                string airname = this.DetailGrid.Rows[this.DetailGrid.CurrentRow.Index].Cells[0].Value.ToString();
                LoadPageValue(airname);
                ApplyZoom();

                // reset the status text
                statusLabel2.Text = string.Empty;
            }

            if (!ViewRadioTwo.Checked)
            {
                SortGroup.Visible = true;
                FilterGroup.Enabled = false;
                OptionsGroup.Visible = false;

                // Both checkboxes are cleared and the label box hidden, so returning to the second
                // view starts with annotation off.
                if (OptionOneCheck.Checked || AnnotateModeBox.Checked)
                {
                    labelTextBox.Visible = false;
                    HintLabel.Visible = false;
                    OptionOneCheck.Checked = false;
                    AnnotateModeBox.Checked = false;
                }
            }
            else
            {
                SortGroup.Visible = false;
                FilterGroup.Enabled = true;
                OptionsGroup.Visible = true;

                if (OptionOneCheck.Checked)
                {
                    labelTextBox.Visible = true;
                    HintLabel.Visible = true;
                }
            }
        }
        #endregion

        #region On close of SiteViewer, saves file

        /// <summary>
        /// Unsaved chart XML is written on close. The close itself is never cancelled, even if
        /// nothing is saved.
        /// </summary>
        void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            if (IsDirty)
            {
                SaveChartXmlIfEnabled();
            }
        }
        #endregion

        #region Open file

        /// <summary>
        /// Returns true only when the dialog is confirmed and the chosen file's lowercased
        /// extension equals the packed suffix.
        /// </summary>
        private bool OpenSourceFile()
        {
            bool fileOpened = false;
            // SitesXml is replaced before the dialog opens, so a cancelled or rejected choice
            // still leaves it as an empty document.
            SitesXml = new XmlDocument();
            OpenFileDialog hd = new OpenFileDialog();

            hd.Filter = EmbeddedStrings.ReadPackedString(53698);
            if (hd.ShowDialog() == DialogResult.OK)
            {
                string FileExtension = System.IO.Path.GetExtension(hd.FileName).ToLower();
                if (FileExtension == EmbeddedStrings.ReadPackedString(43))
                {
                    this.Text = County + EmbeddedStrings.ReadPackedString(53717) + hd.FileName;
                    // The document actually loaded is the chosen path with its extension changed
                    // to another packed value, not the chosen file itself.
                    SewerName = System.IO.Path.ChangeExtension(hd.FileName, EmbeddedStrings.ReadPackedString(53504));

                    SitesXml.Load(SewerName);

                    fileOpened = true;
                }
            }
            return fileOpened;
        }
        #endregion

        #region Observations

        /// <summary>
        /// Rebuilds the observation list from SewerName. When it is empty, nothing is written.
        /// </summary>
        private void LoadObservations()
        {
            observations.Clear();
            xmlUtilities.ReadObservations(SewerName, ref observations, true);

            if (observations.Count > 0)
            {
                try
                {
                    SaveObservationsToXml(observations);
                }
                catch (Exception ex)
                {
                    // On failure the chart save and LoadParameters are skipped, so the saved file
                    // keeps whatever state SaveObservationsToXml reached.
                    MessageBox.Show(ex.Message);
                    caldeRex.AppendToExceptionFile(ex);
                    return;
                }

                SaveChartXmlIfEnabled();

                LoadParameters();
            }
        }

        /// <summary>
        /// Both pitch-profile helpers do nothing unless caldeRex.PitchProfileEnabled is set, and
        /// only the flag passed to StartWaitThread differs.
        /// </summary>
        private void DisablePitchProfile()
        {
            if (caldeRex.PitchProfileEnabled)
            {
                StartWaitThread(false);
            }
        }

        private void EnablePitchProfile()
        {
            if (caldeRex.PitchProfileEnabled)
            {
                StartWaitThread(true);
            }
        }

        /// <summary>
        /// Runs SelectRow once for every row in order, then again for the row selected on entry.
        /// Nothing runs when the grid is empty or has no selected cell.
        /// </summary>
        public void ObsUpdate()
        {
            if (this.DetailGrid.Rows.Count > 0 && this.DetailGrid.SelectedCells.Count > 0)
            {
                int selectedRow = this.DetailGrid.SelectedCells[0].RowIndex;
                if (selectedRow > -1)
                {
                    for (int row = 0; row < this.DetailGrid.Rows.Count; row++)
                    {
                        SelectRow(row);
                    }

                    // return to the originally selected row
                    SelectRow(selectedRow);
                }
            }
        }

        /// <summary>
        /// Removes the generated observation nodes, saves, reloads parameters, then places each
        /// observation on the graph and adds a node for it. The offset starts at -1 and is passed
        /// by ref, so it carries from one observation to the next.
        /// </summary>
        private void SaveObservationsToXml(List<ReportProcess.ReportObservation> reportObservations)
        {
            double x;
            double y;
            int position;
            int offset = -1;

            // remove previously generated observations
            XmlNodeList oldNodes = configDocument.SelectNodes(EmbeddedStrings.ReadPackedString(53724) + xmlUtilities.WrapXPathString(bool.TrueString) + EmbeddedStrings.ReadPackedString(36911));
            // Walks backwards, so removing a node does not disturb the indices of the nodes still
            // to be visited.
            for (int n = oldNodes.Count - 1; n >= 0; n--)
            {
                oldNodes[n].ParentNode.RemoveChild(oldNodes[n]);
            }

            // Saving and reloading parameters before placing new observations keeps the old
            // generated nodes out of the parameter set.
            configDocument.Save(currentFilePath);
            LoadParameters();

            foreach (ReportProcess.ReportObservation obs in reportObservations)
            {
                GraphParameter parameter = new GraphParameter();
                XmlNode parentNode = configDocument.SelectSingleNode(EmbeddedStrings.ReadPackedString(53511));
                // Position restarts at zero for each observation, so one observation's search does
                // not begin where the previous one stopped.
                position = 0;

                int start;
                int end;
                double distance;
                bool located;

                // A range found from the observation's video value narrows the search and uses the
                // shared offset. Otherwise the full list from 0 to Count - 1 is searched with
                // offset 0.
                if (TryFindGraphRange(obs.RDK_ObsVideo, out start, out end, ref offset))
                {
                    located = TryLocateObservation(obs, start, end, ref position, ref parameter, out distance, offset);
                }
                else
                {
                    // no range found - search the whole graph
                    located = TryLocateObservation(obs, 0, currentList.Count - 1, ref position, ref parameter, out distance, 0);
                }

                // Observations that cannot be located or interpolated are dropped without any
                // message.
                if (located && TryInterpolateHeight(distance, position, ref position, out x, out y, ref parameter))
                {
                    AddReportObservation(parentNode, x, y, obs, position, parameter);
                }
            }

            // A single save at the end writes every added observation node to currentFilePath.
            configDocument.Save(currentFilePath);
        }
        #endregion
    }
}
