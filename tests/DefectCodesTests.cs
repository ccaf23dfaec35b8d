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
            Assert.Equal("DE Deposits ??? percent", Pick(string.Empty, picker =>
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
            DialogResult result = DialogResult.None;
            Ui.Answer(form =>
            {
                if (Message(form, messages)) return true;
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
                        Assert.Equal("Crack longitudinal at ", Ui.All(form).OfType<TextBox>().OrderBy(b => b.Top).First().Text);
                        Later(form, () => Build(form, "Crack along the pipe at ", " o'clock"));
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

            Assert.Equal(DialogResult.OK, result);
            Assert.Equal(new[] { "Code 'jd' already exists. Please enter a different code.", "Please change all of the ? to the actual code for the fault." }, messages);
            var saved = new XmlDocument();
            saved.Load(Path.Combine(Settings.SewerTemplateFolder, "DefectCodes.xml"));
            Assert.Equal(new[]
            {
                "CC Crack circumferential ??? percent at ??? o'clock", "CL Crack along the pipe at ??? o'clock", "DE Deposits ??? percent",
                "JD Joint displaced", "MH Manhole", "XY Crack ??? percent at ??? o'clock"
            }, saved.SelectNodes("/PACP/Lateral/Component").Cast<XmlNode>().Select(c => c["Code"].InnerText + " " + c["Definition"].InnerText));
            XmlNode added = saved.SelectSingleNode("/PACP/Lateral/Component[Code='XY']");
            Assert.Equal("R:1,5|optid1?optid1,optid5?optid5", added["Rule1"].InnerText + "|" + added["Rule2"].InnerText);
        }
    }
}
