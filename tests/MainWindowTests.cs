using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ralbevan;
using Support;
using Xunit;

namespace Tests
{
    [Collection("Program")]
    public class MainWindowTests
    {
        /// <summary>
        /// The job tree and the main window are built with all their controls, with no dialog on
        /// the way: SiteSelect on a documents folder where a first run has left the language's
        /// template folder and the report template (named as the program names them), SiteViewer
        /// on a site folder. The base folder SiteSelect is given is made for it.
        /// </summary>
        [Fact]
        public void SiteSelectAndSiteViewerAreCreated()
        {
            CaldeRex settings = CaldeRex.Instance;
            settings.MyDocumentsFolder = Ui.NewFolder();
            settings.CurrentLanguage = 0;
            settings.BaseFolder = Path.Combine(settings.MyDocumentsFolder, "Jobs");
            string product = settings.MyDocumentsFolder + EmbeddedStrings.ReadPackedString(27) + Application.ProductName;
            Directory.CreateDirectory(product + EmbeddedStrings.ReadPackedString(2504) + settings.CurrentLanguage);
            File.WriteAllText(product + EmbeddedStrings.ReadPackedString(2962) + EmbeddedStrings.ReadPackedString(31119), "<Root/>");
            var dialogs = new List<string>();
            SiteSelect select = null;
            SiteViewer viewer = null;
            Ui.Answer(f =>
            {
                dialogs.Add(f.GetType().Name + " " + f.Text);
                f.Close();
                return true;
            }, () =>
            {
                select = new SiteSelect();
                viewer = new SiteViewer(Ui.NewFolder(), new List<SiteViewer.SiteSurvey>());
            });
            Assert.Empty(dialogs);
            Assert.True(Directory.Exists(settings.BaseFolder));
            Assert.Single(Ui.All(select).OfType<TreeView>());
            Assert.Equal(4, Ui.All(viewer).OfType<DataGridView>().Count());
            select.Dispose();
            viewer.Dispose();
        }
    }
}
