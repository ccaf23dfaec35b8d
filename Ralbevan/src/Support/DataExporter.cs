using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace Support
{
    /// <summary>
    /// The developer export behind Ctrl+Shift+Q and a marker file (also called PackageExporter):
    /// writes the texts SettingsManager holds for one language to a file, for the form that asks.
    /// </summary>
    internal class DataExporter
    {
        /// <summary>
        /// Writes folder\fileName in the tab-separated shape of FlexiSettings.txt: a first line
        /// naming the form and the language, then one "key, text" line for each text of that
        /// language in FlexiConfig.xml (LanguageTag&lt;language&gt;).
        /// </summary>
        public void Export(string folder, string fileName, string language, string formName)
        {
            XmlDocument config = new XmlDocument();
            config.Load(Ralbevan.CaldeRex.Instance.MyDocumentsFolder + "\\" + Application.ProductName + "\\FlexiConfig.xml");
            using (StreamWriter writer = new StreamWriter(folder + "\\" + fileName, false, Encoding.UTF8))
            {
                writer.WriteLine(formName + "\t" + language);
                foreach (XmlNode text in config.DocumentElement.SelectNodes("LanguageTag" + language + "/*"))
                {
                    writer.WriteLine(text.Name + "\t" + text.InnerText);
                }
            }
        }
    }
}
