/*
 * A Windows Forms dialog that shows a form file's fields as a one-column grid, with each field's
 * label in the row header. The single-record constructor (mode First) reads the file's format and
 * data elements, swaps in one caller-supplied field value, fills the grid and sizes the window to
 * fit. The multi-observation constructor (mode Second) sizes a two-dimensional observation array
 * from the given count and fills it from the file. The title and new-observation constructors
 * chain to these and then adjust them. The element lists, the observation array and the edit flags
 * are fields shared by all constructors.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;


namespace Ralbevan
{
    public partial class EditXML : Form
    {
        #region Constructor

        /// <summary>
        /// The bare editor with its single value column; the template editor builds on it.
        /// </summary>
        public EditXML()
        {
            InitializeComponent();
            appSettings = CaldeRex.Instance;
            dataGrid.Columns.Add("", "");
            dataGrid.RowHeadersWidth = 150;
            // The value column takes the grid's width minus the row headers and 2 pixels; a
            // 500-pixel grid gives a 348-pixel column.
            dataGrid.Columns[0].Width = dataGrid.Width - dataGrid.RowHeadersWidth - 2;
            dataGrid.ColumnHeadersVisible = false;
            dataGrid.AllowUserToAddRows = false;
        }

        /// <summary>
        /// Edits every field of a form file under the given window title (mode First), the
        /// instruction line shown above the grid when asked.
        /// </summary>
        public EditXML(string Filename, string FileType, string Title, bool ShowInstruction) : this(Filename, FileType, null, null)
        {
            // The base call passes null as the field name, so that constructor looks for a
            // null-named field when substituting a value.
            Text = Title;
            instructionLabel.Visible = ShowInstruction;
        }

        /// <summary>
        /// Adds a new observation: the file's observations are loaded with one blank row after
        /// them, which is the one edited and saved.
        /// </summary>
        public EditXML(string Filename, string FileType, int ObservationCount) : this(Filename, FileType, null, null, ObservationCount, ObservationCount)
        {
            // This overrides the RowMode.Off that the chained constructor sets.
            rowMode = RowMode.On;
            xmlUtilities.GetFileObservationData(Filename, formatElements, ref observationData, true);
            // The index is the last row of the reloaded array, so edits go to that final row.
            observationIndex = observationData.GetUpperBound(0);
        }

        #region One Observation

        /// <summary>
        /// The edit form for the field values of a single record.
        /// </summary>
        public EditXML(string Filename, string FileType, string FieldName, string FieldValue)
        {
            // The flag stays false while the grid is being filled and becomes true only at the end
            // of the constructor.
            cellEditingEnabled = false;
            InitializeComponent();
            appSettings = CaldeRex.Instance;
            currentFilename = Filename;
            currentFileType = FileType;
            editMode = EditMode2.First;
            xmlUtilities = new XMLutilities();
            dataGrid.Columns.Add("", "");
            dataGrid.RowHeadersWidth = 150;
            dataGrid.Columns[0].Width = dataGrid.Width - dataGrid.RowHeadersWidth - 2;
            dataGrid.ColumnHeadersVisible = false;
            dataGrid.AllowUserToAddRows = false;

            this.formatElements = new List<XMLutilities.RDXMLElement>();
            dataElements = new List<XMLutilities.RDXMLElement>();
            baseElements = new List<XMLutilities.RDXMLElement>();
            observedElements = new List<XMLutilities.RDXMLElement>();
            xmlUtilities.GetFileFormatInfo(Filename, ref formatElements);
            xmlUtilities.GetFileDataInfo(Filename, ref dataElements);

            XMLutilities.RDXMLElement val = new XMLutilities.RDXMLElement();
            int iIndex = 0;
            bool bFound = false;
            // If no element's name matches, bFound stays false and val is left holding the last
            // element, which is then not used.
            for (iIndex = 0; iIndex < dataElements.Count; iIndex++)
            {
                val = dataElements[iIndex];

                if (val.Name == FieldName)
                {
                    bFound = true;
                    break;
                }
            }
            if (bFound)
            {
                val.Value = FieldValue;
                // The entry at the matched index is replaced with val, which now carries
                // FieldValue, so the list keeps its order.
                dataElements.RemoveAt(iIndex);
                dataElements.Insert(iIndex, val);
            }
            // The base and observed lists keep the lists read above, because the fields are then
            // pointed at new lists before the RDK reads.
            baseElements = formatElements;
            observedElements = dataElements;
            formatElements = new List<XMLutilities.RDXMLElement>();
            dataElements = new List<XMLutilities.RDXMLElement>();
            rdkDataElements = new List<XMLutilities.RDXMLElement>();
            rdkFormatElements = new List<XMLutilities.RDXMLElement>();

            xmlUtilities.ReadFileRDK(Filename, "RDFormatInformation", ref rdkFormatElements);
            formatElements = rdkFormatElements.FindAll(ElementTypeDiffers3);

            xmlUtilities.ReadFileRDK(Filename, "RDFormData", ref rdkDataElements);
            dataElements = rdkDataElements.FindAll(ElementTypeDiffers4);

            for (int i = 0; i < dataElements.Count; i++)
            {
                // Rows pair format and data elements by position: row i takes its label from
                // formatElements[i] and its value from dataElements[i], or FieldValue when the
                // names match.
                if (formatElements[i].Name == FieldName)
                    this.dataGrid.Rows.Add(FieldValue);
                else
                    this.dataGrid.Rows.Add(dataElements[i].Value);

                this.dataGrid.Rows[i].HeaderCell.Value = formatElements[i].Value;

                ValidateCell2(i);
            }

            // The change flag is cleared after filling, so only later edits count as changes.
            isChanged = false;
            // The height is one row's height times the row count, plus 6 pixels; five 22-pixel
            // rows give 116. The buttons go 20 pixels below the grid and the form ends 50 pixels
            // below them.
            dataGrid.Height = dataGrid.Rows[0].Height * dataGrid.RowCount + 1;
            dataGrid.Height += 5;
            OkButton.Top = dataGrid.Bottom + 20;
            CancelButton.Top = dataGrid.Bottom + 20;
            this.Height = OkButton.Bottom + 50;
            this.StartPosition = FormStartPosition.CenterParent;
            cellEditingEnabled = true;
        }

        #endregion

        #region Multiple Observation

        /// <summary>
        /// The observation edit form
        /// </summary>
        public EditXML(string Filename, string FileType, string FieldName, string FieldValue, int ObservationCount, int iIndex)
        {
            cellEditingEnabled = false;
            InitializeComponent();
            appSettings = CaldeRex.Instance;
            currentFilename = Filename;
            currentFileType = FileType;
            observationIndex = iIndex;
            editMode = EditMode2.Second;
            rowMode = RowMode.Off;

            xmlUtilities = new XMLutilities();

            int iColumnIndex = dataGrid.Columns.Add("", "");
            dataGrid.RowHeadersWidth = 150;
            dataGrid.Columns[0].Width = dataGrid.Width - dataGrid.RowHeadersWidth - 2;
            dataGrid.ColumnHeadersVisible = false;
            dataGrid.AllowUserToAddRows = false;

            this.formatElements = new List<XMLutilities.RDXMLElement>();
            dataElements = new List<XMLutilities.RDXMLElement>();
            baseElements = new List<XMLutilities.RDXMLElement>();
            observedElements = new List<XMLutilities.RDXMLElement>();

            xmlUtilities.GetFileUserFormatInfo(Filename, ref formatElements);

            // The array starts with one row and as many columns as there are format elements.
            observationData = new XMLutilities.RDXMLElement[1, formatElements.Count];
            XMLutilities.RDXMLElement rdElement = new XMLutilities.RDXMLElement();
            rdElement.Maxlen = string.Empty;
            rdElement.Name = string.Empty;
            rdElement.Type = string.Empty;
            rdElement.Value = string.Empty;

            observationData.Initialize();

            // Each pass fills row j with the blank element and then grows the array by one row.
            // Because the column count stays the same, Array.Copy keeps the existing rows in
            // place. With 3 observations the array goes from 1 to 4 rows, and rows 0 to 2 are
            // filled.
            for (int j = 0; j < ObservationCount; j++)
            {
                for (int i = 0; i < formatElements.Count; i++)
                {
                    observationData[j, i] = rdElement;
                }

                // Resize observation array to accomodate needed number of observations
                int iLast = observationData.GetUpperBound(0);
                XMLutilities.RDXMLElement[,] newTranslatedTextArray = new XMLutilities.RDXMLElement[(observationData.GetUpperBound(0)+2), formatElements.Count];
                Array.Copy(observationData, newTranslatedTextArray, Math.Min(observationData.Length, newTranslatedTextArray.Length));
                observationData = newTranslatedTextArray;
            }
            // This drops the last, unfilled row, so a count of 3 ends with 3 rows. With a count of
            // 0 the single row is kept, because its upper bound is 0.
            if (observationData.GetUpperBound(0) > 0)
            {
                XMLutilities.RDXMLElement[,] newTranslatedTextArray = new XMLutilities.RDXMLElement[(observationData.GetUpperBound(0)), formatElements.Count];
                Array.Copy(observationData, newTranslatedTextArray, Math.Min(observationData.Length, newTranslatedTextArray.Length));
                observationData = newTranslatedTextArray;
            }

            // The last argument is false here, where the new-observation constructor passes true.
            xmlUtilities.GetFileObservationData(Filename, formatElements, ref observationData, false);

            baseElements = formatElements;
            observedElements = dataElements;
            isChanged = false;
            cellEditingEnabled = true;
        }
        #endregion

    	#endregion Constructor

        /// <summary>
        /// Disposes the designer's component container, when present, before the base form releases
        /// its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
