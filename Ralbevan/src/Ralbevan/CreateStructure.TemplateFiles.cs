/*
 * Loads template elements and formats from two XML files, shows the elements of the chosen
 * structure type in a grid and tree, and writes the stored templates back out. LoadTemplateFiles
 * creates xmlUtilities and fills every list and format that OnFileTypeChanged and
 * WriteTemplateData later read. Each of the six categories uses one packed-string section key for
 * its element read, its format read and its write, which keeps the three paired. The grid's row
 * headers carry element names, which UpdateCreateButton checks against existingPageNames.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Xml;

namespace Ralbevan
{
    public partial class CreateStructure : Form
    {
        #region Events
        /// <summary>
        /// Casts the combo index to XMLFileType, fills the grid from that type's stored list and
        /// adds a tree node for it. Company, Client, Site and Survey pass true to
        /// AddProjectDataTreeNodes, while Observation and Freetext pass false. An index outside the
        /// enum falls to default, which leaves the grid and tree unchanged even though the options
        /// panel and buttons were already made available.
        /// </summary>
        void OnFileTypeChanged(object sender, EventArgs e)
        {
            TreeNodeCollection treeNodeCollection = structureTree.Nodes;
            TreeNode treeTemplateSelected = null;

            OptionsGroupBox.Visible = true;

            ImportButton.Enabled = true;
            RemoveButton.Enabled = true;
            RefreshButton.Enabled = true;

            // Collapsing first means the node expanded below is the only one left open.
            structureTree.CollapseAll();

            switch((XMLFileType)StructureComboBox.SelectedIndex)
            {
                case XMLFileType.Company:
                    PopulateElementGrid(companyTemplates);
                    treeTemplateSelected = AddNode(treeNodeCollection, companyLabel, false);
                    AddProjectDataTreeNodes(true);
                    break;
                case XMLFileType.Client:
                    PopulateElementGrid(clientTemplates);
                    treeTemplateSelected = AddNode(treeNodeCollection, clientLabel, false);
                    AddProjectDataTreeNodes(true);

                    break;
                case XMLFileType.Site:
                    PopulateElementGrid(siteTemplates);
                    treeTemplateSelected = AddNode(treeNodeCollection, descriptionText, false);
                    AddProjectDataTreeNodes(true);

                    break;
                case XMLFileType.Survey:
                    PopulateElementGrid(surveyTemplates);
                    treeTemplateSelected = AddNode(treeNodeCollection, pathText, false);
                    AddProjectDataTreeNodes(true);
                    break;
                case XMLFileType.Observation:
                    PopulateElementGrid(observationTemplates);
                    treeTemplateSelected = AddNode(treeNodeCollection, fileNameText, false);
                    AddProjectDataTreeNodes(false);
                    break;
                case XMLFileType.Freetext:
                    PopulateElementGrid(freetextTemplates);
                    treeTemplateSelected = AddNode(treeNodeCollection, footerText, false);
                    AddProjectDataTreeNodes(false);
                    break;
                default:
                    break;
            }

            // The node stays null in the default case, and a node with no children is not
            // expanded.
            if (treeTemplateSelected != null)
            {
                if (treeTemplateSelected.Nodes.Count > 0)
                    treeTemplateSelected.Expand();
            }

            // Rechecks the create button against the name in the current row's header; this is
            // skipped when the grid has no current row, for example after an empty list.
            if (dataGrid.CurrentRow != null)
                UpdateCreateButton(dataGrid.Rows[dataGrid.CurrentRow.Index].HeaderCell.Value.ToString());
        }
        #endregion
        #region Functions
        /// <summary>
        /// PageNameMatcher holds the expected name, and its IsExpectedName is the predicate for
        /// FindIndex. If a match sits at index 2, FindIndex returns 2 and the button is disabled;
        /// with no match it returns -1 and the button is enabled.
        /// </summary>
        void UpdateCreateButton(string ElementName)
        {
            PageNameMatcher matcher = new PageNameMatcher();
            matcher.ExpectedName = ElementName;

            if (existingPageNames.FindIndex(new Predicate<string>(matcher.IsExpectedName)) >= 0)
            {
                createButton2.Enabled = false;
                return;
            }

            createButton2.Enabled = true;
        }

        #region helper functions
        /// <summary>
        /// Setting RowCount to 0 clears the grid, so the row added on pass i is addressed as
        /// Rows[i]. Each element's Value goes in the first cell and its Name in the row header. An
        /// empty list leaves the grid with no rows.
        /// </summary>
        void PopulateElementGrid(List<RDXMLTemplateElement> TemplateElement)
        {
            dataGrid.RowCount = 0;

            for (int i = 0; i < TemplateElement.Count; i++)
            {
                dataGrid.Rows.Add(new object[] { TemplateElement[i].Value });
                // OnFileTypeChanged reads this header value back as the element name for
                // UpdateCreateButton.
                dataGrid.Rows[i].HeaderCell.Value = TemplateElement[i].Name;
                dataGrid.Rows[i].HeaderCell.ToolTipText = elementToolTip;
                dataGrid.Rows[i].Cells[0].ToolTipText = elementToolTip;
            }
        }
        #endregion

        #region Initializtion
        /// <summary>
        /// Makes sure both files exist, then reads six sections of each. From openTagText it fills
        /// the default element lists plus cellTemplates; from closeTagText it fills the stored
        /// template lists and, with ReadFileRDS, the format lists.
        /// </summary>
        void LoadTemplateFiles()
        {
            // Check if files exist
            if (!File.Exists(openTagText))
            {
                // When the first file is missing, both are saved; the next check covers the case
                // where only the second file is missing.
                SaveConfiguration(openTagText);
                SaveConfiguration(closeTagText);
            }

            if (!File.Exists(closeTagText))
            {
                SaveConfiguration(closeTagText);
            }


            // A fresh XMLutilities instance is created on each load, and WriteTemplateData uses
            // it.
            xmlUtilities = new XMLutilities();

            // load data templates
            xmlUtilities.ReadFileRDK(openTagText, Support.EmbeddedStrings.ReadPackedString(31493), ref defaultCompanyElements, true);
            xmlUtilities.ReadFileRDK(openTagText, Support.EmbeddedStrings.ReadPackedString(37097), ref defaultClientElements, true);
            xmlUtilities.ReadFileRDK(openTagText, Support.EmbeddedStrings.ReadPackedString(36867), ref defaultSiteElements, true);
            xmlUtilities.ReadFileRDK(openTagText, Support.EmbeddedStrings.ReadPackedString(2563), ref cellTemplates, true);
            xmlUtilities.ReadFileRDK(openTagText, Support.EmbeddedStrings.ReadPackedString(77389), ref defaultObservationElements, true);
            xmlUtilities.ReadFileRDK(openTagText, Support.EmbeddedStrings.ReadPackedString(77414), ref defaultFreetextElements, true);

            // load data storage file
            xmlUtilities.ReadFileRDK(closeTagText, Support.EmbeddedStrings.ReadPackedString(31493), ref companyTemplates, true);
            // These reads use the same six section keys as the default reads, but they target the
            // stored lists shown in the grid and written back out.
            xmlUtilities.ReadFileRDK(closeTagText, Support.EmbeddedStrings.ReadPackedString(37097), ref clientTemplates, true);
            xmlUtilities.ReadFileRDK(closeTagText, Support.EmbeddedStrings.ReadPackedString(36867), ref siteTemplates, true);
            xmlUtilities.ReadFileRDK(closeTagText, Support.EmbeddedStrings.ReadPackedString(2563), ref surveyTemplates, true);
            xmlUtilities.ReadFileRDK(closeTagText, Support.EmbeddedStrings.ReadPackedString(77389), ref observationTemplates, true);
            xmlUtilities.ReadFileRDK(closeTagText, Support.EmbeddedStrings.ReadPackedString(77414), ref freetextTemplates, true);

            // These formats pair with the stored lists by section key, so each list is written
            // with the format read for it.
            xmlUtilities.ReadFileRDS(closeTagText, Support.EmbeddedStrings.ReadPackedString(31493), ref companyFormat);
            xmlUtilities.ReadFileRDS(closeTagText, Support.EmbeddedStrings.ReadPackedString(37097), ref clientFormat);
            xmlUtilities.ReadFileRDS(closeTagText, Support.EmbeddedStrings.ReadPackedString(36867), ref siteFormat);
            xmlUtilities.ReadFileRDS(closeTagText, Support.EmbeddedStrings.ReadPackedString(2563), ref attributeElements);
            xmlUtilities.ReadFileRDS(closeTagText, Support.EmbeddedStrings.ReadPackedString(77389), ref nodeElements);
            xmlUtilities.ReadFileRDS(closeTagText, Support.EmbeddedStrings.ReadPackedString(77414), ref freetextFormat);
        }
        #endregion

        #region Data I/O


        /// <summary>
        /// Writes the start of the document, then the six sections in the same order and with the
        /// same keys as the load, each from its stored list and matching format, and then the end.
        /// </summary>
        public void WriteTemplateData(string FileName)
        {
            // The writer is created on FileName and passed by ref to every xmlUtilities call, so
            // the sections go into one document in call order.
            XmlTextWriter writer = new XmlTextWriter(FileName, System.Text.Encoding.Default);


            // Begin Document
            xmlUtilities.WriteTemplateStart(ref writer);
            // Write Company
            xmlUtilities.WriteTemplateFileSection(ref writer, Support.EmbeddedStrings.ReadPackedString(31493), companyTemplates, companyFormat);

            // Write Client Information            
            xmlUtilities.WriteTemplateFileSection(ref writer, Support.EmbeddedStrings.ReadPackedString(37097), clientTemplates, clientFormat);

            // Write Site Information
            xmlUtilities.WriteTemplateFileSection(ref writer, Support.EmbeddedStrings.ReadPackedString(36867), siteTemplates, siteFormat);

            // Write Project information
            xmlUtilities.WriteTemplateFileSection(ref writer, Support.EmbeddedStrings.ReadPackedString(2563), surveyTemplates, attributeElements);

            // Write Observation Information
            xmlUtilities.WriteTemplateFileSection(ref writer, Support.EmbeddedStrings.ReadPackedString(77389), observationTemplates, nodeElements);

            // Write Freetext Information
            xmlUtilities.WriteTemplateFileSection(ref writer, Support.EmbeddedStrings.ReadPackedString(77414), freetextTemplates, freetextFormat);

            // End Document
            xmlUtilities.WriteTemplateEnd(ref writer);
        }
        #endregion
        #endregion
    }
}
