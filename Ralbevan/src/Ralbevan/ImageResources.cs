using System.Drawing;

namespace Ralbevan
{
    /// <summary>The program's image resources: the splash picture, kept as an embedded PNG.</summary>
    internal static class ImageResources
    {
        internal static Image RENTADEX_Bellelorlogo_block
        {
            get { return Image.FromStream(typeof(ImageResources).Assembly.GetManifestResourceStream("Ralbevan.RENTADEX_Bellelorlogo_block.png")); }
        }
    }
}
