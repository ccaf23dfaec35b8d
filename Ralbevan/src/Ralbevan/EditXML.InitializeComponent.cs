/*
 * Builds the XML editor window: a fixed-size grid without column headers, hidden helper controls
 * (combo boxes, date and time pickers, a check box, a label and a button), and two bottom buttons.
 * Their events are routed to handlers elsewhere in the partial class. The properties below expose
 * the form's loaded data and survey strings and let callers set flags and the instruction text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using static Ralbevan.CreateStructure;
using static Ralbevan.XMLutilities;
using System.IO;

namespace Ralbevan
{
    public partial class EditXML : Form
    {
        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.OkButton = new System.Windows.Forms.Button();
            this.CancelButton = new System.Windows.Forms.Button();
            this.dataGrid = new System.Windows.Forms.DataGridView();
            this.cellComboBox = new System.Windows.Forms.ComboBox();
            this.overlayComboBox = new System.Windows.Forms.ComboBox();
            this.cellDatePicker = new System.Windows.Forms.DateTimePicker();
            this.cellCheckBox = new System.Windows.Forms.CheckBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.instructionLabel = new System.Windows.Forms.Label();
            this.timePicker = new System.Windows.Forms.DateTimePicker();
            this.optionCombo01 = new System.Windows.Forms.ComboBox();
            this.optionCombo04 = new System.Windows.Forms.ComboBox();
            this.optionCombo03 = new System.Windows.Forms.ComboBox();
            this.optionCombo02 = new System.Windows.Forms.ComboBox();
            this.optionCombo05 = new System.Windows.Forms.ComboBox();
            this.optionCombo06 = new System.Windows.Forms.ComboBox();
            this.fileNameBox = new System.Windows.Forms.ComboBox();
            this.firstSewerBox = new System.Windows.Forms.ComboBox();
            this.optionCombo09 = new System.Windows.Forms.ComboBox();
            this.optionCombo10 = new System.Windows.Forms.ComboBox();
            this.fourthSewerBox = new System.Windows.Forms.ComboBox();
            this.toggleButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // OkButton
            // 
            this.OkButton.Location = new System.Drawing.Point(45, 663);
            this.OkButton.Name = "b_Cancel";
            this.OkButton.Size = new System.Drawing.Size(178, 30);
            this.OkButton.TabIndex = 0;
            this.OkButton.Text = "Cancel without changes";
            this.OkButton.UseVisualStyleBackColor = true;
            this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // CancelButton
            // 
            this.CancelButton.Location = new System.Drawing.Point(394, 663);
            this.CancelButton.Name = "b_Ok";
            this.CancelButton.Size = new System.Drawing.Size(178, 30);
            this.CancelButton.TabIndex = 1;
            this.CancelButton.Text = "Accept changes and save";
            this.CancelButton.UseVisualStyleBackColor = true;
            this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // dataGrid
            // 
            this.dataGrid.AllowDrop = true;
            this.dataGrid.AllowUserToResizeColumns = false;
            this.dataGrid.AllowUserToResizeRows = false;
            this.dataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGrid.ColumnHeadersVisible = false;
            this.dataGrid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnKeystroke;
            this.dataGrid.Location = new System.Drawing.Point(36, 30);
            this.dataGrid.MultiSelect = false;
            this.dataGrid.Name = "dataGridView1";
            this.dataGrid.RowHeadersWidth = 90;
            this.dataGrid.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dataGrid.Size = new System.Drawing.Size(550, 627);
            this.dataGrid.TabIndex = 2;
            this.dataGrid.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.ValueCell_Validating);
            this.dataGrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnGridCellClick);
            // 
            // cellComboBox
            // 
            this.cellComboBox.AllowDrop = true;
            this.cellComboBox.FormattingEnabled = true;
            this.cellComboBox.Location = new System.Drawing.Point(247, 663);
            this.cellComboBox.Name = "C_XMLIN";
            this.cellComboBox.Size = new System.Drawing.Size(103, 21);
            this.cellComboBox.TabIndex = 3;
            this.cellComboBox.Visible = false;
            // 
            // overlayComboBox
            // 
            this.overlayComboBox.FormattingEnabled = true;
            this.overlayComboBox.Location = new System.Drawing.Point(247, 673);
            this.overlayComboBox.Name = "C_AGE";
            this.overlayComboBox.Size = new System.Drawing.Size(103, 21);
            this.overlayComboBox.TabIndex = 4;
            this.overlayComboBox.Visible = false;
            // 
            // cellDatePicker
            // 
            this.cellDatePicker.Location = new System.Drawing.Point(366, 674);
            this.cellDatePicker.Name = "D_SET";
            this.cellDatePicker.Size = new System.Drawing.Size(125, 20);
            this.cellDatePicker.TabIndex = 5;
            this.cellDatePicker.Visible = false;
            this.cellDatePicker.DropDown += new System.EventHandler(this.ResetAndSelectRow);
            this.cellDatePicker.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ResetAndSelectRowOnMouseDown);
            this.cellDatePicker.Validating += new System.ComponentModel.CancelEventHandler(this.FormatDateIntoCell);
            // 
            // cellCheckBox
            // 
            this.cellCheckBox.Location = new System.Drawing.Point(504, 679);
            this.cellCheckBox.Name = "C_OUT";
            this.cellCheckBox.Size = new System.Drawing.Size(68, 15);
            this.cellCheckBox.TabIndex = 6;
            this.cellCheckBox.UseVisualStyleBackColor = true;
            this.cellCheckBox.Visible = false;
            this.cellCheckBox.CheckedChanged += new System.EventHandler(this.UpdateCheckedCellValue);
            // 
            // instructionLabel
            // 
            this.instructionLabel.Location = new System.Drawing.Point(33, 5);
            this.instructionLabel.Name = "L_Topic";
            this.instructionLabel.Size = new System.Drawing.Size(553, 19);
            this.instructionLabel.TabIndex = 7;
            this.instructionLabel.Visible = false;
            // 
            // timePicker
            // 
            this.timePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.timePicker.Location = new System.Drawing.Point(578, 673);
            this.timePicker.Name = "dTP_Age";
            this.timePicker.ShowUpDown = true;
            this.timePicker.Size = new System.Drawing.Size(66, 20);
            this.timePicker.TabIndex = 13;
            this.timePicker.Visible = false;
            this.timePicker.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ResetSelectionOnMouseDown);
            // 
            // optionCombo01
            // 
            this.optionCombo01.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.optionCombo01.FormattingEnabled = true;
            this.optionCombo01.Location = new System.Drawing.Point(604, 37);
            this.optionCombo01.Name = "C_Operator";
            this.optionCombo01.Size = new System.Drawing.Size(31, 21);
            this.optionCombo01.TabIndex = 14;
            this.optionCombo01.Visible = false;
            this.optionCombo01.DropDown += new System.EventHandler(this.OnValidateCellsQuiet);
            this.optionCombo01.SelectedIndexChanged += new System.EventHandler(this.SyncSewerCodeToCell);
            this.optionCombo01.Click += new System.EventHandler(this.RefreshAndClearSelection);
            // 
            // optionCombo04
            // 
            this.optionCombo04.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.optionCombo04.FormattingEnabled = true;
            this.optionCombo04.Location = new System.Drawing.Point(604, 118);
            this.optionCombo04.Name = "C_Condition";
            this.optionCombo04.Size = new System.Drawing.Size(31, 21);
            this.optionCombo04.TabIndex = 17;
            this.optionCombo04.Visible = false;
            this.optionCombo04.SelectedIndexChanged += new System.EventHandler(this.ChooseSewerCellValue);
            this.optionCombo04.Click += new System.EventHandler(this.SyncAndClearSelection);
            // 
            // optionCombo03
            // 
            this.optionCombo03.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.optionCombo03.FormattingEnabled = true;
            this.optionCombo03.Location = new System.Drawing.Point(604, 91);
            this.optionCombo03.Name = "C_Anode";
            this.optionCombo03.Size = new System.Drawing.Size(31, 21);
            this.optionCombo03.TabIndex = 16;
            this.optionCombo03.Visible = false;
            this.optionCombo03.SelectedIndexChanged += new System.EventHandler(this.SetCellFromSelectedItem);
            this.optionCombo03.Click += new System.EventHandler(this.RefreshAndClearSelectionChecked);
            // 
            // optionCombo02
            // 
            this.optionCombo02.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.optionCombo02.FormattingEnabled = true;
            this.optionCombo02.Location = new System.Drawing.Point(604, 64);
            this.optionCombo02.Name = "c_LineColor";
            this.optionCombo02.Size = new System.Drawing.Size(31, 21);
            this.optionCombo02.TabIndex = 15;
            this.optionCombo02.Visible = false;
            this.optionCombo02.SelectedIndexChanged += new System.EventHandler(this.ShowSewerCodeOrDefinition);
            this.optionCombo02.Click += new System.EventHandler(this.ReloadAndClearSelection);
            // 
            // optionCombo05
            // 
            this.optionCombo05.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.optionCombo05.FormattingEnabled = true;
            this.optionCombo05.Location = new System.Drawing.Point(604, 145);
            this.optionCombo05.Name = "C_ShowCallout";
            this.optionCombo05.Size = new System.Drawing.Size(31, 21);
            this.optionCombo05.TabIndex = 18;
            this.optionCombo05.Visible = false;
            this.optionCombo05.SelectedIndexChanged += new System.EventHandler(this.ApplySewerSelectionToCell);
            this.optionCombo05.Click += new System.EventHandler(this.SyncAndClearSelectionChecked);
            // 
            // optionCombo06
            // 
            this.optionCombo06.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.optionCombo06.FormattingEnabled = true;
            this.optionCombo06.Location = new System.Drawing.Point(604, 172);
            this.optionCombo06.Name = "c_BoldText";
            this.optionCombo06.Size = new System.Drawing.Size(31, 21);
            this.optionCombo06.TabIndex = 19;
            this.optionCombo06.Visible = false;
            this.optionCombo06.SelectedIndexChanged += new System.EventHandler(this.SetCellDefinitionFromSelection);
            this.optionCombo06.Click += new System.EventHandler(this.ResetSelectionOnEvent);
            // 
            // fileNameBox
            // 
            this.fileNameBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.fileNameBox.FormattingEnabled = true;
            this.fileNameBox.Location = new System.Drawing.Point(604, 199);
            this.fileNameBox.Name = "C_MarkerStyle";
            this.fileNameBox.Size = new System.Drawing.Size(31, 21);
            this.fileNameBox.TabIndex = 20;
            this.fileNameBox.Visible = false;
            this.fileNameBox.SelectedIndexChanged += new System.EventHandler(this.CopyTextIntoCell);
            this.fileNameBox.Click += new System.EventHandler(this.OnValidateAndClearClick);
            // 
            // firstSewerBox
            // 
            this.firstSewerBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.firstSewerBox.FormattingEnabled = true;
            this.firstSewerBox.Location = new System.Drawing.Point(604, 226);
            this.firstSewerBox.Name = "c_FontColor";
            this.firstSewerBox.Size = new System.Drawing.Size(31, 21);
            this.firstSewerBox.TabIndex = 21;
            this.firstSewerBox.Visible = false;
            this.firstSewerBox.SelectedIndexChanged += new System.EventHandler(this.FirstSewerSelected);
            this.firstSewerBox.Click += new System.EventHandler(this.OnRowsValidated);
            // 
            // optionCombo09
            // 
            this.optionCombo09.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.optionCombo09.FormattingEnabled = true;
            this.optionCombo09.Location = new System.Drawing.Point(604, 253);
            this.optionCombo09.Name = "C_DataStyle";
            this.optionCombo09.Size = new System.Drawing.Size(31, 21);
            this.optionCombo09.TabIndex = 22;
            this.optionCombo09.Visible = false;
            this.optionCombo09.SelectedIndexChanged += new System.EventHandler(this.SecondSewerSelected);
            this.optionCombo09.Click += new System.EventHandler(this.OnRowsEntered);
            // 
            // optionCombo10
            // 
            this.optionCombo10.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.optionCombo10.FormattingEnabled = true;
            this.optionCombo10.Location = new System.Drawing.Point(604, 280);
            this.optionCombo10.Name = "cb_LogicalOp";
            this.optionCombo10.Size = new System.Drawing.Size(31, 21);
            this.optionCombo10.TabIndex = 23;
            this.optionCombo10.Visible = false;
            this.optionCombo10.SelectedIndexChanged += new System.EventHandler(this.ThirdSewerSelected);
            this.optionCombo10.Click += new System.EventHandler(this.OnRowsLeft);
            // 
            // fourthSewerBox
            // 
            this.fourthSewerBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.fourthSewerBox.FormattingEnabled = true;
            this.fourthSewerBox.Location = new System.Drawing.Point(604, 307);
            this.fourthSewerBox.Name = "fourthSewerBox";
            this.fourthSewerBox.Size = new System.Drawing.Size(31, 21);
            this.fourthSewerBox.TabIndex = 24;
            this.fourthSewerBox.Visible = false;
            this.fourthSewerBox.SelectedIndexChanged += new System.EventHandler(this.FourthSewerSelected);
            this.fourthSewerBox.Click += new System.EventHandler(this.OnRowsRefreshed);
            // 
            // toggleButton
            // 
            this.toggleButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toggleButton.Location = new System.Drawing.Point(578, -2);
            this.toggleButton.Name = "b_ClearComment";
            this.toggleButton.Size = new System.Drawing.Size(64, 26);
            this.toggleButton.TabIndex = 25;
            this.toggleButton.Text = "CLEAR";
            this.toggleButton.UseVisualStyleBackColor = true;
            this.toggleButton.Visible = false;
            this.toggleButton.Click += new System.EventHandler(this.OnImportFileClick);
            // 
            // EditXML
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(647, 711);
            this.ControlBox = false;
            this.Controls.Add(this.toggleButton);
            this.Controls.Add(this.fourthSewerBox);
            this.Controls.Add(this.optionCombo10);
            this.Controls.Add(this.optionCombo09);
            this.Controls.Add(this.firstSewerBox);
            this.Controls.Add(this.fileNameBox);
            this.Controls.Add(this.optionCombo06);
            this.Controls.Add(this.optionCombo05);
            this.Controls.Add(this.optionCombo04);
            this.Controls.Add(this.optionCombo03);
            this.Controls.Add(this.optionCombo02);
            this.Controls.Add(this.optionCombo01);
            this.Controls.Add(this.timePicker);
            this.Controls.Add(this.instructionLabel);
            this.Controls.Add(this.cellCheckBox);
            this.Controls.Add(this.cellDatePicker);
            this.Controls.Add(this.overlayComboBox);
            this.Controls.Add(this.cellComboBox);
            this.Controls.Add(this.dataGrid);
            this.Controls.Add(this.CancelButton);
            this.Controls.Add(this.OkButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "EditXML";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "XML File Editor";
            this.Load += new System.EventHandler(this.OnFormLoad);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnEditorKeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Returns the form's own list reference, so changes the caller makes to it also change the
        /// form's data.
        /// </summary>
        public List<RDXMLElement> XML_Data
        {
            get
            {
                return xmlData;
            }
        }

        public string SurveyStart
        {
            get
            {
                return surveyStart;
            }
        }

        public string SurveyFinish
        {
            get
            {
                return surveyFinish;
            }
        }


        public string SurveyDate
        {
            get
            {
                return surveyDate;
            }
        }

        public string SurveyTime
        {
            get
            {
                return surveyTime;
            }
        }

        public string SurveyCrew
        {
            get
            {
                return surveyCrew;
            }
        }

        public string SurveyNode
        {
            get
            {
                return surveyNode;
            }
        }

        public bool ReadOnly
        {
            get
            {
                return isChanged;
            }
            set
            {
                isChanged = value;
            }
        }

        public RDXMLTemplateElement TemplateData
        {
            get
            {
                return templateElement;
            }
        }

        public bool EditResult
        {
            get
            {
                return editResult;
            }
            set
            {
                editResult = value;
            }
        }

        public string Instruction
        {
            get
            {
                return instruction;
            }
            set
            {
                instruction = value;
                // The label text changes at once, but the label starts hidden, so setting this
                // alone does not make the text visible.
                instructionLabel.Text = instruction;
            }
        }

    }
}
