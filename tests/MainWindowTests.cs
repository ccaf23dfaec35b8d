using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ralbevan;
using Support;
using Xunit;

namespace Tests
{
    [Collection("Program")]
    public class MainWindowTests
    {
        /// <summary>
        /// The job tree and the main window are built with all their controls, with no dialog on
        /// the way: SiteSelect on a documents folder where a first run has left the language's
        /// template folder and the report template (named as the program names them), SiteViewer
        /// on a site folder. The base folder SiteSelect is given is made for it.
        /// </summary>
        [Fact]
        public void SiteSelectAndSiteViewerAreCreated()
        {
            CaldeRex settings = CaldeRex.Instance;
            settings.MyDocumentsFolder = Ui.NewFolder();
            settings.CurrentLanguage = 0;
            settings.BaseFolder = Path.Combine(settings.MyDocumentsFolder, "Jobs");
            string product = settings.MyDocumentsFolder + EmbeddedStrings.ReadPackedString(27) + Application.ProductName;
            Directory.CreateDirectory(product + EmbeddedStrings.ReadPackedString(2504) + settings.CurrentLanguage);
            File.WriteAllText(product + EmbeddedStrings.ReadPackedString(2962) + EmbeddedStrings.ReadPackedString(31119), "<Root/>");
            var dialogs = new List<string>();
            SiteSelect select = null;
            SiteViewer viewer = null;
            Ui.Answer(f =>
            {
                dialogs.Add(f.GetType().Name + " " + f.Text);
                f.Close();
                return true;
            }, () =>
            {
                select = new SiteSelect();
                viewer = new SiteViewer(Ui.NewFolder(), new List<SiteViewer.SiteSurvey>());
            });
            Assert.Empty(dialogs);
            Assert.True(Directory.Exists(settings.BaseFolder));
            Assert.Single(Ui.All(select).OfType<TreeView>());
            Assert.Equal(4, Ui.All(viewer).OfType<DataGridView>().Count());
            // The job tree's close button rewrites the P330 sites file; a line of fewer than four
            // fields is copied as it is.
            string sites = Path.Combine(settings.MyDocumentsFolder, Application.ProductName);
            Directory.CreateDirectory(sites);
            File.WriteAllText(Path.Combine(sites, "P330Sites.ini"), "a\tb\tc\td\nx\ty\n");
            Call(select, "ConvertFileFormat", select, System.EventArgs.Empty);
            Assert.Equal(new[] { "a\t0b\t1c\t2d", "x\ty" }, File.ReadAllLines(Path.Combine(sites, "P330Sites.tmp")));
            select.Dispose();
            viewer.Dispose();
        }

        static SiteViewer NewViewer()
        {
            SiteViewer viewer = null;
            Ui.Answer(f =>
            {
                f.Close();
                return true;
            }, () => viewer = new SiteViewer(Ui.NewFolder(), new List<SiteViewer.SiteSurvey>()));
            // The settings that the viewer's start-up hands it.
            typeof(SiteViewer).GetField("caldeRex", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(viewer, CaldeRex.Instance);
            return viewer;
        }

        static object Call(object target, string name, params object[] args)
        {
            return target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
        }

        /// <summary>
        /// A survey file whose last line holds only blanks still loads its readings.
        /// </summary>
        [Fact]
        public void SurveyFileEndingInABlankLineLoads()
        {
            string file = Path.Combine(Ui.NewFolder(), "site.txt");
            File.WriteAllText(file, "m\t%\n0\t1\n1.5\t2\n \t \n");
            SiteViewer viewer = NewViewer();
            object[] args = { file, null };
            Assert.True((bool)Call(viewer, "LoadProfiles", args));
            Assert.Equal(2, ((List<Profile>)args[1]).Count);
            viewer.Dispose();
        }

        /// <summary>
        /// A reading with a photo but no video time (so no video) gets an empty VideoID in the
        /// profile XML, not the ID of the video before it.
        /// </summary>
        [Fact]
        public void ReadingWithoutVideoGetsNoVideoId()
        {
            string file = Path.Combine(Ui.NewFolder(), "site.xml");
            SiteViewer viewer = NewViewer();
            var points = new List<GraphParameter> { new GraphParameter(), new GraphParameter() };
            var rows = new List<Profile>
            {
                new Profile { Video = "survey.mpg", Photo = string.Empty, Timestamp = "1" },
                new Profile { Photo = "pipe.jpg" }
            };
            Call(viewer, "SaveGraphXml", points, rows, file);
            var document = new System.Xml.XmlDocument();
            document.Load(file);
            Assert.Equal(new[] { "1", "" }, document.SelectNodes("//ItemData/VideoID").Cast<System.Xml.XmlNode>().Select(n => n.InnerText));
            viewer.Dispose();
        }

        /// <summary>
        /// The program started with no file opens its main window, SiteViewer, whose start-up
        /// runs to the first-run branch (the blank store makes every start a first run): the
        /// Language dialog (its flag clicked), the splash, then the copy of the language's
        /// instruction file, whose packed names (27, 2504, 31466) are blank, throws out of the
        /// constructor; Main shows the error and logs it to fsmlog.txt.
        /// </summary>
        [Fact]
        public void StartWithoutFileRunsTheMainWindowStartUp()
        {
            var dialogs = new List<string>();
            string log = Path.Combine(Ui.MyDocuments, Application.ProductName, "fsmlog.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(log));
            File.Delete(log);
            // The files the program copies from beside its exe (here the test runner's folder).
            Directory.CreateDirectory(Path.Combine(Ui.MyDocuments, "Ralbevan", Application.ProductName, "Templates", "0"));
            FieldInfo startupPath = typeof(CaldeRex).GetField("startupPath", BindingFlags.Static | BindingFlags.NonPublic);
            CaldeRex settings = CaldeRex.Instance;
            object runnerPath = startupPath.GetValue(null);
            startupPath.SetValue(null, Path.GetDirectoryName(typeof(MainForm).Assembly.Location));
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(MainForm).Assembly.Location), "FlexiSettings.txt"), Path.Combine(Path.GetDirectoryName(log), "FlexiSettings.txt"), true);
            Ui.Answer(f =>
            {
                if (f is SplashScreen)
                {
                    return true;
                }
                dialogs.Add(f is Language ? "Language" : Ui.MessageText(f));
                if (f is Language)
                {
                    Ui.All(f).OfType<Button>().First().PerformClick();
                }
                else
                {
                    Ui.Press(f, DialogResult.OK);
                }
                return true;
            }, () => typeof(MainForm).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new string[0] }));
            startupPath.SetValue(null, runnerPath);
            Assert.Contains("Language", dialogs);
            Assert.Contains(dialogs, d => d.Contains("SiteViewer.CreateInstructionXml"));
            Assert.Contains("CreateInstructionXml", File.ReadAllText(log));
        }

        /// <summary>
        /// Started on a video file, the program opens the video editor on it, whose status bar
        /// shows the video's length (a 2-second video made by ffmpeg); closing it ends Main.
        /// </summary>
        [Fact]
        public void StartOnAFileOpensTheVideoEditor()
        {
            string video = Path.Combine(Ui.NewFolder(), "survey.mpg");
            System.Diagnostics.Process.Start("ffmpeg", "-v error -y -f lavfi -i testsrc=duration=2:size=320x240:rate=25 -c:v mpeg2video \"" + video + "\"").WaitForExit();
            string status = null;
            Ui.Answer(f =>
            {
                if (!(f is MainForm))
                {
                    return false;
                }
                status = string.Join(" ", Ui.All(f).OfType<StatusStrip>().Single().Items.Cast<ToolStripItem>().Select(i => i.Text));
                f.Close();
                return true;
            }, () => typeof(MainForm).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new[] { video } }));
            Assert.Contains("00:00:02.000", status);
        }

        /// <summary>
        /// Delete in the observation grid with no observation selected, confirmed: nothing is
        /// deleted and the key handler does not throw.
        /// </summary>
        [Fact]
        public void DeleteKeyWithNoObservationSelectedDoesNothing()
        {
            SiteViewer viewer = new SiteViewer(Ui.NewFolder(), new List<SiteViewer.SiteSurvey>());
            Ui.Answer(f =>
            {
                // The confirmation is a plain Form; a splash left by an earlier start is not.
                if (f.GetType() != typeof(Form))
                {
                    return false;
                }
                Ui.Press(f, DialogResult.OK);
                return true;
            }, () => Call(viewer, "HandlePreviewKeyDown", null, new PreviewKeyDownEventArgs(Keys.Delete)));
            viewer.Dispose();
        }

        /// <summary>
        /// Moving the current survey down twice takes the same survey from the first place to the
        /// third.
        /// </summary>
        [Fact]
        public void MovingASurveyDownTwiceMovesTheSameSurvey()
        {
            var surveys = new List<SiteViewer.SiteSurvey>();
            foreach (string name in new[] { "A", "B", "C" })
            {
                surveys.Add(new SiteViewer.SiteSurvey { Start = name, Path = name });
            }
            SiteViewer viewer = new SiteViewer(Ui.NewFolder(), surveys);
            var grid = (DataGridView)typeof(SiteViewer).GetField("surveyGrid", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(viewer);
            foreach (string name in new[] { "A", "B", "C" })
            {
                grid.Rows.Add(name, "", "", "", "", "", "0", false);
            }
            grid.CurrentCell = grid.Rows[0].Cells[0];
            var down = (ToolStripButton)typeof(SiteViewer).GetField("CopyButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(viewer);
            down.PerformClick();
            down.PerformClick();
            Assert.Equal(new[] { "B", "C", "A" }, grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[0].Value));
            viewer.Dispose();
        }
    }
}
