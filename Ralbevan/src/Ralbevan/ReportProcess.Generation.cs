/*
 * Builds a report document through Word automation for the folders in reportFolders. It first
 * settles five ARGB colour values from the preferences and deletes earlier output files. It then
 * creates a new document from a per-language template, saves it under three paths, and reopens two
 * of those saved copies as sources that later sections are copied or pasted from. For each folder
 * it copies job and survey data files into the folder, adds a fresh template section, loads the
 * defect-code schema, fills or removes the observation pages, and optionally adds one image
 * section per matching scan listed in an XML file. After the loop it fills a table from
 * MasterCodes, stamps the finish date and year, saves and quits Word. Shared state such as
 * wordApp, document, observations and ReportRunning lives on the partial class, and TryStopAndQuit
 * is polled between steps so that a stop request ends the run early.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.Xml;
using System.Management;
using System.Security.Principal;
using System.Security.AccessControl;
using Microsoft.Win32;
using System.Windows.Forms.DataVisualization.Charting;

namespace Ralbevan
{
    public partial class ReportProcess
    {
        /// <summary>
        /// reportFolders must hold at least one entry, because reportFolders[0] is read for the
        /// schema name before the folder loop starts. createdFolder and printFileName combine into
        /// the final output path. Stop requests and file errors end the method with a plain return.
        /// Unexpected exceptions are shown in a message box, appended to the exception file, and
        /// followed by an attempt to quit Word.
        /// </summary>
        private void GenerateReport(string createdFolder, string printFileName, System.Collections.Generic.List<string> reportFolders)
        {
            // Created on first need inside the folder loop and then reused for every later folder,
            // so List.Find is always given the same predicate instance.
            System.Predicate<Sewer.SewerSchema> schemaMatcher = null;
            // The outer handler catches failures from the colour setup below and from anything the
            // inner handlers rethrow or miss. It logs them and then quits Word with default
            // arguments.
            try
            {
                // The header message is logged before the stop check, so the user sees the run
                // begin even when it ends at once.
                AddLogMessage(header);
                // A stop requested before start returns here, before ReportRunning is set and
                // outside the try/finally that clears it.
                if (TryStopAndQuit())
                {
                    return;
                }
                // ReportRunning is mirrored into caldeRex so that other code sharing that object
                // can tell a report is in progress. It is cleared again just before the final save
                // and in the finally block.
                ReportRunning = true;
                caldeRex.ReportRunning = ReportRunning;
                Color defaultColour = System.Drawing.Color.Black;
                // currentIndex takes the ARGB integer of Color.Black (-16777216). The branch that
                // ignores grade colours copies this value into every slot.
                currentIndex = defaultColour.ToArgb();
                // Despite its name, columnWidths receives five ARGB colour integers here. Exactly
                // one of the three branches below fills it.
                columnWidths = new int[5];
                string storedColours = string.Empty;
                string gradeColours = string.Empty;
                // There are three cases. Grade colours on with no saved list gives five black
                // entries, which are also saved. Grade colours on with a saved list parses that
                // list. Grade colours off gives five copies of currentIndex.
                if (caldeRex.UseGradeColours)
                {
                    // The third argument to GetPref is also the value compared on the next line. A
                    // result equal to it is therefore treated as no saved colour list.
                    storedColours = configStore.GetPref(Support.EmbeddedStrings.ReadPackedString(17536), Support.EmbeddedStrings.ReadPackedString(54606), Support.EmbeddedStrings.ReadPackedString(35434));
                    if (storedColours == Support.EmbeddedStrings.ReadPackedString(35434))
                    {
                        // Each pass appends the ARGB value of black plus the packed separator
                        // 12652 and sets one array slot to black. After five passes the string
                        // holds five values, each followed by a separator.
                        for (int colourIndex = 0; colourIndex < columnWidths.Length; colourIndex++)
                        {
                            Color black = System.Drawing.Color.Black;
                            int blackArgb = black.ToArgb();
                            gradeColours += blackArgb.ToString() + Support.EmbeddedStrings.ReadPackedString(12652);
                            int[] colours = columnWidths;
                            int slot = colourIndex;
                            Color slotColour = System.Drawing.Color.Black;
                            colours[slot] = slotColour.ToArgb();
                        }
                        // Cutting at LastIndexOf of the separator drops only the trailing
                        // separator added after the fifth value, leaving four separators between
                        // five values.
                        gradeColours = gradeColours.Substring(0, gradeColours.LastIndexOf(Support.EmbeddedStrings.ReadPackedString(12652)));
                        // The default list is saved so the next run takes the parse branch, and it
                        // is also pushed into caldeRex.GradeColours for this run.
                        configStore.SaveSetting(Support.EmbeddedStrings.ReadPackedString(17536), Support.EmbeddedStrings.ReadPackedString(54606), gradeColours);
                        caldeRex.GradeColours = gradeColours;
                    }
                    else
                    {
                        // The saved list is split on commas and its first five parts are parsed
                        // with Convert.ToInt32. Fewer than five parts, or a part that is not an
                        // integer, throws here, and the outer catch reports the error.
                        string[] colourParts = storedColours.Split(new char[]{
                            ','
                        });
                        for (int colourIndex = 0; colourIndex < columnWidths.Length; colourIndex++)
                        {
                            columnWidths[colourIndex] = System.Convert.ToInt32(colourParts[colourIndex]);
                        }
                    }
                }
                else
                {
                    // With grade colours off, all five slots get the same black value held in
                    // currentIndex.
                    for (int colourIndex = 0; colourIndex < columnWidths.Length; colourIndex++)
                    {
                        columnWidths[colourIndex] = currentIndex;
                    }
                }
                // From this point the finally block clears ReportRunning on every exit, including
                // each early return inside.
                try
                {
                    // Errors raised while the document is built are shown with their full text.
                    // Word is then quit with wdSaveChanges.
                    try
                    {
                        // Two of these paths sit in the product's folder under MyDocumentsFolder
                        // and differ only by packed file name. The third is printFileName inside
                        // createdFolder. Packed string 27 joins every folder and name in this
                        // method.
                        string reportCopyPath = caldeRex.MyDocumentsFolder + Support.EmbeddedStrings.ReadPackedString(27) + System.Windows.Forms.Application.ProductName + Support.EmbeddedStrings.ReadPackedString(159139);
                        string reportDocPath = caldeRex.MyDocumentsFolder + Support.EmbeddedStrings.ReadPackedString(27) + System.Windows.Forms.Application.ProductName + Support.EmbeddedStrings.ReadPackedString(159168);
                        string printPath = createdFolder + Support.EmbeddedStrings.ReadPackedString(27) + printFileName;
                        // Stale output is deleted before Word saves new copies. Attributes are
                        // reset to Normal first so that a read-only file can still be deleted. If
                        // the delete fails, the error is shown and logged and the run ends without
                        // touching Word.
                        if (System.IO.File.Exists(reportCopyPath))
                        {
                            try
                            {
                                System.IO.File.SetAttributes(reportCopyPath, System.IO.FileAttributes.Normal);
                                System.IO.File.Delete(reportCopyPath);
                            }
                            catch (Exception deleteError)
                            {
                                DialogResult result = System.Windows.Forms.MessageBox.Show(deleteError.Message);
                                caldeRex.AppendToExceptionFile(deleteError);
                                return;
                            }
                        }
                        // The print file gets the same reset-and-delete handling as the copy
                        // above, and the same early return when that fails.
                        if (System.IO.File.Exists(printPath))
                        {
                            try
                            {
                                System.IO.File.SetAttributes(printPath, System.IO.FileAttributes.Normal);
                                System.IO.File.Delete(printPath);
                            }
                            catch (Exception deleteError)
                            {
                                DialogResult result = System.Windows.Forms.MessageBox.Show(deleteError.Message);
                                caldeRex.AppendToExceptionFile(deleteError);
                                return;
                            }
                        }
                        // The schema name is read from the first folder only. Here it just selects
                        // the template folder used for the whole run, and it is read again for
                        // each folder inside the loop.
                        schemaName = xmlUtilities.Read(reportFolders[0] + Support.EmbeddedStrings.ReadPackedString(31232), Support.EmbeddedStrings.ReadPackedString(2300), Support.EmbeddedStrings.ReadPackedString(55216));
                        string templateKey = null;
                        // The preference key is the packed prefix followed by the language index.
                        // For example, language 2 yields the prefix plus "2", so each language can
                        // name its own template file.
                        string templateKeyPrefix = Support.EmbeddedStrings.ReadPackedString(137);
                        int languageIndex = caldeRex.CurrentLanguage;
                        templateKey = templateKeyPrefix + languageIndex.ToString();
                        string templateFileName = configStore.GetPref(templateKey, Support.EmbeddedStrings.ReadPackedString(152619), Support.EmbeddedStrings.ReadPackedString(152648));
                        string templatePath = string.Empty;
                        string templateFolder = Support.EmbeddedStrings.ReadPackedString(867);
                        // IndexOf equal to 0 means schemaName starts with the packed string 6328.
                        // Such names use template folder 54493 under the user's product folder,
                        // and all other names use folder 867.
                        if (schemaName.IndexOf(Support.EmbeddedStrings.ReadPackedString(6328)) == 0)
                        {
                            templateFolder = Support.EmbeddedStrings.ReadPackedString(54493);
                            templatePath = caldeRex.MyDocumentsFolder + Support.EmbeddedStrings.ReadPackedString(27) + System.Windows.Forms.Application.ProductName + Support.EmbeddedStrings.ReadPackedString(159199) + templateFileName;
                        }
                        else
                        {
                            templatePath = caldeRex.MyDocumentsFolder + Support.EmbeddedStrings.ReadPackedString(27) + System.Windows.Forms.Application.ProductName + Support.EmbeddedStrings.ReadPackedString(867) + templateFileName;
                        }
                        // A template missing from the user's folder is copied, with overwrite,
                        // from the same relative folder under Application.StartupPath. If the copy
                        // fails, the exception text and source are shown and logged and the run
                        // ends.
                        if (!System.IO.File.Exists(templatePath))
                        {
                            try
                            {
                                System.IO.File.Copy(System.Windows.Forms.Application.StartupPath + templateFolder + templateFileName, templatePath, true);
                            }
                            catch (Exception copyError)
                            {
                                string message = copyError.ToString() + Support.EmbeddedStrings.ReadPackedString(416) + copyError.Source.ToString();
                                System.Windows.Forms.MessageBox.Show(message);
                                CaldeRex settings = caldeRex;
                                settings.AppendToExceptionFile(caldeRex.MyDocumentsFolder + Support.EmbeddedStrings.ReadPackedString(27) + System.Windows.Forms.Application.ProductName + templateFolder + templatePath, copyError);
                                return;
                            }
                        }
                        if (TryStopAndQuit())
                        {
                            return;
                        }
                        // The Word interop calls take their arguments as ref object, so each path
                        // is boxed into its own local.
                        object reportDocObject = reportDocPath;
                        object reportCopyObject = reportCopyPath;
                        object templateObject = templatePath;
                        object printObject = printPath;
                        // Missing.Value is passed wherever an optional COM argument should take
                        // Word's default.
                        object missing = System.Reflection.Missing.Value;
                        wordApp.Visible = false;
                        wordApp.Visible = caldeRex.ShowMSWord;
                        object newTemplate = false;
                        // newTemplate set to false makes Documents.Add create an ordinary document
                        // based on templatePath. The result is kept in the document field, which
                        // is the output being filled.
                        document = wordApp.Documents.Add(ref templateObject, ref newTemplate);
                        // These ten values are shared by the three SaveAs calls that follow: no
                        // passwords, no font embedding, no forms data, and added to recent files.
                        object saveFormat = (Word.WdSaveFormat)0;
                        object lockComments = false;
                        object password = "";
                        object addToRecentFiles = true;
                        object writePassword = "";
                        object readOnlyRecommended = false;
                        object embedTrueTypeFonts = false;
                        object saveNativePictureFormat = false;
                        object saveFormsData = false;
                        object saveAsAOCELetter = false;
                        AddLogMessage(footer);
                        if (TryStopAndQuit())
                        {
                            return;
                        }
                        ((Word._Document)wordApp.ActiveDocument).SaveAs(ref reportDocObject, ref saveFormat, ref lockComments, ref password, ref addToRecentFiles, ref writePassword, ref readOnlyRecommended, ref embedTrueTypeFonts, ref saveNativePictureFormat, ref saveFormsData, ref saveAsAOCELetter);
                        ((Word._Document)wordApp.ActiveDocument).SaveAs(ref reportCopyObject, ref saveFormat, ref lockComments, ref password, ref addToRecentFiles, ref writePassword, ref readOnlyRecommended, ref embedTrueTypeFonts, ref saveNativePictureFormat, ref saveFormsData, ref saveAsAOCELetter);
                        ((Word._Document)wordApp.ActiveDocument).SaveAs(ref printObject, ref saveFormat, ref lockComments, ref password, ref addToRecentFiles, ref writePassword, ref readOnlyRecommended, ref embedTrueTypeFonts, ref saveNativePictureFormat, ref saveFormsData, ref saveAsAOCELetter);
                        // After the three SaveAs calls, reportDocPath and reportCopyPath hold
                        // identical copies of the freshly created document. The active document is
                        // now bound to printPath, so the final Save at the end writes there.
                        object sourceConfirm = System.Reflection.Missing.Value;
                        object sourceReadOnly = System.Reflection.Missing.Value;
                        object sourceAddToRecent = System.Reflection.Missing.Value;
                        object sourcePassword = System.Reflection.Missing.Value;
                        object sourceTemplatePassword = System.Reflection.Missing.Value;
                        object sourceRevert = System.Reflection.Missing.Value;
                        object sourceWritePassword = System.Reflection.Missing.Value;
                        object sourceWriteTemplatePassword = System.Reflection.Missing.Value;
                        object sourceFormat = System.Reflection.Missing.Value;
                        // The copy at reportDocPath is reopened as sourceDocument. It supplies the
                        // image-section block that is pasted before the scan loop and copied again
                        // between scans.
                        sourceDocument = wordApp.Documents.Open(ref reportDocObject, ref sourceConfirm, ref sourceReadOnly, ref sourceAddToRecent, ref sourcePassword, ref sourceTemplatePassword, ref sourceRevert, ref sourceWritePassword, ref sourceWriteTemplatePassword, ref sourceFormat);
                        object templateConfirm = System.Reflection.Missing.Value;
                        object templateReadOnly = System.Reflection.Missing.Value;
                        object templateAddToRecent = System.Reflection.Missing.Value;
                        object templatePassword = System.Reflection.Missing.Value;
                        object templateTemplatePassword = System.Reflection.Missing.Value;
                        object templateRevert = System.Reflection.Missing.Value;
                        object templateWritePassword = System.Reflection.Missing.Value;
                        object templateWriteTemplatePassword = System.Reflection.Missing.Value;
                        object templateFormat = System.Reflection.Missing.Value;
                        // The copy at reportCopyPath is reopened as templateDocument, the source
                        // of the per-folder section. The output document is activated again
                        // afterwards so that wordApp.Selection edits go to it and not to either
                        // opened copy.
                        templateDocument = wordApp.Documents.Open(ref reportCopyObject, ref templateConfirm, ref templateReadOnly, ref templateAddToRecent, ref templatePassword, ref templateTemplatePassword, ref templateRevert, ref templateWritePassword, ref templateWriteTemplatePassword, ref templateFormat);
                        ((Word._Document)document).Activate();
                        if (TryStopAndQuit())
                        {
                            return;
                        }
                        // A fresh XMLutilities instance and an empty XmlElements list are created.
                        // ReadFileRDK then fills the list from the product settings file 159218,
                        // which LoadReportFile reads again further down.
                        xmlUtilities = new XMLutilities();
                        XmlElements = new System.Collections.Generic.List<XMLutilities.RDXMLElement>();
                        xmlUtilities.ReadFileRDK(caldeRex.MyDocumentsFolder + Support.EmbeddedStrings.ReadPackedString(27) + System.Windows.Forms.Application.ProductName + Support.EmbeddedStrings.ReadPackedString(159218), Support.EmbeddedStrings.ReadPackedString(2300), ref XmlElements);
                        // linkToFile set to false and saveWithDocument set to true embed the logo
                        // picture in the document instead of linking to the file.
                        object linkToFile = false;
                        object saveWithDocument = true;
                        AddLogMessage(title);
                        if (TryStopAndQuit())
                        {
                            return;
                        }
                        // The logo file name is looked up in XmlElements under key 2840. If that
                        // file exists in the 867 folder and FindTextInSelection returns non-null
                        // for the placeholder 2840, the picture is added at wordApp.Selection. If
                        // the file does not exist, the placeholder text is removed instead.
                        if (System.IO.File.Exists(caldeRex.MyDocumentsFolder + Support.EmbeddedStrings.ReadPackedString(27) + System.Windows.Forms.Application.ProductName + Support.EmbeddedStrings.ReadPackedString(867) + xmlUtilities.Find(XmlElements, Support.EmbeddedStrings.ReadPackedString(2840))))
                        {
                            if (FindTextInSelection(Support.EmbeddedStrings.ReadPackedString(2840)) != null)
                            {
                                Word.InlineShape logo = wordApp.Selection.InlineShapes.AddPicture(caldeRex.MyDocumentsFolder + Support.EmbeddedStrings.ReadPackedString(27) + System.Windows.Forms.Application.ProductName + Support.EmbeddedStrings.ReadPackedString(867) + xmlUtilities.Find(XmlElements, Support.EmbeddedStrings.ReadPackedString(2840)), ref linkToFile, ref saveWithDocument, ref missing);
                            }
                        }
                        else
                        {
                            ReplaceDocumentText(Support.EmbeddedStrings.ReadPackedString(2840), "");
                        }
                        RaiseProgress();
                        // Three report files are loaded in this order: the product settings file,
                        // file 159259 in createdFolder's parent, and file 31188 in createdFolder.
                        LoadReportFile(caldeRex.MyDocumentsFolder + Support.EmbeddedStrings.ReadPackedString(27) + System.Windows.Forms.Application.ProductName + Support.EmbeddedStrings.ReadPackedString(159218));
                        // DirectoryName of a file inside createdFolder is cut before the last
                        // occurrence of packed string 27, which gives the folder one level above
                        // createdFolder.
                        System.IO.FileInfo createdInfo = new System.IO.FileInfo(createdFolder + Support.EmbeddedStrings.ReadPackedString(31188));
                        string outputParent = createdInfo.DirectoryName;
                        outputParent = outputParent.Substring(0, outputParent.LastIndexOf(Support.EmbeddedStrings.ReadPackedString(27)));
                        LoadReportFile(outputParent + Support.EmbeddedStrings.ReadPackedString(159259));
                        LoadReportFile(createdFolder + Support.EmbeddedStrings.ReadPackedString(31188));
                        // The first section is pasted from templateDocument at marker 159282. A
                        // false result ends the run without quitting Word.
                        if (!PasteIntoDocument(ref templateDocument, Support.EmbeddedStrings.ReadPackedString(159282)))
                        {
                            return;
                        }
                        // Each pass handles one report folder. basePath is set first so that the
                        // helpers called below work on that folder.
                        int folderIndex = 0;
                        while (folderIndex < reportFolders.Count)
                        {
                            basePath = reportFolders[folderIndex];
                            AddLogMessage(observationText + Support.EmbeddedStrings.ReadPackedString(416) + basePath);
                            if (TryStopAndQuit())
                            {
                                return;
                            }
                            // Each report folder's parent and grandparent hold the source files,
                            // which are copied into the report folder with overwrite. A folder
                            // with no parent or grandparent throws here, and the inner catch
                            // handles it.
                            System.IO.DirectoryInfo reportDirectory = new System.IO.DirectoryInfo(basePath);
                            System.IO.DirectoryInfo surveyDirectory = reportDirectory.Parent;
                            System.IO.DirectoryInfo jobDirectory = surveyDirectory.Parent;
                            System.IO.File.Copy(jobDirectory.FullName + Support.EmbeddedStrings.ReadPackedString(31144), basePath + Support.EmbeddedStrings.ReadPackedString(31144), true);
                            System.IO.File.Copy(surveyDirectory.FullName + Support.EmbeddedStrings.ReadPackedString(31188), basePath + Support.EmbeddedStrings.ReadPackedString(31188), true);
                            // Only folders after the first search the packed marker 153285 before
                            // the template section is copied in.
                            if (folderIndex > 0)
                            {
                                string pageBreakText = FindTextInSelection(Support.EmbeddedStrings.ReadPackedString(153285));
                            }
                            CopyDocumentContent(ref templateDocument);
                            // LoadSurveyData fills the reportData field for this folder.
                            // PaginateReport reads reportData further down.
                            bool surveyLoaded = LoadSurveyData(reportFolders[folderIndex], ref reportData);
                            // schemaName is cleared and then re-read from this folder's file
                            // 31232, the same file read for the first folder before the loop. An
                            // empty value falls back to caldeRex.DefectCodeTemplate.
                            schemaName = string.Empty;
                            schemaName = ReadReportValue(reportFolders[folderIndex] + Support.EmbeddedStrings.ReadPackedString(31232));
                            LoadSchemas();
                            if (schemaName == string.Empty)
                            {
                                LoadSewerTemplate(caldeRex.DefectCodeTemplate);
                                schemaName = caldeRex.DefectCodeTemplate;
                            }
                            else
                            {
                                System.Collections.Generic.List<Sewer.SewerSchema> schemaList = schemas;
                                if (schemaMatcher == null)
                                {
                                    schemaMatcher = new System.Predicate<Sewer.SewerSchema>(MatchesSchemaName);
                                }
                                // A schema whose name is null or empty counts as no match and
                                // falls back to the default template. Only a named schema loads
                                // the template named by schemaName.
                                Sewer.SewerSchema schema = schemaList.Find(schemaMatcher);
                                if (string.IsNullOrEmpty(schema.name))
                                {
                                    LoadSewerTemplate(caldeRex.DefectCodeTemplate);
                                    schemaName = caldeRex.DefectCodeTemplate;
                                }
                                else
                                {
                                    LoadSewerTemplate(schemaName);
                                    parameterSplitter = new Sewer(schemaName);
                                }
                            }
                            // parameterSplitter is rebuilt from schemaName after any fallback, so
                            // it uses the same name that was just passed to LoadSewerTemplate.
                            parameterSplitter = new Sewer(schemaName);
                            GetReportCodes();
                            // The list is emptied, SortObservations is run on the folder, and
                            // ReadObservations then fills observations2 from file 12655 in that
                            // folder.
                            observations2.Clear();
                            xmlUtilities.SortObservations(reportFolders[folderIndex]);
                            xmlUtilities.ReadObservations(reportFolders[folderIndex] + Support.EmbeddedStrings.ReadPackedString(12655), ref observations2);
                            ObservationCount = observations2.Count;
                            // Example: 10 observations in this folder and 6 left in observations
                            // from the previous folder give a pageIndex of 30. TotalItems and
                            // ProgressCount restart the progress count for each folder.
                            pageIndex = ObservationCount + observations.Count + 14;
                            TotalItems = 5;
                            ProgressCount = 0;
                            // With no observations, fourteen packed placeholders are replaced with
                            // packed string 416. The pages marked 153192 and 159287 are then
                            // deleted whenever their markers are found.
                            if (ObservationCount <= 0)
                            {
                                ReplaceDocumentText(Support.EmbeddedStrings.ReadPackedString(153171), Support.EmbeddedStrings.ReadPackedString(416));
                                ReplaceDocumentText(Support.EmbeddedStrings.ReadPackedString(12781), Support.EmbeddedStrings.ReadPackedString(416));
                                ReplaceDocumentText(Support.EmbeddedStrings.ReadPackedString(12324), Support.EmbeddedStrings.ReadPackedString(416));
                                ReplaceDocumentText(Support.EmbeddedStrings.ReadPackedString(12349), Support.EmbeddedStrings.ReadPackedString(416));
                                ReplaceDocumentText(Support.EmbeddedStrings.ReadPackedString(2668), Support.EmbeddedStrings.ReadPackedString(416));
                                ReplaceDocumentText(Support.EmbeddedStrings.ReadPackedString(5455), Support.EmbeddedStrings.ReadPackedString(416));
                                ReplaceDocumentText(Support.EmbeddedStrings.ReadPackedString(2784), Support.EmbeddedStrings.ReadPackedString(416));
                                ReplaceDocumentText(Support.EmbeddedStrings.ReadPackedString(5495), Support.EmbeddedStrings.ReadPackedString(416));
                                ReplaceDocumentText(Support.EmbeddedStrings.ReadPackedString(5474), Support.EmbeddedStrings.ReadPackedString(416));
                                ReplaceDocumentText(Support.EmbeddedStrings.ReadPackedString(78842), Support.EmbeddedStrings.ReadPackedString(416));
                                ReplaceDocumentText(Support.EmbeddedStrings.ReadPackedString(2740), Support.EmbeddedStrings.ReadPackedString(416));
                                ReplaceDocumentText(Support.EmbeddedStrings.ReadPackedString(2945), Support.EmbeddedStrings.ReadPackedString(416));
                                ReplaceDocumentText(Support.EmbeddedStrings.ReadPackedString(2765), Support.EmbeddedStrings.ReadPackedString(416));
                                ReplaceDocumentText(Support.EmbeddedStrings.ReadPackedString(2811), Support.EmbeddedStrings.ReadPackedString(416));
                                if (FindTextInSelection(Support.EmbeddedStrings.ReadPackedString(153192)) != null)
                                {
                                    PageDelete();
                                }
                                if (FindTextInSelection(Support.EmbeddedStrings.ReadPackedString(159287)) != null)
                                {
                                    PageDelete();
                                }
                            }
                            else
                            {
                                // observationType is built before any rows are added, and the
                                // observation count is logged between two packed strings.
                                observationType = BuildObservationType();
                                AddLogMessage(defectCode + Support.EmbeddedStrings.ReadPackedString(155528) + ObservationCount.ToString() + Support.EmbeddedStrings.ReadPackedString(149203));
                                if (TryStopAndQuit())
                                {
                                    return;
                                }
                                // CopyRowsToCount prepares rows for ObservationCount entries. The
                                // assignment that follows makes observations and observations2
                                // refer to the same list object.
                                CopyRowsToCount(ObservationCount);
                                observations = observations2;
                                // The flag passed here is true for the main observation table. The
                                // image sections below pass false.
                                InsertObservationsIntoReport(true, reportFolders, folderIndex);
                                // When the upper-cased preference equals packed string 35476, the
                                // page marked 153192 is kept and paginated. Otherwise that page is
                                // deleted if its marker is found.
                                string firstOption = configStore.GetPref(Support.EmbeddedStrings.ReadPackedString(17536), Support.EmbeddedStrings.ReadPackedString(127154), Support.EmbeddedStrings.ReadPackedString(128556));
                                if (firstOption.ToUpper() == Support.EmbeddedStrings.ReadPackedString(35476))
                                {
                                    AddLogMessage(fileName);
                                    if (TryStopAndQuit())
                                    {
                                        return;
                                    }
                                    if (ObservationCount > 0)
                                    {
                                        if (FindTextInSelection(Support.EmbeddedStrings.ReadPackedString(153192)) != null)
                                        {
                                            // PaginateReport receives reportData from
                                            // LoadSurveyData and the index returned by
                                            // FindFirstNumericIndex.
                                            int firstNumericIndex = FindFirstNumericIndex();
                                            PaginateReport(reportData, FindFirstNumericIndex());
                                        }
                                    }
                                    else
                                    {
                                        ReplaceDocumentText(Support.EmbeddedStrings.ReadPackedString(153192), Support.EmbeddedStrings.ReadPackedString(416));
                                    }
                                }
                                else if (FindTextInSelection(Support.EmbeddedStrings.ReadPackedString(153192)) != null)
                                {
                                    PageDelete();
                                }
                                // The second preference follows the same pattern for the page
                                // marked 159287. When it matches, copies of the rows are pasted
                                // and filled for every observation. Otherwise that page is
                                // deleted.
                                string secondOption = configStore.GetPref(Support.EmbeddedStrings.ReadPackedString(17536), Support.EmbeddedStrings.ReadPackedString(127858), Support.EmbeddedStrings.ReadPackedString(128556));
                                if (secondOption.ToUpper() == Support.EmbeddedStrings.ReadPackedString(35476))
                                {
                                    if (ObservationCount > 0)
                                    {
                                        if (FindTextInSelection(Support.EmbeddedStrings.ReadPackedString(159287)) != null)
                                        {
                                            AddLogMessage(outputPath + Support.EmbeddedStrings.ReadPackedString(155528) + ObservationCount.ToString() + Support.EmbeddedStrings.ReadPackedString(149203));
                                            if (TryStopAndQuit())
                                            {
                                                return;
                                            }
                                            observations = observations2;
                                            PasteRowCopies(ObservationCount);
                                            FillReportRows(ObservationCount);
                                        }
                                    }
                                    else if (FindTextInSelection(Support.EmbeddedStrings.ReadPackedString(159287)) != null)
                                    {
                                        PageDelete();
                                    }
                                }
                                else if (FindTextInSelection(Support.EmbeddedStrings.ReadPackedString(159287)) != null)
                                {
                                    PageDelete();
                                }
                                RaiseProgress();
                            }
                            // The page marked 159294 is deleted when PitchProfileEnabled is off or
                            // when the folder lacks file 52881. Otherwise an image section is
                            // pasted from sourceDocument and filled from that file.
                            if (!caldeRex.PitchProfileEnabled)
                            {
                                if (FindTextInSelection(Support.EmbeddedStrings.ReadPackedString(159294)) != null)
                                {
                                    PageDelete();
                                }
                            }
                            else if (!System.IO.File.Exists(reportFolders[folderIndex] + Support.EmbeddedStrings.ReadPackedString(52881)) || !caldeRex.PitchProfileEnabled)
                            {
                                if (FindTextInSelection(Support.EmbeddedStrings.ReadPackedString(159294)) != null)
                                {
                                    PageDelete();
                                }
                            }
                            else
                            {
                                if (!PasteIntoDocument(ref sourceDocument, Support.EmbeddedStrings.ReadPackedString(159327)))
                                {
                                    return;
                                }
                                // layoutXml is reused for every scan's layout file. xmlDocument
                                // holds this folder's 52881 file.
                                layoutXml = new System.Xml.XmlDocument();
                                xmlDocument = new System.Xml.XmlDocument();
                                xmlDocument.Load(reportFolders[folderIndex] + Support.EmbeddedStrings.ReadPackedString(52881));
                                // The XPath is a packed prefix, the quoted string "True" from
                                // bool.TrueString, and a packed suffix. Only nodes matching that
                                // test become image sections.
                                System.Xml.XmlNodeList scanNodes = xmlDocument.SelectNodes(Support.EmbeddedStrings.ReadPackedString(159332) + xmlUtilities.WrapXPathString(bool.TrueString) + Support.EmbeddedStrings.ReadPackedString(36911));
                                // With no matching scans, the image page is deleted, if its marker
                                // is found, and nothing is inserted.
                                if (scanNodes.Count == 0)
                                {
                                    if (FindTextInSelection(Support.EmbeddedStrings.ReadPackedString(159294)) != null)
                                    {
                                        PageDelete();
                                    }
                                }
                                else
                                {
                                    AddLogMessage(locationText + Support.EmbeddedStrings.ReadPackedString(155528) + scanNodes.Count.ToString() + Support.EmbeddedStrings.ReadPackedString(149203));
                                    // surveyInfoPath is declared outside the loop so the catch
                                    // below can log the last path built. The logged value is empty
                                    // if the first scan fails before its path is set.
                                    string surveyInfoPath = string.Empty;
                                    for (int scanIndex = 0; scanIndex < scanNodes.Count; scanIndex++)
                                    {
                                        // Each scan has its own try, so a failing scan is logged
                                        // and the loop moves on to the next one.
                                        try
                                        {
                                            int scanNumber = scanIndex + 1;
                                            AddLogMessage(sectionName + Support.EmbeddedStrings.ReadPackedString(416) + scanNumber.ToString());
                                            System.Xml.XmlNode scanNode = scanNodes[scanIndex];
                                            System.Xml.XmlNode typeNode = scanNode.SelectSingleNode(Support.EmbeddedStrings.ReadPackedString(36642));
                                            System.Xml.XmlNode fileNode = scanNode.SelectSingleNode(Support.EmbeddedStrings.ReadPackedString(48702));
                                            // The layout path is the folder, the scan's file text,
                                            // and packed suffix 43. When that file is missing, the
                                            // scan adds nothing and is skipped without any
                                            // message.
                                            surveyInfoPath = reportFolders[folderIndex] + Support.EmbeddedStrings.ReadPackedString(27) + fileNode.InnerText + Support.EmbeddedStrings.ReadPackedString(43);
                                            if (System.IO.File.Exists(surveyInfoPath))
                                            {
                                                layoutXml.Load(reportFolders[folderIndex] + Support.EmbeddedStrings.ReadPackedString(27) + fileNode.InnerText + Support.EmbeddedStrings.ReadPackedString(43));
                                                // The image node is selected by the scan's type
                                                // text. A missing node, or a child value that is not
                                                // an integer, throws and is logged by the scan's
                                                // catch.
                                                System.Xml.XmlNode imageNode = layoutXml.SelectSingleNode(Support.EmbeddedStrings.ReadPackedString(52926) + xmlUtilities.WrapXPathString(typeNode.InnerText) + Support.EmbeddedStrings.ReadPackedString(36911));
                                                System.Xml.XmlNode imageFileNode = imageNode.SelectSingleNode(Support.EmbeddedStrings.ReadPackedString(757));
                                                System.Xml.XmlNode imageCodeNode = imageNode.SelectSingleNode(Support.EmbeddedStrings.ReadPackedString(53320));
                                                int observationId = System.Convert.ToInt32(imageCodeNode.InnerText);
                                                string sectionTitle = GetSectionTitle(observationId);
                                                // The image and its caption go in before the
                                                // observations that belong to this image are filled.
                                                InsertImageWithCaption(reportFolders[folderIndex], typeNode.InnerText, imageFileNode.InnerText, sectionTitle);
                                                System.Xml.XmlNode offsetNode = imageNode.SelectSingleNode(Support.EmbeddedStrings.ReadPackedString(52494));
                                                int offsetValue = System.Convert.ToInt32(offsetNode.InnerText);
                                                // An observation id of 0 clears the first four
                                                // observation placeholders and adds no rows.
                                                if (observationId == 0)
                                                {
                                                    ReplaceDocumentText(Support.EmbeddedStrings.ReadPackedString(153171), Support.EmbeddedStrings.ReadPackedString(416));
                                                    ReplaceDocumentText(Support.EmbeddedStrings.ReadPackedString(12781), Support.EmbeddedStrings.ReadPackedString(416));
                                                    ReplaceDocumentText(Support.EmbeddedStrings.ReadPackedString(12324), Support.EmbeddedStrings.ReadPackedString(416));
                                                    ReplaceDocumentText(Support.EmbeddedStrings.ReadPackedString(12349), Support.EmbeddedStrings.ReadPackedString(416));
                                                }
                                                else
                                                {
                                                    // Only the observations belonging to observationId
                                                    // are read into observations2, and ObservationCount
                                                    // follows that list.
                                                    xmlUtilities.ReadObservations(reportFolders[folderIndex] + Support.EmbeddedStrings.ReadPackedString(12655), ref observations2, observationId);
                                                    ObservationCount = observations2.Count;
                                                    double extentStart = 0;
                                                    double extentEnd = 0;
                                                    // When TryReadExtent finds a start and end,
                                                    // FilterObservations narrows the list using the scan
                                                    // offset and that extent. The empty and non-empty
                                                    // cases are then handled as below.
                                                    bool extentFound = TryReadExtent(imageNode, ref extentStart, ref extentEnd);
                                                    if (extentFound)
                                                    {
                                                        System.Collections.Generic.List<ReportObservation> filtered = FilterObservations(reportFolders[folderIndex], observations2, offsetValue, extentStart, extentEnd);
                                                        observations2 = filtered;
                                                        ObservationCount = observations2.Count;
                                                        if (ObservationCount <= 0)
                                                        {
                                                            ReplaceDocumentText(Support.EmbeddedStrings.ReadPackedString(153171), Support.EmbeddedStrings.ReadPackedString(416));
                                                            ReplaceDocumentText(Support.EmbeddedStrings.ReadPackedString(153171), Support.EmbeddedStrings.ReadPackedString(416));
                                                            ReplaceDocumentText(Support.EmbeddedStrings.ReadPackedString(12781), Support.EmbeddedStrings.ReadPackedString(416));
                                                            ReplaceDocumentText(Support.EmbeddedStrings.ReadPackedString(12324), Support.EmbeddedStrings.ReadPackedString(416));
                                                            ReplaceDocumentText(Support.EmbeddedStrings.ReadPackedString(12349), Support.EmbeddedStrings.ReadPackedString(416));
                                                        }
                                                        else
                                                        {
                                                            // Rows are copied to the filtered count,
                                                            // observations is pointed at the same list, and the
                                                            // rows are filled with the flag set to false.
                                                            CopyRowsIfFound(ObservationCount);
                                                            ObservationCount = observations2.Count;
                                                            observations = observations2;
                                                            AddLogMessage(remarks);
                                                            InsertObservationsIntoReport(false, reportFolders, folderIndex);
                                                        }
                                                    }
                                                    else if (ObservationCount <= 0)
                                                    {
                                                        ReplaceDocumentText(Support.EmbeddedStrings.ReadPackedString(153171), Support.EmbeddedStrings.ReadPackedString(416));
                                                        ReplaceDocumentText(Support.EmbeddedStrings.ReadPackedString(12781), Support.EmbeddedStrings.ReadPackedString(416));
                                                        ReplaceDocumentText(Support.EmbeddedStrings.ReadPackedString(12324), Support.EmbeddedStrings.ReadPackedString(416));
                                                        ReplaceDocumentText(Support.EmbeddedStrings.ReadPackedString(12349), Support.EmbeddedStrings.ReadPackedString(416));
                                                    }
                                                    else
                                                    {
                                                        AddLogMessage(remarks);
                                                        ObservationCount = observations2.Count;
                                                        CopyRowsIfFound(ObservationCount);
                                                        observations = observations2;
                                                        InsertObservationsIntoReport(false, reportFolders, folderIndex);
                                                    }
                                                }
                                                // A separator is added only between scans and never
                                                // after the last one. Example: 3 scans add 2 extra
                                                // copies of the sourceDocument block, giving 3
                                                // sections with the one pasted before the loop.
                                                if (scanIndex < scanNodes.Count - 1)
                                                {
                                                    // Marker 159369 is searched, packed text 159380 is
                                                    // typed at the selection, and the sourceDocument
                                                    // block is copied in for the next scan.
                                                    string breakText = FindTextInSelection(Support.EmbeddedStrings.ReadPackedString(159369));
                                                    wordApp.Selection.TypeText(Support.EmbeddedStrings.ReadPackedString(159380));
                                                    CopyDocumentContent(ref sourceDocument);
                                                }
                                            }
                                        }
                                        catch (Exception scanError)
                                        {
                                            AddLogMessage(scanError.Message + Support.EmbeddedStrings.ReadPackedString(32632) + surveyInfoPath);
                                        }
                                    }
                                }
                                // Markers still left after the scans are cleared so they do not
                                // show in the finished report.
                                ReplaceDocumentText(Support.EmbeddedStrings.ReadPackedString(159383), "");
                                ReplaceDocumentText(Support.EmbeddedStrings.ReadPackedString(159369), "");
                            }
                            // WriteXmlReport runs once per folder. Marker 159392 is cleared after
                            // each folder and once more after the loop.
                            WriteXmlReport(reportFolders[folderIndex]);
                            ReplaceDocumentText(Support.EmbeddedStrings.ReadPackedString(159392), "");
                            folderIndex++;
                        }
                        ReplaceDocumentText(Support.EmbeddedStrings.ReadPackedString(159392), "");
                        // Marker 153285, searched before each folder after the first, is removed
                        // once all folders are done.
                        ReplaceDocumentText(Support.EmbeddedStrings.ReadPackedString(153285), "");
                        // With entries in MasterCodes, a table is cut and built with one row per
                        // entry. With none, CutLine is called with false.
                        if (MasterCodes.Count > 0)
                        {
                            AddLogMessage(languageCode);
                            if (TryStopAndQuit())
                            {
                                return;
                            }
                            CutLine(true);
                            CopyRowsFromSecond(MasterCodes.Count);
                            for (int orphanIndex = 0; orphanIndex <= MasterCodes.Count - 1; orphanIndex++)
                            {
                                string orphanText = MasterCodes[orphanIndex];
                                // Replace is applied repeatedly until packed string 12850 no
                                // longer occurs, which also covers any new occurrence formed by an
                                // earlier replacement.
                                while (true)
                                {
                                    orphanText = orphanText.Replace(Support.EmbeddedStrings.ReadPackedString(12850), Support.EmbeddedStrings.ReadPackedString(6365));
                                    int markerIndex = orphanText.IndexOf(Support.EmbeddedStrings.ReadPackedString(12850));
                                    if (!(markerIndex != -1)) break;
                                }
                                // Each entry must contain a tab. Its first field fills placeholder
                                // 22659 and its second fills 153296, and an entry without a tab
                                // throws at the second index.
                                string[] orphanParts = orphanText.Split(new char[]{
                                    '\t'
                                });
                                ReplaceText(Support.EmbeddedStrings.ReadPackedString(22659), orphanParts[0], true);
                                ReplaceText(Support.EmbeddedStrings.ReadPackedString(153296), orphanParts[1], true);
                            }
                        }
                        else
                        {
                            CutLine(false);
                        }
                        RaiseProgress();
                        // The finish date uses the current culture's short date format. It is
                        // written to both the header and the body at the same placeholder, and the
                        // year goes to placeholder 153352.
                        System.DateTime finishTime = System.DateTime.Now;
                        string finishDate = finishTime.ToShortDateString();
                        ReplaceInHeader(Support.EmbeddedStrings.ReadPackedString(153335), finishDate);
                        ReplaceDocumentText(Support.EmbeddedStrings.ReadPackedString(153335), finishDate);
                        ReplaceDocumentText(Support.EmbeddedStrings.ReadPackedString(153352), finishTime.Year.ToString());
                        // The running flag is cleared before the final save, so Save and Quit run
                        // with ReportRunning already false.
                        ReportRunning = false;
                        caldeRex.ReportRunning = ReportRunning;
                        RaiseProgress();
                        ((Word._Document)wordApp.ActiveDocument).Save();
                        // Save writes to printPath, the last SaveAs target. Quit with
                        // wdSaveChanges saves any open document that still has changes before
                        // closing Word.
                        object saveOption = Word.WdSaveOptions.wdSaveChanges;
                        wordApp.Quit(ref saveOption, ref missing, ref missing);
                    }
                    catch (Exception reportError)
                    {
                        // The full exception text is shown first. Word is then quit with save
                        // changes, and a failure to quit is shown with its stack trace and
                        // appended to the exception file.
                        System.Windows.Forms.MessageBox.Show(reportError.ToString());
                        object nothing = System.Reflection.Missing.Value;
                        object saveOption = Word.WdSaveOptions.wdSaveChanges;
                        try
                        {
                            wordApp.Quit(ref saveOption, ref nothing, ref nothing);
                        }
                        catch (Exception quitError)
                        {
                            System.Windows.Forms.MessageBox.Show(quitError.Message + Support.EmbeddedStrings.ReadPackedString(521) + quitError.StackTrace, Support.EmbeddedStrings.ReadPackedString(159401), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                            caldeRex.AppendToExceptionFile(quitError);
                        }
                    }
                }
                finally
                {
                    // This runs for every exit from the inner try, including each early return, so
                    // caldeRex never keeps a stale running flag from that part.
                    ReportRunning = false;
                    caldeRex.ReportRunning = ReportRunning;
                }
            }
            catch (Exception startError)
            {
                // Errors that reach here are shown with their stack trace and logged. Word is then
                // quit with all arguments left as Missing, so Word's own defaults apply. An
                // exception thrown by Quit itself leaves this method unhandled.
                DialogResult result = System.Windows.Forms.MessageBox.Show(startError.Message + Support.EmbeddedStrings.ReadPackedString(521) + startError.StackTrace, Support.EmbeddedStrings.ReadPackedString(159401), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                caldeRex.AppendToExceptionFile(startError);
                object quitSave = System.Reflection.Missing.Value;
                object quitFormat = System.Reflection.Missing.Value;
                object quitRoute = System.Reflection.Missing.Value;
                wordApp.Quit(ref quitSave, ref quitFormat, ref quitRoute);
            }
        }
    }
}
