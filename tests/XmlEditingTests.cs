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
    public class XmlEditingTests
    {
        const string FormFile = @"<?xml version=""1.0""?>
<Survey>
    <RDFileSchema>
        <RDFileSchema>old</RDFileSchema>
    </RDFileSchema>
    <RDFormatInformation>
        <fitvxName Type=""Text"" Maxlen=""10"">Name</fitvxName>
        <fitvxCrew Type=""Text"" Maxlen=""5"">Crew</fitvxCrew>
        <Other Type=""Text"" Maxlen=""5"">Other</Other>
    </RDFormatInformation>
    <RDFormData>
        <fitvxName Type=""Text"" Maxlen=""10"">North</fitvxName>
        <fitvxCrew Type=""Text"" Maxlen=""5"">A</fitvxCrew>
        <Other Type=""Text"" Maxlen=""5"">keep</Other>
    </RDFormData>
</Survey>";

        const string ObservationFile = @"<?xml version=""1.0""?>
<Observations>
    <RDFormatInformation>
        <fitvxCode Type=""Text"" Maxlen=""5"">Code</fitvxCode>
        <fitvxNote Type=""Text"" Maxlen=""20"">Note</fitvxNote>
    </RDFormatInformation>
    <RDK_Video>
        <Observation><fitvxCode type=""Text"" maxlen=""5"">AB</fitvxCode><fitvxNote type=""Text"" maxlen=""20"">first</fitvxNote></Observation>
        <Observation><fitvxCode type=""Text"" maxlen=""5"">CD</fitvxCode><fitvxNote type=""Text"" maxlen=""20"">second</fitvxNote></Observation>
    </RDK_Video>
</Observations>";

        /// <summary>My Documents as the settings name it; a folder of the test's home.</summary>
        static readonly string Docs = Path.Combine(Ui.MyDocuments, "Documents");

        /// <summary>
        /// The settings the editors read, the defect-code parameter file Sewer copies, and a form
        /// file written into a new folder.
        /// </summary>
        static string Setup(string name, string content)
        {
            CaldeRex.Instance.MyDocumentsFolder = Docs;
            CaldeRex.Instance.CurrentLanguage = 0;
            Directory.CreateDirectory(Path.Combine(Docs, Application.ProductName));
            File.WriteAllText(Path.Combine(Docs, Application.ProductName, "s_SewersParamXML.xml"), "<root/>");
            // The template-file folder and the data schema file: the parts of their names that
            // are hidden strings read blank, so they stand beside My Documents.
            Directory.CreateDirectory(Docs + Application.ProductName);
            File.WriteAllText(Docs + Application.ProductName + "0", "<Root><schema><s>S1</s></schema></Root>");
            string file = Path.Combine(Ui.NewFolder(), name);
            File.WriteAllText(file, content);
            return file;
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
        /// Shows the dialog; once it appears, act runs on it (posted, so the message boxes it
        /// raises are answered meanwhile). Message boxes are answered with OK and their captions
        /// collected; a failure inside act hides the dialog and is thrown after.
        /// </summary>
        static DialogResult Show(Form dialog, Action act, List<string> captions = null)
        {
            return Show(dialog, act, f =>
            {
                if (!Ui.IsMessageBox(f))
                {
                    return false;
                }
                captions?.Add(f.Text);
                Ui.Press(f, DialogResult.OK);
                return true;
            });
        }

        /// <summary>The same, with answer handling every other form shown meanwhile.</summary>
        static DialogResult Show(Form dialog, Action act, Func<Form, bool> answer)
        {
            bool started = false;
            Exception error = null;
            DialogResult result = DialogResult.None;
            Ui.Answer(f =>
            {
                if (f != dialog)
                {
                    return answer(f);
                }
                // act starts once the dialog stands alone, after what its showing opened.
                if (started || Application.OpenForms.Cast<Form>().Any(o => o != dialog && o.Visible))
                {
                    return false;
                }
                started = true;
                dialog.BeginInvoke((Action)(() =>
                {
                    try { act(); }
                    catch (Exception e) { error = e; dialog.Hide(); }
                }));
                return true;
            }, () => result = dialog.ShowDialog());
            if (error != null)
            {
                throw new Exception("While the dialog was shown", error);
            }
            return result;
        }

        static List<XMLutilities.RDXMLElement> Data(string file)
        {
            var data = new List<XMLutilities.RDXMLElement>();
            new XMLutilities().GetFileDataInfo(file, ref data);
            return data;
        }

        [Fact]
        public void FormFileEditorSavesOnOkAndLeavesTheFileOnCancel()
        {
            string file = Setup("Survey.info", FormFile);
            var editor = new EditXML(file, "Survey", "Survey details", true);
            var grid = Field<DataGridView>(editor, "dataGrid");
            Assert.Equal(new[] { "Name=North", "Crew=A" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.HeaderCell.Value + "=" + r.Cells[0].Value));
            Assert.Equal("Survey details", editor.Text);

            Assert.Equal(DialogResult.Cancel, Show(editor, () =>
            {
                grid.Rows[0].Cells[0].Value = "South";
                Click(editor, "CancelButton");
            }));
            Assert.Equal(FormFile, File.ReadAllText(file));

            editor = new EditXML(file, "Survey", "Survey details", true);
            grid = Field<DataGridView>(editor, "dataGrid");
            Assert.Equal(DialogResult.OK, Show(editor, () =>
            {
                grid.Rows[0].Cells[0].Value = "South";
                grid.Rows[1].Cells[0].Value = "B";
                Click(editor, "OkButton");
            }));
            Assert.Equal(new[] { "fitvxName=South", "fitvxCrew=B", "Other=keep" }, Data(file).Select(e => e.Name + "=" + e.Value));
            var format = new List<XMLutilities.RDXMLElement>();
            new XMLutilities().GetFileFormatInfo(file, ref format);
            Assert.Equal(new[] { "Name", "Crew", "Other" }, format.Select(e => e.Value));
            Assert.Equal("S1", System.Xml.Linq.XDocument.Load(file).Root.Element("RDFileSchema").Value);
        }
        [Fact]
        public void ObservationEditorSavesTheEditedObservation()
        {
            string file = Setup("Observations.xml", ObservationFile);
            var editor = new EditXML(file, "Observation", "fitvxCode", "CD", 2, 1);
            var grid = Field<DataGridView>(editor, "dataGrid");
            Assert.Equal(DialogResult.OK, Show(editor, () =>
            {
                Assert.Equal(new[] { "Code=CD", "Note=second" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.HeaderCell.Value + "=" + r.Cells[0].Value));
                grid.Rows[1].Cells[0].Value = "changed";
                Click(editor, "OkButton");
            }));
            string saved = File.ReadAllText(file);
            Assert.Equal(new[] { "AB", "first", "CD", "changed" }, new[] { "AB", "first", "CD", "changed" }.Where(saved.Contains));
            Assert.DoesNotContain("second", saved);

            // A new observation: the editor shows a blank row after the file's observations.
            file = Setup("Observations.xml", ObservationFile);
            editor = new EditXML(file, "Observation", 2);
            grid = Field<DataGridView>(editor, "dataGrid");
            Assert.Equal(DialogResult.OK, Show(editor, () =>
            {
                Assert.Equal(new[] { "", "" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value));
                grid.Rows[0].Cells[0].Value = "EF";
                Click(editor, "OkButton");
            }));
            saved = File.ReadAllText(file);
            Assert.True(saved.IndexOf("CD") < saved.IndexOf("EF"));
        }

        [Fact]
        public void TemplateEditorReturnsTheEditedElementOnlyOnOk()
        {
            Setup("unused", "");
            var element = new CreateStructure.RDXMLTemplateElement { Name = "SVS_Town", Type = "Text", Maxlen = "20", Value = "Town", Description = "d" };
            var editor = new EditXML(element);
            var grid = Field<DataGridView>(editor, "dataGrid");
            Assert.Equal(new[] { "Town", "20", "d" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value));
            Assert.Equal(DialogResult.Cancel, Show(editor, () =>
            {
                grid.Rows[0].Cells[0].Value = "City";
                Click(editor, "CancelButton");
            }));
            Assert.False(editor.EditResult);
            Assert.Equal("Town", editor.TemplateData.Value);

            editor = new EditXML(element);
            grid = Field<DataGridView>(editor, "dataGrid");
            Assert.Equal(DialogResult.OK, Show(editor, () =>
            {
                grid.Rows[0].Cells[0].Value = "City";
                grid.Rows[1].Cells[0].Value = "30";
                grid.Rows[2].Cells[0].Value = null;
                Click(editor, "OkButton");
            }));
            Assert.True(editor.EditResult);
            var data = editor.TemplateData;
            Assert.Equal(new[] { "SVS_Town", "Text", "City", "30", "" }, new[] { data.Name, data.Type, data.Value, data.Maxlen, data.Description });
        }
        [Fact]
        public void AValueLongerThanItsFieldIsRefusedWhenTypedAndOnOk()
        {
            string file = Setup("Survey.info", FormFile);
            var editor = new EditXML(file, "Survey", "Survey details", true);
            var grid = Field<DataGridView>(editor, "dataGrid");
            var captions = new List<string>();
            Assert.Equal(DialogResult.OK, Show(editor, () =>
            {
                grid.Rows[1].Cells[0].Value = "ABCDEF";
                Assert.Equal(new[] { "Crew" }, captions);
                Assert.Equal(System.Drawing.Color.Red, grid.Rows[1].Cells[0].Style.BackColor);
                Click(editor, "OkButton");
                Assert.Equal(new[] { "Crew", "Crew" }, captions);
                Assert.True(editor.Visible);
                grid.Rows[1].Cells[0].Value = "ABCDE";
                Assert.Equal(System.Drawing.Color.White, grid.Rows[1].Cells[0].Style.BackColor);
                Click(editor, "OkButton");
            }, captions));
            Assert.Equal("ABCDE", Data(file)[1].Value);
        }

        [Fact]
        public void TemplateEditorTakesOnlyAPositiveWholeMaximumLengthAndAValue()
        {
            Setup("unused", "");
            var editor = new EditXML(new CreateStructure.RDXMLTemplateElement { Name = "X-Town", Type = "dx_type", Maxlen = "dx_maxlen" });
            var grid = Field<DataGridView>(editor, "dataGrid");
            var captions = new List<string>();
            Func<string, int> type = text =>
            {
                grid.CurrentCell = grid.Rows[1].Cells[0];
                grid.BeginEdit(true);
                grid.EditingControl.Text = text;
                grid.CurrentCell = grid.Rows[2].Cells[0];
                return grid.CurrentCell.RowIndex;
            };
            Assert.Equal(DialogResult.OK, Show(editor, () =>
            {
                Assert.Equal(1, type("0"));
                Assert.Equal(1, type("abc"));
                Assert.Equal(2, captions.Count);
                Assert.Equal(2, type("12"));
                Click(editor, "OkButton");
                Assert.Equal(3, captions.Count);
                Assert.True(editor.Visible);
                grid.Rows[0].Cells[0].Value = "Town";
                Click(editor, "OkButton");
            }, captions));
            Assert.Equal(new[] { "Town", "12" }, new[] { editor.TemplateData.Value, editor.TemplateData.Maxlen });
        }
        [Fact]
        public void StructureEditorReordersAndRemovesElementsAndSavesTheStructure()
        {
            Setup("unused", "");
            // The program folder, where the element icons stand.
            typeof(CaldeRex).GetField("startupPath", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, Path.GetDirectoryName(typeof(CaldeRex).Assembly.Location));
            string data = Path.Combine(Docs, "Ralbevan", Application.ProductName, "Templates", "0");
            // The language folder exists, so the constructor copies no sort settings into it.
            Directory.CreateDirectory(data);
            Directory.CreateDirectory(data + "Reports");
            File.WriteAllText(Path.Combine(data + "Reports", "CompanyWorkForm.xml.pml"), @"<Root>
    <dsXMLTemplate>
        <fitvxA Type=""Text"" Maxlen=""10"">Alpha</fitvxA>
        <fitvxB Type=""Text"" Maxlen=""10"">Beta</fitvxB>
        <fitvxC Type=""Text"" Maxlen=""10"">Gamma</fitvxC>
    </dsXMLTemplate>
</Root>");
            Directory.CreateDirectory(Path.Combine(Docs, Application.ProductName, "Schema"));
            File.WriteAllText(Path.Combine(Docs, Application.ProductName, "Schema", "DataSchema_0.XML"), "<Root><schema><s>S1</s></schema></Root>");
            CreateStructure editor = null;
            var edited = new List<object>();
            Func<Form, bool> answer = f =>
            {
                if (f is EditXML)
                {
                    edited.Add(Field<DataGridView>(f, "dataGrid").Rows[0].Cells[0].Value);
                    f.BeginInvoke((Action)(() => Click(f, "OkButton")));
                    return true;
                }
                if (!Ui.IsMessageBox(f))
                {
                    return false;
                }
                Ui.Press(f, Ui.All(f).OfType<Button>().Any(b => b.Text.Replace("&", "") == "Yes") ? DialogResult.Yes : DialogResult.OK);
                return true;
            };
            Ui.Answer(answer, () => editor = new CreateStructure());
            var levels = Field<ComboBox>(editor, "StructureComboBox");
            var tree = Field<TreeView>(editor, "structureTree");
            Show(editor, () =>
            {
                Assert.Equal(6, levels.Items.Count);
                for (int level = 0; level < 6; level++)
                {
                    levels.SelectedIndex = level;
                    Assert.True(Field<GroupBox>(editor, "OptionsGroupBox").Visible);
                    Assert.True(Field<Button>(editor, "RemoveButton").Enabled);
                }
                TreeNode company = tree.Nodes[0];
                Assert.Equal(new[] { "Alpha", "Beta", "Gamma" }, company.Nodes.Cast<TreeNode>().Select(n => n.Text));
                tree.SelectedNode = company.Nodes[2];
                Click(editor, "moveUpButton");
                tree.SelectedNode = company.Nodes[0];
                Click(editor, "removeNodeButton");
                Assert.Equal(new[] { "Gamma", "Beta" }, company.Nodes.Cast<TreeNode>().Select(n => n.Text));
                Click(editor, "createButton");
                Assert.False(editor.Visible);
            }, answer);
            var structure = System.Xml.Linq.XDocument.Load(Path.Combine(data, "XML file types.xml"));
            Assert.Equal(new[] { "fitvxC", "fitvxB" }, structure.Root.Element("MyFormat").Elements().Select(e => e.Name.LocalName));
            string[] exported = File.ReadAllLines(Docs + Path.DirectorySeparatorChar + Application.ProductName + "XMLtemplate.txt");
            var company = exported.Skip(1).TakeWhile(line => line.StartsWith("  ")).ToList();
            Assert.Equal("Company", exported[0]);
            Assert.Equal(new[] { "  fitvxC", "  fitvxB" }, company.Distinct());
            // The elements taken into the template are kept in the structure file.
            Assert.Contains("<fitvxC", File.ReadAllText(Path.Combine(data, "CreateTemp.xml")));

            // The elements taken in are the level's templates: choosing it lists them, and the
            // current row opens the template editor; the row deleted leaves the structure file.
            Assert.Equal(new object[] { "Gamma", "Beta" }, edited);
            edited.Clear();
            var grid = Field<DataGridView>(editor, "dataGrid");
            Show(editor, () =>
            {
                levels.SelectedIndex = 0;
                Assert.Equal(new[] { "fitvxC=Gamma", "fitvxB=Beta" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.HeaderCell.Value + "=" + r.Cells[0].Value));
                grid.CurrentCell = grid.Rows[1].Cells[0];
                Click(editor, "RemoveButton");
                Assert.Equal(new[] { "fitvxC" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.HeaderCell.Value));
                Click(editor, "cancelButton");
            }, answer);
            Assert.Equal(new object[] { "Gamma", "Beta", "Gamma" }, edited);
            Assert.DoesNotContain("<fitvxB", File.ReadAllText(Path.Combine(data, "CreateTemp.xml")));
            Assert.False(editor.Visible);
        }
        [Fact]
        public void CompareShowsBothFilesAndItsButtonsDecideTheImport()
        {
            string import = Setup("Client.info", FormFile);
            string destination = Setup("Client.info", FormFile.Replace(">North<", ">South<"));
            Assert.True(new XMLCompare(import, Setup("Client.info", FormFile)).ContentsIdentical);

            var compare = new XMLCompare(import, destination);
            Assert.False(compare.ContentsIdentical);
            var importGrid = Field<DataGridView>(compare, "importGrid");
            var destinationGrid = Field<DataGridView>(compare, "destinationGrid");
            Func<DataGridView, IEnumerable<string>> rows = grid => grid.Rows.Cast<DataGridViewRow>().Select(r => r.HeaderCell.Value + "=" + r.Cells[0].Value);
            Assert.Equal(new[] { "Name=North", "Crew=A", "Other=keep" }, rows(importGrid));
            Assert.Equal(new[] { "Name=South", "Crew=A", "Other=keep" }, rows(destinationGrid));
            Assert.Equal(System.Drawing.Color.Yellow, importGrid.Rows[0].Cells[0].Style.BackColor);
            Assert.Equal(DialogResult.OK, Show(compare, () => Click(compare, "okButton")));
            Assert.Equal(DialogResult.Cancel, Show(compare, () => Click(compare, "cancelButton")));
        }
    }
}
