/*
 * Turns a list of observation records into report content. Positions are parsed from strings that
 * carry a feet or metres suffix, and observations are kept when their position lies inside a
 * requested span. Each observation is then written into a Word document by replacing placeholder
 * text. FilterObservations carries the last parsed position from one observation to the next and
 * relies on conversion helpers that update it by reference. InsertObservationsIntoReport walks the
 * observations field in order and picks the code, description, notes, grade and photo text from
 * the settings held in caldeRex. It works on the document and wordApp fields, so both must be open
 * before it runs.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using Automation;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;

namespace Ralbevan
{
    public partial class ReportProcess
    {
        private enum DrawStyle
        {
            Zero = 0,
            One = 1,
            Two = 2,
            Three = 3
        }

        private double ParseFeet(string pPosition)
        {
            pPosition = pPosition.ToUpper();
            string text = pPosition;
            char[] array = new char[1]
        {
            'F'
        };
            string[] value = text.Split(array);
            return System.Convert.ToDouble(value[0], CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Works like ParseFeet but splits on 'M', so "3.2m" yields 3.2 and anything after the
        /// first M is ignored.
        /// </summary>
        private double ParseMetres(string pPosition)
        {
            pPosition = pPosition.ToUpper();
            string text = pPosition;
            char[] array = new char[1]
        {
            'M'
        };
            string[] value = text.Split(array);
            return System.Convert.ToDouble(value[0], CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns, in input order, the observations whose position falls within pPosition to
        /// pEndPosition inclusive. Positions are measured in feet when pUnitType is 1 and in metres
        /// otherwise.
        /// </summary>
        private List<ReportProcess.ReportObservation> FilterObservations(string pUnit, List<ReportProcess.ReportObservation> pReportObservationList, int pUnitType, double pPosition, double pEndPosition)
        {
            // Keeps its value between loop passes. It is overwritten on every non-empty position,
            // either directly by a Parse call or through the ref argument of the conversion
            // helpers.
            double currentPosition = 0.0;
            List<ReportProcess.ReportObservation> list = new List<ReportProcess.ReportObservation>();
            for (int i = 0; i < pReportObservationList.Count; i++)
            {
                string rDK_ObsPosition = pReportObservationList[i].RDK_ObsPosition;
                // Observations whose position is the empty string take no part in the range test
                // and are left out of the result.
                if (!(rDK_ObsPosition == string.Empty))
                {
                    string text = pReportObservationList[i].RDK_ObsPosition.ToUpper();
                    ReportProcess.ReportObservation reportObservation = pReportObservationList[i];
                    int grade = this.GetSewerValue(reportObservation.RDK_ObsGrade);
                    // For unit type 1, positions recorded in the other unit are converted and the
                    // rest are parsed directly; the else-if branch below mirrors this for every
                    // other unit type.
                    if (pUnitType == 1)
                    {
                        // IndexOf greater than zero requires the unit marker to follow at least
                        // one character. A marker at index 0, or no marker at all, sends the text
                        // to the plain ParseFeet path.
                        if (text.IndexOf(ResourceStrings.StringTable.ReadPackedString(54030)) > 0)
                        {
                            rDK_ObsPosition = this.MetersToFeetText(text, ref currentPosition);
                            rDK_ObsPosition = this.FormatFeetInches(rDK_ObsPosition);
                        }
                        else
                        {
                            currentPosition = this.ParseFeet(rDK_ObsPosition);
                            rDK_ObsPosition = this.FormatFeetInches(rDK_ObsPosition);
                        }
                    }
                    else if (text.IndexOf(ResourceStrings.StringTable.ReadPackedString(18393)) > 0)
                    {
                        rDK_ObsPosition = this.FeetToMetersText(text, ref currentPosition);
                    }
                    else
                    {
                        currentPosition = this.ParseMetres(rDK_ObsPosition);
                    }
                    // Both bounds are inclusive: with a range of 10 to 20, an observation at
                    // exactly 20.0 is kept and one at 20.01 is not.
                    if (currentPosition >= pPosition && currentPosition <= pEndPosition)
                    {
                        list.Add(pReportObservationList[i]);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Writes every entry of the observations field into the Word document one at a time, using
        /// pPath[pSelection] as the folder for code parameter lookups and photo files. Any
        /// exception ends the loop and is shown in a message box. Observations already written stay
        /// in the document and the rest are skipped.
        /// </summary>
        private void InsertObservationsIntoReport(bool pPhoto, List<string> pPath, int pSelection)
        {
            // These are passed by reference to InlineShapes.AddPicture as LinkToFile,
            // SaveWithDocument and Range, so pictures are embedded rather than linked and placed
            // at the current selection.
            object value = false;
            object value2 = true;
            object value3 = Missing.Value;
            try
            {
                for (int i = 0; i < this.observations.Count; i++)
                {
                    // Logs a one-based counter, so the first observation is reported as 1.
                    int num = i + 1;
                    this.AddLogMessage(num.ToString());
                    string pPosition = null;
                    // Positions are reformatted as feet and inches only when the observation
                    // type's unit string matches; otherwise the stored text is used unchanged.
                    if (this.observationType.UnitString == ResourceStrings.StringTable.ReadPackedString(5341))
                    {
                        ReportProcess.ReportObservation reportObservation = this.observations[i];
                        pPosition = this.FormatFeetInches(reportObservation.RDK_ObsPosition);
                    }
                    else
                    {
                        pPosition = this.observations[i].RDK_ObsPosition;
                    }
                    ReportProcess.ReportObservation reportObservation2 = this.observations[i];
                    string[] array;
                    // array[0] is the code written into the report and any further entries are its
                    // parameters. An empty code uses the comma-split fallback string instead of a
                    // parameter lookup.
                    if (reportObservation2.RDK_ObsCode == string.Empty)
                    {
                        string s2 = ResourceStrings.StringTable.ReadPackedString(416);
                        char[] separator = new char[1]
                    {
                    ','
                    };
                        array = s2.Split(separator);
                    }
                    else
                    {
                        array = this.parameterSplitter.SplitParameters(pPath[pSelection] + ResourceStrings.StringTable.ReadPackedString(12655), this.observations[i].RDK_ObsCode, this.observations[i].Index);
                    }
                    // Each FindReplaceWords call for this observation passes the same
                    // GetSewerValue result of its grade alongside the replacement text.
                    new WordAutomation().FindReplaceWords(this.document, this.wordApp, ResourceStrings.StringTable.ReadPackedString(153171), pPosition, true, this.GetSewerValue(this.observations[i].RDK_ObsGrade));
                    bool flag = new WordAutomation().FindReplaceWords(this.document, this.wordApp, ResourceStrings.StringTable.ReadPackedString(12781), array[0], true, this.GetSewerValue(this.observations[i].RDK_ObsGrade));
                    this.SelectReportCode(array[0]);
                    // The description placeholder has four outcomes: description and notes
                    // together, description only, notes only, or the fallback string when neither
                    // setting is on.
                    if (this.caldeRex.AddCodeDescriptionToObservation || this.caldeRex.AddCodeNotesToObservation)
                    {
                        if (this.caldeRex.AddCodeDescriptionToObservation && this.caldeRex.AddCodeNotesToObservation)
                        {
                            string userReportString = string.Empty;
                            this.caldeRex.AddCodeDescriptionToObservation = true;
                            string userReportCodeText = this.GetUserReportCodeText(array[0]);
                            List<Sewer.SewerCode> list = this.sewerCodes;
                            // Looks up the full code record for the observation's code so that its
                            // two rule fields can decide whether notes are appended.
                            this.MatchedCode = list.Find(code => code.Code == this.observations[i].RDK_ObsCode);
                            if (userReportCodeText != null)
                            {
                                // For codes matching both rules, notes are not appended, and
                                // the plain code text is written when the code has no parameters.
                                if (this.MatchedCode.Rule1 == ResourceStrings.StringTable.ReadPackedString(161506) && this.MatchedCode.Rule2 == ResourceStrings.StringTable.ReadPackedString(161515))
                                {
                                    // More than one entry means the code has parameters, which
                                    // InsertCodeParameters merges into the description text.
                                    if (array.Length > 1)
                                    {
                                        userReportString = this.InsertCodeParameters(userReportCodeText, array);
                                        new WordAutomation().FindReplaceWords(this.document, this.wordApp, ResourceStrings.StringTable.ReadPackedString(12324), userReportString, true, this.GetSewerValue(this.observations[i].RDK_ObsGrade));
                                    }
                                    else
                                    {
                                        new WordAutomation().FindReplaceWords(this.document, this.wordApp, ResourceStrings.StringTable.ReadPackedString(12324), userReportCodeText, true, this.GetSewerValue(this.observations[i].RDK_ObsGrade));
                                    }
                                }
                                else if (array.Length > 1)
                                {
                                    userReportString = this.InsertCodeParameters(userReportCodeText, array);
                                    // Outside that rule pair, the notes are appended after a
                                    // separator string, whether or not parameters were merged
                                    // first.
                                    userReportString = userReportString + ResourceStrings.StringTable.ReadPackedString(153221) + this.observations[i].RDK_ObsNotes;
                                    new WordAutomation().FindReplaceWords(this.document, this.wordApp, ResourceStrings.StringTable.ReadPackedString(12324), userReportString, true, this.GetSewerValue(this.observations[i].RDK_ObsGrade));
                                }
                                else
                                {
                                    userReportString = userReportCodeText + ResourceStrings.StringTable.ReadPackedString(153221) + this.observations[i].RDK_ObsNotes;
                                    new WordAutomation().FindReplaceWords(this.document, this.wordApp, ResourceStrings.StringTable.ReadPackedString(12324), userReportString, true, this.GetSewerValue(this.observations[i].RDK_ObsGrade));
                                }
                            }
                            else
                            {
                                // With no user text for this code, only the notes are written.
                                new WordAutomation().FindReplaceWords(this.document, this.wordApp, ResourceStrings.StringTable.ReadPackedString(12324), this.observations[i].RDK_ObsNotes, true, this.GetSewerValue(this.observations[i].RDK_ObsGrade));
                            }
                        }
                        else if (this.caldeRex.AddCodeDescriptionToObservation)
                        {
                            this.caldeRex.AddCodeDescriptionToObservation = true;
                            string userReportCodeText2 = this.GetUserReportCodeText(array[0]);
                            if (userReportCodeText2 != null)
                            {
                                if (array.Length > 1)
                                {
                                    string replaceWord = this.InsertCodeParameters(userReportCodeText2, array);
                                    new WordAutomation().FindReplaceWords(this.document, this.wordApp, ResourceStrings.StringTable.ReadPackedString(12324), replaceWord, true, this.GetSewerValue(this.observations[i].RDK_ObsGrade));
                                }
                                else
                                {
                                    new WordAutomation().FindReplaceWords(this.document, this.wordApp, ResourceStrings.StringTable.ReadPackedString(12324), userReportCodeText2, true, this.GetSewerValue(this.observations[i].RDK_ObsGrade));
                                }
                            }
                            else
                            {
                                // In the description-only case with no user text, the fallback
                                // string replaces the placeholder.
                                new WordAutomation().FindReplaceWords(this.document, this.wordApp, ResourceStrings.StringTable.ReadPackedString(12324), ResourceStrings.StringTable.ReadPackedString(416), true, this.GetSewerValue(this.observations[i].RDK_ObsGrade));
                            }
                        }
                        else if (this.caldeRex.AddCodeNotesToObservation)
                        {
                            new WordAutomation().FindReplaceWords(this.document, this.wordApp, ResourceStrings.StringTable.ReadPackedString(12324), this.observations[i].RDK_ObsNotes, true, this.GetSewerValue(this.observations[i].RDK_ObsGrade));
                        }
                    }
                    else
                    {
                        new WordAutomation().FindReplaceWords(this.document, this.wordApp, ResourceStrings.StringTable.ReadPackedString(12324), ResourceStrings.StringTable.ReadPackedString(416), true, this.GetSewerValue(this.observations[i].RDK_ObsGrade));
                    }
                    // The grade placeholder gets the raw grade string, while the grade's converted
                    // value is still passed as the last argument.
                    new WordAutomation().FindReplaceWords(this.document, this.wordApp, ResourceStrings.StringTable.ReadPackedString(12349), this.observations[i].RDK_ObsGrade, true, this.GetSewerValue(this.observations[i].RDK_ObsGrade));
                    if (pPhoto)
                    {
                        // The emptiness check reads observations2 at the same index, while the
                        // file name comes from observations. When pPhoto is true, observations2
                        // must therefore have at least as many entries as observations; otherwise
                        // indexing throws and the catch below ends the run.
                        ReportProcess.ReportObservation reportObservation3 = this.observations2[i];
                        if (reportObservation3.RDK_ObsPhoto == string.Empty)
                        {
                            this.ReplaceText(ResourceStrings.StringTable.ReadPackedString(2668), ResourceStrings.StringTable.ReadPackedString(416), true);
                        }
                        else if (this.FindTextInSelection(ResourceStrings.StringTable.ReadPackedString(2668)) != null)
                        {
                            // The photo path is the selected folder, a separator string and the
                            // photo file name. When that file exists, the picture is inserted
                            // followed by its name.
                            if (File.Exists(pPath[pSelection] + ResourceStrings.StringTable.ReadPackedString(27) + this.observations[i].RDK_ObsPhoto))
                            {
                                Word.InlineShapes inlineShapes = this.wordApp.Selection.InlineShapes;
                                string fileName = pPath[pSelection];
                                string text = ResourceStrings.StringTable.ReadPackedString(27);
                                ReportProcess.ReportObservation reportObservation4 = this.observations[i];
                                inlineShapes.AddPicture(fileName + text + reportObservation4.RDK_ObsPhoto, ref value, ref value2, ref value3);
                                Word.Selection selection = this.wordApp.Selection;
                                ReportProcess.ReportObservation reportObservation5 = this.observations[i];
                                selection.InsertAfter(reportObservation5.RDK_ObsPhoto + ResourceStrings.StringTable.ReadPackedString(521));
                                // InsertAfter extends the selection to include the added text, so
                                // the 6-point size applies to the inserted name.
                                this.wordApp.Selection.Font.Size = 6.0f;
                            }
                            else
                            {
                                // A missing photo file is replaced by an image from the startup
                                // path, and the photo name is written between separator strings so
                                // the report still shows which file was expected.
                                this.wordApp.Selection.InlineShapes.AddPicture(this.caldeRex.StartupPath + ResourceStrings.StringTable.ReadPackedString(161467), ref value, ref value2, ref value3);
                                Word.Selection selection2 = this.wordApp.Selection;
                                ReportProcess.ReportObservation reportObservation6 = this.observations[i];
                                selection2.InsertAfter(ResourceStrings.StringTable.ReadPackedString(521) + reportObservation6.RDK_ObsPhoto + ResourceStrings.StringTable.ReadPackedString(521));
                                this.wordApp.Selection.Font.Size = 6.0f;
                            }
                        }
                    }
                    // Raised once per observation, including those without photos, so progress
                    // steps match the number of observations processed.
                    this.RaiseProgress();
                }
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Compares the schema's name field with schemaName using the string == operator, which is
        /// ordinal and case-sensitive. Its signature fits a Predicate&lt;Sewer.SewerSchema&gt;.
        /// </summary>
        private bool MatchesSchemaName(Sewer.SewerSchema pSewersSchema)
        {
            return pSewersSchema.name == this.schemaName;
        }
    }
}
