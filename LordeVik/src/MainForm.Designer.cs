namespace LordeVik
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.mMainToolStrip = new System.Windows.Forms.ToolStrip();
            this.mLoginToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.mUserToolStripLabel = new System.Windows.Forms.ToolStripLabel();
            this.mWebToolStripLabel = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.mLanguageToolStripDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.mEditToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.mPasswordBlankLabel = new System.Windows.Forms.Label();
            this.mPasswordLabel = new System.Windows.Forms.Label();
            this.mPasswordValueLabel = new System.Windows.Forms.Label();
            this.mUsernameValueLabel = new System.Windows.Forms.Label();
            this.mRealNameValueLabel = new System.Windows.Forms.Label();
            this.mCompanyValueLabel = new System.Windows.Forms.Label();
            this.mMobileValueLabel = new System.Windows.Forms.Label();
            this.mTelephoneValueLabel = new System.Windows.Forms.Label();
            this.mAddressValueLabel = new System.Windows.Forms.Label();
            this.mMobileLabel = new System.Windows.Forms.Label();
            this.mTelephoneLabel = new System.Windows.Forms.Label();
            this.mAddressLabel = new System.Windows.Forms.Label();
            this.mCompanyLabel = new System.Windows.Forms.Label();
            this.mWelcomeLabel = new System.Windows.Forms.Label();
            this.mUsernameLabel = new System.Windows.Forms.Label();
            this.mUserDetailsPanel = new System.Windows.Forms.Panel();
            this.mFeatureDataGridView = new System.Windows.Forms.DataGridView();
            this.mFeatureColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mEnabledOnPcColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mCreditsAvailableColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mlblDiskError = new System.Windows.Forms.Label();
            this.mMainToolStrip.SuspendLayout();
            this.mUserDetailsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mFeatureDataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // mMainToolStrip
            // 
            this.mMainToolStrip.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.mMainToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.mMainToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mLoginToolStripButton,
            this.mUserToolStripLabel,
            this.mWebToolStripLabel,
            this.toolStripSeparator1,
            this.mLanguageToolStripDropDownButton,
            this.mEditToolStripButton});
            this.mMainToolStrip.Location = new System.Drawing.Point(0, 0);
            this.mMainToolStrip.Name = "mMainToolStrip";
            this.mMainToolStrip.Size = new System.Drawing.Size(484, 31);
            this.mMainToolStrip.TabIndex = 5;
            this.mMainToolStrip.Text = "toolStrip1";
            // 
            // mLoginToolStripButton
            // 
            this.mLoginToolStripButton.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mLoginToolStripButton.ForeColor = System.Drawing.Color.Black;
            this.mLoginToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("mLoginToolStripButton.Image")));
            this.mLoginToolStripButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mLoginToolStripButton.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.mLoginToolStripButton.Name = "mLoginToolStripButton";
            this.mLoginToolStripButton.Size = new System.Drawing.Size(75, 28);
            this.mLoginToolStripButton.Text = "Sign In";
            this.mLoginToolStripButton.Click += new System.EventHandler(this.mLoginToolStripButton_Click);
            // 
            // mUserToolStripLabel
            // 
            this.mUserToolStripLabel.ForeColor = System.Drawing.Color.RoyalBlue;
            this.mUserToolStripLabel.Name = "mUserToolStripLabel";
            this.mUserToolStripLabel.Size = new System.Drawing.Size(16, 28);
            this.mUserToolStripLabel.Text = "...";
            // 
            // mWebToolStripLabel
            // 
            this.mWebToolStripLabel.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.mWebToolStripLabel.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mWebToolStripLabel.ForeColor = System.Drawing.Color.CornflowerBlue;
            this.mWebToolStripLabel.Image = global::LordeVik.Properties.Resources.Web;
            this.mWebToolStripLabel.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mWebToolStripLabel.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.mWebToolStripLabel.Margin = new System.Windows.Forms.Padding(0, 2, 0, 2);
            this.mWebToolStripLabel.Name = "mWebToolStripLabel";
            this.mWebToolStripLabel.Size = new System.Drawing.Size(34, 27);
            this.mWebToolStripLabel.Text = "www";
            this.mWebToolStripLabel.TextImageRelation = System.Windows.Forms.TextImageRelation.Overlay;
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 31);
            // 
            // mLanguageToolStripDropDownButton
            // 
            this.mLanguageToolStripDropDownButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.mLanguageToolStripDropDownButton.Image = ((System.Drawing.Image)(resources.GetObject("mLanguageToolStripDropDownButton.Image")));
            this.mLanguageToolStripDropDownButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mLanguageToolStripDropDownButton.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.mLanguageToolStripDropDownButton.Name = "mLanguageToolStripDropDownButton";
            this.mLanguageToolStripDropDownButton.Size = new System.Drawing.Size(96, 28);
            this.mLanguageToolStripDropDownButton.Text = "Language";
            // 
            // mEditToolStripButton
            // 
            this.mEditToolStripButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.mEditToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("mEditToolStripButton.Image")));
            this.mEditToolStripButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mEditToolStripButton.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.mEditToolStripButton.Name = "mEditToolStripButton";
            this.mEditToolStripButton.Size = new System.Drawing.Size(55, 28);
            this.mEditToolStripButton.Text = "Edit";
            this.mEditToolStripButton.Click += new System.EventHandler(this.mEditToolStripButton_Click);
            // 
            // mPasswordBlankLabel
            // 
            this.mPasswordBlankLabel.AutoSize = true;
            this.mPasswordBlankLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mPasswordBlankLabel.ForeColor = System.Drawing.Color.RoyalBlue;
            this.mPasswordBlankLabel.Location = new System.Drawing.Point(231, 68);
            this.mPasswordBlankLabel.Name = "mPasswordBlankLabel";
            this.mPasswordBlankLabel.Size = new System.Drawing.Size(57, 15);
            this.mPasswordBlankLabel.TabIndex = 43;
            this.mPasswordBlankLabel.Text = "**********";
            // 
            // mPasswordLabel
            // 
            this.mPasswordLabel.AutoSize = true;
            this.mPasswordLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mPasswordLabel.ForeColor = System.Drawing.Color.Navy;
            this.mPasswordLabel.Location = new System.Drawing.Point(16, 68);
            this.mPasswordLabel.Name = "mPasswordLabel";
            this.mPasswordLabel.Size = new System.Drawing.Size(61, 15);
            this.mPasswordLabel.TabIndex = 42;
            this.mPasswordLabel.Text = "Password";
            this.mPasswordLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.mPasswordLabel_MouseDown);
            this.mPasswordLabel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.mPasswordLabel_MouseUp);
            // 
            // mPasswordValueLabel
            // 
            this.mPasswordValueLabel.AutoSize = true;
            this.mPasswordValueLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mPasswordValueLabel.ForeColor = System.Drawing.Color.RoyalBlue;
            this.mPasswordValueLabel.Location = new System.Drawing.Point(209, 68);
            this.mPasswordValueLabel.Name = "mPasswordValueLabel";
            this.mPasswordValueLabel.Size = new System.Drawing.Size(16, 15);
            this.mPasswordValueLabel.TabIndex = 39;
            this.mPasswordValueLabel.Text = "...";
            // 
            // mUsernameValueLabel
            // 
            this.mUsernameValueLabel.AutoSize = true;
            this.mUsernameValueLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mUsernameValueLabel.ForeColor = System.Drawing.Color.RoyalBlue;
            this.mUsernameValueLabel.Location = new System.Drawing.Point(209, 43);
            this.mUsernameValueLabel.Name = "mUsernameValueLabel";
            this.mUsernameValueLabel.Size = new System.Drawing.Size(16, 15);
            this.mUsernameValueLabel.TabIndex = 38;
            this.mUsernameValueLabel.Text = "...";
            // 
            // mRealNameValueLabel
            // 
            this.mRealNameValueLabel.AutoSize = true;
            this.mRealNameValueLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mRealNameValueLabel.ForeColor = System.Drawing.Color.RoyalBlue;
            this.mRealNameValueLabel.Location = new System.Drawing.Point(209, 18);
            this.mRealNameValueLabel.Name = "mRealNameValueLabel";
            this.mRealNameValueLabel.Size = new System.Drawing.Size(16, 15);
            this.mRealNameValueLabel.TabIndex = 37;
            this.mRealNameValueLabel.Text = "...";
            // 
            // mCompanyValueLabel
            // 
            this.mCompanyValueLabel.AutoSize = true;
            this.mCompanyValueLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mCompanyValueLabel.ForeColor = System.Drawing.Color.RoyalBlue;
            this.mCompanyValueLabel.Location = new System.Drawing.Point(209, 93);
            this.mCompanyValueLabel.Name = "mCompanyValueLabel";
            this.mCompanyValueLabel.Size = new System.Drawing.Size(16, 15);
            this.mCompanyValueLabel.TabIndex = 36;
            this.mCompanyValueLabel.Text = "...";
            // 
            // mMobileValueLabel
            // 
            this.mMobileValueLabel.AutoSize = true;
            this.mMobileValueLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mMobileValueLabel.ForeColor = System.Drawing.Color.RoyalBlue;
            this.mMobileValueLabel.Location = new System.Drawing.Point(209, 233);
            this.mMobileValueLabel.Name = "mMobileValueLabel";
            this.mMobileValueLabel.Size = new System.Drawing.Size(16, 15);
            this.mMobileValueLabel.TabIndex = 35;
            this.mMobileValueLabel.Text = "...";
            // 
            // mTelephoneValueLabel
            // 
            this.mTelephoneValueLabel.AutoSize = true;
            this.mTelephoneValueLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mTelephoneValueLabel.ForeColor = System.Drawing.Color.RoyalBlue;
            this.mTelephoneValueLabel.Location = new System.Drawing.Point(209, 208);
            this.mTelephoneValueLabel.Name = "mTelephoneValueLabel";
            this.mTelephoneValueLabel.Size = new System.Drawing.Size(16, 15);
            this.mTelephoneValueLabel.TabIndex = 34;
            this.mTelephoneValueLabel.Text = "...";
            // 
            // mAddressValueLabel
            // 
            this.mAddressValueLabel.AutoSize = true;
            this.mAddressValueLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mAddressValueLabel.ForeColor = System.Drawing.Color.RoyalBlue;
            this.mAddressValueLabel.Location = new System.Drawing.Point(209, 118);
            this.mAddressValueLabel.Name = "mAddressValueLabel";
            this.mAddressValueLabel.Size = new System.Drawing.Size(16, 15);
            this.mAddressValueLabel.TabIndex = 33;
            this.mAddressValueLabel.Text = "...";
            // 
            // mMobileLabel
            // 
            this.mMobileLabel.AutoSize = true;
            this.mMobileLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mMobileLabel.ForeColor = System.Drawing.Color.Black;
            this.mMobileLabel.Location = new System.Drawing.Point(16, 233);
            this.mMobileLabel.Name = "mMobileLabel";
            this.mMobileLabel.Size = new System.Drawing.Size(45, 15);
            this.mMobileLabel.TabIndex = 31;
            this.mMobileLabel.Text = "Mobile";
            // 
            // mTelephoneLabel
            // 
            this.mTelephoneLabel.AutoSize = true;
            this.mTelephoneLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mTelephoneLabel.ForeColor = System.Drawing.Color.Black;
            this.mTelephoneLabel.Location = new System.Drawing.Point(16, 208);
            this.mTelephoneLabel.Name = "mTelephoneLabel";
            this.mTelephoneLabel.Size = new System.Drawing.Size(66, 15);
            this.mTelephoneLabel.TabIndex = 32;
            this.mTelephoneLabel.Text = "Telephone";
            // 
            // mAddressLabel
            // 
            this.mAddressLabel.AutoSize = true;
            this.mAddressLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mAddressLabel.ForeColor = System.Drawing.Color.Black;
            this.mAddressLabel.Location = new System.Drawing.Point(16, 118);
            this.mAddressLabel.Name = "mAddressLabel";
            this.mAddressLabel.Size = new System.Drawing.Size(51, 15);
            this.mAddressLabel.TabIndex = 28;
            this.mAddressLabel.Text = "Address";
            // 
            // mCompanyLabel
            // 
            this.mCompanyLabel.AutoSize = true;
            this.mCompanyLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mCompanyLabel.ForeColor = System.Drawing.Color.Black;
            this.mCompanyLabel.Location = new System.Drawing.Point(16, 93);
            this.mCompanyLabel.Name = "mCompanyLabel";
            this.mCompanyLabel.Size = new System.Drawing.Size(59, 15);
            this.mCompanyLabel.TabIndex = 27;
            this.mCompanyLabel.Text = "Company";
            // 
            // mWelcomeLabel
            // 
            this.mWelcomeLabel.AutoSize = true;
            this.mWelcomeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mWelcomeLabel.ForeColor = System.Drawing.Color.Black;
            this.mWelcomeLabel.Location = new System.Drawing.Point(16, 18);
            this.mWelcomeLabel.Name = "mWelcomeLabel";
            this.mWelcomeLabel.Size = new System.Drawing.Size(59, 15);
            this.mWelcomeLabel.TabIndex = 29;
            this.mWelcomeLabel.Text = "Welcome";
            // 
            // mUsernameLabel
            // 
            this.mUsernameLabel.AutoSize = true;
            this.mUsernameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mUsernameLabel.ForeColor = System.Drawing.Color.Black;
            this.mUsernameLabel.Location = new System.Drawing.Point(16, 43);
            this.mUsernameLabel.Name = "mUsernameLabel";
            this.mUsernameLabel.Size = new System.Drawing.Size(155, 15);
            this.mUsernameLabel.TabIndex = 30;
            this.mUsernameLabel.Text = "Username (Email Address)";
            // 
            // mUserDetailsPanel
            // 
            this.mUserDetailsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mUserDetailsPanel.BackColor = System.Drawing.Color.MintCream;
            this.mUserDetailsPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mUserDetailsPanel.Controls.Add(this.mWelcomeLabel);
            this.mUserDetailsPanel.Controls.Add(this.mPasswordBlankLabel);
            this.mUserDetailsPanel.Controls.Add(this.mUsernameLabel);
            this.mUserDetailsPanel.Controls.Add(this.mPasswordLabel);
            this.mUserDetailsPanel.Controls.Add(this.mCompanyLabel);
            this.mUserDetailsPanel.Controls.Add(this.mPasswordValueLabel);
            this.mUserDetailsPanel.Controls.Add(this.mAddressLabel);
            this.mUserDetailsPanel.Controls.Add(this.mUsernameValueLabel);
            this.mUserDetailsPanel.Controls.Add(this.mTelephoneLabel);
            this.mUserDetailsPanel.Controls.Add(this.mRealNameValueLabel);
            this.mUserDetailsPanel.Controls.Add(this.mMobileLabel);
            this.mUserDetailsPanel.Controls.Add(this.mCompanyValueLabel);
            this.mUserDetailsPanel.Controls.Add(this.mAddressValueLabel);
            this.mUserDetailsPanel.Controls.Add(this.mMobileValueLabel);
            this.mUserDetailsPanel.Controls.Add(this.mTelephoneValueLabel);
            this.mUserDetailsPanel.Location = new System.Drawing.Point(6, 36);
            this.mUserDetailsPanel.Name = "mUserDetailsPanel";
            this.mUserDetailsPanel.Size = new System.Drawing.Size(472, 268);
            this.mUserDetailsPanel.TabIndex = 44;
            // 
            // mFeatureDataGridView
            // 
            this.mFeatureDataGridView.AllowUserToAddRows = false;
            this.mFeatureDataGridView.AllowUserToDeleteRows = false;
            this.mFeatureDataGridView.AllowUserToResizeRows = false;
            this.mFeatureDataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mFeatureDataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.mFeatureDataGridView.BackgroundColor = System.Drawing.Color.MintCream;
            this.mFeatureDataGridView.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.mFeatureDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.mFeatureDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.mFeatureColumn,
            this.mEnabledOnPcColumn,
            this.mCreditsAvailableColumn});
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.MintCream;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.MintCream;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.mFeatureDataGridView.DefaultCellStyle = dataGridViewCellStyle1;
            this.mFeatureDataGridView.Location = new System.Drawing.Point(6, 311);
            this.mFeatureDataGridView.MultiSelect = false;
            this.mFeatureDataGridView.Name = "mFeatureDataGridView";
            this.mFeatureDataGridView.ReadOnly = true;
            this.mFeatureDataGridView.RowHeadersVisible = false;
            this.mFeatureDataGridView.Size = new System.Drawing.Size(472, 139);
            this.mFeatureDataGridView.TabIndex = 45;
            this.mFeatureDataGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.mFeatureDataGridView_CellContentClick);
            // 
            // mFeatureColumn
            // 
            this.mFeatureColumn.HeaderText = "Feature";
            this.mFeatureColumn.Name = "mFeatureColumn";
            this.mFeatureColumn.ReadOnly = true;
            // 
            // mEnabledOnPcColumn
            // 
            this.mEnabledOnPcColumn.HeaderText = "Enabled";
            this.mEnabledOnPcColumn.Name = "mEnabledOnPcColumn";
            this.mEnabledOnPcColumn.ReadOnly = true;
            // 
            // mCreditsAvailableColumn
            // 
            this.mCreditsAvailableColumn.HeaderText = "Credits";
            this.mCreditsAvailableColumn.Name = "mCreditsAvailableColumn";
            this.mCreditsAvailableColumn.ReadOnly = true;
            // 
            // mlblDiskError
            // 
            this.mlblDiskError.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mlblDiskError.BackColor = System.Drawing.Color.Red;
            this.mlblDiskError.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mlblDiskError.ForeColor = System.Drawing.Color.Yellow;
            this.mlblDiskError.Location = new System.Drawing.Point(6, 335);
            this.mlblDiskError.Name = "mlblDiskError";
            this.mlblDiskError.Size = new System.Drawing.Size(472, 97);
            this.mlblDiskError.TabIndex = 73;
            this.mlblDiskError.Text = "Unable to read disk signature";
            this.mlblDiskError.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.mlblDiskError.Visible = false;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.MintCream;
            this.ClientSize = new System.Drawing.Size(484, 462);
            this.Controls.Add(this.mlblDiskError);
            this.Controls.Add(this.mFeatureDataGridView);
            this.Controls.Add(this.mUserDetailsPanel);
            this.Controls.Add(this.mMainToolStrip);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(500, 700);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(500, 500);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "User Manager";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            this.mMainToolStrip.ResumeLayout(false);
            this.mMainToolStrip.PerformLayout();
            this.mUserDetailsPanel.ResumeLayout(false);
            this.mUserDetailsPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mFeatureDataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.ToolStrip mMainToolStrip;
        private System.Windows.Forms.ToolStripButton mLoginToolStripButton;
        private System.Windows.Forms.ToolStripLabel mUserToolStripLabel;
        private System.Windows.Forms.Label mPasswordBlankLabel;
        private System.Windows.Forms.Label mPasswordLabel;
        private System.Windows.Forms.Label mPasswordValueLabel;
        private System.Windows.Forms.Label mUsernameValueLabel;
        private System.Windows.Forms.Label mRealNameValueLabel;
        private System.Windows.Forms.Label mCompanyValueLabel;
        private System.Windows.Forms.Label mMobileValueLabel;
        private System.Windows.Forms.Label mTelephoneValueLabel;
        private System.Windows.Forms.Label mAddressValueLabel;
        private System.Windows.Forms.Label mMobileLabel;
        private System.Windows.Forms.Label mTelephoneLabel;
        private System.Windows.Forms.Label mAddressLabel;
        private System.Windows.Forms.Label mCompanyLabel;
        private System.Windows.Forms.Label mWelcomeLabel;
        private System.Windows.Forms.Label mUsernameLabel;
        private System.Windows.Forms.ToolStripLabel mWebToolStripLabel;
        private System.Windows.Forms.Panel mUserDetailsPanel;
        private System.Windows.Forms.ToolStripButton mEditToolStripButton;
        private System.Windows.Forms.DataGridView mFeatureDataGridView;
        private System.Windows.Forms.DataGridViewTextBoxColumn mFeatureColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn mEnabledOnPcColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn mCreditsAvailableColumn;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripDropDownButton mLanguageToolStripDropDownButton;
        private System.Windows.Forms.Label mlblDiskError;
    }
}
