namespace LordeVik.Properties
{
    /// <summary>
    /// The program's resources (Properties\Resources.resx), as the Designer code reads them.
    /// </summary>
    internal class Resources
    {
        private static System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager("LordeVik.Properties.Resources", typeof(Resources).Assembly);

        internal static System.Drawing.Bitmap Web
        {
            get { return (System.Drawing.Bitmap)resourceManager.GetObject("Web"); }
        }
    }
}
