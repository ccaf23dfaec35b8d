using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    [Collection("Program")]
    public class RemoveTests
    {
        static readonly string Root = Path.Combine(Ui.MyDocuments, "RalbeVan Manager");

        static void RunRemove(string[] args, Func<Form, bool> answer)
        {
            MethodInfo main = Type.GetType("Remove.Remove, Remove").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
            Ui.Answer(answer, () => main.Invoke(null, new object[] { args }));
        }

        static void MakeData()
        {
            if (Directory.Exists(Root + "1")) Directory.Delete(Root + "1", true);
            if (Directory.Exists(Root)) Directory.Delete(Root, true);
            Directory.CreateDirectory(Path.Combine(Root, "Jobs"));
            File.WriteAllText(Path.Combine(Root, "Jobs", "job.xml"), "<job/>");
        }

        [Fact]
        public void ResetAsksInTheSystemLanguageBacksUpAndRecreatesTheFolder()
        {
            MakeData();
            CultureInfo saved = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("fr-FR");
            string asked = null;
            try
            {
                RunRemove(new string[0], f =>
                {
                    if (!Ui.IsMessageBox(f)) return false;
                    asked = Ui.MessageText(f);
                    Ui.Press(f, DialogResult.Yes);
                    return true;
                });
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = saved;
            }
            Assert.Equal("Restaurer les paramètres de programme d'usine", asked);
            Assert.True(File.Exists(Path.Combine(Root + "1", "Jobs", "job.xml")));
            Assert.True(Directory.Exists(Root));
            Assert.Empty(Directory.GetFileSystemEntries(Root));
        }

        [Fact]
        public void ResetIsRefusedWhileTheMainProgramRuns()
        {
            MakeData();
            string exe = Path.Combine(Ui.NewFolder(), "FSManager");
            File.Copy("/bin/sleep", exe);
            Process.Start("chmod", "+x \"" + exe + "\"").WaitForExit();
            Process running = Process.Start(new ProcessStartInfo(exe, "60") { UseShellExecute = false });
            for (int i = 0; i < 100 && Process.GetProcessById(running.Id).ProcessName != "FSManager"; i++)
            {
                Thread.Sleep(50);
            }
            string refusal = null;
            try
            {
                RunRemove(new string[0], f =>
                {
                    if (!Ui.IsMessageBox(f)) return false;
                    if (Ui.MessageText(f).StartsWith("Close"))
                    {
                        refusal = Ui.MessageText(f);
                        Ui.Press(f, DialogResult.OK);
                    }
                    else
                    {
                        Ui.Press(f, DialogResult.Yes);
                    }
                    return true;
                });
            }
            finally
            {
                running.Kill();
                running.WaitForExit();
            }
            Assert.Equal("Close RalbeVan Manager before running this application", refusal);
            Assert.True(File.Exists(Path.Combine(Root, "Jobs", "job.xml")));
            Assert.False(Directory.Exists(Root + "1"));
        }

        [Fact]
        public void RestartArgumentMovesTheFolderSilently()
        {
            MakeData();
            bool shown = false;
            RunRemove(new[] { "restart" }, f => shown = true);
            Assert.False(shown);
            Assert.True(File.Exists(Path.Combine(Root + "1", "Jobs", "job.xml")));
            Assert.False(Directory.Exists(Root));
        }
    }
}
