/*
 * A modal Windows Forms dialog for report display settings: five grade colours, a 16-entry custom
 * colour palette, a pipe-picture flag, a grade-colour flag and two defect-code checkboxes. On Load
 * it reads colour lists through the SettingsManager and flags from the shared CaldeRex instance,
 * then relabels every control in the current language. The grade buttons open a ColorDialog that
 * updates the in-memory arrays and the paired labels. Only btnOk_Click writes anything back, first
 * through SaveColours and then by copying the checkbox states. Cancel and closing the form persist
 * nothing.
 */
using Ralbevan;
using Support;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using System.Dynamic;

namespace Ralbevan
{
    public class ReportOptions : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox optPipe;
        private System.Windows.Forms.GroupBox grpColours;
        private System.Windows.Forms.Button btnGrade4;
        private System.Windows.Forms.Label lblGrade3;
        private System.Windows.Forms.Label lblLgray;
        private System.Windows.Forms.Button btnGrade0;
        private System.Windows.Forms.Label lblGrade0;
        private System.Windows.Forms.Button btnGrade1;
        private System.Windows.Forms.Label lblGrade1;
        private System.Windows.Forms.Button btnGrade2;
        private System.Windows.Forms.Label lblGrade2;
        private System.Windows.Forms.Button btnGrade3;
        private System.Windows.Forms.Label lblPeach;
        private System.Windows.Forms.Label lblYellow;
        private System.Windows.Forms.Label lblGreen;
        private System.Windows.Forms.Label lblAqua;
        private System.Windows.Forms.Label lblBlue;
        private System.Windows.Forms.CheckBox ckGradeColours;
        private System.Windows.Forms.Panel grpCommentSection;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.ToolTip ToolTipDef;
        private System.Windows.Forms.Label lblDefectCodes;
        private System.Windows.Forms.TextBox txtDefectTemplate;
        private System.Windows.Forms.CheckBox chkDefectCodeDescription;
        private System.Windows.Forms.CheckBox chkDefectCodeNotes;
        /// <summary>
        /// AppSettings is the shared CaldeRex singleton, read in Load and written in btnOk_Click;
        /// Translator supplies both the stored colour strings and the localised control texts.
        /// </summary>
        private CaldeRex AppSettings;
        private SettingsManager Translator;

        /// <summary>
        /// CustomColours is the 16-entry palette handed to ColorDialog and persisted as 16
        /// integers; customColors holds the five grade colours, where index N belongs to btnGradeN.
        /// </summary>
        int[] CustomColours = new int[16];
        int[] customColors = new int[5];

        int[] customColours = new int[16];
        int[] customcolors = new int[5];

        // Data Variables
        ToggleButton btnButton;

        public ReportOptions()
        {
            // Both settings objects exist before any event handler can run; Load and Localise
            // depend on them.
            AppSettings = CaldeRex.Instance;
            Translator = new SettingsManager();

            InitializeComponent();
            btnButton = new ToggleButton();
            btnButton.Location = new Point(40, 40);
            btnButton.Width = 100;
            btnButton.Height = 20;
            btnButton.Appearance = Appearance.Button;
            btnButton.Text = EmbeddedStrings.ReadPackedString(119223);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // disposing is true only on an explicit Dispose call, so the container holding
            // ToolTipDef is released then and not from the finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.optPipe = new System.Windows.Forms.CheckBox();
            this.grpColours = new System.Windows.Forms.GroupBox();
            this.lblPeach = new System.Windows.Forms.Label();
            this.lblYellow = new System.Windows.Forms.Label();
            this.lblGreen = new System.Windows.Forms.Label();
            this.lblAqua = new System.Windows.Forms.Label();
            this.lblBlue = new System.Windows.Forms.Label();
            this.lblLgray = new System.Windows.Forms.Label();
            this.btnGrade0 = new System.Windows.Forms.Button();
            this.lblGrade0 = new System.Windows.Forms.Label();
            this.btnGrade1 = new System.Windows.Forms.Button();
            this.lblGrade1 = new System.Windows.Forms.Label();
            this.btnGrade2 = new System.Windows.Forms.Button();
            this.lblGrade2 = new System.Windows.Forms.Label();
            this.btnGrade3 = new System.Windows.Forms.Button();
            this.lblGrade3 = new System.Windows.Forms.Label();
            this.btnGrade4 = new System.Windows.Forms.Button();
            this.ckGradeColours = new System.Windows.Forms.CheckBox();
            this.grpCommentSection = new System.Windows.Forms.Panel();
            this.chkDefectCodeDescription = new System.Windows.Forms.CheckBox();
            this.chkDefectCodeNotes = new System.Windows.Forms.CheckBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.ToolTipDef = new System.Windows.Forms.ToolTip(this.components);
            this.lblDefectCodes = new System.Windows.Forms.Label();
            this.txtDefectTemplate = new System.Windows.Forms.TextBox();
            this.grpColours.SuspendLayout();
            this.grpCommentSection.SuspendLayout();
            this.SuspendLayout();
            // 
            // optPipe
            // 
            this.optPipe.AutoSize = true;
            this.optPipe.Location = new System.Drawing.Point(17, 100);
            this.optPipe.Name = EmbeddedStrings.ReadPackedString(117238);
            this.optPipe.Size = new System.Drawing.Size(105, 17);
            this.optPipe.TabIndex = 0;
            this.optPipe.Text = EmbeddedStrings.ReadPackedString(117273);
            this.optPipe.UseVisualStyleBackColor = true;
            this.optPipe.CheckedChanged += new System.EventHandler(this.optPipe_CheckedChanged);
            // 
            // grpColours
            // 
            this.grpColours.Controls.Add(this.lblPeach);
            this.grpColours.Controls.Add(this.lblYellow);
            this.grpColours.Controls.Add(this.lblGreen);
            this.grpColours.Controls.Add(this.lblAqua);
            this.grpColours.Controls.Add(this.lblBlue);
            this.grpColours.Controls.Add(this.lblLgray);
            this.grpColours.Controls.Add(this.btnGrade0);
            this.grpColours.Controls.Add(this.lblGrade0);
            this.grpColours.Controls.Add(this.btnGrade1);
            this.grpColours.Controls.Add(this.lblGrade1);
            this.grpColours.Controls.Add(this.btnGrade2);
            this.grpColours.Controls.Add(this.lblGrade2);
            this.grpColours.Controls.Add(this.btnGrade3);
            this.grpColours.Controls.Add(this.lblGrade3);
            this.grpColours.Controls.Add(this.btnGrade4);
            this.grpColours.Location = new System.Drawing.Point(13, 147);
            this.grpColours.Name = EmbeddedStrings.ReadPackedString(117306);
            this.grpColours.Size = new System.Drawing.Size(325, 180);
            this.grpColours.TabIndex = 6;
            this.grpColours.TabStop = false;
            this.grpColours.Text = EmbeddedStrings.ReadPackedString(117325);
            // 
            // lblPeach
            // 
            this.lblPeach.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblPeach.Location = new System.Drawing.Point(215, 150);
            this.lblPeach.Name = EmbeddedStrings.ReadPackedString(117352);
            this.lblPeach.Size = new System.Drawing.Size(22, 25);
            this.lblPeach.TabIndex = 17;
            // 
            // lblYellow
            // 
            this.lblYellow.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblYellow.Location = new System.Drawing.Point(215, 119);
            this.lblYellow.Name = EmbeddedStrings.ReadPackedString(117383);
            this.lblYellow.Size = new System.Drawing.Size(22, 25);
            this.lblYellow.TabIndex = 16;
            // 
            // lblGreen
            // 
            this.lblGreen.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblGreen.Location = new System.Drawing.Point(215, 88);
            this.lblGreen.Name = EmbeddedStrings.ReadPackedString(117414);
            this.lblGreen.Size = new System.Drawing.Size(22, 25);
            this.lblGreen.TabIndex = 15;
            // 
            // lblAqua
            // 
            this.lblAqua.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblAqua.Location = new System.Drawing.Point(215, 57);
            this.lblAqua.Name = EmbeddedStrings.ReadPackedString(117445);
            this.lblAqua.Size = new System.Drawing.Size(22, 25);
            this.lblAqua.TabIndex = 14;
            // 
            // lblBlue
            // 
            this.lblBlue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblBlue.Location = new System.Drawing.Point(215, 26);
            this.lblBlue.Name = EmbeddedStrings.ReadPackedString(117476);
            this.lblBlue.Size = new System.Drawing.Size(22, 25);
            this.lblBlue.TabIndex = 13;
            // 
            // lblLgray
            // 
            this.lblLgray.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblLgray.Location = new System.Drawing.Point(180, 150);
            this.lblLgray.Name = EmbeddedStrings.ReadPackedString(117507);
            this.lblLgray.Size = new System.Drawing.Size(35, 25);
            this.lblLgray.TabIndex = 12;
            this.lblLgray.Text = EmbeddedStrings.ReadPackedString(117526);
            this.lblLgray.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnGrade0
            // 
            this.btnGrade0.Location = new System.Drawing.Point(30, 150);
            this.btnGrade0.Name = EmbeddedStrings.ReadPackedString(117531);
            this.btnGrade0.Size = new System.Drawing.Size(149, 25);
            this.btnGrade0.TabIndex = 11;
            this.btnGrade0.Text = EmbeddedStrings.ReadPackedString(117550);
            this.btnGrade0.UseVisualStyleBackColor = true;
            this.btnGrade0.Click += new System.EventHandler(this.btnGrade0_Click);
            // 
            // lblGrade0
            // 
            this.lblGrade0.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblGrade0.Location = new System.Drawing.Point(180, 119);
            this.lblGrade0.Name = EmbeddedStrings.ReadPackedString(117565);
            this.lblGrade0.Size = new System.Drawing.Size(35, 25);
            this.lblGrade0.TabIndex = 10;
            this.lblGrade0.Text = EmbeddedStrings.ReadPackedString(117526);
            this.lblGrade0.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnGrade1
            // 
            this.btnGrade1.Location = new System.Drawing.Point(30, 119);
            this.btnGrade1.Name = EmbeddedStrings.ReadPackedString(117584);
            this.btnGrade1.Size = new System.Drawing.Size(149, 25);
            this.btnGrade1.TabIndex = 9;
            this.btnGrade1.Text = EmbeddedStrings.ReadPackedString(117603);
            this.btnGrade1.UseVisualStyleBackColor = true;
            this.btnGrade1.Click += new System.EventHandler(this.btnGrade1_Click);
            // 
            // lblGrade1
            // 
            this.lblGrade1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblGrade1.Location = new System.Drawing.Point(180, 88);
            this.lblGrade1.Name = EmbeddedStrings.ReadPackedString(117618);
            this.lblGrade1.Size = new System.Drawing.Size(35, 25);
            this.lblGrade1.TabIndex = 8;
            this.lblGrade1.Text = EmbeddedStrings.ReadPackedString(117526);
            this.lblGrade1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnGrade2
            // 
            this.btnGrade2.Location = new System.Drawing.Point(30, 88);
            this.btnGrade2.Name = EmbeddedStrings.ReadPackedString(117637);
            this.btnGrade2.Size = new System.Drawing.Size(149, 25);
            this.btnGrade2.TabIndex = 7;
            this.btnGrade2.Text = EmbeddedStrings.ReadPackedString(117656);
            this.btnGrade2.UseVisualStyleBackColor = true;
            this.btnGrade2.Click += new System.EventHandler(this.btnGrade2_Click);
            // 
            // lblGrade2
            // 
            this.lblGrade2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblGrade2.Location = new System.Drawing.Point(180, 57);
            this.lblGrade2.Name = EmbeddedStrings.ReadPackedString(117671);
            this.lblGrade2.Size = new System.Drawing.Size(35, 25);
            this.lblGrade2.TabIndex = 6;
            this.lblGrade2.Text = EmbeddedStrings.ReadPackedString(117526);
            this.lblGrade2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnGrade3
            // 
            this.btnGrade3.Location = new System.Drawing.Point(30, 57);
            this.btnGrade3.Name = EmbeddedStrings.ReadPackedString(117690);
            this.btnGrade3.Size = new System.Drawing.Size(149, 25);
            this.btnGrade3.TabIndex = 5;
            this.btnGrade3.Text = EmbeddedStrings.ReadPackedString(117709);
            this.btnGrade3.UseVisualStyleBackColor = true;
            this.btnGrade3.Click += new System.EventHandler(this.btnGrade3_Click);
            // 
            // lblGrade3
            // 
            this.lblGrade3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblGrade3.Location = new System.Drawing.Point(180, 26);
            this.lblGrade3.Name = EmbeddedStrings.ReadPackedString(117724);
            this.lblGrade3.Size = new System.Drawing.Size(35, 25);
            this.lblGrade3.TabIndex = 4;
            this.lblGrade3.Text = EmbeddedStrings.ReadPackedString(117526);
            this.lblGrade3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnGrade4
            // 
            this.btnGrade4.Location = new System.Drawing.Point(30, 26);
            this.btnGrade4.Name = EmbeddedStrings.ReadPackedString(117743);
            this.btnGrade4.Size = new System.Drawing.Size(149, 25);
            this.btnGrade4.TabIndex = 0;
            this.btnGrade4.Text = EmbeddedStrings.ReadPackedString(117762);
            this.btnGrade4.UseVisualStyleBackColor = true;
            this.btnGrade4.Click += new System.EventHandler(this.btnGrade4_Click);
            // 
            // ckGradeColours
            // 
            this.ckGradeColours.AutoSize = true;
            this.ckGradeColours.Location = new System.Drawing.Point(17, 123);
            this.ckGradeColours.Name = EmbeddedStrings.ReadPackedString(117777);
            this.ckGradeColours.Size = new System.Drawing.Size(115, 17);
            this.ckGradeColours.TabIndex = 7;
            this.ckGradeColours.Text = EmbeddedStrings.ReadPackedString(117814);
            this.ckGradeColours.UseVisualStyleBackColor = true;
            this.ckGradeColours.CheckedChanged += new System.EventHandler(this.ckGradeColours_CheckedChanged);
            // 
            // grpCommentSection
            // 
            this.grpCommentSection.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.grpCommentSection.Controls.Add(this.chkDefectCodeDescription);
            this.grpCommentSection.Controls.Add(this.chkDefectCodeNotes);
            this.grpCommentSection.Location = new System.Drawing.Point(12, 44);
            this.grpCommentSection.Name = EmbeddedStrings.ReadPackedString(40268);
            this.grpCommentSection.Size = new System.Drawing.Size(325, 50);
            this.grpCommentSection.TabIndex = 8;
            // 
            // chkDefectCodeDescription
            // 
            this.chkDefectCodeDescription.AutoSize = true;
            this.chkDefectCodeDescription.Location = new System.Drawing.Point(3, 26);
            this.chkDefectCodeDescription.Name = EmbeddedStrings.ReadPackedString(117849);
            this.chkDefectCodeDescription.Size = new System.Drawing.Size(73, 17);
            this.chkDefectCodeDescription.TabIndex = 15;
            this.chkDefectCodeDescription.Text = EmbeddedStrings.ReadPackedString(117872);
            this.chkDefectCodeDescription.UseVisualStyleBackColor = true;
            // 
            // chkDefectCodeNotes
            // 
            this.chkDefectCodeNotes.AutoSize = true;
            this.chkDefectCodeNotes.Location = new System.Drawing.Point(3, 3);
            this.chkDefectCodeNotes.Name = EmbeddedStrings.ReadPackedString(117889);
            this.chkDefectCodeNotes.Size = new System.Drawing.Size(70, 17);
            this.chkDefectCodeNotes.TabIndex = 14;
            this.chkDefectCodeNotes.Text = EmbeddedStrings.ReadPackedString(117910);
            this.chkDefectCodeNotes.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(79, 342);
            this.btnOk.Name = EmbeddedStrings.ReadPackedString(17690);
            this.btnOk.Size = new System.Drawing.Size(113, 35);
            this.btnOk.TabIndex = 10;
            this.btnOk.Text = EmbeddedStrings.ReadPackedString(9817);
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(224, 342);
            this.btnCancel.Name = EmbeddedStrings.ReadPackedString(1292);
            this.btnCancel.Size = new System.Drawing.Size(113, 35);
            this.btnCancel.TabIndex = 11;
            this.btnCancel.Text = EmbeddedStrings.ReadPackedString(1311);
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lblDefectCodes
            // 
            this.lblDefectCodes.AutoSize = true;
            this.lblDefectCodes.Location = new System.Drawing.Point(9, 9);
            this.lblDefectCodes.Name = EmbeddedStrings.ReadPackedString(75196);
            this.lblDefectCodes.Size = new System.Drawing.Size(89, 13);
            this.lblDefectCodes.TabIndex = 12;
            this.lblDefectCodes.Text = EmbeddedStrings.ReadPackedString(75231);
            // 
            // txtDefectTemplate
            // 
            this.txtDefectTemplate.Location = new System.Drawing.Point(148, 6);
            this.txtDefectTemplate.Name = EmbeddedStrings.ReadPackedString(75169);
            this.txtDefectTemplate.ReadOnly = true;
            this.txtDefectTemplate.Size = new System.Drawing.Size(189, 20);
            this.txtDefectTemplate.TabIndex = 13;
            // 
            // ReportOptions
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(350, 408);
            this.ControlBox = false;
            this.Controls.Add(this.txtDefectTemplate);
            this.Controls.Add(this.lblDefectCodes);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.grpCommentSection);
            this.Controls.Add(this.ckGradeColours);
            this.Controls.Add(this.grpColours);
            this.Controls.Add(this.optPipe);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = EmbeddedStrings.ReadPackedString(117925);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = EmbeddedStrings.ReadPackedString(117925);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ReportOptions_FormClosing);
            this.Load += new System.EventHandler(this.ReportOptions_Load);
            this.KeyDown += new KeyEventHandler(this.ReportOptions_KeyDown);
            this.grpColours.ResumeLayout(false);
            this.grpCommentSection.ResumeLayout(false);
            this.grpCommentSection.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// LoadColours runs first so the grade labels already carry their colours before the flags
        /// are set, the backgrounds are whitened and Localise overwrites the designer texts.
        /// </summary>
        private void ReportOptions_Load(object sender, System.EventArgs e)
        {
            LoadColours();
            ckGradeColours.Checked = AppSettings.UseGradeColours;
            optPipe.Checked = AppSettings.PipePicture;

            // The flag-to-checkbox pairing here is mirrored exactly in btnOk_Click, so each flag
            // returns to the same checkbox it was loaded into.
            if (AppSettings.AddCodeDescriptionToObservation) { chkDefectCodeNotes.Checked = true; } else { chkDefectCodeNotes.Checked = false; };
            if (AppSettings.AddCodeNotesToObservation) { chkDefectCodeDescription.Checked = true; } else { chkDefectCodeDescription.Checked = false; };
            // LoadColours coloured the text of these five labels, so a white background keeps that
            // text readable; the swatch labels beside them show the colour as their background.
            lblGrade3.BackColor = System.Drawing.Color.White;
            lblGrade2.BackColor = System.Drawing.Color.White;
            lblGrade1.BackColor = System.Drawing.Color.White;
            lblGrade0.BackColor = System.Drawing.Color.White;
            lblLgray.BackColor = System.Drawing.Color.White;

            // The template box is read-only and btnOk_Click never reads it, so it only displays
            // the stored template.
            txtDefectTemplate.Text = AppSettings.DefectCodeTemplate;

            Localise();
            // With KeyPreview on, the form's KeyDown handler sees keystrokes before the focused
            // control does, which the Ctrl+Shift+Q shortcut relies on.
            KeyPreview = true;

        }

        /// <summary>
        /// Closing does nothing here; unsaved edits to the colour arrays are simply dropped with
        /// the form.
        /// </summary>
        private void ReportOptions_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
        }
        /// <summary>
        /// Fills CustomColours and customColors from stored strings and paints the labels. When
        /// either setting is absent, it first writes a default string back to the store and to
        /// AppSettings.
        /// </summary>
        private void LoadColours()
        {

            var savedCustomColours = Translator.ReadSetting(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(117952), EmbeddedStrings.ReadPackedString(35434));
            string savedCustomColourDefaults = null;
            savedCustomColourDefaults = null;

            // The result is compared with the same value passed as the fallback, so a match counts
            // as "no palette stored yet" and triggers the default branch.
            if (savedCustomColours == EmbeddedStrings.ReadPackedString(35434))
            {
                for (int i = 0; i < 16; i++)
                {
                    savedCustomColourDefaults = savedCustomColourDefaults + System.Drawing.Color.Black.ToArgb().ToString() + EmbeddedStrings.ReadPackedString(12652); ;
                    CustomColours[i] = 16645629;
                }
                // Each value was appended with a trailing separator, so cutting at the last
                // separator drops the extra one after the sixteenth value.
                savedCustomColourDefaults = savedCustomColourDefaults.Substring(0, savedCustomColourDefaults.LastIndexOf(EmbeddedStrings.ReadPackedString(12652)));
                Translator.SaveSetting(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(117952), savedCustomColourDefaults);
                AppSettings.GradeCustomColours = savedCustomColourDefaults;
            }
            else
            {
                // The stored list is split on commas and its first 16 entries parsed; fewer
                // entries throw IndexOutOfRangeException and non-numeric text throws
                // FormatException, and neither is caught here.
                string[] words = savedCustomColours.Split(',');
                for (int i = 0; i < 16; i++)
                {
                    CustomColours[i] = Convert.ToInt32(words[i]);
                }
            }

            var gradeColours = Translator.ReadSetting(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(54606), EmbeddedStrings.ReadPackedString(35434));
            string gradeColourDefaults = null;
            if (gradeColours == EmbeddedStrings.ReadPackedString(35434))
            {
                for (int i = 0; i < customColors.Length; i++)
                {
                    // Color.Black.ToArgb() is -16777216, so the default string holds five copies
                    // of that value and every grade starts black.
                    gradeColourDefaults = gradeColourDefaults + Color.Black.ToArgb().ToString() + EmbeddedStrings.ReadPackedString(12652); ;
                    customColors[i] = Color.Black.ToArgb();
                }
                gradeColourDefaults = gradeColourDefaults.Substring(0, gradeColourDefaults.LastIndexOf(EmbeddedStrings.ReadPackedString(12652)));
                Translator.SaveSetting(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(54606), gradeColourDefaults);
                AppSettings.GradeColours = gradeColourDefaults;
            }
            else
            {
                // Same parsing rule as the palette, but only the first five entries are read.
                string[] words2 = gradeColours.Split(',');

                for (int i = 0; i < customColors.Length; i++)
                {

                    customColors[i] = Convert.ToInt32(words2[i]);
                }
            }

                // Slot 4 paints lblGrade3 and lblBlue, down to slot 0 for lblLgray and lblPeach;
                // the btnGradeN handlers pass the same label pairs and indexes, so both places
                // must change together.
                SetLabelColours(ref lblGrade3, ref lblBlue, customColors[4]);
                SetLabelColours(ref lblGrade2, ref lblAqua, customColors[3]);
                SetLabelColours(ref lblGrade1, ref lblGreen, customColors[2]);
                SetLabelColours(ref lblGrade0, ref lblYellow, customColors[1]);
                SetLabelColours(ref lblLgray, ref lblPeach, customColors[0]);
                customcolors = customColors;
                customColours = CustomColours;

            }

            /// <summary>
            /// Rebuilds both stored strings from the arrays using the same trailing-separator trim
            /// as LoadColours, and mirrors each string into AppSettings. It is called only from
            /// btnOk_Click.
            /// </summary>
            private void SaveColours()
            {
                string custcolours = null;
                for (int i = 0; i < 16; i++)
                {
                    custcolours = custcolours + CustomColours[i].ToString() + EmbeddedStrings.ReadPackedString(12652); ;
                }
                custcolours = custcolours.Substring(0, custcolours.LastIndexOf(EmbeddedStrings.ReadPackedString(12652)));
                Translator.SaveSetting(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(117952), custcolours);
                AppSettings.GradeCustomColours = custcolours;

                // This call falls between the two writes; the grade-colour write that follows is
                // covered by the SaveSettings call in btnOk_Click after this method returns.
                Translator.SaveSettings();

                custcolours = null;
                for (int i = 0; i < 5; i++)
                {
                    custcolours = custcolours + customColors[i].ToString() + EmbeddedStrings.ReadPackedString(12652); ;
                }
                custcolours = custcolours.Substring(0, custcolours.LastIndexOf(EmbeddedStrings.ReadPackedString(12652)));
                Translator.SaveSetting(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(54606), custcolours);
                AppSettings.GradeColours = custcolours;

            }

            private void btnGrade4_Click(object sender, System.EventArgs e)
            {
                // btnGrade4 edits slot 4, whose colour shows on lblGrade3 and lblBlue.
                SelectColour(ref lblGrade3, ref lblBlue, 4);

            }

            /// <summary>
            /// The same ARGB value colours the text of the first label and the background of the
            /// swatch label.
            /// </summary>
            static void SetLabelColours(ref Label Lbl1, ref Label LblBack, int bColor)
            {
                Lbl1.ForeColor = Color.FromArgb(bColor);
                LblBack.BackColor = Color.FromArgb(bColor);
            }

            /// <summary>
            /// Shows a ColorDialog seeded with the current palette. On OK it recolours both labels,
            /// stores the choice in customColors[bColor] and keeps the palette the dialog returns.
            /// Any other result leaves every array and label unchanged.
            /// </summary>
            private void SelectColour(ref Label Lbl1, ref Label LblBack, int bColor)
            {
                ColorDialog MyDialog = new ColorDialog();

                // Start with full open dialog
                MyDialog.AllowFullOpen = true;

                // load custom colors used
                MyDialog.CustomColors = CustomColours;

                // Update the text box color if the user clicks OK 
                if (MyDialog.ShowDialog() == DialogResult.OK)
                {
                    //Save defaults for each colour button
                    Lbl1.ForeColor = MyDialog.Color;
                    LblBack.BackColor = MyDialog.Color;
                    // The ARGB value stored here is what SaveColours later writes out; bColor must
                    // be between 0 and 4.
                    customColors[bColor] = MyDialog.Color.ToArgb();
                    // Save custom colors used
                    CustomColours = MyDialog.CustomColors;
                }
            }

            private void btnGrade3_Click(object sender, System.EventArgs e)
            {
                SelectColour(ref lblGrade2, ref lblAqua, 3);
            }

            private void btnGrade2_Click(object sender, System.EventArgs e)
            {
                SelectColour(ref lblGrade1, ref lblGreen, 2);
            }

            private void btnGrade1_Click(object sender, System.EventArgs e)
            {
                SelectColour(ref lblGrade0, ref lblYellow, 1);
            }

            private void btnGrade0_Click(object sender, System.EventArgs e)
            {
                SelectColour(ref lblLgray, ref lblPeach, 0);
            }
            /// <summary>
            /// These check boxes act only through their Checked state, which btnOk_Click reads.
            /// </summary>
            private void ckGradeColours_CheckedChanged(object sender, System.EventArgs e)
            {

            }

            private void optPipe_CheckedChanged(object sender, System.EventArgs e)
            {

            }

            private void ReportOptions_Activated(object sender, System.EventArgs e)
            {

            }

            /// <summary>
            /// Replaces each visible text with the entry for the current language. The designer's
            /// own default text is passed as the fallback, so a missing translation keeps the
            /// original wording.
            /// </summary>
            private void Localise()
            {

                Translator.RecordMessage(EmbeddedStrings.ReadPackedString(117925));
                string thisTag = null;
                // The lookup section is a fixed prefix plus the current language value, so each
                // language reads its own group of keys.
                thisTag = EmbeddedStrings.ReadPackedString(137) + AppSettings.CurrentLanguage.ToString();
                this.Text = Translator.ReadSetting(thisTag, EmbeddedStrings.ReadPackedString(117989), EmbeddedStrings.ReadPackedString(118026)); ;
                this.chkDefectCodeDescription.Text = Translator.ReadSetting(thisTag, EmbeddedStrings.ReadPackedString(118055), EmbeddedStrings.ReadPackedString(118120)); ;
                this.optPipe.Text = Translator.ReadSetting(thisTag, EmbeddedStrings.ReadPackedString(118169), EmbeddedStrings.ReadPackedString(117273)); ;
                this.ckGradeColours.Text = Translator.ReadSetting(thisTag, EmbeddedStrings.ReadPackedString(118242), EmbeddedStrings.ReadPackedString(117814)); ;
                this.btnGrade4.Text = Translator.ReadSetting(thisTag, EmbeddedStrings.ReadPackedString(118317), EmbeddedStrings.ReadPackedString(117762)); ;
                this.btnGrade3.Text = Translator.ReadSetting(thisTag, EmbeddedStrings.ReadPackedString(118374), EmbeddedStrings.ReadPackedString(117709)); ;
                this.btnGrade2.Text = Translator.ReadSetting(thisTag, EmbeddedStrings.ReadPackedString(118431), EmbeddedStrings.ReadPackedString(117656)); ;
                this.btnGrade1.Text = Translator.ReadSetting(thisTag, EmbeddedStrings.ReadPackedString(118488), EmbeddedStrings.ReadPackedString(117603)); ;
                this.btnGrade0.Text = Translator.ReadSetting(thisTag, EmbeddedStrings.ReadPackedString(118545), EmbeddedStrings.ReadPackedString(117550)); ;
                this.btnOk.Text = Translator.ReadSetting(thisTag, EmbeddedStrings.ReadPackedString(118602), EmbeddedStrings.ReadPackedString(9817)); ;
                // Tooltips are localised the same way as the texts and registered on ToolTipDef.
                this.ToolTipDef.SetToolTip(this.btnOk, Translator.ReadSetting(thisTag, EmbeddedStrings.ReadPackedString(118651), EmbeddedStrings.ReadPackedString(118714)));
                this.btnCancel.Text = Translator.ReadSetting(thisTag, EmbeddedStrings.ReadPackedString(118753), EmbeddedStrings.ReadPackedString(1311)); ;
                this.ToolTipDef.SetToolTip(this.btnCancel, Translator.ReadSetting(thisTag, EmbeddedStrings.ReadPackedString(118810), EmbeddedStrings.ReadPackedString(118881)));
                this.lblDefectCodes.Text = Translator.ReadSetting(thisTag, EmbeddedStrings.ReadPackedString(118924), EmbeddedStrings.ReadPackedString(76268)); ;
                this.grpColours.Text = Translator.ReadSetting(thisTag, EmbeddedStrings.ReadPackedString(118997), EmbeddedStrings.ReadPackedString(117325)); ;
                this.chkDefectCodeNotes.Text = Translator.ReadSetting(thisTag, EmbeddedStrings.ReadPackedString(119054), EmbeddedStrings.ReadPackedString(119117)); ;
                Translator.RecordMessage(EmbeddedStrings.ReadPackedString(119188));
            }

            /// <summary>
            /// Saves colours and copies the check box states into AppSettings. It then saves the
            /// translator settings and disposes the form, which ends the dialog.
            /// </summary>
            private void btnOk_Click(object sender, System.EventArgs e)
            {
                SaveColours();

                AppSettings.UseGradeColours = ckGradeColours.Checked;
                AppSettings.PipePicture = optPipe.Checked;

                AppSettings.AddCodeDescriptionToObservation = chkDefectCodeNotes.Checked;
                AppSettings.AddCodeNotesToObservation = chkDefectCodeDescription.Checked;

                Translator.SaveSettings();
                // Component.Dispose calls the Dispose(bool) override above with true, which
                // releases the components container and the window.
                base.Dispose();
            }


            /// <summary>
            /// Nothing happens here; btnCancel's DialogResult of Cancel closes the dialog, and
            /// because nothing was written the stored settings keep their previous values.
            /// </summary>
            private void btnCancel_Click(object sender, System.EventArgs e)
            {

            }

            /// <summary>
            /// Ctrl+Shift+Q runs an export for this form in the current language and then relabels
            /// the controls. It only works when a specific file exists under the user's Personal
            /// folder, and any exception from the check, the export or the relabelling is
            /// swallowed.
            /// </summary>
            private void ReportOptions_KeyDown(object sender, KeyEventArgs e)
            {
                try
                {
                    // The file check runs on every key press, before the key itself is tested.
                    if (File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + EmbeddedStrings.ReadPackedString(27) + Application.ProductName + EmbeddedStrings.ReadPackedString(1719)))
                    {
                        if (e.KeyCode == Keys.Q && e.Modifiers == (Keys.Shift | Keys.Control))
                        {
                            DataExporter exporter = new DataExporter();
                            exporter.Export(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + EmbeddedStrings.ReadPackedString(27) + Application.ProductName, EmbeddedStrings.ReadPackedString(1758), AppSettings.CurrentLanguage.ToString(), EmbeddedStrings.ReadPackedString(117925));
                            e.Handled = true;
                            // Localise runs again so the controls pick up whatever text the export
                            // changed.
                            Localise();
                        }
                    }

                }
                catch
                {

                }
            }
    }
}
