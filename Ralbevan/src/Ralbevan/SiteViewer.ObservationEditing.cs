using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Linq;
using static Ralbevan.Sewer;

namespace Ralbevan
{
    /// <summary>
    /// This class allows users to view site-related data - for exampled, photos and codes.  The class
    /// has been the dumping ground for lots of stuff over the years, and could arguably be split into
    /// a number of differently focused visualisation and editing classes .
    /// </summary>
    public partial class SiteViewer : Form
    {
        #region Button events
        /// <summary>
        /// Deletes a selected observation. The event is called when this class's 
        /// Delete button is clicked.
        /// </summary>
        /// <param name="sender">A reference to the object that called this method</param>
        /// <param name="e">Additional data with objects calling this method</param>
        private void deleteObservation(object sender, EventArgs e)
        {
            // This handler deletes without asking for confirmation; confirmAndDeleteObservation
            // asks first. Both use only the first selected cell's row, so one observation is
            // removed even when several rows are selected.
            try
            {
                //create an editor object
                EditXML ed = new EditXML(currentSurveyPath + "\\", SurveyFileName, "Observation",
                            observationGrid.Rows[observationGrid.SelectedCells[0].RowIndex].Cells[1].Value.ToString(),
                            observationGrid.RowCount, observationGrid.SelectedCells[0].RowIndex);
                //call the method to remove the selected element
                ed.ObservationDelete(observationGrid.SelectedCells[0].RowIndex);
                // The grid is reloaded after the delete, so no row index taken before the delete
                // can be reused afterwards.
                ReloadObservationRows();
            }
            catch (System.Exception ex)
            {
                // Any failure, including having no selected cell, is shown to the user and logged,
                // and the grid is left as it was.
                DialogResult dr = System.Windows.Forms.MessageBox.Show(ex.Message);
                this.caldeRex.AppendToExceptionFile(ex);
            }
        }

        /// <summary>
        /// Adds an observation. The event is called when this class's 
        /// Add observation button is clicked.
        /// </summary>
        /// <param name="sender">A reference to the object that called this method</param>
        /// <param name="e">Additional data with objects calling this method</param>
        private void commitEntry(object sender, EventArgs e)
        {
            bool succeeded = false;
            this.currentLabelText = statusLabel.Text;
            //are there any current observations?
            if (observationGrid.CurrentRow != null)
            {
                // When SortCombo has text, the defect goes to that picture whatever is selected in
                // the grid. This branch returns early, so the details panel and pitch profile are
                // not refreshed.
                if (SortCombo.Text != string.Empty)
                {
                    succeeded = AddDefectToPicture(currentSurveyPath + "\\" + SortCombo.Text);
                    LoadImageFile(currentSurveyPath + "\\" + SortCombo.Text);
                    PopulateObservationList(currentSurveyPath);
                    return;
                }
                else
                {
                    string featureCode = string.Empty;
                    // With FilterCombo set to anything but its first entry, the dialog path is
                    // used and the grid selection is ignored.
                    if (FilterCombo.SelectedIndex != 0)
                    {       // Create observation via form that collects all data at once
                        succeeded = addObservationFromDialog();
                        if (succeeded)
                        {
                            PopulateObservationList(currentSurveyPath);
                        }
                    }
                    else if (observationGrid.SelectedRows.Count == 1)
                    {
                        // Column 6 holds the feature code, which here is treated as a file name in
                        // the survey folder. An empty value adds the defect to the site instead of
                        // a picture.
                        featureCode = observationGrid.CurrentRow.Cells[6].Value.ToString();
                        if (featureCode != string.Empty)
                        {
                            succeeded = AddDefectToPicture(currentSurveyPath + "\\" + featureCode);
                            if (succeeded)
                            {
                                LoadImageFile(currentSurveyPath + "\\" + featureCode);
                                PopulateObservationList(currentSurveyPath);
                            }
                        }
                        else
                        {
                            succeeded = AddDefectToSite();
                        }
                    }
                    else if (observationGrid.SelectedCells.Count == 1)
                    {
                        // With one selected cell, only a cell in the feature code column adds the
                        // defect to a picture; any other column adds it to the site.
                        if (observationGrid.CurrentCellAddress.X == 6)
                        {           //featurecode column
                            featureCode = observationGrid.CurrentCell.Value.ToString();
                            if (featureCode != string.Empty)
                            {
                                succeeded = AddDefectToPicture(currentSurveyPath + "\\" + featureCode);
                                if (succeeded)
                                {
                                    LoadImageFile(currentSurveyPath + "\\" + featureCode);
                                    PopulateObservationList(currentSurveyPath);
                                }
                            }
                            else
                            {
                                succeeded = AddDefectToSite();
                            }
                        }
                        else
                        {
                            succeeded = AddDefectToSite();
                        }
                    }
                    else if (SortCombo.SelectedIndex > 0)
                    {
                        featureCode = SortCombo.Text;
                        succeeded = AddDefectToPicture(currentSurveyPath + "\\" + featureCode);
                        if (succeeded)
                        {
                            LoadImageFile(currentSurveyPath + "\\" + featureCode);
                            PopulateObservationList(currentSurveyPath);
                        }
                    }
                    else
                    {
                        succeeded = AddDefectToSite();
                    }
                    // update data view and selection
                    if (succeeded)
                    {
                        // The details panel and pitch profile are refreshed only after a
                        // successful add.
                        CopySelectedRowToDetails();
                        EnablePitchProfile();
                    }
                }
            }
            else
            {
                // An empty grid has no current row, so the first observation is always added to
                // the site.
                succeeded = AddDefectToSite();
                if (succeeded)
                {
                    CopySelectedRowToDetails();
                    EnablePitchProfile();
                }
            }
        }

        /// <summary>
        /// Obtains parameters via a form then uses that data to create an entirely 
        /// new observation - the observation is created from scratch by bringing up a forms 
        /// to collect all necessary data for a new observation. 
        /// </summary>
        /// <returns>True of a new observation was created, false otherwise</returns>
        private bool addObservationFromDialog()
        {
            bool succeeded = false;
            if (this.CatalogSource != null)
            {
                string featureCodeDescription;
                long triggerDistance;
                RefreshView();
                string featureCode = string.Empty;
                // featureCode is always empty at this point, so the code dialog always opens with
                // no code preselected.
                var defectCodeDialog = new DefectCodesXML(true, featureCode, this.currentLabelText);
                if (defectCodeDialog.ShowDialog(this) == DialogResult.OK)
                {
                    if (this.caldeRex.DefectCode != null)
                    {
                        featureCode = this.caldeRex.DefectCode;
                        featureCodeDescription = this.caldeRex.DefectCodeDescription;
                        // CatalogSource.currentPosition is scaled by 1000 and truncated toward
                        // zero, so a position of 12.3456 becomes 12345; the digits past the third
                        // decimal are lost.
                        triggerDistance = (long)(CatalogSource.currentPosition * 1000);      //trigger in ms
                        // The trigger value is passed to SewerParameterInput as a string through
                        // ContactPhone, so it must be set before that dialog is constructed.
                        this.ContactPhone = triggerDistance.ToString();

                        Sewer.SewerCode sc = this.sewerCodes.Find(cd => cd.Code == featureCode);

                        var observationFormDialog = new SewerParameterInput(featureCode, featureCodeDescription, this.ElementGrid, this.ConnectionString, this.ContactPhone, System.IO.Path.GetFileName(this.MapSource), this.currentLabelText);
                        if (observationFormDialog.ShowDialog() == DialogResult.OK)
                        {
                            LoadObservationRows(observationFormDialog.ObservationResult);
                            succeeded = true;
                        }
                    }
                    else
                    {
                        // A dialog that returns OK while caldeRex.DefectCode is still null ends
                        // here and creates no observation.
                        return false;
                    }
                }
            }
            return succeeded;
        }

        /// <summary>
        /// The start method for a DataGridView observation edit
        /// </summary>
        /// <param name="sender">A reference to the object that called this method</param>
        /// <param name="e">Additional data with objects calling this method</param>
        private void processCurrentRow(object sender, EventArgs e)
        {
            bool succeeeded = false;

            string currentCodeText = string.Empty;
            string currentMemo = string.Empty;

            // The grid must have rows before CurrentRow and CurrentCell can be read.
            if (observationGrid.Rows.Count > 0)
            {
                this.currentLabelText = statusLabel.Text;
                //what if an observation is not selected?
                if (observationGrid.CurrentRow.Index >= 0)
                    // assumes only ONE observation is to be edited, not multiple selections
                    if (observationGrid.Rows[observationGrid.CurrentCell.RowIndex].Cells[5].Value.ToString() != string.Empty)
                    {
                        // The observation is loaded before the editor opens so the editor starts
                        // from the stored values.
                        TryLoadObservation(observationGrid.CurrentRow.Index);
                        succeeeded = ShowSewerCodeEditor(observationGrid.CurrentRow.Index, IsReviewed);
                    }
                    else if (observationGrid.Rows[observationGrid.CurrentCell.RowIndex].Cells[6].Value.ToString() != string.Empty)
                    {
                        succeeeded = ShowSewerDialog(observationGrid.CurrentRow.Index, IsReviewed);
                    }
                    else
                    {
                        succeeeded = TryShowSewerDialog(observationGrid.CurrentRow.Index, IsReviewed);
                    }
                if (succeeeded)
                {
                    int selectedRow = observationGrid.CurrentRow.Index;
                    // After a successful edit, the current cell moves to column 7 of the same row,
                    // and that row is selected and scrolled into view before the list is rebuilt.
                    observationGrid.CurrentCell = observationGrid.Rows[selectedRow].Cells[7];
                    observationGrid.Rows[selectedRow].Selected = true;
                    observationGrid.FirstDisplayedScrollingRowIndex = selectedRow;
                    ToggleObservationInclude(selectedRow, -1);
                    PopulateObservationList(currentSurveyPath);
                }
                if (succeeeded)
                {
                    EnablePitchProfile();
                }
            }
        }

        /// <summary>
        /// Deletes an observation. The event is called when this class's 
        /// Delete button is clicked.
        /// </summary>
        /// <param name="sender">A reference to the object that called this method</param>
        /// <param name="e">Additional data with objects calling this method</param>
        private void confirmAndDeleteObservation(object sender, EventArgs e)
        {

            // Nothing is deleted, cleared or retitled unless the survey folder exists.
            if (Directory.Exists(currentSurveyPath))
            {
                //caution - is a row selected?
                if (observationGrid.SelectedCells.Count > 0)
                {
                    try
                    {
                        Support.PromptDialogs sdo = new Support.PromptDialogs();
                        DialogResult dr = sdo.ShowConfirmDialog(DomainName, LoginName, DatabaseName, TableName);
                        // Only Cancel stops the delete; any other result goes on to remove the
                        // row.
                        if (dr == DialogResult.Cancel)
                        {
                            return;
                        }

                        //create an editor object
                        EditXML ed = new EditXML(currentSurveyPath + "\\", SurveyFileName, "Observation",
                                    observationGrid.Rows[observationGrid.SelectedCells[0].RowIndex].Cells[1].Value.ToString(),
                                    observationGrid.RowCount, observationGrid.SelectedCells[0].RowIndex);
                        //call the method to remove the selected element
                        ed.ObservationDelete(observationGrid.SelectedCells[0].RowIndex);
                        ReloadObservationRows();
                        CopySelectedRowToDetails();
                        EnablePitchProfile();


                    }
                    catch (System.Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                        this.caldeRex.AppendToExceptionFile(ex);
                    }
                }
                // The selection is cleared and the list rebuilt even when no cell was selected or
                // the delete failed.
                observationGrid.ClearSelection();
                PopulateObservationList(currentSurveyPath);
                this.Text = baseTitle;
            }
        }
        #endregion
        #region Methods

        private void resizePanelsToImage(string imageFilename)
        {
            Support.VideoCutExporter imgUtils = new Support.VideoCutExporter();
            Point imageSize = imgUtils.GetVideoResolution(imageFilename);
            // The ratio is width over height, so a 720x576 source gives 1.25, and a 400 pixel wide
            // panel is resized to 320 pixels high. A zero height gives an infinite ratio and a
            // panel height of 0.
            double ratio = (double)imageSize.X / (double)imageSize.Y;
            // Only the heights change; both panels keep their widths and take the media's aspect
            // ratio.
            this.previewPanel.Height = (int)(previewPanel.Width / ratio);
            this.ListPanel.Height = (int)(ListPanel.Width / ratio);
        }

        /// <summary>
        /// This lets us select the media to view or edit
        /// </summary>
        /// <param name="sender">A reference to the object that called this method</param>
        /// <param name="e">Additional data with objects calling this method</param>
        private void openSelectedFile(object sender, EventArgs e)
        {


            string observationFileName = string.Empty;
            this.Text = baseTitle;
            //what if a selection has not been made?
            if (SiteListBox.SelectedItem != null)
            {
                this.observationGrid.ClearSelection();
                observationFileName = SiteListBox.SelectedItem.ToString();
                //lets see what file extension we need to process
                string fileExt = System.IO.Path.GetExtension(observationFileName);
                // The extension check ignores case, so "a.mpg" and "A.MPG" are treated the same.
                // Files that are neither MPG nor JPG are ignored, and the title is left as the
                // base title.
                fileExt = fileExt.ToUpper();
                if (fileExt == ".MPG")                      //its a video
                {
                    // Videos use the Above view mode and pictures use Below; for a picture the
                    // image is loaded before the mode is set.
                    SetViewMode(ViewMode2.Above);
                    SelectVideo(observationFileName);
                    this.Text = baseTitle + currentSurveyPath + "\\" + observationFileName;
                }
                else if (fileExt == ".JPG")
                {
                    LoadImageFile(currentSurveyPath + "\\" + observationFileName);
                    SetViewMode(ViewMode2.Below);
                    this.Text = baseTitle + currentSurveyPath + "\\" + observationFileName;
                }
            }
        }


        /// <summary>
        /// Launches another form to view or edit the selected media file.
        /// </summary>
        /// <param name="sender">A reference to the object that called this method</param>
        /// <param name="e">Additional data with objects calling this method</param>
        private void editSelectedFile(object sender, EventArgs e)
        {
            //make sure the selection is not null
            if (SiteListBox.SelectedItem != null)
            {
                PollWorkerState();
                openFileForEditing(SiteListBox.SelectedItem.ToString());      //the function checks for null
            }
        }

        /// <summary>
        /// This launches the actual editing form to allow observations to be changed/removed, or the figure edited
        /// </summary>
        /// <param name="observationFileName">The name of the file - used to determine if the file
        /// is a picture or a video; it is replaced by the current list selection</param>
        private void openFileForEditing(string observationFileName)
        {
            if (SiteListBox.SelectedItem != null)
            {
                // The parameter is overwritten here by the list selection, so the value passed in
                // by the caller is never used.
                observationFileName = SiteListBox.SelectedItem.ToString();
                //check the extension!
                string fileExt = System.IO.Path.GetExtension(observationFileName);
                fileExt = fileExt.ToUpper();
                if (fileExt == ".MPG")
                {
                    StopVideoPlayback();
                    double textPos = 0.0;
                    bool update = false;
                    // The video editor starts at position 0.0, and its dialog result is not acted
                    // on.
                    VideoEditor ved = new VideoEditor(currentSurveyPath + "\\" + observationFileName, textPos, update);
                    ved.MoveInVideo(textPos);
                    DialogResult dr = ved.ShowDialog();
                }
                else if (fileExt == ".JPG")
                {
                    // A picture that already has observations is opened only after the user
                    // presses OK. Cancel is the default button, so pressing Enter leaves the
                    // picture unedited.
                    if (HasMedia(observationFileName))
                    {
                        string question = string.Format("We have Observations for this picture.\nTransformations should be done via Image > Transformation Editor.\n\n               {0}\n               {1}\n               {2}\n               {3}",
                            this.ImportNote, this.ExportNote, this.ImportLog, this.ExportLog);
                        if (MessageBox.Show(question, observationFileName, MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2) == DialogResult.OK)
                        {
                            PictEdit peclr = new PictEdit();
                            // The three flags are all true for a picture with observations; for a
                            // picture without observations the first two are false.
                            DialogResult dr = peclr.ShowDialog(this, currentSurveyPath + "\\" + observationFileName, true, true, true);
                            if (dr == DialogResult.OK)
                            {
                                // The editor can save under another name, so that name becomes the
                                // one reloaded and reselected in the list.
                                observationFileName = System.IO.Path.GetFileName(peclr.GetFileName);
                                LoadImageFile(currentSurveyPath + "\\" + observationFileName);
                            }
                        }
                    }
                    else
                    {
                        PictEdit pec = new PictEdit();
                        DialogResult dr = pec.ShowDialog(this, currentSurveyPath + "\\" + observationFileName, false, false, true);
                        if (dr == DialogResult.OK)
                        {
                            observationFileName = System.IO.Path.GetFileName(pec.GetFileName);
                            LoadImageFile(currentSurveyPath + "\\" + observationFileName);
                        }
                    }
                }
                CopySelectedRowToDetails();
                PopulateObservationList(currentSurveyPath);
                // If the name is not in the list, FindStringExact returns -1, and SetSelected then
                // throws.
                SiteListBox.SetSelected(SiteListBox.FindStringExact(observationFileName), true);

                // The survey field InspectionBy is read into currentLabelText for the next add or
                // edit dialog.
                this.currentLabelText = xmlUtilities.GetSurveyField(currentSurveyPath + "\\" + SurveyFileName, "InspectionBy").ToString();             //ready to populate the surveyor list box
            }
        }



        /// <summary>
        /// Paints small icons into the header cells of the observation dataGridView.
        /// Checks the column index of the datagridview, then draws the matching icon.
        /// </summary>
        /// <param name="sender">A reference to the object that called this method</param>
        /// <param name="e">Additional data with objects calling this method</param>
        private void paintSurveyHeaderIcons(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // The raw column index is cast to SurveyColumn, so the enum values must match the
            // grid's column order for icons to land on the right headers.
            SurveyColumn columnIndex = (SurveyColumn)e.ColumnIndex;
            if (columnIndex == SurveyColumn.Level3)
            {
                // Row index -1 is the header row; data cells in these columns keep their default
                // painting.
                if (e.RowIndex == -1)
                {
                    //get the left most image icon
                    Image icImageL = this.caldeRex.GetIcon(caldeRex.StartupPath + "\\Resources\\obsPicSmall.png");
                    // The background is painted first because setting e.Handled skips the default
                    // header painting, including its text.
                    e.PaintBackground(e.ClipBounds, false);
                    Point P = new Point();
                    P = e.CellBounds.Location;
                    P.X = P.X + 1;
                    P.Y = P.Y + 1;
                    //draw the small icon 
                    Rectangle rL = new Rectangle(P.X + 2, P.Y, e.CellBounds.Height - 3, e.CellBounds.Height - 3);
                    e.Graphics.DrawImage(icImageL, rL);
                    e.Handled = true;
                }
            }
            if (columnIndex == SurveyColumn.Level4)
            {
                if (e.RowIndex == -1)
                {
                    //get the right most image icon
                    Image icImageR = this.caldeRex.GetIcon(caldeRex.StartupPath + "\\Resources\\obsPicSmallx.png");
                    e.PaintBackground(e.ClipBounds, false);
                    Point P = new Point();
                    P = e.CellBounds.Location;
                    P.X = P.X + 1;
                    P.Y = P.Y + 1;
                    //draw the small icon on the left hand side
                    Rectangle rR = new Rectangle(P.X + 2, P.Y, e.CellBounds.Height - 3, e.CellBounds.Height - 3);
                    e.Graphics.DrawImage(icImageR, rR);
                    e.Handled = true;
                }
            }
            if (columnIndex == SurveyColumn.Level5)
            {
                if (e.RowIndex == -1)
                {
                    //get the red image icon
                    Image rdImage = this.caldeRex.GetIcon(caldeRex.StartupPath + "\\Resources\\imgSmallRed.png");
                    e.PaintBackground(e.ClipBounds, false);
                    Point P = new Point();
                    P = e.CellBounds.Location;
                    P.X = P.X + 1;
                    P.Y = P.Y + 1;
                    //draw the small icon 
                    Rectangle rR = new Rectangle(P.X + 2, P.Y, e.CellBounds.Height - 3, e.CellBounds.Height - 3);
                    e.Graphics.DrawImage(rdImage, rR);
                    e.Handled = true;
                }
            }
            if (columnIndex == SurveyColumn.Level6)
            {
                if (e.RowIndex == -1)
                {
                    //get the red image icon with cross
                    Image rdXImage = this.caldeRex.GetIcon(caldeRex.StartupPath + "\\Resources\\imgSmallRedX.png");
                    e.PaintBackground(e.ClipBounds, false);
                    Point P = new Point();
                    P = e.CellBounds.Location;
                    P.X = P.X + 1;
                    P.Y = P.Y + 1;
                    //draw the small icon 
                    Rectangle rR = new Rectangle(P.X + 2, P.Y, e.CellBounds.Height - 3, e.CellBounds.Height - 3);
                    e.Graphics.DrawImage(rdXImage, rR);
                    e.Handled = true;
                }
            }
            if (columnIndex == SurveyColumn.Level7)
            {
                if (e.RowIndex == -1)
                {
                    //get the CCTV video icon 
                    Image cctvImage = this.caldeRex.GetIcon(caldeRex.StartupPath + "\\Resources\\tvSmall.png");
                    e.PaintBackground(e.ClipBounds, false);
                    Point P = new Point();
                    P = e.CellBounds.Location;
                    P.X = P.X + 1;
                    P.Y = P.Y + 1;
                    //draw the small icon 
                    Rectangle rR = new Rectangle(P.X + 2, P.Y, e.CellBounds.Height - 3, e.CellBounds.Height - 3);
                    e.Graphics.DrawImage(cctvImage, rR);
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Enables the edit button when a row is clicked, and opens the survey for a newly clicked row.
        /// </summary>
        /// <param name="sender">A reference to the object that called this method</param>
        /// <param name="e">Additional data with objects calling this method</param>
        //a cell in the observation dataGridView has been clicked - get the location and route to appropriate handling function
        private void highlightClickedRow(object sender, DataGridViewCellMouseEventArgs e)
        {
            // A negative row index means a header was clicked, which neither enables Edit nor
            // opens a survey.
            if (e.RowIndex >= 0)
            {
                //enable the edit button
                editButton.Enabled = true;
                // A survey is opened only when the clicked row differs from SewerCount, so
                // clicking the same row again does not reopen it.
                if (SewerCount != e.RowIndex)
                {
                    OpenSurvey(e.RowIndex);
                }
            }
        }
        #endregion

    }
}
