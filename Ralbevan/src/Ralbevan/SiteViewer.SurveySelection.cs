/*
 * Drives survey selection in the site viewer form: it fills the file combo, opens a picked file,
 * edits or deletes a survey, reacts to clicks on the survey grid, and lays out the detail tabs.
 * Grid clicks set currentSurveyPath from SurveyList and then reload the observation rows, the
 * observation list, the file combo and the connection, in that order. SewerCount holds the grid
 * row that is currently loaded, and -1 means no row is loaded. ClearSurveyViews is the common
 * fallback when there is no survey to show. SetOverlayVisible shows or hides a centred info panel
 * over the views.
 */
namespace Ralbevan
{
    using DirectShowLib;
    using MSXML2;
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Runtime.Versioning;
    using System.Windows.Forms;
    using System.Windows.Forms.DataVisualization.Charting;
    using System.Collections.Generic;
    using Microsoft.Win32;
    using Support;

    public partial class SiteViewer : Form
    {
        /// <summary>
        /// Fills SortCombo with the survey folder's XML files that are not named in
        /// Logs\ObservationPicture.xml, after an empty first entry that stands for no selection.
        /// For example, with a.xml and b.xml in the folder and b.xml in the picture list, the items
        /// are "" and "a.xml". No separator is added before "Logs", so currentSurveyPath must end
        /// with a backslash here.
        /// </summary>
        private void PopulatePictureList()
        {
            List<string> lstPictures = new List<string>();
            int result = xmlUtilities.GetObservationPictureList(currentSurveyPath + "Logs\\ObservationPicture.xml", ref lstPictures);
            var di = new DirectoryInfo(currentSurveyPath);
            // GetFiles with only a pattern searches the top folder alone, so XML files inside Logs
            // are never offered.
            FileInfo[] fi = di.GetFiles("*.xml");
            SortCombo.Items.Clear();
            SortCombo.Items.Add(string.Empty);
            foreach (FileInfo fsfile in fi)
            {
                // string.Equals compares ordinally, so a picture entry that differs only in letter
                // case does not hide the file. Find returns null when nothing matches, and only
                // then is the file added.
                var picture = lstPictures.Find(delegate(string name) { return name.Equals(fsfile.Name); });
                if (picture == null)
                {
                    int idx = SortCombo.Items.Add(fsfile.Name);
                }
            }
            SortCombo.Text = string.Empty;
        }

        /// <summary>
        /// Opens the file picked in SortCombo from the survey folder and shows its path in
        /// the title bar. Nothing happens if the file is missing, including when the empty first
        /// entry is picked.
        /// </summary>
        private void OpenSelectedFile(object sender, EventArgs e)
        {
            // A backslash is added, as OnOpenSelectedVideoClick does for the same combo. Where
            // currentSurveyPath already ends with a separator, the path contains a doubled
            // backslash, which Windows file APIs accept.
            if (File.Exists(currentSurveyPath + "\\" + SortCombo.Text))
            {
                LoadImageFile(currentSurveyPath + "\\" + SortCombo.Text);
                this.Text = baseTitle + currentSurveyPath + "\\" + SortCombo.Text;
            }
        }

        /// <summary>
        /// Deletes the survey at currentSurveyPath after two confirmations: the prompt dialog, then
        /// a Yes/No box that shows the first three cells of the current grid row and defaults to
        /// No. The folder that is deleted is the last one loaded by a row click. It is not read
        /// from the current row.
        /// </summary>
        private void DeleteSelectedSurvey(object sender, EventArgs e)
        {
            if (surveyGrid.CurrentRow != null)
            {
                PromptDialogs prompt = new PromptDialogs();
                // Cancel leaves at once. Any other result goes on to the Yes/No box.
                if (prompt.ShowConfirmDialog(DomainName, QueryText, DatabaseName, TableName) == DialogResult.Cancel)
                {
                    return;
                }
                if (surveyGrid.CurrentRow.Index >= 0)
                {
                    if (MessageBox.Show(SubHeading + "Are you sure you want to delete " + surveyGrid.Rows[surveyGrid.CurrentRow.Index].Cells[0].Value + " /r/n Surveyed on " +
                                        surveyGrid.Rows[surveyGrid.CurrentRow.Index].Cells[1].Value + " /r/n Version " +
                                        surveyGrid.Rows[surveyGrid.CurrentRow.Index].Cells[2].Value + " /r/n From Repository ?" + DataFile,
                                                    FilePath, MessageBoxButtons.YesNo, MessageBoxIcon.Warning,
                                                    MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                    {
                        SiteSelector.DeleteSurvey(currentSurveyPath);
                        // The deleted survey no longer exists, so SurveyList and the grid rows are
                        // rebuilt from the site folder and currentSurveyPath falls back to the
                        // site path.
                        LoadSurveys(SiteSelector.GetSitePath);
                        PopulateSurveyRows();
                        currentSurveyPath = SiteSelector.GetSitePath;
                        if (SurveyList.Count == 0)
                        {
                            observationGrid.Rows.Clear();
                        }
                        SiteListBox.Items.Clear();
                        editButton.Enabled = false;
                        // When no survey rows remain, the site map image is removed and the first
                        // detail tab is selected.
                        if (surveyGrid.RowCount == 0)
                        {
                            if (File.Exists(currentSurveyPath + "\\Logs\\SiteMap.png"))
                            {
                                File.Delete(currentSurveyPath + "\\Logs\\SiteMap.png");
                            }
                            DetailTabs.SelectedIndex = 0;
                        }
                    }
                }
                // This runs whenever a current row existed and the prompt was not cancelled, even
                // if the Yes/No box was answered No.
                Disconnect();
                SetViewMode(ViewMode2.Hidden);
                if (SurveyList.Count == 0)
                {
                    ClearSurveyViews();
                }
            }
        }

        /// <summary>
        /// Columns Zero, Level1 and Level2 load the clicked survey. Level7 toggles whether the
        /// survey is included. Other columns only record SelectedRow and disable editButton, which
        /// becomes enabled again only when the load branch runs.
        /// </summary>
        private void OnSurveyGridCellClick2(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                SelectedRow = e.RowIndex;
                editButton.Enabled = false;
                SurveyColumn cell = (SurveyColumn)e.ColumnIndex;
                switch (cell)
                {
                    case SurveyColumn.Zero:
                    case SurveyColumn.Level1:
                    case SurveyColumn.Level2:
                        // Clicking the row that is already loaded does nothing, so a repeated
                        // click does not reload the views.
                        if (SewerCount != e.RowIndex)
                        {
                            SewerCount = e.RowIndex;
                            currentSurveyPath = SurveyList[e.RowIndex].Path;
                            ConnectionString = string.Empty;
                            DeleteButton.Visible = false;
                            // DeleteButton is shown when the survey has Logs/SiteView.xml or
                            // Logs/SurveyFS.xml. Each inner assignment runs only after its Exists
                            // check passed, so it sets true. Windows accepts the forward slashes.
                            if (File.Exists(currentSurveyPath + @"Logs/SiteView.xml"))
                            {
                                DeleteButton.Visible = File.Exists(currentSurveyPath + @"Logs/SiteView.xml");
                            }
                            else if (File.Exists(currentSurveyPath + @"Logs/SurveyFS.xml"))
                            {
                                DeleteButton.Visible = File.Exists(currentSurveyPath + @"Logs/SurveyFS.xml");
                            }
                            ReloadObservationRows();
                            PopulateObservationList(currentSurveyPath);
                            PopulateFileComboBox(FilterCombo, currentSurveyPath, "*.*", string.Empty);
                            List<string> lstPictures = new List<string>();
                            xmlUtilities.GetObservationPictureList(currentSurveyPath + "Logs\\ObservationPicture.xml", ref lstPictures);
                            ResetConnection();
                            LogoBox.BackgroundImage = null;
                            SetViewMode(ViewMode2.Below);
                            editButton.Enabled = true;
                            // Survey details are loaded last, after the lists and the connection
                            // for the new path are ready.
                            LoadSurveyDetails(e.RowIndex);
                        }
                        break;

                    case SurveyColumn.Level7:
                        string _pathHide = SurveyList[e.RowIndex].Path;
                        if (surveyGrid.Rows.Count > 0)
                        {
                            // The toggle reads the cell as a string. "True" becomes false, and any
                            // other value becomes true.
                            if (surveyGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString() == "True")
                            {
                                surveyGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = false;
                                if (caldeRex.PitchProfileEnabled)
                                {
                                    // With pitch profiles enabled, the same column of ResultGrid
                                    // row 0 mirrors the flag, except for surveys whose column 6
                                    // reads "TB".
                                    if (surveyGrid.Rows[e.RowIndex].Cells[6].Value.ToString() != "TB")
                                    {
                                        ResultGrid.Rows[0].Cells[e.ColumnIndex].Value = false;
                                    }
                                }
                                // The flag is stored per survey folder, so it persists beyond the
                                // grid.
                                xmlUtilities.SetSurveyInclude(_pathHide, false);
                            }
                            else
                            {
                                surveyGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = true;
                                if (caldeRex.PitchProfileEnabled)
                                {
                                    if (surveyGrid.Rows[e.RowIndex].Cells[6].Value.ToString() != "TB")
                                    {
                                        ResultGrid.Rows[0].Cells[e.ColumnIndex].Value = true;
                                    }
                                }
                                xmlUtilities.SetSurveyInclude(_pathHide, true);
                            }
                        }
                        // After toggling the checkbox on another row, the current cell returns to
                        // the loaded row. The scroll position is restored because setting
                        // CurrentCell can scroll the grid. Example: row 2 is loaded, row 9 is
                        // toggled, and row 5 is at the top; the current cell goes back to row 2
                        // and row 5 is shown at the top again.
                        if (SewerCount != e.RowIndex && SewerCount >= 0)
                        {
                            int iFirstdisplayedIndexMain = surveyGrid.FirstDisplayedCell.RowIndex;
                            surveyGrid.CurrentCell = surveyGrid[0, SewerCount];
                            surveyGrid.ClearSelection();
                            surveyGrid.FirstDisplayedCell = surveyGrid[0, iFirstdisplayedIndexMain];
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Prepares the first survey in SurveyList much like a row click, but it keeps the view
        /// hidden and skips ReloadObservationRows and LoadSurveyDetails. When the list is empty, it
        /// clears the views instead.
        /// </summary>
        private void SelectFirstSurvey(string sitePath)
        {
            if (SurveyList.Count > 0)
            {
                currentSurveyPath = SurveyList[0].Path;
                ConnectionString = string.Empty;
                DeleteButton.Visible = false;
                // This single combined check gives the same visibility as the if/else chain in the
                // click handler.
                if (File.Exists(currentSurveyPath + @"Logs/SiteView.xml") || File.Exists(currentSurveyPath + @"Logs/SurveyFS.xml"))
                {
                    DeleteButton.Visible = true;
                }
                PopulateObservationList(currentSurveyPath);
                PopulateFileComboBox(FilterCombo, currentSurveyPath, "*.*", string.Empty);
                List<string> lstPictures = new List<string>();
                xmlUtilities.GetObservationPictureList(currentSurveyPath + "Logs\\ObservationPicture.xml", ref lstPictures);
                ResetConnection();
                LogoBox.BackgroundImage = null;
                SetViewMode(ViewMode2.Hidden);
                editButton.Enabled = true;
                return;
            }
            ClearSurveyViews();
        }

        /// <summary>
        /// For columns Zero to Level2, opens the survey's SurveyInfo.xml in an EditXML dialog and
        /// then reloads everything, whatever the dialog result. SewerCount is not changed here.
        /// </summary>
        private void OnSurveyGridCellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                editButton.Enabled = false;
                SurveyColumn cell = (SurveyColumn)e.ColumnIndex;
                switch (cell)
                {
                    case SurveyColumn.Zero:
                    case SurveyColumn.Level1:
                    case SurveyColumn.Level2:
                        currentSurveyPath = (SurveyList[e.RowIndex]).Path;
                        EditXML surveyInfo = new EditXML((SurveyList[e.RowIndex]).Path + @"SurveyInfo.xml", "Survey Details", ImageFile, true);
                        DialogResult result = surveyInfo.ShowDialog();
                        // While the rows are rebuilt, currentSurveyPath points at the site. It is
                        // then taken again from SurveyList at the same row index, so if the
                        // rebuilt list is ordered differently, the survey now at that index is
                        // loaded.
                        LoadSurveys(SiteSelector.GetSitePath);
                        currentSurveyPath = SiteSelector.GetSitePath;
                        PopulateSurveyRows();
                        currentSurveyPath = (SurveyList[e.RowIndex]).Path;
                        ConnectionString = string.Empty;
                        ReloadObservationRows();
                        PopulateObservationList(currentSurveyPath);
                        PopulateFileComboBox(FilterCombo, currentSurveyPath, "*.*", string.Empty);
                        List<string> lstPictures = new List<string>();
                        xmlUtilities.GetObservationPictureList(currentSurveyPath + "Logs\\ObservationPicture.xml", ref lstPictures);
                        ResetConnection();
                        LogoBox.BackgroundImage = null;
                        SetViewMode(ViewMode2.Below);
                        editButton.Enabled = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Resets the title, matches the Pitch column to the pitch profile setting and removes
        /// ReportTab. It then works by detail tab: tab 2 fits the video window and shows its file
        /// name in the title, tab 0 fits SiteSelector, and tab 1 loads the selected site's surveys.
        /// </summary>
        private void UpdateTabLayout(object sender, EventArgs e)
        {
            this.Text = baseTitle;
            surveyGrid.Columns["Pitch"].Visible = caldeRex.PitchProfileEnabled;
            mainTabs.TabPages.Remove(ReportTab);
            if (caldeRex.PitchProfileEnabled)
            {
                // The chart host is visible only on tab 1, and only with pitch profiles enabled.
                if (DetailTabs.SelectedIndex == 1)
                {
                    ChartHost.Visible = true;
                }
                else
                {
                    ChartHost.Visible = false;
                }
            }
            else
            {
                ChartHost.Visible = false;
            }

            // The overlay and all three status labels are hidden on both branches. Only tab 2 also
            // resizes the video window and changes the title.
            if (DetailTabs.SelectedIndex == 2)
            {
                SetOverlayVisible(false);
                MainWindow.Size = DetailTabs.TabPages[2].Size;
                MainWindow.SetVideoAspect();
                if (MainWindow.Mfilename == string.Empty)
                {
                    this.Text = baseTitle;
                }
                else
                {
                    this.Text = baseTitle + MainWindow.Mfilename;
                }
                StatusLabelCenter.Visible = false;
                StatusLabelRight.Visible = false;
                StatusLabelLeft.Visible = false;
            }
            else
            {
                SetOverlayVisible(false);
                StatusLabelCenter.Visible = false;
                StatusLabelRight.Visible = false;
                StatusLabelLeft.Visible = false;
            }
            if (DetailTabs.SelectedIndex == 0)
            {
                DetailTabs.SelectedIndex = 0;
                SiteSelector.Size = DetailTabs.TabPages[0].Size;
            }
            if (DetailTabs.SelectedIndex == 1)
            {
                previewPanel.Size = ButtonSize;
                DetailPanel.Size = IconSize;
                IsBusy = false;
                SetViewMode(ViewMode2.Hidden);

                // With no site name, or a site without surveys, the views are cleared and the
                // overlay is shown in their place.
                if (SiteSelector.GetSiteName != string.Empty)
                {
                    if (SiteSelector.getSiteSurveyCount > 0)
                    {
                        // The site XML is normalised before the survey controls are enabled.
                        xmlUtilities.NormaliseXML(SiteSelector.GetSiteName);
                        mainTabs.Enabled = true;
                        PasteButton.Enabled = true;
                        CutButton.Enabled = true;
                        CopyButton.Enabled = true;
                        editButton.Enabled = true;
                        mainTabs.Enabled = true;
                        DetailTabs.TabPages[1].Text = SiteSelector.GetClientName + "_" + SiteSelector.GetSiteName;
                        DeleteButton.Enabled = true;
                        // With no survey named, the current row is deselected and SewerCount is
                        // set to -1. The next click on any row, including that one, then passes
                        // the SewerCount check and loads it.
                        if (string.IsNullOrEmpty(SiteSelector.GetSurveyName))
                        {
                            if (surveyGrid.CurrentRow != null)
                            {
                                SewerCount = surveyGrid.CurrentRow.Index;
                                surveyGrid.Rows[SewerCount].Selected = false;
                                editButton.Enabled = true;
                                SewerCount = -1;
                            }
                        }
                        else
                        {
                            if (surveyGrid.CurrentRow != null)
                            {
                                SewerCount = surveyGrid.CurrentRow.Index;
                            }
                            int existIndex;
                            // If no survey matches GetSurveyPath, existIndex ends at
                            // SurveyList.Count. The calls below are then skipped.
                            for (existIndex = 0; existIndex < SurveyList.Count; existIndex++)
                            {
                                SiteViewer.SiteSurvey survey1 = SurveyList[existIndex];
                                if (survey1.Path == SiteSelector.GetSurveyPath)
                                {
                                    break;
                                }

                            }
                            if (existIndex < SurveyList.Count)
                            {
                                // The survey is opened before the grid is moved. CurrentCell is
                                // set before ClearSelection because setting it selects that cell,
                                // and then only the matching row is selected.
                                OpenSurvey(existIndex);
                                surveyGrid.CurrentCell = surveyGrid[0, existIndex];
                                surveyGrid.FirstDisplayedScrollingRowIndex = existIndex;
                                surveyGrid.ClearSelection();
                                surveyGrid.Rows[existIndex].Selected = true;
                            }
                            editButton.Enabled = true;
                        }
                        this.Invalidate();
                    }
                    else
                    {
                        SetOverlayVisible(true);
                        ClearSurveyViews();
                        this.Invalidate();
                    }
                }
                else
                {
                    ClearSurveyViews();
                    this.Invalidate();
                    SetOverlayVisible(true);
                }

            }
        }

        /// <summary>
        /// Centres the overlay first, then shows or hides GridPanel and InfoLabel together.
        /// InfoLabel is brought to the front in both branches, and the form is repainted
        /// afterwards.
        /// </summary>
        private void SetOverlayVisible(bool bEnable)
        {
            CenterOverlay();
            if (bEnable)
            {
                GridPanel.Visible = true;
                GridPanel.BringToFront();
                InfoLabel.Visible = true;
                InfoLabel.BringToFront();
            }
            else
            {
                GridPanel.Visible = false;
                GridPanel.SendToBack();
                InfoLabel.Visible = false;
                InfoLabel.BringToFront();
            }
            this.Invalidate();
        }

        /// <summary>
        /// GridPanel takes InfoLabel's size. Only InfoLabel is moved: it is centred across the form
        /// and placed 1.5 panel heights above the form's middle, with integer division. Example: a
        /// 800x600 form and a 200x40 label give x = 400 - 100 = 300 and y = 300 - 60 = 240.
        /// </summary>
        private void CenterOverlay()
        {
            GridPanel.Size = InfoLabel.Size;
            InfoLabel.Location = new Point(0, 0);
            int x = (this.Width / 2) - (GridPanel.Width / 2);
            int y = (this.Height / 2) - ((int)(GridPanel.Height * 1.5));
            InfoLabel.Location = new Point(x, y);
        }

        /// <summary>
        /// Disables the edit buttons and mainTabs, then empties the grids, the combos and the list
        /// box. SurveyList is left as it is, and DeleteButton is disabled but stays visible.
        /// </summary>
        private void ClearSurveyViews()
        {
            PasteButton.Enabled = false;
            CutButton.Enabled = false;
            CopyButton.Enabled = false;
            editButton.Enabled = false;
            mainTabs.Enabled = false;
            surveyGrid.Rows.Clear();
            observationGrid.Rows.Clear();
            FilterCombo.Items.Clear();
            SortCombo.Items.Clear();
            SiteListBox.Items.Clear();
            DeleteButton.Enabled = false;
        }
    }
}
