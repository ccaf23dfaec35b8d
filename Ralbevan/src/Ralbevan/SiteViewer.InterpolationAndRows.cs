/*
 * Finds where a report observation falls on the chart's distance axis and, when no chart point
 * sits exactly there, builds one by interpolating between its neighbours. It also handles the
 * filter radio buttons, video and photo lookups in configDocument, and row selection and
 * reordering in DetailGrid. Several members share form state. currentList holds the chart points
 * that the searches and lookups index into. ViewMode chooses which distance unit the searches and
 * interpolation read. ZoomLevel remembers the selected grid row so that clicking it again does not
 * reload it. TotalItems, PageCount and RetryCount are written here and passed or kept for the
 * redraw through SetImages.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Xml;

using static Ralbevan.ReportProcess;

namespace Ralbevan
{
    public partial class SiteViewer : System.Windows.Forms.Form
    {
        /// <summary>
        /// Returns true when the observation's position maps to a point in currentList between
        /// chartStart (inclusive) and chartEnd (exclusive). An exact match only sets nonObPoint.
        /// Otherwise gpv receives an interpolated point and nonObPoint an index next to it. The out
        /// parameter slopePercent carries the parsed and converted target distance, not a slope.
        /// </summary>
        private bool TryLocateObservation(ReportObservation oObservation, int chartStart, int chartEnd, ref int nonObPoint, ref GraphParameter gpv, out double slopePercent, int temp)
        {
            bool bSuccess = false;
            string location;
            bool foot = false;
            slopePercent = 0;

            List<GraphParameter> copyChartPoints;
            GraphParameter gpTemplate;
            DistanceComparer neopLE = new DistanceComparer();

            try
            {
                // Trimming and upper-casing let the marker searches below match "rd", " RD" and
                // similar forms the same way.
                location = oObservation.RDK_ObsPosition.Trim();
                location = location.ToUpper();

                foot = false;
                // The apostrophe must come after at least one character (index > 0), so a position
                // that starts with it skips this branch. Everything from the apostrophe onward is
                // dropped, e.g. "12.5'" becomes "12.5".
                int footPos = location.IndexOf("'");

                if (footPos > 0)
                {
                    location = location.Remove(footPos);
                    foot = true;
                }
                else
                {
                    // Only the two characters "RD" are removed, e.g. "30RD" becomes "30". A
                    // position with neither marker fails at once with slopePercent left at 0.
                    footPos = location.IndexOf("RD");

                    if (footPos > 0)
                    {
                        location = location.Remove(footPos, 2);
                        foot = false;
                    }
                    else
                    {
                        slopePercent = 0;
                        return bSuccess;
                    }
                }

                // A remainder that is not an invariant-culture number throws here, and the empty
                // catch turns that into a false result.
                neopLE.targetDistance = Convert.ToDouble(location, CultureInfo.InvariantCulture);

                // In ViewMode 1, apostrophe-marked values pass through MetersToFeet. In ViewMode
                // 0, RD-marked values pass through FeetToMeters. Both round to two decimals, and
                // any other ViewMode keeps the parsed number unchanged.
                switch (ViewMode)
                {
                    case 1:
                        if (foot)
                        {
                            neopLE.targetDistance = MetersToFeet(neopLE.targetDistance);
                            neopLE.targetDistance =  Math.Round(neopLE.targetDistance, 2);
                        }



                        break;
                    case 0:
                        if (!foot)
                        {
                            neopLE.targetDistance = FeetToMeters(neopLE.targetDistance);
                            neopLE.targetDistance = Math.Round(neopLE.targetDistance, 2);
                        }

                        break;
                }

                slopePercent = neopLE.targetDistance;

                //conver chart points (metric or imperial) to array list
                copyChartPoints = new List<GraphParameter>(0);

                // Index ranges outside currentList throw inside this loop and also end in a false
                // result through the catch.
                for (int i = chartStart; i < chartEnd; i++)
                {
                    gpTemplate = currentList[i];
                    copyChartPoints.Add(gpTemplate);
                }

                // If ViewMode is neither 0 nor 1, both searches below are skipped and this empty
                // GraphParameter stays the target for the lookup at the shared index step.
                neopLE.targetParameter = new GraphParameter();
                if (ViewMode == 0)
                {
                    // An exact distance match returns at once with its absolute index in
                    // nonObPoint, and gpv is left untouched.
                    neopLE.targetParameter = copyChartPoints.Find(neopLE.MatchesMetricDistanceEqual);

                    if (neopLE.targetParameter != null)
                    {
                        int descriptorIndex = copyChartPoints.FindIndex(neopLE.IsTargetParameter);
                        nonObPoint = descriptorIndex + chartStart;

                        bSuccess = true;
                        return bSuccess;
                    }
                    else
                    {
                        // With no exact match, the first point accepted by the AtLeast predicate
                        // becomes the upper neighbour. If no point is accepted, the method fails.
                        neopLE.targetParameter = copyChartPoints.Find(neopLE.MetricDistanceAtLeast);

                        if (neopLE.targetParameter == null)
                        {
                            bSuccess = false;
                            return bSuccess;
                        }
                    }
                }

                if (ViewMode == 1)
                {
                    neopLE.targetParameter = copyChartPoints.Find(neopLE.MatchesImperialDistanceEqual);

                    if (neopLE.targetParameter != null)
                    {
                        int descriptorIndex = copyChartPoints.FindIndex(neopLE.IsTargetParameterAlt);
                        nonObPoint = descriptorIndex + chartStart;

                        bSuccess = true;
                        return bSuccess;
                    }
                    else
                    {
                        neopLE.targetParameter = copyChartPoints.Find(neopLE.ImperialDistanceAtLeast);

                        if (neopLE.targetParameter == null)
                        {
                            bSuccess = false;
                            return bSuccess;
                        }
                    }
                }

                // When the upper neighbour has a point before it, the two bracket the target. The
                // later point is passed first to InterpolateParameter, and nonObPoint is set to
                // the later point's index.
                int descriptorIndex2 = copyChartPoints.FindIndex(neopLE.IsTargetParameterB);

                if (descriptorIndex2 > 0)
                {
                    GraphParameter previousModel = copyChartPoints[descriptorIndex2 - 1];
                    gpv = InterpolateParameter(neopLE.targetDistance, neopLE.targetParameter, previousModel);
                    nonObPoint = descriptorIndex2 + chartStart;
                    bSuccess = true;
                }
                else
                {
                    // An index of 0 or -1 falls back to the AtMost predicate. Here the order of
                    // the arguments to InterpolateParameter is swapped and nonObPoint points at
                    // the earlier of the two points. A found index of 0 makes the element access
                    // throw, which the catch turns into false.
                    if (ViewMode == 0)
                    {
                        neopLE.targetParameter = copyChartPoints.Find(neopLE.MetricDistanceAtMost);
                    }

                    if (ViewMode == 1)
                    {
                        neopLE.targetParameter = copyChartPoints.Find(neopLE.ImperialDistanceAtMost);
                    }

                    if (neopLE.targetParameter != null)
                    {
                        int descriptorIndex3 = copyChartPoints.FindIndex(neopLE.IsTargetParameterC);
                        GraphParameter previousModel = copyChartPoints[descriptorIndex3 - 1];
                        gpv = InterpolateParameter(neopLE.targetDistance, previousModel, neopLE.targetParameter);
                        nonObPoint = descriptorIndex3 + chartStart - 1;
                        bSuccess = true;
                    }
                    else
                    {
                        bSuccess = false;
                    }
                }
            }
            catch
            {
            }

            // Exceptions from parsing, indexing or predicates all surface here as false, with gpv
            // possibly unchanged.
            return bSuccess;
        }

        /// <summary>
        /// Builds a point at distance descriptor whose heights and slopes lie on the line between
        /// gpModel and gpImage. Imperial heights are interpolated against imperial distance. Metric
        /// heights and both slope values are interpolated against metric distance.
        /// </summary>
        private GraphParameter InterpolateParameter(double descriptor, GraphParameter gpModel, GraphParameter gpImage)
        {
            GraphParameter value = new GraphParameter();

            // In modes 0, 2 and 4 descriptor is read as metric, and in modes 1, 3 and 5 as
            // imperial. The other unit is derived from it. Any other mode leaves both distances at
            // 0, and every series is then interpolated at x = 0.
            switch (ViewMode)
            {
                case 0:
                case 2:
                case 4:
                    value.imperialDistance = MetersToFeet(descriptor);
                    value.metricDistance = descriptor;
                    break;
                case 1:
                case 3:
                case 5:
                    value.imperialDistance = descriptor;
                    value.metricDistance = FeetToMeters(descriptor);
                    break;
                default:
                    break;
            }

            // Only resultY is kept from each call. The x result just echoes the requested
            // distance.
            double resultX = 0;
            double resultY = 0;
            InterpolatePoint(
                new System.Windows.Forms.DataVisualization.Charting.DataPoint(gpModel.imperialDistance, gpModel.imperialCumulativeHeight),
                new System.Windows.Forms.DataVisualization.Charting.DataPoint(gpImage.imperialDistance, gpImage.imperialCumulativeHeight),
                value.imperialDistance, ref resultX, ref resultY);
            value.imperialCumulativeHeight = resultY;

            InterpolatePoint(
                new System.Windows.Forms.DataVisualization.Charting.DataPoint(gpModel.imperialDistance, gpModel.imperialSampleHeight),
                new System.Windows.Forms.DataVisualization.Charting.DataPoint(gpImage.imperialDistance, gpImage.imperialSampleHeight),
                value.imperialDistance, ref resultX, ref resultY);
            value.imperialSampleHeight = resultY;

            InterpolatePoint(
                new System.Windows.Forms.DataVisualization.Charting.DataPoint(gpModel.metricDistance, gpModel.metricCumulativeHeight),
                new System.Windows.Forms.DataVisualization.Charting.DataPoint(gpImage.metricDistance, gpImage.metricCumulativeHeight),
                value.metricDistance, ref resultX, ref resultY);
            value.metricCumulativeHeight = resultY;

            InterpolatePoint(
                new System.Windows.Forms.DataVisualization.Charting.DataPoint(gpModel.metricDistance, gpModel.metricSampleHeight),
                new System.Windows.Forms.DataVisualization.Charting.DataPoint(gpImage.metricDistance, gpImage.metricSampleHeight),
                value.metricDistance, ref resultX, ref resultY);
            value.metricSampleHeight = resultY;

            InterpolatePoint(
                new System.Windows.Forms.DataVisualization.Charting.DataPoint(gpModel.metricDistance, gpModel.slopePercent),
                new System.Windows.Forms.DataVisualization.Charting.DataPoint(gpImage.metricDistance, gpImage.slopePercent),
                value.metricDistance, ref resultX, ref resultY);
            value.slopePercent = resultY;

            InterpolatePoint(
                new System.Windows.Forms.DataVisualization.Charting.DataPoint(gpModel.metricDistance, gpModel.slopeDegrees),
                new System.Windows.Forms.DataVisualization.Charting.DataPoint(gpImage.metricDistance, gpImage.slopeDegrees),
                value.metricDistance, ref resultX, ref resultY);
            value.slopeDegrees = resultY;

            return value;
        }

        /// <summary>
        /// Interpolates along the segment from gpImage toward gpModel. Suppose the two
        /// PolarCartesian conversions are inverses and the points are image (10, 2) and model (20,
        /// 6) with input 15. Then ratio1 is 0.5 and the offset is (10, 4). Half its length is (5,
        /// 2), and adding the image point back gives (15, 4).
        /// </summary>
        private void InterpolatePoint(DataPoint gpModel, DataPoint gpImage, double input, ref double result_input, ref double result_output)
        {
            double result1 = 0, result2 = 0;
            double ratio1;
            PolarCartesian polarCoord = new PolarCartesian();

            // ratio1 is 0 at gpImage's x and 1 at gpModel's x. Equal x values divide by zero,
            // which for doubles gives infinity or NaN rather than an exception.
            ratio1 = (input - gpImage.XValue) / (gpModel.XValue - gpImage.XValue);

            // The image coordinates are copied before the negation below changes them, because the
            // result is shifted back by these originals.
            double y1 = gpImage.YValues[0];

            //previous elevation point.
            double x1 = gpImage.XValue;

            // Negating turns the next addition into gpModel minus gpImage. It changes the
            // DataPoint that was passed in, which here is always a freshly built object.
            gpImage.XValue = -1 * gpImage.XValue;
            gpImage.YValues[0] = -1 * gpImage.YValues[0];

            DataPoint offsetPoint = new DataPoint(gpModel.XValue + gpImage.XValue, gpModel.YValues[0] + gpImage.YValues[0]);

            // The offset vector becomes a length (result1) and an angle (result2). Scaling only
            // the length keeps the direction, so the scaled vector stays on the segment.
            polarCoord.CartesianToPolar(offsetPoint.XValue, offsetPoint.YValues[0], true, ref result1, ref result2);

            double result12 = 0, result22 = 0;

            result1 = result1 * ratio1;
            
            polarCoord.PolarToCartesian(result1, result2, true, ref result12, ref result22);

            result_input = result12 + x1;
            result_output = result22 + y1;
        }

        /// <summary>
        /// Each mode handler stores its filter number in TotalItems and redraws from currentList in
        /// the current ViewMode.
        /// </summary>
        private void OnModeZeroSelected(object sender, System.EventArgs e)
        {
            TotalItems = 0;
            SetImages(currentList, ViewMode, false);
        }

        private void OnModeOneSelected(object sender, System.EventArgs e)
        {
            TotalItems = 1;
            SetImages(currentList, ViewMode, false);
        }

        private void OnModeThreeSelected(object sender, System.EventArgs e)
        {
            TotalItems = 3;
            SetImages(currentList, ViewMode, false);
        }

        private void OnModeTwoSelected(object sender, System.EventArgs e)
        {
            TotalItems = 2;
            SetImages(currentList, ViewMode, false);
        }

        /// <summary>
        /// Values 1, 2 and 3 select their matching radio button. Any other value, including
        /// negatives, selects the pending button and sets TotalItems to 0.
        /// </summary>
        private void SetViewMode(int val)
        {
            if (val == 3)
            {
                FilterRadioOpen.Checked = true;
                TotalItems = 3;
            }
            else if (val == 1)
            {
                FilterRadioClosed.Checked = true;
                TotalItems = 1;
            }
            else if (val == 2)
            {
                FilterRadioAll.Checked = true;
                TotalItems = 2;
            }
            else
            {
                FilterRadioPending.Checked = true;
                TotalItems = 0;
            }
        }

        private void LoadChartUnitsSetting()
        {
            ViewMode = caldeRex.ChartUnitsSetting;
        }

        /// <summary>
        /// bImage and strVideoPhrase are always filled from the point at chartItem. strPhrase
        /// changes only on success.
        /// </summary>
        private bool TryGetVideoInfo(int chartItem, ref bool bImage, ref string strPhrase, ref string strVideoPhrase)
        {
            bool bSuccess = false;
            GraphParameter gpTemp = currentList[chartItem];
            
            bImage = gpTemp.bObservation;
            strVideoPhrase = gpTemp.dVideoTime.ToString();

            // A video id of 0 means the point has no video, so RetryCount is reset and the method
            // returns false.
            if (gpTemp.iVideo == 0)
            {
                RetryCount = 0;

                return bSuccess;
            }

            // The id goes through WrapXPathString before being joined into the XPath query that
            // finds this video's definition node.
            XmlNode definitionNode = configDocument.SelectSingleNode(StringHelper.strObservationVideoIDIn + xmlUtilities.WrapXPathString(gpTemp.iVideo.ToString()) + StringHelper.strClosingBrace);

            if (definitionNode != null)
            {
                XmlNode fldValSpecificationsNode = definitionNode.SelectSingleNode(StringHelper.strObservationVideoFieldValue);
                strPhrase = fldValSpecificationsNode.InnerText;

                // RetryCount keeps the last video id found. A lookup that finds no node leaves it
                // at its previous value.
                RetryCount = gpTemp.iVideo;

                bSuccess = true;
            }


            return bSuccess;
        }

        /// <summary>
        /// Fills bImage and clears strPhrase for any point. The rounded distances are written only
        /// for observation points, and non-observation points return false.
        /// </summary>
        private bool TryGetPhotoInfo(int chartItem, ref bool bImage, ref string strPhrase, ref double dbImperialDistance, ref double dbMetricDistance)
        {
            bool bSuccess = false;
            GraphParameter gpTemp = currentList[chartItem];

            strPhrase = string.Empty;
            bImage = gpTemp.bObservation;

            if (bImage)
            {
                dbImperialDistance = Math.Round(gpTemp.imperialDistance, 2);
                dbMetricDistance = Math.Round(gpTemp.metricDistance, 2);

                // A positive photo id must resolve to a definition node to succeed. An observation
                // without a photo (id 0 or less) succeeds with an empty phrase.
                if (gpTemp.iPhoto > 0)
                {
                    XmlNode definitionNode = configDocument.SelectSingleNode(StringHelper.strObservationFieldDVBoxIDIn + xmlUtilities.WrapXPathString(gpTemp.iPhoto.ToString()) + StringHelper.strClosingBrace);

                    if (definitionNode != null)
                    {
                        XmlNode fldValSpecificationsNode = definitionNode.SelectSingleNode(StringHelper.strObservationVideoFieldValue);

                        strPhrase = fldValSpecificationsNode.InnerText;

                        bSuccess = true;
                    }
                }
                else
                {
                    bSuccess = true;
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// Header clicks report RowIndex -1 and are ignored. ZoomLevel holds the row already shown,
        /// so clicking it again does not reload it.
        /// </summary>
        private void OnGridCellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if ((e.RowIndex >= 0))
            {
                if (ZoomLevel != e.RowIndex)
                {
                    SelectRow(e.RowIndex);
                }
            }
        }

        /// <summary>
        /// Loads the row's file from folderName. Cell 1 supplies the file name stem and cell 0 the
        /// name shown and used for the picture.
        /// </summary>
        private void SelectRow(string folderName, int currentRowIndex)
        {
            ZoomLevel = currentRowIndex;
            string folderText = DetailGrid.Rows[currentRowIndex].Cells[1].Value.ToString();
            string folderVisible = DetailGrid.Rows[currentRowIndex].Cells[0].Value.ToString();

            LoadFile(folderName, folderText + StringHelper.strXMLAttribute);

            ShowSiteEntry(folderVisible);
            UpdateMoveButtons(currentRowIndex);

            // The chart image is saved only when no picture file exists yet under
            // currentSurveyPath for this row.
            if (!File.Exists(currentSurveyPath + StringHelper.strFolderDivider + folderVisible + StringHelper.strSitePictureExtension))
            {
                SaveChartImage(folderVisible, false);
            }
        }

        /// <summary>
        /// Same steps as the other overload, but always from currentSurveyPath and without the
        /// check for an existing picture.
        /// </summary>
        private void SelectRow(int currentRowIndex)
        {
            MethodInvoker methodInvokerLabelDelegate = null;
            MethodInvoker methodInvokerPictureDelegate = null;
            
            PageActions labelSitePicture = new PageActions();

            labelSitePicture.owner = this;

            ZoomLevel = currentRowIndex;
            string folderText = DetailGrid.Rows[currentRowIndex].Cells[1].Value.ToString();
            labelSitePicture.pageName = DetailGrid.Rows[currentRowIndex].Cells[0].Value.ToString();

            LoadFile(currentSurveyPath, folderText + StringHelper.strXMLAttribute);

            // Off the UI thread, display work is sent to the form through Invoke, which blocks
            // until it finishes. On the UI thread, ShowSiteEntry and SaveChartImage run directly
            // instead.
            if (this.InvokeRequired)
            {
                if (methodInvokerLabelDelegate == null)
                {
                    methodInvokerLabelDelegate = new MethodInvoker(labelSitePicture.ClearPage);
                }

                Object obj = this.Invoke(methodInvokerLabelDelegate);
            }
            else
            {
                ShowSiteEntry(labelSitePicture.pageName);
            }

            UpdateMoveButtons(currentRowIndex);

            if (this.InvokeRequired)
            {
                if (methodInvokerPictureDelegate == null)
                {
                    methodInvokerPictureDelegate = new MethodInvoker(labelSitePicture.LoadPageUnselected);
                }

                this.Invoke(methodInvokerPictureDelegate);

            }
            else
            {
                SaveChartImage(labelSitePicture.pageName, false);
            }
            
        }

        /// <summary>
        /// Both move buttons are enabled only when the row's cell 1 text differs from its cell 0
        /// text. A bad index or a null cell value throws into the empty catch, which leaves the
        /// buttons as they were.
        /// </summary>
        private void UpdateMoveButtons(int rowIndex)
        {
            try
            {
                string folderText = DetailGrid.Rows[rowIndex].Cells[1].Value.ToString();
                string folderVisible = DetailGrid.Rows[rowIndex].Cells[0].Value.ToString();

                ContentButtonThree.Enabled = (!folderText.Equals(folderVisible)); //if row text is different than visible text
                ContentButtonTwo.Enabled = (!folderText.Equals(folderVisible)); //if row text is different than visible text
            }
            catch
            {
            }
        }

        /// <summary>
        /// Moves DetailGrid.CurrentRow, so the currentRow argument is not read. Indices shift after
        /// the removal. For rows A, B, C with B current, moving down removes B to give A, C, and
        /// inserting at 2 gives A, C, B.
        /// </summary>
        private void MoveGridRow(int currentRow, int targetRow)
        {
            DataGridViewRow row = DetailGrid.CurrentRow;
            this.DetailGrid.Rows.Remove(row);
            this.DetailGrid.Rows.Insert(targetRow, row);
            // The current cell is moved to the relocated row, which then becomes the only selected
            // row, and focus goes back to the grid.
            DetailGrid.CurrentCell = DetailGrid.Rows[targetRow].Cells[0];
            DetailGrid.ClearSelection();
            DetailGrid.Rows[targetRow].Cells[0].Selected = true;
            DetailGrid.ClearSelection();
            DetailGrid.Rows[targetRow].Selected = true;
            bool tableFocus = DetailGrid.Focus();
        }

        private void OnMoveUpClicked(System.Object sender, System.EventArgs e)
        {
            if (DetailGrid.CurrentCell != null)
            {
                if (DetailGrid.SelectedRows != null)
                {
                    int currentRow = DetailGrid.CurrentCell.RowIndex;

                    // The top row cannot move up. After any move, SaveGridRows stores the new
                    // order.
                    if (DetailGrid.CurrentCell.RowIndex > 0)
                    {
                        this.MoveGridRow(currentRow, currentRow - 1);
                        SaveGridRows();
                    }
                }
            }
        }

        private void OnMoveDownClicked(System.Object sender, System.EventArgs e)
        {
            if (DetailGrid.CurrentCell != null)
            {
                if (DetailGrid.SelectedRows != null)
                {
                    int currentRow = DetailGrid.CurrentCell.RowIndex;

                    // The last row cannot move down.
                    if (DetailGrid.CurrentCell.RowIndex < DetailGrid.RowCount - 1)
                    {
                        this.MoveGridRow(currentRow, currentRow + 1);
                        SaveGridRows();
                    }
                }
            }
        }

        /// <summary>
        /// Returns 0 when SurveyXml is null or the site XML file is missing under folderPath.
        /// Otherwise it counts the observation nodes under the observations node.
        /// </summary>
        private int CountXmlNodes(string folderPath)
        {
            int obsCount = 0;

            if (SurveyXml != null)
            {
                if (System.IO.File.Exists(folderPath + StringHelper.strDataSiteXmlFile))
                {
                    // Loading replaces whatever document SurveyXml held before, for every other
                    // user of that field.
                    SurveyXml.Load(folderPath + StringHelper.strDataSiteXmlFile);
                    XmlNode obsRoot = SurveyXml.SelectSingleNode(StringHelper.strObservationsNode);
                    XmlNodeList nl = obsRoot.SelectNodes(StringHelper.strDataObservation);

                    if (nl != null)
                    {
                        obsCount = nl.Count;
                    }
                }
            }

            return obsCount;
        }

        private void OnIntervalTextChanged(object sender, EventArgs e)
        {
            // Empty text is replaced by the packed default string before parsing, so the combo
            // never stays blank.
            if (OptionsCombo.Text == string.Empty)
            {
                OptionsCombo.Text = ResourceStrings.StringTable.ReadPackedString(54101);
            }

            // Only the part after the first colon is parsed, e.g. "Every:15" sets PageCount to 15
            // and "a:5:b" also gives 5.
            string[] timeIntervalCBStrings = OptionsCombo.Text.Split(':');
            // Expects "label:number"; text with no colon or a non-numeric second part is ignored.
            int parsedCount;
            if (timeIntervalCBStrings.Length < 2 || !int.TryParse(timeIntervalCBStrings[1], out parsedCount))
            {
                return;
            }
            PageCount = parsedCount;
            SetImages(currentList, ViewMode, false);
            SetImages(currentList, ViewMode, false);
            // After a new interval is applied, annotation mode and option one are turned off and
            // the label editor and hint are hidden. The editor's text is also cleared.
            AnnotateModeBox.Checked = false;
            OptionOneCheck.Checked = false;

            labelTextBox.Visible = false;
            labelTextBox.Text = string.Empty;

            HintLabel.Visible = false;
        }
    }
}
