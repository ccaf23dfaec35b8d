/*
 * Shows the defect-code templates stored as files in a per-product folder under the documents
 * folder, lists those for the current language, and lets the user edit, create from, or delete the
 * selected one. The constructor builds the controls, replaces their captions with localized text
 * from settings, and then loads the templates. ReadTemplates fills templatesList and the combo
 * box, and it runs again after every delete, create or edit so that the list matches the folder.
 * Changing the selection sets the button states through buttonStatus, using the selected
 * template's Edit flag.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Support;
using static Ralbevan.Sewer;

#endregion

namespace Ralbevan
{
    public class DefectCodesEdit : Form
    {
        #region Global declarations

        private IContainer components;
        private Button cancelButton;
        private Button createButton;
        private ComboBox cmbTemplates;
        private GroupBox defectCodesEditGBox;
        private Label defectCodesTemplatesLabel;
        private Button deleteButton;
        private ToolTip defectCodesToolTip;
        private Button editButton;
        private CaldeRex myGlobals;
        private SettingsManager myLib;
        /// <summary>
        /// Holds a schema for each template file read, in every language; the combo box shows only
        /// the names whose Lang matches the current language.
        /// </summary>
        private List<SewerSchema> templatesList;
        /// <summary>
        /// Filled by defectCodesCultureInfo and formatted into the confirmation shown before a
        /// delete.
        /// </summary>
        private string WarningMsg;
        private string WarningMsgTitle;

        #endregion

        /// <summary>
        /// The order matters: the controls must exist before defectCodesCultureInfo sets their text
        /// and ReadTemplates fills the combo box, and myGlobals and myLib must be set before either
        /// runs.
        /// </summary>
        public DefectCodesEdit()
        {
            InitializeComponent();
            myGlobals = CaldeRex.Instance;
            myLib = new SettingsManager();
            defectCodesCultureInfo();
            ReadTemplates();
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

        /// <summary>
        /// The captions set here are replaced by defectCodesCultureInfo in the constructor.
        /// ControlBox is off, so the dialog closes through cancelButton (its DialogResult is Cancel
        /// and it is the form's CancelButton) or through the editor flow.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            createButton = new Button();
            cancelButton = new Button();
            cmbTemplates = new ComboBox();
            defectCodesEditGBox = new GroupBox();
            editButton = new Button();
            defectCodesTemplatesLabel = new Label();
            deleteButton = new Button();
            defectCodesToolTip = new ToolTip(components);
            defectCodesEditGBox.SuspendLayout();
            SuspendLayout();
            createButton.Location = new System.Drawing.Point(339, 185);
            createButton.Name = EmbeddedStrings.ReadPackedString(5590);
            createButton.Size = new System.Drawing.Size(85, 35);
            createButton.TabIndex = 0;
            createButton.Text = EmbeddedStrings.ReadPackedString(146);
            createButton.UseVisualStyleBackColor = true;
            createButton.Click += new EventHandler(createButton_Click);
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new System.Drawing.Point(446, 185);
            cancelButton.Name = EmbeddedStrings.ReadPackedString(18396);
            cancelButton.Size = new System.Drawing.Size(85, 35);
            cancelButton.TabIndex = 1;
            cancelButton.Text = EmbeddedStrings.ReadPackedString(18411);
            cancelButton.UseVisualStyleBackColor = true;
            cmbTemplates.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbTemplates.FormattingEnabled = true;
            cmbTemplates.Location = new System.Drawing.Point(346, 19);
            cmbTemplates.Name = EmbeddedStrings.ReadPackedString(18420);
            cmbTemplates.Size = new System.Drawing.Size(185, 21);
            cmbTemplates.TabIndex = 2;
            cmbTemplates.SelectedIndexChanged += new EventHandler(cmbTemplates_SelectedIndexChanged);
            defectCodesEditGBox.Controls.Add(editButton);
            defectCodesEditGBox.Controls.Add(defectCodesTemplatesLabel);
            defectCodesEditGBox.Controls.Add(deleteButton);
            defectCodesEditGBox.Controls.Add(cmbTemplates);
            defectCodesEditGBox.Controls.Add(createButton);
            defectCodesEditGBox.Controls.Add(cancelButton);
            defectCodesEditGBox.Location = new System.Drawing.Point(12, 12);
            defectCodesEditGBox.Name = EmbeddedStrings.ReadPackedString(18453);
            defectCodesEditGBox.Size = new System.Drawing.Size(547, 237);
            defectCodesEditGBox.TabIndex = 4;
            defectCodesEditGBox.TabStop = false;
            editButton.Location = new System.Drawing.Point(125, 185);
            editButton.Name = EmbeddedStrings.ReadPackedString(6100);
            editButton.Size = new System.Drawing.Size(85, 35);
            editButton.TabIndex = 7;
            editButton.Text = EmbeddedStrings.ReadPackedString(6113);
            editButton.UseVisualStyleBackColor = true;
            editButton.Click += new EventHandler(editButton_Click);
            defectCodesTemplatesLabel.AutoSize = true;
            defectCodesTemplatesLabel.Location = new System.Drawing.Point(6, 22);
            defectCodesTemplatesLabel.Name = EmbeddedStrings.ReadPackedString(18472);
            defectCodesTemplatesLabel.Size = new System.Drawing.Size(204, 13);
            defectCodesTemplatesLabel.TabIndex = 3;
            defectCodesTemplatesLabel.Text = EmbeddedStrings.ReadPackedString(18513);
            deleteButton.Location = new System.Drawing.Point(232, 185);
            deleteButton.Name = EmbeddedStrings.ReadPackedString(6236);
            deleteButton.Size = new System.Drawing.Size(85, 35);
            deleteButton.TabIndex = 6;
            deleteButton.Text = EmbeddedStrings.ReadPackedString(6255);
            deleteButton.UseVisualStyleBackColor = true;
            deleteButton.Click += new EventHandler(deleteButton_Click);
            AcceptButton = createButton;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = cancelButton;
            ClientSize = new System.Drawing.Size(571, 261);
            ControlBox = false;
            Controls.Add(defectCodesEditGBox);
            Name = EmbeddedStrings.ReadPackedString(18594);
            StartPosition = FormStartPosition.CenterParent;
            Text = EmbeddedStrings.ReadPackedString(18625);
            Load += new EventHandler(DefectCodesEdit_Load);
            KeyDown += new KeyEventHandler(DefectCodesEdit_KeyDown);
            defectCodesEditGBox.ResumeLayout(false);
            defectCodesEditGBox.PerformLayout();
            ResumeLayout(false);
        }

        private void DefectCodesEdit_Load(object sender, EventArgs e)
        {
            // ReadTemplates always puts a blank entry at index 0, so a count of 2 means exactly
            // one template exists for this language, and it is preselected. With 0 or 2+ real
            // templates, the list is dropped open for the user to pick.
            if (cmbTemplates.Items.Count == 2)
            {
                cmbTemplates.Text = cmbTemplates.Items[1].ToString();
            }
            else
            {
                cmbTemplates.Text = string.Empty;
                cmbTemplates.DroppedDown = true;
                cmbTemplates.Focus();
            }
            // Lets the form's KeyDown handler see keys before the focused control.
            KeyPreview = true;
        }

        private void cmbTemplates_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 is the blank entry, so choosing it disables all three buttons.
            if (cmbTemplates.SelectedIndex != 0)
            {
                var sewerSchema = templatesList.Find(x => ((x.name == cmbTemplates.Text) && (x.Lang == myGlobals.CurrentLanguage.ToString())));

                // Edit is stored as a string. For example, Edit = "False" (bool.FalseString)
                // disables delete and create, while edit stays enabled because the combo text is
                // not empty.
                if (sewerSchema.Edit == bool.FalseString)
                {
                    buttonStatus(false);
                }
                else
                {
                    buttonStatus(true);
                }
            }
            else
            {
                deleteButton.Enabled = false;
                createButton.Enabled = false;
                editButton.Enabled = false;
            }
        }

        private void deleteButton_Click(object sender, EventArgs e)
        {
            var selectedTemplate = templatesList.Find(x => ((x.name == cmbTemplates.Text) && (x.Lang == myGlobals.CurrentLanguage.ToString())));

            // The Yes/No prompt defaults to No (Button2), so pressing Enter does not delete.
            var alert = string.Format(EmbeddedStrings.ReadPackedString(11462), WarningMsg, WarningMsgTitle);

            if (MessageBox.Show(alert, String.Empty, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                try
                {
                    // The file path is built from the documents folder, the product name and the
                    // schema's FileName, and the list is reloaded only if the delete succeeds. Any
                    // exception is written to the exception file, and the list is left as it was.
                    File.Delete(myGlobals.MyDocumentsFolder + EmbeddedStrings.ReadPackedString(27) + Application.ProductName + EmbeddedStrings.ReadPackedString(52) + selectedTemplate.FileName);
                    ReadTemplates();
                }
                catch (Exception exception)
                {
                    myGlobals.AppendToExceptionFile(exception);
                }
            }
        }

        private void defectCodesCultureInfo()
        {
            myLib.RecordMessage(EmbeddedStrings.ReadPackedString(18594));
            // The settings section is a packed prefix followed by the current language number, so
            // each language reads its own captions.
            string language = EmbeddedStrings.ReadPackedString(137) + myGlobals.CurrentLanguage;
            Text = myLib.ReadSetting(language, EmbeddedStrings.ReadPackedString(18630), EmbeddedStrings.ReadPackedString(18671));
            // The third argument to each ReadSetting call is the same packed string that
            // InitializeComponent uses as that control's starting caption.
            cancelButton.Text = myLib.ReadSetting(language, EmbeddedStrings.ReadPackedString(18742), EmbeddedStrings.ReadPackedString(18411));
            deleteButton.Text = myLib.ReadSetting(language, EmbeddedStrings.ReadPackedString(18799), EmbeddedStrings.ReadPackedString(6255));
            defectCodesToolTip.SetToolTip(cancelButton, myLib.ReadSetting(language, EmbeddedStrings.ReadPackedString(18860), EmbeddedStrings.ReadPackedString(18935)));
            defectCodesToolTip.SetToolTip(deleteButton, myLib.ReadSetting(language, EmbeddedStrings.ReadPackedString(18968), EmbeddedStrings.ReadPackedString(19043)));
            WarningMsgTitle = myLib.ReadSetting(language, EmbeddedStrings.ReadPackedString(19299), EmbeddedStrings.ReadPackedString(19356));
            WarningMsg = myLib.ReadSetting(language, EmbeddedStrings.ReadPackedString(19084), EmbeddedStrings.ReadPackedString(19153));
            defectCodesTemplatesLabel.Text = myLib.ReadSetting(language, EmbeddedStrings.ReadPackedString(19375), EmbeddedStrings.ReadPackedString(19448));
            createButton.Text = myLib.ReadSetting(language, EmbeddedStrings.ReadPackedString(19551), EmbeddedStrings.ReadPackedString(146));
            editButton.Text = myLib.ReadSetting(language, EmbeddedStrings.ReadPackedString(19608), EmbeddedStrings.ReadPackedString(6113));
            defectCodesToolTip.SetToolTip(createButton, myLib.ReadSetting(language, EmbeddedStrings.ReadPackedString(19663), EmbeddedStrings.ReadPackedString(19734)));
            defectCodesToolTip.SetToolTip(editButton, myLib.ReadSetting(language, EmbeddedStrings.ReadPackedString(19771), EmbeddedStrings.ReadPackedString(19840)));
            myLib.RecordMessage(EmbeddedStrings.ReadPackedString(19907));
        }

        private void ReadTemplates()
        {
            var tempSewer = new Sewer(myGlobals.DefectCodeTemplate);
            var templatesDirectory = new DirectoryInfo(myGlobals.MyDocumentsFolder + EmbeddedStrings.ReadPackedString(27) + Application.ProductName + EmbeddedStrings.ReadPackedString(30));
            var templatesFileInfo = templatesDirectory.GetFiles();

            templatesList = new List<SewerSchema>();

            foreach (FileInfo t in templatesFileInfo)
            {
                // Only files whose lowercased extension matches the packed extension are parsed
                // into schemas by Sewer.ReadSchema.
                if (Path.GetExtension(t.Name).ToLower() == EmbeddedStrings.ReadPackedString(43))
                {
                    templatesList.Add(tempSewer.ReadSchema
                        (myGlobals.MyDocumentsFolder + EmbeddedStrings.ReadPackedString(27) + Application.ProductName + EmbeddedStrings.ReadPackedString(52) + t.Name));
                }
            }

            // The combo box is rebuilt from scratch, with the blank entry at index 0 that the
            // other handlers treat as "nothing selected".
            cmbTemplates.Items.Clear();
            cmbTemplates.Text = string.Empty;
            cmbTemplates.Items.Add(string.Empty);

            foreach (var sewerSchema in templatesList)
            {
                // Lang is compared as an integer here, so a schema is listed only when its numeric
                // Lang equals CurrentLanguage.
                if (Convert.ToInt32(sewerSchema.Lang) == myGlobals.CurrentLanguage)
                {
                    cmbTemplates.Items.Add(sewerSchema.name);
                }
            }

            // After the reset the text is empty, so this disables edit as well as delete and
            // create until the user selects a template.
            buttonStatus(false);
        }

        private void createButton_Click(object sender, EventArgs e)
        {
            // Index 0 (blank) and -1 (no selection) are ignored. Otherwise the named template
            // opens modally with false, and the list is reloaded after the editor closes.
            if (cmbTemplates.SelectedIndex > 0)
            {
                var def = new DefectCodesXMLEdit(String.Empty);
                def = new DefectCodesXMLEdit(cmbTemplates.Text, false);
                def.ShowDialog();
                ReadTemplates();
            }
        }

        private void buttonStatus(bool modify)
        {
            // Edit depends only on whether a name is shown, while the modify flag turns delete and
            // create on or off together.
            if (cmbTemplates.Text == string.Empty)
            {
                editButton.Enabled = false;
            }
            else
            {
                editButton.Enabled = true;
            }

            if (modify)
            {
                deleteButton.Enabled = true;
                createButton.Enabled = true;
            }
            else
            {
                deleteButton.Enabled = false;
                createButton.Enabled = false;
            }
        }

        private void editButton_Click(object sender, EventArgs e)
        {
            // This is the same flow as createButton_Click, except that the editor receives true.
            if (cmbTemplates.SelectedIndex > 0)
            {
                var def = new DefectCodesXMLEdit(String.Empty);
                def = new DefectCodesXMLEdit(cmbTemplates.Text, true);
                var result = def.ShowDialog();
                ReadTemplates();
            }
        }

        private void DefectCodesEdit_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                var lastfile = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + EmbeddedStrings.ReadPackedString(27) + Application.ProductName;

                // The shortcut works only when the packed marker file exists in the product folder
                // under the Personal folder.
                if (File.Exists(lastfile + EmbeddedStrings.ReadPackedString(1719)))
                {
                    switch (e.KeyCode)
                    {
                        case Keys.Q:
                            {
                                // Ctrl+Shift+Q exports data for this form and the current language
                                // through DataExporter, marks the key as handled, and then reruns
                                // defectCodesCultureInfo to reapply the captions from settings.
                                // Any exception from the check or the export is caught and
                                // ignored.
                                if (e.Modifiers == (Keys.Shift | Keys.Control))
                                {
                                    var cfg = new DataExporter();

                                    cfg.Export
                                        (Environment.GetFolderPath(Environment.SpecialFolder.Personal) + EmbeddedStrings.ReadPackedString(27) + Application.ProductName, EmbeddedStrings.ReadPackedString(1758), myGlobals.CurrentLanguage.ToString(), EmbeddedStrings.ReadPackedString(18594));

                                    e.Handled = true;

                                    defectCodesCultureInfo();
                                }
                            }
                            break;
                    }
                }
            }
            catch
            {
            }
        }
    }
}
