/*
 * Draws one section of a pipe-survey diagram into the active Word document through
 * Automation.WordAutomation shapes: direction arrows, a pipe outline whose start and end marks
 * depend on the DrawStyle, and one tick, slanted leader, position label and code labels for each
 * observation in the index range. Geometry is worked out in centimetres and turned into points
 * with wordApp.CentimetersToPoints just before each shape call. The method reads and writes the
 * class fields observations, observations2 and fontSize. The pipe origin is read from configStore
 * and copied into caldeRex. It returns the index of the last observation it drew.
 */
using System;
using System.Windows.Forms;
using Support;
using Word;
using Microsoft.Office.Core;

namespace Ralbevan
{
    public partial class ReportProcess
    {

        //========================================================================

        int DrawReportSection(ReportData rep, int iterStart, int iterFinish, float startCM, int imageCounter, DrawStyle drawstyle, int SubtitlePageCounter, int NumDrawingsPerPage)
        {
            float xorigin, yorigin;
            string[] drawingMsgs=new string[2];
            string msgref;
            string vXorigin,vYorigin;
            // Stays iterStart if no observation gets drawn, for example when all positions are
            // empty or the first position is already past the section's range.
            int maxIter = iterStart;
            Automation.WordAutomation.MsoTextOrientation horizontal = Automation.WordAutomation.MsoTextOrientation.msoTextOrientationHorizontal;
            // All user-visible captions are read from a settings section whose name ends with the
            // current language, so each language has its own captions, with packed defaults.
            msgref=EmbeddedStrings.ReadPackedString(137)+caldeRex.CurrentLanguage.ToString();
            drawingMsgs[0]=configStore.ReadSetting(msgref,EmbeddedStrings.ReadPackedString(155249),EmbeddedStrings.ReadPackedString(155294));
            drawingMsgs[1]=configStore.ReadSetting(msgref,EmbeddedStrings.ReadPackedString(155327),EmbeddedStrings.ReadPackedString(155358));
            // The origin is parsed with the invariant culture, and float.Parse throws
            // FormatException on text that is not a number. Writing the parsed value straight back
            // keeps the stored setting in invariant form for the next read.
            vXorigin=configStore.ReadSetting(EmbeddedStrings.ReadPackedString(17536),EmbeddedStrings.ReadPackedString(127202),EmbeddedStrings.ReadPackedString(6368));
            xorigin=float.Parse(vXorigin,System.Globalization.CultureInfo.InvariantCulture);
            configStore.SaveSetting(EmbeddedStrings.ReadPackedString(17536),EmbeddedStrings.ReadPackedString(127202),xorigin.ToString(System.Globalization.CultureInfo.InvariantCulture));
            // The unshifted origin goes to caldeRex before xorigin is bumped by 1 cm further down.
            caldeRex.PipeXOrigin=xorigin;
            vYorigin=configStore.ReadSetting(EmbeddedStrings.ReadPackedString(17536),EmbeddedStrings.ReadPackedString(127225),EmbeddedStrings.ReadPackedString(410));
            yorigin=float.Parse(vYorigin,System.Globalization.CultureInfo.InvariantCulture);
            configStore.SaveSetting(EmbeddedStrings.ReadPackedString(17536),EmbeddedStrings.ReadPackedString(127225),yorigin.ToString(System.Globalization.CultureInfo.InvariantCulture));
            caldeRex.PipeYOrigin=yorigin;
            new Automation.WordAutomation().DrawArrow(wordApp,drawingMsgs[0],wordApp.CentimetersToPoints(xorigin),wordApp.CentimetersToPoints(yorigin),wordApp.CentimetersToPoints(0.5f),wordApp.CentimetersToPoints(4.0f),true);
            string direct = rep.RDK_Direction.ToLower();
            // An empty direction draws no second arrow. Otherwise it is drawn 6 cm below the
            // first, and the last argument is true only when the direction starts with 'd' in any
            // letter case.
            if (direct != string.Empty)
            {
                if (direct[0] == 'd')
                    new Automation.WordAutomation().DrawArrow(wordApp, drawingMsgs[1], wordApp.CentimetersToPoints(xorigin), wordApp.CentimetersToPoints(yorigin + 6.0f), wordApp.CentimetersToPoints(0.5f), wordApp.CentimetersToPoints(4.0f), true);
                else
                    new Automation.WordAutomation().DrawArrow(wordApp, drawingMsgs[1], wordApp.CentimetersToPoints(xorigin), wordApp.CentimetersToPoints(yorigin + 6.0f), wordApp.CentimetersToPoints(0.5f), wordApp.CentimetersToPoints(4.0f), false);
            }
            
            // Pipe length on the page, for example 10 images at 1.2 cm gives heightCM = 12.
            float heightCM = imageCounter * startCM;
            // From here every shape sits 1 cm right of the arrows. The two pipe walls are at
            // xorigin and xorigin + 1, and labels start at xorigin + 2.1.
            xorigin++;
            switch (drawstyle)
            {
                 
                case DrawStyle.One:
                    // Only this style sets fontSize, the scale factor used below to map positions
                    // to centimetres. Styles Two and Three reuse the value left in the field by an
                    // earlier call.
                    fontSize = ComputeScaledLength(heightCM + (float) 0.5);
                    drawingMsgs[0] = configStore.ReadSetting(msgref, EmbeddedStrings.ReadPackedString(155398), EmbeddedStrings.ReadPackedString(155439));
                    drawingMsgs[1] = configStore.ReadSetting(msgref, EmbeddedStrings.ReadPackedString(155470), EmbeddedStrings.ReadPackedString(155505));
                    new Automation.WordAutomation().DrawCircle(wordApp, wordApp.CentimetersToPoints(xorigin), wordApp.CentimetersToPoints(yorigin), wordApp.CentimetersToPoints(1));
                    new Automation.WordAutomation().DrawTextBox(wordApp, drawingMsgs[0] + EmbeddedStrings.ReadPackedString(155528) + rep.RDK_Start + EmbeddedStrings.ReadPackedString(121318) + drawingMsgs[1] + EmbeddedStrings.ReadPackedString(155) + rep.RDK_WaterLevel + EmbeddedStrings.ReadPackedString(149203), wordApp.CentimetersToPoints(xorigin + 1 + (float)1.1), wordApp.CentimetersToPoints(yorigin), wordApp.CentimetersToPoints(0.5F), ((_Document)wordApp.ActiveDocument).PageSetup.PageWidth - wordApp.CentimetersToPoints(xorigin + 1 + (float)1.1) - wordApp.CentimetersToPoints(1), horizontal);
                    new Automation.WordAutomation().DrawContinuation(wordApp, wordApp.CentimetersToPoints(xorigin), wordApp.CentimetersToPoints(yorigin + heightCM + (float)0.5), wordApp.CentimetersToPoints(1));
                    new Automation.WordAutomation().DrawTextBox(wordApp, configStore.ReadSetting(msgref, EmbeddedStrings.ReadPackedString(155689), EmbeddedStrings.ReadPackedString(155604)), wordApp.CentimetersToPoints(xorigin + 1 + (float)1.1), wordApp.CentimetersToPoints(yorigin + heightCM + 1), wordApp.CentimetersToPoints((float)0.8), wordApp.CentimetersToPoints(5), horizontal);
                    break;
                // Style Three draws a continuation mark at both the top and the bottom.
                case DrawStyle.Three:
                    drawingMsgs[0] = configStore.ReadSetting(msgref, EmbeddedStrings.ReadPackedString(155623), EmbeddedStrings.ReadPackedString(155662));
                    drawingMsgs[1] = configStore.ReadSetting(msgref, EmbeddedStrings.ReadPackedString(155689), EmbeddedStrings.ReadPackedString(155604));
                    new Automation.WordAutomation().DrawContinuation(wordApp, wordApp.CentimetersToPoints(xorigin), wordApp.CentimetersToPoints(yorigin), wordApp.CentimetersToPoints(1));
                    new Automation.WordAutomation().DrawTextBox(wordApp, drawingMsgs[0], wordApp.CentimetersToPoints(xorigin + 1 + (float)1.1), wordApp.CentimetersToPoints(yorigin), wordApp.CentimetersToPoints((float)0.5), wordApp.CentimetersToPoints(5), horizontal);
                    new Automation.WordAutomation().DrawContinuation(wordApp, wordApp.CentimetersToPoints(xorigin), wordApp.CentimetersToPoints((float)(yorigin + heightCM + 0.5)), wordApp.CentimetersToPoints(1));
                    new Automation.WordAutomation().DrawTextBox(wordApp, drawingMsgs[1], wordApp.CentimetersToPoints(xorigin + 1 + (float)1.1), wordApp.CentimetersToPoints(yorigin + heightCM + (float)1.0), wordApp.CentimetersToPoints((float)0.8), wordApp.CentimetersToPoints(5), horizontal);
                    break;
                // Style Two draws a continuation mark at the top and a circle at the bottom,
                // labelled with the survey length and the finish value.
                case DrawStyle.Two:
                    new Automation.WordAutomation().DrawContinuation(wordApp, wordApp.CentimetersToPoints(xorigin), wordApp.CentimetersToPoints(yorigin), wordApp.CentimetersToPoints(1));
                    new Automation.WordAutomation().DrawTextBox(wordApp, configStore.ReadSetting(msgref, EmbeddedStrings.ReadPackedString(155623), EmbeddedStrings.ReadPackedString(155662)), wordApp.CentimetersToPoints(xorigin + 1 + (float)1.1), wordApp.CentimetersToPoints(yorigin), wordApp.CentimetersToPoints((float)0.5), wordApp.CentimetersToPoints(5), horizontal);
                    new Automation.WordAutomation().DrawCircle(wordApp, wordApp.CentimetersToPoints(xorigin), wordApp.CentimetersToPoints((float)(yorigin + heightCM + 0.5)), wordApp.CentimetersToPoints(1));
                    string end;
                    // When the unit string equals this packed constant, the length goes through
                    // FormatFeetInches. Otherwise the raw text is used.
                    if (observationType.UnitString == EmbeddedStrings.ReadPackedString(5341))
                        end = FormatFeetInches(rep.RDK_SurveyLength);
                    else
                        end = rep.RDK_SurveyLength;
                    drawingMsgs[0] = configStore.ReadSetting(msgref, EmbeddedStrings.ReadPackedString(155533), EmbeddedStrings.ReadPackedString(155570));
                    new Automation.WordAutomation().DrawTextBox(wordApp, end + EmbeddedStrings.ReadPackedString(155597) + drawingMsgs[0] + EmbeddedStrings.ReadPackedString(155528) + rep.RDK_Finish + EmbeddedStrings.ReadPackedString(149203), wordApp.CentimetersToPoints(xorigin + 1 + (float)1.1), wordApp.CentimetersToPoints(yorigin + heightCM + 1), wordApp.CentimetersToPoints((float)0.5), ((_Document)wordApp.ActiveDocument).PageSetup.PageWidth - wordApp.CentimetersToPoints(xorigin + 1 + (float)1.1) - wordApp.CentimetersToPoints(1), horizontal);


                    break;
            }
            // Two lines of length heightCM + 0.5, starting 0.5 cm below the origin at xorigin + 1
            // and xorigin, plus a 0.9 cm line between the walls at the top.
            new Automation.WordAutomation().DrawLine(wordApp, wordApp.CentimetersToPoints(xorigin + 1), wordApp.CentimetersToPoints(yorigin + 0.5F), wordApp.CentimetersToPoints(heightCM + 0.5F), true);
            new Automation.WordAutomation().DrawLine(wordApp, wordApp.CentimetersToPoints(xorigin), wordApp.CentimetersToPoints(yorigin + 0.5F), wordApp.CentimetersToPoints(heightCM + 0.5F), true);
            new Automation.WordAutomation().DrawLine(wordApp, wordApp.CentimetersToPoints(xorigin + 1 + (float)0.1), wordApp.CentimetersToPoints(yorigin + 0.5F), wordApp.CentimetersToPoints((float)0.9), false);
            // StartYcm is where the pipe begins and is used to place ticks. textYcm is a separate
            // running cursor for labels, so labels never overlap even when ticks crowd together.
            float StartYcm = yorigin + 0.5F;
            float textYcm = yorigin + 1 + startCM / 4;
            float yvalue;
            float obsstart;
            // Observations with an empty position are skipped and do not update maxIter.
            for (int iObs = iterStart; iObs <= iterFinish; iObs++)            
                if (observations[iObs].RDK_ObsPosition!=string.Empty)
                {

                    // Tick height is the distance from the section's first observation, scaled by
                    // fontSize. For example, with StartYcm 2.5, positions 0 and 3.2 and fontSize
                    // 0.5, the tick lands at 2.5 + 3.2 × 0.5 = 4.1 cm.
                    yvalue = (float)
                        StartYcm + ((float)(ParseMeasure(observations[iObs].RDK_ObsPosition)
                        - ParseMeasure(observations[iterStart].RDK_ObsPosition))) * fontSize;

                    // In the first section the loop stops once a tick would fall more than 1.5 cm
                    // past the pipe length.
                    if (iterStart == 0)
                        if (yvalue > StartYcm + heightCM + 1 + 0.5F)
                            break;
                    // In later sections the tick height computed above is replaced by one that is
                    // relative to this section's slice of the survey.
                    if (iterStart != 0)
                    {
                        float xCM = 0;
                        bool TemOK = TryGetLastNumeric(ref xCM);

                        // The larger of the survey length and TryGetLastNumeric's value is cut
                        // into SubtitlePageCounter slices. For example, End 100 with counter 4 and
                        // NumDrawingsPerPage 1 gives Range 25 and OverlapCM 25.
                        float End = ParseMeasure(rep.RDK_SurveyLength);


                        float Range, OverlapCM;
                        if (End > xCM)
                        {
                            Range = End / SubtitlePageCounter;
                            OverlapCM = End * NumDrawingsPerPage / SubtitlePageCounter;
                        }
                        else
                        {
                            Range = xCM / SubtitlePageCounter;
                            OverlapCM = xCM * NumDrawingsPerPage / SubtitlePageCounter;
                        }
                        float atyvalue = ParseMeasure(observations[iObs].RDK_ObsPosition);

                        // Continuing that example, positions up to 25 are pinned to the top of the
                        // pipe, and 25 < p ≤ 50 is drawn at StartYcm + (p − 25) × fontSize.
                        if (atyvalue <= OverlapCM)
                        {
                            yvalue = StartYcm;

                        }
                        else
                        {
                            // Positions beyond OverlapCM + Range, for example above 50, belong to
                            // a later section and end the loop.
                            if (atyvalue > OverlapCM + Range)
                                break;
                            else
                                yvalue = StartYcm +
                                    (atyvalue - OverlapCM)
                                   * fontSize;
                        }

                    }

                    // Only observations that actually get drawn reach this line, so the returned
                    // index marks where drawing stopped.
                    maxIter = iObs;

                    // Short tick at the pipe, then a slanted leader from the pipe wall to the
                    // label cursor, then a 0.1 cm stub before the position text.
                    new Automation.WordAutomation().DrawLine(wordApp, wordApp.CentimetersToPoints(xorigin + (float)0.9), wordApp.CentimetersToPoints(yvalue), wordApp.CentimetersToPoints((float)0.1), false);
                    new Automation.WordAutomation().DrawSlant(wordApp, wordApp.CentimetersToPoints(xorigin + 1), wordApp.CentimetersToPoints(yvalue), wordApp.CentimetersToPoints(xorigin + 1.9F), wordApp.CentimetersToPoints(textYcm + 0.2F));
                    new Automation.WordAutomation().DrawLine(wordApp, wordApp.CentimetersToPoints(xorigin + 1.9F), wordApp.CentimetersToPoints(textYcm + 0.2F), wordApp.CentimetersToPoints((float)0.1), false);
                    int ObsType = GetSewerValue(observations[iObs].RDK_ObsGrade);
                    // Same unit test as the survey length. The position label is coloured or
                    // styled by the grade value from GetSewerValue.
                    if (observationType.UnitString == EmbeddedStrings.ReadPackedString(5341))
                    {
                        string metreView = FormatFeetInches(observations[iObs].RDK_ObsPosition);
                        new Automation.WordAutomation().DrawTextBox(wordApp, metreView, wordApp.CentimetersToPoints(xorigin + 1 + (float)1.1), wordApp.CentimetersToPoints(textYcm - (float)0.1), wordApp.CentimetersToPoints((float)0.5), wordApp.CentimetersToPoints(1.5F), horizontal, GetSewerValue(observations[iObs].RDK_ObsGrade));

                    }
                    else new Automation.WordAutomation().DrawTextBox(wordApp, observations[iObs].RDK_ObsPosition, wordApp.CentimetersToPoints(xorigin + 1 + (float)1.1), wordApp.CentimetersToPoints(textYcm - (float)0.1), wordApp.CentimetersToPoints((float)0.5), wordApp.CentimetersToPoints(1.5F), horizontal, GetSewerValue(observations[iObs].RDK_ObsGrade));
                    new Automation.WordAutomation().DrawLine(wordApp, wordApp.CentimetersToPoints(xorigin + 1 + 2.5F), wordApp.CentimetersToPoints(textYcm + 0.2F), wordApp.CentimetersToPoints((float)0.5), false);
                    int NumGS;
                    // The last index in the range has no followers. Otherwise the NumGS
                    // observations after iObs are drawn as a group under this one tick.
                    if (iObs < iterFinish)
                    {
                        NumGS = CountSamePosition(iObs, iterFinish);
                    }
                    else
                        NumGS = 0;

                    obsstart = (float)0.5;
                    // Draws NumGS + 1 code labels, stacked 0.5 cm apart. The guard stops the group
                    // at iterFinish.
                    for (int iGS = 0; iGS <= NumGS; iGS++)
                    {
                        if (iObs + iGS > iterFinish)
                            break;
                        // Code text comes from observations2, while grade and fallback code come
                        // from observations at the same index. An empty code is replaced by a
                        // packed comma-separated default.
                        if (observations2[iObs + iGS].RDK_ObsCode == string.Empty)
                        {
                            vXorigin = EmbeddedStrings.ReadPackedString(416);
                            drawingMsgs = vXorigin.Split(',');
                        }
                        else
                        drawingMsgs = parameterSplitter.SplitParameters(basePath + EmbeddedStrings.ReadPackedString(12655),observations2[iObs+iGS].RDK_ObsCode,observations2[iObs+iGS].Index);

                        // If GetUserReportCodeText knows the code, its text is shown after the
                        // code, with parameters filled in when the split produced more than one
                        // part. Otherwise the bare code is shown.
                        if (GetUserReportCodeText(drawingMsgs[0]) != null)
                        {
                            if (drawingMsgs.Length > 1)
                            {
                                string text = InsertCodeParameters(GetUserReportCodeText(drawingMsgs[0]), drawingMsgs);

                                new Automation.WordAutomation().DrawTextBox(wordApp, drawingMsgs[0] + EmbeddedStrings.ReadPackedString(32632) + text, wordApp.CentimetersToPoints(xorigin + 1 + 2 + (float)1.1), wordApp.CentimetersToPoints(textYcm - (float)0.1 + iGS * obsstart), wordApp.CentimetersToPoints((float)0.5), ((_Document)wordApp.ActiveDocument).PageSetup.PageWidth - wordApp.CentimetersToPoints(xorigin + 1 + 2 + (float)1.1) - wordApp.CentimetersToPoints(1), horizontal, GetSewerValue(observations[iObs + iGS].RDK_ObsGrade));
                            }
                            else
                                new Automation.WordAutomation().DrawTextBox(wordApp, observations[iObs + iGS].RDK_ObsCode + EmbeddedStrings.ReadPackedString(32632) + GetUserReportCodeText(observations[iObs + iGS].RDK_ObsCode), wordApp.CentimetersToPoints(xorigin + 1 + 2 + (float)1.1), wordApp.CentimetersToPoints(textYcm - (float)0.1 + iGS * obsstart), wordApp.CentimetersToPoints((float)0.5), ((_Document)wordApp.ActiveDocument).PageSetup.PageWidth - wordApp.CentimetersToPoints(xorigin + 1 + 2 + (float)1.1) - wordApp.CentimetersToPoints(1), horizontal, GetSewerValue(observations[iObs + iGS].RDK_ObsGrade));

                        }
                        else
                            new Automation.WordAutomation().DrawTextBox(wordApp, observations[iObs + iGS].RDK_ObsCode, wordApp.CentimetersToPoints(xorigin + 1 + 2 + (float)1.1), wordApp.CentimetersToPoints(textYcm - (float)0.1 + iGS * obsstart), wordApp.CentimetersToPoints((float)0.5), ((_Document)wordApp.ActiveDocument).PageSetup.PageWidth - wordApp.CentimetersToPoints(xorigin + 1 + 2 + (float)1.1) - wordApp.CentimetersToPoints(1), horizontal, GetSewerValue(observations[iObs + iGS].RDK_ObsGrade));


                    }
                    // The label cursor moves down by one row plus 0.5 cm for each extra grouped
                    // label, so the next observation's leader slants to clear space.
                    textYcm = textYcm + startCM + NumGS * obsstart;
                    // Skips the observations already drawn in the group. The clamp lets the loop's
                    // own increment step past iterFinish and end the loop.
                    iObs += NumGS;
                    if (iObs > iterFinish)
                        iObs = iterFinish;
                    RaiseProgress();

                }

            // A 0.9 cm line closes the pipe 1 cm below its length, matching the line drawn at the
            // top.
            new Automation.WordAutomation().DrawLine(wordApp, wordApp.CentimetersToPoints(xorigin + 1 + (float)0.1), wordApp.CentimetersToPoints(yorigin + heightCM + 1), wordApp.CentimetersToPoints((float)0.9), false);

            return maxIter;
        }
    }
}
