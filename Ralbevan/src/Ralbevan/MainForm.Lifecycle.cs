/*
 * Manages the main form's lifetime: Main checks the screen size and routes command-line files,
 * then the form is set up, per-user folders are seeded, and shutdown releases the frame grabber.
 * While a video is open, timers copy the grabber's seek and end times into currentPosition and
 * fadeOutDuration. Those values, with seekPosition and playbackRate, drive the time labels, button
 * enabling and the red marker lines drawn over coverPictureBox. A frame capture writes a temporary
 * bitmap, lets the user pick a target file and re-encodes the image there. SetControlStates
 * recomputes button states from an integer code for the kind of selection.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Timers;
using System.Windows.Forms;
using Word;
using DirectShowLib;
using Support;

namespace Ralbevan
{
    /// <summary>
    /// MainFrame contains all the main processing for starting and executing the fsManager program.
    /// </summary>
    public partial class MainForm : Form
    {
        #region Public Method Area

        /// <summary>
        /// Move the videoframe to the specified location in video
        /// </summary>
        /// <param name="NewPosition"></param>
        public void MoveInVideo(double NewPosition)
        {
            // The seek is set first and then read back, so currentPosition and the label show the
            // value the grabber accepted. The track bar value is the seek's fraction of endTime
            // scaled to Maximum: with Maximum 1000, seek 30 and end 120 it becomes 250. endTime
            // must be positive for this fraction to be meaningful.
            grabber.seekTime = NewPosition;
            currentPosition = grabber.seekTime;
            fadeOutDuration = grabber.endTime;
            elapsedLabel.Text = GetFormattedHourMinSec(grabber.seekTime);
            positionTrackBar.Value = (int)(positionTrackBar.Maximum * (grabber.seekTime / grabber.endTime));
        }
        #endregion

        #region Private Method Area
        
        /// <summary>
        /// Builds the per-user tree under MyDocsFolder\ProductName on first run, seeding
        /// configv2.db and the Documents folder from the startup folder. When the root already
        /// exists, only TemporaryConfigFiles is restored; Documents and configv2.db are not checked
        /// in that branch.
        /// </summary>
        private void EnsureAppFolders(string MyDocsFolder)
        {
            //We cannot be sure that somebody hasn't deleted one or more portions of the directory tree. Let's check and if
            //missing subfolders, recreate.
            if (!Directory.Exists(MyDocsFolder + @"\" + Application.ProductName))
            {
                //Folders do not exist at all, then create them.
                try
                {
                    // Any failure in this block removes the partial tree, so the next run takes
                    // this branch again and copies the seed files.
                    DirectoryInfo di = Directory.CreateDirectory(MyDocsFolder + @"\" + Application.ProductName);
                    // The Documents and TemporaryConfigFiles folders must exist before the copies
                    // below write into them.
                    DirectoryInfo diDocFolder = Directory.CreateDirectory(MyDocsFolder + @"\" + Application.ProductName + @"\Documents");
                    DirectoryInfo diConfigFolder = Directory.CreateDirectory(MyDocsFolder + @"\" + Application.ProductName + @"\TemporaryConfigFiles");
                    //Now copy the files from our working location into the new application location.
                    File.Copy(Application.StartupPath + @"\configv2.db", MyDocsFolder + @"\" + Application.ProductName + @"\configv2.db", true);
                    // copyDirectory fills the new Documents folder from the one shipped beside the
                    // executable.
                    XMLutilities xmlUtilityObj = new XMLutilities();
                    xmlUtilityObj.copyDirectory(Application.StartupPath + @"\Documents", MyDocsFolder + @"\" + Application.ProductName + @"\Documents");
                }
                catch
                {
                    // Failures in the cleanup itself are swallowed, so a locked file leaves the
                    // partial tree in place without stopping startup.
                    try
                    {
                        Directory.Delete(MyDocsFolder + @"\" + Application.ProductName, true);
                    }
                    catch
                    {
                    }
                }

            }
            else
            {
                //Create the temp directory if it doesn't exist
                if (!Directory.Exists(MyDocsFolder + @"\" + Application.ProductName + @"\TemporaryConfigFiles"))
                {
                    // Creating only this folder lets the temporary configuration files be written
                    // even if a user deleted it between runs.
                    Directory.CreateDirectory(MyDocsFolder + @"\" + Application.ProductName + @"\TemporaryConfigFiles");
                }
            }
        }
        /// <summary>
        /// Runs on first start, when the Documents folder has no
        /// ShowInstruction.xml.
        /// </summary>
        private void ShowFirstRunInstructions()
        {
            // f is the language-specific source folder and g the shared Documents folder that
            // receives the copy.
            string f;
            string g;

            f = caldeRex.MyDocumentsFolder + @"\" + Application.ProductName +
                    @"\Documents\" + caldeRex.CurrentLanguage.ToString();
            g = caldeRex.MyDocumentsFolder + @"\" + Application.ProductName + @"\Documents";

            // The check looks in the parent Documents folder, where the copy writes.
            if (!File.Exists(g + @"\ShowInstruction.xml"))
            {
                // Copying with overwrite set makes UpdateShowInstruction.xml the starting content
                // for the user's instruction file.
                File.Copy((f + @"\UpdateShowInstruction.xml"), (g + @"\ShowInstruction.xml"), true);

                // The editor opens on the freshly copied file, receiving trackDuration and the
                // last flag, and its Instruction is set from trackCodec before it is shown
                // modally.
                EditXML formEditInstructionXML = new EditXML(g + @"\ShowInstruction.xml", "XML Instruction Editor", trackDuration, true);
                formEditInstructionXML.Instruction = trackCodec;
                DialogResult drInstruction = formEditInstructionXML.ShowDialog();
            }
        }

        /// <summary>
        /// Order matters: InitializeComponent must run first because every later step reads or
        /// writes designer controls.
        /// </summary>
        private void InitializeMainForm()
        {
            InitializeComponent();
            caldeRex = CaldeRex.Instance;
            libraryStore = new SettingsManager();
            currentTitle = @"5.0.0.0";

            // ApplyState and ResetAnalysisState need the controls and caldeRex set up above;
            // ResetAnalysisState clears the time labels and playback fields.
            ApplyState(displayMode);
            ResetAnalysisState();

            isLooping = false;
            // The recent-files list is keyed by defaultTitle plus "RecentFiles", holds up to five
            // entries and calls OnMruFile when an entry is clicked.
            mruMenu = new RecentFiles.MruStripMenuInline(fileMenuItem, languageMenuItem, new RecentFiles.MruStripMenu.ClickedHandler(OnMruFile), defaultTitle + "RecentFiles", 5);
            mruMenu.LoadFromRegistry();
            // The code -1 falls into the default branch, which disables every playback and editing
            // button until a file is chosen.
            SetControlStates(-1);
            // Clearing isDirty last keeps the setup steps above from counting as unsaved changes.
            isDirty = false;

            // The Word check runs only when caldeRex does not already report Word as installed.
            // Otherwise exitMenuItem keeps its designer state.
            if (!caldeRex.WordInstalled)
            {
                // When CheckforWord returns true, exitMenuItem is shown and enabled; otherwise it
                // is hidden and disabled.
                if (CheckforWord())
                {
                    exitMenuItem.Visible = true;
                    exitMenuItem.Enabled = true;
                }
                else
                {
                    exitMenuItem.Visible = false;
                    exitMenuItem.Enabled = false;
                }
            }

            moreSplitButton.Visible = false;

            // Control texts are set for the language held by caldeRex before the grid is filled.
            SetDisplayLanguageText(caldeRex.CurrentLanguage);

            // Setup DataGrid
            populateDataGrid();
            progressBar.Visible = false;

        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The grabber is released whether or not disposing is true, since it holds resources
            // outside the component container.
            if(grabber!=null)
            {
                grabber.Dispose(); 
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// The main entry point for the FSM program.
        /// </summary>
        [STAThread]
        static void Main(string[] argument)
        {
            // A throwaway instance is created only to read the form's designed size for the
            // resolution check.
            MainForm fsmObj = new MainForm();
            // get main monitor resolution
            Point outPoint;
            Rectangle rect = Screen.PrimaryScreen.Bounds;
            outPoint = new Point(rect.Width, Screen.PrimaryScreen.Bounds.Height);

            // If the primary screen is narrower or shorter than the form, an error is shown and
            // the program exits without running any form.
            if ((outPoint.X < fsmObj.Width) || (outPoint.Y < fsmObj.Height))
            {
                string message = string.Format("Fundus Stylist Manager must be run in the minimum resolution of 1024x768.\rMonitor resolution: {0}x{1}",
                                                outPoint.X, outPoint.Y);
                DialogResult result = MessageBox.Show(message, "Fundus Stylist Manager cannot run",
                                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            string path;
            path = null;
            try
            {
                // With two or more arguments the paths are joined with semicolons; for "a.mpg" and
                // "b.mpg" the loop builds "a.mpg;b.mpg;" and the Substring removes the trailing
                // separator.
                if (argument.Length > 0)
                {
                    if (argument.GetUpperBound(0) >= 1)
                    {
                        for (int i = 0; i <= argument.GetUpperBound(0); i++)
                        {
                            path = path + argument[i].ToString() + ";";
                        }
                        path = path.Substring(0, path.Length - 1);
                        Application.Run(new MainForm(path));
                    }
                    else
                    {
                        // A single argument is passed to MainForm unchanged.
                        path = argument[0].ToString();
                        Application.Run(new MainForm(path));
                    }
                }
                else
                {
                    try
                    {
                        // With no arguments the program starts with SiteViewer instead of
                        // MainForm.
                        Application.Run(new SiteViewer());
                    }
                    catch (Exception e)
                    {
                        string j;

                        // The error is shown twice: first the full exception with its source, then
                        // the innermost base exception.
                        j = e.ToString() + "\n" + e.Source.ToString();
                        DialogResult d = MessageBox.Show(j);
                        j = "Get Base Exception: " + e.GetBaseException().ToString();
                        DialogResult d2 = MessageBox.Show(j);

                        // Write out error to the file at the MyDocuments location
                        DateTime dt = new DateTime() ;

                        dt = DateTime.Now;
                        // AppendText creates fsmlog.txt if needed and adds to it, so earlier
                        // entries are kept; the ProductName folder under Personal must already
                        // exist.
                        StreamWriter sr = File.AppendText(System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\" + Application.ProductName + @"\" + "fsmlog.txt");
                        sr.WriteLine("Date/Time " + dt.ToLongDateString() + " " + dt.ToShortTimeString());
                        sr.WriteLine(e.Message);
                        sr.WriteLine(e.Source);
                        sr.WriteLine(e.StackTrace);
                        sr.Close();
                    }
                }
            }
            catch (Exception e)
            {
                string str;

                str = e.ToString() + "\n" + e.Source.ToString();
                DialogResult d = MessageBox.Show(str);
                // After showing the error, the program falls back to a MainForm started without a
                // file.
                Application.Run(new MainForm());
            }
        }

        private void OnFormLoad(object sender, EventArgs e)
        {
            // KeyPreview lets the form receive key events before the focused control.
            UpdatePlaybackTick();
            KeyPreview = true;
        }

        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing runs the same release path as an explicit exit.
            CleanUpandExit();
        }

        /// <summary>
        /// Clean up and release used resources.
        /// </summary>
        /// <remarks>
        /// When closing the program, this routine must be called to release resources or properly free
        /// up resources attached to the main form.
        /// </remarks>
        public void CleanUpandExit()
        {
            if (grabber != null)
            {
                // Setting grabber to null after disposing it makes the null check in Dispose skip
                // a second release when base.Dispose runs.
                grabber.Dispose();
                grabber = null;
            }
            base.Dispose();
        }

        private void RefreshWithPendingEvents()
        {
            // Refresh repaints the button at once, and DoEvents then handles queued window
            // messages so the UI keeps responding during long work.
            previousButton.Refresh();
            Application.DoEvents();
        }

        private void OnPositionTimerElapsed(object sender, ElapsedEventArgs e)
        {
            if (grabber != null)
            {
                // fadeOutDuration is the divisor for every marker position in
                // DrawSelectionMarkers, so it tracks the grabber's current end time.
                currentPosition = grabber.seekTime;
                fadeOutDuration = grabber.endTime;
            }
        }

        private void OnProgressTimerElapsed(object sender, ElapsedEventArgs e)
        {
            if (playerEngine != null)
            {
                // ProgressCount must stay within the bar's Minimum and Maximum, or setting Value
                // throws.
                progressBar.Value = playerEngine.ProgressCount;
                // Repaints only once ProgressCount passes 12.
                if (playerEngine.ProgressCount > 12)
                {
                    Invalidate();
                }
            }
        }

        private void SaveFrameAsImage(object sender, EventArgs e)
        {
            UpdatePlaybackTick();
            // The buffer returned here is unmanaged memory; the finally block frees it with
            // FreeCoTaskMem whether the save succeeds or fails.
            IntPtr ip = grabber.grabContinue();

            try
            {
                Bitmap pic = grabber.grabBitmap(ip);
                String dir = currentTitle + @"\MP_Capture.bmp";

                // Attributes are reset to Normal first because File.Delete throws on a read-only
                // file.
                if (File.Exists(dir))
                {
                    File.SetAttributes(dir, FileAttributes.Normal);
                    File.Delete(dir);
                }
                pic.Save(dir);

                string tmpFilename;

                // The suggested name is the video's base name, then the next file number for its
                // folder, then a suffix from the packed string table.
                tmpFilename = Path.GetFileNameWithoutExtension(currentFile) + " " + caldeRex.GetNextFileNumberString(Path.GetDirectoryName(currentFile)) + EmbeddedStrings.ReadPackedString(2977);

                SaveFileDialog dlg = new SaveFileDialog
                                         {
                                             InitialDirectory = libraryStore.ReadSetting(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(127346), EmbeddedStrings.ReadPackedString(31103)),
                                             Filter =
                                                 string.Format("JPG Files (*.jpg)|*.jpg|(*.bmp)|*.bmp;*.jpeg|TIF Files (*.tif)|*.tif|TIFF Files (*.tiff)|*.tiff|GIF Files (*.gif)|*.gif|PNG Files (*.png)|*.png|Images Files|{0}",
                                                               lastError),
                                             AddExtension = true,
                                             FilterIndex = 1,
                                             RestoreDirectory = true,
                                             FileName = tmpFilename
                                         };
                // If the dialog is cancelled, nothing is saved beyond the temporary bitmap.
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // If the user entered a file then save that setting, otherwise just
                    // get out.
                    FileStream fs;

                    if (File.Exists(dlg.FileName))
                    {
                        File.SetAttributes(dlg.FileName, FileAttributes.Normal);
                        File.Delete(dlg.FileName);
                    }

                    // The chosen folder is stored as the setting, copied to ClassicPictureFolder
                    // and persisted, so the next capture starts there.
                    libraryStore.SaveSetting(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(127346), Path.GetDirectoryName(dlg.FileName));

                    caldeRex.ClassicPictureFolder = Path.GetDirectoryName(dlg.FileName);

                    libraryStore.SaveSettings();

                    // The temporary bitmap is read back through a stream and written to the chosen
                    // name in JPEG format, whatever filter was picked; the stream is closed before
                    // the temporary file is deleted.
                    fs = new FileStream(dir, FileMode.Open, FileAccess.Read);
                    Image capturedImage = Image.FromStream(fs);
                    capturedImage.Save(dlg.FileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                    capturedImage.Dispose();
                    fs.Close();
                    File.Delete(dir);
                }
            }
            catch (Exception ex)
            {
                // Errors are shown to the user and also appended to the exception file through
                // caldeRex.
                DialogResult dlgRes = MessageBox.Show(ex.Message);
                caldeRex.AppendToExceptionFile(ex);
            }
            finally
            {
                // need to free the memory before setting up new buffer
                Marshal.FreeCoTaskMem(ip);
            }
        }

        private void UpdateRemainingTimeDisplay()
        {
            // With both marks at zero and nothing playing, all three time labels are cleared and
            // nothing else is computed.
            if (seekPosition == 0.0 && playbackRate == 0.0 && !isPlaying)
            {
                statusLabel.Text = "";
                timeLabel.Text = "";
                durationLabel.Text = "";
                return;
            }

            // The remaining span is shown only when playbackRate is past seekPosition; with
            // seekPosition 10 and playbackRate 25, volumeLevel becomes 15 and is formatted with a
            // packed-string suffix.
            if (playbackRate > seekPosition)
            {
                volumeLevel = Math.Abs(seekPosition - playbackRate);
                durationLabel.Text = GetFormattedHourMinSec(volumeLevel) + EmbeddedStrings.ReadPackedString(416);
            }
        }

        /// <summary>
        /// fileNumber selects the selection kind: 0 video, 1 raw video, 2 processed video, 3
        /// playlist or project, and any other value means no file. Cases 1 to 3 change only the
        /// buttons they name and leave the rest as they were.
        /// </summary>
        private void SetControlStates(int fileNumber)
        {
            bool checkMenu = true;

            if (checkMenu)
            {
                string ImageExtension;

                switch (fileNumber)
                {
                case 0:
                    // Video Selected
                    if (currentFile != null)
                    {
                        // currentFile must contain a dot, because the extension is taken from the
                        // last dot onward; only an extension matching ".MPG" after upper-casing
                        // changes any button.
                        ImageExtension = currentFile.Substring(currentFile.LastIndexOf("."));
                        ImageExtension = ImageExtension.ToUpper();
                        if (ImageExtension == ".MPG")
                        {
                            nextButton2.Enabled = true;
                            previousButton.Enabled = true;
                            backButton.Enabled = false;
                            exportButton.Enabled = false;
                            rewindButton.Enabled = false;
                            addButton2.Enabled = false;
                            ejectButton.Enabled = true;
                            // The count includes partially shown rows, so the close button is
                            // enabled once more than one grid row is visible.
                            if (playlistGrid.DisplayedRowCount(true) > 1)
                            {
                                closeButton.Enabled = true;
                                return;
                            }
                            closeButton.Enabled = false;
                            return;
                        }
                        // A file with another extension returns without changing any button.
                        return;
                    }
                    break;
                case 1:
                    // Raw Video Selected
                    backButton.Enabled = true;
                    exportButton.Enabled = true;
                    addButton2.Enabled = false;
                    break;
                case 2:
                    // Processed Video Selected
                    backButton.Enabled = true;
                    exportButton.Enabled = true;
                    rewindButton.Enabled = true;
                    // The add button is enabled only when the two marks differ, playback is both
                    // started and paused, and looping is off.
                    if (seekPosition != playbackRate && isPlaying && isPaused && !isLooping)
                    {
                        addButton2.Enabled = true;
                    }
                    else
                    {
                        addButton2.Enabled = false;
                    }
                    moveUpButton.Enabled = true;
                    break;
                case 3:
                    // Playlist or Project File Selected
                    backButton.Enabled = false;
                    exportButton.Enabled = false;
                    addButton2.Enabled = false;
                    moveUpButton.Enabled = false;
                    break;
                default:
                    // No Files
                    nextButton2.Enabled = false;
                    previousButton.Enabled = false;
                    backButton.Enabled = false;
                    exportButton.Enabled = false;
                    rewindButton.Enabled = false;
                    moveUpButton.Enabled = false;
                    addButton2.Enabled = false;
                    insertButton.Enabled = false;
                    fullscreenButton.Enabled = false;
                    loopButton.Enabled = false;
                    ejectButton.Enabled = false;
                    closeButton.Enabled = false;
                    break;
            }
            return;
            }
        }

        /// <summary>
        /// Resets the playback flags and both marks to zero, clears the time labels, and, if a file
        /// is loaded, reapplies the video button state.
        /// </summary>
        private void ResetAnalysisState()
        {
            try
            {
                isPlaying = false;
                isPaused = false;
                seekPosition = 0.0;
                playbackRate = 0.0;
                volumeLevel = 0.0;
                UpdateRemainingTimeDisplay();

                if (!string.IsNullOrEmpty(currentFile))
                {
                    SetControlStates(0);
                }
            }
            catch (Exception e)
            {
                string str;

                // The exception text and its source are joined by a packed-string separator before
                // being shown.
                str = e.ToString() + EmbeddedStrings.ReadPackedString(416) + e.Source.ToString();
                DialogResult d = MessageBox.Show(str);
            }
        }

        /// <summary>
        /// Positions are scaled to coverPictureBox's width: with seekPosition 30, fadeOutDuration
        /// 120 and width 400, the marker sits at x = 100. Each mark is drawn only when its label
        /// has text.
        /// </summary>
        private void DrawSelectionMarkers()
        {
            BeginMarkerDrawing();
            double markerX;

            // With a single grid row, no selection blocks are drawn and only the markers are
            // shown.
            if (playlistGrid.Rows.Count == 1)
            {
                if (grabber != null)
                {
                    if (statusLabel.Text != "")
                    {
                        markerX = seekPosition / fadeOutDuration * coverPictureBox.Width;
                        DrawVerticalLine(markerX, Color.Red);
                    }
                    if (timeLabel.Text != "")
                    {
                        // A mark exactly at the end is drawn on the right edge rather than at the
                        // computed x.
                        if (playbackRate == fadeOutDuration)
                        {
                            DrawRightEdgeLine(Color.Red);
                            return;
                        }
                        markerX = playbackRate / fadeOutDuration * coverPictureBox.Width;
                        DrawVerticalLine(markerX, Color.Red);
                    }
                }
                return;
            }

            Color blockColor = Color.CadetBlue;
            coverPictureBox.BackColor = Color.White;

            // The last grid row is skipped; for every other row, cells 3 and 4 hold the start and
            // end times, which are scaled to pixels for each CadetBlue block.
            for (int row = 0; row < playlistGrid.Rows.Count - 1; row++)
            {
                double blockStart = double.Parse(playlistGrid.Rows[row].Cells[3].Value.ToString()) / fadeOutDuration * coverPictureBox.Width;
                double blockEndTime = double.Parse(playlistGrid.Rows[row].Cells[4].Value.ToString(), CultureInfo.CurrentCulture);
                double blockEnd = blockEndTime / fadeOutDuration * coverPictureBox.Width;
                DrawSelectionBox(blockStart, blockEnd, blockColor);
            }

            // The markers are drawn after EndMarkerDrawing, so they appear on top of the blocks.
            EndMarkerDrawing();

            if (statusLabel.Text != "")
            {
                markerX = seekPosition / fadeOutDuration * coverPictureBox.Width;
                DrawVerticalLine(markerX, Color.Red);
            }
            if (timeLabel.Text != "")
            {
                if (playbackRate == fadeOutDuration)
                {
                    DrawRightEdgeLine(Color.Red);
                    return;
                }
                markerX = playbackRate / fadeOutDuration * coverPictureBox.Width;
                DrawVerticalLine(markerX, Color.Red);
            }
        }

        #endregion
    }
}
