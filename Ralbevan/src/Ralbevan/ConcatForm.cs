/*
 * Lets the user build an ordered list of scan files in a tree view and export them as one clip
 * list. Each file added after the first goes through VerifyPixelSize. That check has a helper tool
 * produce a .fst metadata file for the first listed file and for the new one, reads attributes
 * from each through GetAttribute, deletes the file, and accepts the new file only when all four
 * attributes match. The move buttons swap node texts, so the tree order is the export order. Save
 * gets a result name from DetermineResultFileName, pairs each path with its pixel size and hands
 * the list to the exporter.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Collections;
using System.Globalization;
using System.Collections.Generic;

namespace Ralbevan
{
    /// <summary>
    /// Settings are saved both on Cancel and in FormClosing, and the localized texts are applied by
    /// LoadStrings from either constructor.
    /// </summary>
    public class ConcatForm : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnMoveDown;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.Button btnMoveUp;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.TreeView tvwFiles;
        private System.Windows.Forms.Label lblFiles;
        private System.Windows.Forms.ToolTip ttpConcatForm;
        /// <summary>
        /// Kept hidden by the designer. Save hands it to each VideoPlayer it creates.
        /// </summary>
        private System.Windows.Forms.Panel pnlWait;
        private System.Windows.Forms.Panel pnlAll;
        /// <summary>
        /// Shared application settings. Supplies the add-file folder, the current language and the
        /// next file number for the result name.
        /// </summary>
        private CaldeRex AppSettings;
        /// <summary>
        /// Reads localized strings and saves settings. It is created per form instance, not shared.
        /// </summary>
        private Support.SettingsManager Translator;
        /// <summary>
        /// Set by DetermineResultFileName and then possibly extended with an extension in
        /// btnSave_Click before export.
        /// </summary>
        private string m_strResultFileName;
        private string m_strMissingNode;
        private string m_strAreaMismatch;
        private string m_strFileType;
        private string m_strCaption;
        private string m_strTitle;
        /// <summary>
        /// Used both as the file-dialog filter description and as the wildcard extension, so it
        /// must not contain a '|' character.
        /// </summary>
        private string m_strExtension;
        private string m_strScanType;
        /// <summary>
        /// Selects how DetermineResultFileName builds the result name: numbered when true, the
        /// dialog's name as typed when false.
        /// </summary>
        private bool m_bIsFSM;
        /// <summary>
        /// Replaced on each pass of the save loop and disposed at the end of that pass, so it only
        /// holds a live player during one iteration.
        /// </summary>
        private Support.VideoPlayer VideoPlayer;

        /// <summary>
        /// The default constructor leaves the numbered-name mode off. LoadStrings must run after
        /// InitializeComponent because it writes into the controls created there.
        /// </summary>
        public ConcatForm()
        {
            InitializeComponent();

            this.AppSettings = CaldeRex.Instance;
            this.Translator = new Support.SettingsManager();

            LoadStrings();
            this.m_bIsFSM = false;

            // Overrides the designer's DockStyle.Top so the tree fills the whole of pnlAll.
            this.tvwFiles.Dock = System.Windows.Forms.DockStyle.Fill;
        }

        public ConcatForm(bool IsFSM)
        {
            // Set before InitializeComponent, although nothing in the setup reads it.
            this.m_bIsFSM = IsFSM;

            InitializeComponent();

            this.AppSettings = CaldeRex.Instance;
            this.Translator = new Support.SettingsManager();

            LoadStrings();

            this.tvwFiles.Dock = System.Windows.Forms.DockStyle.Fill;
        }

        /// <summary>
        /// Disposes the designer container, which owns the tooltip, before the base form releases
        /// its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: buttons on the right, the tree inside pnlAll, a hidden pnlWait, and
        /// Load, KeyDown and FormClosing handlers wired to the form.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConcatForm));
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnMoveDown = new System.Windows.Forms.Button();
            this.btnMoveUp = new System.Windows.Forms.Button();
            this.tvwFiles = new System.Windows.Forms.TreeView();
            this.lblFiles = new System.Windows.Forms.Label();
            this.ttpConcatForm = new System.Windows.Forms.ToolTip(this.components);
            this.pnlWait = new System.Windows.Forms.Panel();
            this.pnlAll = new System.Windows.Forms.Panel();
            this.pnlAll.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(700, 66);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(156, 40);
            this.btnAdd.TabIndex = 0;
            this.btnAdd.Text = "Add File...";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.Location = new System.Drawing.Point(700, 118);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(156, 40);
            this.btnRemove.TabIndex = 1;
            this.btnRemove.Text = "Remove File";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(700, 298);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(156, 40);
            this.btnSave.TabIndex = 2;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(700, 349);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(156, 40);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnMoveDown
            // 
            this.btnMoveDown.Image = ((System.Drawing.Image)(resources.GetObject("btnMoveDown.Image")));
            this.btnMoveDown.Location = new System.Drawing.Point(700, 182);
            this.btnMoveDown.Name = "btnMoveDown";
            this.btnMoveDown.Size = new System.Drawing.Size(74, 34);
            this.btnMoveDown.TabIndex = 4;
            this.btnMoveDown.UseVisualStyleBackColor = true;
            this.btnMoveDown.Click += new System.EventHandler(this.btnMoveDown_Click);
            // 
            // btnMoveUp
            // 
            this.btnMoveUp.Image = ((System.Drawing.Image)(resources.GetObject("btnMoveUp.Image")));
            this.btnMoveUp.Location = new System.Drawing.Point(700, 240);
            this.btnMoveUp.Name = "btnMoveUp";
            this.btnMoveUp.Size = new System.Drawing.Size(74, 34);
            this.btnMoveUp.TabIndex = 5;
            this.btnMoveUp.UseVisualStyleBackColor = true;
            this.btnMoveUp.Click += new System.EventHandler(this.btnMoveUp_Click);
            // 
            // tvwFiles
            // 
            this.tvwFiles.Dock = System.Windows.Forms.DockStyle.Top;
            this.tvwFiles.Location = new System.Drawing.Point(0, 0);
            this.tvwFiles.Name = "tvwFiles";
            this.tvwFiles.Size = new System.Drawing.Size(589, 400);
            this.tvwFiles.TabIndex = 8;
            this.tvwFiles.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvwFiles_AfterSelect);
            // 
            // lblFiles
            // 
            this.lblFiles.AutoSize = true;
            this.lblFiles.Location = new System.Drawing.Point(22, 9);
            this.lblFiles.Name = "lblFiles";
            this.lblFiles.Size = new System.Drawing.Size(35, 13);
            this.lblFiles.TabIndex = 10;
            this.lblFiles.Text = "Files:";
            // 
            // pnlWait
            // 
            this.pnlWait.Location = new System.Drawing.Point(792, 191);
            this.pnlWait.Name = "pnlWait";
            this.pnlWait.Size = new System.Drawing.Size(64, 65);
            this.pnlWait.TabIndex = 11;
            this.pnlWait.Visible = false;
            // 
            // pnlAll
            // 
            this.pnlAll.Controls.Add(this.tvwFiles);
            this.pnlAll.Location = new System.Drawing.Point(25, 35);
            this.pnlAll.Name = "pnlAll";
            this.pnlAll.Size = new System.Drawing.Size(589, 408);
            this.pnlAll.TabIndex = 12;
            // 
            // ConcatForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(886, 455);
            this.ControlBox = false;
            this.Controls.Add(this.pnlAll);
            this.Controls.Add(this.pnlWait);
            this.Controls.Add(this.lblFiles);
            this.Controls.Add(this.btnMoveUp);
            this.Controls.Add(this.btnMoveDown);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.btnAdd);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "ConcatForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ConcatForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ConcatForm_FormClosing);
            this.Load += new System.EventHandler(this.ConcatForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ConcatForm_KeyDown);
            this.pnlAll.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region Tree View Buttons
        private void btnAdd_Click(object sender, System.EventArgs e)
        {
            DialogResult DR;
            OpenFileDialog ofdOpenFile = new OpenFileDialog();
            // Starts in the folder held in the application settings; RestoreDirectory puts the
            // working directory back after the dialog closes.
            ofdOpenFile.InitialDirectory = this.AppSettings.ConcatFormAddFolder;
            // The extension string serves as the description and, after "*.", the pattern. With only
            // that one pair in the filter, FilterIndex 2 points to a filter that does not exist.
            ofdOpenFile.Filter = String.Format("{0}|\u002A.{0}", this.m_strExtension);
            ofdOpenFile.FilterIndex = 2;
            ofdOpenFile.RestoreDirectory = true;

            DR = ofdOpenFile.ShowDialog();

            if (DR == DialogResult.OK)
            {
                // The first file sets the reference for all later checks, so it is taken without
                // verification.
                if (this.tvwFiles.Nodes.Count == 0)
                {
                    TreeNode OCTreeNode = this.tvwFiles.Nodes.Add(ofdOpenFile.FileName);
                }
                else
                {
                    // Later files are compared against Nodes[0] only, not against every listed
                    // file. A rejected file is simply not added; VerifyPixelSize has already shown
                    // the reason.
                    if (VerifyPixelSize(ofdOpenFile.FileName))
                    {
                        this.tvwFiles.Nodes.Add(ofdOpenFile.FileName);
                    }
                }

                string strTest = ofdOpenFile.FileName.Substring(0, ofdOpenFile.FileName.LastIndexOf(@"\"));

                // Reordering needs at least two entries.
                if (this.tvwFiles.Nodes.Count >= 2)
                {
                    this.btnMoveDown.Enabled = true;
                    this.btnMoveUp.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Removing Nodes[0] makes the next file the reference for later VerifyPixelSize checks.
        /// </summary>
        private void btnRemove_Click(object sender, System.EventArgs e)
        {
            try
            {
                // With no selection SelectedNode is null; the empty catch absorbs the exception,
                // and the click then only re-checks the button state.
                this.tvwFiles.SelectedNode.Remove();
            }
            catch
            {
            }

            if (this.tvwFiles.Nodes.Count < 2)
            {
                this.btnMoveDown.Enabled = false;
                this.btnMoveUp.Enabled = false;
            }
        }

        /// <summary>
        /// Moves the selected file one place toward the top of the list, the position that
        /// btnSave_Click exports earlier.
        /// </summary>
        private void btnMoveDown_Click(object sender, System.EventArgs e)
        {
            if (this.tvwFiles.SelectedNode != null)
            {
                int Index = this.tvwFiles.SelectedNode.Index;
                // At index 0 there is nothing above, so only focus is restored.
                if (this.tvwFiles.SelectedNode.Index > 0)
                {
                    this.SwitchValues(this.tvwFiles.Nodes[this.tvwFiles.SelectedNode.Index], this.tvwFiles.Nodes[this.tvwFiles.SelectedNode.Index - 1]);
                    // The nodes stay in place and only their texts swap, so the selection is moved
                    // to follow the text. Example: selected index 2 swaps texts with node 1, then
                    // node 1 is selected.
                    this.tvwFiles.SelectedNode = this.tvwFiles.Nodes[this.tvwFiles.SelectedNode.Index - 1];
                }
                // Returns focus to the tree so the moved selection stays highlighted after the
                // button click.
                bool bRet = this.tvwFiles.Focus();
            }
        }

        private void btnMoveUp_Click(object sender, System.EventArgs e)
        {
            if (this.tvwFiles.SelectedNode != null)
            {
                int Index = this.tvwFiles.SelectedNode.Index;
                // Guards against the last node. With three nodes, only indexes 0 and 1 pass, since
                // Count - 2 = 1.
                if (this.tvwFiles.SelectedNode.Index <= (this.tvwFiles.Nodes.Count - 2))
                {
                    this.SwitchValues(this.tvwFiles.Nodes[this.tvwFiles.SelectedNode.Index], this.tvwFiles.Nodes[this.tvwFiles.SelectedNode.Index + 1]);
                    this.tvwFiles.SelectedNode = this.tvwFiles.Nodes[this.tvwFiles.SelectedNode.Index + 1];
                }
                bool bRet = this.tvwFiles.Focus();
            }
        }

        /// <summary>
        /// Swaps only Text. Because every other method reads file paths from node Text, this is
        /// enough to reorder the list; any other node data would stay put.
        /// </summary>
        private void SwitchValues(TreeNode Node1, TreeNode Node2)
        {
            string strTemp = Node1.Text;
            Node1.Text = Node2.Text;
            Node2.Text = strTemp;
        }
        #endregion

        /// <summary>
        /// Nothing is exported if the save dialog is cancelled.
        /// </summary>
        private void btnSave_Click(object sender, System.EventArgs e)
        {
            CultureInfo ci = CultureInfo.CurrentCulture;
            // Current-culture number format, used to force a dot decimal separator in the exported
            // pixel sizes.
            NumberFormatInfo ni = (NumberFormatInfo)ci.GetFormat(typeof(NumberFormatInfo));

            if (DetermineResultFileName())
            {
                // Add file extension to result file name
                string strExt = m_strResultFileName.Substring(m_strResultFileName.LastIndexOf("."));
                // strExt keeps the leading dot: "C:\out\run.abc" gives ".abc", compared
                // upper-cased as ".ABC". When it differs from the expected extension, a suffix is
                // appended rather than replaced, giving for example "run.abc" plus the suffix.
                if (strExt.ToUpper() != Support.EmbeddedStrings.ReadPackedString(55582))
                {
                    m_strResultFileName += Support.EmbeddedStrings.ReadPackedString(39799);
                }

                ArrayList alStrings = new ArrayList();
                int i = 0;

                // Walks the nodes in tree order, so the exported list follows the order set with
                // the move buttons.
                while (i < this.tvwFiles.Nodes.Count)
                {
                    // Selecting each node in turn shows the user which file is being read.
                    this.tvwFiles.SelectedNode = this.tvwFiles.Nodes[i];
                    // Each file is opened through its own player, which receives the hidden wait
                    // panel, and GetFSParams is called before PixelSize is read.
                    this.VideoPlayer = new Support.VideoPlayer(this.pnlWait, this.tvwFiles.Nodes[this.tvwFiles.SelectedNode.Index].Text);
                    this.VideoPlayer.GetFSParams();
                    string PixelSize = String.Format("{0}", this.VideoPlayer.PixelSize);

                    // Example: under a culture whose separator is ",", a pixel size formatted as
                    // "0,25" becomes "0.25", so the entry reads "C:\scans\a.x 0.25".
                    if (ni.NumberDecimalSeparator != ".")
                    {
                        PixelSize = PixelSize.Replace(ni.NumberDecimalSeparator, ".");
                    }

                    string strValue = this.tvwFiles.Nodes[this.tvwFiles.SelectedNode.Index].Text + " " + PixelSize;
                    double l;
                    l = this.VideoPlayer.ulArea;

                    alStrings.Add(strValue);
                    // Disposed right after its values are read, before the next file is opened.
                    this.VideoPlayer.Dispose();

                    i++;
                }

                Support.VideoCutExporter InterOp = new Support.VideoCutExporter();

                // A false result from the export shows the missing-node text; nothing else is
                // reported.
                if (!InterOp.ExportClipList(alStrings, this.m_strResultFileName))
                {
                    DialogResult BigResult = MessageBox.Show(this.m_strMissingNode, this.m_strCaption, MessageBoxButtons.OK);
                }
            }
        }

        /// <summary>
        /// Saves settings and disposes the form, which closes it without a dialog result.
        /// </summary>
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            this.Translator.SaveSettings();
            this.Dispose();
        }

        #region General Baggage Functions
        private void tvwFiles_AfterSelect(System.Object sender, System.Windows.Forms.TreeViewEventArgs e)
        {

        }

        /// <summary>
        /// Each control text is read from the section "Lang" plus the current language, with the
        /// given key, and the literal third argument is used as the default. Called from both
        /// constructors and again after the debug export in ConcatForm_KeyDown.
        /// </summary>
        private void LoadStrings()
        {
            // This call and the one at the end bracket the reads.
            this.Translator.RecordMessage("ConcatForm");
            string CurrentLanguageFile = null;
            CurrentLanguageFile = "Lang" + this.AppSettings.CurrentLanguage.ToString();

            this.Text = this.Translator.ReadSetting(CurrentLanguageFile, "ConcatForm", "Save");
            this.btnCancel.Text = this.Translator.ReadSetting(CurrentLanguageFile, "btnCancel", "Cancel");
            this.lblFiles.Text = this.Translator.ReadSetting(CurrentLanguageFile, "lblFiles", "Files:");
            this.btnAdd.Text = this.Translator.ReadSetting(CurrentLanguageFile, "btnAdd", "Add File...");
            this.btnRemove.Text = this.Translator.ReadSetting(CurrentLanguageFile, "btnRemove", "Remove File");
            this.btnSave.Text = this.Translator.ReadSetting(CurrentLanguageFile, "btnSave", "Save");
            this.ttpConcatForm.SetToolTip(this.tvwFiles, this.Translator.ReadSetting(CurrentLanguageFile, "ttpConcatForm", "The listed files will be imported prior to concatenation."));
            this.ttpConcatForm.SetToolTip(this.btnAdd, this.Translator.ReadSetting(CurrentLanguageFile, "ttpAdd", "Pick a file which will be imported upon concatenation."));
            this.ttpConcatForm.SetToolTip(this.btnRemove, this.Translator.ReadSetting(CurrentLanguageFile, "ttpRemove", "Remove selected file from the listing."));
            this.ttpConcatForm.SetToolTip(this.btnSave, this.Translator.ReadSetting(CurrentLanguageFile, "ttpSave", "Save the file chain image and close the concatenation form."));
            this.ttpConcatForm.SetToolTip(this.btnMoveDown, this.Translator.ReadSetting(CurrentLanguageFile, "ttpMoveDown", "Move selected file down the file listing."));
            this.ttpConcatForm.SetToolTip(this.btnCancel, this.Translator.ReadSetting(CurrentLanguageFile, Support.EmbeddedStrings.ReadPackedString(105155), Support.EmbeddedStrings.ReadPackedString(105210)));
            this.ttpConcatForm.SetToolTip(this.btnMoveUp, this.Translator.ReadSetting(CurrentLanguageFile, "ttpMoveUp", "Move selected file up the file listing."));
            // Used as the title of the generation-mismatch warning in VerifyPixelSize, not as a
            // dialog filter.
            this.m_strFileType = this.Translator.ReadSetting(CurrentLanguageFile, "strFileType", "Allowed files (*.FSM)");
            this.m_strCaption = this.Translator.ReadSetting(CurrentLanguageFile, "strCaption", "Information");
            this.m_strMissingNode = this.Translator.ReadSetting(CurrentLanguageFile, "strMissingNode", "You need to select at least two files and a result file name if you want to concatenate image files.");
            this.m_strAreaMismatch = this.Translator.ReadSetting(CurrentLanguageFile, "strAreaMismatch", "Area of Scans Doesn't Match.");
            this.m_strTitle = this.Translator.ReadSetting(CurrentLanguageFile, "strTitle", "Save As");
            this.m_strScanType = this.Translator.ReadSetting(CurrentLanguageFile, Support.EmbeddedStrings.ReadPackedString(105577), Support.EmbeddedStrings.ReadPackedString(105624));
            this.m_strExtension = this.Translator.ReadSetting(CurrentLanguageFile, Support.EmbeddedStrings.ReadPackedString(105993), Support.EmbeddedStrings.ReadPackedString(53200));

            this.Translator.RecordMessage(Support.EmbeddedStrings.ReadPackedString(106042));
        }

        /// <summary>
        /// Returns true and sets m_strResultFileName only when the user confirms the dialog; on
        /// cancel the field keeps its previous value.
        /// </summary>
        private bool DetermineResultFileName()
        {
            SaveFileDialog sfdSaveFile = new SaveFileDialog();
            // The start folder comes from a settings entry with a fallback default.
            sfdSaveFile.InitialDirectory = this.Translator.ReadSetting(Support.EmbeddedStrings.ReadPackedString(17536), Support.EmbeddedStrings.ReadPackedString(55857), Support.EmbeddedStrings.ReadPackedString(106063));
            sfdSaveFile.Filter = String.Format("{0}|\u002A.{0}", this.m_strExtension);
            sfdSaveFile.FilterIndex = 1;
            sfdSaveFile.RestoreDirectory = true;
            sfdSaveFile.AddExtension = true;
            sfdSaveFile.FileName = null;
            sfdSaveFile.AddExtension = true;

            if (sfdSaveFile.ShowDialog() == DialogResult.OK)
            {
                // Numbered mode ignores the typed extension. Example: choosing "C:\scans\run.x"
                // gives "C:\scans\run_" followed by the next file number for "C:\scans" and the
                // fixed suffix.
                if (this.m_bIsFSM)
                {
                    this.m_strResultFileName = Path.GetDirectoryName(sfdSaveFile.FileName) + @"\";
                    this.m_strResultFileName = this.m_strResultFileName + Path.GetFileNameWithoutExtension(sfdSaveFile.FileName) + "_";
                    this.m_strResultFileName = this.m_strResultFileName + this.AppSettings.GetNextFileNumberString(Path.GetDirectoryName(sfdSaveFile.FileName)) + Support.EmbeddedStrings.ReadPackedString(55582);
                }
                else
                {
                    // Otherwise the name is taken as typed; btnSave_Click then checks its
                    // extension.
                    this.m_strResultFileName = sfdSaveFile.FileName;
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Also saves settings when the form is closed other than through Cancel.
        /// </summary>
        private void ConcatForm_FormClosing(System.Object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            this.Translator.SaveSettings();
        }

        /// <summary>
        /// Returns true only when type, version, generation and FST version all equal those of
        /// Nodes[0]; every false path first shows its own warning.
        /// </summary>
        private bool VerifyPixelSize(string NewFile)
        {
            string OldFile;
            StringBuilder sName = new StringBuilder(255);
            string Answer;
            Support.VideoCutExporter InterOp = new Support.VideoCutExporter();

            // Short path names go into 255-character buffers. The helper tool is run on the short
            // path, and the .fst file is then looked for under the short directory and the short
            // base name.
            int ret = Support.VideoCutExporter.GetShortPathName(this.tvwFiles.Nodes[0].Text, sName, sName.Capacity);
            Answer = sName.ToString();

            InterOp.RunHelperTool(Answer);

            StringBuilder sName1 = new StringBuilder(255);
            // Example: a first file "C:\Scans\run.x" with short forms "C:\SCANS" and "RUN" gives
            // "C:\SCANS\RUN.fst".
            OldFile = Path.GetDirectoryName(this.tvwFiles.Nodes[0].Text);
            int ret1 = Support.VideoCutExporter.GetShortPathName(OldFile, sName1, sName1.Capacity);
            OldFile = sName1.ToString();
            OldFile = OldFile + @"\" + Path.GetFileNameWithoutExtension(Answer) + ".fst";
            string localFSTVersion = GetAttribute(OldFile, "FSTInformation", "FSTInformation", "version");
            string localFSType = GetAttribute(OldFile, "FSInformation", "FSInformation", "Type");
            string localFSVersion = GetAttribute(OldFile, "FSInformation", "FSInformation", "Version");
            string localFSTGeneration = GetAttribute(OldFile, "FSTInformation", "FSTInformation", "Generation");

            // Each generated .fst file is deleted as soon as its four attributes are read, so none
            // are left behind.
            System.IO.File.Delete(OldFile);

            StringBuilder sName2 = new StringBuilder(255);
            int ret2 = Support.VideoCutExporter.GetShortPathName(NewFile, sName2, sName2.Capacity);
            Answer = sName2.ToString();

            InterOp.RunHelperTool(Answer);

            StringBuilder sName3 = new StringBuilder(255);
            OldFile = Path.GetDirectoryName(NewFile);
            int ret3 = Support.VideoCutExporter.GetShortPathName(OldFile, sName3, sName3.Capacity);
            OldFile = sName3.ToString();
            OldFile = OldFile + @"\" + Path.GetFileNameWithoutExtension(Answer) + ".fst";
            string NewFSType = GetAttribute(OldFile, "FSInformation", "FSInformation", "Type");
            string NewFSVersion = GetAttribute(OldFile, "FSInformation", "FSInformation", "Version");
            string NewFSTGeneration = GetAttribute(OldFile, "FSTInformation", "FSTInformation", "Generation");
            string NewFSTVersion = GetAttribute(OldFile, "FSTInformation", "FSTInformation", "version");

            System.IO.File.Delete(OldFile);

            // FST version strings: the first two mark one group, and all four are used in the
            // label mapping below.
            string Old1 = "1.02";
            string Old2 = "1.03";
            string New1 = "1.06";
            string New2 = "1.07";
            bool OldPL = false;
            bool NewPL = false;

            // A file is in the first group only when its FST version equals one of Old1 or Old2.
            if (localFSTVersion == Old2 || localFSTVersion == Old1)
            {
                // Is Proline
                OldPL = true;
            }

            if (NewFSTVersion == Old2 || NewFSTVersion == Old1)
            {
                // Is Proline
                NewPL = true;
            }

            // Example: first file "1.03" and new file "1.06" give OldPL true and NewPL false, so
            // the group warning is shown and the file is rejected before any other comparison.
            if (OldPL != NewPL)
            {
                string message;
                message = this.tvwFiles.Nodes[0].Text + "\n";

                if (OldPL)
                {
                    message += "is a ProLine NanoScan.\n";
                }
                else
                {
                    message += "is a Profiler NanoScan.\n";
                }

                message += NewFile + "\n";

                if (NewPL)
                {
                    message += "is a ProLine NanoScan.\n";
                }
                else
                {
                    message += "is a Profiler NanoScan.\n";
                }

                System.Windows.Forms.MessageBox.Show(message, this.m_strAreaMismatch, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            if (NewFSType == localFSType)
            {
                if (NewFSVersion == localFSVersion)
                {
                    if (NewFSTGeneration == localFSTGeneration) //same generation
                    {
                        // This is the only path that accepts the file.
                        if (NewFSTVersion == localFSTVersion)
                        {
                            return true;
                        }

                        string OldOne = string.Empty;
                        string NewOne = string.Empty;

                        // Maps each FST version to one of three labels: Old2 or New2, Old1 or
                        // New1, or anything else.
                        if (localFSTVersion == Old2 || localFSTVersion == New2)
                        {
                            OldOne = "ProLine";
                        }
                        else if (localFSTVersion == Old1 || localFSTVersion == New1)
                        {
                            OldOne = "SM Profiler";
                        }
                        else
                        {
                            OldOne = "Series 6000";
                        }


                        if (NewFSTVersion == Old2 || NewFSTVersion == New2)
                        {
                            NewOne = "ProLine";
                        }
                        else if (NewFSTVersion == Old1 || NewFSTVersion == New1)
                        {
                            NewOne = "SM Profiler";
                        }
                        else
                        {
                            NewOne = "Series 6000";
                        }


                        // Different FST versions with the same label show only the generic
                        // area-mismatch text. Different labels name both files with their labels
                        // under the scan-type title.
                        if (OldOne == NewOne)
                        {
                            MessageBox.Show(this.m_strAreaMismatch, this.m_strAreaMismatch, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        else
                        {
                            string message = "{0} is a {1} scan,\n {2} is a {3} scan";
                            string Answer2 = System.String.Format(message, this.tvwFiles.Nodes[0].Text, OldOne, NewFile, NewOne);
                            System.Windows.Forms.DialogResult result1 = System.Windows.Forms.MessageBox.Show
                                (Answer2, this.m_strScanType, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        return false;
                    }

                    // Reached when type and version match but generation differs.
                    string localFSGent = string.Empty;
                    string NewFSGen = string.Empty;

                    string Gen1 = "1.1";
                    string Gen2 = "2.0";
                    string Gen3 = "2.5";
                    string Gen4 = "3.0";

                    // "1.1" is shown as "1.0" and unlisted values as "Unknown". Example: "1.1"
                    // against "2.0" reports "1.0" and "2.0".
                    if (localFSTGeneration == Gen1)
                    {
                        localFSGent = "1.0";
                    }
                    else if (localFSTGeneration == Gen2)
                    {
                        localFSGent = "2.0";
                    }
                    else if (localFSTGeneration == Gen3)
                    {
                        localFSGent = "2.5";
                    }
                    else if (localFSTGeneration == Gen4)
                    {
                        localFSGent = "3.0";
                    }
                    else
                    {
                        localFSGent = "Unknown";
                    }

                    if (NewFSTGeneration == Gen1)
                    {
                        NewFSGen = "1.0";
                    }
                    else if (NewFSTGeneration == Gen2)
                    {
                        NewFSGen = "2.0";
                    }
                    else if (NewFSTGeneration == Gen3)
                    {
                        NewFSGen = "2.5";
                    }
                    else if (NewFSTGeneration == Gen4)
                    {
                        NewFSGen = "3.0";
                    }
                    else
                    {
                        NewFSGen = "Unknown";
                    }

                    string Answer1 = "{0} is a {1} scan,\n {2} is a {3} scan";
                    Answer1 = string.Format(Answer1, this.tvwFiles.Nodes[0].Text, localFSGent, NewFile, NewFSGen);
                    System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show(Answer1, this.m_strFileType, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                    return false;
                }
            }

            // Reached when the type or version differs.
            string Answer3 = string.Empty;

            // When the new file has both values, the message shows type and version for both
            // files. Otherwise a four-argument format names only the first file's type and version
            // alongside the new path.
            if (NewFSType.Length > 0 && NewFSVersion.Length > 0)
            {
                string FSMType = "{0} is a {1} {2} scan,\n {3} is a {4} {5} scan";
                // Each type and version is cut at its last dot, so "3.5.1" shows as "3.5".
                Answer3 = string.Format(FSMType, this.tvwFiles.Nodes[0].Text, localFSType.Substring(0, localFSType.LastIndexOf(".")), localFSVersion.Substring(0, localFSVersion.LastIndexOf(".")), NewFile, NewFSType.Substring(0, NewFSType.LastIndexOf(".")), NewFSVersion.Substring(0, NewFSVersion.LastIndexOf(".")));
            }
            else
            {
                string FSTType = Support.EmbeddedStrings.ReadPackedString(107274);
                Answer3 = string.Format(FSTType, this.tvwFiles.Nodes[0].Text, localFSType.Substring(0, localFSType.LastIndexOf(".")), localFSVersion.Substring(0, localFSVersion.LastIndexOf(".")), NewFile);
            }


            System.Windows.Forms.DialogResult result3 = System.Windows.Forms.MessageBox.Show(Answer3, this.m_strTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);

            return false;
        }

        /// <summary>
        /// Returns string.Empty when no matching node is found.
        /// </summary>
        private string GetAttribute(string filepath, string nodeType, string nodeName, string atName)
        {
            string ret = string.Empty;

            XmlTextReader reader = new XmlTextReader(filepath);
            // With no resolver, external resources such as DTDs are not fetched while reading.
            reader.XmlResolver = null;
            try
            {
                // The outer loop looks for the first element named nodeType. MoveToContent skips
                // whitespace, comments and declarations before the name check.
                while (!reader.EOF)
                {
                    if (reader.MoveToContent() == XmlNodeType.Element)
                    {
                        if (reader.Name == nodeType)
                        {
                            // Once nodeType is found, reading continues forward through the rest
                            // of the document, including end tags. The first node named nodeName
                            // after that point decides the result.
                            while (reader.Read())
                            {
                                if (reader.Name == nodeName)
                                {
                                    // A node with attributes yields the value of atName. One
                                    // without attributes yields its text through
                                    // ReadElementString.
                                    if (reader.HasAttributes)
                                    {
                                        ret = reader.GetAttribute(atName).ToString();
                                    }
                                    else
                                    {
                                        ret = reader.ReadElementString();
                                    }

                                    // The reader is closed on each exit path: found, end of input,
                                    // or exception.
                                    reader.Close();
                                    return ret;
                                }
                            }
                        }
                    }
                    reader.Read();
                }
                reader.Close();
            }
            catch (Exception ex)
            {
                // Any read or parse error, including a missing file, is shown in a message box,
                // and whatever was in ret before the error is returned.
                string ouch;
                ouch = ex.ToString() + " : occured at: " + ex.Source.ToString();
                DialogResult bigMess = MessageBox.Show(ouch);
                reader.Close();
            }

            return ret;
        }

        private void ConcatForm_Load(object sender, System.EventArgs e)
        {
            // Lets the form see key presses before the focused control, so ConcatForm_KeyDown
            // fires from anywhere on the form.
            this.KeyPreview = true;
        }

        /// <summary>
        /// Acts only when a ".lck" file named after the product exists in the user's Personal
        /// folder. All exceptions are swallowed, so a failed export leaves no visible error.
        /// </summary>
        private void ConcatForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            try
            {
                string LockFile = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\" + Application.ProductName + ".lck";
                if (System.IO.File.Exists(LockFile))
                {
                    switch (e.KeyCode)
                    {
                        case Keys.Q:
                            // Only Ctrl+Shift+Q triggers it; a plain Q or other modifiers fall
                            // through.
                            if (e.Modifiers == (Keys.Shift | Keys.Control))
                            {
                                Support.DataExporter DebugOptions = new Support.DataExporter();
                                // Exports to a path in the Personal folder named after the
                                // product, passing ".dcm", the current language and this form's
                                // name.
                                DebugOptions.Export((Environment.GetFolderPath(Environment.SpecialFolder.Personal)) + @"\" +
                                    Application.ProductName, ".dcm", this.AppSettings.CurrentLanguage.ToString(), "ConcatForm");

                                e.Handled = true;

                                // Reapplies every localized text, so strings changed by the export
                                // show without reopening the form.
                                this.LoadStrings();
                            }
                            break;
                    }
                }
            }
            catch
            {
            }
        }
        #endregion
    }
}
