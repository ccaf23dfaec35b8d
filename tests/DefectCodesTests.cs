using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Ralbevan;
using Xunit;
using static Ralbevan.XMLutilities;

namespace Tests
{
    [Collection("Program")]
    public class DefectCodesTests
    {
        static readonly CaldeRex Settings = CaldeRex.Instance;

        /// <summary>
        /// A documents folder made for the test, with the shipped parameter file and code set where
        /// the program keeps them: the product folder, its language folder and the template folder.
        /// </summary>
        static void InstallCodeSet()
        {
            Settings.MyDocumentsFolder = Ui.NewFolder();
            Settings.CurrentLanguage = 0;
            string product = Path.Combine(Settings.MyDocumentsFolder, Application.ProductName);
            Settings.SewerTemplateFolder = Path.Combine(product, "Templates");
            Directory.CreateDirectory(Path.Combine(product, "0"));
            Directory.CreateDirectory(Settings.SewerTemplateFolder);
            string exe = Path.GetDirectoryName(typeof(Sewer).Assembly.Location);
            File.Copy(Path.Combine(exe, "s_SewersParamXML.xml"), Path.Combine(product, "s_SewersParamXML.xml"));
            foreach (string folder in new[] { Path.Combine(product, "0"), Settings.SewerTemplateFolder })
            {
                File.Copy(Path.Combine(exe, "CodeSets", "Standard.0.xml"), Path.Combine(folder, "Standard.0.xml"));
            }
            Settings.DefectCodeTemplate = "Standard";
        }

        static T Get<T>(object owner, string field)
        {
            return (T)owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        /// <summary>Runs the steps once the form's modal loop is running, as a user's clicks.</summary>
        static void Later(Control form, Action steps)
        {
            form.BeginInvoke(steps);
        }

        /// <summary>Answers a message box with OK and keeps its text.</summary>
        static bool Message(Form form, List<string> messages, DialogResult answer = DialogResult.OK)
        {
            if (!Ui.IsMessageBox(form)) return false;
            messages.Add(Ui.MessageText(form));
            Later(form, () => Ui.Press(form, answer));
            return true;
        }

        /// <summary>Types into the code builder's boxes, top to bottom, and presses OK.</summary>
        static void Build(Form builder, params string[] texts)
        {
            List<TextBox> boxes = Ui.All(builder).OfType<TextBox>().OrderBy(b => b.Top).ToList();
            Assert.Equal(texts.Length, boxes.Count);
            for (int i = 0; i < texts.Length; i++)
            {
                boxes[i].Text = texts[i];
            }
            builder.Refresh();
            Get<Button>(builder, "OKButton").PerformClick();
        }

        static string Pick(string selected, Action<DefectCodesXML> choose)
        {
            var messages = new List<string>();
            DialogResult result = DialogResult.None;
            Settings.DefectCode = null;
            Ui.Answer(form =>
            {
                if (Message(form, messages)) return true;
                var picker = form as DefectCodesXML;
                if (picker == null) return false;
                Later(picker, () => choose(picker));
                return true;
            }, () => result = new DefectCodesXML(true, selected, "Standard").ShowDialog());
            Assert.Empty(messages);
            Assert.Equal(DialogResult.OK, result);
            return Settings.DefectCode + " " + Settings.DefectCodeDescription;
        }

        [Fact]
        public void PickerReturnsTheCodeFoundByPrefixOrDoubleClicked()
        {
            InstallCodeSet();

            Assert.Equal("JD Joint displaced", Pick(string.Empty, picker =>
            {
                Get<TextBox>(picker, "txtCode").Text = "j";
                Get<Button>(picker, "OK").PerformClick();
            }));
            // The code the caller holds is chosen when the picker opens, the last one too.
            Assert.Equal("RF Roots fine", Pick("rf", picker => Get<Button>(picker, "OK").PerformClick()));
            Assert.Equal("DE Deposits XXX percent", Pick(string.Empty, picker =>
            {
                DataGridView grid = Get<DataGridView>(picker, "DefectCodesGrid");
                typeof(DataGridView).GetMethod("OnCellMouseDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid,
                    new object[] { new DataGridViewCellMouseEventArgs(0, 2, 5, 5, new MouseEventArgs(MouseButtons.Left, 2, 5, 5, 0)) });
            }));
        }

        [Fact]
        public void CodesAreAddedFromATemplateEditedDeletedAndSaved()
        {
            InstallCodeSet();
            var messages = new List<string>();
            var names = new Queue<string>(new[] { "jd", "XY" });
            int builders = 0;
            var dialogs = new List<Form>();
            DialogResult result = DialogResult.None;
            Ui.Answer(form =>
            {
                if (Message(form, messages)) return true;
                dialogs.Add(form);
                if (form is DefectCodesXML)
                {
                    Later(form, () =>
                    {
                        Get<Button>(form, "add").PerformClick();
                        Get<TextBox>(form, "txtCode").Text = "CL";
                        Get<Button>(form, "btnBrowse").PerformClick();
                        Get<TextBox>(form, "txtCode").Text = "RF";
                        Get<Button>(form, "edit").PerformClick();
                        Get<TextBox>(form, "txtCode").Text = "CC";
                        Get<Button>(form, "OK").PerformClick();
                    });
                }
                else if (form is SewerCodesTemplate)
                {
                    Ui.All(form).OfType<ListBox>().Single().SelectedIndex = 2;
                    Later(form, () => Ui.Press(form, DialogResult.OK));
                }
                else if (form is CodeBuilder)
                {
                    if (++builders == 1)
                    {
                        Later(form, () =>
                        {
                            // A placeholder left in a box is refused.
                            Build(form, "???", "", "");
                            Build(form, "Crack ", " percent at ", " o'clock");
                        });
                    }
                    else
                    {
                        Assert.Equal("Crack longitudinal at XXX o'clock", Ui.All(form).OfType<TextBox>().Single().Text);
                        Later(form, () => Build(form, "Crack along the pipe at XXX o'clock"));
                    }
                }
                else
                {
                    // The new code's name, asked again while it is taken.
                    EventHandler name = (s, e) =>
                    {
                        if (!form.Visible) return;
                        Later(form, () =>
                        {
                            Ui.All(form).OfType<TextBox>().Single().Text = names.Dequeue();
                            Ui.Press(form, DialogResult.OK);
                        });
                    };
                    form.VisibleChanged += name;
                    name(form, EventArgs.Empty);
                }
                return true;
            }, () => result = new DefectCodesXML().ShowDialog());
            // The dialogs the editor leaves undisposed go now, before their owner (Mono's finalizer
            // of an owned form lays its owner out again).
            dialogs.Reverse();
            dialogs.ForEach(dialog => dialog.Dispose());

            Assert.Equal(DialogResult.OK, result);
            Assert.Equal(new[] { "Code 'jd' already exists. Please enter a different code.", "Please change all of the ? to the actual code for the fault." }, messages);
            var saved = new XmlDocument();
            saved.Load(Path.Combine(Settings.SewerTemplateFolder, "DefectCodes.xml"));
            Assert.Equal(new[]
            {
                "CC Crack circumferential XXX percent at XXX o'clock", "CL Crack along the pipe at XXX o'clock", "DE Deposits XXX percent",
                "JD Joint displaced", "MH Manhole", "XY Crack ??? percent at ??? o'clock"
            }, saved.SelectNodes("/PACP/Lateral/Component").Cast<XmlNode>().Select(c => c["Code"].InnerText + " " + c["Definition"].InnerText));
            XmlNode added = saved.SelectSingleNode("/PACP/Lateral/Component[Code='XY']");
            Assert.Equal("R:1,5|optid1?optid1,optid5?optid5", added["Rule1"].InnerText + "|" + added["Rule2"].InnerText);
        }
        [Fact]
        public void ListEntriesMustHaveANewCodeOfLettersAndDigits()
        {
            Assert.Equal(new[] { "Code 'CO' already exists. Please enter a different code.", "Invalid Code Value: 'C I'" }, AddMaterialCodes(2, "co", "c i", "ci"));
            Assert.Equal(new[] { "CO Concrete", "VC Vitrified clay", "CI Cast iron" }, SavedMaterials());
        }
        [Fact]
        public void ACodeTypedAgainAfterAnEmptyOrTakenOneIsCheckedAsTheFirst()
        {
            Assert.Equal(new[] { "Code 'CO' already exists. Please enter a different code.", "Code 'VC' already exists. Please enter a different code." }, AddMaterialCodes(1, "", "co", "vc", "ci"));
            Assert.Equal(new[] { "CO Concrete", "VC Vitrified clay", "CI Cast iron" }, SavedMaterials());
        }

        /// <summary>
        /// Presses Add on the material list the given number of times, types the codes one by one
        /// (each as "Cast iron") into each code box shown, then OK; returns the messages shown.
        /// </summary>
        static List<string> AddMaterialCodes(int adds, params string[] codes)
        {
            InstallCodeSet();
            var messages = new List<string>();
            var entries = new Queue<string>(codes);
            var dialogs = new List<Form>();
            Ui.Answer(form =>
            {
                if (Message(form, messages)) return true;
                dialogs.Add(form);
                if (form is DefectCodesXML)
                {
                    Later(form, () =>
                    {
                        Get<RadioButton>(form, "BD").Checked = true;
                        for (int i = 0; i < adds; i++)
                        {
                            Get<Button>(form, "add").PerformClick();
                        }
                        Get<Button>(form, "OK").PerformClick();
                    });
                    return true;
                }
                EventHandler enter = (s, e) =>
                {
                    if (!form.Visible) return;
                    Later(form, () =>
                    {
                        List<TextBox> boxes = Ui.All(form).OfType<TextBox>().OrderBy(b => b.Top).ToList();
                        boxes[0].Text = entries.Dequeue();
                        boxes[1].Text = "Cast iron";
                        Ui.Press(form, DialogResult.OK);
                    });
                };
                form.VisibleChanged += enter;
                enter(form, EventArgs.Empty);
                return true;
            }, () => new DefectCodesXML().ShowDialog());
            dialogs.Reverse();
            dialogs.ForEach(dialog => dialog.Dispose());
            return messages;
        }

        static IEnumerable<string> SavedMaterials()
        {
            var saved = new XmlDocument();
            saved.Load(Path.Combine(Settings.SewerTemplateFolder, "DefectCodes.xml"));
            return saved.SelectNodes("/PACP/Material/Component").Cast<XmlNode>().Select(c => c["Code"].InnerText + " " + c["Definition"].InnerText);
        }

        /// <summary>
        /// A survey folder as the observation dialog reads it: the code lists (code.xml), the form
        /// of the observation (customsewerform.xml) and the survey's header (Data\WinPACPTMP.RDK).
        /// </summary>
        static string SurveyFolder()
        {
            string survey = Ui.NewFolder();
            Directory.CreateDirectory(Path.Combine(survey, "Data"));
            File.WriteAllText(Path.Combine(survey, "code.xml"), "<code><ServiceCodes><ServiceCode><binary/></ServiceCode></ServiceCodes></code>");
            File.WriteAllText(Path.Combine(survey, "customsewerform.xml"), "<Bazaarvoice><SewerDefect/></Bazaarvoice>");
            File.WriteAllText(Path.Combine(survey, "Data", "WinPACPTMP.RDK"), "<RDK><Info><drainName>Main Street</drainName></Info></RDK>");
            return survey;
        }

        [Fact]
        public void ObservationDialogRefusesAWrongValueAndCancelsWithNoResult()
        {
            InstallCodeSet();
            string survey = SurveyFolder();
            string picked = Pick(string.Empty, picker =>
            {
                Get<TextBox>(picker, "txtCode").Text = "MH";
                Get<Button>(picker, "OK").PerformClick();
            });
            Assert.Equal("MH Manhole", picked);
            var messages = new List<string>();
            string kept = null;
            var dialog = new SewerParameterInput(Settings.DefectCode, Settings.DefectCodeDescription, survey, new RDXMLElement[0, 0], "Standard");
            DialogResult result = DialogResult.None;
            Ui.Answer(form =>
            {
                if (Message(form, messages)) return true;
                if (form != dialog) return false;
                Later(form, () =>
                {
                    Get<TextBox>(form, "codeTextBox").Text = "abc";
                    Get<Button>(form, "applyButton").PerformClick();
                    kept = form.Visible + " " + Get<TextBox>(form, "codeTextBox").Text;
                    Get<Button>(form, "cancelButton").PerformClick();
                });
                return true;
            }, () => result = dialog.ShowDialog());

            Assert.Single(messages);
            Assert.EndsWith("abc", messages[0]);
            Assert.Equal("True abc", kept);
            Assert.Equal(DialogResult.Cancel, result);
            Assert.Empty(dialog.ObservationResult);
            Assert.Equal(3, Directory.GetFileSystemEntries(survey).Length);
        }

        [Fact]
        public void ContinuousDefectProposesTheNextKCodeAndTheOpenNCodes()
        {
            var format = new List<RDXMLElement> { new RDXMLElement { Name = "Code" }, new RDXMLElement { Name = "El1" } };
            string[] positions = { "K0001", "K0002", "N0001", "", "K0004" };
            var grid = new RDXMLElement[positions.Length, 2];
            for (int i = 0; i < positions.Length; i++)
            {
                grid[i, 0] = new RDXMLElement { Name = "Code", Value = "CL" };
                grid[i, 1] = new RDXMLElement { Name = "El1", Value = positions[i] };
            }
            var dialog = new ContDefect(ref grid, format, string.Empty);
            string proposed = null, open = null;
            DialogResult result = DialogResult.None;
            Ui.Answer(form =>
            {
                if (form != dialog) return false;
                Later(form, () =>
                {
                    Get<Button>(form, "btnOk").PerformClick();
                    proposed = dialog.ContCode;
                    Get<Button>(form, "btnKISelection").PerformClick();
                    ComboBox list = Get<ComboBox>(form, "cbxKISelector");
                    open = string.Join(",", list.Items.Cast<string>());
                    list.SelectedIndex = 1;
                    Get<Button>(form, "btnReset").PerformClick();
                });
                return true;
            }, () => result = dialog.ShowDialog());

            // K0003 is the first free position; K0002 and K0004 have no N code yet.
            Assert.Equal("K0003", proposed);
            Assert.Equal("N0002,N0004", open);
            Assert.Equal(DialogResult.OK, result);
            Assert.Equal("N0004", dialog.ContCode);
        }

        [Fact]
        public void CodesLoadedFromTextKeepTheRulesOfKnownCodesWhoseFieldsAreQuoted()
        {
            Settings.MyDocumentsFolder = Ui.NewFolder();
            Settings.CurrentLanguage = 0;
            Settings.SewerTemplateFolder = Ui.NewFolder();
            var catalog = new Support.DefectCodeCatalog();
            // The text file's codes are matched by definition against the code set the program
            // names "INIfile"; a known code keeps its rules.
            string product = Path.Combine(Settings.MyDocumentsFolder, Application.ProductName);
            Directory.CreateDirectory(Path.Combine(product, "0"));
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(Sewer).Assembly.Location), "s_SewersParamXML.xml"), Path.Combine(product, "s_SewersParamXML.xml"));
            string codeSet = "<schema><name>INIfile</name><ID>7</ID><Lang>0</Lang><Edit>True</Edit><MaterialOps>"
                + "<x><Code>CL</Code><Definition>Crack</Definition><Rule1>NA</Rule1><Rule2/></x></MaterialOps><MaterialOpts>"
                + "<one/><two/><three/><four/><five/><six/><seven/><eight/><nine/><ten/></MaterialOpts></schema>";
            File.WriteAllText(Path.Combine(product, "0", "INIfile.xml"), codeSet);
            File.WriteAllText(Path.Combine(Settings.SewerTemplateFolder, "INIfile.xml"), codeSet);
            string folder = Ui.NewFolder();
            File.WriteAllText(Path.Combine(folder, "PAC_CODING_MANAGER_PX2.txt"), "\"CC\"\t\"Crack\"\n");

            var messages = new List<string>();
            bool loaded = false;
            Ui.Answer(form => Message(form, messages), () => loaded = catalog.LoadCodesFromText(folder));
            Assert.Empty(messages);
            Assert.True(loaded);
            Assert.Equal(new[] { "CC Crack NA" }, catalog.Codes.Select(c => c.Code + " " + c.Definition + " " + c.Rule1));
        }
    }
}
