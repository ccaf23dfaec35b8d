namespace Ralbevan
{
    /// <summary>
    /// Element names and XPath pieces of the report observations AddReportObservation writes into
    /// a profile: the Site entries under /RDK_Report/Observations, whose element names that method
    /// itself queries, and the numbered video and photo source lists.
    /// </summary>
    public static class HUDUtils
    {
        public sealed class ReportNames
        {
            private static readonly ReportNames instance = new ReportNames();

            public static ReportNames Instance()
            {
                return instance;
            }

            public readonly string qName_Include_Select = "RDK_Include";
            public readonly string qName_Path_Select = "RDK_Path";
            public readonly string qName_VideoTime_Select = "RDK_ObsVideoTime";
            public readonly string qName_PhotoSource_Select = "PhotoSource";
            public readonly string qName_mDistance_Select = "RDK_Cumulative_m";
            public readonly string qName_iDistance_Select = "RDK_Cumulative_ft";
            public readonly string qName_mElevation_Select = "RDK_Elevation_m";
            public readonly string qName_iElevation_Select = "RDK_Elevation_ft";
            public readonly string qName_slopePercent_Select = "RDK_SlopePercent";
            public readonly string qName_slopeDegrees_Select = "RDK_SlopeDegrees";
            public readonly string qName_Path_Path = "/RDK_Report/Paths";
            public readonly string qName_PhotoSource_PhotoSource = "/RDK_Report/PhotoSources";
            public readonly string qName_FlexiPath = "FlexiPath";
            public readonly string qName_PhotoSourceId_Start = "PhotoSourceId";
            public readonly string qName_PhotoSource_Node = "Path";
            public readonly string qName_PhotoSourceNode_Start = "FlexiPath[Path=";
            public readonly string qName_Path_Node = "FlexiPath[Path=";
            public readonly string qName_PhotoSourceNode_End = "]";
            public readonly string qName_Node_Path = "/RDK_Report/Paths/FlexiPath[Path=";
            public readonly string qName_PathID = "]";
            public readonly string qName_PathID_Id = "PhotoSourceId";
            public readonly string qName_Exception = string.Empty;
        }
    }
}
