using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ralbevan;
using Xunit;

namespace Tests
{
    [Collection("Program")]
    public class ImportTests
    {
        static string Setup()
        {
            CaldeRex.Instance.MyDocumentsFolder = Ui.MyDocuments;
            CaldeRex.Instance.CurrentLanguage = 0;
            Directory.CreateDirectory(Path.Combine(Ui.MyDocuments, Application.ProductName));
            // The technician file an import copies into a base folder that lacks one.
            File.WriteAllText(Path.Combine(Ui.MyDocuments, Application.ProductName, "TechnicianFlexi.ser"), "t");
            return Ui.NewFolder();
        }

        /// <summary>Loose P330 files and the chosen survey folder they go to.</summary>
        static string[] P330Files(string root, out string source, out string survey)
        {
            source = Directory.CreateDirectory(Path.Combine(root, "card")).FullName;
            survey = Directory.CreateDirectory(Path.Combine(root, "base", "Acme", "Leeds", "S1")).FullName;
            string[] names = { "a.jpg", "b.wav", "c.txt" };
            foreach (string name in names)
            {
                File.WriteAllText(Path.Combine(source, name), name);
            }
            return names;
        }

        [Fact]
        public void CopyP330FilesIntoTheChosenSurvey()
        {
            string source, survey;
            string[] names = P330Files(Setup(), out source, out survey);
            var copy = new P330ImportCopy(names.Take(2).ToList(), source, survey);
            Assert.Equal(DialogResult.OK, copy.ShowDialog());
            copy.Dispose();
            Assert.Equal(new[] { "a.jpg", "b.wav" }, Directory.GetFiles(survey).Select(Path.GetFileName).OrderBy(n => n));
            Assert.Equal(3, Directory.GetFiles(source).Length);
        }

        [Fact]
        public void MoveOfP330FilesStopsAtTheHiddenSeparator()
        {
            // MoveProcess joins folder and file with a hidden string, which reads blank: the first
            // copy fails, its message is shown, and the files stay where they are.
            string source, survey;
            string[] names = P330Files(Setup(), out source, out survey);
            var messages = new List<string>();
            var move = new P330ImportMove(names.ToList(), source, survey);
            DialogResult result = DialogResult.None;
            Ui.Answer(f =>
            {
                if (!Ui.IsMessageBox(f)) return false;
                messages.Add(Ui.MessageText(f));
                f.Invoke(new Action(() => Ui.Press(f, DialogResult.OK)));
                return true;
            }, () => result = move.ShowDialog());
            move.Dispose();
            Assert.Equal(DialogResult.OK, result);
            Assert.Single(messages);
            Assert.Contains(source + "a.jpg", messages[0]);
            Assert.Equal(3, Directory.GetFiles(source).Length);
            Assert.Empty(Directory.GetFiles(survey));
        }

        /// <summary>Client Acme, site Leeds and survey S1 whose info files all give the town.</summary>
        static string Job(string root, string town, string observations = "")
        {
            string survey = Path.Combine(root, "Acme", "Leeds", "S1");
            Directory.CreateDirectory(survey);
            Info(Path.Combine(root, "Acme", "Client.info"), "Acme", town);
            Info(Path.Combine(root, "Acme", "Leeds", "Site.info"), "Leeds", town);
            Info(Path.Combine(survey, "Survey.info"), "S1", town);
            File.WriteAllText(Path.Combine(survey, "1.DAT"), "1");
            // The survey's observations, which the merge reads beside its folder.
            File.WriteAllText(survey + ".obs", "<observations_file><observations_List>" + observations + "</observations_List></observations_file>");
            return survey;
        }

        static void Info(string file, string name, string town)
        {
            File.WriteAllText(file, string.Format(@"<?xml version=""1.0""?>
<Data>
    <RDFormatInformation>
        <fitvxName Type=""Text"" Maxlen=""40"">Name</fitvxName>
        <fitvxTown Type=""Text"" Maxlen=""40"">Town</fitvxTown>
    </RDFormatInformation>
    <RDFormData>
        <fitvxName Type=""Text"" Maxlen=""40"">{0}</fitvxName>
        <fitvxTown Type=""Text"" Maxlen=""40"">{1}</fitvxTown>
    </RDFormData>
</Data>", name, town));
        }

        static Button FormButton(Form form, string name)
        {
            return (Button)form.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Imports the job folder into the base folder as SiteSelect does: ImportForm starts the
        /// import on Load; each XMLCompare shown goes to compare, and Close is pressed once only
        /// Close is left. Returns the dialog.
        /// </summary>
        static ImportForm Import(string job, string baseFolder, Func<Form, bool> compare, Action<ImportForm> watch = null)
        {
            CaldeRex.Instance.BaseFolder = baseFolder;
            CaldeRex.Instance.ImportFolder = job;
            var import = new ImportForm(job, baseFolder, ImportProcess.ImportType.JOB, false);
            if (watch != null)
            {
                import.Load += (s, e) => watch(import);
            }
            Ui.Answer(f =>
            {
                if (f is XMLCompare) return compare(f);
                return f == import && CloseWhenDone(import);
            }, () => import.ShowDialog());
            return import;
        }

        /// <summary>Presses Close once the import thread has ended, as the list shows.</summary>
        static bool CloseWhenDone(ImportForm import)
        {
            var thread = (System.Threading.Thread)typeof(ImportForm).GetField("m_Thread", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(import);
            if (thread == null || thread.IsAlive || !FormButton(import, "Close_Button").Enabled) return false;
            FormButton(import, "Close_Button").PerformClick();
            return true;
        }

        static string Town(string file)
        {
            return new XMLutilities().Read(file, "RDFormData", "fitvxTown");
        }

        [Theory]
        [InlineData(DialogResult.OK, "York")]
        [InlineData(DialogResult.Cancel, "Leeds")]
        public void ImportAJobWhoseInfoFilesDiffer(DialogResult answer, string town)
        {
            string root = Setup();
            string baseFolder = Path.Combine(root, "base");
            string survey = Job(baseFolder, "Leeds");
            // A client subfolder that is no site leaves the client's sites to be merged.
            Directory.CreateDirectory(Path.Combine(baseFolder, "Acme", "Notes"));
            File.WriteAllText(Path.Combine(Job(Path.Combine(root, "job"), "York", "<observations><Position>5</Position></observations>"), "2.DAT"), "2");
            var compared = new List<string>();
            ImportForm import = Import(Path.Combine(root, "job"), baseFolder, f =>
            {
                compared.Add(f.Controls.Find("destinationFileLabel", true)[0].Text);
                f.BeginInvoke(new Action(() => FormButton(f, answer == DialogResult.OK ? "okButton" : "cancelButton").PerformClick()));
                return true;
            });
            Assert.True(import.Completed);
            Assert.Equal(new[] { "Client.info", "Site.info", "Survey.info" }, compared.Select(Path.GetFileName));
            Assert.Equal(town, Town(Path.Combine(baseFolder, "Acme", "Client.info")));
            Assert.Equal(town, Town(Path.Combine(baseFolder, "Acme", "Leeds", "Site.info")));
            Assert.Equal(town, Town(Path.Combine(survey, "Survey.info")));
            Assert.True(File.Exists(Path.Combine(survey, "2.DAT")));
            Assert.Contains("<Position>5</Position>", File.ReadAllText(survey + ".obs"));
            Assert.True(File.Exists(Path.Combine(baseFolder, "TechnicianFlexi.ser")));
            // From a removable drive SiteSelect then offers to delete the imported client folders.
            var delete = new ImportDelete(import.ClientList);
            Ui.Answer(f => f == delete && Click(f, "Delete"), () => delete.ShowDialog());
            Assert.False(Directory.Exists(Path.Combine(root, "job", "Acme")));
            import.Dispose();
        }

        [Fact]
        public void CompareCountsAnEntryOnlyTheDestinationHoldsAsADifference()
        {
            string root = Setup();
            string import = Path.Combine(root, "import.info"), destination = Path.Combine(root, "destination.info");
            Info(import, "Acme", "Leeds");
            Info(destination, "Acme", "Leeds");
            File.WriteAllText(destination, File.ReadAllText(destination).Replace("</RDFormData>",
                "<fitvxStreet Type=\"Text\" Maxlen=\"40\">High Street</fitvxStreet></RDFormData>"));
            var compare = new XMLCompare(import, destination);
            Assert.False(compare.ContentsIdentical);
            compare.Dispose();
        }

        static bool Click(Form form, string text)
        {
            form.BeginInvoke(new Action(() => Ui.All(form).OfType<Button>().First(b => b.Text == text).PerformClick()));
            return true;
        }

        [Fact]
        public void CopyADefaultSiteIntoAnotherSite()
        {
            // The default client's site is copied, survey by survey, into a site of another client
            // chosen in CopyDefault, through ImportForm's tree-node import.
            string baseFolder = Path.Combine(Setup(), "base");
            Job(baseFolder, "Leeds");
            Directory.Move(Path.Combine(baseFolder, "Acme"), Path.Combine(baseFolder, "Default"));
            string survey = Path.Combine(baseFolder, "Default", "Leeds", "S1");
            Job(baseFolder, "Leeds");
            Directory.Delete(Path.Combine(baseFolder, "Acme", "Leeds", "S1"), true);
            CaldeRex.Instance.BaseFolder = baseFolder;
            var site = new TreeNode("Leeds") { Tag = Path.GetDirectoryName(survey) };
            site.Nodes.Add(new TreeNode("S1") { Tag = survey });
            var copy = new CopyDefault(site);
            DialogResult result = DialogResult.None;
            Ui.Answer(f =>
            {
                if (f == copy)
                {
                    f.BeginInvoke(new Action(() =>
                    {
                        var combos = Ui.All(f).OfType<ComboBox>().ToList();
                        combos[0].SelectedItem = "Acme";
                        combos[1].SelectedItem = "Leeds";
                    }));
                    return Click(f, "Copy");
                }
                return f is ImportForm && CloseWhenDone((ImportForm)f);
            }, () => result = copy.ShowDialog());
            Assert.Equal(DialogResult.OK, result);
            Assert.True(copy.NewItems);
            string copied = Path.Combine(baseFolder, "Acme", "Leeds", "S1");
            Assert.True(File.Exists(Path.Combine(copied, "1.DAT")));
            // Each survey reported gets its site's and client's info files.
            Assert.True(File.Exists(Path.Combine(copied, "Site.info")));
            Assert.True(File.Exists(Path.Combine(copied, "Client.info")));
        }

        [Fact]
        public void CancelAJobImportPartWay()
        {
            // Cancel is pressed as the first survey is reported copied: the import stops before
            // the job's second client.
            string root = Setup();
            string baseFolder = Directory.CreateDirectory(Path.Combine(root, "base")).FullName;
            Job(Path.Combine(root, "job"), "York");
            Directory.Move(Path.Combine(root, "job", "Acme"), Path.Combine(root, "job", "Bolt"));
            Job(Path.Combine(root, "job"), "York");
            ImportForm import = Import(Path.Combine(root, "job"), baseFolder, null, form =>
            {
                var events = (ListBox)form.Controls.Find("Events_ListBox", true)[0];
                events.SelectedIndexChanged += (s, e) =>
                {
                    if (events.Text.StartsWith("Copied:") && FormButton(form, "Cancel_Button").Enabled)
                    {
                        form.BeginInvoke(new Action(() => FormButton(form, "Cancel_Button").PerformClick()));
                    }
                };
            });
            Assert.False(import.Completed);
            Assert.Single(Directory.GetDirectories(baseFolder));
            Assert.Contains("----------------- User Cancelled Import -----------------", ((ListBox)import.Controls.Find("Events_ListBox", true)[0]).Items.Cast<string>());
            import.Dispose();
        }
    }
}
