using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;


namespace Support
{
    /// <summary>
    /// Orders observations by the number at the start of their item names, ignoring any text after
    /// it. Every name must begin with a number readable under the invariant culture, or Compare
    /// throws.
    /// </summary>
    internal class ObservationComparer2 : IComparer<PipeReportBuilder.ObservationItem>
    {
        public int Compare(PipeReportBuilder.ObservationItem Observation1, PipeReportBuilder.ObservationItem Observation2)
        {

            // Numbers may use different decimal separators depending on the
            // locale of the user. Use CultureInfo to help with the conversions.
            System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.InvariantCulture;
            // Invariant format means '.' is always the decimal separator, whatever the user's
            // locale, so "2.5" parses as two and a half.
            System.Globalization.NumberFormatInfo nfi =
                (System.Globalization.NumberFormatInfo)ci.GetFormat(typeof(System.Globalization.NumberFormatInfo));

            // Strip off any value strings and just keep the number
            string str1;
            // The first search looks for one marker but the cut is made at a different one; if
            // that second one is absent, IndexOf gives -1 and Substring throws.
            if (Observation1.ItemName.IndexOf(EmbeddedStrings.ReadPackedString(5341)) != -1)
                str1 = Observation1.ItemName.Substring(0, Observation1.ItemName.IndexOf(EmbeddedStrings.ReadPackedString(5346)));
            else if (Observation1.ItemName.IndexOf(EmbeddedStrings.ReadPackedString(5349)) != -1)
                str1 = Observation1.ItemName.Substring(0, Observation1.ItemName.IndexOf(EmbeddedStrings.ReadPackedString(5349)));
            else
                str1 = Observation1.ItemName;
            string str2;

            // Throws FormatException on an empty or non-numeric prefix, which aborts the whole
            // sort.
            double d1 = double.Parse(str1, nfi);

            // Strip off any value strings and just keep the number
            if (Observation2.ItemName.IndexOf(EmbeddedStrings.ReadPackedString(5341)) != -1)
                str2 = Observation2.ItemName.Substring(0, Observation2.ItemName.IndexOf(EmbeddedStrings.ReadPackedString(5346)));
            else if (Observation2.ItemName.IndexOf(EmbeddedStrings.ReadPackedString(5349)) != -1)
                str2 = Observation2.ItemName.Substring(0, Observation2.ItemName.IndexOf(EmbeddedStrings.ReadPackedString(5349)));
            else
                str2 = Observation2.ItemName;

            double d2 = double.Parse(str2, nfi);

            // Only the numeric prefixes decide the order, so names with equal numbers compare as
            // equal.
            return d1.CompareTo(d2);
        }
    }
}
