/*
 * Shows an About dialog whose texts come from a per-language resource file and from application
 * info. The constructor gets the shared CaldeRex instance and a SettingsManager, builds the
 * controls, then calls setControlText to read the title, OK caption, version label and two strings
 * kept in major and minor. When the form loads, AboutForm_Load fills three labels from AppInfo and
 * those stored strings. Three link buttons start a process for a web address and ignore failures;
 * OK sets the dialog result and disposes the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;

namespace Ralbevan
{
	/// <summary>
	/// Summary description for AboutForm.
	/// </summary>
	public class AboutForm : System.Windows.Forms.Form
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private Label lblProductVersion;
		private Button btnOK;
		private Label lblApplicationName;
		private Label lblDeveloper;
		private Label lblCreated;
		private Label lblCompany;
		private Label lblDeveloperURL;
		private Label lblCompanyURL;
		private Label lblCopyright;
		private Button btnCALBETOR;
		private Button btnFXI;
		private Button btnIFPO;
		private Label lblModifydate;
		/// <summary>
		/// Supplies CurrentLanguage, which picks the resource file read in setControlText.
		/// </summary>
		private CaldeRex gloCaldeRex = null;
		private Support.SettingsManager objCommon = null;
		
		/// <summary>
		/// Null until setControlText runs; AboutForm_Load joins both into lblDeveloper.
		/// </summary>
		private string major = null;
		private string minor = null;

		public AboutForm( )
		{
			// Both fields must be set before setControlText, which reads through them.
			gloCaldeRex = CaldeRex.Instance;
			objCommon = new Support.SettingsManager();
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Must follow InitializeComponent, because it writes to controls created there; called
			// earlier it would hit null labels.
			setControlText();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// The check covers a form whose components container was never created.
				if(components != null)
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
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutForm));
			this.lblProductVersion = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.lblApplicationName = new System.Windows.Forms.Label();
			this.lblDeveloper = new System.Windows.Forms.Label();
			this.lblCreated = new System.Windows.Forms.Label();
			this.lblCompany = new System.Windows.Forms.Label();
			this.lblDeveloperURL = new System.Windows.Forms.Label();
			this.lblCompanyURL = new System.Windows.Forms.Label();
			this.lblCopyright = new System.Windows.Forms.Label();
			this.btnCALBETOR = new System.Windows.Forms.Button();
			this.btnFXI = new System.Windows.Forms.Button();
			this.btnIFPO = new System.Windows.Forms.Button();
			this.lblModifydate = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblProductVersion
			// 
			this.lblProductVersion.Location = new System.Drawing.Point(27, 85);
			this.lblProductVersion.Name = "lblProductVersion";
			this.lblProductVersion.Size = new System.Drawing.Size(210, 19);
			this.lblProductVersion.TabIndex = 2;
			this.lblProductVersion.Text = "label4";
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(353, 506);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(100, 40);
			this.btnOK.TabIndex = 4;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// lblApplicationName
			// 
			this.lblApplicationName.AutoSize = true;
			this.lblApplicationName.Location = new System.Drawing.Point(27, 63);
			this.lblApplicationName.Name = "lblApplicationName";
			this.lblApplicationName.Size = new System.Drawing.Size(42, 13);
			this.lblApplicationName.TabIndex = 5;
			this.lblApplicationName.Text = "label2";
			// 
			// lblDeveloper
			// 
			this.lblDeveloper.AutoSize = true;
			this.lblDeveloper.Location = new System.Drawing.Point(27, 40);
			this.lblDeveloper.Name = "lblDeveloper";
			this.lblDeveloper.Size = new System.Drawing.Size(65, 13);
			this.lblDeveloper.TabIndex = 6;
			this.lblDeveloper.Text = "Developed:";
			// 
			// lblCreated
			// 
			this.lblCreated.AutoSize = true;
			this.lblCreated.Location = new System.Drawing.Point(184, 40);
			this.lblCreated.Name = "lblCreated";
			this.lblCreated.Size = new System.Drawing.Size(31, 13);
			this.lblCreated.TabIndex = 7;
			this.lblCreated.Text = "CALBETOR.";
			// 
			// lblCompany
			// 
			this.lblCompany.AutoSize = true;
			this.lblCompany.Location = new System.Drawing.Point(42, 233);
			this.lblCompany.Name = "lblCompany";
			this.lblCompany.Size = new System.Drawing.Size(0, 13);
			this.lblCompany.TabIndex = 8;
			// 
			// lblDeveloperURL
			// 
			this.lblDeveloperURL.Location = new System.Drawing.Point(27, 233);
			this.lblDeveloperURL.Name = "lblDeveloperURL";
			this.lblDeveloperURL.Size = new System.Drawing.Size(741, 46);
			this.lblDeveloperURL.TabIndex = 11;
			this.lblDeveloperURL.Text = resources.GetString("lblDeveloperURL.Text");
			// 
			// lblCompanyURL
			// 
			this.lblCompanyURL.Location = new System.Drawing.Point(27, 324);
			this.lblCompanyURL.Name = "lblCompanyURL";
			this.lblCompanyURL.Size = new System.Drawing.Size(741, 40);
			this.lblCompanyURL.TabIndex = 15;
			this.lblCompanyURL.Text = resources.GetString("lblCompanyURL.Text");
			// 
			// lblCopyright
			// 
			this.lblCopyright.Location = new System.Drawing.Point(27, 129);
			this.lblCopyright.Name = "lblCopyright";
			this.lblCopyright.Size = new System.Drawing.Size(741, 84);
			this.lblCopyright.TabIndex = 16;
			this.lblCopyright.Text = resources.GetString("lblCopyright.Text");
			// 
			// btnCALBETOR
			// 
			this.btnCALBETOR.Location = new System.Drawing.Point(64, 282);
			this.btnCALBETOR.Name = "btnCALBETOR";
			this.btnCALBETOR.Size = new System.Drawing.Size(693, 25);
			this.btnCALBETOR.TabIndex = 17;
			this.btnCALBETOR.Text = "www.product-site.example";
			this.btnCALBETOR.UseVisualStyleBackColor = true;
			this.btnCALBETOR.Click += new System.EventHandler(this.btnCALBETOR_Click);
			// 
			// btnFXI
			// 
			this.btnFXI.Location = new System.Drawing.Point(64, 377);
			this.btnFXI.Name = "btnFXI";
			this.btnFXI.Size = new System.Drawing.Size(693, 25);
			this.btnFXI.TabIndex = 19;
			this.btnFXI.Text = "www.us-office.example";
			this.btnFXI.UseVisualStyleBackColor = true;
			this.btnFXI.Click += new System.EventHandler(this.btnFXI_Click);
			// 
			// btnIFPO
			// 
			this.btnIFPO.Location = new System.Drawing.Point(64, 463);
			this.btnIFPO.Name = "btnIFPO";
			this.btnIFPO.Size = new System.Drawing.Size(693, 25);
			this.btnIFPO.TabIndex = 21;
			this.btnIFPO.Text = "www.partner-site.example";
			this.btnIFPO.UseVisualStyleBackColor = true;
			this.btnIFPO.Click += new System.EventHandler(this.btnIFPO_Click);
			// 
			// lblModifydate
			// 
			this.lblModifydate.Location = new System.Drawing.Point(27, 420);
			this.lblModifydate.Name = "lblModifydate";
			this.lblModifydate.Size = new System.Drawing.Size(741, 40);
			this.lblModifydate.TabIndex = 20;
			this.lblModifydate.Text = resources.GetString("lblModifydate.Text");
			// 
			// AboutForm
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(821, 566);
			this.ControlBox = false;
			this.Controls.Add(this.btnIFPO);
			this.Controls.Add(this.lblModifydate);
			this.Controls.Add(this.btnFXI);
			this.Controls.Add(this.btnCALBETOR);
			this.Controls.Add(this.lblCopyright);
			this.Controls.Add(this.lblCompanyURL);
			this.Controls.Add(this.lblDeveloperURL);
			this.Controls.Add(this.lblCompany);
			this.Controls.Add(this.lblCreated);
			this.Controls.Add(this.lblDeveloper);
			this.Controls.Add(this.lblApplicationName);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.lblProductVersion);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "AboutForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "label1";
			this.Load += new System.EventHandler(this.AboutForm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Disposing closes the form; ControlBox is false, so this button is the way out. The
			// dialog result ends the dialog first, which gives the owner its input back under Mono.
			DialogResult = DialogResult.OK;
			Dispose();
		}

		#region Setting Control Text
		private void setControlText()
		{
			objCommon.RecordMessage("Text of About form");

			string resourceName = null;
            // The file name is the current language, so each language reads its own resource file.
            resourceName = @"Ralbevan\ResourceFiles\" + gloCaldeRex.CurrentLanguage.ToString();

			// The third argument is the fallback text used when the key is absent.
			this.Text = objCommon.ReadSetting(resourceName, "AboutFormTitle", "About Flexi inspect");
			btnOK.Text = objCommon.ReadSetting(resourceName, "btnOK", "OK");

			// AboutForm_Load does not touch this label, so the value read here stays on screen.
			lblProductVersion.Text = objCommon.ReadSetting(resourceName, "lblProductVersion_Text", "Ver");
			// Kept in fields rather than set on labels, because AboutForm_Load overwrites those
			// labels from the stored values.
			major = objCommon.ReadSetting(resourceName, "lblApplicationName_Text", "Smart X");
			minor = objCommon.ReadSetting(resourceName, "lblCreated_Text", "Sample Software Inc");

			objCommon.RecordMessage("End of About form text");
		}
		#endregion
        
		#region Form Load
		/// <summary>
		/// Runs after setControlText, so these assignments replace the designer texts for the three
		/// labels.
		/// </summary>
		private void AboutForm_Load(object sender, System.EventArgs e)
		{
			// Both suffixes are empty, so a CompanyName of "Acme" shows as "Acme " with a trailing
			// space.
			string createdSuffix = "";
			string developedSuffix = "";
			Support.AppInfo appInfo = new Support.AppInfo();

			lblCreated.Text = appInfo.CompanyName + " " + createdSuffix;
			// No separator is added before developedSuffix, unlike between major and minor.
			lblDeveloper.Text = major + " " + minor + developedSuffix;
			// Concatenating with "" turns a null ProductName into an empty label instead of null.
			lblApplicationName.Text = "" + appInfo.ProductName;
		}
		#endregion 

		/// <summary>
		/// Failures to open the browser are swallowed so the About window stays usable.
		/// </summary>
		private void btnCALBETOR_Click(object sender, EventArgs e)
		{
			try
			{
                System.Diagnostics.Process.Start(@"http://www.product-site.example/html/guide_m.htm");
			}
			catch { }
		}


		/// <summary>
		/// Same pattern as btnCALBETOR_Click: any failure to start the browser is ignored.
		/// </summary>
		private void btnIFPO_Click(object sender, EventArgs e)
		{
			try
			{
				System.Diagnostics.Process.Start("http://www.partner-site.example/html/guide_m.htm");
			}
			catch { }
		}

		private void btnFXI_Click(object sender, EventArgs e)
		{
			try
			{
				// This address has no scheme, so whether it opens depends on how the system
				// resolves it; any exception is discarded.
				System.Diagnostics.Process.Start("www.us-office.example");
			}
			catch { }
		}
	}


}
