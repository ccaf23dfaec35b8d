/*
 * Adds observation records to the report XML held in configDocument, and finds and interpolates
 * points in the profile list currentList. AddReportObservation clones an existing Site as a
 * template and fills it from the observation. NextVideoNumber and NextPhotoNumber turn a video
 * path or photo name into a numbered entry of the document, adding the entry if it is new. The new
 * Site is inserted only when no Site with the same key values exists; the document is then saved
 * to currentFilePath and LoadParameters is called. TryFindGraphRange maps a path to its id and to
 * the span of currentList entries with that id, and TryInterpolateHeight reads the height at a
 * distance in the units chosen by ViewMode. Failures are shown in a message box and logged with
 * caldeRex.AppendToExceptionFile.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Xml;
using System.Xml.XPath;
using System.Data.SqlClient;
using System.Globalization;
using CustomExtensions;

namespace Ralbevan
{
    public partial class SiteViewer : System.Windows.Forms.Form
    {
        /// <summary>
        /// Adds an observation built from obs and the rounded values of gp at position insertAt
        /// under parent, unless an equal Site already exists. An exception is shown and logged,
        /// and that observation is not added.
        /// </summary>
        private void AddReportObservation
                (XmlNode parent,
                 double distance, double elevation,
                 ReportProcess.ReportObservation obs,
                 int insertAt,
                 GraphParameter gp)
        {
            try
            {
                GraphParameter gpNew = new GraphParameter();


                // childPath and childPhoto are the document's video-path and photo-source lists.
                // They are handed to NextVideoNumber and NextPhotoNumber, which may append to
                // them. If a select finds nothing and the observation names a video or photo, that
                // call throws on the null node, and the catch reports it.
                XmlNode childPath = configDocument.SelectSingleNode(HUDUtils.ReportNames.Instance().qName_Path_Path);
                XmlNode childPhoto= configDocument.SelectSingleNode(HUDUtils.ReportNames.Instance().qName_PhotoSource_PhotoSource);



                int indexVideoPath = 0;
                int indexPhotoPath = 0;

                string observationVideo     = obs.RDK_ObsVideo;
                string observationVideoTime = obs.RDK_ObsVideoTime;
                string observationPhoto     = obs.RDK_ObsPhoto;   
                string observationGrade     = obs.RDK_ObsGrade;


                string node_Include= obs.RDK_Include;                

                // The first existing child is cloned as a template, so its element layout is kept.
                // The parent must already hold at least one child; otherwise this throws, the
                // catch below shows it, and nothing is added.
                XmlNode    nodeNewCopy = parent.FirstChild.CloneNode(true);

                // Each direct child of the clone is emptied so no value of the template Site
                // carries over. Setting InnerText also replaces any nested elements of that child
                // with plain text.
                foreach (XmlNode node in nodeNewCopy.ChildNodes)
                {
                    node.InnerText = string.Empty;
                }

                XmlNode pIndex_Include = nodeNewCopy.SelectSingleNode(HUDUtils.ReportNames.Instance().qName_Include_Select);
                pIndex_Include.InnerText = bool.TrueString;
                gpNew.bObservation = true;

                gpNew.iVideo = 0;
                XmlNode pIndex_Path = nodeNewCopy.SelectSingleNode(HUDUtils.ReportNames.Instance().qName_Path_Select);
                // Without a video the path field stays "0". Otherwise it becomes the id of the
                // matching or newly added path entry.
                pIndex_Path.InnerText = "0";

                if (observationVideo != string.Empty)
                {
                    indexVideoPath = NextVideoNumber(observationVideo, ref childPath);
                    pIndex_Path.InnerText = indexVideoPath.ToString(); ;
                    gpNew.iVideo = indexVideoPath;

                }

                XmlNode pIndex_VideoTime = nodeNewCopy.SelectSingleNode(HUDUtils.ReportNames.Instance().qName_VideoTime_Select);

                // With no video time the field keeps the empty text left by the clearing loop, and
                // the duplicate check below compares against that empty text.
                if (observationVideoTime != string.Empty) // Set video time
                {
                    pIndex_VideoTime =  nodeNewCopy.SelectSingleNode(HUDUtils.ReportNames.Instance().qName_VideoTime_Select);
                    pIndex_VideoTime.InnerText = observationVideoTime;
                    // The video time is parsed with the invariant culture, so "1.5" is accepted
                    // and "1,5" throws. The throw is shown by the catch below, and the
                    // observation is not added.
                    gpNew.dVideoTime = System.Convert.ToDouble(pIndex_VideoTime.InnerText, CultureInfo.InvariantCulture);
                }

                gpNew.iPhoto = 0;
                XmlNode pIndex_PhotoSource = nodeNewCopy.SelectSingleNode(HUDUtils.ReportNames.Instance().qName_PhotoSource_Select);
                // As with the video path, "0" stays when no photo is named. Otherwise the field
                // holds the id that NextPhotoNumber returns.
                pIndex_PhotoSource.InnerText = "0";

                if (observationPhoto != string.Empty)
                {
                    indexPhotoPath = NextPhotoNumber(observationPhoto, ref childPhoto);
                    pIndex_PhotoSource = nodeNewCopy.SelectSingleNode(HUDUtils.ReportNames.Instance().qName_PhotoSource_Select);
                    pIndex_PhotoSource.InnerText = indexPhotoPath.ToString();

                    gpNew.iPhoto = indexPhotoPath;
                }

                if (observationGrade != string.Empty)
                {
                    XmlNode pIndex_Grade = nodeNewCopy.SelectSingleNode("RDK_Grade");
                    pIndex_Grade.InnerText = observationGrade;
                    int tempGrade;
                    // The grade text is always written to the XML. gpNew.iGrade changes only when
                    // the text parses as an integer, so "3" gives 3 while "abc" leaves the field
                    // at its default.
                    bool parsed = int.TryParse(observationGrade, NumberStyles.Any, CultureInfo.InvariantCulture, out tempGrade);
                    if (parsed)
                    {
                        gpNew.iGrade = tempGrade;
                    } 
                    
                }

                XmlNode pIndex_Include2 = nodeNewCopy.SelectSingleNode(HUDUtils.ReportNames.Instance().qName_Include_Select);
                pIndex_Include2.InnerText = bool.TrueString;
                gpNew.bInclude = true;
                if (node_Include != string.Empty)
                {
                    // The test ignores case, so "no" and "No" both give False. Any other text,
                    // such as "yes", keeps True.
                    node_Include = node_Include.ToUpper();
                    if (node_Include == "NO")
                    {
                        pIndex_Include2.InnerText = bool.FalseString;
                        gpNew.bInclude = false;
                    }

                }

                //Metric Distance
                XmlNode pIndex_mDistance = nodeNewCopy.SelectSingleNode(HUDUtils.ReportNames.Instance().qName_mDistance_Select);

                // Values are rounded before they are written, e.g. 12.3456 becomes 12.35. Rounding
                // and the invariant culture keep the text fixed, with "." as the decimal point.
                // That matters because the duplicate check compares RDK_Cumulative_m as text.
                gp.metricDistance = Math.Round(gp.metricDistance, 2);
                pIndex_mDistance.InnerText = gp.metricDistance.ToString(CultureInfo.InvariantCulture);
                gpNew.metricDistance = gp.metricDistance;

                //Imperial Distance

                XmlNode pIndex_iDistance = nodeNewCopy.SelectSingleNode(HUDUtils.ReportNames.Instance().qName_iDistance_Select);
                gp.imperialDistance = Math.Round(gp.imperialDistance, 2);
                pIndex_iDistance.InnerText = gp.imperialDistance.ToString(CultureInfo.InvariantCulture);
                gpNew.imperialDistance = gp.imperialDistance;

                //Metric Elevation

                XmlNode pIndexE_mCHeight = nodeNewCopy.SelectSingleNode(HUDUtils.ReportNames.Instance().qName_mElevation_Select);
                // Heights and slopes keep six decimals rather than two, e.g. 1.23456789 becomes
                // 1.234568.
                gp.metricCumulativeHeight = Math.Round(gp.metricCumulativeHeight, 6);
                pIndexE_mCHeight.InnerText = gp.metricCumulativeHeight.ToString(CultureInfo.InvariantCulture);
                gpNew.metricCumulativeHeight = gp.metricCumulativeHeight;
                //Imperial Elevation

                XmlNode pIndexE_iCHeight = nodeNewCopy.SelectSingleNode(HUDUtils.ReportNames.Instance().qName_iElevation_Select);
                gp.imperialCumulativeHeight = Math.Round(gp.imperialCumulativeHeight, 6);
                pIndexE_iCHeight.InnerText = gp.imperialCumulativeHeight.ToString(CultureInfo.InvariantCulture);

                gpNew.imperialCumulativeHeight = gp.imperialCumulativeHeight;

                //slopePercent

                XmlNode pIndexE_slopePercent = nodeNewCopy.SelectSingleNode(HUDUtils.ReportNames.Instance().qName_slopePercent_Select);
                gp.slopePercent = Math.Round(gp.slopePercent, 6);
                pIndexE_slopePercent.InnerText = gp.slopePercent.ToString(CultureInfo.InvariantCulture);
                gpNew.slopePercent = gp.slopePercent;

                //slopeDegrees
                XmlNode pIndexE_slopeDegrees = nodeNewCopy.SelectSingleNode(HUDUtils.ReportNames.Instance().qName_slopeDegrees_Select);
                gp.slopeDegrees = Math.Round(gp.slopeDegrees, 6);
                pIndexE_slopeDegrees.InnerText = gp.slopeDegrees.ToString(CultureInfo.InvariantCulture);
                gpNew.slopeDegrees = gp.slopeDegrees;


                XPathNavigator naviNode = configDocument.CreateNavigator();

                // The query matches a Site whose path, video time, metric distance, photo source
                // and include flag equal the text just written. Each value goes through
                // WrapXPathString, and the closing part comes from qName_PhotoSourceNode_End.
                var qName_Site_Site = "/RDK_Report" + "/Observations/Site[RDK_Path=" + xmlUtilities.WrapXPathString(pIndex_Path.InnerText) + "]";
                qName_Site_Site = qName_Site_Site + "[RDK_ObsVideoTime=" + xmlUtilities.WrapXPathString(pIndex_VideoTime.InnerText) + "]";
                qName_Site_Site = qName_Site_Site + "[RDK_Cumulative_m=" + xmlUtilities.WrapXPathString(pIndex_mDistance.InnerText) + "]";
                qName_Site_Site = qName_Site_Site + "[PhotoSource=" + xmlUtilities.WrapXPathString(pIndex_PhotoSource.InnerText) + "]";
                qName_Site_Site = qName_Site_Site + "[RDK_Include=" + xmlUtilities.WrapXPathString(pIndex_Include2.InnerText) + HUDUtils.ReportNames.Instance().qName_PhotoSourceNode_End;

                // Compile throws an XPathException on a malformed expression before the document
                // is searched. The catch below then reports it.
                XPathExpression compiledExpression9 = naviNode.Compile(qName_Site_Site);

                naviNode.SelectSingleNode(compiledExpression9);

                XmlNode nodeView = configDocument.SelectSingleNode(qName_Site_Site);


                // The Site is inserted, saved and reloaded only when no equal Site was found. Path
                // or photo entries already appended by NextVideoNumber or NextPhotoNumber stay in
                // the in-memory document either way.
                if (nodeView == null)
                {
                    parent.InsertAt(nodeNewCopy, insertAt);
                    configDocument.Save(currentFilePath);
                    LoadParameters();
                }

            }
            catch (Exception ex)
            {
                // The message box shows only ex.Message; the full exception goes to the exception
                // file.
                DialogResult result = MessageBox.Show(ex.Message);
                caldeRex.AppendToExceptionFile(ex);
            }

        }

      

        /// <summary>
        /// Returns the id of the photo entry whose text equals strPhoto under parent, appending a
        /// new entry when none matches. Exceptions are not caught here and reach the caller's
        /// handler.
        /// </summary>
        private int NextPhotoNumber(string strPhoto, ref XmlNode parent)
        {
            XmlNode nodeCopy;
            XmlNode NodePath;
            XmlNode photoSourceNode;
            XmlNode nodeId;
            int       iID = 0;
            // The starting id is read from PhotoSourceId of the last child only. If that child
            // lacks the element, this throws on the null node; non-numeric text makes
            // Convert.ToInt32 throw.
            if (parent.HasChildNodes)
            {
                XmlNode lastchild = parent.LastChild;
                XmlNode nodeID = lastchild.SelectSingleNode("PhotoSourceId");
                iID = Convert.ToInt32(nodeID.InnerText);
            }
           

            photoSourceNode = parent.SelectSingleNode(HUDUtils.ReportNames.Instance().qName_PhotoSourceNode_Start + xmlUtilities.WrapXPathString(strPhoto) + HUDUtils.ReportNames.Instance().qName_PhotoSourceNode_End);
            

            // A new entry gets the last child's id plus one. With entries numbered 1, 2, 3 a new
            // photo gets 4, and an empty list gives 1. The entry holds an id element and an
            // element with the photo text.
            if (photoSourceNode == null)
            {
                iID++;
                nodeCopy = configDocument.CreateNode(XmlNodeType.Element, HUDUtils.ReportNames.Instance().qName_FlexiPath, "");

                nodeId = configDocument.CreateNode(XmlNodeType.Element, HUDUtils.ReportNames.Instance().qName_PhotoSourceId_Start, "");
                nodeId.InnerText = iID.ToString();
                XmlNode nodeIDCopy = nodeCopy.AppendChild(nodeId);
                NodePath = configDocument.CreateNode(XmlNodeType.Element, HUDUtils.ReportNames.Instance().qName_PhotoSource_Node, "");
                NodePath.InnerText = strPhoto;
                XmlNode childCopy = nodeCopy.AppendChild(NodePath);
                XmlNode parentCopy = parent.AppendChild(nodeCopy);

            }

            else
            {
                // An existing entry keeps its stored id, so naming the same photo again returns
                // the same number and adds nothing.
                XmlNode nodeID = photoSourceNode.SelectSingleNode(HUDUtils.ReportNames.Instance().qName_PhotoSourceId_Start);
                iID = Convert.ToInt32(nodeID.InnerText);
            }

            return iID;
        }

        /// <summary>
        /// Works like NextPhotoNumber, but for video paths. The lookup is built with
        /// qName_Path_Node, while new entries use the same element names as photo entries. The next
        /// id again comes from PhotoSourceId of the last child.
        /// </summary>
        private int NextVideoNumber(string str, ref XmlNode parent)
        {
            XmlNode nodeCopy;
            XmlNode NodePath;
            XmlNode photoSourceNode;
            XmlNode nodeId;
            int       iID = 0;
            if (parent.HasChildNodes)
            {
                XmlNode lastchild = parent.LastChild;
                XmlNode nodeID = lastchild.SelectSingleNode("PhotoSourceId");
                iID = Convert.ToInt32(nodeID.InnerText);
            }


            // The match uses exact text equality against str after WrapXPathString, so paths that
            // differ only in case or spacing count as different entries.
            photoSourceNode = parent.SelectSingleNode(HUDUtils.ReportNames.Instance().qName_Path_Node + xmlUtilities.WrapXPathString(str) + HUDUtils.ReportNames.Instance().qName_PhotoSourceNode_End);


            if (photoSourceNode == null)
            {
                iID++;
                nodeCopy = configDocument.CreateNode(XmlNodeType.Element, HUDUtils.ReportNames.Instance().qName_FlexiPath, "");
                nodeId = configDocument.CreateNode(XmlNodeType.Element, HUDUtils.ReportNames.Instance().qName_PhotoSourceId_Start, "");
                nodeId.InnerText = iID.ToString();
                nodeCopy.AppendChild(nodeId);
                
                NodePath = configDocument.CreateNode(XmlNodeType.Element, HUDUtils.ReportNames.Instance().qName_PhotoSource_Node, "");
                NodePath.InnerText = str;
                XmlNode childCopy = nodeCopy.AppendChild(NodePath);
                XmlNode parentCopy = parent.AppendChild(nodeCopy);

            }

            else
            {
                XmlNode nodeID      = photoSourceNode.SelectSingleNode(HUDUtils.ReportNames.Instance().qName_PhotoSourceId_Start);
                iID = Convert.ToInt32(nodeID.InnerText);
            }



            return iID;
        }

        /// <summary>
        /// Returns true when strPath has a path entry and at least one currentList item carries its
        /// id. lower and upper start at -1 and stay -1 on a null or empty path, on no match, or on
        /// an error.
        /// </summary>
        private bool TryFindGraphRange(string strPath, out int lower, out int upper, ref int listViewIndex)
        {
            bool result = false;
            lower = -1;
            upper = -1;
            if (!string.IsNullOrEmpty(strPath))
            {
                try
                {
                    XmlNode childPath = configDocument.SelectSingleNode(HUDUtils.ReportNames.Instance().qName_Node_Path + xmlUtilities.WrapXPathString(strPath) + HUDUtils.ReportNames.Instance().qName_PathID);

                    if (childPath != null)
                    {
                        XmlNode nodeId = childPath.SelectSingleNode(HUDUtils.ReportNames.Instance().qName_PathID_Id);
                        int videoId = Convert.ToInt32(nodeId.InnerText);
                        // listViewIndex is set as soon as the id is read. It can change even when
                        // the method returns false because no currentList item has that id.
                        listViewIndex = videoId;
                        // For iVideo values [1,1,2,2,2,3] and id 2, lower is 2 and upper is 4.
                        // Items between lower and upper are not checked, so the span includes
                        // other ids if the list is not grouped.
                        lower = currentList.FindIndex(delegate(GraphParameter gp) { return gp.iVideo == videoId; });
                        upper = currentList.FindLastIndex(delegate(GraphParameter gp) { return gp.iVideo == videoId; });
                        if (lower >= 0 && upper >= 0)
                        {
                            result = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors are shown with the qName_Exception prefix and logged, and the method
                    // returns false.
                    DialogResult result1 = MessageBox.Show(HUDUtils.ReportNames.Instance().qName_Exception + ex.Message);
                    caldeRex.AppendToExceptionFile(ex);
                }
            }

            return result;
        }
 

        /// <summary>
        /// Finds the height at distance around currentList[nProfileDataIndex] and returns the
        /// matched or interpolated point in graphParameter. newNaivgate receives the index of the
        /// chosen point. ViewMode 1 uses imperial fields and 0 metric. Any other ViewMode returns
        /// false with elevation 0 and graphParameter unchanged. bottomElevation is simply set to
        /// distance.
        /// </summary>
        private bool TryInterpolateHeight(double distance, int nProfileDataIndex, ref int newNaivgate, out double bottomElevation, out double elevation , ref GraphParameter graphParameter)
        {
            bool bGotIt = false;

            bottomElevation = distance;
            elevation = 0;
            try
            {
               
                GraphParameter lastGraphparameter = currentList[nProfileDataIndex];
                switch (ViewMode)
                {
                    case 1:
                        // An exact double match uses the point itself with no interpolation. Any
                        // tiny difference, e.g. 10.0 against 10.000001, takes the interpolation
                        // path.
                        if (lastGraphparameter.imperialDistance == distance)
                        {
                            newNaivgate = nProfileDataIndex;
                            graphParameter = lastGraphparameter; 
                            elevation = lastGraphparameter.imperialCumulativeHeight;
                            bGotIt = true;
                        }
                        else
                        {

                            // If nProfileDataIndex is 0 and the distance differs, reading index -1
                            // throws. The catch reports it and the method returns false.
                            GraphParameter prevgp = currentList[nProfileDataIndex - 1];
                            if (prevgp.imperialDistance < lastGraphparameter.imperialDistance)
                            {
                                // For points at 10 and 20, index on 20 and distance 15, the
                                // previous distance 10 is less than 20. The value is interpolated
                                // between these two points, and newNaivgate stays on the index.
                                graphParameter = InterpolateParameter(distance, lastGraphparameter, prevgp);
                                elevation = graphParameter.imperialCumulativeHeight;
                                 newNaivgate = nProfileDataIndex;
                                 bGotIt = true;
                                 
                              
                            }
                            else
                            {
                                 // When the previous point is not closer to the start, the
                                 // following point is used instead, and newNaivgate ends at index
                                 // plus one. At the last index, reading index plus one throws and
                                 // the catch handles it.
                                 prevgp = currentList[nProfileDataIndex + 1];
                                 graphParameter = InterpolateParameter(distance, prevgp, lastGraphparameter);
                                 elevation = graphParameter.imperialCumulativeHeight;

                                 newNaivgate = nProfileDataIndex;
                                 newNaivgate = nProfileDataIndex + 1;
                                 bGotIt = true;
                              

                            }
                        }

                       

                        break;
                    case 0:
                        // The metric branch repeats the imperial logic with metricDistance and
                        // metricCumulativeHeight.
                        if (lastGraphparameter.metricDistance == distance)
                        {
                            newNaivgate = nProfileDataIndex;
                            graphParameter = lastGraphparameter;
                            elevation = lastGraphparameter.metricCumulativeHeight;
                            bGotIt = true;
                        }
                        else
                        {
                            GraphParameter prevgp = currentList[nProfileDataIndex - 1];
                            if (prevgp.metricDistance < lastGraphparameter.metricDistance)
                            {
                                graphParameter = InterpolateParameter(distance, lastGraphparameter, prevgp);
                                elevation = graphParameter.metricCumulativeHeight;
                                newNaivgate = nProfileDataIndex;
                                bGotIt = true;
                                

                            }
                            else
                            {
                                // As in the imperial branch, the following point pairs with the
                                // current one and newNaivgate moves to index plus one.
                                prevgp = currentList[nProfileDataIndex + 1];
                                graphParameter = InterpolateParameter(distance, prevgp, lastGraphparameter);
                                elevation = graphParameter.metricCumulativeHeight;
                                newNaivgate = nProfileDataIndex + 1;
                                bGotIt = true;
                               

                            }
                        }

                        break;
                }
                return bGotIt;

            }
            catch (Exception ex)
            {
                // After an error elevation stays 0 and false is returned. graphParameter and
                // newNaivgate keep whatever they held before the failing step.
                MessageBox.Show(HUDUtils.ReportNames.Instance().qName_Exception + ex.Message);
                caldeRex.AppendToExceptionFile(ex);
            }

            return bGotIt;
        }
    }
   
}
