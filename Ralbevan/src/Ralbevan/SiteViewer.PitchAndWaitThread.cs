/*
 * Holds the layout switching, grid click handling and background-worker plumbing for the site
 * viewer form. SetViewMode picks which of three panels sits on top, and the grid handlers use it
 * after loading a survey or changing chart options. Clicks in the survey grid load a survey into
 * the detail views, switch tabs, or toggle an include flag that is saved through xmlUtilities.
 * Clicks in the detail grid move the zoomed row or toggle a flag that is saved at once. The wait
 * thread needs InitWaitThread first, which creates the two events and the dialog. StartWaitThread
 * then runs ObsUpdateWorker on a new thread while the modal WaitDialog blocks the UI thread until
 * CloseWaitForm closes it.
 */
using DirectShowLib;
using MSXML2;
using Support;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace Ralbevan
{
    public partial class SiteViewer : Form
    {
        /// <summary>
        /// Each mode differs only in z-order: the chosen panel is brought to the front and the
        /// other two are sent back. The three status labels show only in Above. Any other enum
        /// value leaves the layout unchanged.
        /// </summary>
        private void SetViewMode(ViewMode2 mode)
        {
            switch (mode)
            {
                case ViewMode2.Hidden:
                    // Hidden is the only mode that clears the logo image here.
                    LogoBox.BackgroundImage = null;
                    SidePanel.SendToBack();
                    DetailPanel.SendToBack();
                    FooterPanel.BringToFront();
                    StatusLabelLeft.Visible = false;
                    StatusLabelCenter.Visible = false;
                    StatusLabelRight.Visible = false;
                    break;
                case ViewMode2.Below:
                    DetailPanel.SendToBack();
                    FooterPanel.SendToBack();
                    SidePanel.BringToFront();
                    StatusLabelLeft.Visible = false;
                    StatusLabelCenter.Visible = false;
                    StatusLabelRight.Visible = false;
                    break;
                case ViewMode2.Above:
                    FooterPanel.SendToBack();
                    SidePanel.SendToBack();
                    DetailPanel.BringToFront();
                    StatusLabelLeft.Visible = true;
                    StatusLabelCenter.Visible = true;
                    StatusLabelRight.Visible = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Tab index 2 brings ChartHost forward and shows ResultButton and ResultGrid. Every other
        /// tab sends ChartHost back and hides both.
        /// </summary>
        private void UpdatePitchPanel(object sender, EventArgs e)
        {
            if (mainTabs.SelectedIndex == 2)
            {
                ChartHost.BringToFront();
                ResultButton.Visible = true;
                ResultGrid.Visible = true;
            }
            else
            {
                ChartHost.SendToBack();
                ResultButton.Visible = false;
                ResultGrid.Visible = false;
            }
        }

        /// <summary>
        /// Only the header cell of column 2 is drawn here; row index -1 is the header row. The icon
        /// is drawn as a square whose side is CellBounds.Height - 3, offset 3 px right and 1 px
        /// down. For example, a 23 px header gives a 20x20 icon at (x+3, y+1). Setting Handled
        /// stops the grid's own header painting, so no header text appears in that cell.
        /// </summary>
        private void DrawPitchIcon(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.ColumnIndex == 2)
            {
                if (e.RowIndex == -1)
                {
                    Image img = caldeRex.GetIcon(caldeRex.StartupPath + EmbeddedStrings.ReadPackedString(65462));
                    // The false argument paints the background without the selection colour.
                    e.PaintBackground(e.ClipBounds, false);

                    Point pt = e.CellBounds.Location;

                    pt.X += 1;
                    pt.Y += 1;
                    Rectangle rect = new Rectangle(pt.X + 2, pt.Y, e.CellBounds.Height - 3, e.CellBounds.Height - 3);
                    e.Graphics.DrawImage(img, rect);
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Header clicks (row -1) are ignored. Any click on a data row disables editButton before
        /// the column is checked.
        /// </summary>
        private void OnPitchGridCellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                editButton.Enabled = false;
                switch ((PitchColumn)e.ColumnIndex)
                {
                    case PitchColumn.Flat:
                    case PitchColumn.Gentle:
                        // The selection moves only when the clicked row differs from ZoomLevel.
                        // After SelectRow, the current cell is set to the first column of row
                        // ZoomLevel.
                        if (e.RowIndex >= 0 && ZoomLevel != e.RowIndex)
                        {
                            SelectRow(e.RowIndex);
                            DetailGrid.CurrentCell = DetailGrid.Rows[ZoomLevel].Cells[0];
                            break;
                        }
                        break;
                    case PitchColumn.Steep:
                        // The flag toggles by comparing the cell text with "True". Any other text,
                        // including "False", makes the cell true.
                        if (DetailGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString() == bool.TrueString)
                        {
                            DetailGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = false;
                        }
                        else
                        {
                            DetailGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = true;
                        }
                        // The toggle is saved before the current cell is moved and the count is
                        // refreshed.
                        SaveGridRows();
                        // The clicked row is not the zoomed one, so the current cell goes back to
                        // the ZoomLevel row. The first displayed row is saved before this and
                        // restored afterwards, because setting CurrentCell can scroll the grid.
                        if (ZoomLevel != e.RowIndex)
                        {
                            int fdc7 = DetailGrid.FirstDisplayedCell.RowIndex;
                            DetailGrid.CurrentCell = DetailGrid[0, ZoomLevel];
                            DetailGrid.ClearSelection();
                            DetailGrid.FirstDisplayedCell = DetailGrid[0, fdc7];
                        }
                        RefreshPitchCount();
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// The node count for currentSurveyPath is written as text into column 6 of the survey
        /// grid's current row. The same value goes into ResultGrid row 0 only when the pitch
        /// profile is enabled. This needs surveyGrid to have a current row.
        /// </summary>
        private void RefreshPitchCount()
        {
            int val = CountXmlNodes(currentSurveyPath);

            surveyGrid.Rows[surveyGrid.CurrentRow.Index].Cells[6].Value = val.ToString();

            if (caldeRex.PitchProfileEnabled)
            {
                ResultGrid.Rows[0].Cells[6].Value = val.ToString();
            }
        }

        /// <summary>
        /// Button handler that regenerates the reports.
        /// </summary>
        private void OnRefreshClicked(object sender, EventArgs e)
        {
            GenerateReports();
        }

        /// <summary>
        /// The settings are applied again only when the dialog returns OK. The steps reload chart
        /// units, rebuild the combo text from a prefix plus ChartYAxisScale, redraw the images,
        /// apply the stored view mode and set the chart title.
        /// </summary>
        private void OpenChartOptions(object sender, EventArgs e)
        {
            ChartOptions chartOptions = new ChartOptions();
            if (chartOptions.ShowDialog() == DialogResult.OK)
            {
                LoadChartUnitsSetting();
                OptionsCombo.Text = EmbeddedStrings.ReadPackedString(52041) + caldeRex.ChartYAxisScale.ToString();
                SetImages(currentList, ViewMode, false);
                SetViewMode(caldeRex.ChartObservationSetting);
                chart.Titles[0].Text = caldeRex.ChartTitleText;
            }
        }

        /// <summary>
        /// Both events start unsignalled. The completion delegate wraps CloseWaitForm. If any step
        /// throws, the message is written to the console and later fields stay unset.
        /// </summary>
        private void InitWaitThread()
        {
            try
            {
                StopSignal = new ManualResetEvent(false);
                DoneSignal = new ManualResetEvent(false);
                mWaitThreadFinished = new WaitThreadFinished(CloseWaitForm);
                WaitDialog = new WaitThreadForm(mainTabs.TabPages[0].Text, ErrorText);
                WaitDialog.SetTaskName(EmbeddedStrings.ReadPackedString(66505));
            }
            catch (Exception ex)
            {
                Console.WriteLine(EmbeddedStrings.ReadPackedString(66514) + ex.Message);
            }
        }

        /// <summary>
        /// Both events are reset so signals left from an earlier run do not carry over. The thread
        /// must start before ShowDialog, because ShowDialog blocks this thread until the dialog is
        /// closed.
        /// </summary>
        private void StartWaitThread(bool blnModal)
        {
            try
            {
                bool eventStopThreadRes = StopSignal.Reset();
                bool waitThreadFinishedRes = DoneSignal.Reset();
                WorkerThread = new Thread(new ThreadStart(RunWorker));
                WorkerThread.Name = EmbeddedStrings.ReadPackedString(66577);
                WorkerThread.Start();
                DialogResult ddr = WaitDialog.ShowDialog();
            }
            catch (Exception ex)
            {
                Console.WriteLine(EmbeddedStrings.ReadPackedString(66624) + ex.Message);
            }
        }

        /// <summary>
        /// Public entry point that runs ObsUpdate and writes any exception message to the console
        /// instead of propagating it.
        /// </summary>
        public void DoObsUpdate()
        {
            try
            {
                ObsUpdate();
            }
            catch (Exception ex)
            {
                Console.WriteLine(EmbeddedStrings.ReadPackedString(66673) + ex.Message);
            }
        }

        /// <summary>
        /// Returns false when no worker thread has been created yet.
        /// </summary>
        private bool IsWorkerRunning()
        {
            if (WorkerThread != null)
            {
                return WorkerThread.IsAlive;
            }
            return false;
        }

        /// <summary>
        /// Thread entry point. The worker gets both events and this form. Exceptions are caught
        /// here because an unhandled exception on a worker thread ends the process.
        /// </summary>
        private void RunWorker()
        {
            try
            {
                ObsUpdateWorker activeWorker = new ObsUpdateWorker(StopSignal, DoneSignal, this);
                activeWorker.RunObsUpdate();
            }
            catch (Exception ex)
            {
                Console.WriteLine(EmbeddedStrings.ReadPackedString(66718) + ex.Message);
            }
        }

        /// <summary>
        /// Closing the dialog makes the ShowDialog call in StartWaitThread return.
        /// </summary>
        private void CloseWaitForm()
        {
            try
            {
            }
            finally
            {
                WaitDialog.Close();
            }
        }

        /// <summary>
        /// The survey grid handlers are attached to ResultGrid as well. Those handlers index
        /// surveyGrid and SurveyList with the row index from whichever grid raised the event.
        /// </summary>
        private void WirePitchGridEvents()
        {
            ResultGrid.RowHeadersWidth = 21;
            ResultGrid.CellClick += new DataGridViewCellEventHandler(OnSurveyGridCellClick);
            ResultGrid.CellContentClick += new DataGridViewCellEventHandler(OnSurveyGridContentClick);
            ResultGrid.CellDoubleClick += new DataGridViewCellEventHandler(OnSurveyGridCellDoubleClick);
            ResultGrid.CellFormatting += new DataGridViewCellFormattingEventHandler(OnCellFormatting);
            ResultGrid.CellPainting += new DataGridViewCellPaintingEventHandler(paintSurveyHeaderIcons);
        }

        /// <summary>
        /// SelectedRow is recorded for any data-row click, whatever the column.
        /// </summary>
        private void OnSurveyGridCellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                SelectedRow = e.RowIndex;
                editButton.Enabled = false;

                SurveyColumn column = (SurveyColumn)e.ColumnIndex;

                switch (column)
                {
                    case SurveyColumn.Zero:
                    case SurveyColumn.Level1:
                    case SurveyColumn.Level2:

                        // SewerCount holds the index of the loaded survey, so clicking the same
                        // row again does not reload it. A new row sets the path and clears the
                        // connection string and delete button. It then reloads the observation
                        // rows, list and file combo, reads the picture list, resets the
                        // connection, clears the logo, switches to the Below layout and loads the
                        // survey details.
                        if (SewerCount != e.RowIndex)
                        {
                            SewerCount = e.RowIndex;

                            currentSurveyPath = SurveyList[e.RowIndex].Path;
                            ConnectionString = string.Empty;
                            DeleteButton.Visible = false;
                            ReloadObservationRows();
                            PopulateObservationList(currentSurveyPath);
                            PopulateFileComboBox(FilterCombo, currentSurveyPath, EmbeddedStrings.ReadPackedString(2729), string.Empty);

                            List<string> plist = new List<string>();
                            int picCount = xmlUtilities.GetObservationPictureList(currentSurveyPath + EmbeddedStrings.ReadPackedString(12498), ref plist);

                            ResetConnection();
                            LogoBox.BackgroundImage = null;
                            SetViewMode(ViewMode2.Below);
                            editButton.Enabled = true;
                            LoadSurveyDetails(e.RowIndex);
                        }
                        break;
                    // The include checkbox toggles with the same "True" text comparison as the
                    // detail grid, and each new value is saved through SetSurveyInclude.
                    case SurveyColumn.Level7:
                        string surveyPath = SurveyList[e.RowIndex].Path;
                        if (surveyGrid.Rows.Count > 0)
                        {
                            if (surveyGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString() == bool.TrueString)
                            {
                                surveyGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = false;
                                if (caldeRex.PitchProfileEnabled)
                                {
                                    // With the pitch profile on, the new value is copied to
                                    // ResultGrid row 0 unless column 6 holds the packed marker
                                    // value.
                                    if (surveyGrid.Rows[e.RowIndex].Cells[6].Value.ToString() != EmbeddedStrings.ReadPackedString(52038))
                                    {
                                        ResultGrid.Rows[0].Cells[e.ColumnIndex].Value = false;
                                    }
                                }
                                xmlUtilities.SetSurveyInclude(surveyPath, false);
                            }
                            else
                            {
                                surveyGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = true;

                                if (caldeRex.PitchProfileEnabled)
                                {
                                    if (surveyGrid.Rows[e.RowIndex].Cells[6].Value.ToString() != EmbeddedStrings.ReadPackedString(52038))
                                    {
                                        ResultGrid.Rows[0].Cells[e.ColumnIndex].Value = true;
                                    }
                                }

                                xmlUtilities.SetSurveyInclude(surveyPath, true);
                            }
                        }
                        // When another survey is already loaded, the current cell goes back to
                        // that survey's row. The scroll position is kept with the same
                        // save-and-restore of the first displayed row.
                        if (SewerCount != e.RowIndex && SewerCount >= 0)
                        {
                            int fdc3 = surveyGrid.FirstDisplayedCell.RowIndex;
                            surveyGrid.CurrentCell = surveyGrid[0, SewerCount];
                            surveyGrid.ClearSelection();
                            surveyGrid.FirstDisplayedCell = surveyGrid[0, fdc3];
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        private void OnSurveyGridContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // This runs for every content click, including header clicks, because it comes before
            // the row check.
            UpdatedCheckedListBox();

            if (e.RowIndex >= 0)
            {
                SelectedRow = e.RowIndex;
                editButton.Enabled = false;
                SurveyColumn column = (SurveyColumn)e.ColumnIndex;
                switch (column)
                {
                    // Level3 and Level4 do the same thing: load the clicked survey's observations
                    // and details and switch to the chart tab. SewerCount is not changed here.
                    case SurveyColumn.Level3:
                        currentSurveyPath = SurveyList[e.RowIndex].Path;
                        ReloadObservationRows();
                        PopulateObservationList(currentSurveyPath);
                        mainTabs.SelectedTab = ChartTab;
                        bool chartTabFocus = mainTabs.Focus();
                        LoadSurveyDetails(e.RowIndex);
                        break;
                    case SurveyColumn.Level4:
                        currentSurveyPath = SurveyList[e.RowIndex].Path;
                        ReloadObservationRows();
                        PopulateObservationList(currentSurveyPath);
                        mainTabs.SelectedTab = ChartTab;
                        bool chartTabFocus2 = mainTabs.Focus();
                        LoadSurveyDetails(e.RowIndex);
                        break;
                    case SurveyColumn.Level5:
                        currentSurveyPath = SurveyList[e.RowIndex].Path;
                        ReloadObservationRows();
                        PopulateObservationList(currentSurveyPath);
                        // Level5 follows the same steps but switches to the map tab.
                        mainTabs.SelectedTab = MapTab;
                        bool mapTabFocus = mainTabs.Focus();
                        LoadSurveyDetails(e.RowIndex);
                        break;
                    case SurveyColumn.Zero:
                    case SurveyColumn.Level1:
                    case SurveyColumn.Level2:
                    case SurveyColumn.Level6:
                    case SurveyColumn.Level7:
                        // Only Level6 acts. It opens the survey and shows the report tab when its
                        // cell parses to a count above zero. Convert.ToInt32 throws on text that
                        // is not a number. The other listed columns do nothing.
                        if (column == SurveyColumn.Level6)
                        {
                            int j = Convert.ToInt32(surveyGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString());
                            if (j > 0)
                            {
                                OpenSurvey(e.RowIndex);
                                mainTabs.SelectedTab = ReportTab;
                                bool reportTabFocus = mainTabs.Focus();
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// The designer components are disposed only on an explicit dispose, not from the
        /// finalizer. The base form is disposed in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (Components != null)
                {
                    Components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
