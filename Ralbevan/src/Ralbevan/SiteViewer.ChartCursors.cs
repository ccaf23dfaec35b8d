/*
 * Supports a chart form that converts between percent grades and angles and between metres and
 * feet, draws video ranges as bars on the chart, and lets the user drag a measuring line. In
 * annotate mode, a mouse press creates a "TriggerLine" series holding two points at the press
 * position. Each mouse move replaces the second point and refreshes the label with the grade,
 * ratio and angle, and mouse release ends the drag. The paint handler builds its bars from
 * currentList and chart.Series[0].Points, read with the same index. The cursor helpers restyle the
 * X and Y cursors of "ChartArea1" each time before moving them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Linq;

namespace Ralbevan
{
    public partial class SiteViewer : Form
    { 
        #region Tangent

        /// <summary>
        /// Method calulcate arc tan from value of 100.
        /// </summary>
        /// <param name="value">Value of opposite side of triangle.</param>
        /// <returns>Returns calulated arc tan of 100.</returns>
        private double GradientToAngle(double value)
        {
            // The value is a percent grade, meaning rise per 100 of run, and the result is in
            // degrees. For example, 100 gives atan(1) = 45 degrees, and 5 gives about 2.86
            // degrees.
            return (Math.Atan(value / 100d) * 180 / Math.PI);
        }

        /// <summary>
        /// Method calculate tan from value of 100.
        /// </summary>
        /// <param name="value">Value of angle in degrees.</param>
        /// <returns>Returns calulated tan.</returns>
        private double AngleToGradient(double value)
        {
            // This is the inverse of GradientToAngle, so 45 degrees gives 100 * tan(π/4), which is
            // about 100. As the angle nears 90 degrees, the result grows without bound.
            return (100d * Math.Tan(value * Math.PI / 180));
        }

        #endregion

        #region Conversion

        /// <summary>
        /// Convert a value in meters to a value in feet.
        /// </summary>
        /// <param name="value">Meters</param>
        /// <returns>Feet</returns>
        private double MetersToFeet(double value)
        {
            return value * 3.2808399;
        }

        /// <summary>
        /// Convert a value in feet to a value in meters.
        /// </summary>
        /// <param name="value">Feet</param>
        /// <returns>Meters</returns>
        private double FeetToMeters(double value)
        {
            return value * 0.3048;
        }

        private double FeetToMeters(double value, int decimalRange)
        {
            // Math.Round with no mode argument rounds halves to even, so FeetToMeters(10, 1)
            // computes 3.048 and returns 3.0. decimalRange must be between 0 and 15, or Math.Round
            // throws ArgumentOutOfRangeException.
            double returnValue = Math.Round((value * 0.3048), decimalRange);
            return returnValue;
        }

        private double MetersToFeet(double value, int decimalRange)
        {
            // For example, MetersToFeet(10, 2) computes 32.808399 and returns 32.81.
            double returnValue = Math.Round((value * 3.2808399), decimalRange);
            return returnValue;
        }

        #endregion

        #region Form Event Handlers

        private Color GetGradeColour(int grade)
        {
            // caldeRex supplies the colour as a packed 32-bit ARGB integer, and
            // Color.FromArgb(int) unpacks it.
            return Color.FromArgb(caldeRex.GetGradeColourValue(grade));
        }

        /// <summary>
        /// Runs on each chart paint and removes every annotation whose Text is empty.
        /// </summary>
        private void RemoveEmptyAnnotations(object sender, PaintEventArgs e)
        {
            // Walking backward means RemoveAt only shifts entries that have already been visited.
            for (int pa = chart.Annotations.Count - 1; pa >= 0; pa--)
            {
                Annotation currAnnotation = chart.Annotations[pa];

                CalloutAnnotation annotationMarker = (CalloutAnnotation)chart.Annotations[pa];
                string curAnchorDataPointName = currAnnotation.AnchorDataPointName;
                string curText = annotationMarker.Text;

                if (annotationMarker.Text == string.Empty)
                {
                    chart.Annotations.RemoveAt(pa);
                }
            }
        }

        /// <summary>
        /// Paints a red bar for each run of points whose iVideo is greater than zero, then repaints
        /// in light green any run whose video ID equals RetryCount.
        /// </summary>
        private void PaintVideoRanges(object sender, ChartPaintEventArgs e)
        {
            try
            {
                // OffsetX and ScaleX receive the left and right edges of the visible X range in
                // data units, not an offset and a scale.
                OffsetX = chart.ChartAreas["ChartArea1"].AxisX.ScaleView.ViewMinimum;
                ScaleX = chart.ChartAreas["ChartArea1"].AxisX.ScaleView.ViewMaximum;

                // Each VList keeps a run's start in Indexes.X and its end in Indexes.Y. Both are
                // relative chart positions returned by GetPositionFromAxis, not pixels.
                List<VList> RectArray = new List<VList>();
                List<PointF> TimeStampArray = new List<PointF>();

                PointF PointS = new PointF();
                PointF PointE = new PointF();

                int currVideoID = 0;
                bool isDrawingRect = false;
                PointF refTimeStampPoint = new PointF();

                // currentList and chart.Series[0].Points are read with the same index, so both
                // must have the same count and order.
                for (int i = 0; i < currentList.Count; i++)
                {
                    // A point with iVideo > 0 belongs to a video run.
                    if (currentList[i].iVideo > 0)
                    {
                        if (chart.ChartAreas["ChartArea1"].AxisX.ScaleView.IsZoomed)
                        {
                            if (chart.Series[0].Points[i].XValue >= OffsetX)
                            {
                                if (chart.Series[0].Points[i].XValue <= ScaleX)
                                {
                                    // The first visible video point opens a run and fixes its ID.
                                    // Later adjacent video points with a different iVideo do not
                                    // split the run, so it keeps the first ID.
                                    if (!isDrawingRect)
                                    {
                                        PointE.X = (float)e.ChartGraphics.GetPositionFromAxis("ChartArea1", AxisName.X, chart.Series[0].Points[i].XValue);
                                        isDrawingRect = true;
                                        currVideoID = currentList[i].iVideo;
                                        refTimeStampPoint.X = (float)chart.Series[0].Points[i].XValue;
                                    }
                                    // While video points stay inside the view, the closing code
                                    // below is skipped.
                                    continue;
                                }
                            }

                            // This is reached for a video point outside the view. An open run is
                            // closed at the view edge it crossed, or at the point itself.
                            if (isDrawingRect)
                            {
                                if (chart.Series[0].Points[i].XValue > ScaleX)
                                {
                                    PointE.Y = (float)e.ChartGraphics.GetPositionFromAxis("ChartArea1", AxisName.X, ScaleX);
                                }
                                else if (chart.Series[0].Points[i].XValue < OffsetX)
                                {
                                    PointE.Y = (float)e.ChartGraphics.GetPositionFromAxis("ChartArea1", AxisName.X, OffsetX);
                                }
                                else
                                {
                                    PointE.Y = (float)e.ChartGraphics.GetPositionFromAxis("ChartArea1", AxisName.X, chart.Series[0].Points[i].XValue);
                                }

                                VList Vn = new VList();
                                Vn.Indexes = PointE;
                                Vn.VideoID = currVideoID;
                                RectArray.Add(Vn);
                                PointE = new PointF();
                                isDrawingRect = false;

                                refTimeStampPoint.Y = (float)chart.Series[0].Points[i].XValue;
                                TimeStampArray.Add(refTimeStampPoint);
                            }
                        }
                        else
                        {
                            // When not zoomed, a run opens at its first video point and closes at
                            // the next point with iVideo == 0.
                            if (!isDrawingRect)
                            {
                                PointE.X = (float)e.ChartGraphics.GetPositionFromAxis("ChartArea1", AxisName.X, chart.Series[0].Points[i].XValue);
                                isDrawingRect = true;
                                currVideoID = currentList[i].iVideo;
                            }
                        }
                    }
                    else
                    {
                        if (chart.ChartAreas["ChartArea1"].AxisX.ScaleView.IsZoomed)
                        {
                            if (chart.Series[0].Points[i].XValue >= OffsetX)
                            {
                                if (chart.Series[0].Points[i].XValue <= ScaleX)
                                {
                                    if (isDrawingRect)
                                    {
                                        if (currentList[i].iVideo == 0)
                                        {
                                            // When zoomed, a non-video point inside the view
                                            // closes the open run at that point's position.
                                            PointE.Y = (float)e.ChartGraphics.GetPositionFromAxis("ChartArea1", AxisName.X, chart.Series[0].Points[i].XValue);
                                            VList VnX = new VList();
                                            VnX.Indexes = PointE;
                                            VnX.VideoID = currVideoID;
                                            RectArray.Add(VnX);
                                            PointE = new PointF();
                                            isDrawingRect = false;

                                            refTimeStampPoint.Y = (float)chart.Series[0].Points[i].XValue;
                                            TimeStampArray.Add(refTimeStampPoint);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (isDrawingRect)
                            {
                                if (currentList[i].iVideo == 0)
                                {
                                    // When not zoomed, the run closes at the first non-video point
                                    // after it.
                                    PointE.Y = (float)e.ChartGraphics.GetPositionFromAxis("ChartArea1", AxisName.X, chart.Series[0].Points[i].XValue);
                                    VList VmX = new VList();
                                    VmX.Indexes = PointE;
                                    VmX.VideoID = currVideoID;
                                    RectArray.Add(VmX);
                                    PointE = new PointF();
                                    isDrawingRect = false;
                                }
                            }
                        }
                    }
                }

                // The last stretch reached the end of the data. It keeps its start in X and ends
                // at the last data point, clamped to the view edge when zoomed.
                if (isDrawingRect)
                {
                    // isDrawingRect can only be true when at least one point was read, so this
                    // index is never -1.
                    double lastX = chart.Series[0].Points[currentList.Count - 1].XValue;
                    if (chart.ChartAreas["ChartArea1"].AxisX.ScaleView.IsZoomed && lastX > ScaleX)
                    {
                        lastX = ScaleX;
                    }
                    PointE.Y = (float)e.ChartGraphics.GetPositionFromAxis("ChartArea1", AxisName.X, lastX);

                    VList VmeX = new VList();
                    VmeX.Indexes = PointE;
                    VmeX.VideoID = currVideoID;

                    RectArray.Add(VmeX);
                    PointE = new PointF();
                    isDrawingRect = false;
                }

                // Draw all video ranges
                foreach (VList V in RectArray)
                {
                    RectangleF TSRect;

                    // When the end lies to the right of the start, the bar sits at relative height
                    // 9. Otherwise the ends are swapped and the bar sits at 11. For example, X =
                    // 20 and Y = 35 gives a bar 15 wide at 9, 0.5 tall. When Y equals X, the bar
                    // has zero width.
                    if (V.Indexes.Y > V.Indexes.X)
                    {
                        TSRect = e.ChartGraphics.GetAbsoluteRectangle(new RectangleF(new PointF(V.Indexes.X, 9), new SizeF(V.Indexes.Y - V.Indexes.X, 0.5F)));
                    }
                    else
                    {
                        TSRect = e.ChartGraphics.GetAbsoluteRectangle(new RectangleF(new PointF(V.Indexes.Y, 11), new SizeF(V.Indexes.X - V.Indexes.Y, 0.5F)));
                    }

                    e.ChartGraphics.Graphics.FillRectangle(Brushes.Red, TSRect);
                }

                // Highlight the current video range
                foreach (VList V in RectArray)
                {
                    RectangleF Rect;

                    // This pass runs after all the red bars are drawn, so the highlighted run is
                    // painted over its red bar.
                    if (((V.VideoID == RetryCount)))
                    {
                        if (V.Indexes.Y > V.Indexes.X)
                        {
                            Rect = e.ChartGraphics.GetAbsoluteRectangle(new RectangleF(new PointF(V.Indexes.X, 9), new SizeF(V.Indexes.Y - V.Indexes.X, 0.5F)));
                        }
                        else
                        {
                            Rect = e.ChartGraphics.GetAbsoluteRectangle(new RectangleF(new PointF(V.Indexes.Y, 11), new SizeF(V.Indexes.X - V.Indexes.Y, 0.5F)));
                        }

                        e.ChartGraphics.Graphics.FillRectangle(Brushes.White, Rect);
                        e.ChartGraphics.Graphics.FillRectangle(Brushes.LightGreen, Rect);
                    }
                }
            }
            catch { }
        }

        private void OnChartMouseMove(object sender, MouseEventArgs e)
        {
            // RowHeight gets the pixel X and ColumnWidth the pixel Y on every move, even outside
            // annotate mode.
            RowHeight = e.X;
            ColumnWidth = e.Y;

            if (AnnotateModeBox.Checked)
            {
                // IsAnnotating is set by OnChartMouseDown and cleared on release, so the line
                // follows the mouse only while the button is held.
                if (IsAnnotating)
                {
                    try
                    {
                        double x1 = Convert.ToDouble(chart.ChartAreas[0].AxisX.PixelPositionToValue(e.X));
                        double y1 = Convert.ToDouble(chart.ChartAreas[0].AxisY.PixelPositionToValue(e.Y));

                        // Only the second point moves, so the first stays anchored at the press
                        // position. An exception, such as the series being absent, skips the
                        // update.
                        chart.Series["TriggerLine"].Points[1] = new DataPoint(x1, y1);
                        UpdateMeasurementDisplay(true);
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Returns the index of the Series[0] point closest to the given data coordinates, or -1
        /// when currentList is empty.
        /// </summary>
        private int FindNearestPointIndex(double dXCoord, double dYCoord)
        {
            int p = 0;

            double nextRadius = double.MaxValue;

            DataPoint thisCurPoint = new DataPoint(dXCoord, dYCoord);
            double dist = 0;
            double distX = 0;
            double distY = 0;
            string pLabel = string.Empty;
            int ptIndex = -1;

            for (p = 0; p < currentList.Count; p++)
            {
                DataPoint currPoint = chart.Series[0].Points[p];

                distX = Math.Abs(thisCurPoint.XValue - currPoint.XValue);
                distY = Math.Abs(thisCurPoint.YValues[0] - currPoint.YValues[0]);

                // Both special branches give the same result as the general formula. For example,
                // a query at (1, 1) against a point at (4, 5) gives distX 3, distY 4 and dist 5.
                if ((distX == 0) && (distY != 0))
                {
                    dist = distY;
                }
                else if ((distX != 0) && (distY == 0))
                {
                    dist = distX;
                }
                else
                {
                    // The distance mixes X and Y data units without scaling, so the axis with the
                    // larger numeric range has the most weight.
                    dist = (Math.Sqrt(Math.Pow(distX, 2) + Math.Pow(distY, 2)));
                }

                // The strict comparison keeps the earlier index when two points are equally near.
                if (dist < nextRadius)
                {
                    nextRadius = dist;
                    ptIndex = p;
                }
            }

            return ptIndex;
        }

        private void UpdateMeasurementDisplay(bool isMouseDown)
        {
            // Needs both TriggerLine points, which OnChartMouseDown creates.
            DataPoint initPoint = chart.Series["TriggerLine"].Points[0];
            DataPoint nextPoint = chart.Series["TriggerLine"].Points[1];

            double org_d_X = Math.Abs(initPoint.XValue - nextPoint.XValue);
            double org_d_Y = Math.Abs(initPoint.YValues[0] - nextPoint.YValues[0]);

            // Absolute differences make the result independent of drag direction. For example,
            // points (0, 0) and (200, 10) give a grade of 0.05, a ratio of 20 shown as "1:20", and
            // an angle of atan(0.05), about 2.862405 degrees.
            double dCalcGrade = org_d_Y / org_d_X;
            double dCalcAzimuth = 1 / dCalcGrade;
            double dCalcAngle = (Math.Atan(dCalcGrade) * 180 / Math.PI);

            dCalcAngle = Math.Round(dCalcAngle, 6);

            dCalcAzimuth = Math.Round(dCalcAzimuth, 0);

            dCalcGrade = Math.Round(dCalcGrade, 3);

            // Coincident points give 0/0 = NaN, which is shown as "Infinity". A vertical line
            // gives a grade of +∞, a ratio of "1:0" and an angle of 90. A horizontal line gives a
            // grade of 0 and a ratio of "1:Infinity".
            string dCalcGradeString = dCalcGrade.ToString(CultureInfo.InvariantCulture);
            if (dCalcGradeString == "NaN") dCalcGradeString = "Infinity";

            string dCalcAzimuthString = dCalcAzimuth.ToString(CultureInfo.InvariantCulture);
            if (dCalcAzimuthString == "NaN")
                dCalcAzimuthString = "Infinity";
            else
                dCalcAzimuthString = "1:" + dCalcAzimuthString;

            string strLabel = "sep: {0}, Grade: {1} {2}, Angle: {3} degrees";

            // FilterText fills the "sep" slot. The angle is formatted with the current culture,
            // while the grade and ratio use the invariant culture.
            string strFinalLabel = string.Format(strLabel, FilterText, dCalcGradeString, dCalcAzimuthString, dCalcAngle);

            // The label and hint appear only when the caller passes true.
            labelTextBox.Visible = isMouseDown;
            HintLabel.Visible = isMouseDown;
            labelTextBox.Text = strFinalLabel;
        }

        /// <summary>
        /// Clears the status text and restyles the Y cursor as a dashed line in the zero-line
        /// colour, placed at value 0.
        /// </summary>
        private void ResetYCursor()
        {
            statusLabel2.Text = string.Empty;
            System.Windows.Forms.DataVisualization.Charting.Cursor myCursor = null;

            myCursor = chart.ChartAreas["ChartArea1"].CursorY;
            myCursor.LineWidth = 2;
            myCursor.LineDashStyle = ChartDashStyle.Dash;
            myCursor.LineColor = Color.FromArgb(caldeRex.ChartZeroLineColour);
            myCursor.SelectionColor = Color.FromArgb(caldeRex.ChartZeroLineColour);
            chart.ChartAreas["ChartArea1"].CursorY.SetCursorPosition(0);
        }

        /// <summary>
        /// The position is in X axis data units, and the dotted style is reapplied on every call.
        /// </summary>
        private void SetXCursorPosition(double iPos)
        {
            System.Windows.Forms.DataVisualization.Charting.Cursor myCursor = null;

            myCursor = chart.ChartAreas["ChartArea1"].CursorX;
            myCursor.LineWidth = 2;
            myCursor.LineDashStyle = ChartDashStyle.Dot;
            myCursor.LineColor = Color.FromArgb(caldeRex.ChartCursorColour);
            myCursor.SelectionColor = Color.FromArgb(caldeRex.ChartCursorColour);
            chart.ChartAreas["ChartArea1"].CursorX.SetCursorPosition(iPos);
        }

        /// <summary>
        /// The style is always applied, but the cursor moves to the pixel point and the chart
        /// repaints only when refreshChart is true.
        /// </summary>
        private void SetXCursorPixelPosition(PointF iPos, bool refreshChart)
        {
            statusLabel2.Text = string.Empty;
            System.Windows.Forms.DataVisualization.Charting.Cursor myCursor = null;

            myCursor = chart.ChartAreas["ChartArea1"].CursorX;
            myCursor.LineWidth = 2;
            myCursor.LineDashStyle = ChartDashStyle.Dot;
            myCursor.LineColor = Color.FromArgb(caldeRex.ChartCursorColour);
            myCursor.SelectionColor = Color.FromArgb(caldeRex.ChartCursorColour);
            if (refreshChart)
            {
                chart.ChartAreas["ChartArea1"].CursorX.SetCursorPixelPosition(iPos, true);
                this.chart.Invalidate(true);
            }
        }

        private void AddMeasureSeries()
        {
            Series ser = new Series();

            // With exactly two series, index 1 is treated as the earlier TriggerLine and removed.
            // Series.Add(name) throws ArgumentException if that name already exists.
            if (chart.Series.Count == 2)
            {
                chart.Series.RemoveAt(1);
            }

            ser = chart.Series.Add("TriggerLine");
            ser.Color = Color.Green;
            ser.ChartType = SeriesChartType.Line;
            // X values of the line are typed as Int32.
            ser.XValueType = ChartValueType.Int32;
            chart.Series["TriggerLine"].BorderWidth = 2;
            chart.Series["TriggerLine"].BorderDashStyle = ChartDashStyle.Dash;
        }

        private void OnChartMouseDown(object sender, MouseEventArgs e)
        {
            if (AnnotateModeBox.Checked)
            {
                labelTextBox.Text = string.Empty;
                AddMeasureSeries();
                // Converts the press pixel into data values on the first chart area's axes.
                double x1 = Convert.ToDouble(chart.ChartAreas[0].AxisX.PixelPositionToValue(e.X));
                double y1 = Convert.ToDouble(chart.ChartAreas[0].AxisY.PixelPositionToValue(e.Y));

                // Adds two identical points so that Points[1] exists for OnChartMouseMove to
                // replace, while Points[0] stays at the press.
                int indexA = chart.Series["TriggerLine"].Points.AddXY(x1, y1);
                int indexB = chart.Series["TriggerLine"].Points.AddXY(x1, y1);

                IsAnnotating = true;
            }
            else
            {
                // Outside annotate mode, a press clears any unfinished drag.
                IsAnnotating = false;
            }
        }

        private void OnChartMouseUp(object sender, MouseEventArgs e)
        {
            // Ends the drag and leaves the measurement label and hint visible. It also checks
            // OptionOneCheck.
            if (IsAnnotating)
            {
                OptionOneCheck.Checked = true;
                IsAnnotating = false;
                labelTextBox.Visible = true;
                HintLabel.Visible = true;
            }
        }

        #endregion
    }
}
