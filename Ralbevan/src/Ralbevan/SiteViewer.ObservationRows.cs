/*
 * Fills and refreshes the observation grid, media file list and file pickers for the current
 * survey folder, and drives the playback source's start, polling and shutdown. LoadObservationRows
 * and ReloadObservationRows both normalise and sort Survey.XML, read it into the shared
 * ElementList and ElementGrid fields, and turn each observation into one grid row.
 * LoadObservationRows then selects the observation that matches the passed elements, while
 * ReloadObservationRows only clears the selection. StartWorker opens CatalogSource and starts
 * RefreshTimer in the ByHeight view state. PollWorkerState switches that state to ByDistance on
 * its first pass. ShutdownBackgroundWork disposes CatalogSource and sets it to null, and the null
 * checks elsewhere then skip it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Timers;
using System.Windows.Forms;
using static Ralbevan.Sewer;
using static Ralbevan.XMLutilities;

namespace Ralbevan
{
    public partial class SiteViewer : Form
    {
        /// <summary>
        /// Counts the .jpg files directly in the given folder. Any exception, such as a missing
        /// folder, yields 0 rather than propagating.
        /// </summary>
        private int CountImageFiles(string dbfilename)
        {
            try
            {
                DirectoryInfo PictureFileDir = new DirectoryInfo(dbfilename);
                List<string> ListOfSiteInspPics = new List<string>();
                JobFileHelper.GetObservationPictureList(currentSurveyPath + "Survey.XML", ref ListOfSiteInspPics);
                System.IO.FileInfo[] PictureFileInfo = PictureFileDir.GetFiles("*.jpg");
                return PictureFileInfo.Length;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Lists every .wmv and then every .jpg file in the folder in SiteListBox. A file is black
        /// when some path in Survey.XML contains its name, and red when none does.
        /// </summary>
        private void PopulateObservationList(string dbfilename)
        {
            DirectoryInfo PictureFileDir = new DirectoryInfo(dbfilename);
            List<string> ListOfSiteInspPics = new List<string>();
            int pictureCountInObservations = JobFileHelper.GetObservationPictureList(currentSurveyPath + "Survey.XML", ref ListOfSiteInspPics);
            List<string> ListOfSiteInspVideos = new List<string>();
            int videoCountInObservations = JobFileHelper.GetObservationVideoList(currentSurveyPath + "Survey.XML", ref ListOfSiteInspVideos);
            System.IO.FileInfo[] VideoFileInfo = PictureFileDir.GetFiles("*.wmv");
            FileInfo[] PictureFileInfo = PictureFileDir.GetFiles("*.jpg");
            SiteListBox.Items.Clear();
            string tobefound;
            List<string> ListOfObservationPictures = ListOfSiteInspVideos;
            foreach (FileInfo F in VideoFileInfo)
            {
                // The match is a substring test, not an exact comparison. For example, "a.jpg"
                // matches the entries "pics\a.jpg" and "xa.jpg" alike.
                tobefound = ListOfObservationPictures.Find(s => s.Contains(F.Name));
                if (tobefound == null)
                {
                    int a = SiteListBox.Items.Add(new ListBoxItem(F.Name, Color.Red));
                }
                else
                {
                    int a = SiteListBox.Items.Add(new ListBoxItem(F.Name, Color.Black));
                }
            }
            ListOfObservationPictures = ListOfSiteInspPics;
            foreach (FileInfo F in PictureFileInfo)
            {
                tobefound = ListOfObservationPictures.Find(s => s.Contains(F.Name));
                if (tobefound == null)
                {
                    int a = SiteListBox.Items.Add(new ListBoxItem(F.Name, Color.Red));
                }
                else
                {
                    int a = SiteListBox.Items.Add(new ListBoxItem(F.Name, Color.Black));
                }
            }
            // The picture list is rebuilt only after SiteListBox is filled, so it runs against the
            // new contents.
            this.PopulatePictureList();

        }

        /// <summary>
        /// Fills a toolbar combo with the file names in the folder that match the pattern. The
        /// passed selected value is always item 0 and the shown text, so it is listed twice when it
        /// is also one of the files.
        /// </summary>
        private void PopulateFileComboBox(System.Windows.Forms.ToolStripComboBox cb, string dbfilename, string suffix, string selected)
        {
            DirectoryInfo PictureFileDir = new DirectoryInfo(dbfilename);
            System.IO.FileInfo[] PictureFileInfo = PictureFileDir.GetFiles(suffix);
            cb.Items.Clear();
            cb.Items.Add(selected);
            foreach (FileInfo F in PictureFileInfo)
            {
                int a = cb.Items.Add(F.Name);
            }
            cb.Text = selected;
            this.Invalidate();
        }

        /// <summary>
        /// Returns how many files in the folder match the given name or pattern. Any exception
        /// makes the result 0.
        /// </summary>
        private int CountMatchingFiles(string dbfilename, string CCTVXMLDataFileName)
        {
            try
            {
                DirectoryInfo PictureFileDir = new DirectoryInfo(dbfilename);
                System.IO.FileInfo[] CCTVXMLFileInfo = PictureFileDir.GetFiles(CCTVXMLDataFileName);
                string NextS_1Filename = AppSettings.GetNextFileNumberString(dbfilename);

                return CCTVXMLFileInfo.Length;

            }

            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Offers the survey's files that match "?_SDETAIL.XML" in FilterCombo. The "?" stands for
        /// exactly one character, so "A_SDETAIL.XML" matches and "AB_SDETAIL.XML" does not. Nothing
        /// happens when no survey path is set or no file matches.
        /// </summary>
        private void FillFileSelector()
        {
            if (currentSurveyPath != string.Empty)
            {
                DirectoryInfo root = new DirectoryInfo(currentSurveyPath);
                System.IO.FileInfo[] Files = root.GetFiles("?_SDETAIL.XML");
                if (Files.Length > 0)
                {
                    // With a single file, the name is appended without clearing the combo, and
                    // index 0 is selected.
                    if (Files.Length == 1)
                    {
                        int a = FilterCombo.Items.Add(Files[0].Name);
                        FilterCombo.SelectedIndex = 0;
                    }
                    else
                    {
                        // With several files, the combo is rebuilt, and the entry whose name
                        // equals the file name of ConnectionString is selected. If no name
                        // matches, the selection is left as the clear set it.
                        FilterCombo.Items.Clear();
                        foreach (FileInfo F in Files)
                        {
                            int a = FilterCombo.Items.Add(F.Name);
                            if (F.Name == Path.GetFileName(ConnectionString))
                            {
                                FilterCombo.SelectedIndex = FilterCombo.Items.Count - 1;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds observationGrid from Survey.XML and then selects, focuses and scrolls to the row
        /// that FindObservation reports for OuterStable. Each grid row is one observation. Its
        /// columns are blank (grade colour), record number, code, parameters, description, photo,
        /// video, grade and the encryption flag.
        /// </summary>
        private void LoadObservationRows(List<RDXMLElement> OuterStable)
        {
            // The asset number from the survey becomes the status label. An empty value falls back
            // to the defect code template.
            currentLabelText = JobFileHelper.GetSurveyField(currentSurveyPath, "SN_NWC_Asset_No").ToString();
            if (string.IsNullOrEmpty(currentLabelText))
            {
                statusLabel.Text = AppSettings.DefectCodeTemplate;
                currentLabelText = AppSettings.DefectCodeTemplate;
            }
            DefectCodeLookup.UpdateS_1TitleDisplay(currentLabelText);
            List<Sewer.SewerSchema> SSL = SewerSchemaHelper.GetSchemaList();
            statusLabel.Text = currentLabelText;
            // The label is only ever turned green here. When the texts differ, the existing colour
            // is left unchanged.
            if (WarningText == currentLabelText)   // is this the same label name as the asset
            {
                statusLabel.ForeColor = System.Drawing.Color.Green;
            }
            RefreshDefectCodeStatus();
            bool encrypted = false;
            ElementList = new List<RDXMLElement>();
            List<RDXMLElement> Info = new List<RDXMLElement>();
            // Without the survey folder, the method returns silently and leaves the grid
            // untouched. A folder without Survey.XML shows a message instead.
            if (Directory.Exists(currentSurveyPath) == false)
            {
                return;
            }
            string ObservationFILEpath = currentSurveyPath + "Survey.XML";
            if (File.Exists(currentSurveyPath + "Survey.XML") == false)
            {
                MessageBox.Show(SiteCode, ObservationNote, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            JobFileHelper.NormaliseXML(ObservationFILEpath);
            JobFileHelper.SortObservations(ObservationFILEpath);
            int selectedLine = JobFileHelper.FindObservation(ObservationFILEpath, OuterStable);
            JobFileHelper.GetFileUserFormatInfo(ObservationFILEpath, ref ElementList);
            // The grid holds one row per observation and one column per element from the user
            // format info. With zero observations, GetUpperBound(0) is -1 and the row loop adds no
            // rows.
            ElementGrid = new RDXMLElement[JobFileHelper.GetObservationCount(ObservationFILEpath), ElementList.Count];
            JobFileHelper.GetFileObservationData(ObservationFILEpath, ElementList, ref ElementGrid, false);
            JobFileHelper.GetFileDataInfo(ObservationFILEpath, ref Info);
            // These values are declared outside the row loop, so they carry over between rows. If
            // an element is absent from a row, that row repeats the previous row's value, and
            // colour does the same when a grade is numeric but outside 0 to 5.
            string PNT = string.Empty;
            string SECTION = string.Empty;
            string ITEM = string.Empty;
            string PHO = string.Empty;
            string VIDEO = string.Empty;
            string longDesc = string.Empty;
            string Grade = string.Empty;
            // A colour of -1 is 0xFFFFFFFF, which Color.FromArgb reads as opaque white.
            int colour = -1; //-1 means not set
            this.observationGrid.Rows.Clear();
            for (int rowCount = 0; rowCount <= ElementGrid.GetUpperBound(0); rowCount++)
            {
                // The encryption flag is the only value reset on each row.
                encrypted = false;
                for (int columnCount = 0; columnCount < ElementList.Count; columnCount++)
                {
                    RDXMLElement rdx = ElementGrid[rowCount, columnCount];
                    if (rdx.Name == "GRADE")
                    {
                        Grade = rdx.Value;
                        if (Grade != String.Empty)
                        {
                            try
                            {
                                int gradeval = System.Convert.ToInt32(Grade);
                                // Only grades 0 to 5 get a configured colour. For example, "3"
                                // looks up GetGradeColourValue(3), while "7" keeps whatever colour
                                // was already set.
                                if ((gradeval >= 0) && (gradeval < 6))
                                {
                                    colour = AppSettings.GetGradeColourValue(gradeval);
                                }
                            }
                            catch //if the conversion does not work then it is not numeric representing a grade
                            {
                                // A grade that Convert.ToInt32 rejects, such as "A", is shown on
                                // white.
                                Color cw;  //Show grade as white.
                                cw = Color.White;
                                colour = cw.ToArgb();
                            }
                        }
                        else
                        {
                            Color cw;  //Show blank grade as white.
                            cw = Color.White;
                            colour = cw.ToArgb();
                        }
                    }

                    if (rdx.Name == "OBSERVATION PARAMETERS")
                    {
                        ITEM = rdx.Value;
                    }
                    if (rdx.Name == "RECORD NUMBER")
                    {
                        PNT = rdx.Value;
                    }
                    if (rdx.Name == "OBSERVATION")
                    {
                        SECTION = rdx.Value;
                        if (SECTION != string.Empty)
                        {
                            // SplitParameters returns the observation code in element 0 and any
                            // parameters after it. The code alone drives the description lookup.
                            string[] strParameters = SewerSchemaHelper.SplitParameters(ObservationFILEpath, SECTION, rowCount);
                            SECTION = strParameters[0];
                            // For the code "M800P", the raw value is kept in the code column and
                            // the description becomes SegmentCode.
                            if (SECTION == "M800P")
                            {
                                SECTION = rdx.Value;
                                longDesc = SegmentCode;
                            }
                            else
                            {
                                string strAux = DefectCodeLookup.GetSchemaDescByCode(strParameters[0]);
                                if (strAux != null)
                                {
                                    longDesc = strAux;
                                    // With parameters present, the description is rebuilt from the
                                    // schema text and the parameters. Otherwise, the plain schema
                                    // description is used.
                                    if (strParameters.Length > 1)
                                    {
                                        longDesc = DefectCodeLookup.BuildOBSDescription(strAux, strParameters);
                                    }
                                }
                                else
                                {
                                    // An unknown code gives an empty description while the code
                                    // itself stays visible.
                                    longDesc = string.Empty;
                                }
                            }
                        }
                        else
                        {
                            SECTION = string.Empty;
                            longDesc = string.Empty;
                        }
                    }
                    if (rdx.Name == "SITEINSPPHOTOFILEPATH1")
                    {
                        // A photo path is shown only if the file exists under the survey folder. A
                        // missing file blanks the column.
                        if (File.Exists(currentSurveyPath + "\\" + rdx.Value))
                        {
                            PHO = rdx.Value;
                        }
                        else
                        {
                            PHO = string.Empty;
                        }
                    }

                    if (rdx.Name == "SITEINSPMPG4FILEPATH1")
                    {
                        // Video paths follow the same rule: a missing file shows as an empty cell.
                        if (File.Exists(currentSurveyPath + "\\" + rdx.Value))
                        {
                            VIDEO = rdx.Value;
                        }
                        else
                        {
                            VIDEO = string.Empty;
                        }
                    }
                    if (rdx.Name == "ENCRYPTION TO M800P MCMS FORMAT (ON/OFF)")
                    {
                        // An empty value or "0" sets the flag to true, and any other value sets it
                        // to false. It is shown as "True" or "False" in the last column.
                        if ((rdx.Value == "") || (rdx.Value == "0"))
                        {
                            encrypted = true;
                        }
                        else
                        {
                            encrypted = false;
                        }
                    }
                }

                string[] row = new string[] { string.Empty, PNT, SECTION, ITEM, longDesc, PHO, VIDEO, Grade, encrypted.ToString() };
                int index = this.observationGrid.Rows.Add(row);
                DataGridViewCellStyle style1 = new DataGridViewCellStyle();
                style1.BackColor = Color.FromArgb(colour);
                // The text colour is the bitwise inverse of the background. For white (-1), ~(-1)
                // is 0, which gives all four ARGB bytes zero.
                int inverse_c = ~colour;
                style1.ForeColor = Color.FromArgb(inverse_c);
                // Only the first cell of the row gets the grade colouring. The cell is reached
                // through the last row, which is the one just added.
                DataGridViewCell cgv = this.observationGrid.Rows[this.observationGrid.Rows.Count - 1].Cells[0];
                cgv.Style = style1;
            }
            // Existing selections are cleared first, so that only the found observation ends up
            // selected.
            this.ClearGridSelection();
            this.observationGrid.CurrentCell = this.observationGrid.Rows[selectedLine].Cells[7];
            this.observationGrid.Rows[selectedLine].Selected = true;
            this.observationGrid.FirstDisplayedScrollingRowIndex = selectedLine;
        }

        /// <summary>
        /// Rebuilds observationGrid from Survey.XML in the same way as LoadObservationRows. It does
        /// not look up or move to a particular observation, so the view ends with nothing selected.
        /// </summary>
        private void ReloadObservationRows()
        {
            currentLabelText = JobFileHelper.GetSurveyField(currentSurveyPath, "SN_NWC_Asset_No").ToString();
            if (string.IsNullOrEmpty(currentLabelText))
            {
                statusLabel.Text = AppSettings.DefectCodeTemplate;
                currentLabelText = AppSettings.DefectCodeTemplate;
            }
            DefectCodeLookup.UpdateS_1TitleDisplay(currentLabelText);
            List<Sewer.SewerSchema> SSL = SewerSchemaHelper.GetSchemaList();
            statusLabel.Text = currentLabelText;
            if (WarningText == currentLabelText)   // is this the same label name as the asset
            {
                statusLabel.ForeColor = System.Drawing.Color.Green;
            }
            RefreshDefectCodeStatus();
            bool encrypted = false;
            ElementList = new List<RDXMLElement>();
            List<RDXMLElement> Info = new List<RDXMLElement>();
            if (Directory.Exists(currentSurveyPath) == false)
            {
                return;
            }
            string observationFilePath = currentSurveyPath + "Survey.XML";
            if (File.Exists(currentSurveyPath + "Survey.XML") == false)
            {
                DialogResult d = MessageBox.Show(SiteCode, ObservationNote, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            JobFileHelper.NormaliseXML(observationFilePath);
            JobFileHelper.SortObservations(observationFilePath);
            JobFileHelper.GetFileUserFormatInfo(observationFilePath, ref ElementList);
            ElementGrid = new RDXMLElement[JobFileHelper.GetObservationCount(observationFilePath), ElementList.Count];
            JobFileHelper.GetFileObservationData(observationFilePath, ElementList, ref ElementGrid, false);
            JobFileHelper.GetFileDataInfo(observationFilePath, ref Info);
            string PNT = string.Empty;
            string SECTION = string.Empty;
            string ITEM = string.Empty;
            string PHO = string.Empty;
            string VIDEO = string.Empty;
            string longDesc = string.Empty;
            string Grade = string.Empty;
            int colour = -1; //-1 means not set

            this.observationGrid.Rows.Clear();
            for (int rowCount = 0; rowCount <= ElementGrid.GetUpperBound(0); rowCount++)
            {
                // The encryption flag starts as false on each row, and every other value keeps the
                // previous row's value unless this row sets it.
                encrypted = false;
                for (int columnCount = 0; columnCount < ElementList.Count; columnCount++)
                {
                    RDXMLElement rdx = ElementGrid[rowCount, columnCount];
                    // Numeric grades from 0 to 5 pick a configured colour. Empty or non-numeric
                    // grades use white, and other numbers keep the earlier colour.
                    if (rdx.Name == "GRADE")
                    {
                        Grade = rdx.Value;
                        if (Grade != String.Empty)
                        {
                            try
                            {
                                int gradeval = System.Convert.ToInt32(Grade);
                                if ((gradeval >= 0) && (gradeval < 6))
                                {
                                    colour = AppSettings.GetGradeColourValue(gradeval);
                                }
                            }
                            catch //if the conversion does not work then it is not numeric representing a grade
                            {
                                Color cw;  //Show grade as white.
                                cw = Color.White;
                                colour = cw.ToArgb();
                            }
                        }
                        else
                        {
                            Color cw;  //Show blank grade as white.
                            cw = Color.White;
                            colour = cw.ToArgb();
                        }
                    }

                    if (rdx.Name == "OBSERVATION PARAMETERS")
                    {
                        ITEM = rdx.Value;
                    }
                    if (rdx.Name == "RECORD NUMBER")
                    {
                        PNT = rdx.Value;
                    }
                    if (rdx.Name == "OBSERVATION")
                    {
                        SECTION = rdx.Value;
                        if (SECTION != string.Empty)
                        {
                            string[] strParameters = SewerSchemaHelper.SplitParameters(observationFilePath, SECTION, rowCount);
                            SECTION = strParameters[0];
                            if (SECTION == "M800P")
                            {
                                SECTION = rdx.Value;
                                longDesc = SegmentCode;
                            }
                            else
                            {
                                string strAux = DefectCodeLookup.GetSchemaDescByCode(strParameters[0]);
                                if (strAux != null)
                                {
                                    longDesc = strAux;
                                    if (strParameters.Length > 1)
                                    {
                                        longDesc = DefectCodeLookup.BuildOBSDescription(strAux, strParameters);
                                    }
                                }
                                else
                                {
                                    longDesc = string.Empty;
                                }
                            }
                        }
                        else
                        {
                            SECTION = string.Empty;
                            longDesc = string.Empty;
                        }
                    }
                    if (rdx.Name == "SITEINSPPHOTOFILEPATH1")
                    {
                        if (File.Exists(currentSurveyPath + "\\" + rdx.Value))
                        {
                            PHO = rdx.Value;
                        }
                        else
                        {
                            PHO = string.Empty;
                        }
                    }

                    if (rdx.Name == "SITEINSPMPG4FILEPATH1")
                    {
                        if (File.Exists(currentSurveyPath + "\\" + rdx.Value))
                        {
                            VIDEO = rdx.Value;
                        }
                        else
                        {
                            VIDEO = string.Empty;
                        }
                    }
                    if (rdx.Name == "ENCRYPTION TO M800P MCMS FORMAT (ON/OFF)")
                    {
                        if ((rdx.Value == "") || (rdx.Value == "0"))
                        {
                            encrypted = true;
                        }
                        else
                        {
                            encrypted = false;
                        }
                    }
                }

                // The column order here must stay the same as in LoadObservationRows, because both
                // fill the same grid.
                string[] row = new string[] { string.Empty, PNT, SECTION, ITEM, longDesc, PHO, VIDEO, Grade, encrypted.ToString() };
                int index = this.observationGrid.Rows.Add(row);
                DataGridViewCellStyle style1 = new DataGridViewCellStyle();
                style1.BackColor = Color.FromArgb(colour);
                int inverse_c = ~colour;
                style1.ForeColor = Color.FromArgb(inverse_c);
                DataGridViewCell cgv = this.observationGrid.Rows[this.observationGrid.Rows.Count - 1].Cells[0];
                cgv.Style = style1;
            }
            this.ClearGridSelection();
        }

        /// <summary>
        /// Deselects surveyGrid rows, first in bulk and then row by row up to RowCount - 2. Any
        /// exception is reported with the "brokennoscreen" resource text.
        /// </summary>
        private void ClearDefectSelection()
        {
            surveyGrid.ClearSelection();
            try
            {
                for (int index = 0; index < (surveyGrid.RowCount - 1); index++)
                {
                    surveyGrid.Rows[index].Selected = false;
                }
            }
            catch
            {
                MessageBox.Show(RalbeVan_res.ResourceManager.GetObject("brokennoscreen").ToString());
            }
        }

        /// <summary>
        /// Same pattern as ClearDefectSelection but for observationGrid, with the "FSview188"
        /// resource text on failure.
        /// </summary>
        private void ClearGridSelection()
        {
            observationGrid.ClearSelection();
            try
            {
                for (int index = 0; index < (observationGrid.RowCount - 1); index++)
                {
                    observationGrid.Rows[index].Selected = false;
                }
            }
            catch
            {
                MessageBox.Show(RalbeVan_res.ResourceManager.GetObject("FSview188").ToString());
            }
        }

        /// <summary>
        /// The main window is cleaned up before this form saves settings and releases the playback
        /// source.
        /// </summary>
        private void OnFormClosing2(object sender, FormClosingEventArgs e)
        {
            MainWindow.CleanUpandExit();
            ShutdownBackgroundWork();
        }

        /// <summary>
        /// Saves the translator settings, then disposes the playback source. Setting CatalogSource
        /// to null makes the timer handler and later calls see that it has gone.
        /// </summary>
        private void ShutdownBackgroundWork()
        {
            Translator.SaveSettings();
            if (CatalogSource != null)
            {
                CatalogSource.Dispose();
                CatalogSource = null;
            }
        }

        /// <summary>
        /// Pumps queued window messages right away. Event handlers can therefore run again before
        /// this returns.
        /// </summary>
        private void ProcessPendingMessages()
        {
            Application.DoEvents();
        }

        /// <summary>
        /// Copies the source's position and end time into fields that the display code reads. Any
        /// exception is swallowed, so the fields keep their last values, and nothing is read once
        /// the source is null.
        /// </summary>
        private void OnProgressTimer(object sender, ElapsedEventArgs e)
        {
            if (CatalogSource != null)
            {
                try
                {
                    currentPosition = CatalogSource.CurrentPosition;
                    MaxOffset = CatalogSource.endTime;
                }
                catch
                {
                }
            }
        }

        private void OnShownStartWorker(object sender, EventArgs e)
        {
            StartWorker();
        }

        /// <summary>
        /// Opens the playback source and sets the starting view state to ByHeight before starting
        /// RefreshTimer. PollWorkerState relies on that starting state.
        /// </summary>
        private void StartWorker()
        {
            try
            {
                System.Windows.Forms.Control.CheckForIllegalCrossThreadCalls = false;
                CatalogSource.Open();
                SaveButton.Enabled = true;
                ViewStateValue = ViewState.ByHeight;
                RefreshTimer.Start();
                ApplyViewState(ViewStateValue);
                System.Windows.Forms.Control.CheckForIllegalCrossThreadCalls = true;
            }
            catch (Exception ex)
            {
                // An open failure is shown and logged, so the Save button stays in its previous
                // state and the timer does not start.
                MessageBox.Show(ex.Message);
                AppSettings.AppendToExceptionFile(ex);
            }
        }

        private void OnPollTick(object sender, EventArgs e)
        {
            PollWorkerState();
        }

        /// <summary>
        /// The label shows the currentPosition field, not the argument. The focused parameter index
        /// comes from the current log file name. If it can be read, the source position is scaled
        /// by 1000, so 2.5 becomes 2500.0.
        /// </summary>
        private void UpdateProgressDisplay(double DataTime)
        {
            StatusLabelRight.Text = ConvertSecondsToTimeString(currentPosition);
            if (IsLoaded)
            {
                string currentLogFile = Path.GetFileName(ConnectionString);
                int index = -1;
                if (TryReadParameterValue(currentLogFile, out index))
                {
                    bool recordswritten = FocusParameter(index, CatalogSource.CurrentPosition * 1000.0);
                }
            }
        }

        /// <summary>
        /// The first poll after StartWorker finds ByHeight. It pauses the source, switches to
        /// ByDistance and asks the timer to stop if idle. Later polls only reapply the state and
        /// refresh the display.
        /// </summary>
        private void PollWorkerState()
        {
            if (ViewStateValue == ViewState.ByHeight)
            {
                CatalogSource.Pause();
                ViewStateValue = ViewState.ByDistance;
                StopTimerIfIdle();
            }
            ApplyViewState(ViewStateValue);
            UpdateProgressDisplay(currentPosition);
        }

        private void OnRecheckClick(object sender, EventArgs e)
        {
            RewindToStart();
        }
    }
}
