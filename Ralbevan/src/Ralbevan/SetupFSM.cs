/*
 * Presents a modal, tabbed settings dialog whose texts and tooltips are filled in by
 * languageUpdate from a per-language section, and whose buttons set the base folder, language and
 * defect-code template or open further editing dialogs. The chosen values are kept on the object
 * returned by CaldeRex.Instance, and each change is passed on by calling FireEvent on Event1,
 * Event2 or Event3. SetupLoad fills the folder box and the template list when the form first
 * shows. The Done button below the tabs, handled by ok_Click, is the only shown way to close the
 * form, and it refuses while the template list is empty. The done button on the help tab instead
 * runs terminateConfig, which stages language files and the template in a temporary folder, runs
 * csc.cmd through CreateProcess with short paths, and waits for it before deleting that folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Text;
using Support;
using MelvoLin.FSMRegistry;

namespace Ralbevan
{
	/// <summary>
	/// The form keeps little state of its own: the settings it edits are read from and written to
	/// FSM, and most string fields hold localized messages for later message boxes.
	/// </summary>
	public class SetupFSM : System.Windows.Forms.Form
	{
		/// <summary>
		/// Passed to WaitForSingleObject, -1 as an int is the Win32 INFINITE value, so the wait has
		/// no timeout.
		/// </summary>
		private const int INFINITE = -1;

		/// <summary>
		/// On a process handle, this returns only once that process has exited. runProcess relies
		/// on this to block until the script finishes.
		/// </summary>
		[DllImport( "kernel32.dll", SetLastError=true )]
        private static extern int WaitForSingleObject(IntPtr hHandle, int dwMilliseconds);
		
		/// <summary>
		/// Writes the 8.3 form of path into shortPath and returns its length, or 0 on failure.
		/// terminateConfig uses it so that paths with spaces survive being split into command-line
		/// arguments.
		/// </summary>
		[DllImport("kernel32.dll", CharSet=CharSet.Auto)]
        public static extern int GetShortPathName(
            [MarshalAs(UnmanagedType.LPTStr)] string path,
            [MarshalAs(UnmanagedType.LPTStr)] StringBuilder shortPath,
            int shortPathLength);
    
        /// <summary>
        /// No CharSet is given, so strings marshal as ANSI and the call binds to the ANSI entry
        /// point. The STARTUPINFO strings are marshalled the same way.
        /// </summary>
        [DllImport( "kernel32.dll", SetLastError=true )]
        private static extern bool CreateProcess
            (
            string lpApplicationName,   // name of executable module
            string lpCommandLine,       // command line string
            IntPtr lpProcessAttributes, // process security attributes
            IntPtr lpThreadAttributes,  // thread security attributes
            bool bInheritHandles,       // handle inheritance flag
            UInt32 dwCreationFlags,     // creation flags
            IntPtr lpEnvironment,       // new environment block
            string lpCurrentDirectory,  // current directory name
            ref STARTUPINFO lpStartupInfo,   // startup information
            out PROCESS_INFORMATION lpProcessInformation  // process information
            );
        
        /// <summary>
        /// CreateProcess fills this in. runProcess reads only hProcess, which it passes to the
        /// wait.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct PROCESS_INFORMATION
        {
            public IntPtr hProcess;
            public IntPtr hThread;
            public int dwProcessId;
            public int dwThreadId;
        }
        /// <summary>
        /// Sequential layout keeps the field order of the Win32 structure. runProcess sets only
        /// dwFlags and wShowWindow and leaves every other field zero or null.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct STARTUPINFO
        {
            public Int32 cb;
            public string lpReserved;
            public string lpDesktop;
            public string lpTitle;
            public Int32 dwX;
            public Int32 dwY;
            public Int32 dwXSize;
            public Int32 dwYSize;
            public Int32 dwXCountChars;
            public Int32 dwYCountChars;
            public Int32 dwFillAttribute;
            public Int32 dwFlags;
            public Int16 wShowWindow;
            public Int16 cbReserved2;
            public byte lpReserved2;
            public Int32 hStdInput;
            public Int32 hStdOutput;
            public Int32 hStdError;
        }
 
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage BaseConfigTab;
		private System.Windows.Forms.TabPage taskPage;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Button CompanyDetails_BTN;
		private System.Windows.Forms.TabPage helpPage;
		private System.Windows.Forms.Button selectBaseFolder_BTN;
		private System.Windows.Forms.TextBox selectedFolderDisp;
		private System.Windows.Forms.Label Inst1_T;
		private System.Windows.Forms.Button chooseLanguage_BTN;
		private System.Windows.Forms.Label Inst8_T;
		private System.Windows.Forms.Label DefCodeInst;
		private System.Windows.Forms.Label DefCodeInst1;
		private System.Windows.Forms.GroupBox folderGroup;
		private System.Windows.Forms.GroupBox NewTemplateGroup;
		private System.Windows.Forms.Button editDefectCodeTemplate_BTN;
		private System.Windows.Forms.Button EditTemplateTexts_BTN;
		private System.Windows.Forms.GroupBox pitchTextGroup;
		private System.Windows.Forms.Button pitchTextEditBtn;
		private System.Windows.Forms.Label pitchTextInst;
		private System.Windows.Forms.GroupBox finishGroup;
		private System.Windows.Forms.Button ok;
		private System.Windows.Forms.Label err_label;
		private System.Windows.Forms.GroupBox SetBaseFolderGroup;
		private System.Windows.Forms.GroupBox LanguageGroup;
		private System.Windows.Forms.GroupBox SewerTemplateGroup;
		private System.Windows.Forms.Button editSewerTemplate_BTN;
		private System.Windows.Forms.Label Inst4_T;
		private System.Windows.Forms.GroupBox ReportOptionsGroup;
		private System.Windows.Forms.Button ReportOptions_BTN;
		private System.Windows.Forms.Label reportOptionsInst;
		private System.Windows.Forms.ComboBox dftCodeTemplateCombo;
		private System.Windows.Forms.Label Inst7_T;
		private System.Windows.Forms.Label Inst3_T;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label UserInstruction_L;
		private System.Windows.Forms.GroupBox pitchProfileGroup;
		private System.Windows.Forms.Label createFeaturesInst;
		private System.Windows.Forms.Button createFeaturesBtn;

		/// <summary>
		/// FireEvent is called on it with the new language number after the user picks a different
		/// language.
		/// </summary>
		public LanguageUpdate.LanguageUpdateEvent Event1;
		
		/// <summary>
		/// FireEvent is called on it with the newly chosen base folder path, and only when that
		/// path differs from the previous one.
		/// </summary>
		public BaseFolderUpdate.BaseFolderUpdateEvent Event2;
		
		/// <summary>
		/// FireEvent is called on it with the template name whenever the combo selection changes
		/// FSM.DefectCodeTemplate.
		/// </summary>
		public DefectCodeSetUpdate.DefectCodeSetUpdateEvent Event3;

		private CaldeRex FSM;
		private SettingsManager uT;
		/// <summary>
		/// These strings are all set by languageUpdate. defectCodeComboError is used by ok_Click.
		/// templateInUse, templateNewName and success are used by terminateConfig. bxTilError and
		/// titleBoxNobodyName are used by SelectBaseFolder_BTNClick.
		/// </summary>
		private string defectCodeComboError;
		private string textSection;
		private string templateInUse;
		private string templateNewName;
		private string success;
		private string bxTilError;
		private string titleBoxNobodyName;
		/// <summary>
		/// Used only by terminateConfig, which empties the staging folder before a run and deletes
		/// it afterwards.
		/// </summary>
		XMLutilities XMLutils;

		public SetupFSM()
		{
			Event1 = new LanguageUpdate.LanguageUpdateEvent();
			Event2 = new BaseFolderUpdate.BaseFolderUpdateEvent();
			Event3 = new DefectCodeSetUpdate.DefectCodeSetUpdateEvent();
			
			// languageUpdate writes to controls and the tooltip, so it must run after
			// InitializeComponent.
			InitializeComponent();
			// FSM and uT must be assigned before languageUpdate runs, because it reads
			// FSM.CurrentLanguage to build the section name.
			FSM = CaldeRex.Instance;
			uT = new SettingsManager();
			XMLutils = new XMLutilities();

			languageUpdate();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.BaseConfigTab = new System.Windows.Forms.TabPage();
            this.pitchProfileGroup = new System.Windows.Forms.GroupBox();
            this.createFeaturesInst = new System.Windows.Forms.Label();
            this.createFeaturesBtn = new System.Windows.Forms.Button();
            this.Inst3_T = new System.Windows.Forms.Label();
            this.ReportOptionsGroup = new System.Windows.Forms.GroupBox();
            this.ReportOptions_BTN = new System.Windows.Forms.Button();
            this.reportOptionsInst = new System.Windows.Forms.Label();
            this.SewerTemplateGroup = new System.Windows.Forms.GroupBox();
            this.editSewerTemplate_BTN = new System.Windows.Forms.Button();
            this.Inst4_T = new System.Windows.Forms.Label();
            this.SetBaseFolderGroup = new System.Windows.Forms.GroupBox();
            this.selectBaseFolder_BTN = new System.Windows.Forms.Button();
            this.selectedFolderDisp = new System.Windows.Forms.TextBox();
            this.Inst1_T = new System.Windows.Forms.Label();
            this.LanguageGroup = new System.Windows.Forms.GroupBox();
            this.Inst8_T = new System.Windows.Forms.Label();
            this.chooseLanguage_BTN = new System.Windows.Forms.Button();
            this.taskPage = new System.Windows.Forms.TabPage();
            this.label1 = new System.Windows.Forms.Label();
            this.folderGroup = new System.Windows.Forms.GroupBox();
            this.dftCodeTemplateCombo = new System.Windows.Forms.ComboBox();
            this.Inst7_T = new System.Windows.Forms.Label();
            this.editDefectCodeTemplate_BTN = new System.Windows.Forms.Button();
            this.DefCodeInst1 = new System.Windows.Forms.Label();
            this.NewTemplateGroup = new System.Windows.Forms.GroupBox();
            this.EditTemplateTexts_BTN = new System.Windows.Forms.Button();
            this.DefCodeInst = new System.Windows.Forms.Label();
            this.helpPage = new System.Windows.Forms.TabPage();
            this.UserInstruction_L = new System.Windows.Forms.Label();
            this.finishGroup = new System.Windows.Forms.GroupBox();
            this.ok = new System.Windows.Forms.Button();
            this.err_label = new System.Windows.Forms.Label();
            this.pitchTextGroup = new System.Windows.Forms.GroupBox();
            this.pitchTextEditBtn = new System.Windows.Forms.Button();
            this.pitchTextInst = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.CompanyDetails_BTN = new System.Windows.Forms.Button();
            this.tabControl1.SuspendLayout();
            this.BaseConfigTab.SuspendLayout();
            this.pitchProfileGroup.SuspendLayout();
            this.ReportOptionsGroup.SuspendLayout();
            this.SewerTemplateGroup.SuspendLayout();
            this.SetBaseFolderGroup.SuspendLayout();
            this.LanguageGroup.SuspendLayout();
            this.taskPage.SuspendLayout();
            this.folderGroup.SuspendLayout();
            this.NewTemplateGroup.SuspendLayout();
            this.helpPage.SuspendLayout();
            this.finishGroup.SuspendLayout();
            this.pitchTextGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.BaseConfigTab);
            this.tabControl1.Controls.Add(this.taskPage);
            this.tabControl1.Controls.Add(this.helpPage);
            this.tabControl1.Location = new System.Drawing.Point(12, 12);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(606, 396);
            this.tabControl1.TabIndex = 0;
            // 
            // BaseConfigTab
            // 
            this.BaseConfigTab.Controls.Add(this.pitchProfileGroup);
            this.BaseConfigTab.Controls.Add(this.Inst3_T);
            this.BaseConfigTab.Controls.Add(this.ReportOptionsGroup);
            this.BaseConfigTab.Controls.Add(this.SewerTemplateGroup);
            this.BaseConfigTab.Controls.Add(this.SetBaseFolderGroup);
            this.BaseConfigTab.Controls.Add(this.LanguageGroup);
            this.BaseConfigTab.Location = new System.Drawing.Point(4, 22);
            this.BaseConfigTab.Name = "BaseConfigTab";
            this.BaseConfigTab.Padding = new System.Windows.Forms.Padding(3);
            this.BaseConfigTab.Size = new System.Drawing.Size(598, 370);
            this.BaseConfigTab.TabIndex = 0;
            this.BaseConfigTab.Text = "BaseConfigTab";
            this.BaseConfigTab.UseVisualStyleBackColor = true;
            // 
            // pitchProfileGroup
            // 
            this.pitchProfileGroup.Controls.Add(this.createFeaturesInst);
            this.pitchProfileGroup.Controls.Add(this.createFeaturesBtn);
            this.pitchProfileGroup.Location = new System.Drawing.Point(6, 48);
            this.pitchProfileGroup.Name = "pitchProfileGroup";
            this.pitchProfileGroup.Size = new System.Drawing.Size(573, 51);
            this.pitchProfileGroup.TabIndex = 11;
            this.pitchProfileGroup.TabStop = false;
            // 
            // createFeaturesInst
            // 
            this.createFeaturesInst.Location = new System.Drawing.Point(6, 10);
            this.createFeaturesInst.Name = "createFeaturesInst";
            this.createFeaturesInst.Size = new System.Drawing.Size(440, 35);
            this.createFeaturesInst.TabIndex = 3;
            this.createFeaturesInst.Text = "Create 3D profile favourites configuration file";
            // 
            // createFeaturesBtn
            // 
            this.createFeaturesBtn.Location = new System.Drawing.Point(452, 10);
            this.createFeaturesBtn.Name = "createFeaturesBtn";
            this.createFeaturesBtn.Size = new System.Drawing.Size(115, 35);
            this.createFeaturesBtn.TabIndex = 4;
            this.createFeaturesBtn.Text = "create";
            this.createFeaturesBtn.UseVisualStyleBackColor = true;
            this.createFeaturesBtn.Click += new System.EventHandler(this.CreateFeaturesBtnClick);
            // 
            // Inst3_T
            // 
            this.Inst3_T.Location = new System.Drawing.Point(14, 13);
            this.Inst3_T.Name = "Inst3_T";
            this.Inst3_T.Size = new System.Drawing.Size(567, 34);
            this.Inst3_T.TabIndex = 10;
            this.Inst3_T.Text = "Please select a language:";
            // 
            // ReportOptionsGroup
            // 
            this.ReportOptionsGroup.Controls.Add(this.ReportOptions_BTN);
            this.ReportOptionsGroup.Controls.Add(this.reportOptionsInst);
            this.ReportOptionsGroup.Location = new System.Drawing.Point(6, 311);
            this.ReportOptionsGroup.Name = "ReportOptionsGroup";
            this.ReportOptionsGroup.Size = new System.Drawing.Size(573, 51);
            this.ReportOptionsGroup.TabIndex = 9;
            this.ReportOptionsGroup.TabStop = false;
            // 
            // ReportOptions_BTN
            // 
            this.ReportOptions_BTN.Location = new System.Drawing.Point(452, 10);
            this.ReportOptions_BTN.Name = "ReportOptions_BTN";
            this.ReportOptions_BTN.Size = new System.Drawing.Size(115, 35);
            this.ReportOptions_BTN.TabIndex = 2;
            this.ReportOptions_BTN.Text = "Report options";
            this.ReportOptions_BTN.UseVisualStyleBackColor = true;
            this.ReportOptions_BTN.Click += new System.EventHandler(this.ReportOptions_BTNClick);
            // 
            // reportOptionsInst
            // 
            this.reportOptionsInst.Location = new System.Drawing.Point(6, 13);
            this.reportOptionsInst.Name = "reportOptionsInst";
            this.reportOptionsInst.Size = new System.Drawing.Size(440, 32);
            this.reportOptionsInst.TabIndex = 1;
            this.reportOptionsInst.Text = "Set the report options";
            // 
            // SewerTemplateGroup
            // 
            this.SewerTemplateGroup.Controls.Add(this.editSewerTemplate_BTN);
            this.SewerTemplateGroup.Controls.Add(this.Inst4_T);
            this.SewerTemplateGroup.Location = new System.Drawing.Point(6, 254);
            this.SewerTemplateGroup.Name = "SewerTemplateGroup";
            this.SewerTemplateGroup.Size = new System.Drawing.Size(573, 51);
            this.SewerTemplateGroup.TabIndex = 8;
            this.SewerTemplateGroup.TabStop = false;
            // 
            // editSewerTemplate_BTN
            // 
            this.editSewerTemplate_BTN.Location = new System.Drawing.Point(452, 10);
            this.editSewerTemplate_BTN.Name = "editSewerTemplate_BTN";
            this.editSewerTemplate_BTN.Size = new System.Drawing.Size(115, 35);
            this.editSewerTemplate_BTN.TabIndex = 1;
            this.editSewerTemplate_BTN.Text = "edit";
            this.editSewerTemplate_BTN.UseVisualStyleBackColor = true;
            this.editSewerTemplate_BTN.Click += new System.EventHandler(this.EditSewerTemplate_BTNClick);
            // 
            // Inst4_T
            // 
            this.Inst4_T.Location = new System.Drawing.Point(6, 10);
            this.Inst4_T.Name = "Inst4_T";
            this.Inst4_T.Size = new System.Drawing.Size(440, 38);
            this.Inst4_T.TabIndex = 0;
            this.Inst4_T.Text = "New, edit or rename ...";
            // 
            // SetBaseFolderGroup
            // 
            this.SetBaseFolderGroup.Controls.Add(this.selectBaseFolder_BTN);
            this.SetBaseFolderGroup.Controls.Add(this.selectedFolderDisp);
            this.SetBaseFolderGroup.Controls.Add(this.Inst1_T);
            this.SetBaseFolderGroup.Location = new System.Drawing.Point(6, 105);
            this.SetBaseFolderGroup.Name = "SetBaseFolderGroup";
            this.SetBaseFolderGroup.Size = new System.Drawing.Size(573, 75);
            this.SetBaseFolderGroup.TabIndex = 7;
            this.SetBaseFolderGroup.TabStop = false;
            // 
            // selectBaseFolder_BTN
            // 
            this.selectBaseFolder_BTN.Location = new System.Drawing.Point(542, 31);
            this.selectBaseFolder_BTN.Name = "selectBaseFolder_BTN";
            this.selectBaseFolder_BTN.Size = new System.Drawing.Size(25, 23);
            this.selectBaseFolder_BTN.TabIndex = 2;
            this.selectBaseFolder_BTN.Text = "...";
            this.selectBaseFolder_BTN.UseVisualStyleBackColor = true;
            this.selectBaseFolder_BTN.Click += new System.EventHandler(this.SelectBaseFolder_BTNClick);
            // 
            // selectedFolderDisp
            // 
            this.selectedFolderDisp.Location = new System.Drawing.Point(7, 34);
            this.selectedFolderDisp.Name = "selectedFolderDisp";
            this.selectedFolderDisp.ReadOnly = true;
            this.selectedFolderDisp.Size = new System.Drawing.Size(524, 20);
            this.selectedFolderDisp.TabIndex = 1;
            // 
            // Inst1_T
            // 
            this.Inst1_T.AutoSize = true;
            this.Inst1_T.Location = new System.Drawing.Point(6, 16);
            this.Inst1_T.Name = "Inst1_T";
            this.Inst1_T.Size = new System.Drawing.Size(160, 13);
            this.Inst1_T.TabIndex = 0;
            this.Inst1_T.Text = "Current base folder setting";
            // 
            // LanguageGroup
            // 
            this.LanguageGroup.Controls.Add(this.Inst8_T);
            this.LanguageGroup.Controls.Add(this.chooseLanguage_BTN);
            this.LanguageGroup.Location = new System.Drawing.Point(6, 197);
            this.LanguageGroup.Name = "LanguageGroup";
            this.LanguageGroup.Size = new System.Drawing.Size(573, 51);
            this.LanguageGroup.TabIndex = 6;
            this.LanguageGroup.TabStop = false;
            // 
            // Inst8_T
            // 
            this.Inst8_T.Location = new System.Drawing.Point(6, 10);
            this.Inst8_T.Name = "Inst8_T";
            this.Inst8_T.Size = new System.Drawing.Size(440, 35);
            this.Inst8_T.TabIndex = 3;
            this.Inst8_T.Text = "Select the language to be used";
            // 
            // chooseLanguage_BTN
            // 
            this.chooseLanguage_BTN.Location = new System.Drawing.Point(452, 10);
            this.chooseLanguage_BTN.Name = "chooseLanguage_BTN";
            this.chooseLanguage_BTN.Size = new System.Drawing.Size(115, 35);
            this.chooseLanguage_BTN.TabIndex = 4;
            this.chooseLanguage_BTN.Text = "select";
            this.chooseLanguage_BTN.UseVisualStyleBackColor = true;
            this.chooseLanguage_BTN.Click += new System.EventHandler(this.ChooseLanguage_BTNClick);
            // 
            // taskPage
            // 
            this.taskPage.Controls.Add(this.label1);
            this.taskPage.Controls.Add(this.folderGroup);
            this.taskPage.Controls.Add(this.NewTemplateGroup);
            this.taskPage.Location = new System.Drawing.Point(4, 22);
            this.taskPage.Name = "taskPage";
            this.taskPage.Padding = new System.Windows.Forms.Padding(3);
            this.taskPage.Size = new System.Drawing.Size(598, 370);
            this.taskPage.TabIndex = 1;
            this.taskPage.Text = "taskPage";
            this.taskPage.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(16, 18);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(567, 34);
            this.label1.TabIndex = 11;
            this.label1.Text = "Select a defect codes template:";
            // 
            // folderGroup
            // 
            this.folderGroup.Controls.Add(this.dftCodeTemplateCombo);
            this.folderGroup.Controls.Add(this.Inst7_T);
            this.folderGroup.Controls.Add(this.editDefectCodeTemplate_BTN);
            this.folderGroup.Controls.Add(this.DefCodeInst1);
            this.folderGroup.Location = new System.Drawing.Point(6, 63);
            this.folderGroup.Name = "folderGroup";
            this.folderGroup.Size = new System.Drawing.Size(586, 148);
            this.folderGroup.TabIndex = 6;
            this.folderGroup.TabStop = false;
            // 
            // dftCodeTemplateCombo
            // 
            this.dftCodeTemplateCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.dftCodeTemplateCombo.FormattingEnabled = true;
            this.dftCodeTemplateCombo.Location = new System.Drawing.Point(388, 18);
            this.dftCodeTemplateCombo.Name = "dftCodeTemplateCombo";
            this.dftCodeTemplateCombo.Size = new System.Drawing.Size(185, 21);
            this.dftCodeTemplateCombo.TabIndex = 5;
            this.dftCodeTemplateCombo.SelectedIndexChanged += new System.EventHandler(this.DftCodeTemplateLIST_SelectedIndexChanged);
            // 
            // Inst7_T
            // 
            this.Inst7_T.Location = new System.Drawing.Point(10, 21);
            this.Inst7_T.Name = "Inst7_T";
            this.Inst7_T.Size = new System.Drawing.Size(372, 32);
            this.Inst7_T.TabIndex = 4;
            this.Inst7_T.Text = "Select an existing defect codes template:";
            // 
            // editDefectCodeTemplate_BTN
            // 
            this.editDefectCodeTemplate_BTN.Location = new System.Drawing.Point(454, 99);
            this.editDefectCodeTemplate_BTN.Name = "editDefectCodeTemplate_BTN";
            this.editDefectCodeTemplate_BTN.Size = new System.Drawing.Size(115, 35);
            this.editDefectCodeTemplate_BTN.TabIndex = 3;
            this.editDefectCodeTemplate_BTN.Text = "Defect codes";
            this.editDefectCodeTemplate_BTN.UseVisualStyleBackColor = true;
            this.editDefectCodeTemplate_BTN.Click += new System.EventHandler(this.EditDefectCodeTemplate_BTNClick);
            // 
            // DefCodeInst1
            // 
            this.DefCodeInst1.Location = new System.Drawing.Point(6, 110);
            this.DefCodeInst1.Name = "DefCodeInst1";
            this.DefCodeInst1.Size = new System.Drawing.Size(442, 24);
            this.DefCodeInst1.TabIndex = 2;
            this.DefCodeInst1.Text = "To edit any of the existing defect code templates ...";
            // 
            // NewTemplateGroup
            // 
            this.NewTemplateGroup.Controls.Add(this.EditTemplateTexts_BTN);
            this.NewTemplateGroup.Controls.Add(this.DefCodeInst);
            this.NewTemplateGroup.Location = new System.Drawing.Point(6, 231);
            this.NewTemplateGroup.Name = "NewTemplateGroup";
            this.NewTemplateGroup.Size = new System.Drawing.Size(586, 51);
            this.NewTemplateGroup.TabIndex = 5;
            this.NewTemplateGroup.TabStop = false;
            // 
            // EditTemplateTexts_BTN
            // 
            this.EditTemplateTexts_BTN.Location = new System.Drawing.Point(454, 10);
            this.EditTemplateTexts_BTN.Name = "EditTemplateTexts_BTN";
            this.EditTemplateTexts_BTN.Size = new System.Drawing.Size(115, 35);
            this.EditTemplateTexts_BTN.TabIndex = 4;
            this.EditTemplateTexts_BTN.Text = "edit";
            this.EditTemplateTexts_BTN.UseVisualStyleBackColor = true;
            this.EditTemplateTexts_BTN.Click += new System.EventHandler(this.EditTemplateTexts_BTNClick);
            // 
            // DefCodeInst
            // 
            this.DefCodeInst.Location = new System.Drawing.Point(6, 10);
            this.DefCodeInst.Name = "DefCodeInst";
            this.DefCodeInst.Size = new System.Drawing.Size(442, 35);
            this.DefCodeInst.TabIndex = 3;
            this.DefCodeInst.Text = "Create a new defect code template from the current one";
            // 
            // helpPage
            // 
            this.helpPage.Controls.Add(this.UserInstruction_L);
            this.helpPage.Controls.Add(this.finishGroup);
            this.helpPage.Controls.Add(this.pitchTextGroup);
            this.helpPage.Location = new System.Drawing.Point(4, 22);
            this.helpPage.Name = "helpPage";
            this.helpPage.Padding = new System.Windows.Forms.Padding(3);
            this.helpPage.Size = new System.Drawing.Size(598, 370);
            this.helpPage.TabIndex = 2;
            this.helpPage.Text = "helpPage";
            this.helpPage.UseVisualStyleBackColor = true;
            // 
            // UserInstruction_L
            // 
            this.UserInstruction_L.Location = new System.Drawing.Point(16, 16);
            this.UserInstruction_L.Name = "UserInstruction_L";
            this.UserInstruction_L.Size = new System.Drawing.Size(567, 34);
            this.UserInstruction_L.TabIndex = 11;
            // 
            // finishGroup
            // 
            this.finishGroup.Controls.Add(this.ok);
            this.finishGroup.Controls.Add(this.err_label);
            this.finishGroup.Location = new System.Drawing.Point(6, 146);
            this.finishGroup.Name = "finishGroup";
            this.finishGroup.Size = new System.Drawing.Size(586, 51);
            this.finishGroup.TabIndex = 6;
            this.finishGroup.TabStop = false;
            // 
            // ok
            // 
            this.ok.Location = new System.Drawing.Point(454, 10);
            this.ok.Name = "ok";
            this.ok.Size = new System.Drawing.Size(115, 35);
            this.ok.TabIndex = 1;
            this.ok.Text = "done";
            this.ok.UseVisualStyleBackColor = true;
            this.ok.Click += new System.EventHandler(this.Ok_Click);
            // 
            // err_label
            // 
            this.err_label.Location = new System.Drawing.Point(16, 10);
            this.err_label.Name = "err_label";
            this.err_label.Size = new System.Drawing.Size(432, 35);
            this.err_label.TabIndex = 0;
            this.err_label.Text = "Select name to give new defect codes";
            // 
            // pitchTextGroup
            // 
            this.pitchTextGroup.Controls.Add(this.pitchTextEditBtn);
            this.pitchTextGroup.Controls.Add(this.pitchTextInst);
            this.pitchTextGroup.Location = new System.Drawing.Point(6, 68);
            this.pitchTextGroup.Name = "pitchTextGroup";
            this.pitchTextGroup.Size = new System.Drawing.Size(586, 51);
            this.pitchTextGroup.TabIndex = 5;
            this.pitchTextGroup.TabStop = false;
            // 
            // pitchTextEditBtn
            // 
            this.pitchTextEditBtn.Location = new System.Drawing.Point(454, 10);
            this.pitchTextEditBtn.Name = "pitchTextEditBtn";
            this.pitchTextEditBtn.Size = new System.Drawing.Size(115, 35);
            this.pitchTextEditBtn.TabIndex = 1;
            this.pitchTextEditBtn.Text = "edit";
            this.pitchTextEditBtn.UseVisualStyleBackColor = true;
            this.pitchTextEditBtn.Click += new System.EventHandler(this.PitchTextEditBtnClick);
            // 
            // pitchTextInst
            // 
            this.pitchTextInst.Location = new System.Drawing.Point(16, 10);
            this.pitchTextInst.Name = "pitchTextInst";
            this.pitchTextInst.Size = new System.Drawing.Size(432, 32);
            this.pitchTextInst.TabIndex = 0;
            this.pitchTextInst.Text = "Edit pitch profile texts";
            // 
            // CompanyDetails_BTN
            // 
            this.CompanyDetails_BTN.Location = new System.Drawing.Point(473, 414);
            this.CompanyDetails_BTN.Name = "CompanyDetails_BTN";
            this.CompanyDetails_BTN.Size = new System.Drawing.Size(115, 35);
            this.CompanyDetails_BTN.TabIndex = 1;
            this.CompanyDetails_BTN.Text = "Done";
            this.CompanyDetails_BTN.UseVisualStyleBackColor = true;
            this.CompanyDetails_BTN.Click += new System.EventHandler(this.ok_Click);
            // 
            // SetupFSM
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(630, 464);
            this.ControlBox = false;
            this.Controls.Add(this.CompanyDetails_BTN);
            this.Controls.Add(this.tabControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "SetupFSM";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "SetupFSM";
            this.Load += new System.EventHandler(this.SetupLoad);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SetupFSM_KeyDown);
            this.tabControl1.ResumeLayout(false);
            this.BaseConfigTab.ResumeLayout(false);
            this.pitchProfileGroup.ResumeLayout(false);
            this.ReportOptionsGroup.ResumeLayout(false);
            this.SewerTemplateGroup.ResumeLayout(false);
            this.SetBaseFolderGroup.ResumeLayout(false);
            this.SetBaseFolderGroup.PerformLayout();
            this.LanguageGroup.ResumeLayout(false);
            this.taskPage.ResumeLayout(false);
            this.folderGroup.ResumeLayout(false);
            this.NewTemplateGroup.ResumeLayout(false);
            this.helpPage.ResumeLayout(false);
            this.finishGroup.ResumeLayout(false);
            this.pitchTextGroup.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
		
		/// <summary>
		/// Called from the constructor, after a language change, and after the Ctrl+Shift+Q export.
		/// Each call rewrites every caption, tooltip and message string, so a language switch needs
		/// no other refresh of the form's texts.
		/// </summary>
		private void languageUpdate() {
			uT.RecordMessage("SetupFSM");
			
			textSection = null;

			// All texts of this form are read from a per-language section, the fixed key prefix
			// followed by the language number. Each third argument is the fallback used when the
			// key is absent.
			textSection = "e249ba1f9d0988deba864bfaa3ba80d2" + FSM.CurrentLanguage.ToString();
			
			this.Text = uT.ReadSetting(textSection, "4fa28a86ff9ecc7a06afac2b482a8c6e", "SetupFSM");
			ok.Text = uT.ReadSetting(textSection, "2c7ffdd9dbe71130111d52757517378f", "done");
			
			// TabPages is indexed by the Name set in InitializeComponent. If a page is renamed,
			// the indexer returns null and setting Text throws.
			this.tabControl1.TabPages["BaseConfigTab"].Text = uT.ReadSetting(textSection, "4e876c431dbbce88272d5ce28d431430", "BaseConfigTab");
			this.tabControl1.TabPages["helpPage"].Text = uT.ReadSetting(textSection, "0f390e34386c79385e9a09a9711894a9", "helpPage");
			this.tabControl1.TabPages["taskPage"].Text = uT.ReadSetting(textSection, "304da8d47ee849bfa572b692a7fce445", "taskPage");
			Inst7_T.Text = uT.ReadSetting(textSection, "eaf6d82d91f10e730485bf7b7632c145", "Select an existing defect codes template:");
			Inst3_T.Text = uT.ReadSetting(textSection, "fbe8579970c2ce8de627ebbe6bf8f2d0", "Please select a language:");
			DefCodeInst1.Text = uT.ReadSetting(textSection, "b8baf543b4c539fb55a12698c7aec645", "To edit any of the existing defect code templates ...");
			Inst1_T.Text = uT.ReadSetting(textSection, "392d3978191bc694addc1f1fa1939c7a", "Select a base folder to hold Flexi Sewer Manager configuration and company data.");
			
			// ok is the done button on the help tab and is wired to Ok_Click, which runs
			// terminateConfig. CompanyDetails_BTN below the tabs is the one wired to ok_Click.
			toolTip1.SetToolTip(ok, uT.ReadSetting(textSection, "3431f91a55e08ab739dd884b36779d1b", "terminate configuration and program execution ...."));
			toolTip1.SetToolTip(editSewerTemplate_BTN, uT.ReadSetting(textSection, "b2232a4a7241796d32243d0c1a08acc4", "edit the selected sewer template ...."));
			editDefectCodeTemplate_BTN.Text = uT.ReadSetting(textSection, "b2232ab3aeca4ec0742bbe88c0204c58", "Defect codes");
			toolTip1.SetToolTip(editDefectCodeTemplate_BTN, uT.ReadSetting(textSection, "aabce46295b8eaa3642fb9200a612c22", "edit the selected defect code template ...."));
			chooseLanguage_BTN.Text = uT.ReadSetting(textSection, "1c80426b47ea8572c7232fe25b80024b", "select");
			toolTip1.SetToolTip(chooseLanguage_BTN, uT.ReadSetting(textSection, "320776be295b20308efae4ea9dbfa788", "select the language to be used ...."));
			reportOptionsInst.Text = uT.ReadSetting(textSection, "d6699c6aec557631cbc695cacb9e2eb8", "Set the report options");
			UserInstruction_L.Text = uT.ReadSetting(textSection, "7ef19ac42b5f1deff6feb3fdf89dc514", "Finish the configuration:");
			Inst4_T.Text = uT.ReadSetting(textSection, "3813ca11d9fef71bbaa253b013c488bd", "New, edit or rename ...");
			ReportOptions_BTN.Text = uT.ReadSetting(textSection, "3438e8c64251ee40881fb935a8a5d892", "Report options");
			toolTip1.SetToolTip(selectBaseFolder_BTN, uT.ReadSetting(textSection, "800e1f85d93e0fc6228f97e88543169d", "select the base folder ...."));
			defectCodeComboError = uT.ReadSetting(textSection, "27e8e36e0ef51aaf7a56309c3c2ddd3b", "Please select a defect codes template");
			toolTip1.SetToolTip(ReportOptions_BTN, uT.ReadSetting(textSection, "b4365329fa01e279fd17b528d5917f6f", "edit the report options ...."));
			editSewerTemplate_BTN.Text = uT.ReadSetting(textSection, "0b15d5895189a1749754b94ca6c20d4f", "edit");
			pitchTextInst.Text = uT.ReadSetting(textSection, "aa043d679e179bb26f678145b686ad5c", "Edit pitch profile texts");
			EditTemplateTexts_BTN.Text = uT.ReadSetting(textSection, "b2232a4e3fbb7a99ff6e03fb77f4255f", "edit");
			toolTip1.SetToolTip(EditTemplateTexts_BTN, uT.ReadSetting(textSection, "397a487947e622e8c422cd77c9a0526c", "edit template texts ...."));
			DefCodeInst.Text = uT.ReadSetting(textSection, "e94a049fcf5a977b38a5bcdd7379a29c", "Create a new defect code template from the current one");
			// templateInUse becomes the title of the warning in terminateConfig when the sewer
			// template file is missing.
			templateInUse = uT.ReadSetting(textSection, "acfc141b6f59fa3b31d70343ce963d75", "Template file not found");
			// templateNewName becomes the description of the folder browser in which
			// terminateConfig asks for the target folder.
			templateNewName = uT.ReadSetting(textSection, "3f9986bca189f34f3427070ad76840b0", "Select the target folder");
			CompanyDetails_BTN.Text = uT.ReadSetting(textSection, "04ffe1e134855799729f3b939556e6cb", "Done");
			toolTip1.SetToolTip(CompanyDetails_BTN, uT.ReadSetting(textSection, "efab17ed68d2a36aed8d44656e8289ae", "save any changes made and close configuration ...."));
			Inst8_T.Text = uT.ReadSetting(textSection, "8b48fa81a4a3e372bbfc0a932604b23b", "Select the language to be used");
			pitchTextEditBtn.Text = uT.ReadSetting(textSection, "b2232b4eae8716055e3f4c60bcb1d8dd", "edit");
			toolTip1.SetToolTip(pitchTextEditBtn, uT.ReadSetting(textSection, "595b9f0d3c4c8eddbf39ff23ba66d1fb", "edit pitch profile texts"));
			createFeaturesInst.Text = uT.ReadSetting(textSection, "fee94174125409937b19e4995a012fb2", "Create 3D profile favourites configuration file");
			createFeaturesBtn.Text = uT.ReadSetting(textSection, "eb5ab6ab99894bc028b24da465b31cbf", "create");
			success = uT.ReadSetting(textSection, "be12245c41e737502207ff05ddd7094c", "Configuration complete");
			label1.Text = uT.ReadSetting(textSection, "89565db564d41d473429c0eb0e6f95ce", "Select a defect codes template:");
			err_label.Text = uT.ReadSetting(textSection, "96c8d229c9f3a980217ac1d331add92b", "Select name to give new defect codes");
			// bxTilError and titleBoxNobodyName form the text and title of the message that
			// refuses a base folder inside the program's own area.
			bxTilError = uT.ReadSetting(textSection, "5c1d7e0a93b24f86a1e2d3c4b5a69788", "The base folder cannot be located in");
			titleBoxNobodyName = uT.ReadSetting(textSection, "9e8d7c6b5a4f3e2d1c0b9a8f7e6d5c4b", "Base folder");
			uT.RecordMessage("languageUpdate");
		}
		
		/// <summary>
		/// Wired to CompanyDetails_BTN. Since ControlBox is false, the title bar has no close
		/// button, so this handler is the form's shown way to close.
		/// </summary>
		private void ok_Click(object sender, EventArgs e)
		{
			// The form will not close while no defect-code template is chosen. The user is taken
			// to the template tab with the list open instead.
			if (dftCodeTemplateCombo.Text == String.Empty)
			{
				MessageBox.Show(defectCodeComboError);
				tabControl1.SelectTab("taskPage");
				dftCodeTemplateCombo.Focus();
				dftCodeTemplateCombo.DroppedDown = true;
			}
			else 
			{
				// Calling base.Dispose closes and releases the form directly rather than through
				// Close; the dialog result ends the dialog first, which gives the owner its input
				// back under Mono.
				DialogResult = DialogResult.OK;
				base.Dispose();
			}
		}
		
		void SelectBaseFolder_BTNClick(object sender, System.EventArgs e)
		{
			// The current base folder is captured before the dialog opens, so the later comparison
			// detects a real change.
			string folder = FSM.BaseFolder;
			FolderBrowserDialog dialog;
			bool redo = false;
			dialog = new FolderBrowserDialog() ;
			dialog.ShowNewFolderButton = true;
			dialog.SelectedPath = FSM.BaseFolder;
			// redo becomes true either on cancel or on an accepted folder. A refused folder leaves
			// it false, and the dialog opens again.
			while (!redo)
			{
					if (dialog.ShowDialog() == DialogResult.OK)
					{
						// Folders inside the program's own area under My Documents are refused.
						// The dialog reopens at the current base folder until the user picks
						// another folder or cancels.
						if (dialog.SelectedPath.IndexOf(Path.Combine(FSM.MyDocumentsFolder, Application.ProductName)) == 0) 
						{
							// The refusal test is a prefix match. With the product area at
							// C:\Docs\P, both C:\Docs\P\Data and C:\Docs\P2 start with C:\Docs\P,
							// so both are refused.
							DialogResult res = MessageBox.Show( this.bxTilError + " " + FSM.MyDocumentsFolder +@"\"+ Application.ProductName,
								                                this.titleBoxNobodyName,
								                                System.Windows.Forms.MessageBoxButtons.OK,
								                                System.Windows.Forms.MessageBoxIcon.Exclamation);
							dialog.SelectedPath = FSM.BaseFolder;
						}
						else 
						{
							// Event2 only fires when the folder actually changed, so picking the
							// same folder again does nothing.
							if (dialog.SelectedPath != folder)
							{
								Event2.FireEvent(dialog.SelectedPath);
								selectedFolderDisp.Text = dialog.SelectedPath;
							}
							redo = true;
						}
					}
					else 
					{
						redo = true;
					}
			}
		}
		
		void ChooseLanguage_BTNClick(object sender, System.EventArgs e)
		{
			// Taken before the dialog opens, so the check below compares against the language that
			// was in effect beforehand.
			int previousLanguage = FSM.CurrentLanguage;
			Language langDialog = new Language();
			DialogResult dlgRs;
			dlgRs = langDialog.ShowDialog();
			
			// The language dialog reports its choice through FSM.CurrentLanguage, not through its
			// DialogResult, so a change is detected by comparing with the value taken before.
			if (previousLanguage != FSM.CurrentLanguage)
			{
				languageUpdate();
				Event1.FireEvent(FSM.CurrentLanguage);
				// The template tab is brought forward because the template list now has to be
				// chosen again for the new language.
				tabControl1.SelectTab("taskPage");
				// refreshCodeSetCombo refills the list for the new language but does not restore
				// the old selection, unlike refreshComboBox.
				refreshCodeSetCombo();
				dftCodeTemplateCombo.Focus();
				// With exactly one template in the new language it is picked automatically and
				// saved. Otherwise the list drops down so the user must choose.
				if (dftCodeTemplateCombo.Items.Count == 1) 
				{
					// On a DropDownList combo, setting Text selects the matching item and raises
					// SelectedIndexChanged. That handler already stores the name and fires Event3
					// if it differs from FSM.DefectCodeTemplate.
					dftCodeTemplateCombo.Text = dftCodeTemplateCombo.Items[0].ToString();
					FSM.DefectCodeTemplate = dftCodeTemplateCombo.Text;
					uT.SaveSettings();
				}
				else 
				{
					dftCodeTemplateCombo.DroppedDown = true; 
				}
				
				// For language 2 this is My Documents, then the product name, then L2. Every
				// language has its own numbered folder.
				string langFolder = FSM.MyDocumentsFolder +@"\"+ Application.ProductName +@"\L"+ FSM.CurrentLanguage.ToString();
				string brkPath = FSM.MyDocumentsFolder +@"\"+Application.ProductName+@"\Reports";
				// Creating and disposing a CreateStructure is relied on to build a missing
				// language folder before the company data below is read from it.
				if (!System.IO.Directory.Exists(langFolder))
				{
					CreateStructure inspectStruct = new CreateStructure();
					inspectStruct.Dispose();
				}
				
				CreateStructure cs = new CreateStructure();
				cs.UpdateCompanyData( 	langFolder+@"\CompanyData.txt",
					                    FSM.MyDocumentsFolder+@"\"+Application.ProductName+@"\Reports\CompanyData.txt");
				cs.Dispose();
			}
		}

		void Inst8_TClick(object sender, EventArgs e)
		{
			
		}
		
		/// <summary>
		/// The edit dialog is modal. The list is rebuilt only after it closes, so changes made
		/// there appear in the combo.
		/// </summary>
		void EditDefectCodeTemplate_BTNClick(object sender, System.EventArgs e)
		{
			DefectCodesEdit dcEdit = new DefectCodesEdit();
			DialogResult dlgRs;
			dlgRs = dcEdit.ShowDialog();
			// refreshComboBox refills the list and restores FSM.DefectCodeTemplate when found.
			// FindStringExact below therefore succeeds exactly when the stored name survived the
			// edit.
			refreshComboBox();
			// The edit dialog may have renamed or deleted the current template. If it is no longer
			// listed, the list opens so the user picks again.
			int i = dftCodeTemplateCombo.FindStringExact(FSM.DefectCodeTemplate);
			if (i < 0) 
			{
				dftCodeTemplateCombo.DroppedDown = true;
			}
		}
		
		/// <summary>
		/// Opens CreateStructure modally. The same class is created without being shown in
		/// ChooseLanguage_BTNClick.
		/// </summary>
		void EditTemplateTexts_BTNClick(object sender, System.EventArgs e)
		{
			CreateStructure cs = new CreateStructure();
			DialogResult dr = cs.ShowDialog();
		}

		void PitchTextEditBtnClick(object sender, EventArgs e)
		{
			TextPage tp = new TextPage();
			DialogResult result = tp.ShowDialog();
		}

		
		/// <summary>
		/// Wired to the ok button on the help tab, not to CompanyDetails_BTN. It runs the packaging
		/// and does not close the form.
		/// </summary>
		void Ok_Click(object sender, System.EventArgs e)
		{
			terminateConfig();
		}
		
		/// <summary>
		/// Starts cmdStr as a full command line with no application name and waits with no timeout
		/// for it to exit.
		/// </summary>
		void runProcess(string cmdStr) 
		{
			STARTUPINFO si = new STARTUPINFO();
	        PROCESS_INFORMATION pi = new PROCESS_INFORMATION();
	        
	        // Flag 1 makes CreateProcess honour wShowWindow, and 2 starts the window minimized.
	        si.dwFlags=1;
			si.wShowWindow=2;
			
		    // With a null application name, CreateProcess takes the first space-separated token of
		    // cmdStr as the program. This is why terminateConfig builds the command from short
		    // paths.
		    bool cret = CreateProcess(
		                null,       // name of executable module
		                cmdStr, // command line string
		                IntPtr.Zero, // process security attributes
		                IntPtr.Zero,  // thread security attributes
		                false,      // handle inheritance flag
		                0,          // creation flags
		                IntPtr.Zero, // new environment block
		                null,       // current directory name
		                ref si,     // startup information
		                out pi      // process information
		               );
		               
		    // If CreateProcess fails, an exception is thrown before the wait.
		    if (!cret)
		    {
		    	throw new System.ComponentModel.Win32Exception();
		    }
		    int ret = WaitForSingleObject(pi.hProcess, INFINITE);
		}		
		
		
		/// <summary>
		/// Packages a field-unit configuration: the user picks a target folder, the language files
		/// and defect-code template are staged in TemporarySewer, and csc.cmd is run over them.
		/// </summary>
		void terminateConfig() 
		{
			string folderSrc = string.Empty;
			string folderTgt = string.Empty;
			string cs = string.Empty;
			
			// ShowNewFolderButton is false, so the target folder must already exist before the
			// user can pick it.
			FolderBrowserDialog sqBrowse = new FolderBrowserDialog();
			sqBrowse.ShowNewFolderButton = false;
			sqBrowse.SelectedPath =@"Documents and Settings\All Users\Application Data\Example Systems Ltd";
			sqBrowse.Description = templateNewName;

			if (sqBrowse.ShowDialog() == DialogResult.OK)
			{
				// For language 3, files are copied from the L3 folder into TemporarySewer. Both
				// folders sit under My Documents and the product name.
				folderSrc = FSM.MyDocumentsFolder +@"\"+ Application.ProductName +@"\L"+ FSM.CurrentLanguage.ToString();
				folderTgt = FSM.MyDocumentsFolder + @"\"+ Application.ProductName + @"\TemporarySewer";
				
				if (!System.IO.Directory.Exists(folderTgt))
				{
					System.IO.DirectoryInfo di = System.IO.Directory.CreateDirectory(folderTgt);
				}
				else
				{
					// TemporarySewer is emptied if it already exists, so files from an earlier run
					// never reach the package.
					XMLutils.emptyDirectory(folderTgt);
				}
				// The Sewer is built from the current template name, and its schema list is
				// searched for the entry whose language and name both match the current settings.
				Sewer pex = new Sewer(FSM.DefectCodeTemplate);
				List<Sewer.SewerSchema> schemaA = pex.GetSchemaList();
				
				// If no schema matches the current language and template name, Find returns
				// default and the FileName access below fails.
				Sewer.SewerSchema schemaOut = schemaA.Find(delegate(Sewer.SewerSchema ss)
				                                           {
				                                           	return
				                                           		(
				                                           			ss.Lang == FSM.CurrentLanguage.ToString() &&
				                                           			ss.name == FSM.DefectCodeTemplate
				                                           		);
				                                           });
				
				// A missing template file only shows a warning, and packaging goes on without
				// SewerTmplt.xml.
				if ( File.Exists ( FSM.SewerTemplateFolder +@"\"+ schemaOut.FileName ) )
				{
					// The template is always renamed to SewerTmplt.xml in the staging folder,
					// whatever its source file name.
					File.Copy (FSM.SewerTemplateFolder +@"\"+ schemaOut.FileName, folderTgt + @"\SewerTmplt.xml",true);
				}
				else 
				{
					DialogResult res = MessageBox.Show( FSM.SewerTemplateFolder+@"\"+schemaOut.FileName,
					                                   this.templateInUse,
					                                   System.Windows.Forms.MessageBoxButtons.OK, 
					                                   System.Windows.Forms.MessageBoxIcon.Exclamation);
				}
				
				uT.SaveSettings();
				
				// All six copies overwrite existing files, and any one of them missing from the
				// language folder throws out of this method.
				File.Copy(folderSrc+@"\LanguageText.txt", folderTgt + @"\LanguageText.txt", true);
				File.Copy(folderSrc+@"\CompanyData.txt",  folderTgt + @"\CompanyData.txt",true);
				File.Copy(folderSrc+@"\ConstructDirs.cmd",folderTgt + @"\ConstructDirs.cmd",true);
				File.Copy(folderSrc+@"\PNG.png",          folderTgt + @"\PNG.png",true);
				File.Copy(folderSrc+@"\DataDictionary.htm",      folderTgt + @"\DataDictionary.htm",true);
				File.Copy(folderSrc+@"\NoPipes.png",      folderTgt + @"\NoPipes.png", true);
				
				// Short 8.3 paths keep spaces out of the command line, since the arguments are
				// split on spaces. Each buffer holds 255 characters, and a longer result leaves
				// the builder empty.
				StringBuilder buf = new StringBuilder(255);
				// buf holds the startup folder in short form. csc.cmd is expected there, because
				// the command joins \csc.cmd onto buf.
				int ret = GetShortPathName (FSM.StartupPath, buf, buf.Capacity);			
				
				StringBuilder buf1 = new StringBuilder(255);
				GetShortPathName (folderTgt, buf1, buf1.Capacity);
	
				StringBuilder buf2 = new StringBuilder(255);
				// buf2 is the user's target folder in short form. The script receives the
				// ConstructDirs.cmd path inside it.
				int ret1 = GetShortPathName (sqBrowse.SelectedPath, buf2, buf2.Capacity);
				
				// A root path such as "C:\" already ends in a backslash, so the else branch joins
				// the script name without adding a second one.
				int posX = sqBrowse.SelectedPath.LastIndexOf(@"\");
				
					// For D:\Field the last backslash is at index 2 and Length-1 is 7, so this
					// branch adds a backslash. For C:\ both values are 2, so the else branch runs.
					if (sqBrowse.SelectedPath.LastIndexOf(@"\") != (sqBrowse.SelectedPath.Length-1))
					{
						// The command runs csc.cmd from the startup folder and passes the staged
						// CompanyData.txt and the target ConstructDirs.cmd path as arguments.
						cs = buf + @"\csc.cmd " + buf1 + @"\CompanyData.txt " + buf2 + @"\ConstructDirs.cmd";
					}
					else 
					{
						cs = buf + @"\csc.cmd " + buf1 + @"\CompanyData.txt " + buf2 + @"ConstructDirs.cmd";
					}
				 
				int folderLng = (int) folderTgt.Length;
				
				// This blocks the UI thread until the script exits, because the staging folder is
				// deleted straight after and must still exist while the script runs.
				try
				{
					// If CreateProcess fails, the catch shows the message and returns before the
					// delete, which leaves the staged files in place until the next run empties
					// the folder.
					runProcess(cs);
				}
				catch (System.ComponentModel.Win32Exception err)
				{
					MessageBox.Show(err.Message);
					return;
				}
				
				// The staging folder is temporary. It is wiped before each run and removed once
				// the script has consumed it.
				XMLutils.deleteDirectory(folderTgt);
				
				// Reports the path of ConstructDirs.cmd in the chosen folder. The form stays open,
				// because this method never closes it.
				DialogResult dr = MessageBox.Show( sqBrowse.SelectedPath + @"\ConstructDirs.cmd" ,
				                                    success,
					                                System.Windows.Forms.MessageBoxButtons.OK, 
					                                System.Windows.Forms.MessageBoxIcon.Information);

			}
		}
		
		/// <summary>
		/// Because Reports holds one RepTemplt.xml for all languages and it is seeded only when
		/// missing, a later language change does not replace it.
		/// </summary>
		void EditSewerTemplate_BTNClick(object sender, System.EventArgs e)
		{
			// The report template is seeded from the language folder only once. After that the
			// copy in Reports is edited and kept.
			if (! (File.Exists( FSM.MyDocumentsFolder+@"\"+Application.ProductName+@"\Reports\RepTemplt.xml") ) )
			{
				File.Copy(FSM.MyDocumentsFolder +@"\"+ Application.ProductName +@"\L"+ FSM.CurrentLanguage.ToString()+@"\RepTemplt.xml",
				          FSM.MyDocumentsFolder+@"\"+Application.ProductName+@"\Reports\RepTemplt.xml",
				          true);
			}
			
			EditXML edtXML = new EditXML( 	FSM.MyDocumentsFolder+@"\"+Application.ProductName+@"\Reports\RepTemplt.xml",
				                          	"caption",
				                          	"filler",
				                          	true
				                         );
			// The section is built in the same way as textSection in languageUpdate, so both
			// instruction and caption come from the current language.
			edtXML.Instruction = uT.ReadSetting(  "e249ba1f9d0988deba864bfaa3ba80d2" + FSM.CurrentLanguage.ToString(),
																		"e437227041129ea5bf3faf0a01070583",
																		"Type in the caption for the template"
																		);
			edtXML.Text = uT.ReadSetting(  "e249ba1f9d0988deba864bfaa3ba80d2" + FSM.CurrentLanguage.ToString(),
																		"0db257e86a87ef0bf2f222019a614fbf",
																		"filler"
																		);
			DialogResult dlg = edtXML.ShowDialog();
			
		}
		
		/// <summary>
		/// Opens ReportOptions modally. Nothing here reads its result.
		/// </summary>
		void ReportOptions_BTNClick(object sender, EventArgs e)
		{
			ReportOptions rptOpt = new ReportOptions();
			DialogResult dlg = rptOpt.ShowDialog();
		}
		
		/// <summary>
		/// Runs when the form first loads, after the constructor has set all texts. It fills the
		/// controls from the current FSM values.
		/// </summary>
		void SetupLoad(object sender, System.EventArgs e)
		{
			selectedFolderDisp.Text = FSM.BaseFolder;
			refreshComboBox();
			// KeyPreview lets the form's KeyDown see keys before the focused control does. Without
			// it, SetupFSM_KeyDown would miss Ctrl+Shift+Q whenever a child control had focus.
			this.KeyPreview = true;
		}
		
		
		void refreshComboBox()
		{
			refreshCodeSetCombo();
			// FindStringExact returns -1 when the stored name is not listed. The combo then stays
			// empty, and ok_Click will refuse to close.
			int comboIndex = this.dftCodeTemplateCombo.FindStringExact(FSM.DefectCodeTemplate);
			if (comboIndex >= 0)
			{
				// The selected name equals FSM.DefectCodeTemplate, so the SelectedIndexChanged
				// handler it triggers neither saves nor fires Event3.
				this.dftCodeTemplateCombo.Text = this.dftCodeTemplateCombo.Items[comboIndex].ToString();
			}
		}
		
		void refreshCodeSetCombo()
		{
			// The Sewer is built from the current template name only so that ReadSchema can be
			// called on each file below.
			Sewer dcGetter = new Sewer(FSM.DefectCodeTemplate);
			DirectoryInfo di = new DirectoryInfo(FSM.MyDocumentsFolder +@"\"+ Application.ProductName +@"\TemplateSet" );
			// GetFiles throws DirectoryNotFoundException if TemplateSet does not exist. Nothing
			// here catches it.
			FileInfo[] allfiles = di.GetFiles();
			List<Sewer.SewerSchema> schemaList = new List<Sewer.SewerSchema>();
			foreach (FileInfo fi in allfiles)
			{
				// The extension is lowercased first, so MySet.INI is read as well as MySet.ini.
				if (Path.GetExtension(fi.Name).ToLower() == ".ini")
				{
				schemaList.Add(
				               dcGetter.ReadSchema(FSM.MyDocumentsFolder +@"\"+ Application.ProductName +@"\TemplateSet\"+ fi.Name)
				              );
				}
			}

			// The combo is cleared before refilling, so the previous selection is lost.
			// refreshComboBox restores it when the stored template is still listed.
			this.dftCodeTemplateCombo.Items.Clear();
			this.dftCodeTemplateCombo.Text = String.Empty;
			
			foreach (Sewer.SewerSchema ss in schemaList)
			{
				// ss.Lang must be numeric, or Convert.ToInt32 throws.
				if (Convert.ToInt32(ss.Lang) == FSM.CurrentLanguage)
				{
					// Only names are added. Two files with the same name in the current language
					// produce two identical entries.
					this.dftCodeTemplateCombo.Items.Add(ss.name);
				}
			}
		}
		
		void DftCodeTemplateLIST_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Items are only added or cleared in code, so this check stops a refill from saving
			// and firing Event3 when the text has not changed.
			if (FSM.DefectCodeTemplate != dftCodeTemplateCombo.Text) 
			{
				// This stores the selection that ok_Click and terminateConfig read later, and
				// saves it immediately.
				FSM.DefectCodeTemplate = this.dftCodeTemplateCombo.Text;

				uT.SaveSettings();
				
				Event3.FireEvent(this.dftCodeTemplateCombo.Text);
			}
		}
		
		/// <summary>
		/// Looks for an existing code set in TemplateSet whose codes match scList entry by entry,
		/// and returns its name. If none matches, it returns "Code" plus one more than the highest
		/// number after "Code" among names starting with it, or "Code1" when there are none.
		/// </summary>
		string ensureNewCodeSetName(List<Sewer.SewerCode> scList)
		{
			string retVal = string.Empty;
			string codeSetFolder = FSM.MyDocumentsFolder +@"\"+ Application.ProductName +@"\TemplateSet";
			DirectoryInfo di = new DirectoryInfo( codeSetFolder );
			FileInfo[] allfiles = di.GetFiles();
			List<Sewer.SewerSchema> schemaList = new List<Sewer.SewerSchema>();
			Sewer sc;
			foreach (FileInfo fi in allfiles)
			{
				// Each file in TemplateSet is opened as a Sewer regardless of its extension,
				// unlike refreshCodeSetCombo, which reads only .ini files.
				sc = new Sewer(di.FullName +@"\"+ fi.Name);
				schemaList = sc.GetSchemaList();
				
				foreach (Sewer.SewerSchema ss in schemaList)
				{
					// Each schema is reopened by name to read its codes for comparison.
					sc = new Sewer (ss.name);
					List<Sewer.SewerCode> l = sc.SewerCodes;
					
					// A match needs the same count and the same Code, Definition and Rule1 to
					// Rule3 at every index. Order matters, and an empty scList matches any empty
					// set.
					bool identical = true;
					if (l.Count == scList.Count) 
					{
						// The loop keeps going after a mismatch, but identical only ever changes
						// from true to false, so the outcome is the same.
						for (int i = 0; i < scList.Count ; i++)
						{
							if (l[i].Code != scList[i].Code) 
							{
								identical = false;
							} else if (l[i].Definition != scList[i].Definition) 
							{
								identical = false;
							} else if (l[i].Rule1 != scList[i].Rule1) 
							{
								identical = false;
							} else if (l[i].Rule2 != scList[i].Rule2) 
							{
								identical = false;
							} else if (l[i].Rule3 != scList[i].Rule3) 
							{
								identical = false;
							}
						}
						
						// The first identical set in file and schema order is returned, and no new
						// name is generated.
						if (identical) 
						{
							retVal = ss.name;
							return ss.name;
						}
					}
				}
			}
			
			// GetSchemaList reads the whole language folder whatever file the Sewer was made
			// from, so the last file's list holds every schema.
			if (schemaList.Count > 0) 
			{
				
				List<Sewer.SewerSchema> frstList = schemaList.FindAll(delegate(Sewer.SewerSchema s)
				                                                      {
				                                                      	try 
				                                                      	{
				                                                      		// Substring throws for names shorter than four
				                                                      		// characters. The catch turns that into "not a Code
				                                                      		// name" and skips the entry.
				                                                      		return ( s.name.Substring(0, 4) == "Code");
				                                                      	}
				                                                      	catch 
				                                                      	{
				                                                      		return false;
				                                                      	}
				                                                      }
				                                   );
				
			
				
				if (frstList.Count == 0) 
				{
					return "Code1";
				}
				else 
				{
					int max=0;
					string st = String.Empty;
					foreach (Sewer.SewerSchema ss in frstList) 
					{
						if (ss.name.Length > 4) 
						{
							// Everything after "Code" is taken as the number, so "Code12" counts
							// as 12. A name like "Codex" makes Convert.ToInt16 throw, and nothing
							// here catches it.
							st = ss.name.Substring(4);
							// Convert.ToInt16 also throws OverflowException for numbers above
							// 32767, such as Code40000.
							int i = Convert.ToInt16(st);
							
							if (i > max) 
							{
								max = i;
							}
						}
					}
					
					// For Code1, Code3 and Code12 the maximum is 12, so Code13 is returned. If the
					// only entry is exactly Code, it is skipped, max stays 0, and the result is
					// Code1.
					max++;
					
					retVal = "Code" + max.ToString();
					return retVal;
				}
				
			}
			else return "Code1";
		}
		
		void SetupFSM_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			try 
			{
				// The Ctrl+Shift+Q export only works when the marker file exists. Every failure in
				// the handler is swallowed, so a key press never raises an error.
				if (File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Personal)+@"\"+Application.ProductName+@"\OK4Squirr.txt"))
				{
					if (e.KeyCode == Keys.Q)
					{
						// Modifiers must be exactly Shift and Control, so Ctrl+Shift+Alt+Q does
						// not trigger the export.
						if (e.Modifiers == (Keys.Shift | Keys.Control))
						{
							DataExporter x = new DataExporter();
							x.Export(
									                     Environment.GetFolderPath(Environment.SpecialFolder.Personal)+@"\"+Application.ProductName,
									                     "MPLayers",
									                     FSM.CurrentLanguage.ToString(),
									                     "SetupFSM");
							e.Handled = true;
							// The texts are reloaded after the export, which works on the same
							// text data.
							languageUpdate();
						}
					}
				}
			}
			catch 
			{ }
		}

		void CreateFeaturesBtnClick(object sender, EventArgs e)
		{
			try
			{
	        	string featurePath = string.Empty;
	        	// Create is called before GetProgramFolder, which fills featurePath through its
	        	// ref argument.
	        	FSMRegistry.Instance.Create();        	
				bool ok = FSMRegistry.Instance.GetProgramFolder(ref featurePath);
				// If featurePath is still empty, Path.Combine returns only inspect2D.exe, and the
				// start falls back to resolving that bare name.
				string cliPath = Path.Combine(featurePath, "inspect2D.exe");
	        	Process proc = new Process();
	        	// With UseShellExecute false, the executable is started directly. A missing file
	        	// makes Start throw, which lands in the catch below.
	        	proc.StartInfo.UseShellExecute = false;
	        	proc.StartInfo.FileName = cliPath;

	        	bool r = proc.Start();
	        	// Feature flags are re-read only after the external tool exits, so its output is
	        	// what decides PitchProfileEnabled.
	        	proc.WaitForExit();
	        	
	        	FeatureManager.Instance.Read();
	        	// PitchProfileEnabled is set from the freshly read features and then saved, so the
	        	// result of the tool is kept across runs.
	        	FSM.PitchProfileEnabled = FeatureManager.Instance.Enabled("PITCHPROFILE");
				uT.SaveSettings();
			}
			catch (Exception err)
			{
				// Every failure is both shown to the user and appended to the exception file with
				// a fixed prefix.
				MessageBox.Show(err.Message);
				FSM.AppendToExceptionFile("Running the 3D profile favourites configuration failed, " + err.Message);
			}
       }		
	}
}
