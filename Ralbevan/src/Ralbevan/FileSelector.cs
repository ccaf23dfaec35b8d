/*
 * Shows a fixed-size dialog that lists the files in InitialDirectory matching Filter and previews
 * the selected one as an image. On Load, Text_Changer sets the form and button captions from
 * settings for the pipeline's current language, then FillList fills the list. Selecting an entry
 * stores its name in FileName and tries to draw the file in the picture box, fitting the box
 * height to the image's proportions. OK sets DialogResult.OK and hides the form only when an entry
 * is selected, and Cancel clears FileName. InitialDirectory and Filter must be set before the form
 * loads.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace Ralbevan
{
	public class FileSelector : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components = null;

		private Support.SettingsManager cmdResHandler;//Command Response Handler

		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.ListBox lbFileList;
		private System.Windows.Forms.PictureBox Pic1;

		private CaldeRex mPipeline;
		private XMLutilities mXMLutil;
		
		private string m_fn;//file filter

		private string mInitDir;
		public string InitialDirectory
		{
			set{mInitDir=value;}
			get{return mInitDir;}
		}
		public string Filter
		{
			set{m_fn=value;}
			get{return m_fn;}
		}
		private string mFileName;
		public string FileName
		{
			set{mFileName=value;}
			get{return mFileName;}
		}

		public FileSelector()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			mPipeline=CaldeRex.Instance;
			mXMLutil=new XMLutilities();//Create XML utilities Object

			cmdResHandler=new Support.SettingsManager();
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// SelectedIndex is -1 when nothing is selected, so OK does nothing and the dialog
			// stays open.
			if (lbFileList.SelectedIndex>-1)
			{
				DialogResult = DialogResult.OK;
				Hide();
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// The designer gives this button DialogResult.Cancel, which ends the dialog, so
			// FileName is cleared here to drop any name stored by an earlier selection.
			mFileName=string.Empty;
		}
		private void FillList()
		{
			// GetFiles treats Filter as a search pattern, for example *.png. The list holds bare
			// names, so the preview rebuilds the full path from InitialDirectory.
			System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(mInitDir);
			System.IO.FileInfo[] fi=di.GetFiles(m_fn);
			// Clearing first means a repeated load does not add each file twice.
			lbFileList.Items.Clear();
			foreach (System.IO.FileInfo f in fi)
			{
				lbFileList.Items.Add(f.Name);
			}
		}

		private void FileSelector_Load(object sender, System.EventArgs e)
		{
			Text_Changer();
			FillList();
		}

		private void Text_Changer()
		{
			cmdResHandler.RecordMessage(Support.EmbeddedStrings.ReadPackedString(126592));
			string xpath=null;
			// Every caption below is looked up under this same language-specific path.
			xpath=Support.EmbeddedStrings.ReadPackedString(137)+mPipeline.CurrentLanguage.ToString();
			this.Text=cmdResHandler.ReadSetting(xpath,Support.EmbeddedStrings.ReadPackedString(126617),Support.EmbeddedStrings.ReadPackedString(126652));
			// The third argument is the same packed string the designer sets as this button's
			// starting text.
			btnOK.Text=cmdResHandler.ReadSetting(xpath,Support.EmbeddedStrings.ReadPackedString(126681),Support.EmbeddedStrings.ReadPackedString(9817));
			btnCancel.Text=cmdResHandler.ReadSetting(xpath,Support.EmbeddedStrings.ReadPackedString(126728),Support.EmbeddedStrings.ReadPackedString(1311));
			
			cmdResHandler.RecordMessage(Support.EmbeddedStrings.ReadPackedString(126783));
		}


		private void lbFileList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			mFileName = lbFileList.SelectedItem.ToString();
			try
			{
				// The path is InitialDirectory, then a packed string, then the listed name.
				FileStream fs1 = new FileStream(mInitDir+Support.EmbeddedStrings.ReadPackedString(27)+mFileName, FileMode.Open, FileAccess.Read);
				Pic1.BackgroundImage = Image.FromStream(fs1);
				// Example: an 800x600 image gives a ratio of 0.75, and a 559-wide box becomes 419
				// high.
				double ratio = Convert.ToDouble(Pic1.BackgroundImage.Height)/Convert.ToDouble(Pic1.BackgroundImage.Width);
				Pic1.Height = Convert.ToInt16(Pic1.Width * ratio);
				fs1.Close();
			}
			catch {}
			// Zoom keeps the image's proportions inside the resized box.
			Pic1.BackgroundImageLayout = ImageLayout.Zoom;
			Pic1.Visible=true;
			
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.lbFileList = new System.Windows.Forms.ListBox();
			this.Pic1 = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.Pic1)).BeginInit();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(583, 419);
			this.btnOK.Name = Support.EmbeddedStrings.ReadPackedString(17690);
			this.btnOK.Size = new System.Drawing.Size(100, 38);
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = Support.EmbeddedStrings.ReadPackedString(9817);
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(713, 419);
			this.btnCancel.Name = Support.EmbeddedStrings.ReadPackedString(1292);
			this.btnCancel.Size = new System.Drawing.Size(100, 38);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = Support.EmbeddedStrings.ReadPackedString(1311);
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// lbFileList
			// 
			this.lbFileList.FormattingEnabled = true;
			this.lbFileList.Location = new System.Drawing.Point(583, 3);
			this.lbFileList.Name = Support.EmbeddedStrings.ReadPackedString(126816);
			this.lbFileList.Size = new System.Drawing.Size(230, 394);
			this.lbFileList.TabIndex = 2;
			this.lbFileList.SelectedIndexChanged += new System.EventHandler(this.lbFileList_SelectedIndexChanged);
			// 
			// Pic1
			// 
			
			this.Pic1.Location = new System.Drawing.Point(2, 3);
			this.Pic1.Name = Support.EmbeddedStrings.ReadPackedString(126835);
			this.Pic1.Size = new System.Drawing.Size(559, 472);
			this.Pic1.TabIndex = 4;
			this.Pic1.TabStop = false;
			// 
			// FileSelector
			// 

			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(849, 487);
			this.ControlBox = false;
			this.Controls.Add(this.Pic1);
			this.Controls.Add(this.lbFileList);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = Support.EmbeddedStrings.ReadPackedString(126592);
			SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = Support.EmbeddedStrings.ReadPackedString(126848);
			this.Load += new System.EventHandler(this.FileSelector_Load);
			((System.ComponentModel.ISupportInitialize)(this.Pic1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
	}
}
