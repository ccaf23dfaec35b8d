/*
 * Supplies the fixed texts the site viewer uses for XML element names, XPath fragments, chart area
 * and series names, and message formats. The properties that call EmbeddedStrings.ReadPackedString
 * pass a fixed offset on each access, and nothing is cached in this class.
 */
using Support;

namespace Ralbevan
{
    /// <summary>
    /// SaveChartNode both creates and later looks up entry children through these same properties.
    /// Changing a name therefore renames that child for new entries and leaves entries saved before
    /// the change without a child the overwrite path can find.
    /// </summary>
    public static class Strings
    {
        #region XPath

        /// <summary>
        /// Holds the view mode, written as the text of ViewMode.
        /// </summary>
        internal static string compType {
            get { return EmbeddedStrings.ReadPackedString(52494); }
        }

        internal static string UserSiteResults {
            get { return EmbeddedStrings.ReadPackedString(52957); }
        }

        internal static string UserSiteResultstitle {
            get { return EmbeddedStrings.ReadPackedString(36642); }
        }

        internal static string type {
            get { return EmbeddedStrings.ReadPackedString(53269); }
        }

        internal static string store {
            get { return EmbeddedStrings.ReadPackedString(53282); }
        }

        internal static string nnoiseType {
            get { return EmbeddedStrings.ReadPackedString(53301); }
        }

        internal static string noiseoffset {
            get { return EmbeddedStrings.ReadPackedString(53320); }
        }


        internal static string sensorlocation {
            get { return EmbeddedStrings.ReadPackedString(757); }
        }

        internal static string AxisMinX {
            get { return EmbeddedStrings.ReadPackedString(52503); }
        }

        internal static string AxisMaxX {
            get { return EmbeddedStrings.ReadPackedString(52508); }
        }

        internal static string AxisMinY {
            get { return EmbeddedStrings.ReadPackedString(52513); }
        }

        internal static string AxisMaxY {
            get { return EmbeddedStrings.ReadPackedString(52518); }
        }

        internal static string RefMinX {
            get { return EmbeddedStrings.ReadPackedString(52523); }
        }

        internal static string RefMaxX {
            get { return EmbeddedStrings.ReadPackedString(52528); }
        }

        internal static string RefMinY {
            get { return EmbeddedStrings.ReadPackedString(52533); }
        }

        internal static string RefMaxY {
            get { return EmbeddedStrings.ReadPackedString(52538); }
        }

        /// <summary>
        /// Start and end fragments placed around the wrapped entry name to form the expression
        /// SaveChartNode uses to find an existing entry under SSR.
        /// </summary>
        internal static string ResultXPathStart {
            get { return EmbeddedStrings.ReadPackedString(53335); }
        }

        internal static string ResultXPathEnd {
            get { return EmbeddedStrings.ReadPackedString(36911); }
        }
        #endregion

        /// <summary>
        /// Names the chart area whose X axis zoom state decides whether SaveChartNode stores the
        /// axis window or zeros.
        /// </summary>
        internal static string AxesName {
            get { return EmbeddedStrings.ReadPackedString(42823); }
        }

        /// <summary>
        /// Format string filled with the entry name as {0} and OutputFolder as {1}, shown when a
        /// name matches the open file.
        /// </summary>
        internal static string PresentError {
            get { return EmbeddedStrings.ReadPackedString(53364); }
        }

        /// <summary>
        /// Format string filled with the entry name as {0} and Zone as {1}, shown as the overwrite
        /// question.
        /// </summary>
        internal static string PresentWarning {
            get { return EmbeddedStrings.ReadPackedString(53364); }
        }

        /// <summary>
        /// Names the chart series whose first two points SaveChartNode stores as the reference
        /// values.
        /// </summary>
        internal static string ComparisonSeriesName {
            get { return EmbeddedStrings.ReadPackedString(51995); }
        }

        /// <summary>
        /// The position units of an observation: UnitsCode marks feet and MetersCode metres, the
        /// same markers the report's position parsing and conversions use.
        /// </summary>
        internal static string UnitsCode {
            get { return EmbeddedStrings.ReadPackedString(5341); }
        }

        internal static string MetersCode {
            get { return EmbeddedStrings.ReadPackedString(5349); }
        }

        /// <summary>
        /// Child element names of an observation in an .obs file. Their packed-string offsets stand
        /// nowhere in the tree, so each reads as every packed string reads from the blank store.
        /// </summary>
        internal static string StorageTableNomNorthingZ {
            get { return string.Empty; }
        }

        internal static string StorageTableNomEastingZ {
            get { return string.Empty; }
        }

        internal static string StorageTableActNorthingZ {
            get { return string.Empty; }
        }

        internal static string StorageTableActEastingZ {
            get { return string.Empty; }
        }

        internal static string StorageTableDipAngle {
            get { return string.Empty; }
        }

        internal static string StorageTableAzAngle {
            get { return string.Empty; }
        }
    }
}
