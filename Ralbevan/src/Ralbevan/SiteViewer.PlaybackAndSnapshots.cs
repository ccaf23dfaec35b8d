/*
 * Runs the playback toolbar, video snapshots, report saving and the observation grid of the site
 * viewer form. ApplyViewState enables and disables toolbar controls for each ViewState.
 * RewindToStart resets the position and sets Descending, then PlaybackCompleted stops the source
 * and moves to ByDistance. An annotated snapshot chooses a defect code, calls TakeSnapshot to
 * write a JPEG whose name is kept in MapSource, and passes that name and the position in
 * thousandths to the parameter dialog. A grid click rereads the row from the job file through
 * cached predicates to decide whether to open an image, a media file or a plain dialog.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Globalization;
using System.Collections.Generic;
using System.Drawing;

using static Ralbevan.Sewer;
using static Ralbevan.XMLutilities;

namespace Ralbevan
{
	public partial class SiteViewer : System.Windows.Forms.Form
	{
		
		#region "---------- Playback/Slide Show Methods ----------"
		
		// Enable/Disable toolbar controls depending on the view state
		private void ApplyViewState( ViewState state )
		{
			// Any exception while setting controls is shown in a message box and appended to the
			// exception file; it does not reach the caller.
			try
			{
				// Set control enabled based on view state setting
				ViewState viewMode = state;
				// Each case sets Enabled on its own list of controls. ByDistance does not set
				// ZoomOutButton, so that button keeps the value left by the previous state.
				switch (viewMode)
				{
					case ViewState.ByDistance:
						RefreshButton.Enabled = true;
						SaveButton.Enabled = false;
						ImportButton.Enabled = true;
						ZoomInButton.Enabled = true;
						PrintButton.Enabled = true;
						CloseButton.Enabled = true;
						ExportButton.Enabled = true;
						HelpButton.Enabled = true;
						ZoomTrack.Enabled = true;
						ProfileCombo.Enabled = true;
						break;
					
					case ViewState.Descending:
						RefreshButton.Enabled = true;
						SaveButton.Enabled = false;
						ImportButton.Enabled = true;
						ZoomInButton.Enabled = true;
						PrintButton.Enabled = true;
						CloseButton.Enabled = true;
						ExportButton.Enabled = true;
						ZoomOutButton.Enabled = true;
						HelpButton.Enabled = true;
						ZoomTrack.Enabled = true;
						ProfileCombo.Enabled = true;
						break;
					
					case ViewState.ByHeight:
						RefreshButton.Enabled = false;
						SaveButton.Enabled = true;
						ImportButton.Enabled = true;
						ZoomInButton.Enabled = true;
						PrintButton.Enabled = false;
						CloseButton.Enabled = false;
						ExportButton.Enabled = true;
						ZoomOutButton.Enabled = true;
						ZoomTrack.Enabled = true;
						ProfileCombo.Enabled = true;
						HelpButton.Enabled = true;
						break;

					// Ascending disables every control listed here, Help included, and also clears
					// the current highlight.
					case ViewState.Ascending:
						RefreshButton.Enabled = false;
						SaveButton.Enabled = false;
						ImportButton.Enabled = false;
						ZoomInButton.Enabled = false;
						PrintButton.Enabled = false;
						CloseButton.Enabled = false;
						ExportButton.Enabled = false;
						ZoomOutButton.Enabled = false;
						ZoomTrack.Enabled = false;
						ProfileCombo.Enabled = false;
						HelpButton.Enabled = false;
						ClearHighlight();
						break;

					// Any other state leaves every control as it was.
					default:
						break;
				}

			}
			catch (Exception e1) 
			{
				// Concatenating the exception uses its ToString, so the message includes the stack
				// trace.
				string msg = string.Concat(e1, "\n", "Source: ", e1.Source.ToString() );
				DialogResult result = MessageBox.Show(msg);
			
				AppSettings.AppendToExceptionFile(e1);
			}
		}
		
		
		// Call when playback is completed - rewind or ready
		private void PlaybackCompleted()
		{
			// Only Descending is ended here; Pause is called before Stop, and the state drops to
			// ByDistance. Any other state is left running.
			if ( ViewStateValue == ViewState.Descending )
			{
				CatalogSource.Pause();
				CatalogSource.Stop();
				ViewStateValue = ViewState.ByDistance;
			}
		}

		
		// Rewind event handler
		private void RewindButton_Click(object sender, System.EventArgs e)
		{
			RewindToStart();
		}
		
		
		// Return playback to the start of the video
		private void RewindToStart()
		{
			currentPosition = 0.0;
			CatalogSource.CurrentPosition = currentPosition;
			// With the position at zero the track value is Maximum * 0 / MaxOffset, so the thumb
			// goes back to 0.
			ZoomTrack.Value = (int)( ZoomTrack.Maximum * ( currentPosition / MaxOffset ) );
			CatalogSource.Rewind();
			
			// Descending must be set before ApplyViewState and PlaybackCompleted.
			// PlaybackCompleted then sees Descending, stops the source and sets ByDistance.
			// ApplyViewState is not called again, so the toolbar keeps the Descending enablement.
			ViewStateValue = ViewState.Descending;
			ApplyViewState( ViewStateValue );
			UpdateProgressDisplay( currentPosition );
			PlaybackCompleted();
		}
		
		
		/// <summary>
		/// Splits seconds into hours, minutes and seconds with three decimals. Example: 3725.5
		/// gives 1 hour and 125.5 left, then 2 minutes and 5.5 left, so "01:02:05.500".
		/// String.Format uses the current culture, so the decimal separator can differ. Hours above
		/// 99 print with more digits.
		/// </summary>
		private string ConvertSecondsToTimeString( double secs )
		{
			double hr, min, sec, whole;
			
			if ( secs < 3600.0 )
			{
				hr = 0.0;
			}
			else
			{
				// The int cast truncates, which keeps only whole hours; the remainder carries on
				// to the minute step.
				whole = (int)( secs / 3600.0 );
				hr = whole;
				secs -= whole * 3600.0;
			}
			string shr = String.Format( "{0:00}", hr );
			
			if ( secs < 60.0 )
			{
				min = 0.0;
			}
			else
			{
				whole = (int)( secs / 60.0 );
				min = whole;
				secs -= whole * 60.0;
			}
			string smin = String.Format( "{0:00}", min );
			
			sec = secs;
			string ssec = String.Format( "{0:00.000}", sec );
			
			string stime = shr + ":" + smin + ":" + ssec;
			
			return stime;
		}
		
		
		// Let the user save a copy of the generated file
		private void SaveReportAs( string baseName )
		{
			SaveFileDialog dialog = new SaveFileDialog();
			dialog.InitialDirectory = currentSurveyPath;
			
			// The filter text is looked up by a key built from a packed string plus the current
			// language, with two packed strings as further arguments. Another packed string is
			// appended to it.
			string filterText = Translator.GetText( ResourceStrings.StringTable.ReadPackedString( 137 ) + AppSettings.CurrentLanguage.ToString(),
				ResourceStrings.StringTable.ReadPackedString( 55478 ), ResourceStrings.StringTable.ReadPackedString( 53200 ) );
			dialog.Filter = filterText + ResourceStrings.StringTable.ReadPackedString( 55553 );
			dialog.FilterIndex = 1;
			dialog.AddExtension = true;
			dialog.RestoreDirectory = true;
			// The suggested name is baseName, "(", the next file number for the survey folder and
			// a packed-string suffix.
			dialog.FileName = baseName + "(" + AppSettings.GetNextFileNumberString( currentSurveyPath ) 
				+ ResourceStrings.StringTable.ReadPackedString( 55582 );
			
			bool saved = false;
			// The loop ends after a successful copy, or when the user cancels the dialog.
			while ( !saved )
			{
				if ( dialog.ShowDialog() == DialogResult.OK )
				{
					// The match with ConnectionString ignores case. Choosing that file only shows
					// a warning, and the loop opens the dialog again.
					if ( dialog.FileName.ToLower() == ConnectionString.ToLower() )
					{
						MessageBox.Show( ResourceStrings.StringTable.ReadPackedString( 55591 ) + dialog.FileName,
							ResourceStrings.StringTable.ReadPackedString( 55664 ), MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
					}
					else
					{
						if ( File.Exists( dialog.FileName ) )
						{
							// Resetting the attributes to Normal clears read-only, so File.Copy
							// with overwrite set to true can replace the file.
							File.SetAttributes( dialog.FileName, FileAttributes.Normal );
						}
						
						try
						{
							// The generated file in the documents folder is copied and then
							// deleted. A second save in the same session would therefore find no
							// source file and report an error.
							File.Copy( AppSettings.MyDocumentsFolder + "\\" + Application.ProductName + ResourceStrings.StringTable.ReadPackedString( 55677 ),
								dialog.FileName, true );
							File.Delete( AppSettings.MyDocumentsFolder + "\\" + Application.ProductName + ResourceStrings.StringTable.ReadPackedString( 55677 ) );
							// If the copy or delete throws, saved stays false; the error is shown
							// and the dialog reopens.
							saved = true;
						}
						catch
						{
							MessageBox.Show( ResourceStrings.StringTable.ReadPackedString( 55714 ) + dialog.FileName,
								ResourceStrings.StringTable.ReadPackedString( 55664 ), MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
						}
					}
				}
				else
				{
					// Cancelling the dialog leaves the loop without copying anything.
					break;
				}
			}
		}


		// Method to get system screen resolution
		public Point GetScreenResolution()
		{
			// Width comes from the first Bounds read and height from a second read; X holds the
			// width and Y the height.
			Rectangle ScreenRes = Screen.PrimaryScreen.Bounds;
			return new Point( ScreenRes.Width, Screen.PrimaryScreen.Bounds.Height );
		}


		// Method to obtain selected properties of a file
		public string GetFileProperties( string path, string filename, int parameter )
		{
			// Shell32 COM resolves the folder with NameSpace and the item with ParseName.
			// GetDetailsOf returns the text of shell column number parameter.
			Shell32.Shell shell = new Shell32.ShellClass();
			Shell32.Folder dir = shell.NameSpace( path );
			Shell32.FolderItem itm = dir.ParseName( filename );

			string detail = (string)dir.GetDetailsOf( itm, parameter );
			
			return detail;
		}

		
		// Capture the current video frame and save it as a photo
		private void TakeSnapshot()
		{
			// GetCurrentImage returns unmanaged memory. The finally block frees it with FreeCoTaskMem on
			// every path, including failure.
			IntPtr hDCBitmap = CatalogSource.GetCurrentImage();

			try
			{
				// Save the bitmap as photo.bmp and photo.jpg
				Bitmap frame = CatalogSource.CreateBitmap( hDCBitmap );

				string snapshotPath = AppSettings.MyDocumentsFolder + 
					"\\" + Application.ProductName + "\\photo.bmp";

				// An existing photo.bmp is reset to Normal attributes and deleted so that Save
				// writes a fresh file.
				if ( File.Exists( snapshotPath ) == true ) 
				{
					FileAttributes attributes = FileAttributes.Normal;
					File.SetAttributes(  snapshotPath, attributes  );
					File.Delete( snapshotPath );
				}
	
				frame.Save( snapshotPath );

				MapSource = StatusLabelRight.Text;
				MapSource = MapSource.Replace( "\u00A0", "_" );
						
				// The JPEG name is the connection file name plus "(number).jpg", where the number
				// is the next free one in the folder of SourcePath2. With "3", Survey.xml gives
				// Survey.xml(3).jpg.
				Comments = System.IO.Path.GetFileName( ConnectionString );
				MapSource = Comments +
					"(" + AppSettings.GetNextFileNumberString( System.IO.Path.GetDirectoryName( CatalogSource.SourcePath2 ) ) + ")"
					+ ".jpg";
				// PhotoName keeps only the bare name; MapSource is then extended to the full path
				// in the product's documents folder.
				AppSettings.PhotoName = MapSource;

				// Save current video position with the photograph
				MapSource = AppSettings.MyDocumentsFolder + 
					"\\" + Application.ProductName + "\\" + MapSource;
				// The position is stored multiplied by 1000, the same scaling that TryGetMediaFile
				// divides out again.
				AppSettings.VideoTimePosition = Convert.ToString( CatalogSource.CurrentPosition * 1000.0 );
						
				// Save the photo (as converted) to user's documents folder
				if ( File.Exists(MapSource) == true ) 
				{
					FileAttributes attributes = FileAttributes.Normal;
					File.SetAttributes( MapSource, attributes );
					File.Delete( MapSource );
				}
						
				// The JPEG is made by reopening photo.bmp and re-encoding it. GDI+ needs the
				// stream open while the image is in use, so the image is disposed before the
				// stream is closed.
				FileStream fstrm = new FileStream( snapshotPath, FileMode.Open, FileAccess.Read );
				Image theImage = Image.FromStream( fstrm );
						
				theImage.Save( MapSource, System.Drawing.Imaging.ImageFormat.Jpeg );
						
				theImage.Dispose();
				fstrm.Close();

			} 
			catch (Exception e1) 
			{
				string msg = string.Concat(e1, "\n", "Source: ", e1.Source.ToString() );
				DialogResult result = MessageBox.Show(msg);
			
				AppSettings.AppendToExceptionFile(e1);
			}
			finally
			{
				Marshal.FreeCoTaskMem(hDCBitmap);
			}
		}

		// Annotate snapshot event handler
		private void btmbSnapshotAnno_Click(object sender, System.EventArgs e)
		{
			// Nothing happens unless a source is loaded.
			if ( CatalogSource != null )
			{
				// Use pop-up dialog: Defect codes
				string code = string.Empty;
				DefectCodesXML dialog = new DefectCodesXML( true, code, currentLabelText );

				if ( dialog.ShowDialog( this ) == DialogResult.OK )
				{
					// The snapshot is taken only after a code is confirmed and is non-null, so the
					// photo shows the frame at the moment of confirmation.
					if ( AppSettings.DefectCode != null )
					{
						code = AppSettings.DefectCode;
						
						// Get photo post-capture - snapshot image
						TakeSnapshot();

						string descrp = AppSettings.DefectCodeDescription;
						// The cast truncates: a position of 12.3456 gives 12345. ContactPhone
						// carries it as a string, and Path.GetFileName(MapSource) is the JPEG name
						// that TakeSnapshot just built.
						long videoposition = (long)( CatalogSource.CurrentPosition * 1000.0 );
						ContactPhone = videoposition.ToString();

						SewerParameterInput sewInput = new SewerParameterInput( code, descrp, 
							ElementGrid, ConnectionString, 
							ContactPhone, Path.GetFileName( MapSource ),
							currentLabelText );

						if( sewInput.ShowDialog() == System.Windows.Forms.DialogResult.OK )
						{
							// The observation rows are reloaded only when the parameter dialog
							// returns OK.
							LoadObservationRows( sewInput.ObservationResult );
						}
					}
				}
			}
		}
		
		#endregion
		
		
		#region "---------- Miscellaneous Methods ----------"
		
		// Store the current survey folder as default for all folder settings
		private void SaveFolderSettings()
		{
			// Each step writes the survey path under one section key and a per-setting key, then
			// mirrors it in AppSettings. Translator.Save runs once after all six values are
			// written.
			Translator.WriteValue( ResourceStrings.StringTable.ReadPackedString( 17536 ), ResourceStrings.StringTable.ReadPackedString( 55802 ), currentSurveyPath );
			AppSettings.ConcatFormAddFolder = currentSurveyPath;
			
			Translator.WriteValue( ResourceStrings.StringTable.ReadPackedString( 17536 ), ResourceStrings.StringTable.ReadPackedString( 55857 ), currentSurveyPath );
			AppSettings.ConcatFormSaveFolder = currentSurveyPath;
			
			Translator.WriteValue( ResourceStrings.StringTable.ReadPackedString( 17536 ), ResourceStrings.StringTable.ReadPackedString( 55906 ), currentSurveyPath );
			AppSettings.VideoFolder = currentSurveyPath;
			
			Translator.WriteValue( ResourceStrings.StringTable.ReadPackedString( 17536 ), ResourceStrings.StringTable.ReadPackedString( 55943 ), currentSurveyPath );
			AppSettings.MainFormSaveFolder = currentSurveyPath;
			
			Translator.WriteValue( ResourceStrings.StringTable.ReadPackedString( 17536 ), ResourceStrings.StringTable.ReadPackedString( 55986 ), currentSurveyPath );
			AppSettings.PictureFolder = currentSurveyPath;
			
			Translator.WriteValue( ResourceStrings.StringTable.ReadPackedString( 17536 ), ResourceStrings.StringTable.ReadPackedString( 35178 ), currentSurveyPath );
			AppSettings.EditFormSaveFolder = currentSurveyPath;
			
			Translator.Save();
		}
		
		
		// Open the media or editor belonging to the selected observation row
		private void ObservationGrid_CellClick( object sender, DataGridViewCellEventArgs e )
		{
			string mediaPath = string.Empty;
			double mediaOffset = 0.0;
			string imagePath = string.Empty;
			
			// Header clicks have RowIndex -1 and are ignored.
			if ( e.RowIndex >= 0 )
			{
				bool opened = false;
				
				// An image takes precedence over media. A row with neither hides the viewer and
				// shows the plain dialog.
				if ( TryGetImageFile( e.RowIndex, ref imagePath ) )
				{
					LoadImageAt( e.RowIndex );
					opened = ShowSewerDialog( e.RowIndex, true );
				}
				else if ( TryGetMediaFile( e.RowIndex, ref mediaPath, ref mediaOffset ) )
				{
					TryLoadObservation( e.RowIndex );
					opened = ShowSewerCodeEditor( e.RowIndex, true );
				}
				else
				{
					SetViewMode( ViewMode2.Hidden );
					opened = TryShowSewerDialog( e.RowIndex, true );
				}
				
				// The pitch profile and observation list are refreshed only when the opened dialog
				// reports success.
				if ( opened )
				{
					EnablePitchProfile();
					PopulateObservationList( currentSurveyPath );
				}
			}
		}
		
		
		// Find the media file and its offset (in seconds) for an observation row
		private bool TryGetMediaFile( int rowIndex, ref string filePath, ref double offset )
		{
			List<RDXMLElement> elements = new List<RDXMLElement>();
			// Each call rereads the row from the job file under the survey folder; nothing is
			// cached between clicks.
			JobFileHelper.ReadObservation( currentSurveyPath + ResourceStrings.StringTable.ReadPackedString( 12258 ), ref elements, rowIndex );
			
			if ( ElementMatcherOne == null )
			{
				// The predicate is created on first use and kept in the field for later calls.
				ElementMatcherOne = new Predicate<RDXMLElement>( IsElementKindA );
			}
			RDXMLElement fileElement = elements.Find( ElementMatcherOne );
			
			// An empty value means the row records no media file.
			if ( fileElement.Value == string.Empty )
			{
				return false;
			}
			
			// The stored name is relative to the survey folder. If that file is missing, the
			// method returns false and leaves filePath and offset unchanged.
			if ( File.Exists( currentSurveyPath + "\\" + fileElement.Value ) )
			{
				filePath = currentSurveyPath + "\\" + fileElement.Value;
				
				if ( ElementMatcherTwo == null )
				{
					ElementMatcherTwo = new Predicate<RDXMLElement>( IsElementKindB );
				}
				RDXMLElement offsetElement = elements.Find( ElementMatcherTwo );
				
				double value = 0.0;
				if ( offsetElement.Value != string.Empty )
				{
					// The offset is stored in thousandths and parsed with the invariant culture,
					// so "12500" becomes 12.5 seconds. An empty value gives 0.
					value = Convert.ToDouble( offsetElement.Value, CultureInfo.InvariantCulture );
					if ( value != 0.0 )
					{
						value /= 1000.0;
					}
				}
				
				offset = value;
				return true;
			}
			
			return false;
		}
		
		
		// Find the image file for an observation row
		private bool TryGetImageFile( int rowIndex, ref string filePath )
		{
			List<RDXMLElement> elements = new List<RDXMLElement>();
			JobFileHelper.ReadObservation( currentSurveyPath + ResourceStrings.StringTable.ReadPackedString( 12258 ), ref elements, rowIndex );
			
			if ( ElementMatcherThree == null )
			{
				ElementMatcherThree = new Predicate<RDXMLElement>( IsElementKindC );
			}
			// Works like TryGetMediaFile but uses the third matcher and returns no offset.
			RDXMLElement fileElement = elements.Find( ElementMatcherThree );
			
			if ( fileElement.Value == string.Empty )
			{
				return false;
			}
			
			if ( File.Exists( currentSurveyPath + "\\" + fileElement.Value ) )
			{
				filePath = currentSurveyPath + "\\" + fileElement.Value;
				return true;
			}
			
			return false;
		}

		#endregion
	}
}
