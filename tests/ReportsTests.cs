using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Ralbevan;
using Support;
using Xunit;

namespace Tests
{
    [Collection("Program")]
    public class ReportsTests
    {
        static readonly CaldeRex Settings = CaldeRex.Instance;

        /// <summary>A documents folder holding the sewer parameter file and a defect code set, as the program keeps them.</summary>
        static void CodeSet()
        {
            Settings.MyDocumentsFolder = Ui.NewFolder();
            Settings.CurrentLanguage = 0;
            Settings.SewerTemplateFolder = Ui.NewFolder();
            string product = Path.Combine(Settings.MyDocumentsFolder, Application.ProductName);
            Directory.CreateDirectory(Path.Combine(product, "0"));
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(Sewer).Assembly.Location), "s_SewersParamXML.xml"), Path.Combine(product, "s_SewersParamXML.xml"));
            Settings.DefectCodeTemplate = "Codes";
            string codeSet = "<schema><name>Codes</name><ID>7</ID><Lang>0</Lang><Edit>True</Edit><MaterialOps>"
                + "<x><Code>CL</Code><Definition>Crack</Definition><Rule1>NA</Rule1><Rule2/></x></MaterialOps><MaterialOpts>"
                + "<one/><two><x><Code>3</Code><Definition>Grade 3</Definition></x></two><three/><four/><five/><six/><seven/><eight/><nine/><ten/>"
                + "</MaterialOpts></schema>";
            File.WriteAllText(Path.Combine(product, "0", "Codes.xml"), codeSet);
            File.WriteAllText(Path.Combine(Settings.SewerTemplateFolder, "Codes.xml"), codeSet);
        }

        /// <summary>
        /// A job folder with a site of three surveys, two of them ticked, handed to the report as
        /// SiteViewer.BuildReportSelection does; the report dialog is then shown. The files of a
        /// survey are named by hidden strings, so the surveys are their folders.
        /// </summary>
        static List<string> RunSurveyReport(Func<Form, bool> answer, out List<string> lines, out DialogResult result)
        {
            CodeSet();
            string site = Path.Combine(Ui.NewFolder(), "Site");
            foreach (string survey in new[] { "S1", "S2", "S3" })
                Directory.CreateDirectory(Path.Combine(site, survey));
            Settings.ReportFolder = site;
            Settings.ReportName = "Site report.doc";
            Settings.ReportList = new List<string> { Path.Combine(site, "S1"), Path.Combine(site, "S3") };
            var messages = new List<string>();
            var shown = new List<string>();
            DialogResult closed = DialogResult.None;
            Ui.Answer(form =>
            {
                if (!Ui.IsMessageBox(form))
                    return answer(form);
                messages.Add(Ui.MessageText(form));
                answer(form);
                Ui.Press(form, DialogResult.OK);
                return true;
            }, () =>
            {
                var report = new ReportForm();
                closed = report.ShowDialog();
                shown.AddRange(Ui.All(report).OfType<ListBox>().Single().Items.Cast<string>());
            });
            lines = shown;
            result = closed;
            Assert.False(Settings.ReportRunning);
            Assert.False(File.Exists(Path.Combine(site, "Site report.doc")));
            return messages;
        }

        [Fact]
        public void SurveyReportStopsAtTheTemplateWhoseNameIsHidden()
        {
            List<string> lines;
            DialogResult result;
            List<string> messages = RunSurveyReport(form => false, out lines, out result);

            // The worker logs its opening line and, once GenerateReport returns, its three
            // closing lines, then closes the dialog. On the way the schema name is read from the
            // first survey's file (a hidden name, so the folder itself is read), and the template
            // (a hidden folder and name) is copied from the program folder itself, which fails.
            Assert.Equal(DialogResult.OK, result);
            Assert.Equal(4, lines.Count);
            Assert.Equal(2, messages.Count);
            Assert.StartsWith(Path.Combine(Settings.ReportFolder, "S1") + " Section:  Key: ", messages[0]);
            Assert.Contains("UnauthorizedAccessException", messages[1]);
            Assert.Contains(Application.StartupPath, messages[1]);
        }

        [Fact]
        public void CancelWhileTheReportRunsWaitsForTheWorker()
        {
            List<string> lines;
            DialogResult result;
            Form dialog = null;
            bool cancelled = false;
            List<string> messages = RunSurveyReport(form =>
            {
                // Cancel is pressed once the worker's first message is answered, while it goes on.
                if (form is ReportForm)
                    dialog = form;
                else if (!cancelled)
                {
                    cancelled = true;
                    dialog.BeginInvoke(new MethodInvoker(() => Ui.Press(dialog, DialogResult.Cancel)));
                }
                return false;
            }, out lines, out result);

            // The worker is asked to stop, but it looks for the request only between steps and
            // the next step it reaches is the template, where it stops anyway; the dialog waits
            // for it (its closing lines are listed) and closes once it has finished.
            Assert.Equal(2, messages.Count);
            Assert.Equal(4, lines.Count);
            Assert.True(dialog.IsDisposed || !dialog.Visible);
        }

        [Fact]
        public void NdtReportFromTheJobFolder()
        {
            Settings.MyDocumentsFolder = Ui.NewFolder();
            string product = Path.Combine(Settings.MyDocumentsFolder, Application.ProductName);
            Directory.CreateDirectory(product);
            File.WriteAllText(Path.Combine(product, "OmittedCodes.fsr"), "CR\tCrack\nDE\tDent\nKN\tKink\n");
            File.WriteAllText(Path.Combine(product, "File"), "Report DeviceReference\nFrom DefectsFoundFrom, hose FlexibleHoseType, cover CoverMaterial\n"
                + "MonitorSummaryObsTemplate\tObsSummaryIndex\tObsSummaryLocation\tObsSummaryDIA\tObsSummaryTypesCode\n"
                + "IssuesSummaryTempate\tIssuesSummaryPicture\nInstructionsTemplate\nPrintSummaryTemplate\nOtherInformationTemplate\n"
                + "OtherInformationIndex\tOtherInformationNotes\nDated ExtractedNDTReportYear_Extracted\n");
            string parent = Ui.NewFolder(), folder = Path.Combine(parent, "H12");
            Directory.CreateDirectory(Path.Combine(folder, "PDs"));
            File.WriteAllText(Path.Combine(folder, "PDs", "p1.jpg"), "picture");
            File.WriteAllText(Path.Combine(folder, "PDs", "I1"), "picture");
            Action<string, string> ndt = (name, body) => File.WriteAllText(Path.Combine(folder, name),
                "<?xml version=\"1.0\" encoding=\"Windows-1252\"?>\n<NDT_REPORT>" + body + "</NDT_REPORT>");
            ndt("Devpd.rep", "<DEVICE_REFERENCE>Pump line 4</DEVICE_REFERENCE><SKETCH>FH-200</SKETCH><DEFECTS_FOUND_FROM>Inlet</DEFECTS_FOUND_FROM>"
                + "<DEFECTS_FOUND/><DEFECTS_FOUND_ORIENTATION/><DEFECTS_FOUND_DIAMETER/><DEFECTS_FOUND_START/><DEFECTS_FOUND_END/>");
            ndt("NDT_REPORT.ndt", "<FLEXIBLE_HOSE_COVER_LENGTH/><FLEXIBLE_HOSE_COVER_MATERIAL>Rubber</FLEXIBLE_HOSE_COVER_MATERIAL>"
                + "<FLEXIBLE_HOSE_COVER_NOMINAL_DIAMETER/><FLEXIBLE_HOSE_COVER_THICKNESS/>");
            ndt("DEFECTS.ndt", "<DEFECT_MIN_WALL_THICKNESS_FROM/><DEFECT_MIN_WALL_THICKNESS_TO/><DEFECT_COVER_INITIAL_WALL_THICKNESS_FROM/>"
                + "<DEFECT_COVER_INITIAL_WALL_THICKNESS_TO/><DEFECT_COVER_LIFE_EXPIRED/><FLEXIBLE_HOSE_COVER_INNER_LINER_MATERIAL/>"
                + "<FLEXIBLE_HOSE_COVER_INNER_LINER_THICKNESS/><FLEXIBLE_HOSE_COVER_INNER_LINER_LIFE_LIMIT/>");
            ndt("FLEXIBLE_HOSE_TUBE_ASSY.ndt", "<HOSETUBE_DEFINITION/><HOSETUBE_LAYERS/><HOSETUBE_LENGTH/><ALARM_LIMIT/><REJECT_LIMIT/><END_FITTING_ANGLE/>");
            Func<string, string, string, string, string> obs = (number, code, diameter, picture) => "<OBSERVATION><OBSERVATION_NUMBER>" + number
                + "</OBSERVATION_NUMBER><OBSERVATION_INDEX>" + code + "</OBSERVATION_INDEX><LOCATION/><DIAMETER>" + diameter + "</DIAMETER><PICTURE>"
                + picture + "</PICTURE></OBSERVATION>";
            // Positions in millimetres: the sort of plain and inch positions for the pipe diagram
            // cuts them at unit suffixes that are hidden strings (ObservationComparer2).
            ndt("FLEXIBLE_HOSE_ASSY.ndt", "<OBSERVATIONS>" + obs("1.5mm", "CR", "50", "p1.jpg") + obs("", "", "", "") + obs("0.25mm", "DE", "40", "") + "</OBSERVATIONS>");
            ndt("ISSUES.ndt", "<ISSUES><ISSUE><ISSUES_NUMBER>I1</ISSUES_NUMBER><ISSUES>Cover worn</ISSUES></ISSUE></ISSUES>");
            ndt("OTHER_INFORMATION.ndt", "<INSTRUCTIONS>Replace the hose</INSTRUCTIONS><OBSERVATION_PRINT_SUMMARY_TEMPLATE>Two findings</OBSERVATION_PRINT_SUMMARY_TEMPLATE>");
            var messages = new List<string>();
            var progress = new List<int>();
            Ui.Answer(form =>
            {
                messages.Add(Ui.MessageText(form));
                Ui.Press(form, DialogResult.OK);
                return true;
            }, () =>
            {
                var builder = new PipeReportBuilder();
                builder.ProgressNotifier.Progress += (source, e) => progress.Add(e.CurrValue);
                // MainForm hands on the folder its folder dialog gives, which on Windows names
                // the job folder after a backslash; the document is named after that part.
                builder.GenerateReport(parent + "\\H12");
            });

            Assert.Empty(messages);
            Assert.Equal(Enumerable.Range(0, progress.Count).Select(i => Math.Min(i * 5, 100)), progress);
            string pictures = parent + "\\H12\\PDs\\";
            Assert.Equal(new[] { "Report Pump line 4", "From Inlet, hose FH-200, cover Rubber",
                "1' 6\"\tCR\t\t50\t" + pictures + "p1.jpg", "", "0' 3\"\tDE\t\t40\t",
                "Cover worn\t" + pictures + "I1", "Replace the hose", "Two findings", "",
                "CR\tCrack", "DE\tDent", "Dated " + DateTime.Now.Year }, File.ReadAllLines(Path.Combine(folder, "H12.docx")));
        }

        [Fact]
        public void FixedWidthExportStopsAtTheJobFileWhoseNameIsHidden()
        {
            string job = Ui.NewFolder(), site = Path.Combine(job, "Site"), survey = Path.Combine(site, "S1");
            Directory.CreateDirectory(survey);

            // SiteViewer's export hands on the client, site and survey folders; the job file's
            // name is a hidden string, so the folder itself is loaded, which fails, and nothing
            // is written.
            Assert.False(new ReportExporter().ExportReport(job, site, survey));
            Assert.Empty(Directory.GetFileSystemEntries(survey));
        }

        static object Call(object target, string name, params object[] args)
        {
            try
            {
                return target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null,
                    args.Select(a => a.GetType()).ToArray(), null).Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        [Fact]
        public void NdtPositionsAreReadInTheirUnitAndShownInFeetAndInches()
        {
            Settings.MyDocumentsFolder = Ui.NewFolder();
            var builder = new PipeReportBuilder();

            // Feet and hundredths become feet and whole inches (rounded down); a position
            // already in inches, or text, stays as it is.
            Assert.Equal("2' 6\"", Call(builder, "ConvertToFeetInches", "2.5"));
            Assert.Equal("1' 3\"", Call(builder, "ConvertToFeetInches", "1.27m"));
            Assert.Equal("12' 0\"", Call(builder, "ConvertToFeetInches", "12"));
            Assert.Equal("4\"", Call(builder, "ConvertToFeetInches", "4\""));
            Assert.Equal("TOP", Call(builder, "ConvertToFeetInches", "top"));

            // Only a number with an inch mark (a double quote or two apostrophes) is one.
            Assert.Equal(new[] { true, true, false, false, false },
                new[] { "12\"", "2.5''", "12mm", "3in", "12" }.Select(code => (bool)Call(builder, "IsSpecialCode", code)));

            // The first unit found is the report's; a bare number takes the unit before it, and
            // text is quoted so it is never read as a position.
            FieldInfo field = typeof(PipeReportBuilder).GetField("observations", BindingFlags.Instance | BindingFlags.NonPublic);
            field.SetValue(builder, new[] { "7", "25mm", "30", "12'", "top", "" }
                .Select(name => new PipeReportBuilder.ObservationItem { ItemName = name }).ToArray());
            var stats = (PipeReportBuilder.UnitStatistics)Call(builder, "AnalyseUnits");
            Assert.Equal("mm", stats.UnitSystem);
            Assert.Equal(new[] { 2, 1, 1, 1 }, new[] { stats.NumericCount, stats.FeetInchCount, stats.FeetCount, stats.TextCount });
            Assert.Equal(new[] { "7", "25mm", "30mm", "39.370mm", "\"top\"", "" },
                ((PipeReportBuilder.ObservationItem[])field.GetValue(builder)).Select(o => o.ItemName));
        }

        [Fact]
        public void SurveyPositionsAreReadInTheirUnitAndShownInFeetAndInches()
        {
            CodeSet();
            var process = new ReportProcess(new ManualResetEvent(false), new ManualResetEvent(false), null);

            Assert.Equal("3'6\"", Call(process, "FormatFeetInches", "3.5"));
            Assert.Equal("3'5\"", Call(process, "FormatFeetInches", "3.456"));
            Assert.Equal("12'0\"", Call(process, "FormatFeetInches", "12"));
            Assert.Equal(12.5, Call(process, "ParseFeet", "12.5ft"));
            Assert.Equal(3.2, Call(process, "ParseMetres", "3.20m"));
            object[] converted = { "10M", 0.0 };
            Assert.StartsWith("32.81", (string)typeof(ReportProcess).GetMethod("MetersToFeetText", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(process, converted));
            Assert.Equal(32.81, converted[1]);
            converted = new object[] { "100F", 0.0 };
            Assert.StartsWith("30.48", (string)typeof(ReportProcess).GetMethod("FeetToMetersText", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(process, converted));

            // A scan's observations are those within its extent, both ends included; an
            // observation with no position is left out.
            var observations = new[] { "0.5m", "1m", "", "5.0m", "7m" }
                .Select(p => new ReportProcess.ReportObservation { RDK_ObsPosition = p, RDK_ObsGrade = "" }).ToList();
            var kept = (List<ReportProcess.ReportObservation>)Call(process, "FilterObservations", "", observations, 0, 1.0, 5.0);
            Assert.Equal(new[] { "1m", "5.0m" }, kept.Select(o => o.RDK_ObsPosition));
        }
    }
}
