/*
 * Handles left clicks on the chart and restores saved chart state from XML nodes. Outside annotate
 * mode, a click is hit-tested and turned into a point index of the first series, either the
 * clicked data point or the nearest one. That index is used to look up video info and to read the
 * matching Position/Value node in configDocument, whose RV and MM values pick rows of
 * observationGrid to select. In annotate mode, a click moves the second point of a measurement
 * series instead. The cursor handler and ApplyZoomFromXml both write OffsetX/ScaleX/OffsetY/ScaleY
 * as the visible axis range, and AddPointFromXml adds a measure series with two saved points,
 * converting units when the saved mode differs from ViewMode.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Windows.Forms.DataVisualization.Charting;
using System.Globalization;
using System.Management;

namespace Ralbevan
{
    public partial class SiteViewer : Form
    {
        #region Mouse Events

        private void ChartMouseDown(object sender, MouseEventArgs e)
        {
            // The click pixel is converted to axis values here, before any branch, because both
            // the annotate path and the nearest-point search need them.
            Double selectedX = Convert.ToDouble(chart.ChartAreas[0].AxisX.PixelPositionToValue(e.X));
            Double selectedY = Convert.ToDouble(chart.ChartAreas[0].AxisY.PixelPositionToValue(e.Y));

            if (AnnotateModeBox.Checked)
            {
                // Index 1 is overwritten, not added, so the series must already hold at least two
                // points; this branch sits outside the try block, so nothing here is logged.
                if (IsAnnotating)
                    chart.Series[Support.EmbeddedStrings.ReadPackedString(51995)].Points[1] = new DataPoint(selectedX, selectedY);
            }
            else
            {
                // Any exception from the XML lookups, grid cells or chart indexing below is passed
                // to caldeRex.AppendToExceptionFile and not rethrown, so the grid selection can be
                // left partly updated.
                try
                {
                    // This is the raw click pixel, kept for SetXCursorPixelPosition further down.
                    PointF pieCenter = new PointF(e.X, e.Y);

                    chart.Series[0].Enabled = true;

                    if (e.Button == MouseButtons.Left)
                    {
                        // The hit result is kept in LastHitResult and is read again after the
                        // chart-area block to build the status text.
                        LastHitResult = chart.HitTest(e.X, e.Y);
                        // if the click is on the active chart area
                        if (LastHitResult.ChartArea != null &&
                            LastHitResult.ChartElementType != ChartElementType.ScrollBarThumbTracker)
                        {
                            statusLabel2.Text = string.Empty;
                            Double tempValue = LastHitResult.ChartArea.CursorX.SelectionStart;
                            // Doubles are compared exactly, so only parameters whose
                            // metricDistance equals the cursor's selection start bit for bit are
                            // collected.
                            List<GraphParameter> containsSelectedParam = currentList.FindAll(x => x.metricDistance == tempValue);
                            int index = 0;

                            // if mouse click done on chart data point
                            if (LastHitResult.ChartElementType == ChartElementType.DataPoint)
                            {
                                index = LastHitResult.PointIndex;
                            }
                            else
                            {
                                // A click that misses every marker still resolves to a point, the
                                // one FindNearestPointIndex picks for the clicked axis values.
                                index = FindNearestPointIndex(selectedX, selectedY);
                            }

                            chart.Series[0].SmartLabelStyle.Enabled = true;
                            // get clicked point x-axis value
                            Double curVal = chart.Series[0].Points[index].XValue;
                            // get clicked point y-axis values (0 is used since there is only one value in y-axis)
                            Double[] yVal = chart.Series[0].Points[index].YValues;

                            // The index, X value and first Y value are formatted with the same
                            // packed format string used for every value in this handler.
                            String paraLabel = string.Format(Support.EmbeddedStrings.ReadPackedString(52087), index.ToString(), curVal.ToString(Support.EmbeddedStrings.ReadPackedString(52122)), yVal[0].ToString(Support.EmbeddedStrings.ReadPackedString(52122)));

                            string videoFile = string.Empty;
                            string validPosition = string.Empty;
                            string videoPath = string.Empty;
                            bool videoFlag = false;

                            XmlNodeList diskPositionNodes = null, validPositions = null;

                            // When TryGetVideoInfo returns true it has filled videoFlag, videoFile
                            // and videoPath through the ref arguments; the view is switched to
                            // Above and the video opened before the grid is searched.
                            if (TryGetVideoInfo(index, ref videoFlag, ref videoFile, ref videoPath))
                            {
                                if (videoFlag)
                                {
                                    SetViewMode(ViewMode2.Above);
                                    bool opened = TryOpenVideo(videoFile, videoPath);
                                }
                                else
                                {
                                    SetViewMode(ViewMode2.Above);
                                    bool opened = TryOpenVideo(videoFile, videoPath);
                                }

                                // Both node lists are indexed by the chart point index, so the
                                // order of Position/Value nodes in the config must match the point
                                // order of the first series.
                                diskPositionNodes = configDocument.SelectNodes("//RalbeVan/Track/Sector/Position/Value");
                                validPositions = configDocument.SelectNodes("/RalbeVan/Track/Sector/ValidPosition/Value");


                                // XmlNodeList's indexer yields null past the end, so a point with
                                // no matching node fails on the next line and ends in the catch.
                                XmlNode singlePosition = diskPositionNodes[index];
                                XmlNode sPos = singlePosition.SelectSingleNode("RV");
                                XmlNode dPos = singlePosition.SelectSingleNode("MM");
                                // The grid's column 1 holds text in these forms: for example RV
                                // "12.5" becomes "12.50" and MM "340" becomes "340.00".
                                String curPos_0 = sPos.InnerText + "0";
                                String curPos_1 = dPos.InnerText + ".00";
                                int i = 0;
                                // Picks the first row whose column 1 matches the RV form and whose
                                // column 5 equals the opened video file; break stops at that first
                                // match.
                                for (i = 0; i < observationGrid.Rows.Count; i++)
                                {
                                    if (observationGrid.Rows[i].Cells[1].Value.ToString().Equals(curPos_0))
                                    {
                                        if (observationGrid.Rows[i].Cells[5].Value.ToString().Equals(videoFile))
                                        {
                                            observationGrid.Rows[i].Selected = true;
                                            break;
                                        }
                                    }
                                }
                                // A second pass does the same for the MM form, so up to two rows
                                // can end up selected.
                                for (i = 0; i < observationGrid.Rows.Count; i++)
                                {
                                    if (observationGrid.Rows[i].Cells[1].Value.ToString().Equals(curPos_1))
                                    {
                                        if (observationGrid.Rows[i].Cells[5].Value.ToString().Equals(videoFile))
                                        {
                                            observationGrid.Rows[i].Selected = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Without video info, validPosition starts empty, so rows are only
                                // matched on an empty column 6 unless ValidTrapPositions names a
                                // valid position.
                                RetryCount = 0;
                                validPosition = string.Empty;
                                diskPositionNodes = configDocument.SelectNodes("//RalbeVan/Track/Sector/Position/Value");
                                validPositions = configDocument.SelectNodes("/RalbeVan/Track/Sector/ValidPosition/Value");


                                XmlNode singlePos = diskPositionNodes[index];
                                XmlNode sPosNode = singlePos.SelectSingleNode("RV");
                                XmlNode dPosNode = singlePos.SelectSingleNode("MM");
                                String currentPos_0 = sPosNode.InnerText + "0";
                                String currentPos_1 = dPosNode.InnerText + ".00";

                                // if multiple position values for selected data point then get corresponding valid position
                                int validPosIndex = 0;
                                // ValidTrapPositions holds a 1-based index into the
                                // ValidPosition/Value nodes; for example "3" gives validPosIndex 2
                                // and the third node's PosVal, while "None" or empty keeps index 0
                                // and an empty position; non-numeric text throws in
                                // Convert.ToInt32.
                                XmlNode validTrapPositionNode = singlePos.SelectSingleNode("ValidTrapPositions");
                                if ((validTrapPositionNode.InnerText != "None") && (validTrapPositionNode.InnerText != string.Empty))
                                {
                                    validPosIndex = Convert.ToInt32(validTrapPositionNode.InnerText);
                                    validPosIndex = validPosIndex - 1;
                                    XmlNode validPositionNode = validPositions[validPosIndex];
                                    XmlNode validPositionValueNode = validPositionNode.SelectSingleNode("PosVal");
                                    validPosition = validPositionValueNode.InnerText;
                                }

                                // The view is hidden first and only switched to Below when a row
                                // matches and validPosIndex is above 0, which means
                                // ValidTrapPositions was 2 or more.
                                SetViewMode(ViewMode2.Hidden);
                                int j = 0;
                                // A row must match the RV form in column 1, validPosition in
                                // column 6 and have an empty column 5; the first such row is
                                // selected and passed to ToggleObservationInclude with -1.
                                for (j = 0; j < observationGrid.Rows.Count; j++)
                                {
                                    if (observationGrid.Rows[j].Cells[1].Value.ToString().Equals(currentPos_0))
                                    {
                                        if (observationGrid.Rows[j].Cells[6].Value.ToString().Equals(validPosition))
                                        {
                                            if (observationGrid.Rows[j].Cells[5].Value.ToString().Equals(string.Empty))
                                            {
                                                observationGrid.Rows[j].Selected = true;
                                                ToggleObservationInclude(j, -1);
                                                if (validPosIndex > 0)
                                                {
                                                    SetViewMode(ViewMode2.Below);
                                                }
                                                break;
                                            }
                                        }
                                    }
                                }



                                // highlight or select the row in the datagridview which is corresponding to the clicked position - second position
                                for (j = 0; j < observationGrid.Rows.Count; j++)
                                {
                                    // Same rule as the loop above, but matched against the MM
                                    // form.
                                    if (observationGrid.Rows[j].Cells[1].Value.ToString().Equals(currentPos_1))
                                    {
                                        if (observationGrid.Rows[j].Cells[6].Value.ToString().Equals(validPosition))
                                        {
                                            if (observationGrid.Rows[j].Cells[5].Value.ToString().Equals(string.Empty))
                                            {
                                                observationGrid.Rows[j].Selected = true;
                                                ToggleObservationInclude(j, -1);
                                                if (validPosIndex > 0)
                                                {
                                                    SetViewMode(ViewMode2.Below);
                                                }
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // if the click is done on a data point, get its x,y values and
                        // show the related graph information in the status label
                        if (LastHitResult.ChartElementType == ChartElementType.DataPoint)
                        {
                            // This uses the hit-tested point index, not the nearest-point index
                            // from above, so status text appears only for direct clicks on a
                            // marker.
                            Double xValue = chart.Series[0].Points[LastHitResult.PointIndex].XValue;
                            Double[] yValue = chart.Series[0].Points[LastHitResult.PointIndex].YValues;
                            string str = string.Empty;
                            // Modes 0 and 1 put SearchTerm into the message and modes 2 to 5 put
                            // FilterText; any other ViewMode leaves str empty, so the status label
                            // is cleared.
                            switch (ViewMode)
                            {
                                case 1:
                                    str = string.Format(Support.EmbeddedStrings.ReadPackedString(52170), SeriesName,
                                        xValue.ToString(Support.EmbeddedStrings.ReadPackedString(52122)), SearchTerm, yValue[0].ToString(Support.EmbeddedStrings.ReadPackedString(52122)));
                                    break;

                                case 3:
                                    str = string.Format(Support.EmbeddedStrings.ReadPackedString(52225), SeriesName,
                                        xValue.ToString(Support.EmbeddedStrings.ReadPackedString(52122)), FilterText, yValue[0].ToString(Support.EmbeddedStrings.ReadPackedString(52122)));
                                    break;

                                case 5:
                                    str = string.Format(Support.EmbeddedStrings.ReadPackedString(52276), SeriesName,
                                        xValue.ToString(Support.EmbeddedStrings.ReadPackedString(52122)), FilterText, yValue[0].ToString(Support.EmbeddedStrings.ReadPackedString(52122)));
                                    break;
                                case 0:
                                    str = string.Format(Support.EmbeddedStrings.ReadPackedString(52327), SeriesName, xValue.ToString(Support.EmbeddedStrings.ReadPackedString(52122)),
                                        SearchTerm, yValue[0].ToString(Support.EmbeddedStrings.ReadPackedString(52122)));
                                    break;
                                case 2:
                                    str = string.Format(Support.EmbeddedStrings.ReadPackedString(52378), SeriesName,
                                        xValue.ToString(Support.EmbeddedStrings.ReadPackedString(52122)), FilterText, yValue[0].ToString(Support.EmbeddedStrings.ReadPackedString(52122)));
                                    break;
                                case 4:
                                    str = string.Format(Support.EmbeddedStrings.ReadPackedString(52427), SeriesName,
                                        xValue.ToString(Support.EmbeddedStrings.ReadPackedString(52122)), FilterText, yValue[0].ToString(Support.EmbeddedStrings.ReadPackedString(52122)));
                                    break;
                            }

                            // displays graph information in the status label
                            if (LastHitResult.ChartElementType != ChartElementType.Annotation &&
                                LastHitResult.ChartElementType != ChartElementType.ScrollBarThumbTracker)
                            {
                                // The X cursor is moved to the click pixel before the status text
                                // is shown.
                                SetXCursorPixelPosition(pieCenter, true);
                                statusLabel2.Text = str;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    caldeRex.AppendToExceptionFile(ex);
                }
            }
        }
        /// <summary>
        /// Records the visible range of both axes whenever the cursor event fires, then calls
        /// CaptureZoomState. ScaleX and ScaleY hold the view maximum, an end value and not a width,
        /// which is how ApplyZoomFromXml uses them too.
        /// </summary>
        private void CaptureViewRange(object sender, CursorEventArgs e)
        {
            OffsetX = chart.ChartAreas[ChartConstants.DEFAULTCHARTAREA].AxisX.ScaleView.ViewMinimum;
            ScaleX = chart.ChartAreas[ChartConstants.DEFAULTCHARTAREA].AxisX.ScaleView.ViewMaximum;

            OffsetY = chart.ChartAreas[ChartConstants.DEFAULTCHARTAREA].AxisY.ScaleView.ViewMinimum;
            ScaleY = chart.ChartAreas[ChartConstants.DEFAULTCHARTAREA].AxisY.ScaleView.ViewMaximum;
            CaptureZoomState();
        }


        #endregion Mouse Events

        #region Methods

        /// <summary>
        /// Writes an ArgbValue element whose text is the signed 32-bit ARGB integer, so Color.Red
        /// is stored as "-65536". The node is created by configDocument, so parentNode must belong
        /// to that document for AppendChild to accept it.
        /// </summary>
        private void AppendColorNode(ref XmlNode parentNode, Color color)
        {
            XmlNode colorNode = configDocument.CreateNode(XmlNodeType.Element, "ArgbValue", "");
            colorNode.InnerText = color.ToArgb().ToString();
            XmlNode temp_color = parentNode.AppendChild(colorNode);
        }

        /// <summary>
        /// Re-attaches each chart annotation to a data point named in its AnchorDataPointName, in
        /// the form series, underscore, point index; for example "Series1_4" anchors to point 4 of
        /// Series1. Annotations whose series no longer exists are removed. The loop runs backwards
        /// so RemoveAt does not shift annotations not yet visited, and every annotation must be a
        /// CalloutAnnotation or the cast throws.
        /// </summary>
        private void RebindAnnotations(AnnotationCollection annList, ref Chart chart)
        {
            for (int i = chart.Annotations.Count - 1; i >= 0; i--)
            {
                Annotation ann = chart.Annotations[i];
                CalloutAnnotation calAnn = (CalloutAnnotation)chart.Annotations[i];
                string anchorDataInfo = ann.AnchorDataPointName;
                double x = ann.X;
                double y = ann.Y;
                string tempName = anchorDataInfo;
                tempName = tempName.Replace("_", "\t");
                string[] tempData = tempName.Split('\t');
                // A name with no underscore has no second element, so indexing tempData[1] throws
                // here.
                int pointIndex = Convert.ToInt32(tempData[1]);

                Series chartSeries = chart.Series.FindByName(tempData[0]);
                if (chartSeries != null)
                {
                    ann.AnchorDataPoint = chart.Series[tempData[0]].Points[pointIndex];
                }
                else
                {
                    chart.Annotations.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Restores a saved zoom from the XS/XE and YS/YE child nodes, parsed with the invariant
        /// culture so "10.5" reads the same on any locale. All four values at zero mean no zoom was
        /// saved, and the chart is reset instead. On the first call only, DefaultMinX is set from
        /// either the axis minimum or the restored X start.
        /// </summary>
        private void ApplyZoomFromXml(XmlNode root)
        {
            XmlNode minXNode = root.SelectSingleNode("Type");
            int currentType = Convert.ToInt32(minXNode.InnerText);
            XmlNode startxNode = root.SelectSingleNode("XS");
            XmlNode endxNode = root.SelectSingleNode("XE");
            OffsetX = Convert.ToDouble(startxNode.InnerText, CultureInfo.InvariantCulture);
            ScaleX = Convert.ToDouble(endxNode.InnerText, CultureInfo.InvariantCulture);

            XmlNode startyNode = root.SelectSingleNode("YS");
            XmlNode endyNode = root.SelectSingleNode("YE");
            OffsetY = Convert.ToDouble(startyNode.InnerText, CultureInfo.InvariantCulture);
            ScaleY = Convert.ToDouble(endyNode.InnerText, CultureInfo.InvariantCulture);
            // The all-zero check is an exact comparison, so a saved range such as 0 to 0.001 still
            // counts as a real zoom.
            if ((OffsetX == 0) && (ScaleX == 0) && (OffsetY == 0) && (ScaleY == 0))
            {
                if (IsFirstZoom)
                {
                    DefaultMinX = chart.ChartAreas[ChartConstants.DEFAULTCHARTAREA].AxisX.Minimum;
                    IsFirstZoom = false;
                }

                ResetZoom();
                return;
            }

            // ScaleView.Zoom takes a start and an end, so for example XS "10.5" and XE "42" show X
            // from 10.5 to 42.
            chart.ChartAreas[ChartConstants.DEFAULTCHARTAREA].AxisX.ScaleView.Zoom(OffsetX, ScaleX);
            chart.ChartAreas[ChartConstants.DEFAULTCHARTAREA].AxisY.ScaleView.Zoom(OffsetY, ScaleY);

            SetZoomRange(OffsetX, ScaleX, OffsetY, ScaleY);
            // OptionsCombo is disabled only on this path; the reset path returns earlier and
            // leaves it as it was.
            OptionsCombo.Enabled = false;

            if (IsFirstZoom)
            {
                DefaultMinX = OffsetX;
                IsFirstZoom = false;
            }
        }

        /// <summary>
        /// Reads two saved points, (P1, P2) and (P3, P4), with the invariant culture, then adds
        /// them to the measure series created by AddMeasureSeries. When all four values are zero it
        /// returns before creating that series, so the chart shows no measurement. prevSeriesIndex
        /// is the mode the values were saved in; when it differs from ViewMode, values are
        /// converted for mode 1 with MetersToFeet and for mode 0 with FeetToMeters, passing 2 as
        /// the second argument, while other modes keep them as saved.
        /// </summary>
        private void AddPointFromXml(int prevSeriesIndex, XmlNode root, bool isCheckChecked)
        {
            try
            {
                XmlNode position1Node = root.SelectSingleNode("P1");
                XmlNode position2Node = root.SelectSingleNode("P2");
                Double xValue = Convert.ToDouble(position1Node.InnerText, CultureInfo.InvariantCulture);
                Double yValue = Convert.ToDouble(position2Node.InnerText, CultureInfo.InvariantCulture);
                XmlNode position3Node = root.SelectSingleNode("P3");
                XmlNode position4Node = root.SelectSingleNode("P4");
                Double xValue1 = Convert.ToDouble(position3Node.InnerText, CultureInfo.InvariantCulture);
                Double yValue1 = Convert.ToDouble(position4Node.InnerText, CultureInfo.InvariantCulture);
                XmlNode cursorNode = root.SelectSingleNode("Description");

                if (xValue == 0 && (yValue == 0) && (xValue1 == 0) && (yValue1 == 0))
                {
                    //if point is not detected do not add it show blank chart
                    return;
                }
                else
                {
                    AddMeasureSeries();
                }

                if (prevSeriesIndex != ViewMode)
                {
                   if(ViewMode == 1)
                    {
                        xValue = MetersToFeet(xValue, 2);
                        yValue = MetersToFeet(yValue, 2);
                        xValue1 = MetersToFeet(xValue1, 2);
                        yValue1 = MetersToFeet(yValue1, 2);
                    }

                    else if(ViewMode == 0)
                    {
                        xValue = FeetToMeters(xValue, 2);
                        yValue = FeetToMeters(yValue, 2);
                        xValue1 = FeetToMeters(xValue1, 2);
                        yValue1 = FeetToMeters(yValue1, 2);
                    }

                }


                // Point values are passed into the proper series to render the graph in chart
                chart.Series[Support.EmbeddedStrings.ReadPackedString(51995)].Points.AddXY(xValue, yValue);

                // If the series starts empty, the two points land at indexes 0 and 1, and index 1
                // is the one ChartMouseDown moves in annotate mode.
                int index1 = chart.Series[Support.EmbeddedStrings.ReadPackedString(51995)].Points.AddXY(xValue1, yValue1);

                // The measurement display is refreshed with the saved flag before OptionOneCheck
                // is set to that same flag.
                UpdateMeasurementDisplay(isCheckChecked);

                OptionOneCheck.Checked = isCheckChecked;
            }
            catch
            {
            }
        }

        #endregion Methods
    }
}
