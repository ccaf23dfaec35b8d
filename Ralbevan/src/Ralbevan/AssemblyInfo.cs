namespace Ralbevan
{
    /// <summary>
    /// The build constants DefectCodesXML's Ctrl+Shift+Q hook reads: the key in the name of its
    /// marker file and the name of the licence file it writes. Their values belong to the maker's
    /// build and are not in the source. No key is made here: both are empty, as the packed strings
    /// are, so the marker check stays as written and the hook writes no file.
    /// </summary>
    internal static class AssemblyInfo
    {
        public const string cbMachineKey = "";
        public const string cbStdLicenceName = "";
    }
}
