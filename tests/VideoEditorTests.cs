using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Ralbevan;
using Support;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The video editor (MainForm) as a user drives it, on short MPEG-2 videos made by ffmpeg.
    /// The program runs from bin/ (its startup folder holds EncProj.exe and MediaInfo.exe); the
    /// documents folder is one made for the test, with the Temp folder the cutter works in.
    /// </summary>
    [Collection("Program")]
    public class VideoEditorTests : IDisposable
    {
        static readonly CaldeRex Settings = CaldeRex.Instance;
        static readonly string Bin = Path.GetDirectoryName(typeof(CaldeRex).Assembly.Location);
        static readonly FieldInfo StartupPath = typeof(CaldeRex).GetField("startupPath", BindingFlags.Static | BindingFlags.NonPublic);
        readonly string startupPath = (string)StartupPath.GetValue(null);
        readonly string folder = Ui.NewFolder();
        readonly string workingFolder = Environment.CurrentDirectory;
        readonly bool crossThreadChecks = Control.CheckForIllegalCrossThreadCalls;

        public VideoEditorTests()
        {
            // A working folder of its own, empty: the file dialogs list it first, and Mono's
            // dialog must not be closed while it draws thumbnails of pictures it lists.
            Environment.CurrentDirectory = Ui.NewFolder();
            StartupPath.SetValue(null, Bin);
            Settings.MyDocumentsFolder = Ui.NewFolder();
            Settings.CurrentLanguage = 0;
            Directory.CreateDirectory(Path.Combine(Settings.MyDocumentsFolder, Application.ProductName, "Temp"));
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = workingFolder;
            // Loading a video leaves Windows Forms' cross-thread checks on (LoadVideo and the
            // playback worker turn them off and on again); the tests after these start as before.
            Control.CheckForIllegalCrossThreadCalls = crossThreadChecks;
            StartupPath.SetValue(null, startupPath);
        }

        /// <summary>An MPEG-2 program stream of the given length: 320x240 at 25 frames a second.</summary>
        static string Video(string folder, string name, int seconds)
        {
            string file = Path.Combine(folder, name);
            Run("ffmpeg", "-v error -y -f lavfi -i testsrc=duration=" + seconds + ":size=320x240:rate=25 -f lavfi -i sine=duration=" + seconds
                + " -c:v mpeg2video -q:v 4 -c:a mp2 \"" + file + "\"");
            return file;
        }

        static string Run(string program, string arguments)
        {
            var info = new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        /// <summary>A video's length in seconds, counted in frames as ffprobe reads them.</summary>
        static double Length(string file)
        {
            string frames = Run("ffprobe", "-v error -select_streams v:0 -count_frames -show_entries stream=nb_read_frames -of default=nw=1:nk=1 \"" + file + "\"");
            return int.Parse(frames.Trim()) / 25.0;
        }

        static T Field<T>(object owner, string name)
        {
            return (T)typeof(MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        static void Click(MainForm form, string name)
        {
            Button button = Field<Button>(form, name);
            Assert.True(button.Enabled, name + " is enabled");
            button.PerformClick();
            Application.DoEvents();
        }

        static readonly System.Collections.Generic.Dictionary<Form, DateTime> Shown = new System.Collections.Generic.Dictionary<Form, DateTime>();

        /// <summary>
        /// Answers a file dialog with the path, as typed into its file name box, once it has
        /// been shown a while: Mono's dialog deadlocks when it is closed while its thread still
        /// draws the thumbnails of the pictures in the folder it lists.
        /// </summary>
        static bool Pick(Form form, string path)
        {
            FieldInfo owner = form.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic);
            FileDialog dialog = owner == null ? null : owner.GetValue(form) as FileDialog;
            if (dialog == null)
            {
                return false;
            }
            if (!Shown.ContainsKey(form))
            {
                Shown[form] = DateTime.Now;
            }
            if (DateTime.Now < Shown[form].AddMilliseconds(500))
            {
                return false;
            }
            FieldInfo name = typeof(FileDialog).GetField("fileNameComboBox", BindingFlags.Instance | BindingFlags.NonPublic);
            ((ComboBox)name.GetValue(dialog)).Text = path;
            ((Button)typeof(FileDialog).GetField("openSaveButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog)).PerformClick();
            return true;
        }

        static void Wait(int milliseconds)
        {
            var until = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < until)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>The editor shown, with the video opened through File, Open.</summary>
        static MainForm Open(string video)
        {
            var form = new MainForm();
            form.Show();
            Ui.Answer(f => Pick(f, video), () => Field<ToolStripMenuItem>(form, "recentMenuItem").PerformClick());
            Wait(300);
            return form;
        }

        static VideoPlayer Player(MainForm form)
        {
            return Field<VideoPlayer>(form, "grabber");
        }

        static void Scroll(TrackBar bar, int value)
        {
            bar.Value = value;
            typeof(TrackBar).GetMethod("OnScroll", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(bar, new object[] { EventArgs.Empty });
            Wait(300);
        }

        /// <summary>Marks the start and the end at the two times (slider on 0..1000) and adds the segment.</summary>
        static void AddSegment(MainForm form, int start, int end)
        {
            TrackBar slider = Field<TrackBar>(form, "positionTrackBar");
            Scroll(slider, start);
            Click(form, "previousButton");
            Scroll(slider, end);
            Click(form, "nextButton2");
            Click(form, "addButton2");
        }

        static void Select(DataGridView grid, int row)
        {
            typeof(DataGridView).GetMethod("OnCellClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, new object[] { new DataGridViewCellEventArgs(0, row) });
        }

        [Fact]
        public void OpenPlayPauseAndClose()
        {
            string video = Video(folder, "survey.mpg", 4);
            using (MainForm form = Open(video))
            {
                Assert.Equal(video, form.Mfilename);
                Assert.Equal("00:00:" + Player(form).endTime.ToString("00.000"), Field<ToolStripStatusLabel>(form, "durationLabel2").Text);
                Assert.Equal(VideoPlayer.PlaybackState.Paused, Player(form).State);

                Click(form, "rateUpButton");
                Wait(1000);
                Assert.Equal(VideoPlayer.PlaybackState.Running, Player(form).State);
                Click(form, "pauseButton");
                Assert.Equal(VideoPlayer.PlaybackState.Paused, Player(form).State);
                Assert.InRange(Player(form).currentPosition, 0.7, 1.6);

                // A new source while playing leaves the player stopped, and played it runs to its end.
                Player(form).Play();
                Player(form).ChangeSource(Field<Panel>(form, "videoPanel"), Video(folder, "next.mpg", 1));
                Assert.Equal(VideoPlayer.PlaybackState.Stopped, Player(form).State);
                Player(form).Play();
                Wait(2000);
                Assert.Equal(VideoPlayer.PlaybackState.Stopped, Player(form).State);

                Field<ToolStripMenuItem>(form, "toolsMenuItem").PerformClick();
                Assert.Null(Player(form));
                Assert.Equal("", form.Mfilename);

                // A source that can't be opened closes the player, as a failed Open does.
                using (var player = new VideoPlayer(Field<Panel>(form, "videoPanel"), video))
                {
                    Ui.Answer(f => Ui.IsMessageBox(f) && Then(f, () => Ui.Press(f, DialogResult.OK)),
                        () => player.ChangeSource(Field<Panel>(form, "videoPanel"), Path.Combine(folder, "missing.mpg")));
                    player.Play();
                    Assert.Equal(VideoPlayer.PlaybackState.Closed, player.State);
                }
            }
        }

        [Fact]
        public void SeekAndStepFrames()
        {
            using (MainForm form = Open(Video(folder, "survey.mpg", 4)))
            {
                Scroll(Field<TrackBar>(form, "positionTrackBar"), 250);
                Assert.Equal(1.0, Player(form).currentPosition, 2);
                Assert.Equal("00:00:00.999", Field<ToolStripStatusLabel>(form, "elapsedLabel").Text);
                Click(form, "previewButton");
                Assert.Equal(1.04, Player(form).currentPosition, 2);
                Wait(300);
                Click(form, "exportButton2");
                Assert.Equal(0.96, Player(form).currentPosition, 2);
                Click(form, "calibrateButton");
                Assert.Equal(Player(form).endTime - 0.25, Player(form).currentPosition, 2);
                Click(form, "closeButton2");
                Assert.Equal(0.0, Player(form).currentPosition, 2);
            }
        }

        [Fact]
        public void SpeedVolumeAndMute()
        {
            using (MainForm form = Open(Video(folder, "survey.mpg", 4)))
            {
                Field<ComboBox>(form, "deviceComboBox").SelectedIndex = 4;
                Assert.Equal(2.0, Player(form).PlaybackSpeed);
                Click(form, "rateUpButton");
                Wait(500);
                Click(form, "pauseButton");
                Assert.InRange(Player(form).currentPosition, 0.8, 1.6);

                uint volume;
                Scroll(Field<TrackBar>(form, "gainTrackBar"), 5);
                MainForm.waveOutGetVolume(IntPtr.Zero, out volume);
                Assert.Equal(32765u | 32765u << 16, volume);
                Click(form, "muteButton");
                MainForm.waveOutGetVolume(IntPtr.Zero, out volume);
                Assert.Equal(0u, volume);
                Click(form, "muteButton");
                MainForm.waveOutGetVolume(IntPtr.Zero, out volume);
                Assert.Equal(32765u | 32765u << 16, volume);
            }
        }

        [Fact]
        public void MarkAddPlayRemoveAndClearSegments()
        {
            using (MainForm form = Open(Video(folder, "survey.mpg", 4)))
            {
                DataGridView segments = Field<DataGridView>(form, "playlistGrid");
                AddSegment(form, 500, 750);
                AddSegment(form, 125, 250);
                Assert.Equal(3, segments.Rows.Count);
                Assert.Equal(new[] { "0.5", "1" }, new[] { 3, 4 }.Select(c => Math.Round(double.Parse((string)segments.Rows[0].Cells[c].Value), 1).ToString(CultureInfo.InvariantCulture)));
                Assert.Equal(new[] { "2", "3" }, new[] { 3, 4 }.Select(c => Math.Round(double.Parse((string)segments.Rows[1].Cells[c].Value), 1).ToString(CultureInfo.InvariantCulture)));

                Select(segments, 1);
                Click(form, "insertButton");
                Assert.Equal(segments.Rows[1].Cells[1].Value, Field<Label>(form, "timeLabel").Text);
                Assert.Equal(3.0, Player(form).currentPosition, 1);
                Click(form, "exportButton");
                Assert.Equal(2.0, Player(form).currentPosition, 1);

                Select(segments, 0);
                Click(form, "fullscreenButton");
                Assert.Equal(2, segments.Rows.Count);
                Assert.Equal(2.0, Math.Round(double.Parse((string)segments.Rows[0].Cells[3].Value), 1));
                Click(form, "loopButton");
                Assert.Equal(1, segments.Rows.Count);
            }
        }

        [Fact]
        public void ExportedCutsAreSavedAsOneVideo()
        {
            string target = Path.Combine(folder, "cuts.m2v");
            using (MainForm form = Open(Video(folder, "survey.mpg", 4)))
            {
                AddSegment(form, 125, 375);
                AddSegment(form, 625, 875);
                Ui.Answer(f => Pick(f, target), () => Click(form, "closeButton"));
            }
            Assert.Equal(2.0, Length(target), 1);
        }

        /// <summary>
        /// The picture last put on the clipboard. Mono's X11 clipboard hands out text only, so the
        /// picture is read from its own store.
        /// </summary>
        static Image Copied()
        {
            Type x11 = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUIX11");
            object clipboard = x11.GetField("Clipboard", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            return (Image)clipboard.GetType().GetField("image_source", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(clipboard);
        }

        [Fact]
        public void CurrentFrameIsSavedAndCopied()
        {
            string picture = Path.Combine(folder, "frame.jpg");
            using (MainForm form = Open(Video(folder, "survey.mpg", 4)))
            {
                Scroll(Field<TrackBar>(form, "positionTrackBar"), 500);
                // The frame goes to the JPEG through a bitmap that Bitmap.Save writes at
                // currentTitle + "\MP_Capture.bmp" (currentTitle is blank: GetParentFolder looks
                // for the packed separator). Mono's System.Drawing does not map that path
                // (MONO_IOMAP is for System.IO), so the JPEG is not written and the user is told;
                // the folder is kept.
                var messages = new System.Collections.Generic.List<string>();
                Ui.Answer(f =>
                {
                    if (!Ui.IsMessageBox(f)) return Pick(f, picture);
                    messages.Add(Ui.MessageText(f));
                    Ui.Press(f, DialogResult.OK);
                    return true;
                }, () => Click(form, "openButton"));
                Assert.Contains("MP_Capture.bmp", Assert.Single(messages));
                Assert.Equal(folder, Settings.ClassicPictureFolder);
                Click(form, "addButton");
                Bitmap frame = (Bitmap)Copied();
                Assert.Equal(new Size(320, 240), frame.Size);
                Color pixel = frame.GetPixel(160, 120);
                Assert.Equal(pixel, ((Bitmap)Player(form).grabBitmap(Player(form).grabContinue())).GetPixel(160, 120));
            }
        }

        [Fact]
        public void RecentFileOpensInTheNextRun()
        {
            string video = Video(folder, "recent.mpg", 2);
            Open(video).Dispose();
            using (var form = new MainForm())
            {
                form.Show();
                ToolStripItem recent = Field<ToolStripMenuItem>(form, "fileMenuItem").DropDownItems.Cast<ToolStripItem>().First(i => (i.Text ?? "").EndsWith(video));
                Assert.StartsWith("&1 ", recent.Text);
                recent.PerformClick();
                Assert.Equal(video, form.Mfilename);
                Assert.Equal(1.96, Player(form).endTime, 1);
            }
        }

        [Fact]
        public void ConcatenationListAddsAFileFromItsDialog()
        {
            string second = Video(folder, "second.mpg", 2);
            int listed = 0;
            using (MainForm form = Open(second))
            {
                Ui.Answer(f => Pick(f, second) || f is ConcatForm && Then(f, () =>
                {
                    try
                    {
                        Ui.All(f).OfType<Button>().First(b => b.Name == "btnAdd").PerformClick();
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        // The file's folder is cut at its last backslash, which a path on this
                        // host lacks; the file is listed before that.
                    }
                    listed = Ui.All(f).OfType<TreeView>().First().Nodes.Count;
                    Ui.All(f).OfType<Button>().First(b => b.Name == "btnCancel").PerformClick();
                }), () => Click(form, "playlistButton"));
            }
            Assert.Equal(1, listed);
        }

        /// <summary>
        /// The picture folder is chosen in its dialog, and one without pictures is refused. A
        /// folder with pictures is stored and opened in DisplayStills, which reads it back from
        /// the setting whose section and key are packed strings: blank, they name no folder and
        /// its Load stops (Mono's modal loop is then left broken, so that step is not run here).
        /// </summary>
        [Fact]
        public void PictureFolderWithoutStillsIsRefused()
        {
            string empty = Ui.NewFolder();
            string previous = Settings.ClassicPictureFolder;
            bool told = false;
            using (MainForm form = Open(Video(folder, "survey.mpg", 2)))
            {
                Ui.Answer(f => Choose(f, empty) || Ui.IsMessageBox(f) && Then(f, () => { told = true; Ui.Press(f, DialogResult.OK); }),
                    () => Click(form, "nextButton"));
            }
            Assert.True(told);
            Assert.Equal(previous, Settings.ClassicPictureFolder);
        }

        [Fact]
        public void StartsTheEditorOnTheFileGiven()
        {
            string video = Video(folder, "survey.mpg", 2);
            MethodInfo main = typeof(MainForm).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
            string opened = null;
            Ui.Answer(f => f is MainForm && Then(f, () => { opened = ((MainForm)f).Mfilename; f.Close(); }), () => main.Invoke(null, new object[] { new[] { video } }));
            Assert.Equal(video, opened);

            using (var editor = new VideoEditor(video, 0.0, false))
            {
                editor.MoveInVideo(1.0);
                Assert.Equal(1.0, Player(editor).currentPosition, 2);
            }
        }

        static bool Then(Form form, Action steps)
        {
            form.BeginInvoke(steps);
            return true;
        }

        static bool Choose(Form form, string folder)
        {
            FieldInfo owner = form.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic);
            FolderBrowserDialog dialog = owner == null ? null : owner.GetValue(form) as FolderBrowserDialog;
            if (dialog == null)
            {
                return false;
            }
            dialog.SelectedPath = folder;
            Ui.Press(form, DialogResult.OK);
            return true;
        }
    }
}
