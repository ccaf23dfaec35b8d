/*
 * Handles the observation-editing side of a grid form: deleting an observation and rewriting the
 * observation file, showing one template element as three editable rows, merging data elements
 * into the observed element list by tag, and copying or validating the value in column 0 of a grid
 * row. ValidateCell and CopyCellToElement take a grid row index that must also be the element's
 * position in formatElements, because Maxlen and the special-row lookups are read from that list.
 * Failed validation colours the cell red on yellow and shows a message box. Passed validation
 * resets the cell to black on white.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;

namespace Ralbevan
{
    public partial class EditXML : System.Windows.Forms.Form
    {
        /// <summary>
        /// Acts only in EditMode2.Second. It builds an array one observation shorter and copies
        /// every row except RemoveIndex into it in order. Example: upper bound 4 (five
        /// observations) and RemoveIndex 2 copies rows 0, 1, 3 and 4 into new rows 0 to 3.
        /// RemoveIndex must be an existing row: if none is skipped, the fifth copy runs past the
        /// shorter array and throws IndexOutOfRangeException.
        /// </summary>
        public void ObservationDelete(int RemoveIndex)
        {
            if (editMode == EditMode2.Second)
            {
                // GetUpperBound(0) is the last index, not the count, so using it as the new length
                // leaves room for exactly one fewer observation; each observation keeps one column
                // per format element.
                XMLutilities.RDXMLElement[,] NewdataArray = new XMLutilities.RDXMLElement[observationData.GetUpperBound(0), formatElements.Count];
                int newarrayindex = 0;
                for (int cnt = 0; cnt <= observationData.GetUpperBound(0); cnt++)
                {
                    if (cnt != RemoveIndex)
                    {
                        for (int rowcnt = 0; rowcnt < formatElements.Count; rowcnt++)
                        {
                            NewdataArray[newarrayindex, rowcnt] = observationData[cnt, rowcnt];
                        }
                        newarrayindex++;
                    }
                }
                // Only the file is rewritten here; observationData itself is left as it was.
                xmlUtilities.WriteObservationFile(currentFilename, NewdataArray);
            }
        }

        /// <summary>
        /// The three rows are added in a fixed order: value in row 0, maximum length in row 1,
        /// description in row 2. The header assignments depend on that order.
        /// </summary>
        public EditXML(CreateStructure.RDXMLTemplateElement XMLTemplateData) : this()
        {
            templateElement = XMLTemplateData;
            editMode = EditMode2.Third;

            // Clearing the grid first makes the three added rows land at indices 0, 1 and 2, which
            // the header assignments below address directly.
            dataGrid.RowCount = 0;
            int insertrowindex = dataGrid.Rows.Add(XMLTemplateData.Value);
            dataGrid.Rows[0].HeaderCell.Value = valueHeader;
            insertrowindex = dataGrid.Rows.Add(XMLTemplateData.Maxlen);
            dataGrid.Rows[1].HeaderCell.Value = maxlenHeader;
            insertrowindex = dataGrid.Rows.Add(XMLTemplateData.Description);
            dataGrid.Rows[2].HeaderCell.Value = descriptionHeader;
        }

        /// <summary>
        /// The result keeps the length and order of observedElements. Each slot is replaced by the
        /// data element with the same Tag, where one exists. Example: observed tags A, B, C and
        /// data tags C, X give A, B, data-C; X has no matching observed tag and is dropped. If two
        /// data elements share a tag, the later one ends up in the slot.
        /// </summary>
        private void MergeObservedElements()
        {
            formatElements = new List<XMLutilities.RDXMLElement>();
            // List assignment copies the reference, so formatElements and baseElements are the
            // same list from here on and the list made on the line above is discarded.
            formatElements = baseElements;
            List<XMLutilities.RDXMLElement> comparelist = new List<XMLutilities.RDXMLElement>();

            foreach (XMLutilities.RDXMLElement element in observedElements)
            {
                comparelist.Add(element);
            }

            foreach (XMLutilities.RDXMLElement element in dataElements)
            {
                // FindIndex searches observedElements, which comparelist mirrors position for
                // position, so the index is valid for comparelist. Only the first observed element
                // with that tag is replaced.
                int index = observedElements.FindIndex(delegate(XMLutilities.RDXMLElement c) { return c.Tag == element.Tag; });
                if (index >= 0)
                {
                    comparelist.RemoveAt(index);
                    comparelist.Insert(index, element);
                }
            }
            dataElements = new List<XMLutilities.RDXMLElement>();
            dataElements = comparelist;
        }

        /// <summary>
        /// A null cell becomes an empty string, so the returned value is never null. Because the
        /// parameter is ref, the assignment reaches the caller's variable even if RDXMLElement is a
        /// value type.
        /// </summary>
        private string CopyCellToElement(int rowindex, ref XMLutilities.RDXMLElement DataElement)
        {
            if (dataGrid.Rows[rowindex].Cells[0].Value == null)
            {
                DataElement.Value = string.Empty;
            }
            else
            {
                DataElement.Value = dataGrid.Rows[rowindex].Cells[0].Value.ToString();
            }
            return DataElement.Value;
        }

        private bool ValidateCell(int rowindex)
        {
            DataGridViewCellStyle badDataStyle = new DataGridViewCellStyle();
            badDataStyle.BackColor = Color.Red;
            badDataStyle.ForeColor = Color.Yellow;

            DataGridViewCellStyle goodDataStyle = new DataGridViewCellStyle();
            goodDataStyle.BackColor = Color.White;
            goodDataStyle.ForeColor = Color.Black;

            string messageBoxCS = string.Empty;
            bool retValData = false;
            int Length;

            // FindIndex returns -1 when no element matches, and no grid row has index -1, so that
            // special check simply never applies.
            int i_Spectrametertype = formatElements.FindIndex(ElementNameIs11);
            int i_LightsourceType = formatElements.FindIndex(ElementNameIs12);
            int i_ProbeType = formatElements.FindIndex(ElementNameIs13);
            int i_BladePhotoType = formatElements.FindIndex(ElementNameIs14);
            int i_Pumptype = formatElements.FindIndex(ElementNameIs15);

            // The pump type row is optional: null or empty is accepted. Any other text is
            // lower-cased and must pass IsNumericPrefixValid.
            if (rowindex == i_Pumptype)
            {
                if (dataGrid.Rows[rowindex].Cells[0].Value == null)
                {
                    dataGrid.Rows[rowindex].Cells[0].Style = goodDataStyle;
                    return retValData = true;
                }

                if (string.IsNullOrEmpty(dataGrid.Rows[rowindex].Cells[0].Value.ToString()))
                {
                    dataGrid.Rows[rowindex].Cells[0].Style = goodDataStyle;
                    return retValData = true;
                }
                else
                {
                    string PumpTypeString = dataGrid.Rows[rowindex].Cells[0].Value.ToString();
                    PumpTypeString = PumpTypeString.ToLower();
                    if (!IsNumericPrefixValid(PumpTypeString))
                    {
                        dataGrid.Rows[rowindex].Cells[0].Style = badDataStyle;
                        string dialogMessage = string.Format(uiStrings.GetString("INVALIDVALUE"), caption, dataGrid.Rows[rowindex].HeaderCell.Value.ToString());
                        DialogResult result = MessageBox.Show(dialogMessage, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return retValData = false;
                    }
                    dataGrid.Rows[rowindex].Cells[0].Style = goodDataStyle;
                    return retValData = true;
                }
            }

            // These four rows are required. In order, they reject a missing or empty value, text
            // equal to the localized "D65" string, text that IsInvalidFileName flags, and text
            // longer than the element's Maxlen. Only the first failing check is reported.
            if (rowindex == i_Spectrametertype ||
                rowindex == i_LightsourceType ||
                rowindex == i_ProbeType ||
                rowindex == i_BladePhotoType)
            {
                if (dataGrid.Rows[rowindex].Cells[0].Value == null)
                {
                    dataGrid.Rows[rowindex].Cells[0].Style = badDataStyle;
                    DialogResult result = MessageBox.Show(requiredMessage, dataGrid.Rows[rowindex].HeaderCell.Value.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // retValData is still false at this point, so each early return here reports
                    // failure.
                    return retValData;
                }
                if (string.IsNullOrEmpty(dataGrid.Rows[rowindex].Cells[0].Value.ToString()))
                {
                    dataGrid.Rows[rowindex].Cells[0].Style = badDataStyle;
                    DialogResult result = MessageBox.Show(requiredMessage, dataGrid.Rows[rowindex].HeaderCell.Value.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return retValData;
                }
                if (dataGrid.Rows[rowindex].Cells[0].Value.Equals(uiStrings.GetString("D65")))
                {
                    dataGrid.Rows[rowindex].Cells[0].Style = badDataStyle;
                    DialogResult result = MessageBox.Show(placeholderMessage, dataGrid.Rows[rowindex].HeaderCell.Value.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return retValData;
                }
                if (IsInvalidFileName(dataGrid.Rows[rowindex].Cells[0].Value.ToString()))
                {
                    dataGrid.Rows[rowindex].Cells[0].Style = badDataStyle;
                    DialogResult result = MessageBox.Show(invalidCharMessage, dataGrid.Rows[rowindex].HeaderCell.Value.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return retValData;
                }
                messageBoxCS = dataGrid.Rows[rowindex].Cells[0].Value.ToString();
                XMLutilities.RDXMLElement DataforRow = formatElements[rowindex];
                // Maxlen must convert to a 16-bit integer, or Convert throws. Example: Maxlen 20
                // with a 25-character value fails and shows LENGTHMISMATCH with 20.
                Length = System.Convert.ToInt16(DataforRow.Maxlen);
                if (messageBoxCS.Length > Length)
                {
                    dataGrid.Rows[rowindex].Cells[0].Style = badDataStyle;
                    messageBoxCS = string.Format(uiStrings.GetString("LENGTHMISMATCH"), fieldLabel, formatElements[rowindex].Maxlen.ToString());
                    DialogResult result = MessageBox.Show(messageBoxCS, dataGrid.Rows[rowindex].HeaderCell.Value.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                else
                {
                    dataGrid.Rows[rowindex].Cells[0].Style = goodDataStyle;
                    return retValData = true;
                }
            }
            // For ordinary rows a null cell is accepted. An empty string is not null and goes on
            // to the length check, which it passes because its length is 0.
            if (dataGrid.Rows[rowindex].Cells[0].Value == null)
            {
                dataGrid.Rows[rowindex].Cells[0].Style = goodDataStyle;
                return true;
            }
            //by default, we check XML element length against the data to be written
            messageBoxCS = dataGrid.Rows[rowindex].Cells[0].Value.ToString();

            XMLutilities.RDXMLElement TestDataforRow = formatElements[rowindex];
            // The conversion runs before the skip test below, so even skipped rows need a Maxlen
            // that converts.
            int TestLength = System.Convert.ToInt16(TestDataforRow.Maxlen);

            // Rows at these indices are accepted without a length check, and their cell style is
            // left as it was rather than reset.
            if
                 (
                rowindex == skipIndex1 ||
                rowindex == skipIndex1 ||
                rowindex == skipIndex4 ||
                rowindex == skipIndex2 ||
                rowindex == secondRowIndex ||
                rowindex == skipIndex3 ||
                rowindex == skipIndex6 ||
                rowindex == fourthRowIndex
                 ) 
            {
                return true; 
            }
            else
            {
                if (messageBoxCS.Length > TestLength)
                {
                    dataGrid.Rows[rowindex].Cells[0].Style = badDataStyle;
                    string dialogMessage = String.Format(uiStrings.GetString("LENGTHMISMATCH"), fieldLabel, TestDataforRow.Maxlen.ToString());
                    DialogResult result = MessageBox.Show(dialogMessage, dataGrid.Rows[rowindex].HeaderCell.Value.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                else
                {
                    dataGrid.Rows[rowindex].Cells[0].Style = goodDataStyle;
                    return retValData = true;
                }
            }
        }
    }
}
