/*
 * Shows and edits the entries of a code set: one list of defect codes that carry three rules, plus
 * twelve lists of code and definition pairs, all taken from a Sewer built for the code-set name.
 * The toggle buttons in the Conditions group choose which list is copied into the single DataTable
 * bound to the grid, and they record that choice in currentKind. Every add, edit and remove
 * handler switches on currentKind, so the list and the grid row change together. In editing mode
 * OK writes all thirteen lists to DefectCodes.xml in CaldeRex's template folder. In select-only
 * mode, OK or a double-click stores the chosen code and its definition on CaldeRex instead, and
 * rowIndex, kept current by the click, selection and search handlers, names the row each action
 * works on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Support;

namespace Ralbevan
{

	/// <summary>
	/// Both constructors read CaldeRex.Instance before the form is shown, for the language and, in
	/// the parameterless one, the code-set name, so CaldeRex must be usable before this form is
	/// created.
	/// </summary>
	public class DefectCodesXML : System.Windows.Forms.Form
	{
		/// <summary>
		/// Names the list currently shown in the grid. The CheckedChanged handlers set it, and the
		/// add, edit, remove and select-only paths switch on it to reach the matching list field
		/// and dialog texts.
		/// </summary>
		private enum DefectKind
		{
			Materials,
			Percent,
			Joint,
			Clock,
			Grade,
			Code,
			Band,
			FlowDirection,
			Shape,
			Use,
			Lining,
			Purpose,
			Weather
		};

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.DataGridView DefectCodesGrid;
		private System.Windows.Forms.Button OK;
		private System.Windows.Forms.Button Cancel;
		private System.Windows.Forms.Button add;
		private System.Windows.Forms.TextBox txtCode;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Button edit;
		private System.Windows.Forms.RadioButton SC;
		private System.Windows.Forms.RadioButton JO;
		private System.Windows.Forms.RadioButton GR;
		private System.Windows.Forms.RadioButton MA;
		private System.Windows.Forms.RadioButton US;
		private System.Windows.Forms.RadioButton SH;
		private System.Windows.Forms.GroupBox grpSewer;
		private System.Windows.Forms.RadioButton PU;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button btnBrowse;
		private System.Windows.Forms.RadioButton BD;
		private System.Windows.Forms.RadioButton CD;
		private System.Windows.Forms.RadioButton LI;
		private System.Windows.Forms.RadioButton FD;
		private System.Windows.Forms.RadioButton PE;
		private System.Windows.Forms.RadioButton WE;

		/// <summary>
		/// Title prefix shown before the list name; ChangeLanguage sets it to codSet.
		/// </summary>
		private string defStyle;
		/// <summary>
		/// The title and prompt pairs below are filled by ChangeLanguage and passed to
		/// SewerDefinitionBox by add_Click and btnBrowse_Click, one pair per kind.
		/// </summary>
		private string bandTitle;
		private string bandPrompt;
		private string clockTitle;
		private string clockPrompt;
		private string flowTitle;
		private string flowPrompt;
		private string gradeTitle;
		private string gradePrompt;
		private string jointTitle;
		private string jointPrompt;
		private string materialTitle;
		private string materialPrompt;
		private string percentTitle;
		private string percentPrompt;
		private string shapeTitle;
		private string shapePrompt;
		private string useTitle;
		private string usePrompt;
		private string liningTitle;
		private string liningPrompt;
		private string purposeTitle;
		private string purposePrompt;
		private string weatherTitle;
		private string weatherPrompt;
		private string codeTitle;
		private string codePrompt;
		/// <summary>
		/// The definitionOk and definitionCancel texts label the SewerDefinitionBox buttons; the
		/// codeOk and codeCancel texts label the SewerCodeBox buttons.
		/// </summary>
		private string definitionOkText;
		private string definitionCancelText;
		private string codeOkText;
		private string codeCancelText;
		/// <summary>
		/// Localized header texts, used both for the grid columns and for the labels in
		/// SewerDefinitionBox.
		/// </summary>
		private string cCode;
		private string cDefinition;
		/// <summary>
		/// Appended to the "already exists" message whenever a duplicate code is entered.
		/// </summary>
		private string messageWrite;
		/// <summary>
		/// Code passed to the select-only constructor; Load highlights it through
		/// DefinitionSelected.
		/// </summary>
		private string selectedCode;
		private DefectKind currentKind;
		/// <summary>
		/// Source of every list field; CreateVariables replaces it with a new Sewer for codSet on
		/// each call.
		/// </summary>
		private Sewer cSewer;
		private System.Collections.Generic.List<Sewer.SewerCode> SewerCodes;
		private System.Collections.Generic.List<Sewer.SewerCodeTemplate> SewerTemplateCodes;
		private System.Collections.Generic.List<Sewer.SewerDefinition> SewerWeather;
		private System.Collections.Generic.List<Sewer.SewerDefinition> SewerPurpose;
		private System.Collections.Generic.List<Sewer.SewerDefinition> SewerGrade;
		private System.Collections.Generic.List<Sewer.SewerDefinition> SewerMaterial;
		private System.Collections.Generic.List<Sewer.SewerDefinition> SewerClock;
		private System.Collections.Generic.List<Sewer.SewerDefinition> SewerPercent;
		private System.Collections.Generic.List<Sewer.SewerDefinition> SewerJoint;
		private System.Collections.Generic.List<Sewer.SewerDefinition> SewerLining;
		private System.Collections.Generic.List<Sewer.SewerDefinition> SewerShape;
		private System.Collections.Generic.List<Sewer.SewerDefinition> SewerUse;
		private System.Collections.Generic.List<Sewer.SewerDefinition> SewerBanding;
		private System.Collections.Generic.List<Sewer.SewerDefinition> SewerFlow;
		/// <summary>
		/// Holds the last document built by WriteClassificationCode, which replaces it on each
		/// save.
		/// </summary>
		private XmlDocument doc;
		private CaldeRex myCaldeRex;
		private SettingsManager myLocal;
		/// <summary>
		/// Single table shared by all kinds: each CheckedChanged handler clears it and refills it
		/// from one list, so its rows always belong to currentKind.
		/// </summary>
		private System.Data.DataTable dtStrips;
		/// <summary>
		/// Index of the grid row the handlers act on. It is -1 after a codes reload or a
		/// column-header click, and it can differ from the selected row if a handler changes the
		/// selection without updating it.
		/// </summary>
		private int rowIndex;
		/// <summary>
		/// When true the grid is read-only, the editing controls are hidden, and OK or a
		/// double-click returns the chosen code through CaldeRex.
		/// </summary>
		private bool selectOnly;
		private string errorTitle;
		private string messageTitle;
		/// <summary>
		/// Code-set name, used to build the Sewer in CreateVariables and as the title prefix in
		/// ChangeLanguage.
		/// </summary>
		private string codSet;
		private string invalidCodeTitle;

		/// <summary>
		/// Editing mode, using CaldeRex's current defect code template as the code set.
		/// </summary>
		public DefectCodesXML()
		{
			myCaldeRex = CaldeRex.Instance;
			myLocal = new SettingsManager();
			// codSet must be set before ChangeLanguage, which copies it into the title prefix, and
			// before CreateVariables, which builds the Sewer from it.
			codSet = myCaldeRex.DefectCodeTemplate;
			InitializeComponent();
			ChangeLanguage();
			CreateVariables();
			DefectCodesGrid.ColumnHeadersVisible = true;
			DefectCodesGrid.AllowUserToAddRows = false;
			// Binding a table that has columns but no rows makes the grid create one column per
			// DataColumn, which is why the next lines can find Code, Definition and the Rule
			// columns by name; the rows arrive later, when Load checks SC.
			dtStrips = LoadDataTable();
			DefectCodesGrid.DataSource = dtStrips;
			DefectCodesGrid.RowHeadersWidth = 50;
			// Column 0 is Code, the first column LoadDataTable adds.
			DefectCodesGrid.Columns[0].Width = 70;
			DefectCodesGrid.Columns["Code"].HeaderText = cCode;
			DefectCodesGrid.Columns["Definition"].HeaderText = cDefinition;
			DefectCodesGrid.Columns["Definition"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			// The Rule columns stay in the table so code entries keep their rules, but they are
			// hidden from view.
			DefectCodesGrid.Columns["Rule1"].Visible = false;
			DefectCodesGrid.Columns["Rule2"].Visible = false;
			DefectCodesGrid.Columns["Rule3"].Visible = false;
			selectOnly = false;
			// Only this constructor gives the buttons DialogResult values, so in editing mode the
			// buttons themselves hand their result to a modal caller.
			OK.DialogResult = DialogResult.OK;
			Cancel.DialogResult = DialogResult.Cancel;
			// Builds a new Sewer for codSet again and replaces every list field with its lists,
			// dropping the ones made by the earlier call.
			CreateVariables();
		}

		/// <summary>
		/// Select-only use passes SelectOnly as true; theCode is pre-selected when the form loads
		/// and CodeSet names the code set to load and show in the title.
		/// </summary>
		public DefectCodesXML(bool SelectOnly, string theCode, string CodeSet)
		{
			codSet = CodeSet;
			selectedCode = theCode;
			myCaldeRex = CaldeRex.Instance;
			myLocal = new SettingsManager();
			InitializeComponent();
			ChangeLanguage();
			// The edit button runs RemoveSelectedRow, so disabling it stops entries from being
			// removed through this constructor.
			edit.Enabled = false;
			DefectCodesGrid.ColumnHeadersVisible = true;
			DefectCodesGrid.AllowUserToAddRows = false;
			dtStrips = LoadDataTable();
			DefectCodesGrid.DataSource = dtStrips;
			DefectCodesGrid.RowHeadersWidth = 50;
			DefectCodesGrid.Columns[0].Width = 70;
			DefectCodesGrid.Columns["Code"].HeaderText = cCode;
			DefectCodesGrid.Columns["Definition"].HeaderText = cDefinition;
			DefectCodesGrid.Columns["Definition"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			DefectCodesGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			DefectCodesGrid.Columns["Rule1"].Visible = false;
			DefectCodesGrid.Columns["Rule2"].Visible = false;
			DefectCodesGrid.Columns["Rule3"].Visible = false;
			CreateVariables();
			int selRows = DefectCodesGrid.SelectedRows.Count;
			// Clears any row the grid selected on binding, so nothing is picked until Load or the
			// user chooses one.
			DefectCodesGrid.ClearSelection();
			selectOnly = SelectOnly;
			if (SelectOnly) DefectCodesGrid.ReadOnly = true;
			if (selectOnly)
			{
				grpSewer.Visible = false;
				panel1.Visible = false;
				// Shrinks the form to the grid plus an equal margin on each side: with the
				// designer values, 758 + 2 × 12 + 5 gives 787 pixels, which cuts off the hidden
				// Conditions group.
				this.Width = DefectCodesGrid.Width + (2 * DefectCodesGrid.Location.X) + 5;
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Designer layout. The thirteen toggle buttons share grpSewer, so checking one unchecks
		/// the others. The grid edits only programmatically and allows one selected row at most.
		/// ControlBox is off, so OK and Cancel are the only buttons that close the form. The texts
		/// set here are replaced by ChangeLanguage.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.DefectCodesGrid = new System.Windows.Forms.DataGridView();
			this.OK = new System.Windows.Forms.Button();
			this.Cancel = new System.Windows.Forms.Button();
			this.edit = new System.Windows.Forms.Button();
			this.txtCode = new System.Windows.Forms.TextBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.btnBrowse = new System.Windows.Forms.Button();
			this.SC = new System.Windows.Forms.RadioButton();
			this.LI = new System.Windows.Forms.RadioButton();
			this.BD = new System.Windows.Forms.RadioButton();
			this.CD = new System.Windows.Forms.RadioButton();
			this.FD = new System.Windows.Forms.RadioButton();
			this.MA = new System.Windows.Forms.RadioButton();
			this.grpSewer = new System.Windows.Forms.GroupBox();
			this.WE = new System.Windows.Forms.RadioButton();
			this.PE = new System.Windows.Forms.RadioButton();
			this.JO = new System.Windows.Forms.RadioButton();
			this.GR = new System.Windows.Forms.RadioButton();
			this.US = new System.Windows.Forms.RadioButton();
			this.PU = new System.Windows.Forms.RadioButton();
			this.SH = new System.Windows.Forms.RadioButton();
			this.panel1 = new System.Windows.Forms.Panel();
			this.add = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.DefectCodesGrid)).BeginInit();
			this.grpSewer.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// DefectCodesGrid
			// 
			this.DefectCodesGrid.AllowUserToAddRows = false;
			this.DefectCodesGrid.AllowUserToDeleteRows = false;
			this.DefectCodesGrid.AllowUserToResizeColumns = false;
			this.DefectCodesGrid.AllowUserToResizeRows = false;
			this.DefectCodesGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			this.DefectCodesGrid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
			this.DefectCodesGrid.Location = new System.Drawing.Point(12, 12);
			this.DefectCodesGrid.MultiSelect = false;
			this.DefectCodesGrid.Name = "DefectCodesGrid";
			this.DefectCodesGrid.RowHeadersWidth = 90;
			this.DefectCodesGrid.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.DefectCodesGrid.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.DefectCodesGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.DefectCodesGrid.Size = new System.Drawing.Size(758, 444);
			this.DefectCodesGrid.TabIndex = 2;
			this.DefectCodesGrid.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.row_selected);
			this.DefectCodesGrid.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.CellDoubleClick);
			this.DefectCodesGrid.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.ColumnHeaderMouseClick);
			this.DefectCodesGrid.CurrentCellChanged += new System.EventHandler(this.DefectCodesGrid_CurrentCellChanged);
			this.DefectCodesGrid.RowHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.RowHeaderMouseClick);
			this.DefectCodesGrid.SelectionChanged += new System.EventHandler(this.DefectCodesGrid_SelectionChanged);
			// 
			// OK
			// 
			this.OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.OK.Location = new System.Drawing.Point(645, 488);
			this.OK.Name = "OK";
			this.OK.Size = new System.Drawing.Size(125, 34);
			this.OK.TabIndex = 3;
			this.OK.Text = "OK";
			this.OK.UseVisualStyleBackColor = true;
			this.OK.Click += new System.EventHandler(this.OK_Click);
			// 
			// Cancel
			// 
			this.Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.Cancel.Location = new System.Drawing.Point(786, 488);
			this.Cancel.Name = "Cancel";
			this.Cancel.Size = new System.Drawing.Size(128, 34);
			this.Cancel.TabIndex = 4;
			this.Cancel.Text = "Cancel";
			this.Cancel.UseVisualStyleBackColor = true;
			this.Cancel.Click += new System.EventHandler(this.Cancel_Click);
			// 
			// edit
			// 
			this.edit.Location = new System.Drawing.Point(275, 4);
			this.edit.Name = "edit";
			this.edit.Size = new System.Drawing.Size(125, 34);
			this.edit.TabIndex = 5;
			this.edit.Text = "Save Changes";
			this.edit.UseVisualStyleBackColor = true;
			this.edit.Click += new System.EventHandler(this.RemoveSelectedRow);
			// 
			// txtCode
			// 
			this.txtCode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.txtCode.Location = new System.Drawing.Point(12, 498);
			this.txtCode.Name = "txtCode";
			this.txtCode.Size = new System.Drawing.Size(183, 20);
			this.txtCode.TabIndex = 0;
			this.txtCode.TextChanged += new System.EventHandler(this.txtCode_TextChanged);
			// 
			// btnBrowse
			// 
			this.btnBrowse.Location = new System.Drawing.Point(156, 4);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new System.Drawing.Size(100, 33);
			this.btnBrowse.TabIndex = 10;
			this.btnBrowse.Text = "Browse";
			this.btnBrowse.UseVisualStyleBackColor = true;
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// SC
			// 
			this.SC.Appearance = System.Windows.Forms.Appearance.Button;
			this.SC.Location = new System.Drawing.Point(7, 25);
			this.SC.Name = "SC";
			this.SC.Size = new System.Drawing.Size(110, 23);
			this.SC.TabIndex = 0;
			this.SC.TabStop = true;
			this.SC.Text = "Codes";
			this.SC.UseVisualStyleBackColor = true;
			this.SC.CheckedChanged += new System.EventHandler(this.SC_CheckedChanged);
			// 
			// LI
			// 
			this.LI.Appearance = System.Windows.Forms.Appearance.Button;
			this.LI.Location = new System.Drawing.Point(7, 141);
			this.LI.Name = "LI";
			this.LI.Size = new System.Drawing.Size(110, 23);
			this.LI.TabIndex = 4;
			this.LI.TabStop = true;
			this.LI.Text = "Joint";
			this.LI.UseVisualStyleBackColor = true;
			this.LI.CheckedChanged += new System.EventHandler(this.LI_CheckedChanged);
			// 
			// BD
			// 
			this.BD.Appearance = System.Windows.Forms.Appearance.Button;
			this.BD.Location = new System.Drawing.Point(7, 54);
			this.BD.Name = "BD";
			this.BD.Size = new System.Drawing.Size(110, 23);
			this.BD.TabIndex = 1;
			this.BD.TabStop = true;
			this.BD.Text = "Material";
			this.BD.UseVisualStyleBackColor = true;
			this.BD.CheckedChanged += new System.EventHandler(this.BD_CheckedChanged);
			// 
			// CD
			// 
			this.CD.Appearance = System.Windows.Forms.Appearance.Button;
			this.CD.Location = new System.Drawing.Point(7, 170);
			this.CD.Name = "CD";
			this.CD.Size = new System.Drawing.Size(110, 23);
			this.CD.TabIndex = 5;
			this.CD.TabStop = true;
			this.CD.Text = "Bands";
			this.CD.UseVisualStyleBackColor = true;
			this.CD.CheckedChanged += new System.EventHandler(this.CD_CheckedChanged);
			// 
			// FD
			// 
			this.FD.Appearance = System.Windows.Forms.Appearance.Button;
			this.FD.Location = new System.Drawing.Point(7, 83);
			this.FD.Name = "FD";
			this.FD.Size = new System.Drawing.Size(110, 23);
			this.FD.TabIndex = 2;
			this.FD.TabStop = true;
			this.FD.Text = "Shapes";
			this.FD.UseVisualStyleBackColor = true;
			this.FD.CheckedChanged += new System.EventHandler(this.FD_CheckedChanged);
			// 
			// MA
			// 
			this.MA.Appearance = System.Windows.Forms.Appearance.Button;
			this.MA.Location = new System.Drawing.Point(7, 112);
			this.MA.Name = "MA";
			this.MA.Size = new System.Drawing.Size(110, 23);
			this.MA.TabIndex = 3;
			this.MA.TabStop = true;
			this.MA.Text = "Grade";
			this.MA.UseVisualStyleBackColor = true;
			this.MA.CheckedChanged += new System.EventHandler(this.MA_CheckedChanged);
			// 
			// grpSewer
			// 
			this.grpSewer.Controls.Add(this.WE);
			this.grpSewer.Controls.Add(this.PE);
			this.grpSewer.Controls.Add(this.JO);
			this.grpSewer.Controls.Add(this.GR);
			this.grpSewer.Controls.Add(this.US);
			this.grpSewer.Controls.Add(this.PU);
			this.grpSewer.Controls.Add(this.SH);
			this.grpSewer.Controls.Add(this.CD);
			this.grpSewer.Controls.Add(this.LI);
			this.grpSewer.Controls.Add(this.MA);
			this.grpSewer.Controls.Add(this.FD);
			this.grpSewer.Controls.Add(this.BD);
			this.grpSewer.Controls.Add(this.SC);
			this.grpSewer.Location = new System.Drawing.Point(797, 22);
			this.grpSewer.Name = "grpSewer";
			this.grpSewer.Size = new System.Drawing.Size(123, 414);
			this.grpSewer.TabIndex = 11;
			this.grpSewer.TabStop = false;
			this.grpSewer.Text = "Conditions";
			// 
			// WE
			// 
			this.WE.Appearance = System.Windows.Forms.Appearance.Button;
			this.WE.Location = new System.Drawing.Point(7, 373);
			this.WE.Name = "WE";
			this.WE.Size = new System.Drawing.Size(110, 23);
			this.WE.TabIndex = 12;
			this.WE.TabStop = true;
			this.WE.Text = "Weather";
			this.WE.UseVisualStyleBackColor = true;
			this.WE.CheckedChanged += new System.EventHandler(this.WE_CheckedChanged);
			// 
			// PE
			// 
			this.PE.Appearance = System.Windows.Forms.Appearance.Button;
			this.PE.Location = new System.Drawing.Point(7, 344);
			this.PE.Name = "PE";
			this.PE.Size = new System.Drawing.Size(110, 23);
			this.PE.TabIndex = 11;
			this.PE.TabStop = true;
			this.PE.Text = "Purpose";
			this.PE.UseVisualStyleBackColor = true;
			this.PE.CheckedChanged += new System.EventHandler(this.PE_CheckedChanged);
			// 
			// JO
			// 
			this.JO.Appearance = System.Windows.Forms.Appearance.Button;
			this.JO.Location = new System.Drawing.Point(7, 315);
			this.JO.Name = "JO";
			this.JO.Size = new System.Drawing.Size(110, 23);
			this.JO.TabIndex = 10;
            this.JO.TabStop = true;
			this.JO.Text = "Lining";
			this.JO.UseVisualStyleBackColor = true;
			this.JO.CheckedChanged += new System.EventHandler(this.JO_CheckedChanged);
			// 
			// GR
			// 
			this.GR.Appearance = System.Windows.Forms.Appearance.Button;
			this.GR.Location = new System.Drawing.Point(7, 286);
			this.GR.Name = "GR";
			this.GR.Size = new System.Drawing.Size(110, 23);
			this.GR.TabIndex = 9;
			this.GR.TabStop = true;
			this.GR.Text = "Use";
			this.GR.UseVisualStyleBackColor = true;
			this.GR.CheckedChanged += new System.EventHandler(this.GR_CheckedChanged);
			// 
			// US
			// 
			this.US.Appearance = System.Windows.Forms.Appearance.Button;
			this.US.Location = new System.Drawing.Point(7, 257);
			this.US.Name = "US";
			this.US.Size = new System.Drawing.Size(110, 23);
			this.US.TabIndex = 8;
			this.US.TabStop = true;
			this.US.Text = "FlowDirection";
			this.US.UseVisualStyleBackColor = true;
			this.US.CheckedChanged += new System.EventHandler(this.US_CheckedChanged);
			// 
			// PU
			// 
			this.PU.Appearance = System.Windows.Forms.Appearance.Button;
			this.PU.Location = new System.Drawing.Point(7, 228);
			this.PU.Name = "PU";
			this.PU.Size = new System.Drawing.Size(110, 23);
			this.PU.TabIndex = 7;
			this.PU.TabStop = true;
			this.PU.Text = "Clocking";
			this.PU.UseVisualStyleBackColor = true;
			this.PU.CheckedChanged += new System.EventHandler(this.PU_CheckedChanged);
			// 
			// SH
			// 
			this.SH.Appearance = System.Windows.Forms.Appearance.Button;
			this.SH.Location = new System.Drawing.Point(7, 199);
			this.SH.Name = "SH";
			this.SH.Size = new System.Drawing.Size(110, 23);
			this.SH.TabIndex = 6;
			this.SH.TabStop = true;
			this.SH.Text = "Percentage";
			this.SH.UseVisualStyleBackColor = true;
			this.SH.CheckedChanged += new System.EventHandler(this.SH_CheckedChanged);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.add);
			this.panel1.Controls.Add(this.btnBrowse);
			this.panel1.Controls.Add(this.edit);
			this.panel1.Location = new System.Drawing.Point(225, 484);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(414, 57);
			this.panel1.TabIndex = 12;
			// 
			// add
			// 
			this.add.Location = new System.Drawing.Point(34, 4);
			this.add.Name = "add";
			this.add.Size = new System.Drawing.Size(100, 33);
			this.add.TabIndex = 11;
			this.add.Text = "Add new code";
			this.add.UseVisualStyleBackColor = true;
			this.add.Click += new System.EventHandler(this.add_Click);
			// 
			// DefectCodesXML
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(933, 548);
			this.ControlBox = false;
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.grpSewer);
			this.Controls.Add(this.txtCode);
			this.Controls.Add(this.Cancel);
			this.Controls.Add(this.OK);
			this.Controls.Add(this.DefectCodesGrid);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "DefectCodesXML";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Defect Codes";
			this.Load += new System.EventHandler(this.DefectCodes_Load);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DefectCodesXML_KeyDown);
			((System.ComponentModel.ISupportInitialize)(this.DefectCodesGrid)).EndInit();
			this.grpSewer.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
 
		private void OK_Click(System.Object sender, System.EventArgs e)
		{
			// Saving or returning a code happens only while a row is selected; with nothing
			// selected the handler does nothing.
			if (DefectCodesGrid.SelectedRows.Count > 0)
			{
				if (selectOnly == false)
				{
					// Saves every list, not just the one on screen, overwriting DefectCodes.xml in
					// the template folder.
					WriteClassificationCode(myCaldeRex.SewerTemplateFolder);
				}
				else
				{

					// In select-only mode Load checks SC and the group is hidden, so the code list
					// is the one shown.
					if (currentKind == DefectKind.Code)
					{
						// rowIndex is -1 after a reload or a column-header click; OK then returns
						// and leaves the form open until a row is clicked.
						if (rowIndex >= 0)
						{
							// Cells 0 and 1 are Code and Definition, read as the text the grid
							// displays.
							myCaldeRex.DefectCode = DefectCodesGrid.Rows[rowIndex].Cells[0].FormattedValue.ToString();
							myCaldeRex.DefectCodeDescription = DefectCodesGrid.Rows[rowIndex].Cells[1].FormattedValue.ToString();
						}
						else 
						{
							return;
						}
					}
				}
				// Hides rather than disposes, so the caller can still read DialogResult and the
				// CaldeRex values.
				DialogResult = DialogResult.OK;
				Hide();
			}
		}

		/// <summary>
		/// Writes the grid rows as "code - definition" lines to strFilename, replacing any existing
		/// file. The loop stops one short of Rows.Count, so five rows give lines for rows 0 to 3.
		/// The table parameter is not read.
		/// </summary>
		private void DataReadingError(System.Data.DataTable lstBox, string strFilename )
		{
			StreamWriter theDocument = new StreamWriter(strFilename);

			for (int count = 0; count < DefectCodesGrid.Rows.Count-1; count++)
			{
				string strCode = DefectCodesGrid.Rows[count].Cells[0].Value.ToString();
				string strDef = DefectCodesGrid.Rows[count].Cells[1].Value.ToString();
				string strText = strCode + " - " + strDef;
				theDocument.WriteLine(strText);
			}

			theDocument.Close();
		}

		/// <summary>
		/// Builds a new document from the in-memory lists, not from the grid, so edits to any kind
		/// made since the form loaded are all included.
		/// </summary>
		void WriteClassificationCode(string filePath)
		{
			doc = new XmlDocument();
			XmlDeclaration xmldecl;
			xmldecl = doc.CreateXmlDeclaration("1.0", "UTF-8", null);

			XmlElement root = doc.CreateElement("PACP");
			// DocumentElement is still null here, and InsertBefore with a null reference appends,
			// so the declaration comes first and the root added next follows it.
			XmlNode docNode = doc.InsertBefore(xmldecl, doc.DocumentElement);
			XmlNode oldroot = doc.AppendChild(root);

			// Each list gets one section under the root in a fixed order: Material, Percentage,
			// Joint, Clocking, Grade, Lateral, Bands, FlowDirection, Shape, Use, Lining, Purpose,
			// Weather.
			XmlElement tab0003 = doc.CreateElement("Material");
			doc.DocumentElement.AppendChild(tab0003);
  			WriteSSDEF(doc, SewerMaterial, tab0003);

			XmlElement tab0011 = doc.CreateElement("Percentage");
			XmlNode newNode10 = doc.DocumentElement.AppendChild(tab0011);
  			WriteSSDEF(doc, SewerPercent, tab0011);

			XmlElement tab0016 = doc.CreateElement("Joint");
			XmlNode newNode7 = doc.DocumentElement.AppendChild(tab0016);
  			WriteSSDEF(doc, SewerJoint, tab0016);

			XmlElement tab0001 = doc.CreateElement("Clocking");
			XmlNode newNode1 = doc.DocumentElement.AppendChild(tab0001);
  			WriteSSDEF(doc, SewerClock, tab0001);
 
			XmlElement tab0014 = doc.CreateElement("Grade");
			doc.DocumentElement.AppendChild(tab0014);
  			WriteSSDEF(doc, SewerGrade, tab0014);

			// The defect codes go under "Lateral" and are written with their three rules by
			// WriteSSCODES; every other section holds only Code and Definition.
			XmlElement tab0005 = doc.CreateElement("Lateral");
			XmlNode newNode5 = doc.DocumentElement.AppendChild(tab0005);
			WriteSSCODES(doc, SewerCodes, tab0005);

			XmlElement tab0012 = doc.CreateElement("Bands");
			XmlNode newNode6 = doc.DocumentElement.AppendChild(tab0012);
  			WriteSSDEF(doc, SewerBanding, tab0012);

			XmlElement tab0004 = doc.CreateElement("FlowDirection");
			doc.DocumentElement.AppendChild(tab0004);
  			WriteSSDEF(doc, SewerFlow, tab0004);

			XmlElement tab0017 = doc.CreateElement("Shape");
			XmlNode newNode8 = doc.DocumentElement.AppendChild(tab0017);
  			WriteSSDEF(doc, SewerShape, tab0017);

			XmlElement tab0013 = doc.CreateElement("Use");
			doc.DocumentElement.AppendChild(tab0013);
  			WriteSSDEF(doc, SewerUse, tab0013);

			XmlElement tab0015 = doc.CreateElement("Lining");
			XmlNode newNode9 = doc.DocumentElement.AppendChild(tab0015);
  			WriteSSDEF(doc, SewerLining, tab0015);

			XmlElement tab0010 = doc.CreateElement("Purpose");
			doc.DocumentElement.AppendChild(tab0010);
  			WriteSSDEF(doc, SewerPurpose, tab0010);

			XmlElement tab0008 = doc.CreateElement("Weather");
			XmlNode newNode12 = doc.DocumentElement.AppendChild(tab0008);
  			WriteSSDEF(doc, SewerWeather, tab0008);

			// Overwrites the file; a folder of "Templates" gives "Templates\DefectCodes.xml".
			// XmlDocument.Save throws if the folder does not exist.
			doc.Save(filePath + "\\DefectCodes.xml");
		}
 
		/// <summary>
		/// Writes one Component per code, with Code, Definition, Rule1, Rule2 and Rule3 children
		/// whose text sits in CDATA sections, so characters such as &lt; and &amp; are stored
		/// without escaping.
		/// </summary>
		private void WriteSSCODES(XmlDocument doc, System.Collections.Generic.List<Sewer.SewerCode> theList, XmlElement theElement)
 
		{
			foreach(Sewer.SewerCode theCode in theList)
			{
				Sewer.SewerCode code = theCode;

				XmlElement ele = doc.CreateElement("Component");

				XmlElement codeElement = doc.CreateElement("Code");
				XmlNode newText0 = codeElement.AppendChild(doc.CreateCDataSection(code.Code));
				XmlNode newcode = ele.AppendChild(codeElement);
				// Appending ele again after each child is harmless: AppendChild first removes a
				// node already in the tree, and since ele is already the last child it stays where
				// it is, leaving one Component per code.
				XmlNode XMLCode = theElement.AppendChild(ele);

				XmlElement def = doc.CreateElement("Definition");
				def.AppendChild(doc.CreateCDataSection(code.Definition));
				ele.AppendChild(def);
				XmlNode XMLDef = theElement.AppendChild(ele);
		
				XmlElement codeRule1 = doc.CreateElement("Rule1");
				XmlNode newText1 = codeRule1.AppendChild(doc.CreateCDataSection(code.Rule1));
				XmlNode newrule1 = ele.AppendChild(codeRule1);
				XmlNode XMLR1 = theElement.AppendChild(ele);

				XmlElement codeRule2 = doc.CreateElement("Rule2");
				codeRule2.AppendChild(doc.CreateCDataSection(code.Rule2));
				XmlNode newrule2 = ele.AppendChild(codeRule2);
				XmlNode XMLR2 = theElement.AppendChild(ele);
				
				XmlElement codeRule3 = doc.CreateElement("Rule3");
				XmlNode newText3 = codeRule3.AppendChild(doc.CreateCDataSection(code.Rule3));
				ele.AppendChild(codeRule3);
				XmlNode XMLR3 = theElement.AppendChild(ele);
			}
		}

		/// <summary>
		/// Produces the same Component layout as WriteSSCODES, but with plain text nodes, which the
		/// writer escapes. Attaching the children before their text does not change the output.
		/// </summary>
		private void WriteSS1CODES(XmlDocument doc, System.Collections.Generic.List<Sewer.SewerCode> theList, XmlElement theElement)
 
		{
			foreach(Sewer.SewerCode theCode in theList)
			{
				Sewer.SewerCode code = theCode;

				XmlElement ele = doc.CreateElement("Component");

				XmlElement codeElement = doc.CreateElement("Code");
				XmlElement def = doc.CreateElement("Definition");
				XmlElement codeRule1 = doc.CreateElement("Rule1");
				XmlElement codeRule2 = doc.CreateElement("Rule2");
				XmlElement codeRule3 = doc.CreateElement("Rule3");

				XmlText xmlElementCode = doc.CreateTextNode(code.Code);
				XmlText xmlElementDef = doc.CreateTextNode(code.Definition);
				XmlText xmlElementRule1 = doc.CreateTextNode(code.Rule1);
				XmlText xmlElementRule2 = doc.CreateTextNode(code.Rule2);
				XmlText xmlElementRule3 = doc.CreateTextNode(code.Rule3);

				theElement.AppendChild(ele);
				ele.AppendChild(codeElement);
				XmlNode XMLDef = ele.AppendChild(def);
				ele.AppendChild(codeRule1);
				ele.AppendChild(codeRule2);
				ele.AppendChild(codeRule3);
				codeElement.AppendChild(xmlElementCode);
				def.AppendChild(xmlElementDef);
				codeRule1.AppendChild(xmlElementRule1);
				codeRule2.AppendChild(xmlElementRule2);
				codeRule3.AppendChild(xmlElementRule3);
			}
		}

		/// <summary>
		/// Writes one Component per definition, holding Code and Definition as CDATA; the repeated
		/// AppendChild of ele keeps a single Component, as in WriteSSCODES.
		/// </summary>
		private void WriteSSDEF(XmlDocument doc, System.Collections.Generic.List<Sewer.SewerDefinition> theList, XmlElement theElement)
 
		{
			foreach(Sewer.SewerDefinition theCode in theList)
			{
				Sewer.SewerDefinition code = theCode;

				XmlElement ele = doc.CreateElement("Component");
				XmlElement codeElement = doc.CreateElement("Code");
				XmlNode newText0 = codeElement.AppendChild(doc.CreateCDataSection(code.Code));
				XmlNode newcode = ele.AppendChild(codeElement);
				XmlNode XMLCode = theElement.AppendChild(ele);

				XmlElement def = doc.CreateElement("Definition");
				XmlNode newText1 = def.AppendChild(doc.CreateCDataSection(code.Definition));
				XmlNode newdef = ele.AppendChild(def);
				XmlNode XMLDef = theElement.AppendChild(ele);
			}
		}

		/// <summary>
		/// Text-node counterpart of WriteSSDEF: the same Component, Code and Definition layout,
		/// with the values escaped instead of wrapped in CDATA.
		/// </summary>
		private void WriteSS1DEF(XmlDocument doc, System.Collections.Generic.List<Sewer.SewerDefinition> theList, XmlElement theElement)
 
		{
			foreach(Sewer.SewerDefinition theCode in theList)
			{
				Sewer.SewerDefinition code = theCode;

				XmlElement ele = doc.CreateElement("Component");

				XmlElement codeElement = doc.CreateElement("Code");
				XmlText xmlElementCode = doc.CreateTextNode(code.Code);

				XmlElement def = doc.CreateElement("Definition");
				XmlText xmlElementDef = doc.CreateTextNode(code.Definition);

				XmlNode XMLCode = theElement.AppendChild(ele);
				ele.AppendChild(codeElement);
				XmlNode XMLDef = ele.AppendChild(def);
				codeElement.AppendChild(xmlElementCode);
				def.AppendChild(xmlElementDef);
			}
		}

		/// <summary>
		/// Creates the empty five-column schema shared by all kinds. Code is unique, and since a
		/// standalone DataTable compares case-insensitively by default, adding "ab" after "AB"
		/// throws ConstraintException. Rule cells stay DBNull for definition rows.
		/// </summary>
		private DataTable LoadDataTable()
		{
			DataTable table = new DataTable("Strips");

			DataColumn column;
			column = new DataColumn();
			column.DataType = System.Type.GetType("System.String");
			column.ColumnName = "Code";
			column.AutoIncrement = false;
			column.Caption = "Code";
			column.ReadOnly = false;
			column.Unique = true;
			table.Columns.Add(column); 

			column = new DataColumn();
			column.DataType = System.Type.GetType("System.String");
			column.ColumnName = "Definition";
			column.AutoIncrement = false;
			column.Caption = "Definition";
			column.ReadOnly = false;
			column.Unique = false; 
			table.Columns.Add(column);

			column = new DataColumn();
			column.DataType = System.Type.GetType("System.String");
			column.ColumnName = "Rule1";
			column.AutoIncrement = false;
			column.Caption = "Rule1";
			column.ReadOnly = false;
			column.Unique = false; 
			table.Columns.Add(column);

			column = new DataColumn();
			column.DataType = System.Type.GetType("System.String");
			column.ColumnName = "Rule2";
			column.AutoIncrement = false;
			column.Caption = "Rule2";
			column.ReadOnly = false;
			column.Unique = false; 
			table.Columns.Add(column); 

			column = new DataColumn();
			column.DataType = System.Type.GetType("System.String");
			column.ColumnName = "Rule3";
			column.AutoIncrement = false;
			column.Caption = "Rule3";
			column.ReadOnly = false;
			column.Unique = false; 
			table.Columns.Add(column);

			return table;
		}

		/// <summary>
		/// Refills the table with the defect codes, including their rules.
		/// </summary>
		private void LoadDataTable(ref DataTable dataTable)
		{
			DefectCodesGrid.ClearSelection();
			dataTable.Rows.Clear();
        
			DataRow row;
			foreach(Sewer.SewerCode thisCode in SewerCodes)
			{
				row = dataTable.NewRow();
				row["Code"] = thisCode.Code;
				row["Definition"] = thisCode.Definition;
				row["Rule1"] = thisCode.Rule1;
				row["Rule2"] = thisCode.Rule2; 
				row["Rule3"] = thisCode.Rule3; 
				dataTable.Rows.Add(row);
			}
			DefectCodesGrid.ClearSelection();
			// Set last, after the selection is cleared, so no row index recorded by
			// SelectionChanged during the refill survives; select-only OK needs an explicit pick
			// after this.
			rowIndex = -1;
		}

		/// <summary>
		/// Refills the table from a definition list. The Rule cells are left DBNull, and rowIndex
		/// is not reset here, unlike the codes overload.
		/// </summary>
		private void LoadDataTable(ref DataTable dataTable, System.Collections.Generic.List<Sewer.SewerDefinition> defectList)
		{
			DefectCodesGrid.ClearSelection();
			if (dataTable.Rows.Count >0)
			{
				dataTable.Rows.Clear();
			}
        
			DataRow row;
			foreach(Sewer.SewerDefinition thisCode in defectList)
			{
				row = dataTable.NewRow();
				row["Code"] = thisCode.Code;
				row["Definition"] = thisCode.Definition;
				dataTable.Rows.Add(row);
			}
			DefectCodesGrid.ClearSelection();
		}

        private void DataErrorEvent(object sender, DataGridViewDataErrorEventArgs e)
		{
			// errorTitle is shown as the message text and messageTitle as the caption.
			MessageBox.Show(errorTitle, messageTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		private void RowHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			// Selects the row whose header was clicked and makes it the row the other handlers act
			// on.
			DefectCodesGrid.Rows[e.RowIndex].Selected = true;
			rowIndex = e.RowIndex;
		}

		/// <summary>
		/// Removes the selected entry from the list for currentKind and from the grid. The edit
		/// button's Click runs this.
		/// </summary>
		private void RemoveSelectedRow(object sender, EventArgs e)
		{
			int index = 0;
			Sewer.SewerDefinition definition = new Sewer.SewerDefinition();
			Sewer.SewerCode code = new Sewer.SewerCode();
			if (DefectCodesGrid.SelectedRows.Count > 0)
			{
				if (DefectCodesGrid.Rows.Count <= 0)
				{
					return;
				}
				// Reads the entry at rowIndex, not SelectedRows, so rowIndex has to point at the
				// selected row.
				if (currentKind == DefectKind.Code)
				{
					code.Code = DefectCodesGrid.Rows[rowIndex].Cells["Code"].Value.ToString();
					code.Definition = DefectCodesGrid.Rows[rowIndex].Cells["Definition"].Value.ToString();
					code.Rule1 = DefectCodesGrid.Rows[rowIndex].Cells["Rule1"].Value.ToString();
					code.Rule2 = DefectCodesGrid.Rows[rowIndex].Cells["Rule2"].Value.ToString();
					code.Rule3 = DefectCodesGrid.Rows[rowIndex].Cells["Rule3"].Value.ToString();
				}
				else
				{
					definition.Code = DefectCodesGrid.Rows[rowIndex].Cells["Code"].Value.ToString();
					definition.Definition = DefectCodesGrid.Rows[rowIndex].Cells["Definition"].Value.ToString();
				}
				// MultiSelect is off, so this holds whenever a row is selected.
				if (DefectCodesGrid.SelectedRows.Count == 1)
				{
					switch (currentKind)
					{
						case DefectKind.Band:
							// Finds the first list entry whose Code and Definition both match. If
							// none matches, FindIndex gives -1 and RemoveAt throws
							// ArgumentOutOfRangeException.
							index = SewerBanding.FindIndex(
								delegate (Sewer.SewerDefinition arg)
								{
									return (arg.Code == definition.Code) && (arg.Definition == definition.Definition);
								}
							);
							SewerBanding.RemoveAt(index);
							break;
						case DefectKind.Clock:
							index = SewerClock.FindIndex(
								delegate (Sewer.SewerDefinition arg)
								{
									return (arg.Code == definition.Code) && (arg.Definition == definition.Definition);
								}
							);
							SewerClock.RemoveAt(index);
							break;
						// Codes are matched on Code and Definition only; the rules are not
						// compared.
						case DefectKind.Code:
							index = SewerCodes.FindIndex(
								delegate (Sewer.SewerCode arg)
								{
									return (arg.Code == code.Code) && (arg.Definition == code.Definition);
								}
							);
							SewerCodes.RemoveAt(index);
							break;
						case DefectKind.FlowDirection:
							index = SewerFlow.FindIndex(
								delegate (Sewer.SewerDefinition arg)
								{
									return (arg.Code == definition.Code) && (arg.Definition == definition.Definition);
								}
							);
							SewerFlow.RemoveAt(index);
							break;
						case DefectKind.Grade:
							index = SewerGrade.FindIndex(
								delegate (Sewer.SewerDefinition arg)
								{
									return (arg.Code == definition.Code) && (arg.Definition == definition.Definition);
								}
							);
							SewerGrade.RemoveAt(index);
							break;
						case DefectKind.Joint:
							index = SewerJoint.FindIndex(
								delegate (Sewer.SewerDefinition arg)
								{
									return (arg.Code == definition.Code) && (arg.Definition == definition.Definition);
								}
							);
							SewerJoint.RemoveAt(index);
							break;
						case DefectKind.Materials:
							index = SewerMaterial.FindIndex(
								delegate (Sewer.SewerDefinition arg)
								{
									return (arg.Code == definition.Code) && (arg.Definition == definition.Definition);
								}
							);
							SewerMaterial.RemoveAt(index);
							break;
						case DefectKind.Percent:
							index = SewerPercent.FindIndex(
								delegate (Sewer.SewerDefinition arg)
								{
									return (arg.Code == definition.Code) && (arg.Definition == definition.Definition);
								}
							);
							SewerPercent.RemoveAt(index);
							break;
						case DefectKind.Shape:
							index = SewerShape.FindIndex(
								delegate (Sewer.SewerDefinition arg)
								{
									return (arg.Code == definition.Code) && (arg.Definition == definition.Definition);
								}
							);
							SewerShape.RemoveAt(index);
							break;
						case DefectKind.Use:
							index = SewerUse.FindIndex(
								delegate (Sewer.SewerDefinition arg)
								{
									return (arg.Code == definition.Code) && (arg.Definition == definition.Definition);
								}
							);
							SewerUse.RemoveAt(index);
							break;
						case DefectKind.Lining:
							index = SewerLining.FindIndex(
								delegate (Sewer.SewerDefinition arg)
								{
									return (arg.Code == definition.Code) && (arg.Definition == definition.Definition);
								}
							);
							SewerLining.RemoveAt(index);
							break;
						case DefectKind.Purpose:
							index = SewerPurpose.FindIndex(
								delegate (Sewer.SewerDefinition arg)
								{
									return (arg.Code == definition.Code) && (arg.Definition == definition.Definition);
								}
							);
							SewerPurpose.RemoveAt(index);
							break;
						case DefectKind.Weather:
							index = SewerWeather.FindIndex(
								delegate (Sewer.SewerDefinition arg)
								{
									return (arg.Code == definition.Code) && (arg.Definition == definition.Definition);
								}
							);
							SewerWeather.RemoveAt(index);
							break;
					}
					// Removing a row from the bound grid also removes its row from dtStrips, so
					// the table and the list stay in step.
					DefectCodesGrid.Rows.RemoveAt(rowIndex);

					// Moves the selection onto the new last row when the removed row was at the
					// end: with five rows, removing index 4 leaves four rows, and since 4 >= 3 row
					// 3 is selected. Removing index 2 of five leaves rowIndex at 2, which is now
					// the former row 3, without reselecting it.
					if (rowIndex > 0)
					{
						if (rowIndex >= DefectCodesGrid.Rows.Count-1)
						{
							rowIndex = DefectCodesGrid.Rows.Count-1;
							DefectCodesGrid.Rows[rowIndex].Selected=true;
						}
					}
				}
			}
		}

		private void CellDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			// Double-clicks on the column header row give -1 and are ignored.
			if (e.RowIndex >= 0)
			{
				// Double-clicks do nothing in editing mode or for definition lists.
				if ((selectOnly == true) && (currentKind == DefectKind.Code))
				{
					myCaldeRex.DefectCode = DefectCodesGrid.Rows[e.RowIndex].Cells[0].FormattedValue.ToString();
					myCaldeRex.DefectCodeDescription = DefectCodesGrid.Rows[e.RowIndex].Cells[1].FormattedValue.ToString();
                    DialogResult = DialogResult.OK;
					// Disposes rather than hides; the caller reads the result from CaldeRex, not
					// from the form.
					Dispose();
				}

			}
			return;
		}

		private void Cancel_Click(object sender, System.EventArgs e)
		{
			// Nothing is written; the XML is saved only in OK_Click.
			DialogResult = DialogResult.Cancel;
			Hide();
		}

		private void DefectCodes_Load(object sender, System.EventArgs e)
		{
			myLocal = new SettingsManager();
			// The toggles start unchecked, so this raises SC_CheckedChanged, which loads the codes
			// into the table and sets currentKind to Code; no rows are shown before this point.
			SC.Checked = true;                    
			DefectCodesGrid.ClearSelection();
			bool focus = txtCode.Focus();
			if (selectOnly == true)
			{
				// Runs after the codes are loaded, so the code passed to the constructor can be
				// found and highlighted.
				DefinitionSelected(selectedCode);
			}
			// Lets the form's KeyDown handler see keys while the grid or the text box has focus.
			KeyPreview=true;
		}

		/// <summary>
		/// Incremental search: selects the first row whose code starts with the typed text,
		/// upper-cased. For example, typing "ab" searches for "AB" and stops at "ABC". Only the
		/// typed text is upper-cased, so codes stored in lower case never match. If nothing
		/// matches, the previous selection stays.
		/// </summary>
		private void txtCode_TextChanged(object sender, System.EventArgs e)
		{
			for (int i = 0; i < DefectCodesGrid.RowCount; i++)
			{
				string theCode = DefectCodesGrid.Rows[i].Cells[0].Value.ToString();

				if (txtCode.Text != string.Empty)
				{
					string txtSearch = txtCode.Text.ToUpper();

					if (theCode.IndexOf(txtSearch) == 0)
					{
						DefectCodesGrid.ClearSelection();
						DefectCodesGrid.CurrentCell = DefectCodesGrid.Rows[i].Cells[0];
						DefectCodesGrid.Rows[i].Selected = true;
						rowIndex = i;
						break;
					}
				}
				else
				{
					// An empty search box clears the selection instead of matching every row.
					DefectCodesGrid.ClearSelection();
				}
			}
		}

		/// <summary>
		/// Selects the row whose code equals strCode after upper-casing it. Each non-matching row
		/// clears the selection, so an unknown code leaves nothing selected; an empty string leaves
		/// the selection alone.
		/// </summary>
		private void DefinitionSelected(string strCode)
		{
			if (strCode != string.Empty)
			{
				for (int i = 0; i < DefectCodesGrid.RowCount; i++)
				{
					string theCode = DefectCodesGrid.Rows[i].Cells[0].Value.ToString();
					string newCode = strCode.ToUpper();

					if (theCode.Equals(newCode))
					{
						DefectCodesGrid.ClearSelection();
						DefectCodesGrid.CurrentCell = DefectCodesGrid.Rows[i].Cells[0];
						DefectCodesGrid.Rows[i].Selected = true;
						rowIndex = i;
						break;
					}
					else
					{
						DefectCodesGrid.ClearSelection();
					}
				}
			}
		}

		private void CreateVariables()
		{
			// These empty lists are replaced by the Sewer's lists below; SewerFlow is assigned
			// only from the Sewer.
			SewerCodes = new System.Collections.Generic.List<Sewer.SewerCode>();
			SewerTemplateCodes = new System.Collections.Generic.List<Sewer.SewerCodeTemplate>();
			SewerMaterial = new System.Collections.Generic.List<Sewer.SewerDefinition>();
			SewerUse = new System.Collections.Generic.List<Sewer.SewerDefinition>();
			SewerJoint = new System.Collections.Generic.List<Sewer.SewerDefinition>();
			SewerShape = new System.Collections.Generic.List<Sewer.SewerDefinition>();
			SewerPurpose = new System.Collections.Generic.List<Sewer.SewerDefinition>();
			SewerLining = new System.Collections.Generic.List<Sewer.SewerDefinition>();
			SewerGrade = new System.Collections.Generic.List<Sewer.SewerDefinition>();
			SewerWeather = new System.Collections.Generic.List<Sewer.SewerDefinition>();
			SewerClock = new System.Collections.Generic.List<Sewer.SewerDefinition>();
			SewerPercent = new System.Collections.Generic.List<Sewer.SewerDefinition>();
			SewerBanding = new System.Collections.Generic.List<Sewer.SewerDefinition>();
			// All list fields are taken from this one Sewer, built for codSet.
			cSewer = new Sewer(codSet);
			SewerShape = cSewer.Shapes;
			SewerMaterial = cSewer.SewerMaterials;
			SewerCodes = cSewer.SewerCodes;
			SewerTemplateCodes = cSewer.SewerTemplateCodes;
			SewerPercent = cSewer.Percent;
			SewerBanding = cSewer.SewerBands;
			SewerFlow = cSewer.FlowDirection;
			SewerJoint = cSewer.Joint;
			SewerClock = cSewer.Clock;
			SewerGrade = cSewer.Grade;
			SewerUse = cSewer.Use;
			SewerLining = cSewer.Lining;
			SewerPurpose = cSewer.Purpose;
			SewerWeather = cSewer.Weather;
		}

		/// <summary>
		/// Reads every visible text and message from the settings section for the current language,
		/// falling back to the English default given with each key. It needs the controls from
		/// InitializeComponent and must run before the grid headers are set from cCode and
		/// cDefinition.
		/// </summary>
		private void ChangeLanguage()
		{
			// Language values using the install language as a default.
			myLocal.RecordMessage("DefectCodesXML");
			string nLanguage = null;
			defStyle = string.Empty;
			// The section name is "C_" followed by the text of CaldeRex's current language.
			nLanguage = "C_" + myCaldeRex.CurrentLanguage.ToString();
			defStyle = codSet;
			// The title becomes "<code set> : <Form text>"; each CheckedChanged handler later
			// replaces the second part with its toggle's text.
			Text = defStyle + " : " + myLocal.ReadSetting(nLanguage, "Form", "Codes");
			edit.Text = myLocal.ReadSetting(nLanguage, "Save", "Save Changes");
			toolTip1.SetToolTip(edit, myLocal.ReadSetting(nLanguage, "ToolTip8", 
				"Save changes to the defect codes XML.")); 
			OK.Text = myLocal.ReadSetting(nLanguage, "OK", "OK");
			toolTip1.SetToolTip(OK, myLocal.ReadSetting(nLanguage, "ToolTip7",
				"Accept the changes and close."));
			Cancel.Text = myLocal.ReadSetting(nLanguage, "Cancel", "Cancel");
			toolTip1.SetToolTip(Cancel, myLocal.ReadSetting(nLanguage, "ToolTip10", 
				"Close without saving any changes."));
			errorTitle = myLocal.ReadSetting(nLanguage, "ErrorTitle", "Invalid Code Value");
			messageTitle = myLocal.ReadSetting(nLanguage, "MessageTitle", "Code and Definition");
			add.Text = myLocal.ReadSetting(nLanguage, "New", "Add new code");
			toolTip1.SetToolTip(add, myLocal.ReadSetting(nLanguage, "ToolTip9", 
				"Add a new code"));
			btnBrowse.Text = myLocal.ReadSetting(nLanguage, "Browse", "Browse");
			toolTip1.SetToolTip(btnBrowse, myLocal.ReadSetting(nLanguage, "ToolTip13", 
				"Open previously selected codes."));

			SC.Text = myLocal.ReadSetting(nLanguage, "Codes", "Codes");
			CD.Text = myLocal.ReadSetting(nLanguage, "Band", "Bands");
			PU.Text = myLocal.ReadSetting(nLanguage, "Clock", "Clocking");
			US.Text = myLocal.ReadSetting(nLanguage, "FlowDirection", "FlowDirection");
			MA.Text = myLocal.ReadSetting(nLanguage, "Grade", "Grade");
			LI.Text = myLocal.ReadSetting(nLanguage, "Joint", "Joint");
			BD.Text = myLocal.ReadSetting(nLanguage, "Material", "Material");
			SH.Text = myLocal.ReadSetting(nLanguage, "Percentage", "Percentage");
			FD.Text = myLocal.ReadSetting(nLanguage, "Shape", "Shape");
			GR.Text = myLocal.ReadSetting(nLanguage, "Use", "Use");
			JO.Text = myLocal.ReadSetting(nLanguage, "Lining", "Lining");
			PE.Text = myLocal.ReadSetting(nLanguage, "Purpose", "Purpose");
			WE.Text = myLocal.ReadSetting(nLanguage, "Weather", "Weather");

			bandTitle = myLocal.ReadSetting(nLanguage, "BandTitle", "Bands");
			bandPrompt = myLocal.ReadSetting(nLanguage, "BandPrompt", "Enter the code and its definition.");
			clockTitle = myLocal.ReadSetting(nLanguage, "ClockTitle", "Clocking");
			clockPrompt = myLocal.ReadSetting(nLanguage, "ClockPrompt", "Enter the code and its definition.");
			flowTitle = myLocal.ReadSetting(nLanguage, "FlowTitle", "FlowDirection");
			flowPrompt = myLocal.ReadSetting(nLanguage, "FlowPrompt", "Enter the code and its definition.");
			gradeTitle = myLocal.ReadSetting(nLanguage, "GradeTitle", "Grade");
			gradePrompt = myLocal.ReadSetting(nLanguage, "GradePrompt", "Enter the code and its definition.");
			jointTitle = myLocal.ReadSetting(nLanguage, "JointTitle", "Joint");
			jointPrompt = myLocal.ReadSetting(nLanguage, "JointPrompt", "Enter the code and its definition.");
			materialTitle = myLocal.ReadSetting(nLanguage, "MaterialTitle", "Material");
			materialPrompt = myLocal.ReadSetting(nLanguage, "MaterialPrompt", "Enter the code and its definition.");
			percentTitle = myLocal.ReadSetting(nLanguage, "PercentTitle", "Percentage");
			percentPrompt = myLocal.ReadSetting(nLanguage, "PercentPrompt", "Enter the code and its definition.");
			shapeTitle = myLocal.ReadSetting(nLanguage, "ShapeTitle", "Shape");
			shapePrompt = myLocal.ReadSetting(nLanguage, "ShapePrompt", "Enter the code and its definition.");
			useTitle = myLocal.ReadSetting(nLanguage, "UseTitle", "Use");
			usePrompt = myLocal.ReadSetting(nLanguage, "UsePrompt", "Enter the code and its definition.");
			liningTitle = myLocal.ReadSetting(nLanguage, "LiningTitle", "Lining");
			liningPrompt = myLocal.ReadSetting(nLanguage, "LiningPrompt", "Enter the code and its definition.");
			purposeTitle = myLocal.ReadSetting(nLanguage, "PurposeTitle", "Purpose");
			purposePrompt = myLocal.ReadSetting(nLanguage, "PurposePrompt", "Enter the code and its definition.");
			weatherTitle = myLocal.ReadSetting(nLanguage, "WeatherTitle", "Weather");
			weatherPrompt = myLocal.ReadSetting(nLanguage, "WeatherPrompt", "Enter the code and its definition.");
			codeTitle = myLocal.ReadSetting(nLanguage, "CodeTitle", "Defect Code");
			codePrompt = myLocal.ReadSetting(nLanguage, "CodePrompt", "Enter the new code.");
			definitionOkText = myLocal.ReadSetting(nLanguage, "DefinitionOK", "OK");
			definitionCancelText = myLocal.ReadSetting(nLanguage, "DefinitionCancel", "Cancel");
			cCode = myLocal.ReadSetting(nLanguage, "DefectCode", "Code");
			cDefinition = myLocal.ReadSetting(nLanguage, "Definition", "Definition");
			messageWrite = myLocal.ReadSetting(nLanguage, "ExistsMessage", "Please enter a different code.");
			// Despite their keys, these two values label the OK and Cancel buttons of
			// SewerCodeBox.
			codeOkText = myLocal.ReadSetting(nLanguage, "SelectTemplate", "OK");
			codeCancelText = myLocal.ReadSetting(nLanguage, "OriginalCode", "Cancel");
			grpSewer.Text = myLocal.ReadSetting(nLanguage, "Conditions", "Conditions");
			invalidCodeTitle = myLocal.ReadSetting(nLanguage, "InvalidCode", "Invalid Code Value");
			myLocal.RecordMessage("Default");
		}

		private void ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			// A header click can re-sort the bound rows, since grid text columns sort
			// automatically by default, so a stored index could point at another entry; -1 forces
			// a new pick.
			rowIndex = -1;
		}

		/// <summary>
		/// Writes the edited values into the grid row, which updates the bound DataRow, and then
		/// replaces the entry in the list at the same position.
		/// </summary>
		private void UpdateDefinition(int rowNumber, Sewer.SewerDefinition definition, Sewer.SewerDefinition oldDefinition, ref System.Collections.Generic.List<Sewer.SewerDefinition> defectList)
		{
			DefectCodesGrid.Rows[rowNumber].Cells["Code"].Value = definition.Code;
			DefectCodesGrid.Rows[rowNumber].Cells["Definition"].Value = definition.Definition;
			// Looks for the new code first, which finds the entry when only the definition
			// changed: editing "AB" keeps code "AB" and replaces that entry in place.
			int index = defectList.FindIndex(delegate (Sewer.SewerDefinition arg)
				{
					return arg.Code == definition.Code;
				}
			);
			if (index >= 0)
			{
				defectList.RemoveAt(index);
				defectList.Insert(index, definition);
				return;
			}
			// Reached for a rename: "AB" changed to "CD" finds no "CD", since SewerDefinitionBox
			// rejects existing codes, and so the old "AB" is replaced. If neither code is found,
			// RemoveAt(-1) throws.
			index = defectList.FindIndex(delegate (Sewer.SewerDefinition arg)
				{
					return arg.Code == oldDefinition.Code;
				}
			);
			defectList.RemoveAt(index);
			defectList.Insert(index, definition);
		}

		/// <summary>
		/// Same two-step replacement as UpdateDefinition for a defect code, also writing the three
		/// rules into the hidden grid columns.
		/// </summary>
		private void UpdateCode(int rowNumber, Sewer.SewerCode code, Sewer.SewerCode oldCode, ref System.Collections.Generic.List<Sewer.SewerCode> codeList)
		{
			DefectCodesGrid.Rows[rowNumber].Cells["Code"].Value = code.Code;
			DefectCodesGrid.Rows[rowNumber].Cells["Definition"].Value = code.Definition;
			DefectCodesGrid.Rows[rowNumber].Cells["Rule1"].Value = code.Rule1;
			DefectCodesGrid.Rows[rowNumber].Cells["Rule2"].Value = code.Rule2;
			DefectCodesGrid.Rows[rowNumber].Cells["Rule3"].Value = code.Rule3;
			int index = codeList.FindIndex(delegate (Sewer.SewerCode arg)
				{
					return arg.Code == code.Code;
				}
			);
			if (index >= 0)
			{
				codeList.RemoveAt(index);
				codeList.Insert(index, code);
				return;
			}
			index = codeList.FindIndex(delegate (Sewer.SewerCode arg)
				{
					return arg.Code == oldCode.Code;
				}
			);
			codeList.RemoveAt(index);
			codeList.Insert(index, code);
		}

		private void DefectCodesGrid_CurrentCellChanged(object sender, System.EventArgs e)
		{
		}

		private void DefectCodesGrid_SelectionChanged(object sender, System.EventArgs e)
		{
			// CurrentRow is null when the grid has no current row, for example when it is empty;
			// rowIndex then keeps its old value.
			if (DefectCodesGrid.CurrentRow != null)
			{
				rowIndex = DefectCodesGrid.CurrentRow.Index;
			}
		}

		private void DefectCodesXML_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			try
			{
				// Shift+Ctrl+Q is acted on only when a text file named from the product name and
				// AssemblyInfo.cbMachineKey exists in the Personal folder.
				if (File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\" + Application.ProductName + "_" + AssemblyInfo.cbMachineKey + ".txt"))
				{
					// Shift+Ctrl+Q
					if (e.KeyCode == Keys.Q && e.Modifiers == (Keys.Shift | Keys.Control))
					{
						DataExporter myReg = new DataExporter();

                        // Exports under the product-name path, passing the licence name, the
                        // current language and the section name "Defect Codes".
                        myReg.Export(
                            Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\" + Application.ProductName,
                            AssemblyInfo.cbStdLicenceName, myCaldeRex.CurrentLanguage.ToString(), "Defect Codes");

						e.Handled = true;
						// Refresh the texts after updating the licence
						ChangeLanguage();

					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Cell clicks select the whole row and record it; clicks on the column header row give -1
		/// and are ignored.
		/// </summary>
		private void row_selected(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex >= 0)
			{
				DefectCodesGrid.Rows[e.RowIndex].Selected=true;
				rowIndex = e.RowIndex;
			}
		}

		/// <summary>
		/// Edits the selected entry of the current kind in its dialog and, on OK, writes the result
		/// back to both the grid row and the list.
		/// </summary>
		private void btnBrowse_Click(object sender, System.EventArgs e)
		{
			if (DefectCodesGrid.SelectedRows.Count == 1)
			{
				Sewer.SewerDefinition theDefinition = new Sewer.SewerDefinition();
				Sewer.SewerCode theCode = new Sewer.SewerCode();
				if (currentKind == DefectKind.Code)
				{
					theCode.Code = DefectCodesGrid.Rows[rowIndex].Cells["Code"].Value.ToString();
					theCode.Definition = DefectCodesGrid.Rows[rowIndex].Cells["Definition"].Value.ToString();
					theCode.Rule1 = DefectCodesGrid.Rows[rowIndex].Cells["Rule1"].Value.ToString();
					theCode.Rule2 = DefectCodesGrid.Rows[rowIndex].Cells["Rule2"].Value.ToString();
					theCode.Rule3 = DefectCodesGrid.Rows[rowIndex].Cells["Rule3"].Value.ToString();
				}
				else
				{
					theDefinition.Code = DefectCodesGrid.Rows[rowIndex].Cells["Code"].Value.ToString();
					theDefinition.Definition = DefectCodesGrid.Rows[rowIndex].Cells["Definition"].Value.ToString();
				}
				// The old values are passed on so UpdateDefinition or UpdateCode can still find
				// the entry by its previous code after a rename.
				Sewer.SewerDefinition oldDefinition = theDefinition;
				Sewer.SewerCode oldCode = theCode;
				switch (currentKind)
				{
					case DefectKind.Band:
						if (SewerDefinitionBox(bandTitle, bandPrompt, ref theDefinition, SewerBanding) == DialogResult.OK)
						{
							UpdateDefinition(rowIndex, theDefinition, oldDefinition, ref SewerBanding);
						}
						break;
					case DefectKind.Clock:
						if (SewerDefinitionBox(clockTitle, clockPrompt, ref theDefinition, SewerClock) == DialogResult.OK)
						{
							UpdateDefinition(rowIndex, theDefinition, oldDefinition, ref SewerClock);
						}
						break;
					case DefectKind.Code:
						// Codes are edited in CodeBuilder, pre-filled with the current entry; the
						// edited code is read from FaultCode.
						CodeBuilder CodeBox = new CodeBuilder(theCode);
						DialogResult dr = CodeBox.ShowDialog();
						if (CodeBox.DialogResult == DialogResult.OK)
						{
							theCode = CodeBox.FaultCode;
							UpdateCode(rowIndex, theCode, oldCode, ref SewerCodes);
						}
						break;
					case DefectKind.FlowDirection:
						if (SewerDefinitionBox(flowTitle, flowPrompt, ref theDefinition, SewerFlow) == DialogResult.OK)
						{
							UpdateDefinition(rowIndex, theDefinition, oldDefinition, ref SewerFlow);
						}
						break;
					case DefectKind.Grade:
						if (SewerDefinitionBox(gradeTitle, gradePrompt, ref theDefinition, SewerGrade) == DialogResult.OK)
						{
							UpdateDefinition(rowIndex, theDefinition, oldDefinition, ref SewerGrade);
						}
						break;
					case DefectKind.Joint:
						if (SewerDefinitionBox(jointTitle, jointPrompt, ref theDefinition, SewerJoint) == DialogResult.OK)
						{
							UpdateDefinition(rowIndex, theDefinition, oldDefinition, ref SewerJoint);
						}
						break;
					case DefectKind.Materials:
						if (SewerDefinitionBox(materialTitle, materialPrompt, ref theDefinition, SewerMaterial) == DialogResult.OK)
						{
							UpdateDefinition(rowIndex, theDefinition, oldDefinition, ref SewerMaterial);
						}
						break;
					case DefectKind.Percent:
						if (SewerDefinitionBox(percentTitle, percentPrompt, ref theDefinition, SewerPercent) == DialogResult.OK)
						{
							UpdateDefinition(rowIndex, theDefinition, oldDefinition, ref SewerPercent);
						}
						break;
					case DefectKind.Shape:
						if (SewerDefinitionBox(shapeTitle, shapePrompt, ref theDefinition, SewerShape) == DialogResult.OK)
						{
							UpdateDefinition(rowIndex, theDefinition, oldDefinition, ref SewerShape);
						}
						break;
					case DefectKind.Use:
						if (SewerDefinitionBox(useTitle, usePrompt, ref theDefinition, SewerUse) == DialogResult.OK)
						{
							UpdateDefinition(rowIndex, theDefinition, oldDefinition, ref SewerUse);
						}
						break;
					case DefectKind.Lining:
						if (SewerDefinitionBox(liningTitle, liningPrompt, ref theDefinition, SewerLining) == DialogResult.OK)
						{
							UpdateDefinition(rowIndex, theDefinition, oldDefinition, ref SewerLining);
						}
						break;
					case DefectKind.Purpose:
						if (SewerDefinitionBox(purposeTitle, purposePrompt, ref theDefinition, SewerPurpose) == DialogResult.OK)
						{
							UpdateDefinition(rowIndex, theDefinition, oldDefinition, ref SewerPurpose);
						}
						break;
					case DefectKind.Weather:
						if (SewerDefinitionBox(weatherTitle, weatherPrompt, ref theDefinition, SewerWeather) == DialogResult.OK)
						{
							UpdateDefinition(rowIndex, theDefinition, oldDefinition, ref SewerWeather);
						}
						break;
				}
			}
		}

        /// <summary>
        /// Shows a modal dialog with code and definition boxes pre-filled from value, and keeps
        /// re-showing it until the code is accepted or the user cancels. The code is upper-cased
        /// and trimmed, must not already belong to another entry (ignoring case), must not be
        /// empty, and must pass IsAlphaNumericUnderscore. The returned DialogResult tells the
        /// caller whether to use value.
        /// </summary>
        public DialogResult SewerDefinitionBox(string title, string promptText, ref Sewer.SewerDefinition value, System.Collections.Generic.List<Sewer.SewerDefinition> defectList)
        {
			DialogResult dialogResult = DialogResult.Cancel;
			Sewer.SewerDefinition def = value;
			Form form = new Form();
			Label label = new Label();
			Label definitionCode = new Label();
			Label definition = new Label();
			TextBox textBoxCode = new TextBox();
			TextBox textBox = new TextBox();

			Button buttonOk = new Button();
			Button buttonCancel = new Button();

			form.Text = title;
			label.Text = promptText;
			textBoxCode.Text = value.Code;
			textBox.Text = value.Definition;

			buttonOk.Text = definitionOkText;
			buttonCancel.Text = definitionCancelText;

			buttonOk.DialogResult = DialogResult.OK;
			buttonCancel.DialogResult = DialogResult.Cancel;

			definitionCode.Text = cCode;
			definition.Text = cDefinition;

			// The prompt label sits at y = 180, below the buttons, near the bottom of the
			// 200-pixel client area.
			label.SetBounds(2, 180, 372, 13);
			definitionCode.SetBounds(12, 17, 200, 13);
			textBoxCode.SetBounds(15, 33, 70, 20);
			definition.SetBounds(12, 68, 200, 13);
			textBox.SetBounds(15, 86, 383, 20);
			buttonOk.SetBounds(31, 134, 122, 30);
			buttonCancel.SetBounds(232, 134, 122, 30);

			label.AutoSize = true;

			definitionCode.Anchor = definitionCode.Anchor | AnchorStyles.Right;
			definition.Anchor = definition.Anchor | AnchorStyles.Right;
			textBoxCode.Anchor = textBoxCode.Anchor | AnchorStyles.Right;
			textBox.Anchor = textBox.Anchor | AnchorStyles.Right;
			buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

			form.ClientSize = new Size(420, 200);
			form.Controls.AddRange(new Control[] { label, definitionCode, textBoxCode, definition, textBox, buttonOk, buttonCancel });
			form.FormBorderStyle = FormBorderStyle.FixedDialog;
			form.StartPosition = FormStartPosition.CenterParent;
			form.MinimizeBox = false;
			form.MaximizeBox = false;
			// Enter acts as OK and Escape as Cancel.
			form.AcceptButton = buttonOk;
			form.CancelButton = buttonCancel;

			bool invalidCode = false;

			dialogResult = form.ShowDialog();
			// Cancelling the first showing skips every check.
			if (dialogResult == DialogResult.Cancel) invalidCode = true;
			textBoxCode.Text = textBoxCode.Text.ToUpper();
			while (!invalidCode)
			{
				textBoxCode.Text = textBoxCode.Text.ToUpper();
				// An unchanged, non-empty code is accepted without checks. For example, editing
				// "AB" and typing "cd" gives "CD", which is checked; if another entry has "CD" the
				// message appears and the form is shown again, while typing "ef" gives "EF", which
				// is accepted.
				if (textBoxCode.Text != def.Code || textBoxCode.Text == string.Empty)
				{
					textBoxCode.Text = textBoxCode.Text.Trim();
					int index = defectList.FindIndex(delegate (Sewer.SewerDefinition arg)
						{
							// Compared ignoring case, as the table's Code column does. The entry
							// being edited is skipped.
							return arg.Code != def.Code && string.Equals(arg.Code, textBoxCode.Text, StringComparison.OrdinalIgnoreCase);
						}
					);
					if (index >= 0)
					{
						DialogResult dr = MessageBox.Show("Code '" + textBoxCode.Text + "' already exists. " + messageWrite, messageTitle,
							MessageBoxButtons.OK, MessageBoxIcon.Error);
						// The same form is shown again with the user's text still in it; OK goes
						// round the loop again, and Cancel ends it with Cancel as the result.
						dialogResult = form.ShowDialog();
						if (dialogResult == DialogResult.Cancel)
						{
							invalidCode = true;
						}
					}
					else 
					{
						if (textBoxCode.Text == string.Empty)
						{
							// An empty code re-shows the form: Cancel returns at once, and OK
							// repeats the checks.
							if (form.ShowDialog() == DialogResult.Cancel)
							{
								invalidCode = true;
								return DialogResult.Cancel;
							}
							continue;
						}
						// Rejected characters end the dialog with Cancel after the message,
						// without showing the form again, and value is not updated.
						if (!myCaldeRex.IsAlphaNumericUnderscore(textBoxCode.Text))
						{
							string strMessage = string.Format("{0}: '{1}'", invalidCodeTitle, textBoxCode.Text);
							DialogResult ds = MessageBox.Show(strMessage);
							return DialogResult.Cancel;
						}
						invalidCode = true;
					}
				}
				else
				{
					invalidCode = true;
				}
			}
			// value is written even when the loop ended through Cancel; callers use it only when
			// the result is OK.
			value.Code = textBoxCode.Text;
			value.Definition = textBox.Text;

			return dialogResult;
		}

		/// <summary>
		/// Asks for the name of a new defect code, for add_Click, and returns it through value. The
		/// code is trimmed but keeps the case the user typed, and it must be non-empty, unused and
		/// alphanumeric with underscores.
		/// </summary>
		private DialogResult SewerCodeBox(string title, string promptText, ref string value, System.Collections.Generic.List<Sewer.SewerCode> defectList)
		{
			string def = value;
			Form form = new Form();
			Label label = new Label();
			TextBox textBoxCode = new TextBox();

			Button buttonOk = new Button();
			Button buttonCancel = new Button();

			form.Text = title;
			label.Text = promptText;
			textBoxCode.Text = value;

			buttonOk.Text = codeOkText;
			buttonCancel.Text = codeCancelText;

			buttonOk.DialogResult = DialogResult.OK;
			buttonCancel.DialogResult = DialogResult.Cancel;

			label.SetBounds(9, 20, 372, 13);
			textBoxCode.SetBounds(12, 36, 372, 20);
			buttonOk.SetBounds(228, 72, 75, 23);
			buttonCancel.SetBounds(309, 72, 75, 23);

			label.AutoSize = true;
			textBoxCode.Anchor = textBoxCode.Anchor | AnchorStyles.Right;
			buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

			form.ClientSize = new Size(396, 107);
			form.Controls.AddRange(new Control[] { label, textBoxCode, buttonOk, buttonCancel });
			// The AutoSize label sets the width, with 300 as the minimum: a label ending at x =
			// 409 gives 419, while a short prompt gives 300. Anchored controls follow the width
			// change.
			form.ClientSize = new Size(Math.Max(300, label.Right + 10), form.ClientSize.Height);
			form.FormBorderStyle = FormBorderStyle.FixedDialog;
			form.StartPosition = FormStartPosition.CenterParent;
			form.MinimizeBox = false;
			form.MaximizeBox = false;
			form.AcceptButton = buttonOk;
			form.CancelButton = buttonCancel;

			bool invalidCode = false;

			DialogResult dialogResult = form.ShowDialog();
			if (dialogResult == DialogResult.Cancel)
			{
				invalidCode = true;
				// value is left unchanged on Cancel.
				return DialogResult.Cancel;
			}
			if (textBoxCode.Text == String.Empty)
			{
				invalidCode = false;
			}
			while (!invalidCode)
			{
				if (textBoxCode.Text != def || textBoxCode.Text == string.Empty)
				{
					textBoxCode.Text = textBoxCode.Text.Trim();
					int index = defectList.FindIndex(delegate (Sewer.SewerCode arg)
					{
						// Compares both sides upper-cased against every code, with no entry
						// skipped, so "abc " trimmed to "abc" clashes with an existing "ABC".
						return arg.Code.ToUpper() == textBoxCode.Text.ToUpper();
					});
					if (index >= 0)
					{
						MessageBox.Show("Code '" + textBoxCode.Text + "' already exists. " + messageWrite, messageTitle,
							MessageBoxButtons.OK, MessageBoxIcon.Error);
						dialogResult = form.ShowDialog();
						if (dialogResult == DialogResult.Cancel)
						{
							invalidCode = true;
						}
					}
					else 
					{
						if (textBoxCode.Text == string.Empty)
						{
							if (form.ShowDialog() == DialogResult.Cancel)
							{
								invalidCode = true;
								return DialogResult.Cancel;
							}
							continue;
						}
						if (!myCaldeRex.IsAlphaNumericUnderscore(textBoxCode.Text))
						{
							string strMessage = string.Format("{0}: '{1}'", invalidCodeTitle, textBoxCode.Text);
							DialogResult ds = MessageBox.Show(strMessage);
							return DialogResult.Cancel;
						}
						invalidCode = true;
					}
				}
				else
				{
					invalidCode = true;
				}

			}
			// The trimmed text is returned in the case the user typed.
			value = textBoxCode.Text;
			return dialogResult;
		}

		/// <summary>
		/// Unchecking a toggle also raises CheckedChanged, so each handler acts only for the toggle
		/// being checked: it refills the table from its list, puts its text in the title, and sets
		/// currentKind.
		/// </summary>
		private void PE_CheckedChanged(object sender, System.EventArgs e)
		{
			if (PE.Checked == true)
			{
				LoadDataTable(ref dtStrips, SewerPurpose);
				this.Text = defStyle + " : " + PE.Text; 
				currentKind = DefectKind.Purpose;
			}
		}

		/// <summary>
		/// Each toggle feeds one kind: BD Materials, FD Shape, GR Use, US FlowDirection, JO Lining,
		/// MA Grade, LI Joint, SC Code, CD Band, PU Clock, SH Percent, PE Purpose, WE Weather.
		/// </summary>
		private void BD_CheckedChanged(object sender, System.EventArgs e)
		{
			if (BD.Checked == true)
			{
				LoadDataTable(ref dtStrips, SewerMaterial);
				this.Text = defStyle + " : " + BD.Text;
				currentKind = DefectKind.Materials;
			}
		}

		private void FD_CheckedChanged(object sender, System.EventArgs e)
		{
			if (FD.Checked == true)
			{
				LoadDataTable(ref dtStrips, SewerShape);
				this.Text = defStyle + " : " + FD.Text;
				currentKind = DefectKind.Shape;
			}
		}

		private void GR_CheckedChanged(object sender, System.EventArgs e)
		{
			if (GR.Checked == true)
			{
				LoadDataTable(ref dtStrips, SewerUse);
				this.Text = defStyle + " : " + GR.Text;
				currentKind = DefectKind.Use;
			}
		}

		private void US_CheckedChanged(object sender, System.EventArgs e)
		{
			if (US.Checked == true)
			{
				LoadDataTable(ref dtStrips, SewerFlow);
				this.Text = defStyle + " : " + US.Text;
				currentKind = DefectKind.FlowDirection;
			}
		}

		private void JO_CheckedChanged(object sender, System.EventArgs e)
		{
			if (JO.Checked == true)
			{
				LoadDataTable(ref dtStrips, SewerLining);
				this.Text = defStyle + " : " + JO.Text;
				currentKind = DefectKind.Lining;
			}
		}

		private void MA_CheckedChanged(object sender, System.EventArgs e)
		{
			if (MA.Checked == true)
			{
				LoadDataTable(ref dtStrips, SewerGrade);
				this.Text = defStyle + " : " + MA.Text;
				currentKind = DefectKind.Grade;
			}
		}

		private void LI_CheckedChanged(object sender, System.EventArgs e)
		{
			if (LI.Checked == true)
			{
				LoadDataTable(ref dtStrips, SewerJoint);
				this.Text = defStyle + " : " + LI.Text;
				currentKind = DefectKind.Joint;
			}
		}

		private void SC_CheckedChanged(object sender, System.EventArgs e)
		{
			if (SC.Checked == true)
			{
				// Codes use the overload that also copies the rules and resets rowIndex to -1.
				LoadDataTable(ref dtStrips);
				this.Text = defStyle + " : " + SC.Text;
				currentKind = DefectKind.Code;
			}
		}

		private void CD_CheckedChanged(object sender, System.EventArgs e)
		{
			if (CD.Checked == true)
			{
				LoadDataTable(ref dtStrips, SewerBanding);
				this.Text = defStyle + " : " + CD.Text;
				currentKind = DefectKind.Band;
			}
		}

		private void PU_CheckedChanged(object sender, System.EventArgs e)
		{
			if (PU.Checked == true)
			{
				LoadDataTable(ref dtStrips, SewerClock);
				this.Text = defStyle + " : " + PU.Text;
				currentKind = DefectKind.Clock;
			}
		}

		private void SH_CheckedChanged(object sender, System.EventArgs e)
		{
			if (SH.Checked == true)
			{
				LoadDataTable(ref dtStrips, SewerPercent);
				this.Text = defStyle + " : " + SH.Text;
				currentKind = DefectKind.Percent;
			}
		}

		private void WE_CheckedChanged(object sender, System.EventArgs e)
		{
			if (WE.Checked == true)
			{
				LoadDataTable(ref dtStrips, SewerWeather);
				this.Text = defStyle + " : " + WE.Text;
				currentKind = DefectKind.Weather;
			}
		}

		/// <summary>
		/// Adds the entry to the list first and then to the table. A code that clashes in the
		/// table, ignoring case, throws ConstraintException after the list has already grown, so
		/// callers check codes in the dialog first.
		/// </summary>
		private void AddCurrentDefinition(System.Collections.Generic.List<Sewer.SewerDefinition> def, Sewer.SewerDefinition sewerdef)
		{
			def.Add(sewerdef);
			DataRow row = dtStrips.NewRow();
			row["Code"] = sewerdef.Code;
			row["Definition"] = sewerdef.Definition;
			dtStrips.Rows.Add(row);
			// Selects the last grid row, where the new row is expected.
			DefectCodesGrid.Rows[DefectCodesGrid.Rows.Count -1].Selected = true;
		}

		/// <summary>
		/// Code counterpart of AddCurrentDefinition, also filling the three rule columns.
		/// </summary>
		private void AddCurrentBrowseCode(System.Collections.Generic.List<Sewer.SewerCode> def, Sewer.SewerCode sewerdef)
		{
			def.Add(sewerdef);
			DataRow row = dtStrips.NewRow();
			row["Code"] = sewerdef.Code;
			row["Definition"] = sewerdef.Definition;
			row["Rule1"] = sewerdef.Rule1;
			row["Rule2"] = sewerdef.Rule2;
			row["Rule3"] = sewerdef.Rule3;
			dtStrips.Rows.Add(row);
			DefectCodesGrid.Rows[DefectCodesGrid.Rows.Count -1].Selected = true;
		}

		/// <summary>
		/// Adds a new entry to the list for currentKind. Definition lists use one
		/// SewerDefinitionBox. A code takes three steps: a name from SewerCodeBox, a template from
		/// SewerCodesTemplate, then CodeBuilder.
		/// </summary>
		private void add_Click(object sender, System.EventArgs e)
		{
			Sewer.SewerDefinition theDefinition = new Sewer.SewerDefinition();
			Sewer.SewerCode theCode = new Sewer.SewerCode();

			switch (currentKind)
			{
				case DefectKind.Band:
					if (SewerDefinitionBox(bandTitle, bandPrompt, ref theDefinition, SewerBanding) == DialogResult.OK)
					{
						AddCurrentDefinition(SewerBanding, theDefinition);
					}
					break;
				case DefectKind.Clock:
					if (SewerDefinitionBox(clockTitle, clockPrompt, ref theDefinition, SewerClock) == DialogResult.OK)
					{
						AddCurrentDefinition(SewerClock, theDefinition);
					}
					break;
				case DefectKind.Code:
					// Starting from an empty name makes SewerCodeBox check whatever the user
					// types.
					string strCode = string.Empty;
					if (SewerCodeBox(codeTitle, codePrompt, ref strCode, SewerCodes) == DialogResult.OK)
					{
						SewerCodesTemplate theTemplate = new SewerCodesTemplate(SewerTemplateCodes);
						// Returns an Index for the Template located in SewerTemplateCodes.
						if (theTemplate.ShowDialog() == DialogResult.OK)
						{
							int Index = theTemplate.Index;
							theTemplate.Dispose();
							// The chosen Index is used directly as a position in
							// SewerTemplateCodes.
							Sewer.SewerCodeTemplate sewerTemplate = SewerTemplateCodes[Index];
							// CodeBuilder starts from the chosen template and the new name;
							// FaultCode holds the finished code.
							CodeBuilder CodeBox = new CodeBuilder(sewerTemplate, strCode);
							DialogResult dr = CodeBox.ShowDialog();
							if (CodeBox.DialogResult == DialogResult.OK)
							{
								// Get the faultCode and add it.
								theCode = CodeBox.FaultCode;
								AddCurrentBrowseCode(SewerCodes, theCode);
							}
						}
					}
					break;
				case DefectKind.FlowDirection:
					if (SewerDefinitionBox(flowTitle, flowPrompt, ref theDefinition, SewerFlow) == DialogResult.OK)
					{
						AddCurrentDefinition(SewerFlow, theDefinition);
					}
					break;

				case DefectKind.Grade:
					if (SewerDefinitionBox(gradeTitle, gradePrompt, ref theDefinition, SewerGrade) == DialogResult.OK)
					{
						AddCurrentDefinition(SewerGrade, theDefinition);
					}
					break;

				case DefectKind.Joint:
					if (SewerDefinitionBox(jointTitle, jointPrompt, ref theDefinition, SewerJoint) == DialogResult.OK)
					{
						AddCurrentDefinition(SewerJoint, theDefinition);
					}
					break;

				case DefectKind.Materials:
					if (SewerDefinitionBox(materialTitle, materialPrompt, ref theDefinition, SewerMaterial) == DialogResult.OK)
					{
						AddCurrentDefinition(SewerMaterial, theDefinition);
					}
					break;

				case DefectKind.Percent:
					if (SewerDefinitionBox(percentTitle, percentPrompt, ref theDefinition, SewerPercent) == DialogResult.OK)
					{
						AddCurrentDefinition(SewerPercent, theDefinition);
					}
					break;

				case DefectKind.Shape:
					if (SewerDefinitionBox(shapeTitle, shapePrompt, ref theDefinition, SewerShape) == DialogResult.OK)
					{
						AddCurrentDefinition(SewerShape, theDefinition);
					}
					break;

				case DefectKind.Use:
					if (SewerDefinitionBox(useTitle, usePrompt, ref theDefinition, SewerUse) == DialogResult.OK)
					{
						AddCurrentDefinition(SewerUse, theDefinition);
					}
					break;

				case DefectKind.Lining:
					if (SewerDefinitionBox(liningTitle, liningPrompt, ref theDefinition, SewerLining) == DialogResult.OK)
					{
						AddCurrentDefinition(SewerLining, theDefinition);
					}
					break;

				case DefectKind.Purpose:
					if (SewerDefinitionBox(purposeTitle, purposePrompt, ref theDefinition, SewerPurpose) == DialogResult.OK)
					{
						AddCurrentDefinition(SewerPurpose, theDefinition);
					}
					break;

				case DefectKind.Weather:
					if (SewerDefinitionBox(weatherTitle, weatherPrompt, ref theDefinition, SewerWeather) == DialogResult.OK)
					{
						AddCurrentDefinition(SewerWeather, theDefinition);
					}
					break;
            }
		}
	}
}
