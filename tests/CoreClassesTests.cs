using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ralbevan;
using Support;
using Xunit;

namespace Tests
{
    [Collection("Program")]
    public class CoreClassesTests
    {
        static readonly CaldeRex Settings = CaldeRex.Instance;

        /// <summary>
        /// A documents folder made for the test, holding the settings folder with the given
        /// FlexiSettings.txt in it (under the test runner, the program folder is the runner's, so
        /// the file is put where InitialiseSettings keeps its copy).
        /// </summary>
        static string SettingsFolder(string flexiSettingsText)
        {
            Settings.MyDocumentsFolder = Ui.NewFolder();
            string folder = Path.Combine(Settings.MyDocumentsFolder, Application.ProductName);
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "FlexiSettings.txt"), flexiSettingsText);
            return folder;
        }

        [Fact]
        public void SettingsAreCreatedSavedAndReadBack()
        {
            string shipped = File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(CoreClassesTests).Assembly.Location), "FlexiSettings.txt"));
            string folder = SettingsFolder(shipped);

            Assert.False(new SettingsManager().InitialiseSettings());
            Assert.True(File.Exists(Path.Combine(folder, "FlexiSettings.xml")));
            Assert.Equal(1, Settings.Languages);
            Assert.Equal(0, Settings.CurrentLanguage);
            Assert.Equal(10, Settings.FontSize);

            Settings.TextPageFontLarge = false;
            Settings.FilterSetting = true;
            Settings.CurrentLanguage = 1;
            new SettingsManager().SaveSettings();
            Settings.TextPageFontLarge = true;
            Settings.FilterSetting = false;
            SettingsManager settings = new SettingsManager();
            Assert.True(settings.InitialiseSettings());
            Assert.False(Settings.TextPageFontLarge);
            Assert.True(Settings.FilterSetting);
            Assert.Equal(1, Settings.CurrentLanguage);

            // A single value: stored in the section ReadSetting looks in, added or replaced.
            Assert.Equal("none", settings.ReadSetting("Settings", "Language", "none"));
            settings.SaveSetting("Settings", "Language", "2");
            settings.SaveSetting("Settings", "Language", "3");
            Assert.Equal("3", new SettingsManager().ReadSetting("Settings", "Language", "none"));
            settings.SaveSetting("FlexiSettings", "FontSize", "14");
            settings.LoadSettings();
            Assert.Equal(14, Settings.FontSize);
        }

        [Fact]
        public void CompleteRowsAreTextsPerLanguageAndTheOthersSettings()
        {
            // A blank line and a row short of a language's column are passed over for that language.
            SettingsFolder("Key\tEnglish\tFrench\nTitle\tHello\tBonjour\n\nOk\tOK\nClose\tClose\tFermer\nFontSize\t12\t\n");
            SettingsManager settings = new SettingsManager();
            settings.InitialiseSettings();

            Assert.Equal(2, Settings.Languages);
            Assert.Equal("Bonjour", settings.ReadSetting("LanguageTag1", "Title", ""));
            Assert.Equal("OK", settings.ReadSetting("LanguageTag0", "Ok", ""));
            Assert.Equal("Fermer", settings.ReadSetting("LanguageTag1", "Close", ""));
            Assert.Equal("", settings.ReadSetting("LanguageTag1", "FontSize", ""));
            Assert.Equal(12, Settings.FontSize);
        }

        [Fact]
        public void RecordMessageAppendsToTheLog()
        {
            SettingsFolder("Key\tEnglish\n");
            SettingsManager settings = new SettingsManager();
            settings.RecordMessage("SetupFSM");
            settings.RecordMessage("languageUpdate");

            string[] log = File.ReadAllLines(Path.Combine(Settings.MyDocumentsFolder, Application.ProductName + ".txt"));
            Assert.Equal(new[] { "SetupFSM", "languageUpdate" }, log.Where(line => !line.StartsWith("----")));
        }

        [Fact]
        public void ExportWritesTheTextsOfTheLanguage()
        {
            string folder = SettingsFolder("Key\tEnglish\tFrench\nTitle\tHello\tBonjour\nOk\tOK\tD'accord\n");
            new SettingsManager().InitialiseSettings();

            new DataExporter().Export(folder, "defectivecodefrm", "1", "ContDefect");

            Assert.Equal(new[] { "ContDefect\t1", "Title\tBonjour", "Ok\tD'accord" }, File.ReadAllLines(Path.Combine(folder, "defectivecodefrm")));
        }

        [Fact]
        public void NumericChecks()
        {
            foreach (string number in new[] { "12", "-3", "1.5", "-0.25", "2e5" })
            {
                Assert.True(Settings.IsNumeric(number), number);
            }
            foreach (string text in new[] { "12a", "x", "1-2", " 12" })
            {
                Assert.False(Settings.IsNumeric(text), text);
            }
            Assert.True(Settings.IsNumericWithTrim(" 12 "));
            Assert.False(Settings.IsNumericWithTrim(" 1 2 "));
            Assert.True(Settings.IsAlphaNumeric("Ab12"));
            Assert.False(Settings.IsAlphaNumeric("Ab_12"));
            Assert.True(Settings.IsAlphaNumericUnderscore("Ab_1-2"));
            Assert.False(Settings.IsAlphaNumericUnderscore("Ab 12"));
        }

        [Fact]
        public void FileNumbersFollowTheHighestInTheFolder()
        {
            string folder = Ui.NewFolder();
            Assert.Equal("00000", Settings.GetNextFileNumberString(folder));
            Assert.Equal(folder + "\\pic-000.jpg", Settings.GetNextJPGNumberString(Path.Combine(folder, "pic.jpg")));

            foreach (string name in new[] { "00003.flexi", "00007.flexiRem", "notes.flexi", "pic-000.jpg", "pic-004.jpg", "pic-x.jpg" })
            {
                File.WriteAllText(Path.Combine(folder, name), "");
            }
            Assert.Equal("00008", Settings.GetNextFileNumberString(folder));
            Assert.Equal(folder + "\\pic-005.jpg", Settings.GetNextJPGNumberString(Path.Combine(folder, "pic.jpg")));
            // A name already numbered ("-" and three digits) is numbered again from its stem.
            Assert.Equal(folder + "\\pic-005.jpg", Settings.GetNextJPGNumberString(Path.Combine(folder, "pic-004.jpg")));

            // Past 999 surveys and 99 pictures, every digit counts.
            File.WriteAllText(Path.Combine(folder, "01000.flexi"), "");
            File.WriteAllText(Path.Combine(folder, "pic-100.jpg"), "");
            Assert.Equal("01001", Settings.GetNextFileNumberString(folder));
            Assert.Equal(folder + "\\pic-101.jpg", Settings.GetNextJPGNumberString(Path.Combine(folder, "pic.jpg")));
            Assert.Equal(folder + "\\pic-101.jpg", Settings.GetNextJPGNumberString(Path.Combine(folder, "pic-004.jpg")));
        }
    }
}
