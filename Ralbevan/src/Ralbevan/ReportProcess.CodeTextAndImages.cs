/*
 * Fills coded text templates with observation parameters, converts lengths for scaling and between
 * meters and feet, loads language-dependent labels, and moves content between Word documents,
 * including images with captions. InsertCodeParameters splits text at "..." markers and
 * interleaves parameters between the pieces. It relies on FindMarkerRanges to locate the markers,
 * which treats a configured pattern as a single range. The methods share instance state:
 * configStore, observations and reportData for settings and measurements, wordApp and document for
 * Word work, and the label fields that LoadLanguageStrings assigns.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using System.IO;
using System.Reflection;
using Support;

namespace Ralbevan
{
    public partial class ReportProcess
    {
        /// <summary>
        /// Element 0 of ObsWithParams is skipped and the rest become parameters. When CodeText
        /// contains the configured target formula, the first branch decides how that formula is
        /// rewritten from the three parameters at its position, then interleaves the parameters.
        /// Otherwise parameters are placed between the marker-separated pieces according to where
        /// the markers fall.
        /// </summary>
        public string InsertCodeParameters(string CodeText, string[] ObsWithParams)
        {
            // Split uses the whole "..." marker as the separator, so single periods are kept.
            // RemoveEmptyEntries then drops empty pieces between adjacent markers.
            string[] separator = new string[] { "..." };
            string codeLimit = "...";

            string result = string.Empty;

            // targetIndex, openIndex and spaceIndex are positions inside the configured formula
            // and are used later to cut pieces from it. IndexOf with a start of -1 throws, so the
            // formula is expected to contain the marker read for openIndex.
            string targetFormula = configStore.ReadSetting(languageSetting, EmbeddedStrings.ReadPackedString(16869), EmbeddedStrings.ReadPackedString(16920));
            int targetIndex = targetFormula.IndexOf(codeLimit);
            int openIndex = targetFormula.IndexOf(EmbeddedStrings.ReadPackedString(17635));
            int spaceIndex = targetFormula.IndexOf(' ', openIndex);

            //Estrae i parametri
            List<string> Parameters = new List<string>();

            // A one-element array yields an empty Parameters list.
            for (int i = 1; i < ObsWithParams.Length; i++)
            {
                Parameters.Add(ObsWithParams[i]);
            }

            //CODE SIMPLY REPLACE
            if (CodeText.IndexOf(targetFormula) != -1)
            {
                int targetIndexCode = CodeText.IndexOf(targetFormula);

                // Records the start of each non-overlapping "..." in CodeText; advancing by the
                // marker length means "......" at position 1 gives positions 1 and 4.
                List<int> _codelim = new List<int>();
                int lastpos = 0;

                //LIST OF "..." INDIXES
                while (CodeText.IndexOf("...", lastpos) != -1)
                {

                    lastpos = CodeText.IndexOf("...", lastpos);
                    _codelim.Add(lastpos);
                    lastpos += "...".Length;

                }

                // sectionnumber equals the number of markers before the formula, which is also the
                // parameter index for the formula's first slot. If no marker lies at or after the
                // formula, FindIndex returns -1 and the indexing below throws.
                int sectionnumber = _codelim.FindIndex(x => x >= targetIndexCode);

                // The three checks below read Parameters[sectionnumber] through
                // Parameters[sectionnumber + 2], so at least sectionnumber + 3 parameters must
                // exist. When all three are filled, a configured message is returned instead of
                // any text.
                if (Parameters[sectionnumber] != string.Empty)
                {
                    if (Parameters[sectionnumber + 1] != string.Empty)
                    {
                        if (Parameters[sectionnumber + 2] != string.Empty) //At that point Code(Code2,3 have values)
                        {
                            return configStore.ReadSetting(languageSetting, EmbeddedStrings.ReadPackedString(159614), "At least one of the Condition Codes return a Value -> Code parameter deleted to ensure proper formatting of the data");
                        }
                    }
                }
                // Only the first of the three is filled. The higher index is removed first so that
                // sectionnumber + 1 still names the second slot. The formula is replaced by its
                // own text up to and including its first marker, since CodeText at targetIndexCode
                // starts with the formula.
                if (Parameters[sectionnumber] != string.Empty)
                {
                    if (Parameters[sectionnumber + 1] == string.Empty) 
                    {
                        if (Parameters[sectionnumber + 2] == string.Empty)
                        {
                            Parameters.RemoveAt(sectionnumber + 2);
                            Parameters.RemoveAt(sectionnumber + 1);

                            result = CodeText;

                            result = result.Replace(
                                targetFormula,
                                CodeText.Substring(targetIndexCode, targetIndex + codeLimit.Length)
                                ); 
                        }
                    }
                }
                // First slot empty, the other two filled: the first slot is dropped and the
                // formula is replaced by its text from the space onward, minus its last character.
                // For example, with a length of 20 and a space at 5, characters 5 through 18 are
                // kept.
                if (Parameters[sectionnumber] == string.Empty)
                {
                    if (Parameters[sectionnumber + 1] != string.Empty)
                    {
                        if (Parameters[sectionnumber + 2] != string.Empty)
                        {
                            Parameters.RemoveAt(sectionnumber);

                            result = CodeText;
                            result = result.Replace(targetFormula, targetFormula.Substring(spaceIndex, targetFormula.Length - spaceIndex - 1));
                        }
                    }
                    
                }

                // If none of the three cases matched, result is still empty, Split returns no
                // pieces and the method returns an empty string.
                string[] splittedtext = result.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                result = string.Empty;

                // Each piece except the last is followed by the parameter with the same index.
                // There must be at least one fewer parameter than pieces, or Parameters[i] throws.
                for (int i = 0; i < splittedtext.Length; i++)
                {
                    if (i == splittedtext.Length - 1)
                    {
                        result += splittedtext[i];
                    }
                    else
                    {
                        result += splittedtext[i] + Parameters[i];
                    }
                }

                return result;
            }
            //CODE REPLACE
            else
            {
                result = string.Empty;
                // With no marker in CodeText the list is empty and placeofperiods[0] below throws.
                List<CharacterRange> placeofperiods = FindMarkerRanges(CodeText, "...");

                string[] element = CodeText.Split(new string[] { "..." }, StringSplitOptions.RemoveEmptyEntries);

                //Parameters First Element is empty because first character is .. (first element is Parameters[1])
                if (placeofperiods[0].First == 0)
                {
                    // Split drops the empty piece before a leading marker, so element[0] is the
                    // text after it. Example: "...A...B" with parameters "1","2" gives elements A
                    // and B, then "1A", then "2B", for a result of "1A2B".
                    result = Parameters[0] + element[0];

                    // With a single leading marker only Parameters[0] and element[0] are kept, and
                    // any further parameters are ignored.
                    if (placeofperiods.Count > 1) //IF Condition Code are selected
                    {
                        for (int i = 1; i < Parameters.Count; i++)
                        {
                            if (i < element.Length)
                            {
                                result += Parameters[i] + element[i];
                            }
                            else
                            {
                                result += Parameters[i];
                            }
                        }
                        //If vector has less parameters than element array 
                        if (element.Length > Parameters.Count)
                        {
                            // Only the final element is appended, and only when elements outnumber
                            // parameters.
                            result += element[element.Length - 1];
                        }
                    }
                }
                else
                {
                    // Example: "A...B...C" with parameters "1","2" gives elements A, B and C. The
                    // loop builds "A1" and then "B2", and the check below adds "C", so the result
                    // is "A1B2C". Parameters beyond the elements are appended with no text between
                    // them.
                    for (int i = 0; i < Parameters.Count; i++)
                    {
                        if (i < element.Length)
                        {
                            result += element[i] + Parameters[i];
                        }
                        else
                        {
                            result += Parameters[i];
                        }
                    }
                    //If vector has less parameters than element array 
                    if (element.Length > Parameters.Count)
                    {
                        result += element[element.Length - 1];
                    }
                }
              
                return result;
            }
        }

        /// <summary>
        /// Returns a (start, length) range for each "..." in sourceString, or an empty list if
        /// there are none. If the configured pattern is absent, every marker is listed. If the
        /// pattern is present and MatchedCode.Rule2 has length 3, the only range is the pattern's
        /// first occurrence. Otherwise markers before the pattern are kept as they are, markers
        /// starting strictly inside it collapse into one range covering the whole pattern, and
        /// markers starting at or after its end are kept.
        /// </summary>
        private List<CharacterRange> FindMarkerRanges(string sourceString, string subStr)
        {
            string tempString = string.Empty;

            List<CharacterRange> indexes = new List<CharacterRange>();

            int sourceInitialIndex = 0;
            int through = 0;

            tempString = sourceString;
            string pattern = string.Empty;

            if (sourceString.IndexOf(subStr) != -1)
            {
                pattern = configStore.ReadSetting(EmbeddedStrings.ReadPackedString(17638), EmbeddedStrings.ReadPackedString(16869), EmbeddedStrings.ReadPackedString(16920));
                if (tempString.IndexOf(pattern) == -1)
                {
                    // tempString holds the text after the current marker, so the loop stops once
                    // no marker remains. Example: "a...b...c" yields (1,3) and then (5,3).
                    while (tempString.IndexOf(subStr) != -1)
                    {
                        tempString = sourceString.Substring(sourceString.IndexOf(subStr, sourceInitialIndex) + subStr.Length);
                        sourceInitialIndex = sourceString.IndexOf(subStr, sourceInitialIndex);

                        var substringRange = new CharacterRange(sourceInitialIndex, subStr.Length);
                        sourceInitialIndex += subStr.Length;

                        indexes.Add(substringRange);
                        through++;
                    }
                }
                else if (MatchedCode.Rule2.Length == 3)
                {
                    sourceInitialIndex = sourceString.IndexOf(pattern, sourceInitialIndex);
                    var substringRange = new CharacterRange(sourceInitialIndex, pattern.Length);
                    indexes.Add(substringRange);
                }
                else
                {
                    // subStrInitialIndx is the pattern's first position. condCodeDetected ensures
                    // the pattern range is added once, however many markers fall inside it.
                    int subStrInitialIndx = sourceString.IndexOf(pattern, sourceInitialIndex);
                    bool condCodeDetected = false;


                    while (tempString.IndexOf(subStr) != -1)
                    {
                        tempString = sourceString.Substring(sourceString.IndexOf(subStr, sourceInitialIndex) + subStr.Length);

                        sourceInitialIndex = sourceString.IndexOf(subStr, sourceInitialIndex);

                        var substringRange = new CharacterRange(sourceInitialIndex, subStr.Length);
                        sourceInitialIndex += subStr.Length;

                        if (substringRange.First < subStrInitialIndx)
                        {
                            indexes.Add(substringRange);
                        }
                        else
                        {
                            // A marker starting exactly at the pattern's first position fails this
                            // test and is added as an ordinary marker range.
                            if (substringRange.First > subStrInitialIndx)
                            {
                                if (substringRange.First < subStrInitialIndx + pattern.Length)
                                {
                                    if (condCodeDetected)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        substringRange = new CharacterRange(subStrInitialIndx, pattern.Length);
                                        indexes.Add(substringRange);
                                        condCodeDetected = true;
                                        continue;
                                    }
                                }
                            }
                            indexes.Add(substringRange);
                        }
                    }
                }
            }

            return indexes;
        }

        /// <summary>
        /// Looks up the grade whose Code equals inputText. If none matches, currentIndex is
        /// returned. A matched code must parse as an integer or Convert.ToInt32 throws. When that
        /// number is between 0 and the length of columnWidths inclusive, the entry at the grade's
        /// list position, not at the parsed number, is returned.
        /// </summary>
        private int GetSewerValue(string inputText)
        {
            int vectorPosition = currentIndex;

            int index = grades.FindIndex(x => x.Code == inputText);

            if (index >= 0)
            {
                int GroupNumber = Convert.ToInt32(inputText);

                if (GroupNumber >= 0 && GroupNumber <= columnWidths.GetLength(0))
                {
                    vectorPosition = columnWidths[index];
                }
                else
                {
                    vectorPosition = currentIndex;
                }
            }

            return vectorPosition;
        }

        //INSERIMENTO DATI 
        //LANGUAGE DEPENDENT
        private void LoadLanguageStrings()
        {
            // The section name is "Language." plus the current language, so every label below
            // comes from that language's section. caldeRex is assigned here, and PasteIntoDocument
            // and InsertImageWithCaption read it later.
            SettingsManager reader = new SettingsManager();
            reader.RecordMessage(EmbeddedStrings.ReadPackedString(159690));

            caldeRex = CaldeRex.Instance;
            string section = "Language." + caldeRex.CurrentLanguage.ToString();

            progressMessage = reader.ReadSetting(section, EmbeddedStrings.ReadPackedString(159717), EmbeddedStrings.ReadPackedString(159788));
            quitMessage = reader.ReadSetting(section, EmbeddedStrings.ReadPackedString(159827), EmbeddedStrings.ReadPackedString(159888));
            header = reader.ReadSetting(section, EmbeddedStrings.ReadPackedString(159919), EmbeddedStrings.ReadPackedString(159986));
            footer = reader.ReadSetting(section, EmbeddedStrings.ReadPackedString(160021), EmbeddedStrings.ReadPackedString(160086));
            title = reader.ReadSetting(section, EmbeddedStrings.ReadPackedString(160119), EmbeddedStrings.ReadPackedString(160202));
            observationText = reader.ReadSetting(section, EmbeddedStrings.ReadPackedString(160255), EmbeddedStrings.ReadPackedString(160322));
            defectCode = reader.ReadSetting(section, EmbeddedStrings.ReadPackedString(160357), EmbeddedStrings.ReadPackedString(160428));
            fileName = reader.ReadSetting(section, EmbeddedStrings.ReadPackedString(160469), EmbeddedStrings.ReadPackedString(160538));
            outputPath = reader.ReadSetting(section, EmbeddedStrings.ReadPackedString(160577), EmbeddedStrings.ReadPackedString(160656));
            languageCode = reader.ReadSetting(section, EmbeddedStrings.ReadPackedString(160705), EmbeddedStrings.ReadPackedString(160768));
            reportTitle = reader.ReadSetting(section, EmbeddedStrings.ReadPackedString(160799), EmbeddedStrings.ReadPackedString(160862));
            projectName = reader.ReadSetting(section, EmbeddedStrings.ReadPackedString(160895), EmbeddedStrings.ReadPackedString(12690));
            siteName = reader.ReadSetting(section, EmbeddedStrings.ReadPackedString(160968), EmbeddedStrings.ReadPackedString(161041));
            contractorName = reader.ReadSetting(section, EmbeddedStrings.ReadPackedString(160968), EmbeddedStrings.ReadPackedString(161084));
            locationText = reader.ReadSetting(section, EmbeddedStrings.ReadPackedString(161129), EmbeddedStrings.ReadPackedString(161188));
            remarks = reader.ReadSetting(section, EmbeddedStrings.ReadPackedString(161215), EmbeddedStrings.ReadPackedString(161296));
            sectionName = reader.ReadSetting(section, EmbeddedStrings.ReadPackedString(161347), EmbeddedStrings.ReadPackedString(161392));

            reader.RecordMessage(EmbeddedStrings.ReadPackedString(161403));
        }

        /// <summary>
        /// Divides distance by a reference length. A survey length greater than the last numeric
        /// value is used first. Otherwise the divisor is the last numeric value minus the first,
        /// and distance is returned unchanged when the two are equal. Example: distance 50, survey
        /// length 0, first value 10 and last value 35 give 50 / 25 = 2.
        /// </summary>
        private float ComputeScaleFactor(float distance)
        {
            float length = 0;
            float rdlength = 0;
            bool isMt = TryGetFirstNumeric(ref length);
            bool isRdMt = TryGetLastNumeric(ref rdlength);

            float surveyLengths = ParseMeasure(reportData.RDK_SurveyLength);
            // The row count comes from configuration as an Int16; a non-numeric value throws, and
            // zero makes the integer division below throw.
            Int16 nrows = Convert.ToInt16(configStore.ReadSetting(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(127177), EmbeddedStrings.ReadPackedString(78274)));
            int paginei = (int)System.Math.Truncate((Double)(observations.Count / nrows)); //pagina intere
            int maxRowin = observations.Count % nrows; //Max rows in last page
            if (maxRowin != 0)
                paginei = paginei + 1;
            if (surveyLengths > 0)
            {
                if (surveyLengths > rdlength)
                {
                    return distance / surveyLengths;
                }
                else
                {
                    if (rdlength == length)
                    {
                        return distance;
                    }
                    else
                    {
                        return distance / (rdlength - length);
                    }

                }
            }
            else
            {
                if (rdlength == length)
                {
                    return distance;
                }
                else
                {
                    return distance / (rdlength - length);
                }

            }

        }


        /// <summary>
        /// Scales a length by the page count and divides by a reference length: the survey length
        /// when it is greater than the last numeric value, otherwise that value when positive,
        /// otherwise 20.
        /// </summary>
        private float ComputeScaledLength(float LengthInfeet)
        {
            float length = 0;
            TryGetLastNumeric(ref length);
           
            float Kmlenght = ParseMeasure(reportData.RDK_SurveyLength);
            int nrows = Convert.ToInt16(configStore.ReadSetting(EmbeddedStrings.ReadPackedString(17536), EmbeddedStrings.ReadPackedString(127177), EmbeddedStrings.ReadPackedString(78274)));

            //Paging management
            int paginei = (int)System.Math.Truncate((double)(observations.Count / nrows)); 
            // The page count rounds up: 45 observations at 20 rows give 2 full pages plus 5 rows,
            // so 3 pages. Example: length 100, survey length 0 and last value 0 give 100 * 3 / 20
            // = 15.
            int maxRowin = observations.Count % nrows; //Max rows in last page
            if (maxRowin != 0)
                paginei = paginei + 1;

            if (Kmlenght > 0)
            {
                if (Kmlenght > length)
                {
                    return LengthInfeet * paginei / Kmlenght;
                }
                return LengthInfeet * paginei / length;

            }
            if (length > 0)
            {
                return LengthInfeet * paginei / length;
            }
            return LengthInfeet * paginei / 20;
        }
        
        /// <summary>
        /// Copies the content between two block markers built from BLOCK_NAME out of document and
        /// pastes it over the whole of newDoc, using the system clipboard. If the block is not
        /// found, Word is quit without saving and false is returned.
        /// </summary>
        private Boolean PasteIntoDocument(ref Word.Document newDoc, string BLOCK_NAME)
        {

            // Acquisisco la Base dati attiva per riportare la section all'interno della Master Page del report
            document.Activate();

            Word.Range r = CopySelectionRange(EmbeddedStrings.ReadPackedString(161438) + BLOCK_NAME + EmbeddedStrings.ReadPackedString(161441),
                EmbeddedStrings.ReadPackedString(161444) + BLOCK_NAME + EmbeddedStrings.ReadPackedString(161441));

            if (r == null)
            {
                MessageBox.Show(EmbeddedStrings.ReadPackedString(161438) + BLOCK_NAME + EmbeddedStrings.ReadPackedString(161449) + BLOCK_NAME + EmbeddedStrings.ReadPackedString(161441));
                Object doNotSaveChanges = System.Reflection.Missing.Value;
                // The first argument tells Word to discard changes on quit. Missing.Value leaves the
                // format and routing arguments at their defaults.
                Object wdSaveOptions = Word.WdSaveOptions.wdDoNotSaveChanges;
                // A failure to quit is shown and appended to the exception file, and the method
                // still returns false.
                try { wordApp.Quit(ref wdSaveOptions, ref doNotSaveChanges, ref doNotSaveChanges); }
                catch (Exception exp)
                {
                    DialogResult res = MessageBox.Show(exp.Message + EmbeddedStrings.ReadPackedString(521) + exp.StackTrace, EmbeddedStrings.ReadPackedString(159086),
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    caldeRex.AppendToExceptionFile(exp);
                }
                return false;
            }

            r.Copy();

            // Attivo il file destinazione e copio all'interno
            newDoc.Activate();

            // Selection belongs to the active window, so newDoc has to be activated before
            // WholeStory and Paste, or the paste would replace the source. WholeStory makes the
            // paste replace everything already in newDoc.
            wordApp.ActiveDocument.ActiveWindow.Selection.WholeStory();
            wordApp.ActiveDocument.ActiveWindow.Selection.Paste();

            // The source document is reactivated so that later calls work against it again.
            document.Activate();

            return true;                    // Operazione validata
        }

        /// <summary>
        /// Metodo per estrarre nell'istanza in corso del documento Word la path image (se prensente) per la singola sezione
        /// </summary>
        private void InsertImageWithCaption(string _imgpath, string _imgname, string _campo, string _caption)
        {
            object ignoreRange = false;
            object saveWithDocument = true;
            object missing = System.Reflection.Missing.Value;
            float oldValue = wordApp.Selection.Font.Size;

            // Nothing is inserted unless the searched text is found in the selection.
            if (FindTextInSelection(EmbeddedStrings.ReadPackedString(159294)) != null)
            {
                // Only a .jpg with exactly this name is looked for; any other file falls through
                // to the placeholder picture.
                if (System.IO.File.Exists(_imgpath + "\\" + _imgname + ".jpg"))
                {
                    Word.InlineShape test3 = wordApp.Selection.InlineShapes.AddPicture(_imgpath + "\\" + _imgname + ".jpg", ref ignoreRange, ref saveWithDocument, ref missing);
                    // The field text sits between the name and the caption, tab-separated, only
                    // when it is non-empty.
                    if (_campo != string.Empty)
                    {
                        wordApp.Selection.InsertAfter(EmbeddedStrings.ReadPackedString(521) + _imgname + "\t" + _campo + "\t" + _caption);
                        return;
                    }
                    wordApp.Selection.InsertAfter(EmbeddedStrings.ReadPackedString(521) + _imgname + "\t" + _caption);
                    return;
                }

                // A placeholder picture from the startup folder is inserted and labelled with the
                // name alone, and the font is then set to size 6.
                Word.InlineShape noImage = wordApp.Selection.InlineShapes.AddPicture(caldeRex.StartupPath + EmbeddedStrings.ReadPackedString(161467), ref ignoreRange, ref saveWithDocument, ref missing);

                wordApp.Selection.InsertAfter(EmbeddedStrings.ReadPackedString(521) + _imgname);
                wordApp.Selection.Font.Size = 6;
            }
        }

        /// <summary>
        /// 3 gives the report title, 1 the project name and 2 the site name; every other value,
        /// including 0 and negatives, gives the contractor name.
        /// </summary>
        private string GetSectionTitle(int mcorvd)
        {
            if (mcorvd == 3)
            {
                return reportTitle;
            }
            if (mcorvd == 1)
            {
                return projectName;
            }
            if (mcorvd == 2)
            {
                return siteName;
            }
            return contractorName;
        }
       
        /// <summary>
        /// Reads four numeric child nodes with invariant culture, so the decimal separator is a
        /// dot. A missing node throws NullReferenceException, and non-numeric text throws
        /// FormatException. The first two values are returned through the ref parameters. The
        /// result is false only when all four are zero: for example 0, 0, 0 and 1.5 return true
        /// with both outputs 0.
        /// </summary>
        private Boolean TryReadExtent(XmlNode node, ref double x_metri, ref double y_metri)
        {
            Boolean mt = true;

            XmlNode PortataTot = node.SelectSingleNode(EmbeddedStrings.ReadPackedString(52503));
            XmlNode PortataMax = node.SelectSingleNode(EmbeddedStrings.ReadPackedString(52508));
            
            double _Port1 = Convert.ToDouble(PortataTot.InnerText, System.Globalization.CultureInfo.InvariantCulture);
            double _Port2 = Convert.ToDouble(PortataMax.InnerText, System.Globalization.CultureInfo.InvariantCulture);

            XmlNode FalloPos1_z = node.SelectSingleNode(EmbeddedStrings.ReadPackedString(52513));
            XmlNode FalloPos2_z = node.SelectSingleNode(EmbeddedStrings.ReadPackedString(52518));
            

            double FalloPos1_Z = Convert.ToDouble(FalloPos1_z.InnerText, System.Globalization.CultureInfo.InvariantCulture);
            double FalloPos2_Z = Convert.ToDouble(FalloPos2_z.InnerText, System.Globalization.CultureInfo.InvariantCulture);


            if (_Port1 == 0 && _Port2 == 0)
            {
                if (FalloPos1_Z == 0 && FalloPos2_Z == 0)
                {
                    mt = false;
                }
            }
            x_metri = _Port1;
            y_metri = _Port2;
            return mt;
        }

        /// <summary>
        /// Parses the text before the first 'M' and converts meters to feet, rounding to two
        /// decimals. Example: "10M" gives 32.808399, then 32.81. Text without an 'M' is parsed
        /// whole, and a lowercase 'm' is not split off, so parsing fails.
        /// </summary>
        private String MetersToFeetText(string PORTATA_TOT, ref double X_P1_CONVERTED)
        {
            string[] MDIVF = PORTATA_TOT.Split('M');
            X_P1_CONVERTED = Convert.ToDouble(MDIVF[0], System.Globalization.CultureInfo.InvariantCulture);
            X_P1_CONVERTED = X_P1_CONVERTED * 3.2808399;
            X_P1_CONVERTED = Math.Round(X_P1_CONVERTED, 2);
            return X_P1_CONVERTED.ToString(System.Globalization.CultureInfo.InvariantCulture) + EmbeddedStrings.ReadPackedString(5341);

        }

        /// <summary>
        /// Parses the text before the first 'F' and converts feet to meters, rounding to two
        /// decimals. Example: "10F" gives 3.048, then 3.05. The rounded number is also returned
        /// through the ref parameter.
        /// </summary>
        private String FeetToMetersText(string PORTATA_TOT, ref double X_P2_CONVERTED)
        {
            string[] MDIVF = PORTATA_TOT.Split('F');
            X_P2_CONVERTED = Convert.ToDouble(MDIVF[0], System.Globalization.CultureInfo.InvariantCulture);
            X_P2_CONVERTED = X_P2_CONVERTED * 0.3048;
            X_P2_CONVERTED = Math.Round(X_P2_CONVERTED, 2);
            return X_P2_CONVERTED.ToString(System.Globalization.CultureInfo.InvariantCulture) + EmbeddedStrings.ReadPackedString(5349);

        }

        
    }

}
