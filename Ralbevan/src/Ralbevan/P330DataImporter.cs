/*
 * Lets a user send files from an import directory into a survey folder, chosen through a customer,
 * location and survey cascade read from an XML locations document. On load it lists the
 * directory's files, unless opened for a survey, and the subfolders holding Data, Summary and
 * P460Data, which can be imported first to preselect a destination. Checking files enables the
 * customer group, and each combo selection fills the next one. The survey choice sets
 * strImportPath and enables Copy and Move. The add buttons create a folder and info file, let the
 * user edit it, and rebuild the job structure before the document is read again.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Xml;
using Support;

namespace Ralbevan
{
    /// <summary>
    /// Dialog with three numbered steps: import a survey folder, choose files and destination, then
    /// copy or move. It has no control box, so BTN_Close, which is also the CancelButton, is the
    /// way out. BTN_Copy is the AcceptButton, so Enter triggers a copy whenever that button is
    /// enabled.
    /// </summary>
    public class P330DataImporter : Form
    {
        /// <summary>
        /// Nothing in InitializeComponent assigns a container to this field, so it stays null and
        /// Dispose only reaches the base call.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private GroupBox GB_Destination;
        private GroupBox GB_Location;
        private Button BTN_AddLocation;
        private ComboBox CMB_Location;
        private GroupBox GB_Customer;
        private Button BTN_AddCustomer;
        private ComboBox CMB_Customer;
        private Button BTN_Copy;
        private Button BTN_Close;
        private Label LBL_Destination;
        private GroupBox GB_Survey;
        private Button BTN_AddSurvey;
        private ComboBox CMB_Survey;
        private CheckedListBox CL_Files;
        private CheckedListBox CLB_UploadDataType;
        private Button BTN_Move;
        private ListBox LBX_Folders;
        private GroupBox GB_Import;
        private Button BTN_Import;
        private Label LBL_Step1;
        private GroupBox GB_Files;
        private Label LBL_Step2;
        private GroupBox GB_Actions;
        private Label LBL_Step3;
        private PictureBox PB_Preview;

        /// <summary>
        /// Shared singleton that supplies the documents and base folders, the current language and
        /// the exception log used by the handlers.
        /// </summary>
        private CaldeRex AppSettings;
        /// <summary>
        /// Source of every localised text that SetDisplayLanguageText assigns.
        /// </summary>
        private SettingsManager Translator;
        /// <summary>
        /// Rebuilds the job structure after additions, reads info-file values, wraps names for
        /// XPath and deletes imported source folders.
        /// </summary>
        private XMLutilities JobFileHelper;
        /// <summary>
        /// Staging folder where a new survey's info file is edited before any survey folder exists.
        /// </summary>
        private string strTempSurveyFolder;
        /// <summary>
        /// The locations document; each lookup method reloads it from disk before querying, so
        /// entries added since the last read are seen.
        /// </summary>
        private XmlDocument xdocImportLocations;
        private string strOKButton;
        private string strCancelButton;
        private string basePath;
        private string strMessageBoxErrorCaption;
        private string strErrorTextDirectoryExists;
        private string strErrorTextLocationExists;
        private string strSurveyEntryText;
        private string strSurveyEntryPromptText;
        private string strLocationEntryText;
        private string strLocationEntryPromptText;
        private string strCustomerEntryText;
        private string strCustomerEntryPromptText;
        private string strCustomerLabelText;
        private string strLocationLabelText;
        private string strInvalidCharCaption;
        private string strInvalidCharText;
        private string strDisplayText3;
        /// <summary>
        /// Path node of the selected customer, written by ReadPathLevelXMLFile and LoadSurveys;
        /// BTN_AddLocation_Click creates new locations under its text.
        /// </summary>
        private XmlNode xnLocationPathNode;
        private XmlNode xnLocationNode;
        /// <summary>
        /// Location entries of the selected customer, as found by ReadPathLevelXMLFile.
        /// </summary>
        private XmlNodeList xnlLocationList;
        /// <summary>
        /// Survey entries of the selected location, as found by LoadSurveys.
        /// </summary>
        private XmlNodeList xnlSurveyList;
        /// <summary>
        /// Reset by both lookup methods; ReadPathLevelXMLFile fills it with the location nodes in
        /// the order they appear in the combo.
        /// </summary>
        private List<XmlNode> listXMLList;
        /// <summary>
        /// Backs the NewItems property; set by each successful add and not reset while the dialog
        /// is open.
        /// </summary>
        private bool newitems;
        /// <summary>
        /// Caption of the single all-files entry in CLB_UploadDataType, read in
        /// SetDisplayLanguageText before Load adds the entry.
        /// </summary>
        private string lblBasicDataFolder;
        /// <summary>
        /// Folder under which BTN_AddSurvey_Click creates survey folders. LoadSurveys sets it from
        /// the selected location's path node, and AddLocationName sets it for a location just
        /// created.
        /// </summary>
        private string strLocationPath;
        /// <summary>
        /// Destination handed to the copy and move dialogs. It is set from the selected survey in
        /// CMB_Survey_SelectedIndexChanged, or to a survey folder just created.
        /// </summary>
        private string strImportPath;
        private string strDisplayText1;
        private string strDisplayText2;
        private string strImportTitleBase;
        private string strRemovableDriveCaption;
        private string strRemovableDriveText;
        /// <summary>
        /// Pairs of survey display text and folder path built by LoadSurveys. The selection handler
        /// finds a path here by matching the survey combo's text.
        /// </summary>
        private List<SurveyStruct> listSurveys;
        /// <summary>
        /// Read only by LoadDirectory, where true leaves the file list empty.
        /// </summary>
        private bool isSurvey;
        /// <summary>
        /// Source directory. Its files fill CL_Files, its qualifying subfolders fill LBX_Folders,
        /// and copy, move and preview read from it.
        /// </summary>
        private string strImportDirectory;

        /// <summary>
        /// bIsSurvey only controls whether loose files in the import directory are listed for copy
        /// or move.
        /// </summary>
        public P330DataImporter(string ImportPath, bool bIsSurvey)
        {
            isSurvey = bIsSurvey;
            InitializeComponent();
            Translator = new SettingsManager();
            AppSettings = CaldeRex.Instance;
            JobFileHelper = new XMLutilities();
            // Runs after Translator and AppSettings exist, because it reads from both. It must
            // also run before Load, because Load_DisplayLabels uses the title and all-files
            // captions it sets.
            SetDisplayLanguageText();
            // Only stored here; the directory is first read when the Load event calls
            // Load_DisplayLabels.
            strImportDirectory = ImportPath;
            newitems = false;
        }

        /// <summary>
        /// Standard designer disposal; components is null here, so only the base form is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the three step groups: GB_Import with the folder list, GB_Files with the file
        /// lists and the destination cascade, and GB_Actions with Move and Copy. Control names and
        /// texts come from ReadPackedString keys, and SetDisplayLanguageText later replaces many of
        /// the visible texts. Every Click, SelectedIndexChanged, ItemCheck and mouse handler in the
        /// class is wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.GB_Destination = new GroupBox();
            this.GB_Survey = new GroupBox();
            this.BTN_AddSurvey = new Button();
            this.CMB_Survey = new ComboBox();
            this.LBL_Destination = new Label();
            this.GB_Location = new GroupBox();
            this.BTN_AddLocation = new Button();
            this.CMB_Location = new ComboBox();
            this.GB_Customer = new GroupBox();
            this.BTN_AddCustomer = new Button();
            this.CMB_Customer = new ComboBox();
            this.BTN_Copy = new Button();
            this.BTN_Close = new Button();
            this.CL_Files = new CheckedListBox();
            this.CLB_UploadDataType = new CheckedListBox();
            this.BTN_Move = new Button();
            this.LBX_Folders = new ListBox();
            this.GB_Import = new GroupBox();
            this.LBL_Step1 = new Label();
            this.BTN_Import = new Button();
            this.GB_Files = new GroupBox();
            this.LBL_Step2 = new Label();
            this.GB_Actions = new GroupBox();
            this.LBL_Step3 = new Label();
            this.PB_Preview = new PictureBox();
            this.GB_Destination.SuspendLayout();
            this.GB_Survey.SuspendLayout();
            this.GB_Location.SuspendLayout();
            this.GB_Customer.SuspendLayout();
            this.GB_Import.SuspendLayout();
            this.GB_Files.SuspendLayout();
            this.GB_Actions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PB_Preview)).BeginInit();
            this.SuspendLayout();
            // 
            // GB_Destination
            // 
            this.GB_Destination.Controls.Add(this.GB_Survey);
            this.GB_Destination.Controls.Add(this.LBL_Destination);
            this.GB_Destination.Controls.Add(this.GB_Location);
            this.GB_Destination.Controls.Add(this.GB_Customer);
            this.GB_Destination.Location = new Point(376, 19);
            this.GB_Destination.Name = EmbeddedStrings.ReadPackedString(35953);
            this.GB_Destination.Size = new Size(479, 274);
            this.GB_Destination.TabIndex = 0;
            this.GB_Destination.TabStop = false;
            this.GB_Destination.Text = EmbeddedStrings.ReadPackedString(35982);
            // 
            // GB_Survey
            // 
            this.GB_Survey.Controls.Add(this.BTN_AddSurvey);
            this.GB_Survey.Controls.Add(this.CMB_Survey);
            this.GB_Survey.Location = new Point(6, 195);
            this.GB_Survey.Name = EmbeddedStrings.ReadPackedString(36005);
            this.GB_Survey.Size = new Size(467, 61);
            this.GB_Survey.TabIndex = 5;
            this.GB_Survey.TabStop = false;
            this.GB_Survey.Text = EmbeddedStrings.ReadPackedString(36024);
            // 
            // BTN_AddSurvey
            // 
            this.BTN_AddSurvey.Location = new Point(373, 19);
            this.BTN_AddSurvey.Name = EmbeddedStrings.ReadPackedString(36037);
            this.BTN_AddSurvey.Size = new Size(86, 30);
            this.BTN_AddSurvey.TabIndex = 1;
            this.BTN_AddSurvey.Text = EmbeddedStrings.ReadPackedString(6113);
            this.BTN_AddSurvey.UseVisualStyleBackColor = true;
            this.BTN_AddSurvey.Click += new EventHandler(this.BTN_AddSurvey_Click);
            // 
            // CMB_Survey
            // 
            this.CMB_Survey.DropDownStyle = ComboBoxStyle.DropDownList;
            this.CMB_Survey.FormattingEnabled = true;
            this.CMB_Survey.Location = new Point(17, 21);
            this.CMB_Survey.Name = EmbeddedStrings.ReadPackedString(36062);
            this.CMB_Survey.Size = new Size(336, 21);
            this.CMB_Survey.TabIndex = 1;
            this.CMB_Survey.SelectedIndexChanged += new EventHandler(this.CMB_Survey_SelectedIndexChanged);
            // 
            // LBL_Destination
            // 
            this.LBL_Destination.Enabled = false;
            this.LBL_Destination.Location = new Point(6, 25);
            this.LBL_Destination.Name = EmbeddedStrings.ReadPackedString(36081);
            this.LBL_Destination.Size = new Size(453, 36);
            this.LBL_Destination.TabIndex = 4;
            this.LBL_Destination.Text = EmbeddedStrings.ReadPackedString(36122);
            // 
            // GB_Location
            // 
            this.GB_Location.Controls.Add(this.BTN_AddLocation);
            this.GB_Location.Controls.Add(this.CMB_Location);
            this.GB_Location.Location = new Point(6, 125);
            this.GB_Location.Name = EmbeddedStrings.ReadPackedString(36183);
            this.GB_Location.Size = new Size(467, 61);
            this.GB_Location.TabIndex = 3;
            this.GB_Location.TabStop = false;
            this.GB_Location.Text = EmbeddedStrings.ReadPackedString(36198);
            // 
            // BTN_AddLocation
            // 
            this.BTN_AddLocation.Location = new Point(373, 19);
            this.BTN_AddLocation.Name = EmbeddedStrings.ReadPackedString(36207);
            this.BTN_AddLocation.Size = new Size(86, 30);
            this.BTN_AddLocation.TabIndex = 1;
            this.BTN_AddLocation.Text = EmbeddedStrings.ReadPackedString(6113);
            this.BTN_AddLocation.UseVisualStyleBackColor = true;
            this.BTN_AddLocation.Click += new EventHandler(this.BTN_AddLocation_Click);
            // 
            // CMB_Location
            // 
            this.CMB_Location.DropDownStyle = ComboBoxStyle.DropDownList;
            this.CMB_Location.FormattingEnabled = true;
            this.CMB_Location.Location = new Point(17, 21);
            this.CMB_Location.Name = EmbeddedStrings.ReadPackedString(36228);
            this.CMB_Location.Size = new Size(336, 21);
            this.CMB_Location.TabIndex = 1;
            this.CMB_Location.SelectedIndexChanged += new EventHandler(this.CMB_Location_SelectedIndexChanged);
            // 
            // GB_Customer
            // 
            this.GB_Customer.Controls.Add(this.BTN_AddCustomer);
            this.GB_Customer.Controls.Add(this.CMB_Customer);
            this.GB_Customer.Location = new Point(6, 64);
            this.GB_Customer.Name = EmbeddedStrings.ReadPackedString(36243);
            this.GB_Customer.Size = new Size(467, 59);
            this.GB_Customer.TabIndex = 2;
            this.GB_Customer.TabStop = false;
            this.GB_Customer.Text = EmbeddedStrings.ReadPackedString(36262);
            // 
            // BTN_AddCustomer
            // 
            this.BTN_AddCustomer.Location = new Point(373, 17);
            this.BTN_AddCustomer.Name = EmbeddedStrings.ReadPackedString(36275);
            this.BTN_AddCustomer.Size = new Size(86, 30);
            this.BTN_AddCustomer.TabIndex = 1;
            this.BTN_AddCustomer.Text = EmbeddedStrings.ReadPackedString(6113);
            this.BTN_AddCustomer.UseVisualStyleBackColor = true;
            this.BTN_AddCustomer.Click += new EventHandler(this.BTN_AddCustomer_Click);
            // 
            // CMB_Customer
            // 
            this.CMB_Customer.DropDownStyle = ComboBoxStyle.DropDownList;
            this.CMB_Customer.FormattingEnabled = true;
            this.CMB_Customer.Location = new Point(17, 19);
            this.CMB_Customer.Name = EmbeddedStrings.ReadPackedString(36300);
            this.CMB_Customer.Size = new Size(336, 21);
            this.CMB_Customer.TabIndex = 0;
            this.CMB_Customer.SelectedIndexChanged += new EventHandler(this.CMB_Customer_SelectedIndexChanged);
            // 
            // BTN_Copy
            // 
            this.BTN_Copy.Location = new Point(755, 19);
            this.BTN_Copy.Name = EmbeddedStrings.ReadPackedString(36319);
            this.BTN_Copy.Size = new Size(86, 30);
            this.BTN_Copy.TabIndex = 1;
            this.BTN_Copy.Text = EmbeddedStrings.ReadPackedString(22591);
            this.BTN_Copy.UseVisualStyleBackColor = true;
            this.BTN_Copy.Click += new EventHandler(this.BTN_Copy_Click);
            // 
            // BTN_Close
            // 
            this.BTN_Close.DialogResult = DialogResult.Cancel;
            this.BTN_Close.Location = new Point(777, 558);
            this.BTN_Close.Name = EmbeddedStrings.ReadPackedString(1292);
            this.BTN_Close.Size = new Size(86, 30);
            this.BTN_Close.TabIndex = 2;
            this.BTN_Close.Text = EmbeddedStrings.ReadPackedString(18411);
            this.BTN_Close.UseVisualStyleBackColor = true;
            this.BTN_Close.Click += new EventHandler(this.BTN_Close_Click);
            // 
            // CL_Files
            // 
            this.CL_Files.CheckOnClick = true;
            this.CL_Files.FormattingEnabled = true;
            this.CL_Files.Location = new Point(61, 44);
            this.CL_Files.Name = EmbeddedStrings.ReadPackedString(36334);
            this.CL_Files.Size = new Size(280, 244);
            this.CL_Files.TabIndex = 4;
            this.CL_Files.ItemCheck += new ItemCheckEventHandler(this.CL_Files_ItemCheck);
            this.CL_Files.SelectedIndexChanged += new EventHandler(this.CL_Files_SelectedIndexChanged);
            this.CL_Files.MouseDown += new MouseEventHandler(this.CL_Files_MouseDown);
            this.CL_Files.MouseUp += new MouseEventHandler(this.CL_Files_MouseUp);
            // 
            // CLB_UploadDataType
            // 
            this.CLB_UploadDataType.CheckOnClick = true;
            this.CLB_UploadDataType.FormattingEnabled = true;
            this.CLB_UploadDataType.Location = new Point(61, 19);
            this.CLB_UploadDataType.Name = EmbeddedStrings.ReadPackedString(36365);
            this.CLB_UploadDataType.Size = new Size(280, 19);
            this.CLB_UploadDataType.TabIndex = 6;
            this.CLB_UploadDataType.MouseUp += new MouseEventHandler(this.CLB_UploadDataType_MouseUp);
            // 
            // BTN_Move
            // 
            this.BTN_Move.Location = new Point(649, 19);
            this.BTN_Move.Name = EmbeddedStrings.ReadPackedString(36398);
            this.BTN_Move.Size = new Size(86, 30);
            this.BTN_Move.TabIndex = 7;
            this.BTN_Move.Text = EmbeddedStrings.ReadPackedString(36413);
            this.BTN_Move.UseVisualStyleBackColor = true;
            this.BTN_Move.Click += new EventHandler(this.BTN_Move_Click);
            // 
            // LBX_Folders
            // 
            this.LBX_Folders.FormattingEnabled = true;
            this.LBX_Folders.Location = new Point(61, 19);
            this.LBX_Folders.Name = EmbeddedStrings.ReadPackedString(36422);
            this.LBX_Folders.Size = new Size(280, 95);
            this.LBX_Folders.TabIndex = 9;
            this.LBX_Folders.SelectedIndexChanged += new EventHandler(this.LBX_Folders_SelectedIndexChanged);
            // 
            // GB_Import
            // 
            this.GB_Import.Controls.Add(this.LBL_Step1);
            this.GB_Import.Controls.Add(this.BTN_Import);
            this.GB_Import.Controls.Add(this.LBX_Folders);
            this.GB_Import.Location = new Point(22, 16);
            this.GB_Import.Name = EmbeddedStrings.ReadPackedString(36439);
            this.GB_Import.Size = new Size(861, 136);
            this.GB_Import.TabIndex = 10;
            this.GB_Import.TabStop = false;
            this.GB_Import.Text = EmbeddedStrings.ReadPackedString(36466);
            // 
            // LBL_Step1
            // 
            this.LBL_Step1.AutoSize = true;
            this.LBL_Step1.Font = new Font(EmbeddedStrings.ReadPackedString(11759), 15.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.LBL_Step1.Location = new Point(6, 58);
            this.LBL_Step1.Name = EmbeddedStrings.ReadPackedString(708);
            this.LBL_Step1.Size = new Size(25, 25);
            this.LBL_Step1.TabIndex = 11;
            this.LBL_Step1.Text = EmbeddedStrings.ReadPackedString(36481);
            // 
            // BTN_Import
            // 
            this.BTN_Import.Enabled = false;
            this.BTN_Import.Location = new Point(399, 28);
            this.BTN_Import.Name = EmbeddedStrings.ReadPackedString(36484);
            this.BTN_Import.Size = new Size(111, 71);
            this.BTN_Import.TabIndex = 10;
            this.BTN_Import.Text = EmbeddedStrings.ReadPackedString(36503);
            this.BTN_Import.UseVisualStyleBackColor = true;
            this.BTN_Import.Click += new EventHandler(this.BTN_Import_Click);
            // 
            // GB_Files
            // 
            this.GB_Files.Controls.Add(this.LBL_Step2);
            this.GB_Files.Controls.Add(this.GB_Destination);
            this.GB_Files.Controls.Add(this.CL_Files);
            this.GB_Files.Controls.Add(this.CLB_UploadDataType);
            this.GB_Files.Location = new Point(22, 158);
            this.GB_Files.Name = EmbeddedStrings.ReadPackedString(17924);
            this.GB_Files.Size = new Size(861, 313);
            this.GB_Files.TabIndex = 11;
            this.GB_Files.TabStop = false;
            // 
            // LBL_Step2
            // 
            this.LBL_Step2.AutoSize = true;
            this.LBL_Step2.Font = new Font(EmbeddedStrings.ReadPackedString(11759), 15.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.LBL_Step2.Location = new Point(6, 144);
            this.LBL_Step2.Name = EmbeddedStrings.ReadPackedString(744);
            this.LBL_Step2.Size = new Size(25, 25);
            this.LBL_Step2.TabIndex = 12;
            this.LBL_Step2.Text = EmbeddedStrings.ReadPackedString(407);
            // 
            // GB_Actions
            // 
            this.GB_Actions.Controls.Add(this.LBL_Step3);
            this.GB_Actions.Controls.Add(this.BTN_Move);
            this.GB_Actions.Controls.Add(this.BTN_Copy);
            this.GB_Actions.Location = new Point(22, 477);
            this.GB_Actions.Name = EmbeddedStrings.ReadPackedString(25612);
            this.GB_Actions.Size = new Size(861, 60);
            this.GB_Actions.TabIndex = 12;
            this.GB_Actions.TabStop = false;
            // 
            // LBL_Step3
            // 
            this.LBL_Step3.AutoSize = true;
            this.LBL_Step3.Font = new Font(EmbeddedStrings.ReadPackedString(11759), 15.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.LBL_Step3.Location = new Point(6, 19);
            this.LBL_Step3.Name = EmbeddedStrings.ReadPackedString(36516);
            this.LBL_Step3.Size = new Size(25, 25);
            this.LBL_Step3.TabIndex = 13;
            this.LBL_Step3.Text = EmbeddedStrings.ReadPackedString(413);
            // 
            // PB_Preview
            // 
            this.PB_Preview.Location = new Point(381, 543);
            this.PB_Preview.Name = EmbeddedStrings.ReadPackedString(35909);
            this.PB_Preview.Size = new Size(222, 58);
            this.PB_Preview.TabIndex = 13;
            this.PB_Preview.TabStop = false;
            // 
            // P330DataImporter
            // 
            this.AcceptButton = this.BTN_Copy;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.BTN_Close;
            this.ClientSize = new Size(895, 613);
            this.ControlBox = false;
            this.Controls.Add(this.PB_Preview);
            this.Controls.Add(this.GB_Actions);
            this.Controls.Add(this.GB_Files);
            this.Controls.Add(this.GB_Import);
            this.Controls.Add(this.BTN_Close);
            this.Name = EmbeddedStrings.ReadPackedString(36529);
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = EmbeddedStrings.ReadPackedString(416);
            this.Load += new EventHandler(this.FrmImport_Load);
            this.KeyDown += new KeyEventHandler(this.P330DataImporter_KeyDown);
            this.GB_Destination.ResumeLayout(false);
            this.GB_Survey.ResumeLayout(false);
            this.GB_Location.ResumeLayout(false);
            this.GB_Customer.ResumeLayout(false);
            this.GB_Import.ResumeLayout(false);
            this.GB_Import.PerformLayout();
            this.GB_Files.ResumeLayout(false);
            this.GB_Files.PerformLayout();
            this.GB_Actions.ResumeLayout(false);
            this.GB_Actions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PB_Preview)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// True once any customer, location or survey has been created here, so the caller can
        /// refresh its own view.
        /// </summary>
        public bool NewItems
        {
            // Read by the caller after the dialog closes.
            get
            {
                return newitems;
            }
        }

        /// <summary>
        /// Lists only the files directly inside DirectoryPath; subfolders are not listed here. Each
        /// entry is a CheckListBoxItem shown in red, and the list is cleared first so a reload
        /// replaces rather than appends. No exception is caught here, so an unreadable directory
        /// throws to the caller.
        /// </summary>
        private void LoadDirectory(string DirectoryPath)
        {
            DirectoryInfo di = new DirectoryInfo(DirectoryPath);
            FileInfo[] aryFi = di.GetFiles();
            CL_Files.Items.Clear();
            // Files are listed only when the dialog was not opened for a survey; otherwise the
            // list stays empty.
            if (!isSurvey)
            {
                foreach (FileInfo Fl in aryFi)
                {
                    // Adding to the checked list raises no ItemCheck, so new entries start
                    // unchecked and do not change the group states.
                    int i = CL_Files.Items.Add(new CheckListBoxItem(Fl.Name, Color.Red));
                }
            }

        }

        /// <summary>
        /// Fills LBX_Folders with the immediate subfolders that qualify as importable surveys. Any
        /// exception is shown in full and logged, and the list keeps whatever was added before the
        /// failure.
        /// </summary>
        private void LoadFolders(string DirectoryPath)
        {
            try
            {
                DirectoryInfo di = new DirectoryInfo(DirectoryPath);
                FileInfo[] fi = di.GetFiles();
                DirectoryInfo[] aryDi = di.GetDirectories();
                // The list is about to be rebuilt and its selection lost, so Import is disabled
                // until LBX_Folders_SelectedIndexChanged sees a new selection.
                BTN_Import.Enabled = false;
                LBX_Folders.Items.Clear();
                // GetUpperBound(0) is -1 for an empty array, so the do/while runs only when there
                // is at least one subfolder.
                if (aryDi.GetUpperBound(0) >= 0)
                {
                    int x = 0;
                    do
                    {

                        // Only the direct children of each candidate are inspected, so Data,
                        // Summary and P460Data must sit one level below it.
                        DirectoryInfo[] diSub = aryDi[x].GetDirectories();

                        bool bData = false;
                        bool bSummary = false;
                        bool bP460Data = false;
                        foreach (DirectoryInfo diSubData in diSub)
                        {
                            if (diSubData.Name == "Data")
                            {
                                bData = true;
                            }
                            if (diSubData.Name == "Summary")
                            {
                                bSummary = true;
                            }
                            if (diSubData.Name == "P460Data")
                            {
                                bP460Data = true;
                            }
                        }
                        // A folder is listed only when it holds all three subfolders Data, Summary
                        // and P460Data. Names are compared case-sensitively.
                        if (bData == true)
                        {
                            if (bSummary == true)
                            {
                                if (bP460Data == true)
                                {
                                    int k = LBX_Folders.Items.Add(aryDi[x].Name);
                                }
                            }
                        }


                        x++;
                    } while (x <= aryDi.GetUpperBound(0));
                }//if directory count >= 0
                // With nothing to import, the first step is hidden and the remaining step labels
                // are renumbered.
                if (LBX_Folders.Items.Count == 0)
                {
                    GB_Import.Visible = false;
                    // The packed keys used here are the ones behind the step 1 and step 2 labels
                    // in InitializeComponent, so the visible steps read in sequence.
                    LBL_Step2.Text = EmbeddedStrings.ReadPackedString(36481);
                    LBL_Step3.Text = EmbeddedStrings.ReadPackedString(407);
                }//if LBX_Folders.Count == 0
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                AppSettings.AppendToExceptionFile(ex);
            }
        }

        /// <summary>
        /// Texts are read again, then the lists and combos are filled. KeyPreview lets
        /// P330DataImporter_KeyDown see keys pressed while a child control has focus.
        /// </summary>
        private void FrmImport_Load(System.Object sender, System.EventArgs e)
        {
            this.SetDisplayLanguageText();
            Load_DisplayLabels();
            this.KeyPreview = true;
        }

        /// <summary>
        /// Order matters here. The files and folders are listed before the all-files entry exists,
        /// and InitialCheckboxStates addresses entry 0, so it must come after that entry is added.
        /// The locations document is loaded before ReadCustomerInformationFile queries it.
        /// </summary>
        private void Load_DisplayLabels()
        {
            CMB_Customer.Items.Clear();
            CMB_Location.Items.Clear();
            CMB_Survey.Items.Clear();
            LoadDirectory(strImportDirectory);
            LoadFolders(strImportDirectory);
            // Index 0 of this list is the single all-files entry that the check handlers refer to.
            int i = CLB_UploadDataType.Items.Add(lblBasicDataFolder, false);
            // The title is the localised base text, a space, and the source directory; for example
            // a base text of "Import" and directory D:\Data gives "Import D:\Data".
            this.Text = strImportTitleBase + " " + strImportDirectory;
            xdocImportLocations = new XmlDocument();
            // Resolving is turned off, so loading the locations file does not fetch external DTDs
            // or entities.
            xdocImportLocations.XmlResolver = null;
            // No exception is caught here, so a missing or malformed locations file throws out of
            // the Load handler.
            xdocImportLocations.Load(AppSettings.MyDocumentsFolder + "\\" + Application.ProductName + EmbeddedStrings.ReadPackedString(36586));
            ReadCustomerInformationFile();
            // Location and survey stay disabled until a customer, then a location, is chosen.
            GB_Location.Enabled = false;
            GB_Survey.Enabled = false;
            // Template files for new customers, locations and surveys are taken from this
            // per-language folder.
            basePath = AppSettings.MyDocumentsFolder + "\\" + Application.ProductName + EmbeddedStrings.ReadPackedString(2504) + AppSettings.CurrentLanguage.ToString();
            InitialCheckboxStates();
            BTN_Import.Enabled = false;
        }

        /// <summary>
        /// Resets step 2 to its starting state. It requires the all-files entry at index 0 to
        /// exist, and it leaves the combos' texts as they are.
        /// </summary>
        private void InitialCheckboxStates()
        {
            CLB_UploadDataType.SetItemCheckState(0, CheckState.Unchecked);
            GB_Customer.Enabled = false;
            GB_Location.Enabled = false;
            GB_Survey.Enabled = false;
            BTN_Move.Enabled = false;
            BTN_Copy.Enabled = false;
        }
        /// <summary>
        /// Same as InitialCheckboxStates without touching the all-files entry. Because the combo
        /// selections are kept, checking a file again re-enables the groups through
        /// CL_Files_ItemCheck.
        /// </summary>
        private void DisableUpload()
        {
            GB_Customer.Enabled = false;
            GB_Location.Enabled = false;
            GB_Survey.Enabled = false;
            BTN_Move.Enabled = false;
            BTN_Copy.Enabled = false;
        }

        /// <summary>
        /// Reloads the locations document and refills CMB_Customer with one name per customer
        /// entry. The number node is read into the TreeNode's Tag, but only the name string reaches
        /// the combo.
        /// </summary>
        private void ReadCustomerInformationFile()
        {
            xdocImportLocations.Load(AppSettings.MyDocumentsFolder + "\\" + Application.ProductName + EmbeddedStrings.ReadPackedString(36586));
            // This value is computed but not used below.
            string strCustomerType = strCustomerLabelText.ToLower();
            CMB_Customer.Items.Clear();
            XmlNodeList xnlList = xdocImportLocations.SelectNodes(EmbeddedStrings.ReadPackedString(36625));
            foreach (XmlNode xnItem in xnlList)
            {
                XmlNode xnCustomerName = xnItem.SelectSingleNode(EmbeddedStrings.ReadPackedString(36642));
                XmlNode xnCustomerNumber = xnItem.SelectSingleNode(EmbeddedStrings.ReadPackedString(36651));
                TreeNode tnCustomer = new TreeNode();
                // Every customer entry must have both child nodes; a missing one makes InnerText
                // throw on null.
                tnCustomer.Name = xnCustomerName.InnerText;
                tnCustomer.Text = xnCustomerName.InnerText;
                tnCustomer.Tag = xnCustomerNumber.InnerText;
                int i = CMB_Customer.Items.Add(tnCustomer.Name);
            }//foreach importlocation node
            // Setting Sorted after filling the box sorts the items already added, as well as later
            // ones.
            CMB_Customer.Sorted = true;
        } //ReadCustomerInformationFile

        /// <summary>
        /// Collects the ToString text of every checked file and hands the names, the source
        /// directory and strImportPath to P330ImportCopy. With nothing checked, nothing happens.
        /// Unlike the move handler, the list is not refreshed afterwards, so the copied files stay
        /// listed and checked.
        /// </summary>
        private void BTN_Copy_Click(System.Object sender, System.EventArgs e)
        {
            List<string> lstCheckedItems = new List<string>();
            if (CL_Files.CheckedItems.Count > 0)
            {
                foreach (Object selecteditem in CL_Files.CheckedItems)
                {
                    lstCheckedItems.Add(selecteditem.ToString());
                }
                P330ImportCopy frmCopy = new P330ImportCopy(lstCheckedItems, strImportDirectory, strImportPath);
                frmCopy.ShowDialog();
                frmCopy.Dispose();
            }
        }

        private void BTN_Close_Click(System.Object sender, System.EventArgs e)
        {
            // This disposes the form directly; Close is never called, and because the button
            // carries DialogResult.Cancel, a modal caller still gets Cancel.
            base.Dispose();
        }

        /// <summary>
        /// Returns true and sets cInvalidChar to the first offending character found by three tests
        /// in turn. An empty name passes all three tests and returns false, so callers get no
        /// warning for an empty entry.
        /// </summary>
        private static bool CheckForBadPathCharacters(string strPathName, ref char cInvalidChar)
        {
            // Any directory separator in the entered name is reported first, so a name can never
            // reach into a subfolder; the index returned is the last separator found.
            string strCheckForPath = strPathName;
            // The character reported is the separator itself; on Windows "a\b" is refused with '\'
            // at index 1.
            int dontTrimIndex = strPathName.LastIndexOf(Path.DirectorySeparatorChar);
            if (dontTrimIndex >= 0)
            {
                cInvalidChar = strPathName[dontTrimIndex];
                return true;
            }
            int temp = 0;
            // Characters rejected beyond the platform's invalid path set, since the name becomes
            // one folder name. For example "A:B" is refused at ':' with index 1.
            char[] seps = {'/', ':', '*', '?', '\'', '"'};
            temp = strCheckForPath.IndexOfAny(seps);
            if (temp >= 0)
            {
                cInvalidChar = strPathName[temp];
                return true;
            }
            // This call's result is discarded; only the call below takes part in the check.
            Path.GetInvalidPathChars();
            // This last test covers the platform's invalid path characters that the custom set
            // above does not list.
            temp = strCheckForPath.IndexOfAny(Path.GetInvalidPathChars());
            if (temp >= 0)
            {
                cInvalidChar = strPathName[temp];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs the customer prompt. Only on success does it mark new items, rebuild the job
        /// structure and select the new customer.
        /// </summary>
        private void BTN_AddCustomer_Click(Object sender, EventArgs e)
        {
            string strReturnMessage = string.Empty;
            if (AddCustomerName(ref strReturnMessage) == true)
            {
                newitems = true;
                // The job structure is rebuilt after each new customer, location or survey, so
                // later XPath reads of the locations document see the new entry.
                JobFileHelper.CreateJobStructure(AppSettings.BaseFolder);
                // AddCustomerName added the name to the items, so with DropDownList style this
                // assignment selects it and raises CMB_Customer_SelectedIndexChanged, which then
                // reads the rebuilt document.
                CMB_Customer.Text = strReturnMessage;
                // Any surveys of the previous customer are cleared so none appear under the new
                // one.
                CMB_Survey.Items.Clear();
            }
        }
        /// <summary>
        /// Creates a location under the selected customer's folder and, on success, selects it and
        /// opens the survey group.
        /// </summary>
        private void BTN_AddLocation_Click(Object sender, EventArgs e)
        {
            string strReturnMessage = string.Empty;
            // The customer's path node comes from ReadPathLevelXMLFile. It is null until a listed
            // customer has been selected, and this call dereferences it.
            if (AddLocationName(xnLocationPathNode.InnerText, ref strReturnMessage) == true)
            {
                newitems = true;
                JobFileHelper.CreateJobStructure(AppSettings.BaseFolder);
                // The new name is already in the items, so this selection raises
                // CMB_Location_SelectedIndexChanged, and LoadSurveys runs against the rebuilt
                // document.
                CMB_Location.Text = strReturnMessage;
                GB_Survey.Enabled = true;
            }
        }

        /// <summary>
        /// Prompts for a survey name until a valid one is confirmed or the prompt is cancelled. An
        /// invalid character shows a message and loops back to the prompt. A valid name goes
        /// through the info-file edit loop below, which ends with a folder, its template files and
        /// the new survey selected.
        /// </summary>
        private void BTN_AddSurvey_Click(Object sender, EventArgs e)
        {
            string strReturn = string.Empty;
            string strSurveyFolder = string.Empty;
            PromptDialogs prompt = new PromptDialogs();
            bool read = false;
            while (!(read))
            {
                if (prompt.ShowTextInputDialog(strSurveyEntryText, strSurveyEntryPromptText, ref strReturn) == DialogResult.OK)
                {
                    string strSurveyName = strReturn;
                    char cOutInvalidChar = '\0';
                    if (CheckForBadPathCharacters(strReturn, ref cOutInvalidChar) == false)
                    {
                        bool saved = false;
                        // The staging folder is created on first use and then reused for every
                        // later survey.
                        strTempSurveyFolder = AppSettings.MyDocumentsFolder + "\\" + Application.ProductName + EmbeddedStrings.ReadPackedString(32242);
                        if (!Directory.Exists(strTempSurveyFolder))
                        {
                            Directory.CreateDirectory(strTempSurveyFolder);
                        }
                        // The template info file is copied over any temporary file left behind, so
                        // each new survey starts from the template.
                        File.Copy(basePath + EmbeddedStrings.ReadPackedString(36660), strTempSurveyFolder + EmbeddedStrings.ReadPackedString(31232), true);
                        string strOriginalName = strSurveyName;
                        // The loop repeats the info edit until a folder name is free or the user
                        // cancels; each pass re-reads id, note and date from the temporary file.
                        while (!saved)
                        {
                            // The edit dialog opens on the staged info file with the typed name
                            // passed in. The same name is passed on every pass of the loop.
                            EditXML editInfo = new EditXML(strTempSurveyFolder + EmbeddedStrings.ReadPackedString(31232), EmbeddedStrings.ReadPackedString(2563), EmbeddedStrings.ReadPackedString(5455), strSurveyName);
                            editInfo.ShowDialog();
                            // Cancelling here removes the staged file and leaves the whole
                            // handler, so no folder is created.
                            if (editInfo.EditResult == false)
                            {
                                File.Delete(strTempSurveyFolder + EmbeddedStrings.ReadPackedString(31232));
                                return;
                            }
                            XMLutilities xmlReader = new XMLutilities();
                            // Id, note and date are read from the staged file's Data element after
                            // each edit, so changes made in the dialog take effect on the next
                            // pass.
                            string strSurveyId = xmlReader.Read(strTempSurveyFolder + EmbeddedStrings.ReadPackedString(31232), "Data", EmbeddedStrings.ReadPackedString(5474));
                            string strNote = xmlReader.Read(strTempSurveyFolder + EmbeddedStrings.ReadPackedString(31232), "Data", EmbeddedStrings.ReadPackedString(2639));
                            string strNoteOriginal = strNote;
                            string strDate = xmlReader.Read(strTempSurveyFolder + EmbeddedStrings.ReadPackedString(31232), "Data", EmbeddedStrings.ReadPackedString(2610));
                            string strDateOriginal = strDate;
                            // The folder name falls back to the bare name typed in. It is extended
                            // with id, short date and note only when the info file holds an id.
                            strSurveyFolder = strOriginalName;
                            if (strSurveyId != string.Empty)
                            {
                                strNote = strNote.Replace(EmbeddedStrings.ReadPackedString(36685), string.Empty);
                                string[] aryDateParts = strDate.Split('-');
                                // The date is read as year-month-day split on '-'. The first two
                                // characters of the year are dropped, so "2019-05-07" gives the
                                // parts "19", "05", "07" to the format.
                                string strShortDate = string.Format(EmbeddedStrings.ReadPackedString(36688), aryDateParts[0].Substring(2), aryDateParts[1], aryDateParts[2]);
                                // The same packed separator joins the name, id, short date and
                                // note, so a survey with an id gets a folder name of four joined
                                // parts.
                                strSurveyFolder = strOriginalName + EmbeddedStrings.ReadPackedString(36707) + strSurveyId + EmbeddedStrings.ReadPackedString(36707) + strShortDate + EmbeddedStrings.ReadPackedString(36707) + strNote;
                            }
                            // When the name is unchanged (no id) and a folder of the bare name
                            // already exists, no new folder is created here and strImportPath is
                            // not updated; the templates below are copied into that folder.
                            if (strOriginalName != strSurveyFolder || !Directory.Exists(strLocationPath + "\\" + strSurveyFolder))
                            {
                                // An existing folder is reported and the edit dialog opens again,
                                // because saved stays false; cancelling that dialog deletes the
                                // temporary info file and leaves.
                                if (Directory.Exists(strLocationPath + "\\" + strSurveyFolder))
                                {
                                    string strDirectoryExists = string.Format("{0} '{1}'.", EmbeddedStrings.ReadPackedString(36729), strLocationPath + "\\" + strSurveyFolder);
                                    DialogResult drDirectoryExists = MessageBox.Show(strDirectoryExists, strMessageBoxErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                }
                                else
                                {
                                    // strImportPath points at the new folder at once, before the
                                    // survey combo is refreshed below.
                                    strImportPath = strLocationPath + "\\" + strSurveyFolder;
                                    DirectoryInfo diSurvey = Directory.CreateDirectory(strImportPath);
                                    // The edited info file goes into the new folder, overwriting
                                    // any file of the same name there.
                                    File.Copy(strTempSurveyFolder + EmbeddedStrings.ReadPackedString(31232), strImportPath + EmbeddedStrings.ReadPackedString(31232), true);
                                    saved = true;
                                    read = true;
                                }
                            }
                            else
                            {
                                read = true;
                                saved = true;
                            }
                            if (saved)
                            {
                                // Two further template files are copied into the survey folder on
                                // every save, overwriting existing copies.
                                File.Copy(basePath + EmbeddedStrings.ReadPackedString(36768), strLocationPath + "\\" + strSurveyFolder + EmbeddedStrings.ReadPackedString(31321), true);
                                File.Copy(basePath + EmbeddedStrings.ReadPackedString(36797), strLocationPath + "\\" + strSurveyFolder + EmbeddedStrings.ReadPackedString(12655), true);
                                // The job structure is rebuilt before LoadSurveys reads the
                                // document, so the new survey is among the reloaded items.
                                JobFileHelper.CreateJobStructure(AppSettings.BaseFolder);
                                LoadSurveys(CMB_Location.Text);
                                string[] aryDate = strDateOriginal.Split('-');
                                // The unmodified date is used here, since only strNote was changed
                                // above; a non-numeric part makes Convert throw.
                                DateTime dtSurvey = new DateTime(Convert.ToInt16(aryDate[0]), Convert.ToInt16(aryDate[1]), Convert.ToInt16(aryDate[2]));
                                // This display text must be built the same way LoadSurveys builds
                                // its items, or the survey selection event will not find the
                                // matching path.
                                CMB_Survey.Text = strOriginalName + EmbeddedStrings.ReadPackedString(2501) + strSurveyId + EmbeddedStrings.ReadPackedString(416) + dtSurvey.Date.ToLongDateString() + EmbeddedStrings.ReadPackedString(416) + strNoteOriginal;
                            }
                        }
                    }
                    else
                    {
                        string strInvalidChar = string.Format(EmbeddedStrings.ReadPackedString(36834), strReturn, cOutInvalidChar, strInvalidCharText);
                        MessageBox.Show(strInvalidChar, strInvalidCharCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
                else
                {
                    read = true;
                }
            }
        }

        /// <summary>
        /// Prompts for a location name until a valid, unused one is confirmed, then creates its
        /// folder under strCustomerPath with a template info file and lets the user edit it.
        /// Returns true with the name in strReturnMessage. Returns false when the prompt or the
        /// edit is cancelled.
        /// </summary>
        private bool AddLocationName(string strCustomerPath, ref string strReturnMessage)
        {
            string strReturn = string.Empty;
            PromptDialogs prompt = new PromptDialogs();
            bool read = false;
            while (!(read))
            {
                if (prompt.ShowTextInputDialog(strLocationEntryText, strLocationEntryPromptText, ref strReturn) == DialogResult.OK)
                {
                    string strFolderLocation = strReturn;
                    char cOutInvalidChar = '\0';
                    if (CheckForBadPathCharacters(strReturn, ref cOutInvalidChar) == false)
                    {
                        // An existing folder of that name is refused, a message is shown and the
                        // prompt repeats.
                        if (Directory.Exists(strCustomerPath + "\\" + strFolderLocation))
                        {
                            string strDirectoryExists = string.Format("{0} '{1}'.", strErrorTextLocationExists, strCustomerPath + "\\" + strFolderLocation);
                            MessageBox.Show(strDirectoryExists, strMessageBoxErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                        else
                        {
                            Directory.CreateDirectory(strCustomerPath + "\\" + strFolderLocation);
                            File.Copy(basePath + EmbeddedStrings.ReadPackedString(31167), strCustomerPath + "\\" + strFolderLocation + EmbeddedStrings.ReadPackedString(31188), true);
                            // The folder and info file are created before the edit dialog opens;
                            // on cancel both are removed, so no half-made location remains.
                            // Directory.Delete succeeds only if nothing else was written to the
                            // folder.
                            EditXML SaveUpdateReturn = new EditXML(strCustomerPath + "\\" + strFolderLocation + EmbeddedStrings.ReadPackedString(31188), EmbeddedStrings.ReadPackedString(36867), EmbeddedStrings.ReadPackedString(5422), strFolderLocation);

                            DialogResult diSearchforFolders = SaveUpdateReturn.ShowDialog();
                            if (SaveUpdateReturn.EditResult == false)
                            {

                                File.Delete(strCustomerPath + "\\" + strFolderLocation + EmbeddedStrings.ReadPackedString(31188));
                                Directory.Delete(strCustomerPath + "\\" + strFolderLocation);
                                return false;

                            }
                            // The recorded location path is only what the survey step later builds
                            // under. It is set only after the user confirms the edit.
                            strLocationPath = strCustomerPath + "\\" + strFolderLocation;
                            // The name is added to the combo so the caller's Text assignment can
                            // select it.
                            int i = CMB_Location.Items.Add(strFolderLocation);
                            strReturnMessage = strFolderLocation;
                            read = true;
                            return true;
                        } //if working directory exists
                    } //if slashes exist
                    else
                    {
                        string strInvalidChar = string.Format(EmbeddedStrings.ReadPackedString(36834), strReturn, cOutInvalidChar, strInvalidCharText);
                        DialogResult drSlash = MessageBox.Show(strInvalidChar, strInvalidCharCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                } //if input ok
                else
                {
                    read = true;
                }
            }
            return false;

        } //AddLocationName

        /// <summary>
        /// A non-empty customer opens the location group and reloads that customer's locations. The
        /// survey items are cleared so none from the earlier customer remain. The survey group's
        /// enabled state is left as it was.
        /// </summary>
        private void CMB_Customer_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            if (!(CMB_Customer.Text == string.Empty))
            {
                GB_Location.Enabled = true;
                ReadPathLevelXMLFile();
                CMB_Survey.Items.Clear();
            }
            else
                GB_Location.Enabled = false;
        }

        /// <summary>
        /// Reloads the document, finds the entry for the customer text and fills CMB_Location from
        /// its locations. When no entry matches, the location list and xnLocationPathNode keep
        /// their previous values.
        /// </summary>
        private void ReadPathLevelXMLFile()
        {
            listXMLList = new List<XmlNode>();
            // The document is reloaded from disk each time so that entries added since the dialog
            // opened are included.
            xdocImportLocations.Load(AppSettings.MyDocumentsFolder + "\\" + Application.ProductName + EmbeddedStrings.ReadPackedString(36586));
            // The customer name is wrapped by WrapXPathString before it goes into the query, so
            // quotes in a name do not break the XPath expression.
            string strXPathToCustomerFiles = EmbeddedStrings.ReadPackedString(36876) + JobFileHelper.WrapXPathString(CMB_Customer.Text) + EmbeddedStrings.ReadPackedString(36911);
            XmlNode xnCustomerNode = xdocImportLocations.SelectSingleNode(strXPathToCustomerFiles);
            if (xnCustomerNode != null)
            {
                // The same child key reads the path of a customer, a location and a survey, so
                // this node holds the customer's folder.
                xnLocationPathNode = xnCustomerNode.SelectSingleNode(EmbeddedStrings.ReadPackedString(36651));
                // The location text is cleared before refilling, so a location of the previous
                // customer does not stay shown.
                CMB_Location.Text = string.Empty;
                CMB_Location.Items.Clear();

                xnlLocationList = xnCustomerNode.SelectNodes(EmbeddedStrings.ReadPackedString(36914));
                foreach (XmlNode xnUpdate in xnlLocationList)
                {
                    XmlNode xnDescriptor = xnUpdate.SelectSingleNode(EmbeddedStrings.ReadPackedString(36929));
                    // Each location entry must have a descriptor child; its text is what the combo
                    // shows and what LoadSurveys later matches.
                    int i = CMB_Location.Items.Add(xnDescriptor.InnerText);
                    listXMLList.Add(xnUpdate);
                }
            }


        } //ReadPathLevelXMLFile

        /// <summary>
        /// Reloads the document and rebuilds the survey combo and listSurveys for the chosen
        /// customer and location. It also resets the customer path node and strLocationPath.
        /// Surveys whose date cannot be parsed are reported one at a time and left out.
        /// </summary>
        private void LoadSurveys(string strLocation)
        {
            listSurveys = new List<SurveyStruct>();
            listXMLList = new List<XmlNode>();
            xdocImportLocations.Load(AppSettings.MyDocumentsFolder + "\\" + Application.ProductName + EmbeddedStrings.ReadPackedString(36586));
            string strXPath = EmbeddedStrings.ReadPackedString(36876) + JobFileHelper.WrapXPathString(CMB_Customer.Text) + EmbeddedStrings.ReadPackedString(36911);
            XmlNode xnCustomerNode = xdocImportLocations.SelectSingleNode(strXPath);
            if (xnCustomerNode != null)
            {
                xnLocationPathNode = xnCustomerNode.SelectSingleNode(EmbeddedStrings.ReadPackedString(36651));
                // Survey text and items are cleared first, so a survey of another location cannot
                // stay selected.
                CMB_Survey.Text = string.Empty;
                CMB_Survey.Items.Clear();
                strXPath = EmbeddedStrings.ReadPackedString(36944) + JobFileHelper.WrapXPathString(CMB_Location.Text) + EmbeddedStrings.ReadPackedString(36911);
                xnLocationNode = xnCustomerNode.SelectSingleNode(strXPath);
                // The location node is looked up by the location box's text, not by the parameter.
                // If no location matches, this dereference throws.
                xnlSurveyList = xnLocationNode.SelectNodes(EmbeddedStrings.ReadPackedString(36024));
                XmlNode xnLocationPath = xnLocationNode.SelectSingleNode(EmbeddedStrings.ReadPackedString(36651));
                // From here on, new surveys are created under this location's folder.
                strLocationPath = xnLocationPath.InnerText;
                foreach (XmlNode xnSurvey in xnlSurveyList)
                {
                    XmlNode xnName = xnSurvey.SelectSingleNode(EmbeddedStrings.ReadPackedString(20069));
                    XmlNode xnId = xnSurvey.SelectSingleNode(EmbeddedStrings.ReadPackedString(20285));
                    XmlNode xnPath = xnSurvey.SelectSingleNode(EmbeddedStrings.ReadPackedString(36651));
                    XmlNode xnDate = xnSurvey.SelectSingleNode(EmbeddedStrings.ReadPackedString(36983));
                    XmlNode xnNote = xnSurvey.SelectSingleNode(EmbeddedStrings.ReadPackedString(36992));
                    // A survey whose date will not parse is left out of the list, and its info
                    // file is opened for editing; the list is not reloaded afterwards.
                    DateTime dtSurvey = default(DateTime);
                    try
                    {
                        string[] aryDate = xnDate.InnerText.Split('-');
                        // The date is read as year-month-day split on '-'; for example
                        // "2019-05-07" becomes 7 May 2019, and a month of 13 makes the constructor
                        // throw into the catch below.
                        dtSurvey = new DateTime(Convert.ToInt16(aryDate[0]), Convert.ToInt16(aryDate[1]), Convert.ToInt16(aryDate[2]));
                        TreeNode tnSurvey = new TreeNode();
                        tnSurvey.Name = xnName.InnerText + EmbeddedStrings.ReadPackedString(2501) + xnId.InnerText;
                        // The display text combines name, id, long date and note. listSurveys
                        // stores that same text as the key used in
                        // CMB_Survey_SelectedIndexChanged.
                        tnSurvey.Text = xnName.InnerText + EmbeddedStrings.ReadPackedString(2501) + xnId.InnerText + EmbeddedStrings.ReadPackedString(416) + dtSurvey.Date.ToLongDateString() + EmbeddedStrings.ReadPackedString(416) + xnNote.InnerText;
                        tnSurvey.Tag = xnPath.InnerText;
                        int i = CMB_Survey.Items.Add(tnSurvey.Text);
                        SurveyStruct survey = new SurveyStruct();
                        survey.Name = tnSurvey.Text;
                        // The stored path is the survey folder that copy and move will target when
                        // this entry is chosen.
                        survey.Path = xnPath.InnerText;
                        listSurveys.Add(survey);
                    }
                    catch
                    {
                        string strMessage = EmbeddedStrings.ReadPackedString(37001) + xnName.InnerText + EmbeddedStrings.ReadPackedString(2501) + xnId.InnerText + EmbeddedStrings.ReadPackedString(37018) + xnDate.InnerText;
                        DialogResult drDate = MessageBox.Show(strMessage, EmbeddedStrings.ReadPackedString(37051), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        // The bad survey's info file is opened for editing. The fixed survey
                        // appears only when LoadSurveys runs again.
                        EditXML editInfo = new EditXML(xnPath.InnerText + EmbeddedStrings.ReadPackedString(31232), EmbeddedStrings.ReadPackedString(2563));
                        DialogResult drEdit = editInfo.ShowDialog();
                    }
                }
            }
        } //LoadSurveys

        /// <summary>
        /// Choosing a non-empty location loads its surveys and opens the survey group. Surveys are
        /// loaded for the text in the box.
        /// </summary>
        private void CMB_Location_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            if (CMB_Location.Text != string.Empty)
            {
                LoadSurveys(CMB_Location.Text);
                GB_Survey.Enabled = true;
            }
        }

        // creates a dialog form with title, text, oktext, canceltext, reference value
        public static DialogResult InputBox(string title, string promptText, string txtOK, string txtCancel, ref string value)
        {
            Form form = new Form();
            Label label = new Label();
            TextBox textBox = new TextBox();
            Button buttonOk = new Button();
            Button buttonCancel = new Button();

            form.Text = title;
            label.Text = promptText;
            textBox.Text = value;

            buttonOk.Text = txtOK;
            buttonCancel.Text = txtCancel;
            buttonOk.DialogResult = DialogResult.OK;
            buttonCancel.DialogResult = DialogResult.Cancel;

            // Fixed bounds place the prompt above the text box, with OK and Cancel side by side at
            // the bottom right.
            label.SetBounds(9, 20, 372, 13);
            textBox.SetBounds(12, 36, 372, 20);
            buttonOk.SetBounds(228, 72, 75, 23);
            buttonCancel.SetBounds(309, 72, 75, 23);

            label.AutoSize = true;
            textBox.Anchor = textBox.Anchor | AnchorStyles.Right;
            buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            form.ClientSize = new Size(396, 107);
            form.Controls.AddRange(new Control[] { label, textBox, buttonOk, buttonCancel });
            // The width is at least 300 and otherwise follows the auto-sized label; a label ending
            // at x = 420 gives a client width of 430, while one ending at 250 gives 300.
            form.ClientSize = new Size(Math.Max(300, label.Right + 10), form.ClientSize.Height);
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterScreen;
            form.MinimizeBox = false;
            form.MaximizeBox = false;
            form.AcceptButton = buttonOk;
            form.CancelButton = buttonCancel;

            // OK and Cancel return through their DialogResult values, and Enter and Escape map to
            // them through AcceptButton and CancelButton.
            DialogResult dialogResult = form.ShowDialog();
            // The text is written back whatever the result, so callers decide by the returned
            // DialogResult.
            value = textBox.Text;
            return dialogResult;
        }

        /// <summary>
        /// Prompts with InputBox and the localised button texts until a valid, unused customer name
        /// is confirmed or the prompt is cancelled. It then creates the folder under the base
        /// folder with a template info file, lets the user edit it, and on success adds the name to
        /// CMB_Customer.
        /// </summary>
        private bool AddCustomerName(ref string strReturnMessage)
        {
            string strReturn = string.Empty;
            bool read = false;
            while (!(read))
            {
                if (InputBox(strCustomerEntryText, strCustomerEntryPromptText, strOKButton, strCancelButton, ref strReturn) == DialogResult.OK)
                {
                    char cOutInvalidChar = '\0';
                    if (CheckForBadPathCharacters(strReturn, ref cOutInvalidChar) == false)
                    {
                        string strFolderLocation = strReturn;
                        // Customer folders sit directly under the base folder, and an existing
                        // folder name is refused and the prompt repeats.
                        if (Directory.Exists(AppSettings.BaseFolder + "\\" + strFolderLocation))
                        {
                            string strDirectoryExists = string.Format("{0} '{1}'.", strErrorTextDirectoryExists, AppSettings.BaseFolder + "\\" + strFolderLocation);
                            DialogResult drDirectoryExists = MessageBox.Show(strDirectoryExists, strMessageBoxErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                        else
                        {
                            // The folder and template info file are created before editing, so the
                            // edit dialog works on the real file.
                            DirectoryInfo diCustomer = Directory.CreateDirectory(AppSettings.BaseFolder + "\\" + strFolderLocation);
                            File.Copy(basePath + EmbeddedStrings.ReadPackedString(37072), AppSettings.BaseFolder + "\\" + strFolderLocation + EmbeddedStrings.ReadPackedString(31144), true);
                            EditXML SaveUpdateReturn = new EditXML(AppSettings.BaseFolder + "\\" + strFolderLocation + EmbeddedStrings.ReadPackedString(31144), EmbeddedStrings.ReadPackedString(37097), EmbeddedStrings.ReadPackedString(5393), strFolderLocation);
                            DialogResult drSaveAndUpdate = SaveUpdateReturn.ShowDialog();
                            if (SaveUpdateReturn.EditResult == false)
                            {
                                // A cancelled edit rolls back the customer folder and its info
                                // file, and the method returns false so the caller makes no
                                // job-structure refresh.
                                File.Delete(AppSettings.BaseFolder + "\\" + strFolderLocation + EmbeddedStrings.ReadPackedString(31144));
                                Directory.Delete(AppSettings.BaseFolder + "\\" + strFolderLocation);
                                return false;
                            }
                            else
                            {
                                // CMB_Customer is sorted, so the new name is inserted in order
                                // rather than at the end.
                                int i = CMB_Customer.Items.Add(strFolderLocation);
                                strReturnMessage = strFolderLocation;
                                read = true;
                                return true;
                            }
                        }
                    }
                    else
                    {
                        string strInvalidChar = string.Format(EmbeddedStrings.ReadPackedString(36834), strReturn, cOutInvalidChar, strInvalidCharText);
                        DialogResult drSlash = MessageBox.Show(strInvalidChar, strInvalidCharCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
                else
                {
                    read = true;
                }
            }
            return false;
        } //AddCustomerName

        /// <summary>
        /// Reads every localised text for this form from Translator under a root key made of a
        /// packed prefix and the current language, with a second packed string passed alongside
        /// each key. Some results go straight to controls and the rest to fields used by prompts
        /// and messages. It runs from the constructor, again on Load and after an export.
        /// </summary>
        public void SetDisplayLanguageText()
        {
            // A message naming the form is recorded before the reads, and another after them.
            Translator.RecordMessage(this.Name);
            string strApplicationRoot = EmbeddedStrings.ReadPackedString(137) + AppSettings.CurrentLanguage.ToString();
            strImportTitleBase = Translator.ReadSetting(strApplicationRoot, EmbeddedStrings.ReadPackedString(37110), EmbeddedStrings.ReadPackedString(37171));
            GB_Destination.Text = Translator.ReadSetting(strApplicationRoot, EmbeddedStrings.ReadPackedString(37212), EmbeddedStrings.ReadPackedString(37275));
            GB_Customer.Text = Translator.ReadSetting(strApplicationRoot, EmbeddedStrings.ReadPackedString(37304), EmbeddedStrings.ReadPackedString(36262));
            GB_Location.Text = Translator.ReadSetting(strApplicationRoot, EmbeddedStrings.ReadPackedString(37357), EmbeddedStrings.ReadPackedString(36198));
            LBL_Destination.Text = Translator.ReadSetting(strApplicationRoot, EmbeddedStrings.ReadPackedString(37406), EmbeddedStrings.ReadPackedString(37481));
            strOKButton = Translator.ReadSetting(strApplicationRoot, EmbeddedStrings.ReadPackedString(37594), EmbeddedStrings.ReadPackedString(9817));
            strCancelButton = Translator.ReadSetting(strApplicationRoot, EmbeddedStrings.ReadPackedString(37639), EmbeddedStrings.ReadPackedString(1311));
            strMessageBoxErrorCaption = Translator.ReadSetting(strApplicationRoot, EmbeddedStrings.ReadPackedString(37692), EmbeddedStrings.ReadPackedString(37749));
            strErrorTextDirectoryExists = Translator.ReadSetting(strApplicationRoot, EmbeddedStrings.ReadPackedString(37774), EmbeddedStrings.ReadPackedString(37851));
            strErrorTextLocationExists = Translator.ReadSetting(strApplicationRoot, EmbeddedStrings.ReadPackedString(37898), EmbeddedStrings.ReadPackedString(37967));
            strLocationEntryText = Translator.ReadSetting(strApplicationRoot, EmbeddedStrings.ReadPackedString(38006), EmbeddedStrings.ReadPackedString(38055));
            strLocationEntryPromptText = Translator.ReadSetting(strApplicationRoot, EmbeddedStrings.ReadPackedString(38072), EmbeddedStrings.ReadPackedString(38135));
            strCustomerEntryText = Translator.ReadSetting(strApplicationRoot, EmbeddedStrings.ReadPackedString(38170), EmbeddedStrings.ReadPackedString(38227));
            strCustomerEntryPromptText = Translator.ReadSetting(strApplicationRoot, EmbeddedStrings.ReadPackedString(38248), EmbeddedStrings.ReadPackedString(38313));
            strCustomerLabelText = Translator.ReadSetting(strApplicationRoot, EmbeddedStrings.ReadPackedString(38346), EmbeddedStrings.ReadPackedString(36262));
            strLocationLabelText = Translator.ReadSetting(strApplicationRoot, EmbeddedStrings.ReadPackedString(38413), EmbeddedStrings.ReadPackedString(36198));
            BTN_Copy.Text = Translator.ReadSetting(strApplicationRoot, EmbeddedStrings.ReadPackedString(38476), EmbeddedStrings.ReadPackedString(22591));
            BTN_Close.Text = Translator.ReadSetting(strApplicationRoot, EmbeddedStrings.ReadPackedString(38537), EmbeddedStrings.ReadPackedString(18411));
            BTN_Move.Text = Translator.ReadSetting(strApplicationRoot, EmbeddedStrings.ReadPackedString(38602), EmbeddedStrings.ReadPackedString(36413));
            lblBasicDataFolder = Translator.ReadSetting(strApplicationRoot, EmbeddedStrings.ReadPackedString(38663), EmbeddedStrings.ReadPackedString(38722));
            strSurveyEntryText = Translator.ReadSetting(strApplicationRoot, EmbeddedStrings.ReadPackedString(38743), EmbeddedStrings.ReadPackedString(38796));
            strSurveyEntryPromptText = Translator.ReadSetting(strApplicationRoot, EmbeddedStrings.ReadPackedString(38817), EmbeddedStrings.ReadPackedString(38882));
            strDisplayText1 = Translator.ReadSetting(strApplicationRoot, EmbeddedStrings.ReadPackedString(38907), EmbeddedStrings.ReadPackedString(38976));
            strDisplayText2 = Translator.ReadSetting(strApplicationRoot, EmbeddedStrings.ReadPackedString(39011), EmbeddedStrings.ReadPackedString(993));
            strDisplayText3 = Translator.ReadSetting(strApplicationRoot, EmbeddedStrings.ReadPackedString(39062), EmbeddedStrings.ReadPackedString(39125));
            strInvalidCharCaption = Translator.ReadSetting(strApplicationRoot, EmbeddedStrings.ReadPackedString(39150), EmbeddedStrings.ReadPackedString(39213));
            strInvalidCharText = Translator.ReadSetting(strApplicationRoot, EmbeddedStrings.ReadPackedString(39238), EmbeddedStrings.ReadPackedString(39299));
            strRemovableDriveCaption = Translator.ReadSetting(strApplicationRoot, EmbeddedStrings.ReadPackedString(39314), EmbeddedStrings.ReadPackedString(39391));
            strRemovableDriveText = Translator.ReadSetting(strApplicationRoot, EmbeddedStrings.ReadPackedString(39432), EmbeddedStrings.ReadPackedString(39519));
            Translator.RecordMessage(EmbeddedStrings.ReadPackedString(39691));
        }

        /// <summary>
        /// Maps the chosen survey's display text to its folder and enables Copy and Move only when
        /// a path was found. Nothing happens while the location box is empty.
        /// </summary>
        private void CMB_Survey_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            if (CMB_Location.Text != string.Empty)
            {
                // Surveys are matched by their display text, so two surveys with identical text
                // resolve to the first one. If nothing matches (the survey box was cleared), Find
                // returns a default struct with a null Path, and copy and move stay off.
                SurveyStruct survey = listSurveys.Find(item => item.Name == CMB_Survey.Text);
                strImportPath = survey.Path;
                BTN_Move.Enabled = strImportPath != null;
                BTN_Copy.Enabled = strImportPath != null;
            }
        }

        /// <summary>
        /// Wired to SelectedIndexChanged in InitializeComponent, so it is called, but it does
        /// nothing.
        /// </summary>
        private void CL_Files_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Shows the image at strImagePath in PB_Preview with Zoom layout. Any failure is shown as
        /// a message and logged, and the preview keeps its previous image.
        /// </summary>
        private void LoadPreviewImage(string strImagePath)
        {
            try
            {
                // The stream is closed once the image is built. The PictureBox keeps the Image,
                // which GDI+ may still read from the closed stream.
                FileStream fsImage = new FileStream(strImagePath, FileMode.Open, FileAccess.Read);
                PB_Preview.BackgroundImage = Image.FromStream(fsImage);
                double dRatio = (double)PB_Preview.BackgroundImage.Height / (double)PB_Preview.BackgroundImage.Width;
                // The preview height follows the image's aspect ratio at a fixed width. With width
                // 514 and a 3000x4000 image, the height becomes 685.
                PB_Preview.Height = Convert.ToInt16(PB_Preview.Width * dRatio);
                PB_Preview.BackgroundImageLayout = ImageLayout.Zoom;
                fsImage.Close();
            }
            catch (Exception ex)
            {
                DialogResult drError = MessageBox.Show(ex.Message);
                AppSettings.AppendToExceptionFile(ex);
            }
        }

        /// <summary>
        /// MouseUp is used because CheckOnClick has already toggled the entry by then. Each
        /// SetItemChecked raises CL_Files_ItemCheck. When checking three unchecked files, the first
        /// two calls set the entry back to Unchecked and the third sets it Checked, so it ends
        /// Checked. With no files listed, checking the entry still enables the customer group.
        /// </summary>
        private void CLB_UploadDataType_MouseUp(System.Object sender, MouseEventArgs e)
        {
            // Checking this single entry checks every file; unchecking it unchecks them all. The
            // customer group follows that state, and location and survey stay as they were.
            if (CLB_UploadDataType.GetItemCheckState(0) == CheckState.Checked)
            {
                for (int x = 0; x < CL_Files.Items.Count; x++)
                {
                    CL_Files.SetItemChecked(x, true);
                }
                GB_Customer.Enabled = true;
            }
            else
            {
                for (int x = 0; x < CL_Files.Items.Count; x++)
                {
                    CL_Files.SetItemChecked(x, false);
                    GB_Customer.Enabled = false;
                }
                GB_Customer.Enabled = false;
            }
        }

        /// <summary>
        /// Runs before the new state is applied. It keeps the all-files entry in step with the
        /// files, and it opens the destination groups in order of what has already been chosen.
        /// </summary>
        private void CL_Files_ItemCheck(System.Object sender, ItemCheckEventArgs e)
        {
            if (e.NewValue == CheckState.Checked)
            {
                GB_Customer.Enabled = true;
                // This is overwritten by one of the two branches below. The net rule is that the
                // box is Checked only when every file is checked.
                CLB_UploadDataType.SetItemCheckState(0, CheckState.Checked);
                // ItemCheck fires before the check state changes, so CheckedItems does not yet
                // hold this item. Count equal to Items.Count - 1 means this check completes the
                // set; with 4 files and 3 already checked, the box becomes Checked.
                if (CL_Files.CheckedItems.Count == CL_Files.Items.Count - 1)
                {
                    CLB_UploadDataType.SetItemCheckState(0, CheckState.Checked);
                }
                else
                {
                    CLB_UploadDataType.SetItemCheckState(0, CheckState.Unchecked);
                }
                // A chosen customer opens the location group. A chosen location also opens the
                // survey group, and Copy and Move open only once a survey text is present.
                if (CMB_Customer.Text != string.Empty)
                {
                    GB_Location.Enabled = true;
                }
                if (CMB_Location.Text != string.Empty)
                {
                    GB_Location.Enabled = true;
                    if (CMB_Survey.Text != string.Empty)
                    {
                        GB_Survey.Enabled = true;
                        BTN_Copy.Enabled = true;
                        BTN_Move.Enabled = true;
                    }
                    else
                    {
                        GB_Survey.Enabled = true;
                        BTN_Copy.Enabled = false;
                        BTN_Move.Enabled = false;
                    }
                }
            }
            else
            {
                CLB_UploadDataType.SetItemCheckState(0, CheckState.Unchecked);
                // The count still includes the item being unchecked, so 1 means the last checked
                // file is being cleared and the upload controls must all be disabled.
                if (CL_Files.CheckedItems.Count == 1)
                {
                    // The combo selections are kept, so checking a file again re-opens the groups
                    // through the branch above.
                    DisableUpload();
                }
            }
        }

        /// <summary>
        /// Collects the checked files and hands them, the source directory and strImportPath to
        /// P330ImportMove. Afterwards it drops from the list each checked entry whose file is gone.
        /// Nothing happens with no file checked.
        /// </summary>
        private void BTN_Move_Click(System.Object sender, System.EventArgs e)
        {
            List<string> lstCheckedItems = new List<string>();
            if (CL_Files.CheckedItems.Count > 0)
            {
                foreach (Object selecteditem in CL_Files.CheckedItems)
                {
                    lstCheckedItems.Add(selecteditem.ToString());
                }
                P330ImportMove frmMove = new P330ImportMove(lstCheckedItems, strImportDirectory, strImportPath);
                // The dialog's result is not checked; the list is pruned by file existence
                // whatever the user chose.
                DialogResult drActiveform = frmMove.ShowDialog();
                frmMove.Dispose();
                // This walks backwards because removing an entry shrinks CheckedItems and would
                // shift the indices still to be visited.
                for (int x = CL_Files.CheckedItems.Count - 1; x >= 0; x--)
                {
                    // An entry is dropped only when its file no longer exists in the import
                    // directory, so files that the move dialog left in place stay listed and
                    // checked.
                    if (!File.Exists(strImportDirectory + "\\" + CL_Files.CheckedItems[x].ToString()))
                    {
                        CL_Files.Items.Remove(CL_Files.CheckedItems[x]);
                    }
                }//remove items that have been transferred
            }
        }

        /// <summary>
        /// Resets step 2 and imports the selected folder, given as a full path under the source
        /// directory. Import is disabled again until another folder is selected.
        /// </summary>
        private void BTN_Import_Click(System.Object sender, System.EventArgs e)
        {
            if (LBX_Folders.SelectedItem != null)
            {
                InitialCheckboxStates();
                ImportSurveyFolder(strImportDirectory + "\\" + LBX_Folders.SelectedItem.ToString());
                BTN_Import.Enabled = false;
            }
        }

        /// <summary>
        /// Removes an imported survey folder, first deleting same-named copies of its Summary files
        /// from the folder above it. For example, when Summary holds X.pdf and the import directory
        /// also holds X.pdf, that outer X.pdf is deleted, and it drops out of CL_Files on the next
        /// reload.
        /// </summary>
        private void DeleteSourceFolder(string strFolderPath)
        {
            DirectoryInfo di = new DirectoryInfo(strFolderPath);
            DirectoryInfo[] aryDi = di.GetDirectories();
            // strFolderPath is the source directory plus a folder name, so Parent is the source
            // directory and is not null here.
            DirectoryInfo diParent = di.Parent;
            // Any file in the parent folder that shares a name with a file in the Summary
            // subfolder is deleted before the survey folder itself is removed.
            FileInfo[] aryParentFiles = diParent.GetFiles();
            foreach (DirectoryInfo diSub in aryDi)
            {
                if (diSub.Name == "Summary")
                {
                    FileInfo[] arySummaryFiles = diSub.GetFiles();
                    foreach (FileInfo fiSummary in arySummaryFiles)
                    {
                        if (File.Exists(diParent.FullName + "\\" + fiSummary.Name))
                        {
                            File.Delete(diParent.FullName + "\\" + fiSummary.Name);
                        }
                    }
                }
            }
            // JobFileHelper.delDir is handed the survey folder itself, after the Summary matches
            // are gone.
            JobFileHelper.delDir(strFolderPath);
        }

        /// <summary>
        /// Runs ImportForm on one survey folder, then reloads the lists and preselects the
        /// customer, location and survey of the first imported survey. When the import yields no
        /// surveys, only the folder selection is cleared.
        /// </summary>
        private void ImportSurveyFolder(string strFolderPath)
        {
            // The import form decides which surveys were created; only the first entry of its list
            // is used to preselect customer, location and survey.
            ImportForm frmImport = new ImportForm(strFolderPath, AppSettings.BaseFolder, ImportProcess.ImportType.P330SURVEY, false);
            frmImport.StartPosition = FormStartPosition.CenterParent;
            // The dialog's result is not checked; SurveyList alone decides whether anything
            // follows.
            DialogResult drImport = frmImport.ShowDialog();
            List<string> lstSurveys = frmImport.SurveyList;
            List<XMLutilities.RDXMLElement> lstElements = new List<XMLutilities.RDXMLElement>();
            if (lstSurveys.Count > 0)
            {
                LBX_Folders.SelectedItems.Clear();
                // The drive is taken from the root of the source path. Clearing the source is
                // offered only for removable drives, and the No button is the default.
                DriveInfo diDrive = strFolderPath.StartsWith(@"\\") ? null : new DriveInfo(Directory.GetDirectoryRoot(strFolderPath));
                if (diDrive != null && diDrive.DriveType == DriveType.Removable)
                {
                    string strMessage = string.Format(EmbeddedStrings.ReadPackedString(39732), strRemovableDriveText, strFolderPath);
                    if (MessageBox.Show(strMessage, strRemovableDriveCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                    {
                        DeleteSourceFolder(strFolderPath);
                    }
                }
                this.Cursor = Cursors.WaitCursor;
                // The folder and file lists are reloaded after any deletion, so that the removed
                // survey folder disappears from the list.
                LoadFolders(strImportDirectory);
                LoadDirectory(strImportDirectory);
                JobFileHelper.GetFileDataInfo(lstSurveys[0] + EmbeddedStrings.ReadPackedString(31232), ref lstElements);
                JobFileHelper.CreateJobStructure(AppSettings.BaseFolder);
                // The first imported survey's folder fixes the destination; any further surveys
                // are not used to preselect.
                DirectoryInfo diSurvey = new DirectoryInfo(lstSurveys[0]);
                DirectoryInfo diLocation = diSurvey.Parent;
                // The survey folder's parent is taken as the location, and the parent's parent as
                // the customer, matching the customer/location/survey tree.
                DirectoryInfo diCustomer = diSurvey.Parent.Parent;
                ReadCustomerInformationFile();
                // The customer's display name is read from the Data element of the info file in
                // the customer folder, which is the text the customer combo holds.
                string strValue = JobFileHelper.Read(diCustomer.FullName + EmbeddedStrings.ReadPackedString(31144), "Data", EmbeddedStrings.ReadPackedString(5393));
                // The customer must be set and its locations loaded before the location text is
                // assigned, or the location lookup has nothing to match.
                CMB_Customer.Text = strValue;
                ReadPathLevelXMLFile();
                strValue = JobFileHelper.Read(diLocation.FullName + EmbeddedStrings.ReadPackedString(31188), "Data", EmbeddedStrings.ReadPackedString(5422));
                // Assigning the location text selects the matching item and raises
                // CMB_Location_SelectedIndexChanged, which runs LoadSurveys so SetSurveyText has
                // items to match.
                CMB_Location.Text = strValue;
                lstElements = new List<XMLutilities.RDXMLElement>();
                JobFileHelper.GetFileDataInfo(diSurvey.FullName + EmbeddedStrings.ReadPackedString(31232), ref lstElements);
                SetSurveyText(lstElements);
                // Everything is disabled again after preselecting, so files must be checked before
                // a copy or move is possible.
                DisableUpload();
                this.Cursor = Cursors.Default;
            }
            LBX_Folders.SelectedItems.Clear();
        }

        /// <summary>
        /// Builds the survey display text from the info-file elements and puts it in CMB_Survey.
        /// The pieces and separators follow LoadSurveys, so the text can select the matching item
        /// and resolve to a path in listSurveys.
        /// </summary>
        private void SetSurveyText(List<XMLutilities.RDXMLElement> lstElements)
        {
            XMLutilities.RDXMLElement elName = lstElements.Find(item => item.Name == EmbeddedStrings.ReadPackedString(5455));
            XMLutilities.RDXMLElement elId = lstElements.Find(item => item.Name == EmbeddedStrings.ReadPackedString(5474));
            XMLutilities.RDXMLElement elDate = lstElements.Find(item => item.Name == EmbeddedStrings.ReadPackedString(2610));
            XMLutilities.RDXMLElement elNote = lstElements.Find(item => item.Name == EmbeddedStrings.ReadPackedString(2639));
            TreeNode tnSurvey = new TreeNode();
            // A new TreeNode's Text starts empty, so Text gathers only the date and note parts,
            // and the final combo text is Name followed by Text.
            tnSurvey.Name = elName.Value + EmbeddedStrings.ReadPackedString(2501) + elId.Value;
            // With an empty date, the survey text is the name and id only.
            if (elDate.Value != string.Empty)
            {
                string[] aryDate = elDate.Value.Split('-');
                // The date must read as year-month-day with numeric parts; for example
                // "2021-11-03" becomes 3 November 2021.
                DateTime dtSurvey = new DateTime(Convert.ToInt16(aryDate[0]), Convert.ToInt16(aryDate[1]), Convert.ToInt16(aryDate[2]));
                tnSurvey.Text = tnSurvey.Text + EmbeddedStrings.ReadPackedString(416) + dtSurvey.Date.ToLongDateString();
                // This repeats the outer date test, so the note is always appended and the other
                // branch is never reached.
                if (elDate.Value != string.Empty)
                {
                    tnSurvey.Text = tnSurvey.Text + EmbeddedStrings.ReadPackedString(416) + elNote.Value;
                }
                else
                {
                    tnSurvey.Text = tnSurvey.Text + EmbeddedStrings.ReadPackedString(39772);
                }
            }
            // With a date, the combo gets name, separator, id, separator, long date, separator and
            // note, in the same order as LoadSurveys.
            CMB_Survey.Text = tnSurvey.Name + tnSurvey.Text;
        }

        /// <summary>
        /// Any selection enables Import. Clearing the selection leaves the button as it was;
        /// LoadFolders and BTN_Import_Click disable it.
        /// </summary>
        private void LBX_Folders_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            if (LBX_Folders.SelectedIndex >= 0)
            {
                BTN_Import.Enabled = true;
            }
        }

        /// <summary>
        /// A right button press previews the currently selected entry, not necessarily the entry
        /// under the pointer, and only when one is selected.
        /// </summary>
        private void CL_Files_MouseDown(System.Object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if (CL_Files.SelectedIndex >= 0)
                {
                    string strExtension = Path.GetExtension(CL_Files.Items[CL_Files.SelectedIndex].ToString());
                    // Only one extension, compared upper-case, gets a preview. The preview is
                    // shown while the right button is held and hidden on release.
                    if (strExtension.ToUpper() == EmbeddedStrings.ReadPackedString(2977))
                    {
                        // While shown, the preview is widened to 514 and moved over the upper part
                        // of the form. LoadPreviewImage then sets its height from the image's
                        // aspect ratio.
                        PB_Preview.Width = 514;
                        PB_Preview.Location = new Point(365, 36);
                        PB_Preview.Visible = true;
                        LoadPreviewImage(strImportDirectory + "\\" + CL_Files.Items[CL_Files.SelectedIndex]);
                    }
                }
            }
        }

        /// <summary>
        /// The preview is hidden on release, but its widened size and moved location are kept until
        /// the next preview resets them.
        /// </summary>
        private void CL_Files_MouseUp(System.Object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                PB_Preview.Visible = false;
            }
        }

        /// <summary>
        /// Handles the export shortcut only. Other keys pass through, and nothing in this handler
        /// marks them handled.
        /// </summary>
        private void P330DataImporter_KeyDown(System.Object sender, KeyEventArgs e)
        {
            try
            {
                // The string-export shortcut (Ctrl+Shift+Q) works only while a marker file exists
                // in the user's documents folder. Any failure is silently ignored.
                if (File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + Application.ProductName + EmbeddedStrings.ReadPackedString(1719)))
                {
                    if (e.KeyCode == Keys.Q)
                    {
                        if (e.Modifiers == (Keys.Shift | Keys.Control))
                        {
                            DataExporter exporter = new DataExporter();
                            // The exporter receives the documents folder under the product name, a
                            // packed name, the current language and this form's name.
                            exporter.Export(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + Application.ProductName, EmbeddedStrings.ReadPackedString(1758), AppSettings.CurrentLanguage.ToString(), this.Name);
                            e.Handled = true;
                            // The texts are reloaded after the export, so the dialog shows the
                            // current language's strings.
                            SetDisplayLanguageText();
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// A value type, so List.Find returns a default copy with null Name and Path when no survey
        /// matches. CMB_Survey_SelectedIndexChanged relies on that null to keep Copy and Move off.
        /// </summary>
        public struct SurveyStruct
        {
            public string Name;
            public string Path;
        }
    }//class

}// namespace
