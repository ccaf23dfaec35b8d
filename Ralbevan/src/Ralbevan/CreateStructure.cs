/*
 * Sets up a Windows Forms dialog around a per-language templates folder in the user's documents.
 * The constructor takes a shared host object, builds the folder path from the host's documents
 * folder and current language, and creates that folder with a copy of CustomDGVSort.xml when it is
 * missing. Only after that does it run InitializeComponent, the grid setup, the localization and
 * the template-list setup, in that fixed order. The fields hold the dialog's controls, a long run
 * of string slots, and lists of template and XML elements, most of them grouped by company,
 * client, site, survey, observation and freetext. Dispose releases the component container and
 * then hands off to the base Form.
 */
namespace Ralbevan
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Windows.Forms;

    public partial class CreateStructure : Form
    {
        /// <summary>
        /// Container released in Dispose; it may be null, and Dispose checks for that before using
        /// it.
        /// </summary>
        private IContainer components;
        private Button browseButton;
        private Button createButton;
        private Button cancelButton;
        private TreeView structureTree;
        private Button addNodeButton;
        private Button removeNodeButton;
        private Button moveUpButton;
        private Button ImportButton;
        private Button createButton2;
        private Button RemoveButton;
        private Label languageLabel;
        private ComboBox StructureComboBox;
        private GroupBox templateGroupBox;
        private GroupBox OptionsGroupBox;
        private Button helpButton;
        private ToolTip hintToolTip;
        private Label nameLabel;
        private CustomDataGridView dataGrid;
        private Button RefreshButton;
        private XMLutilities xmlUtilities;
        private char[] invalidNameChars;
        /// <summary>
        /// Taken from CaldeRex.Instance in the constructor; here only its MyDocumentsFolder and
        /// CurrentLanguage are read, both once, to build DataFolder.
        /// </summary>
        private CaldeRex CaldeRexHost;
        /// <summary>
        /// Created new for each dialog in the constructor, unlike CaldeRexHost, which comes from a
        /// static property.
        /// </summary>
        private Support.SettingsManager Translator;
        /// <summary>
        /// None of the string fields from here on is given a value by the constructor, so each
        /// starts as null until some code assigns it.
        /// </summary>
        private string companyLabel;
        private string clientLabel;
        private string descriptionText;
        private string pathText;
        private string fileNameText;
        private string headerText;
        private string footerText;
        private string clientName;
        private string closeLabelText;
        private string openTagText;
        private string closeTagText;
        private string attributeNameText;
        private string attributeValueText;
        private string fileLabel;
        private string defaultValueText;
        private string minValueText;
        private string confirmMessage;
        private string formatText;
        private string fileTypeName;
        private string prefixText;
        private string oldCompanyName;
        private string newCompanyName;
        private string ItemName;
        private string elementToolTip;
        private string DialogTitle;
        private string CompanyName;
        private string iconPathText;
        private string templatePathText;
        private string schemaPathText;
        private string versionText;
        private string authorText;
        private string createdDateText;
        private string modifiedDateText;
        private string keywordText;
        private string categoryText;
        private string groupText;
        private string ownerText;
        private string labelPrefixText;
        private string labelSuffixText;
        private string tooltipText;
        private string errorText;
        private string warningText;
        private string infoText;
        private string statusText;
        private string resultText;
        private string outputText;
        private string inputText;
        private string searchText;
        private string filterText;
        private string sortText;
        private string groupKeyText;
        private string parentKeyText;
        private string childKeyText;
        private string rootNodeText;
        private string leafNodeText;
        private string selectedNodeText;
        private string draftNameText;
        private string backupPathText;
        private string exportPathText;
        private string importPathText;
        private string logPathText;
        private string cacheKeyText;
        private string sessionKeyText;
        private string userNameText;
        private string displayNameText;
        private string localeText;
        private string themeText;
        private string fontNameText;
        private string colorText;
        private string sizeText;
        private string widthText;
        private string heightText;
        private string xOffsetText;
        private string yOffsetText;
        private string zOffsetText;
        private string rotationText;
        private string scaleText;
        private string opacityText;
        private string lineStyleText;
        private string fillStyleText;
        private string borderStyleText;
        private string shapeText;
        private string gridText;
        private string columnText;
        private string rowText;
        private string cellText;
        private string headerCellText;
        private string footerCellText;
        private string dataCellText;
        private string emptyCellText;
        private string nullValueText;
        private string trueValueText;
        private string falseValueText;
        private string yesText;
        private string noText;
        private string okText;
        private string cancelText;
        private string browseText;
        private string helpText;
        private string refreshText;
        private string addText;
        private string removeText;
        private string moveUpText;
        private string moveDownText;
        private string saveText;
        private string resetText;
        private string loadText;
        private string deleteText;
        private string renameText;
        private string copyText;
        private string pasteText;
        private string undoText;
        private string redoText;
        private string exitText;
        private string startText;
        private string stopText;
        private string pauseText;
        private string continueText;
        private string previousText;
        private string nextText;
        private string firstText;
        private string lastText;
        private string pageNumberText;
        private string pageCountText;
        private string itemCountText;
        private string totalText;
        private string subtotalText;
        private string discountText;
        private string taxText;
        private string feeText;
        private string priceText;
        private string quantityText;
        private string unitPriceText;
        private string lineTotalText;
        private string invoiceNumberText;
        private string customerNameText;
        private string customerAddressText;
        private string customerPhoneText;
        private string customerEmailText;
        private string vendorNameText;
        private string vendorAddressText;
        private string vendorPhoneText;
        private string vendorEmailText;
        private string productCodeText;
        private string productNameText;
        private string productDescriptionText;
        private string productCategoryText;
        private string productBrandText;
        private string productModelText;
        private string productSerialText;
        private string productWeightText;
        private string productColorText;
        private string productSizeText;
        private string productMaterialText;
        private string productOriginText;
        private string productWarrantyText;
        private string productNotesText;
        private string stockLevelText;
        private string reorderLevelText;
        private string supplierNameText;
        private string supplierCodeText;
        private string shipmentDateText;
        private string deliveryDateText;
        private string dueDateText;
        private string paidDateText;
        private string startDateText;
        private string endDateText;
        private string paymentMethodText;
        private string paymentStatusText;
        private string bankNameText;
        private string accountNumberText;
        private string routingNumberText;
        private string cardNumberText;
        private string cardExpiryText;
        private string cardHolderText;
        private string securityCodeText;
        private string billingAddressText;
        private string shippingAddressText;
        private string countryText;
        private string stateProvinceText;
        private string cityText;
        private string postalCodeText;
        private string streetText;
        private string houseNumberText;
        private string apartmentText;
        private string phoneText;
        private string emailText;
        private string websiteText;
        private string faxText;
        private string contactPersonText;
        private string departmentText;
        private string jobTitleText;
        private string employeeIdText;
        private string hireDateText;
        private string salaryText;
        private string managerNameText;
        private string projectNameText;
        private string taskNameText;
        private string milestoneText;
        private string noteText;
        private string commentaryText;
        private string referenceText;
        private string linkText;
        private string tagText;
        private string versionNoteText;
        private string changeLogText;
        private string elementKind;
        /// <summary>
        /// The list fields are also left null by the constructor, which creates none of them
        /// itself.
        /// </summary>
        private List<string> existingPageNames;
        /// <summary>
        /// Lists of RDXMLTemplateElement, one per kind of record; the lists further down hold
        /// XMLutilities.RDXMLElement, a different type.
        /// </summary>
        private List<RDXMLTemplateElement> defaultCompanyElements;
        private List<RDXMLTemplateElement> defaultClientElements;
        private List<RDXMLTemplateElement> defaultSiteElements;
        private List<RDXMLTemplateElement> cellTemplates;
        private List<RDXMLTemplateElement> defaultObservationElements;
        private List<RDXMLTemplateElement> defaultFreetextElements;
        private List<RDXMLTemplateElement> companyTemplates;
        private List<RDXMLTemplateElement> clientTemplates;
        private List<RDXMLTemplateElement> siteTemplates;
        private List<RDXMLTemplateElement> surveyTemplates;
        private List<RDXMLTemplateElement> observationTemplates;
        private List<RDXMLTemplateElement> freetextTemplates;
        private List<XMLutilities.RDXMLElement> companyElements;
        private List<XMLutilities.RDXMLElement> clientElements;
        private List<XMLutilities.RDXMLElement> siteElements;
        private List<XMLutilities.RDXMLElement> surveyElements;
        private List<XMLutilities.RDXMLElement> observationElements;
        private List<XMLutilities.RDXMLElement> freetextElements;
        private List<XMLutilities.RDXMLElement> companyFormat;
        private List<XMLutilities.RDXMLElement> clientFormat;
        private List<XMLutilities.RDXMLElement> siteFormat;
        private List<XMLutilities.RDXMLElement> attributeElements;
        private List<XMLutilities.RDXMLElement> nodeElements;
        private List<XMLutilities.RDXMLElement> freetextFormat;
        /// <summary>
        /// Set once in the constructor from the language current at that moment, so a dialog built
        /// under en keeps pointing at the en folder.
        /// </summary>
        private string DataFolder;

        /// <summary>
        /// The order is folder setup, then InitializeComponent, then grid, localization and
        /// template lists. The folder and its sort file therefore exist before any of those calls
        /// runs, and a failure in the folder setup stops construction before any of them starts.
        /// </summary>
        public CreateStructure()
        {
            // Each dialog gets its own SettingsManager, made before anything else in the
            // constructor runs.
            this.Translator = new Support.SettingsManager();
            this.CaldeRexHost = CaldeRex.Instance;
            // Folder path is the documents folder, then Ralbevan, then the product name, then
            // Templates, then the current language. For example, a documents folder of
            // C:\Users\x\Documents, a product of P and a language of en give
            // C:\Users\x\Documents\Ralbevan\P\Templates\en. Each language gets its own folder, so
            // switching language points the dialog at a different set of templates.
            this.DataFolder = this.CaldeRexHost.MyDocumentsFolder + @"\Ralbevan\" + Application.ProductName + @"\Templates\" + this.CaldeRexHost.CurrentLanguage;
            // Exists returns false for a missing folder, and the setup below runs only in that
            // case. An existing folder is left as it is, even if CustomDGVSort.xml has since been
            // removed from it, so the file is not restored by a later run.
            if (!Directory.Exists(this.DataFolder))
            {
                // CreateDirectory also creates any missing parent folders, such as Ralbevan or
                // Templates, so a first run on a fresh profile needs no other setup.
                Directory.CreateDirectory(this.DataFolder);
                // Copies the sort file shipped in the Data folder beside the executable into the
                // new language folder, replacing any file of that name. If the source file is
                // absent, File.Copy throws and the constructor stops with the folder already made.
                // On the next run the folder exists, so the copy is not tried again.
                File.Copy(Application.StartupPath + @"\Data\CustomDGVSort.xml", this.DataFolder + @"\CustomDGVSort.xml", true);
            }
            // Runs only after the folder work above has succeeded.
            this.InitializeComponent();
            // The first of three set-up calls that run after InitializeComponent, in this order.
            this.InitializeResultsGrid();
            // Comes after InitializeResultsGrid and before InitializeTemplateLists; moving it
            // changes which of the other two runs first.
            this.ApplyLocalization();
            // Last step of construction, so it runs after the folder, the controls, the grid and
            // the localization set-up calls have all completed.
            this.InitializeTemplateLists();
        }

        /// <summary>
        /// disposing is true when called through Dispose() and false when called from the
        /// finalizer. The container is released only in the first case, because in the finalizer
        /// path other managed objects may already have been finalized.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The null check covers a form whose container was never created, which would
            // otherwise throw a NullReferenceException here.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            // Called whatever the value of disposing, so Form still releases its own resources on
            // both the Dispose() path and the finalizer path.
            base.Dispose(disposing);
        }
    }
}
