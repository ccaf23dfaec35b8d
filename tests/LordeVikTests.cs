using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using LordeVik;
using LordeVik.DataGridView;
using MelvoLin.CommonData;
using MelvoLin.FSMRegistry;
using MelvoLin.LanguageData;
using Microsoft.Win32;
using Xunit;
using Connection = LordeVik.ConnectionManager.ConnectionManager;

namespace Tests
{
    /// <summary>The account and feature manager (inspect2D.exe): its main window and dialog.</summary>
    [Collection("Program")]
    public class LordeVikTests
    {
        public LordeVikTests()
        {
            // As the program's Main does.
            Ralbevan.CaldeRex.Instance.MyDocumentsFolder = Ui.MyDocuments;
        }

        /// <summary>
        /// A new data folder holding the Languages folder the program ships, with one text in each
        /// language (French "Bienvenue") and the current language set; returns the Languages folder.
        /// </summary>
        static string MakeLanguages(string current)
        {
            string data = Ui.NewFolder();
            FSMRegistry.Instance.SetDataFolder(data);
            string shipped = Path.Combine(Path.GetDirectoryName(typeof(MainForm).Assembly.Location), "Languages");
            string languages = Path.Combine(data, "Languages");
            foreach (string file in Directory.GetFiles(shipped, "*.xml", SearchOption.AllDirectories))
            {
                string copy = languages + file.Substring(shipped.Length);
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            File.WriteAllText(Path.Combine(languages, "Control.xml"), File.ReadAllText(Path.Combine(languages, "Control.xml")).Replace("English", current));
            foreach (string file in Directory.GetFiles(languages, "Language.xml", SearchOption.AllDirectories))
            {
                File.WriteAllText(file, File.ReadAllText(file).Replace("</Fields>", "<Field name=\"LordeVik.MainForm.WelcomeLabel.Text\"><Value><![CDATA["
                    + (file.Contains("French") ? "Bienvenue" : "Welcome") + "]]></Value></Field></Fields>"));
            }
            LanguageData.Instance.CreateDataTable("ALL", "ALL");
            return languages;
        }

        static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        static object Call(object owner, string name, params object[] args)
        {
            return owner.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(owner, args);
        }

        static void Until(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.True(done());
        }

        /// <summary>Runs the body, answering each message box with OK; returns their texts.</summary>
        static List<string> Messages(Action body, Func<Form, bool> other = null)
        {
            var texts = new List<string>();
            Ui.Answer(f =>
            {
                if (!Ui.IsMessageBox(f)) return other != null && other(f);
                texts.Add(Ui.MessageText(f));
                Ui.Press(f, DialogResult.OK);
                return true;
            }, body);
            return texts;
        }

        static string RegistryValue(string key)
        {
            using (RegistryKey k = Registry.CurrentUser.OpenSubKey(key))
            {
                return (string)k.GetValue("");
            }
        }

        static ToolStripMenuItem[] LanguageItems(MainForm form)
        {
            return Field<ToolStripDropDownButton>(form, "mLanguageToolStripDropDownButton").DropDownItems.Cast<ToolStripMenuItem>().ToArray();
        }

        [Fact]
        public void StartFillsTheLanguageMenuTranslatesAndShowsTheDiskSignatureLabel()
        {
            MakeLanguages("French");
            var form = new MainForm();
            try
            {
                List<string> warnings = Messages(() => { form.Show(); Application.DoEvents(); });
                Assert.Empty(warnings);
                Assert.Equal(new[] { "Dutch", "English", "French", "German", "Italian", "Polish", "Spanish" },
                    LanguageItems(form).Select(i => i.Text).OrderBy(t => t));
                Assert.Equal(new[] { "French" }, LanguageItems(form).Where(i => i.Checked).Select(i => i.Text));
                Assert.Equal("Bienvenue", Field<Label>(form, "mWelcomeLabel").Text);
                Assert.Equal("Status", Field<System.Windows.Forms.DataGridView>(form, "mFeatureDataGridView").Columns[3].HeaderText);
                Assert.Equal("User Manager V" + new Support.AppInfo().Version, form.Text);
                // Mono has no WMI, so the disk signature can't be read.
                Label diskError = Field<Label>(form, "mlblDiskError");
                Assert.True(diskError.Visible);
                Assert.Equal("Unable to read Disk Signature", diskError.Text);
            }
            finally
            {
                form.Dispose();
            }
        }

        [Fact]
        public void SignInAndOutEndOfflineAndBlankTheStoredPassword()
        {
            MakeLanguages("English");
            FSMRegistry.Instance.SetUsername("someone@example.com");
            var form = new MainForm();
            try
            {
                // Load sets up the threads and signs in only when the disk signature reads, which
                // under Mono it never does; this does what Load does then.
                Call(form, "InitializeInternetConnectionThread");
                Call(form, "InitializeWebServiceConnectionThread");
                Messages(() => { form.Show(); Application.DoEvents(); });
                var login = Field<ToolStripButton>(form, "mLoginToolStripButton");
                var stopped = Field<ManualResetEvent>(form, "mEventWebServiceConnectionThreadStopped");

                foreach (var before in new[] { Connection.WebServiceConnectionStatus.Offline, Connection.WebServiceConnectionStatus.Online })
                {
                    Registry.CurrentUser.CreateSubKey(@"FSM\User\Password").SetValue("", "stored");
                    Connection.Instance.MyWebServiceConnectionStatus = before;
                    Call(form, "mLoginToolStripButton_Click", form, EventArgs.Empty);
                    Until(() => stopped.WaitOne(0));
                    Assert.Equal(Connection.WebServiceConnectionStatus.Offline, Connection.Instance.MyWebServiceConnectionStatus);
                    Assert.Equal("Sign In", login.Text);
                    Assert.Equal("...", Field<Label>(form, "mRealNameValueLabel").Text);
                    Assert.Equal("", RegistryValue(@"FSM\User\Password"));
                }

                // The internet thread finds no connection (wininet's stand-in) and shuts the way in.
                Until(() => !Field<ToolStripLabel>(form, "mWebToolStripLabel").Enabled);
                Assert.Equal(Connection.InternetConnectionStatus.Offline, Connection.Instance.MyInternetConnectionStatus);
                Field<ManualResetEvent>(form, "mEventStopInternetConnectionThread").Set();
                Until(() => Field<ManualResetEvent>(form, "mEventInternetConnectionThreadStopped").WaitOne(0));
            }
            finally
            {
                Connection.Instance.MyWebServiceConnectionStatus = Connection.WebServiceConnectionStatus.Offline;
                form.Dispose();
            }
        }

        static void Fill(Form dialog, params string[] boxAndText)
        {
            for (int i = 0; i < boxAndText.Length; i += 2)
            {
                Field<TextBoxBase>(dialog, boxAndText[i]).Text = boxAndText[i + 1];
            }
        }

        [Fact]
        public void AccountDetailsSaveIsRefusedByTheServiceAndNothingIsKept()
        {
            MakeLanguages("English");
            FSMRegistry.Instance.SetUsername("");
            var form = new MainForm();
            try
            {
                Messages(() => { form.Show(); Application.DoEvents(); });
                string shownName = Field<Label>(form, "mRealNameValueLabel").Text;
                bool stayedOpen = false;
                List<string> messages = Messages(() => Field<ToolStripButton>(form, "mEditToolStripButton").PerformClick(), f =>
                {
                    if (!(f is LordeVik.UserDetailsForm.UserDetailsForm)) return false;
                    Fill(f, "mUsernameRichTextBox", "Someone@Example.com", "mPasswordTextBox", "abc123", "mConfirmPasswordTextBox", "abc123",
                        "mRealNameRichTextBox", "Ann Example", "mCompanyRichTextBox", "Example Ltd", "mAddressLine1RichTextBox", "1 High Street",
                        "mPostCodeRichTextBox", "AB1 2CD", "mCountyRichTextBox", "Kent", "mCountryRichTextBox", "UK");
                    f.BeginInvoke(new Action(() =>
                    {
                        Field<Button>(f, "mRegisterButton").PerformClick();
                        stayedOpen = f.Visible;
                        Field<Button>(f, "mExitButton").PerformClick();
                    }));
                    return true;
                });
                Assert.Equal(new[] { "Unable to communicate with FS Manager Web Service" }, messages);
                Assert.True(stayedOpen);
                Assert.Equal("", RegistryValue(@"FSM\User\Username"));
                Assert.Equal(shownName, Field<Label>(form, "mRealNameValueLabel").Text);
            }
            finally
            {
                form.Dispose();
            }
        }

        [Fact]
        public void AccountDetailsAreCheckedFieldByFieldInScreenOrder()
        {
            MakeLanguages("English");
            var dialog = new LordeVik.UserDetailsForm.UserDetailsForm();
            try
            {
                Messages(() => { dialog.Show(); Application.DoEvents(); });
                Fill(dialog, "mUsernameRichTextBox", "not an address", "mPasswordTextBox", "ab c", "mConfirmPasswordTextBox", "ab!");
                var steps = new[]
                {
                    new[] { "mUsernameRichTextBox", "someone@example.com", "Username Not Specified" },
                    new[] { "mPasswordTextBox", "abc123", "Password Not Specified" },
                    new[] { "mConfirmPasswordTextBox", "abc124", "Password Conformation Not Specified" },
                    new[] { "mConfirmPasswordTextBox", "abc123", "Password Confirmation Does Not Match" },
                    new[] { "mRealNameRichTextBox", "Ann Example", "Real Name Not Specifed" },
                    new[] { "mCompanyRichTextBox", "Example Ltd", "Company Not Specified" },
                    new[] { "mAddressLine1RichTextBox", "1 High Street", "Address Not Specifed" },
                    new[] { "mPostCodeRichTextBox", "AB1 2CD", "Post Code/Zip Code Not Specified" },
                    new[] { "mCountyRichTextBox", "Kent", "County Not Specified" },
                    new[] { "mCountryRichTextBox", "UK", "Country Not Specified" },
                };
                foreach (string[] step in steps)
                {
                    Assert.Equal(new[] { step[2] }, Messages(() => Field<Button>(dialog, "mRegisterButton").PerformClick()));
                    Fill(dialog, step[0], step[1]);
                }
                Assert.True(dialog.Visible);

                // Only letters, digits and backspace can be typed into the password boxes.
                foreach (string box in new[] { "mPasswordTextBox_KeyPress", "mConfirmPasswordTextBox_KeyPress" })
                {
                    foreach (char c in "a7\b!. ")
                    {
                        var e = new KeyPressEventArgs(c);
                        Call(dialog, box, dialog, e);
                        Assert.Equal(!char.IsLetterOrDigit(c) && c != '\b', e.Handled);
                    }
                }
            }
            finally
            {
                dialog.Dispose();
            }
        }

        [Fact]
        public void EnablingAFeatureIsRefusedByTheServiceAndSpendsNothing()
        {
            MakeLanguages("English");
            FSMRegistry.Instance.SetUsername("someone@example.com");
            var form = new MainForm();
            try
            {
                Messages(() => { form.Show(); Application.DoEvents(); });
                // The table is drawn from the user's record once signed in; the service never
                // gives one, so the record is made here.
                var user = new User();
                user.Feature.Add(new UserFeature { FeatureID = 7, Name = "PITCHPROFILE", Count = 2 });
                user.Feature.Add(new UserFeature { FeatureID = 8, Name = "Spent", Count = 0 });
                Call(form, "CreateFeatureTable", user);
                var grid = Field<System.Windows.Forms.DataGridView>(form, "mFeatureDataGridView");
                Assert.Equal(2, grid.Rows.Count);
                Assert.Equal(new object[] { "PITCHPROFILE", false, 2, "Click To Enable" }, grid.Rows[0].Cells.Cast<DataGridViewCell>().Select(c => c.Value));
                Assert.Equal(7, grid[0, 0].Tag);
                Assert.True(((DataGridViewDisableButtonCell)grid[3, 0]).Enabled);
                Assert.False(((DataGridViewDisableButtonCell)grid[3, 1]).Enabled);

                List<string> messages = Messages(() => typeof(System.Windows.Forms.DataGridView)
                    .GetMethod("OnCellContentClick", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(grid, new object[] { new DataGridViewCellEventArgs(3, 0) }));
                Assert.Empty(messages);
                Assert.Equal(2, grid[2, 0].Value);
                Assert.Equal(2, user.Feature[0].Count);
                Assert.False(Ralbevan.FeatureManager.Instance.Enabled("PITCHPROFILE"));
            }
            finally
            {
                form.Dispose();
            }
        }

        [Fact]
        public void SwitchingLanguageRewritesTheLanguageFilesAndTranslatesAgain()
        {
            string languages = MakeLanguages("French");
            var form = new MainForm();
            try
            {
                Messages(() => { form.Show(); Application.DoEvents(); });
                Assert.Equal("Bienvenue", Field<Label>(form, "mWelcomeLabel").Text);

                LanguageItems(form).Single(i => i.Text == "English").PerformClick();
                Assert.Equal("Welcome", Field<Label>(form, "mWelcomeLabel").Text);
                Assert.Equal(new[] { "English" }, LanguageItems(form).Where(i => i.Checked).Select(i => i.Text));
                var control = new XmlDocument();
                control.Load(Path.Combine(languages, "Control.xml"));
                Assert.Equal("English", control.SelectSingleNode("/Fields/Current").InnerText);
                foreach (string language in LanguageItems(form).Select(i => i.Text))
                {
                    var doc = new XmlDocument();
                    doc.Load(Path.Combine(languages, language, "Language.xml"));
                    Assert.Equal(language == "French" ? "Bienvenue" : "Welcome",
                        doc.SelectSingleNode("/Fields/Field[@name='LordeVik.MainForm.WelcomeLabel.Text']/Value").InnerText);
                    Assert.NotNull(doc.SelectSingleNode("/Fields/Field[@name='LordeVik.MainForm.mTitle']"));
                }
            }
            finally
            {
                form.Dispose();
            }
        }
    }
}
