using System.Collections.Generic;
using System.Windows.Forms;

namespace Ralbevan
{
    /// <summary>
    /// Picks the code template a new defect code is built on (DefectCodesXML's and
    /// DefectCodesXMLEdit's add): one line per template, its example and usage. Index is the
    /// position of the chosen template in the list passed in.
    /// </summary>
    public class SewerCodesTemplate : Form
    {
        private ListBox templateList = new ListBox();
        private Button okButton = new Button();
        private Button cancelButton = new Button();

        public int Index
        {
            get { return templateList.SelectedIndex; }
        }

        public SewerCodesTemplate(List<Sewer.SewerCodeTemplate> templates)
        {
            foreach (Sewer.SewerCodeTemplate template in templates)
            {
                templateList.Items.Add(template.Example1 + "    " + template.Usage);
            }
            templateList.SetBounds(12, 12, 560, 290);
            templateList.DoubleClick += (sender, e) => { if (Index >= 0) okButton.PerformClick(); };
            okButton.Text = "OK";
            okButton.DialogResult = DialogResult.OK;
            okButton.Enabled = templates.Count > 0;
            okButton.SetBounds(366, 314, 100, 30);
            cancelButton.Text = "Cancel";
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.SetBounds(472, 314, 100, 30);
            if (templates.Count > 0)
            {
                templateList.SelectedIndex = 0;
            }
            ClientSize = new System.Drawing.Size(584, 356);
            Controls.AddRange(new Control[] { templateList, okButton, cancelButton });
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }
    }
}
