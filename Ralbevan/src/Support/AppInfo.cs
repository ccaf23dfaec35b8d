using System.Reflection;
using System.Windows.Forms;

namespace Support
{
    /// <summary>The running program's version, company and product names, from its assembly.</summary>
    public class AppInfo
    {
        public string Version
        {
            get { return Assembly.GetEntryAssembly().GetName().Version.ToString(); }
        }

        public string CompanyName
        {
            get { return Application.CompanyName; }
        }

        public string ProductName
        {
            get { return Application.ProductName; }
        }
    }
}
