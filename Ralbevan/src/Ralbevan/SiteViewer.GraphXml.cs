/*
 * Serializes a list of graph points and their matching media files into an XML document, keeps it
 * in the shared configDocument field and writes it to disk. Each GraphParameter at index i is
 * paired with the Profile at the same index to produce one ItemData under Results. Video and photo
 * paths are numbered into the Videos and Photos lists, and each item refers to them by ID. After
 * the loop, three per-unit color sections and a ViewerSettings block are appended. The block holds
 * chart settings from caldeRex and zeroed view values, and the document is then saved to the given
 * path.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows;
using System.Xml;
using System.IO;
using System.Security.Cryptography;
using System.Globalization;
using System.Management;
using System.Drawing.Drawing2D;

namespace Ralbevan

{
    public partial class SiteViewer : Form
    {
        /// <summary>
        /// Files must hold at least Parameters.Count entries, because it is indexed with the same
        /// i, and a shorter list throws ArgumentOutOfRangeException. An empty Parameters list still
        /// yields a saved document with empty Videos, Photos and Results.
        /// </summary>
        private void SaveGraphXml(List<GraphParameter> Parameters, List<Profile> Files, string sPath)
		{
			// num and num2 count the Video and Photo entries created so far and double as their
			// one-based IDs.
			int num = 0;
			int num2 = 0;
			// The shared configDocument field is replaced with a fresh document on each call, so
			// any document previously held there is discarded.
			configDocument = new XmlDocument();
			XmlDeclaration newChild = configDocument.CreateXmlDeclaration("1.0", null, null);
			configDocument.AppendChild(newChild);
			XmlElement xmlElement = configDocument.CreateElement("Profiles");
			configDocument.AppendChild(xmlElement);
			// The three list nodes are filled while detached and attached to the root only after
			// the loop, which fixes their order as Videos, Photos, Results.
			XmlNode xmlNode = configDocument.CreateNode(XmlNodeType.Element, "Videos", "");
			XmlNode node = configDocument.CreateNode(XmlNodeType.Element, "Photos", "");
			XmlNode xmlNode2 = configDocument.CreateNode(XmlNodeType.Element, "Results", "");
			for (int i = 0; i < Parameters.Count; i++)
			{
				XmlNode node2 = configDocument.CreateNode(XmlNodeType.Element, "ItemData", "");
				XmlNode node3 = configDocument.CreateNode(XmlNodeType.Element, "MetricDistance", "");
				// Numbers are written in the invariant culture, so the decimal separator is always
				// "." whatever the machine's locale, e.g. 1.5 is never written as "1,5".
				node3.InnerText = Parameters[i].metricDistance.ToString(CultureInfo.InvariantCulture);
				node2.AppendChild(node3);
				node3 = configDocument.CreateNode(XmlNodeType.Element, "ImperialDistance", "");
				node3.InnerText = Parameters[i].imperialDistance.ToString(CultureInfo.InvariantCulture);
				node2.AppendChild(node3);
				node3 = configDocument.CreateNode(XmlNodeType.Element, "MetricHeight", "");
				// Heights are rounded to six decimals before writing, e.g. 12.3456789 becomes
				// "12.345679", while distances and slopes are written unrounded.
				node3.InnerText = Math.Round(Parameters[i].metricCumulativeHeight, 6).ToString(CultureInfo.InvariantCulture);
				node2.AppendChild(node3);
				node3 = configDocument.CreateNode(XmlNodeType.Element, "ImperialHeight", "");
				node3.InnerText = Math.Round(Parameters[i].imperialCumulativeHeight, 6).ToString(CultureInfo.InvariantCulture);
				node2.AppendChild(node3);
				node3 = configDocument.CreateNode(XmlNodeType.Element, "SlopePercent", "");
				node3.InnerText = Parameters[i].slopePercent.ToString(CultureInfo.InvariantCulture);
				node2.AppendChild(node3);
				node3 = configDocument.CreateNode(XmlNodeType.Element, "SlopeDegrees", "");
				node3.InnerText = Parameters[i].slopeDegrees.ToString(CultureInfo.InvariantCulture);
				node2.AppendChild(node3);
				node3 = configDocument.CreateNode(XmlNodeType.Element, "SlopeGrade", "");
				node3.InnerText = Parameters[i].iGrade.ToString(CultureInfo.InvariantCulture);
				node2.AppendChild(node3);
				node3 = configDocument.CreateNode(XmlNodeType.Element, "Include", "");
				// bool formatting gives "True" or "False", and Selected on the next step is
				// written as "False" for every item.
				node3.InnerText = Parameters[i].bInclude.ToString(CultureInfo.InvariantCulture);
				node2.AppendChild(node3);
				node3 = configDocument.CreateNode(XmlNodeType.Element, "Selected", "");
				node3.InnerText = false.ToString();
				node2.AppendChild(node3);
				// A Video entry is created only when the path is non-empty and the XPath lookup on
				// the Videos node returns null. WrapXPathString quotes the path for use inside the
				// predicate.
				if (!string.IsNullOrEmpty(Files[i].Video) && xmlNode.SelectSingleNode("//Video[@Path=" + xmlUtilities.WrapXPathString(Files[i].Video) + "]") == null)
				{
					num++;
					XmlNode xmlNode3 = configDocument.CreateNode(XmlNodeType.Element, "Video", "");
					XmlNode xmlNode4 = configDocument.CreateNode(XmlNodeType.Element, "ID", "");
					xmlNode4.InnerText = num.ToString();
					xmlNode3.AppendChild(xmlNode4);
					XmlNode xmlNode5 = configDocument.CreateNode(XmlNodeType.Element, "Path", "");
					xmlNode5.InnerText = Files[i].Video;
					xmlNode3.AppendChild(xmlNode5);
					xmlNode.AppendChild(xmlNode3);
				}
				// VideoID holds the counter's current value, which is the ID of the most recently
				// created Video entry. An empty or null video path leaves it blank and does not
				// advance the counter. For example, two rows with videos "a" and "b" give IDs 1
				// and 2.
				node3 = configDocument.CreateNode(XmlNodeType.Element, "VideoID", "");
				if (string.IsNullOrEmpty(Files[i].Video))
				{
					node3.InnerText = string.Empty;
				}
				else
				{
					node3.InnerText = num.ToString();
				}
				node2.AppendChild(node3);
				// Photos follow the same scheme with num2, independent of the video numbering, so
				// one row can have VideoID 3 and PhotoID 1.
				if (!string.IsNullOrEmpty(Files[i].Photo) && node.SelectSingleNode("//Photo[@Path=" + xmlUtilities.WrapXPathString(Files[i].Photo) + "]") == null)
				{
					num2++;
					XmlNode xmlNode6 = configDocument.CreateNode(XmlNodeType.Element, "Photo", "");
					XmlNode xmlNode7 = configDocument.CreateNode(XmlNodeType.Element, "ID", "");
					xmlNode7.InnerText = num2.ToString();
					xmlNode6.AppendChild(xmlNode7);
					XmlNode xmlNode8 = configDocument.CreateNode(XmlNodeType.Element, "Path", "");
					xmlNode8.InnerText = Files[i].Photo;
					xmlNode6.AppendChild(xmlNode8);
					node.AppendChild(xmlNode6);
				}
				node3 = configDocument.CreateNode(XmlNodeType.Element, "PhotoID", "");
				if (string.IsNullOrEmpty(Files[i].Photo))
				{
					node3.InnerText = string.Empty;
				}
				else
				{
					node3.InnerText = num2.ToString();
				}
				node2.AppendChild(node3);
				XmlNode xmlNode9 = configDocument.CreateNode(XmlNodeType.Element, "Timestamp", "");
				// The Profile's Timestamp string is copied as is.
				xmlNode9.InnerText = Files[i].Timestamp;
				node2.AppendChild(xmlNode9);
				xmlNode2.AppendChild(node2);
			}
			xmlElement.AppendChild(xmlNode);
			xmlElement.AppendChild(node);
			xmlElement.AppendChild(xmlNode2);
			// Each unit section receives one color through AppendColorNode plus an empty
			// Multipliers element: Metric gets HighlightColor, Imperial gets LineColor and User
			// gets FillColor.
			XmlNode node4 = configDocument.CreateNode(XmlNodeType.Element, "Metric", "");
			AppendColorNode(ref node4, HighlightColor);
			XmlNode node5 = configDocument.CreateNode(XmlNodeType.Element, "Multipliers", "");
			node4.AppendChild(node5);
			XmlNode xmlNode10 = xmlElement.AppendChild(node4);
			XmlNode node6 = configDocument.CreateNode(XmlNodeType.Element, "Imperial", "");
			AppendColorNode(ref node6, LineColor);
			node5 = configDocument.CreateNode(XmlNodeType.Element, "Multipliers", "");
			XmlNode newChild2 = node6.AppendChild(node5);
			xmlNode10 = xmlElement.AppendChild(node6);
			XmlNode node7 = configDocument.CreateNode(XmlNodeType.Element, "User", "");
			AppendColorNode(ref node7, FillColor);
			node5 = configDocument.CreateNode(XmlNodeType.Element, "Multipliers", "");
			XmlNode newChild3 = node7.AppendChild(node5);
			xmlNode10 = xmlElement.AppendChild(node7);
			XmlNode xmlNode11 = configDocument.CreateNode(XmlNodeType.Element, "Settings", "");
			XmlNode node8 = configDocument.CreateNode(XmlNodeType.Element, "ViewerSettings", "");
			XmlNode xmlNode12 = configDocument.CreateNode(XmlNodeType.Element, "Chart", "");
			XmlNode node9 = xmlNode12;
			// Chart settings are read from caldeRex at save time, so the file reflects its state
			// at that moment.
			int chartUnitsSetting = caldeRex.ChartUnitsSetting;
			node9.InnerText = chartUnitsSetting.ToString();
			XmlNode newChild4 = node8.AppendChild(xmlNode12);
			node9 = configDocument.CreateNode(XmlNodeType.Element, "ChartY", "");
			chartUnitsSetting = caldeRex.ChartYAxisScale;
			node9.InnerText = chartUnitsSetting.ToString();
			node8.AppendChild(node9);
			node9 = configDocument.CreateNode(XmlNodeType.Element, "ChartYAuto", "");
			node9.InnerText = false.ToString();
			XmlNode newChild5 = node8.AppendChild(node9);
			node9 = configDocument.CreateNode(XmlNodeType.Element, "ChartYMulti", "");
			// ChartYMulti is "m" only when ChartUnitsSetting equals 1, and any other value writes
			// "ui".
			if (caldeRex.ChartUnitsSetting == 1)
			{
				node9.InnerText = "m";
			}
			else
			{
				node9.InnerText = "ui";
			}
			node8.AppendChild(node9);
			node9 = configDocument.CreateNode(XmlNodeType.Element, "ChartObservations", "");
			chartUnitsSetting = caldeRex.ChartObservationSetting;
			node9.InnerText = chartUnitsSetting.ToString();
			node8.AppendChild(node9);
			node9 = configDocument.CreateNode(XmlNodeType.Element, "Path", "");
			string innerText = sPath;
			// Only the file name is stored, without its directory or extension, e.g. a path ending
			// in "run1.xml" gives "run1".
			innerText = Path.GetFileNameWithoutExtension(sPath);
			node9.InnerText = innerText;
			XmlNode newChild6 = node8.AppendChild(node9);
			// The view's midpoints, ranges and offsets are all written as "0", and CursorFeature
			// as empty text, rather than being taken from the current chart.
			node9 = configDocument.CreateNode(XmlNodeType.Element, "XMid", "");
			float innerText2 = 0f;
			node9.InnerText = innerText2.ToString(CultureInfo.InvariantCulture);
			node8.AppendChild(node9);
			node9 = configDocument.CreateNode(XmlNodeType.Element, "YMid", "");
			innerText2 = 0f;
			node9.InnerText = innerText2.ToString(CultureInfo.InvariantCulture);
			XmlNode newChild7 = node8.AppendChild(node9);
			node9 = configDocument.CreateNode(XmlNodeType.Element, "XRange", "");
			innerText2 = 0f;
			node9.InnerText = innerText2.ToString(CultureInfo.InvariantCulture);
			node8.AppendChild(node9);
			node9 = configDocument.CreateNode(XmlNodeType.Element, "YRange", "");
			innerText2 = 0f;
			node9.InnerText = innerText2.ToString(CultureInfo.InvariantCulture);
			XmlNode xmlNode13 = node8.AppendChild(node9);
			XmlNode node10 = configDocument.CreateNode(XmlNodeType.Element, "XTRange", "");
			XmlNode node11 = configDocument.CreateNode(XmlNodeType.Element, "YTRange", "");
			XmlNode node12 = configDocument.CreateNode(XmlNodeType.Element, "XTOff", "");
			XmlNode node13 = configDocument.CreateNode(XmlNodeType.Element, "YTOff", "");
			XmlNode node14 = configDocument.CreateNode(XmlNodeType.Element, "CursorFeature", "");
			XmlNode node15 = node10;
			innerText2 = 0f;
			node15.InnerText = innerText2.ToString(CultureInfo.InvariantCulture);
			node15 = node11;
			innerText2 = 0f;
			node15.InnerText = innerText2.ToString(CultureInfo.InvariantCulture);
			node15 = node12;
			innerText2 = 0f;
			node15.InnerText = innerText2.ToString(CultureInfo.InvariantCulture);
			node15 = node13;
			innerText2 = 0f;
			node15.InnerText = innerText2.ToString(CultureInfo.InvariantCulture);
			node14.InnerText = string.Empty;
			XmlNode newChild8 = node8.AppendChild(node10);
			node8.AppendChild(node11);
			node8.AppendChild(node12);
			XmlNode newChild9 = node8.AppendChild(node13);
			XmlNode newChild10 = node8.AppendChild(node14);
			XmlNode newChild11 = xmlNode11.AppendChild(node8);
			XmlNode xmlNode14 = xmlElement.AppendChild(xmlNode11);
			// Save writes to sPath and replaces any existing file there. IO or access errors from
			// Save propagate to the caller, because nothing here catches them.
			configDocument.Save(sPath);
		}
    }
}
