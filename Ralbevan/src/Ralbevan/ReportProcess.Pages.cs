/*
 * Builds the paged report body in the active Word document through the shared wordApp automation
 * object. PaginateReport reads the page size from configStore, works out how many page copies the
 * observations need, and duplicates the bookmarked page template through PageCopy and PastePages.
 * It then finds each copy's searched text, deletes it, and hands a range of observation indices to
 * DrawReportSection, chaining each returned index into the next page. AddTextBox draws a labelled,
 * outlined box with a pointed end at positions given in centimetres.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Office = Microsoft.Office.Core;

namespace Ralbevan
{
    public partial class ReportProcess
    {
        #region private:

        #region BorderFunctions

        /// <summary>
        /// Places a borderless text box at a left/top/width/height given in centimetres and draws
        /// an outline around it. Example: left 2, top 3, width 1, height 4 with isCross gives side
        /// lines at x 2 and 3, a line across the top, and slants meeting at (2.5, 8) below the box;
        /// without isCross the line runs across y 7 and the slants meet at (2.5, 2) above.
        /// </summary>
        private void AddTextBox(string text, float left, float top, float width, float height, bool isCross)
        {
            // Missing.Value fills the optional COM arguments passed by ref, here the shape anchor.
            object missing = Missing.Value;
            Word.Shape tb = wordApp.ActiveDocument.Shapes.AddTextbox(Office.MsoTextOrientation.msoTextOrientationHorizontal, wordApp.CentimetersToPoints(left), wordApp.CentimetersToPoints(top), wordApp.CentimetersToPoints(width), (wordApp.CentimetersToPoints(height)), ref missing);
            tb.Select(ref missing);
            wordApp.Selection.ShapeRange.TextFrame.TextRange.Select();
            wordApp.Selection.Collapse(ref missing);
            wordApp.Selection.TypeText(text);
            wordApp.Selection.ParagraphFormat.Alignment = Word.WdParagraphAlignment.wdAlignParagraphCenter;
            wordApp.Selection.ShapeRange.Line.Visible = Office.MsoTriState.msoFalse;
            wordApp.Selection.ShapeRange.Height = wordApp.CentimetersToPoints(height);
            wordApp.Selection.ShapeRange.Width = wordApp.CentimetersToPoints(width);

            wordApp.Selection.ShapeRange.TextFrame.MarginLeft = 0;
            wordApp.Selection.ShapeRange.TextFrame.MarginRight = 0;
            wordApp.Selection.ShapeRange.TextFrame.MarginTop = 0;
            wordApp.Selection.ShapeRange.TextFrame.MarginBottom = 0;

            wordApp.Selection.ShapeRange.RelativeHorizontalPosition = Word.WdRelativeHorizontalPosition.wdRelativeHorizontalPositionMargin;
            wordApp.Selection.ShapeRange.RelativeVerticalPosition = Word.WdRelativeVerticalPosition.wdRelativeVerticalPositionMargin;
            // Left and Top are set again after the relative position changes, so the offsets are
            // measured from the page margin.
            wordApp.Selection.ShapeRange.Left = wordApp.CentimetersToPoints(left);
            wordApp.Selection.ShapeRange.Top = wordApp.CentimetersToPoints(top);
            wordApp.Selection.Orientation = Word.WdTextOrientation.wdTextOrientationDownward;

            // Side edges use the box height as length with true; the closing edge below uses the
            // width with false.
            DrawLine(left, top, height, true);
            DrawLine(left + width, top, height, true);

            if (isCross)
            {
                DrawLine(left, top, width, false);
                DrawSlant(left, top + height, left + width / 2, top + height + width);
                DrawSlant(left + width, top + height, left + width / 2, top + height + width);
            }
            else
            {
                DrawLine(left, top + height, width, false);
                DrawSlant(left, top, left + width / 2, top - width);
                DrawSlant(left + width / 2, top - width, left + width, top);
            }
        }
        #endregion
        #region PageController
        /// <summary>
        /// Selects the bookmarked template range and deletes its whole contents; the bookmark must
        /// exist in the active document.
        /// </summary>
        public void PageDelete()
        {
            object missing = Missing.Value;
            object bookMarkName = "LsrEj";
            Word.Bookmark mark = wordApp.ActiveDocument.Bookmarks.Item(ref bookMarkName);
            mark.Select();
            wordApp.ActiveDocument.Bookmarks.Item(ref bookMarkName).Range.Delete(ref missing, ref missing);
        }
        public void PageSelect()
        {
            object bookMarkName = "LsrEj";
            wordApp.ActiveDocument.Bookmarks.Item(ref bookMarkName).Select();
        }
        /// <summary>
        /// The selection left by this copy is what PastePages pastes over first.
        /// </summary>
        public void PageCopy()
        {
            object missing = Missing.Value;
            object bookMarkName = "LsrEj";
            wordApp.ActiveDocument.Bookmarks.Item(ref bookMarkName).Select();
            wordApp.ActiveDocument.Bookmarks.Item(ref bookMarkName).Range.Copy();
        }
        #endregion
        #region Data Entry Function
        private void PaginateReport(ReportData rd, int pointer)
        {
            // page holds the number of observations per page; the 20 is replaced by the stored
            // setting.
            int page = 20;
            float scale = 0.825f;
            int totalpage, yas1, xx, bookMarkAdded;
            object unit = Word.WdUnits.wdParagraph;
            object count = 1;
            string temp2 = configStore.ReadSetting(Support.EmbeddedStrings.ReadPackedString(17536), Support.EmbeddedStrings.ReadPackedString(127177), Support.EmbeddedStrings.ReadPackedString(78274));
            // Convert.ToInt16 throws when the stored text is not a number in the Int16 range; the
            // value is then written back and passed on to caldeRex.
            page = Convert.ToInt16(temp2);
            configStore.SaveSetting(Support.EmbeddedStrings.ReadPackedString(17536), Support.EmbeddedStrings.ReadPackedString(127177), page.ToString());
            caldeRex.PipePageSize = page;

            // Keeps page * scale at most 16.5, e.g. page 25 gives 20.625, so scale becomes 16.5 /
            // 25 = 0.66; page 20 gives exactly 16.5 and keeps 0.825.
            if ((page * scale) > 16.5f)
            {
                scale = (float)(16.5f / page);
            }
            // Rounds up the remaining observations to whole pages: 45 remaining with page 20 gives
            // 2 full pages and yas1 5, so totalpage becomes 3.
            totalpage = (int)Math.Truncate((double)(observations.Count - pointer) / page);
            yas1 = (observations.Count - pointer) % page;

            if (yas1 != 0)
            {
                totalpage++;
            }

            if (totalpage > 1)
            {
                // The template already supplies one page, so only totalpage - 1 more copies are
                // pasted.
                PastePages(totalpage - 1);
            }

            bookMarkAdded = pointer;

            // A single partial page takes the observations from the pointer up to index
            // pointer + yas1 - 1, as the end argument.
            if ((yas1 > 0) && (totalpage == 1))
            {
                if (FindTextInSelection(Support.EmbeddedStrings.ReadPackedString(153192)) != null)
                {
                    unit = Word.WdUnits.wdWord;
                    count = 1;
                    reportFont = wordApp.Selection.Font;
                    wordApp.Selection.Delete(ref unit, ref count);
                    DrawReportSection(rd, bookMarkAdded, bookMarkAdded + yas1 - 1, scale, page);
                }
                return;
            }


            if ((yas1 == 0) && (totalpage == 1))
            {
                if (FindTextInSelection(Support.EmbeddedStrings.ReadPackedString(153192)) != null)
                {
                    unit = Word.WdUnits.wdWord;
                    count = 1;
                    int i = wordApp.Selection.Delete(ref unit, ref count);
                    DrawReportSection(rd, bookMarkAdded, (bookMarkAdded + page - 1), scale, page);
                }
                return;
            }

            // Each pass finds the next remaining copy of the searched text and deletes it before
            // drawing that page's section.
            for (xx = 0; xx < totalpage; xx++)
            {
                if (FindTextInSelection(Support.EmbeddedStrings.ReadPackedString(153192)) != null)
                {
                    unit = Word.WdUnits.wdWord;
                    count = 1;
                    wordApp.Selection.Delete(ref unit, ref count);
                    if (xx == 0)
                    {
                        // DrawReportSection returns the index the next page starts from; DrawStyle
                        // One, Three and Two mark the first, middle and last pages.
                        bookMarkAdded = DrawReportSection(rd, bookMarkAdded, bookMarkAdded + page, scale, page, DrawStyle.One, totalpage, xx);
                    }
                    else if (xx == (totalpage - 1))
                    {
                        // The last page always runs to the final observation, whatever its size.
                        bookMarkAdded = DrawReportSection(rd, bookMarkAdded, observations.Count - 1, scale, page, DrawStyle.Two, totalpage, xx);
                    }
                    else
                    {
                        bookMarkAdded = DrawReportSection(rd, bookMarkAdded, bookMarkAdded + page, scale, page, DrawStyle.Three, totalpage, xx);
                    }

                }
            }
        }

        /// <summary>
        /// The first Paste replaces the selected template with its own copy, so the template stays
        /// and each of the page further pastes adds one copy after it.
        /// </summary>
        private void PastePages(int page)
        {
            PageCopy();
            wordApp.Selection.Paste();

            for (int printScreen = 1; printScreen <= page; printScreen++)
            {
                wordApp.Selection.Paste();
            }

        }
        #endregion
        #endregion
    }
}
