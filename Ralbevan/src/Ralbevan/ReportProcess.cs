/*
 * Drives report generation on a worker thread, using Word automation and sewer defect definitions.
 * The constructor sets up helpers, starts a Word instance, parses the defect code template into
 * the definition lists, and reads a report setting whose name depends on the current language. Run
 * hands the caldeRex folder, name and list to GenerateReport, writes closing lines to the form's
 * log, and then tells the form the thread has finished. Cancellation works through two events:
 * TryStopAndQuit checks stopEvent without blocking, quits Word and signals stoppedEvent, while
 * AddLogMessage sends text to the UI thread.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;
using System.Xml;
using System.Reflection;
using System.Drawing;

using MSXML2;
using static Ralbevan.XMLutilities;
using static Ralbevan.ReportUpdate;
using static Ralbevan.Sewer;


using Support;

namespace Ralbevan
{
    public partial class ReportProcess
    {
        /// <summary>
        /// Comes from 72 points per inch divided by 2.54 centimetres per inch, so 2 cm is about
        /// 56.69 points.
        /// </summary>
        private const float pointsPerCentimetre = 28.346457F;

        private Sewer parameterSplitter;
        private List<Sewer.SewerSchema> schemas;
        /// <summary>
        /// These lists start out empty and are then pointed at the lists returned by a Sewer
        /// parser. Some names differ from their source: GradeDefinitions takes sp.Lining,
        /// LengthDefinitions takes sp.Purpose, CoverDefinitions takes sp.Weather and
        /// ConditionDefinitions takes sp.Use.
        /// </summary>
        private List<Sewer.SewerCode> sewerCodes;
        private List<Sewer.SewerDefinition> MaterialDefinitions;
        private List<Sewer.SewerDefinition> SizeDefinitions;
        private List<Sewer.SewerDefinition> ShapeDefinitions;
        private List<Sewer.SewerDefinition> DirectionDefinitions;
        private List<Sewer.SewerDefinition> percentDefinitions;
        private List<Sewer.SewerDefinition> jointDefinitions;
        private List<Sewer.SewerDefinition> grades;
        private List<Sewer.SewerDefinition> clockDefinitions;
        private List<Sewer.SewerDefinition> ConditionDefinitions;
        private List<Sewer.SewerDefinition> GradeDefinitions;
        private List<Sewer.SewerDefinition> LengthDefinitions;
        private List<Sewer.SewerDefinition> CoverDefinitions;
        private Sewer.SewerCode MatchedCode;
        private List<XMLutilities.RDXMLElement> XmlElements;
        private string reportSetting;
        private int currentIndex;
        private ReportData reportData;
        private XMLutilities xmlUtilities;
        public ReportUpdateEvent Event1;
        private CaldeRex caldeRex;
        private SettingsManager configStore;
        private int pageIndex;
        private int TotalItems;
        /// <summary>
        /// ProgressCount is only read through the Progress property.
        /// </summary>
        private int ProgressCount;
        private Word.Document document;
        private Word.Document templateDocument;
        private Word.Document sourceDocument;
        private string basePath;
        private string progressMessage;
        private string quitMessage;
        private string header;
        private string footer;
        private string title;
        private string observationText;
        private string defectCode;
        private string locationText;
        private string remarks;
        private string sectionName;
        private string fileName;
        private string outputPath;
        private string languageCode;
        private float fontSize;
        private string schemaName;
        private Word.Font reportFont;
        private MelvoLin.Utilities utilities;
        private XmlDocument xmlDocument;
        private int[] columnWidths;
        private Word.ApplicationClass wordApp;
        private List<ReportObservation> observations2;
        private int ObservationCount;
        private ObservationType observationType;
        private List<string> Codes;
        private List<string> MasterCodes;
        private List<ReportObservation> observations;
        private bool isBusy;
        private string languageSetting;
        private XmlDocument layoutXml;
        private string reportTitle;
        private string projectName;
        private string siteName;
        private string contractorName;
        private List<string> logEntries;
        /// <summary>
        /// Set by another thread to ask for cancellation; TryStopAndQuit polls it and signals
        /// stoppedEvent in reply.
        /// </summary>
        private ManualResetEvent stopEvent;
        private ManualResetEvent stoppedEvent;
        private ReportForm reportForm;

        #region Constructors

        /// <summary>
        /// LoadLanguageStrings runs first, before any field is assigned. Word.ApplicationClass is
        /// created here, so Word starts when the object is built, not when Run is called.
        /// </summary>
        public ReportProcess(
                            ManualResetEvent eventStop,
                            ManualResetEvent eventStopped,
                            ReportForm form
                            )
        {
            LoadLanguageStrings();

            stopEvent = eventStop;
            stoppedEvent = eventStopped;
            reportForm = form;


            configStore = new SettingsManager();
            caldeRex = CaldeRex.Instance;

            utilities = new MelvoLin.Utilities();
            xmlUtilities = new XMLutilities();
            logEntries = new List<string>();
            Event1 = new ReportUpdateEvent();
            observations2 = new List<ReportObservation>();
            reportData = new ReportData();
            ObservationCount = 0;
            observationType = new ObservationType();
            Codes = new List<string>();
            MasterCodes = new List<string>();
            observations = new List<ReportObservation>();
            wordApp = new Word.ApplicationClass();
            configStore = new SettingsManager();
            caldeRex = CaldeRex.Instance;
            sewerCodes = new List<Sewer.SewerCode>();
            MaterialDefinitions = new List<Sewer.SewerDefinition>();
            SizeDefinitions = new List<Sewer.SewerDefinition>();
            percentDefinitions = new List<Sewer.SewerDefinition>();
            jointDefinitions = new List<Sewer.SewerDefinition>();
            grades = new List<Sewer.SewerDefinition>();
            clockDefinitions = new List<Sewer.SewerDefinition>();
            ConditionDefinitions = new List<Sewer.SewerDefinition>();
            GradeDefinitions = new List<Sewer.SewerDefinition>();
            LengthDefinitions = new List<Sewer.SewerDefinition>();
            CoverDefinitions = new List<Sewer.SewerDefinition>();
            // Parses the template at caldeRex.DefectCodeTemplate. The assignments below replace
            // the empty lists created above with whatever the parser's properties return.
            Sewer sp = new Sewer(caldeRex.DefectCodeTemplate);
            ShapeDefinitions = new List<Sewer.SewerDefinition>();
            MaterialDefinitions = sp.SewerMaterials;
            sewerCodes = sp.SewerCodes;
            percentDefinitions = sp.Percent;
            SizeDefinitions = sp.SewerBands;
            ShapeDefinitions = sp.Shapes;
            DirectionDefinitions = sp.FlowDirection;
            jointDefinitions = sp.Joint;
            grades = sp.Grade;
            clockDefinitions = sp.Clock;
            ConditionDefinitions = sp.Use;
            GradeDefinitions = sp.Lining;
            LengthDefinitions = sp.Purpose;
            CoverDefinitions = sp.Weather;
            GetReportCodes();

            // The setting name ends with caldeRex.CurrentLanguage, so each language reads its own
            // stored report setting.
            languageSetting = EmbeddedStrings.ReadPackedString(137) + caldeRex.CurrentLanguage.ToString();
            reportSetting = configStore.ReadSetting(languageSetting, EmbeddedStrings.ReadPackedString(161522), EmbeddedStrings.ReadPackedString(155818));

        }

        #endregion

        #region Properties
        /// <summary>
        /// Invariant culture formats give number and date text that does not change with the user's
        /// regional settings.
        /// </summary>
        private static CultureInfo invariantCulture = System.Globalization.CultureInfo.InvariantCulture;
        private static NumberFormatInfo numberFormat = (NumberFormatInfo)invariantCulture.GetFormat(typeof(NumberFormatInfo));
        private static DateTimeFormatInfo dateFormat = (DateTimeFormatInfo)invariantCulture.GetFormat(typeof(DateTimeFormatInfo));

        /// <summary>
        /// Read-only; the count can only change inside this class.
        /// </summary>
        public int Progress
        {
            get
            {
                return ProgressCount;
            }
        }

        /// <summary>
        /// Repeats the constructor's loading step for any template path and replaces every
        /// definition list. Code that kept a reference to an old list does not see the new data.
        /// </summary>
        private void LoadSewerTemplate(string path)
        {

            sewerCodes = new List<Sewer.SewerCode>();
            MaterialDefinitions = new List<Sewer.SewerDefinition>();
            SizeDefinitions = new List<Sewer.SewerDefinition>();
            percentDefinitions = new List<Sewer.SewerDefinition>();
            jointDefinitions = new List<Sewer.SewerDefinition>();
            grades = new List<Sewer.SewerDefinition>();
            clockDefinitions = new List<Sewer.SewerDefinition>();
            ConditionDefinitions = new List<Sewer.SewerDefinition>();
            GradeDefinitions = new List<Sewer.SewerDefinition>();
            LengthDefinitions = new List<Sewer.SewerDefinition>();
            CoverDefinitions = new List<Sewer.SewerDefinition>();
            Sewer sp = new Sewer(path);
            ShapeDefinitions = new List<Sewer.SewerDefinition>();
            MaterialDefinitions = sp.SewerMaterials;
            sewerCodes = sp.SewerCodes;
            percentDefinitions = sp.Percent;
            SizeDefinitions = sp.SewerBands;
            ShapeDefinitions = sp.Shapes;
            DirectionDefinitions = sp.FlowDirection;
            jointDefinitions = sp.Joint;
            grades = sp.Grade;
            clockDefinitions = sp.Clock;
            ConditionDefinitions = sp.Use;
            GradeDefinitions = sp.Lining;
            LengthDefinitions = sp.Purpose;
            CoverDefinitions = sp.Weather;

        }

        /// <summary>
        /// Runs as the body of the report thread. GenerateReport completes synchronously before
        /// anything is logged.
        /// </summary>
        public void Run()
        {
            string reportFolder = caldeRex.ReportFolder;
            string reportName = caldeRex.ReportName;
            List<string> reportList = caldeRex.ReportList;

            // Reads the folder, name and list again from caldeRex instead of using the locals
            // above, so those locals have no effect on the run.
            GenerateReport(caldeRex.ReportFolder, caldeRex.ReportName, caldeRex.ReportList);

            AddLogMessage(EmbeddedStrings.ReadPackedString(132843));
            // Logs whatever progressMessage holds once GenerateReport has returned, followed by a
            // blank line.
            AddLogMessage(progressMessage);
            AddLogMessage(string.Empty);

            try
            {
                // Control.Invoke blocks until the form's delegate has run on the UI thread. Any
                // exception, for example from a form that has already closed, is ignored so the
                // thread can still end.
                reportForm.Invoke(reportForm.m_DelegateReportThreadFinished, null);
            }
            catch
            {
            }

        }



        /// <summary>
        /// Returns false with no side effects when no stop has been requested. When it returns
        /// true, Word has been asked to quit and stoppedEvent is set, so the caller should stop its
        /// work at once.
        /// </summary>
        private bool TryStopAndQuit()
        {
            // A timeout of zero makes WaitOne only test the signal; it never waits.
            if (stopEvent.WaitOne(0, true))
            {
                AddLogMessage(quitMessage);
                object oMissingWord = System.Reflection.Missing.Value;
                // This passes wdDoNotSaveChanges, so quitting Word discards open documents rather
                // than saving them.
                object oFalse = Word.WdSaveOptions.wdDoNotSaveChanges;
                try
                {
                    wordApp.Quit(ref oFalse, ref oMissingWord, ref oMissingWord);
                }
                catch (Exception e)
                {
                    // A failed quit shows the message and stack trace to the user and is written
                    // to the exception file. The code then carries on, so stoppedEvent is still
                    // set.
                    DialogResult result = MessageBox.Show(e.Message + EmbeddedStrings.ReadPackedString(521) + e.StackTrace, EmbeddedStrings.ReadPackedString(159086),
                 MessageBoxButtons.OK, MessageBoxIcon.Error);
                    caldeRex.AppendToExceptionFile(e);
                }
                // Set whether or not Quit succeeded, so a thread waiting on stoppedEvent is always
                // released.
                bool ret = stoppedEvent.Set();

                return true;
            }
            return false;
        }

        /// <summary>
        /// Invoke makes the worker wait until the form has taken the text. Errors are ignored, so a
        /// logging failure never stops report generation.
        /// </summary>
        private void AddLogMessage(string sText)
        {
            try
            {
                string sReport = sText;

                object xStart = reportForm.Invoke(reportForm.m_DelegateReportAddString, sReport);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Takes the selection start after finding the start marker and the selection end after
        /// finding the end marker, then builds a document range between them. That range is
        /// selected and copied to the clipboard, and it is returned. When the end marker is not
        /// found, no copy is made and null is returned.
        /// </summary>
        private Word.Range CopySelectionRange(string start, string soEnd)
        {
            Word.Range body = null;

            object oStart = null;
            object oEnd = null;



            if (FindTextInSelection(start) != null)
            {
                oStart = (wordApp.ActiveDocument.Application.Selection.Start);
            }
            if (FindTextInSelection(soEnd) != null)
            {
                oEnd = wordApp.ActiveDocument.Application.Selection.End;
                Word.Range r = ((Word._Document)wordApp.ActiveDocument).Range(ref oStart, ref oEnd);
                r.Select();
                r.Copy();
                // r.Select() has just made the selection equal to r, so this second copy puts the
                // same content on the clipboard.
                wordApp.ActiveDocument.ActiveWindow.Selection.Copy();
                return r;

            }
            return body;

        }


        /// <summary>
        /// Rebuilds the schemas list on each call from files in a folder under My Documents that is
        /// named after the product. DirectoryInfo.GetFiles throws if that folder does not exist.
        /// </summary>
        private void LoadSchemas()
        {
            Sewer sewer = new Sewer(caldeRex.DefectCodeTemplate);
            System.IO.DirectoryInfo dirSchemas = new System.IO.DirectoryInfo(caldeRex.MyDocumentsFolder + EmbeddedStrings.ReadPackedString(27) + Application.ProductName + EmbeddedStrings.ReadPackedString(30));
            System.IO.FileInfo[] schemaList = dirSchemas.GetFiles();
            schemas = new List<Sewer.SewerSchema>();
            foreach (System.IO.FileInfo ff in schemaList)
            {
                // The extension is lowercased before the comparison, so upper-case and mixed-case
                // file extensions are matched as well.
                if (System.IO.Path.GetExtension(ff.Name).ToLower() == EmbeddedStrings.ReadPackedString(43))
                {
                    schemas.Add(sewer.ReadSchema(caldeRex.MyDocumentsFolder + EmbeddedStrings.ReadPackedString(27) + Application.ProductName + EmbeddedStrings.ReadPackedString(52) + ff.Name));
                }
            }
        }
#endregion
    }
}
