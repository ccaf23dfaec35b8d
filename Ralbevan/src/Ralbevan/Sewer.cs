/*
 * Loads sewer coding parameters from XML files into lists of code and definition records, fills a
 * small Windows form with them, and builds report values for one observation from those lists. The
 * constructor first picks the language's parameter file and copies it into the documents folder
 * when it is absent. It then matches the schema named by its argument among the XML files of the
 * language folder and fills every list from the matching file in the sewer template folder. The
 * Load handler fills the combos again from that file, and selecting a code shows its definition
 * and first rule and uses the rule to show or hide combos. SplitParameters reads one observation
 * from a segments file and turns each rule part of a code into a value, with GetValueFromCode
 * translating codes through the lists, so the constructor must have filled them first.
 */
using System;
using System.Drawing;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;

namespace Ralbevan
{
    /// <summary>
    /// A form that also serves as the store of sewer code lists. The public properties hand out the
    /// same list objects the readers fill, and SplitParameters reads from them, so an instance is
    /// useful for reports only after its constructor has run through the full load.
    /// </summary>
    public class Sewer : Form
    {
        #region VariableDeclarations

        private Support.SettingsManager settingsManager;
        /// <summary>
        /// Source of the current language, the documents and template folders and the exception log
        /// used throughout.
        /// </summary>
        private CaldeRex CaldeRex;
        private XMLutilities XMLutilities;

        /// <summary>
        /// One entry per code, in file order. cbSewerCodes gets its items in the same order, and
        /// the selection handler relies on that to index this list.
        /// </summary>
        private List<SewerCode> SewerCodeList;
        private List<SewerCodeTemplate> SewerCodeTemplateList;
        /// <summary>
        /// Filled from MaterialOpts/five, the same node as SewerUse, so both hold the same entries.
        /// GetValueFromCode uses it for optid4.
        /// </summary>
        private List<SewerDefinition> SewerMaterialsList;
        private List<SewerDefinition> SewerBandsList;
        private List<SewerDefinition> SewerShapes;
        private List<SewerDefinition> SewerFlowDirection;
        private List<SewerDefinition> SewerJoint;
        private List<SewerDefinition> SewerGrade;
        private List<SewerDefinition> SewerPercent;
        /// <summary>
        /// Filled from MaterialOpts/three, the same node SewerBandsList is read from.
        /// GetValueFromCode uses it for optid5 and optid6.
        /// </summary>
        private List<SewerDefinition> SewerClock;
        private List<SewerDefinition> SewerUse;
        private List<SewerDefinition> SewerLining;
        private List<SewerDefinition> SewerPurpose;
        private List<SewerDefinition> SewerWeather;



        /// <summary>
        /// Starts as an empty struct and is replaced only when a schema for the argument's name is
        /// found. The Schema property returns a copy, since SewerSchema is a struct.
        /// </summary>
        private SewerSchema SelectedSchema;
        public SewerSchema Schema
        {
            get { return SelectedSchema; }
        }
        /// <summary>
        /// These properties return the list objects themselves. The readers clear and refill the
        /// same objects rather than assigning new ones, so a reference taken here stays current
        /// after a reload, and changes made through it reach this form.
        /// </summary>
        public List<SewerCode> SewerCodes
        {
            get { return SewerCodeList; }
        }
        public List<SewerCodeTemplate> SewerTemplateCodes
        {
            get { return SewerCodeTemplateList; }
        }
        public List<SewerDefinition> SewerMaterials
        {
            get { return SewerMaterialsList; }
        }
        public List<SewerDefinition> SewerBands
        {
            get { return SewerBandsList; }
        }
        public List<SewerDefinition> Shapes
        {
            get { return SewerShapes; }
        }
        public List<SewerDefinition> FlowDirection
        {
            get { return SewerFlowDirection; }
        }
        public List<SewerDefinition> Joint
        {
            get { return SewerJoint; }
        }
        public List<SewerDefinition> Grade
        {
            get { return SewerGrade; }
        }
        public List<SewerDefinition> Percent
        {
            get { return SewerPercent; }
        }
        public List<SewerDefinition> Clock
        {
            get { return SewerClock; }
        }
        public List<SewerDefinition> Use
        {
            get { return SewerUse; }
        }
        public List<SewerDefinition> Lining
        {
            get { return SewerLining; }
        }
        public List<SewerDefinition> Purpose
        {
            get { return SewerPurpose; }
        }
        public List<SewerDefinition> Weather
        {
            get { return SewerWeather; }
        }

        /// <summary>
        /// Text found under the schemadoc element, set in the Load handler and shown as the first
        /// item of cbShape2.
        /// </summary>
        string SchemaDocFileName;
        /// <summary>
        /// Path of the parameter file in the documents folder, copied there from the startup folder
        /// if absent. Only the template list is read from it.
        /// </summary>
        string SelectedXMLSchemaFile;
        /// <summary>
        /// Path of the matched schema's file under the sewer template folder, from which every
        /// other list is read. Stays null when no schema matches or the copy fails.
        /// </summary>
        string SelectedXMLParamFile;
        /// <summary>
        /// Schemas of the current language found among the XML files of the language folder, built
        /// once in the constructor.
        /// </summary>
        List<SewerSchema> SchemaList;
        /// <summary>
        /// The constructor argument, compared with each schema's name element to choose the schema.
        /// </summary>
        string SelectedSchemaFile;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Items are the codes of SewerCodeList in list order, so SelectedIndex doubles as an index
        /// into that list.
        /// </summary>
        private ComboBox cbSewerCodes;
        /// <summary>
        /// Holds the material definitions and is shown only when a rule part ends in 8.
        /// </summary>
        private ComboBox cbMaterials;
        /// <summary>
        /// Gets the shape definitions followed by the lining definitions in the Load handler, and
        /// is shown only when a rule part ends in 1.
        /// </summary>
        private ComboBox cbShape1;
        /// <summary>
        /// Holds the schemadoc text and an empty item, and is shown only when a rule part ends in
        /// 4.
        /// </summary>
        private ComboBox cbShape2;
        /// <summary>
        /// Gets the band definitions and is never hidden by ShowComboBasedOnRule.
        /// </summary>
        private ComboBox cbFlowDir;
        private Label label1;
        /// <summary>
        /// Shows the Definition of the selected code, while labelRule shows its Rule1 text.
        /// </summary>
        private Label CodeDef;
        private Label label3;
        private Label labelRule;
        
#endregion  


        /// <summary>
        /// The order matters here. The language decides both the settings lookup and which schemas
        /// are listed, and the parameter file must exist in the documents folder before its path is
        /// stored. The lists are filled only after a schema named SewerFile is found and its file
        /// exists under the template folder. Any early return comes after the lists are allocated,
        /// so later code sees empty lists rather than null.
        /// </summary>
        public Sewer(string SewerFile)
        {

            string XMLLangFile;
            string ParamFileName;
            SewerSchema FoundSchema;

            SelectedSchemaFile = SewerFile;
            InitializeComponent();
            settingsManager = new Support.SettingsManager();
            CaldeRex = CaldeRex.Instance;
            XMLutilities = new XMLutilities();
            // Passed to every ReadSetting call below, so the parameter file name and the message
            // texts are looked up per language.
            XMLLangFile = "LangXML\\XMLParams_" + CaldeRex.CurrentLanguage.ToString();
		
            // Built before the lists so the schema lookup below can run. Listing may create the
            // language folder as a side effect.
            SchemaList = GetSchemaList();

            // The parameter file name comes from the language settings, with s_SewersParamXML.xml
            // passed as the default argument.
            ParamFileName = settingsManager.ReadSetting(XMLLangFile, "SewersParamFile", "s_SewersParamXML.xml");

            SelectedSchema = new Sewer.SewerSchema();
            SewerCodeList = new List<SewerCode>();
            SewerCodeTemplateList = new List<SewerCodeTemplate>();
            SewerMaterialsList = new List<SewerDefinition>();
            SewerBandsList = new List<SewerDefinition>();
            SewerShapes = new List<SewerDefinition>();
            SewerFlowDirection = new List<SewerDefinition>();
            SewerJoint = new List<SewerDefinition>();
            SewerGrade = new List<SewerDefinition>();
            SewerPercent = new List<SewerDefinition>();
            SewerClock = new List<SewerDefinition>();
            SewerUse = new List<SewerDefinition>();
            SewerLining = new List<SewerDefinition>();
            SewerPurpose = new List<SewerDefinition>();
            SewerWeather = new List<SewerDefinition>();

            // Copies the shipped parameter file from the startup folder into the documents folder
            // on first use. The copy runs only when the target is missing, so an existing copy is
            // kept.
            if (!File.Exists(CaldeRex.MyDocumentsFolder + "\\" + Application.ProductName + "\\" + ParamFileName))
            {
                try
                {
                    File.Copy(Application.StartupPath + "\\" + ParamFileName, CaldeRex.MyDocumentsFolder + "\\"  +Application.ProductName + "\\"  + ParamFileName, true);

                }
                catch (Exception ex1)
                {

					var ErrMsg = ex1.ToString() + "   Source: " + ex1.Source.ToString();

					DialogResult result = MessageBox.Show(ErrMsg);

					CaldeRex.AppendToExceptionFile(CaldeRex.MyDocumentsFolder + "\\" + Application.ProductName + "\\" + ParamFileName, ex1);
                    // After a failed copy the constructor returns early. The option lists then
                    // stay empty and SelectedXMLParamFile is never set.
                    return;
                }
            }

            // Set only after the file is known to exist in the documents folder, or after the copy
            // succeeded.
            SelectedXMLSchemaFile = CaldeRex.MyDocumentsFolder + "\\"  +Application.ProductName + "\\"  + ParamFileName;
            
            // Matches both language and name. List.Find on a list of structs returns a default
            // SewerSchema with all fields null when nothing matches.
            FoundSchema = SchemaList.Find(p => p.Lang == CaldeRex.CurrentLanguage.ToString() && p.name == SelectedSchemaFile);
            
            // ReadSchema sets FileName for every file it reads in full, so a null here means no
            // schema matched.
            if (FoundSchema.FileName != null)
            {
                SelectedSchema = FoundSchema;
                // Only the bare file name of the listed schema is kept, so the file is looked for
                // under SewerTemplateFolder, not in the language folder it was listed from. A
                // schema therefore needs a file of the same name in both places.
                SelectedXMLParamFile = CaldeRex.SewerTemplateFolder + "\\" + FoundSchema.FileName;
                // A missing template file shows a message whose text and caption come from the
                // language settings with numeric fallbacks. The constructor then returns with the
                // lists still empty.
                if (!File.Exists(SelectedXMLParamFile))
                {
                    string text = settingsManager.ReadSetting(XMLLangFile, "CreateFileForm", "203");
                    string caption = settingsManager.ReadSetting(XMLLangFile, "Text_SewerForm", "30");
                    MessageBox.Show(text + "\n" + SelectedXMLParamFile, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                
                // Rereads the schema from the template folder's file, so the header fields in that
                // file replace those of the listed copy.
                SelectedSchema = ReadSchema(SelectedXMLParamFile);
                
                // Material and code lists are filled here for SplitParameters. The Load handler
                // fills them again before building the combos.
                ReadSewerCodesXML(SelectedXMLParamFile, ref  SewerMaterialsList);
                ReadSewerCodesXML(SelectedXMLParamFile, ref  SewerCodeList);
                // The template list alone comes from the documents-folder parameter file. It is
                // not cleared before reading, so a second call would add to it.
                ReadDefinitionXMLList(SelectedXMLSchemaFile, ref  SewerCodeTemplateList);
                // Each list is read from one MaterialOpts child: one to Percent, three to Clock,
                // two to Grade, four to Shapes, nine to FlowDirection, ten to Joint, five to Use,
                // six to Lining, seven to Purpose and eight to Weather. A missing node leaves that
                // list empty after a message.
                ReadDefinitionXMLCodes(SelectedXMLParamFile, "MaterialOpts/one", ref SewerPercent);
                ReadDefinitionXMLCodes(SelectedXMLParamFile, "MaterialOpts/three", ref SewerClock);
                ReadDefinitionXMLCodes(SelectedXMLParamFile, "MaterialOpts/two", ref SewerGrade);
                // Reads MaterialOpts/three again, so Bands and Clock hold the same entries.
                ReadDefinitionXMLList(SelectedXMLParamFile, ref SewerBandsList);
                ReadDefinitionXMLCodes(SelectedXMLParamFile, "MaterialOpts/four", ref SewerShapes);
                ReadDefinitionXMLCodes(SelectedXMLParamFile, "MaterialOpts/nine", ref SewerFlowDirection);
                ReadDefinitionXMLCodes(SelectedXMLParamFile, "MaterialOpts/ten", ref SewerJoint);
                ReadDefinitionXMLCodes(SelectedXMLParamFile, "MaterialOpts/five", ref SewerUse);
                ReadDefinitionXMLCodes(SelectedXMLParamFile, "MaterialOpts/six", ref SewerLining);
                ReadDefinitionXMLCodes(SelectedXMLParamFile, "MaterialOpts/seven", ref SewerPurpose);
                ReadDefinitionXMLCodes(SelectedXMLParamFile, "MaterialOpts/eight", ref SewerWeather);

            }



        }
        /// <summary>
        /// The lists filled by the constructor are read again here. Each reader clears its list
        /// first, so the combos get every entry once.
        /// </summary>
        private void SewerForm_Load(object sender, EventArgs e)
        {
            //Fill the Comboboxes
            ReadSewerCodesXML(SelectedXMLParamFile, ref SewerMaterialsList);
            
            // If the constructor returned early, SelectedXMLParamFile is null or names a missing
            // file. Each reader here then fails to load, shows its message box and leaves its list
            // and combo empty.
            foreach (var item in SewerMaterialsList)
            {
              int res1=  cbMaterials.Items.Add(item.Definition) ;
            }
            ReadSewerCodesXML(SelectedXMLParamFile, ref SewerCodeList);
            foreach (var item in SewerCodeList)
            {
                int res1= cbSewerCodes.Items.Add(item.Code);
            }
            // Shape definitions and then lining definitions both go into cbShape1, so its items do
            // not map onto a single list by index.
            ReadDefinitionXMLNodes(SelectedXMLParamFile, "MaterialOpts/four", ref SewerShapes);
            foreach (var item in SewerShapes)
            {
                cbShape1.Items.Add(item.Definition);
            }
            ReadDefinitionXMLNodes(SelectedXMLParamFile, "MaterialOpts/six", ref SewerLining);
            foreach (var item in SewerLining)
            {
                int res1 = cbShape1.Items.Add(item.Definition);
            }
            // Band definitions, read from MaterialOpts/three, fill cbFlowDir.
            ReadDefinitionXMLList(SelectedXMLParamFile, ref SewerBandsList);
            foreach (var item in SewerBandsList)
            {
                int res1 = cbFlowDir.Items.Add(item.Definition);
            }
            // cbShape2 ends with two items: the schemadoc text, which is empty when none is found,
            // and an empty string.
            SchemaDocFileName = GetSchemaFilename(SelectedXMLParamFile);
            int res = cbShape2.Items.Add(SchemaDocFileName);

            cbShape2.Items.Add(string.Empty);
        }

        /// <summary>
        /// Lists the schema files of the current language. It makes sure the language folder
        /// exists, reads the header of every .xml file in it, and keeps those whose Lang element
        /// matches the current language. Files that fail to load show a message and are skipped,
        /// since their Lang stays null. An empty folder gives an empty list.
        /// </summary>
        public List<SewerSchema> GetSchemaList()
        {

            if (!Directory.Exists(CaldeRex.MyDocumentsFolder + "\\"  +Application.ProductName + "\\"  + CaldeRex.CurrentLanguage))
            {
                DirectoryInfo di = Directory.CreateDirectory(CaldeRex.MyDocumentsFolder + "\\"  +Application.ProductName + "\\"  + CaldeRex.CurrentLanguage);
            }
            var directory = new DirectoryInfo(CaldeRex.MyDocumentsFolder + "\\"  +Application.ProductName + "\\"  + CaldeRex.CurrentLanguage);
            FileInfo[] myFiles = directory.GetFiles();

            List<SewerSchema> lSewerTemplates = new List<SewerSchema>();
            foreach (FileInfo fi in myFiles)
            {
                // The extension test is case-insensitive, so .XML files count too.
                if (Path.GetExtension(fi.Name).ToLower() == ".xml")
                {
                    var s = ReadSchema(CaldeRex.MyDocumentsFolder + "\\"  +Application.ProductName + "\\"  + CaldeRex.CurrentLanguage + "\\" + fi.Name);
                    // A file in one language's folder is still dropped if its Lang element names
                    // another language.
                    if(s.Lang==CaldeRex.CurrentLanguage.ToString())
                        lSewerTemplates.Add( ReadSchema(CaldeRex.MyDocumentsFolder + "\\"  +Application.ProductName + "\\"  + CaldeRex.CurrentLanguage + "\\" + fi.Name));
                }
            }
            return lSewerTemplates;
        }



        #region XML Object
        /// <summary>
        /// Clears the target list first, so a repeat call replaces the list rather than adding to
        /// it. The path is taken from the root element, as in the other readers of the code set.
        /// </summary>
        private void ReadDefinitionXMLCodes(string selectedXMLParamFile, string path, ref List<SewerDefinition> SewerDefinitionList)
        {
            XmlDocument XMLdoc = new XmlDocument { XmlResolver = null };
            SewerDefinitionList.Clear();
            try
            {
                XMLdoc.Load(selectedXMLParamFile);
                XmlElement root = XMLdoc.DocumentElement;
                // When the path is missing the node is null, the next line throws, and the catch
                // shows the path with the error. The list is then empty because it was cleared
                // before the try.
                XmlNode node = root.SelectSingleNode(path);
                XmlNodeList childnodes = node.ChildNodes;
                for (int i = 0; i < childnodes.Count; i++)
                {
                    XmlNode innerNode = childnodes[i];
                    var innerChilds = innerNode.ChildNodes;
                    // Every child node yields one entry, including comment nodes and children
                    // without Code or Definition, whose fields then stay null. Code and Definition
                    // are matched by exact, case-sensitive element name.
                    SewerDefinition sw = new SewerDefinition();
                    foreach (XmlNode xNode in innerChilds)
                    {
                        if (xNode.Name == "Code") sw.Code = xNode.InnerText;
                        if (xNode.Name == "Definition") sw.Definition = xNode.InnerText;
                    }
                    SewerDefinitionList.Add(sw);
                }
            }
            catch (Exception ex1)
            {
                MessageBox.Show(path + " no coding " + ex1.ToString());
                CaldeRex.AppendToExceptionFile(ex1);
            }
        }
        /// <summary>
        /// Reads the header of a schema file into a SewerSchema: the name, ID, Lang and Edit
        /// children of the root, plus the bare file name. On any failure it shows a message, logs
        /// it and returns whatever was set so far. For a load failure that is a struct with all
        /// fields null.
        /// </summary>
        public SewerSchema ReadSchema(string FileName)
        {
            XmlDocument XMLdoc = new XmlDocument { XmlResolver = null };
            SewerSchema Schema = new SewerSchema();

            try
            {
                XMLdoc.Load(FileName);
                XmlElement root = XMLdoc.DocumentElement;
                // The query starts at the document node, so the file's root element must be named
                // schema. Any other root gives a null node and ends in the catch.
                XmlNode node = XMLdoc.SelectSingleNode("schema");

                XmlNodeList childnodes = node.ChildNodes;
                for (int i = 0; i < childnodes.Count; i++)
                {
                    XmlNode innerNode = childnodes[i];
                    if (innerNode.Name == "name") Schema.name = innerNode.InnerText;
                    if (innerNode.Name == "ID") Schema.ID = innerNode.InnerText;
                    if (innerNode.Name == "Lang") Schema.Lang = innerNode.InnerText;
                    if (innerNode.Name == "Edit") Schema.Edit = innerNode.InnerText;


                }
                // Only the name without directory is kept; the constructor joins it with the
                // template folder.
                Schema.FileName = Path.GetFileName(FileName);
            }
            catch (Exception ex1)
            {
                MessageBox.Show(FileName + " no coding " + ex1.ToString());
                CaldeRex.AppendToExceptionFile(FileName, ex1);
            }
            return Schema;
        }
        /// <summary>
        /// Clears the given list first, so a repeat call replaces the entries.
        /// </summary>
        private void ReadSewerCodesXML(string selectedXMLParamFile, ref List<SewerDefinition> SewerDefinitionList)
        {
            XmlDocument XMLdoc = new XmlDocument { XmlResolver = null };
            SewerDefinitionList.Clear();
            try
            {
                XMLdoc.Load(selectedXMLParamFile);
                XmlElement root = XMLdoc.DocumentElement;
                // Material entries come from MaterialOpts/five, the node the constructor also
                // reads into SewerUse.
                XmlNode node = root.SelectSingleNode("MaterialOpts/five");

                XmlNodeList childnodes = node.ChildNodes;
                for (int i = 0; i < childnodes.Count; i++)
                {
                    XmlNode innerNode = childnodes[i];
                    var innerChilds = innerNode.ChildNodes;
                    SewerDefinition observationOption=new SewerDefinition();
                    foreach (XmlNode xNode in innerChilds)
                    {
                        if (xNode.Name == "Code") observationOption.Code = xNode.InnerText;
                        if (xNode.Name == "Definition") observationOption.Definition = xNode.InnerText;
                    }
                    SewerDefinitionList.Add(observationOption);
                }
            }
            catch (Exception ex1)
            {
                MessageBox.Show(ex1.ToString());
                CaldeRex.AppendToExceptionFile(ex1);
            }
        }
        /// <summary>
        /// Clears the list first. The form builds combo items from this list in the same order,
        /// so the list and the combo must stay in step.
        /// </summary>
        private void ReadSewerCodesXML(string selectedXMLParamFile, ref List<SewerCode> SewerDefinitionList)
        {
            XmlDocument XMLdoc = new XmlDocument { XmlResolver = null };
            SewerDefinitionList.Clear();
            try
            {
                XMLdoc.Load(selectedXMLParamFile);
                XmlElement root = XMLdoc.DocumentElement;
                // Codes are read from the MaterialOps child of the root, each of its children
                // giving one SewerCode.
                XmlNode node = root.SelectSingleNode("MaterialOps");

                XmlNodeList childnodes = node.ChildNodes;
                for (int i = 0; i < childnodes.Count; i++)
                {
                    XmlNode innerNode = childnodes[i];
                    var innerChilds = innerNode.ChildNodes;
                    SewerCode observationOption = new SewerCode();
                    foreach (XmlNode xNode in innerChilds)
                    {

                        // Rule1 drives which combos the selection handler shows, and Rule2 drives
                        // the values SplitParameters builds.
                        if (xNode.Name == "Code") observationOption.Code = xNode.InnerText;
                        if (xNode.Name == "Definition") observationOption.Definition = xNode.InnerText;
                        if (xNode.Name == "Rule1") observationOption.Rule1 = xNode.InnerText;
                        if (xNode.Name == "Rule2") observationOption.Rule2 = xNode.InnerText;
                        if (xNode.Name == "Rule3") observationOption.Rule3 = xNode.InnerText;


                    }
                    SewerDefinitionList.Add(observationOption);
                }
            }
            catch (Exception ex1)
            {
                MessageBox.Show(ex1.ToString());
             
                CaldeRex.AppendToExceptionFile(ex1);
            }
        }
        /// <summary>
        /// Reads the SeweridsTemplate children into template records. Unlike the other readers it
        /// does not clear the list, so entries are appended to whatever it holds. On failure the
        /// list keeps what was added before the error.
        /// </summary>
        private void ReadDefinitionXMLList(string selectedXMLParamFile, ref List<SewerCodeTemplate> SewerDefinitionList)
        {
            XmlDocument XMLdoc = new XmlDocument { XmlResolver = null };
            try
            {
                XMLdoc.Load(selectedXMLParamFile);
                XmlElement root = XMLdoc.DocumentElement;
                XmlNode node = root.SelectSingleNode("SeweridsTemplate");

                XmlNodeList childnodes = node.ChildNodes;
                for (int i = 0; i < childnodes.Count; i++)
                {
                    XmlNode innerNode = childnodes[i];
                    var innerChilds = innerNode.ChildNodes;
                    SewerCodeTemplate observationOption = new SewerCodeTemplate();
                    foreach (XmlNode xNode in innerChilds)
                    {

                        if (xNode.Name == "Example1") observationOption.Example1 = xNode.InnerText;
                        if (xNode.Name == "Example2") observationOption.Example2 = xNode.InnerText;
                        if (xNode.Name == "Example3") observationOption.Example3 = xNode.InnerText;
                        if (xNode.Name == "Usage") observationOption.Usage = xNode.InnerText;
                        if (xNode.Name == "Rule1") observationOption.Rule1 = xNode.InnerText;
                        if (xNode.Name == "Rule2") observationOption.Rule2 = xNode.InnerText;
                        if (xNode.Name == "Rule3") observationOption.Rule3 = xNode.InnerText;


                    }
                    SewerDefinitionList.Add(observationOption);
                }
            }
            catch (Exception ex1)
            {
                 DialogResult result1 = MessageBox.Show(ex1.ToString());
                CaldeRex.AppendToExceptionFile(ex1);
            }
        }
        /// <summary>
        /// Works like ReadDefinitionXMLCodes, clearing the list and adding one entry per child of
        /// the node at path, but its error message leaves out the path.
        /// </summary>
        private void ReadDefinitionXMLNodes(string selectedXMLParamFile, string path, ref List<SewerDefinition> SewerDefinitionList)
        {
            XmlDocument XMLdoc = new XmlDocument { XmlResolver = null };
            SewerDefinitionList.Clear();
            try
            {
                XMLdoc.Load(selectedXMLParamFile);
                XmlElement root = XMLdoc.DocumentElement;
                XmlNode node = root.SelectSingleNode(path);

                XmlNodeList childnodes = node.ChildNodes;
                for (int i = 0; i < childnodes.Count; i++)
                {
                    var innerChilds = childnodes[i].ChildNodes;
                    SewerDefinition definition = new SewerDefinition();
                    foreach (XmlNode xNode in innerChilds)
                    {
                        if (xNode.Name == "Code") definition.Code = xNode.InnerText;
                        if (xNode.Name == "Definition") definition.Definition = xNode.InnerText;
                    }
                    SewerDefinitionList.Add(definition);
                }
            }
            catch (Exception ex1)
            {
                MessageBox.Show(ex1.ToString());
                CaldeRex.AppendToExceptionFile(ex1);
            }
        }
        /// <summary>
        /// Returns the first text found one level below the schemadoc element; for example,
        /// schemadoc holding &lt;a&gt;x&lt;/a&gt; gives x. Text placed directly in schemadoc is not
        /// found, because the loop looks only inside its child nodes. No text, a missing element or
        /// a load failure gives an empty string.
        /// </summary>
        private string GetSchemaFilename(string selectedXMLParamFile)
        {
            
            XmlDocument XMLdoc = new XmlDocument { XmlResolver = null };
            try
            {
                XMLdoc.Load(selectedXMLParamFile);
                XmlElement root = XMLdoc.DocumentElement;
                XmlNode node = root.SelectSingleNode("schemadoc");

                XmlNodeList childnodes = node.ChildNodes;
                for (int i = 0; i < childnodes.Count; i++)
                {
                    XmlNode innerNode = childnodes[i];
                    var innerChilds = innerNode.ChildNodes;
                    string Filename = string.Empty;
                    foreach (XmlNode xNode in innerChilds)
                    {
                        // #text is the node name of an XmlText node, so the first text child ends
                        // the search at once.
                        if (xNode.Name == "#text")
                        {
                            Filename = xNode.InnerText;
                            return Filename;
                        }
                    }
                }
            }
            catch (Exception ex1)
            {
                MessageBox.Show(ex1.ToString());
                CaldeRex.AppendToExceptionFile(ex1);
            }
            return string.Empty;
        }
        /// <summary>
        /// Replaces the list with the entries from MaterialOpts/three.
        /// </summary>
        private void ReadDefinitionXMLList(string selectedXMLParamFile, ref List<SewerDefinition> SewerDefinitionList)
        {
            XmlDocument XMLdoc = new XmlDocument { XmlResolver = null };
            SewerDefinitionList.Clear();
            try
            {
                XMLdoc.Load(selectedXMLParamFile);
                XmlElement root = XMLdoc.DocumentElement;
                XmlNode node = root.SelectSingleNode("MaterialOpts/three");

                XmlNodeList childnodes = node.ChildNodes;
                for (int i = 0; i < childnodes.Count; i++)
                {
                    XmlNode innerNode = childnodes[i];
                    var innerChilds = innerNode.ChildNodes;
                    SewerDefinition sw = new SewerDefinition();
                    foreach (XmlNode xNode in innerChilds)
                    {
                        if (xNode.Name == "Code") sw.Code = xNode.InnerText;
                        if (xNode.Name == "Definition") sw.Definition = xNode.InnerText;

                    }
                    SewerDefinitionList.Add(sw);
                }
            }
            catch (Exception ex1)
            {
                DialogResult result1 = MessageBox.Show(ex1.ToString());
                CaldeRex.AppendToExceptionFile(ex1);
            }
        }


        #endregion

        #region UI OnChanged Event handlers

        /// <summary>
        /// Relies on the cbSewerCodes items matching SewerCodeList index for index. A Rule1 of NA
        /// leaves the combos as they were. Any other rule loses everything up to the first colon
        /// and the rest is passed on. For Rule1 R:a1,b8 the rest is a1,b8. Without a colon IndexOf
        /// gives -1, so the whole rule is passed.
        /// </summary>
        private void cbSewerCodes_SelectedIndexChanged(object sender, EventArgs e)
        {
            string RuleOne = string.Empty;
            CodeDef.Text = SewerCodeList[cbSewerCodes.SelectedIndex].Definition;
            labelRule.Text = SewerCodeList[cbSewerCodes.SelectedIndex].Rule1;
            if (SewerCodeList[cbSewerCodes.SelectedIndex].Rule1 != "NA")
            {
                RuleOne = SewerCodeList[cbSewerCodes.SelectedIndex].Rule1;
                RuleOne = RuleOne.Substring(RuleOne.IndexOf(":") + 1);
                ShowComboBasedOnRule(RuleOne);
            }
        }
        /// <summary>
        /// Hides cbShape1, cbMaterials and cbShape2, then shows each one whose digit ends some
        /// comma-separated part: 4 for cbShape2, 1 for cbShape1 and 8 for cbMaterials. Only the
        /// last character counts, so a1,b8 shows cbShape1 and cbMaterials, and 14 counts as 4. Each
        /// part must be non-empty, since Substring with Length - 1 fails on an empty part, as from
        /// a trailing comma.
        /// </summary>
        private void ShowComboBasedOnRule(string RuleList)
        {

            string RuleOne = RuleList;
            var SplitUpRules = RuleOne.Split(new char[] { ',' });
            cbShape1.Visible = false;
            cbMaterials.Visible = false;
            cbShape2.Visible = false;
            for (int i = 0; i < SplitUpRules.Length; i++)
            {
                if (SplitUpRules[i].Substring(SplitUpRules[i].Length - 1) == "4") cbShape2.Visible = true;
                if (SplitUpRules[i].Substring(SplitUpRules[i].Length - 1) == "1") cbShape1.Visible = true;
                if (SplitUpRules[i].Substring(SplitUpRules[i].Length - 1) == "8") cbMaterials.Visible = true;

            }

        }

#endregion

        #region SewerSegment Report Generation method
        /// <summary>
        /// Builds the report values of one code for one observation: element 0 is the code,
        /// followed by one entry per comma-separated part of Rule2. An unknown or empty code gives
        /// NA, NA, and a Definition without an XXX placeholder returns the code alone. ObsIndex
        /// picks the child of Sewersegments/SewerTemplated in FileName, counted from zero, whose
        /// elements supply the option values. The lists must already be filled, since
        /// GetValueFromCode looks codes up in them.
        /// </summary>
        public string[] SplitParameters(string FileName, string Code, int ObsIndex)
        {
            List<SewerParameterInput.ObservationIDStruct> observationOptions = new List<SewerParameterInput.ObservationIDStruct>(); ;

            // List.Find returns a default SewerCode with null fields when the code is absent,
            // which the next line turns into NA.
            SewerCode CodeString = SewerCodeList.Find(c => c.Code == Code);

            if (CodeString.Code == null) return "NA,NA".Split(',');
            if (CodeString.Code == string.Empty) return "NA,NA".Split(',');
            List<string> Variables = new List<string>();

            Variables.Add(Code);
            string input = CodeString.Definition;

                string stringToCheck=input;
                int idx = 0;

                XmlDocument doc = new XmlDocument { XmlResolver = null };
                // The file is loaded and Rule2 is split before the placeholder test. A missing
                // file or a null Rule2 therefore throws to the caller even for definitions without
                // XXX.
                doc.Load(FileName);
                var Rule2string = CodeString.Rule2.Split(',');

                // The path starts at the document node, so the root element of FileName must be
                // Sewersegments.
                XmlNode node = doc.SelectSingleNode("Sewersegments/SewerTemplated");

                XmlNodeList nodes = node.ChildNodes;
                stringToCheck = input;
                int counter = 0;

                List<CharacterRange> cr = new List<CharacterRange>();
                // Walks the placeholders of the definition and records each one as a range of
                // three characters. For AXXXBXXXC the first pass finds index 1, leaves BXXXC in
                // input and moves idx to 4. The second pass finds 5 and leaves C, and the loop
                // then stops with counter 2 and ranges at 1 and 5.
                if (stringToCheck.IndexOf("XXX") != -1)
                {
                    while (input.IndexOf("XXX")!= -1)
                    {
                        input = stringToCheck.Substring(stringToCheck.IndexOf("XXX", idx) + 3);
                        idx = stringToCheck.IndexOf("XXX", idx);
                        CharacterRange range = new CharacterRange(idx, 3);
                        idx += 3;
                        cr.Add(range);
                        counter++;
                    }
                
                    #region Node data into structtemp
                
                    // ObsIndex must be a valid child index. Otherwise the loop below throws
                    // outside the per-rule try, and the exception reaches the caller.
                    XmlNode SewerSegmentNode = nodes[ObsIndex];
               
                
                    // Every child element becomes one option keyed by its ID attribute, holding
                    // OBSTYPE as its type, the element name and its text. Each child must carry
                    // both attributes.
                    foreach (XmlNode xNode in SewerSegmentNode.ChildNodes)
                    {
                        var observationOption = new SewerParameterInput.ObservationIDStruct();
                        var atts = xNode.Attributes;

                        var att = atts["ID"];
                        observationOption.OptID = att.Value;
                        att = atts["OBSTYPE"];
                        observationOption.Type = att.Value;

                        observationOption.Name = xNode.Name;
                        observationOption.Value = xNode.InnerText;
                        observationOptions.Add(observationOption);
                    }
                    #endregion
                    SewerParameterInput.ObservationIDStruct tmpfound = new SewerParameterInput.ObservationIDStruct();
                    SewerParameterInput.ObservationIDStruct tmpfound2 = new SewerParameterInput.ObservationIDStruct();
                    // Each rule gets its own try, so one bad entry shows a message and adds an
                    // empty value for that entry while the later rules still run.
                    for (int i = 0; i < Rule2string.Length; i++)
                    {
                        try
                        {
                            // A rule part has the form condition?source. The source is an option
                            // ID whose value is translated by GetValueFromCode. A part without '?'
                            // fails on results10[1] and takes the catch.
                            var results10 = Rule2string[i].Split(new char[] { '?' });
                            if (Rule2string[i].StartsWith("optdpnd"))
                            {
                                // Substring(7) drops the "optdpnd" prefix of the part before '?',
                                // and the rest is used as the option ID to look up.
                                string regexPattern = results10[0].Substring(7);
                                tmpfound = observationOptions.Find(y => y.OptID == regexPattern);

                                // For optdpnd the source is used only when the condition option is
                                // empty. For optdpndX?optid1, with X empty and optid1 holding a
                                // code found in SewerPercent, that entry's definition is added; if
                                // X has a value, an empty string is added. An unknown condition ID
                                // leaves Value null, so Equals throws and the catch adds the empty
                                // value.
                                if (tmpfound.Value.Equals(string.Empty))
                                {
                                    tmpfound2 = observationOptions.Find(y => y.OptID == results10[1]);
                                    var replaceValue = GetValueFromCode(results10[1], tmpfound2.Value);
                                    Variables.Add(replaceValue);
                                }
                                else
                                    Variables.Add(string.Empty);
                            }
                            else
                            {
                                tmpfound = observationOptions.Find(y => y.OptID == results10[0]);
                                // Plain parts work the other way round: the source is used only
                                // when the condition option has a value. An unknown condition ID
                                // gives a null Value, which counts as not empty here.
                                if (tmpfound.Value != string.Empty)
                                {

                                    tmpfound2 = observationOptions.Find(y => y.OptID == results10[1]);
                                    var replaceValue = GetValueFromCode(results10[1], tmpfound2.Value);
                                    Variables.Add(replaceValue);
                                }
                                else
                                    Variables.Add(string.Empty);
                            }

                        }
                        catch (Exception ex1)
                        {
                            // Variables[0] is always the code, so the message names both the code
                            // and the failing rule part.
                            string ErrMesg = string.Format("Error in :Code:{0} Rule:{1}", Variables[0], Rule2string[i]);
                            MessageBox.Show(ErrMesg + "\n" + ex1.Message + "\n" + ex1.StackTrace);
                            CaldeRex.AppendToExceptionFile(ErrMesg, ex1);
                            Variables.Add(string.Empty);
                        }
                    }
                }
            
            // With placeholders present, the array holds 1 plus the number of Rule2 parts, since
            // each part adds exactly one value, which is empty on failure.
            return Variables.ToArray();
        }

        

        /// <summary>
        /// Translates a code into its definition through the list chosen by the option ID: Clock
        /// for optid5 and optid6, Percent for optid1, the bands for optid2 and the materials for
        /// optid4. Any other ID, or a code not found, leaves a default struct with a null
        /// Definition, so the code comes back unchanged. For an entry with Code A and Definition B,
        /// (optid1, A) gives B and (optid3, A) gives A.
        /// </summary>
        private string GetValueFromCode(string optid, string code)
        {

            SewerDefinition SewerListElement = new SewerDefinition(); ;
            if (optid == "optid5" || optid == "optid6") SewerListElement = Clock.Find(j => j.Code == code);
            else if (optid == "optid1") SewerListElement = SewerPercent.Find(j => j.Code == code);
            else if (optid == "optid2") SewerListElement = SewerBandsList.Find(j => j.Code == code);
            else if (optid == "optid4") SewerListElement = SewerMaterialsList.Find(j => j.Code == code);
            if (SewerListElement.Definition != null)
                return SewerListElement.Definition;
            else
                return code;
        }

        #endregion


        /// <summary>
        /// Disposes the component container only when called with disposing true, then lets the
        /// base form release its own resources.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
                if (components != null)
                {
                    components.Dispose();
                }
			}
			base.Dispose( disposing );
		}



        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.cbSewerCodes = new ComboBox();
            this.cbMaterials = new ComboBox();
            this.cbShape1 = new ComboBox();
            this.cbShape2 = new ComboBox();
            this.cbFlowDir = new ComboBox();
            this.CodeDef = new Label();
            this.labelRule = new Label();
            this.label1 = new Label();
            this.label3 = new Label();


            this.SuspendLayout();
            // 
            // cbSewerCodes
            // 
            this.cbSewerCodes.FormattingEnabled = true;
            this.cbSewerCodes.Location = new System.Drawing.Point( 12 , 18 ) ;
            this.cbSewerCodes.Name =  "_ComboBox"; 
            this.cbSewerCodes.Size = new System.Drawing.Size( 84 , 21  ) ;
            this.cbSewerCodes.TabIndex = 3;
            this.cbSewerCodes.SelectedIndexChanged += new System.EventHandler( this.cbSewerCodes_SelectedIndexChanged );
            // 
            // cbMaterials
            // 
            this.cbMaterials.FormattingEnabled = true;
            this.cbMaterials.Location = new System.Drawing.Point( 102 , 18  ) ;
            this.cbMaterials.Name =  "_ComboBox";
            this.cbMaterials.Size = new System.Drawing.Size( 223 , 21 ) ;
            this.cbMaterials.TabIndex = 4;
            // 
            // cbShape1
            // 
            this.cbShape1.FormattingEnabled = true;
            this.cbShape1.Location = new System.Drawing.Point( 331 , 18 ) ;
            this.cbShape1.Name =  "_ComboBox";
            this.cbShape1.Size = new System.Drawing.Size( 50 , 21 ) ;
            this.cbShape1.TabIndex = 5;
            // 
            // cbShape2
            // 
            this.cbShape2.FormattingEnabled = true;
            this.cbShape2.Location = new System.Drawing.Point( 387 , 18 ) ;
            this.cbShape2.Name =  "_ComboBox";
            this.cbShape2.Size = new System.Drawing.Size( 50 , 21 ) ;
            this.cbShape2.TabIndex = 6;
            // 
            // cbFlowDir
            // 
            this.cbFlowDir.FormattingEnabled = true ;
            this.cbFlowDir.Location = new System.Drawing.Point( 443 , 18 ) ;
            this.cbFlowDir.Name =  "_ComboBox" ;
            this.cbFlowDir.Size = new System.Drawing.Size( 93 , 21 ) ;
            this.cbFlowDir.TabIndex = 7;
            // 
            // CodeDef
            // 
            this.CodeDef.AutoSize = true;
            this.CodeDef.Location = new System.Drawing.Point( 109 , 306 ) ;
            this.CodeDef.Name =  "label1" ;
            this.CodeDef.Size = new System.Drawing.Size( 58 , 13 ) ;
            this.CodeDef.TabIndex = 8;
			this.CodeDef.Text=	( "Parameters" ) ;
            // 
            // labelRule
            // 
            this.labelRule.AutoSize = true ;
            this.labelRule.Location = new System.Drawing.Point( 109 , 331 ) ;
            this.labelRule.Name =  "label2" ;
            this.labelRule.Size = new System.Drawing.Size( 24 , 13 ) ;
            this.labelRule.TabIndex = 9;
            this.labelRule.Text=( "Rules "	) ;
            // 
            // label1
            // 
            this.label1.AccessibleRole = AccessibleRole.None;
            this.label1.AutoSize = true ;
            this.label1.Location = new System.Drawing.Point( 12 , 306 ) ;
            this.label1.Name =  "label3";
            this.label1.Size = new System.Drawing.Size( 60 , 13 ) ;
            this.label1.TabIndex = 10;
			this.label1.Text=	( "Definition "	) ;
            // 
            // label3
            // 
            this.label3.AccessibleRole = AccessibleRole.None;
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point( 12 , 331 ) ;
            this.label3.Name =  "label4";
            this.label3.Size = new System.Drawing.Size( 29 , 13 ) ;
            this.label3.TabIndex = 11;
			this.label3.Text=	( "Rule "	) ;
            // 
            // Sewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F , 13F ) ;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size( 654 , 425 ) ;
            this.Controls.Add( this.label3 ) ;
            this.Controls.Add( this.label1 ) ;
            this.Controls.Add( this.labelRule ) ;
            this.Controls.Add( this.CodeDef ) ;
            this.Controls.Add( this.cbFlowDir ) ;
            this.Controls.Add( this.cbShape2 ) ;
            this.Controls.Add( this.cbShape1 ) ;
            this.Controls.Add( this.cbMaterials ) ;
            this.Controls.Add( this.cbSewerCodes ) ;
			this.Name = "Sewer";
			this.Text = "Sewer";
            this.Load += new System.EventHandler( this.SewerForm_Load ) ;
            this.ResumeLayout( false );
            this.PerformLayout();


        }
        #endregion

        #region SupportClasses
        /// <summary>
        /// Header of a schema file as read by ReadSchema. A default value, with every field null,
        /// marks no match in the constructor.
        /// </summary>
        public struct SewerSchema
        {
            /// <summary>
            /// File name without directory.
            /// </summary>
            public string FileName;
            public string name;
            public string ID;
            public string Lang;
            public string Edit;
        }
        /// <summary>
        /// One code entry read from MaterialOps. Rule1 selects which combos to show, and Rule2
        /// lists the condition?source parts that SplitParameters evaluates.
        /// </summary>
        public struct SewerCode
        {
            public string Code;
            public string Definition;
            public string Rule1;
            public string Rule2;
            public string Rule3;
        }
        /// <summary>
        /// One entry of SeweridsTemplate. Fields stay null for children the file does not have.
        /// </summary>
        public struct SewerCodeTemplate
        {
            public string Example1;
            public string Example2;
            public string Example3;
            public string Usage;
            public string Rule1;
            public string Rule2;
            public string Rule3;
        }
        /// <summary>
        /// A code with its display text, as used by every option list. A null Definition marks a
        /// failed lookup in GetValueFromCode.
        /// </summary>
        public struct SewerDefinition
        {
            public string Code;
            public string Definition;
           
        }
#endregion


    }
}
