using System.IO;
using System.Windows.Forms;

namespace Ralbevan
{
    /// <summary>
    /// Copies the selected site or survey of the default client to a client and site chosen from
    /// the base folder, through ImportForm's tree-node import: a survey into the chosen site, a
    /// site's surveys into the chosen site (DEFAULTSITE), or the site itself into the chosen
    /// client when no site is chosen. NewItems tells the caller that something was copied.
    /// </summary>
    public class CopyDefault : Form
    {
        private TreeNode sourceNode;
        private ComboBox clientCombo = new ComboBox();
        private ComboBox siteCombo = new ComboBox();
        private Button copyButton = new Button();
        private Button closeButton = new Button();
        private bool newitems;

        public CopyDefault(TreeNode SourceNode)
        {
            sourceNode = SourceNode;
            clientCombo.SetBounds(12, 12, 300, 21);
            clientCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            clientCombo.SelectedIndexChanged += new System.EventHandler(ClientCombo_SelectedIndexChanged);
            siteCombo.SetBounds(12, 42, 300, 21);
            siteCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            copyButton.SetBounds(156, 76, 75, 23);
            copyButton.Text = "Copy";
            copyButton.Click += new System.EventHandler(CopyButton_Click);
            closeButton.SetBounds(237, 76, 75, 23);
            closeButton.Text = "Close";
            closeButton.DialogResult = DialogResult.Cancel;
            Text = SourceNode.Text;
            ClientSize = new System.Drawing.Size(324, 111);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            CancelButton = closeButton;
            Controls.AddRange(new Control[] { clientCombo, siteCombo, copyButton, closeButton });
            foreach (DirectoryInfo client in new DirectoryInfo(CaldeRex.Instance.BaseFolder).GetDirectories())
            {
                clientCombo.Items.Add(client.Name);
            }
        }

        public bool NewItems
        {
            get { return newitems; }
        }

        private void ClientCombo_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            siteCombo.Items.Clear();
            foreach (DirectoryInfo site in new DirectoryInfo(CaldeRex.Instance.BaseFolder + "\\" + clientCombo.Text).GetDirectories())
            {
                siteCombo.Items.Add(site.Name);
            }
        }

        private void CopyButton_Click(object sender, System.EventArgs e)
        {
            if (clientCombo.SelectedIndex < 0 || (sourceNode.Level == 2 && siteCombo.SelectedIndex < 0))
            {
                return;
            }
            string destination = CaldeRex.Instance.BaseFolder + "\\" + clientCombo.Text;
            ImportProcess.ImportType type = ImportProcess.ImportType.SITE;
            if (siteCombo.SelectedIndex >= 0)
            {
                destination = destination + "\\" + siteCombo.Text;
                type = sourceNode.Level == 2 ? ImportProcess.ImportType.SURVEY : ImportProcess.ImportType.DEFAULTSITE;
            }
            ImportForm copy = new ImportForm(sourceNode, destination, type, true);
            copy.ShowDialog();
            newitems = true;
            if (copy.Completed)
            {
                DialogResult = DialogResult.OK;
            }
            copy.Dispose();
        }
    }
}
