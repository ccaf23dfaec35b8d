/*
 * Implements a grid editor for a fixed-size page of text. It lays out one flat button per
 * character cell and moves a single small TextBox over whichever cell has focus, to catch typed
 * characters and navigation keys. Each cell's Windows-1252 byte is kept in textLookUpArray.
 * SetArray copies it into gridTextArray after every build, load and save, and
 * myArraysAreEquivalent compares the two to detect unsaved edits before New, Save or a load. Two
 * radio-button pairs choose the row count and row width and rebuild the grid. Pages are saved with
 * one LF-terminated line per grid row and loaded by splitting on LF.
 */
using Support;
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Ralbevan
{
    /// <summary>
    /// ControlBox is false in InitializeComponent, so the window has no close box;
    /// buttonSaveFile_Click sets DialogResult and disposes the form.
    /// </summary>
    public class TextPage : System.Windows.Forms.Form
    {
        /// <summary>
        /// Total number of grid cells, lines times cells per line, recomputed in InitialiseTextGrid
        /// and used as the upper bound for cell indices; 13 × 36 = 468.
        /// </summary>
        private int mFormHight = 468;
        /// <summary>
        /// Cells per grid row: 36 or 32 in the 13-line layout and 45 or 39 in the 21-line layout,
        /// depending on radioButtonBold.
        /// </summary>
        private int mFormWidth = 36;
        /// <summary>
        /// Number of grid rows: 13 when radioButtonSmall is checked, otherwise 21.
        /// </summary>
        private int mTextLineCount = 13;
        #region Windows Form Designer generated code
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.TextBox textModifier;
        private System.Windows.Forms.Button buttonNew;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Button buttonSaveFile;
        #endregion

        /// <summary>
        /// True while TextPage_Load restores the radio buttons, so their CheckedChanged handlers
        /// still store the choice but do not rebuild the grid each time.
        /// </summary>
        private bool lockupdate;
        /// <summary>
        /// Holds the cell buttons, indexed from 0 row by row; its ButtonClicked event moves the
        /// edit box to the clicked cell.
        /// </summary>
        private ActionButtonArray textGridManager;
        /// <summary>
        /// Index of the focused cell: row is gridFocusID / mFormWidth and column is gridFocusID %
        /// mFormWidth.
        /// </summary>
        private int gridFocusID;
        /// <summary>
        /// Set in textModifier_PreviewKeyDown for navigation and erase keys so that a KeyPress
        /// following them, such as the one Backspace produces, is not stored as text; any other key
        /// clears it.
        /// </summary>
        private bool configKeyPressed = false;
        /// <summary>
        /// Current page content as byte[mTextLineCount, mFormWidth], one Windows-1252 byte per
        /// cell, with 3 used throughout the class as the empty-cell value.
        /// </summary>
        private System.Array textLookUpArray;
        /// <summary>
        /// Snapshot of textLookUpArray taken by SetArray after a build, load or save; it always has
        /// the same shape as the content array.
        /// </summary>
        private System.Array gridTextArray;

        /// <summary>
        /// Shared application state from CaldeRex.Instance: the font choices, the text page folder,
        /// the current language and exception logging.
        /// </summary>
        private CaldeRex mBase;

        /// <summary>
        /// Name or path from the last load or save; SaveTextPageFile offers it without its
        /// extension as the default name.
        /// </summary>
        private string inputFileName;
        private SettingsManager messageStringManager;

        /// <summary>
        /// Prompt and message texts filled by InitialiseLanguage; they stay null until the form's
        /// Load event has run.
        /// </summary>
        private string mCaption;
        private string textFileUnsaved;
        private string textConfirmOk;
        private string textConfirmCancel;
        private string textFileSaveError;
        private string textFontBold;
        private string textFontAll;
        private string textFontMessage;
        private string textFontCaption;

        private System.Windows.Forms.Panel panel1;
        /// <summary>
        /// radioButtonSmall selects the 13-line layout and radioButtonLarge the 21-line one; they
        /// share panel1, so checking one unchecks the other.
        /// </summary>
        private System.Windows.Forms.RadioButton radioButtonLarge;
        private System.Windows.Forms.RadioButton radioButtonSmall;
        private System.Windows.Forms.Panel panel2;
        /// <summary>
        /// radioButtonBold selects the wider row (36 or 45 cells) and radioButtonNormal the
        /// narrower one (32 or 39); they share panel2.
        /// </summary>
        private System.Windows.Forms.RadioButton radioButtonNormal;
        private System.Windows.Forms.RadioButton radioButtonBold;

        public TextPage()
        {
            // The grid manager gets this form here, but no cell buttons exist until
            // InitialiseTextGrid runs during Load.
            InitializeComponent();
            textGridManager = new ActionButtonArray(this);
            // Cell clicks go to OnMyHandler3, which moves the edit box onto the clicked cell.
            MyHandler3 Textdelegate = new MyHandler3(OnMyHandler3);
            textGridManager.ButtonClicked += Textdelegate;
            gridFocusID = 0;
            mBase = CaldeRex.Instance;
            messageStringManager = new SettingsManager();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer container is released only on an explicit Dispose, not from the
            // finalizer path.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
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
            this.components = new System.ComponentModel.Container();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.textModifier = new System.Windows.Forms.TextBox();
            this.buttonNew = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.buttonSaveFile = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.radioButtonLarge = new System.Windows.Forms.RadioButton();
            this.radioButtonSmall = new System.Windows.Forms.RadioButton();
            this.panel2 = new System.Windows.Forms.Panel();
            this.radioButtonNormal = new System.Windows.Forms.RadioButton();
            this.radioButtonBold = new System.Windows.Forms.RadioButton();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.buttonOk.Location = new System.Drawing.Point(354, 479);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(97, 40);
            this.buttonOk.TabIndex = 2;
            this.buttonOk.Text = "&Ok";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.buttonCancel.Location = new System.Drawing.Point(235, 479);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(97, 40);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "&Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonLoad_Click);
            // 
            // textModifier
            // 
            this.textModifier.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textModifier.Location = new System.Drawing.Point(663, 522);
            this.textModifier.Margin = new System.Windows.Forms.Padding(0);
            this.textModifier.Name = "textModifier";
            this.textModifier.Size = new System.Drawing.Size(21, 20);
            this.textModifier.TabIndex = 0;
            this.textModifier.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textModifier_KeyPress);
            this.textModifier.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.textModifier_PreviewKeyDown);
            // 
            // buttonNew
            // 
            this.buttonNew.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.buttonNew.Location = new System.Drawing.Point(473, 479);
            this.buttonNew.Name = "buttonNew";
            this.buttonNew.Size = new System.Drawing.Size(95, 40);
            this.buttonNew.TabIndex = 3;
            this.buttonNew.Text = "&New";
            this.buttonNew.UseVisualStyleBackColor = true;
            this.buttonNew.Click += new System.EventHandler(this.buttonNew_Click);
            // 
            // buttonSaveFile
            // 
            this.buttonSaveFile.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.buttonSaveFile.Location = new System.Drawing.Point(589, 479);
            this.buttonSaveFile.Name = "buttonSaveFile";
            this.buttonSaveFile.Size = new System.Drawing.Size(95, 40);
            this.buttonSaveFile.TabIndex = 5;
            this.buttonSaveFile.Text = "S&ave";
            this.buttonSaveFile.UseVisualStyleBackColor = true;
            this.buttonSaveFile.Click += new System.EventHandler(this.buttonSaveFile_Click);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.panel1.Controls.Add(this.radioButtonLarge);
            this.panel1.Controls.Add(this.radioButtonSmall);
            this.panel1.Location = new System.Drawing.Point(12, 479);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(96, 56);
            this.panel1.TabIndex = 6;
            // 
            // radioButtonLarge
            // 
            this.radioButtonLarge.AutoSize = true;
            this.radioButtonLarge.Location = new System.Drawing.Point(12, 26);
            this.radioButtonLarge.Name = "radioButtonLarge";
            this.radioButtonLarge.Size = new System.Drawing.Size(74, 17);
            this.radioButtonLarge.TabIndex = 1;
            this.radioButtonLarge.TabStop = true;
            this.radioButtonLarge.Text = "VGA Font";
            this.radioButtonLarge.UseVisualStyleBackColor = true;
            // 
            // radioButtonSmall
            // 
            this.radioButtonSmall.AutoSize = true;
            this.radioButtonSmall.Location = new System.Drawing.Point(12, 3);
            this.radioButtonSmall.Name = "radioButtonSmall";
            this.radioButtonSmall.Size = new System.Drawing.Size(76, 17);
            this.radioButtonSmall.TabIndex = 0;
            this.radioButtonSmall.TabStop = true;
            this.radioButtonSmall.Text = "XGA Font";
            this.radioButtonSmall.UseVisualStyleBackColor = true;
            this.radioButtonSmall.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged);
            // 
            // panel2
            // 
            this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.panel2.Controls.Add(this.radioButtonNormal);
            this.panel2.Controls.Add(this.radioButtonBold);
            this.panel2.Location = new System.Drawing.Point(114, 479);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(96, 56);
            this.panel2.TabIndex = 107;
            // 
            // radioButtonNormal
            // 
            this.radioButtonNormal.AutoSize = true;
            this.radioButtonNormal.Location = new System.Drawing.Point(12, 26);
            this.radioButtonNormal.Name = "radioButtonNormal";
            this.radioButtonNormal.Size = new System.Drawing.Size(39, 17);
            this.radioButtonNormal.TabIndex = 1;
            this.radioButtonNormal.TabStop = true;
            this.radioButtonNormal.Text = "&All";
            this.radioButtonNormal.UseVisualStyleBackColor = true;
            // 
            // radioButtonBold
            // 
            this.radioButtonBold.AutoSize = true;
            this.radioButtonBold.Location = new System.Drawing.Point(12, 3);
            this.radioButtonBold.Name = "radioButtonBold";
            this.radioButtonBold.Size = new System.Drawing.Size(58, 17);
            this.radioButtonBold.TabIndex = 0;
            this.radioButtonBold.TabStop = true;
            this.radioButtonBold.Text = "&Bold";
            this.radioButtonBold.UseVisualStyleBackColor = true;
            this.radioButtonBold.CheckedChanged += new System.EventHandler(this.radioButtonBold_CheckedChanged);
            // 
            // TextPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(709, 547);
            this.ControlBox = false;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.buttonSaveFile);
            this.Controls.Add(this.buttonNew);
            this.Controls.Add(this.textModifier);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "TextPage";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Text Page";
            this.Load += new System.EventHandler(this.TextPage_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TextPage_KeyDown);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        private void TextPage_Load(object sender, System.EventArgs e)
        {
            lockupdate = true;
            // A true TextPageFontLarge checks radioButtonSmall, and a true TextPageFontModeNormal
            // checks radioButtonBold, which is the same mapping the CheckedChanged handlers write
            // back.
            if (mBase.TextPageFontLarge)
            {
                radioButtonSmall.Checked = mBase.TextPageFontLarge;
            }
            else
            {
                radioButtonLarge.Checked = !mBase.TextPageFontLarge;
            }
            if (mBase.TextPageFontModeNormal)
            {
                radioButtonBold.Checked = mBase.TextPageFontModeNormal;
            }
            else
            {
                radioButtonNormal.Checked = !mBase.TextPageFontModeNormal;
            }
            lockupdate = false;
            // The grid is built once, after both choices are set, so it starts at the saved size;
            // InitialiseLanguage then fills the prompt texts the buttons rely on.
            InitialiseTextGrid();
            InitialiseLanguage();
            // KeyPreview lets TextPage_KeyDown see keystrokes even while the edit box has focus.
            KeyPreview = true;

        }
        /// <summary>
        /// Rebuilds the whole grid for the current radio-button choices. All cell buttons are
        /// removed and mFormHight new ones are laid out row by row, 15 pixels apart across and 22
        /// down, from (10,10). The content is then reset to empty, a fresh snapshot is taken and
        /// focus goes to cell 0, so any text on the page is discarded. The form is hidden while the
        /// buttons are added.
        /// </summary>
        public void InitialiseTextGrid()
        {
            this.Visible = false;
            this.SuspendLayout();
            int row = -1, col = -1;
            int textBoxWidth = 15, textBoxHeight = 22;
            int xSeperator = 15, ySeperator = 22;
            Point ulCorner = new Point(10, 10);
            // Example: XGA with bold gives 13 rows of 36 cells, 468 in all; VGA without bold gives
            // 21 × 39 = 819.
            if (radioButtonSmall.Checked)
            {
                mTextLineCount = 13;
                if (radioButtonBold.Checked)
                {
                    mFormWidth = 36;
                }
                else
                {
                    mFormWidth = 32;
                }
            }
            else
            {
                mTextLineCount = 21;
                if (radioButtonBold.Checked)
                {
                    mFormWidth = 45;
                }
                else
                {
                    mFormWidth = 39;
                }
            }
            mFormHight = mTextLineCount * mFormWidth;
            textGridManager.RemoveAll();
            for (int i = 0; i < mFormHight; i++)
            {
                Button o = textGridManager.AddNewButton();
                // Row starts at -1 and goes up each time the column wraps to 0, so the first cell
                // is row 0. With width 36, cell 37 is at row 1, column 1, placed at (25, 32).
                col = i % mFormWidth;
                if (col == 0) ++row;
                textGridManager[i].Left = ulCorner.X + col * xSeperator; textGridManager[i].Top = ulCorner.Y + row * ySeperator;
                textGridManager[i].Width = textBoxWidth; textGridManager[i].Height = textBoxHeight;
                textGridManager[i].Text = null;
                textGridManager[i].FlatStyle = FlatStyle.Flat;
                textGridManager[i].FlatAppearance.BorderSize = 0;
                textGridManager[i].BackColor = Color.White;
                textGridManager[i].Margin = new Padding(0);
                // Cell buttons are kept out of the tab order.
                textGridManager[i].TabStop = false;
            }
            // The content array is re-created at the new dimensions before the snapshot is
            // allocated and copied, so the two keep the same shape.
            FillTextLookUpArray();
            gridTextArray = new byte[mTextLineCount, mFormWidth];
            SetArray();
            gridFocusID = 0;
            SetTextModifierToGrid();
            Visible = true;
            this.ResumeLayout();
            this.PerformLayout();
        }
        /// <summary>
        /// Copies textLookUpArray into gridTextArray cell by cell. Both must already have the shape
        /// [mTextLineCount, mFormWidth], or GetValue or SetValue throws.
        /// </summary>
        void SetArray()
        {
            for (int row = 0; row < mTextLineCount; row++)
            {
                for (int y = 0; y < mFormWidth; y++)
                {
                    byte i = (byte)textLookUpArray.GetValue(row, y);
                    gridTextArray.SetValue(i, row, y);
                }
            }
        }
        /// <summary>
        /// Returns true when every cell equals the last snapshot, meaning nothing has been typed,
        /// erased or loaded since the last build, load or save.
        /// </summary>
        bool myArraysAreEquivalent()
        {
            for (int row = 0; row < mTextLineCount; row++)
            {
                for (int y = 0; y < mFormWidth; y++)
                {
                    byte a = (byte)textLookUpArray.GetValue(row, y);
                    byte b = (byte)gridTextArray.GetValue(row, y);
                    if (a != b)
                        return false;
                }//for
            }//for
            return true;
        }
        /// <summary>
        /// Allocates a new content array at the current dimensions and fills every cell with 3, the
        /// empty-cell value.
        /// </summary>
        private void FillTextLookUpArray()
        {
            textLookUpArray = new byte[mTextLineCount, mFormWidth];
            byte Null = 3;
            for (int row = 0; row < mTextLineCount; row++)
            {
                for (int y = 0; y < mFormWidth; y++)
                {
                    textLookUpArray.SetValue(Null, row, y);
                }//for
            }//for
        }//
        #region Text Button Event Handler
        /// <summary>
        /// Look for a pressed "text button".
        /// </summary>
        public void OnMyHandler3(object sender, ButtonEventArgs e)
        {
            // The event id is treated as one-based, so subtracting 1 gives the zero-based index
            // into textGridManager.
            gridFocusID = Convert.ToInt16(e.m_id) - 1;
            SetTextModifierToGrid();
        }
        /// <summary>
        /// Move the textbox modifer to the grid position user has just clicked on.
        /// </summary>
        private void SetTextModifierToGrid()
        {
            // Places the single edit box exactly over the focused cell and loads that cell's text
            // into it, so typing appears to happen in the cell. gridFocusID must lie between 0 and
            // mFormHight - 1.
            textModifier.Size = textGridManager[gridFocusID].Size;
            textModifier.Location = textGridManager[gridFocusID].Location;
            textModifier.Clear();
            textModifier.Text = textGridManager[gridFocusID].Text;
            textModifier.Focus();
        }
        #endregion
        #region Key Recognition

        /// <summary>
        /// Each typed character overwrites the focused cell. Its text is shown, the cell turns
        /// light gray to mark it filled and its byte is stored. Focus then moves one cell on,
        /// running into the next row because cells are numbered row by row. On the last cell focus
        /// stays where it is and the key is not marked handled.
        /// </summary>
        private void textModifier_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!configKeyPressed)
            {
                char c = e.KeyChar;
                textGridManager[gridFocusID].Text = Convert.ToString(c);
                textGridManager[gridFocusID].BackColor = Color.LightGray;
                string s = c.ToString();
                StoreTextToArray(ConvertStringCharToByte(s)); // e.g. for "A" this returns 65
                // With width 36, typing in cell 35 moves focus to cell 36, the first cell of row
                // 1.
                if (gridFocusID < mFormHight - 1) // Move the Focus along one
                {
                    gridFocusID++;
                    SetTextModifierToGrid();
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// Convert a string into it's associated hex ASCII character.
        /// </summary>
        private static byte ConvertStringCharToByte(string str)
        {
            string inString = str;
            Encoding coutputEncoding = Encoding.GetEncoding("Windows-1252"); // cos I want char "â" , char 226, ASCII E2
            Encoding inputEnc = Encoding.Unicode;
            //get unicode bytes
            byte[] unicodeBytes = inputEnc.GetBytes(inString);
            // Converts the string's UTF-16 bytes to Windows-1252 and returns the first byte. For
            // the single-character strings passed in, that byte is the character's code in that
            // code page; a character the code page lacks becomes the encoder's fallback character.
            byte[] result = System.Text.Encoding.Convert(inputEnc, coutputEncoding,
            unicodeBytes);
            return result[0];
        }
        #region KeyDown Event
        /// <summary>
        /// Allowing the user to move around using the arrow keys.
        /// </summary>
        private void textModifier_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Up and Down move by one row width, and only when a row exists above or below. Left
            // and Right move one cell and cross row ends. Backspace steps back one cell and
            // empties it, and Delete empties the focused cell without moving. Example with width
            // 36 and 468 cells: Up from 40 goes to 4, Up from 20 does nothing, and Down works only
            // from cells below 432.
            System.Windows.Forms.Keys key = e.KeyCode;
            // Set before the key test and cleared in the final else, so the flag is true only for
            // the keys this method handles.
            configKeyPressed = true;
            if (key == System.Windows.Forms.Keys.Up)
            {
                if (gridFocusID > mFormWidth - 1)
                {
                    gridFocusID = gridFocusID - mFormWidth;
                    SetTextModifierToGrid();
                }
            }
            else if (key == System.Windows.Forms.Keys.Down)
            {
                if (gridFocusID < mFormHight - mFormWidth)
                {
                    gridFocusID = gridFocusID + mFormWidth;
                    SetTextModifierToGrid();
                }
            }
            else if (key == System.Windows.Forms.Keys.Left)
            {
                if (gridFocusID > 0)
                {
                    gridFocusID--;
                    SetTextModifierToGrid();
                }
            }
            else if (key == System.Windows.Forms.Keys.Right)
            {
                if (gridFocusID < mFormHight - 1)
                {
                    gridFocusID++;
                    SetTextModifierToGrid();
                }
            }
            else if (key == System.Windows.Forms.Keys.Back)
            {
                if (gridFocusID > 0)
                {
                    gridFocusID--;
                    // The decrement happens first, so the cell cleared is the one to the left of
                    // the cell that had focus; storing 3 marks it empty in the content array.
                    StoreTextToArray(3);
                    textGridManager[gridFocusID].Text = string.Empty;
                    textGridManager[gridFocusID].BackColor = Color.White;
                    textGridManager[gridFocusID].Refresh(); // allow the new text to be updated before executing the UpdateEvent
                    SetTextModifierToGrid();
                }
            }
            else if (key == System.Windows.Forms.Keys.Delete)
            {
                // Delete clears the cell in both the content array and the display but leaves
                // focus where it is.
                StoreTextToArray(3);
                textGridManager[gridFocusID].Text = string.Empty;
                textGridManager[gridFocusID].BackColor = Color.White;
                textGridManager[gridFocusID].Refresh();
                SetTextModifierToGrid();
            }
            else
            {
                configKeyPressed = false;
            }
        }
        #endregion
        /// <summary>
        /// Writes one byte into textLookUpArray at the focused cell; with width 36, id 75 is row 2,
        /// column 3.
        /// </summary>
        private void StoreTextToArray(byte o)
        {
            int row = gridFocusID / mFormWidth;
            int col = gridFocusID % mFormWidth;
            textLookUpArray.SetValue(o, row, col);
        }
        #endregion
        #region Loads and Saves
        /// <summary>
        /// OK only runs the save; the form stays open afterwards.
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            bool b = SaveTextPageFile();
        }
        /// <summary>
        /// Asks for a file name until it is one of the fixed language page names, then writes the
        /// page. Returns false if the dialog is cancelled or the write fails; callers use that to
        /// abort their own action.
        /// </summary>
        private bool SaveTextPageFile()
        {
            // Shows a save dialog again and again until the chosen file name, lowercased, matches
            // one of the fixed language page names, or until the dialog is cancelled. The page is
            // then written one grid row per line: each row is trimmed after its last filled cell
            // and ends with byte 10 (LF), and a row with no filled cells becomes just an LF. Gaps
            // inside a row are written as 3. A successful write refreshes the snapshot.
            System.IO.FileStream output;
            System.IO.BinaryWriter writeBinary; // cos write comes later
            byte newLineChar = 10;
            SaveFileDialog saveTextFileDialog = new SaveFileDialog();
            saveTextFileDialog.InitialDirectory = mBase.TextpageFileFolder;
            saveTextFileDialog.InitialDirectory = mBase.TextpageFileFolder;
            // The filter label is read from the current language's settings section, with "Text
            // Page" used when it is missing.
            string saveTextPageFilter = messageStringManager.ReadSetting(ConstantsBase.TextFileFallThrough + mBase.CurrentLanguage.ToString(), ConstantsBase.BaseSaveTextPageFileFilterMessage, "Text Page");
            saveTextFileDialog.Filter = saveTextPageFilter + CommonUIBusinessLogic.TextFileFilter; 
            // FilterIndex is one-based, so 2 selects the second entry of the combined filter
            // string.
            saveTextFileDialog.FilterIndex = 2;
            saveTextFileDialog.RestoreDirectory = true; // good WinApp practise
            saveTextFileDialog.AddExtension = true; // repult *.txt file extensions
            // Only a null name gets the default; New sets an empty string, so after New the dialog
            // opens with an empty name.
            if (inputFileName == null) inputFileName = ConstantsBase.LanguageEmptyTextPageFile; // sets default
            bool fileisok = false;
            while (!fileisok)
            {
                saveTextFileDialog.FileName = Path.GetFileNameWithoutExtension(inputFileName);
                if (saveTextFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // Only the file name part is compared, so any folder is accepted.
                    string s = Path.GetFileName(saveTextFileDialog.FileName);
                    s = s.ToLower();
                    if ((s == ConstantsBase.LangaugeEnglish1TextPage) ||
                        (s == ConstantsBase.LangaugeEnglish2TextPage) ||
                        (s == ConstantsBase.LangaugeEnglish3TextPage) ||
                        (s == ConstantsBase.LangaugeSwedishTextPage) ||
                        (s == ConstantsBase.LangaugeGermanTextPage) ||
                        (s == ConstantsBase.LangaugeFrenchTextPage) ||
                        (s == ConstantsBase.LangaugeDutchTextPage) ||
                        (s == ConstantsBase.LangaugeNorwegianTextPage) ||
                        (s == ConstantsBase.LangaugeSpanishTextPage) ||
                        (s == ConstantsBase.LangaugeDanishTextPage) ||
                        (s == ConstantsBase.LangaugeItalianTextPage) ||
                        (s == ConstantsBase.LangaugePortugueseTextPage) ||
                        (s == ConstantsBase.LangaugeFinishTextPage) ||
                        (s == ConstantsBase.LangaugePolishTextPage) ||
                        (s == ConstantsBase.LangaugeEstonianTextPage) ||
                        (s == ConstantsBase.LangaugeLithuanianTextPage) ||
                        (s == ConstantsBase.LangaugeCzechTextPage) ||
                        (s == ConstantsBase.LangaugeSlovanianTextPage) ||
                        (s == ConstantsBase.LangaugeTurkishTextPage) ||
                        (s == ConstantsBase.LangaugeHungarianTextPage))
                    {
                        fileisok = true;
                        inputFileName = saveTextFileDialog.FileName;
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show(textFileSaveError);
                        // The rejected name is replaced by the default before the dialog opens
                        // again.
                        inputFileName = ConstantsBase.LanguageEmptyTextPageFile;
                    }
                    if (fileisok) // this is wrapped in an extra bool to cover the "This is not a valid filename" if-else
                    {
                        try
                        {
                            // FileMode.Create replaces any existing file of that name.
                            output = new System.IO.FileStream(inputFileName, System.IO.FileMode.Create);
                            writeBinary = new System.IO.BinaryWriter(output); // this turns a stream in to something a binary data something can write to
                            for (int i = 0; i < mTextLineCount; i++)
                            {
                                // cycle down the row
                                // write char to file no matter what, and write char with value == null (i.e. 3) if it's value is null or if it is at the end of a series of nulls
                                bool existsValidChars = false;
                                // With -1 and no filled cell found, the row is written as a bare
                                // LF.
                                int endOfValidChars = -1; //-1 signifies impossible state ~ empyty line
                                // cycle accross the columns
                                Array curLineArray = new byte[mFormWidth];
                                // Scans the row from right to left; cells are skipped until the
                                // first non-empty one, and from there every cell to its left is
                                // copied, including any 3s.
                                for (int j = mFormWidth - 1; j >= 0; j--)
                                {
                                    // unless it doesn't need to be, e.g. 2 ok's then OK,,,,,,,,, - then the final 5 char spaces need not be saved - they can be removed if saved
                                    if (!existsValidChars)
                                    {
                                        object o = textLookUpArray.GetValue(i, j);
                                        if ((byte)o != 3)
                                        { // if it's not null 
                                            curLineArray.SetValue(o, j);
                                            existsValidChars = true;
                                            // endOfValidChars is the count of bytes to write, one
                                            // past the last filled column. Example: a row holding
                                            // "OK" and then 34 empty cells gives 2, and the line
                                            // is written as 'O', 'K', 10.
                                            endOfValidChars = j + 1; // +1 cos it needs to be saved
                                        }
                                    }
                                    else
                                    {
                                        object o = textLookUpArray.GetValue(i, j);
                                        curLineArray.SetValue(o, j);
                                    }
                                }//for
                                // output line
                                if (existsValidChars)
                                {
                                    // output characters up to and including endOfValidChars
                                    for (int j = 0; j < endOfValidChars; j++)
                                    {
                                        object o = curLineArray.GetValue(j);
                                        writeBinary.Write((byte)o);
                                    }//for
                                    writeBinary.Write(newLineChar);
                                }
                                else
                                {
                                    writeBinary.Write(newLineChar);
                                }
                                /*
                                "Remember to append a newline on the end of your text file, otherwise it will not be accepted by the Text File handling f(n)"                                							
                                */
                            }//for
                            // now write out the file;
                            writeBinary.Close();
                            // Refreshing the snapshot makes the page count as unchanged, so the
                            // next New or Save button press does not prompt.
                            SetArray(); // update arrays as a means of telling whenever the current grid page has changed
                        }//try
                        catch (Exception ex)
                        {
                            // A write error is shown and logged, and the method returns false.
                            DialogResult dr = MessageBox.Show(ex.ToString());
                            mBase.AppendToExceptionFile(ex);
                            return false;
                        }
                    }
                }
                else // if DialogResult.Cancel
                {
                    // Cancelling the dialog at any point ends the save with false, and callers
                    // then abort their own action.
                    fileisok = true;
                    return false;
                }
            }//while
            return true;
        }
        /// <summary>
        /// If the page differs from the snapshot, the user is asked whether to save. OK runs the
        /// save, and a cancelled or failed save stops New; any other answer discards the changes.
        /// Every cell is then blanked, the content is reset to empty, focus returns to cell 0 and a
        /// new snapshot makes the blank page count as unchanged. The grid dimensions stay the same.
        /// </summary>
        private void buttonNew_Click(object sender, EventArgs e)
        {
            // first see if any changes have been made with an abort facility
            if (!myArraysAreEquivalent())
            {
                PromptDialogs mbox = new PromptDialogs();
                if (mbox.ShowConfirmDialog(mCaption, textFileUnsaved,
                    textConfirmOk,
                    textConfirmCancel, 0)
                    == DialogResult.OK)
                {
                    if (!SaveTextPageFile()) return;
                }
            }
            ResetTextGridDisplay();
            FillTextLookUpArray();
            // being a clean and tidy program, we reset the two arrays back to empty!
            gridFocusID = 0;
            SetTextModifierToGrid();
            inputFileName = string.Empty; // very important - used by SaveTextPageFile();
            gridTextArray = new byte[mTextLineCount, mFormWidth];
            SetArray();
        }
        /// <summary>
        /// Blanks the text and colour of every cell button but leaves textLookUpArray alone;
        /// callers reset the content themselves.
        /// </summary>
        private void ResetTextGridDisplay() // open and save fns may use this too - not neccessarily the new fn!
        {
            for (int i = 0; i < mFormHight; i++)
            {
                textGridManager[i].BackColor = Color.White;
                textGridManager[i].Text = string.Empty;
            }//for
        }
        /// <summary>
        /// Offers to save unsaved changes and stops if that save is cancelled or fails. Otherwise
        /// it sets the dialog result and disposes the form, whether or not anything was saved.
        /// </summary>
        private void buttonSaveFile_Click(object sender, EventArgs e)
        {
            // first see if any changes have been made with an abort facility
            if (!myArraysAreEquivalent())
            {
                PromptDialogs mbox = new PromptDialogs();
                if (mbox.ShowConfirmDialog(mCaption, textFileUnsaved,
                    textConfirmOk,
             textConfirmCancel, 0)
                    == DialogResult.OK)
                {
                    if (!SaveTextPageFile()) return;
                }
            }
            // The dialog result ends a dialog so that Mono gives the owner its input back.
            DialogResult = DialogResult.OK;
            Dispose();
        }

        /// <summary>
        /// Disposes the form only when the user chose to save and the save succeeded; an unchanged
        /// page or a declined prompt leaves the form open.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            if (!myArraysAreEquivalent())
            {
                PromptDialogs mbox = new PromptDialogs();
                if (mbox.ShowConfirmDialog(mCaption, textFileUnsaved,
                    textConfirmOk,
                    textConfirmCancel, 0)
                    == DialogResult.OK)
                {
                    if (!SaveTextPageFile()) return;
                    Dispose();
                }
            }
        }

        /// <summary>
        /// Runs from the Cancel button's Click, as wired in InitializeComponent. It first offers to
        /// save unsaved changes, and the load goes ahead whatever that save returns. After a file
        /// is chosen, the font choices are adjusted to its size, the grid is blanked, the folder is
        /// stored in settings and each LF-terminated line is copied into the next grid row. At most
        /// mTextLineCount lines are read, and bytes after the last LF are not shown. Cancelling the
        /// open dialog leaves the page as it was.
        /// </summary>
        private void buttonLoad_Click(object sender, System.EventArgs e)
        {
            if (!myArraysAreEquivalent())
            {
                PromptDialogs mbox = new PromptDialogs();
                if (mbox.ShowConfirmDialog(mCaption,
                    textFileUnsaved, textConfirmOk,
                    textConfirmCancel, 0)
                    == DialogResult.OK)
                {
                    bool bResult = SaveTextPageFile();
                }
            }//
            System.Windows.Forms.DialogResult returnDialog;
            byte newLineChar = 10;
            OpenFileDialog loadTextFileDialog = new OpenFileDialog();
            loadTextFileDialog.InitialDirectory = mBase.TextpageFileFolder;
            string loadTextPageFilter = messageStringManager.ReadSetting(ConstantsBase.TextFileFallThrough + mBase.CurrentLanguage.ToString(), ConstantsBase.BaseLoadTextPageFilter, "Text Page");
            loadTextFileDialog.Filter = loadTextPageFilter + CommonUIBusinessLogic.TextFileFilter;
            loadTextFileDialog.FilterIndex = 2;
            loadTextFileDialog.RestoreDirectory = true; // good WinApp practise
            returnDialog = loadTextFileDialog.ShowDialog();

            if (returnDialog == DialogResult.OK)
            {
                ResetTextGridDisplay();
                // This can change the radio buttons, and their handlers rebuild the grid at new
                // dimensions. FillTextLookUpArray then resets the content at whatever size
                // results.
                SetTextGridManagerTextSize(loadTextFileDialog.FileName);
                FillTextLookUpArray();
                // The chosen folder becomes the starting folder for later load and save dialogs.
                mBase.TextpageFileFolder = Path.GetDirectoryName(loadTextFileDialog.FileName);
                messageStringManager.SaveSettings();
                byte[] file = FileToArray(loadTextFileDialog.FileName);
                inputFileName = Path.GetFileName(loadTextFileDialog.FileName);
                // cycle through entire text array
                Array fileAsArray = file;
                // Example: bytes 'H','i',10,10,'X',10 give "Hi" in row 0, nothing in row 1 (its
                // start equals its end) and "X" in row 2. A file without any LF shows nothing.
                int indexOfLastNewline = Array.IndexOf(fileAsArray, newLineChar); // converts to base 0
                DisplayText(file, 0, 0, indexOfLastNewline);
                for (int i = 1; i < mTextLineCount; i++)
                {
                    int indexOfNextNewline = Array.IndexOf(fileAsArray, newLineChar, indexOfLastNewline + 1);
                    if (indexOfNextNewline < 0) break;
                    DisplayText(file, i, indexOfLastNewline + 1, indexOfNextNewline);
                    indexOfLastNewline = indexOfNextNewline;
                    /*
                        Remember to append a newline on the end of your text file, otherwise it will not be accepted by the Text File handling
                    */
                }//for

                gridFocusID = 0;
                SetTextModifierToGrid();
                // The snapshot is taken after loading, so the loaded page counts as unchanged
                // until it is edited.
                gridTextArray = new byte[mTextLineCount, mFormWidth];
                SetArray(); // this method is used to store the current state of the TextPage grid, when the page is NOT bein editted
            }
        }
        /// <summary>
        /// Reads the file as Windows-1252 text lines and reports how many there are and the length
        /// of the longest. ReadAllLines treats CR, LF and CRLF as breaks, and a final terminator
        /// adds no extra line. A read error is swallowed, leaving numChars at 0 and numTextLines as
        /// passed in.
        /// </summary>
        private void GetFileTextPageDimensions(string fileName, ref int numTextLines, ref int numChars)
        {
            try
            {
                numChars = 0;
                string[] lines = File.ReadAllLines(fileName, Encoding.GetEncoding(1252));
                numTextLines = lines.Length;
                for (int i = 0; i < lines.Length; i++)
                {
                    numChars = (lines[i].Length <= numChars) ? numChars : lines[i].Length;
                }
            }
            catch
            { }
        }
        /// <summary>
        /// Fits the layout to the file. More than 13 lines calls for the 21-line VGA layout,
        /// otherwise the 13-line XGA layout. If the size choice has to change, only that is done on
        /// this load. If it already fits, a line longer than the narrow width (39 or 32) forces
        /// bold; otherwise the user is asked, and a Cancel result selects bold while any other
        /// result selects the normal choice. Each Checked change runs the CheckedChanged handlers,
        /// which rebuild the grid.
        /// </summary>
        private void SetTextGridManagerTextSize(string fileName)
        {
            PromptDialogs pixelCount = new PromptDialogs();
            int numTextLines = 0;
            int numChars = 0;
            GetFileTextPageDimensions(fileName, ref numTextLines, ref numChars);
            if (numTextLines > 13)
            {
                if (radioButtonSmall.Checked)
                {
                    // Example: a 15-line file while XGA is checked switches to VGA, and no width
                    // question is asked on this load.
                    radioButtonSmall.Checked = false;
                    mBase.TextPageFontLarge = false;
                    radioButtonLarge.Checked = !radioButtonSmall.Checked;
                }
                else if (numChars > 39)
                {
                    if (!radioButtonBold.Checked)
                    {
                        radioButtonBold.Checked = true;
                        radioButtonNormal.Checked = !radioButtonBold.Checked;
                    }
                }
                else if (pixelCount.ShowConfirmDialog(textFontCaption, textFontMessage,
                    textFontAll, textFontBold) == DialogResult.Cancel)
                {
                    if (!radioButtonBold.Checked)
                    {
                        radioButtonBold.Checked = true;
                        radioButtonNormal.Checked = !radioButtonBold.Checked;
                    }
                }
                else if (radioButtonBold.Checked)
                {
                    radioButtonBold.Checked = false;
                    radioButtonNormal.Checked = !radioButtonBold.Checked;
                }
            }
            else
            {
                if (!radioButtonSmall.Checked)
                {
                    radioButtonSmall.Checked = true;
                    radioButtonLarge.Checked = !radioButtonSmall.Checked;
                }
                else if (numChars > 32)
                {
                    if (!radioButtonBold.Checked)
                    {
                        radioButtonBold.Checked = true;
                        radioButtonNormal.Checked = !radioButtonBold.Checked;
                    }
                }
                else if (pixelCount.ShowConfirmDialog(textFontCaption, textFontMessage, textFontAll, textFontBold) == DialogResult.Cancel)
                {
                    if (!radioButtonBold.Checked)
                    {
                        radioButtonBold.Checked = true;
                        radioButtonNormal.Checked = !radioButtonBold.Checked;
                    }
                }
                else if (radioButtonBold.Checked)
                {
                    radioButtonBold.Checked = false;
                    radioButtonNormal.Checked = !radioButtonBold.Checked;
                }
            }
        }
        /// <summary>
        /// Copies file[startIndex] through file[endIndex - 1] into row lineNumber of the content
        /// array and its cells. Byte 3 shows as a blank white cell, and any other byte shows as its
        /// character on light gray. An empty range does nothing. Any exception, such as a line
        /// longer than the row, is swallowed, and the row keeps the cells written before it.
        /// </summary>
        private void DisplayText(byte[] file, int lineNumber, int startIndex, int endIndex)
        {
            if (startIndex >= endIndex) return;
            try
            {
                for (int i = 0; i < (endIndex - startIndex); i++)
                {
                    byte c = file[startIndex + i];
                    textLookUpArray.SetValue(c, lineNumber, i);
                    if (c == 3) // == empty char
                    {
                        textGridManager[lineNumber * mFormWidth + i].Text = string.Empty;
                        textGridManager[lineNumber * mFormWidth + i].BackColor = Color.White;
                        textGridManager[lineNumber * mFormWidth + i].Refresh();
                    }
                    else
                    {
                        // Convert.ToChar maps the byte value to the char with the same numeric
                        // code.
                        char ch = Convert.ToChar(c);// convert the byte back into char
                        textGridManager[lineNumber * mFormWidth + i].Text = Convert.ToString(ch);
                        textGridManager[lineNumber * mFormWidth + i].BackColor = Color.LightGray;
                        textGridManager[lineNumber * mFormWidth + i].Refresh();
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Reads the whole file into memory as raw bytes; an open or read failure passes to the
        /// caller.
        /// </summary>
        public byte[] FileToArray(string sFilePath)
        {
            FileStream fs = new FileStream(sFilePath, FileMode.Open, FileAccess.Read); //FileMode.Open
            BinaryReader br = new BinaryReader(fs);
            byte[] bytes = br.ReadBytes((Int32)fs.Length);
            br.Close();
            fs.Close();
            return bytes;
        }//FileToArray
        #endregion
        /// <summary>
        /// Initialise the form and language dependent text.
        /// </summary>
        private void InitialiseLanguage()
        {
            // Fills the caption, button texts, tooltips, radio labels and prompt strings from the
            // settings section of the current language, each with a fallback. RecordMessage is
            // called with "TextPage" before the reads and with the message-string file name after
            // them.
            messageStringManager.RecordMessage("TextPage");

            string s = null;
            // The section name is the fall-through prefix followed by the current language's name,
            // and every read below uses it.
            s = ConstantsBase.TextFileFallThrough + mBase.CurrentLanguage.ToString();

            Text = messageStringManager.ReadSetting(s, ConstantsBase.TextPageCaption, "Text Page");

            buttonCancel.Text = messageStringManager.ReadSetting(s, ConstantsBase.ButtonCancelMessage, "&Cancel");
            toolTip.SetToolTip(buttonCancel, messageStringManager.ReadSetting(s, ConstantsBase.ButtonCancelMessageToolTip, ConstantsBase.ButtonCancelMessageToolTipFallThrough));

            buttonOk.Text = messageStringManager.ReadSetting(s, ConstantsBase.ButtonOKMessage, "&Ok");
            toolTip.SetToolTip(buttonOk, messageStringManager.ReadSetting(s, ConstantsBase.ButtonOKMessageToolTip, ConstantsBase.ButtonOKMessageToolTipFallThrough));

            buttonNew.Text = messageStringManager.ReadSetting(s, ConstantsBase.ButtonNewMessage, "&New");
            toolTip.SetToolTip(buttonNew, messageStringManager.ReadSetting(s, ConstantsBase.ButtonNewMessageToolTip, ConstantsBase.ButtonNewMessageToolTipFallThrough));

            buttonSaveFile.Text = messageStringManager.ReadSetting(s, ConstantsBase.ButtonSaveMessage, "S&ave");
            toolTip.SetToolTip(buttonSaveFile, messageStringManager.ReadSetting(s, ConstantsBase.ButtonSaveMessageToolTip, ConstantsBase.ButtonSaveMessageToolTipFallThrough));

            mCaption = messageStringManager.ReadSetting(s, ConstantsBase.PwCaptionMessage, ConstantsBase.PwCaptionMessageFallThrough);

            textFileUnsaved = messageStringManager.ReadSetting(s, ConstantsBase.BaseFileUnsaved, ConstantsBase.BaseFileUnsavedFallThrough);

            textConfirmOk = messageStringManager.ReadSetting(s, ConstantsBase.BaseConfirmOkMessage, ConstantsBase.BaseConfirmOkMessageFallThrough);

            textConfirmCancel = messageStringManager.ReadSetting(s, ConstantsBase.BaseConfirmCancelMessage, ConstantsBase.BaseConfirmCancelMessageFallThrough);

            textFileSaveError = messageStringManager.ReadSetting(s, ConstantsBase.BaseErrorSavingFile, ConstantsBase.BaseErrorSavingFileFallThrogh);

            radioButtonSmall.Text = messageStringManager.ReadSetting(s, ConstantsBase.BaseTextFileXgaMessage, "XGA Font");
            radioButtonLarge.Text = messageStringManager.ReadSetting(s, ConstantsBase.BaseTextFileVgaMessage, "VGA Font");

            radioButtonBold.Text = messageStringManager.ReadSetting(s, ConstantsBase.BaseTextFileBoldMessage, ConstantsBase.BaseTextFileBoldMessageFallThrough);
            radioButtonNormal.Text = messageStringManager.ReadSetting(s, ConstantsBase.BaseTextFileNormalMessage, ConstantsBase.BaseTextFileNormalMessageFallThrough);

            textFontBold = messageStringManager.ReadSetting(s, ConstantsBase.BaseTextFileBoldChoiceMessage, "&Bold");

            textFontAll = messageStringManager.ReadSetting(s, ConstantsBase.BaseTextFileAllChoiceMessage, "&All");

            textFontCaption = messageStringManager.ReadSetting(s, ConstantsBase.BaseTextFileFontCaption, ConstantsBase.BaseTextFileFontCaptionFallThrough);

            textFontMessage = messageStringManager.ReadSetting(s, ConstantsBase.BaseTextFileFontMessage, ConstantsBase.BaseTextFileFontMessageFallThrough);

            messageStringManager.RecordMessage(ConstantsManager.MessageStringFile);
        }

        /// <summary>
        /// When the settings ini file exists under the user's Personal folder, Ctrl+Shift+Q exports
        /// this form's texts for the current language and then reloads them with
        /// InitialiseLanguage. Any exception is ignored.
        /// </summary>
        private void TextPage_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            try
            {
                if (System.IO.File.Exists(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + ConstantsBase.BaseFileFolder + System.Windows.Forms.Application.ProductName + ConstantsBase.BaseInifilename))
                {
                    if (e.KeyCode == System.Windows.Forms.Keys.Q)
                    {
                        if (e.Modifiers == (Keys.Shift | Keys.Control))
                        {
                            DataExporter sc = new DataExporter();
                            sc.Export(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + ConstantsBase.BaseFileFolder + System.Windows.Forms.Application.ProductName,
                                ConstantsBase.BasePictureFileFallThrough, mBase.CurrentLanguage.ToString(), "TextPage");
                            e.Handled = true;
                            InitialiseLanguage();
                        }
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Only radioButtonSmall is wired here, but it changes state whichever of its pair is
        /// clicked. The choice is stored and settings are saved, and unless lockupdate is set the
        /// grid is rebuilt, discarding the page content.
        /// </summary>
        private void RadioButton_CheckedChanged(object sender, System.EventArgs e)
        {
            mBase.TextPageFontLarge = radioButtonSmall.Checked;
            messageStringManager.SaveSettings();
            if (!lockupdate) InitialiseTextGrid();
        }

        /// <summary>
        /// Same as the size handler, for the bold pair in panel2: it stores radioButtonBold's state
        /// and rebuilds the grid unless lockupdate is set.
        /// </summary>
        private void radioButtonBold_CheckedChanged(object sender, System.EventArgs e)
        {
            mBase.TextPageFontModeNormal = radioButtonBold.Checked;
            messageStringManager.SaveSettings();
            if (!lockupdate) InitialiseTextGrid();
        }
    }
}
