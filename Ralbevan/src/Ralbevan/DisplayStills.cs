/*
 * Shows the image files of one picture folder as a paged grid of thumbnails, twelve per page, with
 * an enlarged view of the chosen image. SetupPictureFolder lists the files into m_Files,
 * DisplayImages fills the thumbnail strip for the current page, and the two paging buttons move
 * m_iRequestedPage and redraw. Clicking a thumbnail frames it with four thin bars and loads the
 * full image. Editing the enlarged picture through PictEdit reloads the folder and then finds the
 * edited file again so the grid and the enlarged view show it. m_bFSMFolder, fixed at
 * construction, picks which folder setting every listing and title reads.
 */
namespace Ralbevan
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using Support;

    /// <summary>
    /// Form with no control box, so it is dismissed through cmdClose_Click (which hides it) or from
    /// code; closing saves the settings store.
    /// </summary>
    public class DisplayStills : Form
    {
        /// <summary>
        /// Thumbnails per page; the paging arithmetic below uses the literal 12 rather than this
        /// constant, so both must change together.
        /// </summary>
        private const int IMAGESPERPAGE = 12;
        /// <summary>
        /// Passed to m_gbst.RecordMessage at the start of SetupLanguage.
        /// </summary>
        public  const string m_id = "DisplayStills";
        private IContainer components;
        private Button cmdDeleteImage;
        private GroupBox groupBox1;
        private Button cmdDeleteAll;
        private GroupBox groupBox3;
        private Button cmdNext;
        private Label lblPageNumbers;
        private Button cmdPrevious;
        private PictureBox picLargeImage;
        private ToolTip toolTip1;
        private PictureBox picTop;
        private PictureBox picBottom;
        private PictureBox picLeft;
        private PictureBox picRight;
        private PictureBox picRight2;
        /// <summary>
        /// m_d through m_g are localized text pieces joined, in order, into the confirmation
        /// message shown before editing a media file.
        /// </summary>
        private string m_d;
        private string m_e;
        private string m_f;
        private string m_g;
        /// <summary>
        /// Number of files in m_Files, set from the array's upper bound plus one, so 0 when the
        /// folder pattern matches nothing.
        /// </summary>
        private int m_iRecPosition;
        /// <summary>
        /// Zero-based page shown in the grid; the first file on page p is m_Files[p * 12].
        /// </summary>
        private int m_iRequestedPage;
        private int m_iPageCount;
        /// <summary>
        /// Folder listing that thumbnail slots index into; it is only refreshed by
        /// SetupPictureFolder.
        /// </summary>
        private FileInfo[] m_Files;
        private CaldeRex m_FB;
        /// <summary>
        /// Holds the thumbnail PictureBoxes of the current page; index 0 is the top-left slot, and
        /// each box's tooltip carries the full path of its file.
        /// </summary>
        private PictureStripCollection m_PictureSlider;
        /// <summary>
        /// Set by SetText from the click notifier; no other code here reads it.
        /// </summary>
        private string m_sLargeValue;
        /// <summary>
        /// Full path of the enlarged image; null after ClearLargeImage, which makes Process_Field
        /// do nothing.
        /// </summary>
        private string m_sLargeFile;
        /// <summary>
        /// Path reported by PictEdit after editing, looked up again by ProcessNewPicture.
        /// </summary>
        private string m_sNewPict;
        private SettingsManager m_gbst;
        private XMLutilities m_XMLutil;
        private string m_title;
        /// <summary>
        /// True selects the PictureFolder setting and title, false the classic folder.
        /// </summary>
        private bool m_bFSMFolder;

        /// <summary>
        /// InitializeComponent must run before the strip is built and before SetupLanguage, since
        /// both use the controls it creates; SetupLanguage in turn must run before the title is set
        /// because it fills m_title.
        /// </summary>
        public DisplayStills(bool bIsFSM)
        {
            m_bFSMFolder = bIsFSM;
            m_FB = CaldeRex.Instance;
            m_gbst = new SettingsManager();
            m_XMLutil = new XMLutilities();
            this.InitializeComponent();
            this.m_PictureSlider = new PictureStripCollection(this);
            // Single click and double click of a thumbnail are routed to OnHandler1 and
            // OnHandler2.
            MyHandler1 onHandler1 = this.OnHandler1;
            MyHandler2 handler2 = this.OnHandler2;
            this.m_PictureSlider.Clicked += onHandler1;
            this.m_PictureSlider.DoubleClicked += handler2;
            this.m_PictureSlider.SelectedId = "";
            // The notifier's DisplayText event feeds SetText, which stores the reported string.
            this.m_PictureSlider.ClickNotifier = new PictureClick.PictureClickEvent();
            this.m_PictureSlider.ClickNotifier.DisplayText += new PictureClick.PictureClickHandler(this.SetText);
            this.SetupLanguage();
            // Caption is the localized title, a separator string and the folder in use;
            // ClearLargeImage restores exactly this caption.
            if (m_bFSMFolder)
                this.Text = (this.m_title + EmbeddedStrings.ReadPackedString(18625) + this.m_FB.PictureFolder);
            else
                this.Text = (this.m_title + EmbeddedStrings.ReadPackedString(18625) + this.m_FB.ClassicPictureFolder);
        }

        protected override void Dispose(bool disposing)
        {
            // components owns the tooltip, so disposing it releases tooltip resources along with
            // the form.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the form: the thumbnail area on the left, the enlarged picture, paging group
        /// and action group on the right. picTop, picBottom, picLeft and picRight are the highlight
        /// bars, created hidden and placed later by PositionRectangle.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DisplayStills));
            this.cmdDeleteImage = new Button();
            this.groupBox1 = new GroupBox();
            this.cmdDeleteAll = new Button();
            this.groupBox3 = new GroupBox();
            this.lblPageNumbers = new Label();
            this.cmdNext = new Button();
            this.cmdPrevious = new Button();
            this.picLargeImage = new PictureBox();
            this.toolTip1 = new ToolTip(this.components);
            this.picTop = new PictureBox();
            this.picBottom = new PictureBox();
            this.picLeft = new PictureBox();
            this.picRight = new PictureBox();
            this.picRight2 = new PictureBox();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((ISupportInitialize) this.picLargeImage).BeginInit();
            ((ISupportInitialize) this.picTop).BeginInit();
            ((ISupportInitialize) this.picBottom).BeginInit();
            ((ISupportInitialize) this.picLeft).BeginInit();
            ((ISupportInitialize) this.picRight).BeginInit();
            ((ISupportInitialize) this.picRight2).BeginInit();
            this.SuspendLayout();
            this.cmdDeleteImage.Location = new System.Drawing.Point(226, 15);
            this.cmdDeleteImage.Name = "cmdDeleteImage";
            this.cmdDeleteImage.Size = new System.Drawing.Size(100, 30);
            this.cmdDeleteImage.TabIndex = 0;
            this.cmdDeleteImage.Text = "Delete";
            this.cmdDeleteImage.UseVisualStyleBackColor = true;
            this.cmdDeleteImage.Click += new EventHandler(this.Delete_Click);
            this.groupBox1.Controls.Add(this.cmdDeleteAll);
            this.groupBox1.Controls.Add(this.cmdDeleteImage);
            this.groupBox1.Location = new System.Drawing.Point(433, 493);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(351, 55);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.cmdDeleteAll.Location = new System.Drawing.Point(16, 15);
            this.cmdDeleteAll.Name = "cmdDeleteAll";
            this.cmdDeleteAll.Size = new System.Drawing.Size(100, 30);
            this.cmdDeleteAll.TabIndex = 1;
            this.cmdDeleteAll.Text = "Delete &All";
            this.cmdDeleteAll.UseVisualStyleBackColor = true;
            this.cmdDeleteAll.Click += new EventHandler(this.cmdClose_Click);
            this.groupBox3.Controls.Add(this.lblPageNumbers);
            this.groupBox3.Controls.Add(this.cmdNext);
            this.groupBox3.Controls.Add(this.cmdPrevious);
            this.groupBox3.Location = new System.Drawing.Point(433, 438);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(353, 49);
            this.groupBox3.TabIndex = 2;
            this.groupBox3.TabStop = false;
            this.lblPageNumbers.AutoSize = true;
            this.lblPageNumbers.Location = new System.Drawing.Point(275, 26);
            this.lblPageNumbers.Name = "lblPageNumbers";
            this.lblPageNumbers.Size = new System.Drawing.Size(37, 13);
            this.lblPageNumbers.TabIndex = 2;
            this.lblPageNumbers.Text = "1of12";
            this.cmdNext.Image = (Image) resources.GetObject("cmdNext.Image");
            this.cmdNext.Location = new System.Drawing.Point(76, 11);
            this.cmdNext.Name = "cmdNext";
            this.cmdNext.Size = new System.Drawing.Size(30, 30);
            this.cmdNext.TabIndex = 1;
            this.cmdNext.UseVisualStyleBackColor = true;
            this.cmdNext.Click += new EventHandler(this.cmdNext_Click);
            this.cmdPrevious.Image = (Image) resources.GetObject("cmdPrevious.Image");
            this.cmdPrevious.Location = new System.Drawing.Point(16, 11);
            this.cmdPrevious.Name = "cmdPrevious";
            this.cmdPrevious.Size = new System.Drawing.Size(30, 30);
            this.cmdPrevious.TabIndex = 0;
            this.cmdPrevious.UseVisualStyleBackColor = true;
            this.cmdPrevious.Click += new EventHandler(this.cmdPrevious_Click);
            this.picLargeImage.Location = new System.Drawing.Point(433, 89);
            this.picLargeImage.Name = "picLargeImage";
            this.picLargeImage.Size = new System.Drawing.Size(351, 321);
            this.picLargeImage.TabIndex = 3;
            this.picLargeImage.TabStop = false;
            this.picLargeImage.Click += new EventHandler(this.picLargeImage_Click);
            this.picTop.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.picTop.Location = new System.Drawing.Point(53, 94);
            this.picTop.Name = "picTop";
            this.picTop.Size = new System.Drawing.Size(122, 8);
            this.picTop.TabIndex = 9;
            this.picTop.TabStop = false;
            this.picTop.Visible = false;
            this.picBottom.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.picBottom.Location = new System.Drawing.Point(53, 182);
            this.picBottom.Name = "picBottom";
            this.picBottom.Size = new System.Drawing.Size(122, 8);
            this.picBottom.TabIndex = 10;
            this.picBottom.TabStop = false;
            this.picBottom.Visible = false;
            this.picLeft.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.picLeft.Location = new System.Drawing.Point(167, 94);
            this.picLeft.Name = "picLeft";
            this.picLeft.Size = new System.Drawing.Size(8, 96);
            this.picLeft.TabIndex = 11;
            this.picLeft.TabStop = false;
            this.picLeft.Visible = false;
            this.picRight.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.picRight.Location = new System.Drawing.Point(53, 94);
            this.picRight.Name = "picRight";
            this.picRight.Size = new System.Drawing.Size(8, 96);
            this.picRight.TabIndex = 12;
            this.picRight.TabStop = false;
            this.picRight.Visible = false;
            this.picRight2.Location = new System.Drawing.Point(433, 8);
            this.picRight2.Name = "picRight2";
            this.picRight2.Size = new System.Drawing.Size(94, 75);
            this.picRight2.TabIndex = 13;
            this.picRight2.TabStop = false;
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(814, 554);
            this.ControlBox = false;
            this.Controls.Add(this.picRight2);
            this.Controls.Add(this.picRight);
            this.Controls.Add(this.picLeft);
            this.Controls.Add(this.picBottom);
            this.Controls.Add(this.picTop);
            this.Controls.Add(this.picLargeImage);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Name = "DisplayStills";
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "DisplayStills";
            this.FormClosing += new FormClosingEventHandler(this.DisplayStills_FormClosing);
            this.Load += new EventHandler(this.DisplayStills_Load);
            this.KeyDown += new KeyEventHandler(this.DisplayStills_KeyDown);
            this.groupBox1.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((ISupportInitialize) this.picLargeImage).EndInit();
            ((ISupportInitialize) this.picTop).EndInit();
            ((ISupportInitialize) this.picBottom).EndInit();
            ((ISupportInitialize) this.picLeft).EndInit();
            ((ISupportInitialize) this.picRight).EndInit();
            ((ISupportInitialize) this.picRight2).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Handler for the strip's click notifier; only records the text carried by the event.
        /// </summary>
        public void SetText(object source, PictureClick.PictureClickArgs e)
        {
            m_sLargeValue = e.mString;
        }
 
        /// <summary>
        /// Single-click on a thumbnail: frames the slot, loads that file into the enlarged view and
        /// shows the file name in the caption.
        /// </summary>
        public void OnHandler1(object sender, PictEventArgs e)
        {
            // The event id is one-based, so id 1 maps to slot 0; ids that are not numeric or
            // exceed Int16 range throw here, outside the try.
            int num = Convert.ToInt16(e.m_id) - 1;
            this.PositionRectangle(num);
            try
            {
                // The path comes from the slot's tooltip, which DisplayImages set to the file's
                // full name.
                using (FileStream stream = new FileStream(this.toolTip1.GetToolTip(this.m_PictureSlider[num]), FileMode.Open, FileAccess.Read))
                {
                    this.picLargeImage.BackgroundImage = Image.FromStream(stream);
                    // Height follows the image aspect ratio at the fixed width; a 1600x1200
                    // picture gives 0.75, so the 351 pixel wide box becomes 263 high.
                    double num2 = ((double) this.picLargeImage.BackgroundImage.Height) / ((double) this.picLargeImage.BackgroundImage.Width);
                    this.picLargeImage.Height = (int) Convert.ToInt16((double) (this.picLargeImage.Width * num2));
                    stream.Close();
                }
            }
            catch
            {
            }
            // Reached even when loading failed, in which case the previous background image stays
            // visible.
            this.picLargeImage.BackgroundImageLayout = ImageLayout.Zoom;
            this.picLargeImage.Visible = true;
            this.cmdDeleteImage.Enabled = true;
            this.cmdDeleteImage.Visible = true;
            // Records the selection so the delete button and double-click paths can open the
            // editor for it.
            this.m_sLargeFile = this.toolTip1.GetToolTip(this.m_PictureSlider[num]);
            // Page offset plus slot gives the m_Files index; on page 2, slot 3 is m_Files[27].
            FileInfo info = this.m_Files[(this.m_iRequestedPage * 12) + num];
            this.Text = this.m_title + "   " + info.Name;
        }

        /// <summary>
        /// Double-click: selects the thumbnail's file without framing or enlarging it and goes
        /// straight to the editor path.
        /// </summary>
        public void OnHandler2(object sender, PictEventArgs e)
        {
            int num = Convert.ToInt16(e.m_id) - 1;
            this.m_sLargeFile = this.toolTip1.GetToolTip(this.m_PictureSlider[num]);
            this.picLargeImage_Click();
        }

        /// <summary>
        /// Opens the picture editor for m_sLargeFile. When a Notes.xml exists in the picture
        /// folder, files listed there as observation pictures or videos first need a confirmation;
        /// other files open with different PictEdit flags. Without Notes.xml the plain
        /// Process_Field path is used.
        /// </summary>
        private void picLargeImage_Click()
        {
            if (File.Exists(m_FB.PictureFolder + @"\Notes.xml"))
            {
                string fileName = Path.GetFileName(m_sLargeFile);
                // isMediaFile matches by file name only, ignoring case.
                if (isMediaFile(fileName))
                {
                    // The four localized pieces are joined with no separator, so any spacing must
                    // be inside the strings themselves.
                    string message = string.Format("{0}{1}{2}{3}", m_d, m_e, m_f, m_g);
                    // Cancel is the default button, so pressing Enter leaves the file alone.
                    if (MessageBox.Show(message, fileName, MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2) == DialogResult.OK)
                    {
                        PictEdit details1 = new PictEdit();
                        DialogResult result1 = details1.ShowDialog(this, m_sLargeFile, true, true, true);
                        if (result1 == DialogResult.OK)
                        {
                            fileName = Path.GetFileName(details1.GetFileName);
                            // SetupPictureFolder always hides and disables both paging buttons, so
                            // their state is saved here and restored right after to keep the
                            // user's paging controls.
                            bool visible = this.cmdPrevious.Visible;
                            bool enabled = this.cmdPrevious.Enabled;
                            bool flag3 = this.cmdNext.Visible;
                            bool flag4 = this.cmdNext.Enabled;
                            // Re-lists the folder because the edit may have renamed, added or
                            // removed files.
                            SetupPictureFolder();
                            this.cmdPrevious.Visible = visible;
                            this.cmdPrevious.Enabled = enabled;
                            this.cmdNext.Visible = flag3;
                            this.cmdNext.Enabled = flag4;
                            m_sNewPict = details1.GetFileName;
                            // Locates the edited file, switches page if needed and shows it
                            // enlarged.
                            ProcessNewPicture();
                        }
                    }
                }
                else
                {
                    PictEdit details2 = new PictEdit();
                    // Non-media files open with the first two flags off; the outcome handling
                    // matches the media branch.
                    DialogResult result2 = details2.ShowDialog(this, m_sLargeFile, false, false, true);
                    if (result2 == DialogResult.OK)
                    {
                        fileName = Path.GetFileName(details2.GetFileName);
                        bool flag5 = this.cmdPrevious.Visible;
                        bool flag6 = this.cmdPrevious.Enabled;
                        bool flag7 = this.cmdNext.Visible;
                        bool flag8 = this.cmdNext.Enabled;
                        SetupPictureFolder();
                        this.cmdPrevious.Visible = flag5;
                        this.cmdPrevious.Enabled = flag6;
                        this.cmdNext.Visible = flag7;
                        this.cmdNext.Enabled = flag8;
                        m_sNewPict = details2.GetFileName;
                        ProcessNewPicture();
                    }
                }
            }
            else
            {
                // Reached when Notes.xml is absent from PictureFolder, whichever folder
                // m_bFSMFolder selects.
                Process_Field();
            }
        }

        /// <summary>
        /// The delete button opens the same editor flow as a double-click; deletion itself is left
        /// to PictEdit.
        /// </summary>
        private void Delete_Click(object sender, EventArgs e)
        {
            picLargeImage_Click();
        }
        
        /// <summary>
        /// Editor path without Notes.xml; the dialog result is not checked, so the folder is
        /// refreshed and the returned name searched for after any close.
        /// </summary>
        private void Process_Field()
        {
            // Nothing is selected once ClearLargeImage has run, so the button does nothing until a
            // thumbnail is clicked again.
            if (!string.IsNullOrEmpty(this.m_sLargeFile))
            {
                PictEdit pictEdit = new PictEdit();
                DialogResult dialogResult = pictEdit.ShowDialog(this, this.m_sLargeFile);
                // Same save-and-restore of paging button state as in picLargeImage_Click, because
                // SetupPictureFolder resets it.
                bool visible = this.cmdPrevious.Visible;
                bool enabled = this.cmdPrevious.Enabled;
                bool showNext = this.cmdNext.Visible;
                bool flag4 = this.cmdNext.Enabled;
                SetupPictureFolder();
                this.cmdPrevious.Visible = visible;
                this.cmdPrevious.Enabled = enabled;
                this.cmdNext.Visible = showNext;
                this.cmdNext.Enabled = flag4;
                this.m_sNewPict = pictEdit.GetFileName;
                ProcessNewPicture();
            }
        }

        /// <summary>
        /// First fill of the grid happens on Load rather than in the constructor.
        /// </summary>
        private void DisplayStills_Load(object sender, EventArgs e)
        {
            this.SetupPictureFolder();
            // KeyPreview lets the form see key presses before the focused control, which
            // DisplayStills_KeyDown needs.
            KeyPreview = true;
        }

        /// <summary>
        /// Reloads the file list from the configured folder and redraws the current page, leaving
        /// m_iRequestedPage as it was. It resets the paging buttons to hidden before drawing and
        /// recomputes the page count and label afterwards.
        /// </summary>
        private void SetupPictureFolder()
        {
            m_FB = CaldeRex.Instance;
            KeyPreview = true;
            // The default listing uses the classic folder setting and is replaced when
            // m_bFSMFolder is set, so both branches share the same section and third argument.
            DirectoryInfo info = new DirectoryInfo(m_gbst.ReadSetting(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(127346), EmbeddedStrings.ReadPackedString(31103)));
            if (m_bFSMFolder)
                info = new DirectoryInfo(m_gbst.ReadSetting(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(55986), EmbeddedStrings.ReadPackedString(31103)));
             
            // The search pattern is read from the packed strings; only matching files take part in
            // paging.
            m_Files = info.GetFiles(EmbeddedStrings.ReadPackedString(2693));
            // Upper bound plus one equals the array length, including 0 for an empty folder.
            m_iRecPosition = m_Files.GetUpperBound(0) + 1;
            // Both paging buttons start hidden; DisplayImages turns Previous back on when page 0
            // has more than 12 files.
            this.cmdNext.Enabled = false;
            this.cmdNext.Visible = false;
            this.cmdPrevious.Enabled = false;
            this.cmdPrevious.Visible = false;
            this.cmdDeleteImage.Visible = true;
            this.cmdDeleteImage.Enabled = false;
            this.DisplayImages();
            // Rounds up: 30 files give 30 / 12 = 2 with remainder 6, so 3 pages; 24 files give
            // exactly 2.
            this.m_iPageCount = this.m_iRecPosition / 12;
            if (this.m_iRecPosition % 12 != 0)
            {
                this.m_iPageCount++;
            }
            // An empty folder still reports one page so the label logic has a case to use.
            if (this.m_iPageCount == 0)
            {
                this.m_iPageCount = 1;
            }
            // With one page the label shows the file count in both positions.
            if (this.m_iPageCount == 1)
            {
                this.lblPageNumbers.Text = EmbeddedStrings.ReadPackedString(167515) + this.m_iRecPosition + EmbeddedStrings.ReadPackedString(167520) + this.m_iRecPosition;
            }
            // With more pages the label states the first page's upper bound of 12 and the total,
            // matching page 0 rather than m_iRequestedPage.
            if (this.m_iPageCount > 1)
            {
                this.lblPageNumbers.Text = EmbeddedStrings.ReadPackedString(167515) + 12 + EmbeddedStrings.ReadPackedString(167535) + this.m_iRecPosition;
            }
        }
  
        /// <summary>
        /// Moves to the next higher page index. With 30 files from page 0: 30 &gt; 24, so page
        /// becomes 1 and the button stays; from page 1: 30 &gt; 36 fails, so page becomes 2 and the
        /// button hides, since no page follows.
        /// </summary>
        private void cmdPrevious_Click(object sender, EventArgs e)
        {
            // Any highlight belongs to a slot of the old page, so it is hidden first.
            this.PositionRectangle(-1);
            this.cmdNext.Enabled = true;
            this.cmdNext.Visible = true;
            // Tests whether another full or partial page lies beyond the new page, i.e. files past
            // index (page + 2) * 12.
            if (this.m_iRecPosition > (((this.m_iRequestedPage + 1) * 12) + 12))
            {
                this.m_iRequestedPage++;
            }
            else
            {
                this.m_iRequestedPage++;
                this.cmdPrevious.Enabled = false;
                this.cmdPrevious.Visible = false;
            }
            // Redraw uses the updated page before the label is built from it.
            this.DisplayImages();
            // On the last page the range ends at the file count: with 30 files on page 2 the label
            // reads from 25 to 30, out of 30.
            if (((this.m_iRequestedPage + 1) * 12) > this.m_iRecPosition)
            {
                this.lblPageNumbers.Text = ((12 * this.m_iRequestedPage) + 1) + EmbeddedStrings.ReadPackedString(2501) + this.m_iRecPosition + EmbeddedStrings.ReadPackedString(167535) + this.m_iRecPosition;
            }
            else
            {
                this.lblPageNumbers.Text = ((12 * this.m_iRequestedPage) + 1) + EmbeddedStrings.ReadPackedString(2501) + (12 * (this.m_iRequestedPage + 1)) + EmbeddedStrings.ReadPackedString(167535) + this.m_iRecPosition;
            }
            // The enlarged image belongs to the previous page, so it is dropped along with the
            // selection.
            ClearLargeImage();
        }

        /// <summary>
        /// Moves toward page 0. On page 0 it only hides itself and shows the other button when
        /// there are at least 12 files; otherwise it decrements the page and hides itself once page
        /// 0 is reached.
        /// </summary>
        private void cmdNext_Click(object sender, EventArgs e)
        {
            this.PositionRectangle(-1);
            if (this.m_iRequestedPage == 0)
            {
                this.cmdNext.Enabled = false;
                this.cmdNext.Visible = false;
                if (this.m_iRecPosition >= 12)
                {
                    this.cmdPrevious.Enabled = true;
                    this.cmdPrevious.Visible = true;
                }
            }
            else
            {
                this.m_iRequestedPage--;
                this.cmdPrevious.Enabled = true;
                this.cmdPrevious.Visible = true;
                // Page 0 has no lower page, so this button disappears there.
                if (this.m_iRequestedPage == 0)
                {
                    this.cmdNext.Enabled = false;
                    this.cmdNext.Visible = false;
                }
            }
            this.DisplayImages();
            // Same range label as cmdPrevious_Click: first number 12 * page + 1, last either the
            // file count or 12 * (page + 1).
            if (((this.m_iRequestedPage + 1) * 12) > this.m_iRecPosition)
            {
                this.lblPageNumbers.Text = ((12 * this.m_iRequestedPage) + 1) + EmbeddedStrings.ReadPackedString(2501) + this.m_iRecPosition + EmbeddedStrings.ReadPackedString(167535) + this.m_iRecPosition;
            }
            else
            {
                this.lblPageNumbers.Text = ((12 * this.m_iRequestedPage) + 1) + EmbeddedStrings.ReadPackedString(2501) + (12 * (this.m_iRequestedPage + 1)) + EmbeddedStrings.ReadPackedString(167535) + this.m_iRecPosition;
            }
            this.ClearLargeImage();
        }

        /// <summary>
        /// Frames thumbnail slot position with four bars: picTop above it, picBottom below,
        /// picRight against its left edge and picLeft against its right edge; a negative position
        /// hides all four.
        /// </summary>
        private void PositionRectangle(int position)
        {
            if (position >= 0)
            {
                // The slot index must exist in the strip for the current page, so callers pass a
                // value below the number of thumbnails shown.
                this.picBottom.Top = this.m_PictureSlider[position].Top + this.m_PictureSlider[position].Height;
                this.picBottom.Left = this.m_PictureSlider[position].Left;
                this.picTop.Top = this.m_PictureSlider[position].Top - this.picTop.Height;
                this.picTop.Left = this.m_PictureSlider[position].Left;
                // picRight sits to the left of the thumbnail and spans top bar, image and bottom
                // bar, so its height is their sum.
                this.picRight.Left = this.picTop.Left - this.picRight.Width;
                this.picRight.Top = this.m_PictureSlider[position].Top - this.picTop.Height;
                this.picRight.Height = this.m_PictureSlider[position].Height + this.picTop.Height + this.picBottom.Height;
                // picLeft sits to the right of the thumbnail and copies picRight's top and height.
                this.picLeft.Left = this.m_PictureSlider[position].Left + this.m_PictureSlider[position].Width;
                this.picLeft.Top = this.picRight.Top;
                this.picLeft.Height = this.picRight.Height;
                this.picBottom.Visible = true;
                this.picTop.Visible = true;
                this.picRight.Visible = true;
                this.picLeft.Visible = true;
            }
            else
            {
                this.picBottom.Visible = false;
                this.picTop.Visible = false;
                this.picRight.Visible = false;
                this.picLeft.Visible = false;
            }
        }
        /// <summary>
        /// Hides rather than closes, so FormClosing and its settings save do not run here; this is
        /// the handler wired to cmdDeleteAll.
        /// </summary>
        private void cmdClose_Click(object sender, EventArgs e)
        {
            base.Hide();
        }

        /// <summary>
        /// Clicking the enlarged picture dismisses it.
        /// </summary>
        private void picLargeImage_Click(object sender, EventArgs e)
        {
            ClearLargeImage();
        }

        /// <summary>
        /// Rebuilds the thumbnail strip for m_iRequestedPage. Slots fill three per row, left to
        /// right, with the row counter num2 advancing at every multiple of three; each thumbnail is
        /// 120 wide and as tall as its aspect ratio allows.
        /// </summary>
        public void DisplayImages()
        {
            int num;
            // Starts at -1 so the first slot, where column is 0, bumps it to row 0.
            int num2 = -1;
            // Old thumbnails are removed so slot indexes restart at 0 for the new page.
            this.m_PictureSlider.RemoveAll();
            string str = null;
            // Page 0 is handled apart because its Previous button handling and bounds differ from
            // later pages.
            if (this.m_iRequestedPage == 0)
            {
                // Twelve or fewer files fit on one page, so all of them are drawn and the method
                // returns without showing the paging buttons.
                if (this.m_iRecPosition <= 12)
                {
                    int num8 = 0;
                    while (num8 < this.m_iRecPosition)
                    {
                        PictureBox pictureBox = this.m_PictureSlider.AddPicture();
                        // Column from slot index: slot 7 is column 1 in row 2, placed at x = 10 +
                        // 135 = 145 and y = 10 + 270 = 280.
                        int num7 = num8 % 3;
                        if (num7 == 0)
                        {
                            num2++;
                        }
                        this.m_PictureSlider[num8].Left = 10 + (num7 * 135);
                        this.m_PictureSlider[num8].Top = 10 + (num2 * 135);
                        FileInfo info = this.m_Files[num8];
                        // Width is fixed before loading so the height calculation below can use
                        // it.
                        this.m_PictureSlider[num8].Width = 120;
                        try
                        {
                            str = info.FullName;
                            // The tooltip stores the full path; OnHandler1 and OnHandler2 read the
                            // path back from it.
                            this.toolTip1.SetToolTip(this.m_PictureSlider[num8], info.FullName);
                            using (FileStream stream = new FileStream(str, FileMode.Open, FileAccess.Read))
                            {
                                this.m_PictureSlider[num8].BackgroundImage = Image.FromStream(stream);
                                // Aspect ratio sets the height: an 800x600 image gives 0.75 and a
                                // height of 90 at width 120.
                                double num5 = ((double) this.m_PictureSlider[num8].BackgroundImage.Height) / ((double) this.m_PictureSlider[num8].BackgroundImage.Width);
                                // A file that cannot be opened or decoded, or an out-of-range
                                // height, is skipped by the empty catch and leaves the slot with
                                // its default size and no image.
                                this.m_PictureSlider[num8].Height = (int) Convert.ToInt16((double) (this.m_PictureSlider[num8].Width * num5));
                                stream.Close();
                            }
                        }
                        catch
                        {
                        }
                        this.m_PictureSlider[num8].BackgroundImageLayout = ImageLayout.Zoom;
                        num8++;
                    }
                    // The paging buttons keep whatever state the caller gave them.
                    return;
                }
                // More than 12 files: only the first 12 are drawn here.
                for (num = 0; num < 12; num++)
                {
                    PictureBox pictureBox2 = this.m_PictureSlider.AddPicture();
                    int num3 = num % 3;
                    if (num3 == 0)
                    {
                        num2++;
                    }
                    this.m_PictureSlider[num].Left = 10 + (num3 * 135);
                    this.m_PictureSlider[num].Top = 10 + (num2 * 135);
                    FileInfo info2 = this.m_Files[num];
                    this.m_PictureSlider[num].Width = 120;
                    try
                    {
                        str = info2.FullName;
                        this.toolTip1.SetToolTip(this.m_PictureSlider[num], info2.FullName);
                        using (FileStream stream2 = new FileStream(str, FileMode.Open, FileAccess.Read))
                        {
                            this.m_PictureSlider[num].BackgroundImage = Image.FromStream(stream2);
                            double num10 = ((double) this.m_PictureSlider[num].BackgroundImage.Height) / ((double) this.m_PictureSlider[num].BackgroundImage.Width);
                            this.m_PictureSlider[num].Height = (int) Convert.ToInt16((double) (this.m_PictureSlider[num].Width * num10));
                            stream2.Close();
                        }
                    }
                    catch
                    {
                    }
                    this.m_PictureSlider[num].BackgroundImageLayout = ImageLayout.Zoom;
                }
                // Page 0 with more files shows the button that moves to page 1.
                this.cmdPrevious.Enabled = true;
                this.cmdPrevious.Visible = true;
            }
            else
            {
                int num9 = 0;
                // Last page: only the remaining files are drawn, from m_Files[page * 12] up to the
                // last index. With 30 files on page 2 that is files 24 to 29 in slots 0 to 5.
                if (this.m_iRecPosition <= ((this.m_iRequestedPage * 12) + 12))
                {
                    // num walks m_Files while num9 counts slots on the page from 0.
                    num = this.m_iRequestedPage * 12;
                    num9 = 0;
                    while (num <= (this.m_iRecPosition - 1))
                    {
                        PictureBox pictureBox3 = this.m_PictureSlider.AddPicture();
                        int num13 = num9 % 3;
                        if (num13 == 0)
                        {
                            num2++;
                        }
                        this.m_PictureSlider[num9].Left = 10 + (num13 * 135);
                        this.m_PictureSlider[num9].Top = 10 + (num2 * 135);
                        FileInfo info3 = this.m_Files[num];
                        this.m_PictureSlider[num9].Width = 120;
                        try
                        {
                            str = info3.FullName;
                            this.toolTip1.SetToolTip(this.m_PictureSlider[num9], info3.FullName);
                            using (FileStream stream3 = new FileStream(str, FileMode.Open, FileAccess.Read))
                            {
                                this.m_PictureSlider[num9].BackgroundImage = Image.FromStream(stream3);
                                double num11 = ((double) this.m_PictureSlider[num9].BackgroundImage.Height) / ((double) this.m_PictureSlider[num9].BackgroundImage.Width);
                                this.m_PictureSlider[num9].Height = (int) Convert.ToInt16((double) (this.m_PictureSlider[num9].Width * num11));
                                stream3.Close();
                            }
                        }
                        catch
                        {
                        }
                        this.m_PictureSlider[num9].BackgroundImageLayout = ImageLayout.Zoom;
                        // Only Enabled is set on later pages; visibility stays as set by the
                        // paging handlers.
                        this.cmdPrevious.Enabled = true;
                        num++;
                        num9++;
                    }
                }
                else
                {
                    // A full page in the middle: exactly twelve files from page * 12 through page
                    // * 12 + 11.
                    num = this.m_iRequestedPage * 12;
                    num9 = 0;
                    while (num <= ((this.m_iRequestedPage * 12) + 11))
                    {
                        PictureBox pictureBox4 = this.m_PictureSlider.AddPicture();
                        int num16 = num9 % 3;
                        if (num16 == 0)
                        {
                            num2++;
                        }
                        this.m_PictureSlider[num9].Left = 10 + (num16 * 135);
                        this.m_PictureSlider[num9].Top = 10 + (num2 * 135);
                        FileInfo info4 = this.m_Files[num];
                        this.m_PictureSlider[num9].Width = 120;
                        try
                        {
                            str = info4.FullName;
                            this.toolTip1.SetToolTip(this.m_PictureSlider[num9], info4.FullName);
                            using (FileStream stream4 = new FileStream(str, FileMode.Open, FileAccess.Read))
                            {
                                this.m_PictureSlider[num9].BackgroundImage = Image.FromStream(stream4);
                                double num14 = ((double) this.m_PictureSlider[num9].BackgroundImage.Height) / ((double) this.m_PictureSlider[num9].BackgroundImage.Width);
                                this.m_PictureSlider[num9].Height = (int) Convert.ToInt16((double) (this.m_PictureSlider[num9].Width * num14));
                                stream4.Close();
                            }
                        }
                        catch
                        {
                        }
                        this.m_PictureSlider[num9].BackgroundImageLayout = ImageLayout.Zoom;
                        this.cmdPrevious.Enabled = true;
                        num++;
                        num9++;
                    }
                }
            }
        }

        /// <summary>
        /// Hides the enlarged view, turns off the delete button, restores the folder caption, hides
        /// the highlight and forgets the selected file.
        /// </summary>
        private void ClearLargeImage()
        {
            this.picLargeImage.Visible = false;
            this.cmdDeleteImage.Enabled = false;
            if (m_bFSMFolder)
                this.Text = (this.m_title + EmbeddedStrings.ReadPackedString(18625) + this.m_FB.PictureFolder);
            else
                this.Text = (this.m_title + EmbeddedStrings.ReadPackedString(18625) + this.m_FB.ClassicPictureFolder);
            this.PositionRectangle(-1);
            // Null here makes Process_Field a no-op until another thumbnail is selected.
            this.m_sLargeFile = null;
        }

        /// <summary>
        /// Loads the caption, button texts, tooltips and confirmation pieces for the current
        /// language from the settings store. It runs from the constructor and again after the
        /// Ctrl+Shift+Q export.
        /// </summary>
        private void SetupLanguage()
        {
            m_gbst.RecordMessage(m_id);
            string language = null;
            // Every read below uses a section named from a packed prefix followed by the current
            // language value.
            language = EmbeddedStrings.ReadPackedString(137) + this.m_FB.CurrentLanguage.ToString();
            this.m_title = m_gbst.ReadSetting(language, EmbeddedStrings.ReadPackedString(167546), EmbeddedStrings.ReadPackedString(64235));
            this.cmdDeleteImage.Text = m_gbst.ReadSetting(language, EmbeddedStrings.ReadPackedString(167589), EmbeddedStrings.ReadPackedString(167654));
            this.toolTip1.SetToolTip(this.cmdDeleteImage, m_gbst.ReadSetting(language, EmbeddedStrings.ReadPackedString(167665), EmbeddedStrings.ReadPackedString(167738)));
            // The literal "Delete &All" is passed as the third argument for both this text and its
            // tooltip.
            this.cmdDeleteAll.Text = m_gbst.ReadSetting(language, EmbeddedStrings.ReadPackedString(167765), "Delete &All");
            this.toolTip1.SetToolTip(this.picLargeImage, m_gbst.ReadSetting(language, EmbeddedStrings.ReadPackedString(167824), EmbeddedStrings.ReadPackedString(167889)));
            this.toolTip1.SetToolTip(this.cmdNext, m_gbst.ReadSetting(language, EmbeddedStrings.ReadPackedString(167920), EmbeddedStrings.ReadPackedString(167995)));
            this.toolTip1.SetToolTip(this.cmdPrevious, m_gbst.ReadSetting(language, EmbeddedStrings.ReadPackedString(168012), EmbeddedStrings.ReadPackedString(57419)));
            this.toolTip1.SetToolTip(this.cmdDeleteAll, m_gbst.ReadSetting(language, EmbeddedStrings.ReadPackedString(168079), "Delete &All"));
            // These four pieces are joined in order into the confirmation text in
            // picLargeImage_Click.
            m_d = m_gbst.ReadSetting(language, EmbeddedStrings.ReadPackedString(168146), EmbeddedStrings.ReadPackedString(64531));
            m_e = m_gbst.ReadSetting(language, EmbeddedStrings.ReadPackedString(168225), EmbeddedStrings.ReadPackedString(64725));
            m_f = m_gbst.ReadSetting(language, EmbeddedStrings.ReadPackedString(168316), EmbeddedStrings.ReadPackedString(64901));
            m_g = m_gbst.ReadSetting(language, EmbeddedStrings.ReadPackedString(168391), EmbeddedStrings.ReadPackedString(65053));
            m_gbst.RecordMessage(EmbeddedStrings.ReadPackedString(168468));
        }

        private void DisplayStills_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Settings read or recorded while the form was open are written out when it closes.
            m_gbst.SaveSettings();
        }

        /// <summary>
        /// Hidden command: Ctrl+Shift+Q exports data for this form and reloads its strings, but
        /// only when a Pref.XML.fmpro file exists in the user's documents under the product name
        /// folder.
        /// </summary>
        private void DisplayStills_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (File.Exists(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + @"\" + Application.ProductName + @"\Pref.XML.fmpro"))
                {
                    if (e.KeyCode == Keys.Q)
                    {
                        // Only the exact Ctrl+Shift combination matches; Q with any other
                        // modifiers falls through.
                        switch (e.Modifiers)
                        {
                            case (Keys.Shift | Keys.Control):
                                {
                                    DataExporter file = new DataExporter();
                                    file.Export((Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + @"\" + Application.ProductName), EmbeddedStrings.ReadPackedString(1758), m_FB.CurrentLanguage.ToString(), @"DisplayStills");
                                    e.Handled = true;
                                    // Reloads the localized strings after the export.
                                    SetupLanguage();
                                    break;
                                }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reports whether finCheck, a bare file name, is among the observation pictures and videos
        /// that the Notes.xml helpers put into one list.
        /// </summary>
        private bool isMediaFile(string finCheck)
        {
            // The same list is passed by ref to every call, so the result depends on the entries
            // the helpers leave in it.
            List<string> list = new List<string>();
            int num = m_XMLutil.GetObservationPictureList(this.m_FB.PictureFolder + @"\Notes.xml", ref list);
            int num2 = m_XMLutil.GetObservationVideoList(this.m_FB.PictureFolder + @"\Notes.xml", ref list);
            // The second pair of calls reads Notes.xml from the folder that m_bFSMFolder selects.
            if (m_bFSMFolder)
            {
                num = m_XMLutil.GetObservationPictureList(this.m_FB.PictureFolder + @"\Notes.xml", ref list);
                num2 = m_XMLutil.GetObservationVideoList(this.m_FB.PictureFolder + @"\Notes.xml", ref list);
            }
            else
            {
                num = m_XMLutil.GetObservationPictureList(this.m_FB.ClassicPictureFolder + @"\Notes.xml", ref list);
                num2 = m_XMLutil.GetObservationVideoList(this.m_FB.ClassicPictureFolder + @"\Notes.xml", ref list);
            }

            // Case-insensitive match on the whole name, so IMG_01.JPG matches img_01.jpg but not a
            // path containing it.
            int index = list.FindIndex(i => i.ToLower() == finCheck.ToLower());
            if (index >= 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// After an edit, finds m_sNewPict in a fresh listing of the folder, moves to the page that
        /// holds it, frames its slot and shows it enlarged. If the path is not found the view stays
        /// cleared.
        /// </summary>
        private void ProcessNewPicture()
        {
            // Clears first so a file that no longer exists leaves nothing enlarged.
            this.ClearLargeImage();
            // Uses the same setting and pattern as SetupPictureFolder, so indexes here match
            // m_Files after a reload.
            DirectoryInfo info = new DirectoryInfo(m_gbst.ReadSetting(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(127346), EmbeddedStrings.ReadPackedString(31103)));
            if (m_bFSMFolder)
                info = new DirectoryInfo(m_gbst.ReadSetting(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(55986), EmbeddedStrings.ReadPackedString(31103)));
            FileInfo[] files = info.GetFiles(EmbeddedStrings.ReadPackedString(2693));
            bool flag = false;
            int index;
            for (index = 0; index < files.Length; index++)
            {
                // Full path comparison is exact and case-sensitive, unlike isMediaFile.
                if (files[index].FullName == this.m_sNewPict)
                {
                    flag = true;
                    break;
                }
            }
            if (flag)
            {
                // Page and slot come from the index: index 26 gives page 26 / 12 = 2 and slot 26 %
                // 12 = 2.
                int num2 = index / 12;
                // A page-0 file is framed at its index directly; the page is not switched in that
                // case.
                if (num2 > 0)
                {
                    // The grid is rebuilt only when the file sits on another page than the one
                    // shown.
                    if (num2 != this.m_iRequestedPage)
                    {
                        this.m_iRequestedPage = num2;
                        // Redraws with the new page before the slot is framed.
                        this.SetupPictureFolder();
                        this.picLargeImage_Click(this.m_sNewPict);
                        // On the last page only this button is shown; on a middle page both are
                        // shown.
                        if (((this.m_iPageCount - 1) == num2))
                        {
                            this.cmdNext.Visible = true;
                            this.cmdNext.Enabled = true;
                        }
                        else
                        {
                            this.cmdNext.Visible = true;
                            this.cmdNext.Enabled = true;
                            this.cmdPrevious.Visible = true;
                            this.cmdPrevious.Enabled = true;
                        }
                    }
                    // Frames the slot and shows the image whether or not the page changed.
                    int num3 = index % 12;
                    this.PositionRectangle(num3);
                    this.picLargeImage_Click(this.m_sNewPict);
                }
                else
                {
                    // Index below 12 is itself the slot on page 0.
                    this.PositionRectangle(index);
                    this.picLargeImage_Click(this.m_sNewPict);
                }
            }
        }

        /// <summary>
        /// Shows the file at fName enlarged, sized by its aspect ratio at the box width; it is used
        /// after an edit, when no thumbnail event supplies the path.
        /// </summary>
        private void picLargeImage_Click(string fName)
        {
            try
            {
                // Any open or decode failure is ignored, and the view is still shown with its
                // previous background.
                using (FileStream stream = new FileStream(fName, FileMode.Open, FileAccess.Read))
                {
                    this.picLargeImage.BackgroundImage = Image.FromStream(stream);
                    double num = ((double) this.picLargeImage.BackgroundImage.Height) / ((double) this.picLargeImage.BackgroundImage.Width);
                    this.picLargeImage.Height = (int) Convert.ToInt16((double) (this.picLargeImage.Width * num));
                    stream.Close();
                }
            }
            catch
            {
            }
            this.picLargeImage.BackgroundImageLayout = ImageLayout.Zoom;
            this.picLargeImage.Visible = true;
            this.cmdDeleteImage.Enabled = true;
            this.cmdDeleteImage.Visible = true;
            // Records the selection so the delete button and editor paths act on this file.
            this.m_sLargeFile = fName;
            // The caption shows only the file name after the title, as OnHandler1 does.
            this.Text = this.m_title + "   " + Path.GetFileName(fName);
        }
    }
}
