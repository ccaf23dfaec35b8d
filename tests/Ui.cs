using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Tests
{
    /// <summary>
    /// Drives the program's windows as a user does: while the body runs (and shows its modal
    /// dialogs and message boxes), a timer on the same thread hands each newly shown form to
    /// the handler, which answers it and returns true once it has. A form hidden and shown
    /// again (a file dialog asking anew) counts as newly shown.
    /// </summary>
    static class Ui
    {
        public static void Answer(Func<Form, bool> handler, Action body)
        {
            var done = new HashSet<Form>();
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                done.RemoveWhere(form => !form.Visible);
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (form.Visible && !done.Contains(form) && handler(form))
                    {
                        done.Add(form);
                    }
                }
            };
            timer.Start();
            try
            {
                body();
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
            }
        }

        public static bool IsMessageBox(Form form)
        {
            return form.GetType().Name == "MessageBoxForm";
        }

        /// <summary>The text a message box shows (Mono keeps it in a private field).</summary>
        public static string MessageText(Form form)
        {
            FieldInfo field = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
            return (string)field.GetValue(form);
        }

        /// <summary>Clicks the button of a dialog that gives the result.</summary>
        public static void Press(Form form, DialogResult result)
        {
            Button button = All(form).OfType<Button>().First(b => b.DialogResult == result || b.Text.Replace("&", "") == result.ToString());
            button.PerformClick();
        }

        public static IEnumerable<Control> All(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control child in All(c))
                {
                    yield return child;
                }
            }
        }

        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "t" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static string MyDocuments
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.Personal); }
        }
    }
}
