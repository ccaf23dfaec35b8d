using System;
using System.IO;
using System.Xml;
using MelvoLin.DataValidation;
using MelvoLin.FSMRegistry;
using MelvoLin.LanguageData;
using MelvoLin.WebServiceInterface;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    [Collection("Program")]
    public class SharedLibraryTests
    {
        static string DataFolder()
        {
            string folder = string.Empty;
            FSMRegistry.Instance.GetDataFolder(ref folder);
            return folder.Replace('\\', '/');
        }

        [Fact]
        public void RegistryFirstRunWritesDefaultsThenKeepsWhatIsSet()
        {
            Registry.CurrentUser.DeleteSubKeyTree("FSM", false);
            FSMRegistry.Instance.Create();
            Assert.Equal(Ui.MyDocuments + "/Bellelor/FSM", DataFolder());
            string email = null;
            Assert.True(FSMRegistry.Instance.GetSupportEmail(ref email));
            Assert.Equal("support@vendor.example", email);

            string folder = Ui.NewFolder();
            Assert.True(FSMRegistry.Instance.SetDataFolder(folder));
            Assert.True(FSMRegistry.Instance.SetUsername("someone@example.com"));
            FSMRegistry.Instance.Create();
            string user = null;
            FSMRegistry.Instance.GetUsername(ref user);
            Assert.Equal("someone@example.com", user);
            Assert.Equal(folder, DataFolder());
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"FSM\Data"))
            {
                Assert.Equal(folder, key.GetValue(""));
            }
        }

        [Fact]
        public void TranslationLookupAddsAMissingKeyAndRewritesEveryLanguageFile()
        {
            string data = Ui.NewFolder();
            FSMRegistry.Instance.SetDataFolder(data);
            string languages = Path.Combine(data, "Languages");
            Directory.CreateDirectory(Path.Combine(languages, "English"));
            Directory.CreateDirectory(Path.Combine(languages, "French"));
            File.WriteAllText(Path.Combine(languages, "Control.xml"), "<Fields><Current><![CDATA[French]]></Current></Fields>");
            File.WriteAllText(Path.Combine(languages, "English", "Language.xml"),
                "<Fields><Language><![CDATA[English]]></Language><Field name=\"Main.Title\"><Value><![CDATA[Title]]></Value></Field></Fields>");
            File.WriteAllText(Path.Combine(languages, "French", "Language.xml"),
                "<Fields><Language><![CDATA[French]]></Language><Field name=\"Main.Title\"><Value><![CDATA[Titre]]></Value></Field></Fields>");

            LanguageData.Instance.CreateDataTable("ALL", "ALL");
            Assert.Equal("Titre", LanguageData.Instance.GetTagFromName("Main.Title", "x"));
            Assert.Equal("Sign In", LanguageData.Instance.GetTagFromName("Main.SignIn", "Sign In"));

            foreach (string language in new[] { "English", "French" })
            {
                var doc = new XmlDocument();
                doc.Load(Path.Combine(languages, language, "Language.xml"));
                Assert.Equal("Sign In", doc.SelectSingleNode("/Fields/Field[@name='Main.SignIn']/Value").InnerText);
            }
            var control = new XmlDocument();
            control.Load(Path.Combine(languages, "Control.xml"));
            Assert.Equal("French", control.SelectSingleNode("/Fields/Current").InnerText);

            // Exported and imported again where the list separator is not a comma.
            string csv = Path.Combine(data, "Languages.csv");
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("fr-FR");
            try
            {
                LanguageData.Instance.WriteCSV(csv);
                LanguageData.Instance.ReadCSV(csv);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
            System.Data.DataTable table = LanguageData.Instance.DataTable;
            Assert.Equal(3, table.Columns.Count);
            Assert.Equal("Titre", table.Rows.Find("Main.Title")["French"]);
        }

        [Fact]
        public void ValidationRules()
        {
            Assert.True(DataValidation.IsUsernameValid("a.b@example.com"));
            Assert.False(DataValidation.IsUsernameValid("not an address"));
            Assert.True(DataValidation.IsPasswordValid("abc123"));
            Assert.False(DataValidation.IsPasswordValid("abc 123!"));
            Assert.True(DataValidation.IsIntValid("42"));
            Assert.False(DataValidation.IsIntValid("4x"));
            Assert.True(DataValidation.IsIntValid("B", new[] { "A", "B" }));
            Assert.False(DataValidation.IsIntValid("b", new[] { "A", "B" }));
            Assert.True(DataValidation.IsEnumValid(typeof(DayOfWeek), "Monday"));
            Assert.False(DataValidation.IsEnumValid(typeof(DayOfWeek), "9"));
        }

        [Fact]
        public void ExceptionLogAppendsToTheDataFolderLog()
        {
            string log = Path.Combine(DataFolder(), "FSMException.Log");
            long before = File.Exists(log) ? new FileInfo(log).Length : 0;
            MelvoLin.ExceptionLog.ExceptionLog.Instance.Write("first entry");
            MelvoLin.ExceptionLog.ExceptionLog.Instance.Write("Module.Step", new InvalidOperationException("second entry"));
            string text = File.ReadAllText(log);
            Assert.True(text.Length > before);
            Assert.Contains("first entry", text);
            Assert.Contains("second entry", text);
            Assert.True(text.IndexOf("first entry") < text.IndexOf("second entry"));
        }

        [Fact]
        public void WebServiceCallsFailAsAnUnreachableServerDoes()
        {
            string error = string.Empty;
            DateTime stamp = DateTime.Now;
            Assert.False(WebServiceInterface.Instance.Ping(ref stamp, ref error));
            Assert.Equal("Unable to communicate with FS Manager Web Service", error);

            error = string.Empty;
            bool exists = true;
            int result = WebServiceInterface.Instance.UserExists("someone@example.com", "abc123", ref exists, ref error);
            Assert.Equal(WebServiceInterface.WS_ERROR, result);
            Assert.False(exists);
            Assert.NotEqual(string.Empty, error);

            error = string.Empty;
            Assert.False(WebServiceInterface.Instance.TestInternetConnection(ref error));
            Assert.Contains("No connection with Internet", error);
        }

        [Fact]
        public void FeaturesStayOffWhenThePcIdentityCannotBeRead()
        {
            Ralbevan.CaldeRex.Instance.MyDocumentsFolder = Ui.NewFolder();
            Ralbevan.FeatureManager features = Ralbevan.FeatureManager.Instance;
            Assert.False(features.DiskSignature);
            features.Add("PITCHPROFILE");
            Assert.False(features.Enabled("PITCHPROFILE"));
            Assert.False(features.Enabled("PitchAndHeightProfile"));
        }
    }
}
