/*
 * A Windows Forms dialog that runs a move job on a background thread and shows progress strings in
 * a list box. On Load it resets two manual-reset events, starts a thread that hands the abort
 * event, the finished event, the form and the move list to MoveProcess, and starts a GIF
 * animation. Closing the form calls StopThread, which sets the abort event and waits for the
 * finished event or the thread's end while still pumping messages. The public delegates wrap
 * CallbackAddString and CallbackThreadFinished. Caption, button text and tooltip are read from
 * language settings, and Ctrl+Shift+Q can export a language file.
 */
using System;
using System.IO;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Collections.Generic;
using Ralbevan;
using Support;

namespace Ralbevan
{
	public class P330ImportMove : System.Windows.Forms.Form
	{
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Button cancel;
        private ToolTip Tip;
        private ListBox listBox;

        /// <summary>
        /// mThreadEventAbort asks the worker to stop, and mThreadFinished is what StopThread waits
        /// on. Both are manual-reset, so once set they stay signalled until KickOffAnimations
        /// resets them.
        /// </summary>
        private Thread mpThread;
        private ManualResetEvent mThreadEventAbort;
        private ManualResetEvent mThreadFinished;

        /// <summary>
        /// These delegates are public so that code holding a reference to the form can invoke the
        /// two callbacks.
        /// </summary>
        public DelegateAddString m_DelegateAddString;
        public DelegateThreadFinished m_DelegateThreadFinished;

        List<string> mMoveList;
        CaldeRex mFlex;
        SettingsManager mMultiLingual;
        XMLutilities mXMLutils;
        bool mGifAnimation;
        public string mSourceFolder;
        public string mDestFolder;
        Bitmap mBitmap;

        public P330ImportMove(List<string> MoveList, string SourceFolder, string DestFolder)
        {
            mSourceFolder = SourceFolder;
            mDestFolder = DestFolder;

            // InitializeComponent must run before SetDisplayLanguageText, because that method
            // writes to the cancel button and the tooltip it creates.
            InitializeComponent();
            mMoveList = MoveList;
            mMultiLingual = new SettingsManager();
            mFlex = CaldeRex.Instance;
            mXMLutils = new XMLutilities();
            SetDisplayLanguageText();
            m_DelegateAddString = new DelegateAddString(CallbackAddString);
            m_DelegateThreadFinished = new DelegateThreadFinished(CallbackThreadFinished);
            mThreadEventAbort = new ManualResetEvent(false);
            mThreadFinished = new ManualResetEvent(false);
            // Double buffering lets the repeated Invalidate calls caused by GIF frame changes
            // repaint without flicker.
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);

            mGifAnimation = false;
            // The existence check is on P330Image.gif but the file loaded is RalbeVan.gif, so
            // mGifAnimation is false unless both exist and the second one loads.
            if (File.Exists(Application.StartupPath + @"\Images\P330Image.gif"))
            {
                mGifAnimation = StartGIFanimation(Application.StartupPath + @"\Images\RalbeVan.gif");
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.cancel = new System.Windows.Forms.Button();
            this.Tip = new System.Windows.Forms.ToolTip(this.components);
            this.listBox = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // cancel
            // 
            this.cancel.Location = new System.Drawing.Point(406, 368);
            this.cancel.Name = "cancel";
            this.cancel.Size = new System.Drawing.Size(86, 30);
            this.cancel.TabIndex = 2;
            this.cancel.Text = "Cancel";
            this.cancel.UseVisualStyleBackColor = true;
            this.cancel.Click += new System.EventHandler(this.cancel_Click);
            // 
            // listBox
            // 
            this.listBox.FormattingEnabled = true;
            this.listBox.Location = new System.Drawing.Point(15, 49);
            this.listBox.Name = "ListBox";
            this.listBox.Size = new System.Drawing.Size(418, 238);
            this.listBox.TabIndex = 7;
            // 
            // P330ImportMove
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(512, 425);
            this.ControlBox = false;
            this.Controls.Add(this.listBox);
            this.Controls.Add(this.cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "P330ImportMove";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "P330";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.P330MoveClosed);
            this.Load += new System.EventHandler(this.P330ImportMoveLoad);
            this.KeyDown += new KeyEventHandler(RalbevanMoveKeyDown);
            this.ResumeLayout(false);

		}
		#endregion

        /////////////////////////////////////////////////////////////
        // Event Handlers
        /////////////////////////////////////////////////////////////
        private void cancel_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Dispose();
        }

        private void P330ImportMoveLoad(object sender, System.EventArgs e)
        {
            // With KeyPreview on, the form's KeyDown handler sees keys before the focused list box
            // or button, so the shortcut works wherever focus is.
            KeyPreview = true;
            KickOffAnimations();
        }

        // This is to process the various language strings from the XML language file
        public void SetDisplayLanguageText()
        {
            // RecordMessage is called with the form name both before and after the settings are
            // read.
            mMultiLingual.RecordMessage(this.Name);

            string ApplicationString = null;
            // Settings section name is "RalbeVan" followed by the current language, so each
            // language reads its own section; the third argument is the default used when no
            // setting is found.
            ApplicationString = "RalbeVan" + mFlex.CurrentLanguage.ToString();
            this.Text = mMultiLingual.ReadSetting(ApplicationString, this.Name, "Move");
            cancel.Text = mMultiLingual.ReadSetting(ApplicationString, cancel.Name, "Cancel");
            Tip.SetToolTip(cancel, mMultiLingual.ReadSetting(ApplicationString, cancel.Name + "ToolTip", "Cancel current operation"));
            mMultiLingual.RecordMessage(this.Name);
        }

        private void RalbevanMoveKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            try
            {
                // The shortcut only works when Language.ini exists in the product folder under the
                // user's Personal folder. Any exception is swallowed, so a failed export never
                // disturbs key handling.
                if (File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\" + Application.ProductName + @"\Language.ini"))
                {
                    switch (e.KeyCode)
                    {
                        case Keys.Q:  // MultiLanguage File Creator
                            // The check is an exact match on Ctrl+Shift, so Ctrl+Shift+Alt+Q does
                            // not trigger the export.
                            if (e.Modifiers == (Keys.Shift | Keys.Control))
                            {
                                DataExporter fileCreator = new DataExporter();
                                fileCreator.Export(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\" + Application.ProductName, FSMconstants.FS_CHILD_COUNTRY_FILENAME, mFlex.CurrentLanguage.ToString(), this.Name);
                                e.Handled = true;
                                // The form's text is re-read after the export so that the current
                                // strings are shown.
                                SetDisplayLanguageText();
                            }
                            break;
                    }
                }
            }
            catch
            {
            }
        }

        private void P330MoveClosed(object sender, FormClosingEventArgs e)
        {
            StopThread();
        }

        private void KickOffAnimations()
        {
            // Both events are reset first, so a signal left from an earlier run neither makes the
            // new worker abort at once nor lets StopThread return early.
            bool rc = mThreadEventAbort.Reset();
            bool rc2 = mThreadFinished.Reset();
            // Kick off thread to execute move
            mpThread = new Thread(new ThreadStart(StartThreadActions));
            mpThread.Name = "Move";
            mpThread.Start();

            // Start Gif animation to busy RalbeVan
            bool rc3 = StartGIFanimation(Application.StartupPath + @"\Images\P330Image.gif");
        }

        private void StopThread()
        {
            // With no thread, or a thread that has ended, this goes straight to
            // CallbackThreadFinished.
            if (mpThread != null)
            {
                if (mpThread.IsAlive)
                {
                    // Signal the thread to stop, then wait until the thread signals back (thread proc must honor the abort event
                    // to guarantee the thread actually stops)
                    bool rc = mThreadEventAbort.Set();

                    // The loop waits in 100 ms slices and pumps messages between waits, so the
                    // form stays responsive. It ends when the finished event is set or the thread
                    // dies without setting it. For example, a worker that takes 350 ms to stop
                    // costs about four waits.
                    while (mpThread.IsAlive)
                    {
                        ManualResetEvent[] wait = new ManualResetEvent[] { mThreadFinished };
                        // WaitAll on a one-element array behaves like a single wait on
                        // mThreadFinished.
                        if (WaitHandle.WaitAll(wait, 100, true))
                        {
                            break;
                        }
                        Application.DoEvents();
                    }
                }
            }
            CallbackThreadFinished();
        }

        private void CallbackAddString(string msg)
        {
            // Add returns the new item's index, which is not used.
            int rc = listBox.Items.Add(msg);
        }

        private void CallbackThreadFinished()
        {
            // The worker is done, or waits for this call, so closing need not wait for it. Mono
            // raises the close events as DialogResult is set, so it is set once.
            mpThread = null;
            if (this.DialogResult != DialogResult.OK)
            {
                this.DialogResult = DialogResult.OK;
            }
        }

        private bool StartGIFanimation(string filename)
        {
            // A missing file or a load failure returns false, and the exception is swallowed.
            if (File.Exists(filename))
            {
                try
                {
                    mBitmap = new Bitmap(filename);
                    // ImageAnimator calls OnFrameChanged each time the GIF moves to its next
                    // frame.
                    ImageAnimator.Animate(mBitmap, new EventHandler(this.OnFrameChanged));
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            return false;
        }

        private void OnFrameChanged(object o, EventArgs e)
        {
            // Repaints are requested only while a worker thread is referenced; once
            // CallbackThreadFinished clears mpThread, frame changes stop causing redraws.
            if (mpThread != null)
            {
                Invalidate();
            }
        }

        private void OnPaint(object o, PaintEventArgs e)
        {
            // The image is drawn at half size, 20 px below the list box and aligned with its left
            // edge. For example, a 200x160 GIF is drawn as 100x80.
            if (mGifAnimation == true)
            {
                try
                {
                    Bitmap bitmap;
                    Graphics g = e.Graphics;
                    if (mpThread != null)
                    {
                        if (mpThread.ThreadState == ThreadState.Running)
                        {
                            // UpdateFrames moves mBitmap to its current animation frame before it
                            // is drawn.
                            ImageAnimator.UpdateFrames();
                            g.DrawImage(mBitmap, listBox.Left, listBox.Bottom + 20, mBitmap.Width / 2, mBitmap.Height / 2);
                        }
                        else
                        {
                            // When the thread is not running, a fresh copy of P330Image.gif is
                            // drawn at mBitmap's half size rather than its own, then disposed.
                            bitmap = new Bitmap(Application.StartupPath + @"\Images\P330Image.gif");
                            g.DrawImage(bitmap, listBox.Left, listBox.Bottom + 20, mBitmap.Width / 2, mBitmap.Height / 2);
                            bitmap.Dispose();
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /////////////////////////////////////////////////////////////
        // Thread Code
        /////////////////////////////////////////////////////////////
        private void P330MoveClosed(object sender, FormClosedEventArgs e)
        {
            StopThread();
        }

        private void StartThreadActions()
        {
            // The worker gets both events, the form and the move list, and runs the move on this
            // thread.
            MoveProcess moveProcess = new MoveProcess(mThreadEventAbort, mThreadFinished, this, mMoveList);
            moveProcess.Run();
        }
	}

    /// <summary>
    /// Pairs a display string with a colour; ToString returns only the string, so list controls
    /// show just the text.
    /// </summary>
    public class CheckListBoxItem
    {
        public string str;
        public Color color;
        public CheckListBoxItem(string _str, Color _color)
        {
            str = _str;
            color = _color;
        }
        public override string ToString()
        {
            return str;
        }
    }
}
