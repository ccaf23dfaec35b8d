using System.Drawing;
using System.Windows.Forms;

namespace Ralbevan
{
    public partial class SiteSelect
    {
        private CaldeRex AppSettings => caldeRex;

        private XMLutilities JobFileHelper => xmlUtilities;

        private Support.SettingsManager Translator => configStore;

        /// <summary>
        /// The job tree (clients, sites, surveys) with its toolbar and context menus, the edit and
        /// delete buttons of each level, the date, client and crew filters and the site's
        /// document list.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            toolTip = new ToolTip(components);
            SuspendLayout();

            secondaryToolStrip = new ToolStrip();
            addButton = new ToolStripButton();
            secondarySeparator1 = new ToolStripSeparator();
            editButton = new ToolStripButton();
            secondarySeparator2 = new ToolStripSeparator();
            deleteToolButton = new ToolStripButton();
            secondarySeparator3 = new ToolStripSeparator();
            contextActionButton = new ToolStripButton();
            contextSeparator = new ToolStripSeparator();
            secondarySeparator4 = new ToolStripSeparator();
            secondaryToolStrip.Items.AddRange(new ToolStripItem[] { addButton, secondarySeparator1, editButton, secondarySeparator2, deleteToolButton, secondarySeparator3, contextActionButton, contextSeparator, secondarySeparator4 });
            siteTree = new TreeView2 { Dock = DockStyle.Fill, HideSelection = false, DrawMode = TreeViewDrawMode.OwnerDrawText };
            treePanel = new Panel { Dock = DockStyle.Fill };
            treePanel.Controls.Add(siteTree);
            treePanel.Controls.Add(secondaryToolStrip);

            contentPanel = new Panel { Dock = DockStyle.Right, Width = 420, AutoScroll = true };
            clientGroup = new GroupBox { Location = new Point(5, 0), Size = new Size(410, 105) };
            addSiteButton = new Button { Location = new Point(6, 18), Size = new Size(95, 23) };
            cancelButton = new Button { Location = new Point(106, 18), Size = new Size(95, 23) };
            addReportButton = new Button { Location = new Point(206, 18), Size = new Size(95, 23) };
            finishButton = new Button { Location = new Point(306, 18), Size = new Size(95, 23) };
            helpButton = new Button { Location = new Point(6, 46), Size = new Size(95, 23) };
            folderTextBox = new TextBox { Location = new Point(6, 76), Size = new Size(395, 20), ReadOnly = true };
            clientGroup.Controls.AddRange(new Control[] { addSiteButton, cancelButton, addReportButton, finishButton, helpButton, folderTextBox });

            filterCheckBox = new CheckBox { Location = new Point(11, 110), AutoSize = true };
            filterGroup = new GroupBox { Location = new Point(5, 130), Size = new Size(410, 125), Enabled = false };
            allRadio = new RadioButton { Location = new Point(6, 18), AutoSize = true };
            activeRadio = new RadioButton { Location = new Point(6, 40), AutoSize = true };
            archivedRadio = new RadioButton { Location = new Point(6, 62), AutoSize = true };
            recentRadio = new RadioButton { Location = new Point(6, 84), AutoSize = true };
            customRadio = new RadioButton { Location = new Point(130, 18), AutoSize = true };
            startDateLabel = new Label { Location = new Point(130, 44), AutoSize = true };
            FromDatePicker = new DateTimePicker { Location = new Point(200, 40), Size = new Size(200, 20), Enabled = false };
            endDateLabel = new Label { Location = new Point(130, 70), AutoSize = true };
            ToDatePicker = new DateTimePicker { Location = new Point(200, 66), Size = new Size(200, 20), Enabled = false };
            SiteOneButton = new Button { Location = new Point(200, 94), Size = new Size(95, 23) };
            SiteTwoButton = new Button { Location = new Point(305, 94), Size = new Size(95, 23) };
            filterGroup.Controls.AddRange(new Control[] { allRadio, activeRadio, archivedRadio, recentRadio, customRadio, startDateLabel, FromDatePicker, endDateLabel, ToDatePicker, SiteOneButton, SiteTwoButton });

            optionsGroup = new GroupBox { Location = new Point(5, 260), Size = new Size(410, 95) };
            allClientsCheck = new CheckBox { Location = new Point(6, 18), AutoSize = true };
            clientFilterCheck = new CheckBox { Location = new Point(6, 42), AutoSize = true };
            clientCombo = new ComboBox { Location = new Point(150, 40), Size = new Size(250, 21), Enabled = false };
            showArchivedCheck = new CheckBox { Location = new Point(6, 68), AutoSize = true };
            siteCombo = new ComboBox { Location = new Point(150, 66), Size = new Size(250, 21), Enabled = false };
            optionsGroup.Controls.AddRange(new Control[] { allClientsCheck, clientFilterCheck, clientCombo, showArchivedCheck, siteCombo });

            detailsGroup = new GroupBox { Location = new Point(5, 360), Size = new Size(410, 170) };
            mainToolStrip = new ToolStrip();
            mainSeparator1 = new ToolStripSeparator();
            newButton = new ToolStripButton();
            mainSeparator2 = new ToolStripSeparator();
            saveButton = new ToolStripButton();
            mainSeparator3 = new ToolStripSeparator();
            exportSeparator = new ToolStripSeparator();
            exportButton = new ToolStripButton();
            mainToolStrip.Items.AddRange(new ToolStripItem[] { mainSeparator1, newButton, mainSeparator2, saveButton, mainSeparator3, exportButton, exportSeparator });
            fileList = new ListBox { Dock = DockStyle.Fill };
            infoLabel = new Label { Dock = DockStyle.Bottom, Height = 20 };
            detailsGroup.Controls.Add(fileList);
            detailsGroup.Controls.Add(infoLabel);
            detailsGroup.Controls.Add(mainToolStrip);

            statusLabel = new Label { Location = new Point(10, 535), AutoSize = true };
            versionLabel = new Label { Location = new Point(10, 555), AutoSize = true };
            openButton = new Button { Location = new Point(230, 535), Size = new Size(90, 23) };
            closeButton = new Button { Location = new Point(325, 535), Size = new Size(90, 23) };
            imagePanel = new Panel { Location = new Point(5, 565), Size = new Size(410, 80) };
            logoPictureBox = new PictureBox { Dock = DockStyle.Fill };
            imagePanel.Controls.Add(logoPictureBox);
            contentPanel.Controls.AddRange(new Control[] { clientGroup, filterCheckBox, filterGroup, optionsGroup, detailsGroup, statusLabel, versionLabel, openButton, closeButton, imagePanel });

            rootContextMenu = new ContextMenuStrip(components);
            propertiesMenuItem = new ToolStripMenuItem();
            deleteMenuItem = new ToolStripMenuItem();
            rootContextMenu.Items.AddRange(new ToolStripItem[] { propertiesMenuItem, deleteMenuItem });
            defaultContextMenu = new ContextMenuStrip(components);
            copyMenuItem = new ToolStripMenuItem();
            renameMenuItem = new ToolStripMenuItem();
            defaultContextMenu.Items.AddRange(new ToolStripItem[] { copyMenuItem, renameMenuItem });
            surveyContextMenu = new ContextMenuStrip(components);
            openMenuItem = new ToolStripMenuItem();
            printMenuItem = new ToolStripMenuItem();
            exportMenuItem = new ToolStripMenuItem();
            surveyContextMenu.Items.AddRange(new ToolStripItem[] { openMenuItem, printMenuItem, exportMenuItem });

            Load += SiteSelectLoad;
            KeyDown += OnExportKeyDown;
            siteTree.AfterSelect += SiteTreeAfterSelect;
            siteTree.AfterSelect += OnSelectionChanged;
            siteTree.MouseDown += ShowTreeContextMenu;
            siteTree.DrawNode += DrawSurveyNode;
            siteTree.Scroll += OnTreeScrolled;
            addButton.Click += OnFormLoad;
            editButton.Click += OnToolOpenClicked;
            deleteToolButton.Click += OnToolDeleteClicked;
            contextActionButton.Click += OnCopyClick;
            addSiteButton.Click += EditSiteDocumentClick;
            cancelButton.Click += OnDeleteJobClick;
            addReportButton.Click += EditSiteSettingsClick;
            finishButton.Click += OnDeleteSurveyClick;
            helpButton.Click += OnCreateNewJobClick;
            folderTextBox.DoubleClick += OnLinkClicked;
            filterCheckBox.CheckedChanged += OnFilterCheckedChanged;
            allRadio.CheckedChanged += LockEditControls;
            activeRadio.CheckedChanged += LockEditControlsAlt;
            archivedRadio.CheckedChanged += LockEditControlsOnRefresh;
            recentRadio.CheckedChanged += LockSelection;
            customRadio.CheckedChanged += UnlockSelection;
            FromDatePicker.ValueChanged += HighlightButtonsOnEnter;
            ToDatePicker.ValueChanged += HighlightButtonsOnLeave;
            SiteOneButton.Click += OnViewModeChanged;
            SiteTwoButton.Click += OnTreeViewModeChanged;
            allClientsCheck.CheckedChanged += AllClientsCheckChanged;
            clientFilterCheck.CheckedChanged += ClientFilterCheckChanged;
            showArchivedCheck.CheckedChanged += SiteFilterCheckChanged;
            clientCombo.SelectedIndexChanged += ResetSiteFilter;
            clientCombo.TextChanged += ClearSiteFilter;
            siteCombo.SelectedIndexChanged += HighlightButtonsOnLoad;
            newButton.Click += ShowSelectedFile;
            saveButton.Click += DeleteSelectedFile;
            exportButton.Click += RenameSelectedFile;
            fileList.MouseDown += OnItemMouseDown;
            openButton.Click += MergeLanguageFiles;
            closeButton.Click += ConvertFileFormat;
            propertiesMenuItem.Click += OnOpenRootClicked;
            deleteMenuItem.Click += OnDeleteRootClicked;
            copyMenuItem.Click += OnOpenMenuClicked;
            renameMenuItem.Click += OnMenuDeleteClicked;
            openMenuItem.Click += OnRemoveItemClicked;
            printMenuItem.Click += OnDeleteItemClicked;
            exportMenuItem.Click += OnRefreshClicked;

            ClientSize = new Size(900, 650);
            Controls.Add(treePanel);
            Controls.Add(contentPanel);
            FormBorderStyle = FormBorderStyle.None;
            Name = "SiteSelect";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
