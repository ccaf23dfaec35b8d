using System;
using System.Drawing;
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

        static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        /// <summary>The common dialog (colour, folder) that a dialog form shows, or null.</summary>
        static CommonDialog Common(Form form)
        {
            FieldInfo owner = form.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic);
            return owner == null ? null : owner.GetValue(form) as CommonDialog;
        }

        /// <summary>Answers a folder dialog with the folder, a colour dialog with the colour.</summary>
        static bool Choose(Form form, string folder = null, Color colour = default(Color))
        {
            CommonDialog dialog = Common(form);
            if (dialog is FolderBrowserDialog && folder != null)
            {
                ((FolderBrowserDialog)dialog).SelectedPath = folder;
            }
            else if (dialog is ColorDialog)
            {
                ((ColorDialog)dialog).Color = colour;
            }
            else
            {
                return false;
            }
            Ui.Press(form, DialogResult.OK);
            return true;
        }

        /// <summary>Runs the steps on the dialog once it shows, after the timer tick returns.</summary>
        static bool Then(Form form, Action steps)
        {
            form.BeginInvoke(steps);
            return true;
        }

        [Fact]
        public void LanguagePickedIsSaved()
        {
            string product = NewSettings("Key\tEnglish\tFrench\nText\tSelect a language\tChoisir\n");
            Assert.Equal(2, Settings.Languages);
            Ui.Answer(f => f is Ralbevan.Language && Then(f, () =>
            {
                Ui.All(f).OfType<Button>().ElementAt(1).PerformClick();
            }), () => new Ralbevan.Language().ShowDialog());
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
            Ui.Answer(f => f is AboutForm && Then(f, () =>
            {
                shown = Field<Label>(f, "lblApplicationName").Text;
                Field<Button>(f, "btnOK").PerformClick();
            }), () => new AboutForm().ShowDialog());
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
            string projects = Path.Combine(product, "en0");
            Directory.CreateDirectory(projects);
            string[] names = { "app.connection", "sample.mdb", "sample.xsd", "ENTCPL32.dll", "ralbevan.exe.configxml", "exportImages.db" };
            foreach (string name in names)
            {
                File.WriteAllText(Path.Combine(projects, name), name);
            }
            string target = Ui.NewFolder();
            Ui.Answer(f => Choose(f, target) || f is ExportForm && Then(f, () =>
            {
                Field<CheckBox>(f, "checkBoxId").Checked = true;
                Field<CheckBox>(f, "checkBoxProject").Checked = true;
                Field<Button>(f, "btnCopy").PerformClick();
            }), () => new ExportForm().ShowDialog());
            Assert.Equal(File.ReadAllText(Path.Combine(Settings.SewerTemplateFolder, "Export set.xml")), File.ReadAllText(Path.Combine(target, "IDFile.txt")));
            Assert.All(names, name => Assert.Equal(name, File.ReadAllText(Path.Combine(target, name))));
            Assert.False(Directory.Exists(Path.Combine(product, "export")));
        }
    }
}
