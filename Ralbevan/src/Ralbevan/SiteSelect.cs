/*
 * Runs a Windows Forms dialog for choosing a site or survey from a job tree whose nodes sit at
 * three levels: root at 0, site at 1, survey at 2. The constructor settles the base folder first,
 * falling back to a folder under MyDocuments if the configured one can't be created, and writes
 * that fallback to the settings file and the shared CaldeRex instance. It then makes sure the
 * template folder and the report settings file exist, and opens an XML editor the first time that
 * file is copied in. The Load handler rebuilds the job structure until the tree loads, keeps a
 * backup of the job file, and sets the starting state of the controls. Callers read the chosen
 * site and survey through properties that look at the level of the selected tree node, and
 * SetNavigationState turns the navigation buttons on in three steps.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Resources;
using System.Threading;
using Ralbevan;
using Support;
using System.Linq;

namespace Ralbevan
{
    public partial class SiteSelect : Form
    {
        public DelegateWriteString m_DelegateWriteString;
        public DelegateThreadFinished m_DelegateThreadFinished;

        private string clientFileName;
        private string rootEditToolTip;
        private string surveyFileName;
        private string clientNodeText;
        private string siteNodeText;
        private string siteEditToolTip;
        private string jobFolderPath;
        private string selectedClientKey;
        private string selectedSiteKey;
        private string reportDeleteToolTip;
        private string observationText;
        private string clientSearchText;
        private string siteSearchText;
        private string siteImportToolTip;
        private string exportFileName;
        private string reportEditToolTip;
        private string pendingClientName;
        private string pendingSiteName;
        private string pendingSurveyName;
        /// <summary>
        /// These fields are static, so all SiteSelect instances in the process share them and a
        /// value outlives the dialog that set it; the constructor resets the four path fields below
        /// to empty on each new instance.
        /// </summary>
        private static string EditSchemaName;
        private static string rootNodeName;
        private static string currentSurveyName;
        private static string CurrentSurveyPath;
        private static string CurrentSurveyName;
        private static string CurrentFolderPath;
        private static string PendingSurveyPath;
        private static string sitePathValue;
        private static string xmlInstructionText;
        private static string xmlRootText;
        private static string tempFolderValue;
        private DateTime lastClientRefresh;
        private DateTime lastSiteRefresh;
        private List<Customer> clientRecords;
        private XmlDocument clientXmlDocument;
        private XmlDocument outputDocument;
        private List<SiteSurvey> siteSurveys;
        private List<Customer> allCustomers;
        private List<string> folderList;
        private Word.Document wordDocument;
        private Word.ApplicationClass wordApplication;

        #region Public constructured properties

        /// <summary>
        /// container for a list of clients and their sites
        /// </summary>
        public List<Customer> ClientList;

        /// <summary>
        /// contains the overall site location
        /// </summary>
        public List<ClientSite> SiteList;

        /// <summary>
        /// container for all surveys confined to a single site
        /// </summary>
        public List<Ralbevan.SiteViewer.SiteSurvey> SurveyList;

        /// <summary>
        /// all observations within the survey
        /// </summary>
        public List<SurveyObservation> ObservationList;

        #endregion Public constructured properties

        private XMLutilities xmlUtilities;
        private CaldeRex caldeRex;
        private SettingsManager configStore;

        public string BaseFolder;
        public string TemplateFolder;

        private string exportPath;
        private string importPath;
        private string folderName;
        private string backupPath;
        private string pendingName;
        private string draftPath;
        private string archivePath;
        private string sourcePath;
        private string targetPath;
        private string workPath;
        private static string okButtonText;
        private static string cancelButtonText;

        private string cachedText01;
        private string cachedText02;
        private string cachedText03;
        private string cachedText04;
        private string cachedText05;
        private string cachedText06;
        private string cachedText07;
        private string cachedText08;
        private string cachedText09;
        private string cachedText10;
        private string cachedText11;
        private string cachedText12;
        private string cachedText13;
        private string cachedText14;
        private string cachedText15;
        private string cachedText16;
        private string cachedText17;
        private string cachedText18;
        private string cachedText19;
        private string cachedText20;
        private string cachedText21;
        private string cachedText22;
        private string cachedText23;
        private string cachedText24;
        private string cachedText25;
        private string cachedText26;
        private string cachedText27;
        private string cachedText28;
        private string browseDescription;
        private string cachedText30;
        private string cachedText31;
        private string cachedText32;
        private string cachedText33;
        private string cachedText34;
        private string cachedText35;
        private string cachedText36;
        private string cachedText37;
        private string cachedText38;
        private string cachedText39;
        private string cachedText40;
        private string cachedText41;
        private string cachedText42;
        private string cachedText43;
        private string cachedText44;
        private string cachedText45;
        private string cachedText46;
        private string cachedText47;
        private string cachedText48;
        private string cachedText49;
        private string cachedText50;
        private string cachedText51;
        private string cachedText52;
        private string cachedText53;
        private string cachedText54;
        private string cachedText55;

        /// <summary>
        /// Backing value that getSiteSurveyCount returns unchanged.
        /// </summary>
        private int currentNodeCount;

        #region private variables for timer controls

        // timer used to refresh the job tree
        private System.Timers.Timer refreshTimer = null;

        #endregion private variables for timer controls

        #region Public event used to change selected viewer tab

        /// <summary>
        /// Created at the start of the constructor, so it is never null once a SiteSelect exists.
        /// </summary>
        public ViewerTabUpdate.ViewerTabUpdateEvent Event1;

        #endregion Public event used to change the selected viewer tab page

        #region private variables for the click button event

        private System.ComponentModel.IContainer components;
        //private toolTip object 
        private System.Windows.Forms.ToolTip toolTip;
        private GroupBox clientGroup;
        private TreeView2 siteTree;
        private TextBox folderTextBox;
        private Button addReportButton;
        private Button addSiteButton;
        private Button finishButton;
        private Button cancelButton;
        private Button helpButton;
        private GroupBox filterGroup;
        private RadioButton allRadio;
        private RadioButton activeRadio;
        private RadioButton archivedRadio;
        private RadioButton recentRadio;
        private RadioButton customRadio;
        private DateTimePicker FromDatePicker;
        private DateTimePicker ToDatePicker;
        private Label startDateLabel;
        private Label endDateLabel;
        private Button SiteOneButton;
        private Button SiteTwoButton;
        private ListBox fileList;
        private Panel contentPanel;
        private ToolStrip mainToolStrip;
        private ToolStripSeparator mainSeparator1;
        private ToolStripButton newButton;
        private ToolStripSeparator mainSeparator2;
        private ToolStripButton saveButton;
        private ToolStripSeparator mainSeparator3;
        private GroupBox optionsGroup;
        private CheckBox allClientsCheck;
        private CheckBox clientFilterCheck;
        private CheckBox showArchivedCheck;
        private ComboBox clientCombo;
        private ComboBox siteCombo;
        private Label versionLabel;
        private Label statusLabel;
        private GroupBox detailsGroup;
        private Label infoLabel;
        private ToolStripButton exportButton;
        private ToolStripSeparator exportSeparator;
        private Button openButton;
        private Button closeButton;
        private ContextMenuStrip rootContextMenu;
        private ToolStripMenuItem deleteMenuItem;
        private Panel treePanel;
        private ToolStrip secondaryToolStrip;
        private ToolStripButton addButton;
        private ToolStripSeparator secondarySeparator1;
        private ToolStripButton editButton;
        private ToolStripSeparator secondarySeparator2;
        private ToolStripButton deleteToolButton;
        private ToolStripSeparator secondarySeparator3;
        private ToolStripButton contextActionButton;
        private ToolStripSeparator secondarySeparator4;
        private ToolStripSeparator contextSeparator;
        private ContextMenuStrip defaultContextMenu;
        private ToolStripMenuItem renameMenuItem;
        private ToolStripMenuItem copyMenuItem;
        private ContextMenuStrip surveyContextMenu;
        private ToolStripMenuItem openMenuItem;
        private ToolStripMenuItem printMenuItem;
        private ToolStripMenuItem exportMenuItem;
        private ToolStripMenuItem propertiesMenuItem;
        private CheckBox filterCheckBox;
        private Panel imagePanel;
        private PictureBox logoPictureBox;

        #endregion private variables for the click button event     
  
        /// <summary>
        /// Order matters here: the base folder must be settled before the template paths are built,
        /// and the report settings file must exist before the FileInfo and the later Load handler
        /// use the same MyDocuments tree.
        /// </summary>
        public SiteSelect()
        {
            Event1 = new ViewerTabUpdate.ViewerTabUpdateEvent();

            // init the timer for the client and sites
            refreshTimer = new System.Timers.Timer(500);
            // Hook up the Elapsed event for the timer. 
            refreshTimer.Elapsed += new System.Timers.ElapsedEventHandler(OnTimedEvent);

            // disable the timer
            refreshTimer.Enabled = false;

            // Clearing these static paths makes GetClientName, GetSiteName and GetSurveyName
            // return empty until something sets them, even if an earlier instance left values
            // behind.
            CurrentSurveyPath = string.Empty;
            CurrentFolderPath = string.Empty;
            PendingSurveyPath = string.Empty;
            cachedText33 = string.Empty;

            // configStore reads and writes settings, while caldeRex is the single shared instance,
            // so folder and filter changes made here reach the rest of the program.
            configStore = new SettingsManager();
            caldeRex = CaldeRex.Instance;

            // init the class location
            xmlUtilities = new XMLutilities();
            // Creates the designer controls; siteTree, the buttons and the picture box used by
            // Load and the properties only exist after this call.
            InitializeComponent();

            // Fallback base folder under MyDocuments; it is used only when the configured
            // BaseFolder is missing and can't be created.
            string flexifilename = caldeRex.MyDocumentsFolder + EmbeddedStrings.ReadPackedString(128669);

            // get the base folder from the xml setup file
            BaseFolder = caldeRex.BaseFolder;

            // check if the folder exists on the host computer
            if (!System.IO.Directory.Exists(BaseFolder))
            {
                // try to creat it first
                try
                {
                    // If the configured base folder can't be created (bad drive, no rights), the
                    // catch falls back to a folder under MyDocuments and writes that path back to
                    // both the settings file and CaldeRex. Later runs then use the fallback
                    // without trying the first path again.
                    System.IO.Directory.CreateDirectory(BaseFolder);
                }
                catch // unable to find a suitable folder so create the folder in the MyDocumentsFolder
                {
                    // The fallback folder is created only if it is not already there, so a later
                    // run that falls back again reuses it.
                    if (!System.IO.Directory.Exists(flexifilename))
                        System.IO.Directory.CreateDirectory(flexifilename);

                    // Set base folder to the documents directory
                    BaseFolder = flexifilename;

                    // save the folder back to the file
                    configStore.SaveSetting(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(66341), BaseFolder);
                    // CaldeRex is shared through its Instance, so setting BaseFolder here changes
                    // it for every other user of that instance, not just this dialog.
                    caldeRex.BaseFolder = BaseFolder;
                }
            }

            // construct the template folder location
            TemplateFolder = caldeRex.MyDocumentsFolder + EmbeddedStrings.ReadPackedString(27) + Application.ProductName +
                             EmbeddedStrings.ReadPackedString(2504) + caldeRex.CurrentLanguage.ToString();

            // get the report template file name
            string xmlReportTemplatefileName = caldeRex.MyDocumentsFolder + EmbeddedStrings.ReadPackedString(27) + Application.ProductName +
                                               EmbeddedStrings.ReadPackedString(2962) + EmbeddedStrings.ReadPackedString(31119);

            // does the template folder exist, if not create it
            if (!System.IO.Directory.Exists(TemplateFolder))
            {
                // build the folder structure
                CreateStructure create_struct = new CreateStructure();
                // The CreateStructure instance is needed only for the work done while it is
                // constructed, so it is disposed straight away.
                create_struct.Dispose();
            }

            // check if the settings files exists, if it doesn't then copy it across
            if (!System.IO.File.Exists(xmlReportTemplatefileName))
            {
                // build the report settings xml file
                System.IO.File.Copy(caldeRex.MyDocumentsFolder + EmbeddedStrings.ReadPackedString(27) + Application.ProductName +
                                    EmbeddedStrings.ReadPackedString(2504) + caldeRex.CurrentLanguage.ToString() + EmbeddedStrings.ReadPackedString(31466),
                                    xmlReportTemplatefileName);

                // open up dialog and let the user change the settings
                EditXML editSettings = new EditXML(xmlReportTemplatefileName, EmbeddedStrings.ReadPackedString(31493), sitePathValue, true);
                // Instruction and the window title are set before ShowDialog, because the modal
                // call shows the editor with whatever values it has at that moment.
                editSettings.Instruction = xmlInstructionText;
                editSettings.Text = configStore.ReadSetting(EmbeddedStrings.ReadPackedString(137) + caldeRex.CurrentLanguage.ToString(),
                                                            EmbeddedStrings.ReadPackedString(138333),
                                                            EmbeddedStrings.ReadPackedString(31508));
                // ShowDialog is modal, so the constructor does not go on until the user closes the
                // settings editor; this happens only on the run that copies the file in.
                editSettings.ShowDialog();
            }

            FileInfo length = new FileInfo(xmlReportTemplatefileName);

            // create the new list object
            folderList = new List<string>();
        }
        /// <summary>
        /// Reads and writes only the BaseFolder field; setting it changes neither
        /// caldeRex.BaseFolder nor the saved setting.
        /// </summary>
        public string BaseDirectory
        {
            get { return this.BaseFolder; }
            set { this.BaseFolder = value; }
        }

        #region Public string properties returned for the clientname and site

        /// <summary>
        /// private function to return client name
        /// </summary>
        public string GetClientName
        {
            get
            {
                // Each read first passes CurrentSurveyPath to NormaliseXML and then returns that
                // same static path.
                xmlUtilities.NormaliseXML(CurrentSurveyPath);
                return CurrentSurveyPath;
            }
        }

        /// <summary>
        /// private function to return site name
        /// </summary>
        public string GetSiteName
        {
            get
            {
                // Makes the same NormaliseXML call on CurrentSurveyPath as GetClientName, then
                // returns the static CurrentFolderPath.
                xmlUtilities.NormaliseXML(CurrentSurveyPath);
                return CurrentFolderPath;
            }
        }

        public int getSiteSurveyCount
        {
            get
            {
                return currentNodeCount;
            }
        }

        /// <summary>
        /// private function to return client path, this is used when editing locations as the client name could change
        /// </summary>
        public string GetClientPath
        {
            get
            {
                // Returns the static CurrentSurveyName, which the constructor does not reset.
                return CurrentSurveyName;
            }
        }

        /// <summary>
        /// private function to return the survey name
        /// </summary>
        public string GetSurveyName
        {
            get
            {
                // Returns the static PendingSurveyPath, which is empty after construction until
                // something assigns it.
                return PendingSurveyPath;
            }
        }

        /// <summary>
        /// get the path information for the selected site
        /// </summary>
        public string GetSitePath
        {
            get
            {
                // With no selection the result is empty. Example: a root node at level 0 also
                // gives empty, a site node gives its own Tag, and a survey node gives its parent
                // site's Tag.
                if (siteTree.SelectedNode != null)
                {
                    if (siteTree.SelectedNode.Level == 1)
                    {
                        // Assumes every site node carries a Tag; a null Tag here would throw a
                        // NullReferenceException rather than return empty.
                        return siteTree.SelectedNode.Tag.ToString();
                    }
                    else if (siteTree.SelectedNode.Level == 2)
                    {

                        // A survey node's parent is always its site at level 1, so the site path
                        // is taken from the parent's Tag.
                        TreeNode node = siteTree.SelectedNode.Parent;
                        return node.Tag.ToString();
                    }
                    else
                        return string.Empty;
                }
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// get the path information for the selected survey
        /// </summary>
        public string GetSurveyPath
        {
            get
            {
                // Only a survey node at level 2 yields a path; a site or root selection, or no
                // selection at all, returns empty so callers can tell that no survey is chosen.
                if (siteTree.SelectedNode != null)
                {
                    if (siteTree.SelectedNode.Level == 1)
                    {
                        return string.Empty;
                    }
                    else if (siteTree.SelectedNode.Level == 2)
                    {
                        return siteTree.SelectedNode.Tag.ToString();
                    }
                    else
                        return string.Empty;

                }
                else
                    return string.Empty;
            }
        }

        #endregion Public string properties returned for the clientname and site

        /// <summary>
        /// redraw the job tree when the timer elapses
        /// </summary>
        public void OnTimedEvent(object source, System.Timers.ElapsedEventArgs e)
        {
            // Forces the job tree to repaint; the timer is built with a 500 ms interval and left
            // disabled in the constructor, so this runs only once something enables it.
            siteTree.Invalidate();
        }

        /// <summary>
        /// update the job structure for the selected site or survey
        /// </summary>
        public void UpdateJobStructureSite(string FileName)
        {
            // A non-empty GetSitePath means a node at level 1 or 2 is selected, so SelectedNode is
            // not null in the checks below.
            if (GetSitePath != string.Empty)
            {
                if (siteTree.SelectedNode.Level == 1)
                {
                    // Passes the selected site node; the return stops the level 2 test from
                    // running for the same node.
                    RemoveSurveysFromXml(siteTree.SelectedNode, FileName);
                    return;
                }
                if (siteTree.SelectedNode.Level == 2)
                {
                    // Passes the selected survey node itself, not its parent site, to the same
                    // removal method.
                    RemoveSurveysFromXml(siteTree.SelectedNode, FileName);
                }
            }
        }

        /// <summary>
        /// Runs when the form loads: it gates the buttons, applies the language text, loads the job
        /// tree, backs up the job file, then restores the filter setting and the logo.
        /// </summary>
        private void SiteSelectLoad(object sender, EventArgs e)
        {
            // State 0 turns off all four navigation buttons, so nothing can go forward until a
            // selection moves the state on.
            SetNavigationState(0);
            SetDisplayLanguageText();
            KeyPreview = true;

            // The job file and its backup both sit under the product folder in MyDocuments and
            // differ only in the packed suffix.
            string jobFileName = caldeRex.MyDocumentsFolder + EmbeddedStrings.ReadPackedString(27) + Application.ProductName + EmbeddedStrings.ReadPackedString(36586);
            string jobBackupFileName = caldeRex.MyDocumentsFolder + EmbeddedStrings.ReadPackedString(27) + Application.ProductName + EmbeddedStrings.ReadPackedString(137245);

            // build the job structure until the tree can be loaded
            xmlUtilities.CreateJobStructure(BaseFolder);
            // Load does not go on until LoadSiteTree reports success; after each failure the job
            // structure under BaseFolder is built again and the load is retried.
            while (!LoadSiteTree(jobFileName))
            {
                xmlUtilities.CreateJobStructure(BaseFolder);
            }

            // keep a backup copy of the job file
            if (System.IO.File.Exists(jobBackupFileName))
            {
                // The backup is made only after LoadSiteTree has accepted the job file, so it
                // holds a copy that loaded.
                System.IO.File.Delete(jobBackupFileName);
            }
            System.IO.File.Copy(jobFileName, jobBackupFileName, true);

            // These two buttons are turned off again here, after the tree load, so loading the
            // tree leaves them off.
            addReportButton.Enabled = false;
            addSiteButton.Enabled = false;
            allRadio.Checked = true;
            allClientsCheck.Checked = true;
            // DropDownList makes the site box pick-only, so users can't type a site name that
            // isn't in the list.
            siteCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            // SiteOneButton is marked green and SiteTwoButton takes the toolbar button's colour,
            // which shows the first one as the current step.
            SiteOneButton.BackColor = Color.LightGreen;
            SiteTwoButton.BackColor = contextActionButton.BackColor;
            // Applied a second time, after the control states above have changed, so the labels
            // match the final layout.
            SetDisplayLanguageText();
            folderTextBox.Text = caldeRex.BaseFolder;
            contextActionButton.Visible = false;
            contextSeparator.Visible = false;

            // restore the filter setting
            caldeRex.FilterSetting = Convert.ToBoolean(configStore.ReadSetting(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(127897), bool.FalseString));
            filterCheckBox.Checked = caldeRex.FilterSetting;
            // The filter options can only be used while filtering is turned on, so they follow the
            // checkbox state.
            filterGroup.Enabled = caldeRex.FilterSetting;
            // Clearing the selection makes GetSitePath and GetSurveyPath return empty until the
            // user picks a node.
            siteTree.SelectedNode = null;

            // show the logo
            Image logo = Image.FromFile(Application.StartupPath + EmbeddedStrings.ReadPackedString(137294));
            // Image.FromFile keeps the file locked while the image is in use and throws if the
            // logo file is missing, which would end Load at this point.
            logoPictureBox.Image = logo;
            logoPictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
            logoPictureBox.BackColor = Color.Transparent;

            AppInfo info = new AppInfo();
            versionLabel.Text = EmbeddedStrings.ReadPackedString(137345) + info.Version + EmbeddedStrings.ReadPackedString(137372);
            // The version text is built from AppInfo but the label is hidden, so it is not shown
            // by default.
            versionLabel.Visible = false;
        }

        /// <summary>
        /// enable the navigation buttons for the given step
        /// </summary>
        private void SetNavigationState(int state)
        {
            // State 1 (client chosen) allows adding a site and cancelling, and state 2 (site
            // chosen) turns on all four. Any other value leaves the buttons as they are.
            switch (state)
            {
                case 0:
                    addSiteButton.Enabled = false;
                    addReportButton.Enabled = false;
                    cancelButton.Enabled = false;
                    finishButton.Enabled = false;
                    break;
                case 1:
                    addSiteButton.Enabled = true;
                    addReportButton.Enabled = false;
                    cancelButton.Enabled = true;
                    finishButton.Enabled = false;
                    break;
                case 2:
                    addSiteButton.Enabled = true;
                    addReportButton.Enabled = true;
                    cancelButton.Enabled = true;
                    finishButton.Enabled = true;
                    break;
            }
        }
    }
}
