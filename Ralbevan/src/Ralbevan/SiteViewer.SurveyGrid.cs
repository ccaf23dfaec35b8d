/*
 * Handles the survey grid of the site viewer form. Clicking a row's cells points currentSurveyPath
 * at that survey's folder, reloads its observations and switches to the chart, map or report tab.
 * The up and down commands reorder surveys in both SurveyList and the grid, then persist the
 * order. LoadSurveyDetails copies the chosen row into ResultGrid and, when pitch profiles are
 * enabled, loads the survey's "Pitch" files, showing the report tab only if one loads. Header
 * painting draws icons in several column headers, and two image loaders fill LogoBox sized to the
 * picture's aspect ratio.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;
using DateTimePicker = System.Windows.Forms.DateTimePicker;

namespace Ralbevan
{
	public partial class SiteViewer : Form
	{
		/// <summary>
		/// Rebuilds the detail view for one survey row using currentSurveyPath, so callers set that
		/// path first, as OpenSurvey and OnSurveyCellClick do. row_index must be a valid surveyGrid
		/// row whose first eight cells hold non-null values, since each one is converted with
		/// ToString.
		/// </summary>
		private void LoadSurveyDetails(int row_index)
		{
			// Clearing first leaves ResultGrid holding just the single row added below.
			ResultGrid.Rows.Clear();
			string[] survey_data = new string[] { 
                surveyGrid.Rows[row_index].Cells[0].Value.ToString(),
                surveyGrid.Rows[row_index].Cells[1].Value.ToString(),
                surveyGrid.Rows[row_index].Cells[2].Value.ToString(),
                surveyGrid.Rows[row_index].Cells[3].Value.ToString(),
                surveyGrid.Rows[row_index].Cells[4].Value.ToString(),
                surveyGrid.Rows[row_index].Cells[5].Value.ToString(),
                surveyGrid.Rows[row_index].Cells[6].Value.ToString(),
                surveyGrid.Rows[row_index].Cells[7].Value.ToString() };
            int index = this.ResultGrid.Rows.Add(survey_data);
            this.ResultGrid.ClearSelection();
			// IsLoaded starts false and ReportTab is removed, so the tab comes back only if at
			// least one pitch file loads below.
			IsLoaded = false;
			mainTabs.TabPages.Remove(ReportTab);

            if (caldeRex.PitchProfileEnabled)
            {
                this.ReportTab.Text = InspectionNote;

                // Each name returned for "Pitch" files in the survey folder is joined with a
                // packed suffix to form the file name passed to LoadFile.
                Labels = UtilityHelper.GetFileList(currentSurveyPath, "Pitch", false);

                if (Labels.Count > 0)
                {
                    // ResetChart runs once before any file is loaded, not once per file.
                    ResetChart();

                    foreach (string pp in Labels)
                    {
                        if (LoadFile(currentSurveyPath, pp + StringTable.EmbeddedStrings.ReadPackedString(54092)))
                        {
                            // ReportTab is re-added only while the control holds two pages, so
                            // with three files that all load, the first success adds it and the
                            // next two skip this.
                            if (mainTabs.TabPages.Count == 2)
                            {
                                mainTabs.TabPages.Add(ReportTab);
                            }
                            IsLoaded = true;
                        }
                    }
                    if (IsLoaded)
                    {
                        LoadRows();
                        // DetailGrid's first row, second cell names a subfolder; SaveChartImage is
                        // called only when that subfolder has no photo.jpg.
                        if (!File.Exists(currentSurveyPath + @"\" + DetailGrid.Rows[0].Cells[1].Value.ToString() + @"\photo.jpg"))
                        {
                            SaveChartImage(DetailGrid.Rows[0].Cells[1].Value.ToString(), false);
                        }
                    }
                }
            }
		}

		/// <summary>
		/// Makes row_index the current survey. The path comes from SurveyList at the same index, so
		/// SurveyList must stay in grid row order, which SwapSurveys keeps. The connection string
		/// is cleared, observations and the filter combo are reloaded for the new path, and
		/// LoadSurveyDetails runs last because it needs all of that state.
		/// </summary>
		private  void OpenSurvey(int row_index)
		{
			SelectedRow = row_index;
			editButton.Enabled = true;
		    SewerCount = row_index;
			SiteSurvey sitesurvey =  SurveyList[row_index];
			currentSurveyPath = sitesurvey.Path;
			ConnectionString = string.Empty;

			ReloadObservationRows();
            PopulateObservationList(currentSurveyPath);
			PopulateFileComboBox(FilterCombo, currentSurveyPath, StringTable.EmbeddedStrings.ReadPackedString(2729), string.Empty);
			List<string> pictures = new List<string>();
			xmlUtilities.GetObservationPictureList(currentSurveyPath + @"\photo.jpg", ref pictures);
			ResetConnection();
			// Clearing the logo and hiding the image view keeps a picture from the previous survey
			// off screen.
			LogoBox.BackgroundImage = null;
			SetViewMode(ViewMode2.Hidden);

			editButton.Enabled = true;
            // DeleteButton ends up visible when profile.jpg exists, otherwise when map.jpg exists,
            // and stays hidden when neither file is present.
            DeleteButton.Visible = false;
            if (File.Exists(currentSurveyPath + @"\profile.jpg"))
            {
                DeleteButton.Visible = File.Exists(currentSurveyPath + @"\profile.jpg");
            }else if (File.Exists(currentSurveyPath + @"\map.jpg"))
            {
                DeleteButton.Visible = File.Exists(currentSurveyPath + @"\map.jpg");
            }

            LoadSurveyDetails(row_index);
		}

        /// <summary>
        /// The column index is cast straight to SurveyColumn, so the enum order must match the
        /// grid's column order. Cells in Level3 to Level6 whose text is exactly "False" get a red
        /// background; any other text gets light green with black text. All other columns keep
        /// their default style.
        /// </summary>
        void OnCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            SurveyColumn col = (SurveyColumn)(e.ColumnIndex);

            switch (col)
            {
                case SurveyColumn.Level3:
                case SurveyColumn.Level4:
                case SurveyColumn.Level5:
                case SurveyColumn.Level6:
                    // Formatting is skipped while the grid has no rows.
                    if (surveyGrid.Rows.Count > 0)
                    {
                        if (surveyGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString() == "False")
                        {
                            e.CellStyle.BackColor = Color.Red;
                        }
                        else
                        {
                            e.CellStyle.BackColor = Color.LightGreen;
                            e.CellStyle.ForeColor = Color.Black;
                        }
                    }
                    break;
            }
        }

		/// <summary>
		/// Header clicks (RowIndex -1) are ignored. Level3 and Level4 show ChartTab and Level5
		/// shows MapTab after setting the path and reloading observations, without going through
		/// OpenSurvey. Level6 opens the full survey on ReportTab only when its cell holds a
		/// positive count. The other listed columns do nothing.
		/// </summary>
		private void OnSurveyCellClick(object sender, DataGridViewCellEventArgs e)
		{
			ResetTimer();
			if (e.RowIndex >= 0)
			{
				SelectedRow = e.RowIndex;
				// OpenSurvey is the only method here that re-enables editButton, so after a click
				// it is enabled only on the Level6 path.
				editButton.Enabled = false;
				SurveyColumn col = (SurveyColumn)e.ColumnIndex;
				switch (col)
				{
                    case SurveyColumn.Level3:
                        currentSurveyPath = SurveyList[e.RowIndex].Path;
                        ReloadObservationRows();
                        PopulateObservationList(currentSurveyPath);
                        mainTabs.SelectedTab = ChartTab;
                        mainTabs.Focus();
						LoadSurveyDetails(e.RowIndex);
						break;
                    case SurveyColumn.Level4:
                        currentSurveyPath = SurveyList[e.RowIndex].Path;
                        ReloadObservationRows();
                        PopulateObservationList(currentSurveyPath);
                        mainTabs.SelectedTab = ChartTab;
                        mainTabs.Focus();
						LoadSurveyDetails(e.RowIndex);
						break;
					case SurveyColumn.Level5:
                        currentSurveyPath = SurveyList[e.RowIndex].Path;
                        ReloadObservationRows();
                        PopulateObservationList(currentSurveyPath);
                        mainTabs.SelectedTab = MapTab;
                        mainTabs.Focus();
						LoadSurveyDetails(e.RowIndex);
						break;
					case SurveyColumn.Zero:
						break;
					case SurveyColumn.Level1:
						break;
					case SurveyColumn.Level2:
						break;
					case SurveyColumn.Level7:
						break;
					case SurveyColumn.Level6:
					    // Convert.ToInt32 throws on text that is not an integer. A value of "0"
					    // opens nothing, while "3" opens the survey.
					    int points = Convert.ToInt32(surveyGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString());
					    if (points > 0)
					    {
					        OpenSurvey(e.RowIndex);
					        mainTabs.SelectedTab = ReportTab;
					        mainTabs.Focus();
					    }
						break;
				}
			}
		}

		/// <summary>
		/// Swaps the current row with the one above and then writes the new order with
		/// WriteSurveyIndex. Row 0 cannot move, so from row 3 the survey goes to row 2.
		/// </summary>
		void MoveSurveyUp(object sender, System.EventArgs e)
		{
			if (surveyGrid.CurrentCell != null) 
			{
				if (surveyGrid.SelectedRows != null)
				{
					int oldIndex = surveyGrid.CurrentCell.RowIndex;
					if (surveyGrid.CurrentCell.RowIndex > 0)
					{
						SwapSurveys(SurveyList, oldIndex, oldIndex - 1);
                        WriteSurveyIndex();
					}
				}
			}
		}

		/// <summary>
		/// The mirror of MoveSurveyUp: the last row, at RowCount - 1, cannot move down, so nothing
		/// changes or gets written there.
		/// </summary>
		void MoveSurveyDown(object sender, System.EventArgs e)
		{
			if (surveyGrid.CurrentCell != null) 
			{
				if (surveyGrid.SelectedRows != null) 
				{
					int oldIndex = surveyGrid.CurrentCell.RowIndex;
					if (surveyGrid.CurrentCell.RowIndex < surveyGrid.RowCount - 1)
					{
						SwapSurveys(SurveyList, oldIndex, oldIndex + 1);
                        WriteSurveyIndex();
					}
				}
			}
		}

		/// <summary>
		/// Swaps entries a and b in data_list, then moves the grid's current row to index b so the
		/// list and grid stay in the same order. Both callers pass the current row as a, and the
		/// grid move relies on that.
		/// </summary>
		void SwapSurveys(List<SiteSurvey> data_list, int a, int b)
		{
			SiteSurvey Row = new SiteSurvey();
			Row = data_list[a];
			data_list[a] = data_list[b];
			data_list[b] = Row;
            DataGridViewRow Rowdgv = surveyGrid.CurrentRow;
            surveyGrid.Rows.Remove(Rowdgv);
            surveyGrid.Rows.Insert(b, Rowdgv);
            // Making row b current and selected keeps the moved survey under the cursor, so
            // repeated up or down commands keep moving the same survey.
            surveyGrid.CurrentCell = surveyGrid.Rows[b].Cells[0];
           
            surveyGrid.ClearSelection();
            surveyGrid.Rows[b].Cells[0].Selected = true;
            surveyGrid.ClearSelection();
            surveyGrid.Rows[b].Selected = true;
            surveyGrid.Focus();
		}

		/// <summary>
		/// Custom-paints the header cells (RowIndex -1) of columns 1, 4, 5, 6, 7 and 8 with an icon
		/// loaded through caldeRex.GetIcon from the startup path. Each block differs only in its
		/// column and packed icon name. Headers of other columns paint normally.
		/// </summary>
		void OnHeaderCellPaint(object sender, DataGridViewCellPaintingEventArgs e)
		{
            if (e.ColumnIndex == 1 && e.RowIndex == -1)
            {

                Image img = caldeRex.GetIcon(caldeRex.StartupPath + StringTable.EmbeddedStrings.ReadPackedString(65567));

                // The background is painted first because setting Handled below stops the default
                // painting, header text included.
                e.PaintBackground(e.ClipBounds, false);

                Point ColumnPosition = e.CellBounds.Location;
                ColumnPosition.Y = ColumnPosition.Y + 1;
                ColumnPosition.X = ColumnPosition.X + 1;

                // The square icon side is the cell height minus 3, offset 3 pixels right and 1
                // down from the cell corner. A 22-pixel-high cell at (100,0) gives a 19x19 icon at
                // (103,1).
                Rectangle drawRect = new Rectangle(
                    ColumnPosition.X + 2,
                    ColumnPosition.Y,
                    e.CellBounds.Height - 3,
                    e.CellBounds.Height - 3);

                e.Graphics.DrawImage(img, drawRect);

                e.Handled = true;
            }
            if (e.ColumnIndex == 4 && e.RowIndex == -1)
            {

                Image img = caldeRex.GetIcon(caldeRex.StartupPath + StringTable.EmbeddedStrings.ReadPackedString(65606));

                e.PaintBackground(e.ClipBounds, false);

                Point ColumnPosition = e.CellBounds.Location;
                ColumnPosition.Y = ColumnPosition.Y + 1;
                ColumnPosition.X = ColumnPosition.X + 1;

                Rectangle drawRect = new Rectangle(
                    ColumnPosition.X + 2,
                    ColumnPosition.Y,
                    e.CellBounds.Height - 3,
                    e.CellBounds.Height - 3);

                e.Graphics.DrawImage(img, drawRect);

                e.Handled = true;
            }
            if (e.ColumnIndex == 5 && e.RowIndex == -1)
            {

                Image img = caldeRex.GetIcon(caldeRex.StartupPath + StringTable.EmbeddedStrings.ReadPackedString(65651));

                e.PaintBackground(e.ClipBounds, false);

                Point ColumnPosition = e.CellBounds.Location;
                ColumnPosition.Y = ColumnPosition.Y + 1;
                ColumnPosition.X = ColumnPosition.X + 1;

                Rectangle drawRect = new Rectangle(
                    ColumnPosition.X + 2,
                    ColumnPosition.Y,
                    e.CellBounds.Height - 3,
                    e.CellBounds.Height - 3);

                e.Graphics.DrawImage(img, drawRect);

                e.Handled = true;
            }
            if (e.ColumnIndex == 6 && e.RowIndex == -1)
            {

                Image img = caldeRex.GetIcon(caldeRex.StartupPath + StringTable.EmbeddedStrings.ReadPackedString(65684));

                e.PaintBackground(e.ClipBounds, false);

                Point ColumnPosition = e.CellBounds.Location;
                ColumnPosition.Y = ColumnPosition.Y + 1;
                ColumnPosition.X = ColumnPosition.X + 1;

                Rectangle drawRect = new Rectangle(
                    ColumnPosition.X + 2,
                    ColumnPosition.Y,
                    e.CellBounds.Height - 3,
                    e.CellBounds.Height - 3);

                e.Graphics.DrawImage(img, drawRect);

                e.Handled = true;
            }
            if (e.ColumnIndex == 7 && e.RowIndex == -1)
            {

                Image img = caldeRex.GetIcon(caldeRex.StartupPath + StringTable.EmbeddedStrings.ReadPackedString(65719));

                e.PaintBackground(e.ClipBounds, false);

                Point ColumnPosition = e.CellBounds.Location;
                ColumnPosition.Y = ColumnPosition.Y + 1;
                ColumnPosition.X = ColumnPosition.X + 1;

                Rectangle drawRect = new Rectangle(
                    ColumnPosition.X + 2,
                    ColumnPosition.Y,
                    e.CellBounds.Height - 3,
                    e.CellBounds.Height - 3);

                e.Graphics.DrawImage(img, drawRect);

                e.Handled = true;
            }
            if (e.ColumnIndex == 8 && e.RowIndex == -1)
            {

                Image img = caldeRex.GetIcon(caldeRex.StartupPath + StringTable.EmbeddedStrings.ReadPackedString(65462));

                e.PaintBackground(e.ClipBounds, false);

                Point ColumnPosition = e.CellBounds.Location;
                ColumnPosition.Y = ColumnPosition.Y + 1;
                ColumnPosition.X = ColumnPosition.X + 1;

                Rectangle drawRect = new Rectangle(
                    ColumnPosition.X + 2,
                    ColumnPosition.Y,
                    e.CellBounds.Height - 3,
                    e.CellBounds.Height - 3);

                e.Graphics.DrawImage(img, drawRect);

                e.Handled = true;
            }
		}

		/// <summary>
		/// TryGetImageFile resolves image_index to a path. The method returns false when no file is
		/// found or loading throws, and true once the image is shown. The window title is set to
		/// baseTitle plus the path before loading.
		/// </summary>
		private bool LoadImageAt(int image_index)
		{
			bool loaded = false;
			string file_name = string.Empty;
			if (TryGetImageFile(image_index, ref file_name))
			{
				try
				{
					this.Text = baseTitle + file_name;
					FileStream fs = new FileStream(file_name, FileMode.Open, FileAccess.Read);
					LogoBox.BackgroundImage = Image.FromStream(fs);
					// LogoBox keeps its width and takes a height that preserves the image's aspect
					// ratio. An 800x600 image in a 400-wide box gives a ratio of 0.75 and a height
					// of 300. Convert.ToInt16 throws above 32767.
					double ratio = (double)LogoBox.BackgroundImage.Height / (double)LogoBox.BackgroundImage.Width;
					LogoBox.Height = Convert.ToInt16(LogoBox.Width * ratio);
					LogoBox.BackgroundImageLayout = ImageLayout.Zoom;
					SetViewMode(ViewMode2.Below);
					fs.Close();
					loaded = true;
				}
				catch (Exception ex)
				{
					// A failure is shown to the user and appended to the exception file, and the
					// method reports false.
					MessageBox.Show(ex.Message);
					caldeRex.AppendToExceptionFile(ex);
					return false;
				}
			}
			return loaded;
		}

		/// <summary>
		/// Performs the same load and resize as LoadImageAt for an explicit path, without changing
		/// the title or returning a result. Failures are reported the same way.
		/// </summary>
		private void LoadImageFile(string file_name)
		{
			try
			{
				FileStream fs = new FileStream(file_name, FileMode.Open, FileAccess.Read);
				LogoBox.BackgroundImage = Image.FromStream(fs);
				double ratio = (double)LogoBox.BackgroundImage.Height / (double)LogoBox.BackgroundImage.Width;
				LogoBox.Height = Convert.ToInt16(LogoBox.Width * ratio);
				LogoBox.BackgroundImageLayout = ImageLayout.Zoom;
				SetViewMode(ViewMode2.Below);
				fs.Close();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
				caldeRex.AppendToExceptionFile(ex);
			}
		}
	}
}
