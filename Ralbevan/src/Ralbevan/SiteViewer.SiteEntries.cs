/*
 * Manages the site entries of the SiteViewer form. Per-site settings are read from configDocument
 * and applied to the view, filter and sort radio buttons, the options combo and the chart axis.
 * Site nodes can be renamed or removed, and a renamed site's file in currentSurveyPath moves with
 * it. LoadFile builds or reloads a site's graph XML and, when called off the UI thread, runs each
 * UI step through Invoke. DetailGrid is filled from the survey XML held in SurveyXml. LoadFile
 * must replace configDocument before the entry methods query it, and LoadRows must create
 * SurveyXml before EntryExists or GetEntries reload it.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Globalization;
using System.Management;
using System.Windows.Forms.DataVisualization.Charting;

namespace Ralbevan
{
    public partial class SiteViewer : Form
	{
		/// <summary>
		/// The site node is found with an XPath made of a prefix, the name quoted by
		/// WrapXPathString, and a suffix; an unknown name only enables the combo. If a required
		/// child node is missing, reading its InnerText throws NullReferenceException, which is
		/// shown in a message box and logged.
		/// </summary>
		private void ShowSiteEntry(string _siteName)
		{
            try
            {
                OptionsCombo.Enabled = true;
                XmlNode siteList = configDocument.SelectSingleNode(Support.EmbeddedStrings.ReadPackedString(52911));
                XmlNode siteNode = configDocument.SelectSingleNode(Support.EmbeddedStrings.ReadPackedString(52926) + JobFileHelper.WrapXPathString(_siteName) + Support.EmbeddedStrings.ReadPackedString(36911));
                if (siteNode != null)
                {
                    IsFirstZoom = true;
                    XmlNode node = siteNode.SelectSingleNode(Support.EmbeddedStrings.ReadPackedString(52494));
                    // Convert.ToInt32 throws FormatException on non-numeric text. The mode is
                    // applied to the radio buttons before PopulateSiteList redraws currentList in
                    // that same mode.
                    ViewMode = Convert.ToInt32(node.InnerText);
                    ApplyViewMode(ViewMode);
                    PopulateSiteList(currentList, ViewMode, false);
                    ApplyZoomFromXml(siteNode);
                    XmlNode node1 = siteNode.SelectSingleNode(Support.EmbeddedStrings.ReadPackedString(53269));
                    OptionsCombo.Text = Support.EmbeddedStrings.ReadPackedString(52041) + node1.InnerText;
                    AddPointFromXml(siteNode, true);
                    XmlNode nodeMetric = siteNode.SelectSingleNode(Support.EmbeddedStrings.ReadPackedString(53282));
                    XmlNode nodeImperial = siteNode.SelectSingleNode(Support.EmbeddedStrings.ReadPackedString(53301));
                    // The grid interval comes from the width of the visible X range; a view from
                    // 10 to 250 passes 240 to SetCursorXInterval.
                    chart.ChartAreas[Support.EmbeddedStrings.ReadPackedString(42823)].AxisX.Interval = SetCursorXInterval(Math.Abs(chart.ChartAreas[Support.EmbeddedStrings.ReadPackedString(42823)].AxisX.ScaleView.ViewMaximum - chart.ChartAreas[Support.EmbeddedStrings.ReadPackedString(42823)].AxisX.ScaleView.ViewMinimum));
                    XmlNode maxSlopedef = siteNode.SelectSingleNode(Support.EmbeddedStrings.ReadPackedString(53320));
                    int iAngle = Convert.ToInt32(maxSlopedef.InnerText);
                    // Value 3 selects the open filter, 1 closed and 2 all; any other value,
                    // including 0 or a negative number, selects pending.
                    switch (iAngle)
                    {
                        case 3:
                            {
                                FilterRadioOpen.Checked = true;
                                break;
                            }
                        case 1:
                            FilterRadioClosed.Checked = true;
                            break;
                        case 2:
                            FilterRadioAll.Checked = true;
                            break;
                        default:
                            FilterRadioPending.Checked = true;
                            break;
                    }
                }
            }
            catch (Exception k)
            {
                DialogResult result = MessageBox.Show(Support.EmbeddedStrings.ReadPackedString(53412) + k.Message);
                AppSettings.AppendToExceptionFile(k);
            }
		}
		
		/// <summary>
		/// At least one grid cell must be selected; the old name comes from column 0 of the row
		/// holding the first selected cell. PromptAndSaveView may replace strNewSiteName through
		/// ref, and only an OK result goes on to change anything.
		/// </summary>
		private bool RenameSelectedEntry(string strNewSiteName)
		{
			bool bSetValue = false;
			string strSiteName = DetailGrid.Rows[DetailGrid.SelectedCells[0].RowIndex].Cells[0].Value.ToString();
			XmlNode xmlSiteList = configDocument.SelectSingleNode(Support.EmbeddedStrings.ReadPackedString(52911));
			DialogResult result = PromptAndSaveView(strSiteName, ref strNewSiteName, xmlSiteList);
			if (result == System.Windows.Forms.DialogResult.OK)
			{
                // NodeList is re-read from the site list before the old entry's node is removed.
                NodeList = xmlSiteList.SelectNodes(Support.EmbeddedStrings.ReadPackedString(52957));
				bool bImagePathChanged = RemoveEntryIfExists(strSiteName);
				// The copy overwrites any file already under the new name, and the delete that
				// follows turns the copy into a move.
				if (System.IO.File.Exists(currentSurveyPath + Support.EmbeddedStrings.ReadPackedString(27) + strSiteName + Support.EmbeddedStrings.ReadPackedString(53435)))
				{
					System.IO.File.Copy(currentSurveyPath + Support.EmbeddedStrings.ReadPackedString(27) + strSiteName + Support.EmbeddedStrings.ReadPackedString(53435), currentSurveyPath + Support.EmbeddedStrings.ReadPackedString(27) + strNewSiteName + Support.EmbeddedStrings.ReadPackedString(53435), true);
					System.IO.File.Delete(currentSurveyPath + Support.EmbeddedStrings.ReadPackedString(27) + strSiteName + Support.EmbeddedStrings.ReadPackedString(53435));
				}
				// The grid cell is renamed only after the XML and file changes have run.
				DetailGrid.Rows[DetailGrid.SelectedCells[0].RowIndex].Cells[0].Value = strNewSiteName;
				bSetValue = true;
			}
			return bSetValue;
		}

		/// <summary>
		/// The lookup result is not checked before RemoveChild. Any exception from the lookup or
		/// the removal is shown and logged, and the method returns false. The change is saved only
		/// through SaveChartXmlIfEnabled.
		/// </summary>
		private bool DeleteEntry(string _strSiteName)
		{
			bool success = false;
			try
			{
				XmlNode siteList = configDocument.SelectSingleNode(Support.EmbeddedStrings.ReadPackedString(52911));
				string xpath = Support.EmbeddedStrings.ReadPackedString(52926) + JobFileHelper.WrapXPathString(_strSiteName) + Support.EmbeddedStrings.ReadPackedString(36911);
				XmlNode siteToRemove = siteList.SelectSingleNode(xpath);
				XmlNode removeSite = siteList.RemoveChild(siteToRemove);
				SaveChartXmlIfEnabled();
				success = true;
			}						
			catch ( Exception er)
			{
				DialogResult result = MessageBox.Show(Support.EmbeddedStrings.ReadPackedString(53444) + er.Message);
                AppSettings.AppendToExceptionFile(er);
			}
			return success;
		}
		
		private bool RemoveEntryIfExists(string _strSiteName)
		{
			bool success = false;
			try
			{				
				XmlNode siteList = configDocument.SelectSingleNode(Support.EmbeddedStrings.ReadPackedString(52911));
				string xpath = Support.EmbeddedStrings.ReadPackedString(52926) + JobFileHelper.WrapXPathString(_strSiteName) + Support.EmbeddedStrings.ReadPackedString(36911);
				XmlNode siteToRemove = siteList.SelectSingleNode(xpath);
				// A name with no matching node is a no-op, so nothing is removed and nothing is
				// saved.
				if(siteToRemove != null)
				{
					XmlNode removeSite = siteList.RemoveChild(siteToRemove);
					this.SaveChartXmlIfEnabled();
				}
			}						
			catch ( Exception er)
			{
				DialogResult result = MessageBox.Show(Support.EmbeddedStrings.ReadPackedString(53481) + er.Message);
                AppSettings.AppendToExceptionFile(er);
			}
			return success;
		}
		
		/// <summary>
		/// IsDirty is false while the radio buttons change and true afterwards, so any code that
		/// reads it during these changes sees false. Modes 0 and 1 check the second view radio and
		/// enable the filter group. Modes 2 to 5 check the first view radio, set the sort direction
		/// (ascending for 2 and 3, descending for 4 and 5) and disable the filter group. Modes 0, 2
		/// and 4 check the second scale radio; 1, 3 and 5 check the first. Any other value leaves
		/// the radios unchanged.
		/// </summary>
		private void ApplyViewMode(int viewMode)
		{
			HintLabel.Visible=false;
			labelTextBox.Visible=false;
			IsDirty = false;
			int iSiteGraphType = viewMode;
			switch (iSiteGraphType)
			{
				case 1:
					ViewRadioTwo.Checked=true;
					ViewRadioOne.Checked=false;
					ScaleRadioTwo.Checked=false;
					ScaleRadioOne.Checked=true;
					FilterGroup.Enabled=true;
					break;
				case 0:
					ViewRadioTwo.Checked=true;
					ViewRadioOne.Checked=false;
					ScaleRadioTwo.Checked=true;
					ScaleRadioOne.Checked=false;
					FilterGroup.Enabled=true;
					break;
				case 4:
					ViewRadioTwo.Checked=false;
					ViewRadioOne.Checked=true;
					ScaleRadioTwo.Checked=true;
					ScaleRadioOne.Checked=false;
					SortRadioDesc.Checked=true;
					SortRadioAsc.Checked=false;
					FilterGroup.Enabled=false;
					break;
				case 2:
					ViewRadioTwo.Checked=false;
					ViewRadioOne.Checked=true;
					ScaleRadioTwo.Checked=true;
					ScaleRadioOne.Checked=false;
					SortRadioDesc.Checked=false;
					SortRadioAsc.Checked=true;
					FilterGroup.Enabled=false;
					break;
				case 5:
					ViewRadioTwo.Checked=false;
					ViewRadioOne.Checked=true;
					ScaleRadioTwo.Checked=false;
					ScaleRadioOne.Checked=true;
					SortRadioDesc.Checked=true;
					SortRadioAsc.Checked=false;
					FilterGroup.Enabled=false;
					break;
				case 3:
					ViewRadioTwo.Checked=false;
					ViewRadioOne.Checked=true;
					ScaleRadioTwo.Checked=false;
					ScaleRadioOne.Checked=true;
					SortRadioDesc.Checked=false;
					SortRadioAsc.Checked=true;
					FilterGroup.Enabled=false;
					break;
			}
			IsDirty = true;
		}

		private void SetChartEnabled(bool enabled)
		{
			chart.Enabled = enabled;
			ApplyButton.Enabled = enabled;
		}

		/// <summary>
		/// Clears everything drawn and both data lists, and empties the report title, file path and
		/// form caption. Because IsDirty is false when passed on, the chart and the Apply button
		/// end up disabled. It touches controls directly, so LoadFile calls it only when no Invoke
		/// is required.
		/// </summary>
		private void ResetChart()
		{
			chart.Series.Clear();
            chart.Annotations.Clear();
			chart.Titles.Clear();
			currentList = new List<GraphParameter>();
			ProfileList = new List<Profile>();
			IsDirty = false;
			SetChartEnabled(IsDirty);
			ReportTitle=string.Empty;
			currentFilePath = string.Empty;
			this.Text = string.Empty;
            chart.Enabled = false;
        }

		private void OnRowSelectionChanged(System.Object sender, System.EventArgs e)
		{
			// A current row loads the page settings for the site name in its first cell. With no
			// current row, the zoom is reset instead. The Y cursor is reset in both cases.
			if (DetailGrid.CurrentRow != null)
			{	
				string strSitename = DetailGrid.Rows[DetailGrid.CurrentRow.Index].Cells[0].Value.ToString();
				LoadPageSettings(strSitename);
				LoadPageSettings(strSitename);
				ResetYCursor();
				return;
			}
			ResetZoom();
			ResetYCursor();
		}

        /// <summary>
        /// The site name is stored in LogMessage before the wait thread starts. The result is
        /// always true.
        /// </summary>
        private bool SetCurrentSource(string strSiteFile, string _strSiteName)
        {
            LogMessage = _strSiteName;
            StartWaitThread(false);
            return true;
        }

		/// <summary>
		/// The site path is strSiteFile, a separator string and the name joined together. The graph
		/// file path is that path with its extension changed. Off the UI thread, each UI step is
		/// sent through a synchronous Invoke, and the method returns false at once if the form's
		/// handle does not exist yet. On the UI thread, the equivalent code runs inline.
		/// </summary>
		private bool LoadFile(string strSiteFile, string _strSiteName)
		{
			bool bValue = false;
			MethodInvoker invokeMethodInvoker = null;
			MethodInvoker invokeMethodInvoker1 = null;
			MethodInvoker invokeMethodInvoker2 = null;
			MethodInvoker invokeMethodInvoker3 = null;
			MethodInvoker invokeMethodInvoker4 = null;
			try
			{
				string currentSiteFile = string.Format("{0}{1}{2}", strSiteFile, Support.EmbeddedStrings.ReadPackedString(27), _strSiteName);
				bValue = false;
				bool bSuccess = false;
				if (this.InvokeRequired)
				{
					if (!this.IsHandleCreated)
					{
						return false;
					}
					if (invokeMethodInvoker == null)
					{
						invokeMethodInvoker = new MethodInvoker(RefreshDisplay);
					}
					object objInvoke = this.Invoke(invokeMethodInvoker);
				}
				else
				{
					ResetChart();
				}
				configDocument = new XmlDocument();
				// With no resolver, Load does not fetch external DTDs or entities referenced by
				// the file.
				configDocument.XmlResolver = null;
				ReportTitle = currentSiteFile;
				currentFilePath = Path.ChangeExtension(currentSiteFile, Support.EmbeddedStrings.ReadPackedString(53504));
				// When no graph file exists yet, one is built from the profiles, saved, and then
				// checked by EnsureFileEntries. When one exists, it is parsed into currentList,
				// completed by EnsureFileEntries, and saved back.
				if (!File.Exists(currentFilePath))
				{
					bSuccess=LoadProfiles(currentSiteFile, ref ProfileList);
					if (bSuccess)
					{
						currentList = BuildGraphParameters(ProfileList);
						SaveGraphXml(currentList, ProfileList, currentFilePath);
						bSuccess=EnsureFileEntries(currentFilePath);
					}
				}
				else
				{
					configDocument.Load(currentFilePath);
					LoadParameters();
					bSuccess=EnsureFileEntries(currentFilePath);
					if (bSuccess)
					{
						configDocument.Save(currentFilePath);
					}
				}
				if (bSuccess)
				{
					SewerName = Path.GetDirectoryName(currentSiteFile) + Support.EmbeddedStrings.ReadPackedString(12498);
					int iSiteGraphType = GetViewMode();
					if (this.InvokeRequired)
					{
						if (!this.IsHandleCreated)
						{
							return false;
						}
						if (invokeMethodInvoker1 == null)
						{
							invokeMethodInvoker1 = new MethodInvoker(ReloadCurrentList);
						}
						object objInvoke1 = this.Invoke(invokeMethodInvoker1);
					}
					else
					{
						PopulateSiteList(currentList, ViewMode, true);
					}
					if (this.InvokeRequired)
					{
						if (!this.IsHandleCreated)
						{
							return false;
						}
						if (invokeMethodInvoker2 == null)
						{
							invokeMethodInvoker2 = new MethodInvoker(LoadFileFromSourcePath);
						}
						object objInvoke2 = this.Invoke(invokeMethodInvoker2);
					}
					else
					{
						// A failure to save the chart image (same directory and base name as the
						// graph file) is only shown in a message box and does not stop the load.
						try
						{
							SaveChartImage(Path.GetDirectoryName(currentFilePath), Path.GetFileNameWithoutExtension(currentFilePath), false);
						}
						catch(Exception imageException)
						{
                            System.Windows.Forms.MessageBox.Show(imageException.Message);
                        }
					}
					// IsDirty is set true first so that SetChartEnabled enables the chart and the
					// Apply button.
					IsDirty = true;
					if (this.InvokeRequired)
					{
						if (!this.IsHandleCreated)
						{
							return false;
						}
						if (invokeMethodInvoker3 == null)
						{
							invokeMethodInvoker3 = new MethodInvoker(ApplyOverlayVisibility);
						}
						object objInvoke3 = this.Invoke(invokeMethodInvoker3);
					}
					else
					{
						SetChartEnabled(IsDirty);
					}
					if (this.InvokeRequired)
					{
						if (!this.IsHandleCreated)
						{
							return false;
						}
						if (invokeMethodInvoker4 == null)
						{
							invokeMethodInvoker4 = new MethodInvoker(EnableChart);
						}
						object objInvoke4 = this.Invoke(invokeMethodInvoker4);
					}
					else
					{
						chart.Enabled = true;
					}
					bValue = true;
				}
			} 
			catch (Exception Ex)
			{
				// Errors here are shown but, unlike in the other methods, not written to the
				// exception file. The result is false.
				DialogResult result = MessageBox.Show(Ex.Message);
				bValue = false;
			}
			return bValue;
		}

		/// <summary>
		/// Rebuilds currentList from the observation nodes. Numbers are parsed with the invariant
		/// culture, so "1.5" reads as one and a half in any locale. An exception stops the loop,
		/// shows and logs the error, and keeps the parameters added before it.
		/// </summary>
		private void LoadParameters()
		{
			try
			{
				XmlNode xmlWorking = configDocument.SelectSingleNode(Support.EmbeddedStrings.ReadPackedString(53511));
				GraphParameter oParameter;
				XmlNode node;
				currentList = new List<GraphParameter>();
				XmlNodeList observationNodeList = xmlWorking.SelectNodes(Support.EmbeddedStrings.ReadPackedString(53120));
				foreach (XmlNode observationNode in observationNodeList)
				{
					oParameter = new GraphParameter();
					node = observationNode.SelectSingleNode(Support.EmbeddedStrings.ReadPackedString(52153));
					oParameter.metricDistance =Convert.ToDouble(node.InnerText,System.Globalization.CultureInfo.InvariantCulture);
					node = observationNode.SelectSingleNode(Support.EmbeddedStrings.ReadPackedString(52158));
					oParameter.imperialDistance = Convert.ToDouble(node.InnerText,System.Globalization.CultureInfo.InvariantCulture);
					node = observationNode.SelectSingleNode(Support.EmbeddedStrings.ReadPackedString(53123));
					oParameter.metricCumulativeHeight =Convert.ToDouble(node.InnerText,System.Globalization.CultureInfo.InvariantCulture);
					node = observationNode.SelectSingleNode(Support.EmbeddedStrings.ReadPackedString(53128));
					oParameter.imperialCumulativeHeight =Convert.ToDouble(node.InnerText,System.Globalization.CultureInfo.InvariantCulture);
					node = observationNode.SelectSingleNode(Support.EmbeddedStrings.ReadPackedString(53133));
					// Empty slope text leaves the GraphParameter's own default in place.
					if (node.InnerText != string.Empty)
					{
						oParameter.slopePercent =Convert.ToDouble(node.InnerText,System.Globalization.CultureInfo.InvariantCulture);
					}
					node = observationNode.SelectSingleNode(Support.EmbeddedStrings.ReadPackedString(53138));
					if (node.InnerText != string.Empty)
					{
						oParameter.slopeDegrees = Convert.ToDouble(node.InnerText,System.Globalization.CultureInfo.InvariantCulture);
					}
					node = observationNode.SelectSingleNode(Support.EmbeddedStrings.ReadPackedString(53145));
					// The grade becomes -1 when its text is empty or is not an integer.
					if(node.InnerText !=string.Empty)
                    {
						int iValue = -1;
						if(int.TryParse(node.InnerText,System.Globalization.NumberStyles.Any,System.Globalization.CultureInfo.InvariantCulture,out iValue))
                        {
							oParameter.iGrade = iValue;
                        }
						else
                        {
							oParameter.iGrade = -1;
                        }
                    }
					else
                    {
						oParameter.iGrade = -1;
                    }
					node = observationNode.SelectSingleNode(Support.EmbeddedStrings.ReadPackedString(53150));
					// Convert.ToBoolean accepts "True" or "False" in any letter case; other text
					// throws FormatException.
					oParameter.bInclude =  Convert.ToBoolean(node.InnerText);
					node = observationNode.SelectSingleNode(Support.EmbeddedStrings.ReadPackedString(53157));
					oParameter.bObservation = Convert.ToBoolean(node.InnerText);
					// Sample heights and video data are reset on every observation, so values not
					// found in the file stay at zero.
					oParameter.imperialSampleHeight=0.0;
					oParameter.metricSampleHeight=0.0;
					oParameter.iVideo = 0;
					oParameter.dVideoTime = 0.0;
					node = observationNode.SelectSingleNode(Support.EmbeddedStrings.ReadPackedString(52637));
					int n;
					// The video time is read only when the video index parses. Because it is
					// parsed as an int with NumberStyles.Any, "12" and "12.0" give 12.0, while
					// "12.5" fails and leaves the time at 0.0.
					bool ok = int.TryParse(node.InnerText, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out n);
					if (ok==true)
					{
						oParameter.iVideo = n;
						node = observationNode.SelectSingleNode(Support.EmbeddedStrings.ReadPackedString(53253));
						int time = 0;
						ok = int.TryParse(node.InnerText, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out time);
						if (ok==true)
						{
							oParameter.dVideoTime = time;
						}
					}
					currentList.Add(oParameter);
				}					
			} 
			catch (Exception e)
			{
				DialogResult result = MessageBox.Show(Support.EmbeddedStrings.ReadPackedString(53524) + e.Message);
                AppSettings.AppendToExceptionFile(e);
			}
		}

		/// <summary>
		/// Column 0 holds the site name, column 1 the profile and column 2 "True". The last row is
		/// selected and ZoomLevel is set to its index; with three rows before the add, both point
		/// at row 3. SaveGridRows then persists the grid.
		/// </summary>
		private void AddRow(string xmlprofilename, string xmlsitename)
		{
            string[] siteInfo=new string[3];
			siteInfo[1] = xmlprofilename;
			siteInfo[0] = xmlsitename;
			siteInfo[2] = bool.TrueString;
			int i = DetailGrid.Rows.Add(siteInfo);
			DetailGrid.CurrentCell = DetailGrid[0, DetailGrid.Rows.Count - 1];
            ZoomLevel = DetailGrid.Rows.Count - 1;
			SaveGridRows();
		}

		private bool EntryExists(string _strSiteName)
		{
			bool bValue =false;
			// The survey file is reloaded from disk on each call, so the check sees the saved file
			// rather than unsaved edits. A missing file or site list throws an exception here, and
			// it is not caught.
			SurveyXml.Load(currentSurveyPath+Support.EmbeddedStrings.ReadPackedString(52881));
			XmlNode siteList = SurveyXml.SelectSingleNode(Support.EmbeddedStrings.ReadPackedString(52902));
			string xpath = Support.EmbeddedStrings.ReadPackedString(52926) + JobFileHelper.WrapXPathString(_strSiteName) + Support.EmbeddedStrings.ReadPackedString(36911);
			XmlNode node = siteList.SelectSingleNode(xpath);
			if (node != null)
			{
				bValue = true;
			}
			return (bValue);
		}

        /// <summary>
        /// Returns null when the survey file does not exist, so callers must check for null before
        /// iterating.
        /// </summary>
        private XmlNodeList GetEntries()
        {
            if (File.Exists(currentSurveyPath + Support.EmbeddedStrings.ReadPackedString(52881)))
            {
                SurveyXml.Load(currentSurveyPath + Support.EmbeddedStrings.ReadPackedString(52881));
                XmlNodeList xmlNodeList = SurveyXml.SelectNodes(Support.EmbeddedStrings.ReadPackedString(53571));
                return xmlNodeList;
            }
            return null;
        }

		private void LoadRows()
		{
            // A fresh document is created and the grid is cleared even when no survey file exists,
            // so a missing file leaves an empty grid.
            SurveyXml = new XmlDocument();
            SurveyXml.XmlResolver = null;
            DetailGrid.Rows.Clear();
			if (File.Exists(currentSurveyPath+Support.EmbeddedStrings.ReadPackedString(52881)))
			{
				try
				{
					SurveyXml.Load(currentSurveyPath+Support.EmbeddedStrings.ReadPackedString(52881));
					XmlNode siteList = SurveyXml.SelectSingleNode(Support.EmbeddedStrings.ReadPackedString(52902));
					foreach (XmlNode site_file in siteList.ChildNodes)
					{
						// Child nodes without children are skipped. Each remaining node must
						// contain all three items, or the InnerText read throws.
						if (site_file.HasChildNodes)
						{
							XmlNode item_profileLocation = site_file.SelectSingleNode(Support.EmbeddedStrings.ReadPackedString(48702));
							XmlNode item_siteName = site_file.SelectSingleNode(Support.EmbeddedStrings.ReadPackedString(36642));
							XmlNode item_ReadOnlyStatus = site_file.SelectSingleNode(Support.EmbeddedStrings.ReadPackedString(52966));
                            string[] siteData=new string[3] { item_siteName.InnerText, item_profileLocation.InnerText,item_ReadOnlyStatus.InnerText };
							int i = DetailGrid.Rows.Add(siteData);
						};
					};
					// The first row is selected once every row has been added. A failure while
					// loading shows and logs the error and keeps the rows already added.
					SelectRow(0);
				} 
				catch (Exception e)
				{
					DialogResult result = MessageBox.Show(Support.EmbeddedStrings.ReadPackedString(53584) + e.Message);
					AppSettings.AppendToExceptionFile(e);
				}
			}
		}
	}
}
