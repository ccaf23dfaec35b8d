using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ralbevan;
using Xunit;

namespace Tests
{
    [Collection("Program")]
    public class PicturesAndTextPagesTests
    {
        static object Field(object o, string name)
        {
            return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
        }

        static void Call(object o, string name, params object[] args)
        {
            o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, args);
        }

        /// <summary>Answers a file dialog by typing the path into its file name box and pressing
        /// Open or Save (after the handler returns, as that may ask more); false for other forms.</summary>
        static bool AnswerFile(Form f, string path)
        {
            if (f.Text != "Open" && f.Text != "Save As") return false;
            Ui.All(f).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
            Button button = Ui.All(f).OfType<Button>().First(b => b.Text == "Open" || b.Text == "Save");
            f.BeginInvoke((Action)button.PerformClick);
            return true;
        }

        static bool Press(Form f, DialogResult result)
        {
            Ui.Press(f, result);
            return true;
        }

        static Button Cell(TextPage page, int index)
        {
            return (Button)((IList)Field(page, "textGridManager"))[index];
        }

        static void Type(TextPage page, int cell, params char[] keys)
        {
            Cell(page, cell).PerformClick();
            foreach (char c in keys)
            {
                Call(page, "textModifier_PreviewKeyDown", Field(page, "textModifier"), new PreviewKeyDownEventArgs((Keys)char.ToUpper(c)));
                Call(page, "textModifier_KeyPress", Field(page, "textModifier"), new KeyPressEventArgs(c));
            }
        }

        [Fact]
        public void TextPageOpensEditsSavesUnderAnAllowedNameReadsBackAndStartsANewPage()
        {
            CaldeRex.Instance.MyDocumentsFolder = Ui.MyDocuments;
            CaldeRex.Instance.TextPageFontLarge = false;
            CaldeRex.Instance.TextPageFontModeNormal = false;
            string folder = Ui.NewFolder();
            string page = Path.Combine(folder, "english1.txt");
            File.WriteAllBytes(page, new byte[] { 65, 66, 3, 67, 10, 0xE2, 10, 10 });
            var form = new TextPage();
            form.Show();
            try
            {
                // The page is opened by the button the form labels Cancel (buttonLoad_Click).
                Button open = (Button)Field(form, "buttonCancel");
                Ui.Answer(f => AnswerFile(f, page), () => open.PerformClick());
                Assert.Equal(new[] { "A", "B", "", "C" }, Enumerable.Range(0, 4).Select(i => Cell(form, i).Text));
                Assert.Equal("\u00e2", Cell(form, 32).Text);

                Cell(form, 0).PerformClick();
                Call(form, "textModifier_PreviewKeyDown", Field(form, "textModifier"), new PreviewKeyDownEventArgs(Keys.Delete));
                Type(form, 33, 'Z', '\u00e9');

                string refused = null;
                int dialogs = 0;
                Ui.Answer(f =>
                {
                    if (Ui.IsMessageBox(f))
                    {
                        if (!Ui.MessageText(f).Contains("already exists")) refused = Ui.MessageText(f);
                        Ui.Press(f, DialogResult.OK);
                        return true;
                    }
                    return AnswerFile(f, Path.Combine(folder, dialogs == 0 ? "page.txt" : "English1.txt")) && ++dialogs > 0;
                }, () => ((Button)Field(form, "buttonOk")).PerformClick());
                Assert.Equal(2, dialogs);
                Assert.NotNull(refused);
                Assert.False(File.Exists(Path.Combine(folder, "page.txt")));
                byte[] saved = File.ReadAllBytes(page);
                Assert.Equal(new byte[] { 3, 66, 3, 67, 10, 0xE2, 90, 0xE9, 10 }, saved.Take(9));
                Assert.Equal(9 + 11, saved.Length);

                ((Button)Field(form, "buttonNew")).PerformClick();
                Assert.All(Enumerable.Range(0, 64), i => Assert.Equal("", Cell(form, i).Text));

                // A page that fits the small grid asks whether to show it in bold: OK keeps all
                Ui.Answer(f => AnswerFile(f, page) || f != form && f.Controls.OfType<Button>().Any() && Press(f, DialogResult.OK),
                    () => open.PerformClick());
                Assert.Equal(new[] { "", "B", "", "C" }, Enumerable.Range(0, 4).Select(i => Cell(form, i).Text));
                Assert.Equal(new[] { "\u00e2", "Z", "\u00e9" }, Enumerable.Range(32, 3).Select(i => Cell(form, i).Text));
            }
            finally
            {
                form.Dispose();
            }
        }

        [Fact]
        public void APageOpenedOverALongerOneSavesOnlyItsOwnText()
        {
            CaldeRex.Instance.MyDocumentsFolder = Ui.MyDocuments;
            CaldeRex.Instance.TextPageFontLarge = false;
            CaldeRex.Instance.TextPageFontModeNormal = false;
            string first = Path.Combine(Ui.NewFolder(), "english1.txt"), second = Path.Combine(Ui.NewFolder(), "english1.txt");
            string saved = Path.Combine(Ui.NewFolder(), "english1.txt");
            File.WriteAllBytes(first, new byte[] { 65, 66, 67, 68, 10 });
            File.WriteAllBytes(second, new byte[] { 88, 89, 10 });
            var form = new TextPage();
            form.Show();
            try
            {
                foreach (string page in new[] { first, second })
                {
                    Ui.Answer(f => AnswerFile(f, page) || f != form && f.Controls.OfType<Button>().Any() && Press(f, DialogResult.OK),
                        () => ((Button)Field(form, "buttonCancel")).PerformClick());
                }
                Ui.Answer(f => AnswerFile(f, saved), () => ((Button)Field(form, "buttonOk")).PerformClick());
                Assert.Equal(new byte[] { 88, 89, 10 }, File.ReadAllBytes(saved).Take(3));
            }
            finally
            {
                form.Dispose();
            }
        }

        [Fact]
        public void APageLongerAndWiderThanTheSmallGridOpensInTheLargeBoldGrid()
        {
            CaldeRex.Instance.MyDocumentsFolder = Ui.MyDocuments;
            CaldeRex.Instance.TextPageFontLarge = false;
            CaldeRex.Instance.TextPageFontModeNormal = false;
            string page = Path.Combine(Ui.NewFolder(), "german.txt");
            File.WriteAllBytes(page, Enumerable.Range(0, 15).SelectMany(i => Enumerable.Repeat((byte)'x', i == 14 ? 42 : 1).Concat(new byte[] { 10 })).ToArray());
            var form = new TextPage();
            form.Show();
            try
            {
                Ui.Answer(f => AnswerFile(f, page), () => ((Button)Field(form, "buttonCancel")).PerformClick());
                Assert.Equal(21 * 45, ((IList)Field(form, "textGridManager")).Count);
                Assert.Equal("x", Cell(form, 14 * 45 + 41).Text);
                Assert.True(CaldeRex.Instance.TextPageFontModeNormal);
            }
            finally
            {
                form.Dispose();
            }
        }

        /// <summary>The pictures the picture forms load ship beside the program under the names
        /// the code uses, and load from paths written with backslashes.</summary>
        [Fact]
        public void PictureFormsFindTheirIconsCursorsAndButtonImages()
        {
            string icons = Path.GetDirectoryName(typeof(PictEdit).Assembly.Location) + "\\Resources\\System Icons\\";
            foreach (string name in "Flower Box Star Triangle Line VLine HLine LDiag RDiag Arrow".Split())
            {
                Assert.NotNull(CaldeRex.Instance.GetIcon(icons + name + ".png"));
            }
            foreach (string name in "Flower Box Star Triangle Line VLine HLine Ldiag Rdiag Arrow".Split())
            {
                new Cursor(icons + name + ".cur").Dispose();
            }
            using (var stills = new DisplayStills(true))
            {
                Assert.NotNull(((Button)Field(stills, "cmdNext")).Image);
                Assert.NotNull(((Button)Field(stills, "cmdPrevious")).Image);
            }
        }
    }
}
