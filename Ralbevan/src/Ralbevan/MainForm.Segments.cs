/*
 * Keeps a list of time segments in playlistGrid and opens, exports and inspects the current video
 * around it. AddSegment takes the paused player's positions and adds them as a row: three visible
 * formatted-time columns, then three hidden columns with the raw seconds. ExportButton_Click reads
 * hidden columns 3 and 4 back as cuts for VideoCutExporter, and on success SaveExportedVideo moves
 * the exporter's temporary output to a user-chosen file. OnMruFile, MainForm_DragDrop and ReopenAt
 * share one opening order: CloseCurrentVideo, CloseSource, OpenSource, then ApplyState.
 */
using System;
using System.IO;
using Microsoft.Win32;
using System.Reflection;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms.DataVisualization.Charting;

using DirectShowLib;

using Support;
using System.Collections.Generic;

namespace Ralbevan
{
	public partial class MainForm : System.Windows.Forms.Form
	{

		/// <summary>
		/// Splits a seconds value into zero-padded hours, minutes and seconds with milliseconds;
		/// for example 3725.5 leaves 125.5 after the hours step, 5.5 after the minutes step, and
		/// gives "01:02:05.500".
		/// </summary>
		private string FormatTime( double seconds )
		{			
			string hoursText, minutesText, secondsText;
			double hours, minutes, rest, whole;
			
			if( seconds < 3600 )
			{
				hours = 0;
			}
			else
			{
				// The int cast truncates, so only whole hours are taken off; minutes below work
				// the same way.
				whole = ( int ) ( seconds / 3600 );
				hours = ( double )whole;
				seconds = seconds - ( whole * 3600 );
			}
			
			hoursText = string.Format( "{0:00}", hours );

			if( seconds < 60  )
			{
				minutes = 0;
			}
			else
			{
				whole = ( int ) ( seconds / 60 );
				minutes = ( double )whole;
				seconds = seconds - ( whole * 60 );
			}

			minutesText = string.Format( "{0:00}", minutes );

			rest = seconds;
			secondsText = string.Format( "{0:00.000}", rest );

			return hoursText+":"+minutesText+":"+secondsText;

		}

		private void RemoveItemFromStreamList(int rowIndex)
		{
			playlistGrid.Rows.RemoveAt(rowIndex);
		}

		private void BeginMarkerDrawing()
		{
			System.Drawing.Graphics graphics = coverPictureBox.CreateGraphics();
			graphics.Clear(System.Drawing.Color.White);
		}

		/// <summary>
		/// Sums hidden column 5 over every row except the last, which is not counted as a segment,
		/// and shows the total in albumLabel; with only that row left, both labels are hidden.
		/// </summary>
		private void UpdateTotalDuration()
		{
			if (playlistGrid.Rows.Count==1)
			{
				artistLabel.Visible = false;
				albumLabel.Visible = false;
			}
			else
			{
				artistLabel.Visible = true;
				albumLabel.Visible = true;
				int row;
				double total = 0;
				for (row = 0; row < playlistGrid.Rows.Count - 1; row++)
				{
					total = total + Convert.ToDouble(playlistGrid.Rows[row].Cells[5].Value.ToString());
				}
				albumLabel.Text = FormatTime(total);
			}
		}

        /// <summary>
        /// Builds one cut per segment row from hidden columns 3 and 4 (raw start and end seconds)
        /// and passes the list to the exporter with the current file.
        /// </summary>
        private void ExportButton_Click(object sender, System.EventArgs e)
        {
            List<CutType> cuts = new List<CutType>();
            VideoEditor.CutType cut;
            for (int row = 0; row < playlistGrid.RowCount - 1; row++)
            {
                cut.Start = Convert.ToDouble(String.Format("{0:00.00}", playlistGrid.Rows[row].Cells[3].Value.ToString()));
                cut.End = Convert.ToDouble(String.Format("{0:00.00}", playlistGrid.Rows[row].Cells[4].Value.ToString()));
                cuts.Add(cut);
            }
            VideoCutExporter exporter = new VideoCutExporter();
            if (exporter.ExportCuts(cuts, this.currentFile))
            {
                SaveExportedVideo(exporter.SourceName);
            }
            else
            {
                // On export failure the message text is trackYear and the caption is trackComment.
                DialogResult result = MessageBox.Show(trackYear, trackComment, MessageBoxButtons.OK);
            }
        }
        
		/// <summary>
		/// Shows the save dialog again until the exported file is copied or the user cancels.
		/// </summary>
		private void SaveExportedVideo(string sourceName)
		{

			SaveFileDialog dialog = new SaveFileDialog();

			dialog.InitialDirectory = currentTitle;

			// The stored setting is put in front of the fixed filter list, so it must be empty or
			// end in a valid filter separator.
			string filterPrefix = libraryStore.GetSetting(@"Software\buZZ\PureVideo\" + caldeRex.CurrentLanguage.ToString(), "ConcatSave", "Path");
			dialog.Filter = filterPrefix + "Avi File|*.avi*|WMV File|*.wmv*|MOV file|*.mov*|Movie files|*.avi;*.wmv;*.mov";
			dialog.AddExtension = true;
            dialog.FilterIndex = 1;
            dialog.RestoreDirectory=true;
			dialog.FileName = Path.GetFileName(sourceName) + " - Closed";
			bool done = false;
			while( done ==false)
			{
				if( dialog.ShowDialog() == DialogResult.OK)
				{
					// Case-insensitive check that refuses to write over the video that is open.
					if( dialog.FileName.ToLower() == currentFile.ToLower())
					{
						DialogResult result = MessageBox.Show( trackBitrate + " " + dialog.FileName, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
					}
					else
					{
						if( File.Exists(dialog.FileName) )
						{
							// Resets the attributes so a read-only target does not stop the
							// overwriting copy below.
							File.SetAttributes( dialog.FileName, FileAttributes.Normal );
						}
					
						try 
						{
							// Copies the exporter's temporary output, then deletes it; done is set
							// only when both succeed, so any failure reopens the dialog.
							File.Copy( caldeRex.MyDocumentsFolder + "\\" + Application.ProductName + "\\Temp\\out.m2v", dialog.FileName, true );
							File.Delete( caldeRex.MyDocumentsFolder + "\\" + Application.ProductName + "\\Temp\\out.m2v" );
							done = true;
						} 
						catch 
						{
							DialogResult result = MessageBox.Show( trackBitrate + " " + dialog.FileName, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
						}
					}
				}
				else
				{
					done = true;
				}
			}
		}
             

		private void PictureFolderButton_Click(object sender, System.EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
			dialog.ShowNewFolderButton = false;
            dialog.SelectedPath = libraryStore.GetSetting(@"Software\buZZ\PureVideo\"
                            , "Path", ""
                            );
			dialog.Description = trackPath;

			// The folder is stored and the stills form opened only if it holds at least one .jpg;
			// GetUpperBound(0) is -1 for an empty array.
			if( dialog.ShowDialog() == DialogResult.OK )
			{
				DirectoryInfo folder= new DirectoryInfo(dialog.SelectedPath);
				FileInfo[] files = folder.GetFiles( "*.jpg" );
				if( files.GetUpperBound( 0 ) >= 0 )
				{
					libraryStore.SaveSetting(@"Software\buZZ\PureVideo\", "Path", dialog.SelectedPath );

					caldeRex.ClassicPictureFolder = dialog.SelectedPath;
					libraryStore.Save();
					DisplayStills formPicture = new DisplayStills(false);
					
					DialogResult result = formPicture.ShowDialog();
				}
				else
				{
					DialogResult result = MessageBox.Show( trackTitle );
				}

			}
			
		}

		private void ConcatButton_Click(object sender, System.EventArgs e)
        {
            // The current title folder is stored as both the add folder and the save folder, in
            // the settings and in caldeRex, and saved before the concatenation form opens.
            libraryStore.SaveSetting(@"Software\buZZ\PureVideo\", "ConcatAddPath", currentTitle );
			caldeRex.ConcatFormAddFolder = currentTitle;
			libraryStore.SaveSetting(@"Software\buZZ\PureVideo\", "Concatpath", currentTitle );
			caldeRex.ConcatFormSaveFolder = currentTitle;
			libraryStore.Save();
			
			ConcatForm Form = new ConcatForm();

			DialogResult result = Form.ShowDialog();
		}

		private void CopyFrameButton_Click(object sender, System.EventArgs e)
		{
				// GetCurrentImage hands back an unmanaged buffer; the finally block frees it even
				// if building the bitmap or using the clipboard throws.
				IntPtr intPrt = grabber.GetCurrentImage();

				try
				{
					Bitmap btmp = grabber.CreateBitmap(intPrt);
					DataObject o = new DataObject();
					o.SetData( DataFormats.Bitmap, true, btmp );
					// Passing true keeps the bitmap on the clipboard after the application exits.
					Clipboard.SetDataObject(o, true);
				}
				finally
				{
					Marshal.FreeCoTaskMem(intPrt);
				}
		}
     

		/// <summary>
		/// Opens a most-recently-used entry, moving it to the top on success and dropping it if the
		/// file is missing or opening throws; the list is written to the registry either way.
		/// </summary>
		private void OnMruFile(int number, string filename)
		{
			if( File.Exists( filename ))
			{
				mruMenu.SetFirstFile( number );
				
				try
				{	
					CloseCurrentVideo();
					caldeRex.ClassicActiveVideo = filename;
					Mfilename = filename;
					currentTitle = GetParentFolder(filename);
					
					CloseSource();
					if( Path.GetExtension( currentFile ) == ".mp3")
					{
						VideoCutExporter pureAudio = new VideoCutExporter();
						Point res = pureAudio.GetVideoResolution( currentFile );
						// Fits the panel height to the source aspect ratio; 1280x720 gives 1.777…,
						// so a 640-wide panel becomes 360 high.
						double ratio = ( double )res.X / ( double )res.Y;
						videoPanel.Height = (int)((double)videoPanel.Width / ratio);
					}

					OpenSource();
					
					ApplyState( displayMode );
					
					this.Text = trackTag + " - " + currentFile;

				}
				catch (System.Exception excep)
				{
					mruMenu.RemoveFile( number );
					string reportMessage = excep.ToString() + " " + excep.Source.ToString();
					DialogResult result = MessageBox.Show( reportMessage );
					caldeRex.AppendToExceptionFile( excep );

				}
			}
			else
			{
				mruMenu.RemoveFile( number );	
			}

			mruMenu.SaveToRegistry();
		
		}


		private void MainForm_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Only the first dropped file is used, and only if its extension is one of the four
			// accepted types, compared case-insensitively.
			string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
			
			if( File.Exists( files[0] ))
				
			{
				string extension = files[0].Substring( files[0].LastIndexOf( "." ) );
				if( extension.ToUpper() == ".MP3" || extension.ToUpper() == ".WMV"  || extension.ToUpper() == ".AVI" || extension.ToUpper() == ".MOV"  )
				{
					CloseCurrentVideo();
					caldeRex.ClassicActiveVideo = files[0];

					Mfilename = files[0];
					currentTitle = GetParentFolder( Mfilename );
					CloseSource();

					// The form's own width-to-height ratio is the fallback when the resolution
					// query throws.
					double ratio = (double)this.Width / (double)this.Height;
					try
					{
						VideoCutExporter pureAudio = new VideoCutExporter();
						Point res = pureAudio.GetVideoResolution( currentFile );
						ratio = ( double )res.X / ( double )res.Y;
						videoPanel.Height = (int)((double)videoPanel.Width / ratio);
					}
					catch
					{

						videoPanel.Height = (int)((double)videoPanel.Width / ratio);
					}
		
					OpenSource();
	
					ApplyState( displayMode );
		
					mruMenu.AddFile( currentFile  );
					this.Text = trackTag + " - " + currentFile;

				}
			}		
		}



        private void MainForm_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
        {
            // Only file drops get an effect; anything else leaves the default, so the drop is
            // refused.
            if (e.Data.GetDataPresent(DataFormats.FileDrop, false) == true)
                e.Effect = DragDropEffects.All;
        }

      
		/// <summary>
		/// Adds the six segment columns: three visible headers taken from label texts, then three
		/// hidden ones for raw seconds.
		/// </summary>
		public void populateDataGrid()
		{
			
			try
			{	
				int colStart = playlistGrid.Columns.Add( "Start", elapsedLabel2.Text );
				int colEnd = playlistGrid.Columns.Add( "End", remainingLabel.Text);
				int colName = playlistGrid.Columns.Add( "Name", statusLabel2.Text);

				int colTime2 = playlistGrid.Columns.Add( "Start2", "FPS");
				playlistGrid.Columns.Add( "End2", "FPS");
				playlistGrid.Columns.Add( "End2", "FPS");
						
				DataGridViewColumn column = playlistGrid.Columns[0];
				playlistGrid.Sort(column, ListSortDirection.Descending);
				
				ClearGridSelection();

				// Every column is made non-sortable with a fixed width; index 3 and above are
				// hidden.
				for (int d = 0; d < playlistGrid.Columns.Count; d++)
				{
					playlistGrid.Columns[d].SortMode = DataGridViewColumnSortMode.NotSortable;
					playlistGrid.Columns[d].Width = 90;
					if(d>2)
					{
						playlistGrid.Columns[d].Visible=false;
					}
				}

				playlistGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
		
			}
			catch(Exception excep)
			{
				string reportMessage = excep.ToString() + " " + excep.Source.ToString();
				MessageBox.Show( reportMessage);
				caldeRex.AppendToExceptionFile( excep );


			}

		}
	

		/// <summary>
		/// Clears the grid selection and deselects each row except the last.
		/// </summary>
		private void ClearGridSelection()
		{
			playlistGrid.ClearSelection();
			for (int d = 0; d < playlistGrid.RowCount - 1; d++)
			{
				playlistGrid.Rows[d].Selected = false;
			}
		}



		/// <summary>
		/// Records a segment only while playback is paused; the buttons, player reset and marker
		/// redraw below run in every case.
		/// </summary>
		private void AddSegment()
		{
			if (isPlaying && isPaused)
			{
				if (seekPosition == 0)
				{
					// A zero start becomes 0.033 seconds, so a segment never starts at exactly
					// zero.
					seekPosition = 0.033;
				}

				double swap;
				// If the start is after the end the two are swapped and the labels rebuilt; for
				// example 12 and 5 become start 5, end 12, duration 7.
				if(seekPosition > playbackRate)
				{
					swap = playbackRate;
					playbackRate = seekPosition;
					seekPosition = swap;

					statusLabel.Text = FormatTime( seekPosition );
					timeLabel.Text = FormatTime( playbackRate );

					volumeLevel = seekPosition - playbackRate;
					volumeLevel = System.Math.Abs(volumeLevel);
					durationLabel.Text = FormatTime( volumeLevel );
				}
				
				ValidateSegments();
			
				DataGridViewColumn column = playlistGrid.Columns[0];
				// Row values follow the column layout: three formatted labels, then the raw
				// seekPosition, playbackRate and volumeLevel that export and the total read back.
				string [] row = new string [] {statusLabel.Text, timeLabel.Text, durationLabel.Text, seekPosition.ToString(), playbackRate.ToString(), volumeLevel.ToString()};
				int index = playlistGrid.Rows.Add(row);
				column = playlistGrid.Columns[1];
				// Sorts by the end-time text; FormatTime's fixed-width output makes text order
				// match time order while hours stay below 100.
				playlistGrid.Sort(column, ListSortDirection.Ascending);

				ClearGridSelection();

				// Selects the new row again by matching its start text after the sort; if several
				// rows match, the last one is selected.
				for (int ind = 0; ind < playlistGrid.RowCount - 1; ind++)
				{
					string current = playlistGrid.Rows[ind].Cells[0].Value.ToString();

					if (current == row[0])
					{
						selectedIndex = ind;
						SelectCurrentRow();
					}
				}
	
			}
			
			loopButton.Enabled = true;
			insertButton.Enabled = true;
			fullscreenButton.Enabled = true;


			ResetPlayerState();
			DrawSelectionMarkers();

			closeButton.Enabled = true;

		}
		
		/// <summary>
		/// Needs selectedIndex to point to an existing row; it also switches the grid away from
		/// full-row selection.
		/// </summary>
		private void SelectCurrentRow()
		{
			playlistGrid.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
			playlistGrid.Rows[selectedIndex].Selected = true;
			playlistGrid.CurrentCell = playlistGrid.Rows[selectedIndex].Cells[0];
		}
		
			

		private void PlaylistGrid_CellClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
		{
			// A row index of -1 means the column header was clicked, which is ignored.
			if (e.RowIndex >= 0)
			{
				playlistGrid.Rows[e.RowIndex].Selected = true;
				selectedIndex = e.RowIndex;
				playlistGrid.CurrentCell = playlistGrid.Rows[selectedIndex].Cells[0];
			}
		}

        private void PlaylistGrid_RowHeaderMouseClick(object sender, System.Windows.Forms.DataGridViewCellMouseEventArgs e)
        {
            playlistGrid.Rows[e.RowIndex].Selected = true;
            selectedIndex = e.RowIndex;
            playlistGrid.CurrentCell = playlistGrid.Rows[selectedIndex].Cells[0];
        }


		public System.Drawing.Point GetScreenResolution()
		{
			return new System.Drawing.Point(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);

		}

		private void UpdatePositionDisplay()
		{
			if (grabber != null)
			{	
				// Scales the position to the track bar range; 30 s of a 120 s fadeOutDuration with
				// Maximum 1000 gives 250, truncated to an int.
				positionTrackBar.Value = (int)(grabber.currentPosition * positionTrackBar.Maximum / fadeOutDuration);
				elapsedLabel.Text = FormatTime(grabber.currentPosition);
			}
		}
        

		/// <summary>
		/// Reloads the current file from scratch, then restores the given position after the reload
		/// so the new graph receives it.
		/// </summary>
		private void ReopenAt( double position, DisplayMode mode)
		{
				CloseCurrentVideo();
				CloseSource();
				OpenSource();
				
				ApplyState( displayMode );

				mruMenu.AddFile( currentFile  );
				this.Text = trackTag + " - " + currentFile;
				grabber.Stop();
				LoadVideo();
			
				//Make sure its greater than zero
				if( position == 0 )
				{
					position = .033;
				}

				// The playback tick is refreshed only when the requested mode is Ready.
				if( mode  == DisplayMode.Ready )
				{
					UpdatePlaybackTick();
				}

					

				grabber.currentPosition = position;

			}


		/// <summary>
		/// Reports whether a Word automation object can be created; the instance is quit at once,
		/// passing Missing for its optional arguments, and any exception gives false.
		/// </summary>
		public bool CheckforWord()
		{
			bool retval = false;
			try
			{
				Word.ApplicationClass wordApp = new Word.ApplicationClass();
				retval = true;
				object nullobject = System.Reflection.Missing.Value;
				wordApp.Quit(ref nullobject, ref nullobject, ref nullobject);
			}
			catch
			{
				retval = false;
			}
			return retval;

		}
		

	}
}
