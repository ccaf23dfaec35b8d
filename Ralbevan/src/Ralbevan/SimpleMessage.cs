/*
 * A fixed-size dialog, centred on its parent and with no control box, that shows a caller-supplied
 * title and message in one label.
 */
namespace Ralbevan
{
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;

    public class SimpleMessage : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelMessage;

        /// <summary>
        /// InitializeComponent must run first because it creates labelMessage; the two assignments
        /// then replace its placeholder texts.
        /// </summary>
        public SimpleMessage(string Title, string Message)
        {
            InitializeComponent();
            this.Text = Title;
            labelMessage.Text = Message;
        }
        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
		private void InitializeComponent()
		{
            this.labelMessage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelMessage
            // 
            this.labelMessage.Location = new System.Drawing.Point(12, 22);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new System.Drawing.Size(502, 120);
            this.labelMessage.TabIndex = 0;
            this.labelMessage.Text = "Simple Message";
            // 
            // SimpleMessage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(526, 151);
            this.ControlBox = false;
            this.Controls.Add(this.labelMessage);
            this.Name = "SimpleMessage";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Simple Message";
            this.Load += new System.EventHandler(this.SimpleMessage_Load);
            this.ResumeLayout(false);

		}
        private void SimpleMessage_Load(object sender, System.EventArgs e)
        {
        }
    }
}
