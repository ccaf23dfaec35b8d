/*
 * A borderless, topmost splash form that fades in and then closes itself. ShowSplashScreen starts
 * a background STA thread whose entry point creates the form and runs its own message loop, so the
 * splash runs apart from the caller's thread. A 50 ms timer drives both the fade and the close.
 * The close button only sets a flag that the next tick acts on.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Support;

namespace Ralbevan
{
    public class SplashScreen : Form
    {
        private const double OpacityDecrement = 0.02;
        private const int TimerInterval = 50;


        private CaldeRex cCaldeRex;
        private SettingsManager cGeneral;

        /// <summary>
        /// Set on the splash thread once the form exists; ShowSplashScreen returns early while it
        /// is non-null.
        /// </summary>
        private static SplashScreen ms_frmSplash = null;
        private static Thread ms_oThread = null;

        private IContainer components;
        private System.Windows.Forms.Timer timer;
        private Label lbl_Title;
        private Button bn_Continue;
        private Button bn_Minimize;
        private Label label1;

        private bool closing;
        /// <summary>
        /// Counts timer ticks since the form was created.
        /// </summary>
        private int Counter;

        public SplashScreen()
        {
            cCaldeRex = CaldeRex.Instance;
            cGeneral = new SettingsManager();
            InitializeComponent();
            SetUpLanguage();

            // Splash screen should finish across this many iterations of being called
            // ie. a 0.02 opacity increment will take 50 iterations to finish
            this.Opacity = 0;
            this.lbl_Title.Text = "FSManager Shortcut";
            closing = false;
            Counter = 0;
            timer.Interval = TimerInterval;
            timer.Start();
        }

        /// <summary>
        /// A static method to show a new form 'Splash screen' in a new thread
        /// </summary>
        public static void ShowSplashScreen()
        {
            // Make sure it's only launched once.
            if (ms_frmSplash != null)
                return;
            ms_oThread = new Thread(new ThreadStart(SplashScreen.ShowForm));
            // As a background thread it does not keep the process running after the foreground
            // threads end.
            ms_oThread.IsBackground = true;
            ms_oThread.SetApartmentState(ApartmentState.STA);
            ms_oThread.Start();
        }
        /// <summary>
        /// A private entry point for the thread.
        /// </summary>
        private static void ShowForm()
        {
            ms_frmSplash = new SplashScreen();
            Application.Run(ms_frmSplash);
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
            this.components = new System.ComponentModel.Container();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.lbl_Title = new System.Windows.Forms.Label();
            this.bn_Continue = new System.Windows.Forms.Button();
            this.bn_Minimize = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // timer
            // 
            this.timer.Tick += new System.EventHandler(this.Timer_Tick);
            // 
            // lbl_Title
            // 
            this.lbl_Title.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.lbl_Title.AutoSize = true;
            this.lbl_Title.BackColor = System.Drawing.Color.Transparent;
            this.lbl_Title.Font = new System.Drawing.Font("Comic Sans MS", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_Title.ForeColor = System.Drawing.Color.Navy;
            this.lbl_Title.Location = new System.Drawing.Point(194, 168);
            this.lbl_Title.Name = "lbl_Title";
            this.lbl_Title.Size = new System.Drawing.Size(243, 27);
            this.lbl_Title.TabIndex = 0;
            this.lbl_Title.Text = "FSManager Shortcut";
            this.lbl_Title.Click += new System.EventHandler(this.lblTitle_Click);
            // 
            // bn_Continue
            // 
            this.bn_Continue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bn_Continue.BackColor = System.Drawing.Color.LightBlue;
            this.bn_Continue.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bn_Continue.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bn_Continue.ForeColor = System.Drawing.Color.White;
            this.bn_Continue.Location = new System.Drawing.Point(619, 2);
            this.bn_Continue.Name = "bn_Continue";
            this.bn_Continue.Size = new System.Drawing.Size(21, 25);
            this.bn_Continue.TabIndex = 1;
            this.bn_Continue.Text = "X";
            this.bn_Continue.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.bn_Continue.UseVisualStyleBackColor = false;
            this.bn_Continue.Click += new System.EventHandler(this.bnClose_Click);
            // 
            // bn_Minimize
            // 
            this.bn_Minimize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bn_Minimize.BackColor = System.Drawing.Color.LightBlue;
            this.bn_Minimize.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bn_Minimize.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bn_Minimize.ForeColor = System.Drawing.Color.White;
            this.bn_Minimize.Location = new System.Drawing.Point(596, 2);
            this.bn_Minimize.Name = "bn_Minimize";
            this.bn_Minimize.Size = new System.Drawing.Size(21, 25);
            this.bn_Minimize.TabIndex = 2;
            this.bn_Minimize.Text = "_";
            this.bn_Minimize.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.bn_Minimize.UseVisualStyleBackColor = false;
            this.bn_Minimize.Click += new System.EventHandler(this.bnMinimize_Click);
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Comic Sans MS", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.RoyalBlue;
            this.label1.Location = new System.Drawing.Point(214, 205);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(199, 15);
            this.label1.TabIndex = 3;
            this.label1.Text = "Copyright (C) Bellelor 2010";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.label1.Click += new System.EventHandler(this.label1_Click);
            // 
            // SplashScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImage = ImageResources.RENTADEX_Bellelorlogo_block;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.ClientSize = new System.Drawing.Size(641, 277);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.bn_Minimize);
            this.Controls.Add(this.bn_Continue);
            this.Controls.Add(this.lbl_Title);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SplashScreen";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SplashScreen";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.SplashScreen_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void SplashScreen_Load(object sender, EventArgs e)
        {
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            Counter++;
            // Opacity starts at 0 and rises 0.02 per tick, so it reaches full after about 50
            // ticks.
            if (this.Opacity < 1)
                this.Opacity += OpacityDecrement;
            // Counter is compared with TimerInterval, which is 50, so the form closes after 50
            // ticks of 50 ms, about 2.5 seconds, or on the first tick after the close button sets
            // closing.
            if (Counter >= TimerInterval || closing)
            {
                Close();
            }
        }

        private void bnMinimize_Click(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;
        }

        private void bnClose_Click(object sender, EventArgs e)
        {
            // The actual Close happens on the next timer tick, on the splash thread.
            closing = true;
        }

        private void SetUpLanguage()
        {
            cGeneral.RecordMessage("SplashScreen");

            string languagepath = null;
            languagepath = @"C:\Ralbevan 4\Language" + "\\" + cCaldeRex.CurrentLanguage.ToString();

            label1.Text = cGeneral.ReadSetting(languagepath, "SplashScreenText", "Copyright");

            cGeneral.RecordMessage("SplashScreen language loaded");
        }

        private void label1_Click(object sender, EventArgs e)
        {

        }

        private void lblTitle_Click(object sender, EventArgs e)
        {

        }
    }
}
