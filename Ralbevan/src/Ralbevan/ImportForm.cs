/*
 * Runs a folder import or copy on a background thread and shows its progress in a modal dialog.
 * The form passes itself and two ManualResetEvents to ImportProcess, and exposes public delegates
 * bound to its list-updating methods. Load reads the localized texts and starts the thread
 * straight away. Cancel, Close and closing the form all go through TerminateImportProcess, which
 * signals the kill event, waits for the thread to stop, then switches the buttons to a Close-only
 * state. While the worker is running, an animated clock image is painted under the events list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data.Common;
using System.DirectoryServices;
using System.Drawing;
using System.IO;
using Support;
using System.Threading;


namespace Ralbevan
{
    public class ImportForm : System.Windows.Forms.Form
    {
        private Button Ok_Button;
        private Button Cancel_Button;
        private Button Close_Button;
        private ListBox Events_ListBox;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Reported by Completed; it is set true by both constructors and becomes false only when
        /// Cancel is clicked.
        /// </summary>
        private bool m_bProcessComplete = false;
        private string ImportSourceFolder = "";
        private string m_CancelEventText = "";
        private CaldeRex caldeRex;
        private SettingsManager Code;

        private string cBaseFolder = "";
        private string cImportFolder = "";
        /// <summary>
        /// Written on the worker thread (false at start) and on the UI thread (true in
        /// ThreadFinished); Close_Button_Click spins on it.
        /// </summary>
        private bool m_bThreadFinished;
        /// <summary>
        /// True only when DisplayClockAnimation loaded and registered the image; ImportForm_Paint
        /// draws nothing while it is false.
        /// </summary>
        private bool m_bUseDefaultCursor;
        private Thread m_Thread;
        /// <summary>
        /// Set by TerminateImportProcess to ask ImportProcess to stop; it is shared with
        /// ImportProcess along with the stopped event below.
        /// </summary>
        private ManualResetEvent m_ImportThreadKill;
        /// <summary>
        /// TerminateImportProcess waits on this event as well as polling the thread's IsAlive.
        /// </summary>
        private ManualResetEvent m_ImportThreadStopped;
        public DelegateAddString m_DelegateAddString;
        public DelegateAddClientString m_DelegateAddClientString;
        public DelegateAddSurveyString m_DelegateAddSurveyString;
        public DelegateThreadFinished m_DelegateThreadFinished;
        private CheckedListBox ClientCheckedListBox;
        private List<String> m_ClientList;
        private List<String> m_SurveyList;
        private ImportProcess.ImportType m_eImportType;
        private TreeNode m_SourceTreeNode = null;

        private bool m_bIsCopy;
        private string m_CloseButtonText;
        /// <summary>
        /// The animated clock bitmap that Paint draws and Dispose releases; each
        /// DisplayClockAnimation call replaces it.
        /// </summary>
        private Bitmap image;

        /// <summary>
        /// Builds the form for a plain folder source; the import itself is not started until Load
        /// runs.
        /// </summary>
        public ImportForm(string Source, string Destination, ImportProcess.ImportType ImportType, bool bIsCopy)
        {
            ImportSourceFolder = Source;

            m_bIsCopy = bIsCopy;
            ImportFolder = Source;
            BaseFolder = Destination;
            m_eImportType = ImportType;
            caldeRex = CaldeRex.Instance;
            Code = new SettingsManager();

            InitializeComponent();

            m_DelegateAddString = new DelegateAddString(this.AddString);
            m_DelegateAddClientString = new DelegateAddClientString(this.AddClientString);
            m_DelegateAddSurveyString = new DelegateAddSurveyString(this.AddSurveyString);
            m_DelegateThreadFinished = new DelegateThreadFinished(this.ThreadFinished);
            m_ImportThreadKill = new ManualResetEvent(false);
            m_ImportThreadStopped = new ManualResetEvent(false);
            m_ClientList = new List<string>();
            m_SurveyList = new List<string>();

            // Double buffering with user painting keeps the frequent repaints from the clock
            // animation from flickering.
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);

            m_bUseDefaultCursor = false;
            if (m_bIsCopy)
            {
                m_bUseDefaultCursor = DisplayClockAnimation(Application.StartupPath + Constants.CLOCK_ANIMATION_FILENAME);
            }
            else
            {
                // UNC paths starting with \\ skip the DriveInfo lookup and fall through to the
                // default animation. For example, "E:\data" gives root "E:\"; if that drive is
                // Removable, the USB animation file is used.
                System.IO.DriveInfo di = ImportSourceFolder.StartsWith(@"\\") ? null : new System.IO.DriveInfo(System.IO.Directory.GetDirectoryRoot(ImportSourceFolder));
                if (di != null && di.DriveType == System.IO.DriveType.Removable)
                {
                    m_bUseDefaultCursor = DisplayClockAnimation(Application.StartupPath + Constants.CLOCK_ANIMATION_FILENAME_USB);
                 }
                else
                {
                    m_bUseDefaultCursor = DisplayClockAnimation(Application.StartupPath + Constants.CLOCK_ANIMATION_FILENAME);
                }
            }

            m_bProcessComplete = true;

        }


        /// <summary>
        /// Variant whose source path comes from the node's Tag; the node itself is kept for the
        /// DEFAULTSITE import type.
        /// </summary>
        public ImportForm(TreeNode SourceNode, string Destination, ImportProcess.ImportType ImportType, bool bIsCopy)
        {
            m_bIsCopy = bIsCopy;

            ImportFolder = SourceNode.Tag.ToString();
            ImportSourceFolder = ImportFolder;
            m_SourceTreeNode = SourceNode;
            BaseFolder = Destination;
            m_eImportType = ImportType;
            caldeRex = CaldeRex.Instance;
            Code = new SettingsManager();

            InitializeComponent();

            m_DelegateAddString = new DelegateAddString(this.AddString);
            m_DelegateAddClientString = new DelegateAddClientString(this.AddClientString);
            m_DelegateAddSurveyString = new DelegateAddSurveyString(this.AddSurveyString);
            m_ClientList = new List<string>();
            m_SurveyList = new List<string>();

            m_DelegateThreadFinished = new DelegateThreadFinished(this.ThreadFinished);
            m_ImportThreadKill = new ManualResetEvent(false);
            m_ImportThreadStopped = new ManualResetEvent(false);

            m_ClientList = new List<string>();

            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);

            m_bUseDefaultCursor = false;

            if (m_bIsCopy)
            {
                m_bUseDefaultCursor = DisplayClockAnimation(Application.StartupPath + Constants.CLOCK_ANIMATION_FILENAME);
            }
            else
            {
                System.IO.DriveInfo di = ImportSourceFolder.StartsWith(@"\\") ? null : new System.IO.DriveInfo(System.IO.Directory.GetDirectoryRoot(ImportSourceFolder));
                if (di != null && di.DriveType == System.IO.DriveType.Removable)
                {
                    m_bUseDefaultCursor = DisplayClockAnimation(Application.StartupPath + Constants.CLOCK_ANIMATION_FILENAME_USB);
                }
                else
                {
                    m_bUseDefaultCursor = DisplayClockAnimation(Application.StartupPath + Constants.CLOCK_ANIMATION_FILENAME);
                }
            }

            m_bProcessComplete = true;
        }

        /// <summary>
        /// Same list instance that AddClientString appends to, so callers see every distinct client
        /// added during the run.
        /// </summary>
        public List<String> ClientList
        {
            get
            {
                return m_ClientList;
            }
        }
        public List<String> SurveyList
        {
            get
            {
                return m_SurveyList;
            }
        }
        public string BaseFolder
        {
            get
            {
                return cBaseFolder;
            }
            set
            {
                cBaseFolder = value;
            }
        }
        public string ImportFolder
        {
            get
            {
                return cImportFolder;
            }
            set
            {
                cImportFolder = value;
            }
        }

        public bool Completed
        {
            get
            {
                return m_bProcessComplete;
            }
        }

        /// <summary>
        /// Also releases the clock bitmap, which is not one of the designer components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                if (image != null)
                {
                    image.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.Ok_Button = new System.Windows.Forms.Button();
            this.Cancel_Button = new System.Windows.Forms.Button();
            this.Close_Button = new System.Windows.Forms.Button();
            this.Events_ListBox = new System.Windows.Forms.ListBox();
            this.ClientCheckedListBox = new System.Windows.Forms.CheckedListBox();
            this.SuspendLayout();
            // 
            // Ok_Button
            // 
            this.Ok_Button.Location = new System.Drawing.Point(475, 315);
            this.Ok_Button.Name = "Ok_Button";
            this.Ok_Button.Size = new System.Drawing.Size(86, 29);
            this.Ok_Button.TabIndex = 0;
            this.Ok_Button.Text = "Ok";
            this.Ok_Button.Click += new System.EventHandler(this.Ok_Button_Click);
            // 
            // Cancel_Button
            // 
            this.Cancel_Button.Enabled = false;
            this.Cancel_Button.Location = new System.Drawing.Point(577, 315);
            this.Cancel_Button.Name = "Cancel_Button";
            this.Cancel_Button.Size = new System.Drawing.Size(86, 29);
            this.Cancel_Button.TabIndex = 1;
            this.Cancel_Button.Text = "Cancel";
            this.Cancel_Button.Click += new System.EventHandler(this.Cancel_Button_Click);
            // 
            // Close_Button
            // 
            this.Close_Button.Location = new System.Drawing.Point(681, 315);
            this.Close_Button.Name = "Close_Button";
            this.Close_Button.Size = new System.Drawing.Size(86, 29);
            this.Close_Button.TabIndex = 2;
            this.Close_Button.Text = "Close";
            this.Close_Button.Click += new System.EventHandler(this.Close_Button_Click);
            // 
            // Events_ListBox
            // 
            this.Events_ListBox.Location = new System.Drawing.Point(7, 7);
            this.Events_ListBox.Name = "Events_ListBox";
            this.Events_ListBox.ScrollAlwaysVisible = true;
            this.Events_ListBox.Size = new System.Drawing.Size(760, 251);
            this.Events_ListBox.TabIndex = 3;
            // 
            // ClientCheckedListBox
            // 
            this.ClientCheckedListBox.FormattingEnabled = true;
            this.ClientCheckedListBox.Location = new System.Drawing.Point(345, 310);
            this.ClientCheckedListBox.Name = "ClientCheckedListBox";
            this.ClientCheckedListBox.Size = new System.Drawing.Size(113, 4);
            this.ClientCheckedListBox.TabIndex = 4;
            this.ClientCheckedListBox.Visible = false;
            // 
            // ImportForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(933, 424);
            this.ControlBox = false;
            this.Controls.Add(this.ClientCheckedListBox);
            this.Controls.Add(this.Events_ListBox);
            this.Controls.Add(this.Close_Button);
            this.Controls.Add(this.Cancel_Button);
            this.Controls.Add(this.Ok_Button);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Name = "ImportForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ImportForm";
            this.Load += new System.EventHandler(this.ImportForm_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.ImportForm_Paint);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ImportForm_KeyDown);
            this.Closed += new System.EventHandler(this.ImportForm_Closed);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Starts the import again; ThreadFinished later hides this button, so it is only usable
        /// before a run ends.
        /// </summary>
        private void Ok_Button_Click(object sender, System.EventArgs e)
        {
            InitializeImportProcess();
        }


        /// <summary>
        /// Clears the events list and enables only Cancel while the worker runs. Both events are
        /// reset before the thread starts, so a kill signal left over from an earlier run cannot
        /// stop the new one at once.
        /// </summary>
        private void InitializeImportProcess()
        {
            Events_ListBox.Items.Clear();
            Ok_Button.Enabled = false;
            Cancel_Button.Enabled = true;
            Close_Button.Enabled = false;

            bool bStopped = m_ImportThreadKill.Reset();
            m_ImportThreadStopped.Reset();
            m_Thread = new Thread(new ThreadStart(ImportCarryOutThread));
            m_Thread.Name = "ImportForm";
            m_Thread.Start();
            // The animation is reloaded for each run, choosing the USB or default file the same
            // way the constructors do.
            m_bUseDefaultCursor = false;
            
            if (m_bIsCopy)
            {
                m_bUseDefaultCursor = DisplayClockAnimation(Application.StartupPath + Constants.CLOCK_ANIMATION_FILENAME);
            }
            else
            {
                System.IO.DriveInfo di = ImportSourceFolder.StartsWith(@"\\") ? null : new System.IO.DriveInfo(System.IO.Directory.GetDirectoryRoot(ImportSourceFolder));
                if (di != null && di.DriveType == System.IO.DriveType.Removable)
                {
                    m_bUseDefaultCursor = DisplayClockAnimation(Application.StartupPath + Constants.CLOCK_ANIMATION_FILENAME_USB);
                }
                else
                {
                    m_bUseDefaultCursor = DisplayClockAnimation(Application.StartupPath + Constants.CLOCK_ANIMATION_FILENAME);
                }
            }
        }

        /// <summary>
        /// Writes the cancel text between two blank lines, disables both buttons, and blocks in
        /// TerminateImportProcess until the worker stops. Nothing happens if no thread is alive.
        /// </summary>
        private void Cancel_Button_Click(object sender, System.EventArgs e)
        {
            m_bProcessComplete = false;
            if (m_Thread != null)
            {
                if (m_Thread.IsAlive)
                {
                    int nIndex = Events_ListBox.Items.Add(" ");
                    nIndex = Events_ListBox.Items.Add(m_CancelEventText);
                    nIndex = Events_ListBox.Items.Add(" ");

                    Cancel_Button.Enabled = false;
                    Close_Button.Enabled = false;

                    TerminateImportProcess();
                }
            }
        }

        /// <summary>
        /// Stops a running import the same way Cancel does. It then spins until m_bThreadFinished
        /// is true; TerminateImportProcess sets it through ThreadFinished before Close is called.
        /// </summary>
        private void Close_Button_Click(object sender, System.EventArgs e)
        {
            if (m_Thread != null)
            {
                if (m_Thread.IsAlive)
                {
                    Events_ListBox.Items.Add(" ");
                    int nIndex = Events_ListBox.Items.Add(m_CancelEventText);
                    Events_ListBox.Items.Add(" ");

                    Cancel_Button.Enabled = false;
                    Close_Button.Enabled = false;
                    

                    TerminateImportProcess();
                }
            }
            while (true)
            {
                if (m_bThreadFinished == true)
                {
                    break;
                }
            }
            // Closing raises ImportForm_Closed, which calls TerminateImportProcess again; by then
            // the thread is no longer alive, so only ThreadFinished runs.
            this.Close();
        }

        /// <summary>
        /// Makes sure the worker is stopped however the form is closed.
        /// </summary>
        private void ImportForm_Closed(object sender, System.EventArgs e)
        {
            TerminateImportProcess();
        }

        /// <summary>
        /// Thread body. Run blocks this thread for the whole import, and ImportProcess receives the
        /// kill and stopped events along with this form.
        /// </summary>
        private void ImportCarryOutThread()
        {
            m_bThreadFinished = false;
            ImportProcess import;
            // DEFAULTSITE imports are handed the tree node; every other type gets the folder path
            // string.
            if (m_eImportType == ImportProcess.ImportType.DEFAULTSITE)
            {
                import = new ImportProcess(m_ImportThreadKill, m_ImportThreadStopped
                                                , this, m_SourceTreeNode, BaseFolder
                                                , m_eImportType, m_bIsCopy);

            }
            else
            {
                import = new ImportProcess(m_ImportThreadKill, m_ImportThreadStopped
                                                , this, ImportFolder, BaseFolder
                                                , m_eImportType, m_bIsCopy);
            }
            import.Run();
         }

        /// <summary>
        /// Runs on the UI thread. It sets the kill event, then waits up to 100 ms at a time for the
        /// stopped event, and leaves the loop when the event is set or the thread dies.
        /// Application.DoEvents between waits keeps the form pumping messages, including any the
        /// worker posts while shutting down. ThreadFinished is called even when no thread was
        /// running.
        /// </summary>
        private void TerminateImportProcess()
        {
            if (m_Thread != null)
            {
                if (m_Thread.IsAlive)
                {
                    m_ImportThreadKill.Set(); // stop import process
                    while (m_Thread.IsAlive)
                    {
                        ManualResetEvent[] events = new ManualResetEvent[1];
                        events[0] = m_ImportThreadStopped;
                        if (WaitHandle.WaitAll(events, 100, true))
                        {
                            break;
                        }
                        Application.DoEvents();
                    }
                }
            }
            ThreadFinished();
        }

        /// <summary>
        /// Selecting the new last item keeps the list scrolled to the newest message.
        /// </summary>
        private void AddString(string str)
        {
            Events_ListBox.Items.Add(str);
            Events_ListBox.SelectedIndex = Events_ListBox.Items.Count - 1;
        }

        /// <summary>
        /// FindStringExact returns a negative index when the text is absent, so duplicate client
        /// names are ignored. A new name is added checked to the hidden list box and appended to
        /// ClientList.
        /// </summary>
        private void AddClientString(string str)
        {
            int nClientExists = ClientCheckedListBox.FindStringExact(str);
            if (ClientCheckedListBox.FindStringExact(str) < 0)
            {
                int lret = ClientCheckedListBox.Items.Add(str, true);
                ClientList.Add(str);
            }
        }

        /// <summary>
        /// Unlike clients, survey strings are appended without a duplicate check.
        /// </summary>
        private void AddSurveyString(string str)
        {
            m_SurveyList.Add(str);
        }

        /// <summary>
        /// The first three assignments are overridden by the block below for Ok and Cancel, so the
        /// final state is Close visible and enabled, with Ok and Cancel hidden and disabled.
        /// </summary>
        private void ThreadFinished()
        {
            Ok_Button.Enabled = true;
            Cancel_Button.Enabled = false;
            Close_Button.Enabled = true;
            m_bThreadFinished = true;

            Ok_Button.Visible = false;
            Ok_Button.Enabled = false;
            Cancel_Button.Visible = false;
            Cancel_Button.Enabled = false;
            Close_Button.Visible = true;
            Close_Button.Enabled = true;

        }

        /// <summary>
        /// Reads every user-visible text from the settings group for the current language. It runs
        /// at Load and again after the export shortcut in KeyDown.
        /// </summary>
        private void SetLanguageText()
        {
            Code.RecordMessage(this.Name);
            // Get the Language abbreviated name for the group we need
            string sGroup = null;
            // The group name is the language prefix constant joined with the current language's
            // string form.
            sGroup = Constants.LANGUAGE_UNIQUE_NAME + caldeRex.CurrentLanguage.ToString();
            // Get the text for each item we need and insert into the form
            if (m_bIsCopy == true)
            {
                // Despite its name, m_CloseButtonText is used by ImportForm_Load as the window
                // title prefix; copy and import runs read different keys.
                m_CloseButtonText = Code.ReadSetting(sGroup, Constants.COPYEVENTTEXT_TI, Constants.TECH_TEXT);
            }
            else
            {
                m_CloseButtonText = Code.ReadSetting(sGroup, Constants.IMPORTEVENTTEXT_TI, Constants.IMPORT_TEXT);
            }

            Close_Button.Text = Code.ReadSetting(sGroup, Constants.LANGUAGE_CLOSE_BUTTON_TI, Constants.LANGUAGE_BUTTON_CLOSE);
            Ok_Button.Text = Code.ReadSetting(sGroup, Constants.BUTTON_OK_TI, Constants.LANGUAGE_BUTTON_OK);
            Cancel_Button.Text = Code.ReadSetting(sGroup, Constants.BUTTON_CANCEL_TI, Constants.LANGUAGE_BUTTON_CANCEL);
            // Shown by Cancel and Close when they interrupt a running import.
            m_CancelEventText = Code.ReadSetting(sGroup, Constants.CANCELEVENTTEXT_TI, Constants.CANCEL_EVENT_TEXT);

            Code.RecordMessage("End");

        }

        /// <summary>
        /// Returns true only if the file exists, loads as a Bitmap and is registered with
        /// ImageAnimator; any exception returns false, which disables painting of the clock.
        /// </summary>
        private bool DisplayClockAnimation(string FilenameAndPath)
        {
            if (File.Exists(FilenameAndPath))
            {
                try
                {
                    image = new Bitmap(FilenameAndPath);
                    System.Drawing.ImageAnimator.Animate(image, new EventHandler(this.frameEvent));
                    return true;
                }
                catch
                {
                    // don't care
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Called by ImageAnimator on each frame change; it repaints the whole form once a worker
        /// thread has been created.
        /// </summary>
        private void frameEvent(Object sender, EventArgs e)
        {
            if (m_Thread != null)
            {
                    this.Invalidate();
            }
        }

        /// <summary>
        /// While the thread state is exactly Running, it advances the animation and draws the
        /// current frame at half size under the events list. In any other state, including a worker
        /// that is sleeping or waiting, it loads the image file afresh and draws its first frame at
        /// the same half size. Exceptions are swallowed, so a failed draw leaves the area blank.
        /// </summary>
        private void ImportForm_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            if (m_bUseDefaultCursor == true)
            {
                try
                {
                    System.Drawing.Graphics graphics = e.Graphics;
                    // m_Thread is only non-null after InitializeImportProcess; an earlier paint
                    // throws here and is caught below.
                    if (m_Thread.ThreadState == System.Threading.ThreadState.Running)
                    {
                        System.Drawing.ImageAnimator.UpdateFrames();
                        graphics.DrawImage(image, Events_ListBox.Left, Events_ListBox.Bottom, image.Width / 2, image.Height / 2);
                    }
                    else
                    {
                        Bitmap ToBitmap;
                        if (m_bIsCopy)
                        {
                            ToBitmap = new Bitmap(Application.StartupPath + Constants.CLOCK_ANIMATION_FILENAME);
                        }
                        else
                        {
                            System.IO.DriveInfo di = ImportSourceFolder.StartsWith(@"\\") ? null : new System.IO.DriveInfo(System.IO.Directory.GetDirectoryRoot(ImportSourceFolder));
                            if (di != null && di.DriveType == System.IO.DriveType.Removable)
                            {
                                ToBitmap = new Bitmap(Application.StartupPath + Constants.CLOCK_ANIMATION_FILENAME_USB);
                            }
                            else
                            {
                                ToBitmap = new Bitmap(Application.StartupPath + Constants.CLOCK_ANIMATION_FILENAME);
                            }
                        }
                        // The size is taken from the animated image, so both branches draw the
                        // same area.
                        graphics.DrawImage(ToBitmap, Events_ListBox.Left, Events_ListBox.Bottom, image.Width / 2, image.Height / 2);
                        ToBitmap.Dispose();
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Texts must be read before the title is set, because the title uses m_CloseButtonText. In
        /// copy mode Ok is hidden; otherwise the title adds the source folder held by caldeRex.
        /// </summary>
        private void ImportForm_Load(object sender, System.EventArgs e)
        {
            SetLanguageText();
            if (m_bIsCopy)
            {
                this.Text = m_CloseButtonText;
                Ok_Button.Visible = false;
                Cancel_Button.Visible = true;
            }
            else
            {
                this.Text = m_CloseButtonText + Constants.IMPORT_TEXT_SOURCE + caldeRex.ImportFolder;
            }
            // The import starts as soon as the form loads, without waiting for Ok.
            InitializeImportProcess();
            // KeyPreview lets the form's KeyDown see keys before the focused control.
            KeyPreview = true;

        }

        /// <summary>
        /// Only when a file named after the product plus the superuser suffix exists in the user's
        /// Personal folder, Ctrl+Shift+Q exports this form's language texts and then reloads them.
        /// Any exception is ignored.
        /// </summary>
        private void ImportForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            try
            {
                String sSuperUserFilename = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal)
                                                 + @"\" + Application.ProductName + Constants.SUPERUSER_FILENAME;
                if (File.Exists(sSuperUserFilename))
                {
                    if ((e.KeyCode == Keys.Q) && (e.Modifiers == (Keys.Control | Keys.Shift)))
                    {
                        DataExporter tl = new DataExporter();
                        tl.Export(System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\" + Application.ProductName
                                    , Constants.LANGUAGE_FILENAME
                                    , caldeRex.CurrentLanguage.ToString()
                                    , Constants.IMPORT_NAME);
                        e.Handled = true;
                        SetLanguageText();
                    }
                }
            }
            catch
            {

            }
        }
    }
}
