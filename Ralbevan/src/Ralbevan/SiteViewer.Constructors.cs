/*
 * Builds the SiteViewer form in several ways and sets up its pitch profiler chart. The filename
 * constructors store the path and edit flag and save the window layout. When the file exists and
 * ends in .fst, they also reset the connection, connect to the site and apply the saved view
 * state. The list and path constructors only store state and open no file.
 * PitchProfilerConstructor calls BuildChart to create the chart inside a panel laid over
 * surveyGrid, then sets selection, colours and the clean state. ApplyChartColours turns stored
 * ARGB integers from caldeRex into colours for the chart's series, title, axes, background and
 * grid.
 */
using System;
using System.IO;
using System.Drawing;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Management;
using System.Windows.Forms.DataVisualization.Charting;
using DirectShowLib;
using static Ralbevan.ReportProcess;

namespace Ralbevan
{
    public partial class SiteViewer : Form
    {
        #region Declarations
        private int modeOneValue = 3;
        private int lineWidth = 1;
        #endregion


        #region SiteViewer Constructors
        public SiteViewer()
        {
            // Runs first, so every assignment below takes effect after it.
            InitializeApplication();
            SurveyList = new List<SiteSurvey>();
            // This constructor always sets IsReviewed to true; the file constructors take it from
            // EditMode.
            IsReviewed = true;
            ConnectionString = string.Empty;
            currentSurveyPath = string.Empty;
            WarningText = string.Empty;
            SaveWindowLayout();
        }
        /// <summary>
        /// This constructor is used for displaying and editing survey site files (.fst)
        /// </summary>
         public SiteViewer(string Filename, int Index, bool EditMode)
        {
            InitializeApplication();
            SurveyList = new List<SiteSurvey>();
            IsReviewed = EditMode;
            // ConnectionString and currentSurveyPath are set before the existence check, so they
            // hold values even when the file is missing or is not .fst.
            ConnectionString = Filename;
            currentSurveyPath = Path.GetDirectoryName(Filename);
            ProcessedCount = Index;
            SaveWindowLayout();
            // A negative Index skips loading, so Index -1 gives a form with no site open.
            if (ProcessedCount >= 0 && File.Exists(Filename))
            {
                // Takes the text from the last dot, dot included, for example "site.FST" gives
                // ".FST"; ToUpper then matches ".fst" and ".Fst" alike.
                String Extension = Filename.Substring(Filename.LastIndexOf("."));
                if (Extension.ToUpper() == ".FST")
                {
                    caldeRex.ActiveVideo = Filename;
                    ConnectionString = Filename;
                    // Replaces the directory set above with the result of
                    // MainForm.GetParentFolder.
                    currentSurveyPath = MainForm.GetParentFolder(ConnectionString);
                    // These calls run only for an existing .fst file, in this order: reset,
                    // connect, then apply ViewStateValue.
                    ResetConnection();
                    ConnectToSite();
                    ApplyViewState(ViewStateValue);
                }
            }
        }
        /// <summary>
        /// This constructor is used for displaying and editing a survey site file (.fst) without a survey index.
        /// </summary>
        public SiteViewer(string Filename, bool EditMode)
        {
            InitializeApplication();
            SurveyList = new List<SiteSurvey>();
            IsReviewed = EditMode;
            ConnectionString = Filename;
            currentSurveyPath = Path.GetDirectoryName(Filename);
            // ProcessedCount is fixed at -1, and unlike the indexed constructor the file still
            // opens, because only existence and extension are checked.
            ProcessedCount = -1;
            SaveWindowLayout();
            if (File.Exists(Filename))
            {
                String Extension = Filename.Substring(Filename.LastIndexOf("."));
                if (Extension.ToUpper() == ".FST")
                {
                    caldeRex.ActiveVideo = Filename;
                    ConnectionString = Filename;
                    currentSurveyPath = MainForm.GetParentFolder(ConnectionString);
                    ResetConnection();
                    ConnectToSite();
                    ApplyViewState(ViewStateValue);
                }
            }
        }

        /// <summary>
        /// This constructor is used for displaying and editing survey site files (.fst), given the base directory
        /// </summary>
        public SiteViewer(string Filepath, List<SiteSurvey> inSurveyList)
        {
            
            // Copies into a new list, so later additions or removals on inSurveyList do not change
            // SurveyList; a null inSurveyList throws at the foreach.
            SurveyList = new List<SiteSurvey>();
            foreach (SiteSurvey s in inSurveyList)
            {
                SurveyList.Add(s);
            }

            ConnectionString = string.Empty;
            // LayerName and currentSurveyPath both take Filepath, and no file is opened.
            LayerName = Filepath;
            currentSurveyPath = Filepath;
            ProcessedCount = -1;
            SaveWindowLayout();
        }

        // This is to separate the constructor from the above two.
        public SiteViewer(string Filepath, bool dummyparam, bool EditMode)
        {
            // dummyparam is never read; only Filepath and EditMode are stored.
            IsReviewed = EditMode;
            ConnectionString = string.Empty;
            currentSurveyPath = Filepath;
            ProcessedCount = -1;
            SaveWindowLayout();
        }
        #endregion

        /// <summary>
        /// This method is called to initialise the Pitch Profiler View of the data.
        /// </summary>
        public void PitchProfilerConstructor()
        {
            // Any exception skips the remaining steps, so fields such as observations and
            // xmlUtilities may stay unset after a failure.
            try
            {
                WirePitchGridEvents();
                // Must run before the next lines, because it creates chart and the chart area
                // named DEFAULTCHARTAREA that they look up.
                BuildChart();

                // Enabling selection on both cursors lets a mouse drag raise
                // SelectionRangeChanged, which BuildChart wires to CaptureViewRange.
                chart.ChartAreas[ChartConstants.DEFAULTCHARTAREA].CursorX.IsUserSelectionEnabled = true;
                chart.ChartAreas[ChartConstants.DEFAULTCHARTAREA].CursorY.IsUserSelectionEnabled = true;


                SelectedSiteName = PostCode;
                HighlightColor = Color.FromArgb(caldeRex.ChartLineColour);
                LineColor = Color.Red;
                FillColor = Color.Purple;
                IsDirty = false;
                // Passes the just-cleared IsDirty, so the chart starts in its no-unsaved-changes
                // state.
                SetChartEnabled(IsDirty);
                observations = new List<ReportObservation>();
                xmlUtilities = new XMLutilities();
                // Legends[0] is the legend BuildChart added.
                chart.Legends[0].Enabled = false;
                PageCount = 40;
            }
            catch (Exception ee)
            {
                DialogResult result = MessageBox.Show("Error during interface initialisation. " + ee.Message);
                // The error is shown to the user first and then written by AppendToExceptionFile.
                caldeRex.AppendToExceptionFile(ee);
            }
        }

        /// <summary>
        /// This method updates the chart with User preferences for all chart elements
        /// </summary>
        private void ApplyChartColours()
        {
            // FromArgb reads the int as 32-bit ARGB, for example -65536 (0xFFFF0000) gives opaque
            // red; Series[0] exists only after BuildChart has run.
            chart.Series[0].Color = Color.FromArgb(caldeRex.ChartLineColour);
            // BuildChart adds no title, so indexing Titles[0] without this check would throw on an
            // empty collection.
            if (chart.Titles.Count>0)
            {
                chart.Titles[0].ForeColor = Color.FromArgb(caldeRex.ChartTitleColour);
            }
            chart.ChartAreas[0].AxisY.TitleForeColor = Color.FromArgb(caldeRex.ChartAxisTextColour);
            chart.ChartAreas[0].AxisX.TitleForeColor = Color.FromArgb(caldeRex.ChartAxisTextColour);
            chart.ChartAreas[0].AxisX.LabelStyle.ForeColor = Color.FromArgb(caldeRex.ChartAxisTextColour);
            chart.ChartAreas[0].AxisY.LabelStyle.ForeColor = Color.FromArgb(caldeRex.ChartAxisTextColour);
            chart.ChartAreas[0].BackColor = Color.FromArgb(caldeRex.ChartBackgroundColour);
            chart.ChartAreas[0].AxisX.MajorGrid.LineColor = Color.FromArgb(caldeRex.ChartGridColour);
            // Both major grids are always dashed, whatever the stored preferences.
            chart.ChartAreas[0].AxisX.MajorGrid.LineDashStyle = ChartDashStyle.Dash;
            chart.ChartAreas[0].AxisY.MajorGrid.LineColor = Color.FromArgb(caldeRex.ChartGridColour);
            chart.ChartAreas[0].AxisY.MajorGrid.LineDashStyle = ChartDashStyle.Dash;
        }

        /// <summary>
        /// Initialise the ChartPanel and PitchProfiler controls
        /// </summary>
        private void BuildChart()
        {
            // Create controls and setup properties
            MainChartArea = new ChartArea();
            ChartLegend = new Legend();
            DataSeries = new Series();
            chart = new Chart();
            float screenDPI;

            Graphics g = this.CreateGraphics();
            // DpiY decides the panel's vertical offset: 96 DPI gives surveyGrid.Top + 27, and any
            // other value, such as 120, gives + 30.
            screenDPI = g.DpiY;
            ChartHost = new Panel();
            if (screenDPI == 96)
            {
                ChartHost.Location = new Point(surveyGrid.Left + 4, surveyGrid.Top + 27);
            }
            else
            { 
                ChartHost.Location = new Point(surveyGrid.Left + 4, surveyGrid.Top + 30);
            }
            
            // The host panel takes surveyGrid's size, so it covers the grid; only width follows
            // resizing, through the anchor below.
            ChartHost.Width = surveyGrid.Width;
            ChartHost.Height = surveyGrid.Height;
            ChartHost.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            // Main chart area
            MainChartArea.Name = ChartConstants.DEFAULTCHARTAREA;


            // Chart control
            chart.ChartAreas.Add(MainChartArea);
            ChartLegend.Name = ChartConstants.DEFAULTLEGEND;
            chart.Legends.Add(ChartLegend);
            chart.Location = new Point(0, 0);
            // The chart is 5 pixels narrower than its host panel.
            chart.Width = ChartHost.Width - 5;
            chart.Height = ChartHost.Height;

            chart.Name = ChartConstants.DEFAULTCHART;
            chart.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            // The series is tied to the chart area and legend by these name constants, so the
            // names must match those set above.
            DataSeries.ChartArea = ChartConstants.DEFAULTCHARTAREA;
            DataSeries.Legend = ChartConstants.DEFAULTLEGEND;
            DataSeries.Name = ChartConstants.DEFAULTSERIES;
            chart.Series.Add(DataSeries);
            chart.TabStop = false;

            chart.Text = ChartConstants.DEFAULTCHART;
            chart.Cursor = Cursors.Default;

            // Add event handlers for chart
            chart.SelectionRangeChanged += new EventHandler<CursorEventArgs>(CaptureViewRange);
            chart.PostPaint += new EventHandler<ChartPaintEventArgs>(PaintVideoRanges);
            chart.Paint += new PaintEventHandler(RemoveEmptyAnnotations);
            chart.MouseClick += new MouseEventHandler(ChartMouseDown);
            chart.MouseMove += new MouseEventHandler(OnChartMouseMove);
            chart.MouseDown += new MouseEventHandler(OnChartMouseDown);
            chart.MouseUp += new MouseEventHandler(OnChartMouseUp);
            chart.AnnotationPositionChanged += new EventHandler(OnRefreshRequested);

            // Setup forms controls
            chart.ContextMenuStrip = RowContextMenu;
            // The chart sits inside ChartHost, and ChartHost is added to the form, so the chart is
            // shown only through the panel.
            ChartHost.Controls.Add(chart);
            this.Controls.Add(ChartHost);

            // Setup control variables
            HighlightColor = Color.FromArgb(caldeRex.ChartLineColour);
            LineColor = Color.Red;
            FillColor = Color.Purple;
        }
    }
}
