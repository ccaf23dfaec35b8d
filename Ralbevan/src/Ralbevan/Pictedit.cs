/*
 * A modal editor lets the user stamp arrows, circles and text labels onto a copy of a picture and
 * save the result as JPEG. A ShowDialog overload copies the caller's file to a working file.
 * OnFormLoad then decodes that copy through the open stream mFS. Each mouse-up draws into
 * mWorkImage through mGraph and appends a comma-separated record to mDrawnItemList. Reset and Undo
 * reload the bitmap from mFS, and Undo replays the remaining records, so that list is the only
 * edit history. Font, colours and custom colour sets come from and go back to the "DrawPicture"
 * settings section, and btnSave_Click writes either straight to the file name or through a Save As
 * loop that refuses names already used by the observation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.InteropServices;
using Support;

namespace Ralbevan
{
	/// <summary>
	/// The form has two looks, chosen by mModePassive. When it is true (the value SetupForm sets),
	/// all editing controls show. When it is false, OnFormLoad hides them and leaves only the
	/// picture and btnExit.
	/// </summary>
	public class PictEdit : System.Windows.Forms.Form
	{
		private const int cSRCCOPY = (int)0x00CC0020; /* dest = source*/ 
		private System.Windows.Forms.GroupBox grpEditControls;
		private System.Windows.Forms.Button btnColorText;
		private System.Windows.Forms.Button btnColorGraphics;
		private System.Windows.Forms.Button btnChangeFont;
		private System.Windows.Forms.Button btnReset;
		private System.Windows.Forms.TextBox txtText;
		private System.Windows.Forms.Label lblText;
		private bool mModePassive = false;

		/// <summary>
		/// Path the caller passed to ShowDialog. Auto-numbering may replace it before a save, and
		/// saveWithDialogue sets it to the path actually written, which GetFileName returns.
		/// </summary>
		string mFileName;
		/// <summary>
		/// Working copy that ShowDialog overwrites with the caller's file and that OnFormLoad and
		/// ResetPicture read. The caller's file is only copied, never held open by the editor.
		/// </summary>
		string mTempName;
		private System.Windows.Forms.Button btnSave;
		private System.Windows.Forms.Button btnExit;
		private System.Windows.Forms.GroupBox grpTextProperties;
		private System.Windows.Forms.GroupBox grpTextType;
		private System.ComponentModel.IContainer components;
	
		/// <summary>
		/// Read stream over mTempName. GDI+ needs the stream behind a FromStream bitmap to stay
		/// open while the bitmap lives, and ResetPicture rewinds it to reload the picture. It is
		/// closed on save, exit or form closing.
		/// </summary>
		FileStream mFS;

		CaldeRex AppSettings;
		SettingsManager Translator;
		ActionButtonArray cPictEditControls;
		string strOriginalDialogueTitle;
		string mExitMessage;
		string mExitCaption;
		string mFileExistsMessage1;
		string mFileExistsMessage2;
		/// <summary>
		/// One string per drawn item, in the form type,x,y,[size or text,]font name,font
		/// size,bold,italic,text colour,graph colour. Undo rebuilds the picture by replaying these
		/// strings.
		/// </summary>
		ArrayList mDrawnItemList;
		/// <summary>
		/// Bitmap that every item is drawn into and that is saved; both picture boxes show it.
		/// </summary>
		Bitmap mWorkImage;
		Bitmap mImage;
		/// <summary>
		/// SetUpImageFromSelectedFile replaces this with a Graphics on mWorkImage, so strokes land
		/// in the saved bitmap rather than only on screen.
		/// </summary>
		Graphics mGraph;
		Cursor mCursor;
		/// <summary>
		/// Zero-based tool index: 4 is the circle, 11 the text label, and the others arrow shapes.
		/// It stays -1 until a tool is chosen.
		/// </summary>
		int mSelectedButtonIndex;
		FontDialog mFontDialog;
		bool mMouseDown;
		bool mResizingLine;
		bool mDrawEllipse;
		/// <summary>
		/// Press point of a drag; -1 in both fields means no press is pending.
		/// </summary>
		int mCurrentLineX;
		int mCurrentLineY;
		/// <summary>
		/// Last rubber-band end point, kept so the previous preview circle can be drawn again and
		/// so removed.
		/// </summary>
		int mLastResizingX;
		int mLastResizingY;
		/// <summary>
		/// Set by the ShowDialog overloads; when true, btnSave_Click asks AppSettings for the next
		/// numbered file name before saving.
		/// </summary>
		bool mAutoNumber;
		FontSettings mFontSettings;
		/// <summary>
		/// Text and graphics colours held as Color.ToArgb values, for example yellow is -256. They
		/// are stored in settings as these decimal strings.
		/// </summary>
		int mTextColorAsInteger;
		int mGraphAsInteger;
		/// <summary>
		/// Custom colour sets handed to ColorDialog, which holds 16 of them. Each set is stored as
		/// 16 comma-separated integers.
		/// </summary>
		int[] CustomGraphColours = new int[16];
		int[] CustomTextColours = new int[16];

		private struct AnchorPoint
		{
			public int X;
			public int Y;
			public int Mode;

			public void Reset()
			{
				X = -1;
				Y = -1;
				Mode = 0;
			}
		}

		/// <summary>
		/// Font choice as read from or written to settings; the size is a whole number even when
		/// the Font itself is fractional.
		/// </summary>
		private struct FontSettings
		{
			public string FontName;
			public int FontSize;
			public bool Bold;
			public bool Italic;
		}

		private System.Windows.Forms.Label lblBackColor;
		private System.Windows.Forms.Label lblColor;
		private System.Windows.Forms.Button btnUndo;
		private System.Windows.Forms.ToolTip ttShowTips;
		private System.Windows.Forms.GroupBox grpGraphics;
		private System.Windows.Forms.CheckBox chkItalic;
		private System.Windows.Forms.CheckBox chkBold;
		private System.Windows.Forms.TextBox txtCurrentFontPointSize;
		private System.Windows.Forms.TextBox txtCurrentFont;
		private PictureBox mPB;
		private PictureBox pictureBoxTemp;
		/// <summary>
		/// When true, btnSave_Click can write straight to mFileName; when false, every save with
		/// drawn items goes through the Save As dialog.
		/// </summary>
		bool mSaveOriginalFile;

		/// <summary>
		/// GDI BitBlt. picDemo_MouseUp calls it after each drawn item with the handles of mPB and
		/// pictureBoxTemp and cSRCCOPY.
		/// </summary>
		[DllImport("gdi32.dll", EntryPoint = "BitBlt")]
		private static extern bool BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight,
			IntPtr hdcSrc, int nXSrc, int nYSrc, int dwRop);

		/// <summary>
		/// EditMode is applied after SetupForm, which first sets the mode to true, so passing false
		/// hides the editing controls in OnFormLoad.
		/// </summary>
		public PictEdit(bool EditMode)
		{
			SetupForm();
			mModePassive = EditMode;
		}
	
		/// <summary>
		/// Leaves mModePassive true, so every editing control is shown.
		/// </summary>
		public PictEdit()
		{
			SetupForm();
		}

		public string GetFileName
		{
			get {return mFileName;}
		}

		/// <summary>
		/// Shared setup for both constructors. InitializeComponent must run first, because
		/// ActionButtonArray is given this form and mPB must exist before CreateGraphics. The
		/// Graphics made here is replaced once an image is loaded.
		/// </summary>
		void SetupForm()
		{
			showAutoNumberSaveDialogue = false;
			mModePassive = true;
			AppSettings = CaldeRex.Instance;
			Translator = new SettingsManager();

			InitializeComponent();

			cPictEditControls = new ActionButtonArray(this);
			cPictEditControls.ButtonClicked += new MyHandler3(OnMyHandler3);

			mGraph = mPB.CreateGraphics();
			mCursor = Cursors.Default;
			mSelectedButtonIndex = -1;
			mDrawnItemList = new ArrayList();
			mFontDialog = new FontDialog();
			mCurrentLineX = -1;
			mCurrentLineY = -1;

			// Working copy of the picture is kept in the user's documents folder
			string thisTempFolder = AppSettings.MyDocumentsFolder + "\\" + Application.ProductName + EmbeddedStrings.ReadPackedString(32242);
			// Directory.CreateDirectory also creates any missing parent folders.
			if (!Directory.Exists(thisTempFolder))
				Directory.CreateDirectory(thisTempFolder);

			mTempName = AppSettings.MyDocumentsFolder + "\\" + Application.ProductName + EmbeddedStrings.ReadPackedString(32253);
		}

		// Event handler
		public void OnMyHandler3(object sender, ButtonEventArgs e) 
		{
			// Runs when a tool button is clicked; subtracting 1 turns the button id into the
			// zero-based index, so id 5 selects the circle at index 4. The press point, drag and
			// rubber-band flags are cleared so a half-made circle does not carry over to the new
			// tool.
			mSelectedButtonIndex = System.Convert.ToInt16(e.m_id) - 1;

			mCurrentLineX = -1;
			mCurrentLineY = -1;
			mMouseDown = false;
			mResizingLine = false;
			mDrawEllipse = true;

			Display3DShapes(mSelectedButtonIndex);
			// Indices 9 and 10 have no case and keep the previous cursor; OnFormLoad disables
			// their buttons.
			switch (mSelectedButtonIndex) 
			{
				case 0:
					mCursor = new Cursor (AppSettings.StartupPath + "\\Resources\\System Icons\\Flower.cur");
					break;

				case 1:
					mCursor = new Cursor (AppSettings.StartupPath + "\\Resources\\System Icons\\Box.cur");
					break;

				case 2:
					mCursor = new Cursor (AppSettings.StartupPath + "\\Resources\\System Icons\\Star.cur");
					break;

				case 3:
					mCursor = new Cursor (AppSettings.StartupPath + "\\Resources\\System Icons\\Triangle.cur");
					break;

				case 4:
					mCursor = new Cursor (AppSettings.StartupPath + "\\Resources\\System Icons\\Line.cur");
					break;

				case 5:
					mCursor = new Cursor (AppSettings.StartupPath + "\\Resources\\System Icons\\VLine.cur");
					break;
				
				case 6:
					mCursor = new Cursor (AppSettings.StartupPath + "\\Resources\\System Icons\\HLine.cur");
					break;
				
				case 7:
					mCursor = new Cursor (AppSettings.StartupPath + "\\Resources\\System Icons\\Ldiag.cur");
					break;
				
				case 8:
					mCursor = new Cursor (AppSettings.StartupPath + "\\Resources\\System Icons\\Rdiag.cur");
					break;
				
				// ARROWS
				case 11:
					mCursor = new Cursor (AppSettings.StartupPath + "\\Resources\\System Icons\\Arrow.cur");
					break;
			}
		}

		/// <summary>
		/// Same cursor choice as OnMyHandler3 but without resetting drag state. Replay calls it so
		/// the highlighted tool matches the last item drawn.
		/// </summary>
		void showSelectedShape(int ShapeIndex)
		{
			Display3DShapes(ShapeIndex);
			switch (ShapeIndex) 
			{
				case 0:
					mCursor = new Cursor (AppSettings.StartupPath + "\\Resources\\System Icons\\Flower.cur");
					break;

				case 1:
					mCursor = new Cursor (AppSettings.StartupPath + "\\Resources\\System Icons\\Box.cur");
					break;

				case 2:
					mCursor = new Cursor (AppSettings.StartupPath + "\\Resources\\System Icons\\Star.cur");
					break;

				case 3:
					mCursor = new Cursor (AppSettings.StartupPath + "\\Resources\\System Icons\\Triangle.cur");
					break;

				case 4:
					mCursor = new Cursor (AppSettings.StartupPath + "\\Resources\\System Icons\\Line.cur");
					break;

				case 5:
					mCursor = new Cursor (AppSettings.StartupPath + "\\Resources\\System Icons\\VLine.cur");
					break;
				
				case 6:
					mCursor = new Cursor (AppSettings.StartupPath + "\\Resources\\System Icons\\HLine.cur");
					break;
				
				case 7:
					mCursor = new Cursor (AppSettings.StartupPath + "\\Resources\\System Icons\\Ldiag.cur");
					break;
				
				case 8:
					mCursor = new Cursor (AppSettings.StartupPath + "\\Resources\\System Icons\\Rdiag.cur");
					break;
				
				// ARROWS
				case 11:
					mCursor = new Cursor (AppSettings.StartupPath + "\\Resources\\System Icons\\Arrow.cur");
					break;
			}
		}

		void DisplayShapeState(int Shape1, int Shape2)
		{
			cPictEditControls[Shape1].BackColor = btnUndo.BackColor;
			cPictEditControls[Shape2].BackColor = Color.LightGreen;
		}

		/// <summary>
		/// Gives every tool button the neutral colour of btnUndo, then fills the chosen one with
		/// the colour it will draw in. The label tool 11 takes the text colour and the other tools
		/// take the graphics colour; -1 leaves all buttons neutral.
		/// </summary>
		void Display3DShapes(int ShapeIndex)
		{
			for(int i = 0; i<cPictEditControls.Count; i++)
			{
				cPictEditControls[i].BackColor = btnUndo.BackColor;
			}

			if(ShapeIndex != -1)
			{
				if(ShapeIndex == 11)
					cPictEditControls[ShapeIndex].BackColor = Color.FromArgb(mTextColorAsInteger);
				else
					cPictEditControls[ShapeIndex].BackColor = Color.FromArgb(mGraphAsInteger);
			}
		}

		/// <summary>
		/// Builds the controls and wires their events. The captions set here are replaced with
		/// translated text in getObjectOptions, and mPB is resized to the image later.
		/// btnColorGraphics is wired to btnPickTextColor_Click, which sets the graphics colour, and
		/// btnColorText to btnPickGraphColor_Click, which sets the text colour.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.grpEditControls = new System.Windows.Forms.GroupBox();
			this.btnUndo = new System.Windows.Forms.Button();
			this.btnExit = new System.Windows.Forms.Button();
			this.btnSave = new System.Windows.Forms.Button();
			this.btnReset = new System.Windows.Forms.Button();
			this.grpTextType = new System.Windows.Forms.GroupBox();
			this.lblText = new System.Windows.Forms.Label();
			this.txtText = new System.Windows.Forms.TextBox();
			this.grpGraphics = new System.Windows.Forms.GroupBox();
			this.grpTextProperties = new System.Windows.Forms.GroupBox();
			this.chkItalic = new System.Windows.Forms.CheckBox();
			this.chkBold = new System.Windows.Forms.CheckBox();
			this.txtCurrentFontPointSize = new System.Windows.Forms.TextBox();
			this.txtCurrentFont = new System.Windows.Forms.TextBox();
			this.btnChangeFont = new System.Windows.Forms.Button();
			this.btnColorGraphics = new System.Windows.Forms.Button();
			this.btnColorText = new System.Windows.Forms.Button();
			this.lblColor = new System.Windows.Forms.Label();
			this.lblBackColor = new System.Windows.Forms.Label();
			this.ttShowTips = new System.Windows.Forms.ToolTip(this.components);
			this.mPB = new System.Windows.Forms.PictureBox();
			this.pictureBoxTemp = new System.Windows.Forms.PictureBox();
			this.grpEditControls.SuspendLayout();
			this.grpTextType.SuspendLayout();
			this.grpTextProperties.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.mPB)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxTemp)).BeginInit();
			this.SuspendLayout();
			// 
			// grpEditControls
			// 
			this.grpEditControls.Controls.Add(this.btnUndo);
			this.grpEditControls.Controls.Add(this.btnExit);
			this.grpEditControls.Controls.Add(this.btnSave);
			this.grpEditControls.Controls.Add(this.btnReset);
			this.grpEditControls.Location = new System.Drawing.Point(4, 582);
			this.grpEditControls.Name = "grpEditControls";
			this.grpEditControls.Size = new System.Drawing.Size(454, 55);
			this.grpEditControls.TabIndex = 0;
			this.grpEditControls.TabStop = false;
			// 
			// btnUndo
			// 
			this.btnUndo.Enabled = false;
			this.btnUndo.Location = new System.Drawing.Point(160, 30);
			this.btnUndo.Name = "btnUndo";
			this.btnUndo.Size = new System.Drawing.Size(148, 25);
			this.btnUndo.TabIndex = 3;
			this.btnUndo.Text = EmbeddedStrings.ReadPackedString(33079);
			this.btnUndo.UseVisualStyleBackColor = true;
			this.btnUndo.Click += new System.EventHandler(this.btnUndo_Click);
			// 
			// btnExit
			// 
			this.btnExit.Location = new System.Drawing.Point(160, 2);
			this.btnExit.Name = "btnExit";
			this.btnExit.Size = new System.Drawing.Size(148, 25);
			this.btnExit.TabIndex = 2;
			this.btnExit.Text = EmbeddedStrings.ReadPackedString(32931);
			this.btnExit.UseVisualStyleBackColor = true;
			this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
			// 
			// btnSave
			// 
			this.btnSave.Location = new System.Drawing.Point(6, 30);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(148, 25);
			this.btnSave.TabIndex = 1;
			this.btnSave.Text = EmbeddedStrings.ReadPackedString(33312);
			this.btnSave.UseVisualStyleBackColor = true;
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// btnReset
			// 
			this.btnReset.Location = new System.Drawing.Point(6, 2);
			this.btnReset.Name = "btnReset";
			this.btnReset.Size = new System.Drawing.Size(148, 25);
			this.btnReset.TabIndex = 0;
			this.btnReset.Text = EmbeddedStrings.ReadPackedString(32711);
			this.btnReset.UseVisualStyleBackColor = true;
			this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
			// 
			// grpTextType
			// 
			this.grpTextType.Controls.Add(this.lblText);
			this.grpTextType.Controls.Add(this.txtText);
			this.grpTextType.Location = new System.Drawing.Point(519, 582);
			this.grpTextType.Name = "grpTextType";
			this.grpTextType.Size = new System.Drawing.Size(454, 55);
			this.grpTextType.TabIndex = 1;
			this.grpTextType.TabStop = false;
			// 
			// lblText
			// 
			this.lblText.Location = new System.Drawing.Point(14, 18);
			this.lblText.Name = "lblText";
			this.lblText.Size = new System.Drawing.Size(89, 25);
			this.lblText.TabIndex = 1;
			this.lblText.Text = EmbeddedStrings.ReadPackedString(35578);
			this.lblText.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtText
			// 
			this.txtText.Location = new System.Drawing.Point(109, 19);
			this.txtText.Name = "txtText";
			this.txtText.Size = new System.Drawing.Size(339, 20);
			this.txtText.TabIndex = 0;
			// 
			// grpGraphics
			// 
			this.grpGraphics.Location = new System.Drawing.Point(785, 375);
			this.grpGraphics.Name = "grpGraphics";
			this.grpGraphics.Size = new System.Drawing.Size(188, 206);
			this.grpGraphics.TabIndex = 2;
			this.grpGraphics.TabStop = false;
			this.grpGraphics.Enter += new System.EventHandler(this.grpGraphics_Enter);
			// 
			// grpTextProperties
			// 
			this.grpTextProperties.Controls.Add(this.chkItalic);
			this.grpTextProperties.Controls.Add(this.chkBold);
			this.grpTextProperties.Controls.Add(this.txtCurrentFontPointSize);
			this.grpTextProperties.Controls.Add(this.txtCurrentFont);
			this.grpTextProperties.Controls.Add(this.btnChangeFont);
			this.grpTextProperties.Location = new System.Drawing.Point(785, 70);
			this.grpTextProperties.Name = "grpTextProperties";
			this.grpTextProperties.Size = new System.Drawing.Size(188, 206);
			this.grpTextProperties.TabIndex = 3;
			this.grpTextProperties.TabStop = false;
			this.grpTextProperties.Enter += new System.EventHandler(this.grpTextProperties_Enter);
			// 
			// chkItalic
			// 
			this.chkItalic.AutoSize = true;
			this.chkItalic.Enabled = false;
			this.chkItalic.Location = new System.Drawing.Point(16, 154);
			this.chkItalic.Name = "chkItalic";
			this.chkItalic.Size = new System.Drawing.Size(48, 17);
			this.chkItalic.TabIndex = 4;
			this.chkItalic.Text = EmbeddedStrings.ReadPackedString(34734);
			this.chkItalic.UseVisualStyleBackColor = true;
			// 
			// chkBold
			// 
			this.chkBold.AutoSize = true;
			this.chkBold.Enabled = false;
			this.chkBold.Location = new System.Drawing.Point(15, 122);
			this.chkBold.Name = "chkBold";
			this.chkBold.Size = new System.Drawing.Size(47, 17);
			this.chkBold.TabIndex = 3;
			this.chkBold.Text = EmbeddedStrings.ReadPackedString(34678);
			this.chkBold.UseVisualStyleBackColor = true;
			// 
			// txtCurrentFontPointSize
			// 
			this.txtCurrentFontPointSize.Enabled = false;
			this.txtCurrentFontPointSize.Location = new System.Drawing.Point(12, 83);
			this.txtCurrentFontPointSize.Name = "txtCurrentFontPointSize";
			this.txtCurrentFontPointSize.Size = new System.Drawing.Size(170, 20);
			this.txtCurrentFontPointSize.TabIndex = 2;
			// 
			// txtCurrentFont
			// 
			this.txtCurrentFont.Enabled = false;
			this.txtCurrentFont.ForeColor = System.Drawing.SystemColors.WindowText;
			this.txtCurrentFont.Location = new System.Drawing.Point(12, 57);
			this.txtCurrentFont.Name = "txtCurrentFont";
			this.txtCurrentFont.Size = new System.Drawing.Size(170, 20);
			this.txtCurrentFont.TabIndex = 1;
			// 
			// btnChangeFont
			// 
			this.btnChangeFont.Location = new System.Drawing.Point(4, 19);
			this.btnChangeFont.Name = "btnChangeFont";
			this.btnChangeFont.Size = new System.Drawing.Size(179, 25);
			this.btnChangeFont.TabIndex = 0;
			this.btnChangeFont.Text = EmbeddedStrings.ReadPackedString(33924);
			this.btnChangeFont.UseVisualStyleBackColor = true;
			this.btnChangeFont.Click += new System.EventHandler(this.AppFontName_Click);
			// 
			// btnColorGraphics
			// 
			this.btnColorGraphics.Location = new System.Drawing.Point(820, 292);
			this.btnColorGraphics.Name = "btnColorGraphics";
			this.btnColorGraphics.Size = new System.Drawing.Size(153, 25);
			this.btnColorGraphics.TabIndex = 1;
			this.btnColorGraphics.Text = EmbeddedStrings.ReadPackedString(35777);
			this.btnColorGraphics.UseVisualStyleBackColor = true;
			this.btnColorGraphics.Click += new System.EventHandler(this.btnPickTextColor_Click);
			// 
			// btnColorText
			// 
			this.btnColorText.Location = new System.Drawing.Point(820, 344);
			this.btnColorText.Name = "btnColorText";
			this.btnColorText.Size = new System.Drawing.Size(153, 25);
			this.btnColorText.TabIndex = 2;
			this.btnColorText.Text = "SaveTextColour";
			this.btnColorText.UseVisualStyleBackColor = true;
			this.btnColorText.Click += new System.EventHandler(this.btnPickGraphColor_Click);
			// 
			// lblColor
			// 
			this.lblColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblColor.Location = new System.Drawing.Point(785, 292);
			this.lblColor.Name = "lblColor";
			this.lblColor.Size = new System.Drawing.Size(35, 25);
			this.lblColor.TabIndex = 3;
			this.lblColor.Click += new System.EventHandler(this.lblColor_Click);
			// 
			// lblBackColor
			// 
			this.lblBackColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblBackColor.Location = new System.Drawing.Point(785, 344);
			this.lblBackColor.Name = "lblBackColor";
			this.lblBackColor.Size = new System.Drawing.Size(35, 25);
			this.lblBackColor.TabIndex = 4;
			this.lblBackColor.Click += new System.EventHandler(this.lblBackColor_Click);
			// 
			// mPB
			// 
			this.mPB.Location = new System.Drawing.Point(4, 4);
			this.mPB.Name = "mPB";
			this.mPB.Size = new System.Drawing.Size(720, 576);
			this.mPB.TabIndex = 5;
			this.mPB.TabStop = false;
			this.mPB.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picDemo_MouseDown);
			this.mPB.MouseEnter += new System.EventHandler(this.picDemo_MouseEnter);
			this.mPB.MouseLeave += new System.EventHandler(this.picDemo_MouseLeave);
			this.mPB.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picDemo_MouseMove);
			this.mPB.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picDemo_MouseUp);
			// 
			// pictureBoxTemp
			// 
			this.pictureBoxTemp.Location = new System.Drawing.Point(785, 4);
			this.pictureBoxTemp.Name = "pictureBoxTemp";
			this.pictureBoxTemp.Size = new System.Drawing.Size(159, 67);
			this.pictureBoxTemp.TabIndex = 6;
			this.pictureBoxTemp.TabStop = false;
			// 
			// PictEdit
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(992, 643);
			this.ControlBox = false;
			this.Controls.Add(this.pictureBoxTemp);
			this.Controls.Add(this.mPB);
			this.Controls.Add(this.lblBackColor);
			this.Controls.Add(this.grpTextProperties);
			this.Controls.Add(this.lblColor);
			this.Controls.Add(this.grpGraphics);
			this.Controls.Add(this.btnColorText);
			this.Controls.Add(this.btnColorGraphics);
			this.Controls.Add(this.grpTextType);
			this.Controls.Add(this.grpEditControls);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "PictEdit";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "PictEdit";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PictEdit_Closing);
			this.Load += new System.EventHandler(this.OnFormLoad);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PictEdit_KeyDown);
			this.grpEditControls.ResumeLayout(false);
			this.grpTextType.ResumeLayout(false);
			this.grpTextType.PerformLayout();
			this.grpTextProperties.ResumeLayout(false);
			this.grpTextProperties.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.mPB)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxTemp)).EndInit();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Runs when base.ShowDialog shows the form, so mTempName must already hold the copied
		/// picture. It builds the tool grid, loads the image, reads captions and saved options, and
		/// hides the editing controls when mModePassive is false.
		/// </summary>
		private void OnFormLoad(object sender, System.EventArgs e)
		{
			int thisButtonSize = 40;
			int imageButtonHSpacing = 45;
			int imageButtonVSpacing = 45;
			const int borderOfgrpForm = 10;
			const int topOfButtons = 15;

			Point imageButtonLocation= new System.Drawing.Point(grpGraphics.Left + borderOfgrpForm, grpGraphics.Top + topOfButtons);

			pictureBoxTemp.Visible = false;
			pictureBoxTemp.Top = 0;
			pictureBoxTemp.Left = 100;
			
			// Clears buttons from any earlier load before the 12 new ones are added.
			cPictEditControls.RemoveAll();

			int thisRow = -1;
			int thisCol = -1;

			// Create new buttons, and locate them in a grid below grpGraphics
			for (int i = 0; i<12; i++)
			{
				// Three columns, with the row advancing each time the column wraps to 0. Index 4
				// lands in column 1, row 1, so it sits 45 px right of and 45 px below the first
				// button.
				Button thisButton = cPictEditControls.AddNewButton();
				thisCol = i % 3;
				if(thisCol == 0)
					thisRow ++;

				cPictEditControls[i].Left = imageButtonLocation.X + (thisCol * imageButtonHSpacing);
				cPictEditControls[i].Top = imageButtonLocation.Y + (thisRow * imageButtonVSpacing);
				cPictEditControls[i].Width = thisButtonSize;
				cPictEditControls[i].Height = thisButtonSize;

				cPictEditControls[i].Text = null;
			}

			cPictEditControls[0].Text = null;
			cPictEditControls[0].BackgroundImage = AppSettings.GetIcon(AppSettings.StartupPath + "\\Resources\\System Icons\\Flower.png");
			cPictEditControls[0].BackgroundImageLayout = ImageLayout.Zoom;
			cPictEditControls[1].BackgroundImage = AppSettings.GetIcon(AppSettings.StartupPath + "\\Resources\\System Icons\\Box.png");
			cPictEditControls[1].BackgroundImageLayout = ImageLayout.Zoom;
			cPictEditControls[2].BackgroundImage = AppSettings.GetIcon(AppSettings.StartupPath + "\\Resources\\System Icons\\Star.png");
			cPictEditControls[2].BackgroundImageLayout = ImageLayout.Zoom;
			cPictEditControls[3].BackgroundImage = AppSettings.GetIcon(AppSettings.StartupPath + "\\Resources\\System Icons\\Triangle.png");
			cPictEditControls[3].BackgroundImageLayout = ImageLayout.Zoom;
			cPictEditControls[4].BackgroundImage = AppSettings.GetIcon(AppSettings.StartupPath + "\\Resources\\System Icons\\Line.png");
			cPictEditControls[4].BackgroundImageLayout = ImageLayout.Zoom;
			cPictEditControls[5].BackgroundImage = AppSettings.GetIcon(AppSettings.StartupPath + "\\Resources\\System Icons\\VLine.png");
			cPictEditControls[5].BackgroundImageLayout = ImageLayout.Zoom;
			cPictEditControls[6].BackgroundImage = AppSettings.GetIcon(AppSettings.StartupPath + "\\Resources\\System Icons\\HLine.png");
			cPictEditControls[6].BackgroundImageLayout = ImageLayout.Zoom;
			cPictEditControls[7].BackgroundImage = AppSettings.GetIcon(AppSettings.StartupPath + "\\Resources\\System Icons\\LDiag.png");
			cPictEditControls[7].BackgroundImageLayout = ImageLayout.Zoom;
			cPictEditControls[8].BackgroundImage = AppSettings.GetIcon(AppSettings.StartupPath + "\\Resources\\System Icons\\RDiag.png");
			cPictEditControls[8].BackgroundImageLayout = ImageLayout.Zoom;

			// Indices 9 and 10 get no picture and are disabled, so 10 tools can be picked.
			cPictEditControls[9].Enabled = false;
			cPictEditControls[10].Enabled = false;
			cPictEditControls[11].BackgroundImage = AppSettings.GetIcon(AppSettings.StartupPath + "\\Resources\\System Icons\\Arrow.png");
			cPictEditControls[11].BackgroundImageLayout = ImageLayout.Zoom;

			// Make grpGraphics fit around the buttons, and move it behind them
			grpGraphics.Width = (3 * thisButtonSize) + ((imageButtonHSpacing-thisButtonSize) * 2) + (2 * borderOfgrpForm);
			// With 40 px buttons at a 45 px pitch, the width set just before is 3*40 + 2*5 + 2*10
			// = 150. This height is 4*40 + 3*5 + 15 + 10 = 200, covering four rows.
			grpGraphics.Height = (4 * thisButtonSize) + ((imageButtonVSpacing-thisButtonSize) * 3) + topOfButtons + borderOfgrpForm;
			// Sent to the back so the group box does not cover the tool buttons placed over it.
			grpGraphics.SendToBack();

			// Read image from the working copy
			mFS = new FileStream(mTempName, FileMode.Open, FileAccess.Read);

			// The stream stays open in mFS for the bitmap's lifetime and for ResetPicture.
			Bitmap tmpImage = (Bitmap)Bitmap.FromStream(mFS);

			SetUpImageFromSelectedFile(tmpImage);

			// Get Label, Button captions
			getObjectOptions();

			// Saved drawing options
			getSaveOptions();

			// Must follow getSaveOptions, because it builds the font and the colour swatches from
			// the values just read.
			selectFont();

			// A false mode turns the form into a viewer. Every editing control and all 12 tool
			// buttons are hidden, leaving the picture and btnExit.
			if(!mModePassive)
			{
				btnChangeFont.Visible = false;
				btnColorGraphics.Visible = false;
				btnSave.Visible = false;
				btnUndo.Visible = false;
				grpTextType.Visible = false;
				grpTextProperties.Visible = false;
				grpGraphics.BringToFront();
				grpGraphics.Visible = false;
				btnReset.Visible = false;
				btnColorText.Visible = false;
				lblColor.Visible = false;
				lblBackColor.Visible = false;

				for(int i = 0; i < cPictEditControls.Count; i ++) cPictEditControls[i].Visible = false;
			}

			// Replaces the plain translated title set in getObjectOptions with title, separator
			// and file name, so getObjectOptions has to run before this.
			Text = Translator.ReadSetting(EmbeddedStrings.ReadPackedString(137) + AppSettings.CurrentLanguage.ToString(),
				EmbeddedStrings.ReadPackedString(32566), EmbeddedStrings.ReadPackedString(32599)) +
				EmbeddedStrings.ReadPackedString(32632) + Path.GetFileName(mFileName);

			// Lets PictEdit_KeyDown see keys pressed while a child control has focus.
			KeyPreview = true;
		}

		/// <summary>
		/// Each overload sets the save flags, records the caller's file and copies it over
		/// mTempName before base.ShowDialog raises Load, which reads that copy. With this overload,
		/// a save with drawn items always goes through the Save As dialog.
		/// </summary>
		public new DialogResult ShowDialog(IWin32Window owner, string theFile)
		{
			mSaveOriginalFile = false;
			mAutoNumber = false;

			mFileName = theFile;

			// Resetting the attributes first keeps a read-only working copy from making Delete
			// fail; Copy with overwrite then writes the fresh copy.
			if (File.Exists(mTempName)) 
			{
				File.SetAttributes(mTempName, FileAttributes.Normal);
				File.Delete(mTempName);
			}
			File.Copy(theFile, mTempName, true);

			return base.ShowDialog (owner);
		}

		/// <summary>
		/// SaveOriginal true lets btnSave_Click overwrite theFile directly; auto-numbering stays
		/// off.
		/// </summary>
		public new DialogResult ShowDialog(IWin32Window owner, string theFile, bool SaveOriginal)
		{
			mAutoNumber = false;
			mSaveOriginalFile = SaveOriginal;

			mFileName = theFile;

			if (File.Exists(mTempName)) 
			{
				File.SetAttributes(mTempName, FileAttributes.Normal);
				File.Delete(mTempName);
			}
			File.Copy(theFile, mTempName, true);

			return base.ShowDialog (owner);
		}

		/// <summary>
		/// AutoNumber makes a direct save ask AppSettings for the next numbered name. ShowDialogue
		/// sends that save through the Save As dialog instead of writing directly.
		/// </summary>
		public new DialogResult ShowDialog(IWin32Window owner, string theFile, bool SaveOriginal, bool AutoNumber, bool ShowDialogue)
		{
			showAutoNumberSaveDialogue = ShowDialogue;
			mAutoNumber = AutoNumber;
			mSaveOriginalFile = SaveOriginal;

			mFileName = theFile;

			if (File.Exists(mTempName)) 
			{
				File.SetAttributes(mTempName, FileAttributes.Normal);
				File.Delete(mTempName);
			}
			File.Copy(theFile, mTempName, true);

			return base.ShowDialog (owner);
		}

		/// <summary>
		/// Loads translated captions, tooltips and messages from the section built from a packed
		/// prefix plus CurrentLanguage. Each call's third argument is the same packed string
		/// InitializeComponent uses as the designer caption, as with btnReset. PictEdit_KeyDown
		/// calls this again after an export to refresh the texts.
		/// </summary>
		void getObjectOptions()
		{
			string thisLanguage = null;
			Translator.RecordMessage("PictEdit");

			thisLanguage = EmbeddedStrings.ReadPackedString(137) + AppSettings.CurrentLanguage.ToString();

			Text = Translator.ReadSetting(thisLanguage, EmbeddedStrings.ReadPackedString(32566), EmbeddedStrings.ReadPackedString(32599));
			strOriginalDialogueTitle = Text;

			btnReset.Text = Translator.ReadSetting(thisLanguage, EmbeddedStrings.ReadPackedString(32656), EmbeddedStrings.ReadPackedString(32711));
			ttShowTips.SetToolTip(btnReset, Translator.ReadSetting(thisLanguage,
				EmbeddedStrings.ReadPackedString(32742), EmbeddedStrings.ReadPackedString(32805)));

			btnExit.Text = Translator.ReadSetting(thisLanguage, EmbeddedStrings.ReadPackedString(32878), EmbeddedStrings.ReadPackedString(32931));
			ttShowTips.SetToolTip(btnExit, Translator.ReadSetting(thisLanguage,
				EmbeddedStrings.ReadPackedString(32946), EmbeddedStrings.ReadPackedString(33007)));

			btnUndo.Text = Translator.ReadSetting(thisLanguage, EmbeddedStrings.ReadPackedString(33030), EmbeddedStrings.ReadPackedString(33079));
			ttShowTips.SetToolTip(btnUndo, Translator.ReadSetting(thisLanguage,
				EmbeddedStrings.ReadPackedString(33090), EmbeddedStrings.ReadPackedString(33147)));

			lblText.Text = Translator.ReadSetting(thisLanguage, EmbeddedStrings.ReadPackedString(33204), EmbeddedStrings.ReadPackedString(22056));

			btnSave.Text = Translator.ReadSetting(thisLanguage, EmbeddedStrings.ReadPackedString(33253), EmbeddedStrings.ReadPackedString(33312));
			ttShowTips.SetToolTip(btnSave, Translator.ReadSetting(thisLanguage,
				EmbeddedStrings.ReadPackedString(33339), EmbeddedStrings.ReadPackedString(33406)));

			btnColorText.Text = Translator.ReadSetting(thisLanguage, EmbeddedStrings.ReadPackedString(33453), EmbeddedStrings.ReadPackedString(33514));
			ttShowTips.SetToolTip(btnColorText, Translator.ReadSetting(thisLanguage,
				EmbeddedStrings.ReadPackedString(33537), EmbeddedStrings.ReadPackedString(33606)));

			btnColorGraphics.Text = Translator.ReadSetting(thisLanguage, EmbeddedStrings.ReadPackedString(33651), EmbeddedStrings.ReadPackedString(33718));
			ttShowTips.SetToolTip(btnColorGraphics, Translator.ReadSetting(thisLanguage,
				EmbeddedStrings.ReadPackedString(33749), EmbeddedStrings.ReadPackedString(33824)));

			btnChangeFont.Text = Translator.ReadSetting(thisLanguage, EmbeddedStrings.ReadPackedString(33875), EmbeddedStrings.ReadPackedString(33924));
			ttShowTips.SetToolTip(btnChangeFont, Translator.ReadSetting(thisLanguage,
				EmbeddedStrings.ReadPackedString(33941), EmbeddedStrings.ReadPackedString(33998)));

			ttShowTips.SetToolTip(txtCurrentFont, Translator.ReadSetting(thisLanguage,
				EmbeddedStrings.ReadPackedString(34041), EmbeddedStrings.ReadPackedString(34106)));
			ttShowTips.SetToolTip(txtCurrentFontPointSize, Translator.ReadSetting(thisLanguage,
				EmbeddedStrings.ReadPackedString(34191), EmbeddedStrings.ReadPackedString(34106)));
			ttShowTips.SetToolTip(txtText, Translator.ReadSetting(thisLanguage,
				EmbeddedStrings.ReadPackedString(34256), EmbeddedStrings.ReadPackedString(34327)));

			// Text and caption of the Yes/No question exitForm asks when items have been drawn.
			mExitMessage = Translator.ReadSetting(thisLanguage, EmbeddedStrings.ReadPackedString(34398), EmbeddedStrings.ReadPackedString(34451));
			mExitCaption = Translator.ReadSetting(thisLanguage, EmbeddedStrings.ReadPackedString(34478), EmbeddedStrings.ReadPackedString(33007));

			ttShowTips.SetToolTip(mPB, Translator.ReadSetting(thisLanguage,
				EmbeddedStrings.ReadPackedString(34517), EmbeddedStrings.ReadPackedString(34582)));

			chkBold.Text = Translator.ReadSetting(thisLanguage, EmbeddedStrings.ReadPackedString(34635), EmbeddedStrings.ReadPackedString(34678));
			chkItalic.Text = Translator.ReadSetting(thisLanguage, EmbeddedStrings.ReadPackedString(34687), EmbeddedStrings.ReadPackedString(34734));

			// The two halves of the message saveWithDialogue shows when a chosen name is already
			// used by the observation.
			mFileExistsMessage1 = Translator.ReadSetting(thisLanguage, EmbeddedStrings.ReadPackedString(34747), EmbeddedStrings.ReadPackedString(34804));
			mFileExistsMessage2 = Translator.ReadSetting(thisLanguage, EmbeddedStrings.ReadPackedString(34873), EmbeddedStrings.ReadPackedString(34926));

			// All 12 tool buttons share one tooltip text.
			for (int i = 0; i < 12; i++)
			{
				ttShowTips.SetToolTip(cPictEditControls[i], Translator.ReadSetting(thisLanguage,
					EmbeddedStrings.ReadPackedString(34997), EmbeddedStrings.ReadPackedString(35060)));
			}

			Translator.RecordMessage(EmbeddedStrings.ReadPackedString(35111));
		}

		/// <summary>
		/// Reads the DrawPicture settings for font, colours and custom colour sets into the fields
		/// and into AppSettings. An empty value is treated as missing, so a default is written back
		/// with SaveSetting and SaveSettings and then used. Stored numbers go through
		/// Convert.ToInt32, which throws on text that is not a number.
		/// </summary>
		void getSaveOptions()
		{
			string thisSaveFontName;
			thisSaveFontName = Translator.ReadSetting("DrawPicture", "SaveFontName", "");

			if(thisSaveFontName == "")
			{
				Translator.SaveSetting("DrawPicture", "SaveFontName", "Arial Narrow");

				mFontSettings.FontName = "Arial Narrow";
				AppSettings.FontName = mFontSettings.FontName;
				Translator.SaveSettings();
			}
			else
			{
				mFontSettings.FontName = thisSaveFontName;
				AppSettings.FontName = mFontSettings.FontName;
			}
			
			string thisSaveFontSize;
			thisSaveFontSize = Translator.ReadSetting("DrawPicture", "SaveFontSize", "");

			if(thisSaveFontSize == "")
			{
				Translator.SaveSetting("DrawPicture", "SaveFontSize", "17");

				mFontSettings.FontSize = 12;
				AppSettings.FontSize = mFontSettings.FontSize;
				Translator.SaveSettings();
			}
			else
			{
				mFontSettings.FontSize = Convert.ToInt32(thisSaveFontSize);
				AppSettings.FontSize = mFontSettings.FontSize;
			}		
			
			string thisSaveFontBold;
			thisSaveFontBold = Translator.ReadSetting("DrawPicture", "SaveFontBold", "");

			if(thisSaveFontBold == "")
			{
				Translator.SaveSetting("DrawPicture", "SaveFontBold", "true");

				mFontSettings.Bold = true;
				AppSettings.FontBold = mFontSettings.Bold;
				Translator.SaveSettings();
			}
			else
			{
				// Compared upper-cased, so "True" (as written by bool.ToString in saveOptions),
				// "true" and "TRUE" all mean bold; any other text means not bold.
				if(thisSaveFontBold.ToUpper() == "true".ToUpper())
					mFontSettings.Bold = true;
				else
					mFontSettings.Bold = false;

				AppSettings.FontBold = mFontSettings.Bold;
			}

			string thisSaveFontItalic;
			thisSaveFontItalic = Translator.ReadSetting("DrawPicture", "SaveFontItalic", "");

			if(thisSaveFontItalic == "")
			{
				Translator.SaveSetting("DrawPicture", "SaveFontItalic", "true");

				mFontSettings.Italic = true;
				AppSettings.FontItalic = mFontSettings.Italic;
				Translator.SaveSettings();
			}
			else
			{
				if(thisSaveFontItalic.ToUpper() == "true".ToUpper())
					mFontSettings.Italic = true;
				else
					mFontSettings.Italic = false;

				AppSettings.FontItalic = mFontSettings.Italic;
			}	
		
			string thisSaveTextColour;
			thisSaveTextColour = Translator.ReadSetting("DrawPicture", "SaveTextColour", "");

			// A missing text colour defaults to yellow, stored as its ARGB value -256.
			if(thisSaveTextColour == "")
			{
				System.Windows.Forms.ColorDialog tempColorDialog = new ColorDialog();
				tempColorDialog.Color = Color.Yellow;
				mTextColorAsInteger = tempColorDialog.Color.ToArgb();
				tempColorDialog.Dispose();

				Translator.SaveSetting("DrawPicture", "SaveTextColour", mTextColorAsInteger.ToString());

				AppSettings.TextColour = mTextColorAsInteger;
				Translator.SaveSettings();
			}
			else
			{
				mTextColorAsInteger = Convert.ToInt32(thisSaveTextColour);
				AppSettings.TextColour = mTextColorAsInteger;
			}
	
			string thisSaveGraphColour;
			thisSaveGraphColour = Translator.ReadSetting("DrawPicture", "SaveGraphColour", "");

			if(thisSaveGraphColour == "")
			{
				System.Windows.Forms.ColorDialog tempColorDialog = new ColorDialog();
				tempColorDialog.Color = Color.Yellow;
				mGraphAsInteger = tempColorDialog.Color.ToArgb();
				tempColorDialog.Dispose();

				Translator.SaveSetting("DrawPicture", "SaveGraphColour", mGraphAsInteger.ToString());
                
				AppSettings.GraphicsColour = mGraphAsInteger;
				Translator.SaveSettings();
			}
			else
			{
				mGraphAsInteger = Convert.ToInt32(thisSaveGraphColour);
				AppSettings.GraphicsColour = mGraphAsInteger;
			}

			string thisSaveTextColours = null;

			thisSaveTextColours = Translator.ReadSetting("DrawPicture", "SaveTextCustomColours", "");

			// A missing custom set becomes 16 copies of white's ARGB value -1 joined with commas,
			// with the trailing comma cut off: "-1,-1,...,-1".
			if(thisSaveTextColours == "")
			{
				for(int i = 0; i < 16; i++)
				{
					thisSaveTextColours += Color.White.ToArgb().ToString() + ",";
					CustomTextColours[i] = 0x00FDFDFD;
				}

				thisSaveTextColours = thisSaveTextColours.Substring(0, thisSaveTextColours.LastIndexOf(","));

				Translator.SaveSetting("DrawPicture", "SaveTextCustomColours", thisSaveTextColours);

				AppSettings.TextCustomColours = thisSaveTextColours;
				Translator.SaveSettings();
			}
			else
			{
				// Needs at least 16 comma-separated integers. Fewer raises
				// IndexOutOfRangeException, and any extra values are ignored.
				string[] thisTextColours = thisSaveTextColours.Split(new Char[] {','});

				for(int i = 0; i < 16; i++)
				{
					CustomTextColours[i] = Convert.ToInt32(thisTextColours[i]);
				}
			}

			string thisSaveGraphColours = null;

			thisSaveGraphColours = Translator.ReadSetting("DrawPicture", "SaveGraphCustomColours", "");

			if(thisSaveGraphColours == "")
			{
				for(int i = 0; i < 16; i++)
				{
					thisSaveGraphColours += Color.White.ToArgb().ToString() + ",";
					CustomGraphColours[i] = 0x00FDFDFD;
				}				

				thisSaveGraphColours = thisSaveGraphColours.Substring(0, thisSaveGraphColours.LastIndexOf(","));

				Translator.SaveSetting("DrawPicture", "SaveGraphCustomColours", thisSaveGraphColours);

				AppSettings.GraphicsCustomColours = thisSaveGraphColours;
				Translator.SaveSettings();
			}
			else
			{
				string[] thisGraphColours = thisSaveGraphColours.Split(new Char[] {','});

				for(int i = 0; i < 16; i++)
				{
					CustomGraphColours[i] = Convert.ToInt32(thisGraphColours[i]);
				}				
			}
		}

		/// <summary>
		/// Turns mFontSettings into a Font and passes it through setTheFont on a fresh FontDialog,
		/// so the font box, size box and check boxes show it. It also paints lblColor with the
		/// graphics colour and lblBackColor with the text colour. Replay calls this for each item,
		/// so new items then use the font of the last item replayed.
		/// </summary>
		void selectFont()
		{
			System.Drawing.FontStyle FontStyle = FontStyle.Regular;

			// The flags are OR'ed into one FontStyle; both true gives Bold | Italic.
			if(mFontSettings.Bold)
				FontStyle = FontStyle | FontStyle.Bold;
			if(mFontSettings.Italic)
				FontStyle = FontStyle | FontStyle.Italic;
				
			System.Drawing.Font tempFont = new System.Drawing.Font(mFontSettings.FontName, (float)mFontSettings.FontSize, FontStyle);

			mFontDialog = new FontDialog();
			mFontDialog.Font = tempFont;
			setTheFont(mFontDialog);
			mFontDialog.Dispose();

			// Show current colours on the buttons
			Color tempColorShow = Color.FromArgb(mGraphAsInteger);
			lblColor.BackColor = tempColorShow;
			tempColorShow = Color.FromArgb(mTextColorAsInteger);
			lblBackColor.BackColor = tempColorShow;
		}
		
		/// <summary>
		/// Shows the font dialog without colour or effects. Any result but Cancel copies the font
		/// into the fields and stages it with saveOptions, while Apply updates the fields with the
		/// dialog still open through AppFontName_Apply.
		/// </summary>
		void AppFontName_Click(object sender, EventArgs e)
		{
			mFontDialog.ShowColor = false;
			mFontDialog.ShowEffects = false;
			mFontDialog.ShowApply = true;
			mFontDialog.Apply += new EventHandler(AppFontName_Apply);

			if(mFontDialog.ShowDialog() != DialogResult.Cancel)
			{
				setTheFont(mFontDialog);
				saveOptions();
			}
		}

		private void AppFontName_Apply(object theFontDialog, System.EventArgs e)
		{
			setTheFont((FontDialog)theFontDialog);
		}

		/// <summary>
		/// Copies a dialog's font into the read-only display controls and into mFontSettings.
		/// </summary>
		private void setTheFont(FontDialog thisFontDialog)
		{
			if(thisFontDialog.Font.Italic) 
			{
				chkItalic.Checked = true;
			}
			else
			{
				chkItalic.Checked = false;
			}

			if(thisFontDialog.Font.Bold) 
			{
				chkBold.Checked = true;

			} 
			else 
			{
				chkBold.Checked = false;
			}

			txtCurrentFont.Text = thisFontDialog.Font.Name;
		
			// The size shown is Convert.ToInt16 of SizeInPoints, which rounds half to even, while
			// the stored size is a truncating cast. A font of 11.5 therefore shows 12 but stores
			// 11.
			int thisSize = Convert.ToInt16(thisFontDialog.Font.SizeInPoints);
			Int16 thisProposedSize = System.Convert.ToInt16(thisFontDialog.Font.Size);

			txtCurrentFontPointSize.Text = thisSize.ToString();

			mFontSettings.FontName = thisFontDialog.Font.Name;
			float theFontSize = thisFontDialog.Font.Size;
			mFontSettings.FontSize = (int)theFontSize;
			mFontSettings.Italic = thisFontDialog.Font.Italic;
			mFontSettings.Bold = thisFontDialog.Font.Bold;
		}

		/// <summary>
		/// Handler of btnColorGraphics. It picks the graphics colour starting from the graphics
		/// custom set; on OK it updates lblColor, the colour and the set, stages options and
		/// recolours the selected tool button.
		/// </summary>
		void btnPickTextColor_Click(object sender, System.EventArgs e)
		{
			ColorDialog thisGraphicsColorDialog = new ColorDialog();
			thisGraphicsColorDialog.AllowFullOpen = true;		
			// Get the Custom Colours
			thisGraphicsColorDialog.CustomColors = CustomGraphColours;

			if (thisGraphicsColorDialog.ShowDialog() == DialogResult.OK)
			{
				lblColor.BackColor = thisGraphicsColorDialog.Color;
				mGraphAsInteger = thisGraphicsColorDialog.Color.ToArgb();

				// The dialog's custom set replaces the stored one, so colours the user added there
				// are kept and saved.
				CustomGraphColours = thisGraphicsColorDialog.CustomColors;

				saveOptions();
				Display3DShapes(mSelectedButtonIndex);
			}
		}

		/// <summary>
		/// Handler of btnColorText. It picks the text colour, starting at dark blue with the text
		/// custom set; on OK it updates lblBackColor, the colour and the set, and then does the
		/// same saving and recolouring.
		/// </summary>
		void btnPickGraphColor_Click(object sender, EventArgs e)
		{
			ColorDialog thisTextColorDialog = new ColorDialog();
			thisTextColorDialog.AllowFullOpen = true;
			thisTextColorDialog.Color = Color.DarkBlue;
			// Get the Custom Colours
			thisTextColorDialog.CustomColors = CustomTextColours;
			if (thisTextColorDialog.ShowDialog() == DialogResult.OK)
			{
				lblBackColor.BackColor = thisTextColorDialog.Color;
				mTextColorAsInteger = thisTextColorDialog.Color.ToArgb();
				
				CustomTextColours = thisTextColorDialog.CustomColors;

				saveOptions();
				Display3DShapes(mSelectedButtonIndex);
			}
		}

		/// <summary>
		/// Writes the font, both colours and both custom sets to the DrawPicture section and
		/// mirrors them in AppSettings. Bold and italic are written as "True" or "False". It does
		/// not call SaveSettings; PictEdit_Closing and saveWithDialogue call it afterwards.
		/// </summary>
		void saveOptions()
		{
			Translator.SaveSetting("DrawPicture","SaveFontName", mFontSettings.FontName);
			AppSettings.FontName = mFontSettings.FontName;

			Translator.SaveSetting("DrawPicture","SaveFontSize", mFontSettings.FontSize.ToString());
			AppSettings.FontSize = mFontSettings.FontSize;

			Translator.SaveSetting("DrawPicture","SaveFontBold", mFontSettings.Bold.ToString());
			AppSettings.FontBold = mFontSettings.Bold;

			Translator.SaveSetting("DrawPicture","SaveFontItalic", mFontSettings.Italic.ToString());
			AppSettings.FontItalic = mFontSettings.Italic;

			Translator.SaveSetting("DrawPicture","SaveTextColour", mTextColorAsInteger.ToString());
			AppSettings.TextColour = mTextColorAsInteger;
			Translator.SaveSetting("DrawPicture", "SaveGraphColour", mGraphAsInteger.ToString());
			AppSettings.GraphicsColour = mGraphAsInteger;

			string thisCustomTextColours = null;
			// Builds "a,b,...,p," from the 16 entries and cuts at the last comma, leaving 16
			// values with no trailing comma.
			for(int i = 0; i < 16; i++)
			{
				thisCustomTextColours += CustomTextColours[i].ToString() + ",";
			}
			thisCustomTextColours = thisCustomTextColours.Substring(0, thisCustomTextColours.LastIndexOf(","));

			Translator.SaveSetting("DrawPicture", "SaveTextCustomColours", thisCustomTextColours);

			AppSettings.TextCustomColours = thisCustomTextColours;

			string thisCustomGraphColours = null;
			for(int i = 0; i < 16; i++)
			{
				thisCustomGraphColours += CustomGraphColours[i].ToString() + ",";
			}
			thisCustomGraphColours = thisCustomGraphColours.Substring(0, thisCustomGraphColours.LastIndexOf(","));

			Translator.SaveSetting("DrawPicture", "SaveGraphCustomColours", thisCustomGraphColours);

			AppSettings.GraphicsCustomColours = thisCustomGraphColours;
		}

		/// <summary>
		/// Keeps the decoded bitmap as mImage and draws on a clone, mWorkImage. Both picture boxes
		/// show the clone and are sized to its pixel bounds, so an 800 by 600 picture makes mPB 800
		/// by 600 whatever its designer size. mGraph is rebuilt on the clone so every later draw
		/// goes into the image that is saved.
		/// </summary>
		void SetUpImageFromSelectedFile(Bitmap thisImage)
		{
			mImage = thisImage;
			mWorkImage = (Bitmap)mImage.Clone();

			GraphicsUnit Gunit = GraphicsUnit.Pixel;
			RectangleF imageRect = mWorkImage.GetBounds(ref Gunit);

			mPB.Height = (int)imageRect.Height;
			mPB.Width = (int)imageRect.Width;

			pictureBoxTemp.Height = mPB.Height;
			pictureBoxTemp.Width = mPB.Width;
			mPB.Image = mWorkImage;
			pictureBoxTemp.Image = mWorkImage;
			mGraph = Graphics.FromImage(mWorkImage);
			pictureBoxTemp.Refresh();
		}
		
		/// <summary>
		/// Rewinds mFS and decodes the working copy again, which discards all drawing. Any
		/// exception is caught and reported as false instead of being thrown.
		/// </summary>
		bool ResetPicture()
		{
			try
			{
				// Re-read image from file
				mFS.Seek(0, SeekOrigin.Begin);
				SetUpImageFromSelectedFile((Bitmap)Image.FromStream(mFS));
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Restores the unedited picture and forgets every item, so Undo has nothing left to
		/// replay.
		/// </summary>
		void btnReset_Click(object sender, EventArgs e)
		{
			bool rResult = ResetPicture();
			mDrawnItemList.Clear();
			btnUndo.Enabled = false;
		}	

		void drawX(Graphics thisGraph, Point thisPoint)
		{
			GraphicsPath thisPath = new GraphicsPath();
			Brush theBrush = new SolidBrush(Color.Red); 
			Pen strPen = new Pen(Color.Red);

			// Mark Start of new path
			thisPath.StartFigure();

			thisPath.AddLine(thisPoint.X,thisPoint.Y, thisPoint.X + 100, thisPoint.Y + 100);

			//  Mark path as closed
			thisPath.CloseFigure();

			// Smooth edges
			thisGraph.SmoothingMode = SmoothingMode.AntiAlias;

			//Create a graphic from the path filled with theBrush
			//and surround with a red pen 
			thisGraph.FillPath(theBrush, thisPath);
			thisGraph.DrawPath(strPen, thisPath);
			strPen.Dispose();
			thisPath.Dispose();
			theBrush.Dispose();
		}

		// True when the file name is already used by a picture or video of the observation
		bool isObservationFile(string FilePath)
		{
			// Collects the observation's picture and video names from data found through the
			// file's folder. It compares only the file-name part, ignoring case, so "Photo.JPG"
			// matches a listed "photo.jpg".
			XMLutilities thisXMLutilities = new XMLutilities();
			List<string> theseFiles = new List<string>();

			thisXMLutilities.GetObservationPictureList(Path.GetDirectoryName(FilePath) + EmbeddedStrings.ReadPackedString(12498), ref theseFiles);
			thisXMLutilities.GetObservationVideoList(Path.GetDirectoryName(FilePath) + EmbeddedStrings.ReadPackedString(12498), ref theseFiles);

			int thisIndex = theseFiles.FindIndex(name => name.ToLower() == Path.GetFileName(FilePath).ToLower());

			return thisIndex >= 0;
		}

		/// <summary>
		/// Undoes by rebuilding: reload the working copy, drop the newest record and replay the
		/// rest in order. Replay also restores each item's font, colours and tool, so afterwards
		/// the current settings are those of the last remaining item. With nothing left, Undo is
		/// disabled and no tool button is highlighted.
		/// </summary>
		private void btnUndo_Click(object sender, EventArgs e)
		{
			bool rResult = ResetPicture();
			if(mDrawnItemList.Count > 0) 
			{
				mDrawnItemList.Remove(mDrawnItemList[mDrawnItemList.Count - 1]);

				if(mDrawnItemList.Count > 0) 
				{
					foreach (string itemString in mDrawnItemList)  
					{
						// Redraw items on the picture
						RedisplayTheGraphicObject(itemString);
					}
				}
			}

			if(mDrawnItemList.Count == 0)
			{
				btnUndo.Enabled = false;
				Display3DShapes(-1);
			}
		}
		// end btnUndo_Click

		void RedisplayTheGraphicObject(string ItemString)
		{	
			// Parses one record from mDrawnItemList and draws it into mGraph. Field 0 is the tool
			// index and fields 1 and 2 the point. The item's font and colours are applied through
			// SetFontAndColorForDisplay before drawing, so it looks as it did when first made.
			string thisItemString = ItemString;

			char[] thisDelimiter = new char[]{','};
			string[] theseItemVariables = thisItemString.Split(thisDelimiter);

			// Convert.ToInt16 throws when the type field is not a number.
			int theType = System.Convert.ToInt16(theseItemVariables[0]);

			int x = 0;
			int y = 0;

			switch (theType) 
			{
				case 4:
					// Circle
					x = System.Convert.ToInt16(theseItemVariables[1]);
					y = System.Convert.ToInt16(theseItemVariables[2]);
					int size = System.Convert.ToInt16(theseItemVariables[3]);

					SetFontAndColorForDisplay(theseItemVariables, 4);

					drawTheSelectedEllipse(mGraph, x, y, size, (long)mGraphAsInteger);

					break;

				case 11:
					//Label
					x = System.Convert.ToInt16(theseItemVariables[1]);
					y = System.Convert.ToInt16(theseItemVariables[2]);
					// The label text may itself contain commas, so it is rebuilt from the fields
					// between the point and the six trailing ones. For
					// "11,10,20,Hi,there,Arial,12,True,False,-256,-65536" the split has 11 fields.
					// Then 11-9 = 2 text fields give "Hi,there", and the font name sits at index
					// 11-6 = 5.
					string thisLabel = string.Join(",", theseItemVariables, 3, theseItemVariables.Length - 9);

					SetFontAndColorForDisplay(theseItemVariables, theseItemVariables.Length - 6);
					drawTheText(mGraph, mFontDialog.Font, new Point(x,y), thisLabel, mTextColorAsInteger);
					break;

				default:
					x = System.Convert.ToInt16(theseItemVariables[1]);
					y = System.Convert.ToInt16(theseItemVariables[2]);

					SetFontAndColorForDisplay(theseItemVariables, 3);
					drawTheArrow(mGraph, theType, new Point(x,y), mGraphAsInteger);

					break;
			}

			// The replayed item's tool becomes the current tool and its button is highlighted.
			mSelectedButtonIndex = theType;
			showSelectedShape(mSelectedButtonIndex);
		}

		/// <summary>
		/// Position is the index of the font name in the record: 4 for circles (after the size
		/// field), the field after the text for labels, 3 for arrows. The five fields after it are size, bold, italic,
		/// text colour and graph colour.
		/// </summary>
		void SetFontAndColorForDisplay(string[] Args, int Position)
		{
			mFontSettings.FontName = Args[Position];
			// The size is parsed as a double because Font.Size was written with decimals.
			// Convert.ToInt16 then rounds half to even, so "12.5" gives 12 and "13.5" gives 14.
			double theFontSize = System.Convert.ToDouble(Args[Position + 1]);
			mFontSettings.FontSize = System.Convert.ToInt16(theFontSize);

			// Only the exact text "False", as written by bool.ToString, means not bold; any other
			// value means bold.
			if(Args[Position + 2] == "False") 
				mFontSettings.Bold = false;
			else
				mFontSettings.Bold = true;

			if(Args[Position + 3] == "False") 
				mFontSettings.Italic = false;
			else
				mFontSettings.Italic = true;

			mTextColorAsInteger = Convert.ToInt32(Args[Position + 4]);
			mGraphAsInteger = Convert.ToInt32(Args[Position + 5]);

			// Rebuilds mFontDialog's font from these values and repaints the colour swatches.
			selectFont();
		}

		#region Vectral to raster

		/// <summary>
		/// Draws arrow type Type as a closed polygon whose first point, the tip, is Location, with
		/// the shaft running away from it. Type 1 runs 45 px straight down so the arrow points up,
		/// type 3 runs 45 px right so it points left, and type 0 runs 31 px down and right. The
		/// shape is filled with Colour, outlined in black and anti-aliased; a type with no case
		/// adds no lines.
		/// </summary>
		void drawTheArrow(Graphics OutputGraph, int Type, Point Location, int Colour)
		{
			GraphicsPath thisPath = new GraphicsPath();
			Color thisColor = Color.FromArgb(Colour);
			Brush thisBrush = new SolidBrush(thisColor);
			Pen thisPen = new Pen(Color.Black);

			thisPath.StartFigure();
			switch (Type)
			{
				case 0:
					thisPath.AddLine(Location.X, Location.Y, Location.X + 15, Location.Y);
					thisPath.AddLine(Location.X + 15, Location.Y, Location.X + 8, Location.Y + 6);
					thisPath.AddLine(Location.X + 8, Location.Y + 6, Location.X + 31, Location.Y + 29);
					thisPath.AddLine(Location.X + 31, Location.Y + 29, Location.X + 31, Location.Y + 31);
					thisPath.AddLine(Location.X + 31, Location.Y + 31, Location.X + 29, Location.Y + 31);
					thisPath.AddLine(Location.X + 29, Location.Y + 31, Location.X + 6, Location.Y + 8);
					thisPath.AddLine(Location.X + 6, Location.Y + 8, Location.X, Location.Y + 15);
					thisPath.AddLine(Location.X, Location.Y + 15, Location.X, Location.Y);
					break;

				case 1:
					thisPath.AddLine(Location.X, Location.Y, Location.X + 8, Location.Y + 6);
					thisPath.AddLine(Location.X + 8, Location.Y + 6, Location.X + 1, Location.Y + 6);
					thisPath.AddLine(Location.X + 1, Location.Y + 6, Location.X + 1, Location.Y + 45);
					thisPath.AddLine(Location.X + 1, Location.Y + 45, Location.X - 1, Location.Y + 45);
					thisPath.AddLine(Location.X - 1, Location.Y + 45, Location.X - 1, Location.Y + 6);
					thisPath.AddLine(Location.X - 1, Location.Y + 6, Location.X - 8, Location.Y + 6);
					break;

				case 2:
					thisPath.AddLine(Location.X, Location.Y, Location.X, Location.Y + 15);
					thisPath.AddLine(Location.X, Location.Y + 15, Location.X - 6, Location.Y + 8);
					thisPath.AddLine(Location.X - 6, Location.Y + 8, Location.X - 29, Location.Y + 31);
					thisPath.AddLine(Location.X - 29, Location.Y + 31, Location.X - 31, Location.Y + 31);
					thisPath.AddLine(Location.X - 31, Location.Y + 31, Location.X - 31, Location.Y + 29);
					thisPath.AddLine(Location.X - 31, Location.Y + 29, Location.X - 8, Location.Y + 6);
					thisPath.AddLine(Location.X - 8, Location.Y + 6, Location.X - 15, Location.Y);
					thisPath.AddLine(Location.X - 15, Location.Y, Location.X, Location.Y);
					break;

				case 3:
					thisPath.AddLine(Location.X, Location.Y, Location.X + 6, Location.Y - 8);
					thisPath.AddLine(Location.X + 6, Location.Y - 8, Location.X + 6, Location.Y - 1);
					thisPath.AddLine(Location.X + 6, Location.Y - 1, Location.X + 45, Location.Y - 1);
					thisPath.AddLine(Location.X + 45, Location.Y - 1, Location.X + 45, Location.Y + 1);
					thisPath.AddLine(Location.X + 45, Location.Y + 1, Location.X + 6, Location.Y + 1);
					thisPath.AddLine(Location.X + 6, Location.Y + 1, Location.X + 6, Location.Y + 8);
					thisPath.AddLine(Location.X + 6, Location.Y + 8, Location.X, Location.Y);
					break;

				case 5:
					thisPath.AddLine(Location.X, Location.Y, Location.X - 6, Location.Y - 8);
					thisPath.AddLine(Location.X - 6, Location.Y - 8, Location.X - 6, Location.Y - 1);
					thisPath.AddLine(Location.X - 6, Location.Y - 1, Location.X - 45, Location.Y - 1);
					thisPath.AddLine(Location.X - 45, Location.Y - 1, Location.X - 45, Location.Y + 1);
					thisPath.AddLine(Location.X - 45, Location.Y + 1, Location.X - 6, Location.Y + 1);
					thisPath.AddLine(Location.X - 6, Location.Y + 1, Location.X - 6, Location.Y + 8);
					thisPath.AddLine(Location.X - 6, Location.Y + 8, Location.X, Location.Y);
					break;

				case 6:
					thisPath.AddLine(Location.X, Location.Y, Location.X, Location.Y - 15);
					thisPath.AddLine(Location.X, Location.Y - 15, Location.X + 6, Location.Y - 8);
					thisPath.AddLine(Location.X + 6, Location.Y - 8, Location.X + 29, Location.Y - 31);
					thisPath.AddLine(Location.X + 29, Location.Y - 31, Location.X + 31, Location.Y - 31);
					thisPath.AddLine(Location.X + 31, Location.Y - 31, Location.X + 31, Location.Y - 29);
					thisPath.AddLine(Location.X + 31, Location.Y - 29, Location.X + 8, Location.Y - 6);
					thisPath.AddLine(Location.X + 8, Location.Y - 6, Location.X + 15, Location.Y);
					thisPath.AddLine(Location.X + 15, Location.Y, Location.X, Location.Y);
					break;

				case 7:
					thisPath.AddLine(Location.X, Location.Y, Location.X + 8, Location.Y - 6);
					thisPath.AddLine(Location.X + 8, Location.Y - 6, Location.X + 1, Location.Y - 6);
					thisPath.AddLine(Location.X + 1, Location.Y - 6, Location.X + 1, Location.Y - 45);
					thisPath.AddLine(Location.X + 1, Location.Y - 45, Location.X - 1, Location.Y - 45);
					thisPath.AddLine(Location.X - 1, Location.Y - 45, Location.X - 1, Location.Y - 6);
					thisPath.AddLine(Location.X - 1, Location.Y - 6, Location.X - 8, Location.Y - 6);
					break;

				case 8:
					thisPath.AddLine(Location.X, Location.Y, Location.X - 15, Location.Y);
					thisPath.AddLine(Location.X - 15, Location.Y, Location.X - 8, Location.Y - 6);
					thisPath.AddLine(Location.X - 8, Location.Y - 6, Location.X - 31, Location.Y - 29);
					thisPath.AddLine(Location.X - 31, Location.Y - 29, Location.X - 31, Location.Y - 31);
					thisPath.AddLine(Location.X - 31, Location.Y - 31, Location.X - 29, Location.Y - 31);
					thisPath.AddLine(Location.X - 29, Location.Y - 31, Location.X - 6, Location.Y - 8);
					thisPath.AddLine(Location.X - 6, Location.Y - 8, Location.X, Location.Y - 15);
					thisPath.AddLine(Location.X, Location.Y - 15, Location.X, Location.Y);
					break;
			}

			thisPath.CloseFigure();
			OutputGraph.SmoothingMode = SmoothingMode.AntiAlias;
			OutputGraph.FillPath(thisBrush, thisPath);
			OutputGraph.DrawPath(thisPen, thisPath);

			thisPen.Dispose();
			thisPath.Dispose();
			thisBrush.Dispose();
			// Makes mPB repaint from mWorkImage so the new item appears.
			mPB.Refresh();
		}

		/// <summary>
		/// Draws the text with its left edge at point.X and its middle on point.Y. It is drawn
		/// first in black at eight 1 px offsets and then in the chosen colour, which gives an
		/// outline. A height of 19.6 is cast to 19 and halved by integer division to 9, so drawing
		/// starts at Y - 9. Empty text draws nothing, though picDemo_MouseUp still records it.
		/// </summary>
		void drawTheText(Graphics gfx, Font font, Point point, string text, int colorAsInteger)
		{
			if (text.Length > 0)
			{
				int deltaTextX, deltaTextY;

				System.Drawing.SizeF thisStringSize;
				thisStringSize = gfx.MeasureString(text, font);

				deltaTextX = point.X;
				deltaTextY = point.Y - (int)thisStringSize.Height / 2;

				Color tempColor = Color.FromArgb(colorAsInteger);
				Brush thisBrushForeGround = new SolidBrush(tempColor);
				Brush thisBrushOutline = new SolidBrush(Color.Black);

				// Draw a black outline around the text so that it stands out on the picture
				try
				{
					gfx.DrawString(text, font, thisBrushOutline, new Point(deltaTextX + 1, deltaTextY));
					gfx.DrawString(text, font, thisBrushOutline, new Point(deltaTextX - 1, deltaTextY));
					gfx.DrawString(text, font, thisBrushOutline, new Point(deltaTextX, deltaTextY + 1));
					gfx.DrawString(text, font, thisBrushOutline, new Point(deltaTextX, deltaTextY - 1));
					gfx.DrawString(text, font, thisBrushOutline, new Point(deltaTextX + 1, deltaTextY - 1));
					gfx.DrawString(text, font, thisBrushOutline, new Point(deltaTextX - 1, deltaTextY - 1));
					gfx.DrawString(text, font, thisBrushOutline, new Point(deltaTextX + 1, deltaTextY + 1));
					gfx.DrawString(text, font, thisBrushOutline, new Point(deltaTextX - 1, deltaTextY + 1));
					gfx.DrawString(text, font, thisBrushForeGround, new Point(deltaTextX, deltaTextY));
				}
				catch
				{
				}

				gfx.DrawString(text, font, thisBrushForeGround, new Point(deltaTextX, deltaTextY));

				thisBrushOutline.Dispose();
				thisBrushForeGround.Dispose();
				mPB.Refresh();
			}
		}
		
		/// <summary>
		/// Draws three rings centred on the point: black at Diameter-2, the colour from
		/// mGraphAsInteger at Diameter, and black at Diameter+2. A diameter of 50 at (100,100) puts
		/// the coloured ring's bounding box at (75,75) with size 50.
		/// </summary>
		void drawTheSelectedEllipse(Graphics OutputGraph, int CentreX, int CentreY, int Diameter, long ColorAsInteger)
		{
			Color tempColor = Color.FromArgb(mGraphAsInteger);

			// Draw a 3 pixel wide ring around the selected location
			OutputGraph.DrawEllipse(new Pen(Color.Black),
				CentreX - Diameter / 2 + 1, CentreY - Diameter / 2 + 1, Diameter - 2, Diameter - 2);

			OutputGraph.DrawEllipse(new Pen(tempColor),
				CentreX - Diameter / 2, CentreY - Diameter / 2, Diameter, Diameter);

			OutputGraph.DrawEllipse(new Pen(Color.Black),
				CentreX - Diameter / 2 - 1, CentreY - Diameter / 2 - 1, Diameter + 2, Diameter + 2);

			mPB.Refresh();
		}	

		void drawTheSelectedEllipse(int StartX, int StartY, int EndX, int EndY, Color Colour)
		{
			int diameter = getDiameterFromCoordinates(StartX, StartY, EndX, EndY);
			int radius = getRadiusFromCoordinates(StartX, StartY, EndX, EndY);

			mGraph.DrawEllipse(new Pen(Colour), StartX - radius, StartY - radius, diameter, diameter);
			mPB.Refresh();
		}
		
		/// <summary>
		/// Straight-line distance between the two points, truncated: (100,100) to (130,140) gives
		/// 50. picDemo_MouseUp uses this distance as the circle's diameter and the rubber band uses
		/// half of it as a radius, so the preview matches the result.
		/// </summary>
		int getDiameterFromCoordinates(int CentreX, int CentreY, int X, int Y)
		{
			return (int)Math.Sqrt(Math.Pow(CentreX - X, 2) + Math.Pow(CentreY - Y, 2));
		}

		/// <summary>
		/// Half the distance by integer division, so 51 gives 25.
		/// </summary>
		int getRadiusFromCoordinates(int CentreX, int CentreY , int X, int Y)
		{
			return getDiameterFromCoordinates(CentreX, CentreY, X, Y) / 2;
		}

		#endregion

		#region Form Event Handlers

		/// <summary>
		/// Runs however the form closes. It stages options, writes them with SaveSettings and
		/// closes the working-copy stream if it was opened.
		/// </summary>
		private void PictEdit_Closing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			saveOptions();
			Translator.SaveSettings();

			if (mFS != null) 
			{
				mFS.Close();
			}
		}

		private void grpGraphics_Enter(object sender, EventArgs e)
		{
		}

		private void grpTextProperties_Enter(object sender, EventArgs e)
		{
		}

		private void lblColor_Click(object sender, EventArgs e)
		{
		}

		private void lblBackColor_Click(object sender, EventArgs e)
		{
		}

		#endregion

		/// <summary>
		/// Set only by the five-argument ShowDialog. When true, an auto-numbered save still goes
		/// through the Save As dialog.
		/// </summary>
		bool showAutoNumberSaveDialogue = false;

		/// <summary>
		/// With no drawn items, nothing is written and the form ends with OK. With items and
		/// mSaveOriginalFile false, the Save As loop decides. With mSaveOriginalFile true, the name
		/// may be auto-numbered, and then either the Save As loop runs or the image overwrites
		/// mFileName as JPEG. Setting DialogResult on the modal form ends ShowDialog.
		/// </summary>
		void btnSave_Click(object sender, EventArgs e)
		{
			if (!mSaveOriginalFile)
			{
				if (mDrawnItemList.Count > 0)
				{
					saveWithDialogue();
					return;
				}
			}
			else if (mDrawnItemList.Count > 0)
			{
				// Auto-numbering replaces mFileName before either save path reads it.
				if(mAutoNumber)
					getTheFileNameAndIncrement();

				// The Save As dialog writes the image itself and sets the dialog result;
				// otherwise the image is written to mFileName.
				if(showAutoNumberSaveDialogue)
				{
					saveWithDialogue();
					return;
				}
				else if (File.Exists(mFileName)) 
				{
					File.SetAttributes(mFileName, FileAttributes.Normal);
					File.Delete(mFileName);
				}

				// Written through a file stream, so that a path given with backslashes resolves as
				// in the other file calls.
				using (FileStream thisStream = new FileStream(mFileName, FileMode.Create))
					mWorkImage.Save (thisStream, System.Drawing.Imaging.ImageFormat.Jpeg);
				saveOptions();
			}

			this.DialogResult  = DialogResult.OK;

			base.Dispose();
		}

		/// <summary>
		/// Loops on a Save As dialog until the user cancels or a JPEG is written. The result is set
		/// to Cancel first, so cancelling the dialog ends the editor with Cancel once the click
		/// handler returns. A name already used by an observation picture or video is refused with
		/// a message and the dialog reopens on the original name; a failed write shows and logs the
		/// exception and reopens the dialog.
		/// </summary>
		void saveWithDialogue()
		{
			SaveFileDialog thisSaveDialog = new SaveFileDialog();
			thisSaveDialog.Filter = EmbeddedStrings.ReadPackedString(35136);
			thisSaveDialog.InitialDirectory = Path.GetDirectoryName(mFileName);
			thisSaveDialog.AddExtension = true;
			thisSaveDialog.FileName = Path.GetFileNameWithoutExtension(mFileName);

			this.DialogResult = DialogResult.Cancel;

			bool finished = false;
			while (!finished)
			{
				if (thisSaveDialog.ShowDialog() != DialogResult.OK)
				{
					finished = true;
				}
				else if (isObservationFile(thisSaveDialog.FileName))
				{
					// The name is already used by the observation, ask for another one
					string thisMessage = string.Format(EmbeddedStrings.ReadPackedString(35161), mFileExistsMessage1, mFileExistsMessage2);
					MessageBox.Show(thisMessage, Path.GetFileName(thisSaveDialog.FileName), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					thisSaveDialog.FileName = Path.GetFileNameWithoutExtension(mFileName);
				}
				else
				{
					try
					{
						if (File.Exists(thisSaveDialog.FileName))
						{
							File.SetAttributes(thisSaveDialog.FileName, FileAttributes.Normal);
							File.Delete(thisSaveDialog.FileName);
						}

						mWorkImage.Save(thisSaveDialog.FileName, System.Drawing.Imaging.ImageFormat.Jpeg);

						// The file's folder is remembered for the next save.
						string thisFolder = Path.GetDirectoryName(thisSaveDialog.FileName);
						Translator.SaveSetting("DrawPicture", EmbeddedStrings.ReadPackedString(35178), thisFolder);
						AppSettings.EditFormSaveFolder = thisFolder;

						saveOptions();
						Translator.SaveSettings();
						// On success the stream is closed, mFileName becomes the chosen path that
						// GetFileName returns, and the result becomes OK.
						mFS.Close();

						mFileName = thisSaveDialog.FileName;
						this.DialogResult = DialogResult.OK;
						finished = true;
						base.Dispose();
					}
					catch (Exception ex)
					{
						string thisError = ex.ToString() + EmbeddedStrings.ReadPackedString(416) + ex.Source.ToString();
						MessageBox.Show(thisError);
						AppSettings.AppendToExceptionFile(ex);
					}
				}
			}
		}

		void getTheFileNameAndIncrement()
		{
			// AppSettings derives the next numbered JPG name from mFileName.
			mFileName = AppSettings.GetNextJPGNumberString(mFileName);
		}

		/// <summary>
		/// If any items have been drawn, a Yes/No question is asked and No keeps the editor open.
		/// Otherwise options are staged, the stream is closed and the editor ends with Cancel.
		/// </summary>
		void exitForm()
		{
			if (mDrawnItemList.Count > 0)
			{
				if (MessageBox.Show(mExitMessage, mExitCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
					return;
			}

			saveOptions();
			mFS.Close();
			this.DialogResult = DialogResult.Cancel;
			base.Dispose();
		}

		void btnExit_Click(object sender, EventArgs e)
		{
			exitForm();
		}

		void PictEdit_KeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				// Ctrl+Shift+Q runs DataExporter.Export on the product's folder under the Personal
				// folder, then reloads the captions with getObjectOptions. It works only when a
				// file named product name plus "top.dat" exists in the Personal folder, and any
				// exception is swallowed.
				if (File.Exists(
					Environment.GetFolderPath(
					System.Environment.SpecialFolder.Personal) + "\\" + Application.ProductName + "top.dat"))
				{
					if (e.KeyCode == Keys.Q)
					{
						if ((e.Modifiers == (Keys.Control | Keys.Shift)))
						{
							DataExporter thisExporter = new DataExporter();
							thisExporter.Export(
								Environment.GetFolderPath(
								System.Environment.SpecialFolder.Personal) + "\\" + Application.ProductName,
								"Ralbevan.dll", AppSettings.CurrentLanguage.ToString(), "ModuleInitialTitle");
							e.Handled = true;

							getObjectOptions();
						}
					}
				}
			}
			catch
			{
			}
		}

		protected override void Dispose( bool disposing )
		{
			// The designer container holds ttShowTips, so it is disposed before the base form.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void picDemo_MouseEnter(object sender, System.EventArgs e)
		{
			// The tool's cursor is set on the whole form, but only while the pointer is over the
			// picture; MouseLeave restores the default.
			this.Cursor = mCursor;
		}

		private void picDemo_MouseLeave(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.Default;
		}

		private void picDemo_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Only a left press with no pending press point records the point and arms the rubber
			// band. A right press while mDrawEllipse is true clears that flag and invalidates the
			// form. Arrow and label tools draw on mouse-up, and their press point stays set until
			// a tool button is clicked.
			if (mCurrentLineX == -1) // not currently drawing a circle
			{
				if (mCurrentLineY == -1)
				{
					if (e.Button == System.Windows.Forms.MouseButtons.Left)
					{
						mMouseDown = true;
						mCurrentLineX = e.X;
						mCurrentLineY = e.Y;
						mResizingLine = false;
						return;
					}

					if (e.Button == System.Windows.Forms.MouseButtons.Right && mDrawEllipse)
					{
						mDrawEllipse = false;
						this.Invalidate();
					}
				}
			}
		}
		
		private void picDemo_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Commits an item for the current tool. It builds the record from mFontDialog's font
			// and both colours, appends it to mDrawnItemList, draws it into mWorkImage, copies to
			// pictureBoxTemp and enables Undo. Circles are centred on the press point; labels and
			// arrows use the release point.
			mMouseDown = false;
			mResizingLine = false;
			mDrawEllipse = true;

			string thisItemString;

			switch (mSelectedButtonIndex)
			{
				case 4:
					// Circle
					int size = getDiameterFromCoordinates(mCurrentLineX, mCurrentLineY, e.X, e.Y);

					// A click with no drag makes a zero-size circle, which is ignored. The press
					// point is cleared so the next mouse-down starts a new circle.
					if (size == 0)
					{
						mCurrentLineX = -1;
						mCurrentLineY = -1;
						break;
					}

					// Store Command in list
					thisItemString = mSelectedButtonIndex.ToString() + "," + mCurrentLineX + "," + mCurrentLineY + "," +
						size + "," +
						mFontDialog.Font.Name + "," + mFontDialog.Font.Size + "," + mFontDialog.Font.Bold + "," + mFontDialog.Font.Italic
						+ "," + mTextColorAsInteger.ToString() + "," + mGraphAsInteger.ToString();

					mDrawnItemList.Add(thisItemString);
					drawTheSelectedEllipse(mGraph, mCurrentLineX, mCurrentLineY, size, (long)mGraphAsInteger);

					BitBlt(pictureBoxTemp.Handle, 0, 0, mPB.Width, mPB.Height, mPB.Handle, 0, 0, cSRCCOPY);
					pictureBoxTemp.Refresh();

					mCurrentLineX = -1;
					mCurrentLineY = -1;

					break;

				case 11:
					//Label
					thisItemString = mSelectedButtonIndex.ToString() + "," + e.X.ToString() + "," + e.Y.ToString() + "," + txtText.Text + "," +
						mFontDialog.Font.Name + "," + mFontDialog.Font.Size + "," + mFontDialog.Font.Bold + "," + mFontDialog.Font.Italic +
						"," + mTextColorAsInteger.ToString() + "," + mGraphAsInteger.ToString();

					mDrawnItemList.Add(thisItemString);

					drawTheText(mGraph, mFontDialog.Font, new Point(e.X, e.Y), txtText.Text, mTextColorAsInteger);
					BitBlt(pictureBoxTemp.Handle, 0, 0, mPB.Width, mPB.Height, mPB.Handle, 0, 0, cSRCCOPY);
					pictureBoxTemp.Refresh();
					break;

				// Any index other than 4 and 11 takes this branch and is drawn by drawTheArrow,
				// including -1 before a tool is chosen.
				default:
					// Store Command in list
					thisItemString = mSelectedButtonIndex.ToString() + "," + e.X.ToString() + "," + e.Y.ToString() +
						"," + mFontDialog.Font.Name + "," + mFontDialog.Font.Size + "," + mFontDialog.Font.Bold + "," + mFontDialog.Font.Italic
						+ "," + mTextColorAsInteger.ToString() + "," + mGraphAsInteger.ToString();

					mDrawnItemList.Add(thisItemString);
					drawTheArrow(mGraph, mSelectedButtonIndex, new Point(e.X,e.Y), mGraphAsInteger);

					BitBlt(pictureBoxTemp.Handle, 0, 0, mPB.Width, mPB.Height, mPB.Handle, 0, 0, cSRCCOPY);
					pictureBoxTemp.Refresh();
					break;
			}
			btnUndo.Enabled = true;
		}

		private void picDemo_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The rubber band runs only for the circle tool while a left press is held. The
			// previous preview is drawn again at its old end point to remove it, and then a new
			// one is drawn to the current point.
			if (mSelectedButtonIndex == 4)
			{
				if (mMouseDown)
				{
					// Remove the previous rubber band circle before drawing the new one
					if (mResizingLine)
					{
						displayResizingLine(mCurrentLineX, mCurrentLineY, mLastResizingX, mLastResizingY);
					}

					displayResizingLine(mCurrentLineX, mCurrentLineY, e.X, e.Y);
					mResizingLine = true;

					mLastResizingX = e.X;
					mLastResizingY = e.Y;
				}
			}
		}

		/// <summary>
		/// Draws the preview through a Graphics on mPB's window rather than on mWorkImage, so it
		/// appears only on screen and never enters the saved bitmap. Its box is centred on the
		/// press point with a radius of half the drag distance.
		/// </summary>
		private void displayResizingLine(int LineStartX, int LineStartY, int LineEndX, int LineEndY)
		{
			Graphics thisGraph = Graphics.FromHwnd(mPB.Handle);
			RubberbandCircle.RubberbandCircle thisCircle = new RubberbandCircle.RubberbandCircle();

			int radius = getRadiusFromCoordinates(LineStartX, LineStartY, LineEndX, LineEndY);

			thisCircle.DrawXORCircle(thisGraph, LineStartX - radius, LineStartY - radius, LineStartX + radius, LineStartY + radius);
		}
	}
}
