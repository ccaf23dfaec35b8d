/*
 * Loads a sewer defect-code template from XML into a set of definition lists, and writes those
 * lists back out as a template file. The constructor looks at the XML files in the product folder
 * under My Documents whose language matches the current one, and picks the schema named by the
 * DefectCodeTemplate setting. It then fills each definition list from that schema's file in the
 * template folder. LoadCodesFromText adds codes from a tab-separated text file, matching each line
 * to a Sewer object's codes by definition. SaveSchema serializes the schema header, every
 * definition list and the gathered codes through the shared document field, which the Append
 * helpers write into.
 */
using System;
using System.IO;
using System.Text;
using Ralbevan;

namespace Support
{
    /// <summary>
    /// Each instance loads its own copy of the lists when constructed; besides the settings object
    /// from CaldeRex.Instance, nothing shown is shared between instances.
    /// </summary>
    internal class DefectCodeCatalog
    {
        #region Private instance variables
        /// <summary>
        /// Codes gathered by LoadCodesFromText; exposed through Codes and written by SaveSchema
        /// under CodeTemplates.
        /// </summary>
        private System.Collections.Generic.List<Ralbevan.Sewer.SewerCode> codes;
        private System.Collections.Generic.List<Ralbevan.Sewer.SewerCodeTemplate> codeTemplates;
        /// <summary>
        /// The twelve definition lists that follow each hold Code and Definition pairs in file
        /// order. The constructor fills each from its template section, and SaveSchema writes each
        /// back under that section's element name; defectCodes maps to DefectCode and
        /// extraDefinitions to the packed section name.
        /// </summary>
        private System.Collections.Generic.List<Ralbevan.Sewer.SewerDefinition> defectCodes;
        private System.Collections.Generic.List<Ralbevan.Sewer.SewerDefinition> referencePoints;
        private System.Collections.Generic.List<Ralbevan.Sewer.SewerDefinition> grades;
        private System.Collections.Generic.List<Ralbevan.Sewer.SewerDefinition> continuousDefects;
        private System.Collections.Generic.List<Ralbevan.Sewer.SewerDefinition> extraDefinitions;
        private System.Collections.Generic.List<Ralbevan.Sewer.SewerDefinition> codeDefinitions;
        private System.Collections.Generic.List<Ralbevan.Sewer.SewerDefinition> pipeProperties;
        private System.Collections.Generic.List<Ralbevan.Sewer.SewerDefinition> pipeFeatures;
        private System.Collections.Generic.List<Ralbevan.Sewer.SewerDefinition> jointDescriptions;
        private System.Collections.Generic.List<Ralbevan.Sewer.SewerDefinition> infiltrationDescriptions;
        private System.Collections.Generic.List<Ralbevan.Sewer.SewerDefinition> operationDescriptions;
        private System.Collections.Generic.List<Ralbevan.Sewer.SewerDefinition> tapDescriptions;

        /// <summary>
        /// Full path of the chosen template, built from SewerTemplateFolder and the schema's
        /// FileName; set only when a schema with a file name is found.
        /// </summary>
        private String templatePath;
        /// <summary>
        /// XML document being built by SaveSchema; the Append helpers create their nodes from this
        /// field, so they only work while a save is in progress.
        /// </summary>
        private System.Xml.XmlDocument document;

        private Ralbevan.CaldeRex settings;
        private SettingsManager translator;

        /// <summary>
        /// Header of the loaded template; stays a fresh SewerSchema when no default schema is
        /// found, and keeps the folder entry when that entry's file is missing.
        /// </summary>
        private Ralbevan.Sewer.SewerSchema currentSchema;
        /// <summary>
        /// Schemas found by FindSchemas for the current language, searched once in the constructor.
        /// </summary>
        private System.Collections.Generic.List<Ralbevan.Sewer.SewerSchema> schemas;
        #endregion

        /// <summary>
        /// Order matters: settings must be assigned before FindSchemas, which reads the folder and
        /// language from it. All lists are created before any early return, so they are not null
        /// even when no template loads.
        /// </summary>
        public DefectCodeCatalog()
        {

            settings = Ralbevan.CaldeRex.Instance;
            translator = new SettingsManager();
            schemas = FindSchemas();
            codes = new System.Collections.Generic.List<Ralbevan.Sewer.SewerCode>();
            currentSchema = new Ralbevan.Sewer.SewerSchema();
            codes = new System.Collections.Generic.List<Ralbevan.Sewer.SewerCode>();
            codeTemplates = new System.Collections.Generic.List<Ralbevan.Sewer.SewerCodeTemplate>();
            defectCodes = new System.Collections.Generic.List<Ralbevan.Sewer.SewerDefinition>();
            referencePoints = new System.Collections.Generic.List<Ralbevan.Sewer.SewerDefinition>();
            grades = new System.Collections.Generic.List<Ralbevan.Sewer.SewerDefinition>();
            continuousDefects = new System.Collections.Generic.List<Ralbevan.Sewer.SewerDefinition>();
            extraDefinitions = new System.Collections.Generic.List<Ralbevan.Sewer.SewerDefinition>();
            codeDefinitions = new System.Collections.Generic.List<Ralbevan.Sewer.SewerDefinition>();
            pipeProperties = new System.Collections.Generic.List<Ralbevan.Sewer.SewerDefinition>();
            pipeFeatures = new System.Collections.Generic.List<Ralbevan.Sewer.SewerDefinition>();
            jointDescriptions = new System.Collections.Generic.List<Ralbevan.Sewer.SewerDefinition>();
            infiltrationDescriptions = new System.Collections.Generic.List<Ralbevan.Sewer.SewerDefinition>();
            operationDescriptions = new System.Collections.Generic.List<Ralbevan.Sewer.SewerDefinition>();
            tapDescriptions = new System.Collections.Generic.List<Ralbevan.Sewer.SewerDefinition>();


            // IsDefaultTemplate gives the first schema whose language and name match the settings;
            // a null FileName on the result skips all loading and leaves every list empty.
            Ralbevan.Sewer.SewerSchema schema = schemas.Find(IsDefaultTemplate);

            if (schema.FileName != null)
            {
                currentSchema = schema;
                // For example, a template folder of C:\T and a FileName of a.xml give C:\T\a.xml;
                // the empty strings add nothing.
                templatePath = settings.SewerTemplateFolder + "" + @"\" + "" + schema.FileName;

                if (!File.Exists(templatePath))
                {

                    // Error text and title are read from the section named Lang plus the current
                    // language, so the message follows the UI language.
                    string message =
                        translator.ReadSetting("Lang" + settings.CurrentLanguage.ToString() + "", "StringTable1_ID", "msgStringTemplate_Error_1005");
                    string title =
                        translator.ReadSetting("Lang" + settings.CurrentLanguage.ToString() + "", "StringTable1_ID", "msgStringTemplate_E_Title");

                    System.Windows.Forms.MessageBox.Show(
                        message + Environment.NewLine + templatePath,
                        title,
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Error);

                    // Returning here leaves currentSchema set to the folder's entry and every list
                    // empty.
                    return;
                }

                // Reloads the header from the template file itself, replacing the entry found in
                // the folder scan.
                currentSchema = LoadSchema(templatePath);


                // Each loader parses the file again and appends to its own list; a section missing
                // from the file makes only that loader show and log an exception, while the others
                // still run.
                LoadDefectCodes(templatePath, ref defectCodes);
                LoadDefinitions(templatePath, "PIPE_FEATURE", ref pipeFeatures);
                LoadDefinitions(templatePath, "PIPE_PROPERTIES", ref pipeProperties);
                LoadDefinitions(templatePath, "CODE", ref codeDefinitions);
                LoadReferencePoints(templatePath, ref referencePoints);
                LoadDefinitions(templatePath, "GRADE", ref grades);
                LoadDefinitions(templatePath, "CONTINUOUS_DEFECT", ref continuousDefects);
                LoadDefinitions(templatePath, EmbeddedStrings.ReadPackedString(366), ref extraDefinitions);
                LoadDefinitions(templatePath, "JOINT_DESCRIPTION", ref jointDescriptions);
                LoadDefinitions(templatePath, "INFILTRATION_DESCRIPTION", ref infiltrationDescriptions);
                LoadDefinitions(templatePath, "OPERATION_DESCRIPTION", ref operationDescriptions);
                LoadDefinitions(templatePath, "TAP_DESCRIPTION", ref tapDescriptions);
            }

        }

        #region Properties
        /// <summary>
        /// Returns the live list, not a copy, so items a caller adds or removes are what SaveSchema
        /// writes.
        /// </summary>
        public System.Collections.Generic.List<Ralbevan.Sewer.SewerCode> Codes
        {
            get { return codes; }
        }
        #endregion


        #region Public Methods
        /// <summary>
        /// Writes folder\name.xml, where name is the schema's name field; for example, folder
        /// C:\Out and name Std give C:\Out\Std.xml. Every section is written even when empty, and
        /// the loaders find sections by element name, so their order in the file does not affect
        /// loading.
        /// </summary>
        public void SaveSchema(string folder, Ralbevan.Sewer.SewerSchema schema)
        {
            // Assigned first because AppendSchema, AppendDefinitions and AppendCodeTemplates
            // create their nodes from this field.
            document = new System.Xml.XmlDocument();

            System.Xml.XmlDeclaration declaration = document.CreateXmlDeclaration("1.0", "utf-8", null);

            System.Xml.XmlElement templateElement = document.CreateElement("Template");
            // DocumentElement is still null here, so InsertBefore adds the declaration at the end
            // of the empty document; the root appended next then follows it, keeping the
            // declaration first.
            document.InsertBefore(declaration, document.DocumentElement);
            System.Xml.XmlNode templateNode = document.AppendChild(templateElement);

            System.Xml.XmlElement schemaElement = document.CreateElement("Schema");
            System.Xml.XmlNode schemaNode = document.DocumentElement.AppendChild(schemaElement);
            // The header gets Name, ID, Lang and Edit, the four children LoadSchema reads back.
            AppendSchema(document, schema, schemaElement);

            System.Xml.XmlElement defectCodeElement = document.CreateElement("DefectCode");
            System.Xml.XmlNode defectCodeNode = document.DocumentElement.AppendChild(defectCodeElement);
            AppendDefinitions(document, defectCodes, defectCodeElement);

            System.Xml.XmlElement pipeFeatureElement = document.CreateElement("PIPE_FEATURE");
            System.Xml.XmlNode pipeFeatureNode = document.DocumentElement.AppendChild(pipeFeatureElement);
            AppendDefinitions(document, pipeFeatures, pipeFeatureElement);

            // The element name comes from the same packed string the constructor uses to load
            // extraDefinitions, so saving and loading use the same section.
            System.Xml.XmlElement extraElement = document.CreateElement(EmbeddedStrings.ReadPackedString(366));
            document.DocumentElement.AppendChild(extraElement);
            AppendDefinitions(document, extraDefinitions, extraElement);

            System.Xml.XmlElement pipePropertiesElement = document.CreateElement("PIPE_PROPERTIES");
            document.DocumentElement.AppendChild(pipePropertiesElement);
            AppendDefinitions(document, pipeProperties, pipePropertiesElement);

            System.Xml.XmlElement codeElement = document.CreateElement("CODE");
            System.Xml.XmlNode codeNode = document.DocumentElement.AppendChild(codeElement);
            AppendDefinitions(document, codeDefinitions, codeElement);

            System.Xml.XmlElement codeTemplatesElement = document.CreateElement("CodeTemplates");
            System.Xml.XmlNode codeTemplatesNode = document.DocumentElement.AppendChild(codeTemplatesElement);
            // Written from codes; the constructor does not read this section back, so its contents
            // come from LoadCodesFromText or from callers using Codes.
            AppendCodeTemplates(document, codes, codeTemplatesElement);

            System.Xml.XmlElement referencePointElement = document.CreateElement("REFERENCE_POINT");
            System.Xml.XmlNode referencePointNode = document.DocumentElement.AppendChild(referencePointElement);
            AppendDefinitions(document, referencePoints, referencePointElement);

            System.Xml.XmlElement continuousDefectElement = document.CreateElement("CONTINUOUS_DEFECT");
            System.Xml.XmlNode continuousDefectNode = document.DocumentElement.AppendChild(continuousDefectElement);
            AppendDefinitions(document, continuousDefects, continuousDefectElement);

            System.Xml.XmlElement gradeElement = document.CreateElement("GRADE");
            System.Xml.XmlNode gradeNode = document.DocumentElement.AppendChild(gradeElement);
            AppendDefinitions(document, grades, gradeElement);

            System.Xml.XmlElement jointElement = document.CreateElement("JOINT_DESCRIPTION");
            System.Xml.XmlNode jointNode = document.DocumentElement.AppendChild(jointElement);
            AppendDefinitions(document, jointDescriptions, jointElement);

            System.Xml.XmlElement infiltrationElement = document.CreateElement("INFILTRATION_DESCRIPTION");
            System.Xml.XmlNode infiltrationNode = document.DocumentElement.AppendChild(infiltrationElement);
            AppendDefinitions(document, infiltrationDescriptions, infiltrationElement);

            System.Xml.XmlElement operationElement = document.CreateElement("OPERATION_DESCRIPTION");
            System.Xml.XmlNode operationNode = document.DocumentElement.AppendChild(operationElement);
            AppendDefinitions(document, operationDescriptions, operationElement);

            System.Xml.XmlElement tapElement = document.CreateElement("TAP_DESCRIPTION");
            document.DocumentElement.AppendChild(tapElement);
            AppendDefinitions(document, tapDescriptions, tapElement);

            document.Save(folder + @"\" + schema.name + ".xml");
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Each code becomes one CodeTemplate element holding Code, Definition, TRule1, TRule2 and
        /// TRule3, each value in CDATA so markup characters stay plain text. Nodes come from the
        /// document field, not the xmlDocument parameter; SaveSchema passes that same document.
        /// </summary>
        private void AppendCodeTemplates(System.Xml.XmlDocument xmlDocument, System.Collections.Generic.List<Ralbevan.Sewer.SewerCode> sewerCodes, System.Xml.XmlElement parent)
        {
            foreach (Ralbevan.Sewer.SewerCode sewerCode in sewerCodes)
            {
                System.Xml.XmlElement templateElement = document.CreateElement("CodeTemplate");
                System.Xml.XmlElement codeElement = document.CreateElement("Code");
                codeElement.AppendChild(document.CreateCDataSection(sewerCode.Code));
                System.Xml.XmlNode codeNode = templateElement.AppendChild(codeElement);
                // The template joins parent once its Code child exists. The later AppendChild
                // calls on the same element add no copies, because XmlNode.AppendChild first
                // removes a node from its current place, and here it is already last.
                System.Xml.XmlNode templateNode = parent.AppendChild(templateElement);

                System.Xml.XmlElement definitionElement = document.CreateElement("Definition");
                definitionElement.AppendChild(document.CreateCDataSection(sewerCode.Definition));
                System.Xml.XmlNode definitionNode = templateElement.AppendChild(definitionElement);
                parent.AppendChild(templateElement);

                System.Xml.XmlElement rule1Element = document.CreateElement("TRule1");
                rule1Element.AppendChild(document.CreateCDataSection(sewerCode.Rule1));
                System.Xml.XmlNode rule1Node = templateElement.AppendChild(rule1Element);
                System.Xml.XmlNode rule1TemplateNode = parent.AppendChild(templateElement);

                System.Xml.XmlElement rule2Element = document.CreateElement("TRule2");
                rule2Element.AppendChild(document.CreateCDataSection(sewerCode.Rule2));
                System.Xml.XmlNode rule2Node = templateElement.AppendChild(rule2Element);
                System.Xml.XmlNode rule2TemplateNode = parent.AppendChild(templateElement);

                System.Xml.XmlElement rule3Element = document.CreateElement("TRule3");
                rule3Element.AppendChild(document.CreateCDataSection(sewerCode.Rule3));
                System.Xml.XmlNode rule3Node = templateElement.AppendChild(rule3Element);
                System.Xml.XmlNode rule3TemplateNode = parent.AppendChild(templateElement);
            }
        }
        /// <summary>
        /// Writes the four header fields as CDATA children of parent in the order Name, ID, Lang,
        /// Edit; LoadSchema matches them by element name, so reading does not depend on this order.
        /// </summary>
        private void AppendSchema(System.Xml.XmlDocument xmlDocument, Ralbevan.Sewer.SewerSchema schema, System.Xml.XmlElement parent)
        {
            System.Xml.XmlElement nameElement = document.CreateElement("Name");
            nameElement.AppendChild(document.CreateCDataSection(schema.name));
            System.Xml.XmlNode nameNode = parent.AppendChild(nameElement);

            System.Xml.XmlElement idElement = document.CreateElement("ID");
            idElement.AppendChild(document.CreateCDataSection(schema.ID));
            System.Xml.XmlNode idNode = parent.AppendChild(idElement);

            System.Xml.XmlElement langElement = document.CreateElement("Lang");
            langElement.AppendChild(document.CreateCDataSection(schema.Lang));
            System.Xml.XmlNode langNode = parent.AppendChild(langElement);

            System.Xml.XmlElement editElement = document.CreateElement("Edit");
            editElement.AppendChild(document.CreateCDataSection(schema.Edit));
            parent.AppendChild(editElement);
        }
        /// <summary>
        /// Same CodeTemplate layout as AppendCodeTemplates but with only Code and Definition, the
        /// two fields the loaders read; one element per definition, in list order.
        /// </summary>
        private void AppendDefinitions(System.Xml.XmlDocument xmlDocument, System.Collections.Generic.List<Ralbevan.Sewer.SewerDefinition> definitions, System.Xml.XmlElement parent)
        {
            foreach (Ralbevan.Sewer.SewerDefinition definition in definitions)
            {
                System.Xml.XmlElement templateElement = document.CreateElement("CodeTemplate");
                System.Xml.XmlElement codeElement = document.CreateElement("Code");
                codeElement.AppendChild(document.CreateCDataSection(definition.Code));
                templateElement.AppendChild(codeElement);
                System.Xml.XmlNode templateNode = parent.AppendChild(templateElement);

                System.Xml.XmlElement definitionElement = document.CreateElement("Definition");
                definitionElement.AppendChild(document.CreateCDataSection(definition.Definition));
                templateElement.AppendChild(definitionElement);
                parent.AppendChild(templateElement);
            }
        }

        //  [Coding Manager Features]
        public bool LoadCodesFromText(String folder)
        {
            // Reads PAC_CODING_MANAGER_PX2.txt from folder as ASCII and appends one code per
            // usable line to codes, without clearing earlier entries. It returns false on any
            // exception, including a missing file, and true once the whole file is read.
            StreamReader reader;

            try
            {
                reader = new StreamReader(folder + "\\PAC_CODING_MANAGER_PX2.txt", Encoding.ASCII);

                while (!reader.EndOfStream)
                {
                    // A fresh matcher for each line carries that line's fields into the Find
                    // predicate.
                    var matcher = new CodeLineMatcher();

                    Ralbevan.Sewer.SewerCode newCode = new Ralbevan.Sewer.SewerCode();

                    String line = reader.ReadLine();
                    // Replace removes every single quote in one pass, so after the first check the
                    // loop condition is false.
                    for (; line.IndexOf("\'") >= 0; line = line.Replace("\'", ""))
                    { }

                    // For example, the line "AB", a tab, then "Crack" becomes Parts AB and Crack;
                    // an empty line gives a single empty part.
                    matcher.Parts = line.Replace("\"", "").Split('\t');

                    // A new Sewer is built for each line, and its SewerCodes list is the set
                    // searched for a matching definition.
                    Ralbevan.Sewer sewer = new Ralbevan.Sewer("INIfile");
                    System.Collections.Generic.List<Ralbevan.Sewer.SewerCode> sewerCodes = sewer.SewerCodes;

                    // Matching uses the second tab field with double quotes removed from the
                    // line. The default value's null Code means no match.
                    Ralbevan.Sewer.SewerCode existingCode = sewerCodes.Find(matcher.MatchesDefinition);

                    if (existingCode.Code == null)
                    {
                        // Lines with fewer than two fields, such as an empty line, are skipped; a
                        // new code keeps the line's first two fields and starts with empty rules.
                        if (matcher.Parts.Length >= 2)
                        {
                            newCode.Code = matcher.Parts[0];
                            newCode.Definition = matcher.Parts[1];
                            newCode.Rule1 = "";
                            newCode.Rule2 = String.Empty;
                            newCode.Rule3 = String.Empty;

                            codes.Add(newCode);
                        }
                    }
                    else
                    {
                        // A match keeps the found code's definition and rules but takes its code
                        // from the line's first field.
                        existingCode.Code = matcher.Parts[0];
                        codes.Add(existingCode);
                    }
                }

                reader.Close();
            }
            catch
            {
                return false;
            }

            return true;
        }

        //  [Coding Manager Functions]    
        private void LoadDefinitions(String fileName, String sectionName, ref System.Collections.Generic.List<Ralbevan.Sewer.SewerDefinition> definitions)
        {
            // Appends one SewerDefinition for each child of the named section under the root,
            // taking the text of its Code and Definition children and ignoring any others; a child
            // missing either keeps that field's default. XmlResolver is null, so external
            // references such as DTDs are not resolved while loading.
            System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
            xmlDocument.XmlResolver = null;

            try
            {
                xmlDocument.Load(fileName);
                System.Xml.XmlElement root = xmlDocument.DocumentElement;
                System.Xml.XmlNode section = root.SelectSingleNode(sectionName);
                // A missing section makes SelectSingleNode return null, and the resulting
                // exception is caught below before anything is added, so the list keeps the
                // entries it already had.
                System.Xml.XmlNodeList entries = section.ChildNodes;
                for (int index = 0; index < entries.Count; ++index)
                {
                    System.Xml.XmlNode entry = entries[index];
                    System.Xml.XmlNodeList fields = entry.ChildNodes;
                    Ralbevan.Sewer.SewerDefinition definition = new Ralbevan.Sewer.SewerDefinition();
                    foreach (System.Xml.XmlNode field in fields)
                    {
                        if (field.Name == "Code")
                        {
                            definition.Code = field.InnerText;
                        }

                        if (field.Name == "Definition")
                        {
                            definition.Definition = field.InnerText;
                        }
                    }
                    definitions.Add(definition);
                }
            }
            catch (Exception ex)
            {
                // Errors are shown in a message box and logged, not rethrown, so callers cannot
                // tell a failed load from an empty section.
                System.Windows.Forms.MessageBox.Show(ex.ToString());
                // This overload logs without the file name, unlike LoadSchema, which passes it.
                settings.AppendToExceptionFile(ex);
            }
        }
        /// <summary>
        /// Reads the Name, ID, Lang and Edit children of the root's Schema element into a new
        /// SewerSchema; other children are ignored, and a missing one keeps its default. FileName
        /// is set to the bare file name, such as a.xml from C:\T\a.xml, only after the section is
        /// read. A failed load therefore returns the schema without it, after showing the error and
        /// logging it with the path.
        /// </summary>
        public Ralbevan.Sewer.SewerSchema LoadSchema(String fileName)
        {
            System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
            xmlDocument.XmlResolver = null;
            Ralbevan.Sewer.SewerSchema schema = new Ralbevan.Sewer.SewerSchema();

            try
            {
                xmlDocument.Load(fileName);
                System.Xml.XmlElement root = xmlDocument.DocumentElement;
                System.Xml.XmlNode schemaNode = root.SelectSingleNode("Schema");
                System.Xml.XmlNodeList entries = schemaNode.ChildNodes;
                for (int index = 0; index < entries.Count; ++index)
                {
                    System.Xml.XmlNode entry = entries[index];

                    if (entry.Name == "Name")
                    { schema.name = entry.InnerText; }
                    if (entry.Name == "ID")
                    { schema.ID = entry.InnerText; }
                    if (entry.Name == "Lang")
                    { schema.Lang = entry.InnerText; }
                    if (entry.Name == "Edit")
                    { schema.Edit = entry.InnerText; }
                }

                schema.FileName = Path.GetFileName(fileName);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.ToString());
                settings.AppendToExceptionFile(fileName, ex);
            }

            return schema;
        }
        /// <summary>
        /// Same parsing as LoadDefinitions, with the section fixed to DefectCode.
        /// </summary>
        private void LoadDefectCodes(String fileName, ref System.Collections.Generic.List<Ralbevan.Sewer.SewerDefinition> definitions)
        {
            System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
            xmlDocument.XmlResolver = null;

            try
            {
                xmlDocument.Load(fileName);
                System.Xml.XmlElement root = xmlDocument.DocumentElement;
                System.Xml.XmlNode section = root.SelectSingleNode("DefectCode");
                System.Xml.XmlNodeList entries = section.ChildNodes;
                for (int index = 0; index < entries.Count; ++index)
                {
                    System.Xml.XmlNode entry = entries[index];
                    System.Xml.XmlNodeList fields = entry.ChildNodes;
                    Ralbevan.Sewer.SewerDefinition definition = new Ralbevan.Sewer.SewerDefinition();
                    foreach (System.Xml.XmlNode field in fields)
                    {
                        if (field.Name == "Code")
                        {
                            definition.Code = field.InnerText;
                        }
                        if (field.Name == "Definition")
                        {
                            definition.Definition = field.InnerText;
                        }
                    }
                    definitions.Add(definition);
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.ToString());
                settings.AppendToExceptionFile(ex);
            }
        }
        /// <summary>
        /// Same parsing as LoadDefinitions, with the section fixed to REFERENCE_POINT.
        /// </summary>
        private void LoadReferencePoints(String fileName, ref System.Collections.Generic.List<Ralbevan.Sewer.SewerDefinition> definitions)
        {
            System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
            xmlDocument.XmlResolver = null;

            try
            {
                xmlDocument.Load(fileName);
                System.Xml.XmlElement root = xmlDocument.DocumentElement;
                System.Xml.XmlNode section = root.SelectSingleNode("REFERENCE_POINT");
                System.Xml.XmlNodeList entries = section.ChildNodes;
                for (int index = 0; index < entries.Count; ++index)
                {
                    System.Xml.XmlNode entry = entries[index];
                    System.Xml.XmlNodeList fields = entry.ChildNodes;
                    Ralbevan.Sewer.SewerDefinition definition = new Ralbevan.Sewer.SewerDefinition();
                    foreach (System.Xml.XmlNode field in fields)
                    {
                        if (field.Name == "Code")
                        {
                            definition.Code = field.InnerText;
                        }

                        if (field.Name == "Definition")
                        {
                            definition.Definition = field.InnerText;
                        }
                    }
                    definitions.Add(definition);
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.ToString());
                settings.AppendToExceptionFile(ex);
            }
        }
        /// <summary>
        /// Scans the product folder under MyDocumentsFolder, creating it first if absent, and
        /// returns the header of each .xml file whose Lang equals the current language's string
        /// form. Subfolders are not searched, and a file that fails to load still shows its error
        /// box.
        /// </summary>
        public System.Collections.Generic.List<Ralbevan.Sewer.SewerSchema> FindSchemas()
        {
            if (!Directory.Exists(settings.MyDocumentsFolder + @"\" + System.Windows.Forms.Application.ProductName + @"\"))
            {
                Directory.CreateDirectory(settings.MyDocumentsFolder + @"\" + System.Windows.Forms.Application.ProductName + @"\");
            }

            System.IO.DirectoryInfo directory =
                new System.IO.DirectoryInfo(settings.MyDocumentsFolder + @"\" + System.Windows.Forms.Application.ProductName + @"\");
            System.IO.FileInfo[] files = directory.GetFiles();

            System.Collections.Generic.List<Ralbevan.Sewer.SewerSchema> result = new System.Collections.Generic.List<Ralbevan.Sewer.SewerSchema>();

            foreach (FileInfo file in files)
            {
                // The extension test ignores case, so Std.XML counts while Std.xml.bak does not.
                if (Path.GetExtension(file.Name).ToLower() == ".xml")
                {
                    Ralbevan.Sewer.SewerSchema schema = LoadSchema
                        (settings.MyDocumentsFolder + "" + @"\" + System.Windows.Forms.Application.ProductName + "" + @"\" + file.Name);

                    // Only same-language schemas are kept, so IsDefaultTemplate later picks among
                    // these by name.
                    if (schema.Lang == settings.CurrentLanguage.ToString())
                    { result.Add(LoadSchema(settings.MyDocumentsFolder + "" + @"\" + System.Windows.Forms.Application.ProductName + "" + @"\" + file.Name)); }
                }
            }

            return result;
        }
        /// <summary>
        /// Predicate for List.Find: true only when the schema's language is the current one and its
        /// name equals the DefectCodeTemplate setting.
        /// </summary>
        private bool IsDefaultTemplate(Ralbevan.Sewer.SewerSchema schema)
        {
            if (schema.Lang == settings.CurrentLanguage.ToString())
            { return (schema.name == settings.DefectCodeTemplate); }

            return false;
        }
        #endregion

        /// <summary>
        /// Carries one text line's fields so that its instance method can serve as a Predicate for
        /// List.Find.
        /// </summary>
        private sealed class CodeLineMatcher
        {
            public string[] Parts;

            public bool MatchesDefinition(Ralbevan.Sewer.SewerCode code)
            {
                // The length check keeps Parts[1] in range, so a one-field line matches nothing.
                return Parts.Length >= 2 && code.Definition == Parts[1];
            }
        }
    }
}
