/*
 * Converts an instrument's survey or job folder into a client, site and survey folder tree under a
 * work folder in the user's documents area. The constructor runs first: it loads the standard and
 * custom templates and the defaults, writes the per-level template files, and writes a text file
 * of field descriptions. RunImport then optionally loads defect codes from a removable drive,
 * recreates the import folder and hands each survey to ImportSurvey. For each survey, ImportSurvey
 * copies the source files, fills the survey, site and client data files from the report header and
 * configured defaults, merges photo and observation rows, and copies the results into nested
 * folders. The fields reportHeader, surveyTime, sewerSchema and workFolder carry state from one
 * step to the next, so the step order matters: the survey file must be processed before the site
 * and client files because its date dialog sets the date and time they reuse.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Ralbevan;

namespace Support
{
    /// <summary>
    /// Holds one import. The template lists, paths and helpers set up in the constructor are reused
    /// for every survey that RunImport hands on.
    /// </summary>
    internal class ProjectImporter
    {
        /// <summary>
        /// Standard templates for each of the five levels, read from templatePath. Client, site,
        /// survey and freetext are passed to WriteP330File together with their custom counterparts.
        /// Observation is the only one WriteTemplateFiles uses.
        /// </summary>
        private List<CreateStructure.RDXMLTemplateElement> ClientTemplates;
        private List<CreateStructure.RDXMLTemplateElement> SiteTemplates;
        private List<CreateStructure.RDXMLTemplateElement> SurveyTemplates;
        private List<CreateStructure.RDXMLTemplateElement> ObservationTemplates;
        private List<CreateStructure.RDXMLTemplateElement> FreetextTemplates;
        /// <summary>
        /// Custom templates for the same five sections, read from customTemplatePath.
        /// WriteTemplateFiles writes the client, site, survey and freetext lists into the language
        /// folder.
        /// </summary>
        private List<CreateStructure.RDXMLTemplateElement> CustomClientTemplates;
        private List<CreateStructure.RDXMLTemplateElement> CustomSiteTemplates;
        private List<CreateStructure.RDXMLTemplateElement> CustomSurveyTemplates;
        private List<CreateStructure.RDXMLTemplateElement> CustomObservationTemplates;
        private List<CreateStructure.RDXMLTemplateElement> CustomFreetextTemplates;
        /// <summary>
        /// Default values read from templatePath with ReadFileRDS. They are paired with the
        /// matching template lists when files are written.
        /// </summary>
        private List<XMLutilities.RDXMLElement> CompanyDefaults;
        private List<XMLutilities.RDXMLElement> ClientDefaults;
        private List<XMLutilities.RDXMLElement> SiteDefaults;
        private List<XMLutilities.RDXMLElement> SurveyDefaults;
        private List<XMLutilities.RDXMLElement> ObservationDefaults;
        private List<XMLutilities.RDXMLElement> FreetextDefaults;
        private string sourcePath;
        private string destinationPath;
        private CaldeRex AppSettings;
        private SettingsManager Translator;
        private XMLutilities JobFileHelper;
        /// <summary>
        /// Root folder of the import. PrepareImportFolder deletes and recreates it on every
        /// RunImport.
        /// </summary>
        private string importFolder;
        /// <summary>
        /// Subfolder of importFolder where every file of a survey is built. It stays null until
        /// PrepareImportFolder creates it, and RunImport checks for that.
        /// </summary>
        private string workFolder;
        private ImportProcess.ImportType importType;
        private string basePath;
        private string templatePath;
        private string customTemplatePath;
        private PipeReportBuilder reportBuilder;
        /// <summary>
        /// Filled by LoadReportDefinition for each survey. Its Site field is replaced by the date
        /// chosen in the survey dialog before the site and client files read it.
        /// </summary>
        private PipeReportBuilder.ReportHeader reportHeader;
        /// <summary>
        /// Set only by LoadDefectCodes. Its name goes into the schema element in FillDefaultValues;
        /// without a removable-drive import it keeps its default value.
        /// </summary>
        private Sewer.SewerSchema sewerSchema;
        /// <summary>
        /// Time chosen in the survey date dialog. It is written into every later data file of the
        /// same survey and appended to the survey folder name.
        /// </summary>
        private string surveyTime;
        private Sewer SewerSchemaHelper;
        /// <summary>
        /// Definition lists from the defect code template. ApplyDefectDefinitions uses them to
        /// check or translate element values.
        /// </summary>
        private List<Sewer.SewerDefinition> flowDirections;
        private List<Sewer.SewerDefinition> percentages;

        /// <summary>
        /// Sets up everything the import steps share. basePath must be set before
        /// InitialiseTemplates, because every template path is built from it.
        /// </summary>
        public ProjectImporter(string sourcePath, string destinationPath, ImportProcess.ImportType importType)
        {
            this.importType = importType;
            AppSettings = CaldeRex.Instance;
            Translator = new SettingsManager();
            JobFileHelper = new XMLutilities();
            reportBuilder = new PipeReportBuilder();
            reportHeader = default(PipeReportBuilder.ReportHeader);
            this.destinationPath = destinationPath;
            this.sourcePath = sourcePath;
            // The import folder sits under the product folder in the user's documents.
            // PrepareImportFolder wipes it, so it holds only the current import.
            importFolder = AppSettings.MyDocumentsFolder + EmbeddedStrings.ReadPackedString(27) + Application.ProductName + EmbeddedStrings.ReadPackedString(32242);
            basePath = GetLanguageFolder();
            InitialiseTemplates();
            // Loads the configured defect code template once, so that ApplyDefectDefinitions can
            // match against its percentage and flow direction lists for every file.
            SewerSchemaHelper = new Sewer(AppSettings.DefectCodeTemplate);
            percentages = SewerSchemaHelper.Percent;
            flowDirections = SewerSchemaHelper.FlowDirection;
        }

        /// <summary>
        /// Builds the per-language folder from the documents folder, the product name and the
        /// current language. It is recomputed on each call, so a language change after construction
        /// affects later calls but not basePath.
        /// </summary>
        private string GetLanguageFolder()
        {
            return AppSettings.MyDocumentsFolder + EmbeddedStrings.ReadPackedString(27) + Application.ProductName + EmbeddedStrings.ReadPackedString(2504) + AppSettings.CurrentLanguage.ToString();
        }

        /// <summary>
        /// Creates empty lists before reading, because ReadFileRDK and ReadFileRDS take them by ref
        /// and fill them. The three calls at the end must stay in this order:
        /// WriteTemplateDescriptions reads back the files that WriteTemplateFiles writes.
        /// </summary>
        private void InitialiseTemplates()
        {
            ClientTemplates = new List<CreateStructure.RDXMLTemplateElement>();
            SiteTemplates = new List<CreateStructure.RDXMLTemplateElement>();
            SurveyTemplates = new List<CreateStructure.RDXMLTemplateElement>();
            ObservationTemplates = new List<CreateStructure.RDXMLTemplateElement>();
            FreetextTemplates = new List<CreateStructure.RDXMLTemplateElement>();
            CustomClientTemplates = new List<CreateStructure.RDXMLTemplateElement>();
            CustomSiteTemplates = new List<CreateStructure.RDXMLTemplateElement>();
            CustomSurveyTemplates = new List<CreateStructure.RDXMLTemplateElement>();
            CustomObservationTemplates = new List<CreateStructure.RDXMLTemplateElement>();
            CustomFreetextTemplates = new List<CreateStructure.RDXMLTemplateElement>();
            CompanyDefaults = new List<XMLutilities.RDXMLElement>();
            ClientDefaults = new List<XMLutilities.RDXMLElement>();
            SiteDefaults = new List<XMLutilities.RDXMLElement>();
            SurveyDefaults = new List<XMLutilities.RDXMLElement>();
            ObservationDefaults = new List<XMLutilities.RDXMLElement>();
            FreetextDefaults = new List<XMLutilities.RDXMLElement>();
            // The custom and standard template files both live under the language folder, so
            // switching language switches both.
            customTemplatePath = basePath + EmbeddedStrings.ReadPackedString(103817);
            templatePath = basePath + EmbeddedStrings.ReadPackedString(77234);
            ReadTemplates();
            WriteTemplateFiles();
            WriteTemplateDescriptions();
        }

        /// <summary>
        /// Each ReadFileRDK call pulls one section from a template file into the matching list. The
        /// five sections are read twice, once from the standard file and once from the custom file,
        /// with the same section names. Defaults are read from the standard file only.
        /// </summary>
        private void ReadTemplates()
        {
            // A fresh helper is created here, as it is in WriteTemplateFiles and
            // WriteTemplateDescriptions, before a batch of file reads or writes.
            JobFileHelper = new XMLutilities();
            JobFileHelper.ReadFileRDK(templatePath, EmbeddedStrings.ReadPackedString(37097), ref ClientTemplates, true);
            JobFileHelper.ReadFileRDK(templatePath, EmbeddedStrings.ReadPackedString(36867), ref SiteTemplates, true);
            JobFileHelper.ReadFileRDK(templatePath, EmbeddedStrings.ReadPackedString(2563), ref SurveyTemplates, true);
            JobFileHelper.ReadFileRDK(templatePath, EmbeddedStrings.ReadPackedString(77389), ref ObservationTemplates, true);
            JobFileHelper.ReadFileRDK(templatePath, EmbeddedStrings.ReadPackedString(77414), ref FreetextTemplates, true);
            JobFileHelper.ReadFileRDK(customTemplatePath, EmbeddedStrings.ReadPackedString(37097), ref CustomClientTemplates, true);
            JobFileHelper.ReadFileRDK(customTemplatePath, EmbeddedStrings.ReadPackedString(36867), ref CustomSiteTemplates, true);
            JobFileHelper.ReadFileRDK(customTemplatePath, EmbeddedStrings.ReadPackedString(2563), ref CustomSurveyTemplates, true);
            JobFileHelper.ReadFileRDK(customTemplatePath, EmbeddedStrings.ReadPackedString(77389), ref CustomObservationTemplates, true);
            JobFileHelper.ReadFileRDK(customTemplatePath, EmbeddedStrings.ReadPackedString(77414), ref CustomFreetextTemplates, true);
            JobFileHelper.ReadFileRDS(templatePath, EmbeddedStrings.ReadPackedString(37097), ref ClientDefaults);
            JobFileHelper.ReadFileRDS(templatePath, EmbeddedStrings.ReadPackedString(36867), ref SiteDefaults);
            JobFileHelper.ReadFileRDS(templatePath, EmbeddedStrings.ReadPackedString(2563), ref SurveyDefaults);
            JobFileHelper.ReadFileRDS(templatePath, EmbeddedStrings.ReadPackedString(77389), ref ObservationDefaults);
            JobFileHelper.ReadFileRDS(templatePath, EmbeddedStrings.ReadPackedString(77414), ref FreetextDefaults);
        }

        /// <summary>
        /// Writes a UTF-8 text file, replacing any earlier one, with one block per level. Each
        /// block has a heading line, one line for each element of that level's file, and a closing
        /// line. Any exception stops the writing silently, so a missing template file leaves the
        /// output cut short instead of failing construction.
        /// </summary>
        private void WriteTemplateDescriptions()
        {
            try
            {
                JobFileHelper = new XMLutilities();
                StreamWriter writer = new StreamWriter(AppSettings.MyDocumentsFolder + EmbeddedStrings.ReadPackedString(27) + Application.ProductName + EmbeddedStrings.ReadPackedString(156114), false, Encoding.UTF8);
                List<CreateStructure.RDXMLTemplateElement> templates = new List<CreateStructure.RDXMLTemplateElement>();
                List<XMLutilities.RDXMLElement> elements = new List<XMLutilities.RDXMLElement>();
                // The first block reads its templates straight from a single section instead of
                // going through CollectTemplateElements.
                JobFileHelper.ReadFileRDK(basePath + EmbeddedStrings.ReadPackedString(77329), EmbeddedStrings.ReadPackedString(31493), ref templates, true);
                JobFileHelper.ReadFileRDK(basePath + EmbeddedStrings.ReadPackedString(31037), EmbeddedStrings.ReadPackedString(2287), ref elements);
                writer.WriteLine(EmbeddedStrings.ReadPackedString(31493));
                WriteElementsToStream(writer, templates, elements);

                // Each later block repeats one pattern: read the element list of a level file
                // written by WriteTemplateFiles, collect the templates that match those elements,
                // write the heading, then write the lines.
                templates = new List<CreateStructure.RDXMLTemplateElement>();
                elements = new List<XMLutilities.RDXMLElement>();
                JobFileHelper.ReadFileRDK(basePath + EmbeddedStrings.ReadPackedString(156167), EmbeddedStrings.ReadPackedString(2287), ref elements);
                CollectTemplateElements(basePath + EmbeddedStrings.ReadPackedString(156167), EmbeddedStrings.ReadPackedString(37097), elements, ref templates);
                writer.WriteLine(EmbeddedStrings.ReadPackedString(37097));
                WriteElementsToStream(writer, templates, elements);

                templates = new List<CreateStructure.RDXMLTemplateElement>();
                elements = new List<XMLutilities.RDXMLElement>();
                JobFileHelper.ReadFileRDK(basePath + EmbeddedStrings.ReadPackedString(156200), EmbeddedStrings.ReadPackedString(2287), ref elements);
                CollectTemplateElements(basePath + EmbeddedStrings.ReadPackedString(156200), EmbeddedStrings.ReadPackedString(36867), elements, ref templates);
                writer.WriteLine(EmbeddedStrings.ReadPackedString(36867));
                WriteElementsToStream(writer, templates, elements);

                templates = new List<CreateStructure.RDXMLTemplateElement>();
                elements = new List<XMLutilities.RDXMLElement>();
                JobFileHelper.ReadFileRDK(basePath + EmbeddedStrings.ReadPackedString(156229), EmbeddedStrings.ReadPackedString(2287), ref elements);
                CollectTemplateElements(basePath + EmbeddedStrings.ReadPackedString(156229), EmbeddedStrings.ReadPackedString(2563), elements, ref templates);
                writer.WriteLine(EmbeddedStrings.ReadPackedString(2563));
                WriteElementsToStream(writer, templates, elements);

                templates = new List<CreateStructure.RDXMLTemplateElement>();
                elements = new List<XMLutilities.RDXMLElement>();
                JobFileHelper.ReadFileRDK(basePath + EmbeddedStrings.ReadPackedString(156262), EmbeddedStrings.ReadPackedString(2287), ref elements);
                CollectTemplateElements(basePath + EmbeddedStrings.ReadPackedString(156262), EmbeddedStrings.ReadPackedString(77389), elements, ref templates);
                writer.WriteLine(EmbeddedStrings.ReadPackedString(77389));
                WriteElementsToStream(writer, templates, elements);

                templates = new List<CreateStructure.RDXMLTemplateElement>();
                elements = new List<XMLutilities.RDXMLElement>();
                // Here templates already holds entries from a first read before
                // CollectTemplateElements adds more. WriteElementsToStream takes the first
                // template whose name matches, so these earlier entries win over the collected
                // ones.
                JobFileHelper.ReadFileRDK(basePath + EmbeddedStrings.ReadPackedString(77329), EmbeddedStrings.ReadPackedString(2563), ref templates, true);
                JobFileHelper.ReadFileRDK(basePath + EmbeddedStrings.ReadPackedString(156307), EmbeddedStrings.ReadPackedString(2287), ref elements);
                CollectTemplateElements(basePath + EmbeddedStrings.ReadPackedString(156307), EmbeddedStrings.ReadPackedString(77389), elements, ref templates);
                writer.WriteLine(EmbeddedStrings.ReadPackedString(77414));
                WriteElementsToStream(writer, templates, elements);
                writer.Flush();
                writer.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Resolves each element to a template by name, looking first in the primary file's section
        /// and then in a second file's section. Matches are appended to collected in element order,
        /// and an element found in neither adds nothing. Both files are read again on every call.
        /// </summary>
        private void CollectTemplateElements(string dataFile, string section, List<XMLutilities.RDXMLElement> elements, ref List<CreateStructure.RDXMLTemplateElement> collected)
        {
            List<CreateStructure.RDXMLTemplateElement> templates = new List<CreateStructure.RDXMLTemplateElement>();
            List<CreateStructure.RDXMLTemplateElement> fallbackTemplates = new List<CreateStructure.RDXMLTemplateElement>();
            JobFileHelper.ReadFileRDK(basePath + EmbeddedStrings.ReadPackedString(77329), section, ref templates, true);
            JobFileHelper.ReadFileRDK(basePath + EmbeddedStrings.ReadPackedString(156344), section, ref fallbackTemplates, true);
            // The matcher holds the element being looked up, so its methods can serve as
            // List.FindIndex predicates without a closure.
            ElementNameMatcher matcher = new ElementNameMatcher();
            foreach (XMLutilities.RDXMLElement element in elements)
            {
                matcher.CurrentElement = element;
                int index = templates.FindIndex(matcher.MatchesCurrentName);
                if (index >= 0)
                {
                    collected.Add(templates[index]);
                }
                else
                {
                    index = fallbackTemplates.FindIndex(matcher.MatchesCurrentNameInFallback);
                    if (index >= 0)
                    {
                        collected.Add(fallbackTemplates[index]);
                    }
                }
            }
        }

        /// <summary>
        /// Writes one line per element, in the order of the elements list, and skips the element
        /// whose name IsMarkerElement also tests for. Each line is a fixed prefix plus the element
        /// name, followed by a separator and the template description when one exists. A final line
        /// closes the block.
        /// </summary>
        public void WriteElementsToStream(StreamWriter writer, List<CreateStructure.RDXMLTemplateElement> templates, List<XMLutilities.RDXMLElement> elements)
        {
            IndexedNameMatcher matcher = new IndexedNameMatcher();
            matcher.Elements = elements;
            // The loop counter lives in the matcher, because MatchesIndexedName reads
            // Elements[Index] when Find calls it. The field must point at the current element
            // before the Find call.
            for (matcher.Index = 0; matcher.Index < matcher.Elements.Count; matcher.Index++)
            {
                XMLutilities.RDXMLElement element = matcher.Elements[matcher.Index];
                if (element.Name != EmbeddedStrings.ReadPackedString(2576))
                {
                    CreateStructure.RDXMLTemplateElement template = templates.Find(matcher.MatchesIndexedName);
                    if (template.Description != null)
                    {
                        string description = template.Description;
                        // The string written as the closing line of each block is replaced inside
                        // descriptions, so description text never contains that string.
                        description = description.Replace(EmbeddedStrings.ReadPackedString(521), EmbeddedStrings.ReadPackedString(416));
                        writer.WriteLine(EmbeddedStrings.ReadPackedString(77273) + element.Name + EmbeddedStrings.ReadPackedString(6365) + description);
                    }
                    else
                    {
                        writer.WriteLine(EmbeddedStrings.ReadPackedString(77273) + element.Name);
                    }
                }
            }
            writer.WriteLine(EmbeddedStrings.ReadPackedString(521));
        }

        /// <summary>
        /// Writes the client, site, survey and freetext files from the custom templates, and the
        /// observation file from the standard ObservationTemplates, each with its defaults. The
        /// paths match those read by WriteTemplateDescriptions and by the Create...File schema
        /// lookups, since basePath equals GetLanguageFolder().
        /// </summary>
        private void WriteTemplateFiles()
        {
            JobFileHelper = new XMLutilities();
            JobFileHelper.WriteFile(basePath + EmbeddedStrings.ReadPackedString(156167), CreateStructure.XMLFileType.Client, EmbeddedStrings.ReadPackedString(37097), CustomClientTemplates, ClientDefaults);
            JobFileHelper.WriteFile(basePath + EmbeddedStrings.ReadPackedString(156200), CreateStructure.XMLFileType.Site, EmbeddedStrings.ReadPackedString(36867), CustomSiteTemplates, SiteDefaults);
            JobFileHelper.WriteFile(basePath + EmbeddedStrings.ReadPackedString(156229), CreateStructure.XMLFileType.Survey, EmbeddedStrings.ReadPackedString(2563), CustomSurveyTemplates, SurveyDefaults);
            JobFileHelper.WriteObservationFile(basePath + EmbeddedStrings.ReadPackedString(156262), CreateStructure.XMLFileType.Observation, EmbeddedStrings.ReadPackedString(77389), ObservationTemplates, ObservationDefaults);
            JobFileHelper.WriteFile(basePath + EmbeddedStrings.ReadPackedString(156307), CreateStructure.XMLFileType.Freetext, EmbeddedStrings.ReadPackedString(77414), CustomFreetextTemplates, FreetextDefaults);
        }

        /// <summary>
        /// Clears any earlier import, then creates the work subfolder. If any step throws, the
        /// message is shown and workFolder stays unset, and RunImport stops there.
        /// </summary>
        private void PrepareImportFolder()
        {
            try
            {
                if (Directory.Exists(importFolder))
                {
                    JobFileHelper.delDir(importFolder);
                }
                Directory.CreateDirectory(importFolder);
                Directory.CreateDirectory(importFolder + EmbeddedStrings.ReadPackedString(128669));
                // workFolder is assigned only after both directories exist, so a failure in either
                // leaves it null.
                workFolder = importFolder + EmbeddedStrings.ReadPackedString(128669);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Decides which folder supplies the defect code text. A file of the expected name at the
        /// drive root takes priority over the one in the documents folder. When the codes load, it
        /// stores a schema built from them and records that schema in sewerSchema. If no code file
        /// exists, the schema name is set to empty. If loading fails, the name keeps its reset
        /// default value.
        /// </summary>
        private void LoadDefectCodes(string driveRoot)
        {
            sewerSchema = default(Sewer.SewerSchema);
            string codeFolder = AppSettings.MyDocumentsFolder + EmbeddedStrings.ReadPackedString(27) + Application.ProductName + EmbeddedStrings.ReadPackedString(152695);
            if (File.Exists(driveRoot + EmbeddedStrings.ReadPackedString(156375)))
            {
                codeFolder = driveRoot;
            }
            if (File.Exists(codeFolder + EmbeddedStrings.ReadPackedString(156375)))
            {
                DefectCodeCatalog catalog = new DefectCodeCatalog();
                if (catalog.LoadCodesFromText(codeFolder))
                {
                    List<Sewer.SewerCode> codes = catalog.Codes;
                    // FindSchemaName reuses the name of a stored schema whose codes are identical
                    // to these. Otherwise it picks the next free numbered name, so an import
                    // reuses an equal schema instead of making a copy.
                    sewerSchema.name = FindSchemaName(codes);
                    sewerSchema.Lang = AppSettings.CurrentLanguage.ToString();
                    sewerSchema.Edit = bool.TrueString;
                    sewerSchema.ID = EmbeddedStrings.ReadPackedString(6573);
                    catalog.SaveSchema(AppSettings.SewerTemplateFolder, sewerSchema);
                }
            }
            else
            {
                sewerSchema.name = string.Empty;
            }
        }

        /// <summary>
        /// Scans every file in the schema folder and every schema each file lists. It returns the
        /// first schema whose codes match the given list entry by entry on Code, Definition and
        /// Rule1 to Rule3, in the same order and with the same count. Without a match it derives a
        /// new name.
        /// </summary>
        private string FindSchemaName(List<Sewer.SewerCode> codes)
        {
            string schemaFolder = AppSettings.MyDocumentsFolder + EmbeddedStrings.ReadPackedString(27) + Application.ProductName + EmbeddedStrings.ReadPackedString(30);
            DirectoryInfo folder = new DirectoryInfo(schemaFolder);
            FileInfo[] files = folder.GetFiles();
            List<Sewer.SewerSchema> schemas = new List<Sewer.SewerSchema>();
            foreach (FileInfo file in files)
            {
                Sewer sewer = new Sewer(folder.FullName + EmbeddedStrings.ReadPackedString(27) + file.Name);
                // schemas is replaced by each file's list, so after the loops it holds only the
                // list from the last file scanned, and the numbering below looks only at that
                // list.
                schemas = sewer.GetSchemaList();
                foreach (Sewer.SewerSchema schema in schemas)
                {
                    Sewer schemaSewer = new Sewer(schema.name);
                    List<Sewer.SewerCode> schemaCodes = schemaSewer.SewerCodes;
                    if (schemaCodes.Count == codes.Count)
                    {
                        bool matches = true;
                        for (int i = 0; i < codes.Count; i++)
                        {
                            if (schemaCodes[i].Code != codes[i].Code
                                || schemaCodes[i].Definition != codes[i].Definition
                                || schemaCodes[i].Rule1 != codes[i].Rule1
                                || schemaCodes[i].Rule2 != codes[i].Rule2
                                || schemaCodes[i].Rule3 != codes[i].Rule3)
                            {
                                matches = false;
                            }
                        }
                        if (matches)
                        {
                            return schema.name;
                        }
                    }
                }
            }
            // Numbered names are a fixed 4-character prefix followed by digits. The new name is
            // the prefix plus one more than the highest number found. For example, suffixes 1 and
            // 3 give prefix + "4". A bare 4-character prefix is skipped by the length check. With
            // no schemas, or no numbered ones, a fixed name is returned.
            if (schemas.Count > 0)
            {
                List<Sewer.SewerSchema> numberedSchemas = schemas.FindAll(IsNumberedSchema);
                if (numberedSchemas.Count == 0)
                {
                    return EmbeddedStrings.ReadPackedString(31821);
                }
                int highest = 0;
                foreach (Sewer.SewerSchema schema in numberedSchemas)
                {
                    if (schema.name.Length > 4)
                    {
                        string number = schema.name.Substring(4);
                        // The suffix is parsed with Convert.ToInt16, so only numeric suffixes
                        // within the Int16 range parse.
                        int value = Convert.ToInt16(number);
                        if (value > highest)
                        {
                            highest = value;
                        }
                    }
                }
                highest++;
                return EmbeddedStrings.ReadPackedString(6328) + highest.ToString();
            }
            return EmbeddedStrings.ReadPackedString(31821);
        }

        /// <summary>
        /// Entry point after construction. Defect codes are loaded only when the source is on a
        /// removable drive. The import folder is then reset, and the work goes to the survey or the
        /// job path. Import types other than those two do nothing.
        /// </summary>
        public void RunImport()
        {
            // DriveInfo does not accept UNC paths, so network sources beginning with a double
            // backslash skip the drive check and never load defect codes.
            DriveInfo drive = sourcePath.StartsWith(@"\\") ? null : new DriveInfo(sourcePath);
            if (drive != null && drive.DriveType == DriveType.Removable)
            {
                LoadDefectCodes(drive.RootDirectory.ToString());
            }
            PrepareImportFolder();
            // PrepareImportFolder reports its own errors, and a null workFolder is the only sign
            // here that it failed.
            if (workFolder == null)
            {
                return;
            }
            switch (importType)
            {
                default:
                    return;
                case ImportProcess.ImportType.P330SURVEY:
                    ImportSurvey(sourcePath);
                    return;
                case ImportProcess.ImportType.P330JOB:
                    ImportJob(sourcePath);
                    return;
            }
        }

        /// <summary>
        /// Copies the language's freetext template into the work folder, overwriting any copy, and
        /// fills it like the other data files. Its returned folder name is not used.
        /// </summary>
        private void ImportFreetext()
        {
            File.Copy(GetLanguageFolder() + EmbeddedStrings.ReadPackedString(156459), workFolder + EmbeddedStrings.ReadPackedString(156496), true);
            ProcessDataFile(workFolder + EmbeddedStrings.ReadPackedString(156496), CreateStructure.XMLFileType.Freetext, EmbeddedStrings.ReadPackedString(77414));
        }

        /// <summary>
        /// Rebuilds the work folder's observation file from two sources. Photo rows come first,
        /// then observation rows, and rows with nothing but the marker column are dropped. The
        /// result goes to a temporary file that then replaces the original.
        /// </summary>
        private void ImportObservations()
        {
            string languageFolder = GetLanguageFolder();
            List<ReportProcess.ReportObservation> photos = new List<ReportProcess.ReportObservation>();
            List<ReportProcess.ReportObservation> observations = new List<ReportProcess.ReportObservation>();
            List<XMLutilities.RDXMLElement> format = new List<XMLutilities.RDXMLElement>();
            JobFileHelper.GetFileUserFormatInfo(languageFolder + EmbeddedStrings.ReadPackedString(31255), ref format);
            JobFileHelper.ReadP330Photos(workFolder + EmbeddedStrings.ReadPackedString(156547), ref photos);
            JobFileHelper.ReadP330Observations(workFolder + EmbeddedStrings.ReadPackedString(156594), ref observations);
            // Both arrays are sized from the counts the list readers returned and the column count
            // of the language's format file. The Get...Data calls fill them by ref in the same row
            // order.
            XMLutilities.RDXMLElement[,] observationData = new XMLutilities.RDXMLElement[observations.Count, format.Count];
            XMLutilities.RDXMLElement[,] photoData = new XMLutilities.RDXMLElement[photos.Count, format.Count];
            JobFileHelper.GetP330FilePhotoData(workFolder + EmbeddedStrings.ReadPackedString(156547), format, ref photoData, false);
            JobFileHelper.GetP330FileObservationData(workFolder + EmbeddedStrings.ReadPackedString(156594), format, ref observationData, false);
            // The format file is copied in as the temporary output. WriteObservationFile below
            // writes the rows into that file.
            File.Copy(languageFolder + EmbeddedStrings.ReadPackedString(31255), workFolder + EmbeddedStrings.ReadPackedString(156653), true);
            List<ReportProcess.ReportObservation> photosWithContent = photos.FindAll(HasPhoto);
            List<ReportProcess.ReportObservation> observationsWithContent = observations.FindAll(HasContent);

            // Example with 2 photos and 3 observations: combined has 5 rows. Rows 0 and 1 are
            // photo rows 0 and 1, and rows 2 to 4 are observation rows 0 to 2, with target
            // counting from 0.
            XMLutilities.RDXMLElement[,] combined = new XMLutilities.RDXMLElement[observations.Count + photos.Count, format.Count];
            for (int row = 0; row < photos.Count; row++)
            {
                for (int column = 0; column < format.Count; column++)
                {
                    combined[row, column] = photoData[row, column];
                }
            }
            int target = 0;
            for (int row = photos.Count; row < observations.Count + photos.Count; row++)
            {
                for (int column = 0; column < format.Count; column++)
                {
                    combined[row, column] = observationData[target, column];
                }
                target++;
            }

            // The output size comes from the HasPhoto and HasContent counts, while the row test
            // below checks every column. The copy loop stops once that many rows are filled, and
            // any rows left in combined are not written.
            XMLutilities.RDXMLElement[,] result = new XMLutilities.RDXMLElement[photosWithContent.Count + observationsWithContent.Count, format.Count];
            target = 0;
            // If the format has no marker element, markerColumn is -1 and every column counts
            // toward the emptiness test.
            int markerColumn = format.FindIndex(IsMarkerElement);
            for (int row = 0; row < combined.GetLength(0); row++)
            {
                // A row is kept as soon as any non-marker column has a value, and the scan stops
                // at that column. The marker column is set to a fixed upper-case value when the
                // scan reaches it.
                bool isEmpty = true;
                for (int column = 0; column < format.Count; column++)
                {
                    if (column != markerColumn)
                    {
                        if (!string.IsNullOrEmpty(combined[row, column].Value))
                        {
                            isEmpty = false;
                            break;
                        }
                    }
                    else if (combined[row, column].Value.ToUpper() != EmbeddedStrings.ReadPackedString(2557))
                    {
                        combined[row, column].Value = EmbeddedStrings.ReadPackedString(2557);
                    }
                }
                if (!isEmpty)
                {
                    for (int column = 0; column < format.Count; column++)
                    {
                        result[target, column] = combined[row, column];
                    }
                    target++;
                    if (target == result.GetLength(0))
                    {
                        break;
                    }
                }
            }
            JobFileHelper.WriteObservationFile(workFolder + EmbeddedStrings.ReadPackedString(156653), result);
            // Deletes the original observation file, puts the filtered temporary file in its
            // place, and removes the temporary copy.
            File.Delete(workFolder + EmbeddedStrings.ReadPackedString(156594));
            File.Copy(workFolder + EmbeddedStrings.ReadPackedString(156653), workFolder + EmbeddedStrings.ReadPackedString(156594), true);
            File.Delete(workFolder + EmbeddedStrings.ReadPackedString(156653));
        }

        /// <summary>
        /// Builds the survey data file from the standard and custom survey templates, the defaults
        /// and the schema of the language's survey file. It then fills it through ProcessDataFile.
        /// This must run before the site and client files, because its date dialog sets
        /// reportHeader.Site and surveyTime.
        /// </summary>
        private string CreateSurveyFile()
        {
            JobFileHelper.WriteP330File(workFolder + EmbeddedStrings.ReadPackedString(156714), CreateStructure.XMLFileType.Survey, EmbeddedStrings.ReadPackedString(2563), SurveyTemplates, CustomSurveyTemplates, SurveyDefaults, JobFileHelper.GetFileSchema(GetLanguageFolder() + EmbeddedStrings.ReadPackedString(156229)));
            return ProcessDataFile(workFolder + EmbeddedStrings.ReadPackedString(156714), CreateStructure.XMLFileType.Survey, EmbeddedStrings.ReadPackedString(2563));
        }

        /// <summary>
        /// Same pattern for the site level. The returned name becomes the site folder name in
        /// ImportSurvey.
        /// </summary>
        private string CreateSiteFile()
        {
            JobFileHelper.WriteP330File(workFolder + EmbeddedStrings.ReadPackedString(156761), CreateStructure.XMLFileType.Site, EmbeddedStrings.ReadPackedString(36867), SiteTemplates, CustomSiteTemplates, SiteDefaults, JobFileHelper.GetFileSchema(GetLanguageFolder() + EmbeddedStrings.ReadPackedString(156200)));
            return ProcessDataFile(workFolder + EmbeddedStrings.ReadPackedString(156761), CreateStructure.XMLFileType.Site, EmbeddedStrings.ReadPackedString(36867));
        }

        /// <summary>
        /// Same pattern for the client level. The returned name becomes the top folder of the
        /// survey tree.
        /// </summary>
        private string CreateClientFile()
        {
            JobFileHelper.WriteP330File(workFolder + EmbeddedStrings.ReadPackedString(156796), CreateStructure.XMLFileType.Client, EmbeddedStrings.ReadPackedString(37097), ClientTemplates, CustomClientTemplates, ClientDefaults, JobFileHelper.GetFileSchema(GetLanguageFolder() + EmbeddedStrings.ReadPackedString(156167)));
            return ProcessDataFile(workFolder + EmbeddedStrings.ReadPackedString(156796), CreateStructure.XMLFileType.Client, EmbeddedStrings.ReadPackedString(37097));
        }

        /// <summary>
        /// Copies the fixed set of survey files, the matching images except one named file, and the
        /// site and client files into the work folder, overwriting earlier copies. An exception
        /// shows its message and ends the copying, but ImportSurvey carries on with whatever was
        /// copied.
        /// </summary>
        private void CopySurveyFiles(string sourceFolder)
        {
            try
            {
                Directory.CreateDirectory(workFolder + EmbeddedStrings.ReadPackedString(156434));
                File.Copy(sourceFolder + EmbeddedStrings.ReadPackedString(153642), workFolder + EmbeddedStrings.ReadPackedString(156714), true);
                File.Copy(sourceFolder + EmbeddedStrings.ReadPackedString(154501), workFolder + EmbeddedStrings.ReadPackedString(156827), true);
                File.Copy(sourceFolder + EmbeddedStrings.ReadPackedString(154423), workFolder + EmbeddedStrings.ReadPackedString(156878), true);
                File.Copy(sourceFolder + EmbeddedStrings.ReadPackedString(154468), workFolder + EmbeddedStrings.ReadPackedString(156937), true);
                DirectoryInfo imageFolder = new DirectoryInfo(sourceFolder + EmbeddedStrings.ReadPackedString(156984));
                // Only files matching the search pattern are copied, and all of them land flat in
                // one image subfolder of the work folder.
                FileInfo[] images = imageFolder.GetFiles(EmbeddedStrings.ReadPackedString(2693));
                foreach (FileInfo image in images)
                {
                    if (image.Name != EmbeddedStrings.ReadPackedString(156999))
                    {
                        File.Copy(image.FullName, workFolder + EmbeddedStrings.ReadPackedString(157020) + image.Name, true);
                    }
                }
                File.Copy(sourceFolder + EmbeddedStrings.ReadPackedString(154202), workFolder + EmbeddedStrings.ReadPackedString(156761), true);
                File.Copy(sourceFolder + EmbeddedStrings.ReadPackedString(153889), workFolder + EmbeddedStrings.ReadPackedString(156796), true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// A P330 job folder holds one folder a survey. Each is converted as ImportSurvey converts
        /// a single survey, one after another into the same work folder.
        /// </summary>
        private void ImportJob(string sourceFolder)
        {
            foreach (DirectoryInfo survey in new DirectoryInfo(sourceFolder).GetDirectories())
            {
                ImportSurvey(survey.FullName);
            }
        }

        /// <summary>
        /// Converts one P330 survey folder into client, site and survey folders under the work
        /// folder.
        /// </summary>
        private void ImportSurvey(string sourceFolder)
        {
            CopySurveyFiles(sourceFolder);
            // Loads the header for this survey into the shared reportHeader. Every later step of
            // this survey reads it.
            reportBuilder.LoadReportDefinition(sourceFolder, ref reportHeader);
            string surveyName = CreateSurveyFile();
            // reportHeader.Site holds the date from the dialog at this point. It must have at
            // least three dash-separated parts, and the first must have at least two characters.
            // For example, "1234-56-78" gives the parts "34", "56" and "78" to the format string.
            string[] dateParts = reportHeader.Site.Split(new char[] { '-' });
            string surveyDate = string.Format(EmbeddedStrings.ReadPackedString(36688), dateParts[0].Substring(2), dateParts[1], dateParts[2]);
            // The survey folder name is the survey file's name with one string replaced, then a
            // joiner, the formatted date, another joiner and the time with one string removed.
            surveyName = surveyName.Replace(EmbeddedStrings.ReadPackedString(2501), EmbeddedStrings.ReadPackedString(36707))
                + EmbeddedStrings.ReadPackedString(36707)
                + surveyDate
                + EmbeddedStrings.ReadPackedString(36707)
                + surveyTime.Replace(EmbeddedStrings.ReadPackedString(36685), string.Empty);
            string siteName = CreateSiteFile();
            string clientName = CreateClientFile();
            ImportFreetext();
            ImportObservations();
            string separator = EmbeddedStrings.ReadPackedString(27);
            string clientFolder = workFolder + separator + clientName;
            string siteFolder = clientFolder + separator + siteName;
            // Nesting is client, then site, then survey. Each level's name comes from
            // FillDefaultValues for that level's data file.
            string surveyFolder = siteFolder + separator + surveyName;
            // An existing client folder of the same name is removed before copying, so the
            // new import replaces it rather than merging; the surveys of one job share theirs.
            if (importType == ImportProcess.ImportType.P330SURVEY && Directory.Exists(clientFolder))
            {
                JobFileHelper.delDir(clientFolder);
            }
            // The third argument is false here but omitted for the source copy below. Its effect
            // is defined by copyDirectory.
            JobFileHelper.copyDirectory(workFolder + EmbeddedStrings.ReadPackedString(156408), clientFolder, false);
            JobFileHelper.copyDirectory(workFolder + EmbeddedStrings.ReadPackedString(156417), siteFolder, false);
            JobFileHelper.copyDirectory(workFolder + EmbeddedStrings.ReadPackedString(156434), surveyFolder, false);
            // Only the client work subfolder is removed after copying. The site and survey work
            // subfolders stay and are overwritten by the next survey of a job.
            if (Directory.Exists(workFolder + EmbeddedStrings.ReadPackedString(156408)))
            {
                JobFileHelper.delDir(workFolder + EmbeddedStrings.ReadPackedString(156408));
            }
            // Each survey folder also gets a copy of the client file and the site file, so it can
            // be read without its parent folders.
            File.Copy(clientFolder + EmbeddedStrings.ReadPackedString(31144), surveyFolder + EmbeddedStrings.ReadPackedString(31144), true);
            File.Copy(siteFolder + EmbeddedStrings.ReadPackedString(31188), surveyFolder + EmbeddedStrings.ReadPackedString(31188), true);
            // The untouched source folder is copied into a subfolder of the survey folder, which
            // keeps the original files next to the converted ones.
            JobFileHelper.copyDirectory(sourceFolder, surveyFolder + EmbeddedStrings.ReadPackedString(2962));
        }

        /// <summary>
        /// Reads the format and data of a file just written into the work folder and fills in the
        /// data values. It writes the file back in place and returns the name FillDefaultValues
        /// derived, which becomes a folder name.
        /// </summary>
        private string ProcessDataFile(string dataFile, CreateStructure.XMLFileType fileType, string section)
        {
            string folderName = string.Empty;
            List<XMLutilities.RDXMLElement> format = new List<XMLutilities.RDXMLElement>();
            JobFileHelper.GetFileUserFormatInfo(dataFile, ref format);
            List<XMLutilities.RDXMLElement> data = new List<XMLutilities.RDXMLElement>();
            JobFileHelper.GetFileDataInfo(dataFile, ref data);
            // Only the survey file shows the date dialog. Its date and time are stored in shared
            // state, so the site and client files processed later in the same survey get the same
            // values.
            if (fileType == CreateStructure.XMLFileType.Survey)
            {
                string date = reportHeader.Site.Trim();
                SurveyDate dateDialog = new SurveyDate(date);
                dateDialog.ShowDialog();
                reportHeader.Site = dateDialog.GetDate;
                surveyTime = dateDialog.GetTime;
            }
            // The header values are applied first, so defaults only fill elements that the header
            // left empty. Defect definitions run last and check the final values.
            ApplyReportHeader(ref data);
            folderName = FillDefaultValues(ref data);
            ApplyDefectDefinitions(ref data);
            JobFileHelper.WriteFile(dataFile, fileType, section, format, data, JobFileHelper.GetFileSchema(GetLanguageFolder() + EmbeddedStrings.ReadPackedString(2515)));
            return folderName;
        }

        /// <summary>
        /// Checks one element's value against the percentage definitions and resets it to a fixed
        /// value when it is empty or not an exact match. It also replaces another element's value
        /// with the code of the flow direction whose definition matches case-insensitively. An
        /// empty value in that second element, or no match, leaves it as it was.
        /// </summary>
        private void ApplyDefectDefinitions(ref List<XMLutilities.RDXMLElement> elements)
        {
            DefinitionElementHolder holder = new DefinitionElementHolder();
            int index = elements.FindIndex(IsSignatureElement);
            if (index >= 0)
            {
                holder.Element = elements[index];
                if (string.IsNullOrEmpty(holder.Element.Value))
                {
                    holder.Element.Value = EmbeddedStrings.ReadPackedString(52038);
                    // The changed element is put back at the same index, so the list keeps its
                    // order with the new value.
                    elements.RemoveAt(index);
                    elements.Insert(index, holder.Element);
                }
                else
                {
                    int definitionIndex = percentages.FindIndex(holder.MatchesDefinition);
                    if (definitionIndex < 0)
                    {
                        holder.Element.Value = EmbeddedStrings.ReadPackedString(52038);
                        elements.RemoveAt(index);
                        elements.Insert(index, holder.Element);
                    }
                }
            }
            index = elements.FindIndex(IsPositionElement);
            if (index >= 0)
            {
                holder.Element = elements[index];
                if (string.IsNullOrEmpty(holder.Element.Value))
                {
                    // Returning here is safe only because the position check is the last step of
                    // the method.
                    return;
                }
                int definitionIndex = flowDirections.FindIndex(holder.MatchesDefinitionIgnoreCase);
                if (definitionIndex >= 0)
                {
                    holder.Element.Value = flowDirections[definitionIndex].Code;
                    elements.RemoveAt(index);
                    elements.Insert(index, holder.Element);
                }
            }
        }

        /// <summary>
        /// Fills empty elements with configured defaults, read from a settings section named for
        /// the current language with a fallback value for each key. Each element found overwrites
        /// folderName, so the last one present decides the result. A recommendation is added only
        /// when the primary note element exists: primary note "X" and recommendation "Y" give "X",
        /// a joiner, then "Y".
        /// </summary>
        private string FillDefaultValues(ref List<XMLutilities.RDXMLElement> elements)
        {
            string folderName = string.Empty;
            string settingsSection = EmbeddedStrings.ReadPackedString(137) + AppSettings.CurrentLanguage.ToString();
            XMLutilities.RDXMLElement element;
            int index = elements.FindIndex(IsDrawingElement);
            if (index >= 0)
            {
                element = elements[index];
                if (string.IsNullOrEmpty(element.Value))
                {
                    // ReadSetting takes the section, the key and a fallback value. The Drawing and
                    // Model fallbacks come from settings, while Schema and Id use sewerSchema.name
                    // and a fixed value.
                    element.Value = Translator.ReadSetting(settingsSection, EmbeddedStrings.ReadPackedString(73653), EmbeddedStrings.ReadPackedString(36262));
                    elements.RemoveAt(index);
                    elements.Insert(index, element);
                }
                folderName = element.Value;
            }
            index = elements.FindIndex(IsModelElement);
            if (index >= 0)
            {
                element = elements[index];
                if (string.IsNullOrEmpty(element.Value))
                {
                    element.Value = Translator.ReadSetting(settingsSection, EmbeddedStrings.ReadPackedString(146115), EmbeddedStrings.ReadPackedString(36198));
                    elements.RemoveAt(index);
                    elements.Insert(index, element);
                }
                folderName = element.Value;
            }
            index = elements.FindIndex(IsSchemaElement);
            if (index >= 0)
            {
                element = elements[index];
                if (string.IsNullOrEmpty(element.Value))
                {
                    element.Value = sewerSchema.name;
                    elements.RemoveAt(index);
                    elements.Insert(index, element);
                }
                folderName = element.Value;
            }
            index = elements.FindIndex(IsIdElement);
            if (index >= 0)
            {
                element = elements[index];
                if (string.IsNullOrEmpty(element.Value))
                {
                    element.Value = EmbeddedStrings.ReadPackedString(6573);
                    elements.RemoveAt(index);
                    elements.Insert(index, element);
                }
                folderName = element.Value;
            }
            index = elements.FindIndex(IsPrimaryNoteElement);
            if (index >= 0)
            {
                element = elements[index];
                // The note values are trimmed before the emptiness test, so whitespace-only text
                // gets the default and the trimmed value is what goes into the folder name.
                element.Value = element.Value.Trim();
                if (string.IsNullOrEmpty(element.Value))
                {
                    element.Value = Translator.ReadSetting(settingsSection, EmbeddedStrings.ReadPackedString(18286), EmbeddedStrings.ReadPackedString(18337));
                    elements.RemoveAt(index);
                    elements.Insert(index, element);
                }
                folderName = element.Value;

                index = elements.FindIndex(IsRecommendationElement);
                if (index >= 0)
                {
                    element = elements[index];
                    element.Value = element.Value.Trim();
                    if (string.IsNullOrEmpty(element.Value))
                    {
                        element.Value = Translator.ReadSetting(settingsSection, EmbeddedStrings.ReadPackedString(18340), EmbeddedStrings.ReadPackedString(18393));
                        elements.RemoveAt(index);
                        elements.Insert(index, element);
                    }
                    folderName = folderName + EmbeddedStrings.ReadPackedString(2501) + element.Value;
                }
            }
            return folderName;
        }

        /// <summary>
        /// Sets the value of the first element whose name matches exactly. A missing element is
        /// ignored, and a null or empty value still overwrites.
        /// </summary>
        private void SetElementValue(ref List<XMLutilities.RDXMLElement> elements, string elementName, string value)
        {
            ElementNameHolder holder = new ElementNameHolder();
            holder.ElementName = elementName;
            int index = elements.FindIndex(holder.MatchesElementName);
            if (index >= 0)
            {
                XMLutilities.RDXMLElement element = elements[index];
                element.Value = value;
                elements.RemoveAt(index);
                elements.Insert(index, element);
            }
        }

        /// <summary>
        /// Copies each header field, and the time from the survey dialog, into the element of the
        /// same role. The same mapping runs for every level's file, and elements a file lacks are
        /// skipped by SetElementValue.
        /// </summary>
        private void ApplyReportHeader(ref List<XMLutilities.RDXMLElement> elements)
        {
            SetElementValue(ref elements, EmbeddedStrings.ReadPackedString(2610), reportHeader.Site);
            SetElementValue(ref elements, EmbeddedStrings.ReadPackedString(2639), surveyTime);
            SetElementValue(ref elements, EmbeddedStrings.ReadPackedString(152789), reportHeader.Area);
            SetElementValue(ref elements, EmbeddedStrings.ReadPackedString(152814), reportHeader.Zone);
            SetElementValue(ref elements, EmbeddedStrings.ReadPackedString(152841), reportHeader.Section);
            SetElementValue(ref elements, EmbeddedStrings.ReadPackedString(152874), reportHeader.Revision);
            SetElementValue(ref elements, EmbeddedStrings.ReadPackedString(152913), reportHeader.Status);
            SetElementValue(ref elements, EmbeddedStrings.ReadPackedString(5393), reportHeader.Drawing);
            SetElementValue(ref elements, EmbeddedStrings.ReadPackedString(78361), reportHeader.Scale);
            SetElementValue(ref elements, EmbeddedStrings.ReadPackedString(152950), reportHeader.Reviewer);
            SetElementValue(ref elements, EmbeddedStrings.ReadPackedString(152985), reportHeader.Approver);
            SetElementValue(ref elements, EmbeddedStrings.ReadPackedString(66176), reportHeader.Operator);
            SetElementValue(ref elements, EmbeddedStrings.ReadPackedString(78495), reportHeader.Equipment);
            SetElementValue(ref elements, EmbeddedStrings.ReadPackedString(153057), reportHeader.Asset);
            SetElementValue(ref elements, EmbeddedStrings.ReadPackedString(78522), reportHeader.Department);
            SetElementValue(ref elements, EmbeddedStrings.ReadPackedString(78705), reportHeader.Reference);
            SetElementValue(ref elements, EmbeddedStrings.ReadPackedString(153084), reportHeader.Supplier);
            SetElementValue(ref elements, EmbeddedStrings.ReadPackedString(5422), reportHeader.Model);
            SetElementValue(ref elements, EmbeddedStrings.ReadPackedString(78655), reportHeader.Serial);
            SetElementValue(ref elements, EmbeddedStrings.ReadPackedString(153148), reportHeader.Version);
            SetElementValue(ref elements, EmbeddedStrings.ReadPackedString(78678), reportHeader.Category);
            SetElementValue(ref elements, EmbeddedStrings.ReadPackedString(5455), reportHeader.PrimaryNote);
            SetElementValue(ref elements, EmbeddedStrings.ReadPackedString(2784), reportHeader.Position);
            SetElementValue(ref elements, EmbeddedStrings.ReadPackedString(5495), reportHeader.Observer);
            SetElementValue(ref elements, EmbeddedStrings.ReadPackedString(5474), reportHeader.Recommendation);
            SetElementValue(ref elements, EmbeddedStrings.ReadPackedString(78842), reportHeader.Action);
            SetElementValue(ref elements, EmbeddedStrings.ReadPackedString(2740), reportHeader.Priority);
            SetElementValue(ref elements, EmbeddedStrings.ReadPackedString(2945), reportHeader.Owner);
            SetElementValue(ref elements, EmbeddedStrings.ReadPackedString(2765), reportHeader.DueDate);
            SetElementValue(ref elements, EmbeddedStrings.ReadPackedString(2811), reportHeader.Signature);
            SetElementValue(ref elements, EmbeddedStrings.ReadPackedString(77940), reportHeader.ClipboardText);
            SetElementValue(ref elements, EmbeddedStrings.ReadPackedString(77957), reportHeader.Summary);
        }

        /// <summary>
        /// Names shorter than 4 characters make Substring throw, and the catch turns that into
        /// false. This keeps such names out of the numbering in FindSchemaName.
        /// </summary>
        private static bool IsNumberedSchema(Sewer.SewerSchema schema)
        {
            try
            {
                return schema.name.Substring(0, 4) == EmbeddedStrings.ReadPackedString(6328);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// An observation counts as a photo row when its photo field is not the empty string. These
        /// counts size the filtered observation output.
        /// </summary>
        private static bool HasPhoto(ReportProcess.ReportObservation observation)
        {
            return observation.RDK_ObsPhoto != string.Empty;
        }

        /// <summary>
        /// True when any of the photo, notes or position fields is not the empty string.
        /// </summary>
        private static bool HasContent(ReportProcess.ReportObservation observation)
        {
            if (observation.RDK_ObsPhoto != string.Empty || observation.RDK_ObsNotes != string.Empty || observation.RDK_ObsPosition != string.Empty)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Marks the column that ImportObservations excludes from the emptiness test and forces to
        /// a fixed value. WriteElementsToStream skips the element of the same name.
        /// </summary>
        private static bool IsMarkerElement(XMLutilities.RDXMLElement element)
        {
            return element.Name == EmbeddedStrings.ReadPackedString(2576);
        }

        /// <summary>
        /// Both predicates name the elements ApplyDefectDefinitions checks against the percentage
        /// and flow direction lists. The same names are written by ApplyReportHeader.
        /// </summary>
        private static bool IsSignatureElement(XMLutilities.RDXMLElement element)
        {
            return element.Name == EmbeddedStrings.ReadPackedString(2811);
        }

        private static bool IsPositionElement(XMLutilities.RDXMLElement element)
        {
            return element.Name == EmbeddedStrings.ReadPackedString(2784);
        }

        /// <summary>
        /// The predicates from here to the end pick the elements FillDefaultValues fills, in the
        /// order it tries them.
        /// </summary>
        private static bool IsDrawingElement(XMLutilities.RDXMLElement element)
        {
            return element.Name == EmbeddedStrings.ReadPackedString(5393);
        }

        private static bool IsModelElement(XMLutilities.RDXMLElement element)
        {
            return element.Name == EmbeddedStrings.ReadPackedString(5422);
        }

        private static bool IsSchemaElement(XMLutilities.RDXMLElement element)
        {
            return element.Name == EmbeddedStrings.ReadPackedString(55216);
        }

        private static bool IsIdElement(XMLutilities.RDXMLElement element)
        {
            return element.Name == EmbeddedStrings.ReadPackedString(77788);
        }

        private static bool IsPrimaryNoteElement(XMLutilities.RDXMLElement element)
        {
            return element.Name == EmbeddedStrings.ReadPackedString(5455);
        }

        private static bool IsRecommendationElement(XMLutilities.RDXMLElement element)
        {
            return element.Name == EmbeddedStrings.ReadPackedString(5474);
        }

        /// <summary>
        /// Predicate holder for CollectTemplateElements. CurrentElement must be set before each
        /// FindIndex call, and both methods compare template and element names exactly.
        /// </summary>
        private sealed class ElementNameMatcher
        {
            public XMLutilities.RDXMLElement CurrentElement;

            public bool MatchesCurrentName(CreateStructure.RDXMLTemplateElement template)
            {
                return template.Name == CurrentElement.Name;
            }

            public bool MatchesCurrentNameInFallback(CreateStructure.RDXMLTemplateElement template)
            {
                return template.Name == CurrentElement.Name;
            }
        }

        /// <summary>
        /// Predicate holder for WriteElementsToStream. The match depends on Index at call time, not
        /// on any value captured earlier.
        /// </summary>
        private sealed class IndexedNameMatcher
        {
            public int Index;
            public List<XMLutilities.RDXMLElement> Elements;

            public bool MatchesIndexedName(CreateStructure.RDXMLTemplateElement template)
            {
                string name = template.Name;
                XMLutilities.RDXMLElement element = Elements[Index];
                return name == element.Name;
            }
        }

        /// <summary>
        /// Holds the element being checked against definition lists. MatchesDefinition needs an
        /// exact match, while MatchesDefinitionIgnoreCase upper-cases both sides before comparing.
        /// </summary>
        private sealed class DefinitionElementHolder
        {
            public XMLutilities.RDXMLElement Element;

            public bool MatchesDefinition(Sewer.SewerDefinition definition)
            {
                return definition.Definition == Element.Value;
            }

            public bool MatchesDefinitionIgnoreCase(Sewer.SewerDefinition definition)
            {
                return definition.Definition.ToUpper() == Element.Value.ToUpper();
            }
        }

        /// <summary>
        /// Predicate holder for SetElementValue. It matches element names exactly, with case
        /// counting.
        /// </summary>
        private sealed class ElementNameHolder
        {
            public string ElementName;

            public bool MatchesElementName(XMLutilities.RDXMLElement element)
            {
                return element.Name == ElementName;
            }
        }
    }
}
