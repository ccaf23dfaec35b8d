using System.Drawing;
using System.Windows.Forms;

namespace Ralbevan
{
    public partial class SiteViewer
    {
        private Button ContentButtonOne, ContentButtonTwo, ContentButtonThree;

        /// <summary>
        /// The main window: the job tree (tab 0), the site with its surveys, observations, media,
        /// video and pitch profile (tab 1) and the video editor (tab 2).
        /// </summary>
        private void InitializeComponent()
        {
            // Tab pages and grid columns the code looks up by name are named by the same packed strings.
            string P(int offset) => Support.EmbeddedStrings.ReadPackedString(offset);
            Components = new System.ComponentModel.Container();
            TipProvider = new ToolTip(Components);
            RefreshTimer = new Timer(Components) { Interval = 100 };
            SuspendLayout();

            mainToolStrip = new ToolStrip();
            RedoButton = new ToolStripButton();
            MoreMenuButton = new ToolStripDropDownButton();
            ExportMenuItem = new ToolStripMenuItem();
            PrintMenuItem = new ToolStripMenuItem();
            CloseMenuItem = new ToolStripMenuItem();
            MoreMenuButton.DropDownItems.AddRange(new ToolStripItem[] { ExportMenuItem, PrintMenuItem, CloseMenuItem });
            mainToolStrip.Items.AddRange(new ToolStripItem[] { RedoButton, MoreMenuButton });

            StatusBar = new StatusStrip();
            statusLabel = new ToolStripStatusLabel();
            StatusLabelLeft = new ToolStripStatusLabel();
            StatusLabelCenter = new ToolStripStatusLabel();
            StatusLabelRight = new ToolStripStatusLabel();
            StatusBar.Items.AddRange(new ToolStripItem[] { statusLabel, StatusLabelLeft, StatusLabelCenter, StatusLabelRight });

            DetailTabs = new TabControl { Dock = DockStyle.Fill, Name = "DetailTabs" };
            viewTabPage = new TabPage { Name = "PageMain" };
            summaryTabPage = new TabPage { Name = P(65761) };
            detailTabPage = new TabPage { Name = P(65807) };
            DetailTabs.TabPages.AddRange(new TabPage[] { viewTabPage, summaryTabPage, detailTabPage });

            // Tab 1: the site's surveys.
            ToolPanel = new ToolStrip();
            editButton = new ToolStripButton();
            CutButton = new ToolStripButton();
            CopyButton = new ToolStripButton();
            PasteButton = new ToolStripButton();
            DeleteButton = new ToolStripButton();
            UndoButton = new ToolStripButton();
            ToolPanel.Items.AddRange(new ToolStripItem[] { editButton, CutButton, CopyButton, PasteButton, DeleteButton, UndoButton });

            buttonColumn1 = new DataGridViewButtonColumn { Name = P(36024) };
            buttonColumn2 = new DataGridViewButtonColumn { Name = P(36983) };
            buttonColumn3 = new DataGridViewButtonColumn { Name = P(36992) };
            buttonColumn4 = new DataGridViewButtonColumn { Name = P(53200) };
            buttonColumn5 = new DataGridViewButtonColumn { Name = P(65130) };
            buttonColumn6 = new DataGridViewButtonColumn { Name = P(65145) };
            buttonColumn7 = new DataGridViewButtonColumn { Name = "Pitch" };
            checkColumn1 = new DataGridViewCheckBoxColumn { Name = P(52966) };
            surveyGrid = new DataGridView { Location = new Point(0, 25), Size = new Size(990, 160), AllowUserToAddRows = false, Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
            surveyGrid.Columns.AddRange(new DataGridViewColumn[] { buttonColumn1, buttonColumn2, buttonColumn3, buttonColumn4, buttonColumn5, buttonColumn6, buttonColumn7, checkColumn1 });

            mainTabs = new TabControl { Location = new Point(0, 190), Size = new Size(500, 440), Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left };
            ChartTab = new TabPage { Name = "ChartTab" };
            MapTab = new TabPage { Name = "MapTab" };
            ReportTab = new TabPage { Name = "ReportTab" };
            mainTabs.TabPages.AddRange(new TabPage[] { ChartTab, MapTab, ReportTab });

            // Observations.
            actionToolStrip = new ToolStrip();
            FirstToolButton = new ToolStripButton();
            SecondToolButton = new ToolStripButton();
            ThirdToolButton = new ToolStripButton();
            ExportToolButton = new ToolStripButton();
            actionToolStrip.Items.AddRange(new ToolStripItem[] { FirstToolButton, SecondToolButton, ThirdToolButton, ExportToolButton });
            textColumn3 = new DataGridViewTextBoxColumn { Name = "textColumn3" };
            textColumn4 = new DataGridViewTextBoxColumn { Name = P(17050) };
            codeColumn = new DataGridViewTextBoxColumn { Name = P(6494) };
            textColumn5 = new DataGridViewTextBoxColumn { Name = P(62525) };
            textColumn6 = new DataGridViewTextBoxColumn { Name = P(62766) };
            textColumn7 = new DataGridViewTextBoxColumn { Name = P(62957) };
            textColumn8 = new DataGridViewTextBoxColumn { Name = P(63071) };
            textColumn9 = new DataGridViewTextBoxColumn { Name = P(16) };
            checkColumn4 = new DataGridViewCheckBoxColumn { Name = P(63328) };
            observationGrid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false };
            observationGrid.Columns.AddRange(new DataGridViewColumn[] { textColumn3, textColumn4, codeColumn, textColumn5, textColumn6, textColumn7, textColumn8, textColumn9, checkColumn4 });
            ChartTab.Controls.Add(observationGrid);
            ChartTab.Controls.Add(actionToolStrip);

            // Media: the survey's videos and pictures.
            viewToolStrip = new ToolStrip();
            NewButton = new ToolStripButton();
            OpenButton = new ToolStripButton();
            PrintToolButton = new ToolStripButton();
            FilterLabel = new ToolStripLabel();
            FilterCombo = new ToolStripComboBox();
            SortLabel = new ToolStripLabel();
            SortCombo = new ToolStripComboBox();
            viewToolStrip.Items.AddRange(new ToolStripItem[] { NewButton, OpenButton, PrintToolButton, FilterLabel, FilterCombo, SortLabel, SortCombo });
            SiteListBox = new ListBox { Dock = DockStyle.Fill, DrawMode = DrawMode.OwnerDrawFixed };
            MapTab.Controls.Add(SiteListBox);
            MapTab.Controls.Add(viewToolStrip);

            // Pitch profile: saved views, chart options and the survey row.
            textColumn1 = new DataGridViewTextBoxColumn { Name = P(48365) };
            textColumn2 = new DataGridViewTextBoxColumn { Name = P(48543) };
            checkColumn3 = new DataGridViewCheckBoxColumn { Name = "checkColumn3" };
            DetailGrid = new DataGridView { Location = new Point(5, 5), Size = new Size(300, 150), AllowUserToAddRows = false };
            DetailGrid.Columns.AddRange(new DataGridViewColumn[] { textColumn1, textColumn2, checkColumn3 });
            ContentButtonOne = new Button { Location = new Point(310, 5), Size = new Size(80, 23) };
            ContentButtonThree = new Button { Location = new Point(310, 32), Size = new Size(80, 23) };
            ContentButtonTwo = new Button { Location = new Point(310, 59), Size = new Size(80, 23) };
            ApplyButton = new Button { Location = new Point(310, 86), Size = new Size(80, 23) };
            bottomToolStrip = new ToolStrip { Dock = DockStyle.None, Location = new Point(310, 115) };
            attachButton = new ToolStripButton();
            BottomButton = new ToolStripButton();
            statusLabel2 = new ToolStripLabel();
            bottomToolStrip.Items.AddRange(new ToolStripItem[] { attachButton, BottomButton, statusLabel2 });
            ResultGrid = new DataGridView { Location = new Point(5, 160), Size = new Size(380, 60), AllowUserToAddRows = false };
            buttonColumn8 = new DataGridViewButtonColumn { Name = P(49503) };
            buttonColumn9 = new DataGridViewButtonColumn { Name = P(49725) };
            buttonColumn10 = new DataGridViewButtonColumn { Name = P(49935) };
            buttonColumn11 = new DataGridViewButtonColumn { Name = P(50145) };
            buttonColumn12 = new DataGridViewButtonColumn { Name = P(50308) };
            buttonColumn13 = new DataGridViewButtonColumn { Name = P(50475) };
            buttonColumn14 = new DataGridViewButtonColumn { Name = P(50662) };
            checkColumn2 = new DataGridViewCheckBoxColumn { Name = P(50843) };
            ResultGrid.Columns.AddRange(new DataGridViewColumn[] { buttonColumn8, buttonColumn9, buttonColumn10, buttonColumn11, buttonColumn12, buttonColumn13, buttonColumn14, checkColumn2 });
            ResultButton = new Button { Location = new Point(390, 160), Size = new Size(80, 23) };
            ProgressLabel = new Label { Location = new Point(390, 190), AutoSize = true };
            ChartGroup = new GroupBox { Location = new Point(0, 0), Size = new Size(490, 225) };
            ChartGroup.Controls.AddRange(new Control[] { DetailGrid, ContentButtonOne, ContentButtonThree, ContentButtonTwo, ApplyButton, bottomToolStrip, ResultGrid, ResultButton, ProgressLabel });

            OptionsGroup = new GroupBox { Location = new Point(0, 230), Size = new Size(240, 110) };
            AnnotateModeBox = new CheckBox { Location = new Point(6, 18), AutoSize = true };
            OptionOneCheck = new CheckBox { Location = new Point(6, 40), AutoSize = true, Visible = false };
            OptionsCombo = new ComboBox { Location = new Point(120, 16), Size = new Size(110, 21) };
            labelTextBox = new TextBox { Location = new Point(6, 62), Size = new Size(224, 20), Visible = false };
            HintLabel = new Label { Location = new Point(6, 86), AutoSize = true, Visible = false };
            OptionsGroup.Controls.AddRange(new Control[] { AnnotateModeBox, OptionOneCheck, OptionsCombo, labelTextBox, HintLabel });

            ViewGroup = new GroupBox { Location = new Point(245, 230), Size = new Size(120, 65) };
            ViewRadioOne = new RadioButton { Location = new Point(6, 18), AutoSize = true };
            ViewRadioTwo = new RadioButton { Location = new Point(6, 40), AutoSize = true, Checked = true };
            ViewGroup.Controls.AddRange(new Control[] { ViewRadioOne, ViewRadioTwo });
            ScaleGroup = new GroupBox { Location = new Point(370, 230), Size = new Size(120, 65) };
            ScaleRadioOne = new RadioButton { Location = new Point(6, 18), AutoSize = true };
            ScaleRadioTwo = new RadioButton { Location = new Point(6, 40), AutoSize = true, Checked = true };
            ScaleGroup.Controls.AddRange(new Control[] { ScaleRadioOne, ScaleRadioTwo });
            SortGroup = new GroupBox { Location = new Point(245, 300), Size = new Size(120, 65), Visible = false };
            SortRadioAsc = new RadioButton { Location = new Point(6, 18), AutoSize = true, Checked = true };
            SortRadioDesc = new RadioButton { Location = new Point(6, 40), AutoSize = true };
            SortGroup.Controls.AddRange(new Control[] { SortRadioAsc, SortRadioDesc });
            FilterGroup = new GroupBox { Location = new Point(0, 345), Size = new Size(240, 110) };
            FilterRadioPending = new RadioButton { Location = new Point(6, 18), AutoSize = true, Checked = true };
            FilterRadioClosed = new RadioButton { Location = new Point(6, 40), AutoSize = true };
            FilterRadioAll = new RadioButton { Location = new Point(6, 62), AutoSize = true };
            FilterRadioOpen = new RadioButton { Location = new Point(6, 84), AutoSize = true };
            FilterGroup.Controls.AddRange(new Control[] { FilterRadioPending, FilterRadioClosed, FilterRadioAll, FilterRadioOpen });
            ReportTab.AutoScroll = true;
            ReportTab.Controls.AddRange(new Control[] { ChartGroup, OptionsGroup, ViewGroup, ScaleGroup, SortGroup, FilterGroup });

            // The viewer beside the tabs: the video, the picture, or neither.
            DetailPanel = new Panel { Location = new Point(505, 190), Size = new Size(485, 440), Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right };
            ListPanel = new Panel { Location = new Point(0, 0), Size = new Size(485, 330), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
            previewPanel = new Panel { Location = new Point(0, 0), Size = new Size(485, 330), BackColor = Color.Black };
            ListPanel.Controls.Add(previewPanel);
            ZoomTrack = new TrackBar { Location = new Point(0, 335), Size = new Size(485, 45), Maximum = 1000, TickStyle = TickStyle.None, Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right };
            transportGroup = new Panel { Location = new Point(0, 385), Size = new Size(485, 50), Anchor = AnchorStyles.Bottom | AnchorStyles.Left };
            RefreshButton = new Button { Location = new Point(0, 5), Size = new Size(40, 40) };
            SaveButton = new Button { Location = new Point(42, 5), Size = new Size(40, 40) };
            ZoomInButton = new Button { Location = new Point(84, 5), Size = new Size(40, 40) };
            ImportButton = new Button { Location = new Point(126, 5), Size = new Size(40, 40) };
            PrintButton = new Button { Location = new Point(168, 5), Size = new Size(40, 40) };
            CloseButton = new Button { Location = new Point(210, 5), Size = new Size(40, 40) };
            ExportButton = new Button { Location = new Point(252, 5), Size = new Size(40, 40) };
            ZoomOutButton = new Button { Location = new Point(294, 5), Size = new Size(40, 40) };
            HelpButton = new Button { Location = new Point(336, 5), Size = new Size(40, 40) };
            ProfileCombo = new ComboBox { Location = new Point(380, 14), Size = new Size(100, 21), DropDownStyle = ComboBoxStyle.DropDownList };
            ProfileCombo.Items.AddRange(new object[] { "0.25", "0.33", "0.5", "1", "2" });
            transportGroup.Controls.AddRange(new Control[] { RefreshButton, SaveButton, ZoomInButton, ImportButton, PrintButton, CloseButton, ExportButton, ZoomOutButton, HelpButton, ProfileCombo });
            DetailPanel.Controls.AddRange(new Control[] { ListPanel, ZoomTrack, transportGroup });
            SidePanel = new Panel { Location = DetailPanel.Location, Size = DetailPanel.Size, Anchor = DetailPanel.Anchor };
            LogoBox = new PictureBox { Location = new Point(0, 0), Size = DetailPanel.Size, BackgroundImageLayout = ImageLayout.Zoom };
            SidePanel.Controls.Add(LogoBox);
            FooterPanel = new Panel { Location = DetailPanel.Location, Size = DetailPanel.Size, Anchor = DetailPanel.Anchor };
            GridPanel = new Panel { Location = new Point(300, 300), Size = new Size(400, 40), Visible = false };
            InfoLabel = new Label { Location = new Point(300, 300), Size = new Size(400, 40), TextAlign = ContentAlignment.MiddleCenter, Visible = false };
            summaryTabPage.Controls.AddRange(new Control[] { InfoLabel, GridPanel, FooterPanel, SidePanel, DetailPanel, mainTabs, surveyGrid, ToolPanel });

            // The chart's context menu; BuildChart hands it to the chart.
            RowContextMenu = new ContextMenuStrip(Components);
            EditMenuItem = new ToolStripMenuItem();
            SearchBox = new ToolStripTextBox();
            EditMenuItem.DropDownItems.Add(SearchBox);
            RenameMenuItem = new ToolStripMenuItem();
            ShowMenuItem = new ToolStripMenuItem();
            FilterBox = new ToolStripTextBox();
            ShowMenuItem.DropDownItems.Add(FilterBox);
            RemoveMenuItem = new ToolStripMenuItem();
            HelpBox = new ToolStripTextBox();
            RemoveMenuItem.DropDownItems.Add(HelpBox);
            DuplicateMenuItem = new ToolStripMenuItem();
            HelpMenuItem = new ToolStripMenuItem();
            RenameBox = new ToolStripTextBox();
            HelpMenuItem.DropDownItems.Add(RenameBox);
            RowContextMenu.Items.AddRange(new ToolStripItem[] { EditMenuItem, RenameMenuItem, ShowMenuItem, RemoveMenuItem, DuplicateMenuItem, HelpMenuItem });

            Load += OnFormLoad;
            FormClosing += OnFormClosing;
            FormClosing += OnFormClosing2;
            KeyDown += HandleShortcutKeys;
            RefreshTimer.Tick += OnPollTick;
            RedoButton.Click += OpenSetupDialog;
            ExportMenuItem.Click += OnHelpClick;
            PrintMenuItem.Click += OnLanguageClick;
            CloseMenuItem.Click += OnAboutClick;
            DetailTabs.Selecting += OnTabSelecting;
            DetailTabs.SelectedIndexChanged += UpdateTabLayout;
            DetailTabs.SelectedIndexChanged += OnTabSelectedIndexChanged;
            mainTabs.SelectedIndexChanged += UpdatePitchPanel;
            editButton.Click += DeleteSelectedSurvey;
            CutButton.Click += MoveSurveyUp;
            CopyButton.Click += MoveSurveyDown;
            PasteButton.Click += OnGenerateReportClick;
            DeleteButton.Click += deleteObservation;
            UndoButton.Click += OnClearSelectionClick;
            surveyGrid.CellClick += OnSurveyGridCellClick2;
            surveyGrid.CellContentClick += OnSurveyCellClick;
            surveyGrid.CellDoubleClick += OnSurveyGridCellDoubleClick;
            surveyGrid.CellFormatting += OnCellFormatting;
            surveyGrid.CellPainting += OnHeaderCellPaint;
            surveyGrid.RowHeaderMouseClick += highlightClickedRow;
            FirstToolButton.Click += commitEntry;
            SecondToolButton.Click += processCurrentRow;
            ThirdToolButton.Click += confirmAndDeleteObservation;
            ExportToolButton.Click += CheckClientPaths;
            observationGrid.CellClick += OnObservationCellClick;
            observationGrid.CellDoubleClick += ObservationGrid_CellClick;
            observationGrid.PreviewKeyDown += HandlePreviewKeyDown;
            observationGrid.KeyPress += HandleKeyPress;
            observationGrid.KeyDown += HandleNavigationKey;
            NewButton.Click += OnEditFileClick;
            OpenButton.Click += editSelectedFile;
            PrintToolButton.Click += OnDeleteFileClick;
            FilterCombo.SelectedIndexChanged += OnVideoComboSelectionChanged;
            SortCombo.SelectedIndexChanged += OnOpenSelectedVideoClick;
            SortCombo.DoubleClick += OpenSelectedFile;
            SiteListBox.DrawItem += DrawListBoxItem;
            SiteListBox.SelectedIndexChanged += openSelectedFile;
            DetailGrid.CellClick += OnPitchGridCellClick;
            DetailGrid.CellMouseDown += OnGridCellMouseDown;
            DetailGrid.CellPainting += DrawPitchIcon;
            DetailGrid.SelectionChanged += OnRowSelectionChanged;
            ContentButtonOne.Click += LoadSelectedRecord;
            ContentButtonThree.Click += OnSelectionChanged;
            ContentButtonTwo.Click += DeleteSelectedRecord;
            ApplyButton.Click += OpenChartOptions;
            attachButton.Click += OnMoveUpClicked;
            BottomButton.Click += OnMoveDownClicked;
            ResultButton.Click += OnRefreshClicked;
            AnnotateModeBox.CheckedChanged += ToggleCursorSelection;
            OptionOneCheck.CheckedChanged += ToggleSeriesEnabled;
            OptionsCombo.TextChanged += OnIntervalTextChanged;
            ViewRadioOne.CheckedChanged += OnModeChanged;
            ViewRadioTwo.CheckedChanged += OnModeChanged;
            ScaleRadioOne.CheckedChanged += UpdateSeriesControls;
            ScaleRadioTwo.CheckedChanged += UpdateSeriesControls;
            SortRadioAsc.CheckedChanged += ResetFilter;
            SortRadioDesc.CheckedChanged += ResetFilter;
            FilterRadioPending.CheckedChanged += OnModeZeroSelected;
            FilterRadioClosed.CheckedChanged += OnModeOneSelected;
            FilterRadioAll.CheckedChanged += OnModeTwoSelected;
            FilterRadioOpen.CheckedChanged += OnModeThreeSelected;
            RefreshButton.Click += OnShownStartWorker;
            SaveButton.Click += OnRecheckClick;
            ZoomInButton.Click += RewindButton_Click;
            ImportButton.Click += btmbSnapshotAnno_Click;
            PrintButton.Click += OnSaveScreenshotClick;
            CloseButton.Click += OnCaptureStillsClick;
            ExportButton.Click += OpenHelpFile;
            RowContextMenu.Opening += UpdateHitInfo;
            EditMenuItem.Click += tbAnnotationText_Click;
            SearchBox.KeyDown += AnnotationTextCtrl_KeyDown;
            RenameMenuItem.Click += deleteAnnotationMenuItem_Click;
            ShowMenuItem.Click += cbChartTitle_Click;
            FilterBox.KeyDown += tbChartTitle_KeyDown;
            RemoveMenuItem.Click += tbAnnotationLine_Click;
            HelpBox.KeyDown += AnnotationLineCtrl_KeyDown;
            DuplicateMenuItem.Click += colourChartLine_Click;

            ClientSize = new Size(1000, 700);
            Controls.Add(DetailTabs);
            Controls.Add(StatusBar);
            Controls.Add(mainToolStrip);
            Name = "SiteViewer";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
