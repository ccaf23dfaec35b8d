using System;
using System.Collections.Generic;

using System.Drawing;
using System.Windows.Forms;

#pragma warning disable 1591

namespace Ralbevan
{
	/// <summary>
	/// XMLCompare used to compare 2 different XML files of the same type
	/// </summary>
	public partial class XMLCompare : Form
	{
		/// <summary>
		/// XMLCompare constructor - creates a form
		/// </summary>
		/// <param name="ImportFilename">First filename</param>
		/// <param name="DestinationFilename">Second filename</param>
        public XMLCompare(string ImportFilename, string DestinationFilename)
		{
            InitializeComponent();
			importFilename = ImportFilename;
			destinationFilename = DestinationFilename;
            fileList = new List<string>();
			EditNoHeader (importFilename, destinationFilename);
		}

		/// <summary>
		/// Indicates whether files have identical contents
		/// </summary>
		public bool ContentsIdentical { get {return contentsIdentical;} }

        /// <summary>
        /// Setup to edit XML files
        /// </summary>
        /// <param name="ImportFilename">First filename</param>
        /// <param name="DestinationFilename">Second filename</param>
        public void EditNoHeader(string ImportFilename, string DestinationFilename)
        {
            contentsIdentical = true;
            DataGridViewCellStyle RedStyle = new DataGridViewCellStyle();
            RedStyle.BackColor = Color.Yellow;

            JobFileHelper = new XMLutilities();

            // Add column headings for grid
            int ColumnId = importGrid.Columns.Add("", "");
            importGrid.RowHeadersWidth = 150;
            importGrid.Columns[0].Width = importGrid.Width - importGrid.RowHeadersWidth - 2;
            importGrid.ColumnHeadersVisible = false;
            importGrid.AllowUserToAddRows = false;
            importGrid.Enabled = true;

            // Get format and data elements of the import file
            importFormat = new List<XMLutilities.RDXMLElement>();
            importData = new List<XMLutilities.RDXMLElement>();
            JobFileHelper.GetFileFormatInfo(ImportFilename, ref importFormat);
            JobFileHelper.GetFileDataInfo(ImportFilename, ref importData);

            // Show import data
            for (int i = 0; i < importData.Count; i++)
            {
                importGrid.Rows.Add(importData[i].Value);
                importGrid.Rows[i].HeaderCell.Value = importFormat[i].Value;
            }

            // Add column headings for grid
            ColumnId = destinationGrid.Columns.Add("", "");
            destinationGrid.RowHeadersWidth = 150;
            destinationGrid.Columns[0].Width = destinationGrid.Width - destinationGrid.RowHeadersWidth - 2;
            destinationGrid.ColumnHeadersVisible = false;
            destinationGrid.AllowUserToAddRows = false;
            destinationGrid.Enabled = true;

            // Get format and data elements of the destination file
            destinationFormat = new List<XMLutilities.RDXMLElement>();
            destinationData = new List<XMLutilities.RDXMLElement>();
            JobFileHelper.GetFileFormatInfo(DestinationFilename, ref destinationFormat);
            JobFileHelper.GetFileDataInfo(DestinationFilename, ref destinationData);

            // Show destination data and mark differences
            firstDifferentRow = -1;
            for (int i = 0; i < importData.Count; i++)
            {
                if (i < destinationData.Count)
                {
                    destinationGrid.Rows.Add (destinationData[i].Value);
                    destinationGrid.Rows[i].HeaderCell.Value = destinationFormat[i].Value;
                    if (destinationData[i].Value != importData[i].Value)
                    {
                        if (firstDifferentRow < 0)
                            firstDifferentRow = i;
                        importGrid.Rows[i].Cells[0].Style = RedStyle;
                        contentsIdentical = false;
                    }
                }
            }

            if (destinationData.Count != importData.Count)
                contentsIdentical = false;

            // Show filenames
            importFileLabel.Text = ImportFilename;
            destinationFileLabel.Text = DestinationFilename;

            // Deselect first row in data grid
            try
            {
                importGrid.Rows[0].Selected = false;
                destinationGrid.Rows[0].Selected = false;
            }
            catch { };
         }

        // Scroll control to where the first difference is found
        private void XMLCompare_Load(
          object sender,
          EventArgs e)
        {
            if (firstDifferentRow >= 0)
            {
                importGrid.FirstDisplayedScrollingRowIndex = firstDifferentRow;
                destinationGrid.FirstDisplayedScrollingRowIndex = importGrid.FirstDisplayedScrollingRowIndex;
            }
        }

        // Close form on OK
        private void okButton_Click(
          object sender,
          EventArgs e)
        {
            DialogResult = DialogResult.OK;
            this.Hide();
        }

        // Cancel button
        private void cancelButton_Click(
          object sender,
          EventArgs e)
        {
        }

        /// <summary>
        /// Scroll components
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void importGrid_Scroll(
          object sender,
          ScrollEventArgs e)
        {
            destinationGrid.FirstDisplayedScrollingRowIndex = importGrid.FirstDisplayedScrollingRowIndex;
        }

        /// <summary>
        /// Scroll components
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void destinationGrid_Scroll(
          object sender,
          ScrollEventArgs e)
        {
            importGrid.FirstDisplayedScrollingRowIndex = destinationGrid.FirstDisplayedScrollingRowIndex;
        }

    }
}
