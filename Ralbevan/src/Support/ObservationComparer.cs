/*
 * Orders observation XML nodes, for example for List<XmlNode>.Sort. The primary key is the nominal
 * northing, read as a number from text that may carry a unit suffix. Ties fall through to plain
 * text comparisons of nominal easting, actual northing, dip, azimuth and actual easting, in that
 * order. Every observation must contain each child node named by the Strings paths, because a
 * missing node makes SelectSingleNode return null and the comparison throw.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;
using System.Xml;
using Ralbevan;

namespace Support
{
    class ObservationComparer : IComparer<XmlNode>
    {
        public ObservationComparer()
        {

        }
        // Compare Northing

        //Convert arguments and return a comparison
        public int Compare(XmlNode Observation1, XmlNode Observation2)
        {
            String Northing1;
            String Northing2;
            double OnOffNorthing1;
            double OnOffNorthing2;
            // All six nodes are looked up on both sides before any comparison, so even
            // observations that differ in northing need the full set.
            XmlNode ZgNom_Northing1 = Observation1.SelectSingleNode(Strings.StorageTableNomNorthingZ);
            XmlNode ZgNom_Northing2 = Observation2.SelectSingleNode(Strings.StorageTableNomNorthingZ);
            XmlNode ZgNom_Easting1 = Observation1.SelectSingleNode(Strings.StorageTableNomEastingZ);
            XmlNode ZgNom_Easting2 = Observation2.SelectSingleNode(Strings.StorageTableNomEastingZ);
            XmlNode ZgAct_Northing1 = Observation1.SelectSingleNode(Strings.StorageTableActNorthingZ);
            XmlNode ZgAct_Northing2 = Observation2.SelectSingleNode(Strings.StorageTableActNorthingZ);
            XmlNode ZgAct_Easting1 = Observation1.SelectSingleNode(Strings.StorageTableActEastingZ);
            XmlNode ZgAct_Easting2 = Observation2.SelectSingleNode(Strings.StorageTableActEastingZ);
            XmlNode Dip1 = Observation1.SelectSingleNode(Strings.StorageTableDipAngle);
            XmlNode Dip2 = Observation2.SelectSingleNode(Strings.StorageTableDipAngle);
            XmlNode Azim1 = Observation1.SelectSingleNode(Strings.StorageTableAzAngle);
            XmlNode Azim2 = Observation2.SelectSingleNode(Strings.StorageTableAzAngle);
            double Dip1D;
            double Dip2D;

            // Text containing the units code is cut before that code plus a space, trimmed, scaled
            // by 0.3048 and rounded to four decimals. For example, "100" followed by the code and
            // a space gives 30.4800. The code must be followed by a space, or IndexOf returns -1
            // and Substring throws.
            if (ZgNom_Northing1.InnerText.IndexOf(Strings.UnitsCode) != -1)
            {
                Northing1 = ZgNom_Northing1.InnerText.Substring(0, ZgNom_Northing1.InnerText.IndexOf(Strings.UnitsCode + " "));
                Northing1 = Northing1.Trim();
                Dip1D = System.Convert.ToDouble(Northing1, CultureInfo.InvariantCulture);
                Dip1D = Dip1D * 0.3048;
                Northing1 = Dip1D.ToString("0.0000", CultureInfo.InvariantCulture);
            }
            else if (ZgNom_Northing1.InnerText == string.Empty)
            {
                // An empty northing becomes float.MaxValue, so such observations sort after every
                // numeric one and tie with each other on this key.
                float Dip1INF = float.MaxValue;
                Northing1 = Dip1INF.ToString(CultureInfo.InvariantCulture);
            }
            else
                Northing1 = ZgNom_Northing1.InnerText.Substring(0, ZgNom_Northing1.InnerText.IndexOf(Strings.MetersCode));
            // In the remaining case the text before MetersCode is parsed unscaled. MetersCode must
            // occur in the text, and the number must parse under the invariant culture, with a dot
            // as the decimal separator.
            OnOffNorthing1 = double.Parse(Northing1, CultureInfo.InvariantCulture);

            if (ZgNom_Northing2.InnerText.IndexOf(Strings.UnitsCode) != -1)
            {
                Northing2 = ZgNom_Northing2.InnerText.Substring(0, ZgNom_Northing2.InnerText.IndexOf(Strings.UnitsCode + " "));
                Northing2 = Northing2.Trim();
                Dip2D = System.Convert.ToDouble(Northing2, CultureInfo.InvariantCulture);
                Dip2D = Dip2D * 0.3048;
                Northing2 = Dip2D.ToString("0.0000", CultureInfo.InvariantCulture);
            }
            else if (ZgNom_Northing2.InnerText == string.Empty)
            {
                float Dip2INF = float.MaxValue;
                Northing2 = Dip2INF.ToString(CultureInfo.InvariantCulture);
            }
            else
                Northing2 = ZgNom_Northing2.InnerText.Substring(0, ZgNom_Northing2.InnerText.IndexOf(Strings.MetersCode));

            OnOffNorthing2 = double.Parse(Northing2, CultureInfo.InvariantCulture);
            // Only exactly equal doubles reach the tie-breakers below.
            if (OnOffNorthing1.CompareTo(OnOffNorthing2) == 0)
            {

                if (ZgNom_Easting1.InnerText.CompareTo(ZgNom_Easting2.InnerText) == 0)
                {
                    if (ZgAct_Northing1.InnerText.CompareTo(ZgAct_Northing2.InnerText) == 0)
                    {
                        // Dip, azimuth and the other tie-breakers compare raw text with
                        // culture-sensitive ordering rather than as numbers, so "10" sorts before
                        // "9".
                        if (Dip1.InnerText.CompareTo(Dip2.InnerText) == 0)
                        {
                            if (Azim1.InnerText.CompareTo(Azim2.InnerText) == 0)
                                return ZgAct_Easting1.InnerText.CompareTo(ZgAct_Easting2.InnerText);
                            else
                                return Azim1.InnerText.CompareTo(Azim2.InnerText);

                        }
                        else
                            return Dip1.InnerText.CompareTo(Dip2.InnerText);

                    }
                    else
                        return ZgAct_Northing1.InnerText.CompareTo(ZgAct_Northing2.InnerText);
                }
                else
                    return ZgNom_Easting1.InnerText.CompareTo(ZgNom_Easting2.InnerText);

            }
            else
                return OnOffNorthing1.CompareTo(OnOffNorthing2);

        }
    }
}
