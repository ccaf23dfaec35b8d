/*
 * Regenerates the six per-level XML structure files (Company, Client, Site, Survey, Observations,
 * Freetext) from the form's element, template and format lists, then writes a plain-text summary
 * of their fields. BuildStructureFiles either rewrites every structure file outright, or in merge
 * mode writes each level to a temporary copy under MergeTemp and compares it with the file on
 * disk, rewriting all six with a modification date if any comparison fails. Either path then calls
 * ExportStructure, which reads each level back and hands the lists to WriteTemplateData to emit
 * the text lines.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Ralbevan
{
    public partial class CreateStructure : Form
    {
        #region supporting methods
        /// <summary>
        /// Writes one indented line per field of a level, in the order given by XMLformat, labelled
        /// with the matching description from MasterInfo; the caller writes the level heading
        /// first, and the stream stays open for the next level.
        /// </summary>
        public void WriteTemplateData(StreamWriter sw, List<RDXMLTemplateElement> MasterInfo, List<XMLutilities.RDXMLElement> XMLformat)
        {
            for (int j = 0; j < XMLformat.Count; j++)
            {
                // The Organisation entry is left out of the summary for every level.
                if (XMLformat[j].Name != "Organisation")
                {
                    // Matches the template's DBFieldName against the structure element's Name; if
                    // several template entries share a name, the first in list order is used.
                    RDXMLTemplateElement loc = MasterInfo.Find(x => x.DBFieldName == XMLformat[j].Name);
                    if (loc.Description != null)    // strip off "Please enter"
                    {
                        string text = loc.Description;
                        // Replace is case-sensitive and removes every occurrence of the exact
                        // phrase, so "Please enter a postcode" becomes "postcode", while "Please
                        // enter the date" is written unchanged because it lacks "a ".
                        text = text.Replace("Please enter a ", "");
                        // Produces lines such as "  Postcode: postcode"; fields with no
                        // description go to the else branch and are written as the bare name.
                        sw.WriteLine("  " + XMLformat[j].Name + ": " + text);
                    }
                    else
                        sw.WriteLine("  " + XMLformat[j].Name);
                }
            }
            // The blank line separates this level's block from the next heading.
            sw.WriteLine("");
        }

        /// <summary>
        /// Writes the field summary for all six levels in a fixed order, each as a heading line
        /// followed by WriteTemplateData output. Descriptions come from DataFolder\CreateTemp.xml
        /// and field order from each level's structure file, so the summary reflects whatever
        /// structure files are on disk when it runs.
        /// </summary>
        private void ExportStructure()
        {
            // UTF! always for all files

            xmlUtilities = new XMLutilities();
            // The false argument replaces any existing summary instead of appending, and the text
            // is written as UTF-8 to the documents folder under a name built from the product
            // name.
            StreamWriter sw = new StreamWriter(CaldeRexHost.MyDocumentsFolder + "\\" + Application.ProductName + "XMLtemplate.txt", false, Encoding.UTF8);
            List<RDXMLTemplateElement> D = new List<RDXMLTemplateElement>();
            List<XMLutilities.RDXMLElement> XMLFormat = new List<XMLutilities.RDXMLElement>();
            // The same CreateTemp.xml is read once per level, selecting the level by the section
            // name passed in; only these template reads pass the extra true argument.
            xmlUtilities.ReadFileRDK(DataFolder + "\\CreateTemp.xml", "Company", ref D, true);
            xmlUtilities.ReadFileRDK(DataFolder + "\\XML file types.xml", "Company", ref XMLFormat);
            sw.WriteLine("Company");
            WriteTemplateData(sw, D, XMLFormat);

            // Each level starts from new empty lists rather than reusing the previous level's
            // lists.
            D = new List<RDXMLTemplateElement>();
            XMLFormat = new List<XMLutilities.RDXMLElement>();
            xmlUtilities.ReadFileRDK(DataFolder + "\\CreateTemp.xml", "Client", ref D, true);
            xmlUtilities.ReadFileRDK(DataFolder + "\\XML file types Client.xml", "Client", ref XMLFormat);
            sw.WriteLine("Client");
            WriteTemplateData(sw, D, XMLFormat);

            D = new List<RDXMLTemplateElement>();
            XMLFormat = new List<XMLutilities.RDXMLElement>();
            xmlUtilities.ReadFileRDK(DataFolder + "\\CreateTemp.xml", "Site", ref D, true);
            xmlUtilities.ReadFileRDK(DataFolder + "\\XML file types Site.xml", "Site", ref XMLFormat);
            sw.WriteLine("Site");
            WriteTemplateData(sw, D, XMLFormat);

            D = new List<RDXMLTemplateElement>();
            XMLFormat = new List<XMLutilities.RDXMLElement>();
            xmlUtilities.ReadFileRDK(DataFolder + "\\CreateTemp.xml", "Survey", ref D, true);
            xmlUtilities.ReadFileRDK(DataFolder + "\\XML file types Survey.xml", "Survey", ref XMLFormat);
            sw.WriteLine("Survey");
            WriteTemplateData(sw, D, XMLFormat);

            D = new List<RDXMLTemplateElement>();
            XMLFormat = new List<XMLutilities.RDXMLElement>();
            xmlUtilities.ReadFileRDK(DataFolder + "\\CreateTemp.xml", "Observations", ref D, true);
            xmlUtilities.ReadFileRDK(DataFolder + "\\XML file types Observation.xml", "Observations", ref XMLFormat);
            sw.WriteLine("Observations");
            WriteTemplateData(sw, D, XMLFormat);

            D = new List<RDXMLTemplateElement>();
            XMLFormat = new List<XMLutilities.RDXMLElement>();
            xmlUtilities.ReadFileRDK(DataFolder + "\\CreateTemp.xml", "Freetext", ref D, true);
            xmlUtilities.ReadFileRDK(DataFolder + "\\XML file types Freetext.xml", "Freetext", ref XMLFormat);
            sw.WriteLine("Freetext");
            WriteTemplateData(sw, D, XMLFormat);

            sw.Flush();
            sw.Close();
        }

        /// <summary>
        /// Rewrites the level structure files and then regenerates the text summary; overwrite true
        /// writes them straight from the template and format lists, false writes dated copies and
        /// compares them first.
        /// </summary>
        private void BuildStructureFiles(bool overwrite)
        {
            xmlUtilities = new XMLutilities();

            // MergeTemp holds the temporary copy written for each comparison and is removed again
            // at the end of the method.
            if (!Directory.Exists(DataFolder + "\\MergeTemp"))
            {
                DirectoryInfo DI = Directory.CreateDirectory(DataFolder + "\\MergeTemp");
            }

            // In overwrite mode each file is written with the overload that takes no element list
            // and no date, and no comparison is made.
            if (overwrite)
            {
                string datemodified = DateTime.Now.ToString("yyyy-MM-dd");
                xmlUtilities.WriteFile(DataFolder + "\\XML file types.xml", XMLFileType.Company,
                    "Company", this.companyTemplates, this.companyFormat);
                xmlUtilities.WriteFile(DataFolder + "\\XML file types Client.xml", XMLFileType.Client,
                    "Client", this.clientTemplates, this.clientFormat);
                xmlUtilities.WriteFile(DataFolder + "\\XML file types Site.xml", XMLFileType.Site,
                    "Site", this.siteTemplates, this.siteFormat);
                xmlUtilities.WriteFile(DataFolder + "\\XML file types Survey.xml", XMLFileType.Survey,
                    "Survey", this.surveyTemplates, this.attributeElements);
                // Observations use a separate writer and take nodeElements as their format list,
                // just as Survey takes attributeElements.
                xmlUtilities.WriteObservationFile(DataFolder + "\\XML file types Observation.xml", XMLFileType.Observation,
                    "Observations", this.observationTemplates, this.nodeElements);
                xmlUtilities.WriteFile(DataFolder + "\\XML file types Freetext.xml", XMLFileType.Freetext,
                    "Freetext", this.freetextTemplates, this.freetextFormat);
            }
            else
            {
                // criterion is passed unchanged to every binaryFileCompare call; ok turns false at
                // the first level for which binaryFileCompare returns false.
                const long criterion = 80;
                bool ok = true;
                // The date string is taken once so every file written in this run carries the same
                // value.
                DateTime dt = DateTime.Now;
                string datemodified = dt.ToString("yyyy-MM-dd");

                // Every level reuses the same temporary path, MergeTemp\CreateTemp.xml, which is
                // then compared with that level's structure file.
                xmlUtilities.WriteFile(XMLFileType.Company,
                    DataFolder + "\\MergeTemp\\" + "CreateTemp.xml",
                    "Company",
                    companyElements, companyTemplates, companyFormat, datemodified);

                if (!xmlUtilities.binaryFileCompare(
                    DataFolder + "\\MergeTemp\\" + "CreateTemp.xml",
                    DataFolder + "\\XML file types.xml",
                    criterion))
                    ok = false;

                // Later levels are written and compared only while ok is still true; for example,
                // if Site fails, Survey, Observations and Freetext are skipped, since all six
                // files are rewritten below anyway.
                if (ok)
                {
                    xmlUtilities.WriteFile(XMLFileType.Client,
                        DataFolder + "\\MergeTemp\\" + "CreateTemp.xml", "Client",
                        clientElements, clientTemplates, clientFormat, datemodified);

                    if (!xmlUtilities.binaryFileCompare(
                        DataFolder + "\\MergeTemp\\" + "CreateTemp.xml",
                        DataFolder + "\\XML file types Client.xml",
                        criterion))
                        ok = false;
                }

                if (ok)
                {
                    xmlUtilities.WriteFile(XMLFileType.Site,
                        DataFolder + "\\MergeTemp\\" + "CreateTemp.xml", "Site",
                        siteElements, siteTemplates, siteFormat, datemodified);

                    if (!xmlUtilities.binaryFileCompare(
                        DataFolder + "\\MergeTemp\\" + "CreateTemp.xml",
                        DataFolder + "\\XML file types Site.xml",
                        criterion))
                        ok = false;
                }

                if (ok)
                {
                    xmlUtilities.WriteFile(XMLFileType.Survey,
                        DataFolder + "\\MergeTemp\\" + "CreateTemp.xml", "Survey",
                        surveyElements, surveyTemplates, attributeElements, datemodified);

                    if (!xmlUtilities.binaryFileCompare(
                        DataFolder + "\\MergeTemp\\" + "CreateTemp.xml",
                        DataFolder + "\\XML file types Survey.xml",
                        criterion))
                        ok = false;
                }

                // The temporary copy is deleted between the Survey and Observations steps, so the
                // observation writer starts with no file at that path; File.Delete does not throw
                // when the file is absent.
                File.Delete(DataFolder + "\\MergeTemp\\" + "CreateTemp.xml");

                if (ok)
                {
                    xmlUtilities.WriteObservationFile(XMLFileType.Observation,
                        DataFolder + "\\MergeTemp\\" + "CreateTemp.xml", "Observations",
                        observationElements, observationTemplates, nodeElements, datemodified);

                    if (!xmlUtilities.binaryFileCompare(
                        DataFolder + "\\MergeTemp\\" + "CreateTemp.xml",
                        DataFolder + "\\XML file types Observation.xml",
                        criterion))
                        ok = false;
                }

                if (ok)
                {
                    xmlUtilities.WriteFile(XMLFileType.Freetext,
                        DataFolder + "\\MergeTemp\\" + "CreateTemp.xml", "Freetext",
                        freetextElements, freetextTemplates, freetextFormat, datemodified);

                    if (!xmlUtilities.binaryFileCompare(
                        DataFolder + "\\MergeTemp\\" + "CreateTemp.xml",
                        DataFolder + "\\XML file types Freetext.xml",
                        criterion))
                        ok = false;
                }
                // A single mismatch causes every level to be rewritten from the current element,
                // template and format lists with the shared date, not only the level that
                // differed.
                if (!ok)
                {
                    // they are different as far as the database structure is concerned
                    // overwrite the structure files with the dated files from the database
                    xmlUtilities.WriteFile(XMLFileType.Company,
                        DataFolder + "\\XML file types.xml",
                        "Company",
                        companyElements, companyTemplates, companyFormat, datemodified);
                    xmlUtilities.WriteFile(XMLFileType.Client,
                        DataFolder + "\\XML file types Client.xml", "Client",
                        clientElements, clientTemplates, clientFormat, datemodified);
                    xmlUtilities.WriteFile(XMLFileType.Site,
                        DataFolder + "\\XML file types Site.xml", "Site",
                        siteElements, siteTemplates, siteFormat, datemodified);
                    xmlUtilities.WriteFile(XMLFileType.Survey,
                        DataFolder + "\\XML file types Survey.xml", "Survey",
                        surveyElements, surveyTemplates, attributeElements, datemodified);
                    xmlUtilities.WriteObservationFile(XMLFileType.Observation,
                        DataFolder + "\\XML file types Observation.xml", "Observations",
                        observationElements, observationTemplates, nodeElements, datemodified);
                    xmlUtilities.WriteFile(XMLFileType.Freetext,
                        DataFolder + "\\XML file types Freetext.xml", "Freetext",
                        freetextElements, freetextTemplates, freetextFormat, datemodified);
                }
            }

            // The summary is regenerated in both modes, after the structure files have been
            // written.
            ExportStructure();

            // Removes the MergeTemp folder created at the start of the method.
            xmlUtilities.delDir(DataFolder + "\\MergeTemp");
        }
    }
#endregion
}
