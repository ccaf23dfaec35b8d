using System;
using System.Windows.Forms;
using System.Drawing;

using static Ralbevan.XMLutilities;
using static Ralbevan.Sewer;
using Support;

namespace Ralbevan
{
	public partial class SewerParameterInput : Form
	{
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.applyButton = new System.Windows.Forms.Button();
            this.optionsGroup = new System.Windows.Forms.GroupBox();
            this.editPictureCheckBox = new System.Windows.Forms.CheckBox();
            this.fileExistsCheck = new System.Windows.Forms.CheckBox();
            this.cancelButton = new System.Windows.Forms.Button();
            this.extraTextBox = new System.Windows.Forms.TextBox();
            this.extraLabel = new System.Windows.Forms.Label();
            this.codeTextBox = new System.Windows.Forms.TextBox();
            this.unitLabel = new System.Windows.Forms.Label();
            this.titleLabel = new System.Windows.Forms.Label();
            this.detailsGroup = new System.Windows.Forms.GroupBox();
            this.helpButton = new System.Windows.Forms.Button();
            this.languageComboBox = new System.Windows.Forms.ComboBox();
            this.searchTextBox = new System.Windows.Forms.TextBox();
            this.deleteButton = new System.Windows.Forms.Button();
            this.mainGroup = new System.Windows.Forms.GroupBox();
            this.addButton = new System.Windows.Forms.Button();
            this.downloadButton = new System.Windows.Forms.Button();
            this.removeButton = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.commentLabel = new System.Windows.Forms.Label();
            this.emptyCheck = new System.Windows.Forms.CheckBox();
            this.groupLabel = new System.Windows.Forms.Label();
            this.gradeCombo = new System.Windows.Forms.ComboBox();
            this.firstDefinitionBox = new System.Windows.Forms.ComboBox();
            this.diameterCombo = new System.Windows.Forms.ComboBox();
            this.descriptionLabel = new System.Windows.Forms.Label();
            this.noteLabel = new System.Windows.Forms.Label();
            this.tertiaryLabel = new System.Windows.Forms.Label();
            this.optionsGroup.SuspendLayout();
            this.detailsGroup.SuspendLayout();
            this.mainGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // applyButton
            // 
            this.applyButton.Location = new System.Drawing.Point(847, 223);
            this.applyButton.Name = EmbeddedStrings.ReadPackedString(17690);
            this.applyButton.Size = new System.Drawing.Size(108, 31);
            this.applyButton.TabIndex = 1;
            this.applyButton.Text = EmbeddedStrings.ReadPackedString(9817);
            this.applyButton.UseVisualStyleBackColor = true;
            this.applyButton.Click += new System.EventHandler(this.HandleLoad);
            // 
            // optionsGroup
            // 
            this.optionsGroup.Controls.Add(this.editPictureCheckBox);
            this.optionsGroup.Controls.Add(this.fileExistsCheck);
            this.optionsGroup.Location = new System.Drawing.Point(782, 91);
            this.optionsGroup.Name = EmbeddedStrings.ReadPackedString(17701);
            this.optionsGroup.Size = new System.Drawing.Size(173, 78);
            this.optionsGroup.TabIndex = 2;
            this.optionsGroup.TabStop = false;
            // 
            // editPictureCheckBox
            // 
            this.editPictureCheckBox.AutoSize = true;
            this.editPictureCheckBox.Location = new System.Drawing.Point(11, 41);
            this.editPictureCheckBox.Name = EmbeddedStrings.ReadPackedString(17732);
            this.editPictureCheckBox.Size = new System.Drawing.Size(80, 17);
            this.editPictureCheckBox.TabIndex = 1;
            this.editPictureCheckBox.Text = EmbeddedStrings.ReadPackedString(12984);
            this.editPictureCheckBox.UseVisualStyleBackColor = true;
            this.editPictureCheckBox.CheckedChanged += new System.EventHandler(this.EditPictureChanged);
            // 
            // fileExistsCheck
            // 
            this.fileExistsCheck.AutoSize = true;
            this.fileExistsCheck.Location = new System.Drawing.Point(11, 18);
            this.fileExistsCheck.Name = EmbeddedStrings.ReadPackedString(17761);
            this.fileExistsCheck.Size = new System.Drawing.Size(97, 17);
            this.fileExistsCheck.TabIndex = 0;
            this.fileExistsCheck.Text = EmbeddedStrings.ReadPackedString(17796);
            this.fileExistsCheck.UseVisualStyleBackColor = true;
            this.fileExistsCheck.CheckedChanged += new System.EventHandler(this.IncludePictureChanged);
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(848, 260);
            this.cancelButton.Name = EmbeddedStrings.ReadPackedString(1292);
            this.cancelButton.Size = new System.Drawing.Size(108, 31);
            this.cancelButton.TabIndex = 3;
            this.cancelButton.Text = EmbeddedStrings.ReadPackedString(1311);
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.OnCancelClicked);
            // 
            // extraTextBox
            // 
            this.extraTextBox.Location = new System.Drawing.Point(106, 42);
            this.extraTextBox.Name = EmbeddedStrings.ReadPackedString(17827);
            this.extraTextBox.Size = new System.Drawing.Size(724, 20);
            this.extraTextBox.TabIndex = 2;
            // 
            // extraLabel
            // 
            this.extraLabel.Location = new System.Drawing.Point(7, 39);
            this.extraLabel.Name = EmbeddedStrings.ReadPackedString(17844);
            this.extraLabel.Size = new System.Drawing.Size(94, 25);
            this.extraLabel.TabIndex = 8;
            this.extraLabel.Text = EmbeddedStrings.ReadPackedString(17136);
            this.extraLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // codeTextBox
            // 
            this.codeTextBox.Location = new System.Drawing.Point(107, 13);
            this.codeTextBox.Name = EmbeddedStrings.ReadPackedString(17861);
            this.codeTextBox.Size = new System.Drawing.Size(84, 20);
            this.codeTextBox.TabIndex = 0;
            this.codeTextBox.Leave += new System.EventHandler(this.HandleEmptyEvent);
            // 
            // unitLabel
            // 
            this.unitLabel.Location = new System.Drawing.Point(216, 15);
            this.unitLabel.Name = EmbeddedStrings.ReadPackedString(17884);
            this.unitLabel.Size = new System.Drawing.Size(84, 17);
            this.unitLabel.TabIndex = 12;
            this.unitLabel.Text = EmbeddedStrings.ReadPackedString(16);
            this.unitLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // titleLabel
            // 
            this.titleLabel.Location = new System.Drawing.Point(16, 13);
            this.titleLabel.Name = EmbeddedStrings.ReadPackedString(17901);
            this.titleLabel.Size = new System.Drawing.Size(85, 25);
            this.titleLabel.TabIndex = 13;
            this.titleLabel.Text = EmbeddedStrings.ReadPackedString(17050);
            this.titleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // detailsGroup
            // 
            this.detailsGroup.Controls.Add(this.helpButton);
            this.detailsGroup.Controls.Add(this.languageComboBox);
            this.detailsGroup.Controls.Add(this.searchTextBox);
            this.detailsGroup.Controls.Add(this.titleLabel);
            this.detailsGroup.Controls.Add(this.extraTextBox);
            this.detailsGroup.Controls.Add(this.extraLabel);
            this.detailsGroup.Controls.Add(this.unitLabel);
            this.detailsGroup.Controls.Add(this.codeTextBox);
            this.detailsGroup.Location = new System.Drawing.Point(2, 218);
            this.detailsGroup.Name = EmbeddedStrings.ReadPackedString(17924);
            this.detailsGroup.Size = new System.Drawing.Size(836, 73);
            this.detailsGroup.TabIndex = 0;
            this.detailsGroup.TabStop = false;
            // 
            // helpButton
            // 
            this.helpButton.Location = new System.Drawing.Point(395, 11);
            this.helpButton.Name = EmbeddedStrings.ReadPackedString(17943);
            this.helpButton.Size = new System.Drawing.Size(174, 25);
            this.helpButton.TabIndex = 16;
            this.helpButton.Text = EmbeddedStrings.ReadPackedString(17312);
            this.helpButton.UseVisualStyleBackColor = true;
            this.helpButton.Click += new System.EventHandler(this.EditContDefect);
            // 
            // languageComboBox
            // 
            this.languageComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.languageComboBox.FormattingEnabled = true;
            this.languageComboBox.Location = new System.Drawing.Point(306, 13);
            this.languageComboBox.Name = EmbeddedStrings.ReadPackedString(17970);
            this.languageComboBox.Size = new System.Drawing.Size(74, 21);
            this.languageComboBox.TabIndex = 9;
            // 
            // searchTextBox
            // 
            this.searchTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.searchTextBox.Location = new System.Drawing.Point(596, 13);
            this.searchTextBox.Name = EmbeddedStrings.ReadPackedString(17987);
            this.searchTextBox.ReadOnly = true;
            this.searchTextBox.Size = new System.Drawing.Size(43, 20);
            this.searchTextBox.TabIndex = 15;
            this.searchTextBox.TabStop = false;
            // 
            // deleteButton
            // 
            this.deleteButton.Location = new System.Drawing.Point(786, 187);
            this.deleteButton.Name = EmbeddedStrings.ReadPackedString(18014);
            this.deleteButton.Size = new System.Drawing.Size(169, 31);
            this.deleteButton.TabIndex = 4;
            this.deleteButton.Text = EmbeddedStrings.ReadPackedString(14094);
            this.deleteButton.UseVisualStyleBackColor = true;
            this.deleteButton.Click += new System.EventHandler(this.BrowseDefectCode);
            // 
            // mainGroup
            // 
            this.mainGroup.Controls.Add(this.addButton);
            this.mainGroup.Controls.Add(this.downloadButton);
            this.mainGroup.Controls.Add(this.removeButton);
            this.mainGroup.Location = new System.Drawing.Point(783, 26);
            this.mainGroup.Name = EmbeddedStrings.ReadPackedString(18041);
            this.mainGroup.Size = new System.Drawing.Size(173, 155);
            this.mainGroup.TabIndex = 5;
            this.mainGroup.TabStop = false;
            // 
            // addButton
            // 
            this.addButton.Location = new System.Drawing.Point(12, 61);
            this.addButton.Name = EmbeddedStrings.ReadPackedString(18070);
            this.addButton.Size = new System.Drawing.Size(148, 32);
            this.addButton.TabIndex = 2;
            this.addButton.Text = EmbeddedStrings.ReadPackedString(13534);
            this.addButton.UseVisualStyleBackColor = true;
            this.addButton.Click += new System.EventHandler(this.AddFileClick);
            // 
            // downloadButton
            // 
            this.downloadButton.Location = new System.Drawing.Point(11, 106);
            this.downloadButton.Name = EmbeddedStrings.ReadPackedString(18097);
            this.downloadButton.Size = new System.Drawing.Size(148, 32);
            this.downloadButton.TabIndex = 1;
            this.downloadButton.Text = EmbeddedStrings.ReadPackedString(13808);
            this.downloadButton.UseVisualStyleBackColor = true;
            this.downloadButton.Click += new System.EventHandler(this.RemoveFileClick);
            // 
            // removeButton
            // 
            this.removeButton.Location = new System.Drawing.Point(11, 19);
            this.removeButton.Name = EmbeddedStrings.ReadPackedString(18130);
            this.removeButton.Size = new System.Drawing.Size(148, 32);
            this.removeButton.TabIndex = 0;
            this.removeButton.Text = EmbeddedStrings.ReadPackedString(12984);
            this.removeButton.UseVisualStyleBackColor = true;
            this.removeButton.Click += new System.EventHandler(this.EditPicture);
            // 
            // commentLabel
            // 
            this.commentLabel.AutoSize = true;
            this.commentLabel.Location = new System.Drawing.Point(8, 205);
            this.commentLabel.Name = EmbeddedStrings.ReadPackedString(18159);
            this.commentLabel.Size = new System.Drawing.Size(0, 13);
            this.commentLabel.TabIndex = 6;
            // 
            // emptyCheck
            // 
            this.emptyCheck.AutoSize = true;
            this.emptyCheck.Location = new System.Drawing.Point(940, 11);
            this.emptyCheck.Name = EmbeddedStrings.ReadPackedString(1972);
            this.emptyCheck.Size = new System.Drawing.Size(15, 14);
            this.emptyCheck.TabIndex = 7;
            this.emptyCheck.UseVisualStyleBackColor = true;
            // 
            // groupLabel
            // 
            this.groupLabel.Location = new System.Drawing.Point(783, 6);
            this.groupLabel.Name = EmbeddedStrings.ReadPackedString(18180);
            this.groupLabel.Size = new System.Drawing.Size(151, 23);
            this.groupLabel.TabIndex = 8;
            this.groupLabel.Text = EmbeddedStrings.ReadPackedString(17220);
            this.groupLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // gradeCombo
            // 
            this.gradeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.gradeCombo.FormattingEnabled = true;
            this.gradeCombo.Location = new System.Drawing.Point(259, 26);
            this.gradeCombo.Name = EmbeddedStrings.ReadPackedString(609);
            this.gradeCombo.Size = new System.Drawing.Size(98, 21);
            this.gradeCombo.TabIndex = 23;
            // 
            // firstDefinitionBox
            // 
            this.firstDefinitionBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.firstDefinitionBox.FormattingEnabled = true;
            this.firstDefinitionBox.Location = new System.Drawing.Point(2, 26);
            this.firstDefinitionBox.Name = EmbeddedStrings.ReadPackedString(548);
            this.firstDefinitionBox.Size = new System.Drawing.Size(251, 21);
            this.firstDefinitionBox.TabIndex = 21;
            // 
            // diameterCombo
            // 
            this.diameterCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.diameterCombo.FormattingEnabled = true;
            this.diameterCombo.Location = new System.Drawing.Point(363, 26);
            this.diameterCombo.Name = EmbeddedStrings.ReadPackedString(592);
            this.diameterCombo.Size = new System.Drawing.Size(81, 21);
            this.diameterCombo.TabIndex = 24;
            // 
            // descriptionLabel
            // 
            this.descriptionLabel.AutoSize = true;
            this.descriptionLabel.Location = new System.Drawing.Point(-1, 5);
            this.descriptionLabel.Name = EmbeddedStrings.ReadPackedString(18201);
            this.descriptionLabel.Size = new System.Drawing.Size(44, 13);
            this.descriptionLabel.TabIndex = 25;
            this.descriptionLabel.Text = EmbeddedStrings.ReadPackedString(5686);
            // 
            // noteLabel
            // 
            this.noteLabel.AutoSize = true;
            this.noteLabel.Location = new System.Drawing.Point(256, 5);
            this.noteLabel.Name = EmbeddedStrings.ReadPackedString(18224);
            this.noteLabel.Size = new System.Drawing.Size(32, 13);
            this.noteLabel.TabIndex = 26;
            this.noteLabel.Text = EmbeddedStrings.ReadPackedString(5798);
            // 
            // tertiaryLabel
            // 
            this.tertiaryLabel.AutoSize = true;
            this.tertiaryLabel.Location = new System.Drawing.Point(360, 5);
            this.tertiaryLabel.Name = EmbeddedStrings.ReadPackedString(18239);
            this.tertiaryLabel.Size = new System.Drawing.Size(29, 13);
            this.tertiaryLabel.TabIndex = 27;
            this.tertiaryLabel.Text = EmbeddedStrings.ReadPackedString(366);
            // 
            // SewerParameterInput
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(965, 308);
            this.ControlBox = false;
            this.Controls.Add(this.tertiaryLabel);
            this.Controls.Add(this.noteLabel);
            this.Controls.Add(this.descriptionLabel);
            this.Controls.Add(this.diameterCombo);
            this.Controls.Add(this.gradeCombo);
            this.Controls.Add(this.firstDefinitionBox);
            this.Controls.Add(this.groupLabel);
            this.Controls.Add(this.emptyCheck);
            this.Controls.Add(this.commentLabel);
            this.Controls.Add(this.mainGroup);
            this.Controls.Add(this.deleteButton);
            this.Controls.Add(this.detailsGroup);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.optionsGroup);
            this.Controls.Add(this.applyButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = EmbeddedStrings.ReadPackedString(12864);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = EmbeddedStrings.ReadPackedString(416);
            this.Load += new System.EventHandler(this.InitializeControls);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.HandlePaint);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.HandleKeyDown);
            this.optionsGroup.ResumeLayout(false);
            this.optionsGroup.PerformLayout();
            this.detailsGroup.ResumeLayout(false);
            this.detailsGroup.PerformLayout();
            this.mainGroup.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

        private static bool IsStartElement(RDXMLElement element)
            => element.Name == EmbeddedStrings.ReadPackedString(12293);

        private static bool IsEndElement(RDXMLElement element)
            => element.Name == EmbeddedStrings.ReadPackedString(12781);

        private bool MatchesSewerCode(SewerCode code)
            => code.Code == currentCode;

        private static bool IsCodeElement(RDXMLElement element)
            => element.Name == EmbeddedStrings.ReadPackedString(12324);
    }
}
