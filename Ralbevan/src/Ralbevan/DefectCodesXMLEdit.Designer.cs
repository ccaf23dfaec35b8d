namespace Ralbevan
{
    public partial class DefectCodesXMLEdit : System.Windows.Forms.Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.defectGrid = new System.Windows.Forms.DataGridView();
            this.editButton = new System.Windows.Forms.Button();
            this.closeButton = new System.Windows.Forms.Button();
            this.searchBox = new System.Windows.Forms.TextBox();
            this.hintToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.saveButton = new System.Windows.Forms.Button();
            this.codeRadioButton = new System.Windows.Forms.RadioButton();
            this.radioTwo = new System.Windows.Forms.RadioButton();
            this.radioThree = new System.Windows.Forms.RadioButton();
            this.radioFour = new System.Windows.Forms.RadioButton();
            this.radioFive = new System.Windows.Forms.RadioButton();
            this.radioSix = new System.Windows.Forms.RadioButton();
            this.radioGroup = new System.Windows.Forms.GroupBox();
            this.radioTen = new System.Windows.Forms.RadioButton();
            this.radioEleven = new System.Windows.Forms.RadioButton();
            this.radioTwelve = new System.Windows.Forms.RadioButton();
            this.radioThirteen = new System.Windows.Forms.RadioButton();
            this.radioNine = new System.Windows.Forms.RadioButton();
            this.radioEight = new System.Windows.Forms.RadioButton();
            this.radioSeven = new System.Windows.Forms.RadioButton();
            this.deleteButton = new System.Windows.Forms.Button();
            this.nameTextBox = new System.Windows.Forms.TextBox();
            this.descriptionLabel = new System.Windows.Forms.Label();
            this.optionsGroup = new System.Windows.Forms.GroupBox();
            this.exportButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.defectGrid)).BeginInit();
            this.radioGroup.SuspendLayout();
            this.optionsGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // defectGrid
            // 
            this.defectGrid.AllowUserToAddRows = false;
            this.defectGrid.AllowUserToDeleteRows = false;
            this.defectGrid.AllowUserToResizeColumns = false;
            this.defectGrid.AllowUserToResizeRows = false;
            this.defectGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.defectGrid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.defectGrid.Location = new System.Drawing.Point(12, 33);
            this.defectGrid.MultiSelect = false;
            this.defectGrid.Name = "defectCodesGridView";
            this.defectGrid.RowHeadersWidth = 90;
            this.defectGrid.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.defectGrid.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.defectGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.defectGrid.Size = new System.Drawing.Size(758, 429);
            this.defectGrid.TabIndex = 2;
            this.defectGrid.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnGridCellClick);
            this.defectGrid.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.ClearSelectedDefect);
            this.defectGrid.CurrentCellChanged += new System.EventHandler(this.OnPlaceholderEvent);
            this.defectGrid.RowHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.OnCellMouseDown);
            this.defectGrid.SelectionChanged += new System.EventHandler(this.OnGridSelectionChanged);
            // 
            // editButton
            // 
            this.editButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.editButton.Location = new System.Drawing.Point(660, 536);
            this.editButton.Name = "saveButton";
            this.editButton.Size = new System.Drawing.Size(125, 34);
            this.editButton.TabIndex = 3;
            this.editButton.Text = "SAVE";
            this.editButton.UseVisualStyleBackColor = true;
            this.editButton.Click += new System.EventHandler(this.OnSaveClicked);
            // 
            // closeButton
            // 
            this.closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.closeButton.Location = new System.Drawing.Point(802, 536);
            this.closeButton.Name = "cancelButton";
            this.closeButton.Size = new System.Drawing.Size(110, 34);
            this.closeButton.TabIndex = 4;
            this.closeButton.Text = "CANCEL";
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new System.EventHandler(this.OnCancelClick);
            // 
            // searchBox
            // 
            this.searchBox.Location = new System.Drawing.Point(12, 484);
            this.searchBox.Name = "searchTextBox";
            this.searchBox.Size = new System.Drawing.Size(183, 20);
            this.searchBox.TabIndex = 0;
            this.searchBox.TextChanged += new System.EventHandler(this.FindByPrefix);
            // 
            // saveButton
            // 
            this.saveButton.Location = new System.Drawing.Point(130, 15);
            this.saveButton.Name = "deleteButton";
            this.saveButton.Size = new System.Drawing.Size(125, 33);
            this.saveButton.TabIndex = 10;
            this.saveButton.Text = "DELETE";
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Click += new System.EventHandler(this.EditSelectedRow);
            // 
            // codeRadioButton
            // 
            this.codeRadioButton.Appearance = System.Windows.Forms.Appearance.Button;
            this.codeRadioButton.Location = new System.Drawing.Point(7, 25);
            this.codeRadioButton.Name = "view18";
            this.codeRadioButton.Size = new System.Drawing.Size(110, 23);
            this.codeRadioButton.TabIndex = 0;
            this.codeRadioButton.TabStop = true;
            this.codeRadioButton.Text = "1/8";
            this.codeRadioButton.UseVisualStyleBackColor = true;
            this.codeRadioButton.CheckedChanged += new System.EventHandler(this.OnBuilderChecked);
            // 
            // radioTwo
            // 
            this.radioTwo.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioTwo.Location = new System.Drawing.Point(7, 54);
            this.radioTwo.Name = "view58";
            this.radioTwo.Size = new System.Drawing.Size(110, 23);
            this.radioTwo.TabIndex = 1;
            this.radioTwo.TabStop = true;
            this.radioTwo.Text = "5/8";
            this.radioTwo.UseVisualStyleBackColor = true;
            this.radioTwo.CheckedChanged += new System.EventHandler(this.OnDetailedChecked);
            // 
            // radioThree
            // 
            this.radioThree.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioThree.Location = new System.Drawing.Point(7, 83);
            this.radioThree.Name = "view14";
            this.radioThree.Size = new System.Drawing.Size(110, 23);
            this.radioThree.TabIndex = 2;
            this.radioThree.TabStop = true;
            this.radioThree.Text = "1/4";
            this.radioThree.UseVisualStyleBackColor = true;
            this.radioThree.CheckedChanged += new System.EventHandler(this.OnRangeChecked);
            // 
            // radioFour
            // 
            this.radioFour.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioFour.Location = new System.Drawing.Point(7, 112);
            this.radioFour.Name = "view12";
            this.radioFour.Size = new System.Drawing.Size(110, 23);
            this.radioFour.TabIndex = 3;
            this.radioFour.TabStop = true;
            this.radioFour.Text = "1/2";
            this.radioFour.UseVisualStyleBackColor = true;
            this.radioFour.CheckedChanged += new System.EventHandler(this.OnLegacyChecked);
            // 
            // radioFive
            // 
            this.radioFive.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioFive.Location = new System.Drawing.Point(7, 141);
            this.radioFive.Name = "view34";
            this.radioFive.Size = new System.Drawing.Size(110, 23);
            this.radioFive.TabIndex = 4;
            this.radioFive.TabStop = true;
            this.radioFive.Text = "3/4";
            this.radioFive.UseVisualStyleBackColor = true;
            this.radioFive.CheckedChanged += new System.EventHandler(this.OnGroupedChecked);
            // 
            // radioSix
            // 
            this.radioSix.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioSix.Location = new System.Drawing.Point(7, 170);
            this.radioSix.Name = "view1";
            this.radioSix.Size = new System.Drawing.Size(110, 23);
            this.radioSix.TabIndex = 5;
            this.radioSix.TabStop = true;
            this.radioSix.Text = "1";
            this.radioSix.UseVisualStyleBackColor = true;
            this.radioSix.CheckedChanged += new System.EventHandler(this.OnStandardChecked);
            // 
            // radioGroup
            // 
            this.radioGroup.Controls.Add(this.radioTen);
            this.radioGroup.Controls.Add(this.radioEleven);
            this.radioGroup.Controls.Add(this.radioTwelve);
            this.radioGroup.Controls.Add(this.radioThirteen);
            this.radioGroup.Controls.Add(this.radioNine);
            this.radioGroup.Controls.Add(this.radioEight);
            this.radioGroup.Controls.Add(this.radioSeven);
            this.radioGroup.Controls.Add(this.radioSix);
            this.radioGroup.Controls.Add(this.radioFive);
            this.radioGroup.Controls.Add(this.radioFour);
            this.radioGroup.Controls.Add(this.radioThree);
            this.radioGroup.Controls.Add(this.radioTwo);
            this.radioGroup.Controls.Add(this.codeRadioButton);
            this.radioGroup.Location = new System.Drawing.Point(795, 33);
            this.radioGroup.Name = "radioButtonsGroup";
            this.radioGroup.Size = new System.Drawing.Size(123, 414);
            this.radioGroup.TabIndex = 11;
            this.radioGroup.TabStop = false;
            this.radioGroup.Text = "Display Size";
            // 
            // radioTen
            // 
            this.radioTen.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioTen.Location = new System.Drawing.Point(7, 373);
            this.radioTen.Name = "view338";
            this.radioTen.Size = new System.Drawing.Size(110, 23);
            this.radioTen.TabIndex = 12;
            this.radioTen.TabStop = true;
            this.radioTen.Text = "3 3/8";
            this.radioTen.UseVisualStyleBackColor = true;
            this.radioTen.CheckedChanged += new System.EventHandler(this.OnDuodecimalChecked);
            // 
            // radioEleven
            // 
            this.radioEleven.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioEleven.Location = new System.Drawing.Point(7, 344);
            this.radioEleven.Name = "view312";
            this.radioEleven.Size = new System.Drawing.Size(110, 23);
            this.radioEleven.TabIndex = 11;
            this.radioEleven.TabStop = true;
            this.radioEleven.Text = "3 1/2";
            this.radioEleven.UseVisualStyleBackColor = true;
            this.radioEleven.CheckedChanged += new System.EventHandler(this.OnUndecimalChecked);
            // 
            // radioTwelve
            // 
            this.radioTwelve.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioTwelve.Location = new System.Drawing.Point(7, 315);
            this.radioTwelve.Name = "view316";
            this.radioTwelve.Size = new System.Drawing.Size(110, 23);
            this.radioTwelve.TabIndex = 10;
            this.radioTwelve.TabStop = true;
            this.radioTwelve.Text = "3 1/6";
            this.radioTwelve.UseVisualStyleBackColor = true;
            this.radioTwelve.CheckedChanged += new System.EventHandler(this.OnDenaryChecked);
            // 
            // radioThirteen
            // 
            this.radioThirteen.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioThirteen.Location = new System.Drawing.Point(7, 286);
            this.radioThirteen.Name = "view38";
            this.radioThirteen.Size = new System.Drawing.Size(110, 23);
            this.radioThirteen.TabIndex = 9;
            this.radioThirteen.TabStop = true;
            this.radioThirteen.Text = "3 3/4";
            this.radioThirteen.UseVisualStyleBackColor = true;
            this.radioThirteen.CheckedChanged += new System.EventHandler(this.OnNonaryChecked);
            // 
            // radioNine
            // 
            this.radioNine.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioNine.Location = new System.Drawing.Point(7, 257);
            this.radioNine.Name = "view258";
            this.radioNine.Size = new System.Drawing.Size(110, 23);
            this.radioNine.TabIndex = 8;
            this.radioNine.TabStop = true;
            this.radioNine.Text = "2 5/8";
            this.radioNine.UseVisualStyleBackColor = true;
            this.radioNine.CheckedChanged += new System.EventHandler(this.OnTertiaryChecked);
            // 
            // radioEight
            // 
            this.radioEight.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioEight.Location = new System.Drawing.Point(7, 228);
            this.radioEight.Name = "view212";
            this.radioEight.Size = new System.Drawing.Size(110, 23);
            this.radioEight.TabIndex = 7;
            this.radioEight.TabStop = true;
            this.radioEight.Text = "2 1/2";
            this.radioEight.UseVisualStyleBackColor = true;
            this.radioEight.CheckedChanged += new System.EventHandler(this.OnSecondaryChecked);
            // 
            // radioSeven
            // 
            this.radioSeven.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioSeven.Location = new System.Drawing.Point(7, 199);
            this.radioSeven.Name = "view14_2";
            this.radioSeven.Size = new System.Drawing.Size(110, 23);
            this.radioSeven.TabIndex = 6;
            this.radioSeven.TabStop = true;
            this.radioSeven.Text = "2 1/4";
            this.radioSeven.UseVisualStyleBackColor = true;
            this.radioSeven.CheckedChanged += new System.EventHandler(this.OnFlaggedChecked);
            // 
            // deleteButton
            // 
            this.deleteButton.Location = new System.Drawing.Point(9, 15);
            this.deleteButton.Name = "clearButton";
            this.deleteButton.Size = new System.Drawing.Size(100, 33);
            this.deleteButton.TabIndex = 11;
            this.deleteButton.Text = "CLEAR";
            this.deleteButton.UseVisualStyleBackColor = true;
            this.deleteButton.Click += new System.EventHandler(this.OnSaveClick);
            // 
            // nameTextBox
            // 
            this.nameTextBox.Location = new System.Drawing.Point(591, 7);
            this.nameTextBox.Name = "lastUpdateTextBox";
            this.nameTextBox.ReadOnly = true;
            this.nameTextBox.Size = new System.Drawing.Size(327, 20);
            this.nameTextBox.TabIndex = 13;
            this.nameTextBox.TextChanged += new System.EventHandler(this.OnNameTextChanged);
            // 
            // descriptionLabel
            // 
            this.descriptionLabel.Location = new System.Drawing.Point(267, 7);
            this.descriptionLabel.Name = "label1";
            this.descriptionLabel.Size = new System.Drawing.Size(318, 23);
            this.descriptionLabel.TabIndex = 14;
            this.descriptionLabel.Text = "Last Update Time:";
            this.descriptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // optionsGroup
            // 
            this.optionsGroup.Controls.Add(this.exportButton);
            this.optionsGroup.Controls.Add(this.saveButton);
            this.optionsGroup.Controls.Add(this.deleteButton);
            this.optionsGroup.Location = new System.Drawing.Point(531, 468);
            this.optionsGroup.Name = "operationGroupBox";
            this.optionsGroup.Size = new System.Drawing.Size(387, 57);
            this.optionsGroup.TabIndex = 15;
            this.optionsGroup.TabStop = false;
            // 
            // exportButton
            // 
            this.exportButton.Location = new System.Drawing.Point(271, 16);
            this.exportButton.Name = "exportButton";
            this.exportButton.Size = new System.Drawing.Size(110, 34);
            this.exportButton.TabIndex = 5;
            this.exportButton.Text = "EXPORT";
            this.exportButton.UseVisualStyleBackColor = true;
            this.exportButton.Click += new System.EventHandler(this.OnDeleteClick);
            // 
            // DefectCodesXMLEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(934, 591);
            this.ControlBox = false;
            this.Controls.Add(this.optionsGroup);
            this.Controls.Add(this.descriptionLabel);
            this.Controls.Add(this.nameTextBox);
            this.Controls.Add(this.radioGroup);
            this.Controls.Add(this.searchBox);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.editButton);
            this.Controls.Add(this.defectGrid);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "DefectCodesXMLEdit";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Defect Codes";
            this.Load += new System.EventHandler(this.OnFormLoad);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnFormKeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.defectGrid)).EndInit();
            this.radioGroup.ResumeLayout(false);
            this.optionsGroup.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.DataGridView defectGrid;
        private System.Windows.Forms.Button editButton;
        private System.Windows.Forms.Button closeButton;
        private System.Windows.Forms.TextBox searchBox;
        private System.Windows.Forms.ToolTip hintToolTip;
        private System.Windows.Forms.Button saveButton;
        private System.Windows.Forms.RadioButton codeRadioButton;
        private System.Windows.Forms.RadioButton radioTwo;
        private System.Windows.Forms.RadioButton radioThree;
        private System.Windows.Forms.RadioButton radioFour;
        private System.Windows.Forms.RadioButton radioFive;
        private System.Windows.Forms.RadioButton radioSix;
        private System.Windows.Forms.GroupBox radioGroup;
        private System.Windows.Forms.Button deleteButton;
        private System.Windows.Forms.RadioButton radioTen;
        private System.Windows.Forms.RadioButton radioEleven;
        private System.Windows.Forms.RadioButton radioTwelve;
        private System.Windows.Forms.RadioButton radioThirteen;
        private System.Windows.Forms.RadioButton radioNine;
        private System.Windows.Forms.RadioButton radioEight;
        private System.Windows.Forms.RadioButton radioSeven;
        private System.Windows.Forms.TextBox nameTextBox;
        private System.Windows.Forms.Label descriptionLabel;
        private System.Windows.Forms.GroupBox optionsGroup;
        private System.Windows.Forms.Button exportButton;
    }
}
