/*
 * Shows one XML file's data elements in a single-column grid for editing, with each row labelled
 * by a format element, and checks cell values against per-row rules. The constructor reads the
 * file's format and data info, keeps them as the base and observed lists, then rereads two RDK
 * sections and filters them into formatElements and dataElements. Row i is labelled by
 * formatElements[i], so the two filtered lists have to line up by index. ValidateCell2 checks a
 * cell's current value and only restyles it, while ValidateEntry checks a given string and also
 * shows a message box when it fails. Both choose a row's rules by comparing its index with the
 * positions of named elements in formatElements, marking failures red on yellow and passes black
 * on white.
 */
namespace Ralbevan
{
    using Support;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    public partial class EditXML : Form
    {
        /// <summary>
        /// The order matters: the element lists must be filled before the loop adds rows,
        /// validation needs those rows to exist, and the layout depends on the final row count.
        /// </summary>
        public EditXML(string Filename, string FileType)
        {
            this.InitializeComponent();
            this.appSettings = CaldeRex.Instance;
            this.currentFilename = Filename;
            this.currentFileType = FileType;
            this.editMode = EditMode2.NoHeader;
            this.xmlUtilities = new XMLutilities();
            // One unnamed column with hidden headers; the data lives in the cells and the labels
            // in the row headers.
            this.dataGrid.Columns.Add("", "");
            this.dataGrid.RowHeadersWidth = 150;
            // The column fills the width left beside the 150 px row header, less 2 px; for example
            // a 500 px grid gives a 348 px column.
            this.dataGrid.Columns[0].Width = ((this.dataGrid.Width - this.dataGrid.RowHeadersWidth) - 2);
            this.dataGrid.ColumnHeadersVisible = false;
            this.dataGrid.AllowUserToAddRows = false;
            this.formatElements = new List<XMLutilities.RDXMLElement>();
            this.dataElements = new List<XMLutilities.RDXMLElement>();
            this.rdkDataElements = new List<XMLutilities.RDXMLElement>();
            this.rdkFormatElements = new List<XMLutilities.RDXMLElement>();
            this.baseElements = new List<XMLutilities.RDXMLElement>();
            this.observedElements = new List<XMLutilities.RDXMLElement>();
            this.xmlUtilities.GetFileFormatInfo(Filename, ref this.formatElements);
            this.xmlUtilities.GetFileDataInfo(Filename, ref this.dataElements);
            // The first reads are kept as baseElements and observedElements, and the two working
            // fields get new lists so they no longer point to those same lists.
            this.baseElements = this.formatElements;
            this.observedElements = this.dataElements;
            this.formatElements = new List<XMLutilities.RDXMLElement>();
            this.dataElements = new List<XMLutilities.RDXMLElement>();
            // Each RDK read fills its own list, and FindAll then keeps only the entries the
            // predicate accepts, so rows come from the filtered lists, not the raw reads.
            this.xmlUtilities.ReadFileRDK(Filename, EmbeddedStrings.ReadPackedString(2287), ref this.rdkFormatElements);
            this.formatElements = this.rdkFormatElements.FindAll(ElementTypeDiffers1);
            this.xmlUtilities.ReadFileRDK(Filename, EmbeddedStrings.ReadPackedString(2300), ref this.rdkDataElements);
            this.dataElements = this.rdkDataElements.FindAll(ElementTypeDiffers2);
            // The loop runs over dataElements, so formatElements needs at least as many entries,
            // or indexing it for the header throws.
            for (int i = 0; i < this.dataElements.Count; i++)
            {
                this.dataGrid.Rows.Add(new object[] { this.dataElements[i].Value });
                this.dataGrid.Rows[i].HeaderCell.Value = this.formatElements[i].Value;
                // Checking every row at load colors bad cells red with no message box, so the user
                // sees problems before editing.
                this.ValidateCell2(i);
            }
            // Sizes the grid from row 0's height; with no rows, only the margins are left.
            // For example, 6 rows of 22 px give 133, then 138 after the
            // margin below.
            this.dataGrid.Height = ((this.dataGrid.RowCount > 0) ? (this.dataGrid.Rows[0].Height * this.dataGrid.RowCount) : 0) + 1;
            this.dataGrid.Height += 5;
            // Both buttons sit 20 px below the grid, and the form ends 50 px below them.
            this.OkButton.Top = this.dataGrid.Bottom + 20;
            this.CancelButton.Top = this.dataGrid.Bottom + 20;
            base.Height = this.OkButton.Bottom + 50;
            base.StartPosition = FormStartPosition.CenterParent;
            // Editing is switched on only after the rows are filled and checked.
            this.cellEditingEnabled = true;
        }

        /// <summary>
        /// Checks the proposed text field for row e, shows a message box and colors the cell red on
        /// failure, and returns whether it passed. If formatElements is null it returns true and
        /// leaves the style alone.
        /// </summary>
        private bool ValidateEntry(int e, string field)
        {
            string str = string.Empty;
            if (this.formatElements != null)
            {
                DataGridViewCellStyle style = new DataGridViewCellStyle {
                    BackColor = Color.Red,
                    ForeColor = Color.Yellow
                };
                DataGridViewCellStyle style2 = new DataGridViewCellStyle {
                    BackColor = Color.White,
                    ForeColor = Color.Black
                };
                // FindIndex returns -1 when no element matches, so a rule whose element is absent
                // applies to no row.
                if (e == this.formatElements.FindIndex(ElementNameIs5))
                {
                    string s = field;
                    string dataOriginal = field;
                    // Only the lowercased copy is checked; the message shows the text as the user
                    // typed it.
                    s = s.ToLower();
                    if (!this.IsNumericPrefixValid(s))
                    {
                        this.dataGrid.Rows[e].Cells[0].Style = style;
                        string message = string.Format(EmbeddedStrings.ReadPackedString(2309), this.caption, this.dataGrid.Rows[e].HeaderCell.Value.ToString(), dataOriginal);
                        MessageBox.Show(message, this.caption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return false;
                    }
                    this.dataGrid.Rows[e].Cells[0].Style = style2;
                    return true;
                }
                // Four rows share the required-value rules: not null or empty, not equal to a
                // packed placeholder string, no characters rejected by IsInvalidFileName, and no
                // longer than Maxlen. The first failing check decides the message.
                if (((e == this.formatElements.FindIndex(ElementNameIs1)) || (e == this.formatElements.FindIndex(ElementNameIs2))) || ((e == this.formatElements.FindIndex(ElementNameIs3)) || (e == this.formatElements.FindIndex(ElementNameIs4))))
                {
                    if (field == null)
                    {
                        this.dataGrid.Rows[e].Cells[0].Style = style;
                        MessageBox.Show(this.requiredMessage, this.dataGrid.Rows[e].HeaderCell.Value.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return false;
                    }
                    if (string.IsNullOrEmpty(field))
                    {
                        this.dataGrid.Rows[e].Cells[0].Style = style;
                        MessageBox.Show(this.requiredMessage, this.dataGrid.Rows[e].HeaderCell.Value.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return false;
                    }
                    if (field.Equals(EmbeddedStrings.ReadPackedString(2384)))
                    {
                        this.dataGrid.Rows[e].Cells[0].Style = style;
                        MessageBox.Show(this.placeholderMessage, this.dataGrid.Rows[e].HeaderCell.Value.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return false;
                    }
                    if (this.IsInvalidFileName(field.ToString()))
                    {
                        this.dataGrid.Rows[e].Cells[0].Style = style;
                        MessageBox.Show(this.invalidCharMessage, this.dataGrid.Rows[e].HeaderCell.Value.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return false;
                    }
                    // Convert.ToInt16 throws if Maxlen cannot be read as a 16-bit number; with
                    // Maxlen 20, a 21-character entry fails and the message names the limit.
                    int num = Convert.ToInt16(this.formatElements[e].Maxlen);
                    if (field.Length > num)
                    {
                        this.dataGrid.Rows[e].Cells[0].Style = style;
                        str = string.Format(EmbeddedStrings.ReadPackedString(2387), this.fieldLabel, this.formatElements[e].Maxlen.ToString());
                        MessageBox.Show(str, this.dataGrid.Rows[e].HeaderCell.Value.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return false;
                    }
                    this.dataGrid.Rows[e].Cells[0].Style = style2;
                    return true;
                }
                // Every other row is checked only for length against its Maxlen.
                int num2 = Convert.ToInt16(this.formatElements[e].Maxlen);
                if (field.Length > num2)
                {
                    this.dataGrid.Rows[e].Cells[0].Style = style;
                    str = string.Format(EmbeddedStrings.ReadPackedString(2387), this.fieldLabel, this.formatElements[e].Maxlen.ToString());
                    MessageBox.Show(str, this.dataGrid.Rows[e].HeaderCell.Value.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return false;
                }
                this.dataGrid.Rows[e].Cells[0].Style = style2;
                return true;
            }
            return true;
        }

        /// <summary>
        /// Checks row e using the value already in its grid cell and only restyles the cell, with
        /// no message box, so it can run on every row at load. It uses its own set of name
        /// predicates.
        /// </summary>
        private bool ValidateCell2(int e)
        {
            DataGridViewCellStyle style = new DataGridViewCellStyle {
                BackColor = Color.Red,
                ForeColor = Color.Yellow
            };
            DataGridViewCellStyle style2 = new DataGridViewCellStyle {
                BackColor = Color.White,
                ForeColor = Color.Black
            };
            int index = this.formatElements.FindIndex(ElementNameIs6);
            int num2 = this.formatElements.FindIndex(ElementNameIs7);
            int num3 = this.formatElements.FindIndex(ElementNameIs8);
            int num4 = this.formatElements.FindIndex(ElementNameIs9);
            int num5 = this.formatElements.FindIndex(ElementNameIs10);
            // On this row an empty value is allowed and turns white; any text must pass the
            // numeric-prefix check after lowercasing.
            if (e == num5)
            {
                string str;
                if (this.dataGrid.Rows[e].Cells[0].Value == null)
                {
                    this.dataGrid.Rows[e].Cells[0].Style = style2;
                    return true;
                }
                if (this.dataGrid.Rows[e].Cells[0].Value.ToString() == string.Empty)
                {
                    this.dataGrid.Rows[e].Cells[0].Style = style2;
                    return true;
                }
                str = this.dataGrid.Rows[e].Cells[0].Value.ToString();
                str = str.ToLower();
                if (!this.IsNumericPrefixValid(str))
                {
                    this.dataGrid.Rows[e].Cells[0].Style = style;
                    return false;
                }
                this.dataGrid.Rows[e].Cells[0].Style = style2;
                return true;
            }
            // Same order of checks as the required rows in ValidateEntry, but applied to the
            // cell's object value; Equals against a string matches only when the value is a string
            // with that content.
            if (((e == index) || (e == num2)) || ((e == num3) || (e == num4)))
            {
                if (this.dataGrid.Rows[e].Cells[0].Value == null)
                {
                    this.dataGrid.Rows[e].Cells[0].Style = style;
                    return false;
                }
                if (this.dataGrid.Rows[e].Cells[0].Value.Equals(string.Empty))
                {
                    this.dataGrid.Rows[e].Cells[0].Style = style;
                    return false;
                }
                if (this.dataGrid.Rows[e].Cells[0].Value.Equals(EmbeddedStrings.ReadPackedString(2384)))
                {
                    this.dataGrid.Rows[e].Cells[0].Style = style;
                    return false;
                }
                if (this.IsInvalidFileName(this.dataGrid.Rows[e].Cells[0].Value.ToString()))
                {
                    this.dataGrid.Rows[e].Cells[0].Style = style;
                    return false;
                }
                string str2 = this.dataGrid.Rows[e].Cells[0].Value.ToString();
                int num6 = Convert.ToInt16(this.formatElements[e].Maxlen);
                if (str2.Length > num6)
                {
                    this.dataGrid.Rows[e].Cells[0].Style = style;
                    return false;
                }
                this.dataGrid.Rows[e].Cells[0].Style = style2;
                return true;
            }
            // For any other row a null value counts as valid and is painted white.
            if (this.dataGrid.Rows[e].Cells[0].Value != null)
            {
                string str3 = this.dataGrid.Rows[e].Cells[0].Value.ToString();
                int num7 = Convert.ToInt16(this.formatElements[e].Maxlen);
                // Rows at the skip indexes and secondRowIndex return true without touching their
                // style, so they keep whatever style they already had.
                if ((((e != this.skipIndex1) && (e != this.skipIndex4)) && ((e != this.skipIndex2) && (e != this.secondRowIndex))) && ((e != this.skipIndex3) && (e != this.skipIndex6)))
                {
                    // fourthRowIndex also returns true before the length check and keeps its
                    // existing style.
                    if (e == this.fourthRowIndex)
                    {
                        return true;
                    }
                    // For example, a 12-character value with Maxlen 10 turns red and returns
                    // false.
                    if (str3.Length > num7)
                    {
                        this.dataGrid.Rows[e].Cells[0].Style = style;
                        return false;
                    }
                    this.dataGrid.Rows[e].Cells[0].Style = style2;
                    return true;
                }
                return true;
            }
            this.dataGrid.Rows[e].Cells[0].Style = style2;
            return true;
        }
    }
}
