namespace Ralbevan
{
    /// <summary>
    /// The names of the profile chart's parts that SiteViewer builds in BuildChart; every area
    /// lookup by name in SiteViewer uses DEFAULTCHARTAREA.
    /// </summary>
    public static class ChartConstants
    {
        public const string DEFAULTCHART = "Chart1";
        public const string DEFAULTCHARTAREA = "ChartArea1";
        public const string DEFAULTLEGEND = "Legend1";
        public const string DEFAULTSERIES = "Series1";
    }
}
