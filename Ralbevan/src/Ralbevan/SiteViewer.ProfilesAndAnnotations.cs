/*
 * Builds the chart's data from slope profiles and stores its callouts in the project XML.
 * LoadProfiles parses a tab-separated profile file into Profile entries. BuildGraphParameters
 * turns those entries into per-point GraphParameter values with a running height. StylePointMarker
 * and ClearPointMarker change the marker of one chart point, using the Profile node of
 * configDocument at the same index. SaveAnnotations and AppendAnnotationValues write the chart's
 * callouts into XML, in a layout chosen by ViewMode, and LoadAnnotations reads callouts back from
 * configDocument and anchors them to points of series 0 by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Globalization;
using System.Drawing.Imaging;
using System.Drawing;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms.DataVisualization.Charting;

namespace Ralbevan
{
    public partial class SiteViewer : Form
    {
        #region methods

        /// <summary>
        /// Removes the marker from point iIndex of series 0. An index outside the series raises an
        /// exception, which is shown in a message box and appended to the exception file instead of
        /// being passed to the caller.
        /// </summary>
        private void ClearPointMarker(int iIndex)
        {
            try
            {
                chart.Series[0].Points[iIndex].MarkerStyle = MarkerStyle.None;
            }
            catch (Exception Ex)
            {
                DialogResult dResult = MessageBox.Show("Exception occurred while removing series marker style : " + Ex.Message);
                caldeRex.AppendToExceptionFile(Ex);
            }
        }

        /// <summary>
        /// Sets the marker of chart point iIndex from the Profile node at the same position under
        /// /Project/Profiles. The chart points and Profile nodes must therefore be in the same
        /// order. The shape shows the Resource flags (Graded above 0 gives Circle, else Defined
        /// above 0 gives Diamond, else Triangle); for example, Graded "0" and Defined "3" gives a
        /// Diamond. The fill colour comes from the grade in pGraphParameter. A missing node or
        /// non-numeric text throws, and the exception is reported and logged.
        /// </summary>
        private void StylePointMarker(int iIndex, GraphParameter pGraphParameter)
        {
            try
            {
                int iGraded  = 0;
                int iDefined = 0;

                XmlNodeList oNodes                                    = configDocument.SelectNodes("/Project/Profiles/Profile");
                XmlNode oNode                                         = oNodes[iIndex];
                XmlNode oGradedNode                                   = oNode.SelectSingleNode("Resource/Graded");
                XmlNode oDefinedNode                                  = oNode.SelectSingleNode("Resource/Defined");

                // Empty text leaves the count at 0, so a profile with both elements empty gets a
                // Triangle.
                if (oGradedNode.InnerText != null)
                    if (oGradedNode.InnerText != string.Empty)
                        iGraded = Convert.ToInt32(oGradedNode.InnerText);

                if (oDefinedNode.InnerText != null)
                    if (oDefinedNode.InnerText != string.Empty)
                        iDefined = Convert.ToInt32(oDefinedNode.InnerText);

                if (iGraded > 0)
                    chart.Series[0].Points[iIndex].MarkerStyle = MarkerStyle.Circle;
                else if (iDefined > 0)
                    chart.Series[0].Points[iIndex].MarkerStyle = MarkerStyle.Diamond;
                else
                    chart.Series[0].Points[iIndex].MarkerStyle = MarkerStyle.Triangle;

                // Markers drawn by this method are 7 larger than the configured base size, so they
                // stand out from unstyled points.
                chart.Series[0].Points[iIndex].MarkerSize        = caldeRex.ChartMarkerSize + 7;
                chart.Series[0].Points[iIndex].MarkerColor        = Color.FromArgb(caldeRex.GetGradeColourValue(pGraphParameter.iGrade));
                chart.Series[0].Points[iIndex].MarkerBorderColor  = Color.Black;
                chart.Series[0].Points[iIndex].MarkerBorderWidth  = 1;
            }
            catch (Exception Ex)
            {
                MessageBox.Show("Exception occured while setting series marker style : " + Ex.Message);
                caldeRex.AppendToExceptionFile(Ex);
            }
        }

        /// <summary>
        /// Returns a GraphParameter with every field at its constructor default.
        /// </summary>
        private GraphParameter CreateGraphParameter()
        {
            GraphParameter pGraphParameter                      = new GraphParameter();
            return pGraphParameter;
        }
    
        /// <summary>
        /// Converts profiles into graph values, one per profile and in the same order. Each point's
        /// sample height is the distance covered since the previous point times the sine of this
        /// point's slope. The cumulative height adds each sample height to the previous total.
        /// Example: profiles at 10 m and 25 m, both at 30°, give 10 × 0.5 = 5 m and then (25 − 10)
        /// × 0.5 = 7.5 m, so the cumulative heights are 5 m and 12.5 m.
        /// </summary>
        private List<GraphParameter> BuildGraphParameters(List<Profile> lstProfiles)
        {
            List<GraphParameter> lstGraphParameters             = new List<GraphParameter>();

            // An empty input shows an error and returns an empty list, so callers receive no
            // points rather than an exception.
            if (lstProfiles.Count == 0)
            {
                MessageBox.Show(EmptyProfilesMessage, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return lstGraphParameters;
            }

            Profile pProfile                                    = lstProfiles[0];
            // This placeholder is overwritten on the first loop pass and is never read for a
            // single-profile list.
            Profile pPrevProfile                                = new Profile();

            // The first profile has no predecessor, so its whole distance from zero counts as the
            // climb to it.
            double dMetricDistance                              = pProfile.metricDistance;
            double dMetricSampleHeight                          = dMetricDistance * System.Math.Sin(pProfile.slopeDegrees * DegreesToRadians);
            double dMetricCumulativeHeight                      = dMetricSampleHeight;

            GraphParameter pGraphParameter                      = new GraphParameter();
            // Distances are rounded to 2 places and slopes to 6, while heights keep full
            // precision, so the cumulative sums do not build up rounding errors.
            pGraphParameter.metricDistance                      = System.Math.Round(pProfile.metricDistance, 2);
            pGraphParameter.imperialDistance                    = System.Math.Round(pProfile.imperialDistance, 2);

            pGraphParameter.slopePercent                        = System.Math.Round(pProfile.slopePercent, 6);
            pGraphParameter.slopeDegrees                        = System.Math.Round(pProfile.slopeDegrees, 6);
            pGraphParameter.metricSampleHeight                  = dMetricSampleHeight;
            pGraphParameter.imperialSampleHeight                = MetersToFeet(dMetricSampleHeight);
            pGraphParameter.metricCumulativeHeight              = dMetricCumulativeHeight;
            pGraphParameter.imperialCumulativeHeight            = MetersToFeet(dMetricCumulativeHeight);
            // Every point starts ungraded (-1), not included and not an observation; other code
            // changes these later.
            pGraphParameter.iGrade                              = -1;
            pGraphParameter.bInclude                            = false;
            pGraphParameter.bObservation                        = false;

            lstGraphParameters.Add(pGraphParameter);

            // Despite their names, pProfile holds the entry at i - 1 and pPrevProfile the current
            // entry at i.
            for (int i = 1; i < lstProfiles.Count; i++)
            {
                GraphParameter pPrevGraphParameter              = lstGraphParameters[i - 1];
                pProfile                                        = lstProfiles[i - 1];
                pPrevProfile                                    = lstProfiles[i];
            
                pGraphParameter                                 = new GraphParameter();
                pGraphParameter.metricDistance                  = System.Math.Round(pPrevProfile.metricDistance, 2);
                pGraphParameter.imperialDistance                = System.Math.Round(pPrevProfile.imperialDistance, 2);

                pGraphParameter.slopePercent                    = System.Math.Round(pPrevProfile.slopePercent, 6);
                pGraphParameter.slopeDegrees                    = System.Math.Round(pPrevProfile.slopeDegrees, 6);
                // Metric distances are cumulative from the start, so the difference between
                // neighbours gives the length of this segment.
                dMetricDistance                                 = pPrevProfile.metricDistance - pProfile.metricDistance;
                pGraphParameter.metricSampleHeight              = dMetricDistance * System.Math.Sin(pPrevProfile.slopeDegrees * DegreesToRadians); 
            
                pGraphParameter.imperialSampleHeight            = MetersToFeet(pGraphParameter.metricSampleHeight);;
                // Builds on the previous GraphParameter's total, which is why entries are added in
                // order and read back by index i - 1.
                pGraphParameter.metricCumulativeHeight          = pPrevGraphParameter.metricCumulativeHeight + pGraphParameter.metricSampleHeight;
                pGraphParameter.imperialCumulativeHeight        = MetersToFeet(pGraphParameter.metricCumulativeHeight);
                pGraphParameter.iGrade                          = -1;
                pGraphParameter.bInclude                        = false;
                pGraphParameter.bObservation                    = false;

                lstGraphParameters.Add(pGraphParameter);
            }

            return lstGraphParameters;
        }

        /// <summary>
        /// Formats seconds as hours, minutes and seconds with two decimals. Example: 3725.5 gives 1
        /// hour, 125.5 seconds left, then 2 minutes and 5.5 seconds left, so the result is
        /// "01:02:05.50".
        /// </summary>
        private string FormatDuration(double dSeconds)
        {
            string pHours                                       = string.Empty;
            string pMinutes                                     = string.Empty;
            string pSeconds                                     = string.Empty;

            double lHours                                       = 0;
            double lMinutes                                     = 0;
            double lSeconds                                     = 0;

            // The hour and minute steps run only at or above their thresholds; smaller or negative
            // inputs go straight to the seconds field with zero hours and minutes.
            if (dSeconds >= 3600)
            {
                lHours                                          = (int)(dSeconds / 3600);
                dSeconds                                       -= (int)(lHours * 3600);
            }

            // The "00" format sets a minimum width only, so 100 or more hours prints every digit.
            pHours                                              = String.Format("{0:00}", lHours);

            if (dSeconds >= 60)
            {
                lMinutes                                        = (int)(dSeconds / 60);
                dSeconds                                       -= (int)(lMinutes * 60);
            }

            pMinutes                                            = String.Format("{0:00}", lMinutes);
            lSeconds                                            = dSeconds;

            // This uses the current culture, so the decimal separator of the seconds follows the
            // machine's settings.
            pSeconds                                            = String.Format("{0:00.00}", lSeconds);

            return pHours + ":" + pMinutes + ":" + pSeconds;
        }

        /// <summary>
        /// Parses a tab-separated profile file into lstProfiles. Lines are ignored until a header
        /// line whose first field contains an apostrophe (feet) or 'm' (metres). Each data line
        /// after it holds distance, slope, and an optional timestamp and photo. Returns true only
        /// when at least two profiles were read. A parse or read error is logged and gives false.
        /// lstProfiles is replaced at the start, so after a failure it holds the rows read before
        /// the error.
        /// </summary>
        private bool LoadProfiles(string pFilePath, ref List<Profile> lstProfiles)
        {
            bool bResult                                        = false;
            lstProfiles                                         = new List<Profile>();
            int iLine                                           = 0;
            bool bStart                                         = false;
            
            string pVideoFile                                   = string.Empty;

            int iDistanceUnits                                  = 1;
            int iDegreeUnits                                    = 1;

            try
            {
                using (StreamReader sr = new StreamReader(pFilePath))
                {
                    pVideoFile                                  = string.Empty;

                    while (sr.Peek() != -1)
                    {
                        string pLine                            = sr.ReadLine();
                        iLine++;

                        // The line that first sets bStart is also handled as a header further down
                        // in the same pass, because bStart is checked again there.
                        if (!bStart)
                        {
                            pLine                               = pLine.Trim();
                            string[] pTokens                    = pLine.Split('\t');

                            if (pTokens[0].IndexOf("\u0027") >= 0 || pTokens[0].IndexOf('m') >= 0)
                                bStart                          = true;
                        }

                        // Blank lines are skipped both before and after the header.
                        if (pLine.Trim() != string.Empty)
                        {
                            if (bStart)
                            {
                                pLine                           = pLine.Trim();
                                string[] pTokens                = pLine.Split('\t');

                                // Any later line whose first field contains an apostrophe or 'm'
                                // is taken as a new header, so units and the video name can change
                                // partway through the file.
                                if (pTokens[0].IndexOf("\u0027") >= 0 || pTokens[0].IndexOf('m') >= 0)
                                {
                                    // 'm' is tested first, so a first field containing both marks
                                    // is read as metres.
                                    if (pTokens[0].IndexOf('m') >= 0)
                                        iDistanceUnits          = 0;
                                    else if (pTokens[0].IndexOf("\u0027") >= 0)
                                        iDistanceUnits          = 1;
                                    else
                                        return false;

                                    // A '%' anywhere in the header line marks the slope column as
                                    // a percent gradient; otherwise slopes are read as degrees.
                                    if (pLine.IndexOf("%") > 0)
                                        iDegreeUnits            = 0;
                                    else
                                        iDegreeUnits            = 1;

                                    // A third header field names the video used by the timestamped
                                    // rows below it. A header with more than four fields leaves
                                    // the previous video name in place.
                                    if (pTokens.Length == 2)
                                        pVideoFile              = string.Empty;

                                    if (pTokens.Length == 3)
                                        pVideoFile              = pTokens[2].Trim();

                                    if (pTokens.Length == 4)
                                        pVideoFile              = pTokens[2].Trim();
                                }
                                else
                                {
                                    Profile pProfile            = new Profile();

                                    // The distance is stored in both units: the value as read and
                                    // its conversion. Parsing uses the invariant culture, so the
                                    // file must use '.' as the decimal separator.
                                    if (iDistanceUnits == 0)
                                    {
                                        pProfile.metricDistance     = Convert.ToSingle(pTokens[0].Trim(), CultureInfo.InvariantCulture);
                                        pProfile.imperialDistance   = MetersToFeet(Convert.ToSingle(pTokens[0].Trim(), CultureInfo.InvariantCulture));
                                    }
                                    else
                                    {
                                        pProfile.imperialDistance   = Convert.ToSingle(pTokens[0].Trim(), CultureInfo.InvariantCulture);
                                        pProfile.metricDistance     = FeetToMeters(Convert.ToSingle(pTokens[0].Trim(), CultureInfo.InvariantCulture));
                                    }

                                    if (iDegreeUnits == 0)
                                    {
                                        // As with distance, the slope is stored both as percent
                                        // and as degrees whatever the file used. A row with fewer
                                        // than two fields throws here and ends the load with
                                        // false.
                                        pProfile.slopePercent       = Convert.ToSingle(pTokens[1].Trim(), CultureInfo.InvariantCulture);
                                        pProfile.slopeDegrees       = GradientToAngle(Convert.ToSingle(pTokens[1].Trim(), CultureInfo.InvariantCulture));
                                    }
                                    else
                                    {
                                        pProfile.slopeDegrees       = Convert.ToSingle(pTokens[1].Trim(), CultureInfo.InvariantCulture);
                                        pProfile.slopePercent       = AngleToGradient(Convert.ToSingle(pTokens[1].Trim(), CultureInfo.InvariantCulture));
                                    }

                                    if (pTokens.Length == 2)
                                    {
                                        pProfile.Photo          = string.Empty;
                                        pProfile.Video          = string.Empty;
                                        pProfile.Timestamp      = string.Empty;
                                    }

                                    // With three fields the third is a timestamp. A row gets the
                                    // header's video name only when the timestamp parses, so a bad
                                    // timestamp clears both.
                                    if (pTokens.Length == 3)
                                    {
                                        pProfile.Photo          = string.Empty;
                                        pProfile.Video          = string.Empty;
                                        pProfile.Timestamp      = string.Empty;

                                        if (pTokens[2].Length > 0)
                                        {
                                            double dlTimestamp          = 0;
                                            bool bValid                 = double.TryParse(pTokens[2], NumberStyles.Any, CultureInfo.InvariantCulture, out dlTimestamp);

                                            if (bValid)
                                            {
                                                // The parsed timestamp is stored as text in the
                                                // current culture, not as the raw field.
                                                pProfile.Timestamp      = dlTimestamp.ToString();
                                                pProfile.Video          = pVideoFile;
                                            }
                                            else
                                            {
                                                pProfile.Timestamp      = string.Empty;
                                                pProfile.Video          = string.Empty;
                                            }
                                        }
                                        else
                                        {
                                            pProfile.Timestamp          = string.Empty;
                                            pProfile.Video              = string.Empty;
                                        }
                                    }

                                    // With four fields the fourth is the photo name. An empty
                                    // timestamp field leaves Timestamp and Video unassigned here,
                                    // unlike the three-field case, which sets them to empty.
                                    if (pTokens.Length == 4)
                                    {
                                        pProfile.Photo              = pTokens[3].Trim();

                                        if (pTokens[2].Length > 0)
                                        {
                                            double dlTimestamp          = 0;
                                            bool bValid                 = double.TryParse(pTokens[2], NumberStyles.Any, CultureInfo.InvariantCulture, out dlTimestamp);

                                            if (bValid)
                                            {
                                                pProfile.Timestamp      = dlTimestamp.ToString();
                                                pProfile.Video          = pVideoFile;
                                            }
                                            else
                                            {
                                                pProfile.Timestamp      = string.Empty;
                                                pProfile.Video          = string.Empty;
                                            }
                                        }
                                    }

                                    lstProfiles.Add(pProfile);
                                }
                            }
                        }
                    }
                    sr.Close();

                    // At least two profiles are required. A file with one data row still returns
                    // false, even though lstProfiles holds that row.
                    if (lstProfiles.Count < 2)
                        bResult                                 = false;
                    else
                        bResult                                 = true;
                }
            }
            catch (Exception Ex)
            {
                caldeRex.AppendToExceptionFile(Ex);
                bResult                                         = false;
            }

            return bResult;
        }

        /// <summary>
        /// Writes each chart callout with non-empty text as a Callout element appended to
        /// pCalloutsNode, and removes callouts with empty text from the chart. LoadAnnotations
        /// reads Callout elements from the ChartCalloutList child of a chart's Callouts node, so
        /// the node passed here must be that list for the callouts to load back. Every annotation
        /// is cast to CalloutAnnotation, so any other annotation type throws here.
        /// </summary>
        private void SaveAnnotations(ref XmlDocument pXmlDocument, ref XmlNode pCalloutsNode)
        {
            // Iterating backwards lets RemoveAt drop an entry without shifting annotations not yet
            // visited. As a result, Callout elements are appended in reverse chart order.
            for (int i = chart.Annotations.Count - 1; i >= 0; i--)
            {
                Annotation pAnnotation                                  = (Annotation)chart.Annotations[i];
                CalloutAnnotation pCalloutAnnotation                    = (CalloutAnnotation)chart.Annotations[i];

                string pPointName                                       = pAnnotation.AnchorDataPointName;
                double dX                                               = pAnnotation.X;
                double dY                                               = pAnnotation.Y;

                // The anchor point name is tab-separated; a run of four tabs is turned into a "0"
                // field before splitting. Example: "2\t\t\t\t" becomes "2\t0\t", giving
                // BaseProfile "2" and Point "0". A name with no tab leaves no second field and
                // throws when Point is written.
                string pPointNumberValue                                = pPointName;
                pPointNumberValue                                       = pPointNumberValue.Replace("\t\t\t\t", "\t0\t");
                string[] pTokens                                        = pPointNumberValue.Split('\t');

                string pCalloutText                                     = pCalloutAnnotation.Text;

                //Remove existing annotation if the text is empty
                if (pCalloutText == string.Empty)
                    chart.Annotations.RemoveAt(i);
                else
                {
                    //Set the nodes for writing into the project xml file.
                    XmlNode pCalloutXmlNode                             = pXmlDocument.CreateNode(XmlNodeType.Element, "Callout", "");

                    // Child order is BaseProfile, Point and Text, then the position elements added
                    // by AppendAnnotationValues.
                    XmlNode pPointNumberXmlNode                         = pXmlDocument.CreateNode(XmlNodeType.Element, "BaseProfile", "");
                    pPointNumberXmlNode.InnerText                       = pTokens[0];

                    XmlNode pPointNumberXmlNode1                        = pCalloutXmlNode.AppendChild(pPointNumberXmlNode);

                    XmlNode pIndexXmlNode                               = pXmlDocument.CreateNode(XmlNodeType.Element, "Point", "");
                    // LoadAnnotations parses this field as an integer index into series 0, so it
                    // must be a whole number for the callout to load back.
                    pIndexXmlNode.InnerText                             = pTokens[1];

                    XmlNode pIndexXmlNode1                              = pCalloutXmlNode.AppendChild(pIndexXmlNode);

                    XmlNode pTextXmlNode                                = pXmlDocument.CreateNode(XmlNodeType.Element, "Text", "");
                    pTextXmlNode.InnerText                              = pCalloutText;

                    XmlNode pTextXmlNode1                               = pCalloutXmlNode.AppendChild(pTextXmlNode);

                    AppendAnnotationValues(ref pXmlDocument, ref pCalloutXmlNode, ref pAnnotation);

                    XmlNode pCalloutXmlNode1                            = pCalloutsNode.AppendChild(pCalloutXmlNode);
                }
            }
        }

        /// <summary>
        /// Appends the annotation's position to the Callout element, storing each coordinate both
        /// as read and converted to the other unit. For view modes 0, 2 and 4 X is treated as
        /// metres: Y1 holds it rounded and Y2 holds its feet value. For modes 1, 3 and 5 X is
        /// treated as feet and the roles swap. Any other mode writes no X element. A NaN coordinate
        /// is written as 0.
        /// </summary>
        private void AppendAnnotationValues(ref XmlDocument pXmlDocument, ref XmlNode pCalloutXmlNode, ref Annotation pAnnotation)
        {
            XmlNode pPosXmlNode, pPosYXmlNode;

            switch (ViewMode)
            {
                case 0:
                case 2:
                case 4:
                    pPosXmlNode = pXmlDocument.CreateNode(XmlNodeType.Element, "Y1", "");
                    // Example: X = 10.006 in mode 0 gives Y1 "10.01".
                    if ((pAnnotation.X.ToString() == "NaN"))
                        pPosXmlNode.InnerText = (0.0F).ToString(CultureInfo.InvariantCulture);
                    else
                        pPosXmlNode.InnerText = Math.Round(pAnnotation.X, 2).ToString();

                    XmlNode pPosXmlNode1 = pCalloutXmlNode.AppendChild(pPosXmlNode);

                    pPosXmlNode = pXmlDocument.CreateNode(XmlNodeType.Element, "Y2", "");
                    if ((pAnnotation.X.ToString() == "NaN"))
                        pPosXmlNode.InnerText = (0.0F).ToString(CultureInfo.InvariantCulture);
                    else
                        pPosXmlNode.InnerText = MetersToFeet(pAnnotation.X, 2).ToString();

                    XmlNode pPosXmlNode2 = pCalloutXmlNode.AppendChild(pPosXmlNode);
                    break;

                case 1:
                case 3:
                case 5:
                    pPosXmlNode = pXmlDocument.CreateNode(XmlNodeType.Element, "Y2", "");
                    if ((pAnnotation.X.ToString() == "NaN"))
                        pPosXmlNode.InnerText = (0.0F).ToString(CultureInfo.InvariantCulture);
                    else
                        pPosXmlNode.InnerText = Math.Round(pAnnotation.X, 2).ToString();

                    XmlNode pPosXmlNode3 = pCalloutXmlNode.AppendChild(pPosXmlNode);

                    pPosXmlNode = pXmlDocument.CreateNode(XmlNodeType.Element, "Y1", "");
                    if ((pAnnotation.X.ToString() == "NaN"))
                        pPosXmlNode.InnerText = (0.0F).ToString(CultureInfo.InvariantCulture);
                    else
                        pPosXmlNode.InnerText = FeetToMeters(pAnnotation.X, 2).ToString();

                    XmlNode pPosXmlNode4 = pCalloutXmlNode.AppendChild(pPosXmlNode);
                    break;
            }

            // Y is stored in both units only for mode 0 (Y5 metres, Y6 feet) and mode 1 (Y6 feet,
            // Y5 metres). Every other mode, including 2 to 5, writes only Y7 with the rounded
            // value and no conversion.
            switch (ViewMode)
            {
                case 0:
                    pPosYXmlNode = pXmlDocument.CreateNode(XmlNodeType.Element, "Y5", "");
                    if ((pAnnotation.Y.ToString() == "NaN"))
                        pPosYXmlNode.InnerText = (0.0F).ToString(CultureInfo.InvariantCulture);
                    else
                        pPosYXmlNode.InnerText = Math.Round(pAnnotation.Y, 2).ToString();
         
                    XmlNode pPosYXmlNode1 = pCalloutXmlNode.AppendChild(pPosYXmlNode);

                    pPosYXmlNode = pXmlDocument.CreateNode(XmlNodeType.Element, "Y6", "");
                    if ((pAnnotation.Y.ToString() == "NaN"))
                        pPosYXmlNode.InnerText = (0.0F).ToString(CultureInfo.InvariantCulture);
                    else
                        pPosYXmlNode.InnerText = MetersToFeet(pAnnotation.Y, 2).ToString();
         
                    pCalloutXmlNode.AppendChild(pPosYXmlNode);
                    return;

                case 1:
                    pPosYXmlNode = pXmlDocument.CreateNode(XmlNodeType.Element, "Y6", "");
                    if ((pAnnotation.Y.ToString() == "NaN"))
                        pPosYXmlNode.InnerText = (0.0F).ToString(CultureInfo.InvariantCulture);
                    else
                        pPosYXmlNode.InnerText = Math.Round(pAnnotation.Y, 2).ToString();
         
                    XmlNode pPosYXmlNode2 = pCalloutXmlNode.AppendChild(pPosYXmlNode);

                    pPosYXmlNode = pXmlDocument.CreateNode(XmlNodeType.Element, "Y5", "");
                    if ((pAnnotation.Y.ToString() == "NaN"))
                        pPosYXmlNode.InnerText = (0.0F).ToString(CultureInfo.InvariantCulture);
                    else
                        pPosYXmlNode.InnerText = FeetToMeters(pAnnotation.Y, 2).ToString();
           
                    XmlNode pPosYXmlNode3 = pCalloutXmlNode.AppendChild(pPosYXmlNode);
                    return;
   
                default:
                    pPosYXmlNode = pXmlDocument.CreateNode(XmlNodeType.Element, "Y7", "");
                    if ((pAnnotation.Y.ToString() == "NaN"))
                        pPosYXmlNode.InnerText = (0.0F).ToString(CultureInfo.InvariantCulture);
                    else
                        pPosYXmlNode.InnerText = Math.Round(pAnnotation.Y, 2).ToString();

                    pCalloutXmlNode.AppendChild(pPosYXmlNode);
                    return;
            }
        }

        /// <summary>
        /// Replaces all chart annotations with the callouts saved in configDocument for the chart
        /// type: 2 and 3 read Grade_Length, 4 and 5 read Grade_Distance, and everything else reads
        /// Profile. Each callout is editable and movable, and is anchored to the series 0 point
        /// whose index is stored in its Point element. BaseProfile is not read here.
        /// </summary>
        private void LoadAnnotations(int iChartType)
        {
            XmlNode pXmlNode, pCalloutNodes;
            XmlNodeList pNodesList = null;
            CalloutAnnotation pCallout;

            switch (iChartType)
            {
                case 2:
                case 3:
                    pXmlNode = configDocument.SelectSingleNode("/Project/Project/Charts/Grade_Length/Callouts");
                    break;

                case 4:
                case 5:
                    pXmlNode = configDocument.SelectSingleNode("/Project/Project/Charts/Grade_Distance/Callouts");
                    break;

                case 0:
                case 1:
                default:
                    pXmlNode = configDocument.SelectSingleNode("/Project/Project/Charts/Profile/Callouts");
                    break;
            }

            // A missing Callouts or ChartCalloutList node throws here. No handler in this method
            // catches it, so the chart keeps its existing annotations.
            pCalloutNodes = pXmlNode.SelectSingleNode("ChartCalloutList");

            pNodesList = pCalloutNodes.SelectNodes("Callout");
            // Annotations are cleared only after the list is found, so existing callouts stay when
            // the lookup fails.
            chart.Annotations.Clear();

            foreach (XmlNode pEachCalloutNode in pNodesList)
            {
                pCallout                                            = new CalloutAnnotation();
                pCallout.AllowTextEditing                           = true;
                pCallout.AllowMoving                                = true;
                // The saved position is applied from the callout node before the text and anchor
                // are set.
                ApplyCalloutPosition(pEachCalloutNode, ref pCallout);

                // A callout without a Text or Point element, or with a non-integer Point, throws
                // outside the try block. This stops the loop and leaves only the callouts added so
                // far.
                XmlNode pCalloutTextNode                            = pEachCalloutNode.SelectSingleNode("Text");
                pCallout.Text                                       = pCalloutTextNode.InnerText;

                XmlNode pCalloutPointNode                           = pEachCalloutNode.SelectSingleNode("Point");
                int iLocation                                       = Convert.ToInt32(pCalloutPointNode.InnerText);

                // A Point index outside series 0 throws inside this block. The exception is
                // swallowed and the callout is left out without any message.
                try
                {
                    pCallout.AnchorDataPoint                        = chart.Series[0].Points[iLocation];
                    chart.Annotations.Add(pCallout);
                }
                catch { }
            }
        }
       #endregion methods
    }
}
