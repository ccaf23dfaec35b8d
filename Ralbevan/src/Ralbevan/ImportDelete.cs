using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Ralbevan
{
    /// <summary>
    /// After an import from a removable drive, lists the client folders just imported from it,
    /// all ticked, and deletes the ticked ones from the drive on Delete.
    /// </summary>
    public class ImportDelete : Form
    {
        private CheckedListBox folderList = new CheckedListBox();
        private Button deleteButton = new Button();
        private Button closeButton = new Button();

        public ImportDelete(List<string> clientPaths)
        {
            folderList.SetBounds(12, 12, 460, 200);
            foreach (string path in clientPaths)
            {
                folderList.Items.Add(path, true);
            }
            deleteButton.SetBounds(316, 222, 75, 23);
            deleteButton.Text = "Delete";
            deleteButton.Click += new System.EventHandler(DeleteButton_Click);
            closeButton.SetBounds(397, 222, 75, 23);
            closeButton.Text = "Close";
            closeButton.DialogResult = DialogResult.Cancel;
            ClientSize = new System.Drawing.Size(484, 257);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            CancelButton = closeButton;
            Controls.AddRange(new Control[] { folderList, deleteButton, closeButton });
        }

        private void DeleteButton_Click(object sender, System.EventArgs e)
        {
            XMLutilities xmlUtilities = new XMLutilities();
            foreach (string path in folderList.CheckedItems.Cast<string>().ToList())
            {
                xmlUtilities.delDir(path);
                folderList.Items.Remove(path);
            }
            DialogResult = DialogResult.OK;
        }
    }
}
