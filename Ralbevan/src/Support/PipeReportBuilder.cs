/*
 * Builds an inspection report in Word from the XML files in one job folder and draws a pipe
 * diagram of the observations into it. LoadReportDefinition reads the folder's files into the
 * header struct and the observation and issue arrays. GenerateReport then creates a document from
 * a template, saves it in the folder, and fills text placeholders through Word's Find and Replace,
 * copying table rows so each observation, issue and used code gets its own row. Observations whose
 * position starts with a number are sorted and drawn as shapes by DrawPipeDiagram and
 * DrawPipePage, one block per page. Every helper works through the wordApp field, so
 * GenerateReport must start Word before any of them runs, and codeList must be loaded from
 * OmittedCodes.fsr before codes can be described.
 */
using System;
using Office = Microsoft.Office.Core;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Windows.Forms;

namespace Support
{
	internal partial class PipeReportBuilder
	{
		/// <summary>
		/// Raised by ReportProgress with a percentage from 0 to 100 after each report step.
		/// </summary>
		public Ralbevan.ReportUpdate.ReportUpdateEvent ProgressNotifier;
		/// <summary>
		/// Shared application object; it supplies the language, the documents folder, number
		/// checks, display flags and the exception log, and receives ReportRunning and the pipe
		/// layout values.
		/// </summary>
		private Ralbevan.CaldeRex appBase;
		
		/// <summary>
		/// Reads and saves the named settings used for messages, the template name and the diagram
		/// layout.
		/// </summary>
		private SettingsManager settings;
		
		/// <summary>
		/// Set by GenerateReport to the observation, issue and sorted-observation counts plus 14.
		/// </summary>
		private int totalSteps;
		
		/// <summary>
		/// Percentage added per ReportProgress call; it is set to 5, so the 21st call reaches 100.
		/// </summary>
		private int progressStep;
		/// <summary>
		/// Counts ReportProgress calls; read from outside through ProgressCount.
		/// </summary>
		private int progressCounter;
		/// <summary>
		/// Document created from the template; later code mostly reaches it through
		/// wordApp.ActiveDocument.
		/// </summary>
		private Word.Document document;

		
		/// <summary>
		/// Word instance started by GenerateReport; every find, replace and drawing helper goes
		/// through its Selection, so none of them can run before a report has started.
		/// </summary>
		private Word.ApplicationClass wordApp;

		/// <summary>
		/// Equals 72 / 2.54, the number of typographic points in a centimetre.
		/// </summary>
		private const float PointsPerCentimeter = 28.346457f;

		
		/// <summary>
		/// Grows one slot per counted observation while loading; the last slot is the entry being
		/// filled, and the spare slot is trimmed off once the file is read.
		/// </summary>
		private PipeReportBuilder.ObservationItem[] observations;			
		
		/// <summary>
		/// Issues-table rows, grown and trimmed the same way as the observations.
		/// </summary>
		private PipeReportBuilder.SummaryRow[] issues;
		
		/// <summary>
		/// Header values read by LoadReportDefinition; GenerateReport passes this field by ref, so
		/// the loader writes straight into it.
		/// </summary>
		private PipeReportBuilder.ReportHeader header;
		
		/// <summary>
		/// Number of observation entries with at least one non-empty field; GenerateReport fills
		/// exactly this many table rows.
		/// </summary>
		private int observationCount;
		
		/// <summary>
		/// Number of non-empty ISSUES_NUMBER elements seen while loading.
		/// </summary>
		private int issueCount;
		
		/// <summary>
		/// Result of AnalyseUnits; its UnitSystem decides how position names are shown, with "mm"
		/// sending them through ConvertToFeetInches.
		/// </summary>
		private PipeReportBuilder.UnitStatistics unitStats;
		/// <summary>
		/// Lines of OmittedCodes.fsr, each read as a code, a tab and a description.
		/// </summary>
		private List<string> codeList;
		/// <summary>
		/// Whole codeList lines whose code appeared in an observation, in first-use order and
		/// without repeats; cleared only by ReloadCodeList.
		/// </summary>
		private List<string> usedCodes;
		/// <summary>
		/// Observations whose position passes HasNumericPrefix, sorted by ObservationComparer2; the
		/// diagram is drawn from this list.
		/// </summary>
		private List<PipeReportBuilder.ObservationItem> sortedObservations;
		/// <summary>
		/// Backing field of ReportRunning.
		/// </summary>
		private bool reportRunning;
		/// <summary>
		/// Caption for the missing-file message boxes.
		/// </summary>
		private string wordMessageCaption;
		private string messageBoxTitle;
		/// <summary>
		/// Shown when LoadReportDefinition returns false.
		/// </summary>
		private string readErrorMessage;
		/// <summary>
		/// Question shown when no unit could be worked out from the positions.
		/// </summary>
		private string unitPromptMessage;
		/// <summary>
		/// Helper whose NormaliseXML is run on every file before it is loaded.
		/// </summary>
		private Ralbevan.XMLutilities xmlUtilities;
		/// <summary>
		/// Starts with empty tables, loads the code list and reads the four message strings for the
		/// current language.
		/// </summary>
		public PipeReportBuilder()
		{
			this.xmlUtilities = new Ralbevan.XMLutilities();
			this.ProgressNotifier = new Ralbevan.ReportUpdate.ReportUpdateEvent();

			// One slot each, which LoadReportDefinition fills as its first working entry.
			this.observations = new PipeReportBuilder.ObservationItem[1];
			this.issues = new PipeReportBuilder.SummaryRow[1];
			this.header = new PipeReportBuilder.ReportHeader();
			this.observationCount = 0;
			this.issueCount = 0;
			this.unitStats = new PipeReportBuilder.UnitStatistics();
			this.codeList = new List<string>();
			this.usedCodes = new List<string>();
			this.sortedObservations = new List<PipeReportBuilder.ObservationItem>();
			this.settings = new SettingsManager();

			// The shared instance must already exist, as the next lines read from it.
			this.appBase = Ralbevan.CaldeRex.Instance;
			
			// Runs before the message strings below are read, so wordMessageCaption is still null
			// if the code file fails to load here.
			this.ReloadCodeList();

			// Message texts live in a settings section named ProjectDirectory followed by the
			// language's ToString.
			string text = "ProjectDirectory" + this.appBase.CurrentLanguage.ToString();

			this.wordMessageCaption = this.settings.ReadSetting(text, "MSWordReportMessageBox", "Caption");
			this.messageBoxTitle = this.settings.ReadSetting(text, "BackupGIInThePD_Message1", "MessageBoxTitle");
			this.readErrorMessage = this.settings.ReadSetting(text, "ReadArchiveType_Message26", "MessageBox");
			this.unitPromptMessage = this.settings.ReadSetting(text, "NDTReport_MessageBox7", "MessageBox");
		}
		
		/// <summary>
		/// Number of ReportProgress calls made so far.
		/// </summary>
		public int ProgressCount
		{
			get
			{
				return this.progressCounter;
			}
		}

		
		/// <summary>
		/// Runs one whole report for a job folder: loads the data, replaces any older report,
		/// creates and saves a document from the template, fills the header and body placeholders,
		/// builds the observation, issue and code tables, draws the diagram when enabled, stamps
		/// the date and saves. Any exception is shown, logged, and Word is quit; ReportRunning is
		/// cleared on every way out through the finally block.
		/// </summary>
		public void GenerateReport(string folder)
		{
			// A new Word instance is started on every call; it is quit only when an exception is
			// caught, and otherwise left open.
			this.wordApp = new Word.ApplicationClass();			
			
			// The busy flag is copied to the shared application object as well; the finally block
			// clears both.
			this.ReportRunning = true;
			this.appBase.ReportRunning = this.ReportRunning;

			try
			{
				// Fills the header and the data arrays; false means one of the required files did
				// not load, and the method returns after a message.
				if (this.LoadReportDefinition(folder, ref this.header) == false)
				{
					DialogResult dr = MessageBox.Show(this.readErrorMessage, this.messageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

					return ;
				}
				
				
				// For example 10 observations, 2 issues and 8 sorted ones give 34.
				this.totalSteps = this.observationCount + this.issueCount + this.sortedObservations.Count + 14;
				
				// Each step adds 5 percent, so the bar reaches 100 on the 21st step and stays
				// there.
				this.progressStep = 5;
				this.progressCounter = 0;
				
				// The report is named after the folder's last path segment: for C:\Jobs\Line7 the
				// substring from the last backslash is \Line7, the next line drops the backslash,
				// and the path becomes C:\Jobs\Line7\Line7.docx. A folder path without a backslash
				// makes Substring throw into the outer catch, and one ending in a backslash gives
				// the name .docx.
				string documentName = folder.Substring(folder.LastIndexOf("\\"));
				documentName = documentName.Substring(1) + ".docx";
				string documentPath = folder + "\\" + documentName;
				
				// An older report is deleted first; its attributes are reset to Normal so a
				// read-only copy can be removed. If that fails, the error is shown and logged and
				// no report is made.
				if (File.Exists(documentPath) == true)
				{
					try
					{   
						File.SetAttributes(documentPath, FileAttributes.Normal);
						
						File.Delete(documentPath);
					}
					catch (Exception ec)
					{
						DialogResult dr2 = MessageBox.Show(ec.Message);
						
						this.appBase.AppendToExceptionFile(ec);
						return;
					}
				}

				string text = null;
				text = "ProjectDirectory" + this.appBase.CurrentLanguage;
				// The template's file name comes from the DefaultDocument setting of the language
				// section.
				string templateName = this.settings.ReadSetting(text, "DefaultDocument", "File");
				
				// The template is used from a product folder under the user's documents; when
				// absent there it is first copied in from the program's startup folder.
				string templatePath = this.appBase.MyDocumentsFolder + "\\" + Application.ProductName + "\\" + templateName;
				
				if (File.Exists(templatePath) == false)
				{
					try
					{
						File.Copy(Application.StartupPath + "\\" + templateName, templatePath, true);
					}
					catch (Exception ec)
					{
						string errorText = ec + "\r Source: " + ec.Source;
						DialogResult dr3 = MessageBox.Show(errorText);
						
						this.appBase.AppendToExceptionFile(this.appBase.MyDocumentsFolder + "\\" + Application.ProductName + "\\" + templatePath, ec);
						return;
					}
				}
				
				// Word's COM methods take their arguments by ref as objects, so each value is
				// boxed into a local first.
				object template = templatePath;
				object saveName = documentPath;
				
				// Passed for every optional COM argument that should keep Word's default.
				object missing = System.Reflection.Missing.Value;
				
				// Word is shown or hidden during the build by the ShowMSWord flag, and shown at
				// the end of a successful run.
				this.wordApp.Visible = this.appBase.ShowMSWord;
				
				// False makes Documents.Add open a new document based on the template rather than
				// a new template.
				object newTemplate = false;
				
				// The new document is saved right away under the report path, so the final Save
				// writes to that file.
				this.document = this.wordApp.Documents.Add(ref template, ref newTemplate);
				object fileFormat = Word.WdSaveFormat.wdFormatDocument;
				object lockComments = false;
				object password = "";
				object addToRecentFiles = true;
				object writePassword = "";
				object readOnlyRecommended = false;
				object embedTrueTypeFonts = false;
				object saveNativePictureFormat = false;
				object saveFormsData = false;
				object saveAsAoceLetter = false;
				
				((Word._Document)this.wordApp.ActiveDocument).SaveAs(ref saveName, ref fileFormat, ref lockComments, ref password, ref addToRecentFiles, ref writePassword, ref readOnlyRecommended, ref embedTrueTypeFonts, ref saveNativePictureFormat, ref saveFormsData, ref saveAsAoceLetter);
				
				((Word._Document)this.document).Activate();
				
				// The page header holds its own placeholder, which only ReplaceInHeader reaches,
				// because a search in the main body does not cover the header story.
				this.ReplaceInHeader("DeviceReference", this.header.ProjectTitle);

				// First progress call, reporting 0 percent.
				this.ReportProgress();

				object linkToFile = false;
				object saveWithDocument = true;
				
				// A MonitorType.bmp in the job folder goes where the MonitorTemplate placeholder
				// stands: FindText leaves that placeholder selected and the picture is added at
				// the selection. Without the image the placeholder is blanked.
				if (System.IO.File.Exists(folder + "\\MonitorType.bmp") == true)
				{
					if (this.FindText("MonitorTemplate") != null)
					{
						Word.InlineShape monitorPicture = this.wordApp.Selection.InlineShapes.AddPicture(folder + "\\MonitorType.bmp", ref linkToFile, ref saveWithDocument, ref missing);                           
					}
				}
				else
				{
					this.ReplaceBookmark("MonitorTemplate", "");
				}

				this.ReportProgress();
				
				// Placeholder names and header field names differ; each field is filled by
				// LoadReportDefinition from one XML element, so DEFECTS_FOUND_FROM becomes Client
				// and lands on DefectsFoundFrom. Renaming either side means changing both methods
				// and the template.
				this.ReplaceBookmark("DefectsFoundFrom", this.header.Client);
				this.ReplaceBookmark("DefectsFound", this.header.Engineer);
				this.ReplaceBookmark("DefectsFoundOrientation", this.header.Contractor);				
				this.ReplaceBookmark("DefectsFoundDiameter", this.header.InspectionDate);
				this.ReplaceBookmark("DefectsFoundStart", this.header.Inspector);
				this.ReplaceBookmark("DefectsFoundEnd", this.header.Weather);
				this.ReplaceBookmark("FlexibleHoseType", this.header.ProjectNumber);
				
				this.ReportProgress();
				
				// Fields read from NDT_REPORT.ndt.
				this.ReplaceBookmark("CoverLength", this.header.Site);
				this.ReplaceBookmark("CoverMaterial", this.header.Area);
				this.ReplaceBookmark("CoverDia", this.header.Zone);	
				this.ReplaceBookmark("CoverThickness", this.header.Section);
				this.ReplaceBookmark("CoverThicknessFrom", this.header.Revision);
				this.ReplaceBookmark("CoverThicknessTo", this.header.Status);
				
				this.ReportProgress();
				
				// Fields read from DEFECTS.ndt.
				this.ReplaceBookmark("DefectCoverWallThicknessFrom", this.header.Drawing);
				this.ReplaceBookmark("DefectCoverWallThicknessTo", this.header.Scale);
				this.ReplaceBookmark("DefectCoverInitialWallThicknessFrom", this.header.Reviewer);
				this.ReplaceBookmark("DefectCoverInitialWallThicknessTo", this.header.Approver);
				this.ReplaceBookmark("DefectCoverLifeExpired", this.header.Operator);				
				this.ReplaceBookmark("InnerLinerMaterial", this.header.Equipment);
				this.ReplaceBookmark("InnerLinerThickness", this.header.Asset);
				this.ReplaceBookmark("InnerLinerLifeLimit", this.header.Department);
				
				this.ReportProgress();
				
				// Fields read from FLEXIBLE_HOSE_TUBE_ASSY.ndt.
				this.ReplaceBookmark("HosetubeDefinition", this.header.Reference);				
				this.ReplaceBookmark("HosetubeLayers", this.header.Supplier);				
				this.ReplaceBookmark("HosetubeLength", this.header.Model);
				this.ReplaceBookmark("HosetubeAlarmLimit", this.header.Serial);
				this.ReplaceBookmark("HosetubeRejectLimit", this.header.Version);
				this.ReplaceBookmark("HosetubeEndFittingAngle", this.header.Category);
				
				this.ReportProgress();
				
				// Fields read from OTHER_DETAIL1.ndt, which are empty strings when that file or
				// one of its elements is missing.
				this.ReplaceBookmark("AssemblySleeve", this.header.PrimaryNote);
				this.ReplaceBookmark("AssemblyType", this.header.Position);
				this.ReplaceBookmark("AssemblyCode", this.header.Observer);
				this.ReplaceBookmark("AssemblyDesc", this.header.Recommendation);
				this.ReplaceBookmark("AssemblyDetail", this.header.Action);
				this.ReplaceBookmark("AssemblyPN", this.header.Priority);
				this.ReplaceBookmark("AssemblySN", this.header.Owner);
				this.ReplaceBookmark("AssemblyDate", this.header.DueDate);
				this.ReplaceBookmark("AssemblyManufacturer", this.header.Signature);

				// With no observations the table placeholders are blanked and, when its
				// placeholder text is present, the diagram bookmark is deleted.
				if (this.observationCount <= 0)
				{
					this.ReplaceBookmark("MonitorSummaryObsTemplate", "");
					this.ReplaceBookmark("ObsSummaryIndex", "");
					this.ReplaceBookmark("ObsSummaryLocation", "");
					this.ReplaceBookmark("ObsSummaryDIA", "");
					this.ReplaceBookmark("ObsSummaryTypesCode", "");
					this.ReplaceBookmark("AssemblySleeve", "");
					this.ReplaceBookmark("AssemblyType", "");
					this.ReplaceBookmark("AssemblyCode", "");
					this.ReplaceBookmark("AssemblyDesc", "");
					this.ReplaceBookmark("AssemblyDetail", "");
					this.ReplaceBookmark("AssemblyPN", "");
					this.ReplaceBookmark("AssemblySN", "");
					this.ReplaceBookmark("AssemblyDate", "");
					this.ReplaceBookmark("AssemblyManufacturer", "");
					if (this.FindText("ObsPicture_RadTest") != null)
					{
						this.DeleteBookmarkRange();
					}
				
				}
				else
				{
					// AnalyseUnits rewrites position names in place and picks the unit system from
					// the first position that carries a recognised unit.
					this.unitStats = this.AnalyseUnits();
					// Null means no position had a usable unit; the user chooses, with OK giving
					// "mm" and any other answer "in".
					if (this.unitStats.UnitSystem == null)
					{
						PromptDialogs unitPrompt = new PromptDialogs();
						if (unitPrompt.ShowConfirmDialog("", this.unitPromptMessage, "mm", "in") == DialogResult.OK)
						{
							this.unitStats.UnitSystem = "mm";
						}
						else
						{
							this.unitStats.UnitSystem = "in";
						}
					}
					
					// Built after AnalyseUnits so the sort and the diagram see the rewritten
					// names.
					this.BuildSortedObservations();
					
					// The template row is copied until there is one row per observation. Each fill
					// below replaces only the first remaining placeholder from the top, so
					// observation 0 lands in the first row, observation 1 in the second, and so
					// on.
					this.DuplicateObservationRows(this.observationCount);
					
					for (int index = 0; index < this.observationCount; index++)
					{
						string itemText = null;
						
						// Only "mm" converts positions; with "in" or the inch mark, names accepted
						// by IsSpecialCode get a double quote added after lower-casing, and others
						// are shown as they are.
						if (this.unitStats.UnitSystem == "mm")
						{
							itemText = this.ConvertToFeetInches(this.observations[index].ItemName);
						}
						else
						{
							string lowerName = this.observations[index].ItemName.ToLower();
							
							if (this.IsSpecialCode(lowerName))
							{
								itemText = lowerName + "\"";
							}
							else
							{
								itemText = this.observations[index].ItemName;
							}
							
						}
						
						// Position column, then the observation's code in the index column.
						this.ReplaceBookmark("MonitorSummaryObsTemplate", itemText, true);
						this.ReplaceBookmark("ObsSummaryIndex", this.observations[index].Description, true);
						
						// Records the code's OmittedCodes.fsr line for the other-information
						// table.
						this.AddUsedCode(this.observations[index].Description);
						
						// The location cell depends on two flags: neither gives an empty cell;
						// both give the code description, a carriage return and the notes, or only
						// the notes when there is no description; description alone gives the
						// description or an empty cell; notes alone gives the notes.
						if (!this.appBase.AddCodeDescriptionToObservation && !this.appBase.AddCodeNotesToObservation)
						{
							this.ReplaceBookmark("ObsSummaryLocation", "", true);
						}
						else if (this.appBase.AddCodeDescriptionToObservation == true && this.appBase.AddCodeNotesToObservation == true)
						{
							string locationText = string.Empty;
							this.appBase.AddCodeDescriptionToObservation = true;
							// FindCodeDescription returns null only for an empty code or an empty
							// code list; an unknown code comes back as itself.
							string codeDescription = this.FindCodeDescription(this.observations[index].Description);
							if (codeDescription != null)
							{
								locationText = codeDescription + "\r" + this.observations[index].Notes;
								this.ReplaceBookmark("ObsSummaryLocation", locationText, true);
							}
							else
							{
								this.ReplaceBookmark("ObsSummaryLocation", this.observations[index].Notes, true);
							}
						}
						else if (this.appBase.AddCodeDescriptionToObservation == true)
						{
							this.appBase.AddCodeDescriptionToObservation = true;
							string codeDescription = this.FindCodeDescription(this.observations[index].Description);
							if (codeDescription != null)
							{
								this.ReplaceBookmark("ObsSummaryLocation", codeDescription, true);
							}
							else
							{
								this.ReplaceBookmark("ObsSummaryLocation", "", true);
							}
						}
						else if (this.appBase.AddCodeNotesToObservation == true)
						{
							this.ReplaceBookmark("ObsSummaryLocation", this.observations[index].Notes, true);
						}
						
						// The observation's DIAMETER element.
						this.ReplaceBookmark("ObsSummaryDIA", this.observations[index].SecondaryText, true);
						
						// "No Image" is what LoadReportDefinition stores for an empty PICTURE
						// element. Otherwise the picture is taken from the PDs subfolder and added
						// at the selected placeholder, followed by a paragraph mark; a missing
						// file blanks the cell and shows a message.
						if (this.observations[index].PictureFile == "No Image")
						{
							this.ReplaceBookmark("ObsSummaryTypesCode", "", true);
						}
						else if (this.FindText("ObsSummaryTypesCode") != null)
						{
							if (File.Exists(folder + "\\PDs\\" + this.observations[index].PictureFile))
							{
								Word.InlineShape observationPicture = this.wordApp.Selection.InlineShapes.AddPicture(folder + "\\PDs\\" + this.observations[index].PictureFile, ref linkToFile, ref saveWithDocument, ref missing);   
								this.wordApp.Selection.TypeParagraph();
							}
							else
							{
								this.ReplaceBookmark("ObsSummaryTypesCode", "", true);
								DialogResult dr4 = MessageBox.Show("Cannot open file: " + folder + "\\PDs\\" + this.observations[index].PictureFile + "\"", this.wordMessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							}
						}
						
						this.ReportProgress();
					}
					
					// The diagram is drawn only when the Use_Text setting is YES in any letter
					// case; the default is No, which deletes the bookmarked diagram area.
					string useText = this.settings.ReadSetting("DeviceReferenceOptions", "Use_Text", "No");
					if (useText.ToUpper() == "YES")
					{
						if (this.observationCount > 0)
						{
							if (this.FindText("ObsPicture_RadTest") != null)
							{
								// Draws from the first sorted observation whose position starts
								// with a digit; -1 makes DrawPipeDiagram remove the area instead.
								this.DrawPipeDiagram(this.header, this.FindFirstNumericIndex());
							}
						}
						else
						{
							this.ReplaceBookmark("ObsPicture_RadTest", "");
						}
					}
					else if (this.FindText("ObsPicture_RadTest") != null)
					{
						this.DeleteBookmarkRange();
					}
					
					this.ReportProgress();
				}
				
				// Issues follow the same pattern as observations: blank placeholders when there
				// are none, otherwise one copied row per issue, filled from the top.
				if (this.issueCount <= 0)
				{
					this.ReplaceBookmark("IssuesSummaryTempate", "");
					this.ReplaceBookmark("IssuesSummaryPicture", "");
				}
				else
				{
					this.DuplicateIssueRows(this.issueCount);
					
					// Runs over every entry of the trimmed issues array, which after loading holds
					// one entry per completed issue.
					for (int issueIndex = 0; issueIndex <= this.issues.GetUpperBound(0); issueIndex++)
					{
						this.ReplaceBookmark("IssuesSummaryTempate", this.issues[issueIndex].Caption, true);
						if (this.issues[issueIndex].Picture == "No Image")
						{
							this.ReplaceBookmark("IssuesSummaryPicture", "", true);
						}
						else if (this.FindText("IssuesSummaryPicture") != null)
						{
							// Issue pictures also come from the PDs subfolder; a missing file only
							// shows a message.
							if (File.Exists(folder + "\\PDs\\" + this.issues[issueIndex].Picture))
							{
								Word.InlineShape issuePicture = this.wordApp.Selection.InlineShapes.AddPicture(folder + "\\PDs\\" + this.issues[issueIndex].Picture, ref linkToFile, ref saveWithDocument, ref missing);   
							}
							else
							{
								DialogResult dr5 = MessageBox.Show("Cannot open file: " + folder + "\\PDs\\" + this.issues[issueIndex].Picture + "\"", this.wordMessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							}
						}
						this.ReportProgress();
					}
				}
				
				// The instructions text from OTHER_INFORMATION.ndt.
				this.ReplaceBookmark("InstructionsTemplate", this.header.Summary);
				
				if (this.FindText("PrintSummaryTemplate") != null)
				{
					// The found placeholder is copied to the clipboard and then replaced with the
					// summary text, which is pasted in its place. If the paste fails, as it does
					// from an empty clipboard, ordinary text replacement is used instead.
					Clipboard.Clear();
					this.wordApp.Selection.Copy();
					if (this.header.ClipboardText.Length > 0)
					{
						Clipboard.SetText(this.header.ClipboardText);
					}
					else
					{
						Clipboard.Clear();
					}
					
					try
					{
						this.wordApp.Selection.Paste();
					}
					catch
					{
						this.ReplaceBookmark("PrintSummaryTemplate", this.header.ClipboardText);
					}
					
					Clipboard.Clear();
				}
				
				this.ReportProgress();
				this.ReplaceBookmark("OtherInformationTemplate", "");
				
				// Each used code gets a row: the placeholder is removed, the row copied once per
				// code, and each row filled with the code and its description.
				if (this.usedCodes.Count > 0)
				{
					this.PrepareOtherInformation(true);
					
					this.DuplicateOtherInfoRows(this.usedCodes.Count);
					
					for (int codeIndex = 0; codeIndex <= this.usedCodes.Count - 1; codeIndex++)
					{
						string codeLine = this.usedCodes[codeIndex];
						int quotePosition;
						
						// Replace removes every double quote in one pass, so the loop stops after
						// its first round; a code written 3"A becomes 3''A.
						do
						{
							codeLine = codeLine.Replace('"'.ToString(), "''");
							quotePosition = codeLine.IndexOf('"'.ToString());
						} while (quotePosition != -1);
						
						// A code line is expected to be "code<TAB>description". A line without a
						// tab gives empty notes.
						string[] codeParts = codeLine.Split('\t');
						
						// Fills the code and description cells of the next unfilled row.
						this.ReplaceBookmark("OtherInformationIndex", codeParts[0], true);
						this.ReplaceBookmark("OtherInformationNotes", codeParts.Length > 1 ? codeParts[1] : "", true);
					}
				}
				else
				{
					this.PrepareOtherInformation(false);
				}
				
				this.ReportProgress();
				
				// Date in the current culture's short format, placed in the page header and the
				// body, with the year on its own.
				DateTime now = DateTime.Now;
				string reportDate = now.ToShortDateString();
				
				this.ReplaceInHeader("ExtractedNDTReportDate_Extracted", reportDate);
				
				this.ReplaceBookmark("ExtractedNDTReportDate_Extracted", reportDate);
				this.ReplaceBookmark("ExtractedNDTReportYear_Extracted", now.Year.ToString());
				
				// Cleared before the final save as well as in the finally block.
				this.ReportRunning = false;
				this.appBase.ReportRunning = this.ReportRunning;

				this.ReportProgress();
				
				((Word._Document)this.wordApp.ActiveDocument).Save();
				
				// Word is shown at the end whatever ShowMSWord said, leaving the finished report
				// open.
				this.wordApp.Visible = true;
			}
			catch (Exception ec)
			{
				// Any failure inside the try is shown in full and written to the exception file,
				// and Word is quit with wdSaveChanges.
				DialogResult dr6 = MessageBox.Show(ec.ToString());
				                
				this.appBase.AppendToExceptionFile(ec);

				object missingValue = System.Reflection.Missing.Value;
				object saveChanges = Word.WdSaveOptions.wdSaveChanges;
				this.wordApp.Quit(ref saveChanges, ref missingValue, ref missingValue);
				
				return;
			}
			finally
			{
				// Runs on every exit, including the early returns, so the busy flag never stays
				// set.
				this.ReportRunning = false;
				this.appBase.ReportRunning = this.ReportRunning;
			}
		}
		/// <summary>
		/// True while GenerateReport is working; GenerateReport copies every change of it into the
		/// shared application object.
		/// </summary>
		public bool ReportRunning
		{
			get
			{
				return this.reportRunning;
			}
			set
			{
				this.reportRunning = value;
			}
		}

		
		/// <summary>
		/// Reads eight files from the job folder in a fixed order: Devpd.rep, NDT_REPORT.ndt,
		/// DEFECTS.ndt and FLEXIBLE_HOSE_TUBE_ASSY.ndt for header fields, FLEXIBLE_HOSE_ASSY.ndt
		/// for observations, ISSUES.ndt for issues, OTHER_INFORMATION.ndt for texts and
		/// OTHER_DETAIL1.ndt for supplier fields. Each is passed through NormaliseXML before
		/// loading. If any file but the last fails to load, its name is shown and false is
		/// returned. A required element that is missing leaves node null and throws, except where a
		/// try block gives an empty string.
		/// </summary>
		public bool LoadReportDefinition(string folder, ref PipeReportBuilder.ReportHeader header)
		{
			// Both arrays restart with one working slot, so a second call keeps no entries from an
			// earlier folder.
			this.observations = new PipeReportBuilder.ObservationItem[1];		
			this.issues = new PipeReportBuilder.SummaryRow[1];
			
			MSXML2.DOMDocument xmlDocument = null;
			MSXML2.IXMLDOMElement node;
			
			string fileName = folder + "\\Devpd.rep";
			this.xmlUtilities.NormaliseXML(fileName);
			
			// One DOM object is reused; each load replaces its content.
			xmlDocument = new MSXML2.DOMDocumentClass();
			
			if (xmlDocument.load(fileName) == false)
			{
				// The dialog's answer is not used; any button ends the load with false.
				DialogResult dr = MessageBox.Show(fileName, "", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand);
				
				return false;
			}
			
			// selectSingleNode returns null for a missing element, and reading nodeTypedValue from
			// null throws NullReferenceException.
			node = (MSXML2.IXMLDOMElement)xmlDocument.selectSingleNode("/NDT_REPORT/DEVICE_REFERENCE");
			header.ProjectTitle = (string)node.nodeTypedValue;
			
			node = (MSXML2.IXMLDOMElement)xmlDocument.selectSingleNode("/NDT_REPORT/SKETCH");
			header.ProjectNumber = (string)node.nodeTypedValue;
			
			node = (MSXML2.IXMLDOMElement)xmlDocument.selectSingleNode("/NDT_REPORT/DEFECTS_FOUND_FROM");
			header.Client = (string)node.nodeTypedValue;
			
			node = (MSXML2.IXMLDOMElement)xmlDocument.selectSingleNode("/NDT_REPORT/DEFECTS_FOUND");
			header.Engineer = (string)node.nodeTypedValue;
			
			node = (MSXML2.IXMLDOMElement)xmlDocument.selectSingleNode("/NDT_REPORT/DEFECTS_FOUND_ORIENTATION");
			header.Contractor = (string)node.nodeTypedValue;
			
			node = (MSXML2.IXMLDOMElement)xmlDocument.selectSingleNode("/NDT_REPORT/DEFECTS_FOUND_DIAMETER");
			header.InspectionDate = (string)node.nodeTypedValue;
			
			node = (MSXML2.IXMLDOMElement)xmlDocument.selectSingleNode("/NDT_REPORT/DEFECTS_FOUND_START");
			header.Inspector = (string)node.nodeTypedValue;
			
			node = (MSXML2.IXMLDOMElement)xmlDocument.selectSingleNode("/NDT_REPORT/DEFECTS_FOUND_END");
			header.Weather = (string)node.nodeTypedValue;
			
			fileName = folder + "\\NDT_REPORT.ndt";
			this.xmlUtilities.NormaliseXML(fileName);
			
			if (xmlDocument.load(fileName) == false)
			{
				DialogResult dr = MessageBox.Show(fileName, "", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand);
				
				return false;
			}
			
			node = (MSXML2.IXMLDOMElement)xmlDocument.selectSingleNode("/NDT_REPORT/FLEXIBLE_HOSE_COVER_LENGTH");
			header.Site = (string)node.nodeTypedValue;
			
			node = (MSXML2.IXMLDOMElement)xmlDocument.selectSingleNode("/NDT_REPORT/FLEXIBLE_HOSE_COVER_MATERIAL");
			header.Area = (string)node.nodeTypedValue;
			
			node = (MSXML2.IXMLDOMElement)xmlDocument.selectSingleNode("/NDT_REPORT/FLEXIBLE_HOSE_COVER_NOMINAL_DIAMETER");
			header.Zone = (string)node.nodeTypedValue;
			
			node = (MSXML2.IXMLDOMElement)xmlDocument.selectSingleNode("/NDT_REPORT/FLEXIBLE_HOSE_COVER_THICKNESS");
			header.Section = (string)node.nodeTypedValue;
			
			// These two elements are optional and become empty strings when absent.
			try
			{
				node = (MSXML2.IXMLDOMElement)xmlDocument.selectSingleNode("/NDT_REPORT/FLEXIBLE_HOSE_COVER_THICKNESS_FROM");
				header.Revision = (string)node.nodeTypedValue;
			}
			catch
			{
				header.Revision = "";
			}
			
			try
			{
				node = (MSXML2.IXMLDOMElement)xmlDocument.selectSingleNode("/NDT_REPORT/FLEXIBLE_HOSE_COVER_THICKNESS_TO");
				header.Status = (string)node.nodeTypedValue;
			}
			catch
			{
				header.Status = "";
			}	
			
			fileName = folder + "\\DEFECTS.ndt";
			this.xmlUtilities.NormaliseXML(fileName);
			
			if (xmlDocument.load(fileName) == false)
			{
				DialogResult dr = MessageBox.Show(fileName, "", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand);
				
				return false;
			}
			
			node = (MSXML2.IXMLDOMElement)xmlDocument.selectSingleNode("/NDT_REPORT/DEFECT_MIN_WALL_THICKNESS_FROM");
			header.Drawing = (string)node.nodeTypedValue;
			
			node = (MSXML2.IXMLDOMElement)xmlDocument.selectSingleNode("/NDT_REPORT/DEFECT_MIN_WALL_THICKNESS_TO");
			header.Scale = (string)node.nodeTypedValue;
			
			node = (MSXML2.IXMLDOMElement)xmlDocument.selectSingleNode("/NDT_REPORT/DEFECT_COVER_INITIAL_WALL_THICKNESS_FROM");
			header.Reviewer = (string)node.nodeTypedValue;
			
			node = (MSXML2.IXMLDOMElement)xmlDocument.selectSingleNode("/NDT_REPORT/DEFECT_COVER_INITIAL_WALL_THICKNESS_TO");
			header.Approver = (string)node.nodeTypedValue;
			
			node = (MSXML2.IXMLDOMElement)xmlDocument.selectSingleNode("/NDT_REPORT/DEFECT_COVER_LIFE_EXPIRED");
			header.Operator = (string)node.nodeTypedValue;
			
			node = (MSXML2.IXMLDOMElement)xmlDocument.selectSingleNode("/NDT_REPORT/FLEXIBLE_HOSE_COVER_INNER_LINER_MATERIAL");
			header.Equipment = (string)node.nodeTypedValue;	

			node = (MSXML2.IXMLDOMElement)xmlDocument.selectSingleNode("/NDT_REPORT/FLEXIBLE_HOSE_COVER_INNER_LINER_THICKNESS");
			header.Asset = (string)node.nodeTypedValue;
			
			node = (MSXML2.IXMLDOMElement)xmlDocument.selectSingleNode("/NDT_REPORT/FLEXIBLE_HOSE_COVER_INNER_LINER_LIFE_LIMIT");
			header.Department = (string)node.nodeTypedValue;
			
			fileName = folder + "\\FLEXIBLE_HOSE_TUBE_ASSY.ndt";
			this.xmlUtilities.NormaliseXML(fileName);
			
			if (xmlDocument.load(fileName) == false)
			{
				MessageBox.Show(fileName, "", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand);
				return false;
			}
			
			node = (MSXML2.IXMLDOMElement)xmlDocument.selectSingleNode("/NDT_REPORT/HOSETUBE_DEFINITION");
			header.Reference = (string)node.nodeTypedValue;
			
			node = (MSXML2.IXMLDOMElement)xmlDocument.selectSingleNode("/NDT_REPORT/HOSETUBE_LAYERS");
			header.Supplier = (string)node.nodeTypedValue;
			
			node = (MSXML2.IXMLDOMElement)xmlDocument.selectSingleNode("/NDT_REPORT/HOSETUBE_LENGTH");
			header.Model = (string)node.nodeTypedValue;
			
			node = (MSXML2.IXMLDOMElement)xmlDocument.selectSingleNode("/NDT_REPORT/ALARM_LIMIT");
			header.Serial = (string)node.nodeTypedValue;
			
			node = (MSXML2.IXMLDOMElement)xmlDocument.selectSingleNode("/NDT_REPORT/REJECT_LIMIT");
			header.Version = (string)node.nodeTypedValue;
			
			node = (MSXML2.IXMLDOMElement)xmlDocument.selectSingleNode("/NDT_REPORT/END_FITTING_ANGLE");
			header.Category = (string)node.nodeTypedValue;
			
			fileName = folder + "\\FLEXIBLE_HOSE_ASSY.ndt";
			
			this.xmlUtilities.NormaliseXML(fileName);
			
			if (xmlDocument.load(fileName) == false)
			{
				MessageBox.Show(fileName, "", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand);
				return false;
			}
			
			// Each child of OBSERVATIONS is one entry. Its child elements fill the last array slot
			// by name: OBSERVATION_NUMBER the trimmed position, OBSERVATION_INDEX the code,
			// LOCATION the notes, DIAMETER the secondary text and PICTURE the picture file. The
			// foreach casts every child to an element, so a text or comment node there throws
			// InvalidCastException.
			this.observationCount = 0;
			node = (MSXML2.IXMLDOMElement)xmlDocument.selectSingleNode("/NDT_REPORT/OBSERVATIONS");
			
			bool hasData;
			
			foreach (MSXML2.IXMLDOMElement observationNode in node.childNodes)
			{
				// An entry counts only when at least one of these elements is non-empty; otherwise
				// its slot is reused by the next entry, which overwrites only the elements it has.
				hasData = false;
				
				foreach (MSXML2.IXMLDOMElement childNode in observationNode.childNodes)
				{
					if (childNode.nodeName == "OBSERVATION_NUMBER")
					{
						if ((string)childNode.nodeTypedValue != "")
						{
							hasData = true;
						}
						string observationNumber = (string)childNode.nodeTypedValue;
						observationNumber = observationNumber.Trim();
						this.observations[this.observations.GetUpperBound(0)].ItemName = observationNumber;
						
					}
					if (childNode.nodeName == "OBSERVATION_INDEX")
					{
						if ((string)childNode.nodeTypedValue != "")
						{
							hasData = true;
						}
						this.observations[this.observations.GetUpperBound(0)].Description = (string)childNode.nodeTypedValue;
					}
					if (childNode.nodeName == "LOCATION")
					{
						if ((string)childNode.nodeTypedValue != "")
						{
							hasData = true;
						}
						this.observations[this.observations.GetUpperBound(0)].Notes = (string)childNode.nodeTypedValue;
					}
					if (childNode.nodeName == "DIAMETER")
					{
						if ((string)childNode.nodeTypedValue != "")
						{
							hasData = true;
						}
						this.observations[this.observations.GetUpperBound(0)].SecondaryText = (string)childNode.nodeTypedValue;
					}
					if (childNode.nodeName == "PICTURE")
					{
						if ((string)childNode.nodeTypedValue != "")
						{
							hasData = true;
							this.observations[this.observations.GetUpperBound(0)].PictureFile = (string)childNode.nodeTypedValue;
						}
						else
						{
							// An empty PICTURE is stored as the text No Image, which
							// GenerateReport checks for.
							this.observations[this.observations.GetUpperBound(0)].PictureFile = "No Image";
						}
					}
				}
				// A counted entry is kept by growing the array by one, and the new last slot
				// becomes the next working entry; after two counted entries the array has length
				// 3.
				if (hasData == true)
				{
					this.observationCount++;
					
					PipeReportBuilder.ObservationItem[] grownObservations = new PipeReportBuilder.ObservationItem[this.observations.GetUpperBound(0) + 1 + 1];
					if (this.observations != null)
					{
						Array.Copy(this.observations, grownObservations, Math.Min(this.observations.Length, grownObservations.Length));
					}
					this.observations = grownObservations;
				}
			}
			
			// Drops the spare working slot: three counted entries leave length 4, trimmed to 3.
			// With none counted the single empty slot stays while observationCount is 0.
			if (this.observations.GetUpperBound(0) > 0)
			{
				PipeReportBuilder.ObservationItem[] trimmedObservations = new PipeReportBuilder.ObservationItem[this.observations.GetUpperBound(0)];
				if (this.observations != null)
				{
					Array.Copy(this.observations, trimmedObservations, Math.Min(this.observations.Length, trimmedObservations.Length));
				}
				this.observations = trimmedObservations;
			}
			
			fileName = folder + "\\ISSUES.ndt";
			
			this.xmlUtilities.NormaliseXML(fileName);
			
			if (xmlDocument.load(fileName) == false)
			{
				MessageBox.Show(fileName, "", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand);
				return false;
			}
			
			// Each child of ISSUES is one issue; ISSUES_NUMBER gives the picture file and ISSUES
			// the caption.
			node = (MSXML2.IXMLDOMElement)xmlDocument.selectSingleNode("/NDT_REPORT/ISSUES");
			
			this.issueCount = 0;
			
			// Set by a non-empty ISSUES_NUMBER and consumed by the next ISSUES element, which then
			// grows the array. It is not reset per entry, so ISSUES_NUMBER must come before ISSUES
			// within an entry for that entry to be kept, and a flag left over carries into the
			// next ISSUES element.
			bool hasIssue = false;
			
			foreach (MSXML2.IXMLDOMElement issueNode in node.childNodes)
			{
				foreach (MSXML2.IXMLDOMElement childNode in issueNode.childNodes)
				{
					if (childNode.nodeName == "ISSUES_NUMBER")
					{
						if ((string)childNode.nodeTypedValue != "")
						{
							hasIssue = true;
							// Counted when the number is seen, not when the entry is kept.
							this.issueCount++;
						}
						this.issues[this.issues.GetUpperBound(0)].Picture = (string)childNode.nodeTypedValue;
					}
					if (childNode.nodeName == "ISSUES")
					{
						this.issues[this.issues.GetUpperBound(0)].Caption = (string)childNode.nodeTypedValue;
						if (hasIssue == true)
						{
							PipeReportBuilder.SummaryRow[] grownIssues = new PipeReportBuilder.SummaryRow[this.issues.GetUpperBound(0) + 1 + 1];
							if (this.issues != null)
							{
								Array.Copy(this.issues, grownIssues, Math.Min(this.issues.Length, grownIssues.Length));
							}
							this.issues = grownIssues;
							hasIssue = false;
						}
					}
				}
			}
			
			// Same trim as for the observations.
			if (this.issues.GetUpperBound(0) > 0)
			{
				PipeReportBuilder.SummaryRow[] trimmedIssues = new PipeReportBuilder.SummaryRow[this.issues.GetUpperBound(0)];
				if (this.issues != null)
				{
					Array.Copy(this.issues, trimmedIssues, Math.Min(this.issues.Length, trimmedIssues.Length));
				}
				this.issues = trimmedIssues;
			}
		
			fileName = folder + "\\OTHER_INFORMATION.ndt";
			
			this.xmlUtilities.NormaliseXML(fileName);
			
			// A fresh DOM object is used for the last two files.
			xmlDocument = new MSXML2.DOMDocumentClass();
			
			if (xmlDocument.load(fileName) == false)
			{
				MessageBox.Show(fileName, "", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand);
				return false;
			}
			
			node = (MSXML2.IXMLDOMElement)xmlDocument.selectSingleNode("/NDT_REPORT/INSTRUCTIONS");
			// INSTRUCTIONS fills the instructions placeholder; OBSERVATION_PRINT_SUMMARY_TEMPLATE
			// is the text GenerateReport pastes through the clipboard.
			header.Summary = (string)node.nodeTypedValue;
			
			node = (MSXML2.IXMLDOMElement)xmlDocument.selectSingleNode("/NDT_REPORT/OBSERVATION_PRINT_SUMMARY_TEMPLATE");
			header.ClipboardText = (string)node.nodeTypedValue;
			
			fileName = folder + "\\OTHER_DETAIL1.ndt";
			
			this.xmlUtilities.NormaliseXML(fileName);
			
			// OTHER_DETAIL1.ndt is optional: if it does not load, all nine supplier fields are
			// empty; if it loads, each element under SUPPLYING_DETAILS is read on its own and an
			// absent one gives an empty string.
			if (xmlDocument.load(fileName) == false)
			{
				header.PrimaryNote = "";
				header.Position = "";
				header.Observer = "";
				header.Recommendation = "";
				header.Action = "";
				header.Priority = "";
				header.Owner = "";
				header.DueDate = "";
				header.Signature = "";
			}
			else
			{
				try
				{
					node = (MSXML2.IXMLDOMElement)xmlDocument.selectSingleNode("/SUPPLYING_DETAILS/SLEEVE");
					header.PrimaryNote = (string)node.nodeTypedValue;
				}
				catch
				{
					header.PrimaryNote = "";
				}
				
				try
				{
					node = (MSXML2.IXMLDOMElement)xmlDocument.selectSingleNode("/SUPPLYING_DETAILS/ASSEMBLY_TYPE");
					header.Position = (string)node.nodeTypedValue;
				}
				catch
				{
					header.Position = "";
				}
				
				try
				{
					node = (MSXML2.IXMLDOMElement)xmlDocument.selectSingleNode("/SUPPLYING_DETAILS/ASSEMBLY_CODE");
					header.Observer = (string)node.nodeTypedValue;
				}
				catch
				{
					header.Observer = "";
				}
				
				try
				{
					node = (MSXML2.IXMLDOMElement)xmlDocument.selectSingleNode("/SUPPLYING_DETAILS/ASSEMBLY_DESCRIPTION");
					header.Recommendation = (string)node.nodeTypedValue;
				}
				catch
				{
					header.Recommendation = "";
				}
				
				try
				{
					node = (MSXML2.IXMLDOMElement)xmlDocument.selectSingleNode("/SUPPLYING_DETAILS/ASSEMBLY_DETAIL");
					header.Action = (string)node.nodeTypedValue;
				}
				catch
				{
					header.Action = "";
				}
				
				try
				{
					node = (MSXML2.IXMLDOMElement)xmlDocument.selectSingleNode("/SUPPLYING_DETAILS/ASSEMBLY_PART_NUMBER");
					header.Priority = (string)node.nodeTypedValue;
				}
				catch
				{
					header.Priority = "";
				}
				
				try
				{
					node = (MSXML2.IXMLDOMElement)xmlDocument.selectSingleNode("/SUPPLYING_DETAILS/ASSEMBLY_SERIAL_NUMBER");
					header.Owner = (string)node.nodeTypedValue;
				}
				catch
				{
					header.Owner = "";
				}
				
				try
				{
					node = (MSXML2.IXMLDOMElement)xmlDocument.selectSingleNode("/SUPPLYING_DETAILS/ASSEMBLY_DATE");
					header.DueDate = (string)node.nodeTypedValue;
				}
				catch
				{
					header.DueDate = "";
				}
				
				try
				{
					node = (MSXML2.IXMLDOMElement)xmlDocument.selectSingleNode("/SUPPLYING_DETAILS/ASSEMBLY_MANUFACTURER");
					header.Signature = (string)node.nodeTypedValue;
				}
				catch
				{
					header.Signature = "";
				}
			}
			
			return true;
		}
		
		/// <summary>
		/// Appends every line of OmittedCodes.fsr, read as ASCII, to codeList without clearing it
		/// first; ReloadCodeList does the clearing. Any exception shows a message, and lines read
		/// before the failure stay in the list.
		/// </summary>
		public void LoadObservationCodes()
		{
			try
			{
				string codeFile = this.appBase.MyDocumentsFolder + "\\" + Application.ProductName + "\\" + "OmittedCodes.fsr";
				
				StreamReader sr = new StreamReader(codeFile, System.Text.Encoding.ASCII);
				
				while (sr.EndOfStream == false)
				{
					string line = sr.ReadLine();
					
					this.codeList.Add(line);
				}
				
				sr.Close();

			}
			catch
			{
				DialogResult dMessgeBx = MessageBox.Show("Cannot open file: " + this.appBase.MyDocumentsFolder + "\\" + Application.ProductName + "\\" + "OmittedCodes.fsr" + "\"", this.wordMessageCaption, MessageBoxButtons.OKCancel, MessageBoxIcon.Hand);
			}
		}
		
		
		/// <summary>
		/// Adds to usedCodes each codeList line whose text before the first tab equals the code
		/// exactly, case included, unless that same line is already there. An empty code adds
		/// nothing. Observations with codes A1, B2 and A1 against lines for A1 and B2 give those
		/// two lines once each, in that order.
		/// </summary>
		private void AddUsedCode(string code)
		{
			if (code != "")
			{
				if (this.codeList.Count != 0)
				{
					for (int codeIndex = 0; codeIndex <= this.codeList.Count - 1; codeIndex++)
					{
						string[] parts = this.codeList[codeIndex].Split('\t');
						if (parts[0] == code)
						{
							bool alreadyUsed = false;
							for (int usedIndex = 0; usedIndex <= this.usedCodes.Count - 1; usedIndex++)
							{
								if (this.codeList[codeIndex] == this.usedCodes[usedIndex])
								{
									alreadyUsed = true;
								}
							}
							
							if (alreadyUsed == false)
							{
								this.usedCodes.Add(this.codeList[codeIndex]);
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Looks up a code's description. Null comes back only for an empty code or an empty code
		/// list. Otherwise the first line whose part before the first tab equals the code gives the
		/// part after that tab, or the code itself when the line has no tab; an unknown code is
		/// returned unchanged. Double quotes in the file's lines become two apostrophes first, so a
		/// description 2" dent comes back as 2'' dent.
		/// </summary>
		public string FindCodeDescription(string code)
		{
			string result = null;
			string[] parts;
			
			if (code == "")
			{
				return result;
			}
			else
			{
				
				if (this.codeList.Count == 0)
				{
					return result;
				}
				else
				{
					
					for (int codeIndex = 0; codeIndex < this.codeList.Count; codeIndex++)
					{
						string line = this.codeList[codeIndex];
						// Replace clears every double quote in one pass, so this body-less loop
						// replaces at most once per line.
						for (; line.IndexOf('"'.ToString()) >= 0; line = line.Replace('"'.ToString(), "''"))
						{}
						
						// Only the text between the first and second tab is returned as the
						// description.
						parts = line.Split('\t');
						if (parts[0] == code)
						{
							if (parts.Length < 2 || parts[1] == null)
							{
								return parts[0];
							}
							else
							{
								return parts[1];
							}
						}
					}
					return code;
				}
			}
		}
		
		
		
		/// <summary>
		/// Replaces every occurrence of the placeholder text with the value; these are text
		/// placeholders, not Word bookmarks.
		/// </summary>
		private void ReplaceBookmark(string bookmark, string value)
		{
			this.ReplaceText(bookmark, value);
			
		}

		/// <summary>
		/// With replaceSingle true only the first occurrence from the top of the current story is
		/// replaced, which is how copied table rows are filled one at a time.
		/// </summary>
		private void ReplaceBookmark(string bookmark, string value, bool replaceSingle)
		{			
			this.ReplaceText(bookmark, value, replaceSingle);
			
		}

		/// <summary>
		/// Finds the first match from the start of the document and leaves it selected, returning
		/// the selected text. If nothing matches, the selection stays collapsed at the start and
		/// the result is null; callers only test for null.
		/// </summary>
		private string FindText(string bookmark)
		{
			// Every search starts from the top of the story the selection is in.
			object unit = Word.WdUnits.wdStory;
			object movement = Word.WdMovementType.wdMove;
			object replace = Word.WdReplace.wdReplaceNone;
			
			this.wordApp.Selection.HomeKey(ref unit, ref movement);
			
			Word.Find find = this.wordApp.Selection.Find;
			
			find.ClearFormatting();
			
			find.Text = bookmark;
			find.Replacement.ClearFormatting();
			// Search text and replacement are the same and the mode is wdReplaceNone, so nothing
			// changes; only the selection moves to the match.
			find.Replacement.Text = bookmark;
			
			
			bool found = this.ExecuteFind(find, replace);
			
			return found ? this.wordApp.Selection.Range.Text : null;
		}
		
		
		/// <summary>
		/// Replaces all occurrences in the current story after DecodeMarkup; a null value removes
		/// the placeholder.
		/// </summary>
		private void ReplaceText(string bookmark, string value)
		{
			string replacement = this.DecodeMarkup(value);
			
			object unit = Word.WdUnits.wdStory;
			object movement = Word.WdMovementType.wdMove;
			
			// Moving to the start means the search covers the whole story, not only the part after
			// an earlier selection.
			int moved = this.wordApp.Selection.HomeKey(ref unit, ref movement);			
			
			Word.Find find = this.wordApp.Selection.Find;
			
			find.ClearFormatting();
			
			find.Text = bookmark;
			find.Replacement.ClearFormatting();
			find.Replacement.Text = replacement;
			
			bool found = this.ExecuteFind(find);
		}
		
		/// <summary>
		/// Like the two-argument version, but wdReplaceOne stops after the first match from the top
		/// when replaceSingle is true.
		/// </summary>
		private void ReplaceText(string bookmark, string value, bool replaceSingle)
		{
			string replacement = this.DecodeMarkup(value);
			
			object unit = Word.WdUnits.wdStory;
			object movement = Word.WdMovementType.wdMove;
			
			int moved = this.wordApp.Selection.HomeKey(ref unit, ref movement);
			
			Word.Find find = this.wordApp.Selection.Find;
			
			find.ClearFormatting();
			
			find.Text = bookmark;
			find.Replacement.ClearFormatting();
			find.Replacement.Text = replacement;
			
			if (replaceSingle)
			{
				object replace = Word.WdReplace.wdReplaceOne;
				
				bool found = this.ExecuteFind(find, replace);
			}
			else
			{
				bool found = this.ExecuteFind(find);
			}	
		}
		
		
		
		
		/// <summary>
		/// Default replace mode is wdReplaceAll.
		/// </summary>
		private bool ExecuteFind(Word.Find find)
		{
			return this.ExecuteFind(find, Word.WdReplace.wdReplaceAll);
		}

		/// <summary>
		/// Only the Replace argument, the eleventh, is passed; the others are Missing, so the Text
		/// and Replacement already set on the Find object apply. Returns whether a match was found.
		/// </summary>
		private bool ExecuteFind(Word.Find find, object replaceMode)
		{
			object missing = System.Reflection.Missing.Value;
			
			object replace = replaceMode;

			return find.Execute(ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref replace);
		}
		/// <summary>
		/// Switches the active pane to the current page's header, replaces there, and switches back
		/// to the main document. It needs the document active in a window, which GenerateReport
		/// arranges with Activate before the first call.
		/// </summary>
		private void ReplaceInHeader(string bookmark, string value)
		{
			this.wordApp.ActiveWindow.ActivePane.View.SeekView = Word.WdSeekView.wdSeekCurrentPageHeader;
			
			this.ReplaceText(bookmark, value);
			
			this.wordApp.ActiveWindow.ActivePane.View.SeekView = Word.WdSeekView.wdSeekMainDocument;
		}
		
		/// <summary>
		/// Makes one table row per observation. FindText selects the position placeholder in the
		/// template row; the selection is then extended to the end of the line five times and
		/// copied, and for each observation after the first a row is inserted and the copy pasted.
		/// With one or no observations the template row is used as it is; with 4 there are 3
		/// inserts.
		/// </summary>
		private void DuplicateObservationRows(int observationCount)
		{
			if (this.FindText("MonitorSummaryObsTemplate") != null)
			{
				if (observationCount > 1)
				{
					int row;
					
					object unit = Word.WdUnits.wdLine;
					object rowCount = 1;
					object extend = Word.WdMovementType.wdExtend;
					
					this.wordApp.Selection.EndKey(ref unit, ref extend);
					this.wordApp.Selection.EndKey(ref unit, ref extend);
					this.wordApp.Selection.EndKey(ref unit, ref extend);
					this.wordApp.Selection.EndKey(ref unit, ref extend);
					
					this.wordApp.Selection.EndKey(ref unit, ref extend);
					
					this.wordApp.Selection.Copy();
					
					for (row = 1; row < observationCount; row++)
					{
						this.wordApp.Selection.InsertRows(ref rowCount);
						this.wordApp.Selection.Paste();
					}
				}
			}
		}
		
		/// <summary>
		/// Same as DuplicateObservationRows for the issues row, with two end-of-line extensions.
		/// </summary>
		private void DuplicateIssueRows(int issueCount)
		{
			if (this.FindText("IssuesSummaryTempate") != null)
			{
				if (issueCount > 1)
				{
					int row;
					
					object unit = Word.WdUnits.wdLine;
					object rowCount = 1;
					object extend = Word.WdMovementType.wdExtend;
					
					int moved = this.wordApp.Selection.EndKey(ref unit, ref extend);
					
					this.wordApp.Selection.EndKey(ref unit, ref extend);
					
					this.wordApp.Selection.Copy();
					
					for (row = 1; row < issueCount; row++)
					{
						this.wordApp.Selection.InsertRows(ref rowCount);
						this.wordApp.Selection.Paste();
					}
				}
			}
		}

		/// <summary>
		/// Same copying for the code table; the loop from 2 to codeCount means a count of 1 adds no
		/// rows and 3 adds two.
		/// </summary>
		private void DuplicateOtherInfoRows(int codeCount)
		{
			if (this.FindText("OtherInformationIndex") != null)
			{
				int row;
				
				object unit = Word.WdUnits.wdLine;
				object rowCount = 1;
				object extend = Word.WdMovementType.wdExtend;
				
				this.wordApp.Selection.EndKey(ref unit, ref extend);
				
				int moved = this.wordApp.Selection.EndKey(ref unit, ref extend);
				
				this.wordApp.Selection.Copy();

				for (row = 2; row <= codeCount; row++)
				{
					this.wordApp.Selection.InsertRows(ref rowCount);
					this.wordApp.Selection.Paste();
				}
			}
		}

		/// <summary>
		/// With codes, deleting from the non-collapsed selection removes just the selected
		/// placeholder. Without codes, the selection is extended three screens down from the
		/// placeholder and cut, removing that part of the document and leaving it on the clipboard.
		/// </summary>
		private void PrepareOtherInformation(bool hasCodes)
		{
			if (this.FindText("OtherInformationTemplate") != null)
			{
				object unit = Word.WdUnits.wdCharacter;
				object count = 1;
				object extend = Word.WdMovementType.wdExtend;
				
				if (hasCodes)
				{
					int deleted = this.wordApp.Selection.Delete(ref unit, ref count);
				
				}
				else
				{
					unit = Word.WdUnits.wdScreen;
					count = 3;
					
					int moved = this.wordApp.Selection.MoveDown(ref unit, ref count, ref extend);
					
					this.wordApp.Selection.Cut();
				}
			}
		}

		/// <summary>
		/// Rebuilds the list from scratch on each call, from the observations array.
		/// </summary>
		private void BuildSortedObservations()
		{
			this.sortedObservations.Clear();
			
			for (int index = 0; index <= this.observations.GetUpperBound(0); index++)
			{
				if (this.HasNumericPrefix(this.observations[index].ItemName))
				{
					this.sortedObservations.Add(this.observations[index]);
				}
			}
			
			this.sortedObservations.Sort(new ObservationComparer2());
		}
		
		/// <summary>
		/// Decides whether a position starts with a number, as judged by IsNumeric on the text
		/// before the first double quote, else before the first apostrophe, else on the whole name.
		/// For 12" and 3' the tested prefixes are 12 and 3; a name starting with a quote has an
		/// empty prefix.
		/// </summary>
		private bool HasNumericPrefix(string itemName)
		{
			if (itemName.IndexOf("\"") != -1)
			{
				string prefix = itemName.Substring(0, itemName.IndexOf("\""));
				
				if (this.appBase.IsNumeric(prefix))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else if (itemName.IndexOf("'") != -1)
			{
				string prefix = itemName.Substring(0, itemName.IndexOf("'"));
				
				if (this.appBase.IsNumeric(prefix))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else if (this.appBase.IsNumeric(itemName))
			{
				return true;	
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Counts how many entries after startIndex, up to lastIndex, share its position name. For
		/// names 5, 5, 5, 7 with start 0 and last 3, offsets 1 and 2 match and 3 does not, so 2
		/// comes back; if every entry to lastIndex matches, the loop stops past lastIndex with the
		/// same count. Only neighbouring entries are compared.
		/// </summary>
		private int CountDuplicates(int startIndex, int lastIndex)
		{
			int offset = 0;
			
			PipeReportBuilder.ObservationItem first = this.sortedObservations[startIndex];
			
			string itemName = first.ItemName;
			
			PipeReportBuilder.ObservationItem next;
			do
			{
				offset++;
				
				if (startIndex + offset > lastIndex)
				{
					break;
				}
				
				next = this.sortedObservations[startIndex + offset];
			} while (next.ItemName == itemName);
			
			return offset - 1;
		}
		
		
		/// <summary>
		/// True only for a number followed by a double quote or by two apostrophes, after trimming,
		/// such as 12.5" or .5''. A number with m, mm or in is rejected explicitly, and a bare
		/// number such as 12 matches none of the patterns, so it is false too.
		/// </summary>
		public bool IsSpecialCode(string code)
		{
			string trimmed = code.Trim();
			Regex metresPattern = new Regex("^(\\d+(\\.\\d+)?|\\.\\d+)m$");
			Regex millimetresPattern = new Regex("^(\\d+(\\.\\d+)?|\\.\\d+)mm$");
			Regex inchesPattern = new Regex("^(\\d+(\\.\\d+)?|\\.\\d+)in$");
			string quotePattern = "^(\\d+(\\.\\d+)?|\\.\\d+)\"$";
			string doubleQuotePattern = "^(\\d+(\\.\\d+)?|\\.\\d+)''$";
			var inchMarkPattern = new Regex(quotePattern + "|" + doubleQuotePattern);

			if (metresPattern.IsMatch(trimmed) == false)
			{
				if (millimetresPattern.IsMatch(trimmed) == false)
				{
					if (inchesPattern.IsMatch(trimmed) == false)
					{
						return inchMarkPattern.IsMatch(trimmed);
					}
					else
					{
						return false;
					}
                }
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}		
		
		
		/// <summary>
		/// Draws a straight line length centimetres long, vertical or horizontal, with its top-left
		/// at (left, top) in centimetres from the margins. The line is added at a dummy spot,
		/// selected, and then sized and moved through the selection.
		/// </summary>
		public void DrawRule(float left, float top, float length, bool vertical)
		{
			object missing = System.Reflection.Missing.Value;
			
			((Word._Document)this.wordApp.ActiveDocument).Shapes.AddLine(0f, 10f, 0f, 10f, ref missing).Select(ref missing);
			
			// Unlocked so height and width can be set independently, one of them to zero.
			this.wordApp.Selection.ShapeRange.LockAspectRatio = Office.MsoTriState.msoFalse;
			
			if (vertical)
			{
				this.wordApp.Selection.ShapeRange.Height = this.wordApp.CentimetersToPoints(length);
				this.wordApp.Selection.ShapeRange.Width = 0f;
			}
			else
			{
				this.wordApp.Selection.ShapeRange.Height = 0f;
				this.wordApp.Selection.ShapeRange.Width = this.wordApp.CentimetersToPoints(length);
			}
			
			this.wordApp.Selection.ShapeRange.RelativeHorizontalPosition = Word.WdRelativeHorizontalPosition.wdRelativeHorizontalPositionMargin;
			this.wordApp.Selection.ShapeRange.RelativeVerticalPosition = Word.WdRelativeVerticalPosition.wdRelativeVerticalPositionMargin;
			this.wordApp.Selection.ShapeRange.Left = this.wordApp.CentimetersToPoints(left);
			this.wordApp.Selection.ShapeRange.Top = this.wordApp.CentimetersToPoints(top);
		}

        /// <summary>
        /// Draws a line between two points in centimetres and then resets its bounding box: width
        /// and height are the coordinate differences, and left and top the smaller coordinates. For
        /// (1, 5) to (1.5, 6) the box is 0.5 by 1 cm at left 1, top 5.
        /// </summary>
        public void DrawDiagonalLine(float startX, float startY, float endX, float endY)
		{
			object missing = System.Reflection.Missing.Value;
			
			((Word._Document)this.wordApp.ActiveDocument).Shapes.AddLine(
				this.wordApp.CentimetersToPoints(startX),
				this.wordApp.CentimetersToPoints(startY),
				this.wordApp.CentimetersToPoints(endX),
				this.wordApp.CentimetersToPoints(endY)
				, ref missing).Select(ref missing);
			
			this.wordApp.Selection.ShapeRange.Height = this.wordApp.CentimetersToPoints(Math.Abs(startY - endY));
			this.wordApp.Selection.ShapeRange.Width = this.wordApp.CentimetersToPoints(Math.Abs(startX - endX));
			this.wordApp.Selection.ShapeRange.Rotation = 0;
			this.wordApp.Selection.ShapeRange.RelativeHorizontalPosition = Word.WdRelativeHorizontalPosition.wdRelativeHorizontalPositionMargin;
			this.wordApp.Selection.ShapeRange.RelativeVerticalPosition = Word.WdRelativeVerticalPosition.wdRelativeVerticalPositionMargin;
			
			if (startY < endY)
			{
				this.wordApp.Selection.ShapeRange.Top = (float)(this.wordApp.CentimetersToPoints(startY));
			}
			else
			{
				this.wordApp.Selection.ShapeRange.Top = (float)(this.wordApp.CentimetersToPoints(endY));
			}
			
			if (startX < endX)
			{
				this.wordApp.Selection.ShapeRange.Left = (float)(this.wordApp.CentimetersToPoints(startX));
			}
			else
			{
				this.wordApp.Selection.ShapeRange.Left = (float)(this.wordApp.CentimetersToPoints(endX));
			}
		}

		
		/// <summary>
		/// Adds AutoShape type 9, the oval in MsoAutoShapeType, sized size by size centimetres at
		/// (left, top) relative to the margins.
		/// </summary>
		public void DrawCircle2(float left, float top, float size)
		{
			object missing = System.Reflection.Missing.Value;
			
			((Word._Document)this.wordApp.ActiveDocument).Shapes.AddShape(9, this.wordApp.CentimetersToPoints(left), this.wordApp.CentimetersToPoints(top), this.wordApp.CentimetersToPoints(size), this.wordApp.CentimetersToPoints(size), ref missing).Select(ref missing);
			
			this.wordApp.Selection.ShapeRange.LockAspectRatio = Office.MsoTriState.msoTrue;
			this.wordApp.Selection.ShapeRange.Height = this.wordApp.CentimetersToPoints(size);
			this.wordApp.Selection.ShapeRange.Width = this.wordApp.CentimetersToPoints(size);
			this.wordApp.Selection.ShapeRange.RelativeHorizontalPosition = Word.WdRelativeHorizontalPosition.wdRelativeHorizontalPositionMargin;
			this.wordApp.Selection.ShapeRange.RelativeVerticalPosition = Word.WdRelativeVerticalPosition.wdRelativeVerticalPositionMargin;
			this.wordApp.Selection.ShapeRange.Left = this.wordApp.CentimetersToPoints(left);
			this.wordApp.Selection.ShapeRange.Top = this.wordApp.CentimetersToPoints(top);
		}
		
		/// <summary>
		/// Builds a freeform curve from the left middle of a size square through its quarter and
		/// three-quarter points to the right middle, then sizes it to the square and places it at
		/// (left, top). For left 0, top 0 and size 4 the nodes are (0, 2), (1, 1), (3, 3) and (4,
		/// 2) centimetres.
		/// </summary>
		public void DrawArc(float left, float top, float size)
		{
			object missing = System.Reflection.Missing.Value;
			
			Word.FreeformBuilder builder = ((Word._Document)this.wordApp.ActiveDocument).Shapes.BuildFreeform(Office.MsoEditingType.msoEditingAuto, this.wordApp.CentimetersToPoints(left), this.wordApp.CentimetersToPoints(top + size / 2));
			
			builder.AddNodes(Office.MsoSegmentType.msoSegmentCurve, Office.MsoEditingType.msoEditingAuto, this.wordApp.CentimetersToPoints(left + size / 4), this.wordApp.CentimetersToPoints(top + size / 4f), 0, 0, 0, 0);
			builder.AddNodes(Office.MsoSegmentType.msoSegmentCurve, Office.MsoEditingType.msoEditingAuto, this.wordApp.CentimetersToPoints(left + 3 * size / 4), this.wordApp.CentimetersToPoints(top + 3 * size / 4f), 0, 0, 0, 0);
			builder.AddNodes(Office.MsoSegmentType.msoSegmentCurve, Office.MsoEditingType.msoEditingAuto, this.wordApp.CentimetersToPoints(left + size), this.wordApp.CentimetersToPoints(top + size / 2), 0, 0, 0, 0);
			builder.ConvertToShape(ref missing).Select(ref missing);
			
			builder = null;
			
			this.wordApp.Selection.ShapeRange.Height = this.wordApp.CentimetersToPoints(size);
			this.wordApp.Selection.ShapeRange.Width = this.wordApp.CentimetersToPoints(size);
			this.wordApp.Selection.ShapeRange.RelativeHorizontalPosition = Word.WdRelativeHorizontalPosition.wdRelativeHorizontalPositionMargin;
			this.wordApp.Selection.ShapeRange.RelativeVerticalPosition = Word.WdRelativeVerticalPosition.wdRelativeVerticalPositionMargin;
			this.wordApp.Selection.ShapeRange.Left = this.wordApp.CentimetersToPoints(left);
			this.wordApp.Selection.ShapeRange.Top = this.wordApp.CentimetersToPoints(top);
		}

		/// <summary>
		/// Horizontal text, since orientation 0 is wdTextOrientationHorizontal.
		/// </summary>
		public void DrawTextBox3(string text, float left, float top, float height, float width)
		{
			this.DrawTextBox2(text, left, top, height, width, 0);
		}
		
		/// <summary>
		/// Adds a text box with no border and no inner margins, types the text into it and places
		/// it at (left, top) in centimetres from the margins; orientation is cast straight to
		/// WdTextOrientation. The height comes before the width in the arguments.
		/// </summary>
		public void DrawTextBox2(string text, float left, float top, float height, float width, int orientation)
		{
			object missing = System.Reflection.Missing.Value;
			
			((Word._Document)this.wordApp.ActiveDocument).Shapes.AddTextbox(Office.MsoTextOrientation.msoTextOrientationHorizontal, this.wordApp.CentimetersToPoints(left), this.wordApp.CentimetersToPoints(top), this.wordApp.CentimetersToPoints(width), this.wordApp.CentimetersToPoints(height), ref missing).Select(ref missing);
			this.wordApp.Selection.TypeText(text);
			
			this.wordApp.Selection.ShapeRange.Line.Visible = Office.MsoTriState.msoFalse;
			
			this.wordApp.Selection.ShapeRange.Height = this.wordApp.CentimetersToPoints(height);
			this.wordApp.Selection.ShapeRange.Width = this.wordApp.CentimetersToPoints(width);
			this.wordApp.Selection.ShapeRange.TextFrame.MarginLeft = 0;
			this.wordApp.Selection.ShapeRange.TextFrame.MarginRight = 0;
			this.wordApp.Selection.ShapeRange.TextFrame.MarginTop = 0;
			this.wordApp.Selection.ShapeRange.TextFrame.MarginBottom = 0;
			this.wordApp.Selection.ShapeRange.RelativeHorizontalPosition = Word.WdRelativeHorizontalPosition.wdRelativeHorizontalPositionMargin;
			this.wordApp.Selection.ShapeRange.RelativeVerticalPosition = Word.WdRelativeVerticalPosition.wdRelativeVerticalPositionMargin;
			
			this.wordApp.Selection.ShapeRange.Left = this.wordApp.CentimetersToPoints(left);
			this.wordApp.Selection.ShapeRange.Top = this.wordApp.CentimetersToPoints(top);
			
			this.wordApp.Selection.Orientation = (Word.WdTextOrientation)orientation;
		}
		
		/// <summary>
		/// Points down by default.
		/// </summary>
		private void DrawLabelledArrow(string text, float left, float top, float width, float height)
		{
			this.DrawLabelledArrow(text, left, top, width, height, true);
		}
		
		/// <summary>
		/// Draws a text box of width by height centimetres with the text centred and turned
		/// downward, framed by vertical rules on both sides and a triangular tip. Pointing down,
		/// the top edge is ruled and diagonals run from the bottom corners to a tip width below the
		/// box; pointing up, the bottom is ruled and the tip sits width above the top. For left 1,
		/// top 4, width 0.5 and height 4 the downward tip is at (1.25, 8.5).
		/// </summary>
		private void DrawLabelledArrow(string text, float left, float top, float width, float height, bool pointDown)
		{
			object missing = System.Reflection.Missing.Value;
			
			((Word._Document)this.wordApp.ActiveDocument).Shapes.AddTextbox(Office.MsoTextOrientation.msoTextOrientationHorizontal, this.wordApp.CentimetersToPoints(left), this.wordApp.CentimetersToPoints(top), this.wordApp.CentimetersToPoints(width), this.wordApp.CentimetersToPoints(height), ref missing).Select(ref missing);
			
			// Typing goes into the text box's own text, with the cursor collapsed there.
			this.wordApp.Selection.ShapeRange.TextFrame.TextRange.Select();
			this.wordApp.Selection.Collapse(ref missing);
			this.wordApp.Selection.TypeText(text);
			
			((Word._ParagraphFormat)this.wordApp.Selection.ParagraphFormat).Alignment = Word.WdParagraphAlignment.wdAlignParagraphCenter;
			
			this.wordApp.Selection.ShapeRange.Line.Visible = Office.MsoTriState.msoFalse;
			
			this.wordApp.Selection.ShapeRange.Height = this.wordApp.CentimetersToPoints(height);
			this.wordApp.Selection.ShapeRange.Width = this.wordApp.CentimetersToPoints(width);
			this.wordApp.Selection.ShapeRange.TextFrame.MarginLeft = 0;
			this.wordApp.Selection.ShapeRange.TextFrame.MarginRight = 0;
			this.wordApp.Selection.ShapeRange.TextFrame.MarginTop = 0;
			this.wordApp.Selection.ShapeRange.TextFrame.MarginBottom = 0;
			this.wordApp.Selection.ShapeRange.RelativeHorizontalPosition = Word.WdRelativeHorizontalPosition.wdRelativeHorizontalPositionMargin;
			this.wordApp.Selection.ShapeRange.RelativeVerticalPosition = Word.WdRelativeVerticalPosition.wdRelativeVerticalPositionMargin;
			this.wordApp.Selection.ShapeRange.Left = this.wordApp.CentimetersToPoints(left);
			this.wordApp.Selection.ShapeRange.Top = this.wordApp.CentimetersToPoints(top);
			this.wordApp.Selection.Orientation = Word.WdTextOrientation.wdTextOrientationDownward;
			
			this.DrawRule(left, top, height, true);
			this.DrawRule(left + width, top, height, true);
			
			if (pointDown)
			{
				this.DrawRule(left, top, width, false);
				this.DrawDiagonalLine(
					left,
					top + height,
					left + width / 2f,
					top + height + width);
				this.DrawDiagonalLine(
					left + width,
					top + height,
					left + width / 2f,
					top + height + width);
			}
			else
			{
				this.DrawRule(left, top + height, width, false);
				this.DrawDiagonalLine(
					left,
					top,
					left + width / 2f,
					top - width);
				this.DrawDiagonalLine(
					left + width / 2f,
					top - width,
					left + width,
					top);
			}
		}

		/// <summary>
		/// Selects the ObsPicture_RadTest bookmark and deletes its range. The bookmark must exist;
		/// callers only check that the placeholder text is present.
		/// </summary>
		public void DeleteBookmarkRange()
		{
			object bookmarkName = "ObsPicture_RadTest";
			object missing = System.Reflection.Missing.Value;
			
			Word.Bookmark bookmark = ((Word._Document)this.wordApp.ActiveDocument).Bookmarks.Item(ref bookmarkName);
			
			bookmark.Select();
			
			((Word._Document)this.wordApp.ActiveDocument).Bookmarks.Item(ref bookmarkName).Range.Delete(ref missing, ref missing);
		}
		
		public void SelectBookmark()
		{
			object bookmarkName = "ObsPicture_RadTest";
			
			((Word._Document)this.wordApp.ActiveDocument).Bookmarks.Item(ref bookmarkName).Select();
		}
		
		/// <summary>
		/// Leaves the bookmark selected and its range on the clipboard, ready for PastePipePages.
		/// </summary>
		public void CopyBookmark()
		{
			object bookmarkName = "ObsPicture_RadTest";
			
			((Word._Document)this.wordApp.ActiveDocument).Bookmarks.Item(ref bookmarkName).Select();
			((Word._Document)this.wordApp.ActiveDocument).Bookmarks.Item(ref bookmarkName).Range.Copy();
		}
				
		/// <summary>
		/// Lays out the diagram in blocks of pageSize sorted observations, starting at startIndex.
		/// The page count is rows divided by pageSize, rounded up: 45 rows at 20 per page give 2
		/// full pages and a remainder of 5, so 3 pages. The bookmarked area is copied once per
		/// page, and each copy's placeholder is deleted and replaced by one page drawn with
		/// DrawPipePage.
		/// </summary>
		private void DrawPipeDiagram(PipeReportBuilder.ReportHeader header, int startIndex)
		{
			int pageSize = 20;
			float rowHeight = 0.825f;
			int pageCount;
			int remainder;
			int firstIndex;
			object unit = Word.WdUnits.wdParagraph;
			object count = 1;
			
			// The bookmark is removed when nothing numeric was found, and there is nothing to draw.
			if (startIndex == -1)
			{
				if (this.FindText("ObsPicture_RadTest") != null)
				{
					this.DeleteBookmarkRange();
				}
				return;
			}
			
			// The page size comes from the PipeDisplayLimit setting, default 2, replacing the
			// initial 20; it is saved back and shared with the application object. A non-number or
			// a value outside the Int16 range throws, and 0 makes the division below throw
			// DivideByZeroException.
			string displayLimit = this.settings.ReadSetting("DeviceReferenceOptions", "PipeDisplayLimit", "2");
			
			pageSize = Convert.ToInt16(displayLimit);
			this.settings.SaveSetting("DeviceReferenceOptions", "PipeDisplayLimit", pageSize.ToString());
			
			this.appBase.PipePageSize = pageSize;
			
			
			// Rows are shrunk so a full page stays within 16.5 cm: 25 rows at 0.825 cm would need
			// 20.625 cm, so the row height becomes 0.66 cm.
			if (pageSize * rowHeight > 16.5f)
			{
				rowHeight = (float)(16.5f / pageSize);
			}
			
			// Integer division happens before the truncation, so this is the number of full pages.
			pageCount = (int)Math.Truncate((double)((this.sortedObservations.Count - startIndex) / pageSize));
			
			// Rows left after the full pages; a non-zero remainder adds one page.
			remainder = (this.sortedObservations.Count - startIndex) % pageSize;
			if (remainder != 0)
			{
				pageCount++;
			}
			
			// Extra copies of the area are needed only for more than one page.
			if (pageCount > 1)
			{
				this.PastePipePages(pageCount - 1);
			}
			
			firstIndex = startIndex;
			
			// One partial page: the placeholder word is deleted and a Start block drawn for the
			// remainder rows, though Start draws the pipe at full page length.
			if (remainder > 0 && pageCount == 1)
			{
				if (this.FindText("ObsPicture_RadTest") != null)
				{
					unit = Word.WdUnits.wdWord;
					
					count = 1;
					this.wordApp.Selection.Delete(ref unit, ref count);
					
					this.DrawPipePage(header, firstIndex,
					                                       firstIndex + remainder - 1,
					                                       rowHeight, pageSize, PipeReportBuilder.PageBlockKind.Start);
				}
			}
			else if (remainder == 0 && pageCount == 1)
			{
				// One exactly full page, drawn the same way with pageSize rows.
				if (this.FindText("ObsPicture_RadTest") != null)
				{
					unit = Word.WdUnits.wdWord;
					count = 1;
					
					int deleted = this.wordApp.Selection.Delete(ref unit, ref count);
					
					this.DrawPipePage(header, firstIndex, firstIndex + pageSize - 1,
					                                       rowHeight, pageSize, PipeReportBuilder.PageBlockKind.Start);
				}
			}
			else
			{
				
				// Several pages: each pass finds the next remaining placeholder, since earlier
				// ones are already deleted. The first page is drawn as a Middle block, the last as
				// Finish and those between as Continued, and firstIndex moves on by pageSize each
				// time.
				for (int page = 1; page <= pageCount; page++)
				{
					if (this.FindText("ObsPicture_RadTest") != null)
					{
						unit = Word.WdUnits.wdWord;
						count = 1;
						
						int deleted = this.wordApp.Selection.Delete(ref unit, ref count);
						
						if (page == 1)
						{
							this.DrawPipePage(header, firstIndex, firstIndex + pageSize - 1,
							                                       rowHeight, pageSize, PipeReportBuilder.PageBlockKind.Middle);
						}
						else if (page == pageCount)
						{
							// The last page draws only the remainder, or a full page when the rows
							// fill every page exactly.
							this.DrawPipePage(header, firstIndex, firstIndex + (remainder > 0 ? remainder : pageSize) - 1,
							                                       rowHeight, pageSize, PipeReportBuilder.PageBlockKind.Finish);
						}
						else
						{
							this.DrawPipePage(header, firstIndex, firstIndex + pageSize - 1,
							                                       rowHeight, pageSize, PipeReportBuilder.PageBlockKind.Continued);
						}
						firstIndex = firstIndex + pageSize;
					}
				}
			}
		}

		/// <summary>
		/// Copies the bookmarked area and pastes it over its own selection once and then extraPages
		/// more times, so the area appears extraPages + 1 times, one per page.
		/// </summary>
		private void PastePipePages(int extraPages)
		{
			this.CopyBookmark();
			this.wordApp.Selection.Paste();
			
			for (int page = 1; page <= extraPages; page++)
			{
				this.wordApp.Selection.Paste();
			}
		}

		/// <summary>
		/// Block kinds chosen by DrawPipeDiagram: Start for a single page, Middle for the first of
		/// several, Continued for pages between, Finish for the last.
		/// </summary>
		private enum PageBlockKind
		{
			Start = 0,
			Middle = 1,
			Finish = 2,
			Continued = 3
		}
		
		/// <summary>
		/// Draws one page of the pipe diagram, with every position in centimetres from the margins.
		/// The origin comes from the PipeXOrigin and PipeYOrigin settings, parsed with the
		/// invariant culture, saved back and shared with the application object. The block kind
		/// decides the marks and texts at the pipe's ends; then the pipe lines are drawn and each
		/// row gets ticks, its position label and the descriptions of every entry at that position.
		/// </summary>
		private void DrawPipePage(PipeReportBuilder.ReportHeader header, int firstIndex, int lastIndex, float rowHeight, int pageSize, PipeReportBuilder.PageBlockKind blockKind)
		{
			float yOrigin = 4;
			float xOrigin = 1;
			float pipeLength;
			string widthText;

			string[] labels = new string[2];
			string languageKey = "ProjectDirectory" + this.appBase.CurrentLanguage.ToString();
			// Arrow label texts, default 2, for the two DrawArrow calls below.
			labels[0] = this.settings.ReadSetting(languageKey, "DefectsStartArrowLength", "2");
			labels[1] = this.settings.ReadSetting(languageKey, "DefectsEndArrowLength", "2");
			string settingValue = this.settings.ReadSetting("DeviceReferenceOptions", "PipeXOrigin", "1");
			
			xOrigin = float.Parse(settingValue, System.Globalization.CultureInfo.InvariantCulture);
			
			this.settings.SaveSetting("DeviceReferenceOptions", "PipeXOrigin", xOrigin.ToString());
			
			settingValue = this.settings.ReadSetting("DeviceReferenceOptions", "PipeYOrigin", "4");
			
			yOrigin = float.Parse(settingValue, System.Globalization.CultureInfo.InvariantCulture);
			
			this.settings.SaveSetting("DeviceReferenceOptions", "PipeYOrigin", yOrigin.ToString());
			
			this.appBase.PipeXOrigin = xOrigin;
			this.appBase.PipeYOrigin = yOrigin;
			
			new Automation.WordAutomation().DrawArrow(this.wordApp, labels[0], this.wordApp.CentimetersToPoints(xOrigin), this.wordApp.CentimetersToPoints(yOrigin), this.wordApp.CentimetersToPoints(0.5f), this.wordApp.CentimetersToPoints(4f), true);
			
			// The second arrow's last argument is true only when the assembly type, from
			// ASSEMBLY_TYPE, is flexible hose in any letter case.
			string assemblyType = header.Position.ToLower();
			
			if (assemblyType == "flexible hose")
			{
				new Automation.WordAutomation().DrawArrow(this.wordApp, labels[1], this.wordApp.CentimetersToPoints(xOrigin), this.wordApp.CentimetersToPoints(yOrigin + 6), this.wordApp.CentimetersToPoints(0.5f), this.wordApp.CentimetersToPoints(4f), true);
			}
			else
			{
				new Automation.WordAutomation().DrawArrow(this.wordApp, labels[1], this.wordApp.CentimetersToPoints(xOrigin), this.wordApp.CentimetersToPoints(yOrigin + 6), this.wordApp.CentimetersToPoints(0.5f), this.wordApp.CentimetersToPoints(4f), false);
			}
			
			// Pipe length is rows times row height, for example 5 rows at 0.825 cm give 4.125 cm;
			// everything right of the arrows starts 1 cm further right.
			pipeLength = (lastIndex + 1 - firstIndex) * rowHeight;
			xOrigin = xOrigin + 1;
			
			switch (blockKind)
			{
				case PipeReportBuilder.PageBlockKind.Start:
					
					// A Start block always uses the full page length, whatever the number of rows.
					pipeLength = pageSize * rowHeight;
					
					labels[0] = this.settings.ReadSetting(languageKey, "DefectsStartLabel", "Defect(s) start back");
					labels[1] = this.settings.ReadSetting(languageKey, "DefectsEndLabel", "Defect(s) end here");
					
					new Automation.WordAutomation().DrawCircle(this.wordApp, this.wordApp.CentimetersToPoints(xOrigin), this.wordApp.CentimetersToPoints(yOrigin), this.wordApp.CentimetersToPoints(1f));
					
					// The top text joins the start label, SLEEVE, the end label and
					// ASSEMBLY_MANUFACTURER, and runs from 2.1 cm right of the shifted origin to 1
					// cm short of the page width.
					new Automation.WordAutomation().DrawTextBox((object)this.wordApp, (labels[0] + ": " + header.PrimaryNote + " " + labels[1] + " " + header.Signature), this.wordApp.CentimetersToPoints((float)(xOrigin + 1 + 1.1)), this.wordApp.CentimetersToPoints(yOrigin), this.wordApp.CentimetersToPoints(0.5f), ((Word._Document)this.wordApp.ActiveDocument).PageSetup.PageWidth - this.wordApp.CentimetersToPoints((float)(xOrigin + 1 + 1.1)) - this.wordApp.CentimetersToPoints(1f), Automation.WordAutomation.MsoTextOrientation.msoTextOrientationHorizontal);
					
					new Automation.WordAutomation().DrawCircle(this.wordApp, this.wordApp.CentimetersToPoints(xOrigin), this.wordApp.CentimetersToPoints(yOrigin + pipeLength + 0.5f), this.wordApp.CentimetersToPoints(1f));
					
					// The width text uses ASSEMBLY_CODE, converted to feet and inches when the
					// unit system is mm, followed by the width label and ASSEMBLY_DESCRIPTION.
					if (this.unitStats.UnitSystem == "mm")
					{
						widthText = this.ConvertToFeetInches(header.Observer);
					}
					else
					{
						widthText = header.Observer;
					}
					
					labels[0] = this.settings.ReadSetting(languageKey, "DefectsStartWidth", "Defect(s) width");
					
					new Automation.WordAutomation().DrawTextBox((object)this.wordApp, (widthText + " " + labels[0] + ": " + header.Recommendation), this.wordApp.CentimetersToPoints((float)(xOrigin + 1 + 1.1)), this.wordApp.CentimetersToPoints(yOrigin + pipeLength + 1), this.wordApp.CentimetersToPoints(0.5f), ((Word._Document)this.wordApp.ActiveDocument).PageSetup.PageWidth - this.wordApp.CentimetersToPoints((float)(xOrigin + 1 + 1.1)) - this.wordApp.CentimetersToPoints(1f), Automation.WordAutomation.MsoTextOrientation.msoTextOrientationHorizontal);
					
					break;
					
				// First of several pages: the same top text as Start, with a continuation mark and
				// the fixed text end.continue at the bottom.
				case PipeReportBuilder.PageBlockKind.Middle:
					
					labels[0] = this.settings.ReadSetting(languageKey, "DefectsStartLabel", "Defect(s) start back");
					labels[1] = this.settings.ReadSetting(languageKey, "DefectsEndLabel", "Defect(s) end here");
					
					new Automation.WordAutomation().DrawCircle(this.wordApp, this.wordApp.CentimetersToPoints(xOrigin), this.wordApp.CentimetersToPoints(yOrigin), this.wordApp.CentimetersToPoints(1f));
					new Automation.WordAutomation().DrawTextBox((object)this.wordApp, (labels[0] + ": " + header.PrimaryNote + " " + labels[1] + " " + header.Signature), this.wordApp.CentimetersToPoints((float)(xOrigin + 1 + 1.1)), this.wordApp.CentimetersToPoints(yOrigin), this.wordApp.CentimetersToPoints(0.5f), ((Word._Document)this.wordApp.ActiveDocument).PageSetup.PageWidth - this.wordApp.CentimetersToPoints((float)(xOrigin + 1 + 1.1)) - this.wordApp.CentimetersToPoints(1f), Automation.WordAutomation.MsoTextOrientation.msoTextOrientationHorizontal);
					
					new Automation.WordAutomation().DrawContinuation(this.wordApp, this.wordApp.CentimetersToPoints(xOrigin), this.wordApp.CentimetersToPoints(yOrigin + pipeLength + 0.5f), this.wordApp.CentimetersToPoints(1f));
					
					new Automation.WordAutomation().DrawTextBox((object)this.wordApp, "end.continue", this.wordApp.CentimetersToPoints((float)(xOrigin + 1 + 1.1)), this.wordApp.CentimetersToPoints(yOrigin + pipeLength + 1), this.wordApp.CentimetersToPoints(0.8f), this.wordApp.CentimetersToPoints(5f), Automation.WordAutomation.MsoTextOrientation.msoTextOrientationHorizontal);
					break;
					
				// Pages between the first and last take both labels from the ContinueStartLabel
				// and ContinueEndLabel settings.
				case PipeReportBuilder.PageBlockKind.Continued:
					
					labels[0] = this.settings.ReadSetting(languageKey, "ContinueStartLabel", "Continued from Previous Page");
					labels[1] = this.settings.ReadSetting(languageKey, "ContinueEndLabel", "end.continue");
					
					new Automation.WordAutomation().DrawContinuation(this.wordApp, this.wordApp.CentimetersToPoints(xOrigin), this.wordApp.CentimetersToPoints(yOrigin), this.wordApp.CentimetersToPoints(1f));

					new Automation.WordAutomation().DrawTextBox((object)this.wordApp, labels[0], this.wordApp.CentimetersToPoints((float)(xOrigin + 1 + 1.1)), this.wordApp.CentimetersToPoints(yOrigin), this.wordApp.CentimetersToPoints(0.5f), this.wordApp.CentimetersToPoints(5f), Automation.WordAutomation.MsoTextOrientation.msoTextOrientationHorizontal);
					new Automation.WordAutomation().DrawContinuation(this.wordApp, this.wordApp.CentimetersToPoints(xOrigin), this.wordApp.CentimetersToPoints(yOrigin + pipeLength + 0.5f), this.wordApp.CentimetersToPoints(1f));
					new Automation.WordAutomation().DrawTextBox((object)this.wordApp, labels[1], this.wordApp.CentimetersToPoints((float)(xOrigin + 1 + 1.1)), this.wordApp.CentimetersToPoints((float)(yOrigin + pipeLength + 1)), this.wordApp.CentimetersToPoints(0.8f), this.wordApp.CentimetersToPoints(5f), Automation.WordAutomation.MsoTextOrientation.msoTextOrientationHorizontal);
					break;
					
				// Last page: fixed continuation text at the top and the width text at the bottom,
				// as in Start.
				case PipeReportBuilder.PageBlockKind.Finish:
					
					new Automation.WordAutomation().DrawContinuation(this.wordApp, this.wordApp.CentimetersToPoints(xOrigin), this.wordApp.CentimetersToPoints(yOrigin), this.wordApp.CentimetersToPoints(1f));

					new Automation.WordAutomation().DrawTextBox((object)this.wordApp, "Continued from Previous Page", this.wordApp.CentimetersToPoints((float)(xOrigin + 1 + 1.1)), this.wordApp.CentimetersToPoints(yOrigin), this.wordApp.CentimetersToPoints(0.5f), this.wordApp.CentimetersToPoints(5f), Automation.WordAutomation.MsoTextOrientation.msoTextOrientationHorizontal);
					new Automation.WordAutomation().DrawCircle(this.wordApp, this.wordApp.CentimetersToPoints(xOrigin), this.wordApp.CentimetersToPoints((float)(yOrigin + pipeLength + 0.5f)), this.wordApp.CentimetersToPoints(1f));
					
					if (this.unitStats.UnitSystem == "mm")
					{
						widthText = this.ConvertToFeetInches(header.Observer);
					}
					else
					{
						widthText = header.Observer;
					}
					
					labels[0] = this.settings.ReadSetting(languageKey, "DefectsStartWidth", "Defect(s) width");
					
					new Automation.WordAutomation().DrawTextBox((object)this.wordApp, (widthText + " " + labels[0] + ": " + header.Recommendation), this.wordApp.CentimetersToPoints((float)(xOrigin + 1 + 1.1)), this.wordApp.CentimetersToPoints((float)(yOrigin + pipeLength + 1)), this.wordApp.CentimetersToPoints(0.5f), ((Word._Document)this.wordApp.ActiveDocument).PageSetup.PageWidth - this.wordApp.CentimetersToPoints((float)(xOrigin + 1 + 1.1)) - this.wordApp.CentimetersToPoints(1f), Automation.WordAutomation.MsoTextOrientation.msoTextOrientationHorizontal);
					
					break;
			}
			
			// Two lines of length pipeLength + 0.5 cm, 1 cm apart, start 0.5 cm below the origin,
			// with a 0.9 cm line starting 0.1 cm right of the second.
			new Automation.WordAutomation().DrawLine(this.wordApp, this.wordApp.CentimetersToPoints((float)(xOrigin + 1)), this.wordApp.CentimetersToPoints((float)(yOrigin + 0.5)), this.wordApp.CentimetersToPoints((float)(pipeLength + 0.5)), true);
			new Automation.WordAutomation().DrawLine(this.wordApp, this.wordApp.CentimetersToPoints((float)xOrigin), this.wordApp.CentimetersToPoints((float)(yOrigin + 0.5)), this.wordApp.CentimetersToPoints((float)(pipeLength + 0.5)), true);
			new Automation.WordAutomation().DrawLine(this.wordApp, this.wordApp.CentimetersToPoints((float)(xOrigin + 1 + 0.1)), this.wordApp.CentimetersToPoints((float)(yOrigin + 0.5)), this.wordApp.CentimetersToPoints(0.9f), false);
			
			// The first row sits a quarter row below yOrigin + 1.
			float rowTop = yOrigin + 1f + rowHeight / 4f;
			
			float rowLeft = xOrigin + 1;
			
			// Each row draws two short ticks joined by a slant, the position label 1.1 cm right of
			// the row start, a 0.5 cm line at 2.5 cm, and descriptions from 3.1 cm.
			for (int index = firstIndex; index <= lastIndex; index++)
			{
				new Automation.WordAutomation().DrawLine(this.wordApp, this.wordApp.CentimetersToPoints(rowLeft), this.wordApp.CentimetersToPoints(rowTop), this.wordApp.CentimetersToPoints(0.1f), false);
				
				new Automation.WordAutomation().DrawSlant(this.wordApp, this.wordApp.CentimetersToPoints((float)(rowLeft + 0.1)), this.wordApp.CentimetersToPoints(rowTop), this.wordApp.CentimetersToPoints((float)(rowLeft + 0.9)), this.wordApp.CentimetersToPoints((float)(rowTop + 0.2)));
				new Automation.WordAutomation().DrawLine(this.wordApp, this.wordApp.CentimetersToPoints((float)(rowLeft + 0.9)), this.wordApp.CentimetersToPoints((float)(rowTop + 0.2)), this.wordApp.CentimetersToPoints(0.1f), false);
				
				if (this.unitStats.UnitSystem == "mm")
				{
					// In mm mode the label is the position converted by ConvertToFeetInches.
					PipeReportBuilder.ObservationItem current = this.sortedObservations[index];
					
					string convertedName = this.ConvertToFeetInches(current.ItemName);

					new Automation.WordAutomation().DrawTextBox((object)this.wordApp, convertedName, this.wordApp.CentimetersToPoints((float)(rowLeft + 1.1)), this.wordApp.CentimetersToPoints((float)(rowTop - 0.1)), this.wordApp.CentimetersToPoints(0.5f), this.wordApp.CentimetersToPoints(1.5f), Automation.WordAutomation.MsoTextOrientation.msoTextOrientationHorizontal);
				}
				else
				{
					PipeReportBuilder.ObservationItem current = this.sortedObservations[index];
					
					string itemText = current.ItemName;
					
					PipeReportBuilder.ObservationItem sameItem = this.sortedObservations[index];
					
					string itemName = sameItem.ItemName;
					
					// Otherwise names accepted by IsSpecialCode get a double quote added.
					if (this.IsSpecialCode(itemName))
					{
						itemText = itemName + "\"";
					}
					else
					{
						itemText = this.sortedObservations[index].ItemName;
					}
					
					new Automation.WordAutomation().DrawTextBox((object)this.wordApp, itemText, this.wordApp.CentimetersToPoints((float)(rowLeft + 1.1)), this.wordApp.CentimetersToPoints((float)(rowTop - 0.1)), this.wordApp.CentimetersToPoints(0.5f), this.wordApp.CentimetersToPoints(1.5f), Automation.WordAutomation.MsoTextOrientation.msoTextOrientationHorizontal);
				}
				
				
				new Automation.WordAutomation().DrawLine(this.wordApp, this.wordApp.CentimetersToPoints((float)(rowLeft + 2.5)), this.wordApp.CentimetersToPoints((float)(rowTop + 0.2)), this.wordApp.CentimetersToPoints(0.5f), false);

				// Entries sharing this position are stacked under it, 0.5 cm apart, instead of
				// getting rows of their own.
				int duplicates;
				if (index < lastIndex)
				{
					duplicates = this.CountDuplicates(index, lastIndex);
				}
				else
				{
					duplicates = 0;
				}

				float lineSpacing = 0.5f;
				
				for (int offset = 0; offset <= duplicates; offset++)
				{
					if (index + offset > lastIndex)
					{
						break;
					}
					
					PipeReportBuilder.ObservationItem entry = this.sortedObservations[index + offset];
					
					// The text is the code, a dash and its FindCodeDescription result, so an
					// unknown code A1 shows as A1 - A1; only a null result gives the bare code.
					if (this.FindCodeDescription(entry.Description) != null)
					{
						new Automation.WordAutomation().DrawTextBox((object)this.wordApp, entry.Description + " - " + this.FindCodeDescription(entry.Description), this.wordApp.CentimetersToPoints((float)(rowLeft + 3.1)), this.wordApp.CentimetersToPoints((float)(rowTop - 0.1 + offset * lineSpacing)), this.wordApp.CentimetersToPoints(0.5f), ((Word._Document)this.wordApp.ActiveDocument).PageSetup.PageWidth - this.wordApp.CentimetersToPoints((float)(rowLeft + 3.1)) - this.wordApp.CentimetersToPoints(1f), Automation.WordAutomation.MsoTextOrientation.msoTextOrientationHorizontal);
					}
					else
					{
						new Automation.WordAutomation().DrawTextBox((object)this.wordApp, entry.Description, this.wordApp.CentimetersToPoints((float)(rowLeft + 3.1)), this.wordApp.CentimetersToPoints((float)(rowTop - 0.1 + offset * lineSpacing)), this.wordApp.CentimetersToPoints(0.5f), ((Word._Document)this.wordApp.ActiveDocument).PageSetup.PageWidth - this.wordApp.CentimetersToPoints((float)(rowLeft + 3.1)) - this.wordApp.CentimetersToPoints(1f), Automation.WordAutomation.MsoTextOrientation.msoTextOrientationHorizontal);
					}
				}
				
				// The next row moves down one row height plus 0.5 cm per stacked entry: with one
				// duplicate at 0.825 cm that is 1.325 cm. The index skips the stacked entries,
				// clamped to lastIndex so the loop then ends.
				rowTop = rowTop + rowHeight + duplicates * lineSpacing;
				index = index + duplicates;
				if (index > lastIndex)
				{
					index = lastIndex;
				}
				this.ReportProgress();
				
			}
			
			// Closing 0.9 cm line at the bottom end of the pipe.
			new Automation.WordAutomation().DrawLine(this.wordApp, this.wordApp.CentimetersToPoints((float)(xOrigin + 1 + 0.1)), this.wordApp.CentimetersToPoints((float)(yOrigin + pipeLength + 1)), this.wordApp.CentimetersToPoints(0.9f), false);
		}
		
		/// <summary>
		/// Fires the percentage for the current count before counting the step, so the first call
		/// reports 0 and the fifth reports 20.
		/// </summary>
		private void ReportProgress()
		{
			int percent = this.progressCounter * System.Convert.ToInt16(this.progressStep);
			if (percent >= 100)
			{
				percent = 100;
			}
			this.ProgressNotifier.FireEvent(percent);
			this.progressCounter++;
		}

		/// <summary>
		/// Turns a position into feet-and-inches text. Null stays null, and a name with a double
		/// quote after its first character is returned as it is. A plain number is parsed with the
		/// current culture; otherwise the text needs an M, case ignored, with a number before the
		/// first one, or it comes back upper-cased. The number is formatted with two decimals and
		/// split at the separator: 3.75M gives 3.75, then 3' 9", and 12mm gives 12' 0".
		/// </summary>
		private string ConvertToFeetInches(string value)
		{
			if (value == null)
			{
				return null;
			}
			else
			{
				// IndexOf finds the first quote, so a name that starts with one, as
				// MarkInvalidItem makes, is not returned here and goes on to the number checks
				// below.
				if (value.IndexOf("\"") > 0)
				{
					return value;
				}
				else
				{
					int feet;
					int position;
					
					double length;
					
					if (this.appBase.IsNumeric(value))
					{
						length = float.Parse(value);
					}
					else
					{
						value = value.ToUpper();
						position = value.IndexOf("M");
						
						if (position == -1)
						{
							return value;
						}
						
						if (this.appBase.IsNumericWithTrim(value.Substring(0, position)))
						{
							if (position >= 0)
							{
								length = System.Convert.ToDouble(value.Substring(0, position), System.Globalization.CultureInfo.InvariantCulture);	
							}
							else
							{
								return "1' 1 1/4\"";
							}
						}
						else
						{
							return value;
						}
					}
					
					// Formatted in the current culture, so the separator looked up next matches
					// it.
					string formatted = string.Format("{0:0.00}", length);
					
					System.Globalization.CultureInfo current = System.Globalization.CultureInfo.CurrentCulture;
					System.Globalization.NumberFormatInfo numberFormat = (System.Globalization.NumberFormatInfo)current.GetFormat(typeof(System.Globalization.NumberFormatInfo));
									
					// The decimal separator is looked up from the current culture.
					position = formatted.IndexOf(numberFormat.NumberDecimalSeparator);
										
					feet = System.Int32.Parse(formatted.Substring(0, position));
					
					// The digits after the separator, always two after the formatting above.
					int inches = System.Int32.Parse(formatted.Substring(position + 1));
					
					// The fractional digits are treated as hundredths of a foot and scaled to
					// twelfths, then floored. For example "50" after the separator gives 50 * 12 /
					// 100.0 = 6 inches.
					inches = (int)Math.Floor(inches * 12 / 100.0);
					
					formatted = feet.ToString() + "' " + inches.ToString() + "\"";
					
					return formatted;
				}
			}
		}
		
		/// <summary>
		/// Analyses with no unit given, so the first unit found decides.
		/// </summary>
		private PipeReportBuilder.UnitStatistics AnalyseUnits()
		{
			string unitSystem = null;			
			return this.AnalyseUnits(unitSystem);
		}

		/// <summary>
		/// Sorts each position into a count, rewrites it in place, and sets UnitSystem from the
		/// first recognised unit unless the caller gave one. Empty names are skipped. A plain
		/// number gets the caller's unit or the last unit seen appended: after 12mm, a bare 3
		/// becomes 3mm; before any unit it stays 3. A name starting with a digit is checked for an
		/// M or an apostrophe after its first character; one like 12" with neither is left alone
		/// and counted nowhere. Other names are counted as text and quoted.
		/// </summary>
		private PipeReportBuilder.UnitStatistics AnalyseUnits(string unitSystem)
		{
			PipeReportBuilder.UnitStatistics stats;
			
			stats.FeetInchCount = 0;
			stats.FeetCount = 0;
			stats.TextCount = 0;
			stats.NumericCount = 0;
			stats.UnitSystem = null;
			// Last unit recognised in the loop, appended to later bare numbers; null appends
			// nothing.
			string lastUnit = null;
			
			if (unitSystem != null)
			{
				stats.UnitSystem = unitSystem;
			}
			
			for (int index = 0; index <= this.observations.GetUpperBound(0); index++)
			{
				string itemName = this.observations[index].ItemName.Trim();
				
				if (itemName.Length > 0)
				{
					if (this.appBase.IsNumeric(itemName))
					{
						stats.NumericCount = stats.NumericCount + 1;
						
						if (unitSystem != null)
						{
							if (unitSystem == "mm")
							{
								this.observations[index].ItemName = itemName;
								this.observations[index].ItemName = itemName + unitSystem;
							}
							else
							{
								this.observations[index].ItemName = itemName + unitSystem;
							}
							
						}
						else
						{
							this.observations[index].ItemName = itemName + lastUnit;
						}
						
					}
					else if (this.appBase.IsNumericWithTrim(itemName.Substring(0, 1)))
					{
						double number;
						int position;
						
						string upperName = itemName.ToUpper();
						
						// Accepted only when exactly one character follows the first M and the
						// text before it is a number: 12mm has M at 2 in a length of 4 and passes,
						// while 12m has M at 2 in a length of 3 and is counted as text and quoted.
						if (upperName.IndexOf("M", 1) > -1)
						{
							position = upperName.IndexOf("M", 1);
							
							if (this.appBase.IsNumericWithTrim(itemName.Substring(0, position)))
							{
								if (position - 1 == itemName.Length - 3)
								{
									// Rewritten as the number in the current culture plus mm.
									stats.FeetInchCount = stats.FeetInchCount + 1;
									
									if (stats.UnitSystem == null)
									{
										stats.UnitSystem = "mm";
									}
									
									lastUnit = "mm";
									number = System.Convert.ToDouble(itemName.Substring(0, position), System.Globalization.CultureInfo.InvariantCulture);
									
									this.observations[index].ItemName = number.ToString() + "mm";
									
									if (stats.UnitSystem != "mm")
									{
										// Runs only when the first unit seen was the inch mark.
										number = number * 0.3048;
										// For 2 with the inch mark as first unit this gives
										// 0.6096, formatted 0.610, and the name 0.610".
										itemName = string.Format("{0:0.000}", number);
										this.observations[index].ItemName = itemName + "\"";
									}
								}
								else
								{
									stats.TextCount = stats.TextCount + 1;
									this.MarkInvalidItem(index, itemName);
								}
							}
							else
							{
								stats.TextCount = stats.TextCount + 1;
								
								this.MarkInvalidItem(index, itemName);
							}
							
						}
						else if (upperName.IndexOf("'", 1) > -1)
						{
							// Accepted only when the apostrophe is the last character: 10' becomes
							// 10" with the invariant culture, while 10'' is counted as text.
							position = upperName.IndexOf("'", 1);
							
							if (this.appBase.IsNumericWithTrim(itemName.Substring(0, position)))
							{
								if (position - 1 == itemName.Length - 2)
								{
									stats.FeetCount = stats.FeetCount + 1;
									if (stats.UnitSystem == null)
									{
										stats.UnitSystem = "\"";
									}
									
									number = System.Convert.ToDouble(itemName.Substring(0, position), System.Globalization.CultureInfo.InvariantCulture);
									
									this.observations[index].ItemName = number.ToString(System.Globalization.CultureInfo.InvariantCulture) + "\"";
									
									lastUnit = "\"";
									
									if (stats.UnitSystem != "\"")
									{
										// For 10' after an earlier 12mm this gives 32.808399,
										// formatted 32.808, and the name 32.808mm.
										number = number * 3.2808399;
										
										// Items are rewritten to metres only when the caller
										// passed no unit.
										if (unitSystem == null)
										{
											itemName = string.Format("{0:0.000}", number);
											this.observations[index].ItemName = itemName + "mm";
										}
									}
									
								}
								else
								{
									stats.TextCount = stats.TextCount + 1;
									
									this.MarkInvalidItem(index, itemName);
								}
								
							}
							else
							{
								stats.TextCount = stats.TextCount + 1;
								
								this.MarkInvalidItem(index, itemName);
							}
						}

					}
					else
					{
						stats.TextCount = stats.TextCount + 1;
						this.MarkInvalidItem(index, itemName);
					}
				}
			}
			
			return stats;
		}

		
		
		
		/// <summary>
		/// Wraps a name that has no double quote in double quotes, so weld becomes "weld"; names
		/// already holding one are left as they are. The entry in the observations array is changed
		/// in place through a ref local.
		/// </summary>
		public void MarkInvalidItem(int index, string itemName)
		{
			if (itemName.IndexOf("\"") == -1)
			{
				ref PipeReportBuilder.ObservationItem item = ref this.observations[index];
				
				item.ItemName = "\"" + itemName + "\"";
			}
		}
		
		/// <summary>
		/// Returns the first index, within both observationCount and the sorted list, whose
		/// position is non-empty and whose first character passes IsNumeric, or -1 when none does.
		/// </summary>
		private int FindFirstNumericIndex()
		{
			for (int index = 0; index < this.observationCount; index++)
			{
				if (this.sortedObservations.Count > index)
				{
					PipeReportBuilder.ObservationItem current = this.sortedObservations[index];
					
					if (current.ItemName.Length > 0)
					{
						Ralbevan.CaldeRex baseSettings = this.appBase;
						
						PipeReportBuilder.ObservationItem candidate = this.sortedObservations[index];
						
						if (baseSettings.IsNumeric(candidate.ItemName.Substring(0, 1)))
						{
							return index;
						}
					}
				}
			}
			
			return -1;
		}		
		
		/// <summary>
		/// Empties both code lists and reads OmittedCodes.fsr again when it exists; with no file
		/// both lists stay empty and no code descriptions are found.
		/// </summary>
		public void ReloadCodeList()
		{
			this.codeList.Clear();
			this.usedCodes.Clear();

			if (File.Exists(this.appBase.MyDocumentsFolder + "\\" + Application.ProductName + "\\" + "OmittedCodes.fsr") == true)
			{
				this.LoadObservationCodes();
			}
		}
		
		
        /// <summary>
        /// Event handler with the standard EventHandler signature that reloads the code list.
        /// </summary>
        private void OnCodesChanged(object sender, EventArgs e)
		{
			this.ReloadCodeList();
		}
		
		/// <summary>
		/// Turns each {$ in a value into &lt;, and null into an empty string, before it becomes
		/// Word replacement text; for example {$b&gt; becomes &lt;b&gt;.
		/// </summary>
		private string DecodeMarkup(string value)
		{
			if (value == null)
			{
				return string.Empty;
			}
			else
			{
				return value.Replace("{$", "<");
			}
		}

		/// <summary>
		/// One issues-table row: Picture from ISSUES_NUMBER, a file in the PDs subfolder, and
		/// Caption from ISSUES.
		/// </summary>
		public struct SummaryRow
		{
			public string Picture;
			public string Caption;
		}

		/// <summary>
		/// Counts filled by AnalyseUnits: FeetInchCount for names accepted by the M rule, FeetCount
		/// for the apostrophe rule, NumericCount for plain numbers and TextCount for names passed
		/// to MarkInvalidItem. UnitSystem is mm, the inch mark, in from the prompt, or null.
		/// </summary>
		public struct UnitStatistics
		{
			public int FeetCount;
			public int FeetInchCount;
			public int NumericCount;
			public int TextCount;
			public string UnitSystem;
		}
		
		/// <summary>
		/// Report header text, one field per XML element, filled by LoadReportDefinition; the field
		/// names do not match the elements or the placeholders they carry, so follow the loader and
		/// GenerateReport to see where each one goes.
		/// </summary>
		public struct ReportHeader
		{
			public string ProjectTitle;
			public string ProjectNumber;
			public string Client;
			public string Engineer;
			public string Contractor;
			public string InspectionDate;
			public string Inspector;
			public string Weather;
			public string Site;
			public string Area;
			public string Zone;
			public string Section;
			public string Revision;
			public string Status;
			public string Drawing;
			public string Scale;
			public string Reviewer;
			public string Approver;
			public string Operator;
			public string Equipment;
			public string Asset;
			public string Department;
			public string Reference;
			public string Supplier;
			public string Model;
			public string Serial;
			public string Version;
			public string Category;
			public string Summary;
			public string ClipboardText;
			public string PrimaryNote;
			public string Position;
			public string Observer;
			public string Recommendation;
			public string Action;
			public string Priority;
			public string Owner;
			public string DueDate;
			public string Signature;
		}	

	}
}
