using System.Resources;

namespace Ralbevan
{
    /// <summary>
    /// The resource class of RalbeVan_res.resx (its two pictures are blank placeholders).
    /// </summary>
    internal static class RalbeVan_res
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Ralbevan.RalbeVan_res", typeof(RalbeVan_res).Assembly);
                }
                return resourceMan;
            }
        }
    }
}
