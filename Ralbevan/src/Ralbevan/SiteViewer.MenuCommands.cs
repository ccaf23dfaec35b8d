/*
 * Event handlers behind the SiteViewer form's menus, lists and tabs: opening a survey file,
 * owner-drawing coloured list entries, building a report from the ticked survey rows, saving a
 * captured video frame as a JPEG, loading customers from subfolder ini files, showing the help
 * file, and switching language or active video. Paths are formed by joining currentSurveyPath or
 * the site path with a file name shown in a combo. Handlers that change the active video or stills
 * refresh the display afterwards through CopySelectedRowToDetails and PopulateObservationList.
 * Several handlers store values in static AppSettings fields and then show a modal dialog.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Media;
using System.Management;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using MSXML2;
using Microsoft.Win32;
using System.Runtime;
using System.Xml.XPath;
using System.Linq;
using System.Windows.Forms.DataVisualization.Charting;
using Support;

namespace Ralbevan
{
	public partial class SiteViewer : System.Windows.Forms.Form
    {
        #region Private Methods

        /// <summary>
        /// The file named in SortCombo is opened only if it exists in the current survey folder. An
        /// empty combo gives a path ending in a backslash, which fails File.Exists, so nothing is
        /// loaded.
        /// </summary>
        private void OnOpenSelectedVideoClick(object sender, System.EventArgs e)
        {
            if (System.IO.File.Exists(currentSurveyPath + "\\" + SortCombo.Text))
            {
                LoadImageFile(currentSurveyPath + "\\" + SortCombo.Text);
            }
        }

        /// <summary>
        /// Owner-draw handler for FilterCombo. Index is -1 when there is no item to paint, so the
        /// early return avoids indexing Items. Each item is expected to be a ComboItem, whose str
        /// is drawn in its own color using the form's Font inside the item bounds.
        /// </summary>
        private void DrawComboItem(object sender, DrawItemEventArgs ee)
        {
            if (ee.Index < 0) return;

            ee.DrawBackground();

            ComboItem test = FilterCombo.Items[ee.Index] as ComboItem;
            System.Drawing.SolidBrush solidBrush = new System.Drawing.SolidBrush(
                test.color);
            ee.Graphics.DrawString(
                test.str,                 // string to draw
                Font,       // drawing font
                solidBrush,                  // brush object
                ee.Bounds                 // rectangle bounds
            ); 

            ee.DrawFocusRectangle();
        }

        /// <summary>
        /// Same drawing scheme as DrawComboItem, but for SiteListBox entries, which are expected to
        /// be ListBoxItem objects carrying their own str and color.
        /// </summary>
        private void DrawListBoxItem(object sender, DrawItemEventArgs ee)
        {
            if (ee.Index < 0) return;

            ee.DrawBackground();

            ListBoxItem test = SiteListBox.Items[ee.Index] as ListBoxItem;
            System.Drawing.SolidBrush solidBrush = new System.Drawing.SolidBrush(
                test.color);
            ee.Graphics.DrawString(
                test.str,                 // string to draw
                Font,       // drawing font
                solidBrush,                  // brush object
                ee.Bounds                 // rectangle bounds
            ); 

            ee.DrawFocusRectangle();
        }

        private void OnGenerateReportClick(object sender, System.EventArgs e)
        {
            GenerateReports();
        }

        /// <summary>
        /// The survey index is written first. The document is opened and the site's report file
        /// list refreshed only when BuildReportSelection returns true. A cancelled name prompt or
        /// an empty selection therefore leaves both untouched.
        /// </summary>
        private void GenerateReports()
        {
            WriteSurveyIndex();

            if (BuildReportSelection())
            {
                if (System.IO.File.Exists(SiteSelector.GetSitePath + "\\" + HeadingText))
                {
                    OpenWordDocument(SiteSelector.GetSitePath + "\\" + HeadingText);
                }
                SiteSelector.PopulateReportFiles(SiteSelector.GetSitePath);
            }
        }

        /// <summary>
        /// Collects the paths of surveys whose column 7 value, lowercased, equals a packed string.
        /// Row i of surveyGrid is taken to describe SurveyList[i], so the grid and the list must
        /// stay in the same order and have the same length.
        /// </summary>
        private bool BuildReportSelection()
        {
            List<string> SelectedSurveys = new List<string>();

            for (int i = 0; i < surveyGrid.Rows.Count; i++)
            {
                if (surveyGrid.Rows[i].Cells[7].Value.ToString().ToLower() == EmbeddedStrings.ReadPackedString(65752))
                {
                    SelectedSurveys.Add(SurveyList[i].Path);
                }
            }

            // With nothing ticked, an error box is shown and false is returned, so no report form
            // opens and GenerateReports skips its follow-up steps.
            if (SelectedSurveys.Count == 0)
            {
                MessageBox.Show(ProjectCode, LanguageCode, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // The default report name is the last segment of the site path plus a packed suffix.
            // For example, a site path ending in "\SiteA" gives "SiteA" followed by that suffix.
            HeadingText = SiteSelector.GetSitePath.Substring(SiteSelector.GetSitePath.LastIndexOf("\\") + 1);
            HeadingText += EmbeddedStrings.ReadPackedString(65853);

            //ask the user for another name if the report already exists
            if (System.IO.File.Exists(SiteSelector.GetSitePath + "\\" + HeadingText))
            {
                // When the default name already exists, a save dialog proposes the same name
                // without its extension. The filter is a localized setting followed by packed
                // text, and FilterIndex 2 preselects the second filter pair, counting from 1.
                SaveFileDialog dlgSave = new SaveFileDialog();
                dlgSave.InitialDirectory = SiteSelector.GetSitePath;
                string FilterText = RenderSettings.ReadSetting(EmbeddedStrings.ReadPackedString(137) + AppSettings.CurrentLanguage.ToString(), EmbeddedStrings.ReadPackedString(65862), EmbeddedStrings.ReadPackedString(65951));
                dlgSave.Filter = FilterText + EmbeddedStrings.ReadPackedString(65978);
                dlgSave.FilterIndex = 2;
                dlgSave.AddExtension = true;
                dlgSave.RestoreDirectory = true;
                dlgSave.FileName = System.IO.Path.GetFileNameWithoutExtension(HeadingText);

                if (dlgSave.ShowDialog() == DialogResult.OK)
                {
                    // Only the file-name part of the chosen path is kept. The report is still
                    // placed in the site folder, whichever folder was browsed to.
                    HeadingText = System.IO.Path.GetFileName(dlgSave.FileName);
                }
                else
                {
                    // Cancelling the prompt returns false, so no report is produced and no
                    // document is opened.
                    return false;
                }
            }

            // The destination folder, the name and the selected survey paths go into AppSettings
            // before the modal ReportForm is shown. True is returned once it closes, whatever
            // result it gives.
            ReportForm Report = new ReportForm();
            AppSettings.ReportFolder = SiteSelector.GetSitePath;
            AppSettings.ReportName = HeadingText;
            AppSettings.ReportList = SelectedSurveys;
            Report.ShowDialog();

            return true;
        }

        private void OnCaptureStillsClick(object sender, System.EventArgs e)
        {
            // Stills can be captured only from an existing survey folder that holds at least one
            // image file according to CountImageFiles. Otherwise a localized message is shown and
            // nothing is saved.
            if (System.IO.Directory.Exists(currentSurveyPath))
            {
                if (CountImageFiles(currentSurveyPath) == 0)
                {
                    MessageBox.Show(RenderSettings.ReadSetting(EmbeddedStrings.ReadPackedString(137) + AppSettings.CurrentLanguage.ToString(), EmbeddedStrings.ReadPackedString(66007), EmbeddedStrings.ReadPackedString(66062)));
                    return;
                }
                // The survey folder becomes PictureFolder both in the stored settings and in
                // AppSettings before the DisplayStills dialog opens. The details and the
                // observation list are refreshed after it closes, whatever button closed it.
                RenderSettings.SaveSetting("System", "PictureFolder", currentSurveyPath);
                AppSettings.PictureFolder = currentSurveyPath;
                RenderSettings.SaveSettings();
                DisplayStills VideoStrip = new DisplayStills(true);
                DialogResult MyResult = VideoStrip.ShowDialog();


                CopySelectedRowToDetails();
                PopulateObservationList(currentSurveyPath);
            }
        }

        /// <summary>
        /// The form is hidden while the tab content is resized, so the intermediate layout is not
        /// painted. Any exception is swallowed, so the code after the try always runs and the form
        /// is shown and repainted again.
        /// </summary>
        private void OnTabSelectedIndexChanged(object sender, System.EventArgs e)
        {
            int CurrentTab = DetailTabs.SelectedIndex;
            this.Visible = false;

            try
            {
                switch (CurrentTab)
                {
                    // Tab 0 sizes SiteSelector to its page and tab 1 changes nothing. Any other
                    // index is forced back to 2, where MainWindow is sized to page 2 and its video
                    // aspect is recalculated.
                    case 0:
                        {
                            DetailTabs.SelectedIndex = 0;
                            SiteSelector.Size = DetailTabs.TabPages[0].Size;
                            break;
                        }
                    case 1:
                        {
                            break;
                        }
                    default:
                        {
                            DetailTabs.SelectedIndex = 2;
                            MainWindow.Size = DetailTabs.TabPages[2].Size;
                            MainWindow.SetVideoAspect();
                            break;
                        }
                }

                // After loading, when mainTabs shows page 2, the current DetailGrid row is
                // selected again. A missing CurrentRow throws, and the empty catch absorbs that.
                if (IsLoaded)
                {
                    if (mainTabs.SelectedIndex == 2)
                    {
                        SelectRow(DetailGrid.CurrentRow.Index);

                    }
                }
            }
            catch
            {
            }
            CenterOverlay();
            this.Visible = true;
            //force the form to repaint so the controls all appear
            this.Invalidate(true);
        }

        /// <summary>
        /// The zoom value and playback position are saved here and restored at the end, after both
        /// a completed save and a handled exception.
        /// </summary>
        private void OnSaveScreenshotClick(object sender, System.EventArgs e)
        {
            //Remember the track bar value and the playback position so they can be restored after the capture
            int CurrentSelectedIndex = ZoomTrack.Value;
            double SavedPosition = VideoPlayer.CurrentPosition;
            PollWorkerState();

            // The frame comes back as an unmanaged pointer. It is released with FreeCoTaskMem in
            // the finally block, so it is freed even if the conversion or a file step throws.
            IntPtr ImagePointer = VideoPlayer.GetCurrentImage();


            try
            {
                Bitmap MyBitmap = VideoPlayer.BitmapFromImage(ImagePointer);
                // The intermediate file has a fixed name in the survey folder. The read-only
                // attribute is cleared first because File.Delete throws on read-only files.
                string Intermediate = currentSurveyPath + "\\temp1.jpg";
                //delete the temp file if it exists so the save will be successful
                if (System.IO.File.Exists(Intermediate))
                {
                    System.IO.File.SetAttributes(Intermediate, System.IO.FileAttributes.Normal);
                    System.IO.File.Delete(Intermediate);
                }

                MyBitmap.Save(Intermediate);

                //ask the user where to save a copy of this image
                string DialogFileName = System.IO.Path.GetFileNameWithoutExtension(ConnectionString) + "_" + AppSettings.GetNextFileNumberString(currentSurveyPath) + ".jpg";
                SaveFileDialog dlgSave = new SaveFileDialog();
                dlgSave.InitialDirectory = System.IO.Path.GetDirectoryName(ConnectionString);
                dlgSave.Filter = String.Format(EmbeddedStrings.ReadPackedString(66126), EmbeddedStrings.ReadPackedString(66153));
                dlgSave.FilterIndex = 1;
                dlgSave.AddExtension = true;
                dlgSave.RestoreDirectory = true;
                dlgSave.FileName = DialogFileName;

                if (dlgSave.ShowDialog() == DialogResult.OK)
                {

                    // An existing target is made writable and deleted, so the JPEG save that
                    // follows writes a fresh file.
                    if (System.IO.File.Exists(dlgSave.FileName))
                    {
                        System.IO.File.SetAttributes(dlgSave.FileName, System.IO.FileAttributes.Normal);
                        System.IO.File.Delete(dlgSave.FileName);
                    }
                    // The folder the user picked becomes the new PictureFolder, both in the
                    // persisted settings and in memory.
                    RenderSettings.SaveSetting("System", "PictureFolder", System.IO.Path.GetDirectoryName(dlgSave.FileName));
                    AppSettings.PictureFolder = System.IO.Path.GetDirectoryName(dlgSave.FileName);
                    RenderSettings.SaveSettings();
                    //create a streamer to read in the previously saved bitmap
                    System.IO.FileStream imageFile = new System.IO.FileStream(Intermediate, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                    Image image = Image.FromStream(imageFile);
                    //save the jpg to the user chosen location and then dispose the stream and delete the temp file
                    image.Save(dlgSave.FileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                    image.Dispose();
                    imageFile.Close();
                    System.IO.File.Delete(Intermediate);
                    string strCurrentItem = string.Empty;



                    // The selected site entry's text is remembered before the grids and lists are
                    // rebuilt. Afterwards FindString reselects the first entry that starts with
                    // that text.
                    if (SiteListBox.SelectedItem != null)
                    {
                        strCurrentItem = SiteListBox.SelectedItem.ToString();
                    }


                    CopySelectedRowToDetails();
                    HandleMainGridRowClick();
                    PopulateObservationList(currentSurveyPath);
                    if (strCurrentItem != string.Empty)
                    {
                        int Index = SiteListBox.FindString(strCurrentItem);
                        SiteListBox.SetSelected(Index, true);
                    }
                    SiteListBox.Focus();


                } //DialogResult.OK
            }
            catch (System.Exception ex)
            {
                // The full exception text and its source are shown in a message box. The playback
                // state is still restored below.
                var strMsg = ex.ToString() + " " + ex.Source.ToString();
                DialogResult test = MessageBox.Show(strMsg);
            }
            finally
            {
                Marshal.FreeCoTaskMem(ImagePointer);
            }
            ZoomTrack.Value = CurrentSelectedIndex;
            VideoPlayer.CurrentPosition = SavedPosition;
            SyncPositionFromTrackBar();


        }

        /// <summary>
        /// CustomerList is rebuilt from scratch. Each immediate subfolder of SiteFolder that holds
        /// WPCustomer.ini adds one Customer, with its name and address read from the same section
        /// and its path set to that subfolder. Subfolders without the file are skipped. A read
        /// failure shows the file path and skips that folder. The method returns true whenever it
        /// finishes, but a missing SiteFolder throws from GetDirectories outside the try.
        /// </summary>
        private bool LoadCustomers(string SiteFolder)
        {
            CustomerList = new List<SiteSelect.Customer>();
            SiteSelect.Customer tempCustomer = new SiteSelect.Customer();

            DirectoryInfo MySite = new DirectoryInfo(SiteFolder);
            DirectoryInfo[] Subfolders = MySite.GetDirectories();

            for (int i = 0; i <= Subfolders.GetUpperBound(0); i++)
            {
                string CustomerFile = Subfolders[i].FullName + "\\" + "WPCustomer.ini";
                if (File.Exists(CustomerFile))
                {
                    try
                    {

                        tempCustomer = new SiteSelect.Customer();
                        tempCustomer.Name = JobFileHelper.Read(CustomerFile, EmbeddedStrings.ReadPackedString(2300), EmbeddedStrings.ReadPackedString(5393));
                        tempCustomer.Address = JobFileHelper.Read(CustomerFile, EmbeddedStrings.ReadPackedString(2300), EmbeddedStrings.ReadPackedString(66176));
                        tempCustomer.Path = Subfolders[i].FullName;
                        CustomerList.Add(tempCustomer);

                    }
                    catch
                    {
                        DialogResult test = MessageBox.Show(CustomerFile, " "
                            , MessageBoxButtons.OKCancel, MessageBoxIcon.Error); ;
                    }
                }
            }
            return true;
        }

        private void OnHelpClick(object sender, System.EventArgs e)
        {

            string Help = string.Empty;

            try
            {
                //Help file can be localized.  This code looks to the typical load paths with translated
                //language, and returns to the default help file if the path is not found.
                string Helpfile_X = RenderSettings.ReadSetting(EmbeddedStrings.ReadPackedString(137) + AppSettings.CurrentLanguage.ToString(), EmbeddedStrings.ReadPackedString(66213), EmbeddedStrings.ReadPackedString(66230));

                if (!Directory.Exists(AppSettings.MyDocumentsFolder + @"\" + Application.ProductName + EmbeddedStrings.ReadPackedString(66251)))
                {
                    DirectoryInfo diCreate = Directory.CreateDirectory(AppSettings.MyDocumentsFolder + @"\" + Application.ProductName + EmbeddedStrings.ReadPackedString(66251));
                }

                if (File.Exists(AppSettings.MyDocumentsFolder + @"\" + Application.ProductName + EmbeddedStrings.ReadPackedString(66262) + Helpfile_X))
                {
                    Help = AppSettings.MyDocumentsFolder + @"\" + Application.ProductName + EmbeddedStrings.ReadPackedString(66262) + Helpfile_X;
                }
                else
                {
                    if (File.Exists(AppSettings.StartupPath + EmbeddedStrings.ReadPackedString(66262) + Helpfile_X))
                    {

                        File.Copy(AppSettings.StartupPath + EmbeddedStrings.ReadPackedString(66262) + Helpfile_X, AppSettings.MyDocumentsFolder + @"\" + Application.ProductName + EmbeddedStrings.ReadPackedString(66262) + Helpfile_X, true);
                        Help = AppSettings.MyDocumentsFolder + @"\" + Application.ProductName + EmbeddedStrings.ReadPackedString(66262) + Helpfile_X;

                    }
                    else
                    {
                        // Fallback to Ralbevan.chm, which is copied from the startup folder only
                        // when Documents does not already hold one. If the startup copy is also
                        // missing, File.Copy throws and the catch shows the path still unresolved,
                        // which is empty at that point.
                        if (!File.Exists(AppSettings.MyDocumentsFolder + @"\" + Application.ProductName + @"\" + "Ralbevan.chm"))
                        {

                            File.Copy(AppSettings.StartupPath + @"\" + "Ralbevan.chm", AppSettings.MyDocumentsFolder + @"\" + Application.ProductName + @"\" + "Ralbevan.chm"
                                , true);
                            Help = AppSettings.MyDocumentsFolder + @"\" + Application.ProductName + @"\" + "Ralbevan.chm";
                        }
                        else
                        {
                            Help = AppSettings.MyDocumentsFolder + @"\" + Application.ProductName + @"\" + "Ralbevan.chm";
                        }
                    }
                }
                // Help opens at the fixed topic "0000.htm" within whichever file was resolved
                // above.
                System.Windows.Forms.Help.ShowHelp(this, Help, HelpNavigator.Topic, "0000.htm");
            }
            catch
            {
                DialogResult test = MessageBox.Show(Help, Summary,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void OnAboutClick(object sender, System.EventArgs e)
        {
            AboutForm dlgAbout = new AboutForm();
            dlgAbout.ShowDialog();
        }

        private void OnLanguageClick(object sender, System.EventArgs e)
        {
            Language dlgLanguage = new Language();
            // After the language dialog closes, whatever its result, the schemas and the localized
            // text of this form, SiteSelector and MainWindow are reloaded for
            // AppSettings.CurrentLanguage.
            DialogResult result = dlgLanguage.ShowDialog();
            dlgLanguage.Dispose();

            LoadSchemas();
            ApplyLocalizedText();
            SiteSelector.SetDisplayLanguageText();
            MainWindow.SetDisplayLanguageText(AppSettings.CurrentLanguage);

            // The per-language folder is Documents\ProductName\Language followed by the language
            // value, for example "Language2". A CreateStructure is created and disposed when that
            // folder is missing. UpdateCompanyData then runs on every language change, taking that
            // folder's DataFiles\CompanyData.ini and the ResLibrary folder.
            String Folder = AppSettings.MyDocumentsFolder + @"\" + Application.ProductName + @"\" + "Language" + AppSettings.CurrentLanguage;
            if (!Directory.Exists(Folder))
            {
                CreateStructure NewStructure = new CreateStructure();
                NewStructure.Dispose();
            }


            CreateStructure ReCreate = new CreateStructure();
            ReCreate.UpdateCompanyData(Folder + @"\" + "DataFiles" + @"\" + "CompanyData.ini", AppSettings.MyDocumentsFolder + @"\" + Application.ProductName + @"\" + "ResLibrary");
            ReCreate.Dispose();

        }

        private void OnVideoGridSelectionChanged(object sender, System.EventArgs e)
        {
            // The highlight is cleared from observationGrid: a lone selected cell is deselected,
            // and when rows are selected, the row of the first selected cell is deselected.
            if (observationGrid.SelectedCells.Count == 1)
            {
                observationGrid.CurrentCell.Selected = false;
            }
            if (observationGrid.SelectedRows.Count > 0)
            {
                observationGrid.Rows[observationGrid.SelectedCells[0].RowIndex].Selected = false;
            }

            // The video changes only when FilterCombo names a file other than the active one and
            // that file exists in the survey folder. ResetConnection runs before ConnectToSite,
            // and the saved view state is reapplied after the new connection is made.
            if ((System.IO.Path.GetFileName(ConnectionString) != FilterCombo.Text))
            {

                if (System.IO.File.Exists(currentSurveyPath + "\\" + FilterCombo.Text))
                {
                    SetViewMode(ViewMode2.ActiveIcon);
                    if (ConnectionString != currentSurveyPath + "\\" + FilterCombo.Text)
                    {
                        ConnectionString = currentSurveyPath + "\\" + FilterCombo.Text;
                        AppSettings.ActiveVideo = ConnectionString;
                        ResetConnection();
                        ConnectToSite();
                        ApplyViewState(ViewStateValue);
                    }
                }
            }
        }

        private void OnVideoComboSelectionChanged(object sender, System.EventArgs e)
        {
            // Item 0 of FilterCombo shows the picture list instead of a video. Any other item
            // becomes the active video when its name differs from the current one.
            if (FilterCombo.SelectedIndex == 0)
            {
                PopulatePictureList();
            }
            else
            {
                if (FilterCombo.Text != System.IO.Path.GetFileName(ConnectionString))
                {
                    // Here the path is built without an existence check. ConnectionString and
                    // AppSettings.ActiveVideo are updated together, the connection is reset and
                    // reopened, and the window title is set to baseTitle followed by the full
                    // path.
                    ConnectionString = currentSurveyPath + "\\" + FilterCombo.Text;
                    AppSettings.ActiveVideo = ConnectionString;
                    SetViewMode(ViewMode2.ActiveIcon);
                    ResetConnection();
                    ConnectToSite();
                    this.Text = baseTitle + ConnectionString;
                    // A single selected observation row is deselected so that it no longer appears
                    // tied to the new video. The stored view state is then reapplied.
                    if (observationGrid.SelectedRows.Count == 1)
                    {
                        observationGrid.CurrentRow.Selected = false;
                    }
                    ApplyViewState(ViewStateValue);
                }
            }
        }
        #endregion

    }
}
