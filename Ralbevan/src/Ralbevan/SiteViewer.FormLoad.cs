/*
 * Loads and displays site surveys in the viewer form and sets up its child panels. OnFormLoad runs
 * once: it styles the grids, fills the survey grid from SurveyList, embeds the SiteSelect and
 * MainForm windows in tab pages, and sets the paste and result buttons from a Word check.
 * LoadSurveyList builds SurveyList by matching each line of ProjectFile.txt to a subfolder's
 * current.xml. PopulateSurveyRows turns that list into grid rows and then calls WriteSurveyIndex
 * to write the list back in the same line format. The row-click handlers reload a grid and put the
 * selection back by position.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;



namespace Ralbevan
{
    public partial class SiteViewer : Form
    {


        /// <summary>
        /// Returns null when there is only one monitor, so callers get a Screen only when a choice
        /// exists. Otherwise it returns the screen flagged Primary, or null if no screen has the
        /// flag.
        /// </summary>
        public Screen GetPrimaryScreen()
        {
            //With a single monitor there is nothing to choose.
            if (Screen.AllScreens.Length == 1)
            {
                return null;
            }

            //lets find the primary monitor..
            foreach (Screen screen in Screen.AllScreens)
            {
                if (screen.Primary)
                {
                    return screen;
                }
            }
            
            return null;
        }
        

       

        private void OnFormLoad(object sender, EventArgs e)
        {

            this.KeyPreview = true;
            // Records the design-time sizes of these panels before any layout change, so later
            // code can restore or scale from them.
            ButtonSize = this.previewPanel.Size;
            IconSize = this.DetailPanel.Size;
            GridSize = this.LogoBox.Size;
            PanelSize = this.SidePanel.Size;

            // Reads one stored setting. If it holds one particular value, a replacement is saved,
            // mirrored into AppSettings.GradeColours and reloaded, so the rest of this load sees
            // the new value.
            string gradeColours = Translator.ReadSetting(Support.EmbeddedStrings.ReadPackedString(17536), Support.EmbeddedStrings.ReadPackedString(54606), Support.EmbeddedStrings.ReadPackedString(35434));
            if (gradeColours == Support.EmbeddedStrings.ReadPackedString(54631))
            {
                Translator.SaveSetting(Support.EmbeddedStrings.ReadPackedString(17536), Support.EmbeddedStrings.ReadPackedString(54606), Support.EmbeddedStrings.ReadPackedString(54660));
                AppSettings.GradeColours = Support.EmbeddedStrings.ReadPackedString(54660);
                Translator.LoadSettings();
            }
            
            // MouseStart gets the panel's size and MouseEnd gets its top-left position, giving
            // both points a known starting value.
            MouseStart = new System.Drawing.Point(this.previewPanel.Width, this.previewPanel.Height);
            MouseEnd = new System.Drawing.Point(this.previewPanel.Left, this.previewPanel.Top);

            observationGrid.ColumnHeadersVisible = true;
            observationGrid.RowHeadersWidth = 21;

            observationGrid.AllowUserToAddRows = false;
            observationGrid.MultiSelect = false;
            observationGrid.AllowUserToResizeColumns = false;
            observationGrid.AllowUserToResizeRows = false;
            // The observation grid is display-only: no new-row line, single selection and fixed
            // column and row sizes.
            observationGrid.ReadOnly = true;


            StyleGridHeaders(observationGrid);


            surveyGrid.ColumnHeadersVisible = true;
            StyleGridHeaders(surveyGrid);
            surveyGrid.AllowUserToAddRows = false;
            surveyGrid.MultiSelect = false;
            surveyGrid.AllowUserToResizeColumns = false;
            surveyGrid.AllowUserToResizeRows = false;
            surveyGrid.RowHeadersWidth = 21;

            
            // Puts the survey grid directly under the tool panel, whatever its position in the
            // designer.
            surveyGrid.Location = new Point(ToolPanel.Left, ToolPanel.Top + ToolPanel.Height);

            DetailGrid.RowHeadersWidth = 21;
            DetailGrid.MultiSelect = false;                        

            StyleGridHeaders(DetailGrid);

            StyleGridHeaders(ResultGrid);



            // Survey rows are filled before the side panels are built. PopulateSurveyRows calls
            // WriteSurveyIndex, which skips writing until SiteSelector is created here.
            if (SurveyList.Count > 0)
            {
                PopulateSurveyRows();
            }


            // These run after the survey rows are filled and before the child windows are created.
            PitchProfilerConstructor();

            ApplyLocalizedText();

            InitWaitThread();



            if (currentSurveyPath != string.Empty)
            {
                DirectoryInfo parent = new DirectoryInfo(currentSurveyPath);

                // Fills the observation list from the active survey folder. This is skipped when
                // no survey path is set.
                PopulateObservationList(currentSurveyPath);
            }

            
            //Setup our multi-level tabpanel
            SiteSelector = new SiteSelect();

            // Tab changes raised inside SiteSelector are passed to SelectViewerTab on this form.
            SiteSelector.Event1.NewTab += new ViewerTabUpdate.ViewerTabUpdateHandler(SelectViewerTab);

            // A Form must have TopLevel set to false before it can be added to another control's
            // Controls collection. WinForms throws otherwise.
            SiteSelector.TopLevel = false;

          


            // Each embedding step has its own try block, so a failure shows a message and the
            // later steps still run.
            try
            {
                this.DetailTabs.TabPages[0].Controls.Add(SiteSelector);
            }
            catch (Exception ex)
            {
                DialogResult result = MessageBox.Show("Error Selecting Site Names Panel :"+ex.Message);
            }
            
           

            try
            {
                SiteSelector.BringToFront();
            }
            catch (Exception ex)
            {
                 MessageBox.Show("Error Selecting Site Include Panel :"+ex.Message);
            }

            try
            {
                SiteSelector.Show();
            }
            catch (Exception ex)
            {
                 MessageBox.Show("Error Selecting Show Site Name Panel :"+ex.Message);
            }
            
                
            



            
            
            try
            {
                // The outer try catches a failure while building MainForm or wiring its event. The
                // inner try blocks only cover adding, raising and showing it in tab page 2.
                MainWindow = new MainForm();
                
                // Title changes raised by the embedded browse form are passed to UpdateTitle.
                MainWindow.Event1.NewTitle += new TitleUpdate.TitleUpdateHandler(UpdateTitle);

                this.MainWindow.TopLevel = false;
                try
                {
                    DetailTabs.TabPages[2].Controls.Add(MainWindow);
                }
                catch (Exception ex)
                {
                    DialogResult result = MessageBox.Show("Error Selecting Browse Tab :" + ex.Message);
                }

                try
                {
                    MainWindow.BringToFront();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error Selecting Browse Form :" + ex.Message);
                }

                try
                {
                    MainWindow.Show();
                }
                catch (Exception ex)
                {
                     DialogResult result = MessageBox.Show("Error Showing Browse Form :" + ex.Message);
                }

                
            }
            catch(Exception ex)
            {
                DialogResult result=MessageBox.Show(ex.Message);
            }


            try
            {
                 // Built from currentLabelText, which PopulateSurveyRows may have set from a
                 // survey's label field or the default template. The survey rows must therefore be
                 // filled before this line.
                 DefectCodeLookup = new Support.SewerCodeTranslator(currentLabelText);
                
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error Showing Format Khover Control :" + ex.Message);
            }
           
  
            try
            {
                // The Word test runs only while AppSettings.WordInstalled is false. When that flag
                // is already true, the paste and result buttons keep their designer state.
                if (!AppSettings.WordInstalled)
                {
                        bool WordInstalled = CheckforWord();

                    if (WordInstalled)
                    {
                        PasteButton.Visible = true;
                        PasteButton.Enabled = true;

                        ResultButton.Enabled = true;
                    }
                    else
                    {
                        PasteButton.Visible = false;
                        PasteButton.Enabled = false;

                        ResultButton.Enabled = false;
                    }
                }
            }
            catch(Exception ex)
            {
                DialogResult result = MessageBox.Show("Error Providing Word Installation Test :" + ex.Message);
            }

            
            // All three status labels start hidden.
            this.StatusLabelCenter.Visible = false;
            this.StatusLabelRight.Visible = false;
            this.StatusLabelLeft.Visible = false;

            if (AppSettings.UniqueIDStatusMessage != string.Empty)
            {
                // Any message left by the unique ID setup is shown once as a warning at the end of
                // loading.
                MessageBox.Show(AppSettings.UniqueIDStatusMessage, "Unique ID System", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }


        }//OnFormLoad



        /// <summary>
        /// Reports whether a Word application object can be created through COM. Creating it sets
        /// the result to true, and the instance is then closed with Quit, passing Missing for each
        /// optional argument. An exception from either step, Quit included, makes the result false.
        /// Unlike CheckforWord_, it does not update AppSettings.
        /// </summary>
        public bool CheckforWord()
        {
            bool verified = false;
            try
            {
                //Try to open word without opening a new document
                WordApplication = new Word.ApplicationClass();

                verified = true;

                //Close the word application          
                //-------------------------------------
                Object oMissing = System.Reflection.Missing.Value;
                Object doNotSaveChanges = System.Reflection.Missing.Value;
                Object originalFormat = System.Reflection.Missing.Value;
                WordApplication.Quit(ref doNotSaveChanges, ref originalFormat, ref oMissing);
            }
            catch
            {
                verified = false;
            }           

            return verified;
        }

        /// <summary>
        /// Checks Word through the registry without starting it. Failure to resolve the ProgID
        /// returns false. It then reads the subkey names under HKCU Software\Microsoft\Office and
        /// keeps those that AppSettings.IsNumeric accepts. It takes the highest and requires it to
        /// be at least 8. Example: subkeys "11.0", "12.0" and "Common" give the list [11, 12], and
        /// the highest, 12, passes.
        /// </summary>
        public bool CheckforWord_()
        {
            bool verified = false;
            try
            {
                //Retrieve the Type of Word application.
                //--------------------------------------
                Type wordApplicationType = Type.GetTypeFromProgID("Word.Application");
                if (wordApplicationType == null)
                {
                    //Could not locate Type of Word application.
                    return false;
                }
                                                                                
                OperatingSystem os = Environment.OSVersion;
                string winVer = os.Version.ToString();

                string[] splitWinVer = winVer.Split('.');
                // Keeps only major.minor. Version.ToString always has at least those two parts, so
                // both indexes exist.
                winVer = splitWinVer[0] + '.' + splitWinVer[1];

                //Convert the version to a double
                double WinVersion = Convert.ToDouble(winVer, System.Globalization.CultureInfo.InvariantCulture);

                //Get the installed versions of Word
                //----------------------------------
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser;
                key = key.OpenSubKey("Software\\Microsoft\\Office", false);

                if (key != null)
                {

                    string[] WinwordVersions= key.GetSubKeyNames();
                    List<double> NumericWordVersions = new List<double>();
                    
                    
                    foreach (string varStrVersion in WinwordVersions)
                    {
                        if (AppSettings.IsNumeric(varStrVersion) == true)
                        {
                            double varDouble = Convert.ToDouble(varStrVersion, System.Globalization.CultureInfo.InvariantCulture);
                            NumericWordVersions.Add(varDouble);
                        }
                    }

                    if (NumericWordVersions.Count > 0)
                    {
                        //Sort them descending order to get to latest first
                        NumericWordVersions.Sort();
                        // Sort followed by Reverse gives descending order, so index 0 holds the
                        // highest version.
                        NumericWordVersions.Reverse();

                        //check the version
                        verified = (Convert.ToSingle(NumericWordVersions[0], System.Globalization.CultureInfo.InvariantCulture) >= 8);
                        // The highest version is stored even when it is below 8. WordInstalled is
                        // only ever set to true here, never cleared.
                        AppSettings.WordVersion = Convert.ToSingle(NumericWordVersions[0], System.Globalization.CultureInfo.InvariantCulture);
                        if (verified == true)
                        {
                            AppSettings.WordInstalled = true;
                        }
                    }
                    else
                    {
                        verified = false;
                    }

                   
                    
                }
                else
                {
                    verified = false;
                }
            }
            catch (Exception ex)
            {
                // Any exception is shown in full, logged through AppSettings, and reported as
                // false.
                string ErrStr = ex.ToString() + "\r\n" + ex.Source.ToString();

                DialogResult result = MessageBox.Show(ErrStr);

                AppSettings.AppendToExceptionFile(ex);
                return false;
            }

            return verified;
        }




        /// <summary>
        /// Adds a flat column in which every cell shows the same "Browse" text, because
        /// UseColumnTextForButtonValue is set. DisplayIndex 0 places it first on screen, whatever
        /// its position in the collection.
        /// </summary>
        private void AddButtonColumn( string name, ref DataGridView dataGridView1)
        {
            


            DataGridViewButtonColumn col = new DataGridViewButtonColumn();
            col.HeaderText = name;
            col.Text = "Browse";
            col.UseColumnTextForButtonValue = true;
            col.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            col.FlatStyle = FlatStyle.Flat;
            col.CellTemplate.Style.BackColor = Color.Honeydew;
            col.DisplayIndex = 0;
            dataGridView1.Columns.Add(col);
            
        
        
        }


        /// <summary>
        /// Gives the grid's headers white-on-navy, bottom-centred, wrapping text. Only columns that
        /// exist at call time get the style, so it must be called after the columns are created.
        /// All columns share one style object.
        /// </summary>
        private void StyleGridHeaders(DataGridView dataGridView)
        {
            
            float dpiY;
            
            Graphics graphics = this.CreateGraphics();
            dpiY = graphics.DpiY;
            

            // With header visual styles on, WinForms ignores custom header colours, so this must
            // be false for the style below to show.
            dataGridView.EnableHeadersVisualStyles = false;
            DataGridViewCellStyle columnHeaderStyle = new DataGridViewCellStyle();
           

            columnHeaderStyle.Alignment = DataGridViewContentAlignment.BottomCenter;
            columnHeaderStyle.BackColor = Color.Navy;
            // Uses 15-point Arial only at exactly 96 DPI. Any other DPI gets 12 points.
            if (dpiY == 96)
            {
                 columnHeaderStyle.Font = new Font("Arial", 15, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            }
            else
            {
                columnHeaderStyle.Font = new Font("Arial", 12, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            }
           columnHeaderStyle.ForeColor = Color.White;
           columnHeaderStyle.SelectionBackColor = SystemColors.Highlight;
           columnHeaderStyle.SelectionForeColor = Color.Navy;
           columnHeaderStyle.WrapMode = DataGridViewTriState.True;



            foreach (DataGridViewColumn column in dataGridView.Columns)
            {
                column.HeaderCell.Style = columnHeaderStyle;
            }

            
            

        }



        /// <summary>
        /// Reloads the observation rows and puts the selection back. A row that was selected is
        /// selected again at the same index. Otherwise the current cell is restored at its old
        /// column and row. The restore is by position, so it lands on whatever row now sits at that
        /// index.
        /// </summary>
        private void HandleMainGridRowClick()
        {
            if (observationGrid.CurrentRow == null)
            {
                return;
            }

            int RowCount = observationGrid.CurrentRow.Index;

            System.Drawing.Point originalIndex = observationGrid.CurrentCellAddress;

            if (observationGrid.Rows[RowCount].Selected == true)
            {
                //reload the observation data
                ReloadObservationRows();
                //Get our currently selected row
                observationGrid.Rows[RowCount].Selected = true;
            }
            else
            {

                //reload the observation data
                ReloadObservationRows();
                //Get our currently selected row
                observationGrid.CurrentCell = observationGrid[originalIndex.X, originalIndex.Y];
            }
        }





        /// <summary>
        /// Refreshes the survey grid, restores the current row, then copies its eight cells into a
        /// single row of ResultGrid. The eight cells are those PopulateSurveyRows writes: start and
        /// finish, date, time, two file counts, observation count, node count and the include
        /// value.
        /// </summary>
        private void CopySelectedRowToDetails()
        {
            if (surveyGrid.CurrentRow == null)
            {
                return;
            }

            

            int RowCount = surveyGrid.CurrentRow.Index;

            System.Drawing.Point originalIndex = surveyGrid.CurrentCellAddress;

            // This uses the same restore as HandleMainGridRowClick. It assumes PopulateSurveyRows
            // gives back a row at the same index; for a selected row that is gone, nothing is
            // copied.
            if (surveyGrid.Rows[RowCount].Selected == true)
            {
                //reload the project data
                PopulateSurveyRows();
                // If the reload produced fewer rows, the old index no longer exists. The method
                // stops, and ResultGrid keeps its previous content.
                if (RowCount >= surveyGrid.Rows.Count)
                {
                    return;
                }
                //Get our currently selected row
                surveyGrid.CurrentCell = surveyGrid[originalIndex.X, RowCount];
                surveyGrid.Rows[RowCount].Selected = true;
            }
            else
            {

                //reload the project data
                PopulateSurveyRows();
                //Get our currently selected row
                surveyGrid.CurrentCell = surveyGrid[originalIndex.X, originalIndex.Y];
            }


            //Clear our file structres
            ResultGrid.Rows.Clear();

            String[] Results = new String[8];
            Results[0] = surveyGrid.Rows[surveyGrid.CurrentRow.Index].Cells[0].Value.ToString();
            Results[1] = surveyGrid.Rows[surveyGrid.CurrentRow.Index].Cells[1].Value.ToString();
            Results[2] = surveyGrid.Rows[surveyGrid.CurrentRow.Index].Cells[2].Value.ToString();
            Results[3] = surveyGrid.Rows[surveyGrid.CurrentRow.Index].Cells[3].Value.ToString();
            Results[4] = surveyGrid.Rows[surveyGrid.CurrentRow.Index].Cells[4].Value.ToString();
            Results[5] = surveyGrid.Rows[surveyGrid.CurrentRow.Index].Cells[5].Value.ToString();
            Results[6] = surveyGrid.Rows[surveyGrid.CurrentRow.Index].Cells[6].Value.ToString();
            Results[7] = surveyGrid.Rows[surveyGrid.CurrentRow.Index].Cells[7].Value.ToString();

            // ClearSelection follows, so the copied row is shown without a highlight.
            int RCount = ResultGrid.Rows.Add(Results);

            ResultGrid.ClearSelection();
        }

        /// <summary>
        /// Replaces SurveyList with the surveys listed in PATH\ProjectFile.txt, in file order. For
        /// each line it tries the subfolders until one whose current.xml gives the key
        /// "Start,Finish:Date:Time" equal to that line. For example, Start A1, Finish B2, Date D
        /// and Time T give "A1,B2:D:T". A line with no matching folder adds nothing.
        /// </summary>
        private void LoadSurveyList(string PATH)
        {

            SurveyList = new List<SiteSurvey>();

            SiteSurvey NewSite;
            string Data;
            string RefStr;

            TextReader tr1 = new StreamReader(PATH + "\\" + "ProjectFile.txt");

            DirectoryInfo directory = new DirectoryInfo(PATH);

            DirectoryInfo[] subDirectories;
            subDirectories = directory.GetDirectories();


            while ((Data = tr1.ReadLine()) != null)
            {

                // One SiteSurvey per line. Its fields are overwritten by each folder tried until
                // one matches.
                NewSite = new SiteSurvey();

                foreach (DirectoryInfo di in subDirectories)
                {

                    RefStr = di.FullName + "\\" + "current.xml";

                    // Subfolders are scanned in the order GetDirectories returns them. A folder
                    // with no current.xml is skipped and the search goes on.
                    if (!File.Exists(RefStr))
                    {
                        continue;
                    }

                    NewSite.Start = xmlUtilities.Read(RefStr, "Rlg", "Start");
                    NewSite.Finish = xmlUtilities.Read(RefStr, "Rlg", "Finish");
                    NewSite.Date = xmlUtilities.Read(RefStr, "Rlg", "Date");
                    NewSite.Time = xmlUtilities.Read(RefStr, "Rlg", "Time");
                    NewSite.Path = di.FullName;

                    string REFSrting = NewSite.Start + "," + NewSite.Finish + ":" +
                                                    NewSite.Date + ":" + NewSite.Time;
                    if (Data == REFSrting)
                    {
                        SurveyList.Add(NewSite);
                        break;
                    }
                }

            }

            tr1.Close();

        }



        /// <summary>
        /// Rebuilds the survey grid with one row per SurveyList entry. If currentSurveyPath does
        /// not exist, the grid is left empty and neither WriteSurveyIndex nor ClearDefectSelection
        /// runs.
        /// </summary>
        private void PopulateSurveyRows()
        {
            surveyGrid.RowCount = 0;
            surveyGrid.Rows.Clear();

            if (!Directory.Exists(currentSurveyPath))
            {
                return;
            }

            WarningText = string.Empty;

            foreach (SiteSurvey survey in SurveyList)
            {
                // Two file counts for the survey folder, each with its own name pattern, shown in
                // columns 3 and 4.
                int firstCount = CountMatchingFiles(survey.Path, Support.EmbeddedStrings.ReadPackedString(2729));
                int secondCount = CountMatchingFiles(survey.Path, Support.EmbeddedStrings.ReadPackedString(2693));

                string currentFile = survey.Path + "\\current.xml";
                int observationCount = xmlUtilities.GetObservationCount(currentFile);
                int nodeCount = 0;

                string include = xmlUtilities.GetSurveyInclude(survey.Path).ToString();

                string labelText = xmlUtilities.GetSurveyField(survey.Path, Support.EmbeddedStrings.ReadPackedString(55216)).ToString();
                // An empty label field leaves currentLabelText as it was, so a value found for an
                // earlier survey carries over to later ones.
                if (!string.IsNullOrEmpty(labelText))
                {
                    currentLabelText = labelText;
                }

                Labels = UtilityHelper.GetFileList(survey.Path, Support.EmbeddedStrings.ReadPackedString(55243), false);

                // Node counting only happens when at least one label file was found and loaded.
                // Otherwise column 6 shows 0.
                if (Labels.Count > 0)
                {
                    foreach (string fileName in Labels)
                    {
                        LoadFile(survey.Path, fileName + Support.EmbeddedStrings.ReadPackedString(54092));
                    }

                    nodeCount = CountXmlNodes(survey.Path);
                }

                // WarningText keeps the first non-empty label text seen in this pass.
                if (string.IsNullOrEmpty(WarningText))
                {
                    WarningText = currentLabelText;
                }

                // The status colour reflects the last survey handled: green when a label text is
                // available, red when it falls back to AppSettings.DefectCodeTemplate.
                statusLabel.ForeColor = Color.Green;

                if (string.IsNullOrEmpty(currentLabelText))
                {
                    currentLabelText = AppSettings.DefectCodeTemplate;
                    statusLabel.ForeColor = Color.Red;
                }

                string dateText;
                string[] dateParts = survey.Date.Split('-');

                // The date must split into three dash-separated parts, read as year, month and
                // day. Other shapes give an empty date. Non-numeric or out-of-range parts throw.
                if (dateParts.Length == 3)
                {
                    DateTime surveyDate = new DateTime(Convert.ToInt16(dateParts[0]), Convert.ToInt16(dateParts[1]), Convert.ToInt16(dateParts[2]));
                    dateText = surveyDate.Date.ToString();
                    int spaceIndex = dateText.IndexOf(' ');
                    // Cuts the culture-formatted DateTime at its first space, keeping the space. A
                    // value shown as "<date> 00:00:00" becomes "<date> ". If there is no space,
                    // the index is -1 and the result is empty.
                    dateText = dateText.Substring(0, spaceIndex + 1);
                }
                else
                {
                    dateText = string.Empty;
                }

                String[] Results = new String[8];
                Results[0] = survey.Start + "," + survey.Finish;
                Results[1] = dateText;
                Results[2] = survey.Time;
                Results[3] = firstCount.ToString();
                Results[4] = secondCount.ToString();
                Results[5] = observationCount.ToString();
                Results[6] = nodeCount.ToString();
                Results[7] = include;

                surveyGrid.Rows.Add(Results);
            }


            // Written after every row is built, so the index file matches the grid content.
            WriteSurveyIndex();

            ClearDefectSelection();

        }//PopulateSurveyRows()



        /// <summary>
        /// Overwrites an index file under SiteSelector's site path with one
        /// "Start,Finish:Date:Time" line per survey. This is the format LoadSurveyList matches
        /// against. Nothing is written while SurveyList is empty or before OnFormLoad has created
        /// SiteSelector.
        /// </summary>
        private void WriteSurveyIndex()
        {
            List<XMLutilities.RDXMLElement> elements = new List<XMLutilities.RDXMLElement>();

            if (SurveyList.Count > 0 && SiteSelector != null)
            {
                TextWriter tw = new StreamWriter(SiteSelector.GetSitePath + Support.EmbeddedStrings.ReadPackedString(55254), false);

                new EditXML();

                for (int i = 0; i < SurveyList.Count; i++)
                {
                    // The elements list is shared across the loop, so data from every survey's
                    // file builds up in that one list.
                    xmlUtilities.GetFileDataInfo(SurveyList[i].Path + Support.EmbeddedStrings.ReadPackedString(55279), ref elements);

                    tw.WriteLine(SurveyList[i].Start + "," + SurveyList[i].Finish + ":" +
                                    SurveyList[i].Date + ":" + SurveyList[i].Time);
                }

                tw.Flush();
                tw.Close();
            }
        }



        /// <summary>
        /// PATH is the name searched for, not a folder. Picture entries and then video entries are
        /// read from the current survey's current.xml. The method returns true if
        /// NameMatcher.MatchesPageName accepts any entry for that name.
        /// </summary>
        private bool HasMedia(string PATH)
        {
            int j;

            NameMatcher matcher = new NameMatcher();
            matcher.targetName = PATH;
             

            List<string> mediaList = new List<string>();
            int count = xmlUtilities.GetObservationPictureList(currentSurveyPath + "\\current.xml", ref mediaList);
                count += xmlUtilities.GetObservationVideoList(currentSurveyPath + "\\current.xml", ref mediaList); //scan for movies


            j= mediaList.FindIndex(matcher.MatchesPageName);
            if (j >= 0)
            {
                return true;
            }
            else
            {
                
                return false;
            }

            
            

        }



        
    }//partial class SiteViewer
}//namespace Ralbevan
