/*
 * Copies a user's chosen file sets to a folder they pick. It stages the files in an "export"
 * folder under the application's documents folder. It then runs xcopy through cmd.exe, started
 * with CreateProcess, to copy that folder to the destination, waits for it to finish and deletes
 * the staging folder. The caption fields are filled by showLanguageCaptions on Load and read later
 * by copy_Click. Ctrl+Shift+Q exports this form's captions to IDTemplates.xml and reloads them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;
using Support;



namespace Ralbevan
{
    public class ExportForm : Form
    {
       
        /// <summary>
        /// Sequential layout so the fields marshal in the order CreateProcess expects;
        /// CreateDosPrompt sets only dwFlags and wShowWindow.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct STARTUPINFO
        {
            public Int32    cb;
            public String   lpReserved;
            public String   lpDesktop;
            public String   lpTitle;
            public Int32    dwX;
            public Int32    dwY;
            public Int32    dwXSize;
            public Int32    dwYSize;
            public Int32    dwXCountChars;
            public Int32    dwYCountChars;
            public Int32    dwFillAttribute;
            public Int32    dwFlags;
            public Int16    wShowWindow;
            public Int16    cbReserved2;
            public Byte     lpReserved2;
            public Int32    hStdInput;
            public Int32    hStdOutput;
            public Int32    hStdError;
        }

        /// <summary>
        /// Filled by CreateProcess; CreateDosPrompt waits on hProcess.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct PROCESS_INFORMATION
        {
            public IntPtr hProcess;
            public IntPtr hThread;
            public Int32 dwProcessId;
            public Int32 dwThreadId;
        }

        
        /// <summary>
        /// With INFINITE as the timeout this blocks until the process handle is signalled, that is,
        /// until the process ends.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError=true)]
        private static extern int WaitForSingleObject(IntPtr hHandle, int
            dwMilliseconds);
        /// <summary>
        /// SetLastError is required so that Marshal.GetLastWin32Error in CreateDosPrompt reports
        /// why the launch failed.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError=true)]
        private static extern bool CreateProcess(string lpApplicationName,
            string lpCommandLine, IntPtr lpProcessAttributes, IntPtr
            lpThreadAttributes, bool bInheritHandles, uint dwCreationFlags,
            IntPtr lpEnvironment, string lpCurrentDirectory, ref STARTUPINFO
            lpStartupInfo, out PROCESS_INFORMATION lpProcessInformation);


        /// <summary>
        /// Writes the short form of path into shortPath, up to shortPathLength characters; the
        /// results are pasted unquoted into the cmd.exe command line.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern int GetShortPathName(
                [MarshalAs(UnmanagedType.LPTStr)]
                    string path,
                [MarshalAs(UnmanagedType.LPTStr)] 
                    StringBuilder shortPath,
                int shortPathLength);

        /// <summary>
        /// -1 as a wait timeout is the Win32 value for waiting with no limit.
        /// </summary>
        private const int INFINITE = -1;
        private System.ComponentModel.IContainer components;
        private CheckBox checkBoxId;
        private CheckBox checkBoxProject;
        private Button btnCopy;
        private Button btnClose;
        private Label label2;
        private Label label1;
        private ToolTip toolTip1;
        private TextBox txtBoxID;
        private Label lblLicensee;
        /// <summary>
        /// Empty until showLanguageCaptions runs on Load; copy_Click uses them for its message
        /// boxes and folder dialog text.
        /// </summary>
        string messageSelection = string.Empty;
        string captionCloseNoSelection = string.Empty;
        string toolTipCopy = string.Empty;
        string licenseeTxt = string.Empty;
        string captionCopyingId = string.Empty;

        /// <summary>
        /// AppSettings is the shared CaldeRex instance, while each form gets its own
        /// SettingsManager for reading captions.
        /// </summary>
        CaldeRex AppSettings;
        SettingsManager Translator;

        public ExportForm()
        {
            InitializeComponent();
            AppSettings = CaldeRex.Instance;
            Translator = new SettingsManager();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.checkBoxId = new System.Windows.Forms.CheckBox();
            this.checkBoxProject = new System.Windows.Forms.CheckBox();
            this.btnCopy = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.txtBoxID = new System.Windows.Forms.TextBox();
            this.lblLicensee = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // checkBoxId
            // 
            this.checkBoxId.AutoSize = true;
            this.checkBoxId.Location = new System.Drawing.Point(13, 90);
            this.checkBoxId.Name = "checkBoxId";
            this.checkBoxId.Size = new System.Drawing.Size(91, 17);
            this.checkBoxId.TabIndex = 0;
            this.checkBoxId.Text = "License Files";
            this.checkBoxId.UseVisualStyleBackColor = true;
            // 
            // checkBoxProject
            // 
            this.checkBoxProject.AutoSize = true;
            this.checkBoxProject.Location = new System.Drawing.Point(13, 67);
            this.checkBoxProject.Name = "checkBoxProject";
            this.checkBoxProject.Size = new System.Drawing.Size(70, 17);
            this.checkBoxProject.TabIndex = 1;
            this.checkBoxProject.Text = "Projects";
            this.checkBoxProject.UseVisualStyleBackColor = true;
            // 
            // btnCopy
            // 
            this.btnCopy.Location = new System.Drawing.Point(81, 222);
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.Size = new System.Drawing.Size(80, 35);
            this.btnCopy.TabIndex = 2;
            this.btnCopy.Text = "OK";
            this.btnCopy.UseVisualStyleBackColor = true;
            this.btnCopy.Click += new System.EventHandler(this.copy_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(194, 222);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(80, 35);
            this.btnClose.TabIndex = 3;
            this.btnClose.Text = "Cancel";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(234, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Click the following options you would like to copy:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 36);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(290, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = "(Hold down the Ctrl key and select more than one option)";
            // 
            // txtBoxID
            // 
            this.txtBoxID.Location = new System.Drawing.Point(160, 127);
            this.txtBoxID.Name = "txtBoxID";
            this.txtBoxID.ReadOnly = true;
            this.txtBoxID.Size = new System.Drawing.Size(189, 20);
            this.txtBoxID.TabIndex = 15;
            // 
            // lblLicensee
            // 
            this.lblLicensee.AutoSize = true;
            this.lblLicensee.Location = new System.Drawing.Point(12, 130);
            this.lblLicensee.Name = "lblLicensee";
            this.lblLicensee.Size = new System.Drawing.Size(89, 13);
            this.lblLicensee.TabIndex = 14;
            this.lblLicensee.Text = "Copy Template ID";
            // 
            // ExportForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(370, 275);
            this.ControlBox = false;
            this.Controls.Add(this.txtBoxID);
            this.Controls.Add(this.lblLicensee);
            this.Controls.Add(this.checkBoxId);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnCopy);
            this.Controls.Add(this.checkBoxProject);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "Rom2";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Rom2";
            this.Load += new System.EventHandler(this.ExportForm_Load);
            this.KeyDown += new KeyEventHandler(ExportForm_KeyDown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Captions are loaded before the template ID is shown. KeyPreview makes the form receive
        /// key presses before the focused control, so ExportForm_KeyDown fires.
        /// </summary>
        private void ExportForm_Load(object sender, EventArgs e)
        {
            showLanguageCaptions();
            txtBoxID.Text = AppSettings.DefectCodeTemplate;
            KeyPreview = true;
        }

        /// <summary>
        /// Flow: check that an option is ticked, ask for a destination, fill a fresh staging
        /// folder, xcopy it to the destination, delete it, close.
        /// </summary>
        private void copy_Click(object sender, EventArgs e)
        {
            string myExeLoc = string.Empty;
            string desktop = string.Empty;
            string dos = string.Empty;

            XMLutilities x = new XMLutilities();

            //error if user does not select any copy options.
            if ((checkBoxId.Checked == false) && (checkBoxProject.Checked == false))
            {
                // With neither box ticked nothing is staged or copied and the form stays open.
                MessageBox.Show(messageSelection, captionCloseNoSelection, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // Cancelling this dialog skips everything below and leaves the form open.
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.ShowNewFolderButton = false;                         //Hide 'New Folder' button
            dialog.SelectedPath = @"C:\";
            dialog.Description = toolTipCopy;
            
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // Source of the project files: with product name P and language value L this is
                // <MyDocumentsFolder>\P\enL, the same "en"+language key used for captions.
                myExeLoc = AppSettings.MyDocumentsFolder + "\\" + Application.ProductName + "\\" + "en" + AppSettings.CurrentLanguage.ToString();    //Location of myDocuments\app_name folder.
                desktop = AppSettings.MyDocumentsFolder + "\\" + Application.ProductName + @"\" + "export";

                // The staging folder is emptied when it exists, so files left from an earlier
                // export are not copied again.
                if (!Directory.Exists(desktop))
                    Directory.CreateDirectory(desktop);
                else
                    x.emptyDirectory(desktop);

                if(checkBoxId.Checked)
                {
                    Sewer sew = new Sewer(AppSettings.DefectCodeTemplate);
                    List<Sewer.SewerSchema> lstSchemas = sew.GetSchemaList();

                    // Picks the schema whose language and name match the current template; its
                    // file is staged under the fixed name IDFile.txt.
                    Sewer.SewerSchema temp = lstSchemas.Find(x1 => x1.Lang == AppSettings.CurrentLanguage.ToString() && x1.name == AppSettings.DefectCodeTemplate);
                    if (File.Exists(AppSettings.SewerTemplateFolder + @"\" + temp.FileName) == true)
                        File.Copy(AppSettings.SewerTemplateFolder + @"\" + temp.FileName, desktop + @"\IDFile.txt", true);
                    else
                        MessageBox.Show((AppSettings.SewerTemplateFolder + @"\" + temp.FileName), captionCopyingId, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    
                    Translator.SaveSettings();
                }
                // Every listed file must exist in the language folder; File.Copy throws otherwise,
                // and nothing in this handler catches it.
                if (checkBoxProject.Checked == true)         //Copy project files
                {
                    File.Copy(myExeLoc + @"\app.connection", desktop + @"\app.connection", true);           //Copy app.connection from myDocuments/appName folder to specified directory.
                    File.Copy(myExeLoc + @"\sample.mdb", desktop + @"\sample.mdb", true);
                    File.Copy(myExeLoc + @"\sample.xsd", desktop + @"\sample.xsd", true);
                    File.Copy(myExeLoc + @"\ENTCPL32.dll", desktop + @"\ENTCPL32.dll", true);
                    File.Copy(myExeLoc + @"\ralbevan.exe.configxml", desktop + @"\ralbevan.exe.configxml", true);
                    File.Copy(myExeLoc + @"\exportImages.db", desktop + @"\exportImages.db", true);
                }

                // Each buffer holds up to 255 characters of short path.
                StringBuilder srcShortFolder = new StringBuilder(255); 
                GetShortPathName(AppSettings.StartupPath, srcShortFolder, srcShortFolder.Capacity);    //Copy/Move Source folder

                StringBuilder destShortFolder = new StringBuilder(255); 
                GetShortPathName(desktop, destShortFolder, destShortFolder.Capacity);                  //Copy/Move Destination folder

                StringBuilder destShortPath = new StringBuilder(255);
                GetShortPathName(dialog.SelectedPath, destShortPath, destShortPath.Capacity);

                // A trailing backslash is added only when the chosen path lacks one. For example
                // "D:\Out" gets one, while a drive root such as "C:\" already ends with it. The
                // xcopy target always ends in "\", which marks it as a directory. The command
                // changes to the startup folder and copies the staged files, including subfolders
                // (/S), without overwrite prompts (/Y) and listing each file (/F).
                if ((dialog.SelectedPath.LastIndexOf(@"\") != (dialog.SelectedPath.Length - 1)))
                    dos = "cmd.exe /c cd /d " + srcShortFolder + " & " + "xcopy " + destShortFolder + "\\" + "*.* " + "" + destShortPath + @"\" + " /S /Y /F & exit";
                else
                    dos = "cmd.exe /c cd /d " + srcShortFolder + " & " + "xcopy " + destShortFolder + "\\" + "*.* " + "" + destShortPath + "" + " /S /Y /F & exit"; 

                // On a launch failure the error is shown and the handler returns, leaving the
                // staging folder and the form in place.
                try
                {
                    CreateDosPrompt(dos);
                }
                catch (Win32Exception ex)
                {
                    MessageBox.Show(ex.Message, captionCopyingId, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                // Reached only after the cmd.exe process has exited, so the staged files are no
                // longer in use by xcopy.
                x.deleteDirectory(desktop);              //Clean up. Delete copy folder.
                // Dispose is called directly instead of Close, which tears the form down after a
                // successful export. If the folder dialog is cancelled, the form stays open. The
                // dialog result ends the dialog first, which gives the owner its input back under
                // Mono.
                DialogResult = DialogResult.OK;
                base.Dispose();
            }
        }

        /// <summary>
        /// Launches the command line with no application name, no handle inheritance, no creation
        /// flags, and the caller's environment and current directory. It then blocks the calling UI
        /// thread until the process exits. A failed launch becomes a Win32Exception built from the
        /// last Win32 error.
        /// </summary>
        private void CreateDosPrompt(string commandLine)
        {
            STARTUPINFO sInfo = new STARTUPINFO();
            PROCESS_INFORMATION pInfo = new PROCESS_INFORMATION();

            // dwFlags 1 (STARTF_USESHOWWINDOW) makes Windows honour wShowWindow; 2 is
            // SW_SHOWMINIMIZED, so the console opens minimized.
            sInfo.dwFlags = 1;
            sInfo.wShowWindow = 2;

            bool success = CreateProcess(null, commandLine, IntPtr.Zero,
                IntPtr.Zero, false, 0, IntPtr.Zero, null, ref sInfo,
                out pInfo);

            if (!success)
                throw new Win32Exception(Marshal.GetLastWin32Error());

            int hr = WaitForSingleObject(pInfo.hProcess,
                INFINITE);    //Wait until prompt has completed
        }

        /// <summary>
        /// Ends the dialog as Cancel and tears the form down the same way the successful export
        /// does.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            base.Dispose();
        }

        /// <summary>
        /// Reads each caption from the section "en"+current language, falling back to the third
        /// argument when no value is found. The reads sit between RecordMessage("Rom2") and
        /// RecordMessage("EndPage"). The "label2" value is also kept in licenseeTxt.
        /// </summary>
        private void showLanguageCaptions()
        {
            Translator.RecordMessage("Rom2"); 
            string str = null;
            str = "en" + AppSettings.CurrentLanguage.ToString();
            Text = Translator.ReadSetting(str, "Text", "Copy Project Files");
            btnCopy.Text = Translator.ReadSetting(str, "btnCopy", "OK");
            toolTip1.SetToolTip(btnCopy, Translator.ReadSetting(str, "toolTip1", "Copy selected Project Files to Desktop"));
            btnClose.Text = Translator.ReadSetting(str, "btnClose", "Cancel");
            toolTip1.SetToolTip(btnClose, Translator.ReadSetting(str, "toolTipClose", "Close without copying"));
            messageSelection = Translator.ReadSetting(str, "messageSelection", "Please select at least one copy option.");
            captionCloseNoSelection = Translator.ReadSetting(str, "captionCloseNoSelection", "OK");
            toolTipCopy = Translator.ReadSetting(str, "toolTipCopy", "Select folder to save template to");
            licenseeTxt = Translator.ReadSetting(str, "label2", "ID");
            label2.Text = licenseeTxt;
            label1.Text = Translator.ReadSetting(str, "label1", "(Hold down the Ctrl key and select more than one option)");
            checkBoxId.Text = Translator.ReadSetting(str, "checkBoxId", "License Files");
            checkBoxProject.Text = Translator.ReadSetting(str, "checkBoxProject", "Projects");
            captionCopyingId = Translator.ReadSetting(str, "captionCopyingId", "Copying ID");
            lblLicensee.Text = Translator.ReadSetting(str, "lblLicensee", "Licensee Template");
            Translator.RecordMessage("EndPage");
        }
        
        /// <summary>
        /// Acts only when IDTemplates.xml exists under the Personal folder's product subfolder. It
        /// needs exactly Ctrl+Shift+Q, because the equality test rejects any extra modifier such as
        /// Alt. It then exports the "Rom2" captions for the current language and reloads them on
        /// the form.
        /// </summary>
        private void ExportForm_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + Application.ProductName + "\\IDTemplates.xml") == true)
                {
                    if (e.KeyCode == Keys.Q)
                    {
                        if ((e.Modifiers == (Keys.Control | Keys.Shift)))
                        {
                            DataExporter dataExporter = new
                                DataExporter();

                            dataExporter.Export(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + Application.ProductName, "\\IDTemplates.xml", AppSettings.CurrentLanguage.ToString(), "Rom2");

                            e.Handled = true;
                            showLanguageCaptions();
                        }
                    }
                }

            }
            catch
            {
                // Any exception from the file check, the export or the caption reload is
                // swallowed, and the key press is ignored.
                return;
            }
        }
    }
}
