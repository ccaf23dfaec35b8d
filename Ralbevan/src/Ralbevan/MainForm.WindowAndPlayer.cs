using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Support;

namespace Ralbevan
{
    /// <summary>
    /// The video editor's window and the player's life cycle: the controls in the roles the code
    /// gives them, opening and closing the player, and the transport state.
    /// </summary>
    public partial class MainForm
    {
        private string GetFormattedHourMinSec(double seconds) { return FormatTime(seconds); }

        private string RecStyle(double seconds) { return FormatTime(seconds); }

        /// <summary>
        /// The blocks are drawn straight onto the strip, so nothing is held to be finished here.
        /// </summary>
        private void EndMarkerDrawing()
        {
        }

        /// <summary>
        /// The segment actions and the total are offered only while the list holds a segment (the
        /// last row is the new-row placeholder).
        /// </summary>
        private void CheckExistance()
        {
            bool segments = playlistGrid.Rows.Count > 1;
            insertButton.Enabled = segments;
            fullscreenButton.Enabled = segments;
            loopButton.Enabled = segments;
            closeButton.Enabled = segments;
            artistLabel.Visible = segments;
            albumLabel.Visible = segments;
        }

        /// <summary>
        /// Opens the current file in a player drawn in the video panel and cues its first
        /// picture, with no marks set yet. The player's clock keeps currentPosition and
        /// fadeOutDuration.
        /// </summary>
        private void OpenSource()
        {
            grabber = new VideoPlayer(videoPanel, currentFile);
            grabber.Tick += new Event_Timer(OnPositionTimerElapsed);
            currentPosition = 0;
            fadeOutDuration = grabber.endTime;
            elapsedLabel.Text = FormatTime(currentPosition);
            durationLabel2.Text = FormatTime(fadeOutDuration);
            frameLabel.Text = grabber.frameRate.ToString();
            positionTrackBar.Enabled = true;
            pauseButton.Enabled = true;
            saveButton.Enabled = true;
            LoadVideo();
            ResetAnalysisState();
        }

        private void CloseSource()
        {
            refreshTimer.Stop();
            if (grabber != null)
            {
                grabber.Dispose();
                grabber = null;
            }
        }

        /// <summary>
        /// Shows the player's state on the transport: without a player (or Closed) only opening
        /// is left; while the video runs it can be paused but not started again.
        /// </summary>
        private void ApplyState(DisplayMode mode)
        {
            bool loaded = grabber != null && mode != DisplayMode.Closed;
            bool running = loaded && mode == DisplayMode.Running;
            positionTrackBar.Enabled = loaded;
            rateUpButton.Enabled = loaded && !running;
            pauseButton.Enabled = running;
            saveButton.Enabled = loaded && !running;
            closeButton2.Enabled = loaded;
            exportButton2.Enabled = loaded;
            previewButton.Enabled = loaded;
            calibrateButton.Enabled = loaded;
            openButton.Enabled = loaded;
            addButton.Enabled = loaded;
            deviceComboBox.Enabled = loaded;
        }

        /// <summary>
        /// Runs on the playback worker once the video has stopped: the form, unless it has been
        /// closed meanwhile, is set ready on its own thread.
        /// </summary>
        private void StopCapture()
        {
            if (!IsHandleCreated)
            {
                return;
            }
            BeginInvoke(new MethodInvoker(delegate
            {
                displayMode = DisplayMode.Ready;
                ApplyState(displayMode);
            }));
        }

        private void OnPlayClicked(object sender, EventArgs e)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(RunPlaybackWorker));
        }

        private void OnPauseClicked(object sender, EventArgs e)
        {
            grabber.Pause();
            displayMode = DisplayMode.Ready;
            ApplyState(displayMode);
        }

        private void OnAddSegmentClicked(object sender, EventArgs e)
        {
            AddSegment();
        }

        private static Button NewButton(Control parent, int x, int y, int width, EventHandler click)
        {
            Button button = new Button();
            button.SetBounds(x, y, width, 26);
            if (click != null)
            {
                button.Click += click;
            }
            parent.Controls.Add(button);
            return button;
        }

        private static Label NewLabel(Control parent, int x, int y, int width)
        {
            Label label = new Label();
            label.SetBounds(x, y, width, 20);
            parent.Controls.Add(label);
            return label;
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            toolTip = new ToolTip(components);
            helpProvider = new HelpProvider();
            openFileDialog = new OpenFileDialog();
            refreshTimer = new System.Windows.Forms.Timer(components);
            refreshTimer.Interval = 100;
            refreshTimer.Tick += new EventHandler(HandlePlaybackTimerTick);
            refreshTimer.Tick += new EventHandler(OnPositionChanged);
            SuspendLayout();

            // Menus: File (open, save as, close, report, recent files), Edit (language, template
            // texts, export), Help (help, about). The close item is the one whose text is the
            // dialogs' Close (packed 18411).
            mainMenu = new MenuStrip();
            fileMenuItem = new ToolStripMenuItem();
            editMenuItem = new ToolStripMenuItem();
            helpMenuItem2 = new ToolStripMenuItem();
            recentMenuItem = new ToolStripMenuItem(null, null, new EventHandler(OnOpenClicked));
            openMenuItem = new ToolStripMenuItem(null, null, new EventHandler(OnSaveAsClicked));
            openMenuItem.Enabled = false;
            closeMenuItem = new ToolStripMenuItem(null, null, new EventHandler(OnCreateStructureClick));
            fileSeparator = new ToolStripSeparator();
            exitMenuItem = new ToolStripMenuItem(null, null, new EventHandler(OnFolderMenuClicked));
            viewSeparator = new ToolStripSeparator();
            languageMenuItem = new ToolStripMenuItem();
            languageMenuItem.Enabled = false;
            optionsMenuItem = new ToolStripMenuItem(null, null, new EventHandler(OnLanguageClicked));
            toolsMenuItem = new ToolStripMenuItem(null, null, new EventHandler(OnCloseClicked));
            fullscreenMenuItem = new ToolStripMenuItem(null, null, new EventHandler(OnRomClick));
            helpMenuItem = new ToolStripMenuItem(null, null, new EventHandler(OnHelpClicked));
            helpSeparator = new ToolStripSeparator();
            aboutMenuItem = new ToolStripMenuItem(null, null, new EventHandler(OnAboutClicked));
            fileMenuItem.DropDownItems.AddRange(new ToolStripItem[] { recentMenuItem, openMenuItem, toolsMenuItem, fileSeparator, exitMenuItem, viewSeparator, languageMenuItem });
            editMenuItem.DropDownItems.AddRange(new ToolStripItem[] { optionsMenuItem, closeMenuItem, fullscreenMenuItem });
            helpMenuItem2.DropDownItems.AddRange(new ToolStripItem[] { helpMenuItem, helpSeparator, aboutMenuItem });
            mainMenu.Items.AddRange(new ToolStripItem[] { fileMenuItem, editMenuItem, helpMenuItem2 });

            // The video, the strip of segment marks under it and the position slider.
            videoPanel = new Panel();
            videoPanel.SetBounds(10, 30, 640, 480);
            videoPanel.BackColor = Color.Black;
            videoPanel.MouseDown += new MouseEventHandler(OnRightClick);
            coverPictureBox = new PictureBox();
            coverPictureBox.SetBounds(10, 515, 640, 20);
            coverPictureBox.BackColor = Color.White;
            coverPictureBox.Paint += new PaintEventHandler(HandlePanelPaint);
            positionTrackBar = new TrackBar();
            positionTrackBar.SetBounds(10, 540, 640, 30);
            positionTrackBar.Maximum = 1000;
            positionTrackBar.TickStyle = TickStyle.None;
            positionTrackBar.Enabled = false;
            positionTrackBar.Scroll += new EventHandler(OnProgressTimerTick);
            positionTrackBar.MouseDown += new MouseEventHandler(OnTrackBarMouseDown);

            // Transport: play, pause, load, to start, frame back, frame on, to end, repeat,
            // speed, mute and volume.
            controlPanel = new Panel();
            controlPanel.SetBounds(10, 575, 640, 34);
            transportGroup = new GroupBox();
            transportGroup.SetBounds(0, 0, 640, 34);
            controlPanel.Controls.Add(transportGroup);
            rateUpButton = NewButton(transportGroup, 4, 6, 40, new EventHandler(OnPlayClicked));
            pauseButton = NewButton(transportGroup, 48, 6, 40, new EventHandler(OnPauseClicked));
            saveButton = NewButton(transportGroup, 92, 6, 40, new EventHandler(HandleLoadClick));
            closeButton2 = NewButton(transportGroup, 136, 6, 40, new EventHandler(HandleSeekToStartClick));
            exportButton2 = NewButton(transportGroup, 180, 6, 40, new EventHandler(HandlePreviousFrameClick));
            previewButton = NewButton(transportGroup, 224, 6, 40, new EventHandler(HandleNextFrameClick));
            calibrateButton = NewButton(transportGroup, 268, 6, 40, new EventHandler(HandleSeekToEndClick));
            browseButton = NewButton(transportGroup, 312, 6, 40, new EventHandler(HandleHighlightToggleClick));
            deviceComboBox = new ComboBox();
            deviceComboBox.SetBounds(360, 7, 70, 24);
            deviceComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            deviceComboBox.Items.AddRange(new object[] { "0.25", "0.33", "0.5", "1", "2" });
            deviceComboBox.SelectedIndex = 3;
            deviceComboBox.SelectedIndexChanged += new EventHandler(OnSpeedChanged);
            transportGroup.Controls.Add(deviceComboBox);
            muteButton = NewButton(transportGroup, 438, 6, 40, new EventHandler(OnMuteClicked));
            muteButton.BackgroundImageLayout = ImageLayout.Zoom;
            gainTrackBar = new TrackBar();
            gainTrackBar.SetBounds(482, 4, 150, 28);
            gainTrackBar.Maximum = 10;
            gainTrackBar.TickStyle = TickStyle.None;
            gainTrackBar.Scroll += new EventHandler(OnVolumeChanged);
            transportGroup.Controls.Add(gainTrackBar);

            // Under the video: the frame and file actions.
            displayGroup = new GroupBox();
            displayGroup.SetBounds(10, 612, 640, 50);
            openButton = NewButton(displayGroup, 8, 16, 150, new EventHandler(SaveFrameAsImage));
            addButton = NewButton(displayGroup, 164, 16, 150, new EventHandler(CopyFrameButton_Click));
            nextButton = NewButton(displayGroup, 320, 16, 150, new EventHandler(PictureFolderButton_Click));
            playlistButton = NewButton(displayGroup, 476, 16, 150, new EventHandler(ConcatButton_Click));

            // Beside the video: the marks (start, end, length) and their actions.
            infoGroup = new GroupBox();
            infoGroup.SetBounds(670, 30, 320, 200);
            statusLabel = NewLabel(infoGroup, 10, 20, 95);
            timeLabel = NewLabel(infoGroup, 112, 20, 95);
            durationLabel = NewLabel(infoGroup, 214, 20, 95);
            previousButton = NewButton(infoGroup, 10, 48, 145, new EventHandler(HandleApplyPositionClick));
            nextButton2 = NewButton(infoGroup, 165, 48, 145, new EventHandler(HandleSetEndClick));
            rewindButton = NewButton(infoGroup, 10, 80, 145, new EventHandler(ResetToStart));
            backButton = NewButton(infoGroup, 165, 80, 145, new EventHandler(HandleEndMarkerClick));
            exportButton = NewButton(infoGroup, 10, 112, 145, new EventHandler(OnMarkerTimerTick));
            ejectButton = NewButton(infoGroup, 165, 112, 145, new EventHandler(HandleStopClick));
            moveUpButton = NewButton(infoGroup, 10, 144, 145, new EventHandler(HandleSegmentConfirmClick));
            addButton2 = NewButton(infoGroup, 165, 144, 145, new EventHandler(OnAddSegmentClicked));

            // The segment list: start, end and length shown, the raw seconds hidden; the header
            // texts come from three hidden labels. Then the segment actions and the total.
            playlistGrid = new DataGridView();
            playlistGrid.SetBounds(670, 240, 320, 280);
            playlistGrid.ReadOnly = true;
            playlistGrid.AllowUserToDeleteRows = false;
            playlistGrid.RowHeadersWidth = 24;
            playlistGrid.CellClick += new DataGridViewCellEventHandler(PlaylistGrid_CellClick);
            playlistGrid.RowHeaderMouseClick += new DataGridViewCellMouseEventHandler(PlaylistGrid_RowHeaderMouseClick);
            playlistGrid.KeyDown += new KeyEventHandler(OnExportKeyDown);
            elapsedLabel2 = NewLabel(this, 0, 0, 10);
            remainingLabel = NewLabel(this, 0, 0, 10);
            statusLabel2 = NewLabel(this, 0, 0, 10);
            elapsedLabel2.Visible = false;
            remainingLabel.Visible = false;
            statusLabel2.Visible = false;
            insertButton = NewButton(this, 670, 526, 155, new EventHandler(PlaySelectedSegment));
            fullscreenButton = NewButton(this, 835, 526, 155, new EventHandler(HandleRemoveSegmentClick));
            loopButton = NewButton(this, 670, 558, 155, new EventHandler(HandleClearSegmentsClick));
            closeButton = NewButton(this, 835, 558, 155, new EventHandler(ExportButton_Click));
            artistLabel = NewLabel(this, 670, 592, 155);
            albumLabel = NewLabel(this, 835, 592, 155);
            artistLabel.Visible = false;
            albumLabel.Visible = false;

            // Status bar: position, length, frame rate, and the report's progress.
            statusBar = new StatusStrip();
            elapsedLabel = new ToolStripStatusLabel();
            durationLabel2 = new ToolStripStatusLabel();
            frameLabel = new ToolStripStatusLabel();
            infoStatusLabel = new ToolStripStatusLabel();
            infoStatusLabel.Spring = true;
            progressBar = new ToolStripProgressBar();
            moreSplitButton = new ToolStripSplitButton();
            statusBar.Items.AddRange(new ToolStripItem[] { elapsedLabel, durationLabel2, frameLabel, infoStatusLabel, progressBar, moreSplitButton });

            Controls.AddRange(new Control[] { videoPanel, coverPictureBox, positionTrackBar, controlPanel, displayGroup, infoGroup, playlistGrid, statusBar, mainMenu });
            MainMenuStrip = mainMenu;
            ClientSize = new Size(1000, 700);
            AllowDrop = true;
            StartPosition = FormStartPosition.CenterScreen;
            Load += new EventHandler(OnFormLoad);
            FormClosing += new FormClosingEventHandler(OnFormClosing);
            KeyDown += new KeyEventHandler(HandleToggleKeys);
            DragEnter += new DragEventHandler(MainForm_DragEnter);
            DragDrop += new DragEventHandler(MainForm_DragDrop);
            Paint += new PaintEventHandler(OnFormPaint);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
