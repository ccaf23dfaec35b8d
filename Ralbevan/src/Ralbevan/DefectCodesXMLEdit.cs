/*
 * A Windows Forms dialog that lists defect codes in a grid bound to a DataTable, for the code set
 * named by the constructor argument. Both constructors follow the same path: store the code set
 * name, take the CaldeRex singleton, build the designer controls, fill the localized text fields,
 * load sewer data, then bind the table and shape the grid so that only its first two columns show.
 * The two constructors differ only in the forceReset value they store. Dispose releases the
 * designer's component container.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Xml;

namespace Ralbevan
{
    public partial class DefectCodesXMLEdit : Form
    {
        /// <summary>
        /// These string fields hold display texts; the constructors read codeColumnHeader and
        /// nameColumnHeader as the grid's header captions.
        /// </summary>
        private string codeSetName;
        private string codeSetDescription;
        private string defectCodeText;
        private string defectNameText;
        private string defectGroupText;
        private string sewerTypeText;
        private string pipeSizeText;
        private string pipeMaterialText;
        private string severityText;
        private string locationText;
        private string distanceText;
        private string inspectorText;
        private string remarksText;
        private string photoPathText;
        private string videoPathText;
        private string codeOneText;
        private string codeTwoText;
        private string codeThreeText;
        private string codeFourText;
        private string codeFiveText;
        private string codeSixText;
        private string codeSevenText;
        private string codeEightText;
        private string codeNineText;
        private string codeTenText;
        private string codeElevenText;
        private string codeTwelveText;
        private string codeThirteenText;
        private string codeFourteenText;
        private string codeFifteenText;
        private string codeColumnHeader;
        private string nameColumnHeader;
        private string codeSetLabel;
        private string codeSetTitle;
        private string codeSetNote;
        private string codeSetFooter;
        private string exportPath;
        private string importPath;
        private string templateName;
        private string emptyNameMessage;
        private string schemaName;
        private string promptTitle;
        private string promptText;
        private string duplicateSchemaName;

        /// <summary>
        /// Sewer model state that the form keeps between calls; neither the constructors nor
        /// Dispose read these fields directly.
        /// </summary>
        private EditMode2 codeKind;
        private Sewer sewer;
        private Sewer.SewerSchema currentSchema;
        private List<Sewer.SewerCode> sewerCodes;
        private List<Sewer.SewerCodeTemplate> sewerCodeTemplates;
        private List<Sewer.SewerDefinition> errorDefinitions;
        private List<Sewer.SewerDefinition> bands;
        private List<Sewer.SewerDefinition> infoDefinitions;
        private List<Sewer.SewerDefinition> flowDirections;
        private List<Sewer.SewerDefinition> joints;
        private List<Sewer.SewerDefinition> grades;
        private List<Sewer.SewerDefinition> fieldDefinitions;
        private List<Sewer.SewerDefinition> clocks;
        private List<Sewer.SewerDefinition> levelDefinitions;
        private List<Sewer.SewerDefinition> denaryDefinitions;
        private List<Sewer.SewerDefinition> elevenDefinitions;
        private List<Sewer.SewerDefinition> classDefinitions;
        private List<Sewer.SewerSchema> schemas;

        private XmlDocument codeXmlDocument;
        private CaldeRex caldeRex;
        // The names InitializeLocalizedText reads the settings and the texts under.
        private CaldeRex AppSettings { get { return caldeRex; } }
        private Support.SettingsManager Translator = new Support.SettingsManager();
        private ResourceStrings.CodeSetHelper codeSetHelper;
        private DataTable defectTable;
        private int selectedRow;


        private string errorMessage;
        private string errorTitle;
        private string codePrefix;
        private string lastSavedName;
        /// <summary>
        /// The one-argument constructor sets this to false and the two-argument constructor sets it
        /// to bNew.
        /// </summary>
        private bool forceReset;

        /// <summary>
        /// Opens the editor for the code set named CodeSet, with forceReset set to false.
        /// </summary>
        public DefectCodesXMLEdit(string CodeSet)
        {
            forceReset = false;

            // The CodeSet argument is kept as codePrefix.
            codePrefix = CodeSet;
            caldeRex = CaldeRex.Instance;
            codeSetHelper = new ResourceStrings.CodeSetHelper();

            // InitializeComponent has to run first because it creates defectGrid and closeButton,
            // which the lines below use.
            InitializeComponent();
            InitializeLocalizedText();
            LoadSewerData();
            
            defectGrid.ColumnHeadersVisible = true;
            // Without this setting the grid shows a blank new row at the bottom, so all rows come
            // only from defectTable.
            defectGrid.AllowUserToAddRows = false;
            // Binding the DataTable generates the grid columns, so the lookups that follow need
            // the table to have columns named "Code" and "Description" and at least five columns
            // in all. Index 0 gets 70 pixels, index 1 fills the remaining width, and indexes 2 to
            // 4 stay hidden.
            defectTable = CreateTable();
            defectGrid.DataSource = defectTable;
            defectGrid.RowHeadersWidth = 50;
            defectGrid.Columns[0].Width = 70;
            // These header captions come from fields that are read after InitializeLocalizedText
            // has run.
            defectGrid.Columns["Code"].HeaderText = codeColumnHeader;
            defectGrid.Columns["Description"].HeaderText = nameColumnHeader;
            defectGrid.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            defectGrid.Columns[2].Visible = false;
            defectGrid.Columns[3].Visible = false;
            defectGrid.Columns[4].Visible = false;
            // When the form is shown modally, clicking this button closes it and returns
            // DialogResult.Cancel to the caller without needing a click handler.
            closeButton.DialogResult = DialogResult.Cancel;    
            LoadSewerData();
        }

        /// <summary>
        /// Performs the same set-up as the other constructor, but stores bNew as forceReset.
        /// </summary>
        public DefectCodesXMLEdit(string CodeSet, bool bNew)
        {
            forceReset = bNew;

            codePrefix = CodeSet;
            caldeRex = CaldeRex.Instance;
            codeSetHelper = new ResourceStrings.CodeSetHelper();

            InitializeComponent();
            InitializeLocalizedText();
            LoadSewerData();

            defectGrid.ColumnHeadersVisible = true;
            defectGrid.AllowUserToAddRows = false;
            defectTable = CreateTable();
            defectGrid.DataSource = defectTable;
            defectGrid.RowHeadersWidth = 50;
            defectGrid.Columns[0].Width = 70;
            defectGrid.Columns["Code"].HeaderText = codeColumnHeader;
            defectGrid.Columns["Description"].HeaderText = nameColumnHeader;
            defectGrid.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            defectGrid.Columns[2].Visible = false;
            defectGrid.Columns[3].Visible = false;
            defectGrid.Columns[4].Visible = false;
            closeButton.DialogResult = DialogResult.Cancel;
            LoadSewerData();
        }

        /// <summary>
        /// The components container is disposed only on an explicit Dispose call (disposing true)
        /// and not from the finalizer; base.Dispose then releases the form itself.
        /// </summary>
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
    }
}
