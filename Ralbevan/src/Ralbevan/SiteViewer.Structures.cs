/*
 * Declares the helper types nested in SiteViewer: text-and-colour display items, small value
 * structs, mode enums, and single-purpose matcher classes. Each matcher keeps its target in a
 * public field that the caller must assign first; its bool methods, shaped as predicates, then
 * compare each candidate (a GraphParameter, file name, sewer code or string) against that stored
 * target. Static selector methods each return one numeric member of a GraphParameter. The closing
 * private methods forward to other SiteViewer members such as ResetChart, SetImages and
 * SaveChartImage.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Xml;
using Microsoft.Win32;
using Shell32;
using MSXML2;
using Word;

namespace Ralbevan
{
	public partial class SiteViewer : Form
	{
		/// <summary>
		/// ToString returns only str, so any control that shows items by their string shows the
		/// text alone; color travels with the item for whatever code renders it.
		/// </summary>
		public class ListBoxItem
		{
			public string str;
			public Color color;
			public ListBoxItem(string _str, Color _color)
			{
				str = _str;
				color = _color;
			}
			public override string ToString()
			{
				return str;
			}
		}

		/// <summary>
		/// Same shape as ListBoxItem: ToString yields str, and color is carried alongside.
		/// </summary>
		public class ComboItem
		{
			public string str;
			public Color color;
			public ComboItem(string _str, Color _color)
			{
				str = _str;
				color = _color;
			}
			public override string ToString()
			{
				return str;
			}
		}

		public delegate void WaitThreadFinished();

		/// <summary>
		/// Pairs a PointF, which holds two float values, with an integer video id.
		/// </summary>
		public struct VList
		{
			public PointF Indexes;
			public int VideoID;
		}

		private enum ListMode
		{
			Default = 0,
			Included = 1,
			Excluded = 2,
			Pending = 3,
			Complete = 4
		}

		/// <summary>
		/// Unset is -1, outside the 0 to 7 range of real columns, so it stays distinct from Zero.
		/// </summary>
		private enum SurveyColumn
		{
			Unset = -1,
			Zero = 0,
			Level1 = 1,
			Level2 = 2,
			Level3 = 3,
			Level4 = 4,
			Level5 = 5,
			Level6 = 6,
			Level7 = 7
		}

		private enum PitchColumn
		{
			Unset = -1,
			Flat = 0,
			Gentle = 1,
			Steep = 2
		}

		private enum ExportMode
		{
			None = 0,
			Csv = 1,
			Xml = 2
		}

		/// <summary>
		/// Normal2 has the same value as ByHeight (3), so comparisons and switch cases cannot tell
		/// them apart, and ToString on that value may return either name.
		/// </summary>
		private enum ViewState
		{
			Ascending = 0,
			Descending = 1,
			ByDistance = 2,
			ByHeight = 3,
			Normal2 = ByHeight
		}

		private enum DisplayMode
		{
			None = 0,
			Summary = 1,
			Detailed = 2,
			Full = 3
		}

		/// <summary>
		/// Follows the SurveyColumn layout with Unset at -1 but runs one level further, to Level8.
		/// </summary>
		private enum ChartSeriesKind
		{
			Unset = -1,
			Zero = 0,
			Level1 = 1,
			Level2 = 2,
			Level3 = 3,
			Level4 = 4,
			Level5 = 5,
			Level6 = 6,
			Level7 = 7,
			Level8 = 8
		}

		/// <summary>
		/// Initial shares value 0 with Hidden and ActiveIcon shares value 1 with Above, so each
		/// pair is interchangeable.
		/// </summary>
		private enum ViewMode2
		{
			Hidden = 0,
			Above = 1,
			Below = 2,
			Initial = Hidden,
			ActiveIcon = Above
		}

		private enum PanState
		{
			Fit = 0,
			Actual = 1,
			Stretch = 2
		}

		/// <summary>
		/// No explicit values, so members number 0 to 5 in order; metric and imperial alternate,
		/// making every even value metric and every odd value imperial.
		/// </summary>
		public enum VIEWSTYLE
		{
			METRIC_ELEVATION,
			IMPERIAL_ELEVATION,
			METRIC_DEGREES,
			IMPERIAL_DEGREES,
			METRIC_PERCENT,
			IMPERIAL_PERCENT
		}

		public enum VIEWOBS
		{
			NONE,
			INCLUDED,
			EXCLUDED,
			ALL
		}

		public struct SiteSurvey
		{
			public string Start;
			public string Finish;
			public string Path;
			public string Date;
			public string Time;
		}

		/// <summary>
		/// Matching uses exact double equality, so a target of 12.5 matches 12.5 but not 12.4999.
		/// </summary>
		private sealed class MetricDistanceFilter
		{
			public MetricDistanceFilter()
			{
			}

			public bool MatchesMetricDistance(GraphParameter parameter)
			{
				return parameter.metricDistance == targetMetricDistance;
			}

			public double targetMetricDistance;
		}

		private sealed class ElementMatcher
		{
			public ElementMatcher()
			{
			}

			public bool MatchesVideoId(GraphParameter parameter)
			{
				return parameter.iVideo == targetVideoId;
			}

			public bool MatchesVideoIdAlt(GraphParameter parameter)
			{
				return parameter.iVideo == targetVideoId;
			}

			public int targetVideoId;
		}

		/// <summary>
		/// A single targetDistance serves both metric and imperial predicates, so the caller must
		/// store it in the unit of the predicate it uses. AtLeast and AtMost are inclusive: with a
		/// target of 10, a parameter at exactly 10 passes both.
		/// </summary>
		private sealed class DistanceComparer
		{
			public DistanceComparer()
			{
			}

			public bool MatchesMetricDistanceEqual(GraphParameter parameter)
			{
				return parameter.metricDistance == targetDistance;
			}

			/// <summary>
			/// Compares with GraphParameter's == operator against targetParameter, which must be
			/// set beforehand.
			/// </summary>
			public bool IsTargetParameter(GraphParameter parameter)
			{
				return parameter == targetParameter;
			}

			public bool MetricDistanceAtLeast(GraphParameter parameter)
			{
				return parameter.metricDistance >= targetDistance;
			}

			public bool MatchesImperialDistanceEqual(GraphParameter parameter)
			{
				return parameter.imperialDistance == targetDistance;
			}

			public bool IsTargetParameterAlt(GraphParameter parameter)
			{
				return parameter == targetParameter;
			}

			public bool ImperialDistanceAtLeast(GraphParameter parameter)
			{
				return parameter.imperialDistance >= targetDistance;
			}

			public bool IsTargetParameterB(GraphParameter parameter)
			{
				return parameter == targetParameter;
			}

			public bool MetricDistanceAtMost(GraphParameter parameter)
			{
				return parameter.metricDistance <= targetDistance;
			}

			public bool ImperialDistanceAtMost(GraphParameter parameter)
			{
				return parameter.imperialDistance <= targetDistance;
			}

			public bool IsTargetParameterC(GraphParameter parameter)
			{
				return parameter == targetParameter;
			}

			public double targetDistance;

			public GraphParameter targetParameter;
		}

		/// <summary>
		/// owner and pageName must be assigned before either method runs; a null owner throws
		/// NullReferenceException.
		/// </summary>
		private sealed class PageActions
		{
			public PageActions()
			{
			}

			public void ClearPage()
			{
				owner.ShowSiteEntry(pageName);
			}

			public void LoadPageUnselected()
			{
				// Passes false as the second argument to SaveChartImage together with the stored
				// page name.
				owner.SaveChartImage(pageName, false);
			}

			public string pageName;

			public SiteViewer owner;
		}

		private sealed class NameMatcher
		{
			public NameMatcher()
			{
			}

			/// <summary>
			/// Case-insensitive through ToLower on both sides, which follows the current culture; a
			/// null name or targetName throws.
			/// </summary>
			public bool MatchesPageName(string name)
			{
				return name.ToLower() == targetName.ToLower();
			}

			public string targetName;
		}

		private sealed class FileItemContext
		{
			public FileItemContext()
			{
			}

			/// <summary>
			/// Compares against FileInfo.Name, the file name with its extension and without the
			/// directory.
			/// </summary>
			public bool MatchesFileName(string name)
			{
				return name.ToLower() == targetFile.Name.ToLower();
			}

			public FileInfo targetFile;
		}

		private sealed class FileItemContextAlt
		{
			public FileItemContextAlt()
			{
			}

			public bool MatchesFileNameAlt(string name)
			{
				return name.ToLower() == targetFileAlt.Name.ToLower();
			}

			public FileInfo targetFileAlt;
		}

		private sealed class ParameterLookup
		{
			public ParameterLookup()
			{
			}

			/// <summary>
			/// The video id must match first; the time check then uses minVideoTime rounded to a
			/// whole number with Math.Round's default to-even rule. For example, 2.5 rounds to 2,
			/// so a parameter at 2.0 passes, while 3.5 rounds to 4.
			/// </summary>
			public bool MatchesVideoTime(GraphParameter parameter)
			{
				if (parameter.iVideo == videoId)
				{
					return parameter.dVideoTime >= Math.Round(minVideoTime, 0);
				}
				return false;
			}

			public bool MatchesVideoIdOnly(GraphParameter parameter)
			{
				return parameter.iVideo == videoId;
			}

			public int videoId;

			public double minVideoTime;
		}

		private sealed class ParameterFilter
		{
			public ParameterFilter()
			{
			}

			public bool IsParameter(GraphParameter candidate)
			{
				return candidate == parameter;
			}

			public ParameterLookup videoFilter;

			public GraphParameter parameter;
		}

		private sealed class DefectInput
		{
			public DefectInput()
			{
			}

			/// <summary>
			/// Exact, case-sensitive comparison of the code string with targetCode.
			/// </summary>
			public bool MatchesCode(Sewer.SewerCode code)
			{
				return code.Code == targetCode;
			}

			public string targetCode;
		}

		private sealed class GridRowCodeMatcher
		{
			public GridRowCodeMatcher()
			{
			}

			/// <summary>
			/// Reads cell index 2 of the grid row at rowIndex on every call; a rowIndex out of
			/// range or a null cell Value throws.
			/// </summary>
			public bool MatchesGridRowCode(Sewer.SewerCode code)
			{
				return code.Code == owner.observationGrid.Rows[rowIndex].Cells[2].Value.ToString();
			}

			public SiteViewer owner;

			public int rowIndex;
		}

		private sealed class DefectFilter
		{
			public DefectFilter()
			{
			}

			public bool MatchesCodeAlt(Sewer.SewerCode code)
			{
				return code.Code == targetCode;
			}

			public string targetCode;
		}

		private sealed class DefectSelection
		{
			public DefectSelection()
			{
			}

			public bool MatchesCodeB(Sewer.SewerCode code)
			{
				return code.Code == targetCode;
			}

			public string targetCode;
		}

		private sealed class DefectSiteSelection
		{
			public DefectSiteSelection()
			{
			}

			public bool MatchesCodeC(Sewer.SewerCode code)
			{
				return code.Code == targetCode;
			}

			public string targetCode;
		}

		private sealed class ExactFileNameMatcher
		{
			public ExactFileNameMatcher()
			{
			}

			/// <summary>
			/// Unlike FileItemContext, this comparison is case-sensitive, so site.XML does not
			/// match site.xml.
			/// </summary>
			public bool MatchesExactFileName(string name)
			{
				return name == targetFileExact.Name;
			}

			public FileInfo targetFileExact;
		}

		/// <summary>
		/// Shaped as a selector from GraphParameter to double; it and the selectors below each
		/// return a single field unchanged.
		/// </summary>
		private static double SelectMetricDistanceA(GraphParameter parameter)
		{
			return parameter.metricDistance;
		}

		private static double SelectMetricDistanceB(GraphParameter parameter)
		{
			return parameter.metricDistance;
		}

		private static double SelectImperialDistanceA(GraphParameter parameter)
		{
			return parameter.imperialDistance;
		}

		private static double SelectImperialDistanceB(GraphParameter parameter)
		{
			return parameter.imperialDistance;
		}

		private static double SelectImperialHeightA(GraphParameter parameter)
		{
			return parameter.imperialCumulativeHeight;
		}

		private static double SelectImperialHeightB(GraphParameter parameter)
		{
			return parameter.imperialCumulativeHeight;
		}

		private static double SelectSlopeDegreesA(GraphParameter parameter)
		{
			return parameter.slopeDegrees;
		}

		private static double SelectSlopeDegreesB(GraphParameter parameter)
		{
			return parameter.slopeDegrees;
		}

		private static double SelectSlopeDegreesC(GraphParameter parameter)
		{
			return parameter.slopeDegrees;
		}

		private static double SelectSlopeDegreesD(GraphParameter parameter)
		{
			return parameter.slopeDegrees;
		}

		private static double SelectSlopePercentA(GraphParameter parameter)
		{
			return parameter.slopePercent;
		}

		private static double SelectSlopePercentB(GraphParameter parameter)
		{
			return parameter.slopePercent;
		}

		private static double SelectSlopePercentC(GraphParameter parameter)
		{
			return parameter.slopePercent;
		}

		private static double SelectSlopePercentD(GraphParameter parameter)
		{
			return parameter.slopePercent;
		}

		private static double SelectMetricHeightA(GraphParameter parameter)
		{
			return parameter.metricCumulativeHeight;
		}

		private static double SelectMetricHeightB(GraphParameter parameter)
		{
			return parameter.metricCumulativeHeight;
		}

		private void RefreshDisplay()
		{
			ResetChart();
		}

		private void ReloadCurrentList()
		{
			// Reapplies images for currentList in the current ViewMode, passing true as the final
			// argument.
			SetImages(currentList, ViewMode, true);
		}

		private void LoadFileFromSourcePath()
		{
			// Splits currentFilePath into its parts: for data\site1.xml this passes data as the
			// directory and site1 as the name, with false as the last argument.
			SaveChartImage(Path.GetDirectoryName(currentFilePath), Path.GetFileNameWithoutExtension(currentFilePath), false);
		}

		private void ApplyOverlayVisibility()
		{
			// The chart's enabled state follows IsDirty at the moment of the call.
			SetChartEnabled(IsDirty);
		}

		private void EnableChart()
		{
			chart.Enabled = true;
		}

		private static bool IsElementKindA(XMLutilities.RDXMLElement element)
		{
			// Compares the element name with the string ReadPackedString returns for this index;
			// several of these predicates share the same index and so match the same name.
			return element.Name == Support.EmbeddedStrings.ReadPackedString(2704);
		}

		private static bool IsElementKindB(XMLutilities.RDXMLElement element)
		{
			return element.Name == Support.EmbeddedStrings.ReadPackedString(12817);
		}

		private static bool IsElementKindC(XMLutilities.RDXMLElement element)
		{
			return element.Name == Support.EmbeddedStrings.ReadPackedString(2668);
		}

		private static bool IsElementKindD(XMLutilities.RDXMLElement element)
		{
			return element.Name == Support.EmbeddedStrings.ReadPackedString(2704);
		}

		private static bool IsElementKindE(XMLutilities.RDXMLElement element)
		{
			return element.Name == Support.EmbeddedStrings.ReadPackedString(12817);
		}

		private static bool IsElementKindF(XMLutilities.RDXMLElement element)
		{
			return element.Name == Support.EmbeddedStrings.ReadPackedString(2704);
		}

		private bool MatchesSchemaName(Sewer.SewerSchema schema)
		{
			// Exact, case-sensitive match against currentLabelText, read at call time so it
			// reflects the label's current value.
			return schema.name == currentLabelText;
		}

		private bool MatchesSchemaNameAlt(Sewer.SewerSchema schema)
		{
			return schema.name == currentLabelText;
		}
	}
}
