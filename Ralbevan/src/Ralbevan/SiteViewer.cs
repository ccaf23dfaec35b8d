/*
 * Holds the state of the SiteViewer Windows Forms window. It keeps three XmlDocument fields and an
 * XmlNodeList for XML data, plus a Chart with a ChartArea, Legend, Series and Annotation. A block
 * of double fields holds scale, bound, step and offset values, and a set of Point and Size fields
 * records mouse and layout positions. A worker Thread is paired with two ManualResetEvent signals,
 * next to the form's grids, tool strips, tabs, dialogs and radio groups. Only the three constants
 * carry initial values, so every other field starts at its type's default: null for references,
 * false for bools and zero for numbers, Points and Sizes.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Windows.Forms.DataVisualization.Charting;

namespace Ralbevan
{
    public partial class SiteViewer : System.Windows.Forms.Form
    {
        /// <summary>
        /// A float constant of zero; being const, its value is built into each place that reads it
        /// when the code is compiled.
        /// </summary>
        private const float DefaultOffset = 0f;

        /// <summary>
        /// Equals pi divided by 180, so multiplying an angle in degrees by it gives radians, the
        /// unit Math.Sin and Math.Cos expect; for example 90 * DegreesToRadians is about 1.5708,
        /// half of pi, and 180 * DegreesToRadians is about 3.14159.
        /// </summary>
        private const double DegreesToRadians = 0.017453292519943295;

        private const int FieldCount = 7;

        private int ViewMode;

        /// <summary>
        /// An XmlDocument keeps the whole parsed tree in memory, so changes made through it affect
        /// only that copy until it is saved.
        /// </summary>
        private XmlDocument SitesXml;

        private XmlDocument configDocument;

        /// <summary>
        /// Starts at 0.0 until assigned; a double division by zero gives Infinity, or NaN for 0.0 /
        /// 0.0, instead of throwing, so a missing assignment appears as odd numbers rather than an
        /// exception.
        /// </summary>
        private double ScaleX;

        private double ScaleY;

        private double MinValue;

        private double LowerBound;

        private double MaxValue;

        private double UpperBound;

        private double StepSize;

        private double Tolerance;

        private double Threshold;

        private double Ratio;

        private double OffsetX;

        private double OffsetY;

        /// <summary>
        /// Meant to be read together with MouseStart and MouseEnd. Clear it whenever the
        /// mouse is released so that a later move does not act as a drag.
        /// </summary>
        private bool IsDragging;

        /// <summary>
        /// A public field, so any code holding the form can replace the list itself and not only
        /// its contents; a reference taken earlier then still points at the old list.
        /// </summary>
        public List<GraphParameter> currentList;

        private List<Profile> ProfileList;

        private string baseText;

        private Color HighlightColor;

        private Color FillColor;

        private Color LineColor;

        private int RowHeight;

        private int ColumnWidth;

        /// <summary>
        /// Annotation is the abstract base of the chart's annotation kinds, so this field can hold
        /// a TextAnnotation, LineAnnotation or other subclass, and it shows on the chart only while
        /// it is in chart.Annotations.
        /// </summary>
        private Annotation ChartNote;

        private string selectedClassId;

        private string coreStatus;

        /// <summary>
        /// A HitTestResult describes the chart element found at a point, through members such as
        /// ChartElementType, Series and PointIndex.
        /// </summary>
        private System.Windows.Forms.DataVisualization.Charting.HitTestResult LastHitResult;

        /// <summary>
        /// An XmlNodeList taken from a document stays valid only while that document is unchanged;
        /// editing the document while looping over the list can change what the loop sees.
        /// </summary>
        private XmlNodeList NodeList;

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

        /// <summary>
        /// A Series draws in the ChartArea whose Name matches its ChartArea property, and only once
        /// the area is in chart.ChartAreas.
        /// </summary>
        private ChartArea MainChartArea;

        private Legend ChartLegend;

        /// <summary>
        /// A Series appears only after it is added to chart.Series, and every Series in one Chart
        /// needs a distinct Name.
        /// </summary>
        private Series DataSeries;

        private System.Windows.Forms.Panel ChartHost;

        private XmlDocument SurveyXml;

        private string globalText;

        /// <summary>
        /// Starts at 0, which is also the index of the first row, so a zero here does not by itself
        /// show that a row was picked.
        /// </summary>
        private int SelectedRow;

        private int ProcessedCount;

        private bool IsReviewed;

        private string lastPhotoCode;

        private string sampleTemplate;

        private string imageFileKey;

        private string photoCategory;

        private string photoIdPrefix;

        private bool IsLoaded;

        private double DefaultMinX;

        private bool IsFirstZoom;

        private string derivedReport;

        private int SewerCount;

        private string videoConnection;

        private string ratingText;

        private int PageCount;

        private double AverageDepth;

        private int TotalItems;

        private string defaultTitle;

        private bool IsBusy;

        private string lastDescription;

        /// <summary>
        /// Static, so one value is shared by every SiteViewer instance, unlike the instance fields
        /// around it.
        /// </summary>
        private static string xmlRootText;

        private Word.Document WordDocument;

        private Word.ApplicationClass WordApplication;

        private bool IsExporting;

        private SiteSelect SiteSelector;

        private MainForm MainWindow;

        private string columnSummary;

        private string cellSignalCode;

        private int ZoomLevel;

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

        private bool IsAnnotating;

        private string siteSerial;

        /// <summary>
        /// Size is a value type, so assigning PanelSize to a variable copies Width and Height;
        /// changing that copy leaves the field unchanged.
        /// </summary>
        private System.Drawing.Size PanelSize;

        private System.Drawing.Size GridSize;

        private System.Drawing.Size ButtonSize;

        private System.Drawing.Size IconSize;

        private string reportVariable2;

        private string reportVariable3;

        private string reportVariable4;

        private string reportVariable5;

        private string checkBoxValue;

        private string refreshState;

        private string targetIpSuffix;

        private Support.SewerCodeTranslator DefectCodeLookup;

        /// <summary>
        /// A rectangular two-dimensional array indexed as [row, column]; GetLength(0) and
        /// GetLength(1) give its two sizes, and an index outside them throws
        /// IndexOutOfRangeException. It is null until an array is assigned.
        /// </summary>
        private XMLutilities.RDXMLElement[,] ElementGrid;

        private List<XMLutilities.RDXMLElement> ElementList;

        private List<string> Labels;

        private Sewer SewerSource;

        private SiteViewer.ViewState ViewStateValue;

        private Support.VideoPlayer CatalogSource;

        private int RetryCount;

        private List<Sewer.SewerCode> sewerCodes;

        private List<SiteSelect.Customer> CustomerList;

        private string descriptor;

        private string portName;

        private string sitePath;

        private string currentFile;

        private SiteViewer.PanState metadataState;

        private double currentPosition;

        private double MaxOffset;

        /// <summary>
        /// Point is a value type, so reading MouseStart into a local copies X and Y; writing to
        /// that local does not move the stored point, and the field must be assigned back.
        /// </summary>
        private System.Drawing.Point MouseStart;

        private System.Drawing.Point AnchorPoint;

        private System.Drawing.Point MouseEnd;

        private System.Drawing.Point CursorPoint;

        private System.Drawing.Point OffsetPoint;

        private System.Drawing.Point OriginPoint;

        private System.Drawing.Point LabelPoint;

        private bool IsDirty;

        private CaldeRex caldeRex;

        private Support.SettingsManager Translator;

        /// <summary>
        /// Public like currentList, so outside code can swap the whole list; List&lt;T&gt; has no
        /// locking of its own, so a read and a write from two threads at once are not coordinated.
        /// </summary>
        public List<SiteViewer.SiteSurvey> SurveyList;

        private string reportPrefix;

        private string cachedText50;

        private string trackCode;

        private string cachedText46;

        private string cachedText47;

        private string cachedText55;

        private MelvoLin.Utilities UtilityHelper;

        /// <summary>
        /// Windows Forms controls may only be touched from the thread that created them, so code
        /// running on this thread must reach the form's controls through Invoke or BeginInvoke.
        /// </summary>
        private System.Threading.Thread WorkerThread;

        /// <summary>
        /// A ManualResetEvent stays signalled after Set until Reset is called. Reset StopSignal and
        /// DoneSignal before starting a new worker, or a waiter will return at once.
        /// </summary>
        private System.Threading.ManualResetEvent StopSignal;

        /// <summary>
        /// WaitOne blocks the calling thread until Set is called; calling it on the UI thread while
        /// the worker is inside Invoke leaves each waiting on the other, because Invoke needs the
        /// UI thread free.
        /// </summary>
        private System.Threading.ManualResetEvent DoneSignal;

        public SiteViewer.WaitThreadFinished mWaitThreadFinished;

        private WaitThreadForm WaitDialog;

        /// <summary>
        /// Components added to an IContainer are disposed when the container itself is disposed.
        /// </summary>
        private System.ComponentModel.IContainer Components;

        private System.Windows.Forms.Panel previewPanel;

        private System.Windows.Forms.StatusStrip StatusBar;

        private System.Windows.Forms.ToolStripStatusLabel StatusLabelLeft;

        private System.Windows.Forms.ToolStripStatusLabel StatusLabelCenter;

        private System.Windows.Forms.ToolStripStatusLabel StatusLabelRight;

        private System.Windows.Forms.ToolStripStatusLabel statusLabel;

        /// <summary>
        /// ShowDialog returns DialogResult.OK only when the user picks a file; after any other
        /// result FileName should not be taken as a new choice. openFileDialog is a second
        /// OpenFileDialog with its own settings and FileName.
        /// </summary>
        private System.Windows.Forms.OpenFileDialog dataFileDialog;

        private System.Windows.Forms.DataGridView observationGrid;

        private System.Windows.Forms.Button ExportButton;

        private System.Windows.Forms.Button ImportButton;

        private System.Windows.Forms.Button SaveButton;

        private System.Windows.Forms.Button CloseButton;

        private System.Windows.Forms.Button RefreshButton;

        private System.Windows.Forms.Button PrintButton;

        private System.Windows.Forms.ComboBox ProfileCombo;

        private System.Windows.Forms.Button ZoomInButton;

        private System.Windows.Forms.Button ZoomOutButton;

        private System.Windows.Forms.TabControl mainTabs;

        private System.Windows.Forms.TabPage ChartTab;

        private System.Windows.Forms.TabPage MapTab;

        private System.Windows.Forms.ToolStrip mainToolStrip;

        private System.Windows.Forms.ToolStripButton OpenButton;

        private System.Windows.Forms.ToolStripButton NewButton;

        private System.Windows.Forms.ToolStripSeparator mainSeparator1;

        private System.Windows.Forms.ToolStripSeparator mainSeparator2;

        private ToolStripButton UndoButton;

        private System.Windows.Forms.ToolStripSeparator mainSeparator3;

        private System.Windows.Forms.Panel transportGroup;

        private System.Windows.Forms.ListBox SiteListBox;

        private System.Windows.Forms.ToolStrip secondaryToolStrip;

        private ToolStripButton PasteButton;

        private System.Windows.Forms.ToolStripSeparator exportSeparator;

        private System.Windows.Forms.ToolStripButton DeleteButton;

        private System.Windows.Forms.ToolStripSeparator secondarySeparator4;

        private System.Windows.Forms.ToolStripButton RedoButton;

        private System.Windows.Forms.ToolStripSeparator secondarySeparator2;

        private System.Windows.Forms.TabControl DetailTabs;

        private System.Windows.Forms.TabPage viewTabPage;

        private System.Windows.Forms.Panel DetailPanel;

        private System.Windows.Forms.Panel SidePanel;

        private System.Windows.Forms.PictureBox LogoBox;

        private System.Windows.Forms.Panel FooterPanel;

        private System.Windows.Forms.Label InfoLabel;

        private ToolStripButton PrintToolButton;

        private System.Windows.Forms.Button ApplyButton;

        private System.Windows.Forms.Panel treePanel;

        private System.Windows.Forms.ToolStrip viewToolStrip;

        private System.Windows.Forms.TabPage summaryTabPage;

        private System.Windows.Forms.TabPage detailTabPage;

        private System.Windows.Forms.ToolStripLabel FilterLabel;

        /// <summary>
        /// SelectedIndex is -1 while no item is selected, so reading SelectedItem then gives null.
        /// </summary>
        private ToolStripComboBox FilterCombo;

        private System.Windows.Forms.ToolStripSeparator secondarySeparator3;

        private System.Windows.Forms.ToolStripLabel SortLabel;

        private System.Windows.Forms.ToolStripComboBox SortCombo;

        private System.Windows.Forms.ToolStripSeparator secondarySeparator1;

        private System.Windows.Forms.ToolStripDropDownButton MoreMenuButton;

        private System.Windows.Forms.ToolStripMenuItem ExportMenuItem;

        private System.Windows.Forms.ToolStripMenuItem PrintMenuItem;

        private System.Windows.Forms.ToolStripMenuItem CloseMenuItem;

        private System.Windows.Forms.ToolStripButton CutButton;

        private System.Windows.Forms.ToolStripSeparator toolSeparator1;

        private System.Windows.Forms.ToolStripButton CopyButton;

        private System.Windows.Forms.ToolStripSeparator toolSeparator2;

        private System.Windows.Forms.ToolStripSeparator toolSeparator3;

        private System.Windows.Forms.ToolStripSeparator toolSeparator4;

        private System.Windows.Forms.ToolStripLabel descriptionBox;

        private System.Windows.Forms.ToolStripSeparator toolSeparator5;

        private System.Windows.Forms.Panel ListPanel;

        private System.Windows.Forms.ToolStrip actionToolStrip;

        private System.Windows.Forms.ToolStripButton FirstToolButton;

        private System.Windows.Forms.ToolStripSeparator actionSeparator1;

        private System.Windows.Forms.ToolStripButton SecondToolButton;

        private System.Windows.Forms.ToolStripSeparator actionSeparator2;

        private System.Windows.Forms.ToolStripButton ThirdToolButton;

        private System.Windows.Forms.ToolStripSeparator actionSeparator3;

        private System.Windows.Forms.ToolStripButton ExportToolButton;

        private System.Windows.Forms.ToolStripSeparator actionSeparator4;

        private System.Windows.Forms.ToolStripButton highTempButton;

        private System.Windows.Forms.ToolStripSeparator actionSeparator5;

        private System.Windows.Forms.DataGridView DetailGrid;

        private System.Windows.Forms.Label ProgressLabel;

        private System.Windows.Forms.Panel GridPanel;

        private System.Windows.Forms.TabPage ReportTab;

        private System.Windows.Forms.GroupBox SortGroup;

        private System.Windows.Forms.RadioButton SortRadioAsc;

        private System.Windows.Forms.RadioButton SortRadioDesc;

        private System.Windows.Forms.GroupBox ScaleGroup;

        private System.Windows.Forms.RadioButton ScaleRadioOne;

        private System.Windows.Forms.RadioButton ScaleRadioTwo;

        /// <summary>
        /// Form already has a bool HelpButton property; the new modifier hides it inside this
        /// class, so HelpButton here means this Button, and the form's title-bar help button
        /// setting can only be reached as base.HelpButton.
        /// </summary>
        private new System.Windows.Forms.Button HelpButton;
        
        private System.Windows.Forms.GroupBox ViewGroup;

        private System.Windows.Forms.RadioButton ViewRadioOne;

        private System.Windows.Forms.RadioButton ViewRadioTwo;

        private System.Windows.Forms.ContextMenuStrip RowContextMenu;

        private System.Windows.Forms.ToolStripMenuItem EditMenuItem;

        private System.Windows.Forms.ToolStripTextBox SearchBox;

        private System.Windows.Forms.ToolStripMenuItem DuplicateMenuItem;

        private System.Windows.Forms.ToolStripMenuItem RenameMenuItem;

        private System.Windows.Forms.ToolStripMenuItem HelpMenuItem;

        private System.Windows.Forms.ToolStripTextBox RenameBox;

        private System.Windows.Forms.ToolStripMenuItem RemoveMenuItem;

        private System.Windows.Forms.ToolStripTextBox HelpBox;

        /// <summary>
        /// Setting Value outside the Minimum to Maximum range throws ArgumentOutOfRangeException,
        /// and ValueChanged fires for changes made in code as well as by the user.
        /// </summary>
        private System.Windows.Forms.TrackBar ZoomTrack;

        /// <summary>
        /// A Windows Forms Timer raises Tick on the UI thread, so its handler can use controls
        /// directly, but a slow handler freezes the form until it returns.
        /// </summary>
        private System.Windows.Forms.Timer RefreshTimer;

        private OpenFileDialog openFileDialog;

        private System.Windows.Forms.HelpProvider helpProvider;

        private System.Windows.Forms.ToolTip TipProvider;

        private System.Windows.Forms.GroupBox OptionsGroup;
        
        private System.Windows.Forms.DataVisualization.Charting.Chart chart;

        /// <summary>
        /// Radio buttons placed in the same container form one group, so checking
        /// FilterRadioPending, FilterRadioClosed, FilterRadioAll or FilterRadioOpen unchecks the
        /// others when AutoCheck is on.
        /// </summary>
        private System.Windows.Forms.GroupBox FilterGroup;
        
        private System.Windows.Forms.RadioButton FilterRadioPending;
        
        private System.Windows.Forms.RadioButton FilterRadioClosed;
        
        private System.Windows.Forms.RadioButton FilterRadioAll;
        
        private System.Windows.Forms.RadioButton FilterRadioOpen;

        private System.Windows.Forms.ToolStripMenuItem ShowMenuItem;

        private ToolStripTextBox FilterBox;
    
        private Panel bottomPanel;

        private System.Windows.Forms.ToolStrip bottomToolStrip;
        
        private ToolStripButton BottomButton;

        private ToolStripSeparator bottomSeparator1;
        
        private ToolStripButton exportCheckButton;
        
        private ToolStripSeparator bottomSeparator2;
        
        private ToolStripButton attachButton;

        private System.Windows.Forms.Panel rightPanel;

        private ToolStripButton pathButton;
        
        private ToolStripSeparator bottomSeparator3;
        
        private ToolStripButton lockButton;

        /// <summary>
        /// DirectorySearcher implements IDisposable, and the SearchResultCollection returned by
        /// FindAll holds unmanaged resources until it is disposed.
        /// </summary>
        private System.DirectoryServices.DirectorySearcher directorySearcher;

        private ToolStripSeparator bottomSeparator4;

        private ToolStripSeparator bottomSeparator5;
        
        private System.Windows.Forms.Panel gridContainer;

        private ToolStrip ToolPanel;

        private ToolStripButton editButton;

        private ToolStripSeparator gridSeparator;

        private System.Windows.Forms.DataGridView surveyGrid;

        /// <summary>
        /// Clicks on a button column raise the grid's CellClick and CellContentClick events rather
        /// than a button Click; handlers tell columns apart by e.ColumnIndex, and e.RowIndex is -1
        /// when the header is clicked.
        /// </summary>
        private System.Windows.Forms.DataGridViewButtonColumn buttonColumn1;

        private System.Windows.Forms.DataGridViewButtonColumn buttonColumn2;

        private System.Windows.Forms.DataGridViewButtonColumn buttonColumn3;
        
        private System.Windows.Forms.DataGridViewButtonColumn buttonColumn4;

        private System.Windows.Forms.DataGridViewButtonColumn buttonColumn5;
        
        private System.Windows.Forms.DataGridViewButtonColumn buttonColumn6;
        
        private System.Windows.Forms.DataGridViewButtonColumn buttonColumn7;
        /// <summary>
        /// A check box cell commits its new value only when it leaves edit mode, so
        /// CellValueChanged fires late unless CommitEdit is called from
        /// CurrentCellDirtyStateChanged.
        /// </summary>
        private System.Windows.Forms.DataGridViewCheckBoxColumn checkColumn1;
 
        private System.Windows.Forms.GroupBox ChartGroup;
        private ComboBox OptionsCombo;
        private CheckBox OptionOneCheck;
        /// <summary>
        /// CheckedChanged fires whenever Checked changes, including when it is set from code, not
        /// only on a user click.
        /// </summary>
        private CheckBox AnnotateModeBox;
        
        private DataGridView ResultGrid;

        private Button ResultButton;
        
        private TextBox labelTextBox;
        /// <summary>
        /// buttonColumn8 through buttonColumn14 are seven more button columns and follow the same
        /// click rules as buttonColumn1 through buttonColumn7.
        /// </summary>
        private System.Windows.Forms.DataGridViewButtonColumn buttonColumn8;
        private System.Windows.Forms.DataGridViewButtonColumn buttonColumn9;
        private System.Windows.Forms.DataGridViewButtonColumn buttonColumn10;
        private System.Windows.Forms.DataGridViewButtonColumn buttonColumn11;
        private System.Windows.Forms.DataGridViewButtonColumn buttonColumn12;
        private System.Windows.Forms.DataGridViewButtonColumn buttonColumn13;
        private System.Windows.Forms.DataGridViewButtonColumn buttonColumn14;
        /// <summary>
        /// Follows the same delayed commit rule as checkColumn1: the grid sees the new check state
        /// only after the edit is committed.
        /// </summary>
        private System.Windows.Forms.DataGridViewCheckBoxColumn checkColumn2;

        private Label HintLabel;
        private ToolStripLabel statusToolLabel1;
        private ToolStripLabel statusLabel2;
        /// <summary>
        /// A cell's Value is an object and stays null until something sets it, so converting it to
        /// text needs a null check first.
        /// </summary>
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
        /// <summary>
        /// Like the other check box columns, its cell Value can be null for a row that was never
        /// set, so reading it as a bool needs a null check first.
        /// </summary>
        private System.Windows.Forms.DataGridViewCheckBoxColumn checkColumn4;
    }
}
