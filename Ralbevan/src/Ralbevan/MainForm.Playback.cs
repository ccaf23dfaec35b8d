/*
 * Drives playback, playback speed, volume and mute, opening, closing and saving a video, choosing
 * a report folder, and the help, language and about dialogs of the main form. The playback worker
 * puts the form into Running state through Invoke, runs the grabber until it returns, then stops
 * capture and, while isDirty is set, reloads the video and restarts the refresh timer. Volume goes
 * through waveOutSetVolume with one 16-bit level packed into both halves, and mute keeps the
 * previous level in savedVolume. Opening or saving records folders through libraryStore and the
 * MRU menu, then closes and reopens the source so it follows the current file.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Management;
using System.Windows.Forms;
using Ralbevan;
using Support;

namespace Ralbevan {
    public partial class MainForm : Form {
        /// <summary>
        /// The state argument is never read. grabber.Run blocks this method until playback ends, so
        /// the clean-up after it only runs once the grabber has finished.
        /// </summary>
        private void RunPlaybackWorker(object state) {
            // The control updates below are run on the UI thread through Invoke.
            this.Invoke((MethodInvoker)delegate {
                displayMode = DisplayMode.Running;
                rateUpButton.Enabled = false;
                ApplyState(displayMode);
                // While isDirty is set the refresh timer is left running, because a reload follows
                // once the grabber stops.
                StopTimerIfIdle();
                positionTrackBar.Value = 0;
            });
            // Invoke waits for the setup steps to finish before Run starts.
            grabber.Run();
            StopCapture();
            // After a reload the zero volume is set again when muted, so the reloaded video stays
            // silent, and the refresh timer is restarted.
            if (isDirty) {
                LoadVideo();
                if (isMuted) {
                    int b = waveOutSetVolume(IntPtr.Zero, 0x0);
                }
                this.refreshTimer.Start();
            }
        }

        /// <summary>
        /// Only stops the timer when isDirty is false; RunPlaybackWorker is what restarts it after
        /// a reload.
        /// </summary>
        private void StopTimerIfIdle() {
            if (!isDirty) {
                this.refreshTimer.Stop();
            }
        }

        private void OnProgressTimerTick(object sender, EventArgs e) {
            UpdateProgress();
        }

        /// <summary>
        /// Converts the trackbar position to time as fadeOutDuration * Value / Maximum; with
        /// Maximum 1000, Value 250 and fadeOutDuration 80 the position is 20. The double casts are
        /// needed because integer division would give 250 / 1000 = 0.
        /// </summary>
        private void UpdateProgress() {
            grabber.currentPosition = fadeOutDuration * ((double)positionTrackBar.Value / (double)positionTrackBar.Maximum);
            elapsedLabel.Text = RecStyle(grabber.currentPosition);
            // Control state 1 is chosen only when the position is past seekPosition and playback
            // is running; every other case uses state 3.
            if(grabber.currentPosition > seekPosition) {
                if (isPlaying) {
                    SetControlStates(1);
                } else {
                    SetControlStates(3);
                }
            } else {
                SetControlStates(3);
            }
        }

        /// <summary>
        /// Combo indexes 0 to 4 map to speeds 0.25, 0.33, 0.5, 1 and 2. Any other index, including
        /// -1 when nothing is selected, leaves PlaybackSpeed unchanged.
        /// </summary>
        private void ApplySpeedSelection() {
            switch (deviceComboBox.SelectedIndex) {
                case 0://0.25
                    {
                        grabber.PlaybackSpeed = 0.25;
                        break;
                    }
                case 1://0.33
                    {
                        grabber.PlaybackSpeed = 0.33;
                        break;
                    }
                case 2://0.5
                    {
                        grabber.PlaybackSpeed = 0.5;
                        break;
                    }
                case 3:
                    {
                        grabber.PlaybackSpeed = 1;
                        break;
                    }
                case 4:
                    {
                        grabber.PlaybackSpeed = 2;
                        break;
                    }

                default:
                    return;
            }
        }

        /// <summary>
        /// UpdatePlaybackTick runs before the new speed is set, so it still sees the previous
        /// speed. The index-to-speed mapping matches ApplySpeedSelection, and any exception is
        /// swallowed, leaving the speed as it was at that point.
        /// </summary>
        private void OnSpeedChanged(object sender, System.EventArgs e) {
            try
            {
                double oldSpeed = grabber.PlaybackSpeed;
                UpdatePlaybackTick();
                switch (deviceComboBox.SelectedIndex) {
                    case 0:
                        { 
                                grabber.PlaybackSpeed = 0.25;
                            
                            break;
                        }
                    case 1:
                        {
                                grabber.PlaybackSpeed = 0.33;
                            
                            break;
                        }
                    case 2:
                        {
                                grabber.PlaybackSpeed = 0.5;
                            break;
                        }
                    case 3:
                        {
                                grabber.PlaybackSpeed = 1;
                            break;
                        }
                    case 4:
                        {
                                grabber.PlaybackSpeed = 2;
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The device is first set to full volume (0xFFFF in each half), then to the slider level.
        /// The left channel goes in the low 16 bits and the right in the high 16 bits. With Maximum
        /// 10 and Value 5: 65535 / 10 = 6553 in integer division, times 5 = 32765, packed as
        /// 0x7FFD7FFD. Because of the truncation, the top slider value gives 65530 rather than
        /// 65535. A Maximum of zero throws DivideByZeroException.
        /// </summary>
        private void ApplyVolumeFromSlider() {
            int LVol = 65535;
            uint dwVol = (uint)(LVol & 0xffff | (LVol << 16));
            int res = waveOutSetVolume(IntPtr.Zero, dwVol);

            LVol = 65535 / gainTrackBar.Maximum * gainTrackBar.Value;
            dwVol = (uint)(LVol & 0xffff | (LVol << 16));
            waveOutSetVolume(IntPtr.Zero, dwVol);
        }

        /// <summary>
        /// Uses the same packing as ApplyVolumeFromSlider. Moving the slider cancels mute and
        /// restores the same icon that OnMuteClicked uses for the unmuted state.
        /// </summary>
        private void OnVolumeChanged(object sender, System.EventArgs e) {
            int LVol = 65535 / gainTrackBar.Maximum * gainTrackBar.Value;

            uint dwVol = (uint)(LVol & 0xffff | (LVol << 16));
            if (isMuted) {
                isMuted = false;
                muteButton.BackgroundImage = caldeRex.GetIcon(caldeRex.StartupPath + EmbeddedStrings.ReadPackedString(109402));
            }
            waveOutSetVolume(IntPtr.Zero, dwVol);
        }

        /// <summary>
        /// Toggles mute. Muting first stores the current device volume in savedVolume, then sets
        /// zero. Unmuting writes savedVolume back, so the level from before the mute returns.
        /// </summary>
        private void OnMuteClicked(object sender, System.EventArgs e) {
            if (!isMuted) {
                int g = waveOutGetVolume(IntPtr.Zero, out savedVolume);
                int b = waveOutSetVolume(IntPtr.Zero, 0x0);
                isMuted = true;
                muteButton.BackgroundImage = caldeRex.GetIcon(caldeRex.StartupPath + EmbeddedStrings.ReadPackedString(109557));

            } else {
                int b = waveOutSetVolume(IntPtr.Zero, savedVolume);
                isMuted = false;
                muteButton.BackgroundImage = caldeRex.GetIcon(caldeRex.StartupPath + EmbeddedStrings.ReadPackedString(109402));
            }
        }

        /// <summary>
        /// The inverse of UpdateProgress: Value = Maximum * currentPosition / fadeOutDuration, so
        /// 20 of 80 on a 1000 bar gives 250. If the Value assignment throws, for example on a value
        /// outside the trackbar range, the label is not updated and the exception is swallowed.
        /// </summary>
        private void OnPositionChanged(object sender, EventArgs e) {
            try {
                positionTrackBar.Value = (int)(positionTrackBar.Maximum * (currentPosition / fadeOutDuration));
                elapsedLabel.Text = RecStyle(currentPosition);
            } catch {

            }
        }

        private void OnOpenClicked(object sender, System.EventArgs e)
        {
            OpenVideoFile();
        }

        /// <summary>
        /// The initial folder and the localized filter text come from libraryStore, and FilterIndex
        /// 2 selects the second filter pair because the index is 1-based. On OK the current video
        /// is closed before the new file is recorded.
        /// </summary>
        private void OpenVideoFile()
        {
            openFileDialog.InitialDirectory = libraryStore.ReadWord(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(127248), EmbeddedStrings.ReadPackedString(31103));
            DialogResult res;
            string res1 = libraryStore.ReadWord((EmbeddedStrings.ReadPackedString(137) + caldeRex.CurrentLanguage.ToString()), EmbeddedStrings.ReadPackedString(162208), EmbeddedStrings.ReadPackedString(53200));
 
            openFileDialog.Filter = res1 + EmbeddedStrings.ReadPackedString(162277);
            openFileDialog.FilterIndex = 2;
            openFileDialog.RestoreDirectory = true;
            openFileDialog.FileName = null;

            res = openFileDialog.ShowDialog();
            if (res == DialogResult.OK) {
                try {
                    CloseCurrentVideo();
                    caldeRex.ClassicActiveVideo = openFileDialog.FileName;

                    Mfilename = openFileDialog.FileName;
                    // The stored folder keeps its trailing separator, as GetParentFolder returns
                    // it.
                    currentTitle = GetParentFolder(Mfilename);
                    libraryStore.WriteString(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(127248), currentTitle);
                    caldeRex.ClassicVideoFolder = currentTitle;
                    // The folder is added to the MRU list only when it differs from the directory
                    // the dialog opened in.
                    if (openFileDialog.InitialDirectory != caldeRex.ClassicVideoFolder)
                    {
                        libraryStore.AddToMRU();
                    }

                    // The extension is lowercased for the comparison. One extension reads its
                    // resolution through VideoCutExporter, while others open a temporary
                    // VideoPlayer on videoPanel just to read its size and then dispose it. Both
                    // branches set Height = Width / (X / Y); for 1920x1080 on a 640-wide panel
                    // that gives 360.
                    if(Path.GetExtension(currentFile).ToLower() == EmbeddedStrings.ReadPackedString(39799)) {
                        VideoCutExporter p = new VideoCutExporter();
                        Point thisPoint = p.GetVideoResolution(currentFile);
                        double ratio = (double)thisPoint.X / (double)thisPoint.Y;
                        videoPanel.Height = (int)(videoPanel.Width / ratio);
                    }else {
                        Support.VideoPlayer myImage = new Support.VideoPlayer(videoPanel, currentFile);
                        Point thisPoint = new Point(myImage.Width, myImage.Height);
                        myImage.Dispose();
                        double ratio = (double)thisPoint.X / (double)thisPoint.Y;
                        videoPanel.Height = (int)(videoPanel.Width / ratio);
                    }
                    // The source is closed and reopened so that it follows the file just chosen.
                    CloseSource();
                    OpenSource();

                    ApplyState(displayMode);

                    mruMenu.AddFile(currentFile);
                    mruMenu.SaveToRegistry();

                    openMenuItem.Enabled = true;
                    this.Text = trackTag + EmbeddedStrings.ReadPackedString(32632) + currentFile;
                } catch (Exception ex) {
                    string message = ex.ToString() + EmbeddedStrings.ReadPackedString(416) + ex.Source.ToString();
                    DialogResult dlgRes = MessageBox.Show(message);
                    caldeRex.AppendToExceptionFile(ex);
                }
            }
        }

        private void OnCloseClicked(object sender, EventArgs e)
        {
            // The filename fields are cleared only after the display is closed.
            CloseCurrentVideo();
            Mfilename = string.Empty;
            caldeRex.ClassicActiveVideo = string.Empty;
        }

        private void CloseCurrentVideo()
        {
            // The display is reset only when a grabber exists and a file is loaded. The Closed
            // state, control state -1 and the bare title are applied in every case.
            if (grabber != null)
            {
                if (!string.IsNullOrEmpty(currentFile))
                {
                    grabber.ResetDisplay();
                    // DoEvents processes pending window messages between the grabber reset and the
                    // form's own reset.
                    Application.DoEvents();
                    ResetDisplay();
                }
            }
            ApplyState(DisplayMode.Closed);
            SetControlStates(-1);
            this.Text = trackTag;
        }

        private void SetPinkForeColor()
        {
            videoPanel.ForeColor = Color.Pink;
        }

        /// <summary>
        /// Closes the source, clears segments, paints the cover white, disables the playback
        /// controls and blanks the time labels. The white fill is drawn once, so a later repaint of
        /// coverPictureBox can draw over it.
        /// </summary>
        private void ResetDisplay()
        {
            CloseSource();
            ClearAllSegments();
            Graphics g = coverPictureBox.CreateGraphics();
            g.Clear(Color.White);
            SetControlStates(0);
            videoPanel.Invalidate();

            positionTrackBar.Enabled = false;
            pauseButton.Enabled = false;
            rateUpButton.Enabled = false;
            saveButton.Enabled = false;

            elapsedLabel.Text = null;
            durationLabel2.Text = null;
            frameLabel.Text = null;
        }

        /// <summary>
        /// Saves a copy of the current file under a new name. The dialog proposes the current file
        /// name.
        /// </summary>
        private void OnSaveAsClicked(object sender, EventArgs e) {
            SaveFileDialog osaveFileDialog = new SaveFileDialog();
            osaveFileDialog.InitialDirectory = libraryStore.ReadWord((EmbeddedStrings.ReadPackedString(17536)), EmbeddedStrings.ReadPackedString(55943), EmbeddedStrings.ReadPackedString(106063));

            string lang = libraryStore.ReadWord((EmbeddedStrings.ReadPackedString(137) + caldeRex.CurrentLanguage.ToString()), EmbeddedStrings.ReadPackedString(162208), EmbeddedStrings.ReadPackedString(53200));

            osaveFileDialog.Filter = lang + EmbeddedStrings.ReadPackedString(55553);

            osaveFileDialog.FilterIndex = 1;
            osaveFileDialog.AddExtension = true;
            osaveFileDialog.RestoreDirectory = true;
            osaveFileDialog.FileName = Path.GetFileName(currentFile);
            if (osaveFileDialog.ShowDialog() == DialogResult.OK) {
                // The names are compared case-insensitively, and saving over the open file is
                // refused with a warning.
                if (osaveFileDialog.FileName.ToLower() == currentFile.ToLower()) {
                    MessageBox.Show(trackBitrate + EmbeddedStrings.ReadPackedString(6442) + osaveFileDialog.FileName + EmbeddedStrings.ReadPackedString(6442), EmbeddedStrings.ReadPackedString(55664), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // The attributes are reset to Normal before deleting, so a read-only target can be
                // removed.
                if (File.Exists(osaveFileDialog.FileName)) {
                    File.SetAttributes(osaveFileDialog.FileName, FileAttributes.Normal);
                    File.Delete(osaveFileDialog.FileName);
                }
                // If the copy fails, an error is shown and the method returns before Mfilename or
                // the stored folder change.
                try {
                    File.Copy(currentFile, osaveFileDialog.FileName, true);
                    CloseSource();
                } catch {
                    MessageBox.Show(EmbeddedStrings.ReadPackedString(109776), EmbeddedStrings.ReadPackedString(109809), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                Mfilename = osaveFileDialog.FileName;

                // Unlike GetParentFolder, this folder leaves out the trailing separator.
                string backDir = osaveFileDialog.FileName.Substring(0, osaveFileDialog.FileName.LastIndexOf(EmbeddedStrings.ReadPackedString(27)));
                libraryStore.WriteString(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(55943), backDir);
                caldeRex.MainFormSaveFolder = backDir;

                currentTitle = GetParentFolder(currentFile);
                if (currentTitle != osaveFileDialog.InitialDirectory) {
                    libraryStore.AddToMRU();
                }
                // The source is reopened and the state reapplied, because the copy step closed it.
                OpenSource();
                ApplyState(displayMode);

                mruMenu.AddFile(currentFile);
            }
        }

        private void OnUnusedHandler1(object sender, System.EventArgs e) {
        }

        private void OnUnusedHandler2(object sender, System.EventArgs e) {
        }

        private void OnUnusedHandler3(object sender, System.EventArgs e) {
        }

        private void OnUnusedHandler4(object sender, System.EventArgs e) {
        }

        private void OnUnusedHandler5(object sender, System.EventArgs e) {
        }

        private void OnUnusedHandler6(object sender, System.EventArgs e) {
        }

        private void OnFolderMenuClicked(object sender, System.EventArgs e) {
            SelectReportFolder();
        }

        /// <summary>
        /// Proceeds only if a specific file exists under the My Documents product folder. Otherwise
        /// it shows that expected path with a localized caption.
        /// </summary>
        private void SelectReportFolder() {
            if (File.Exists(caldeRex.MyDocumentsFolder + EmbeddedStrings.ReadPackedString(27) + Application.ProductName + EmbeddedStrings.ReadPackedString(154870))) {
                FolderBrowserDialog oFolderBrowserDialog = new FolderBrowserDialog();

                oFolderBrowserDialog.ShowNewFolderButton = false;
                oFolderBrowserDialog.SelectedPath = libraryStore.ReadWord(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(127299), EmbeddedStrings.ReadPackedString(31103));
                // When the stored folder no longer exists, a fixed default path is used instead.
                if (!Directory.Exists(oFolderBrowserDialog.SelectedPath)) {
                    oFolderBrowserDialog.SelectedPath = EmbeddedStrings.ReadPackedString(162386);
                }
                oFolderBrowserDialog.Description = trackLyrics;

                if (oFolderBrowserDialog.ShowDialog() == DialogResult.OK) {
                    // Refresh repaints the form after the dialog closes and before the report work
                    // starts.
                    Refresh();
                    // The chosen folder must contain both expected subfolders before it is saved
                    // and the report is built. If either one is missing, the trackArtist message
                    // is shown.
                    if (Directory.Exists(oFolderBrowserDialog.SelectedPath + EmbeddedStrings.ReadPackedString(162391))) {
                        if (Directory.Exists(oFolderBrowserDialog.SelectedPath + EmbeddedStrings.ReadPackedString(156984))) {
                            libraryStore.WriteString(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(127299), oFolderBrowserDialog.SelectedPath);

                            // A new builder is created on every run, with OnReportProgress
                            // subscribed. GenerateReport runs on the UI thread, so the progress
                            // bar is visible only while it runs.
                            playerEngine = new PipeReportBuilder();
                            playerEngine.ProgressNotifier.Progress += OnReportProgress;

                            caldeRex.ClassicReportFolder = oFolderBrowserDialog.SelectedPath;
                            libraryStore.AddToMRU();

                            progressBar.Visible = true;

                            playerEngine.GenerateReport(oFolderBrowserDialog.SelectedPath);

                            progressBar.Visible = false;
                        } else {
                            DialogResult dlgRes = MessageBox.Show(trackArtist);
                        }
                    } else {
                        DialogResult dlgRes = MessageBox.Show(trackArtist);
                    }
                    
                }
            } else {
                string lang = EmbeddedStrings.ReadPackedString(137) + caldeRex.CurrentLanguage.ToString();
                string w = libraryStore.ReadWord(lang, EmbeddedStrings.ReadPackedString(162402), EmbeddedStrings.ReadPackedString(155818));
                MessageBox.Show(caldeRex.MyDocumentsFolder + EmbeddedStrings.ReadPackedString(27) + Application.ProductName + EmbeddedStrings.ReadPackedString(154870), w, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// CurrValue must lie within the progress bar's Minimum to Maximum range, or setting Value
        /// throws.
        /// </summary>
        private void OnReportProgress(object sender, ReportUpdate.ReportUpdateArgs e) {
            progressBar.Value = e.CurrValue;
        }

        private void OnHelpClicked(object sender, EventArgs e) {
            // The help path is the startup folder, a fixed part and a localized file name read
            // from libraryStore. It opens at a fixed topic id.
            string helpFile = caldeRex.StartupPath + EmbeddedStrings.ReadPackedString(66262) + libraryStore.ReadWord((EmbeddedStrings.ReadPackedString(137) + caldeRex.CurrentLanguage.ToString()), EmbeddedStrings.ReadPackedString(66213), EmbeddedStrings.ReadPackedString(162443));
            Help.ShowHelp(this, helpFile, HelpNavigator.TopicId, EmbeddedStrings.ReadPackedString(66308));
        }

        /// <summary>
        /// The texts for caldeRex.CurrentLanguage are reapplied whatever the dialog returns. The
        /// column headers are updated after that, because they copy label texts.
        /// </summary>
        private void OnLanguageClicked(object sender, System.EventArgs e) {
            Language olang = new Language();
            DialogResult myrtn = olang.ShowDialog();
            olang.Dispose();
            int curkey = caldeRex.CurrentLanguage;
            SetDisplayLanguageText(caldeRex.CurrentLanguage);
            UpdateColumnHeaders();
        }

        /// <summary>
        /// Needs at least three columns, and must run after SetDisplayLanguageText so the labels
        /// already hold the new language.
        /// </summary>
        private void UpdateColumnHeaders() {
            playlistGrid.Columns[0].HeaderText = elapsedLabel2.Text;
            playlistGrid.Columns[1].HeaderText = remainingLabel.Text;
            playlistGrid.Columns[2].HeaderText = statusLabel2.Text;
        }

        private void OnAboutClicked(object sender, System.EventArgs e)
        {
            AboutForm oa = new AboutForm();
            DialogResult myr = oa.ShowDialog();
        }

        /// <summary>
        /// Scans from the end for the separator and returns everything up to and including it. If
        /// the last separator is at index 5, the result is characters 0 to 5. The loop stops at
        /// index 1, so a separator only at index 0 is not found. An empty path, or one with no
        /// separator, gives an empty string.
        /// </summary>
        internal static string GetParentFolder(string fullPath)
        {
            for(int i = fullPath.Length - 1; i > 0; i--)
            {
                if (fullPath.Substring(i, 1) == EmbeddedStrings.ReadPackedString(27))
                {
                    return fullPath.Substring(0, i) + EmbeddedStrings.ReadPackedString(27);
                }
            }
            return string.Empty;
        }
    }
}
