/*
 * Handles editing on the chart's right-click menu and rebuilds its profile graph. Pressing Return
 * in the menu's text boxes adds a callout on the data point last hit, rewrites or deletes the
 * annotation named by ChartNote, or sets the chart title; another item sets a series colour.
 * Annotation changes end with SaveChartXmlIfEnabled. SetImages clears and refills the line series
 * from a list of GraphParameter for one of six graph kinds, sizes and rounds both axes, reattaches
 * annotations and sets titles. For the two elevation kinds it then calls addAnnotationPoints,
 * which marks observation points according to the filter radio buttons.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization;
using System.Windows.Forms.DataVisualization.Charting;

namespace Ralbevan
{
    public partial class SiteViewer : Form
    {
        /// <summary>
        /// Removes the annotation whose name matches ChartNote.Name, then saves the chart layout if
        /// saving is enabled.
        /// </summary>
        private void deleteAnnotationMenuItem_Click(object sender, EventArgs e)
        {
            int AnnotationIndex = chart.Annotations.IndexOf(ChartNote.Name);
            chart.Annotations.RemoveAt(AnnotationIndex);
            SaveChartXmlIfEnabled();
        }

        /// <summary>
        /// Return in the add-annotation box creates a callout on the point last hit. An empty box
        /// only closes the menu, so blank callouts are never added.
        /// </summary>
        private void AnnotationLineCtrl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Suppressing the key press stops the Return from reaching the text box as an
                // ordinary keystroke.
                e.SuppressKeyPress = true;
                if (HelpBox.Text == string.Empty)
                {
                    RowContextMenu.Close();
                    return;
                }
                CalloutAnnotation anText = new CalloutAnnotation();
                anText.AllowTextEditing = true;
                anText.AllowMoving = true;

                // Clipping uses the name of the chart area keyed by CA_NEW_NAME, so the callout is
                // not drawn outside that area.
                anText.ClipToChartArea = chart.ChartAreas[CA_NEW_NAME].Name;
                anText.Text = HelpBox.Text;
                // Clearing the box after copying its text leaves it empty for the next annotation.
                HelpBox.Text = string.Empty;
                // The anchor is the point at LastHitResult.PointIndex in the first series, so a
                // hit test must have set LastHitResult on a point before this runs.
                anText.AnchorDataPoint = chart.Series[0].Points[LastHitResult.PointIndex];
                chart.Annotations.Add(anText);
                SaveChartXmlIfEnabled();
                RowContextMenu.Close();
            }
        }

        /// <summary>
        /// Clicking the annotation menu item moves keyboard focus into HelpBox so typing goes
        /// there.
        /// </summary>
        private void tbAnnotationLine_Click(object sender, EventArgs e)
        {
            HelpBox.Focus();
        }

        /// <summary>
        /// Return in the edit box rewrites the text of the annotation named by ChartNote.Name, or
        /// deletes that annotation when the box is empty. Either way the layout is saved and the
        /// menu is closed.
        /// </summary>
        private void AnnotationTextCtrl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                e.SuppressKeyPress = true;
                int AnnotationIndex = chart.Annotations.IndexOf(ChartNote.Name);

                if (SearchBox.Text == string.Empty)
                {
                    chart.Annotations.RemoveAt(AnnotationIndex);
                }
                else
                {
                    CalloutAnnotation anText = new CalloutAnnotation();
                    // The cast requires the named annotation to be a CalloutAnnotation.
                    anText = (CalloutAnnotation)chart.Annotations[AnnotationIndex];
                    anText.Text = SearchBox.Text;
                    // Removing and re-adding the same object keeps its new text but moves it to
                    // the end of the annotation collection.
                    chart.Annotations.RemoveAt(AnnotationIndex);
                    chart.Annotations.Add(anText);
                }
                SaveChartXmlIfEnabled();
                RowContextMenu.Close();
            }
        }

        /// <summary>
        /// Lets the user pick a new colour for the series named in LastHitResult; cancelling the
        /// dialog leaves the colour unchanged.
        /// </summary>
        private void colourChartLine_Click(object sender, EventArgs e)
        {
            ColorDialog cd = new ColorDialog();
            // With AllowFullOpen set to false, the dialog stays on its basic palette and has no
            // custom colour section.
            cd.AllowFullOpen = false;
            if (cd.ShowDialog() == DialogResult.OK)
            {
                chart.Series[LastHitResult.Series.Name].Color = cd.Color;
            }
        }

        /// <summary>
        /// Focuses FilterBox so a chart title can be typed.
        /// </summary>
        private void cbChartTitle_Click(object sender, EventArgs e)
        {
            FilterBox.Focus();
        }

        /// <summary>
        /// Return in the title box replaces all existing titles with one holding the box text. Its
        /// colour comes from caldeRex.ChartTitleColour, read as an ARGB integer.
        /// </summary>
        private void tbChartTitle_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                e.SuppressKeyPress = true;
                // Clearing first means index 0 below is the title just added.
                chart.Titles.Clear();
                Title cTitle = new Title();
                cTitle.Text = FilterBox.Text;
                chart.Titles.Add(cTitle);
                chart.Titles[0].ForeColor = Color.FromArgb(caldeRex.ChartTitleColour);
                RowContextMenu.Close();
            }
        }

        /// <summary>
        /// Focuses SearchBox so annotation text can be edited.
        /// </summary>
        private void tbAnnotationText_Click(object sender, EventArgs e)
        {
            SearchBox.Focus();
        }

        /// <summary>
        /// Rebuilds the chart for graph kind g. Kinds 0 and 1 plot cumulative height, 2 and 3 slope
        /// in degrees, and 4 and 5 slope in percent. Even kinds use metric distance and odd kinds
        /// imperial distance, and any other value plots like kind 0. updateTitle also clears titles
        /// and annotations and sets a new chart title. Any exception is shown in a message box
        /// instead of being thrown.
        /// </summary>
        private void SetImages(List<GraphParameter> lv, int g, bool updateTitle)
        {
            try
            {
                // a holds the chart's annotation collection and is passed to RebindAnnotations
                // once the new series exists.
                AnnotationCollection a = chart.Annotations;

                // The old series is removed before the null or empty check, so an empty list
                // leaves the chart with no series.
                chart.Series.Clear();
                if (updateTitle)
                {
                    chart.Titles.Clear();
                    chart.Annotations.Clear();
                }
                else
                {
                    a = chart.Annotations;
                }
                if (lv == null)
                {
                    return;
                }
                if (lv.Count == 0)
                {
                    return;
                }

                // Series name and colour are chosen per pair of kinds (elevation, degree slope,
                // percent slope), and unknown kinds get the elevation values.
                switch (g)
                {
                    case 0:
                    case 1:
                        SelectedSiteName = PostCode;
                        break;
                    case 2:
                    case 3:
                        SelectedSiteName = CustomerName;
                        break;
                    case 4:
                    case 5:
                        SelectedSiteName = AddressLine;
                        break;
                    default:
                        SelectedSiteName = PostCode;
                        break;
                }

                // The series returned by Series.Add replaces the one constructed here, so the
                // colour and type below are set on the series that is in the chart.
                Series series1 = new Series();
                series1 = chart.Series.Add(SelectedSiteName);
                series1.Color = HighlightColor;

                series1.ChartType = SeriesChartType.Line;
                series1.XValueType = ChartValueType.Int32;
                switch (g)
                {
                    case 0:
                    case 1:
                        series1.Color = HighlightColor;
                        break;
                    case 2:
                    case 3:
                        series1.Color = LineColor;
                        break;
                    case 4:
                    case 5:
                        series1.Color = FillColor;
                        break;
                    default:
                        series1.Color = HighlightColor;
                        break;
                }

                // Adds one point per list entry, in list order. X is distance and Y depends on g.
                foreach (GraphParameter g1 in lv)
                {
                    switch (g)
                    {
                        case 1: //elevImperial:
                            series1.Points.AddXY(g1.imperialDistance, g1.imperialCumulativeHeight);
                            break;
                        case 2: //slopeMetric:
                            series1.Points.AddXY(g1.metricDistance, g1.slopeDegrees);
                            break;
                        case 3: //slopeImperial:
                            series1.Points.AddXY(g1.imperialDistance, g1.slopeDegrees);
                            break;
                        case 4: //slopeMetricPercent
                            series1.Points.AddXY(g1.metricDistance, g1.slopePercent);
                            break;
                        case 5: //slopeImperialPercent
                            series1.Points.AddXY(g1.imperialDistance, g1.slopePercent);
                            break;
                        case 0: //elevMetric
                        default:
                            series1.Points.AddXY(g1.metricDistance, g1.metricCumulativeHeight);
                            break;
                    }
                }

                // Axis limits are set on the chart area that the new series belongs to.
                ChartArea ca = chart.ChartAreas[series1.ChartArea];

                double maxValueX, minValueX, maxValueY, minValueY;

                // X limits use metric distance only for kinds 0, 2 and 4. Every other value of g,
                // including values outside 0 to 5, uses imperial distance.
                switch (g)
                {
                    case 0: //elevMetric
                    case 2: //slopeMetric
                    case 4: //slopeMetricPercent
                        maxValueX = lv.Max(x => x.metricDistance);
                        minValueX = lv.Min(x => x.metricDistance);
                        break;
                    default:
                        maxValueX = lv.Max(x => x.imperialDistance);
                        minValueX = lv.Min(x => x.imperialDistance);
                        break;
                }

                // The unpadded X limits are kept because the per-page span below uses the data
                // range, not the padded axis.
                double savMaxValueX = maxValueX;
                double savMinValueX = minValueX;

                // A single distance would give a zero-width axis, so it is widened by 0.1 each
                // way: 5 becomes 4.9 to 5.1.
                if (maxValueX == minValueX)
                {
                    minValueX = minValueX - 0.1;
                    maxValueX = maxValueX + 0.1;
                    ca.AxisX.Minimum = minValueX;
                    ca.AxisX.Maximum = maxValueX;
                }
                else if (Math.Abs(maxValueX - minValueX) < 1)
                {
                    // Spans under 1 get a tenth of the span added at the top: 0 to 0.5 becomes 0
                    // to 0.55.
                    ca.AxisX.Minimum = minValueX;
                    ca.AxisX.Maximum = maxValueX + Math.Abs(maxValueX - minValueX) / 10;
                }
                else
                {
                    // Wider spans get a twentieth added, then the maximum is truncated and 0.5 is
                    // added. For 0 to 30 this gives 31.5, truncated to 31, then 31.5; 0 to 100
                    // ends at 105.5.
                    ca.AxisX.Minimum = minValueX;
                    ca.AxisX.Maximum = maxValueX + Math.Abs(maxValueX - minValueX) / 20;
                    double truncValMaximum = Math.Truncate(ca.AxisX.Maximum);
                    ca.AxisX.Maximum = (double)truncValMaximum + 0.5d;
                }

                // SetCursorXInterval derives the X grid interval from the visible width of the X
                // scale view.
                ca.AxisX.Interval = SetCursorXInterval(Math.Abs(ca.AxisX.ScaleView.ViewMaximum - ca.AxisX.ScaleView.ViewMinimum));

                // Y limits follow the plotted value: imperial height for 1, degrees for 2 and 3,
                // percent for 4 and 5, and metric height otherwise.
                switch (g)
                {
                    case 1:
                        maxValueY = lv.Max(x => x.imperialCumulativeHeight);
                        minValueY = lv.Min(x => x.imperialCumulativeHeight);
                        break;
                    case 2:
                        maxValueY = lv.Max(x => x.slopeDegrees);
                        minValueY = lv.Min(x => x.slopeDegrees);
                        break;
                    case 3:
                        maxValueY = lv.Max(x => x.slopeDegrees);
                        minValueY = lv.Min(x => x.slopeDegrees);
                        break;
                    case 4:
                        maxValueY = lv.Max(x => x.slopePercent);
                        minValueY = lv.Min(x => x.slopePercent);
                        break;
                    case 5:
                        maxValueY = lv.Max(x => x.slopePercent);
                        minValueY = lv.Min(x => x.slopePercent);
                        break;
                    default:
                        maxValueY = lv.Max(x => x.metricCumulativeHeight);
                        minValueY = lv.Min(x => x.metricCumulativeHeight);
                        break;
                }

                double average;
                // average is the X data span per page and averageY is a tenth of that. With a
                // PageCount of 0, this double division gives infinity or NaN instead of throwing.
                average = Math.Abs(savMaxValueX - savMinValueX) / PageCount;
                double averageY;
                averageY = average / 10;


                double diff = Math.Abs(maxValueY - minValueY);

                switch (g)
                {
                    case 0:
                    case 1:
                        // For elevation, if the height range is larger than one page's distance,
                        // OptionsCombo steps back one entry unless it is already at the first. The
                        // Y limits are left as they were.
                        if (average < diff)
                        {
                            if (OptionsCombo.SelectedIndex > 0)
                                OptionsCombo.SelectedIndex = OptionsCombo.SelectedIndex - 1;
                        }
                        else
                        {
                            // A nearly flat profile, less than 0.0099 high, uses the exact data
                            // range with a variable grid count.
                            if (diff < 0.0099)
                            {
                                ca.AxisY.Minimum = minValueY;
                                ca.AxisY.Maximum = maxValueY;
                                chart.ChartAreas[0].AxisY.IntervalAutoMode = IntervalAutoMode.VariableCount;


                            }
                            else
                            {
                                // Otherwise the Y axis starts a tenth of a page below the lowest
                                // height and spans one page's distance plus a tenth at each end,
                                // so height and distance share a scale. For example, minY 100 and
                                // average 10 give 99 to 111.
                                ca.AxisY.Minimum = Math.Round(minValueY - averageY, 2);
                                ca.AxisY.Maximum = Math.Round(minValueY + average + averageY, 2);
                                // The minimum is formatted with two decimals in the invariant
                                // culture, so the part after the dot always has two digits. If the
                                // second digit is not 0, the minimum is rounded to one decimal
                                // instead: 11.84 becomes 11.8.
                                string str_axisYMin = ca.AxisY.Minimum.ToString("0.00", CultureInfo.InvariantCulture);
                                string[] splitA_YMin = str_axisYMin.Split(new char[] { '.' });
                                if (splitA_YMin.Length > 1)
                                {
                                    if (splitA_YMin[1][1].ToString() != "0")
                                    {
                                        ca.AxisY.Minimum = Math.Round(minValueY - averageY, 1);
                                    }
                                }

                                // Sets a fixed grid count, and AverageDepth records the interval
                                // from SetCursorYInterval. The Y interval is computed again from
                                // the scale view after this switch.
                                chart.ChartAreas[0].AxisY.IntervalAutoMode = IntervalAutoMode.FixedCount;
                                chart.ChartAreas[0].AxisY.Interval = SetCursorYInterval(Math.Abs(ca.AxisY.Maximum - ca.AxisY.Minimum));
                                AverageDepth = chart.ChartAreas[0].AxisY.Interval;
                            }
                        }
                        break;
                    default:
                        double avg;
                        // For slope kinds the padding is a twentieth of the range: min 2 and max
                        // 10 give 0.4, and min -3 and max 5 also give 0.4.
                        if (maxValueY > 0 && minValueY >= 0)
                        {
                            avg = (maxValueY - minValueY) / 20;
                        }
                        else if (maxValueY >= 0 && minValueY < 0)
                        {
                            avg = (maxValueY - minValueY) / 20;
                        }
                        else
                        {
                            // This branch covers a negative maximum, or both values at 0, and
                            // negates the sum: max -2 and min -6 give 0.4, and both at 0 give 0.
                            avg = -1 * (maxValueY + minValueY) / 20;
                        }

                        // A nearly flat slope profile gets a one-page range starting a tenth of a
                        // page below the minimum, as in the elevation case, but without rounding.
                        if (diff < 0.0099)
                        {
                            ca.AxisY.Minimum = minValueY - averageY;
                            ca.AxisY.Maximum = minValueY + average + averageY;

                            chart.ChartAreas[0].AxisY.IntervalAutoMode = IntervalAutoMode.VariableCount;
                        }
                        else
                        {
                            // Otherwise the range is padded by avg at both ends and rounded to two
                            // decimals: 2 to 10 becomes 1.6 to 10.4.
                            ca.AxisY.Minimum = Math.Round(minValueY - avg, 2);
                            ca.AxisY.Maximum = Math.Round(maxValueY + avg, 2);

                            chart.ChartAreas[0].AxisY.IntervalAutoMode = IntervalAutoMode.VariableCount;
                        }
                        break;
                }


                // For every kind, the Y interval is set last from the visible Y range.
                chart.ChartAreas[0].AxisY.Interval = SetCursorYInterval(Math.Abs(ca.AxisY.ScaleView.ViewMaximum - ca.AxisY.ScaleView.ViewMinimum));
                ca.AxisX.ScaleView.Zoomable = true;
                ca.AxisY.ScaleView.Zoomable = true;
                ca.CursorX.AutoScroll = true;
                ca.CursorY.AutoScroll = true;
                ca.CursorX.IsUserSelectionEnabled = true;
                ca.CursorY.IsUserSelectionEnabled = true;
                // Scroll steps are 0.0001 on Y and 0.01 on X. Zooming and cursor selection are
                // turned on for both axes.
                ca.AxisY.ScaleView.SmallScrollSize = 0.0001;
                ca.AxisX.ScaleView.SmallScrollSize = 0.01;
                ca.AxisX.ScrollBar.ButtonStyle = ScrollBarButtonStyles.SmallScroll;
                ca.AxisY.ScrollBar.ButtonStyle = ScrollBarButtonStyles.SmallScroll;

                // Annotations are rebound to the rebuilt chart and then loaded for ViewMode, after
                // both axes have their final limits.
                RebindAnnotations(a, ref chart);
                LoadAnnotations(ViewMode);
                if (updateTitle)
                {
                    // The title text is chosen per pair of kinds; for g outside 0 to 5 the new
                    // title keeps its default text.
                    Title newTitle = new Title();
                    switch (g)
                    {
                        case 0:
                        case 1:
                            newTitle.Text = Country;
                            break;
                        case 2:
                        case 3:
                            newTitle.Text = ContactName;
                            break;
                        case 4:
                        case 5:
                            newTitle.Text = JobNumber;
                            break;
                    }
                    chart.Titles.Clear();
                    chart.Titles.Add(newTitle);
                    chart.Titles[0].ForeColor = Color.FromArgb(caldeRex.ChartTitleColour);
                }
                // For the X axis title, kinds 1, 3 and 5 use EmailAddress and all others use
                // PhoneNumber. The Y title follows the plotted value.
                switch (g)
                {
                    case 1: //elevImperial
                        ca.AxisX.Title = EmailAddress;
                        ca.AxisY.Title = Status;
                        // Only the elevation kinds recolour the chart, load observations, mark
                        // observation points and reset the Y cursor. These are kind 1 and the
                        // default branch, which covers 0.
                        ApplyChartColours();
                        LoadObservations();
                        addAnnotationPoints(ViewMode);
                        ResetYCursor();
                        break;
                    case 2: //slopeMetric:
                        ca.AxisX.Title = PhoneNumber;
                        ca.AxisY.Title = Location;
                        break;
                    case 3: //slopeImperial:
                        ca.AxisX.Title = EmailAddress;
                        ca.AxisY.Title = Location;
                        break;
                    case 4: //slopeMetricPercent
                        ca.AxisX.Title = PhoneNumber;
                        ca.AxisY.Title = Description;
                        break;
                    case 5: //slopeImperialPercent
                        ca.AxisX.Title = EmailAddress;
                        ca.AxisY.Title = Description;
                        break;
                    default: //elevMetric
                        ca.AxisX.Title = PhoneNumber;
                        ca.AxisY.Title = Notes;
                        ApplyChartColours();
                        LoadObservations();
                        addAnnotationPoints(ViewMode);
                        ResetYCursor();
                        break;
                }
            }

            catch (Exception ex)
            {
                // Any exception from the rebuild is reported only by its message, and whatever was
                // already changed on the chart stays.
                DialogResult dr = MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Marks observation entries of currentList on elevation graphs, choosing which ones by the
        /// filter radio buttons. Slope kinds and the Pending filter change nothing.
        /// </summary>
        private void addAnnotationPoints(int graphType)
        {
            if (FilterRadioPending.Checked)
                return;

            int i = 0;
            GraphParameter grav = new GraphParameter();
            // Any exception during the loop is swallowed, so entries handled before it keep their
            // new marker state.
            try
            {
                switch (graphType)
                {
                    case 0: //elevMetric:
                    case 1: //elevImperial:
                        // The loop index i is what identifies each entry to ClearPointMarker and
                        // StylePointMarker.
                        for (i = 0; i < currentList.Count; i++)
                        {
                            grav = currentList[i];
                            if (grav.bObservation)
                            {
                                // Each observation is cleared before any styling, so one the
                                // filter rejects is left only cleared.
                                ClearPointMarker(i);
                                // The Closed filter styles only included observations, and All
                                // styles only those with bInclude false. Any other filter state
                                // styles every observation.
                                if (FilterRadioClosed.Checked)
                                {
                                    if (grav.bInclude == true)
                                    {
                                        StylePointMarker(i, grav);
                                    }
                                }
                                else if (FilterRadioAll.Checked)
                                {
                                    if (grav.bInclude == false)
                                    {
                                        StylePointMarker(i, grav);
                                    }
                                }
                                else
                                {
                                    StylePointMarker(i, grav);
                                }
                            }
                        }
                        break;

                    case 2: //slopeMetric:
                    case 3: //slopeImperial:
                    case 4: //slopeMetricPercent:
                    case 5: //slopeImperialPercent
                    default:
                        break;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
