namespace Ralbevan
{
    /// <summary>
    /// File names, extensions and XPath pieces SiteViewer uses for a survey's pitch profiles: the
    /// raw profile file, its chart picture, the RawImageData.XML index of saved views and the
    /// Videos/Photos lists of the profile XML that SaveGraphXml writes.
    /// </summary>
    public static class StringHelper
    {
        public const string strXMLAttribute = ".txt";
        public const string strFolderDivider = "\\";
        public const string strSitePictureExtension = ".jpg";
        public const string strDataSiteXmlFile = "\\RawImageData.XML";
        public const string strObservationsNode = "RawImageData";
        public const string strDataObservation = "Well";
        public const string strObservationVideoIDIn = "/Profiles/Videos/Video[ID=";
        public const string strObservationFieldDVBoxIDIn = "/Profiles/Photos/Photo[ID=";
        public const string strObservationVideoFieldValue = "Path";
        public const string strClosingBrace = "]";
    }
}
