/*
 * Turns survey observations and XML report files into report-ready values. BuildObservationType
 * walks observations2, counts numeric, feet, metre and other positions, rewrites each position in
 * a common form and picks the report unit, and FormatAlpha marks text positions. ParseMeasure
 * strips the unit held in observationType.UnitString from positions in observations, which the
 * first- and last-numeric helpers scan. LoadReportFile and ReadReportValue read the elements under
 * the report tag and write each name and value into the header and document text, ReadReportValue
 * after translating codes through the definition lists. LoadSurveyData fills a ReportData from the
 * sewer tag of a survey file, FormatFeetInches writes lengths as feet and inches, and
 * RaiseProgress reports progress through Event1.
 */
using System;
using System.Collections.Generic;
using static Ralbevan.XMLutilities;
using static Ralbevan.Sewer;
using System.Windows.Forms;
using MSXML2;
using System.Globalization;

namespace Ralbevan
{
    public partial class ReportProcess
    {
        /// <summary>
        /// Raise the progress event
        /// </summary>
        void RaiseProgress()
        {
            // The percentage is ProgressCount times TotalItems converted to a 16-bit integer. It
            // is taken before ProgressCount is incremented, so the first call reports the starting
            // count. Example: with TotalItems 20 and ProgressCount 3 this gives 60, while
            // ProgressCount 6 would give 120 and is capped to 100 below.
            int CurrentValue = ProgressCount * System.Convert.ToInt16(TotalItems);
            if (CurrentValue >= 100)
            {
                CurrentValue = 100;
            }
            Event1.FireEvent(CurrentValue);
            ProgressCount++;
        }

        /// <summary>
        /// Convert a distance into the feet and inches notation
        /// </summary>
        /// <param name="ParseString"></param>
        /// <returns></returns>
        private string FormatFeetInches(string ParseString)
        {
            // Null comes back as null. A value with RDK_Blank after its first character is
            // returned untouched, but a blank at position 0 does not trigger this early return.
            if (ParseString == null) return null;
            if (ParseString.IndexOf(Polaris.RDK_Blank) > 0)
            {
                return ParseString;
            }
            double dLength;
            // A wholly numeric string is taken as a length in feet. It is parsed with the
            // invariant culture as Single and widened to double.
            if (caldeRex.IsNumeric(ParseString))
            {
                dLength = System.Single.Parse(ParseString, CultureInfo.InvariantCulture);
            }
            else
            {
                // Otherwise the text is upper-cased and must start with a number followed by
                // RDK_Feet. With no feet marker, or with a non-numeric part before it, the
                // upper-cased text is returned as it is.
                ParseString = ParseString.ToUpper();
                int iFeetLocation = ParseString.IndexOf(Polaris.RDK_Feet);
                if (iFeetLocation == -1)
                    return ParseString;
                if (caldeRex.IsNumericWithTrim(ParseString.Substring(0, iFeetLocation)))
                {
                    if (iFeetLocation >= 0)
                        dLength = System.Convert.ToDouble(ParseString.Substring(0, iFeetLocation), CultureInfo.InvariantCulture);
                    else
                        return Polaris.RDK_0Value;
                }
                else
                {
                    return ParseString;
                }
            }
            // dLength is written with two decimals in the current culture, which is why the split
            // below looks the separator up from CurrentCulture rather than using a fixed '.'.
            string ConvertToFakeFeet = string.Format("{0:0.00}", dLength);
            CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
            NumberFormatInfo nfi = (NumberFormatInfo)culture.GetFormat(typeof(NumberFormatInfo));
            int ndx = ConvertToFakeFeet.IndexOf(nfi.NumberDecimalSeparator);
            // The whole feet are the text before the separator and the inch part is the two digits
            // after it. Both are parsed as plain integers.
            int hallo = int.Parse(ConvertToFakeFeet.Substring(0, ndx));
            int inches = int.Parse(ConvertToFakeFeet.Substring(ndx + 1));
            // The two digits after the separator are hundredths of a foot, scaled to twelfths and
            // floored. Example: 3.5 is written 3.50, giving 50*12/100 = 6, so the result is 3'6".
            inches = (int)Math.Floor(inches * 12 / 100d);
            // The result joins feet, an apostrophe, inches and a double quote. Inches stay between
            // 0 and 11 because the hundredths are at most 99, and 99*12/100 floors to 11.
            ConvertToFakeFeet = hallo.ToString() + "'" + inches.ToString() + '"';
            return ConvertToFakeFeet;
        }

        /// <summary>
        /// Builds the observation type with no forced unit, so the first position found with a feet
        /// or metre marker decides the unit.
        /// </summary>
        private ObservationType BuildObservationType()
        {
            string strSuffix = null;
            return BuildObservationType(strSuffix);
        }
        /// <summary>
        /// Once observations are above, the clean format is : 45.90m. We need to find out which form to use (m,ft) in the report. We need to calculate the unit used and number of Numeric or other observations (numbers with non numeric characters) 
        /// </summary>
        private ObservationType BuildObservationType(string strUnitSuffix)
        {
            // ObservationType is filled field by field. The four counters start at zero, and
            // UnitString starts at null until it is set from the argument or from the first unit
            // seen.
            ObservationType retValue;
            retValue.FeetCount = 0;
            retValue.MetreCount = 0;
            retValue.AlphaCount = 0;
            retValue.NumericCount = 0;
            retValue.UnitString = null;
            // strTempSuffix holds the unit of the most recent feet or metre position met so far in
            // the loop. It starts null, so bare numbers before any unit get nothing appended.
            string strTempSuffix = null;
            ReportObservation tempRDK_Observation = new ReportObservation();

            if (strUnitSuffix != null)
                retValue.UnitString = strUnitSuffix;

            // Each entry of observations2 is examined once, in order, and any rewrite is stored
            // back at the same index. Positions that are empty after trimming are skipped and
            // counted nowhere.
            for (int iReportObservationLoop = 0; iReportObservationLoop < observations2.Count; iReportObservationLoop++)
            {
                tempRDK_Observation = observations2[iReportObservationLoop];
                ReportObservation x = observations2[iReportObservationLoop];
                string strRDK_ObsPosition = x.RDK_ObsPosition.Trim();
                if (strRDK_ObsPosition.Length > 0)
                {
                    // A wholly numeric position counts as numeric and gets a unit: none when the
                    // forced suffix is feet, the forced suffix otherwise, or the last unit seen
                    // when no suffix is forced. Example: with no suffix, a position 1.5, then a
                    // metre position, then 2, leaves 1.5 bare and writes 2 with the metre suffix.
                    if (caldeRex.IsNumeric(strRDK_ObsPosition))
                    {
                        retValue.NumericCount += 1;
                        if (strUnitSuffix != null)
                        {
                            if (strUnitSuffix == Polaris.RDK_Feet)
                            {
                                tempRDK_Observation.RDK_ObsPosition = strRDK_ObsPosition;
                                observations2[iReportObservationLoop] = tempRDK_Observation;
                            }
                            else
                            {
                                tempRDK_Observation.RDK_ObsPosition = strRDK_ObsPosition + strUnitSuffix;
                                observations2[iReportObservationLoop] = tempRDK_Observation;
                            }
                        }
                        else
                        {
                            tempRDK_Observation.RDK_ObsPosition = strRDK_ObsPosition + strTempSuffix;
                            observations2[iReportObservationLoop] = tempRDK_Observation;
                        }
                    }
                    else if (caldeRex.IsNumericWithTrim(strRDK_ObsPosition.Substring(0, 1)))
                    {
                        double convert;
                        int indexLocation;
                        string testString = strRDK_ObsPosition.ToUpper();
                        if (testString.IndexOf(Polaris.RDK_Feet, 1) > -1)
                        {
                            indexLocation = testString.IndexOf(Polaris.RDK_Feet, 1);
                            if (caldeRex.IsNumericWithTrim(strRDK_ObsPosition.Substring(0, indexLocation)))
                            {
                                // The feet marker must begin at the second-to-last character. Any
                                // other placement, or a non-numeric part before the marker, makes
                                // the position alphanumeric.
                                if (indexLocation - 1 == strRDK_ObsPosition.Length - 3)
                                {
                                    retValue.FeetCount += 1;
                                    if (retValue.UnitString == null)
                                        retValue.UnitString = Polaris.RDK_Feet;
                                    strTempSuffix = Polaris.RDK_Feet;
                                    // The number is parsed again and written back in invariant
                                    // form with the feet suffix, which drops padding such as
                                    // leading zeros or trailing zeros after the decimal point.
                                    convert = System.Convert.ToDouble(strRDK_ObsPosition.Substring(0, indexLocation), CultureInfo.InvariantCulture);
                                    tempRDK_Observation.RDK_ObsPosition = convert.ToString(CultureInfo.InvariantCulture) + Polaris.RDK_Feet;
                                    observations2[iReportObservationLoop] = tempRDK_Observation;
                                    // When the report unit is not feet, because a suffix was
                                    // forced or a metre position came first, the value is
                                    // converted at 0.3048 metres per foot. It is then written with
                                    // the metre suffix in the current culture's number format.
                                    // Example: 10 feet gives about 3.048.
                                    if (retValue.UnitString != Polaris.RDK_Feet)
                                    {
                                        convert = convert * 0.3048;
                                        strRDK_ObsPosition = string.Format("{0}", convert);
                                        tempRDK_Observation.RDK_ObsPosition = strRDK_ObsPosition + Polaris.RDK_Meter;
                                        observations2[iReportObservationLoop] = tempRDK_Observation;
                                    }
                                }
                                else
                                {
                                    retValue.AlphaCount += 1;
                                    FormatAlpha(iReportObservationLoop, strRDK_ObsPosition);
                                }
                            }
                            else
                            {
                                retValue.AlphaCount += 1;
                                FormatAlpha(iReportObservationLoop, strRDK_ObsPosition);
                            }
                        }
                        else
                            if (testString.IndexOf(Polaris.RDK_Meter, 1) > -1)
                            {
                                indexLocation = testString.IndexOf(Polaris.RDK_Meter, 1);
                                if (caldeRex.IsNumericWithTrim(strRDK_ObsPosition.Substring(0, indexLocation)))
                                {
                                    // The metre marker must be the last character of the position.
                                    // Otherwise the position is treated as alphanumeric.
                                    if (indexLocation - 1 == strRDK_ObsPosition.Length - 2)
                                    {
                                        retValue.MetreCount += 1;
                                        if (retValue.UnitString == null)
                                            retValue.UnitString = Polaris.RDK_Meter;
                                        convert = System.Convert.ToDouble(strRDK_ObsPosition.Substring(0, indexLocation), CultureInfo.InvariantCulture);
                                        tempRDK_Observation.RDK_ObsPosition = convert.ToString(CultureInfo.InvariantCulture) + Polaris.RDK_Meter;
                                        observations2[iReportObservationLoop] = tempRDK_Observation;

                                        strTempSuffix = Polaris.RDK_Meter;
                                        // A metre value in a report whose unit is not metres is
                                        // converted at 3.2808399 feet per metre. It is rewritten
                                        // with the feet suffix only when no suffix was forced;
                                        // with a forced suffix it stays in metres. Example: 2
                                        // metres gives about 6.5616798 feet.
                                        if (retValue.UnitString != Polaris.RDK_Meter)
                                        {
                                            convert = convert * 3.28083990;
                                            if (strUnitSuffix == null)
                                            {
                                                strRDK_ObsPosition = string.Format("{0}", convert);
                                                tempRDK_Observation.RDK_ObsPosition = strRDK_ObsPosition + Polaris.RDK_Feet;
                                                observations2[iReportObservationLoop] = tempRDK_Observation;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        retValue.AlphaCount += 1;
                                        FormatAlpha(iReportObservationLoop, strRDK_ObsPosition);
                                    }
                                }
                                else
                                {
                                    retValue.AlphaCount += 1;
                                    FormatAlpha(iReportObservationLoop, strRDK_ObsPosition);
                                }
                            }
                    }
                    else
                    {
                        // A position whose first character is not numeric is counted as
                        // alphanumeric and handed to FormatAlpha.
                        retValue.AlphaCount += 1;
                        FormatAlpha(iReportObservationLoop, strRDK_ObsPosition);
                    }
                }
            }// for

            // With no forced suffix and no unit-marked position, the unit falls back to metres, so
            // UnitString is never null on return.
            if (retValue.UnitString == null)
                retValue.UnitString = Polaris.RDK_Meter;
            return retValue;
        }
        /// <summary>
        /// If dealing with an observation that starts with letters, make sure to put a space along the letters and force it to be treated as an alphanumeric value
        /// </summary>
        /// <param name="index"></param>
        /// <param name="ParseString"></param>
        public void FormatAlpha(int index, string ParseString)
        {
            // The entry is stored back only when ParseString contains no RDK_Blank, and then it is
            // replaced by ParseString wrapped in RDK_Blank on both sides. If ParseString already
            // contains RDK_Blank, the entry keeps its old value, including any whitespace that
            // BuildObservationType trimmed only from its local copy.
            ReportObservation Rdk_Temp = new ReportObservation();
            Rdk_Temp = observations2[index];
            if (ParseString.IndexOf(Polaris.RDK_Blank) == -1)
            {
                Rdk_Temp.RDK_ObsPosition = Polaris.RDK_Blank + ParseString + Polaris.RDK_Blank;
                observations2[index] = Rdk_Temp;
            }
        }
        /// <summary>
        /// Look into the list of observations and identify the first occurence with numeric values
        /// </summary>
        /// <returns></returns>
        private int FindFirstNumericIndex()
        {
            try
            {
                // Unlike BuildObservationType, this scans observations up to ObservationCount and
                // tests only the first character of each non-empty position. A result of 0 can
                // mean a match at the first entry, no match, or any exception, and callers cannot
                // tell these apart.
                for (int i = 0; i < ObservationCount; i++)
                {   // find index of the first observation containing a number
                    ReportObservation TempReportObservation = observations[i];
                    string strObs = TempReportObservation.RDK_ObsPosition;
                    if (!string.IsNullOrEmpty(strObs))
                    {
                        if (caldeRex.IsNumeric(observations[i].RDK_ObsPosition.Substring(0, 1)))
                        {
                            return i;
                        }
                    }
                }
                return 0;
            }
            catch { return 0; }
        }
        /// <summary>
        /// Check whether the observation at the given index starts with a numeric value
        /// </summary>
        /// <returns></returns>
        private int CheckNumericAt(int index)
        {
            try
            {
                // Returns the index when that position is non-empty and starts with a numeric
                // character, else 0. An index outside observations throws inside the try and also
                // gives 0, so index 0 always returns 0.
                ReportObservation TempReportObservation = observations[index];
                string strObs = TempReportObservation.RDK_ObsPosition;
                if (!string.IsNullOrEmpty(strObs))
                {
                    if (caldeRex.IsNumeric(observations[index].RDK_ObsPosition.Substring(0, 1)))
                    {
                        return index;
                    }
                }
                return 0;
            }
            catch { return 0; }
        }
        /// <summary>
        /// Look into the list of observations and get the value of the first occurence with numeric values
        /// </summary>
        /// <returns></returns>
        private bool TryGetFirstNumeric(ref float iFirstObservation)
        {
            try
            {
                // Returns true at the first position that starts with a numeric character and
                // stores ParseMeasure's value. ParseMeasure gives -1 when the unit cannot be
                // removed or the rest is not a number, so true can come with -1. The ref value is
                // left untouched whenever false is returned.
                for (int i = 0; i < ObservationCount; i++)
                {   // find index of the first observation containing a number
                    string strObs = observations[i].RDK_ObsPosition;
                    if (!string.IsNullOrEmpty(strObs))
                    {
                        if (caldeRex.IsNumeric(observations[i].RDK_ObsPosition.Substring(0, 1)))
                        {
                            iFirstObservation = ParseMeasure(observations[i].RDK_ObsPosition);
                            return true;
                        }
                    }
                }
                return false;
            }
            catch { return false; }
        }
        /// <summary>
        /// Look into the list of observations and identify the last occurence with numeric values
        /// </summary>
        /// <returns></returns>
        private bool TryGetLastNumeric(ref float fTail)
        {
            try
            {
                // Uses the same test as TryGetFirstNumeric but scans from ObservationCount - 1
                // down to 0, so it finds the last such position. With a count of zero the loop
                // does not run and the method returns false.
                for (int i = ObservationCount - 1; i >= 0; i--)
                {
                    ReportObservation TempReportObservation = observations[i];
                    string strObs = TempReportObservation.RDK_ObsPosition;
                    if (!string.IsNullOrEmpty(strObs))
                    {
                        if (caldeRex.IsNumeric(observations[i].RDK_ObsPosition.Substring(0, 1)))
                        {
                            fTail = ParseMeasure(observations[i].RDK_ObsPosition);
                            return true;
                        }
                    }
                }
                return false;
            }
            catch { return false; }
        }

        /// <summary>
        /// Convert a string  3.45m  into a double = 3.45
        /// </summary>
        /// <param name="ConvertLengthIndexToDoubleValue"></param>
        /// <returns></returns>
        private float ParseMeasure(string ConvertLengthIndexToDoubleValue)
        {
            string outString = ConvertLengthIndexToDoubleValue;
            // The first occurrence of observationType.UnitString is removed and the rest is parsed
            // as an invariant-culture float. If the unit is absent, IndexOf gives -1, Remove
            // throws, and the method returns -1.
            int indexLocation = outString.IndexOf(observationType.UnitString);
            try
            {
                outString = outString.Remove(indexLocation, observationType.UnitString.Length);
                return System.Convert.ToSingle(outString, CultureInfo.InvariantCulture);
            }
            catch
            {
                return -1;
            }
        }

        public void GetReportCodes()
        {
            // Both code collections are emptied before GetMasterReportCodes runs, so it starts
            // from empty collections.
            Codes.Clear();
            MasterCodes.Clear();
            GetMasterReportCodes();
        }

        /// <summary>
        /// Event-handler form of GetReportCodes, and it ignores the sender and the event arguments.
        /// </summary>
        private void HandleCodesRequest(object sender, System.EventArgs e)
        {
            GetReportCodes();
        }

        private void LoadReportFile(string strFileName)
        {
            // A new reader and a new XmlElements list are created on every call, replacing
            // whatever the previous read left in the shared field. Each element under
            // RDK_ReportTag is then written in file order, with its raw value, into both the
            // header and the document text.
            xmlUtilities = new XMLutilities();
            XmlElements = new List<RDXMLElement>();
            xmlUtilities.ReadFile(strFileName, Polaris.RDK_ReportTag, ref XmlElements);
            foreach (RDXMLElement E in XmlElements)
            {
                ReplaceInHeader(E.Name, E.Value);
                ReplaceDocumentText(E.Name, E.Value);
            }
        }

        private void ResolveDefinition(List<SewerDefinition> Replacement_Values, ref string ValueToChange)
        {
            // Looks up ValueToChange as a code in Replacement_Values with List.Find, which returns
            // the first match. A found entry with a non-null Definition replaces the code. A null
            // or empty result is then turned into RDK_Blank, so the caller never receives an empty
            // value.
            SewerDefinition sewerDefinitionTemp = new SewerDefinition();
            string code = ValueToChange;
            sewerDefinitionTemp = Replacement_Values.Find(delegate(SewerDefinition sewDef)
            { return sewDef.Code == code; });
            if (sewerDefinitionTemp.Definition != null)
                ValueToChange = sewerDefinitionTemp.Definition;
            if (string.IsNullOrEmpty(ValueToChange))
                ValueToChange = Polaris.RDK_Blank;
        }

        private string ReadReportValue(string strFileName)
        {
            // Returns the raw value of the last RDK_PipeUse element read, taken before any
            // translation, or an empty string when there is none.
            string ReadAppearanceCodesValue = string.Empty;
            xmlUtilities = new XMLutilities();
            XmlElements = new List<RDXMLElement>();
            xmlUtilities.ReadFile(strFileName, Polaris.RDK_ReportTag, ref XmlElements);
            foreach (RDXMLElement E in XmlElements)
            {
                string strValue = E.Value;
                if (E.Name == Polaris.RDK_PipeUse)
                {
                    ReadAppearanceCodesValue = strValue;
                }
                if (E.Name == Polaris.RDK_Date)
                {
                    // The date is split on '-' into year, month and day, each converted through
                    // Int16, and rewritten in the current culture's short date format. Any parse
                    // or range error leaves the original text.
                    try
                    {
                        string[] strDate = strValue.Split('-');
                        DateTime convert = new DateTime((int)System.Convert.ToInt16(strDate[0]),
                            (int)System.Convert.ToInt16(strDate[1]), (int)System.Convert.ToInt16(strDate[2]));
                        strValue = convert.Date.ToShortDateString();
                    }
                    catch
                    { /* do nothing */ }
                }
                // Each of these element names is translated through its own definition list, and
                // any other element keeps its value. The date is tested in a separate if and
                // matches none of these names, so it is not translated.
                if (E.Name == Polaris.RDK_Direction)
                {
                    ResolveDefinition(DirectionDefinitions, ref strValue);
                }
                else if (E.Name == Polaris.RDK_PipeMaterial)
                {
                    ResolveDefinition(MaterialDefinitions, ref strValue);
                }
                else if (E.Name == Polaris.RDK_PipeSize)
                {
                    ResolveDefinition(SizeDefinitions, ref strValue);
                }
                else if (E.Name == Polaris.RDK_PipeShape)
                {
                    ResolveDefinition(ShapeDefinitions, ref strValue);
                }
                else if (E.Name == Polaris.RDK_Condition)
                {
                    ResolveDefinition(ConditionDefinitions, ref strValue);
                }
                else if (E.Name == Polaris.RDK_Face)
                {
                    ResolveDefinition(GradeDefinitions, ref strValue);
                }
                else if (E.Name == Polaris.RDK_SeverityGrade)
                {
                    ResolveDefinition(LengthDefinitions, ref strValue);
                }
                else if (E.Name == Polaris.RDK_Survey_side)
                {
                    ResolveDefinition(CoverDefinitions, ref strValue);
                }
                // The value, translated or not, is written into both the header and the document
                // text, in the same order as in LoadReportFile.
                ReplaceInHeader(E.Name, strValue);
                ReplaceDocumentText(E.Name, strValue);
            }
            return ReadAppearanceCodesValue;
        }

        private bool LoadSurveyData(string strFilename, ref ReportData localReportData)
        {
            MSXML2.DOMDocument DOM = new MSXML2.DOMDocumentClass();
            string FullyQualifiedFileName;
            XMLutilities fileReader = new XMLutilities();
            FullyQualifiedFileName = strFilename + Polaris.RDK_XmlFileExtnsion;
            fileReader.Read(FullyQualifiedFileName, Polaris.RDK_SEWERTag, localReportData.RDK_Start);
            // The DOM load only tests whether the file opens. The values themselves are read with
            // XMLutilities.Read from the sewer tag of strFilename plus RDK_XmlFileExtnsion.
            if (!DOM.load(FullyQualifiedFileName))
            {
                // If the file does not load, all nine fields are set to RDK_Blank.
                localReportData.RDK_Start = Polaris.RDK_Blank;
                localReportData.RDK_Direction = Polaris.RDK_Blank;
                localReportData.RDK_SurveyLength = Polaris.RDK_Blank;
                localReportData.RDK_Finish = Polaris.RDK_Blank;
                localReportData.RDK_Height = Polaris.RDK_Blank;
                localReportData.RDK_Material = Polaris.RDK_Blank;
                localReportData.RDK_Size = Polaris.RDK_Blank;
                localReportData.RDK_Shape = Polaris.RDK_Blank;
                localReportData.RDK_WaterLevel = Polaris.RDK_Blank;
            }
            else
            {
                // Each field is read in its own try, so a failure blanks only that field and the
                // rest are still read. Start comes from RDK_DistanceFrom, Finish from
                // RDK_DistanceUpTo and Height from RDK_PipeDiameter.
                try
                {
                    localReportData.RDK_Start = fileReader.Read(FullyQualifiedFileName, Polaris.RDK_SEWERTag, Polaris.RDK_DistanceFrom);
                }
                catch
                {
                    localReportData.RDK_Start = Polaris.RDK_Blank;
                }
                try
                {
                    localReportData.RDK_Direction = fileReader.Read(FullyQualifiedFileName, Polaris.RDK_SEWERTag, Polaris.RDK_Direction);
                }
                catch
                {
                    localReportData.RDK_Direction = Polaris.RDK_Blank;
                }
                try
                {
                    localReportData.RDK_SurveyLength = fileReader.Read(FullyQualifiedFileName, Polaris.RDK_SEWERTag, Polaris.RDK_SurveyedLength);
                }
                catch
                {
                    localReportData.RDK_SurveyLength = Polaris.RDK_Blank;
                }
                try
                {
                    localReportData.RDK_Finish = fileReader.Read(FullyQualifiedFileName, Polaris.RDK_SEWERTag, Polaris.RDK_DistanceUpTo);
                }
                catch
                {
                    localReportData.RDK_Finish = Polaris.RDK_Blank;
                }
                try
                {
                    localReportData.RDK_Height = fileReader.Read(FullyQualifiedFileName, Polaris.RDK_SEWERTag, Polaris.RDK_PipeDiameter);
                }
                catch
                {
                    localReportData.RDK_Height = Polaris.RDK_Blank;
                }
                try
                {
                    localReportData.RDK_Material = fileReader.Read(FullyQualifiedFileName, Polaris.RDK_SEWERTag, Polaris.RDK_PipeMaterial);
                }
                catch
                {
                    localReportData.RDK_Material = Polaris.RDK_Blank;
                }
                try
                {
                    localReportData.RDK_Size = fileReader.Read(FullyQualifiedFileName, Polaris.RDK_SEWERTag, Polaris.RDK_PipeSize);
                }
                catch
                {
                    localReportData.RDK_Size = Polaris.RDK_Blank;
                }
                try
                {
                    localReportData.RDK_Shape = fileReader.Read(FullyQualifiedFileName, Polaris.RDK_SEWERTag, Polaris.RDK_PipeShape);
                }
                catch
                {
                    localReportData.RDK_Shape = Polaris.RDK_Blank;
                }
                try
                {
                    localReportData.RDK_WaterLevel = fileReader.Read(FullyQualifiedFileName, Polaris.RDK_SEWERTag, Polaris.RDK_WaterLevel);
                }
                catch
                {
                    localReportData.RDK_WaterLevel = Polaris.RDK_Blank;
                }
            }
            // The method returns true whether or not the file loaded, so callers can see a failed
            // load only from the blank fields.
            return true;
        }
    }
}
