using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
    }
}
