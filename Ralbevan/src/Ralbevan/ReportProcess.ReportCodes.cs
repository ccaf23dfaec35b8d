/*
 * Builds lookup lists of report codes and fills a Word report document from observation data
 * through Word automation. GetMasterReportCodes flattens sewerCodes into "code<tab>definition"
 * strings in Codes, and SelectReportCode and GetUserReportCodeText search those strings by their
 * code part, so Codes must be built before either is called. FillReportRows swaps placeholder text
 * for each observation's values, working on the shared document and wordApp fields and on the
 * parallel observations and observations2 lists. WriteXmlReport copies header and content text
 * from a descriptive-report XML file into the same document.
 */
using System;
using System.DirectoryServices;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using Automation;
using Word;
using static Ralbevan.Sewer;
using Common;

namespace Ralbevan
{
    public partial class ReportProcess
    {
        #region " Internal Methods "
        /// <summary>
        /// Reads and writes the isBusy field directly, with no other side effects.
        /// </summary>
        public bool ReportRunning
        {
            get { return isBusy; }
            set { isBusy = value; }
        }

        /// <summary>
        /// Replaces Codes with a new list on every call rather than appending to the old one; code
        /// "X1" with definition "Crack" becomes the entry "X1\tCrack".
        /// </summary>
        public void GetMasterReportCodes()
        {

            Codes = new List<string>();
            foreach (SewerCode code in sewerCodes)
            {

                Codes.Add(code.Code + "\t" + code.Definition);
            }


        }


        /// <summary>
        /// Adds to MasterCodes every Codes entry whose code part equals word, so two entries that
        /// share a code but differ in definition are both added. An empty word or an empty Codes
        /// adds nothing.
        /// </summary>
        private void SelectReportCode(string word)
        {
            if (word != "")
            {
                if (Codes.Count != 0)
                {
                    for (int i = 0; i <= Codes.Count - 1; i++)
                    {
                        string[] L1 = Codes[i].Split('\t');
                        if (L1[0] == word)
                        {
                            bool inList = false;
                            // Duplicates are detected by comparing the whole "code<tab>definition"
                            // string, so an entry is added at most once across repeated calls.
                            for (int j = 0; j <= MasterCodes.Count - 1; j++)
                            {
                                if (Codes[i] == MasterCodes[j])
                                {
                                    inList = true;
                                }
                            }
                            if (!inList)
                            {
                                MasterCodes.Add(Codes[i]);
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the definition for code: null for an empty code or an empty Codes, the code
        /// itself when no entry matches, otherwise the text after the first separator.
        /// </summary>
        public string GetUserReportCodeText(string code)
        {
            string output = null;
            if (code == "")
            {
                return output;
            }
            if (Codes.Count == 0)
            {
                return output;
            }
            int i = 0;
            while (i<Codes.Count)
            {
                string L = Codes[i];
                while (L.IndexOf("|") >= 0) { L = L.Replace("|", "\t"); };
                // Pipes are turned into tabs first, so "X1|Crack" splits the same way as
                // "X1\tCrack".
                string[] z = L.Split('\t');

                if (z[0] == code)
                {
                    // String.Split gives empty strings, not nulls, so "X1\t" returns an empty
                    // string; an entry with no separator leaves z with one element, and reading
                    // z[1] then throws.
                    return ((z[1] == null) ? z[0] : z[1]);
                }

                i++;
            }
            return code;
        }

        private void ReplaceDocumentText(string searchName, string replaceName)
        {
            // Uses the shared document, wordApp and currentIndex; the boolean result is ignored.
            bool tmrX = new WordAutomation().FindReplaceWords(document, wordApp, searchName, replaceName, false, currentIndex);
        }

        /// <summary>
        /// Null becomes an empty string and each pipe becomes a backslash, so "a|b" gives "a\b".
        /// </summary>
        private string CleanText(string value)
        {
            if (value == null)
                return string.Empty;
            return value.Replace(@"|", @"\");
        }
        #endregion

        #region " Implementation "

        /// <summary>
        /// Copies the whole of objdoc1 through the clipboard into document at its current
        /// selection, overwriting the clipboard contents.
        /// </summary>
        private void CopyDocumentContent(ref Document objdoc1)
        {
            // objdoc1 must be active so that ActiveDocument refers to it for WholeStory and Copy;
            // document is activated afterwards so the paste lands there.
            objdoc1.Activate();
            wordApp.ActiveDocument.ActiveWindow.Selection.WholeStory();
            wordApp.ActiveDocument.ActiveWindow.Selection.Copy();
            document.Activate();
            wordApp.ActiveDocument.ActiveWindow.Selection.Paste();
        }

        /// <summary>
        /// Copies the table row around the current selection and pastes it numberOfCopies - 1
        /// times, giving numberOfCopies rows in all; 3 gives two pastes, and 0 or 1 changes
        /// nothing. Nothing happens unless the position placeholder is found.
        /// </summary>
        private void PasteRowCopies(int numberOfCopies)
        {
            if (FindTextInSelection(ParameterText.Observation.Position) != null)
            {
                if (numberOfCopies > 1)
                {
                    wordApp.Selection.SelectRow();
                    wordApp.Selection.Copy();

                    for (int i = 1; i < numberOfCopies; i++)
                    {
                        wordApp.Selection.Paste();
                    }
                }
            }
        }

        /// <summary>
        /// For each index i below numberOfCopies, fills that observation's placeholders, so
        /// observations and observations2 both need at least numberOfCopies entries. Every call
        /// passes GetSewerValue of observations[i].RDK_ObsGrade as its last argument.
        /// </summary>
        private void FillReportRows(int numberOfCopies)
        {
            string description = string.Empty;
            for (int i = 0; i < numberOfCopies; i++)
            {
                int j = i + 1;

                // Logs a 1-based row number, so the first observation logs "1".
                AddLogMessage(j.ToString());

                string observationPosition = null;
                // Only in the MetersAndCentimeters case is the position passed through
                // FormatFeetInches; otherwise the raw string is used.
                if (observationType.UnitString == Units.MetersAndCentimeters)
                {
                    ReportObservation observation1 = observations2[i];
                    observationPosition = FormatFeetInches(observation1.RDK_ObsPosition);
                }
                else
                    observationPosition = observations2[i].RDK_ObsPosition;

                bool tmr1 = new WordAutomation().FindReplaceWords(document, wordApp, ParameterText.Observation.Position, observationPosition, true, GetSewerValue(observations[i].RDK_ObsGrade));


                bool tmr3 = new WordAutomation().FindReplaceWords(document, wordApp, ParameterText.Observation.GradeCode, observations2[i].RDK_ObsCode, true, GetSewerValue(observations[i].RDK_ObsGrade));
                // List.Find returns null when no sewer code matches, and MatchedCode.Definition on
                // the next line then throws.
                MatchedCode = sewerCodes.Find(delegate(SewerCode sc) { return sc.Code == observations2[i].RDK_ObsCode; });
                bool tmr4 = new WordAutomation().FindReplaceWords(document, wordApp, ParameterText.Observation.GradeFull, MatchedCode.Definition, true, GetSewerValue(observations[i].RDK_ObsGrade));

                bool tmr6 = new WordAutomation().FindReplaceWords(document, wordApp, ParameterText.Observation.JointType, observations2[i].RDK_ObsJoint, true, GetSewerValue(observations[i].RDK_ObsGrade));
                // description is reused for each field: it is set to the raw value, passed by ref
                // to ResolveDefinition with that field's table, and the resulting value fills the
                // descriptive placeholder.
                description = observations2[i].RDK_ObsJoint;

                ResolveDefinition(jointDefinitions, ref description);

                bool tmr7 = new WordAutomation().FindReplaceWords(document, wordApp, ParameterText.Observation.JointDescByCode, description, true, GetSewerValue(observations[i].RDK_ObsGrade));
                bool tmr8 = new WordAutomation().FindReplaceWords(document, wordApp, ParameterText.Observation.Material, observations2[i].RDK_ObsMaterial, true, GetSewerValue(observations[i].RDK_ObsGrade));
                description = observations2[i].RDK_ObsMaterial;

                ResolveDefinition(MaterialDefinitions, ref description);

                bool tmr9 = new WordAutomation().FindReplaceWords(document, wordApp, ParameterText.Observation.Type, description, true, GetSewerValue(observations[i].RDK_ObsGrade));

                bool tmr11 = new WordAutomation().FindReplaceWords(document, wordApp, ParameterText.Observation.Band, observations2[i].RDK_ObsBand, true, GetSewerValue(observations[i].RDK_ObsGrade));
                description = observations2[i].RDK_ObsBand;

                ResolveDefinition(SizeDefinitions, ref description);

                bool tmr12 = new WordAutomation().FindReplaceWords(document, wordApp, ParameterText.Observation.BandDesc, description, true, GetSewerValue(observations[i].RDK_ObsGrade));
                bool tmr13 = new WordAutomation().FindReplaceWords(document, wordApp, ParameterText.Observation.Dim1WHss, observations2[i].RDK_ObsDim1, true, GetSewerValue(observations[i].RDK_ObsGrade));
                // The Dim1 and Dim2 descriptive placeholders receive the same raw values as their
                // plain ones, with no table lookup.
                bool tmr14 = new WordAutomation().FindReplaceWords(document, wordApp, ParameterText.Observation.Dim1WHssDesc, observations2[i].RDK_ObsDim1, true, GetSewerValue(observations[i].RDK_ObsGrade));
                bool tmr15 = new WordAutomation().FindReplaceWords(document, wordApp, ParameterText.Observation.Dim2WHss, observations2[i].RDK_ObsDim2, true, GetSewerValue(observations[i].RDK_ObsGrade));
                bool tmr16 = new WordAutomation().FindReplaceWords(document, wordApp, ParameterText.Observation.Dim2WHssDesc, observations2[i].RDK_ObsDim2, true, GetSewerValue(observations[i].RDK_ObsGrade));
                bool tmr17 = new WordAutomation().FindReplaceWords(document, wordApp, ParameterText.Observation.Percent, observations2[i].RDK_ObsPercent, true, GetSewerValue(observations[i].RDK_ObsGrade));
                description = observations2[i].RDK_ObsPercent;

                ResolveDefinition(percentDefinitions, ref description);

                bool tmr18 = new WordAutomation().FindReplaceWords(document, wordApp, ParameterText.Observation.DirectionDesc, description, true, GetSewerValue(observations[i].RDK_ObsGrade));
                bool tmr19 = new WordAutomation().FindReplaceWords(document, wordApp, ParameterText.Observation.Clock1, observations2[i].RDK_ObsClock1, true, GetSewerValue(observations[i].RDK_ObsGrade));
                description = observations2[i].RDK_ObsClock1;

                ResolveDefinition(clockDefinitions, ref description);

                bool tmr20 = new WordAutomation().FindReplaceWords(document, wordApp, ParameterText.Observation.Clock1Desc, description, true, GetSewerValue(observations[i].RDK_ObsGrade));
                bool tmr21 = new WordAutomation().FindReplaceWords(document, wordApp, ParameterText.Observation.Clock2, observations2[i].RDK_ObsClock2, true, GetSewerValue(observations[i].RDK_ObsGrade));
                description = observations2[i].RDK_ObsClock2;

                ResolveDefinition(clockDefinitions, ref description);

                bool tmr22 = new WordAutomation().FindReplaceWords(document, wordApp, ParameterText.Observation.Clock2Desc, description, true, GetSewerValue(observations[i].RDK_ObsGrade));
                // GradeCode is replaced a second time here, now with the grade, after its earlier
                // replacement with the observation code.
                bool tmr23 = new WordAutomation().FindReplaceWords(document, wordApp, ParameterText.Observation.GradeCode, observations2[i].RDK_ObsGrade, true, GetSewerValue(observations[i].RDK_ObsGrade));
                description = observations2[i].RDK_ObsGrade;

                ResolveDefinition(grades, ref description);

                bool tmr24 = new WordAutomation().FindReplaceWords(document, wordApp, ParameterText.Observation.DescriptionDesc, description, true, GetSewerValue(observations[i].RDK_ObsGrade));
                bool tmr25 = new WordAutomation().FindReplaceWords(document, wordApp, ParameterText.Observation.ContinuousDesc, observations2[i].RDK_ObsContDefect, true, GetSewerValue(observations[i].RDK_ObsGrade));
                bool tmr26 = new WordAutomation().FindReplaceWords(document, wordApp, ParameterText.Observation.VideoPathName, observations2[i].RDK_ObsVideo, true, GetSewerValue(observations[i].RDK_ObsGrade));
                bool tmr27 = new WordAutomation().FindReplaceWords(document, wordApp, ParameterText.Observation.VideoPathNameDesc, observations2[i].RDK_ObsVideoTime, true, GetSewerValue(observations[i].RDK_ObsGrade));
                bool tmr28 = new WordAutomation().FindReplaceWords(document, wordApp, ParameterText.Observation.NotesDesc, observations2[i].RDK_ObsNotes, true, GetSewerValue(observations[i].RDK_ObsGrade));
            }
        }

        /// <summary>
        /// Works on the XML file at reportFileName plus the descriptive-report extension,
        /// normalising it before it is read. The header is replaced into the document, and the
        /// content text is typed at the Content placeholder.
        /// </summary>
        private void WriteXmlReport(string reportFileName)
        {
            xmlUtilities = new XMLutilities();

            //  normalise the document already created.
            xmlUtilities.NormaliseXML(reportFileName + FileExtensions.DescriptiveReport);

            //  read the xml file and get the header tag.
            ReplaceDocumentText(ParameterText.EditReport.Header, xmlUtilities.Read(reportFileName + FileExtensions.DescriptiveReport, XMLwriter.ReportTag, ParameterText.EditReport.Header));

            //  read the xml file and get the content tag.
            string contentString = xmlUtilities.Read(reportFileName + FileExtensions.DescriptiveReport, XMLwriter.ReportTag, ParameterText.EditReport.Content);

            // If finding the placeholder or typing there throws, the content is written by find
            // and replace instead.
            try
            {
                bool tmr29 = new WordAutomation().FindWords(document, wordApp, ParameterText.EditReport.Content);

                wordApp.Selection.TypeText(contentString);
            }
            catch
            {
                ReplaceDocumentText(ParameterText.EditReport.Content, contentString);
            }

            // Any Content placeholder still left gets the report's base name, so "reports\Run7"
            // becomes "Run7".
            ReplaceDocumentText(ParameterText.EditReport.Content, Path.GetFileNameWithoutExtension(reportFileName));
        }
        #endregion
    }
}
