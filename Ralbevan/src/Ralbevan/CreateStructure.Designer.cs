using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Ralbevan
{
    /// <summary>
    /// The controls of the structure editor, its grid and its template lists, and the small
    /// matcher classes its methods use.
    /// </summary>
    public partial class CreateStructure : Form
    {
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            hintToolTip = new ToolTip(components);
            structureTree = new TreeView { Name = "structureTree", Location = new System.Drawing.Point(12, 12), Size = new System.Drawing.Size(300, 460), HideSelection = false };
            removeNodeButton = new Button { Name = "removeNodeButton", Location = new System.Drawing.Point(12, 480), Size = new System.Drawing.Size(100, 28) };
            moveUpButton = new Button { Name = "moveUpButton", Location = new System.Drawing.Point(118, 480), Size = new System.Drawing.Size(100, 28) };
            templateGroupBox = new GroupBox { Name = "templateGroupBox", Location = new System.Drawing.Point(325, 12), Size = new System.Drawing.Size(430, 460) };
            languageLabel = new Label { Name = "languageLabel", Location = new System.Drawing.Point(10, 22), Size = new System.Drawing.Size(100, 20) };
            StructureComboBox = new ComboBox { Name = "StructureComboBox", Location = new System.Drawing.Point(115, 19), Size = new System.Drawing.Size(200, 21), DropDownStyle = ComboBoxStyle.DropDownList };
            nameLabel = new Label { Name = "nameLabel", Location = new System.Drawing.Point(10, 48), Size = new System.Drawing.Size(300, 20) };
            dataGrid = new CustomDataGridView { Name = "dataGrid", Location = new System.Drawing.Point(10, 70), Size = new System.Drawing.Size(410, 300) };
            OptionsGroupBox = new GroupBox { Name = "OptionsGroupBox", Location = new System.Drawing.Point(10, 375), Size = new System.Drawing.Size(410, 78), Visible = false };
            addNodeButton = new Button { Name = "addNodeButton", Location = new System.Drawing.Point(8, 16), Size = new System.Drawing.Size(95, 26) };
            RemoveButton = new Button { Name = "RemoveButton", Location = new System.Drawing.Point(108, 16), Size = new System.Drawing.Size(95, 26), Enabled = false };
            helpButton = new Button { Name = "helpButton", Location = new System.Drawing.Point(208, 16), Size = new System.Drawing.Size(95, 26) };
            RefreshButton = new Button { Name = "RefreshButton", Location = new System.Drawing.Point(308, 16), Size = new System.Drawing.Size(95, 26), Enabled = false };
            ImportButton = new Button { Name = "ImportButton", Location = new System.Drawing.Point(8, 46), Size = new System.Drawing.Size(95, 26), Enabled = false };
            createButton2 = new Button { Name = "createButton2", Location = new System.Drawing.Point(108, 46), Size = new System.Drawing.Size(95, 26) };
            browseButton = new Button { Name = "browseButton", Location = new System.Drawing.Point(325, 480), Size = new System.Drawing.Size(120, 28) };
            createButton = new Button { Name = "createButton", Location = new System.Drawing.Point(545, 520), Size = new System.Drawing.Size(100, 28) };
            cancelButton = new Button { Name = "cancelButton", Location = new System.Drawing.Point(655, 520), Size = new System.Drawing.Size(100, 28) };
            OptionsGroupBox.Controls.AddRange(new Control[] { addNodeButton, RemoveButton, helpButton, RefreshButton, ImportButton, createButton2 });
            templateGroupBox.Controls.AddRange(new Control[] { languageLabel, StructureComboBox, nameLabel, dataGrid, OptionsGroupBox });
            Controls.AddRange(new Control[] { structureTree, removeNodeButton, moveUpButton, templateGroupBox, browseButton, createButton, cancelButton });
            ClientSize = new System.Drawing.Size(767, 560);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "CreateStructure";

            cancelButton.Click += HandleCloseClick;
            createButton.Click += HandleSaveClick;
            browseButton.Click += ConfirmAndResetData;
            removeNodeButton.Click += DeleteSelectedNode;
            moveUpButton.Click += OnMoveUpClick;
            addNodeButton.Click += AddTemplateElement;
            RemoveButton.Click += DeleteCurrentRow;
            helpButton.Click += RenameCurrentRow;
            RefreshButton.Click += HandleRefreshClick;
            ImportButton.Click += HandleNoOpClick;
            StructureComboBox.SelectedIndexChanged += OnFileTypeChanged;
            dataGrid.CellClick += OnGridCellClick2;
            dataGrid.CurrentCellChanged += OnCurrentCellChanged;
            dataGrid.CellFormatting += OnCellFormatting;
            dataGrid.CellEnter += UpdateEditButtonsState;
            structureTree.AfterSelect += HandleTreeNodeSelected;
            structureTree.NodeMouseClick += HandleTreeNodeMouseClick;
            Load += CreateStructure_Load;
            KeyDown += OnExportKeyDown;
        }

        /// <summary>
        /// One value column; the row headers carry the element names.
        /// </summary>
        private void InitializeResultsGrid()
        {
            dataGrid.Columns.Add("", "");
            dataGrid.RowHeadersWidth = 150;
            dataGrid.Columns[0].Width = dataGrid.Width - dataGrid.RowHeadersWidth - 2;
            dataGrid.ColumnHeadersVisible = false;
            dataGrid.AllowUserToAddRows = false;
        }

        /// <summary>
        /// Starts every list empty, then loads the master template and the structure file, writes
        /// the work forms that are missing and builds the tree from them.
        /// </summary>
        private void InitializeTemplateLists()
        {
            xmlUtilities = new XMLutilities();
            defaultCompanyElements = new List<RDXMLTemplateElement>(); defaultClientElements = new List<RDXMLTemplateElement>();
            defaultSiteElements = new List<RDXMLTemplateElement>(); cellTemplates = new List<RDXMLTemplateElement>();
            defaultObservationElements = new List<RDXMLTemplateElement>(); defaultFreetextElements = new List<RDXMLTemplateElement>();
            companyTemplates = new List<RDXMLTemplateElement>(); clientTemplates = new List<RDXMLTemplateElement>();
            siteTemplates = new List<RDXMLTemplateElement>(); surveyTemplates = new List<RDXMLTemplateElement>();
            observationTemplates = new List<RDXMLTemplateElement>(); freetextTemplates = new List<RDXMLTemplateElement>();
            companyElements = new List<XMLutilities.RDXMLElement>(); clientElements = new List<XMLutilities.RDXMLElement>();
            siteElements = new List<XMLutilities.RDXMLElement>(); surveyElements = new List<XMLutilities.RDXMLElement>();
            observationElements = new List<XMLutilities.RDXMLElement>(); freetextElements = new List<XMLutilities.RDXMLElement>();
            companyFormat = new List<XMLutilities.RDXMLElement>(); clientFormat = new List<XMLutilities.RDXMLElement>();
            siteFormat = new List<XMLutilities.RDXMLElement>(); attributeElements = new List<XMLutilities.RDXMLElement>();
            nodeElements = new List<XMLutilities.RDXMLElement>(); freetextFormat = new List<XMLutilities.RDXMLElement>();
            openTagText = DataFolder + @"\MasterTemplate.xml";
            closeTagText = DataFolder + @"\CreateTemp.xml";
            // The work forms are written into the Reports folder that createPandWFiles uses.
            Directory.CreateDirectory(DataFolder + "Reports");
            LoadTemplateFiles();
            // The structure files are written afresh from the loaded lists, then the work forms
            // that are missing.
            BuildStructureFiles(true);
            BuildStructureFiles();
            createElementsList();
        }

        private TreeNode AddNode(TreeNodeCollection nodes, string nodeName, bool recursive) { return FindNodeByName(nodes, nodeName, recursive); }
        private void SaveConfiguration(string FileName) { WriteTemplateData(FileName); }
        private void AddProjectDataTreeNodes(bool state) { setWorkFormOptions(state); }

        private class PageNameMatcher
        {
            public string ExpectedName;
            public bool IsExpectedName(string name) { return name == ExpectedName; }
        }

        private class TreeNodeFinder
        {
            public TreeNode Node;
            public bool NodeNameEquals(string name) { return name == Node.Text; }
        }

        private class ElementListHolder
        {
            public List<XMLutilities.RDXMLElement> Elements;
        }

        /// <summary>Matches an element by the name of the holder's element at Index.</summary>
        private class ElementListIndexMatcher
        {
            public ElementListHolder Holder;
            public int Index;
            public bool NameMatchesIndexed(XMLutilities.RDXMLElement element) { return element.Name == Holder.Elements[Index].Name; }
            public bool NameMatchesIndexedElement(XMLutilities.RDXMLElement element) { return element.Name == Holder.Elements[Index].Name; }
        }

        private class ElementMatcher2
        {
            public XMLutilities.RDXMLElement Reference;
            public bool NameMatchesReferenceElement(RDXMLTemplateElement element) { return element.Name == Reference.Name; }
        }
    }
}
