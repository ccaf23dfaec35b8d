using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

using Ralbevan;
using Support;
using static Ralbevan.XMLutilities;

//version 2.0

namespace Ralbevan
{
    /// <summary>
    /// Modal dialog that builds a defect code from the key and non-key position codes already
    /// stored in the observation rows' El1 column.
    /// </summary>
    public class ContDefect : System.Windows.Forms.Form
    {
        /// <summary>
        /// Shared instance whose CurrentLanguage selects the settings section for the labels and
        /// for the key and non-key characters.
        /// </summary>
        CaldeRex localFB = CaldeRex.Instance;
        private SettingsManager CL = new SettingsManager();
        private System.Windows.Forms.TextBox tbxUserCode;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.ComboBox cbxKISelector;
        private System.Windows.Forms.Button btnReset;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnKISelection;
        private System.Windows.Forms.Button btnReset2;
        private System.Windows.Forms.ToolTip ttContDefect;
        /// <summary>
        /// Holds the same array reference the caller passed in, as does OldObservationArray; array
        /// assignment copies no elements.
        /// </summary>
        private RDXMLElement[,] _observationArray;
        private RDXMLElement[,] OldObservationArray;
        private List<RDXMLElement> Format=new List<RDXMLElement>();
        /// <summary>
        /// Numbers taken from El1 values that start with KeyChar, sorted ascending once loading
        /// ends.
        /// </summary>
        private List<int> KIPosArray=new List<int>();
        /// <summary>
        /// Numbers from El1 values that start with NonKeyChar, used to tell which key positions
        /// already have a matching non-key code.
        /// </summary>
        private List<int> NonContKIPosArray=new List<int>();
        /// <summary>
        /// The resulting code; the OK button, a combo pick or Reset All changes it, and ContCode
        /// exposes it.
        /// </summary>
        private string _contcode ="";
        public string ContCode
        {
            get { return _contcode; }
        }
        public RDXMLElement[,] ObservationArray
        {
            get { return _observationArray; }
        }
        string ContDefCode;
        string KeyChar;
        string NonKeyChar;
        string CompleteMsg;
        private System.ComponentModel.IContainer components;
        private GroupBox groupBox1;
        private Label lbl_statement;
        
        /// <summary>
        /// InitializeComponent must run before the text box is filled and before Localise, because
        /// both use controls it creates; Localise also sets KeyChar and NonKeyChar, which the Load
        /// handler needs.
        /// </summary>
        public ContDefect(ref RDXMLElement[,] ObservationArray, List<RDXMLElement> XMLformat,string ContCode)
        {

            OldObservationArray = ObservationArray;

            _observationArray = ObservationArray;
            Format = XMLformat;
            InitializeComponent();
            KIPosArray = new List<int>();
            NonContKIPosArray = new List<int>();

            _contcode = ContCode;
            ContDefCode = ContCode;
            tbxUserCode.Text = ContCode;
            Localise();

        }
        private void ContDefect_Load(object sender, System.EventArgs e)
        {
            // Column index of the element named El1; if Format has no such element, this is -1 and
            // the array read below throws.
            int i = Format.FindIndex(x => x.Name == "El1");
            string data;
            for (int n = 0; n <= ObservationArray.GetUpperBound(0); n++)
            {
                data = ObservationArray[n, i].Value;

                char[] KeyValue = KeyChar.ToCharArray();
                char[] NonKeyValue = NonKeyChar.ToCharArray();
                

                // Empty values are skipped, but a null value passes this test and fails on
                // data[0].
                if (data != "")
                {
                    // Only the first character of each setting is compared; for example, with
                    // KeyChar "K", the value "K0003" gives Substring "0003", which becomes 3. A
                    // non-numeric or over-32767 suffix makes Convert.ToInt16 throw.
                    if (data[0] == KeyValue[0])
                    {
                        string substring = data.Substring(1);
                        KIPosArray.Add(Convert.ToInt16(substring));
                    }
                    if (data[0] == NonKeyValue[0])
                    {
                        string substring = data.Substring(1);
                        NonContKIPosArray.Add(Convert.ToInt16(substring));

                    }
                    
                }

                
            }
            // FindKeyCharLocation relies on this sort, because it treats the last element as the
            // largest.
            KIPosArray.Sort();
            NonContKIPosArray.Sort();
            // With no key positions there is nothing to pair or reset, so those buttons are
            // hidden.
            if(KIPosArray.Count==0)
            {
                btnKISelection.Visible=false;
                btnReset2.Visible=false;
            }
            cbxKISelector.Visible = false;
            // Lets the form see Ctrl+Shift+Q in ContDefect_KeyDown before the focused control
            // handles it.
            KeyPreview = true;
        }
        /// <summary>
        /// The dialog closes through the Cancel DialogResult set on this button, not through this
        /// handler; the same holds for btnReset, whose result is OK.
        /// </summary>
        private void btnCancel_Click(object sender, System.EventArgs e)
        {

        }
        private void btnReset_Click(object sender, System.EventArgs e)
        {
        }
        private void cbxKISelector_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            tbxUserCode.Text = cbxKISelector.Text;
            _contcode = cbxKISelector.Text;
            cbxKISelector.Visible = false;
        }
        /// <summary>
        /// The list is rebuilt on every click, so it reflects the positions as they stand now; an
        /// empty list means every key position already has a non-key code.
        /// </summary>
        private void btnKISelection_Click(object sender, System.EventArgs e)
        {
            updatePstn();

            if (cbxKISelector.Items.Count==0)
            {
                DialogResult result = MessageBox.Show(CompleteMsg, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            cbxKISelector.Visible = true;
            cbxKISelector.DroppedDown = true;

            
        }
        /// <summary>
        /// Lists one entry for each key position that has no matching non-key position, padded to
        /// four digits; for example, key positions 1, 2, 5 and non-key position 2 give N0001 and
        /// N0005.
        /// </summary>
        private void updatePstn()
        {
            cbxKISelector.Items.Clear();    

            foreach (int i in KIPosArray)
            {
                int t = NonContKIPosArray.FindIndex(x => x == i);
                if (t < 0)
                {
                    string pos = NonKeyChar + i.ToString("0000");
                    cbxKISelector.Items.Add(pos);
                    

                }
            }
        }
        /// <summary>
        /// With no key positions in use, the code becomes KeyChar followed by 9999, for example
        /// K9999; otherwise it is the lowest free key number.
        /// </summary>
        private void btnOk_Click(object sender, System.EventArgs e)
        {
            if (KIPosArray.Count == 0)
            {
                _contcode = KeyChar + "9999";
            }
            else
            {
                _contcode = FindKeyCharLocation();
            }

            tbxUserCode.Text = _contcode;
        }
        /// <summary>
        /// Checks 1 through Count for the first missing number; for example, [1,2,4] gives K0003.
        /// If none is missing, the list holds exactly 1..Count, so the last element plus one is
        /// next; for example, [1,2,3] gives K0004.
        /// </summary>
        private string FindKeyCharLocation()
        {

            for (int i = 0; i < KIPosArray.Count; i++)
            {
                int t = KIPosArray.FindIndex(x => x == i + 1);
                if (t < 0)
                {
                    int pos = i + 1;
                    return KeyChar + pos.ToString("0000");
                }

            }
            int l = KIPosArray[KIPosArray.Count - 1] + 1;
            return KeyChar + l.ToString("0000");
        }
        private void btnReset2_Click(object sender, System.EventArgs e)
        {
            _contcode = string.Empty;
            tbxUserCode.Text = _contcode;

        }
        /// <summary>
        /// Every text comes from the section "defectivecode." plus the current language, and each
        /// call passes a key and a fallback text. Besides the labels, this sets CompleteMsg,
        /// KeyChar and NonKeyChar, which the other handlers read.
        /// </summary>
        private void Localise()
        {
            CL.RecordMessage("ContDefect");
            string Language=null;

            Language = "defectivecode." + localFB.CurrentLanguage.ToString();

            this.Text = CL.ReadSetting(Language, "ContDefect", "Defect Code");
            btnOk.Text = CL.ReadSetting(Language, "ok", "Ok");
            ttContDefect.SetToolTip(btnOk, CL.ReadSetting(Language, "okMsg", "OK Message"));

            btnKISelection.Text = CL.ReadSetting(Language, "addContDef", "Add");
            ttContDefect.SetToolTip(btnKISelection, CL.ReadSetting(Language, "addContDefMsg", "Add Defect Msg"));

            btnReset2.Text = CL.ReadSetting(Language, "resetAll", "Reset All");
            ttContDefect.SetToolTip(btnReset2, CL.ReadSetting(Language, "resetAllMsg", "Repor Todos"));

            btnReset.Text = CL.ReadSetting(Language, "resetContDef", "Ok");
            ttContDefect.SetToolTip(btnReset, CL.ReadSetting(Language, "resetContDefMsg", "Restart Defect Msg"));

            btnCancel.Text = CL.ReadSetting(Language, "cancel", "Cancel");
            ttContDefect.SetToolTip(btnCancel, CL.ReadSetting(Language, "cancelMsg", "Cancel Message"));

            lbl_statement.Text = CL.ReadSetting(Language, "statement", "Defeito:");

            CompleteMsg = CL.ReadSetting(Language, "completekey", "Indicador de Posição Completo.");
            KeyChar = CL.ReadSetting(Language, "keychar", "K");
            NonKeyChar = CL.ReadSetting(Language, "nonkeychar", "N");
            CL.RecordMessage("Localise done");

        }

        /// <summary>
        /// Acts only when Application.config exists under the product folder in the Personal
        /// folder. On Ctrl+Shift+Q it exports this form's texts and then runs Localise again so the
        /// form shows them. Any exception is swallowed.
        /// </summary>
        private void ContDefect_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (File.Exists(Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\" + Application.ProductName + "\\Application.config"))
                {
                    if (e.KeyCode == Keys.Q)
                    {
                        if (e.Modifiers == (Keys.Control | Keys.Shift))
                        {
                            DataExporter exporter = new DataExporter();
                            exporter.Export(Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\" + Application.ProductName, "defectivecodefrm", localFB.CurrentLanguage.ToString(), "ContDefect");
                            e.Handled = true;
                            Localise();
                        }
                    }

                }
            }
            catch
            {

            }

        }

        ///<summary>
        ///Clean up any resources being used.
        ///</summary>
        protected override void Dispose(bool disposing)
        {
            // Only a disposing call releases the container that owns the tooltip; a finalizer call
            // goes straight to the base class.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        
        #region Windows Form Designer generated code
		
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnOk = new System.Windows.Forms.Button();
            this.tbxUserCode = new System.Windows.Forms.TextBox();
            this.cbxKISelector = new System.Windows.Forms.ComboBox();
            this.btnKISelection = new System.Windows.Forms.Button();
            this.btnReset2 = new System.Windows.Forms.Button();
            this.btnReset = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.ttContDefect = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lbl_statement = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tbxUserCode
            // 
            this.tbxUserCode.BackColor = System.Drawing.SystemColors.Window;
            this.tbxUserCode.Location = new System.Drawing.Point(186, 14);
            this.tbxUserCode.Name = "tbxUserCode";
            this.tbxUserCode.ReadOnly = true;
            this.tbxUserCode.Size = new System.Drawing.Size(43, 20);
            this.tbxUserCode.TabIndex = 15;
            this.tbxUserCode.TabStop = false;
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(15, 40);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 17;
            this.btnOk.Text = "Ok";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // cbxKISelector
            // 
            this.cbxKISelector.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxKISelector.FormattingEnabled = true;
            this.cbxKISelector.Location = new System.Drawing.Point(96, 71);
            this.cbxKISelector.Name = "cbxKISelector";
            this.cbxKISelector.Size = new System.Drawing.Size(74, 21);
            this.cbxKISelector.TabIndex = 14;
            this.cbxKISelector.SelectedIndexChanged += new System.EventHandler(this.cbxKISelector_SelectedIndexChanged);
            // 
            // btnKISelection
            // 
            this.btnKISelection.Location = new System.Drawing.Point(15, 69);
            this.btnKISelection.Name = "btnKISelection";
            this.btnKISelection.Size = new System.Drawing.Size(75, 23);
            this.btnKISelection.TabIndex = 18;
            this.btnKISelection.Text = "Add";
            this.btnKISelection.UseVisualStyleBackColor = true;
            this.btnKISelection.Click += new System.EventHandler(this.btnKISelection_Click);
            // 
            // btnReset2
            // 
            this.btnReset2.Location = new System.Drawing.Point(15, 98);
            this.btnReset2.Name = "btnReset2";
            this.btnReset2.Size = new System.Drawing.Size(75, 23);
            this.btnReset2.TabIndex = 22;
            this.btnReset2.Text = "Reset All";
            this.btnReset2.UseVisualStyleBackColor = true;
            this.btnReset2.Click += new System.EventHandler(this.btnReset2_Click);
            // 
            // btnReset
            // 
            this.btnReset.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnReset.Location = new System.Drawing.Point(27, 160);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(75, 23);
            this.btnReset.TabIndex = 20;
            this.btnReset.Text = "Ok";
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(186, 160);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 21;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lbl_statement);
            this.groupBox1.Controls.Add(this.btnOk);
            this.groupBox1.Controls.Add(this.btnReset2);
            this.groupBox1.Controls.Add(this.btnKISelection);
            this.groupBox1.Controls.Add(this.cbxKISelector);
            this.groupBox1.Controls.Add(this.tbxUserCode);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(285, 130);
            this.groupBox1.TabIndex = 23;
            this.groupBox1.TabStop = false;
            // 
            // lbl_statement
            // 
            this.lbl_statement.Location = new System.Drawing.Point(12, 14);
            this.lbl_statement.Name = "lbl_statement";
            this.lbl_statement.Size = new System.Drawing.Size(168, 23);
            this.lbl_statement.TabIndex = 23;
            this.lbl_statement.Text = "Statement : ";
            // 
            // ContDefect
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(312, 204);
            this.ControlBox = false;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnReset);
            this.Name = "ContDefect";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Defect Code";
            this.Load += new System.EventHandler(this.ContDefect_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ContDefect_KeyDown);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
