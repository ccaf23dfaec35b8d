/*
 * Dialog that builds a fault code by filling in a template example that contains "???"
 * placeholders. On load it splits the template's Rule2 list, finds the placeholder spans with
 * FindallSpots, and creates one more text box than there are spans; when constructed from an
 * existing code it also prefills those boxes with the template text between spans. Each text box
 * event and each 100 ms timer tick invalidates the form. Each paint rebuilds the combined string
 * with Update_Code and draws it, boxing any remaining "???" in red. OK refuses while any box still
 * contains "???"; otherwise it copies the built string and the rules into FaultCode.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Timers;
using Support;

namespace Ralbevan
{
	public class CodeBuilder : Form
	{
		private System.ComponentModel.IContainer components = null;
		private Button OKButton;
		private Button CancelButton;
		private Label MachineLabel;
		private Label Label2;
		private Label Label4;
		private Label Label6;
		private ToolTip ToolTip;
		private string OverlayText;
		private CaldeRex AppSettings;
		private SettingsManager Translator;
		/// <summary>
		/// Holds the Count + 1 text boxes created in CodeBuilder_Load, indexed 0..Count for the
		/// spans in m_rangelist1.
		/// </summary>
		private TextBoxArray m_array = null;
		private Sewer.SewerCodeTemplate m_ST;
		private Sewer.SewerCode m_Fault_Code;
		private string m_overlaydef;
		/// <summary>
		/// Set in CodeBuilder_Load to the Rule2 part count plus one, or to 0 when Rule2 is empty;
		/// only the greater-than-zero test on it gates the tab index numbering.
		/// </summary>
		private int m_itotal;
		private int m_iRule2;
		private int m_icount;
		private string m_Stringbuild;
		/// <summary>
		/// Placeholder spans found in the built string m_Stringbuild, as opposed to m_rangelist1,
		/// which holds the spans in the template example.
		/// </summary>
		private List<CharacterRange> m_rangelist;
		private System.Timers.Timer m_TMR;
		private string Code;
		/// <summary>
		/// True only for the constructor taking an existing SewerCode, so that CodeBuilder_Load
		/// prefills the text boxes from the example.
		/// </summary>
		private bool m_doit;
		private string[] m_ar;
		private List<CharacterRange> m_rangelist1;

		public CodeBuilder(Sewer.SewerCodeTemplate ST, string NewCode) : base()
		{
			Translator = new SettingsManager();
			AppSettings = CaldeRex.Instance;
			InitializeComponent();
			m_ST = ST;
			m_Fault_Code = new Sewer.SewerCode();
			Code = NewCode;
			// Fires every 100 ms once CodeBuilder_Load enables it, forcing a repaint; OK and
			// Cancel turn it off again.
			m_TMR = new System.Timers.Timer(100);
			m_TMR.Elapsed += OnTimedEvent;
			m_TMR.Enabled = false;
			m_doit = false;
		}

		public CodeBuilder(Sewer.SewerCode Sin)
		   : base()
		{
			Translator = new SettingsManager();
			AppSettings = CaldeRex.Instance;
			InitializeComponent();
			// Copies the existing code's definition and rules into the template, so the rest of
			// the form treats the definition as the example to split.
			m_ST.Example1 = Sin.Definition;
			m_ST.Rule1 = Sin.Rule1;
			m_ST.Rule2 = Sin.Rule2;
			m_ST.Rule3 = Sin.Rule3;
			m_Fault_Code = new Sewer.SewerCode();
			Code = Sin.Code;
			m_TMR = new System.Timers.Timer(100);
			m_TMR.Elapsed += OnTimedEvent;
			m_TMR.Enabled = false;
			m_doit = true;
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
			components = new System.ComponentModel.Container();
			OKButton = new Button();
			CancelButton = new Button();
			MachineLabel = new Label();
			Label2 = new Label();
			Label4 = new Label();
			Label6 = new Label();
			ToolTip = new ToolTip(components);
			SuspendLayout();

			//
			// OKButton
			//
			OKButton.Location = new Point(200, 341);
			OKButton.Name = "OKButton";
			OKButton.Size = new Size(144, 38);
			OKButton.TabIndex = 0;
			OKButton.Text = "OK";
			OKButton.UseVisualStyleBackColor = true;
			OKButton.Click += OKButton_Click;

			//
			// CancelButton
			//
			CancelButton.DialogResult = DialogResult.Cancel;
			CancelButton.Location = new Point(440, 341);
			CancelButton.Name = "CancelButton";
			CancelButton.Size = new Size(144, 38);
			CancelButton.TabIndex = 1;
			CancelButton.Text = "Cancel";
			CancelButton.UseVisualStyleBackColor = true;
			CancelButton.Click += CancelButton_Click;

			//
			// MachineLabel
			//
			MachineLabel.Location = new Point(114, 36);
			MachineLabel.Name = "MachineLabel";
			MachineLabel.Size = new Size(527, 27);
			MachineLabel.TabIndex = 9;
			MachineLabel.Text = "...";

			//
			// Label2
			//
			Label2.Location = new Point(7, 36);
			Label2.Name = "Label2";
			Label2.Size = new Size(104, 27);
			Label2.TabIndex = 8;
			Label2.Text = "Machine";
			Label2.TextAlign = ContentAlignment.TopRight;

			//
			// Label4
			//
			Label4.Location = new Point(114, 9);
			Label4.Name = "Label4";
			Label4.Size = new Size(527, 27);
			Label4.TabIndex = 11;
			Label4.Text = "...";

			//
			// Label6
			//
			Label6.Location = new Point(7, 9);
			Label6.Name = "Label6";
			Label6.Size = new Size(104, 27);
			Label6.TabIndex = 10;
			Label6.Text = "Label";
			Label6.TextAlign = ContentAlignment.TopRight;

			//
			// CodeBuilder
			//
			AcceptButton = OKButton;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			base.CancelButton = CancelButton;
			ClientSize = new Size(794, 403);
			ControlBox = false;
			Controls.Add(Label4);
			Controls.Add(Label6);
			Controls.Add(MachineLabel);
			Controls.Add(Label2);
			Controls.Add(CancelButton);
			Controls.Add(OKButton);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			Name = "CodeBuilder";
			StartPosition = FormStartPosition.CenterParent;
			Text = "CodeBuilder";
			Load += CodeBuilder_Load;
			Paint += CodeBuilder_Paint;
			KeyDown += CodeBuilder_KeyDown;
			ResumeLayout(false);
		}

		public Sewer.SewerCode FaultCode
		{
			// Filled only when OK succeeds; otherwise it stays the blank SewerCode created in the
			// constructor.
			get { return m_Fault_Code; }
		}

		public void OnTimedEvent(Object source, ElapsedEventArgs e)
		{
			Invalidate();
		}

		private void OKButton_Click(object sender, EventArgs e)
		{
			// The bound is inclusive because there are Count + 1 text boxes: one before each
			// placeholder and one after the last.
			for (int j = 0; j <= m_rangelist1.Count; j++)
			{
				if (m_array[j].Text.IndexOf("???") != -1)
				{
					DialogResult dr = MessageBox.Show(m_overlaydef, "",
												 MessageBoxButtons.OK,
												 MessageBoxIcon.Exclamation);
					bool aaaa = m_array[j].Focus();

					return;
				}
			}

			m_TMR.Enabled = false;

			DialogResult = DialogResult.OK;

			m_Fault_Code.Code = Code;
			// m_Stringbuild is whatever the most recent paint built through Update_Code.
			m_Fault_Code.Definition = m_Stringbuild;
			m_Fault_Code.Rule1 = m_ST.Rule1.ToString();
			m_Fault_Code.Rule2 = m_ST.Rule2.ToString();
			m_Fault_Code.Rule3 = m_ST.Rule3;

			Hide();
		}

		private void CancelButton_Click(object sender, EventArgs e)
		{
			m_TMR.Enabled = false;
			DialogResult = DialogResult.Cancel;
		}

		private void CodeBuilder_Load(object sender, EventArgs e)
		{
			SetText();

			// get Rule Strings
			m_ar = m_ST.Rule2.Split(',');
			m_itotal = m_ar.Length;
			m_iRule2 = m_itotal;
			m_itotal++;

			int TextBoxWidth = 600;
			int TextBoxHeight = 40;
			int
			 delta = 40;
			// Despite its name this is the top offset: box i sits at 80 + i * 40, so box 0 is at
			// 80 and box 1 is at 120.
			int width = 80;
			int left = 100;

			m_array = new TextBoxArray(this);

			TextBoxArrayHandler handler = new TextBoxArrayHandler(OnMyHandler);
			m_array.Event += handler;

			// The ranges must be known before the boxes are made, since their count decides how
			// many boxes are added.
			m_rangelist1 = FindallSpots(m_ST.Example1, "???");
			for (int i = 0; i <= m_rangelist1.Count; i++)
			{
				TextBox aa = m_array.AddNewTextBox();

				m_array[i].Left = left;
				m_array[i].Top = width + i * delta;
				m_array[i].Height = TextBoxHeight;
				m_array[i].Width = TextBoxWidth;
			}

			// "".Split(',') yields one element, so without this reset an empty Rule2 would leave
			// m_itotal at 2.
			if (m_ST.Rule2 == "")
			{
				m_itotal = 0;
				m_iRule2 = m_itotal;
			}

			// Add numbers to the tab indexes for all text boxes
			if (m_itotal > 0)
			{
				// Only the first Count boxes get numbered; the trailing box keeps whatever index
				// the array gave it.
				for ( int ii = 0; ii < m_rangelist1.Count; ii++)
				{
					m_array[ii].TabIndex = ii;
				}
			}

			MachineLabel.Text = m_ST.Usage;
			Label4.Text = m_ST.Example1;

			if (m_doit)
			{
				Label6.Text = OverlayText;
				placetext(m_ST.Example1);
			}

			m_TMR.Enabled = true;
			// Lets CodeBuilder_KeyDown see key presses before the focused text box does.
			KeyPreview = true;
		}

		/// <summary>
		/// Returns one range per non-overlapping occurrence of word; s holds the text after the
		/// latest match and the loop stops when it has no further match. For "a???b???" this gives
		/// (1,3) then (5,3).
		/// </summary>
		private List<CharacterRange> FindWord(string text, string word)
		{
			string s = string.Empty;
			List<CharacterRange> rangelist = new List<CharacterRange>();
			int count = 0;
			int withneeditemp = 0;

			s = text;

			if (text.IndexOf(word) != -1)
			{
				while (s.IndexOf(word) != -1)
				{
					s = text.Substring(text.IndexOf(word, count) + word.Length);

					count = text.IndexOf(word, count);

					CharacterRange range = new CharacterRange(count, word.Length);

					count += word.Length;

					rangelist.Add(range);
					withneeditemp++;
				}
			}
			return rangelist;
		}

		private List<CharacterRange> FindallSpots(string text, string word)
		{
			string s = string.Empty;
			List<CharacterRange> rangelist = new List<CharacterRange>();
			int count = 0;
			int withneeditemp = 0;

			s = text;

			string a = string.Empty;

			if (text.IndexOf(word) != -1)
			{

				// The localized setting names a multi-character span in the example that is
				// treated as a single placeholder region.
				a = Translator.ReadSetting("Code Builder Message" + AppSettings.CurrentLanguage.ToString(), "AXB", "@XAXB_0");
				if (s.IndexOf(a) != -1)
				{

					// With exactly three Rule2 parts, the whole result is that one span, whatever
					// other "???" the text holds.
					if (m_ar.Length == 3)
					{
						count = text.IndexOf(a, count);

						CharacterRange range = new CharacterRange(count, a.Length);

						rangelist.Add(range);
						return rangelist;
					}
					int firstone = text.IndexOf(a, count);
					bool isflg = false;
					while (s.IndexOf(word) != -1)
					{
						s = text.Substring(text.IndexOf(word, count) + word.Length);
						count = text.IndexOf(word, count);

						CharacterRange range = new CharacterRange(count, word.Length);

						count += word.Length;

						// Matches before the span are kept as they are, matches starting inside it
						// collapse into a single range covering the span (added once, tracked by
						// isflg), and later matches are kept again.
						if (range.First < firstone)
						{
							rangelist.Add(range);
						}
						else if (range.First > firstone)
						{
							if (range.First < firstone + a.Length)
							{
								if (isflg)
								{
									continue; // already did it!
								}

								range = new CharacterRange(firstone, a.Length);

								rangelist.Add(range);

								isflg = true;
								continue;
							}

							rangelist.Add(range);
						}
						else
						{
							rangelist.Add(range);
						}
					}
				}
				else
				{
					// Without the span in the text this is the same plain search as FindWord.
					while (s.IndexOf(word) != -1)
					{
						s = text.Substring(text.IndexOf(word, count) + word.Length);
						count = text.IndexOf(word, count);

						CharacterRange range = new CharacterRange(count, word.Length);

						count += word.Length;

						rangelist.Add(range);
						withneeditemp++;
					}
				}
			}
			return rangelist;
		}

		private void Update_Code()
		{
			string s = string.Empty;
			int count = 0;
			m_Stringbuild = string.Empty;
			m_rangelist1 = FindallSpots(m_ST.Example1, "???");

			for (int i = 0; i < m_rangelist1.Count; i++)
			{
				// Interleaves the boxes with the template's placeholder segments: with example
				// "X???Y" and boxes "X" and "Y", the result is "X???Y".
				m_Stringbuild = m_Stringbuild + m_array[i].Text + m_ST.Example1.Substring(m_rangelist1[i].First, m_rangelist1[i].Length);
			}

			// The extra last box supplies the text after the final placeholder.
			m_Stringbuild = m_Stringbuild + m_array[m_rangelist1.Count].Text;

			m_icount = 0;

			m_rangelist = new List<CharacterRange>();

			s = m_Stringbuild;

			if (m_Stringbuild.IndexOf("???") != -1)
			{
				while (s.IndexOf("???") != -1)
				{
					// The length 3 is the length of "???".
					s = m_Stringbuild.Substring(m_Stringbuild.IndexOf("???", count) + 3);

					count = m_Stringbuild.IndexOf("???", count);

					CharacterRange range = new CharacterRange(count, 3);

					count += 3;

					m_rangelist.Add(range);
					m_icount++;
				}
			}
		}
		private void DrawingFunc(PaintEventArgs e)
		{
			try
			{
				Update_Code();

				Font stringFont = new Font("Arial", 12);

				// GDI+ accepts at most 32 measurable character ranges; more placeholders make
				// SetMeasurableCharacterRanges throw, which lands in the catch below.
				CharacterRange[] levels = new CharacterRange[m_rangelist.Count];
				for (int i = 0; i < m_rangelist.Count; i++)
				{
					levels[i] = m_rangelist[i];
				}

				float x = 50.0F;
				float y = 300.0F;
				float width = 35.0F;
				float height = 1000.0F;

				if (m_Stringbuild.IndexOf("???") != -1)
				{
					// The arguments are named oddly: the rectangle is 1000 wide and 35 tall at
					// (50, 300), the same origin DrawString uses, so the measured regions line up
					// with the drawn text.
					RectangleF layoutRect = new RectangleF(x, y, height, width);

					StringFormat format = new StringFormat();

					format.SetMeasurableCharacterRanges(levels);
					e.Graphics.DrawString(m_Stringbuild, stringFont, Brushes.Black,
				 x, y, format);

					Region[] stringRegions = e.Graphics.MeasureCharacterRanges(
						m_Stringbuild, stringFont, layoutRect, format);

					for (int r = 0; r < m_rangelist.Count; r++)
					{
						RectangleF regionRect = stringRegions[r].GetBounds(e.Graphics);

						System.Drawing.Rectangle rect = System.Drawing.Rectangle.Round(regionRect);
						e.Graphics.DrawRectangle(new Pen(Color.Red, 1), rect);
					}
				}
				else
				{
					e.Graphics.DrawString(m_Stringbuild, stringFont, Brushes.Black,
				 x, y);
				}
			}
			catch (Exception exc)
			{
				// The error is shown and then logged, and the exception is not rethrown, so
				// painting continues on the next tick.
				DialogResult asdd = MessageBox.Show(exc.ToString());
				AppSettings.AppendToExceptionFile(exc);
			}
		}

		private void CodeBuilder_Paint(object sender,
		   System.Windows.Forms.PaintEventArgs e)
		{
			DrawingFunc(e);
		}

		/// <summary>
		/// The ID is converted but not used; the handler only triggers a repaint so the built
		/// string follows the text box edits.
		/// </summary>
		public void OnMyHandler(Object sender, TextBoxEventArgs e)
		{
			Int16 ID = Convert.ToInt16(e.m_id);

			Invalidate();
		}

		private void placetext(string TextBoxString)
		{
			List<CharacterRange> rangelist = FindallSpots(TextBoxString, "???");

			if (rangelist.Count > 0)
			{
				int count = 0;
				int num = 0;
				// count marks the end of the previous placeholder; a box receives the text before
				// its placeholder only when that text is non-empty. For "AB???C", box 0 gets "AB"
				// and count becomes 5.
				while (num < (rangelist.Count))
				{
					if (count < rangelist[num].First)
					{
						m_array[num].Text = TextBoxString.Substring(count, rangelist[num].First - count);
						count = rangelist[num].First + rangelist[num].Length;
					}
					num++;
				}

				if (count < TextBoxString.Length)
				{
					// The remainder after the last placeholder goes into the extra box at index
					// Count, giving "C" in the example above.
					m_array[(rangelist.Count)].Text = TextBoxString.Substring(count, TextBoxString.Length - count);
				}
			}
			else
			{
				m_array[0].Text = TextBoxString;
			}
		}

		private void SetText()
		{
			Translator.RecordMessage("CodeBuilder");
			string convert = null;
			// Every string is read from a per-language section, with the third argument returned
			// as the default.
			convert = "Code Builder Message" + AppSettings.CurrentLanguage.ToString();
			Text = Translator.ReadSetting(
				convert, "EBF", "FSM" + "ree");
			Label6.Text = Translator.ReadSetting(
				convert, "OLT", "Label");
			OverlayText = Translator.ReadSetting(
				 convert, "OLD", "OK & Cancel");
			Label2.Text = Translator.ReadSetting(
				convert, "MTA", "Machine");
			CancelButton.Text = Translator.ReadSetting(
				convert, "CCA", "Cancel");
			ToolTip.SetToolTip(CancelButton, Translator.ReadSetting(
				convert, "CTA", "Either return, or cancel, to console"));
			OKButton.Text = Translator.ReadSetting(
				convert, "OKA", "OK");
			ToolTip.SetToolTip(OKButton, Translator.ReadSetting(
				convert, "OTA", "Accept This Screen."));
			m_overlaydef = Translator.ReadSetting(
				convert, "OOD", "Please change all of the ? to the actual code for the fault.");
			Translator.RecordMessage("/Code Builder");
		}

		private void CodeBuilder_KeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				// The export shortcut works only when a "<ProductName>_prefs.txt" file exists in
				// the user's Personal folder.
				if (System.IO.File.Exists(
					System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" +
					Application.ProductName + "_prefs.txt"))
				{
					if (e.KeyCode == Keys.Q && e.Modifiers == (Keys.Control | Keys.Shift))
					{
						DataExporter PF = new DataExporter();
						PF.Export(System.Environment.GetFolderPath(
							Environment.SpecialFolder.Personal) + "\\" +
							Application.ProductName, "Misc1", AppSettings.CurrentLanguage.ToString(), "CodeBuilder");
						e.Handled = true;
						// The labels are reloaded after the export so the form shows the current
						// settings.
						SetText();
					}
				}
			}

			catch { }
		}
	}
}
