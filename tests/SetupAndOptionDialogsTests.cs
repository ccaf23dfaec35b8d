using System;
using System.Collections.Generic;
using System.Diagnostics;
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
    public class SetupAndOptionDialogsTests
    {
        static readonly CaldeRex Settings = CaldeRex.Instance;
        static readonly string Bin = Path.GetDirectoryName(typeof(CaldeRex).Assembly.Location);

        const string FormFile = @"<?xml version=""1.0""?>
<Root>
    <RDFileSchema>
        <RDFileSchema>s</RDFileSchema>
    </RDFileSchema>
    <RDFormatInformation>
        <fitvxName Type=""Text"" Maxlen=""20"">{0}</fitvxName>
    </RDFormatInformation>
    <RDFormData>
        <fitvxName Type=""Text"" Maxlen=""20"">{1}</fitvxName>
    </RDFormData>
</Root>";

        /// <summary>
        /// A documents folder made for the test, with the settings made from the shipped
        /// FlexiSettings.txt (or the text given) as at the program's start; returns the product
        /// folder in it.
        /// </summary>
        static string NewSettings(string flexiSettingsText = null)
        {
            Settings.MyDocumentsFolder = Ui.NewFolder();
            Settings.CurrentLanguage = 0;
            string product = Path.Combine(Settings.MyDocumentsFolder, Application.ProductName);
            Directory.CreateDirectory(product);
            File.WriteAllText(Path.Combine(product, "FlexiSettings.txt"), flexiSettingsText ?? File.ReadAllText(Path.Combine(Bin, "FlexiSettings.txt")));
            new SettingsManager().InitialiseSettings();
            return product;
        }

        /// <summary>A code set named name for language 0, where Sewer lists and opens it.</summary>
        static void CodeSet(string product, string name)
        {
            Settings.SewerTemplateFolder = Ui.NewFolder();
            Directory.CreateDirectory(Path.Combine(product, "0"));
            File.Copy(Path.Combine(Bin, "s_SewersParamXML.xml"), Path.Combine(product, "s_SewersParamXML.xml"), true);
            string codeSet = "<schema><name>" + name + "</name><ID>7</ID><Lang>0</Lang><Edit>True</Edit><MaterialOps>"
                + "<x><Code>JD</Code><Definition>Joint displaced</Definition><Rule1>NA</Rule1><Rule2/></x></MaterialOps><MaterialOpts>"
                + "<one/><two/><three/><four/><five/><six/><seven/><eight/><nine/><ten/></MaterialOpts></schema>";
            File.WriteAllText(Path.Combine(product, "0", name + ".xml"), codeSet);
            File.WriteAllText(Path.Combine(Settings.SewerTemplateFolder, name + ".xml"), codeSet);
            Settings.DefectCodeTemplate = name;
        }

        /// <summary>
        /// The setup dialog's data: the code set "Set A" in use, listed with "Set B" in
        /// TemplateSet; the editors' template folder and data schema; the account manager's
        /// folder (HKCU\FSM\Program) is the programs' output folder.
        /// </summary>
        static string SetupData()
        {
            string product = NewSettings();
            CodeSet(product, "Set A");
            Directory.CreateDirectory(Path.Combine(product, "TemplateSet"));
            foreach (string name in new[] { "Set A", "Set B" })
            {
                File.WriteAllText(Path.Combine(product, "TemplateSet", name + ".ini"), "<schema><name>" + name + "</name><Lang>0</Lang></schema>");
            }
            // The hidden parts of these names read blank, so they stand beside the product folder.
            Directory.CreateDirectory(Settings.MyDocumentsFolder + Application.ProductName);
            File.WriteAllText(Settings.MyDocumentsFolder + Application.ProductName + "0", "<Root><schema><s>S1</s></schema></Root>");
            Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"FSM\Program").SetValue("", Bin);
            return product;
        }

        static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        static void Click(Form form, string button)
        {
            Field<Button>(form, button).PerformClick();
        }

        /// <summary>
        /// Answers a folder dialog with the folder; false, so that a dialog shown again (as a
        /// refused choice is) is answered again.
        /// </summary>
        static bool Choose(Form form, string folder)
        {
            FieldInfo owner = form.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic);
            var dialog = owner == null ? null : owner.GetValue(form) as FolderBrowserDialog;
            if (dialog != null)
            {
                dialog.SelectedPath = folder;
                Ui.Press(form, DialogResult.OK);
            }
            return false;
        }

        static bool Answer(Form form, ref string text)
        {
            if (!Ui.IsMessageBox(form))
            {
                return false;
            }
            text = Ui.MessageText(form);
            Ui.Press(form, DialogResult.OK);
            return true;
        }

        static Exception failure;

        static void Fail(Exception e)
        {
            failure = failure ?? e;
            foreach (Form open in Application.OpenForms.Cast<Form>().Reverse().ToList())
            {
                open.DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Runs the steps on the dialog once it shows, after the timer tick returns; a failure
        /// closes the dialogs and is thrown by Show.
        /// </summary>
        static bool Then(Form form, Action steps)
        {
            form.BeginInvoke((Action)(() =>
            {
                try
                {
                    steps();
                }
                catch (Exception e)
                {
                    Fail(e);
                }
            }));
            return true;
        }

        /// <summary>
        /// Shows the dialog from a window standing for the program's main window, its dialogs
        /// answered by the handler; then checks that the window has its input back.
        /// </summary>
        static void Show(Form dialog, Func<Form, bool> handler)
        {
            failure = null;
            var main = new Form();
            var watchdog = new System.Windows.Forms.Timer { Interval = 60000 };
            watchdog.Tick += (s, e) => Fail(new TimeoutException());
            watchdog.Start();
            Ui.Answer(f => handler(f) || f == main && Then(f, () =>
            {
                dialog.ShowDialog();
                Assert.True(main.Enabled);
                main.Close();
            }), () => main.ShowDialog());
            watchdog.Dispose();
            if (failure != null)
            {
                throw new Exception("While the dialog was shown", failure);
            }
        }

        static string Data(string file)
        {
            var data = new List<XMLutilities.RDXMLElement>();
            new XMLutilities().GetFileDataInfo(file, ref data);
            return string.Join("|", data.Select(e => e.Value));
        }

        [Fact]
        public void LanguagePickedIsSaved()
        {
            NewSettings("Key\tEnglish\tFrench\nText\tSelect a language\tChoisir\n");
            Assert.Equal(2, Settings.Languages);
            Show(new Ralbevan.Language(), f => f is Ralbevan.Language && Then(f, () => Ui.All(f).OfType<Button>().ElementAt(1).PerformClick()));
            Assert.Equal(1, Settings.CurrentLanguage);
            Settings.CurrentLanguage = 0;
            new SettingsManager().LoadSettings();
            Assert.Equal(1, Settings.CurrentLanguage);
        }

        [Fact]
        public void AboutShowsTheProductAndCloses()
        {
            NewSettings();
            string shown = null;
            Show(new AboutForm(), f => f is AboutForm && Then(f, () =>
            {
                shown = Field<Label>(f, "lblApplicationName").Text;
                Click(f, "btnOK");
            }));
            Assert.Equal(Application.ProductName, shown);
        }

        [Fact]
        public void SplashClosesItself()
        {
            NewSettings();
            SplashScreen.ShowSplashScreen();
            Thread splash = (Thread)typeof(SplashScreen).GetField("ms_oThread", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            Assert.True(splash.Join(15000));
        }

        [Fact]
        public void ExportCopiesLicenceAndProjectFilesToTheChosenFolder()
        {
            string product = NewSettings();
            CodeSet(product, "Export set");
            string projects = Directory.CreateDirectory(Path.Combine(product, "en0")).FullName, target = Ui.NewFolder();
            string[] names = { "app.connection", "sample.mdb", "sample.xsd", "ENTCPL32.dll", "ralbevan.exe.configxml", "exportImages.db" };
            foreach (string name in names)
            {
                File.WriteAllText(Path.Combine(projects, name), name);
            }
            Show(new ExportForm(), f => Choose(f, target) || f is ExportForm && Then(f, () =>
            {
                Field<CheckBox>(f, "checkBoxId").Checked = true;
                Field<CheckBox>(f, "checkBoxProject").Checked = true;
                Click(f, "btnCopy");
            }));
            Assert.Equal(File.ReadAllText(Path.Combine(Settings.SewerTemplateFolder, "Export set.xml")), File.ReadAllText(Path.Combine(target, "IDFile.txt")));
            Assert.All(names, name => Assert.Equal(name, File.ReadAllText(Path.Combine(target, name))));
            Assert.False(Directory.Exists(Path.Combine(product, "export")));
        }

        [Fact]
        public void SetupChangesTheBaseFolderRefusingOneInsideTheProductFolder()
        {
            string product = SetupData();
            string inside = Directory.CreateDirectory(Path.Combine(product, "Jobs")).FullName, chosen = Ui.NewFolder();
            string fired = null, refusal = null;
            Show(new SetupFSM(), f => Answer(f, ref refusal) || Choose(f, refusal == null ? inside : chosen) || f is SetupFSM && Then(f, () =>
            {
                ((SetupFSM)f).Event2.NewBaseFolder += (s, e) => fired = e.CurrValue;
                Click(f, "selectBaseFolder_BTN");
                Assert.Equal(chosen, Field<TextBox>(f, "selectedFolderDisp").Text);
                Click(f, "CompanyDetails_BTN");
            }));
            Assert.Contains(Application.ProductName, refusal);
            Assert.Equal(chosen, fired);
        }

        [Fact]
        public void SetupOpensTheCodeSetEditorAndSavesTheChosenCodeSet()
        {
            SetupData();
            string fired = null;
            bool editor = false;
            Show(new SetupFSM(), f => f is DefectCodesEdit && Then(f, () => { editor = true; Click(f, "cancelButton"); }) || f is SetupFSM && Then(f, () =>
            {
                ((SetupFSM)f).Event3.NewDefectCodeSet += (s, e) => fired = e.CurrValue;
                Field<TabControl>(f, "tabControl1").SelectTab("taskPage");
                Click(f, "editDefectCodeTemplate_BTN");
                ComboBox sets = Field<ComboBox>(f, "dftCodeTemplateCombo");
                Assert.Equal(new[] { "Set A", "Set B" }, sets.Items.Cast<string>().OrderBy(n => n));
                Assert.Equal("Set A", sets.Text);
                sets.SelectedItem = "Set B";
                Click(f, "CompanyDetails_BTN");
            }));
            Assert.True(editor);
            Assert.Equal("Set B", fired);
            Settings.DefectCodeTemplate = "";
            new SettingsManager().LoadSettings();
            Assert.Equal("Set B", Settings.DefectCodeTemplate);
        }

        [Fact]
        public void SetupEditsTheReportTemplateCopiedFromTheLanguageFolder()
        {
            string product = SetupData();
            Directory.CreateDirectory(Path.Combine(product, "L0"));
            Directory.CreateDirectory(Path.Combine(product, "Reports"));
            string shipped = Path.Combine(product, "L0", "RepTemplt.xml"), edited = Path.Combine(product, "Reports", "RepTemplt.xml");
            File.WriteAllText(shipped, string.Format(FormFile, "Title", "Survey report"));
            Show(new SetupFSM(), f => f is EditXML && Then(f, () =>
            {
                Field<DataGridView>(f, "dataGrid").Rows[0].Cells[0].Value = "Drain survey";
                Click(f, "OkButton");
            }) || f is SetupFSM && Then(f, () =>
            {
                Click(f, "editSewerTemplate_BTN");
                Click(f, "CompanyDetails_BTN");
            }));
            Assert.Equal("Drain survey", Data(edited));
            Assert.Equal("Survey report", Data(shipped));
        }

        [Fact]
        public void SetupStartsTheAccountManagerAndRereadsTheFeatures()
        {
            SetupData();
            Settings.PitchProfileEnabled = true;
            bool running = false;
            var closer = new Thread(() => running = CloseChild("inspect2D.exe"));
            Show(new SetupFSM(), f => f is SetupFSM && Then(f, () =>
            {
                closer.Start();
                Click(f, "createFeaturesBtn");
                Click(f, "CompanyDetails_BTN");
            }));
            Assert.True(running);
            Assert.False(Settings.PitchProfileEnabled);
        }

        /// <summary>
        /// Waits for the program this test process starts under the name given, lets it run for
        /// three seconds and then ends it (by its id), as its user closing it would; true when
        /// it was still running then.
        /// </summary>
        static bool CloseChild(string name)
        {
            string self = Process.GetCurrentProcess().Id.ToString();
            for (int wait = 0; wait < 300; wait++)
            {
                foreach (string proc in Directory.GetDirectories("/proc").Where(d => Path.GetFileName(d).All(char.IsDigit)))
                {
                    try
                    {
                        string[] stat = File.ReadAllText(proc + "/stat").Split(')')[1].Split(' ');
                        if (stat[2] == self && File.ReadAllText(proc + "/cmdline").Contains(name))
                        {
                            Thread.Sleep(3000);
                            Process child = Process.GetProcessById(int.Parse(Path.GetFileName(proc)));
                            bool running = !child.HasExited;
                            child.Kill();
                            return running;
                        }
                    }
                    catch (IOException)
                    {
                    }
                }
                Thread.Sleep(100);
            }
            return false;
        }

        [Fact]
        public void SetupOkPacksTheConfigurationIntoTheChosenFolder()
        {
            string product = SetupData();
            string language = Directory.CreateDirectory(Path.Combine(product, "L0")).FullName, target = Ui.NewFolder(), done = null;
            string[] names = { "LanguageText.txt", "CompanyData.txt", "ConstructDirs.cmd", "PNG.png", "DataDictionary.htm", "NoPipes.png" };
            foreach (string name in names)
            {
                File.WriteAllText(Path.Combine(language, name), name);
            }
            // Under the test runner the program folder is the runner's; csc.cmd is in the output folder.
            FieldInfo startup = typeof(CaldeRex).GetField("startupPath", BindingFlags.Static | BindingFlags.NonPublic);
            object runner = startup.GetValue(null);
            startup.SetValue(null, Bin);
            try
            {
                Show(new SetupFSM(), f => Answer(f, ref done) || Choose(f, target) || f is SetupFSM && Then(f, () =>
                {
                    Field<TabControl>(f, "tabControl1").SelectTab("helpPage");
                    Click(f, "ok");
                    Click(f, "CompanyDetails_BTN");
                }));
            }
            finally
            {
                startup.SetValue(null, runner);
            }
            Assert.Equal(target + @"\ConstructDirs.cmd", done);
            Assert.All(names, name => Assert.Equal(name, File.ReadAllText(Path.Combine(target, name))));
            Assert.Equal(File.ReadAllText(Path.Combine(Settings.SewerTemplateFolder, "Set A.xml")), File.ReadAllText(Path.Combine(target, "SewerTmplt.xml")));
            Assert.False(Directory.Exists(Path.Combine(product, "TemporarySewer")));
        }
    }
}
