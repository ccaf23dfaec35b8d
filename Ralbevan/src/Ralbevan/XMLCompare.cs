/*
 * Declares the comparison dialog's controls and the fields it shares with the other part of the
 * class. InitializeComponent places two read-only grids side by side, with filename labels above
 * them, info labels below, and OK and Cancel buttons at the bottom. Each grid's Scroll event is
 * wired to a handler that copies its top row index to the other grid. EditNoHeader fills the
 * import and destination lists, using the format and data entries at each index as a row's header
 * and cell.
 */
#pragma warning disable 1591

namespace Ralbevan
{
	partial class XMLCompare
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Grid showing the import file data
        /// </summary>   
        private System.Windows.Forms.DataGridView importGrid;

        /// <summary>
        /// Grid showing the destination file data
        /// </summary>
        private System.Windows.Forms.DataGridView destinationGrid;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
		{
			// InitializeComponent never creates a container, so components stays null and only the
			// base disposal runs.
			if ( disposing && (components != null) )
			{
				components.Dispose(  );
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent(  )
		{
            this.importGrid = new System.Windows.Forms.DataGridView(  );
            this.destinationGrid = new System.Windows.Forms.DataGridView(  );
            this.importFileLabel = new System.Windows.Forms.Label(  );
            this.destinationFileLabel = new System.Windows.Forms.Label(  );
            this.okButton = new System.Windows.Forms.Button(  );
            this.cancelButton = new System.Windows.Forms.Button(  );
            this.infoLabel = new System.Windows.Forms.Label(  );
            this.importInfoLabel = new System.Windows.Forms.Label(  );
            this.destinationInfoLabel = new System.Windows.Forms.Label(  );
            ((System.ComponentModel.ISupportInitialize)(this.importGrid)).BeginInit(  );
            ((System.ComponentModel.ISupportInitialize)(this.destinationGrid)).BeginInit(  );
            this.SuspendLayout(  );
            // 
            // importGrid
            // 
            this.importGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.importGrid.Location = new System.Drawing.Point(12, 49);
            this.importGrid.Name = "importGrid";
            this.importGrid.ReadOnly = true;
            this.importGrid.RowTemplate.Height = 24;
            this.importGrid.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.importGrid.Size = new System.Drawing.Size(360, 360);
            this.importGrid.TabIndex = 0;
            this.importGrid.TabStop = false;
            this.importGrid.Scroll += new System.Windows.Forms.ScrollEventHandler(this.importGrid_Scroll);
            // 
            // destinationGrid
            // 
            this.destinationGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.destinationGrid.Location = new System.Drawing.Point(397, 49);
            this.destinationGrid.Name = "destinationGrid";
            this.destinationGrid.ReadOnly = true;
            this.destinationGrid.RowTemplate.Height = 24;
            this.destinationGrid.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.destinationGrid.Size = new System.Drawing.Size(360, 360);
            this.destinationGrid.TabIndex = 1;
            this.destinationGrid.TabStop = false;
            this.destinationGrid.Scroll += new System.Windows.Forms.ScrollEventHandler(this.destinationGrid_Scroll);
            // 
            // importFileLabel
            // 
            this.importFileLabel.Location = new System.Drawing.Point(9, 8);
            this.importFileLabel.Name = "importFileLabel";
            this.importFileLabel.Size = new System.Drawing.Size(363, 38);
            this.importFileLabel.TabIndex = 2;
            this.importFileLabel.Text = "<importFileLabel.Text>";
            // 
            // destinationFileLabel
            // 
            this.destinationFileLabel.Location = new System.Drawing.Point(394, 8);
            this.destinationFileLabel.Name = "destinationFileLabel";
            this.destinationFileLabel.Size = new System.Drawing.Size(363, 38);
            this.destinationFileLabel.TabIndex = 3;
            this.destinationFileLabel.Text = "<destinationFileLabel.Text>";
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(122, 523);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(135, 41);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "<okButton.Text>";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(503, 523);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(135, 41);
            this.cancelButton.TabIndex = 0;
            this.cancelButton.Text = "<cancelButton.Text>";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // infoLabel
            // 
            this.infoLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.infoLabel.Location = new System.Drawing.Point(12, 428);
            this.infoLabel.Name = "infoLabel";
            this.infoLabel.Size = new System.Drawing.Size(745, 23);
            this.infoLabel.TabIndex = 4;
            this.infoLabel.Tag = "";
            this.infoLabel.Text = "<infoLabel.Text>";
            // 
            // importInfoLabel
            // 
            this.importInfoLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.importInfoLabel.Location = new System.Drawing.Point(12, 448);
            this.importInfoLabel.Name = "importInfoLabel";
            this.importInfoLabel.Size = new System.Drawing.Size(360, 56);
            this.importInfoLabel.TabIndex = 5;
            this.importInfoLabel.Tag = "";
            this.importInfoLabel.Text = "<importInfoLabel.Text>";
            // 
            // destinationInfoLabel
            // 
            this.destinationInfoLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.destinationInfoLabel.Location = new System.Drawing.Point(393, 448);
            this.destinationInfoLabel.Name = "destinationInfoLabel";
            this.destinationInfoLabel.Size = new System.Drawing.Size(360, 56);
            this.destinationInfoLabel.TabIndex = 6;
            this.destinationInfoLabel.Tag = "";
            this.destinationInfoLabel.Text = "<destinationInfoLabel.Text>";
            // 
            // XMLCompare
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(769, 588);
            this.ControlBox = false;
            this.Controls.Add(this.destinationInfoLabel);
            this.Controls.Add(this.importInfoLabel);
            this.Controls.Add(this.infoLabel);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.destinationFileLabel);
            this.Controls.Add(this.importFileLabel);
            this.Controls.Add(this.destinationGrid);
            this.Controls.Add(this.importGrid);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Name = "XMLCompare";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "<XMLCompare.Text>";
            this.Load += new System.EventHandler(this.XMLCompare_Load);
            ((System.ComponentModel.ISupportInitialize)(this.importGrid)).EndInit(  );
            ((System.ComponentModel.ISupportInitialize)(this.destinationGrid)).EndInit(  );
            this.ResumeLayout( false );
		}

        private System.Collections.Generic.List<string> fileList;

        /// <summary>
        /// EditNoHeader replaces this label's placeholder text, and the next label's, with the two
        /// compared filenames.
        /// </summary>
        private System.Windows.Forms.Label importFileLabel;
        private System.Windows.Forms.Label destinationFileLabel;
        /// <summary>
        /// This is also the form's AcceptButton, so Enter runs its Click handler, which sets
        /// DialogResult to OK and hides the form.
        /// </summary>
        private System.Windows.Forms.Button okButton;
        /// <summary>
        /// Its DialogResult of Cancel closes a modal dialog even though its Click handler is empty,
        /// and as the CancelButton it also responds to Escape. ControlBox is off, so the title bar
        /// has no close box.
        /// </summary>
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Label infoLabel;
        private System.Windows.Forms.Label importInfoLabel;
        private System.Windows.Forms.Label destinationInfoLabel;

		/// <summary>
		/// XMLutilities object
		/// </summary>
        private XMLutilities JobFileHelper;

        /// <summary>
        /// List of file format for import file
        /// </summary>
        private System.Collections.Generic.List<XMLutilities.RDXMLElement> importFormat;

        /// <summary>
        /// List of file data informationn for import file
        /// </summary>
        private System.Collections.Generic.List<XMLutilities.RDXMLElement> importData;

        /// <summary>
        /// List of file format information for destination file 
        /// </summary>
        private System.Collections.Generic.List<XMLutilities.RDXMLElement> destinationFormat;

        /// <summary>
        /// List of data information for destination file 
        /// </summary>
        private System.Collections.Generic.List<XMLutilities.RDXMLElement> destinationData;

		/// <summary>
		/// Import filename
		/// </summary>
        private string importFilename;

		/// <summary>
		/// Destination filename
		/// </summary>
        private string destinationFilename;
		
		/// <summary>
		/// Flag indicating whether files have identical contents 
		/// </summary>
        private bool contentsIdentical;

		/// <summary>
		/// Index of the first row that differs, or -1 if none
		/// </summary>
        private int firstDifferentRow;
		#endregion
	}
}
