/*
 * The form is a media player window that loads a file given at construction and reports the
 * current file name to listeners. A constructor given a path opens the file only when it exists
 * and ends in .MPG. It then hands the path to caldeRex, sets Mfilename (which fires Event1),
 * closes and reopens the source, applies the display mode, and adds the file to the recent-files
 * menu. The parameterless constructor reads the system wave-out volume through winmm into the gain
 * slider and resets the mute state.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.XPath;
using System.IO;
using System.Globalization;
using System.Runtime.InteropServices;

using RecentFiles;

using Ralbevan;
using Support;

namespace Ralbevan
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Created with the form; the Mfilename setter fires it with each new file name, so
        /// subscribers hear about every file the form switches to.
        /// </summary>
        public TitleUpdate.TitleUpdateEvent Event1 = new TitleUpdate.TitleUpdateEvent();

        private DisplayMode displayMode;
        private VideoPlayer grabber;
        private uint savedVolume;
        private bool isMuted;

        private Button openButton;
        private TrackBar positionTrackBar;
        private StatusStrip statusBar;
        private Timer refreshTimer;
        private MenuStrip mainMenu;
        private ToolStripMenuItem fileMenuItem;
        private ToolStripMenuItem editMenuItem;
        private ToolStripMenuItem openMenuItem;
        private ToolStripMenuItem helpMenuItem2;
        private ToolStripMenuItem toolsMenuItem;
        private ToolStripSeparator fileSeparator;
        private ToolStripSeparator viewSeparator;
        private ToolStripSeparator helpSeparator;
        private ToolStripMenuItem helpMenuItem;
        private ToolStripMenuItem closeMenuItem;
        private ToolStripMenuItem exitMenuItem;
        private ToolStripMenuItem recentMenuItem;
        private ToolStripMenuItem fullscreenMenuItem;
        private ToolStripMenuItem aboutMenuItem;
        private ToolStripMenuItem optionsMenuItem;
        private ComboBox deviceComboBox;
        private PictureBox coverPictureBox;
        private Button nextButton;
        private Button muteButton;
        private Label statusLabel;
        private Label timeLabel;
        private Label durationLabel;
        private Button previousButton;
        private Button nextButton2;
        private Button rewindButton;
        private Button exportButton;
        private Button backButton;
        private Button ejectButton;
        private Button addButton2;
        private Button moveUpButton;
        private Button fullscreenButton;
        private Button insertButton;
        private Button loopButton;
        private Label artistLabel;
        private Label albumLabel;
        private Button playlistButton;
        private ToolStripStatusLabel elapsedLabel;
        private Button addButton;
        private ToolStripStatusLabel durationLabel2;
        private ToolStripStatusLabel frameLabel;
        private OpenFileDialog openFileDialog;
        private System.ComponentModel.IContainer components;
        private string currentTitle;
        private string currentFile;
        private HelpProvider helpProvider;

        private ToolTip toolTip;
        private Label elapsedLabel2;

        private Label remainingLabel;
        private Label statusLabel2;
        private FrameDirection metadataState;
        private PipeReportBuilder playerEngine;
        private string trackTitle;
        private string trackArtist;
        private string caption;
        private string deviceName;
        private string trackYear;
        private string trackComment;
        private string trackLyrics;
        private string trackPath;
        private string trackDuration;
        private string trackCodec;

        private string trackBitrate;
        private string trackTag;
        private double seekPosition;
        private double playbackRate;
        private double volumeLevel;

        #region #8 Temp Variables
        private bool isPlaying;
        private bool isPaused;
        private bool isLooping;
        #endregion
        private Button closeButton;
        private double currentPosition;
        private double fadeOutDuration;
        private string lastError;
        protected MruStripMenuInline mruMenu;
        private int selectedIndex;
        private bool isDirty;
        private Button rateUpButton;
        private Button pauseButton;
        private Button saveButton;
        private Button closeButton2;
        private Button browseButton;
        private Button exportButton2;
        private Button previewButton;
        private Button calibrateButton;
        private GroupBox transportGroup;
        private TrackBar gainTrackBar; //sound control
        private ToolStripSplitButton moreSplitButton;
        private GroupBox displayGroup;
        private GroupBox infoGroup;
        private CaldeRex caldeRex; //CaldeRex class
        private SettingsManager libraryStore;
        /// <summary>
        /// Translator and AppSettings are read-only aliases that return the libraryStore and
        /// caldeRex fields unchanged.
        /// </summary>
        private SettingsManager Translator { get { return libraryStore; } }
        private CaldeRex AppSettings { get { return caldeRex; } }
        private DataGridView playlistGrid;
        private ToolStripProgressBar progressBar;
        private ToolStripStatusLabel infoStatusLabel;
        private Panel videoPanel;
        private Panel controlPanel;
        private ToolStripMenuItem languageMenuItem;
        private static System.Globalization.CultureInfo invariantCulture = System.Globalization.CultureInfo.InvariantCulture;
        /// <summary>
        /// The number and date format objects are taken once from InvariantCulture through
        /// GetFormat and shared by every instance, so formatting does not depend on the user's
        /// locale.
        /// </summary>
        private static System.Globalization.NumberFormatInfo numberFormat = (System.Globalization.NumberFormatInfo)invariantCulture.GetFormat(typeof(System.Globalization.NumberFormatInfo));
        private static System.Globalization.DateTimeFormatInfo dateFormat = (System.Globalization.DateTimeFormatInfo)invariantCulture.GetFormat(typeof(System.Globalization.DateTimeFormatInfo));
        private static string defaultTitle = "Create New Job";
        /// <param name="Filename">Relative Path and Filename</param>
        public MainForm(string Filename)
        {
            // Controls, caldeRex and mruMenu must exist before the file-handling steps below use
            // them, so initialization comes first.
            InitializeMainForm();

            // File.Exists returns false for a null, empty or missing path, so such a call leaves
            // an initialized but empty form.
            if ( System.IO.File.Exists( Filename ) )
            {
                string extIn = Path.GetExtension( Filename ); // extenstion of the given file!$

                // Only files ending in .MPG are opened here, in any letter case; other existing
                // files leave the form empty with nothing loaded.
                if ( extIn.ToUpper() == ".MPG" )
                {
                    // The active video is set before the source is reopened, and Mfilename is set
                    // before GetParentFolder because its setter is what stores currentFile.
                    caldeRex.ClassicActiveVideo = Filename;
                    this.Mfilename = Filename;
                    currentTitle = GetParentFolder( currentFile );
                    // Closing before opening releases any earlier source before the new file is
                    // loaded.
                    CloseSource();
                    OpenSource();
                    ApplyState( this.displayMode );
                    // The file joins the recent-files list only after the open sequence has run.
                    mruMenu.AddFile( currentFile );
                    
                }
            }
        }

 
        /// <param name="Filename">Relative Path and Filename</param>
        /// 
        public MainForm( string Filename, double pos)
        {
            InitializeMainForm();

            if (File.Exists(Filename))
            {
                string extIn = Path.GetExtension( Filename ); // extenstion of the given file!$

                // Same rule as the single-argument constructor: only an existing .MPG file, in any
                // letter case, is loaded.
                if (extIn.ToUpper() == ".MPG")
                {
                    caldeRex.ClassicActiveVideo = Filename;
                    this.Mfilename = Filename;
                    // Reads the same value as currentFile, because the Mfilename getter returns
                    // that field.
                    currentTitle = GetParentFolder( this.Mfilename );
                    CloseSource();
                    OpenSource();
                    ApplyState( displayMode );
                    mruMenu.AddFile( currentFile );
                }
            }
        }
        
        
        /// <summary>
        /// Executes the specified filename. when file loaded with default dialog
        /// </summary>
        public MainForm()
        {
            InitializeMainForm();

            uint oldVol = 0;
            // winmm packs both channels into one 32-bit value, with the left channel in the low
            // word and the right channel in the high word.
            waveOutGetVolume(IntPtr.Zero, out oldVol);
            // Only the left-channel level is kept; the right-channel word is masked away. For
            // example, 0x8000FFFF gives 0xFFFF.
            ushort oVol = (ushort)(oldVol & 0x0000ffff);
            // The 0 to 0xFFFF level is scaled down to the slider range by integer division. With
            // Maximum 100, the divisor is 655, so 65535 maps to 100 and 32767 maps to 50. Maximum
            // must be between 1 and 0xFFFF, or the divisor becomes zero.
            gainTrackBar.Value = oVol / (0xFFFF / gainTrackBar.Maximum);
            // The startup level is kept as a 16-bit value, and the form starts unmuted.
            savedVolume = oVol;
            isMuted = false;

            // The speaker icon is loaded from the imgsrc folder under the application's startup
            // path.
            muteButton.BackgroundImage = (Image)caldeRex.GetIcon(caldeRex.StartupPath + @"\imgsrc\media_speaker_3.png");

        }

        /// <summary>
        /// The getter returns currentFile. The setter stores the value and fires Event1 every time,
        /// even when the name is unchanged.
        /// </summary>
        public string Mfilename
        {
            get { return this.currentFile; }
            set
            {
                this.currentFile = value;
                Event1.FireEvent( this.currentFile );
            }
        }

        #region Windows.SoundCards access
        /// <summary>
        /// Both imports return the winmm result code, which is zero on success.
        /// </summary>
        [DllImport( "winmm.dll" )]
        public static extern int waveOutGetVolume( IntPtr hwo, out uint dwVolume );

        /// <summary>
        /// The 32-bit level uses the same layout that waveOutGetVolume reports, with the left
        /// channel in the low word and the right channel in the high word.
        /// </summary>
        [DllImport( "winmm.dll" )] //sets hardware control to desired level
        public static extern int waveOutSetVolume( IntPtr hwo, uint dwVolume );
        #endregion
    }
};
