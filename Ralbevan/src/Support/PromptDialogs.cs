using System;
using System.Drawing;
using System.Windows.Forms;

namespace Support
{
    /// <summary>
    /// Modal prompts built in code, in the shape of SiteSelect.InputBox: a line of text to enter
    /// with OK and Cancel, and a question answered by two buttons with the caller's texts. Both
    /// return OK or Cancel.
    /// </summary>
    internal class PromptDialogs
    {
        /// <summary>
        /// The text is copied back on OK and on Cancel alike, as InputBox does; callers check the
        /// result.
        /// </summary>
        public DialogResult ShowTextInputDialog(string caption, string prompt, ref string value)
        {
            TextBox textBox = new TextBox();
            textBox.Text = value;
            DialogResult result = Show(caption, prompt, "OK", "Cancel", 0, textBox);
            value = textBox.Text;
            return result;
        }

        /// <summary>The default button (Enter) is okText for 0, cancelText for 1.</summary>
        public DialogResult ShowConfirmDialog(string caption, string text, string okText, string cancelText, int defaultButton = 0)
        {
            return Show(caption, text, okText, cancelText, defaultButton, null);
        }

        private static DialogResult Show(string caption, string prompt, string okText, string cancelText, int defaultButton, TextBox textBox)
        {
            using (Form form = new Form())
            {
                Label label = new Label();
                Button buttonOk = new Button();
                Button buttonCancel = new Button();
                form.Text = caption;
                label.Text = prompt;
                label.AutoSize = true;
                label.MaximumSize = new Size(372, 0);
                label.Location = new Point(9, 20);
                buttonOk.Text = okText;
                buttonCancel.Text = cancelText;
                buttonOk.DialogResult = DialogResult.OK;
                buttonCancel.DialogResult = DialogResult.Cancel;
                form.Controls.Add(label);
                int top = label.Bottom + 16;
                if (textBox != null)
                {
                    textBox.SetBounds(12, top, 372, 20);
                    form.Controls.Add(textBox);
                    top = textBox.Bottom + 16;
                }
                buttonOk.SetBounds(228, top, 75, 23);
                buttonCancel.SetBounds(309, top, 75, 23);
                form.Controls.AddRange(new Control[] { buttonOk, buttonCancel });
                form.ClientSize = new Size(Math.Max(396, label.Right + 10), top + 35);
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterScreen;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.AcceptButton = defaultButton == 1 ? buttonCancel : buttonOk;
                form.CancelButton = buttonCancel;
                return form.ShowDialog();
            }
        }
    }
}
