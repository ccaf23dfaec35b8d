/*
 * Handles the survey and observation side of the site viewer: it loads a site's survey list, acts
 * on clicks in the observation grid, and adds, edits or deletes files listed for the current
 * survey. LoadSurveys checks a saved index file against the survey subfolders and rebuilds the
 * list from the folders with ReloadSurveyList when they disagree. Selecting the survey tab fills
 * the survey grid for the site chosen in SiteSelector, and it sets currentSurveyPath. The click
 * handlers and file actions build paths from that shared field. File edits run defect dialogs
 * whose chosen code is read back from caldeRex, then refresh the list box and details.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

using System.Collections.Generic;
using System.Globalization;
using static Ralbevan.XMLutilities;
using System.DirectoryServices;
using System.Management;
using static Ralbevan.Sewer;
using Support;

namespace Ralbevan
{
    public partial class SiteViewer : Form
    { 
        /// <summary>
        /// Reacts to a click at a grid cell by casting the column index to ChartSeriesKind. Image
        /// and observation columns switch the view mode and load the row's media; the Level8 column
        /// flips and stores the row's include flag. Negative row indices, such as header clicks,
        /// are ignored.
        /// </summary>
        void ToggleObservationInclude(int RowIndex, int ColumnIndex)
        {
            if (RowIndex >= 0)
            {
                // The row's metadata is read from a file under the survey path by row index. The
                // element matching IsElementKindF supplies the file name used below.
                List<RDXMLElement> Meta = new List<RDXMLElement>();
                xmlUtilities.ReadObservation(currentSurveyPath + EmbeddedStrings.ReadPackedString(12258), ref Meta, RowIndex);
                RDXMLElement E = Meta.Find(IsElementKindF);

                // The filter box is filled before the switch; branches that load an image clear it
                // again.
                FilterCombo.Text = E.Value;

                switch ((ChartSeriesKind)ColumnIndex)
                {
                    case ChartSeriesKind.Unset:
                    case ChartSeriesKind.Zero:
                    case ChartSeriesKind.Level1:
                    case ChartSeriesKind.Level2:
                    case ChartSeriesKind.Level3:
                    case ChartSeriesKind.Level4:
                    case ChartSeriesKind.Level7:
                        // A row image takes precedence: when LoadImageAt succeeds, the view goes
                        // below and the file-name lookup is skipped.
                        if (LoadImageAt(RowIndex))
                        {
                            SetViewMode(ViewMode2.Below);
                            FilterCombo.Text = string.Empty;
                            break;
                        }
                        // With no image, a non-empty element value names a file in the survey
                        // folder. It is shown above only if that file exists; an empty value hides
                        // the view and resets the window title.
                        if (E.Value != string.Empty)
                        {
                            if (File.Exists(currentSurveyPath + EmbeddedStrings.ReadPackedString(27) + E.Value))
                            {
                                SetViewMode(ViewMode2.Above);
                                resizePanelsToImage(currentSurveyPath + EmbeddedStrings.ReadPackedString(27) + E.Value);
                                TryLoadObservation(RowIndex);
                                Text = baseTitle + currentSurveyPath + EmbeddedStrings.ReadPackedString(27) + E.Value;
                            }
                        }
                        else
                        {
                            SetViewMode(ViewMode2.Hidden);
                            Text = baseTitle;
                        }
                        break;

                    // For this column the view is set above first and then falls back to hidden
                    // with the plain title if the observation cannot be loaded.
                    case ChartSeriesKind.Level5:

                        SetViewMode(ViewMode2.Above);
                        if (TryLoadObservation(RowIndex) == false)
                        {
                            SetViewMode(ViewMode2.Hidden);
                            Text = baseTitle;
                        }

                        break;

                    case ChartSeriesKind.Level6:
                        SetViewMode(ViewMode2.Below);
                        if (LoadImageAt(RowIndex))
                        {
                            IsBusy = false;
                            FilterCombo.Text = string.Empty;
                            SetViewMode(ViewMode2.Below);
                        }
                        else
                        {
                            SetViewMode(ViewMode2.Hidden);
                            Text = baseTitle;
                        }
                        break;

                    // Toggles the include flag. If the lowercased cell text equals the packed
                    // string, the cell becomes false; any other text makes it true. The new value
                    // is written to the survey file with SetObservationInclude, and the pitch
                    // profile controls are refreshed.
                    case ChartSeriesKind.Level8:
                        if (observationGrid.Rows[RowIndex].Cells[ColumnIndex].Value.ToString().ToLower() == EmbeddedStrings.ReadPackedString(65752))
                        {
                            observationGrid.Rows[RowIndex].Cells[ColumnIndex].Value = false;
                            xmlUtilities.SetObservationInclude(currentSurveyPath, RowIndex, false);
                        }
                        else
                        {
                            observationGrid.Rows[RowIndex].Cells[ColumnIndex].Value = true;
                            xmlUtilities.SetObservationInclude(currentSurveyPath, RowIndex, true);
                        }
                        EnablePitchProfile();
                        break;
                    // Columns outside the listed kinds do nothing.
                    default:

                        return;
                }
            }

        }
        /// <summary>
        /// After handling the click, the chart cursor is moved to the current row's value, but only
        /// once the viewer has finished loading.
        /// </summary>
        void OnObservationCellClick(object sender, DataGridViewCellEventArgs e)
        {

            ToggleObservationInclude(e.RowIndex, e.ColumnIndex);

            if (IsLoaded == true)
            {
                ConvertCurrentRowValue();
            }
        }

        /// <summary>
        /// Reads the measurement text in column 1 of the current row and places the chart X cursor
        /// at it, in the unit chosen by ViewMode. An empty cell leaves the cursor where it is.
        /// </summary>
        private void ConvertCurrentRowValue()
        {
            DataGridViewCell EC = observationGrid.CurrentRow.Cells[1];
            string stemString = EC.Value.ToString();
            if (stemString == string.Empty)
            {
                return;
            }
            string stemLabel = stemString.Trim();
            stemLabel = stemLabel.ToUpper();

            bool isPrimary = false;
            // The text is cut at the first unit marker found at a position above 0. The first
            // marker removes everything from it and flags the value as primary. The second removes
            // just two characters and flags it as not primary. A marker at position 0 is not
            // removed.
            int index = stemLabel.IndexOf(EmbeddedStrings.ReadPackedString(54030));
            if (index > 0)
            {
                stemLabel = stemLabel.Remove(index);
                isPrimary = true;
            }
            else
            {
                index = stemLabel.IndexOf(EmbeddedStrings.ReadPackedString(54033));
                if (index > 0)
                {
                    stemLabel = stemLabel.Remove(index, 2);
                    isPrimary = false;
                }
            }

            // Parsing uses the invariant culture, so a point is always the decimal separator. Text
            // left unparseable after marker removal makes Convert throw.
            double stemValue = Convert.ToDouble(stemLabel, CultureInfo.InvariantCulture);

            switch (ViewMode) //observation measurement unit
            {
                // In mode 1 only primary values are converted, and they are rounded to two places.
                // For example, 10 becomes MetersToFeet(10) rounded.
                case 1:// feet
                    if (isPrimary)
                    {
                        stemValue = MetersToFeet(stemValue);
                        stemValue = Math.Round(stemValue, 2);
                    }

                    break;
                // In mode 0 only non-primary values are converted back with FeetToMeters. Any
                // other ViewMode leaves the parsed value as it is.
                case 0: //metre style

                    if (isPrimary == false)
                    {
                        stemValue = FeetToMeters(stemValue);
                        stemValue = Math.Round(stemValue, 2);
                    }
                    break;

            }

            SetXCursorPosition(stemValue);

        }

        /// <summary>
        /// Decides whether the saved survey index still matches the survey subfolders. When it
        /// does, the list is loaded with LoadSurveyList; otherwise it is rebuilt from the folders.
        /// In every case the index is written again afterwards, and an empty path does nothing.
        /// </summary>
        private void LoadSurveys(string path)
        {
            if (path != string.Empty)
            {
                bool CorruptSChecks = false;
                if (File.Exists(path + EmbeddedStrings.ReadPackedString(55191)))
                {
                    DirectoryInfo directory = new DirectoryInfo(@path);
                    DirectoryInfo[] Di = directory.GetDirectories();
                    // Each index line must match the Start, Finish and Date of some subfolder's
                    // survey file, joined with two packed separators. Time is read but is not part
                    // of the match.
                    TextReader Reader = new StreamReader(@path + EmbeddedStrings.ReadPackedString(55191));
                    int numConfirmed = 0;
                    
                    while (true)
                    {
                        string line = Reader.ReadLine();
                        if (line == null) break;

                        //ctreate a survey record
                        SiteSurvey survey = new SiteSurvey();
                        survey.Start = null;
                        survey.Finish = null;
                        survey.Date = null;
                        survey.Time = null;
                        survey.Path = null;
                        bool isConfirmed = false;
                        foreach (DirectoryInfo dv in Di)
                        {
                            string surveyFile = dv.FullName + EmbeddedStrings.ReadPackedString(31232);
                            // Any subfolder without a survey file marks the index as corrupt and
                            // ends the scan for that line.
                            if (File.Exists(surveyFile) == false)
                            {
                                CorruptSChecks = true;
                                break;
                            }
                            survey.Start = xmlUtilities.Read(surveyFile, EmbeddedStrings.ReadPackedString(2300), EmbeddedStrings.ReadPackedString(5455));
                            survey.Finish = xmlUtilities.Read(surveyFile, EmbeddedStrings.ReadPackedString(2300), EmbeddedStrings.ReadPackedString(5474));
                            survey.Date = xmlUtilities.Read(surveyFile, EmbeddedStrings.ReadPackedString(2300), EmbeddedStrings.ReadPackedString(2610));
                            survey.Time = xmlUtilities.Read(surveyFile, EmbeddedStrings.ReadPackedString(2300), EmbeddedStrings.ReadPackedString(2639));
                            string checkLine = survey.Start + EmbeddedStrings.ReadPackedString(2501) + survey.Finish + EmbeddedStrings.ReadPackedString(6365) +
                                                survey.Date;
                            if (line == checkLine)
                            {
                                isConfirmed = true;
                                break;
                            }
                        }
                        // An index line that matches no folder also marks the index as corrupt.
                        if (isConfirmed)
                        {
                            numConfirmed++;
                        }
                        else
                        {
                            CorruptSChecks = true;
                        }


                    }

                    Reader.Close();



                    if (CorruptSChecks)
                    {
                        ReloadSurveyList(path);
                    }
                    else
                    {
                        directory = new DirectoryInfo(@path);
                        Di = directory.GetDirectories();
                        // Even when every line matched, the counts must agree. With 3 folders and
                        // 3 matching lines the saved list is used. With 2 lines, or 4 lines where
                        // one is repeated, the list is rebuilt.
                        if (Di.Length == numConfirmed)
                        {
                            LoadSurveyList(path);
                        }
                        else
                        {
                            ReloadSurveyList(path);
                        }
                    }


                }
                else
                {
                    ReloadSurveyList(path);
                }

                WriteSurveyIndex();
            }
        }
        /// <summary>
        /// Rebuilds SurveyList from scratch, one entry for each subfolder that has a survey file.
        /// Subfolders without one are skipped.
        /// </summary>
        private void ReloadSurveyList(string path)
        {
            SurveyList = new List<SiteSurvey>();
            SiteSurvey survey = new SiteSurvey();

            DirectoryInfo directory = new DirectoryInfo(@path);
            DirectoryInfo[] Di = directory.GetDirectories();

            for (int index = 0; index <= Di.GetUpperBound(0); index++)
            {
                string surveyFile = Di[index].FullName + EmbeddedStrings.ReadPackedString(31232);
                if (File.Exists(surveyFile))
                {
                    //not so good invalid xml characters
                    try
                    {
                        // The file is normalised before its fields are read. Any failure in
                        // normalising or reading shows an error box with the file path, and the
                        // loop carries on with the next folder.
                        xmlUtilities.NormaliseXML(surveyFile);
                        survey.Start = xmlUtilities.Read(surveyFile, EmbeddedStrings.ReadPackedString(2300), EmbeddedStrings.ReadPackedString(5455));
                        survey.Finish = xmlUtilities.Read(surveyFile, EmbeddedStrings.ReadPackedString(2300), EmbeddedStrings.ReadPackedString(5474));
                        survey.Path = Di[index].FullName;
                        survey.Date = xmlUtilities.Read(surveyFile, EmbeddedStrings.ReadPackedString(2300), EmbeddedStrings.ReadPackedString(2610));
                        survey.Time = xmlUtilities.Read(surveyFile, EmbeddedStrings.ReadPackedString(2300), EmbeddedStrings.ReadPackedString(2639));

                        SurveyList.Add(survey);
                    }
                    catch
                    {
                     
                       DialogResult Result = MessageBox.Show(surveyFile, "", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Runs when a tab is about to be selected, chosen by comparing the tab's Name with packed
        /// strings.
        /// </summary>
        void OnTabSelecting(object sender, TabControlCancelEventArgs e)
        {
            if (DetailTabs.TabPages[e.TabPageIndex].Name == EmbeddedStrings.ReadPackedString(65761))
            {
                // With no client chosen, every grid and combo is cleared. With a client but no
                // site, the site list box is cleared too.
                if (SiteSelector.GetClientName == string.Empty)
                {
                    surveyGrid.Rows.Clear();
                    observationGrid.Rows.Clear();

                    FilterCombo.Items.Clear();

                    SortCombo.Items.Clear();
                    this.Invalidate();
                }
                else
                {
                    if (SiteSelector.GetSiteName != string.Empty)
                    {
                        DetailTabs.TabPages[1].Text = SiteSelector.GetClientName + EmbeddedStrings.ReadPackedString(32632) + SiteSelector.GetSiteName;
                        // LoadSurveys runs before currentSurveyPath is updated, so it is given the
                        // site path directly. PopulateSurveyRows runs after, so it sees the new
                        // path.
                        LoadSurveys(SiteSelector.GetSitePath);
                        currentSurveyPath = SiteSelector.GetSitePath;
                        PopulateSurveyRows();
                        observationGrid.Rows.Clear();
                        FilterCombo.Items.Clear();
                        SortCombo.Items.Clear();
                        SiteListBox.Items.Clear();
                        this.Invalidate();
                    }
                    else
                    {
                        surveyGrid.Rows.Clear();
                        observationGrid.Rows.Clear();
                        FilterCombo.Items.Clear();
                        SortCombo.Items.Clear();
                        SiteListBox.Items.Clear();
                        this.Invalidate();

                    }
                }
            }

            // This tab shows the site selector and writes its state back with UpdateDB, but only
            // when a site is chosen. Like the next tab, it sets the second tab's caption to
            // PipeCode.
            if (DetailTabs.TabPages[e.TabPageIndex].Name == EmbeddedStrings.ReadPackedString(65788))
            {
                DetailTabs.TabPages[1].Text = PipeCode;
                SiteSelector.Visible = true;
                if (SiteSelector.GetSiteName != string.Empty)
                {
                    SiteSelector.UpdateDB();
                }

                this.Invalidate();

            }

            if (DetailTabs.TabPages[e.TabPageIndex].Name == EmbeddedStrings.ReadPackedString(65807))
            {
                DetailTabs.TabPages[1].Text = PipeCode;
                MainWindow.Visible = true;
            }
        }

        /// <summary>
        /// Deletes the selected file from the survey folder after a confirm dialog. Files for which
        /// HasMedia returns true are refused with a message. After deletion a nearby item is
        /// reselected.
        /// </summary>
        private void OnDeleteFileClick(object sender, EventArgs e)
        {
            if (SiteListBox.SelectedItem != null)
            {
                if (HasMedia(SiteListBox.SelectedItem.ToString()))
                {
                    string message = string.Format(EmbeddedStrings.ReadPackedString(65828), BackupPath, ThemeName, FontName);

                    MessageBox.Show(message, ReportFile, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }

                PromptDialogs V = new PromptDialogs();
                if (V.ShowConfirmDialog(DomainName, ServerName + EmbeddedStrings.ReadPackedString(416) + SiteListBox.SelectedItem.ToString(), DatabaseName, TableName) == System.Windows.Forms.DialogResult.Cancel)
                {
                    return;
                }

                int selectedIndex = SiteListBox.SelectedIndex;
                string extension = System.IO.Path.GetExtension(SiteListBox.SelectedItem.ToString());
                extension = extension.ToUpper();
                // Before deleting, one extension triggers Disconnect and another clears the logo's
                // background image.
                if (extension == EmbeddedStrings.ReadPackedString(55582))
                {
                    Disconnect();

                }
                else if (extension == EmbeddedStrings.ReadPackedString(2977))
                {
                    LogoBox.BackgroundImage = null;
                    LogoBox.Invalidate();
                }
                File.Delete(currentSurveyPath + EmbeddedStrings.ReadPackedString(27) + SiteListBox.SelectedItem.ToString());
                SiteListBox.Items.Remove(SiteListBox.SelectedItem);
                CopySelectedRowToDetails();

                // Picks the item to select after removal. If the removed item was last, the new
                // last item is selected: with 5 items, deleting index 4 selects index 3. Otherwise
                // the same index is kept, which now holds the next item: deleting index 2 of 5
                // selects index 2. If the list is now empty, nothing is selected.
                if (selectedIndex >= SiteListBox.Items.Count)
                {
                    if (SiteListBox.Items.Count > 1)
                    {
                        SiteListBox.SelectedIndex = (SiteListBox.Items.Count - 1);
                    }
                    else
                    {
                        if (SiteListBox.Items.Count > 0)
                        {
                            if (SiteListBox.Items.Count == 1)
                            {
                                SiteListBox.SelectedIndex = 0;

                            }
                            else
                            {
                                SiteListBox.SelectedIndex = selectedIndex;
                            }
                        }



                    }
                }
                else
                {
                    if (SiteListBox.Items.Count > 0)
                    {
                        if (SiteListBox.Items.Count == 1)
                        {
                            SiteListBox.SelectedIndex = 0;

                        }
                        else
                        {
                            SiteListBox.SelectedIndex = selectedIndex;

                        }

                        SiteListBox.SelectedIndex = selectedIndex;
                    }

                }
            }

        }

        /// <summary>
        /// Edits the selected file by its extension. Without a selection it adds a new site defect
        /// instead. After a successful edit, the observation list is refreshed and the previous
        /// list box selection is restored.
        /// </summary>
        private void OnEditFileClick(object sender, EventArgs e)
        {
            if (SiteListBox.SelectedItem != null)
            {
                // currentLabelText is only updated here, so the no-selection path passes the
                // dialogs whatever value it held before.
                currentLabelText = statusLabel.Text;
                int selectedIndex = SiteListBox.SelectedIndex;

                string extension = System.IO.Path.GetExtension(SiteListBox.SelectedItem.ToString());
                extension = extension.ToUpper();
                if (extension == EmbeddedStrings.ReadPackedString(55582))
                {
                    // The zoom value and playback position are saved before the dialog and
                    // restored after it, whatever the outcome. The position is then resynced from
                    // the track bar.
                    int textIndex = ZoomTrack.Value;
                    double currentTime = CatalogSource.currentPosition;
                    if (addObservationFromDialog())
                    {
                        int lB = SiteListBox.SelectedIndex;
                        PopulateObservationList(currentSurveyPath);
                        CopySelectedRowToDetails();
                        SiteListBox.SetSelected(lB, true);
                    }
                    ZoomTrack.Value = textIndex;
                    CatalogSource.currentPosition = currentTime;
                    SyncPositionFromTrackBar();
                }
                else if (extension == EmbeddedStrings.ReadPackedString(2977))
                {
                    // The picture path sets caldeRex's include flag on and its edit flag off, and
                    // saves the settings before the defect dialogs open.
                    caldeRex.ObsParamIncludePicture = true;
                    caldeRex.ObsParamEditPicture = false;
                    RenderSettings.SaveSettings();
                    if (AddDefectToPicture(currentSurveyPath + EmbeddedStrings.ReadPackedString(27) + SiteListBox.SelectedItem.ToString()))
                    {
                        int lB = SiteListBox.SelectedIndex;
                        LoadImageFile(currentSurveyPath + EmbeddedStrings.ReadPackedString(27) + SiteListBox.SelectedItem.ToString());
                        PopulateObservationList(currentSurveyPath);
                        CopySelectedRowToDetails();
                        SiteListBox.SetSelected(lB, true);
                    }


                }


            }
            else
            {
                int lB = SiteListBox.SelectedIndex;
                AddDefectToSite();
                PopulateObservationList(currentSurveyPath);
                CopySelectedRowToDetails();
                // With nothing selected the index is normally negative, so the selection is
                // restored only when it is a valid index.
                if (lB >= 0)
                {
                    SiteListBox.SetSelected(lB, true);
                }
            }
        }

        /// <summary>
        /// Returns true only when both the defect code dialog and the parameter dialog are
        /// confirmed with OK. The chosen code is taken from caldeRex after the first dialog
        /// closes.
        /// </summary>
        bool AddDefectToPicture(string s)
        {
            bool legacyEditPict = false;


            DefectCodesXML LCode = new DefectCodesXML(true, string.Empty, currentLabelText);
            if (LCode.ShowDialog(this) == DialogResult.OK)
            {
                string legacyDefect = caldeRex.DefectCode;
                string legacyTitle = caldeRex.DefectCodeDescription;

                SewerCode D = sewerCodes.Find(M => M.Code == legacyDefect);
                // The parameter form gets the full picture path, so the new observation is tied to
                // that image. LoadObservationRows adds its result to the grid.
                SewerParameterInput ParServForm = new SewerParameterInput(legacyDefect, legacyTitle, ElementGrid, s, currentLabelText);//Load parameter Inputs here!
                if (ParServForm.ShowDialog() == DialogResult.OK)
                {
                    LoadObservationRows(ParServForm.ObservationResult);
                    legacyEditPict = true;
                }
            }
            return legacyEditPict;
        }

      

        /// <summary>
        /// Works like AddDefectToPicture but builds the parameter form from currentSurveyPath with
        /// no picture. It returns true only when both dialogs end with OK.
        /// </summary>
        bool AddDefectToSite()
        {
            bool newSketch = false;


            DefectCodesXML LCode = new DefectCodesXML(true, string.Empty, currentLabelText);
            if (LCode.ShowDialog(this) == DialogResult.OK)
            {
                string legacyDefect = caldeRex.DefectCode;
                string legacyTitle = caldeRex.DefectCodeDescription;

                SewerCode D = sewerCodes.Find(M => M.Code == legacyDefect);
                SewerParameterInput ParServForm = new SewerParameterInput(legacyDefect, legacyTitle, currentSurveyPath, ElementGrid, currentLabelText);//Load parameter Inputs here!
                if (ParServForm.ShowDialog() == DialogResult.OK)
                {
                    LoadObservationRows(ParServForm.ObservationResult);
                    newSketch = true;
                }
            }
            return newSketch;
        }

        /// <summary>
        /// Clears the grid selection in two steps. A single selected cell is deselected through
        /// CurrentCell. If any rows are still selected, the row holding the first selected cell is
        /// deselected.
        /// </summary>
        private void OnClearSelectionClick(object sender, EventArgs e)
        {
            if (observationGrid.SelectedCells.Count == 1)
            {
                observationGrid.CurrentCell.Selected = false;
            }
            if (observationGrid.SelectedRows.Count > 0)
            {
                observationGrid.Rows[observationGrid.SelectedCells[0].RowIndex].Selected = false;
            }
        }
    }
}
