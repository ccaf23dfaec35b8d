using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Windows.Forms.DataVisualization.Charting;

namespace Ralbevan
{
    public partial class SiteViewer : System.Windows.Forms.Form
    {
        private const float DefaultOffset = 0f;

        /// <summary>
        /// Equals pi / 180. Multiplying degrees by it gives radians, which System.Math trigonometry
        /// expects. For example, 90 degrees times this value gives about 1.5708 radians.
        /// </summary>
        private const double DegreesToRadians = 0.017453292519943295;

        private const int FieldCount = 7;

        private int unitMode;

        private XmlDocument siteDocument;

        private XmlDocument layoutXml;

        private double scaleX;

        private double scaleY;

        private double lowerTemperature;

        private double upperTemperature;

        private double hotspotUpper;

        private double hotspotLower;

        private double verticalScale;

        private double autoRate;

        private double firstTemperature;

        private double tiltAngle;

        private double elevationAngle;

        private double azimuthAngle;

        /// <summary>
        /// Meant to be read together with mouseDownPoint and lastMousePoint. Clear it whenever the
        /// mouse is released so that a later move does not act as a drag.
        /// </summary>
        private bool isMouseDown;

        /// <summary>
        /// Because this list is a public field, other classes can replace or change it without this
        /// form being notified.
        /// </summary>
        public List<GraphParameter> currentList;

        private List<Profile> profiles;

        private string baseText;

        private Color selectedPointColor;

        private Color itemColor;

        private Color penColor;

        private int selectedX;

        private int selectedY;

        private Annotation pointAnnotation;

        private string selectedClassId;

        private string coreStatus;

        /// <summary>
        /// Holds the result of a chart hit test. It describes the chart as it was when the test
        /// ran, so it can refer to points that no longer exist after the series is rebuilt.
        /// </summary>
        private System.Windows.Forms.DataVisualization.Charting.HitTestResult hitTestResult;

        private XmlNodeList selectedNodes;

        private string storagePath;

        private string sampleHost;

        private string sampleTitle;

        private string sampleStartIndex;

        private string pointCount;

        private string dataPointCount;

        private string sampleDescription;

        private string tempText;

        private string lockEntry;

        private string temperatureUnit;

        private string remoteState;

        private string hotspotKey;

        private string emissivityText;

        private string xmlFilePath;

        private string comparisonSerial;

        private string selectedRelation;

        private string backupHeader;

        private string unitText;

        private string childSerial;

        private string parentRelation;

        private string conventionText;

        private string markerText;

        private string angleCodeValue;

        private string backupHeader2;

        private string subSitePointCount;

        private List<ReportProcess.ReportObservation> observations;

        private XMLutilities xmlUtilities;

        private ChartArea chartArea;

        private Legend chartLegend;

        private Series scatterSeries;

        private System.Windows.Forms.Panel drawingPanel;

        private XmlDocument reloadDocument;

        private string globalText;

        private int targetSampleIndex;

        private int childIndex;

        private bool convertOnEdit;

        private string lastPhotoCode;

        private string sampleTemplate;

        private string imageFileKey;

        private string photoCategory;

        private string photoIdPrefix;

        private bool isIncluded;

        private double historyMax;

        private bool useDynamicArea;

        private string derivedReport;

        private int clickedChildIndex;

        private string videoConnection;

        private string ratingText;

        private int commandTokenCount;

        private double sampleLongitude;

        private int seriesInfoCount;

        private string defaultTitle;

        private bool hasUnsavedChanges;

        private string lastDescription;

        private static string xmlRootText;

        /// <summary>
        /// Word.Document and Word.ApplicationClass are COM objects from Word Interop. The Word
        /// process keeps running until the application object is told to quit, even after these
        /// fields are dropped.
        /// </summary>
        private Word.Document wordDocument;

        private Word.ApplicationClass wordApplication;

        private bool settingsVisited;

        private SiteSelect siteSelector;

        private MainForm picturePanel;

        private string columnSummary;

        private string cellSignalCode;

        private int editChildIndex;

        private string cellBackgroundCode;

        private string cachedText26;

        private string cachedText27;

        private string cachedText45;

        private string editSchemaName;

        private string selectedPeriod;

        private string keyFragment;

        private string selectedChild;

        private string chassisName;

        private string hourText;

        private string defaultChoice;

        private string spacingText;

        private string promptText;

        private string trackTag;

        private string defaultTabTitle;

        private string databaseName;

        private string sitePathValue;

        private string xmlInstructionText;

        private string categoryCheck;

        private string photoFolder;

        private string deviceName;

        private string caption;

        private string databaseKey;

        private string reportVariable1;

        private bool thresholdReached;

        private string siteSerial;

        private System.Drawing.Size dialogSize;

        private System.Drawing.Size zoomSize;

        private System.Drawing.Size titleFontSize;

        private System.Drawing.Size timeFontSize;

        private string reportVariable2;

        private string reportVariable3;

        private string reportVariable4;

        private string reportVariable5;

        private string checkBoxValue;

        private string refreshState;

        private string targetIpSuffix;

        private Support.SewerCodeTranslator codeTranslator;

        /// <summary>
        /// This grid is two-dimensional, so each access needs both indices to stay within the
        /// dimensions it was created with.
        /// </summary>
        private XMLutilities.RDXMLElement[,] elementGrid;

        private List<XMLutilities.RDXMLElement> siteElements;

        private List<string> tagList;

        private Sewer sewer;

        private SiteViewer.ViewState displayMode;

        private Support.VideoPlayer grabber;

        private int loopIndex;

        private List<Sewer.SewerCode> sewerCodes2;

        private List<SiteSelect.Customer> customers;

        private string descriptor;

        private string portName;

        private string sitePath;

        private string currentFile;

        private SiteViewer.PanState metadataState;

        private double currentPosition;

        private double fadeOutDuration;

        private System.Drawing.Point mouseDownPoint;

        private System.Drawing.Point clipSpacing;

        private System.Drawing.Point lastMousePoint;

        private System.Drawing.Point editPoint;

        private System.Drawing.Point panOffset;

        private System.Drawing.Point drawingOrigin;

        private System.Drawing.Point scrollPoint;

        private bool isDirty;

        private CaldeRex ObservationSettings;

        private Support.SettingsManager configStore;

        /// <summary>
        /// Because this list is a public field, it can be null or replaced from outside, so check
        /// it before reading.
        /// </summary>
        public List<SiteViewer.SiteSurvey> SurveyList;

        private string reportPrefix;

        private string cachedText50;

        private string trackCode;

        private string cachedText46;

        private string cachedText47;

        private string cachedText55;

        private MelvoLin.Utilities utilities;

        /// <summary>
        /// Any code that runs on this thread must not touch the form's controls directly. Windows
        /// Forms controls may only be used from the thread that created them, so such calls have to
        /// be marshalled back with Invoke or BeginInvoke.
        /// </summary>
        private System.Threading.Thread workerThread;

        /// <summary>
        /// A ManualResetEvent stays signalled after Set until Reset is called. Reset stopEvent and
        /// finishedEvent before starting a new worker, or a waiter will return at once.
        /// </summary>
        private System.Threading.ManualResetEvent stopEvent;

        private System.Threading.ManualResetEvent finishedEvent;

        public SiteViewer.WaitThreadFinished mWaitThreadFinished;

        private WaitThreadForm waitForm;

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Panel videoPanel;

        private System.Windows.Forms.StatusStrip statusBar;

        private System.Windows.Forms.ToolStripStatusLabel frameLabel;

        private System.Windows.Forms.ToolStripStatusLabel durationLabel2;

        private System.Windows.Forms.ToolStripStatusLabel elapsedLabel;

        private System.Windows.Forms.ToolStripStatusLabel statusLabel;

        private System.Windows.Forms.OpenFileDialog dataFileDialog;

        private System.Windows.Forms.DataGridView observationGrid2;

        private System.Windows.Forms.Button calibrateButton;

        private System.Windows.Forms.Button closeButton2;

        private System.Windows.Forms.Button rateUpButton;

        private System.Windows.Forms.Button previewButton;

        private System.Windows.Forms.Button pauseButton;

        private System.Windows.Forms.Button exportButton2;

        private System.Windows.Forms.ComboBox deviceComboBox;

        private System.Windows.Forms.Button saveButton;

        private System.Windows.Forms.Button browseButton;

        private System.Windows.Forms.TabControl mainTabControl;

        private System.Windows.Forms.TabPage mainTabPage1;

        private System.Windows.Forms.TabPage mainTabPage2;

        private System.Windows.Forms.ToolStrip mainToolStrip;

        private System.Windows.Forms.ToolStripButton openButton;

        private System.Windows.Forms.ToolStripButton newButton;

        private System.Windows.Forms.ToolStripSeparator mainSeparator1;

        private System.Windows.Forms.ToolStripSeparator mainSeparator2;

        private ToolStripButton saveToolButton;

        private System.Windows.Forms.ToolStripSeparator mainSeparator3;

        private System.Windows.Forms.Panel transportGroup;

        private System.Windows.Forms.ListBox fileListBox;

        private System.Windows.Forms.ToolStrip secondaryToolStrip;

        private ToolStripButton addToolButton;

        private System.Windows.Forms.ToolStripSeparator exportSeparator;

        private System.Windows.Forms.ToolStripButton removeToolButton;

        private System.Windows.Forms.ToolStripSeparator secondarySeparator4;

        private System.Windows.Forms.ToolStripButton refreshToolButton;

        private System.Windows.Forms.ToolStripSeparator secondarySeparator2;

        private System.Windows.Forms.TabControl tabControl;

        private System.Windows.Forms.TabPage viewTabPage;

        private System.Windows.Forms.Panel viewPanel;

        private System.Windows.Forms.Panel imagePanel;

        private System.Windows.Forms.PictureBox pictureBox;

        private System.Windows.Forms.Panel captionPanel;

        private System.Windows.Forms.Label definitionCaption;

        private ToolStripButton printToolButton;

        private System.Windows.Forms.Button applyButton;

        private System.Windows.Forms.Panel treePanel;

        private System.Windows.Forms.ToolStrip viewToolStrip;

        private System.Windows.Forms.TabPage summaryTabPage;

        private System.Windows.Forms.TabPage detailTabPage;

        private System.Windows.Forms.ToolStripLabel valueLabel;

        private ToolStripComboBox valueTextBox;

        private System.Windows.Forms.ToolStripSeparator secondarySeparator3;

        private System.Windows.Forms.ToolStripLabel summaryLabel;

        private System.Windows.Forms.ToolStripComboBox summaryListBox;

        private System.Windows.Forms.ToolStripSeparator secondarySeparator1;

        private System.Windows.Forms.ToolStripDropDownButton moreSplitButton;

        private System.Windows.Forms.ToolStripMenuItem linkMenuItem;

        private System.Windows.Forms.ToolStripMenuItem copyMenuItem;

        private System.Windows.Forms.ToolStripMenuItem generateMenuItem;

        private System.Windows.Forms.ToolStripButton forwardButton;

        private System.Windows.Forms.ToolStripSeparator toolSeparator1;

        private System.Windows.Forms.ToolStripButton chartButton;

        private System.Windows.Forms.ToolStripSeparator toolSeparator2;

        private System.Windows.Forms.ToolStripSeparator toolSeparator3;

        private System.Windows.Forms.ToolStripSeparator toolSeparator4;

        private System.Windows.Forms.ToolStripLabel descriptionBox;

        private System.Windows.Forms.ToolStripSeparator toolSeparator5;

        private System.Windows.Forms.Panel contentPanel;

        private System.Windows.Forms.ToolStrip actionToolStrip;

        private System.Windows.Forms.ToolStripButton notifyButton;

        private System.Windows.Forms.ToolStripSeparator actionSeparator1;

        private System.Windows.Forms.ToolStripButton analyzeButton;

        private System.Windows.Forms.ToolStripSeparator actionSeparator2;

        private System.Windows.Forms.ToolStripButton lowLevelButton;

        private System.Windows.Forms.ToolStripSeparator actionSeparator3;

        private System.Windows.Forms.ToolStripButton compareButton;

        private System.Windows.Forms.ToolStripSeparator actionSeparator4;

        private System.Windows.Forms.ToolStripButton highTempButton;

        private System.Windows.Forms.ToolStripSeparator actionSeparator5;

        private System.Windows.Forms.DataGridView surveyGrid2;

        private System.Windows.Forms.Label headerLabel;

        private System.Windows.Forms.Panel gridPanel;

        private System.Windows.Forms.TabPage layoutTabPage;

        private System.Windows.Forms.GroupBox startGroup;

        private System.Windows.Forms.RadioButton startRadio1;

        private System.Windows.Forms.RadioButton startRadio2;

        private System.Windows.Forms.GroupBox simGroup;

        private System.Windows.Forms.RadioButton simRadio1;

        private System.Windows.Forms.RadioButton simRadio2;

        private System.Windows.Forms.Button classifyButton;
        
        private System.Windows.Forms.GroupBox viewGroup;

        private System.Windows.Forms.RadioButton viewRadio1;

        private System.Windows.Forms.RadioButton viewRadio2;

        private System.Windows.Forms.ContextMenuStrip gridContextMenu;

        private System.Windows.Forms.ToolStripMenuItem playMenuItem;

        private System.Windows.Forms.ToolStripTextBox actionTextBox;

        private System.Windows.Forms.ToolStripMenuItem resetMenuItem;

        private System.Windows.Forms.ToolStripMenuItem deleteMenuItem;

        private System.Windows.Forms.ToolStripMenuItem testMenuItem;

        private System.Windows.Forms.ToolStripTextBox incompleteTextBox;

        private System.Windows.Forms.ToolStripMenuItem renameMenuItem;

        private System.Windows.Forms.ToolStripTextBox angleTextBox;

        private System.Windows.Forms.TrackBar valueNumeric;

        private System.Windows.Forms.Timer refreshTimer;

        private OpenFileDialog openFileDialog;

        private System.Windows.Forms.HelpProvider helpProvider;

        private System.Windows.Forms.ToolTip toolTip;

        private System.Windows.Forms.GroupBox displayGroup;
        
        private System.Windows.Forms.DataVisualization.Charting.Chart chart;

        private System.Windows.Forms.GroupBox chartGroup;
        
        private System.Windows.Forms.RadioButton chartRadio1;
        
        private System.Windows.Forms.RadioButton chartRadio2;
        
        private System.Windows.Forms.RadioButton chartRadio3;
        
        private System.Windows.Forms.RadioButton chartRadio4;

        private System.Windows.Forms.ToolStripMenuItem exportMenuItem;

        private ToolStripTextBox filterTextBox;
    
        private Panel bottomPanel;

        private System.Windows.Forms.ToolStrip bottomToolStrip;
        
        private ToolStripButton bottomButton;

        private ToolStripSeparator bottomSeparator1;
        
        private ToolStripButton exportCheckButton;
        
        private ToolStripSeparator bottomSeparator2;
        
        private ToolStripButton attachButton;

        private System.Windows.Forms.Panel rightPanel;

        private ToolStripButton pathButton;
        
        private ToolStripSeparator bottomSeparator3;
        
        private ToolStripButton lockButton;

        private System.DirectoryServices.DirectorySearcher directorySearcher;

        private ToolStripSeparator bottomSeparator4;

        private ToolStripSeparator bottomSeparator5;
        
        private System.Windows.Forms.Panel gridContainer;

        private ToolStrip gridToolStrip;

        private ToolStripButton gridButton;

        private ToolStripSeparator gridSeparator;

        private System.Windows.Forms.DataGridView surveyGrid;

        private System.Windows.Forms.DataGridViewButtonColumn buttonColumn1;

        private System.Windows.Forms.DataGridViewButtonColumn buttonColumn2;

        private System.Windows.Forms.DataGridViewButtonColumn buttonColumn3;
        
        private System.Windows.Forms.DataGridViewButtonColumn buttonColumn4;

        private System.Windows.Forms.DataGridViewButtonColumn buttonColumn5;
        
        private System.Windows.Forms.DataGridViewButtonColumn buttonColumn6;
        
        private System.Windows.Forms.DataGridViewButtonColumn buttonColumn7;
        private System.Windows.Forms.DataGridViewCheckBoxColumn checkColumn1;
 
        private System.Windows.Forms.GroupBox manualGroup;
        private ComboBox manualComboBox;
        private CheckBox manualCheckBox1;
        private CheckBox manualCheckBox2;
        
        private DataGridView manualGrid;

        private Button manualButton;
        
        private TextBox manualTextBox;
        private System.Windows.Forms.DataGridViewButtonColumn buttonColumn8;
        private System.Windows.Forms.DataGridViewButtonColumn buttonColumn9;
        private System.Windows.Forms.DataGridViewButtonColumn buttonColumn10;
        private System.Windows.Forms.DataGridViewButtonColumn buttonColumn11;
        private System.Windows.Forms.DataGridViewButtonColumn buttonColumn12;
        private System.Windows.Forms.DataGridViewButtonColumn buttonColumn13;
        private System.Windows.Forms.DataGridViewButtonColumn buttonColumn14;
        private System.Windows.Forms.DataGridViewCheckBoxColumn checkColumn2;

        private Label prefixLabel;
        private ToolStripLabel statusToolLabel1;
        private ToolStripLabel statusToolLabel2;
        private System.Windows.Forms.DataGridViewTextBoxColumn textColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn textColumn2;
        private System.Windows.Forms.DataGridViewCheckBoxColumn checkColumn3;
        private System.Windows.Forms.DataGridViewTextBoxColumn textColumn3;
        private System.Windows.Forms.DataGridViewTextBoxColumn textColumn4;
        private System.Windows.Forms.DataGridViewTextBoxColumn codeColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn textColumn5;
        private System.Windows.Forms.DataGridViewTextBoxColumn textColumn6;
        private System.Windows.Forms.DataGridViewTextBoxColumn textColumn7;
        private System.Windows.Forms.DataGridViewTextBoxColumn textColumn8;
        private System.Windows.Forms.DataGridViewTextBoxColumn textColumn9;
        private System.Windows.Forms.DataGridViewCheckBoxColumn checkColumn4;
    }
}
