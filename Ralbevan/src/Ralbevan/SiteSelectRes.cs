using Support;

namespace Ralbevan
{
    /// <summary>
    /// The resource strings SiteSelect.SurveyTreeHandlers.cs reads (their .resx files are not in
    /// the tree). Each is the packed string that the same step reads in SiteSelect's and
    /// SiteViewer's other parts (job list and backup, site index, survey file and its fields,
    /// separators); Q22 to Q28 have no such counterpart and are empty.
    /// </summary>
    internal static class SiteSelectRes
    {
        internal static string SiteSelect_Q2 => EmbeddedStrings.ReadPackedString(36586);
        internal static string SiteSelect_Q4 => EmbeddedStrings.ReadPackedString(27);
        internal static string SiteSelect_Q6 => EmbeddedStrings.ReadPackedString(137245);
        internal static string SiteSelect_Q8 => EmbeddedStrings.ReadPackedString(31232);
        internal static string SiteSelect_Q16 => EmbeddedStrings.ReadPackedString(2610);
        internal static string SiteSelect_Q18 => EmbeddedStrings.ReadPackedString(2501);
        internal static string SiteSelect_Q20 => EmbeddedStrings.ReadPackedString(6365);
        internal static string SiteSelect_Q22 => string.Empty;
        internal static string SiteSelect_Q24 => string.Empty;
        internal static string SiteSelect_Q26 => string.Empty;
        internal static string SiteSelect_Q28 => string.Empty;
        internal static string SiteSelect_Q40 => EmbeddedStrings.ReadPackedString(55279);
        internal static string SiteSelect_Q88 => EmbeddedStrings.ReadPackedString(55254);
        internal static string SiteSelect_Q90 => EmbeddedStrings.ReadPackedString(55191);
    }

    internal static class SiteViewerRes
    {
        internal static string SiteSurvey_Q8 => EmbeddedStrings.ReadPackedString(2300);
        internal static string Settings_Q109 => EmbeddedStrings.ReadPackedString(5455);
        internal static string Settings_Q45 => EmbeddedStrings.ReadPackedString(5474);
    }

    internal static class LoaderRes
    {
        internal static string Loader_Q0 => EmbeddedStrings.ReadPackedString(2639);
    }
}
