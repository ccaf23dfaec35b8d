/*
 * Draws one section of a pipe survey diagram into the active Word document through WordAutomation:
 * direction arrows, start and end circles with caption boxes, the pipe body, and one slanted
 * connector with text boxes per observation position. Layout values are in centimetres and are
 * converted to points for every drawing call. The x and y origins come from stored settings and
 * are written back to the store and copied to caldeRex before anything is drawn. Observations from
 * firstObsIndex to lastObsIndex are walked in order. Those that share a position with the ones
 * after them are drawn as one group, and the loop index skips past the group.
 */
using System;
using System.Globalization;

namespace Ralbevan
{
    using WordAutomation = Automation.WordAutomation;

    public partial class ReportProcess
    {
        /// <summary>
        /// Function to draw the system Image of the report 
        /// The function will draw the direction arrows, standard start and finish nodes and show the correct number of intermediate (pseudo) nodes
        /// </summary>
        /// <param name="reportData">Report data with start, finish, direction and length information</param>
        /// <param name="firstObsIndex">Index of the first observation in the report</param>
        /// <param name="lastObsIndex">Index of the Last observation in the report</param>
        /// <param name="lengthScale">Scaling to use for the image</param>
        /// <param name="positionCount">Number of positions that make up the length of the system</param>
        private void DrawReportSection(ReportData reportData, int firstObsIndex, int lastObsIndex, float lengthScale, int positionCount)
        {
            // systemLength, yPos and distanceToNextNode are all in centimetres. distanceToNextNode
            // starts as the x origin of the diagram and later becomes the x of the start and end
            // circles.
            float systemLength;
            float yPos = 4;
            float distanceToNextNode = 1;
            WordAutomation wordAutomation = new WordAutomation();

            // read the language dependent labels and the origin of the pipe
            string[] labels = new string[2];
            // The section name is a packed prefix plus the current language, so the label keys
            // below resolve to different text for each language. Each key is read together with a
            // packed fallback string.
            string languageSection = Support.EmbeddedStrings.ReadPackedString(137) + caldeRex.CurrentLanguage.ToString();
            labels[0] = configStore.ReadSetting(languageSection, Support.EmbeddedStrings.ReadPackedString(155249), Support.EmbeddedStrings.ReadPackedString(155294));
            labels[1] = configStore.ReadSetting(languageSection, Support.EmbeddedStrings.ReadPackedString(155327), Support.EmbeddedStrings.ReadPackedString(155358));

            // The x origin is read as text, parsed with the invariant culture and saved back in
            // that same form. Text that does not parse makes float.Parse throw, and nothing has
            // been drawn by then.
            string settingValue = configStore.ReadSetting(Support.EmbeddedStrings.ReadPackedString(17536), Support.EmbeddedStrings.ReadPackedString(127202), Support.EmbeddedStrings.ReadPackedString(6368));
            distanceToNextNode = float.Parse(settingValue, CultureInfo.InvariantCulture);
            configStore.SaveSetting(Support.EmbeddedStrings.ReadPackedString(17536), Support.EmbeddedStrings.ReadPackedString(127202), distanceToNextNode.ToString(CultureInfo.InvariantCulture));
            // The pipe origin is published on caldeRex so other drawing steps can align with this
            // diagram.
            caldeRex.PipeXOrigin = distanceToNextNode;

            // The y origin follows the same read, parse and save pattern, using a different key in
            // the same section.
            settingValue = configStore.ReadSetting(Support.EmbeddedStrings.ReadPackedString(17536), Support.EmbeddedStrings.ReadPackedString(127225), Support.EmbeddedStrings.ReadPackedString(410));
            yPos = float.Parse(settingValue, CultureInfo.InvariantCulture);
            configStore.SaveSetting(Support.EmbeddedStrings.ReadPackedString(17536), Support.EmbeddedStrings.ReadPackedString(127225), yPos.ToString(CultureInfo.InvariantCulture));
            caldeRex.PipeYOrigin = yPos;

            // draw the direction arrows
            wordAutomation.DrawArrow(wordApp, labels[0], wordApp.CentimetersToPoints(distanceToNextNode), wordApp.CentimetersToPoints(yPos), wordApp.CentimetersToPoints(0.5F), wordApp.CentimetersToPoints(4F), true);

            // An empty direction draws no second arrow. A direction starting with 'd' draws it
            // with the flag true, like the first arrow, and any other direction draws it with
            // false. The second arrow sits 6 cm below the first.
            string direction = reportData.RDK_Direction.ToLower();
            if (direction != String.Empty)
            {
                if (direction[0] == 'd')
                {
                    wordAutomation.DrawArrow(wordApp, labels[1], wordApp.CentimetersToPoints(distanceToNextNode), wordApp.CentimetersToPoints(yPos + 6F), wordApp.CentimetersToPoints(0.5F), wordApp.CentimetersToPoints(4F), true);
                }
                else
                {
                    wordAutomation.DrawArrow(wordApp, labels[1], wordApp.CentimetersToPoints(distanceToNextNode), wordApp.CentimetersToPoints(yPos + 6F), wordApp.CentimetersToPoints(0.5F), wordApp.CentimetersToPoints(4F), false);
                }
            }

            // The circles sit 1 cm to the right of the arrows. With an origin of 1, the circles go
            // at x = 2.
            distanceToNextNode++; // move START node one step to the right
            // Example: positionCount 10 and lengthScale 0.8 give systemLength 8 cm. The end circle
            // is then drawn at yPos + 8.5.
            systemLength = ((float)positionCount) * lengthScale; // calculate total (scaled) width of system
            // The factor is stored in the fontSize field. The observation loop multiplies position
            // differences by it to place each observation mark along the drawn length.
            fontSize = ComputeScaleFactor(systemLength + 0.5F);

            labels[0] = configStore.ReadSetting(languageSection, Support.EmbeddedStrings.ReadPackedString(155398), Support.EmbeddedStrings.ReadPackedString(155439));
            labels[1] = configStore.ReadSetting(languageSection, Support.EmbeddedStrings.ReadPackedString(155470), Support.EmbeddedStrings.ReadPackedString(155505));

            // This 1 cm start circle sits at (x, yPos). Its caption box starts 2.1 cm to its right
            // and spans the page width less that offset and a 1 cm right margin.
            wordAutomation.DrawCircle(wordApp, wordApp.CentimetersToPoints(distanceToNextNode ), wordApp.CentimetersToPoints(yPos), wordApp.CentimetersToPoints((float)(1))); // draw START circe

            // now draw START and END text boxes with distance, grade and pipe information

            wordAutomation.DrawTextBox(wordApp, labels[0] + ": " + reportData.RDK_Start + "\n\n\n" + labels[1] + ": " + reportData.RDK_WaterLevel + "\n\n\n",
                wordApp.CentimetersToPoints((float)distanceToNextNode + 1F + 1.1F), wordApp.CentimetersToPoints(yPos), wordApp.CentimetersToPoints(0.5F),
                (float)((Word._Document)(wordApp.ActiveDocument)).PageSetup.PageWidth - wordApp.CentimetersToPoints((float)distanceToNextNode + 1F + 1.1F) - wordApp.CentimetersToPoints((float)(1)),
                WordAutomation.MsoTextOrientation.msoTextOrientationHorizontal);

            // The end circle is offset by systemLength + 0.5, which matches the length of the two
            // long pipe lines drawn below.
            wordAutomation.DrawCircle(wordApp, wordApp.CentimetersToPoints(distanceToNextNode), wordApp.CentimetersToPoints(yPos + systemLength + 0.5F), wordApp.CentimetersToPoints((float)(1))); // draw end circle

            string s1;
            // When the unit string equals "m", the survey length goes through FormatFeetInches.
            // Any other unit shows RDK_SurveyLength as it is.
            if (observationType.UnitString == "m")
            {
                s1 = FormatFeetInches(reportData.RDK_SurveyLength);
            }
            else
            {
                s1 = reportData.RDK_SurveyLength;
            }
            labels[0] = configStore.ReadSetting(languageSection, Support.EmbeddedStrings.ReadPackedString(155533), Support.EmbeddedStrings.ReadPackedString(155570));
            // The finish caption uses the same x and width as the start caption. It sits 0.5 cm
            // lower than the end circle's y.
            wordAutomation.DrawTextBox(wordApp, s1 + " " + labels[0] + ": " + reportData.RDK_Finish + "\n\n\n", wordApp.CentimetersToPoints((float)distanceToNextNode + 1F + 1.1F), wordApp.CentimetersToPoints(yPos + systemLength + 1F), wordApp.CentimetersToPoints(0.5F), (float)((Word._Document)(wordApp.ActiveDocument)).PageSetup.PageWidth - wordApp.CentimetersToPoints((float)distanceToNextNode + 1F + 1.1F) - wordApp.CentimetersToPoints((float)(1)), WordAutomation.MsoTextOrientation.msoTextOrientationHorizontal);

            // draw lines to symbolize the pipe system. There is one horisontal line in the middle
            // and two side lines
            // first draw final horisontal end line
            
            wordAutomation.DrawLine(wordApp, wordApp.CentimetersToPoints((float)distanceToNextNode + 1F ), wordApp.CentimetersToPoints((float)(yPos + 0.5F) ), wordApp.CentimetersToPoints((float)(systemLength + 0.5F) ), true);
            // now draw front horisontal end line
            wordAutomation.DrawLine(wordApp, wordApp.CentimetersToPoints((float)(distanceToNextNode)), wordApp.CentimetersToPoints((float)(yPos + 0.5F)), wordApp.CentimetersToPoints((float)(systemLength + 0.5F)), true);

            // final draw lines between front and back lines at the front end
            wordAutomation.DrawLine(wordApp, wordApp.CentimetersToPoints((float)distanceToNextNode + 1F + 0.1F), wordApp.CentimetersToPoints(yPos + 0.5F), wordApp.CentimetersToPoints((float)+0.9F), false);

            // yPosFinal is where the pipe body starts. Observation marks are measured from here,
            // relative to the first observation's position.
            float yPosFinal = yPos + 0.5F;
            // loop through observations to build text boxes and pipe pieces

            // calculate xpos, xpos1 of the dotted slant lines that connect intermediate nodes
            float xPosObsText = (float)distanceToNextNode + 1F ;

            // Text rows start below the start circle. With yPos 4 and lengthScale 2, the first row
            // is at 4 + 1 + 0.5 = 5.5. Each row then advances by its own height, independent of
            // the true positions.
            float yPosObsText = yPos + 1 + lengthScale / 4;   
            
            // The loop body can move i forward past a whole group, so each pass handles one
            // position rather than one observation.
            for (int i = firstObsIndex; i <= lastObsIndex; i++)
            {
                // Observations with an empty position are skipped entirely. They get no mark, no
                // text and no progress call.
                if (observations[i].RDK_ObsPosition != String.Empty)
                {
                   
                    // Example: the first position is 0, this one is 12.5 and fontSize is 0.4. The
                    // mark then lands 5 cm below yPosFinal.
                    float obsEndy = yPosFinal +
                                    (ParseMeasure(observations[i].RDK_ObsPosition) - ParseMeasure(observations[firstObsIndex].RDK_ObsPosition)) * fontSize;

                    // A 0.1 cm tick marks the scaled position just left of xPosObsText. The slant
                    // then joins that tick to the evenly spaced text row at x + 0.9.
                    wordAutomation.DrawLine(wordApp, wordApp.CentimetersToPoints((float)xPosObsText - (float)(0.1)), wordApp.CentimetersToPoints((float)obsEndy),
                        wordApp.CentimetersToPoints((float)(0.1)), false);

                    // draw stretched slant main pipe representation
                    wordAutomation.DrawSlant(wordApp, wordApp.CentimetersToPoints(xPosObsText), wordApp.CentimetersToPoints((float)obsEndy), 
                        wordApp.CentimetersToPoints((float)xPosObsText + (float)(0.9)), wordApp.CentimetersToPoints(yPosObsText + 0.2F));

                    // draw short horisontal line to connect the slant line with the intermediater observation text
                    wordAutomation.DrawLine(wordApp, wordApp.CentimetersToPoints((float)xPosObsText + (float)(0.9)),
                        wordApp.CentimetersToPoints(yPosObsText + 0.2F), wordApp.CentimetersToPoints((float)(0.1)), false);

                    ReportObservation obs = observations[i];
                    // The grade is mapped through GetSewerValue and passed with the position box.
                    // Each code box below passes the grade of its own observation instead.
                    int showWaterLevelIndicator = GetSewerValue(obs.RDK_ObsGrade);

                    // draw text box with the position of the next observation
                    if (observationType.UnitString == "m")
                    {
                        string s = FormatFeetInches(observations[i].RDK_ObsPosition);

                        wordAutomation.DrawTextBox(wordApp, s,
                            wordApp.CentimetersToPoints((float)xPosObsText + (float)(1.1)),
                            wordApp.CentimetersToPoints(yPosObsText - 0.1F), wordApp.CentimetersToPoints(0.5F),
                            (float)wordApp.CentimetersToPoints((float)(1.5)),
                            WordAutomation.MsoTextOrientation.msoTextOrientationHorizontal, showWaterLevelIndicator);
                    }
                    else
                    {
                        wordAutomation.DrawTextBox(wordApp, observations[i].RDK_ObsPosition,
                            wordApp.CentimetersToPoints((float)xPosObsText + (float)(1.1)),
                            wordApp.CentimetersToPoints(yPosObsText - (float)0.1), wordApp.CentimetersToPoints((float)(0.5)),
                            wordApp.CentimetersToPoints((float)(1.5)),
                            WordAutomation.MsoTextOrientation.msoTextOrientationHorizontal, showWaterLevelIndicator);
                    }
                    // The layout from left to right is: slant, 0.1 cm stub, position box (x + 1.1,
                    // 1.5 wide), 0.5 cm line at x + 2.5, then the code boxes from x + 3.1.
                    wordAutomation.DrawLine(wordApp, wordApp.CentimetersToPoints((float)xPosObsText +
                                           (float)(2.5)), wordApp.CentimetersToPoints((float)yPosObsText + 0.2F),
                        wordApp.CentimetersToPoints(0.5F), false);

                    // get all codes on current observation

                    int remainingObs;
                    // The last observation in range has nothing after it, so CountSamePosition is
                    // called only before it. Its result is used as the number of following
                    // observations drawn and skipped with i.
                    if (i < lastObsIndex)
                    {
                        remainingObs = CountSamePosition(i, lastObsIndex);
                    } else {
                        remainingObs = 0;
                    }

                    String[] strCodeList;
                    String strCode;
                    float textSpacer = (float)0.5;
                    int k;
                    // k runs from 0 to remainingObs inclusive, so i itself is row 0. Each further
                    // code row is 0.5 cm lower.
                    for (k = 0; k <= remainingObs ; k++)
                    {
                        int nextIndex = i + k;
                        // This guard keeps nextIndex within the range passed in, even if the count
                        // would reach past lastObsIndex.
                        if (nextIndex > lastObsIndex)
                        {
                            break;
                        }

                        // Codes are read from observations2 at the same index that observations
                        // uses for positions and grades.
                        ReportObservation o = observations2[nextIndex];
                        if (o.RDK_ObsCode == String.Empty)
                        {
                            string strTemp = "";
                            // Splitting an empty string yields a one-element array holding "".
                            // That keeps strCodeList[0] valid below.
                            strCodeList = strTemp.Split(',');
                        } else {
                            strCodeList = parameterSplitter.SplitParameters(basePath + "_" + "P210", observations2[nextIndex].RDK_ObsCode, observations2[nextIndex].Index);
                        }

                        // A non-null text means the first code part has a user description. If the
                        // split produced parameters, they are inserted into that text. A null text
                        // shows only the raw code.
                        if (GetUserReportCodeText(strCodeList[0]) != null)
                        {

                            if ( strCodeList.Length > 1)
                            {
                                strCode = InsertCodeParameters(GetUserReportCodeText(strCodeList[0]), strCodeList);
                                wordAutomation.DrawTextBox(wordApp,strCodeList[0] + " - " + strCode,
                                wordApp.CentimetersToPoints((float)xPosObsText + (float)(3.1)),
                                wordApp.CentimetersToPoints(yPosObsText -  (float)0.1 + k * textSpacer), (float)wordApp.CentimetersToPoints((float)(0.5)),
                                (float)((Word._Document)(wordApp.ActiveDocument)).PageSetup.PageWidth - wordApp.CentimetersToPoints((float)xPosObsText + (float)(3.1)) - wordApp.CentimetersToPoints((float)(1)),
                            WordAutomation.MsoTextOrientation.msoTextOrientationHorizontal, GetSewerValue(observations[nextIndex].RDK_ObsGrade));
                           } else {
                                // With no parameters, the full raw code is looked up and shown
                                // instead of the first split part.
                                wordAutomation.DrawTextBox(wordApp, observations[nextIndex].RDK_ObsCode + " - " + GetUserReportCodeText(observations[nextIndex].RDK_ObsCode),
                                wordApp.CentimetersToPoints((float)xPosObsText + (float)(3.1)),
                                wordApp.CentimetersToPoints(yPosObsText -  (float)0.1 + k * textSpacer), (float)wordApp.CentimetersToPoints((float)(0.5)),
                                (float)((Word._Document)(wordApp.ActiveDocument)).PageSetup.PageWidth - wordApp.CentimetersToPoints((float)xPosObsText + (float)(3.1)) - wordApp.CentimetersToPoints((float)(1)),
                            WordAutomation.MsoTextOrientation.msoTextOrientationHorizontal, GetSewerValue(observations[nextIndex].RDK_ObsGrade));
                            }
                        }
                        else
                        {
                            // This is the fallback when no description exists: the code text
                            // alone, at the same x, row and width as the described form.
                            wordAutomation.DrawTextBox(wordApp, observations[nextIndex].RDK_ObsCode,
                                wordApp.CentimetersToPoints((float)xPosObsText + (float)(3.1)),
                                wordApp.CentimetersToPoints(yPosObsText - (float)0.1 + k * textSpacer), (float)wordApp.CentimetersToPoints((float)(0.5)),
                                (float)((Word._Document)(wordApp.ActiveDocument)).PageSetup.PageWidth - wordApp.CentimetersToPoints((float)xPosObsText + (float)(3.1)) - wordApp.CentimetersToPoints((float)(1)),
                                WordAutomation.MsoTextOrientation.msoTextOrientationHorizontal, GetSewerValue(observations[nextIndex].RDK_ObsGrade));

                        }
                    }

                    // increment position for next text box
                    yPosObsText += (lengthScale + (remainingObs * textSpacer));

                    // jump ahead to next observation
                    i+= remainingObs;
                    // Skipping a group can move i past the range. Clamping it to lastObsIndex lets
                    // the for loop's increment end the loop normally.
                    if (i > lastObsIndex)
                    {
                        i = lastObsIndex;
                    }

                    // Progress is raised once per drawn position group, not once per observation.
                    RaiseProgress();
                }
            }
            // This short line closes the far end of the pipe body. It mirrors the front closing
            // line, shifted down by systemLength + 0.5.
            wordAutomation.DrawLine(wordApp, wordApp.CentimetersToPoints((float)distanceToNextNode + 1F + 0.1F), wordApp.CentimetersToPoints((float)yPos + 0.5F + (float)(systemLength + 0.5)), wordApp.CentimetersToPoints((float)+0.9F), false);
        } // end of DrawReportSection
    }
}
