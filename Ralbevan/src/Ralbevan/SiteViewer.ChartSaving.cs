/*
 * Writes chart cursor settings and per-well records to XML files. ApplyCalloutPosition reads saved
 * coordinates for a callout from child elements chosen by ViewMode. SaveChartXmlIfEnabled runs
 * only when IsDirty is true; it calls UpdateSeriesData, which clears the CursorLocations node and
 * refills it through SaveAnnotations, and then saves configDocument to currentFilePath.
 * EnsureFileEntries, SaveGridRows and SaveGridRowsTo each set the shared SurveyXml field to a new
 * document and write RawImageData.XML with one Well element per well. Their exceptions are shown
 * in a message box and logged through caldeRex, not rethrown.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Xml;
using System.Xml.XPath;

namespace Ralbevan
{
    public partial class SiteViewer : Form
    {
        /// <summary>
        /// ViewMode picks the elements to read. For X, modes 0, 2 and 4 use AxisXLeftMost and modes
        /// 1, 3 and 5 use AxisX22_5C. For Y, mode 0 uses AxisY112C, mode 1 uses AxisY07_5C and
        /// every other mode uses AxisY22_5C. The selected child must exist, because its InnerText
        /// is read directly.
        /// </summary>
        private void ApplyCalloutPosition(XmlNode cursorSettingNode, ref CalloutAnnotation anno)
        {
            //gets the coordinates of move over cursor annotation
            XmlNode xValNode = cursorSettingNode.CloneNode(false);
            XmlNode yValNode = cursorSettingNode.CloneNode(false);

            switch (ViewMode)
            {
                case 0:
                case 2:
                case 4:
                    xValNode = cursorSettingNode.SelectSingleNode("AxisXLeftMost");
                    break;
                case 1:
                case 3:
                case 5:
                    xValNode = cursorSettingNode.SelectSingleNode("AxisX22_5C");
                    break;
            }

            switch (ViewMode)
            {
                case 0:
                    yValNode = cursorSettingNode.SelectSingleNode("AxisY112C");
                    break;
                case 1:
                    yValNode = cursorSettingNode.SelectSingleNode("AxisY07_5C");
                    break;
                default:
                    yValNode = cursorSettingNode.SelectSingleNode("AxisY22_5C");
                    break;
            }

            // Parsing uses the invariant culture, so "12.5" is read the same way whatever the
            // machine locale is.
            double X = System.Convert.ToDouble(xValNode.InnerText, System.Globalization.CultureInfo.InvariantCulture);
            double Y = System.Convert.ToDouble(yValNode.InnerText, System.Globalization.CultureInfo.InvariantCulture);

            // A stored zero counts as unset and keeps the annotation's current coordinate. For
            // example, X = 0 and Y = 40 moves only Y.
            if (X != 0)
            {
                anno.X = X;
            }

            if (Y != 0)
            {
                anno.Y = Y;
            }

        }

        /// <summary>
        /// UpdateSeriesData must run before Save so the saved document holds the current cursor
        /// annotations. IsDirty is not cleared here.
        /// </summary>
        private void SaveChartXmlIfEnabled()
        {
            if (IsDirty == true)
            {
                UpdateSeriesData();
                configDocument.Save(currentFilePath);              
            }
        }

        private void UpdateSeriesData()
        {
            try
            {
                //highest level save all cursor settings
                if (chart.Series.Count > 0)
                {
                    XmlNode tempNode;

                    // Only the first series is checked. A name equal to PostCode selects
                    // MouseTracking, one equal to AddressLine selects MouseClickDown, and any
                    // other name selects MouseClickUp.
                    if (chart.Series[0].Name == PostCode)
                    {
                        tempNode = configDocument.DocumentElement.SelectSingleNode("MouseTracking");
                    }
                    else if (chart.Series[0].Name == AddressLine)
                    {
                        tempNode = configDocument.DocumentElement.SelectSingleNode("MouseClickDown");
                    }
                    else
                    {
                        tempNode = configDocument.DocumentElement.SelectSingleNode("MouseClickUp");
                    }

                    XmlNode tempNode2 = tempNode.SelectSingleNode("CursorLocations");

                    // RemoveAll drops the old children and attributes, so the annotations written
                    // next replace the previous entries instead of adding to them.
                    if (tempNode2.HasChildNodes)
                    {
                        tempNode2.RemoveAll();
                    }

                    SaveAnnotations(ref configDocument, ref tempNode2);
                }
            }
            catch (Exception ex)
            {
                // Failures are reported and logged here, so SaveChartXmlIfEnabled still goes on to
                // save configDocument.
                MessageBox.Show("Could not load site settings: " + ex.Message);
                caldeRex.AppendToExceptionFile(ex);
            }
        }

        /// <summary>
        /// RawImageData.XML sits in the same directory as xmlFilePath. If it is missing, a file
        /// with an empty RawImageData root is created first. Each child of WellPlateSettings/Wells
        /// in configDocument is then matched to a Well by its WellID text, and only wells with no
        /// match are added, so repeated calls create no duplicates. The method returns true only if
        /// every step through the final save succeeds.
        /// </summary>
        private bool EnsureFileEntries(string xmlFilePath)
        {
            // SurveyXml is replaced before any work, so after a failure it holds whatever was
            // built up to that point.
            SurveyXml = new XmlDocument();

            bool success = false;

            try
            {
                if (System.IO.File.Exists(System.IO.Path.GetDirectoryName(xmlFilePath) + "\\RawImageData.XML") == false)
                {
                    XmlDeclaration declaration = SurveyXml.CreateXmlDeclaration("1.0", null, null);
                    SurveyXml.AppendChild(declaration);

                    XmlElement siteSetupElement_1 = SurveyXml.CreateElement("RawImageData");
                    SurveyXml.AppendChild(siteSetupElement_1);

                    // The new file is saved here and then loaded back on the next step, so both
                    // paths continue from the file on disk.
                    SurveyXml.Save(System.IO.Path.GetDirectoryName(xmlFilePath) + "\\RawImageData.XML");
                }

                SurveyXml.Load(System.IO.Path.GetDirectoryName(xmlFilePath) + "\\RawImageData.XML");

                XmlNode siteSettingsWellNode = configDocument.SelectSingleNode("WellPlateSettings/Wells");

                foreach (XmlNode wellNode in siteSettingsWellNode.ChildNodes)
                {
                    XmlNode loc_WellIDNode = wellNode.SelectSingleNode(_locationWellId);

                    XmlNode RawDocElement = SurveyXml.SelectSingleNode("RawImageData");

                    XmlNode ExistingWellNode = RawDocElement.SelectSingleNode("Well[WellID='" + xmlUtilities.WrapXPathString(loc_WellIDNode.InnerText) + "']");

                    if (ExistingWellNode == null)
                    {
                        XmlElement newWellElement = SurveyXml.CreateElement("Well");
                        XmlElement WellNamesNode = SurveyXml.CreateElement("TimeSeriesName");
                        XmlElement WellIDNode = SurveyXml.CreateElement(_locationWellId);
                        XmlElement has_Images = SurveyXml.CreateElement("AnalyzeWell");

                        // New entries take the time series name from the file name: a path ending
                        // in Run1.xml gives "Run1". AnalyzeWell starts as "True".
                        WellNamesNode.InnerText = Path.GetFileNameWithoutExtension(xmlFilePath);
                        WellIDNode.InnerText = loc_WellIDNode.InnerText;
                        has_Images.InnerText = bool.TrueString;

                        newWellElement.AppendChild(WellNamesNode);
                        XmlNode aw_WellIDNode = newWellElement.AppendChild(WellIDNode);
                        XmlNode aw_has_Images = newWellElement.AppendChild(has_Images);

                        RawDocElement.AppendChild(newWellElement);
                    }
                }

                // The file is saved even when no wells were added.
                SurveyXml.Save(System.IO.Path.GetDirectoryName(xmlFilePath) + "\\RawImageData.XML");

                success = true;
            }
            catch (Exception ex)
            {
                DialogResult result = MessageBox.Show("Unable to create RawImageXML.  Exception encountered: " + ex.Message);
                caldeRex.AppendToExceptionFile(ex);
            }

            return success;
        }

        /// <summary>
        /// Rebuilds RawImageData.XML in currentSurveyPath from scratch and overwrites any earlier
        /// content. Each DetailGrid row becomes one Well, in row order. Column 0 is the well id,
        /// column 1 the time series name and column 2 the AnalyzeWell text. Every one of these
        /// cells needs a non-null Value, because ToString is called on it.
        /// </summary>
        private void SaveGridRows()
        {
            SurveyXml = new XmlDocument();

            try
            {
                XmlDeclaration declaration = SurveyXml.CreateXmlDeclaration("1.0", null, null);
                XmlNode node1 = SurveyXml.AppendChild(declaration);

                XmlElement siteSetupElement_1 = SurveyXml.CreateElement("RawImageData");
                XmlNode node2 = SurveyXml.AppendChild(siteSetupElement_1);

                // An empty grid still writes a file, with only the RawImageData root.
                for (int i = 0; i < DetailGrid.Rows.Count; i++)
                {
                    XmlElement newWellElement = SurveyXml.CreateElement("Well");
                    XmlElement WellNamesNode = SurveyXml.CreateElement("TimeSeriesName");
                    XmlElement WellIDNode = SurveyXml.CreateElement(_locationWellId);
                    XmlElement has_Images = SurveyXml.CreateElement("AnalyzeWell");

                    WellNamesNode.InnerText = DetailGrid.Rows[i].Cells[1].Value.ToString();
                    WellIDNode.InnerText = DetailGrid.Rows[i].Cells[0].Value.ToString();
                    has_Images.InnerText = DetailGrid.Rows[i].Cells[2].Value.ToString();

                    XmlNode aw_TimeNode = newWellElement.AppendChild(WellNamesNode);
                    XmlNode aw_WellIDNode = newWellElement.AppendChild(WellIDNode);
                    XmlNode aw_has_Images = newWellElement.AppendChild(has_Images);

                    XmlNode aw_siteSetup = siteSetupElement_1.AppendChild(newWellElement);
                }

                SurveyXml.Save(currentSurveyPath + "\\RawImageData.XML");
            }
            catch (Exception ex)
            {
                DialogResult result = MessageBox.Show("Unable to create RawImageXML.  Exception encountered: " + ex.Message);
                caldeRex.AppendToExceptionFile(ex);
            }
        }

        /// <summary>
        /// Writes the same RawImageData.XML content as SaveGridRows, built from DetailGrid rows in
        /// the same column order, but into the timesetupFileDir directory given by the caller.
        /// </summary>
        private void SaveGridRowsTo(string timesetupFileDir)
        {
            SurveyXml = new XmlDocument();

            try
            {
                XmlDeclaration declaration = SurveyXml.CreateXmlDeclaration("1.0", null, null);
                XmlNode node1 = SurveyXml.AppendChild(declaration);

                XmlElement siteSetupElement_1 = SurveyXml.CreateElement("RawImageData");
                XmlNode node2 = SurveyXml.AppendChild(siteSetupElement_1);

                for (int i = 0; i < DetailGrid.Rows.Count; i++)
                {
                    XmlElement newWellElement = SurveyXml.CreateElement("Well");
                    XmlElement WellNamesNode = SurveyXml.CreateElement("TimeSeriesName");
                    XmlElement WellIDNode = SurveyXml.CreateElement(_locationWellId);
                    XmlElement has_Images = SurveyXml.CreateElement("AnalyzeWell");

                    WellNamesNode.InnerText = DetailGrid.Rows[i].Cells[1].Value.ToString();
                    WellIDNode.InnerText = DetailGrid.Rows[i].Cells[0].Value.ToString();
                    has_Images.InnerText = DetailGrid.Rows[i].Cells[2].Value.ToString();

                    XmlNode aw_TimeNode = newWellElement.AppendChild(WellNamesNode);
                    XmlNode aw_WellIDNode = newWellElement.AppendChild(WellIDNode);
                    XmlNode aw_has_Images = newWellElement.AppendChild(has_Images);

                    XmlNode aw_siteSetup = siteSetupElement_1.AppendChild(newWellElement);
                }

                // The fixed file name is joined to the directory with a backslash, so
                // timesetupFileDir should not end with one.
                SurveyXml.Save(timesetupFileDir + "\\RawImageData.XML");
            }
            catch (Exception ex)
            {
                DialogResult result = MessageBox.Show("Unable to create RawImageXML.  Exception encountered: " + ex.Message);
                caldeRex.AppendToExceptionFile(ex);
            }
        }
    }
}
