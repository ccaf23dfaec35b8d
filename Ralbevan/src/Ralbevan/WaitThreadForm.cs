/*
 * Shows a small white tool window with a caller-supplied title and message, centred on its parent
 * and without control, minimize or maximize buttons. The constructor stores both strings, and the
 * Load handler copies them onto the caption and the label, so they must be passed when the form is
 * created. SetTaskName records a task name separately from the text that is shown.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace Ralbevan
{
	public class WaitThreadForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label lblMessage;

		private string m_taskName;
		private string m_Title;
		private string m_Message;
	
		
		/// <summary>
		/// Constructor for waiting form with title and message provided.
		/// </summary>
		public WaitThreadForm(string szTitle, string szMessage)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// The task name starts empty until SetTaskName is called.
			m_taskName=string.Empty;
			m_Title=szTitle;
			m_Message=szMessage;
		}

		private void WaitThreadForm_Load(object sender, System.EventArgs e)
		{
			// Load runs before the form is first shown, so the designer's placeholder caption and
			// label text are replaced before they appear.
			this.Text=m_Title;
			lblMessage.Text=m_Message;
		}
		public void SetTaskName(string szTask)
		{
			m_taskName=szTask;
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblMessage = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblMessage
			// 
			this.lblMessage.AutoSize = true;
			this.lblMessage.Location = new System.Drawing.Point(4, 17);
			this.lblMessage.Name = Support.EmbeddedStrings.ReadPackedString(126890);
			this.lblMessage.Size = new System.Drawing.Size(159, 15);
			this.lblMessage.TabIndex = 1;
			this.lblMessage.Text = Support.EmbeddedStrings.ReadPackedString(65221);
			// 
			// WaitThreadForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(332, 74);
			this.ControlBox = false;
			this.Controls.Add(this.lblMessage);
			this.Font = new System.Drawing.Font(Support.EmbeddedStrings.ReadPackedString(11759), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			FormBorderStyle =  System.Windows.Forms.FormBorderStyle.FixedToolWindow ;
			KeyPreview = true;
			MaximizeBox = false;
			MinimizeBox = false;
			this.Name = Support.EmbeddedStrings.ReadPackedString(126911);
			SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Tag = "";
			this.Text = Support.EmbeddedStrings.ReadPackedString(12690);
			this.Load += new System.EventHandler(this.WaitThreadForm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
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
	}//EOFc WaitThreadForm
}//Ralbevan
