using Support;
using Automation;
using System;
using System.Data;
using System.Management;
using System.Threading;
using System.Windows.Forms;
using Office = Microsoft.Office.Core;

namespace Ralbevan
{
    public partial class ReportProcess
    {
        #region MS Word
        private void ReplaceText(string FindText, string ReplaceText, bool MatchCase)
        {
            ReplaceWord(FindText, ReplaceText, MatchCase);
        }

        /// <summary>
        /// Runs the font lookup on ReplaceText before the replacement, and bFound is not used
        /// afterwards.
        /// </summary>
        private void ReplaceText(string FindText, string ReplaceText, bool MatchCase, string ReplaceTextFont)
        {
            WordAutomation auto = new WordAutomation();
            bool bFound = auto.FindWords(document, wordApp, ReplaceText, GetSewerValue(ReplaceTextFont));
            ReplaceWord(FindText, ReplaceText, MatchCase);
        }

        private string FindTextInSelection(string Text)
        {
            object Unit = Word.WdUnits.wdStory;
            object Extent = Word.WdMovementType.wdMove;
            object Replace = Word.WdReplace.wdReplaceNone;
            // Moves to the start of the story first, so every search covers the whole story rather
            // than starting from wherever the selection was left.
            int hOme = wordApp.Selection.HomeKey(ref Unit, ref Extent);
            Word.Find findObject = wordApp.Selection.Find;
            findObject.ClearFormatting();
            findObject.Text = Text;
            findObject.Replacement.ClearFormatting();
            findObject.Replacement.Text = Text;
            bool Execute = ExecuteFind(findObject, Replace);
            // A find that did not match returns null, which is what callers test for.
            return Execute ? wordApp.Selection.Range.Text : null;
        }

        private void ReplaceWord(string BookmarkName, string ReplaceString)
        {
            string cleanString = CleanText(ReplaceString);
            object Unit = Word.WdUnits.wdStory;
            object Extent = Word.WdMovementType.wdMove;
            int hOme = wordApp.Selection.HomeKey(ref Unit, ref Extent);
            Word.Find findObject = wordApp.Selection.Find;
            findObject.ClearFormatting();
            findObject.Text = BookmarkName;
            findObject.MatchWholeWord = true;
            findObject.Replacement.ClearFormatting();
            findObject.Replacement.Text = cleanString;
            bool Execute = ExecuteFind(findObject);
        }

        private void ReplaceWord(string BookmarkName, string ReplaceString, bool Replace)
        {
            string cleanString = CleanText(ReplaceString);
            object Unit = Word.WdUnits.wdStory;
            object Extent = Word.WdMovementType.wdMove;
            int hOme = wordApp.Selection.HomeKey(ref Unit, ref Extent);
            Word.Find findObject = wordApp.Selection.Find;
            findObject.ClearFormatting();
            findObject.Text = BookmarkName;
            findObject.MatchWholeWord = true;
            findObject.Replacement.ClearFormatting();
            findObject.Replacement.Text = cleanString;
            // True replaces only the first whole-word match; false replaces all of them.
            if (Replace == true)
            {
                object replace = Word.WdReplace.wdReplaceOne;
                bool Execute = ExecuteFind(findObject, replace);
            }
            else
            {
                bool Execute = ExecuteFind(findObject);
            }
        }

        /// <summary>
        /// Replaces every match unless a caller passes another option.
        /// </summary>
        private bool ExecuteFind(Word.Find findObject)
        {
            object ReplaceOption = Word.WdReplace.wdReplaceAll;
            return ExecuteFind(findObject, ReplaceOption);
        }

        private bool ExecuteFind(Word.Find findObject, object ReplaceOption)
        {
            object missingType = System.Reflection.Missing.Value;
            object replace = ReplaceOption;
            object matchCase = true;
            // Case matching is always on here, whatever MatchCase the callers were given, and the
            // replace option sits in the eleventh argument of Execute.
            return findObject.Execute(ref missingType, ref matchCase, ref missingType, ref missingType, ref missingType,
                ref missingType, ref missingType, ref missingType, ref missingType, ref missingType, ref replace);
        }
        #endregion

        #region MS Word - Generic references
        /// <summary>
        /// Switches into the header of the current page for the replacement and then returns to the
        /// main document, so the selection ends up in the body.
        /// </summary>
        private void ReplaceInHeader(string FindText, string ReplaceText)
        {
            wordApp.ActiveWindow.ActivePane.View.SeekView = Word.WdSeekView.wdSeekCurrentPageHeader;
            ReplaceWord(FindText, ReplaceText);
            wordApp.ActiveWindow.ActivePane.View.SeekView = Word.WdSeekView.wdSeekMainDocument;
        }

        private void CopyRowsToCount(int NoOfCopies)
        {
            //NoOfCopies - how many times the row should be replicated to the next table cell

            //Find the marker text
            if (FindTextInSelection(ResourceStrings.StringTable.ReadPackedString(153171)) != null)
            {
                // One copy or fewer leaves the table as it is.
                if (NoOfCopies > 1)
                {
                    //Then add a new table row i.e. the row will be duplicated into the next table cell - repeat for as many as required
                    object missingType = System.Reflection.Missing.Value;
                    //extend the selection to the end of the line
                    object wdUnits = Word.WdUnits.wdLine;
                    object numRows = 1;
                    object missingType2 = Word.WdMovementType.wdExtend;
                    int intResult = wordApp.Selection.EndKey(ref wdUnits, ref missingType2);
                    int intResult2 = wordApp.Selection.EndKey(ref wdUnits, ref missingType2);
                    int intResult3 = wordApp.Selection.EndKey(ref wdUnits, ref missingType2);
                    int intResult4 = wordApp.Selection.EndKey(ref wdUnits, ref missingType2);
                    int intResult5 = wordApp.Selection.EndKey(ref wdUnits, ref missingType2);

                    //copy the row
                    wordApp.Selection.Copy();

                    //add into the same table
                    for (int i = 1; i < NoOfCopies; i++)
                    {
                        // Each pass inserts a row at the selection and pastes the copied row into
                        // it, so the pasted content follows the new row each time.
                        wordApp.Selection.InsertRows(ref numRows);
                        wordApp.Selection.Paste();
                    }
                }
            }
        }

        private void CopyRowsIfFound(int NoOfCopies)
        {
            //NoOfCopies - how many times the row should be replicated to the next table cell

            //Find the marker text
            if (FindTextInSelection(ResourceStrings.StringTable.ReadPackedString(153171)) != null)
            {
                if (NoOfCopies > 1)
                {
                    //Then add a new table row i.e. the row will be duplicated into the next table cell - repeat for as many as required
                    object missingType = System.Reflection.Missing.Value;
                    //extend the selection to the end of the line
                    object wdUnits = Word.WdUnits.wdLine;
                    object numRows = 1;
                    object extend = Word.WdMovementType.wdExtend;
                    int intResult = wordApp.Selection.EndKey(ref wdUnits, ref extend);
                    int intResult2 = wordApp.Selection.EndKey(ref wdUnits, ref extend);
                    int intResult3 = wordApp.Selection.EndKey(ref wdUnits, ref extend);
                    int intResult4 = wordApp.Selection.EndKey(ref wdUnits, ref extend);

                    //copy the row
                    wordApp.Selection.Copy();

                    //add into the same table
                    for (int i = 1; i < NoOfCopies; i++)
                    {
                        wordApp.Selection.InsertRows(ref numRows);
                        wordApp.Selection.Paste();
                    }
                }
            }
        }

        private void ClearMarkers()
        {
            //Delete each marker found in the document
            while (FindTextInSelection(ResourceStrings.StringTable.ReadPackedString(159590)) != null)
            {
                object missingType = Word.WdUnits.wdWord;
                object count = 3;
                wordApp.Selection.Delete(ref missingType, ref count);
            }
        }

        private void CopyRowsAfterMark(int NoOfCopies)
        {
            //NoOfCopies - how many times the row should be replicated to the next table cell

            //Find the marker text
            if (FindTextInSelection(ResourceStrings.StringTable.ReadPackedString(22632)) != null)
            {
                if (NoOfCopies > 1)
                {
                    //extend the selection to the end of the line
                    object wdUnits = Word.WdUnits.wdLine;
                    object numRows = 1;
                    object extend = Word.WdMovementType.wdExtend;
                    wordApp.Selection.EndKey(ref wdUnits, ref extend);
                    int intResult = wordApp.Selection.EndKey(ref wdUnits, ref extend);

                    //copy the row
                    wordApp.Selection.Copy();

                    //add into the same table
                    for (int i = 1; i < NoOfCopies; i++)
                    {
                        wordApp.Selection.InsertRows(ref numRows);
                        wordApp.Selection.Paste();
                    }
                }
            }
        }

        private void CopyRowsFromSecond(int NumberOfRows)
        {
            //NumberOfRows: the total number of rows in the table

            //Find the marker text
            if (FindTextInSelection(ResourceStrings.StringTable.ReadPackedString(22659)) != null)
            {
                //extend the selection to the end of the line
                object missingType = Word.WdUnits.wdLine;
                object numRows = 1;
                object wdMovementType = Word.WdMovementType.wdExtend;
                wordApp.Selection.EndKey(ref missingType, ref wdMovementType);
                int intResult = wordApp.Selection.EndKey(ref missingType, ref wdMovementType);

                //Copy/paste the row
                wordApp.Selection.Copy();
                // Starts at 2 because the marked row already exists, so NumberOfRows of 1 or less
                // adds nothing and the table ends up holding NumberOfRows copies.
                for (int i = 2; i <= NumberOfRows; i++)
                {
                    //Add a row to the table
                    wordApp.Selection.InsertRows(ref numRows);
                    //Paste the row
                    wordApp.Selection.Paste();
                }
            }
        }

        private void CutLine(bool bDeleteParagraph)
        {
            //Find the marker text
            if (FindTextInSelection(ResourceStrings.StringTable.ReadPackedString(154986)) != null)
            {
                object missingType = Word.WdUnits.wdCharacter;
                object count = 1;
                object extend = Word.WdMovementType.wdExtend;
                // True deletes just one character at the marker. Otherwise the selection extends
                // three screens down from the marker and that block is cut to the clipboard.
                if (bDeleteParagraph == true)
                {
                    wordApp.Selection.Delete(ref missingType, ref count);
                    return;
                }
                missingType = Word.WdUnits.wdScreen;
                count = 3;
                int intResult = wordApp.Selection.MoveDown(ref missingType, ref count, ref extend);
                wordApp.Selection.Cut();
            }
        }

        /// <summary>
        /// A label counts as numbered when the text before the separator is numeric. Label must not
        /// be null, and a label without either separator is never numbered.
        /// </summary>
        private bool IsNumberedLabel(string Label)
        {
            string prefix;
            if (Label.IndexOf(ResourceStrings.StringTable.ReadPackedString(5341)) != -1)
            {
                // The presence test and the cut use different packed strings, so if the cut string
                // is absent IndexOf returns -1 and Substring throws.
                prefix = Label.Substring(0, Label.IndexOf(ResourceStrings.StringTable.ReadPackedString(5346)));
                return caldeRex.IsNumeric(prefix);
            }
            if (Label.IndexOf(ResourceStrings.StringTable.ReadPackedString(5349)) != -1)
            {
                prefix = Label.Substring(0, Label.IndexOf(ResourceStrings.StringTable.ReadPackedString(5349)));
                return caldeRex.IsNumeric(prefix);
            }
            return false;
        }

        /// <summary>
        /// Returns how many entries directly after startIndex share its RDK_ObsPosition, stopping
        /// at endIndex. Example: positions A,A,A,B from startIndex 0 gives 2. A lone entry, or
        /// startIndex equal to endIndex, gives 0.
        /// </summary>
        private int CountSamePosition(int startIndex, int endIndex)
        {
            //Counts how many of the following observations share the position of the first one
            int count = 0;
            string position = observations[startIndex].RDK_ObsPosition;
            bool samePosition;
            do
            {
                count++;
                // Stops before reading beyond endIndex, so observations must hold at least
                // endIndex + 1 entries.
                if (startIndex + count > endIndex)
                {
                    break;
                }
                samePosition = observations[startIndex + count].RDK_ObsPosition == position;
            } while (samePosition);
            // The loop counts one past the last match, because it increments before testing the
            // next entry, so one is taken off here.
            return count - 1;
        }

        public void DrawLine(float Xcm, float Ycm, float Lengthcm, bool Vertical)
        {
            //Draws a line anywhere in the document using the activedocument
            object missingType = Type.Missing;
            // The line begins as a placeholder at a fixed point and is then sized and placed in
            // centimetres below.
            var myLine = wordApp.ActiveDocument.Shapes.AddLine(0, 10, 0, 10, ref missingType);
            myLine.Select(ref missingType);
            //Set the aspect ratio of the line - set to false so freehand
            wordApp.Selection.ShapeRange.LockAspectRatio = Office.MsoTriState.msoFalse;
            if (Vertical == true)
            {
                //Set height and width of line
                wordApp.Selection.ShapeRange.Height = wordApp.CentimetersToPoints(Lengthcm);
                wordApp.Selection.ShapeRange.Width = 0;
            }
            else
            {
                //Set height and width of line
                wordApp.Selection.ShapeRange.Height = 0;
                wordApp.Selection.ShapeRange.Width = wordApp.CentimetersToPoints(Lengthcm);
            }

            //Set relitive position on page
            wordApp.Selection.ShapeRange.RelativeHorizontalPosition = Word.WdRelativeHorizontalPosition.wdRelativeHorizontalPositionMargin;
            wordApp.Selection.ShapeRange.RelativeVerticalPosition = Word.WdRelativeVerticalPosition.wdRelativeVerticalPositionMargin;
            //Set Absolute position from top left
            wordApp.Selection.ShapeRange.Left = wordApp.CentimetersToPoints(Xcm);
            wordApp.Selection.ShapeRange.Top = wordApp.CentimetersToPoints(Ycm);
        }

        public void DrawSlant(float StartXcm, float StartYcm, float EndXcm, float EndYcm)
        {
            //Draws a line anywhere in the document using the activedocument
            object missingType = Type.Missing;
            var myLine = wordApp.ActiveDocument.Shapes.AddLine(wordApp.CentimetersToPoints(StartXcm), wordApp.CentimetersToPoints(StartYcm),
                wordApp.CentimetersToPoints(EndXcm), wordApp.CentimetersToPoints(EndYcm), ref missingType);
            myLine.Select(ref missingType);
            //Set height and width of line
            wordApp.Selection.ShapeRange.Height = wordApp.CentimetersToPoints(Math.Abs(StartYcm - EndYcm));
            wordApp.Selection.ShapeRange.Width = wordApp.CentimetersToPoints(Math.Abs(StartXcm - EndXcm));
            //Set Degrees the shape will be rotated
            wordApp.Selection.ShapeRange.Rotation = 0;
            //Set relative position on page
            wordApp.Selection.ShapeRange.RelativeHorizontalPosition = Word.WdRelativeHorizontalPosition.wdRelativeHorizontalPositionMargin;
            wordApp.Selection.ShapeRange.RelativeVerticalPosition = Word.WdRelativeVerticalPosition.wdRelativeVerticalPositionMargin;
            //Set Absolute position from top left
            if (StartYcm < EndYcm)
            {
                wordApp.Selection.ShapeRange.Top = wordApp.CentimetersToPoints(StartYcm);
            }
            else
            {
                wordApp.Selection.ShapeRange.Top = wordApp.CentimetersToPoints(EndYcm);
            }
            if (StartXcm < EndXcm)
            {
                wordApp.Selection.ShapeRange.Left = wordApp.CentimetersToPoints(StartXcm);
            }
            else
            {
                wordApp.Selection.ShapeRange.Left = wordApp.CentimetersToPoints(EndXcm);
            }
        }

        public void DrawCircle(float XOrigincm, float YOrigincm, float Diametercm)
        {
            //Draws a circle anywhere in the document using the activedocument
            object missingType = Type.Missing;
            var MyCircle = wordApp.ActiveDocument.Shapes.AddShape((int)Office.MsoAutoShapeType.msoShapeOval, wordApp.CentimetersToPoints(XOrigincm), wordApp.CentimetersToPoints(YOrigincm), wordApp.CentimetersToPoints(Diametercm), wordApp.CentimetersToPoints(Diametercm), ref missingType);
            MyCircle.Select(ref missingType);
            //Lock the aspect ratio of the circle
            wordApp.Selection.ShapeRange.LockAspectRatio = Office.MsoTriState.msoTrue;
            //Set height and width of circle
            wordApp.Selection.ShapeRange.Height = wordApp.CentimetersToPoints(Diametercm);
            wordApp.Selection.ShapeRange.Width = wordApp.CentimetersToPoints(Diametercm);
            //Set relative position on page
            wordApp.Selection.ShapeRange.RelativeHorizontalPosition = Word.WdRelativeHorizontalPosition.wdRelativeHorizontalPositionMargin;
            wordApp.Selection.ShapeRange.RelativeVerticalPosition = Word.WdRelativeVerticalPosition.wdRelativeVerticalPositionMargin;
            //Set Absolute position from top left
            wordApp.Selection.ShapeRange.Left = wordApp.CentimetersToPoints(XOrigincm);
            wordApp.Selection.ShapeRange.Top = wordApp.CentimetersToPoints(YOrigincm);
        }

        public void DrawContinuation(float XOrigincm, float YOrigincm, float Diametercm)
        {
            //Draws a freeform curve anywhere in the document using the activedocument
            object missingType = Type.Missing;
            // The curve starts at the left middle, passes points at one quarter and three quarters
            // of the diameter, and ends at the right middle. Example: origin 0,0 with diameter 4
            // runs through 0,2 then 1,1 then 3,3 then 4,2.
            Word.FreeformBuilder oFreeformBuilder = wordApp.ActiveDocument.Shapes.BuildFreeform(
                Office.MsoEditingType.msoEditingAuto,
                wordApp.CentimetersToPoints(XOrigincm),
                wordApp.CentimetersToPoints(YOrigincm + (Diametercm/2)));
            oFreeformBuilder.AddNodes(Office.MsoSegmentType.msoSegmentCurve,
                Office.MsoEditingType.msoEditingAuto,
                wordApp.CentimetersToPoints(XOrigincm + (Diametercm/4)),
                wordApp.CentimetersToPoints(YOrigincm + (Diametercm/4)), 0, 0, 0, 0);
            oFreeformBuilder.AddNodes(Office.MsoSegmentType.msoSegmentCurve, 
                Office.MsoEditingType.msoEditingAuto,
                wordApp.CentimetersToPoints(XOrigincm + ((float)3.0 * Diametercm/4)),
                wordApp.CentimetersToPoints(YOrigincm + ((float)3.0 * Diametercm/4)), 0, 0, 0, 0);
            oFreeformBuilder.AddNodes(Office.MsoSegmentType.msoSegmentCurve,
                Office.MsoEditingType.msoEditingAuto,
                wordApp.CentimetersToPoints(XOrigincm + Diametercm),
                wordApp.CentimetersToPoints(YOrigincm + (Diametercm/2)), 0, 0, 0, 0);
            Word.Shape MyCircle = oFreeformBuilder.ConvertToShape(ref missingType);
            MyCircle.Select(ref missingType);
            // The builder is not needed once the shape exists.
            oFreeformBuilder = null;
            //Set heigh and width of circle
            wordApp.Selection.ShapeRange.Height = wordApp.CentimetersToPoints(Diametercm);
            wordApp.Selection.ShapeRange.Width = wordApp.CentimetersToPoints(Diametercm);
            //Set relative position on page
            wordApp.Selection.ShapeRange.RelativeHorizontalPosition = Word.WdRelativeHorizontalPosition.wdRelativeHorizontalPositionMargin;
            wordApp.Selection.ShapeRange.RelativeVerticalPosition = Word.WdRelativeVerticalPosition.wdRelativeVerticalPositionMargin;
            //Set Absolute position from top left
            wordApp.Selection.ShapeRange.Left = wordApp.CentimetersToPoints(XOrigincm);
            wordApp.Selection.ShapeRange.Top = wordApp.CentimetersToPoints(YOrigincm);
        }

        public void DrawTextBox(string MyText, float Xcm, float Ycm, float Hcm, float Wcm)
        {
            DrawTextBox(MyText, Xcm, Ycm, Hcm, Wcm, 0);
        }

        public void DrawTextBox(string MyText, float Xcm, float Ycm, float Hcm, float Wcm, int TextOrientation)
        {
            //Draws a text box object anywhere in the document using the activedocument
            object missingType = Type.Missing;
            // The box is always created horizontal, and the requested orientation is applied at
            // the end.
            var MyTextBox = wordApp.ActiveDocument.Shapes.AddTextbox(
                Office.MsoTextOrientation.msoTextOrientationHorizontal, 
                wordApp.CentimetersToPoints(Xcm),
                wordApp.CentimetersToPoints(Ycm),
                wordApp.CentimetersToPoints(Wcm),
                wordApp.CentimetersToPoints(Hcm),
                ref missingType);
            MyTextBox.Select(ref missingType);
            // The text is typed while the new box is selected, so it goes inside the box.
            wordApp.Selection.TypeText(MyText);
            //Remove the border
            wordApp.Selection.ShapeRange.Line.Visible = Office.MsoTriState.msoFalse;
            //Set height and width of text box
            wordApp.Selection.ShapeRange.Height = wordApp.CentimetersToPoints(Hcm);
            wordApp.Selection.ShapeRange.Width = wordApp.CentimetersToPoints(Wcm);
            //Set internal margins
            wordApp.Selection.ShapeRange.TextFrame.MarginLeft = wordApp.CentimetersToPoints((float)0);
            wordApp.Selection.ShapeRange.TextFrame.MarginRight = wordApp.CentimetersToPoints((float)0);
            wordApp.Selection.ShapeRange.TextFrame.MarginTop = wordApp.CentimetersToPoints((float)0);
            wordApp.Selection.ShapeRange.TextFrame.MarginBottom = wordApp.CentimetersToPoints((float)0);
            //Set relative position on page
            wordApp.Selection.ShapeRange.RelativeHorizontalPosition = Word.WdRelativeHorizontalPosition.wdRelativeHorizontalPositionMargin;
            wordApp.Selection.ShapeRange.RelativeVerticalPosition = Word.WdRelativeVerticalPosition.wdRelativeVerticalPositionMargin;
            //Set Absolute position from top left
            wordApp.Selection.ShapeRange.Left = wordApp.CentimetersToPoints(Xcm);
            wordApp.Selection.ShapeRange.Top = wordApp.CentimetersToPoints(Ycm);
            // TextOrientation is cast straight to a Word text orientation, so it must be a valid
            // value of that enum; 0 is used by the shorter overload.
            wordApp.Selection.Orientation = (Word.WdTextOrientation)TextOrientation;
        }

        private void DrawTextBoxAt(string MyText, float Xcm, float Ycm, float Hcm, float Wcm)
        {
            AddTextBox(MyText, Xcm, Ycm, Hcm, Wcm, true);
        }
        #endregion
    }
}
