/*
 * Shows a fixed tool window where the user picks a language from a grid of flag buttons, one
 * button for each configured language. On load it takes the shared CaldeRex instance and sets the
 * window title from the current language's settings entry. It then lays out the buttons five to a
 * row, each with a flag image. Clicking a button records the chosen language index, persists it
 * and closes the dialog with OK. Closing the form or clicking the confirmation picture saves
 * settings, and Ctrl+Shift+Q exports language data when a matching config file exists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Support;

namespace Ralbevan
{
    public class Language : Form
    {

        private System.ComponentModel.IContainer components;
        private PictureBox pbConfirmation;

        #region Variable Declarations
        /// <summary>
        /// Assigned only in Language_Load, so OnButtonArray and LoadLanguage rely on Load having
        /// run first.
        /// </summary>
        CaldeRex AppSettings;
        
        private SettingsManager Translator;
        #endregion

        public Language()
        {
            InitializeComponent();
            // Created after InitializeComponent; every event handler below reads or saves through
            // it.
            Translator = new SettingsManager();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.pbConfirmation = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pbConfirmation)).BeginInit();
            this.SuspendLayout();
            // 
            // pbConfirmation
            // 
            this.pbConfirmation.Location = new System.Drawing.Point(8, 245);
            this.pbConfirmation.Name = "pbConfirmation";
            this.pbConfirmation.Size = new System.Drawing.Size(48, 34);
            this.pbConfirmation.TabIndex = 0;
            this.pbConfirmation.TabStop = false;
            this.pbConfirmation.Click += new System.EventHandler(this.pbConfirmation_Click);
            // 
            // Language
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(334, 286);
            this.Controls.Add(this.pbConfirmation);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "Language";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Select a language";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Language_FormClosing);
            this.Load += new System.EventHandler(this.Language_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Language_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.pbConfirmation)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private void Language_Load(object sender, EventArgs e)
        {
            #region Fields
            // Must be set before LoadLanguage, which reads CurrentLanguage from it.
            AppSettings = CaldeRex.Instance;
            // Starting iRow at -1 lets the first iCol == 0 step move it to row 0.
            int iRow = -1, iCol = -1;
            int buttonWidth = 40, buttonHeight = 40;
            // One 50-pixel pitch serves both columns and rows, which leaves a 10-pixel gap between
            // the 40-pixel buttons.
            int iVHSpacing = 50;
            int buttonSpacingTop = 50;
            int buttonSpacingLeft = 50;
            string image, sTag;

            ButtonArray ba = new ButtonArray(this);
            //create a new event handler for the buttonarray
            ButtonArrayHandler h1 = new ButtonArrayHandler(this.OnButtonArray);
            //and link it to the new buttons
            ba.Event += h1;
            #endregion
            LoadLanguage();
            //Start drawing buttons for each language
            for (int count = 0; count < AppSettings.Languages; count++)
            {
                // A new button in the ButtonArray object
                Button newButton = ba.AddNewButton();

                // Five buttons per row; e.g. count 7 gives iCol 2 and iRow 1, so Left = 50 + 2*50
                // = 150 and Top = 50 + 1*50 = 100.
                iCol = count % 5;
                if (iCol == 0)
                {
                    iRow++;
                }

                ba[count].Left = buttonSpacingLeft + (iCol * iVHSpacing);
                ba[count].Left = buttonSpacingLeft + (iCol * iVHSpacing);
                ba[count].Top = buttonSpacingTop + (iRow * iVHSpacing);
                ba[count].Top = buttonSpacingTop + (iRow * iVHSpacing);
                ba[count].Height = buttonHeight;
                ba[count].Width = buttonWidth;
                ba[count].Text = null;

                // Each language's settings are keyed by its index, e.g. "Language3" for the fourth
                // button.
                sTag = "Language" + count.ToString();
                image = Translator.ReadSetting(sTag, "Flag", AppSettings.Languages.ToString());
                // The flag file name read from settings is joined under the startup path's flags
                // folder.
                image = AppSettings.StartupPath + "\\flags\\" + image;
                // Any exception while loading the icon is swallowed, so that button keeps no
                // background image and the loop goes on.
                try
                {
                
                    ba[count].BackgroundImage = AppSettings.GetIcon(image);
                }
                catch
                {
                }
                ba[count].BackgroundImageLayout = ImageLayout.Zoom;

                // Reapplied on every pass with the same values; with zero languages the loop never
                // runs and the designer's 48x34 size at top 245 remains.
                pbConfirmation.SizeMode = PictureBoxSizeMode.Zoom;
                pbConfirmation.Top = 150;
                pbConfirmation.Height = 100;
                pbConfirmation.Width = 100;
            }

            //Call the automatic hidding delegate-method
            ba.Remove();                 
            // Lets the form see key presses before the focused button, so Language_KeyDown can
            // catch Ctrl+Shift+Q.
            KeyPreview = true;
        }  

        // These methods handle the events raised by the button array when the user clicks one of the buttons.
        public void OnButtonArray(object sender,ButtonEventArgs e)
        {
            // The button id minus one becomes the language index, e.g. id 3 selects language 2,
            // which is then stored under Settings/Language.
            AppSettings.CurrentLanguage = Convert.ToInt16(e.m_id) - 1;
            Translator.SaveSetting("Settings", "Language", AppSettings.CurrentLanguage.ToString());
            // Ends the dialog as a dialog result does, which gives the owner its input back; the
            // button array's Hide alone leaves the owner disabled under Mono.
            DialogResult = DialogResult.OK;
        }   

        private void pbConfirmation_Click(object sender, EventArgs e)
        {
            // Saves and then only hides the form; Hide does not raise FormClosing, so the save
            // here is the one that counts on this path.
            Translator.SaveSettings();
            this.Hide();
        }

        private void Language_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Saves on any close, including when OnButtonArray sets DialogResult on a modal
            // dialog.
            Translator.SaveSettings();
        }

        private void LoadLanguage()
        {
            Translator.RecordMessage(this.Name);
            string s = null;

            s = "Language" + AppSettings.CurrentLanguage.ToString();

            // The title comes from the current language's entry, with "Select a language" as the
            // fallback when the entry is missing.
            this.Text = Translator.ReadSetting(s, "Text", "Select a language");
            Translator.RecordMessage(this.Name);
        }

        private void Language_KeyDown(object sender, KeyEventArgs e)
        {
            // Any exception from the file check or the export is swallowed, so a failed export
            // never leaves the key handler.
            try
            {
                //Check for config file
                if (System.IO.File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + Application.ProductName + ".exe.config"))
                {
                    if (e.KeyCode == Keys.Q)
                    {
                        // Modifiers must be exactly Ctrl+Shift, so adding Alt does not match.
                        switch (e.Modifiers)
                        {
                            case Keys.Shift | Keys.Control:
                                DataExporter exportLanguage = new DataExporter();
                                exportLanguage.Export(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + Application.ProductName, "English.txt", AppSettings.CurrentLanguage.ToString(), this.Name);
                                e.Handled = true;
                                // Reloads the title after exporting.
                                LoadLanguage();
                                break;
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
