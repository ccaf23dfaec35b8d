/*
 * Shows a dialog that runs CopyProcess on a worker thread as soon as it loads, and lists each
 * progress line the worker sends back. The worker reaches the form through the public folder
 * fields and m_DelegateAddString, and calls AddString through Invoke so the list is changed on the
 * UI thread. Closing the form raises the halt event and waits for the finished event while still
 * pumping messages, then clears the thread reference and sets the dialog result. While that
 * reference is held, an optional reading image is drawn below the list. A hidden key combination
 * exports and reloads the form's display text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Support;

namespace Ralbevan
{
    public class P330ImportCopy : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button mOKButton;
        private System.Windows.Forms.ToolTip mTip;
        private System.Windows.Forms.ListBox mDirectories;

        private Thread mThread;
        private ManualResetEvent mHaltProcessing;
        private ManualResetEvent mThreadFinished;

        public DelegateAddString m_DelegateAddString;
        public DelegateThreadFinished m_DelegateThreadFinished;

        private List<string> mCopyList;
        private CaldeRex mCaldeRex;
        private SettingsManager ResManager;
        private XMLutilities XmlUtilities;
        private bool mValidPic;

        public string mSourceFolder;
        public string mDestFolder;

        private Bitmap mReadingImage;

        /// <summary>
        /// mValidPic becomes true only when reading.gif exists and ReadingImage.bmp then loads;
        /// StartThread later loads reading.gif into mReadingImage again, so the drawn size comes
        /// from whichever load succeeded last.
        /// </summary>
        public P330ImportCopy(List<String> CopyList,string SourceFolder, string DestFolder)
        {
            mSourceFolder = SourceFolder;
            mDestFolder = DestFolder;
            InitializeComponent();
            mCopyList = CopyList;
            ResManager = new SettingsManager();
            mCaldeRex = CaldeRex.Instance;
            XmlUtilities = new XMLutilities();
            SetDisplayLanguageText();
            m_DelegateAddString = new DelegateAddString(AddString);
            m_DelegateThreadFinished = new DelegateThreadFinished(ThreadFinished);

            mHaltProcessing = new ManualResetEvent(false);
            mThreadFinished = new ManualResetEvent(false);

            // Double-buffered user painting keeps the repeated repaints driven by the animation
            // from flickering.
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);

            mValidPic = false;

            if (File.Exists(Application.StartupPath + "\\..\\Exe\\reading.gif"))
            {
                mValidPic = LoadReadingImage(Application.StartupPath + @"\..\exe\ReadingImage.bmp");
            }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            mOKButton = new System.Windows.Forms.Button();
            mTip = new System.Windows.Forms.ToolTip(components);
            mDirectories = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // mOKButton
            // 
            mOKButton.Location = new System.Drawing.Point(406, 368);
            mOKButton.Name = "mOKButton";
            mOKButton.Size = new System.Drawing.Size(86, 30);
            mOKButton.TabIndex = 2;
            mOKButton.Text = "OK";
            mOKButton.UseVisualStyleBackColor = true;
            mOKButton.Click += new System.EventHandler(this.mOKButton_Click);
            // 
            // mDirectories
            // 
            mDirectories.FormattingEnabled = true;
            mDirectories.Location = new System.Drawing.Point(15, 49);
            mDirectories.Name = "mDirectories";
            mDirectories.Size = new System.Drawing.Size(418, 238);
            mDirectories.TabIndex = 7;
            // 
            // P330ImportCopy
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(512, 425);
            this.ControlBox = false;
            this.Controls.Add(this.mDirectories);
            this.Controls.Add(this.mOKButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "P330ImportCopy";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Keysight350 Import and Copy";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.P330ImportCopy_FormClosed);
            this.Load += new System.EventHandler(this.P330ImportCopy_Load);
            this.Paint += new PaintEventHandler(P330ImportCopy_Paint);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.P330ImportCopy_KeyDown);
            this.ResumeLayout(false);

        }

        private void mOKButton_Click(object sender, EventArgs e)
        {
           
            this.DialogResult = DialogResult.Cancel;
            Dispose();
            
        }

        private void P330ImportCopy_Load(object sender, EventArgs e)
        {
            // KeyPreview lets the form's KeyDown handler see keys pressed while the list box or
            // button has focus.
            this.KeyPreview = true;
            // start thread
            StartThread();
        }

        public void SetDisplayLanguageText()
         {
             ResManager.RecordMessage("P330ImportCopy");
             string lang = null;
             // Each read uses the section named LANG_ plus the current language's name, with the
             // group and key as the next two arguments.
             lang = "LANG_" + mCaldeRex.CurrentLanguage.ToString();
             this.Text = ResManager.ReadSetting(lang, "Form", "this");
             mOKButton.Text = ResManager.ReadSetting(lang, "Button", "OK");

             // ToolTips
             mTip.SetToolTip(mOKButton, ResManager.ReadSetting(lang, "ToolTips", "mOKButton"));
             ResManager.RecordMessage("FlexiConfig");
         }

        private void StartThread()
        {
            // Both events are reset before the worker starts, so a halt or finish signalled by an
            // earlier run does not stop or end the new one at once.
            mHaltProcessing.Reset();
            mThreadFinished.Reset();

            mThread = new Thread(new ThreadStart(CopyThread));
            mThread.Name = "this";
            mThread.Start();

            LoadReadingImage(Application.StartupPath + "\\..\\Exe\\reading.gif");
        }

        private void P330ImportCopy_FormClosed(object sender, FormClosedEventArgs e)
        {
            StopThread();
        }

        private void CopyThread()
        {
            CopyProcess Process = new CopyProcess(mHaltProcessing, mThreadFinished, this, mCopyList);
            Process.Run();
        }

        private void StopThread()
        {
            if (mThread != null)
            {
                if (mThread.IsAlive)
                {
                    // The worker sees this only at its next list entry, so the wait below can last
                    // as long as the current entry's whole copy.
                    mHaltProcessing.Set();

                    // wait for the copy thread, keeping the message loop alive
                    while (mThread.IsAlive)
                    {
                        ManualResetEvent[] Events = new ManualResetEvent[1];
                        Events[0] = mThreadFinished;
                        // Each wait lasts at most 100 ms, and DoEvents runs between waits because
                        // the worker blocks inside Invoke until the UI thread handles its message;
                        // without pumping, a worker in the middle of a report would never reach
                        // its halt check and this loop would never end.
                        if (WaitHandle.WaitAll(Events, 100, true))
                        {
                            break;
                        }
                        Application.DoEvents();
                    }
                }
            }
            // This runs even when no worker was started or it had already ended, so the dialog
            // result is set on every close.
            ThreadFinished();
        }

        private void AddString(string str)
        {
            mDirectories.Items.Add(str);
        }

        private void ThreadFinished()
        {
            // The worker is done, or waits for this call, so closing need not wait for it. Mono
            // raises the close events as DialogResult is set, so it is set once.
            mThread = null;
            if (this.DialogResult != DialogResult.OK)
            {
                this.DialogResult = DialogResult.OK;
            }
        }

        private bool LoadReadingImage(string FileName)
        {
            bool Loaded;
            // Returns false when the file is missing or the bitmap or animation setup throws; only
            // a successful load replaces mReadingImage.
            if (File.Exists(FileName))
            {
                try
                {
                    mReadingImage = new Bitmap(FileName);
                    ImageAnimator.Animate(mReadingImage, new EventHandler(OnFrameChanged));
                    Loaded = true;
                }
                catch
                {
                    Loaded = false;
                }
            }
            else
            {
                return false;
            }
            return Loaded;
        }

        private void OnFrameChanged(object o, EventArgs e)
        {
            // Once ThreadFinished clears mThread, frame changes stop repainting the form.
            if (mThread != null)
            {
                this.Invalidate();
            }
        }

        private void P330ImportCopy_Paint(object sender, PaintEventArgs e)
        {
            if (mValidPic)
            {
                try
                {
                    Graphics g = e.Graphics;

                    if (mThread != null)
                    {
                        // Any state other than Running draws the still image read from disk on
                        // each paint; this includes a worker blocked inside Invoke and one that
                        // has ended but is still referenced.
                        if (mThread.ThreadState == System.Threading.ThreadState.Running)
                        // the thread is alive - use animated icon
                        {
                            ImageAnimator.UpdateFrames();

                            // With the list box at left 15 and bottom 49 + 238 = 287, the image is
                            // drawn at (15, 307) at half its width and height.
                            g.DrawImage(mReadingImage, mDirectories.Left, mDirectories.Bottom + 20, mReadingImage.Width / 2, mReadingImage.Height / 2);
                        }

                        else
                        // the thread is not running - draw the still image
                        {
                            System.Drawing.Bitmap Blah;
                            Blah = new Bitmap(System.Windows.Forms.Application.StartupPath + "\\..\\Exe\\reading.gif");
                            g.DrawImage(Blah, mDirectories.Left, mDirectories.Bottom + 20, mReadingImage.Width / 2, mReadingImage.Height / 2);
                            Blah.Dispose();
                        }
                    }
                }
                catch
                {

                }
            }

        }
        
        
        private void P330ImportCopy_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // The export shortcut works only when FlexiLoc.txt exists in a folder named after
                // the product under the user's documents folder.
                if (File.Exists(System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\" + Application.ProductName + @"\FlexiLoc.txt"))
                {
                    {
                        var withBlock = e;
                        if (withBlock.KeyCode == Keys.Q)
                        {
                            // Modifiers must equal exactly Control and Shift, so Ctrl+Shift+Alt+Q
                            // does nothing.
                            if ((withBlock as KeyEventArgs).Modifiers == (Keys.Shift | Keys.Control))
                            {
                                DataExporter SwitchMenu = new DataExporter();
                                SwitchMenu.Export(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + @"\" + System.Windows.Forms.Application.ProductName, "EFEMInWeb", mCaldeRex.CurrentLanguage.ToString(), "P330ImportCopy");
                                e.Handled = true;
                                // The display text is read again after the export, and any
                                // exception in this handler is ignored.
                                SetDisplayLanguageText();
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

       
    }
}
