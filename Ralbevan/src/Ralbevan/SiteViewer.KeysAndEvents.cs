/*
 * Handles the SiteViewer form's keyboard and event traffic: grid keys, hidden option shortcuts,
 * the Escape full-size toggle, and callbacks from the setup dialog and child controls.
 * HandlePreviewKeyDown sets IsExporting, and HandleKeyPress then reads it to swallow the KeyPress
 * that follows. WinForms raises PreviewKeyDown before KeyDown and KeyPress, which is why that
 * order holds. IsBusy records whether the detail or side panel is currently enlarged, and Escape
 * flips it. The defect-code handlers share currentLabelText and the colour of statusLabel, with
 * green meaning a matching schema was found.
 */
using System;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using System.Management;
using System.Security.Principal;
using System.Drawing;
using System.Collections.Generic;
using Microsoft.Win32;
using Support;


namespace Ralbevan
{
    public partial class SiteViewer : System.Windows.Forms.Form
    {
        /// <summary>
        /// Delete the selected observation on DELETE, and flag the LEFT, RIGHT, UP, and DOWN keys.
        /// These will move between cells.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandlePreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            Keys k = e.KeyCode;
            // Cleared on every key, so only the cases below leave it true for HandleKeyPress to
            // act on.
            IsExporting = false;
            if (k == Keys.Delete)
            {
                PromptDialogs f = new PromptDialogs();
                // The confirmation shows the domain, login, database and table names. On Cancel
                // the flag is set, so the Delete keystroke's own KeyPress is swallowed.
                DialogResult r = f.ShowConfirmDialog(DomainName, LoginName, DatabaseName, TableName);
                if (r == DialogResult.Cancel)
                {
                    IsExporting = true;
                    return;
                }
                else
                { 
                    // Uses the first selected cell's row; with no selection nothing is
                    // deleted. Column 1 holds the value passed to EditXML for that row.
                    if (observationGrid.SelectedCells.Count == 0)
                    {
                        return;
                    }
                    // The edit targets the finished-site file, currentSurveyPath plus xmlSiteDone.
                    // The row count and selected row index are passed here, and the same index is
                    // passed again to ObservationDelete.
                    EditXML e2 = new EditXML(currentSurveyPath + xmlUtilities.xmlSiteDone, xmlUtilities.x_SITEID, xmlUtilities.surveyField[2], observationGrid.Rows[observationGrid.SelectedCells[0].RowIndex].Cells[1].Value.ToString(), observationGrid.RowCount, observationGrid.SelectedCells[0].RowIndex);
                    e2.ObservationDelete(observationGrid.SelectedCells[0].RowIndex);
                    // Reloading runs before the copy, so the details are taken from the grid as it
                    // stands after the delete.
                    ReloadObservationRows();
                    CopySelectedRowToDetails();
                }
            }    

            // A handled Delete also reaches this switch and falls to default, leaving the flag
            // false. Only the four arrow keys set it.
            switch (k)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                    IsExporting = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Open the file that belongs to the current survey, if there is one.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OpenHelpFile(object sender, EventArgs e)
        {
            try
            {
                // The mpeg file is tried before the avi file, each named as the survey path plus
                // an extension. If neither exists nothing happens, and any start failure is
                // swallowed by the empty catch.
                if (File.Exists(currentSurveyPath + xmlUtilities.mpeg_extension))
                {
                    Process p = Process.Start(currentSurveyPath + xmlUtilities.mpeg_extension);
                }
                else if (File.Exists(currentSurveyPath + xmlUtilities.avi_extension))
                {
                    Process p = Process.Start(currentSurveyPath + xmlUtilities.avi_extension);
                }
            }
            catch
            {
                // Do nothing                
            }
        }

        private void OpenWordDocument(string fileName)
        {
            // Each call starts a new Word instance through COM and overwrites the WordApplication
            // field with it.
            WordApplication = new Word.ApplicationClass();

            // Missing.Value fills the optional COM parameters, which Documents.Open takes by ref.
            object defaultTemplate = Missing.Value;
            object name = fileName;

            WordApplication.Visible = true;

            Word.WdWindowState winState = WordApplication.WindowState;

            // The window is minimized and then set back to the state read just before.
            WordApplication.WindowState = Word.WdWindowState.wdWindowStateMinimize;
            WordApplication.WindowState = winState;
            object readOnly = false;

            try
            {
                // readOnly is the third positional argument, so the document opens for editing. If
                // Open throws, WordDocument keeps its previous value and the Word window stays
                // visible.
                WordDocument = WordApplication.Documents.Open(ref name, ref defaultTemplate,
                    ref readOnly, ref defaultTemplate, ref defaultTemplate,
                    ref defaultTemplate, ref defaultTemplate, ref defaultTemplate,
                    ref defaultTemplate, ref defaultTemplate);
            }
            catch
            {
                // Ignore documents that cannot be opened
            }
        }

        /// <summary>
        /// Check the current survey against the client and site paths and report the result.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckClientPaths(object sender, EventArgs e)
        {
            ReportExporter exporter = new ReportExporter();
            // Both outcomes show the same text. A false result uses the ObservationText caption
            // with a Hand icon, and a true result uses the ObservationCode caption with an
            // Asterisk icon.
            if (!exporter.ExportReport(SiteSelector.GetClientPath, SiteSelector.GetSitePath, currentSurveyPath))
            {
                DialogResult Dummy = MessageBox.Show(currentSurveyPath + " : client and site paths checked", ObservationText,
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            DialogResult Result = MessageBox.Show(currentSurveyPath + " : client and site paths checked", ObservationCode,
                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        
        private void HandleKeyPress(object sender, KeyPressEventArgs ctrl)
        {
            // Marking the KeyPress handled keeps the character from reaching the grid, so a
            // navigation or cancelled delete key does not start a cell edit.
            if (IsExporting)
            {
                //  Supress editing XML
                ctrl.Handled = true;
            }
        }

        ///<remarks>Make TAB and keys that would move on the grid work to
        /// only capture KeyDown values and hence they will not trigger 
        /// editing
        /// </remarks>
        private void HandleNavigationKey(object sender, KeyEventArgs ctrl)
        {
            // Masking with Keys.KeyCode removes the modifier bits, so Shift+Up or Ctrl+Home are
            // caught too. Prior and Next are Page Up and Page Down.
            switch (ctrl.KeyData & Keys.KeyCode)
            {
                case Keys.Prior:
                case Keys.Next:
                case Keys.End:
                case Keys.Home:
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                    // SuppressKeyPress also stops the KeyPress event, so these keys never reach
                    // the grid's default navigation or editing.
                    ctrl.Handled = true;
                    ctrl.SuppressKeyPress = true;
                    break;
                default:
                    break;
            }
        }



        /// <summary>
        /// Open the setup dialog and follow its language, base folder and defect code set changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OpenSetupDialog(object sender, EventArgs e)
        {
            SetupFSM mu = new SetupFSM();
            // The handlers are attached before ShowDialog because the dialog is modal. They fire
            // while it is still open.
            mu.Event1.NewLanguage += new LanguageUpdate.LanguageUpdateHandler(OnLanguageChanged);
            mu.Event2.NewBaseFolder +=
                new BaseFolderUpdate.BaseFolderUpdateHandler(OnBaseFolderChanged);
            mu.Event3.NewDefectCodeSet += new DefectCodeSetUpdate.DefectCodeSetUpdateHandler(OnDefectCodeSetChanged);
            mu.ShowDialog();
        }


        #region Event Controllers for outside (child) controls

        private void UpdateTitle(object source, TitleUpdate.TitleUpdateArgs e)
        {
            // A non-empty value is appended with no separator. A value of "X" gives baseTitle
            // followed directly by X.
            if (e.CurrValue == string.Empty)
            {
                this.Text = baseTitle;
            }
            else
            {
                this.Text = baseTitle + e.CurrValue;
            }
        }

        private void SelectViewerTab(object source, ViewerTabUpdate.ViewerTabUpdateArgs e)
        {
            // The value is used as a tab index as is. An index outside the tab range makes
            // TabControl throw ArgumentOutOfRangeException.
            DetailTabs.SelectedIndex = e.CurrValue;
        }

        private void OnLanguageChanged(object source, LanguageUpdate.LanguageUpdateArgs e)
        {
            // Localized text is refreshed on this form, the site selector and the main window, the
            // last being given the current language number.
            ApplyLocalizedText();
            SiteSelector.SetDisplayLanguageText();
            MainWindow.SetDisplayLanguageText(caldeRex.CurrentLanguage);
        }

        private void OnBaseFolderChanged(object source, BaseFolderUpdate.BaseFolderUpdateArgs e)
        {
            // Nothing changes unless LoadCustomers accepts the new folder. Only then is the folder
            // written under "Underwater" with the FCOFileName key, applied to caldeRex.BaseFolder
            // and persisted.
            if (LoadCustomers(e.CurrValue))
            {
                Refresh();

                RenderSettings.SaveSetting("Underwater", xmlUtilities.FCOFileName, e.CurrValue);
                caldeRex.BaseFolder = e.CurrValue;
                RenderSettings.SaveSettings();

                //
                // Now change folder and override with new sites.
                //
                SiteSelector.ChangeBaseFolder();
                // Returns the view to the main page after the site selector is pointed at the new
                // folder.
                DetailTabs.SelectedTab = DetailTabs.TabPages["PageMain"];

                SiteSelector.Visible = true;
                // The site tab title is read from the section "Language" plus the language number,
                // key "SiteTab", defaulting to "Site".
                DetailTabs.TabPages[1].Text = RenderSettings.ReadSetting("Language" + caldeRex.CurrentLanguage,
                        "SiteTab", "Site");

                // Clean out bottom screens
                surveyGrid.Rows.Clear();
                // Rows from the previous folder are cleared so no survey, observation or site from
                // it stays on screen.
                observationGrid.Rows.Clear();
                SiteListBox.Items.Clear();


                // The view mode is reset before the selector page is reset.
                SetViewMode(ViewMode2.Initial);
                SiteSelector.ResetPage();


                // Bubblemarker.gif is copied without an existence check, so a missing source
                // throws out of this handler. Datemarker.png is copied only when present. Both
                // overwrite any copy in the base folder.
                File.Copy(caldeRex.MyDocumentsFolder + "\\" + System.Windows.Forms.Application.ProductName +
                    "\\Bubblemarker.gif", caldeRex.BaseFolder + "\\Bubblemarker.gif", true);
                if (File.Exists(caldeRex.MyDocumentsFolder + "\\" + System.Windows.Forms.Application.ProductName +
                     "\\Datemarker.png"))
                {
                    File.Copy(caldeRex.MyDocumentsFolder + "\\" + System.Windows.Forms.Application.ProductName +
                        "\\Datemarker.png", caldeRex.BaseFolder + "\\Datemarker.png", true);
                }
            }
        }

        private void RefreshDefectCodeStatus()
        {
            List<Sewer.SewerSchema> SchemaList;

            // An empty field shows the template name in red and returns before any schema lookup.
            // Otherwise the label is green only if MatchesSchemaName finds an entry in
            // SewerSource's list.
            currentLabelText = xmlUtilities.GetSurveyField(currentSurveyPath, xmlUtilities.surveyField[2]).ToString();
            statusLabel.ForeColor = System.Drawing.Color.Green;
            if (string.IsNullOrEmpty(currentLabelText))
            {
                currentLabelText = caldeRex.DefectCodeTemplate;
                statusLabel.ForeColor = System.Drawing.Color.Red;
                return;
            }

            SchemaList = SewerSource.GetSchemaList();
            if (SchemaList.FindIndex(MatchesSchemaName) >= 0)
            {
                // Schema found. Ok
                statusLabel.ForeColor = System.Drawing.Color.Green;
                return;
            }

            statusLabel.ForeColor = System.Drawing.Color.Red;
        }

        private void OnDefectCodeSetChanged(object source, DefectCodeSetUpdate.DefectCodeSetUpdateArgs e)
        {
            List<Sewer.SewerSchema> SchemaList;            
            // Codes are reloaded whether or not a site is shown. Only the label update below
            // depends on the grid having rows.
            LoadSewerCodes();
            
            // Only update if there is a site.
            if (observationGrid.Rows.Count > 0)
            {

                // This repeats the RefreshDefectCodeStatus check, but reads from the survey path
                // with x_SITEID appended and matches with MatchesSchemaNameAlt.
                currentLabelText = xmlUtilities.GetSurveyField(currentSurveyPath + xmlUtilities.x_SITEID, xmlUtilities.surveyField[2]).ToString();
                statusLabel.ForeColor = System.Drawing.Color.Green;
                if (string.IsNullOrEmpty(currentLabelText))
                {
                    currentLabelText = caldeRex.DefectCodeTemplate;
                    statusLabel.ForeColor = System.Drawing.Color.Red;
                }
                else
                {
                    SchemaList = SewerSource.GetSchemaList();
                    if (SchemaList.FindIndex(MatchesSchemaNameAlt) >= 0)
                    {
                        // Schema found. Ok
                        statusLabel.ForeColor = System.Drawing.Color.Green;
                    }
                    else
                    {
                        statusLabel.ForeColor = System.Drawing.Color.Red;
                    }
                }

                // The row click handling is rerun after the label update, using the newly loaded
                // codes.
                HandleMainGridRowClick();
            }
        }

        #endregion

        /// <summary>
        /// Fit the preview panel into the tab control, keeping the aspect
        /// ratio of the video.
        /// </summary>
        private void FitImageToPanel()
        {
            double r;
            double panelRatio;

            // calc aspect ratio of the video.
            r = (double)CatalogSource.Width / (double)CatalogSource.Height;
            // The status bar height is removed from the tab height before comparing. With a
            // 1000x600 tab area and a 100 px status bar, panelRatio is 1000/500 = 2.0.
            panelRatio = (double)DetailTabs.Width / (double)(DetailTabs.Height - StatusBar.Height);

            // A video no wider than the area fits by height, with an extra 100 px margin. For an
            // 800x400 video, r = 2.0 <= 2.0, so height = 600-100-100 = 400 and width = 800.
            if (r <= panelRatio)
            {
                previewPanel.Height = DetailTabs.Height - StatusBar.Height - 100;
                previewPanel.Width = (int)(previewPanel.Height * r);
                return;
            }

            // A wider video fills the tab width instead. For a 1600x400 video, r = 4, so width =
            // 1000 and height = 250.
            previewPanel.Width = DetailTabs.Width;
            previewPanel.Height = (int)(previewPanel.Width / r);
        }


        ///<remarks>Deal with option toggles and full-screen controls...</remarks> 
        private void HandleShortcutKeys(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.W)
                {
                    // Modifiers must match Ctrl+Alt+Shift exactly, so adding or dropping a
                    // modifier does not toggle.
                    if (e.Modifiers == (Keys.Control | Keys.Alt | Keys.Shift))
                    {
                        caldeRex.ShowMSWord = !caldeRex.ShowMSWord;
                        DialogResult Dummy = MessageBox.Show("Show MS Word = " + caldeRex.ShowMSWord.ToString());
                        e.Handled = true;
                    }
                }

                // Toggle use of ffdshow for video files
                if (e.KeyCode == Keys.F)
                {
                    if (e.Modifiers == (Keys.Control | Keys.Alt | Keys.Shift))
                    {
                        caldeRex.UseFFdShow = !caldeRex.UseFFdShow;
                        MessageBox.Show("Use ffdShow = " + caldeRex.UseFFdShow.ToString());
                        e.Handled = true;
                    }
                }

                // Convert a custom sewer code list
                if (File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Personal) +
                    "\\" + Application.ProductName + "\\convert.txt"))
                {
                    if (e.KeyCode == Keys.Q)
                    {
                        if (e.Modifiers == (Keys.Control | Keys.Shift))
                        {
                            // The export gets the product folder, the list file name, the language
                            // number as text and "NASSCO". Localized text is then reapplied so new
                            // codes show.
                            DataExporter h = new DataExporter();
                            h.Export(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + Application.ProductName,
                                "Convert.txt", caldeRex.CurrentLanguage.ToString(), "NASSCO");
                            e.Handled = true;

                            ApplyLocalizedText();
                        }
                    }
                }
            }
            catch
            {
                // Where settings or documents or local path, having odd permissions.
            }

            // Escape acts on DetailPanel if it is frontmost (child index 0), otherwise on
            // SidePanel if that is frontmost. It sits outside the try, so its exceptions are not
            // swallowed.
            if (e.KeyCode == Keys.Escape)
            {
                if (this.GetControlZOrder(DetailPanel) == 0)
                {
                    CatalogSource.CalcAspectRatio();
                    // The playback position and view state are saved before the connection is
                    // reset, and restored after ConnectToSite.
                    double LastPosition = CatalogSource.currentPosition;
                    ViewState panel = ViewStateValue;
                    ResetConnection();

                    // IsBusy false means normal size, so this branch enlarges the panels. True
                    // shrinks them back to ButtonSize and IconSize and shows the chart.
                    if (!IsBusy)
                    {
                        FitImageToPanel();
                        DetailPanel.Width = DetailTabs.Width;
                        DetailPanel.Height = DetailTabs.Height - StatusBar.Height;

                        ChartHost.Visible = false;
                        IsBusy = true;

                    }
                    else
                    {
                        previewPanel.Size = ButtonSize;
                        DetailPanel.Size = IconSize;

                        ChartHost.Visible = true;
                        IsBusy = false;
                    }


                    ConnectToSite();
                    ApplyViewState(panel);
                    CatalogSource.currentPosition = LastPosition;
                    ApplySpeed();
                    UpdateProgressDisplay(CatalogSource.currentPosition);
                    // The track mirrors the fraction played. A position of 30 of endTime 120 with
                    // Maximum 100 gives 25.
                    ZoomTrack.Value = (int)(ZoomTrack.Maximum * (CatalogSource.currentPosition / CatalogSource.endTime));
                    if (panel == ViewState.Normal2)
                    {
                        // The worker is restarted only when the saved state was Normal2.
                        StartWorker();
                    }
                }
                else if (this.GetControlZOrder(SidePanel) == 0)
                {

                    if (!IsBusy)
                    {

                        SidePanel.Size = DetailTabs.Size;
                        LogoBox.Size = DetailTabs.Size;
                        // The logo keeps its enlarged height and takes its width from the image
                        // ratio. A 400x200 image at height 500 becomes 1000 wide.
                        float r = (float)LogoBox.BackgroundImage.Width / 
                            (float)LogoBox.BackgroundImage.Height;
                        LogoBox.Width = (int)(LogoBox.Height * r);
                        IsBusy = true;
                    }
                    else
                    {
                        // GridSize and PanelSize are the sizes the side view returns to when it
                        // leaves full size.
                        LogoBox.Size = GridSize;
                        SidePanel.Size = PanelSize;
                        IsBusy = false;
                    }
                }
            }
        }

        /// <summary>
        /// Set the Z Order position of the control within its parent.
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="z"></param>
        public void SetControlZOrder(Control ctrl, int z)
        {
            // The parent holds the controls, and ctrl is the control
            // we are reordering.

            ctrl.Parent.Controls.SetChildIndex(ctrl, z);
        }

        /// <summary>
        /// Return what is the Z Order position (in the form Z order) of the control.
        /// </summary>
        /// <param name="ctrl"></param>
        /// <returns></returns>
        public int GetControlZOrder(Control ctrl)
        {
            // Index 0 is the frontmost child in WinForms z-order, and the Escape handler compares
            // against it. ctrl must have a parent.
            return ctrl.Parent.Controls.GetChildIndex(ctrl);
        }

        /// <summary>
        /// Read the defect code schemas and select the template when exactly one
        /// schema matches the current language.
        /// </summary>
        private void LoadSchemas()
        {
            List<string> languageSchemas = new List<string>();
            // SewerSource is replaced on every call with a new instance built on the current
            // template name.
            SewerSource = new Sewer(caldeRex.DefectCodeTemplate);

            DirectoryInfo schemaFolder = new DirectoryInfo(caldeRex.MyDocumentsFolder + "\\" +
                System.Windows.Forms.Application.ProductName + "\\DefectCodes");
            // GetFiles throws DirectoryNotFoundException if the DefectCodes folder is missing.
            FileInfo[] files = schemaFolder.GetFiles();
            List<Sewer.SewerSchema> schemas = new List<Sewer.SewerSchema>();

            foreach (FileInfo file in files)
            {
                // Only files with an .xml extension are read, compared in lower case so ".XML"
                // counts. Other files are skipped.
                if (Path.GetExtension(file.Name).ToLower() == ".xml")
                {
                    schemas.Add(SewerSource.ReadSchema(caldeRex.MyDocumentsFolder + "\\" +
                        System.Windows.Forms.Application.ProductName + "\\DefectCodes\\" + file.Name));
                }
            }

            foreach (Sewer.SewerSchema schema in schemas)
            {
                // Lang is converted to an integer and compared with the current language number.
                if (System.Convert.ToInt32(schema.Lang) == caldeRex.CurrentLanguage)
                {
                    languageSchemas.Add(schema.name);
                }
            }

            // The template changes only when exactly one schema has the current language. With
            // none or two or more, the template and saved settings stay as they were.
            if (languageSchemas.Count == 1)
            {
                caldeRex.DefectCodeTemplate = languageSchemas[0].ToString();
                RenderSettings.SaveSettings();
            }
        }
    }
}
