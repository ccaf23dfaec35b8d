/*
 * Orders report observations first by the number at the start of their position text, then by
 * code, grade, photo, video and notes in turn. The position is cut at the first hyphen or closing
 * parenthesis and parsed with invariant culture. An empty position counts as float.MaxValue, so it
 * sorts after every real position.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Support
{
    internal class ObservationComparer3 : IComparer<Ralbevan.ReportProcess.ReportObservation>
    {
        public int Compare(Ralbevan.ReportProcess.ReportObservation Observation1, Ralbevan.ReportProcess.ReportObservation Observation2)
        {
            // Invariant formatting makes '.' the decimal separator whatever the user's culture,
            // and it matches the format of the float.MaxValue string that is parsed back below.
            CultureInfo ci = CultureInfo.InvariantCulture;
            NumberFormatInfo ni = (NumberFormatInfo)ci.GetFormat(typeof(NumberFormatInfo));

            string sPosOb1;
            // E.g. "12.5-14.0" yields 12.5 and "3.2)" yields 3.2; a non-empty position with
            // neither '-' nor ')' passes -1 to Substring, which throws.
            if (Observation1.RDK_ObsPosition.IndexOf("-") != -1)
            {
                sPosOb1 = Observation1.RDK_ObsPosition.Substring(0, Observation1.RDK_ObsPosition.IndexOf("-"));
            }
            else if (Observation1.RDK_ObsPosition == string.Empty)
            {
                sPosOb1 = float.MaxValue.ToString(ni);
            }
            else
            {
                sPosOb1 = Observation1.RDK_ObsPosition.Substring(0, Observation1.RDK_ObsPosition.IndexOf(")"));
            }

            double dPosOb1 = Double.Parse(sPosOb1, ni);

            string sPosOb2;
            if (Observation2.RDK_ObsPosition.IndexOf("-") != -1)
            {
                sPosOb2 = Observation2.RDK_ObsPosition.Substring(0, Observation2.RDK_ObsPosition.IndexOf("-"));
            }
            else if (Observation2.RDK_ObsPosition == string.Empty)
            {
                sPosOb2 = float.MaxValue.ToString(ni);
            }
            else
            {
                sPosOb2 = Observation2.RDK_ObsPosition.Substring(0, Observation2.RDK_ObsPosition.IndexOf(")"));
            }

            double dPosOb2 = Double.Parse(sPosOb2, ni);

            // Ties on position fall through the string fields in order, each compared with
            // String.CompareTo, which uses the current culture, unlike the invariant numeric
            // parse.
            if (dPosOb1.CompareTo(dPosOb2) == 0)
            {
                if (Observation1.RDK_ObsCode.CompareTo(Observation2.RDK_ObsCode) == 0)
                {
                    if (Observation1.RDK_ObsGrade.CompareTo(Observation2.RDK_ObsGrade) == 0)
                    {
                        if (Observation1.RDK_ObsPhoto.CompareTo(Observation2.RDK_ObsPhoto) == 0)
                        {
                            if (Observation1.RDK_ObsVideo.CompareTo(Observation2.RDK_ObsVideo) == 0)
                            {
                                // The last tie-break; 0 comes back only when the position and all
                                // five strings compare equal.
                                return Observation1.RDK_ObsNotes.CompareTo(Observation2.RDK_ObsNotes);
                            }
                            else return Observation1.RDK_ObsVideo.CompareTo(Observation2.RDK_ObsVideo);
                        }
                        else return Observation1.RDK_ObsPhoto.CompareTo(Observation2.RDK_ObsPhoto);
                    }
                    else return Observation1.RDK_ObsGrade.CompareTo(Observation2.RDK_ObsGrade);
                }
                else return Observation1.RDK_ObsCode.CompareTo(Observation2.RDK_ObsCode);
            }
            else return dPosOb1.CompareTo(dPosOb2);

        }
    }
}
