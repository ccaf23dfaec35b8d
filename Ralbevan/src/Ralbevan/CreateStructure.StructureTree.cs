/*
 * Writes, checks and displays the XML structure files for six categories: Company, Client, Site,
 * Survey, Observation and Freetext. BuildStructureFiles writes any missing category file under
 * DataFolder's Reports folder and then calls ExportStructure. createPandWFiles writes a template
 * file for each category and compares it with the matching Reports file, recording one flag per
 * category. createElementsList reads each Reports file back into that category's element list and
 * shows it in structureTree, with icons marking template matches and reserved names from LoadKeys.
 * The element lists, template lists, DataFolder and existingPageNames are class fields shared by
 * these methods.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Xml.Linq;
using System.Drawing;

using System.Runtime.CompilerServices;

namespace Ralbevan
{
    public partial class CreateStructure : Form
    {
        /// <summary>
        /// Appends six flags to result in the fixed order Company, Client, Site, Survey,
        /// Observation, Freetext, and returns true only when every comparison succeeded. Entries
        /// already in result are kept ahead of the new ones, so the caller must know where the six
        /// start.
        /// </summary>
        private Boolean createPandWFiles(ref List<Boolean> result)
        {
            Boolean done = true;
            xmlUtilities = new XMLutilities();
            // The comparisons below read files under Reports. DataFolder is joined by plain
            // concatenation, so it must already end with a path separator.
            if (!Directory.Exists(DataFolder + "Reports"))
            { Directory.CreateDirectory(DataFolder + "Reports"); }
            Boolean success = true;
            String CurrentDateTime;
            // The time is read once and passed to all six writes, so the files share one
            // timestamp, including the zone offset from "zzz".
            DateTime dt = System.DateTime.Now;
            CurrentDateTime = dt.ToString("yyyy/MM/dd HH:mm:ss zzz");

            // Each category follows the same pattern: write the template, compare it with the
            // Reports file through binaryFileCompare, and push the result. A failed compare clears
            // both the per-category flag and done.
            xmlUtilities.WriteFile(XMLFileType.Company, DataFolder + "CompanyTemplate.xml", "Company", companyElements, companyTemplates, companyFormat, CurrentDateTime);
            if (!xmlUtilities.binaryFileCompare(DataFolder + "CompanyTemplate.xml", DataFolder + @"Reports\CompanyWorkForm.xml.pml", 100))
                { success = false; done = false; }
            result.Add(success);

            success = true;
            xmlUtilities.WriteFile(XMLFileType.Client, DataFolder + "ClientTemplate.xml", "Client", clientElements, clientTemplates, clientFormat, CurrentDateTime);
            if (!xmlUtilities.binaryFileCompare(DataFolder + "ClientTemplate.xml", DataFolder + @"Reports\ClientWorkForm.xml.c1d", 100))
                { success = false; done = false; }
            result.Add(success);

            success = true;
            xmlUtilities.WriteFile(XMLFileType.Site, DataFolder + "SiteTemplate.xml", "Site", siteElements, siteTemplates, siteFormat, CurrentDateTime);
            if (!xmlUtilities.binaryFileCompare(DataFolder + "SiteTemplate.xml", DataFolder + @"Reports\SiteWorkForm.xml.r1a", 100))
                { success = false; done = false; }
            result.Add(success);

            success = true;
            // Survey passes attributeElements where the other categories pass their format list,
            // which matches the Survey call in BuildStructureFiles.
            xmlUtilities.WriteFile(XMLFileType.Survey, DataFolder + "SurveyTemplate.xml", "Survey", surveyElements, surveyTemplates, attributeElements, CurrentDateTime);
            if(!xmlUtilities.binaryFileCompare(DataFolder + "SurveyTemplate.xml", DataFolder + @"Reports\SurveyWorkForm.xml.ph7", 100))
                { success = false; done = false; }
            result.Add(success);

            success = true;
            // Observation goes through WriteObservationFile with nodeElements instead of the
            // generic WriteFile.
            xmlUtilities.WriteObservationFile(XMLFileType.Observation, DataFolder + "ObservationTemplate.xml", "Observation", observationElements, observationTemplates, nodeElements, CurrentDateTime);
            if (!xmlUtilities.binaryFileCompare(DataFolder + "ObservationTemplate.xml", DataFolder + @"Reports\ObservationWorkForm.xml.pdm", 100))
                { success = false; done = false; }
            result.Add(success);

            success = true;
            xmlUtilities.WriteFile(XMLFileType.Freetext, DataFolder + "FreetextTemplate.xml", "Freetext", freetextElements, freetextTemplates, freetextFormat, CurrentDateTime);
            if (!xmlUtilities.binaryFileCompare(DataFolder + "FreetextTemplate.xml", DataFolder + @"Reports\FreetextWorkForm.xml.eab", 100))
                { success = false; done = false; }
            result.Add(success);
            return done;
        }

        /// <summary>
        /// Creates only the Reports files that do not exist yet, so any existing file, including an
        /// edited one, is left as it is. ExportStructure then runs in every case, even when all six
        /// files were already present.
        /// </summary>
        private void BuildStructureFiles()
        {
            xmlUtilities = new XMLutilities();
            if (File.Exists(DataFolder + @"Reports\CompanyWorkForm.xml.pml") == false)
            {
                xmlUtilities.WriteFile(DataFolder + @"Reports\CompanyWorkForm.xml.pml", XMLFileType.Company, "Company", companyTemplates, companyFormat);
            }

            if (File.Exists(DataFolder + @"Reports\ClientWorkForm.xml.c1d") == false)
            {
                xmlUtilities.WriteFile(DataFolder + @"Reports\ClientWorkForm.xml.c1d", XMLFileType.Client, "Client", clientTemplates, clientFormat);
            }

            if (File.Exists(DataFolder + @"Reports\SiteWorkForm.xml.r1a") == false)
            {
                xmlUtilities.WriteFile(DataFolder + @"Reports\SiteWorkForm.xml.r1a", XMLFileType.Site, "Site", siteTemplates, siteFormat);
            }

            if (File.Exists(DataFolder + @"Reports\SurveyWorkForm.xml.ph7") == false)
            {
                xmlUtilities.WriteFile(DataFolder + @"Reports\SurveyWorkForm.xml.ph7", XMLFileType.Survey, "Survey", surveyTemplates, attributeElements);
            }

            if (File.Exists(DataFolder + @"Reports\ObservationWorkForm.xml.pdm") == false)
            {
                xmlUtilities.WriteObservationFile(DataFolder + @"Reports\ObservationWorkForm.xml.pdm", XMLFileType.Observation, "Observation", observationTemplates, nodeElements);
            }

            if (File.Exists(DataFolder + @"Reports\FreetextWorkForm.xml.eab") == false)
            {
                xmlUtilities.WriteFile(DataFolder + @"Reports\FreetextWorkForm.xml.eab", XMLFileType.Freetext, "Freetext", freetextTemplates, freetextFormat);
            }

            ExportStructure();
        }

        /// <summary>
        /// Rebuilds existingPageNames from scratch on each call. treeMenu and treeMenuAdd match
        /// node text against these names with an exact, case-sensitive comparison, so "checkList"
        /// and "CheckListNI" are separate keys.
        /// </summary>
        public void LoadKeys()
        {
            existingPageNames = new List<string>();
            existingPageNames.Add("Summary");
            existingPageNames.Add("Description");
            existingPageNames.Add("Name");
            existingPageNames.Add("Comments");
            existingPageNames.Add("CheckListNI");
            existingPageNames.Add("CheckListYes");
            existingPageNames.Add("CheckListNA");
            existingPageNames.Add("checkList");
            existingPageNames.Add("Checks");
            existingPageNames.Add("WorkFormSelection");
            existingPageNames.Add("Logo");
            existingPageNames.Add("List");
            existingPageNames.Add("State");
            existingPageNames.Add("Observation");
            existingPageNames.Add("SpatialGeoKML");
            existingPageNames.Add("SpatialGeoJSON");
            existingPageNames.Add("SpatialGeoWKT");
            existingPageNames.Add("SpatialGeoMap");
            existingPageNames.Add("FirstName");
            existingPageNames.Add("LastName");
            existingPageNames.Add("PhoneNumber");
            existingPageNames.Add("FaxNumber");
            existingPageNames.Add("MobileNumber");
            existingPageNames.Add("EmailAddress");
            existingPageNames.Add("Header");
            existingPageNames.Add("Footer");
            existingPageNames.Add("GPS");
            existingPageNames.Add("FromDate");
            existingPageNames.Add("ToDate");
            existingPageNames.Add("SpatialGeoWKT");
            existingPageNames.Add("PeriodToTime");
            existingPageNames.Add("EnumertationSelection");
            existingPageNames.Add("Point");
        }

        /// <summary>
        /// Clears the tree first so that repeated calls do not stack duplicate category nodes. It
        /// then adds one top-level node per category, in the same order as the combo box in
        /// CreateStructure_Load. Top-level index 0 is therefore Company and index 5 is Freetext,
        /// which is the index treeMenuAdd expects.
        /// </summary>
        void createElementsList()
        {
            LoadKeys();
            structureTree.Nodes.Clear();

            treeMenu(DataFolder + @"Reports\CompanyWorkForm.xml.pml", companyLabel, companyTemplates, ref companyElements);
            treeMenu(DataFolder + @"Reports\ClientWorkForm.xml.c1d", clientLabel, clientTemplates, ref clientElements);
            treeMenu(DataFolder + @"Reports\SiteWorkForm.xml.r1a", descriptionText, siteTemplates, ref siteElements);
            treeMenu(DataFolder + @"Reports\SurveyWorkForm.xml.ph7", pathText, surveyTemplates, ref surveyElements);
            treeMenu(DataFolder + @"Reports\ObservationWorkForm.xml.pdm", fileNameText, observationTemplates, ref observationElements);
            treeMenu(DataFolder + @"Reports\FreetextWorkForm.xml.eab", footerText, freetextTemplates, ref freetextElements);
        }

        /// <summary>
        /// Loads one category file into ids and adds a titled top-level node with one child per
        /// element. Because ids is passed by ref, whatever list ReadFileRDK leaves there is both
        /// what the loop walks and what the caller's field holds afterwards.
        /// </summary>
        private void treeMenu(String fullPathAndFile, String treeMenuTitle, List<RDXMLTemplateElement> rdxmlTemplateList, ref List<XMLutilities.RDXMLElement> ids)
        {
            TreeNode TN1 = new TreeNode();
            TreeNode TN2 = new TreeNode();

            // A new ImageList is made and assigned on every call, so the tree keeps the one from
            // the last call. Image indices 0, 1 and 2 are the three icons in the order added.
            ImageList ilist = new ImageList();
            ilist.Images.Add(new Icon(CaldeRexHost.StartupPath + "\\Images\\radarxAndY_Element.ico"));
            ilist.Images.Add(new Icon(CaldeRexHost.StartupPath + "\\Images\\radarxAndYStar_Element.ico"));
            ilist.Images.Add(new Icon(CaldeRexHost.StartupPath + "\\Images\\HelpDeskAgent.ico"));

            structureTree.ImageList = ilist;

            TN1 = new TreeNode(treeMenuTitle);
            structureTree.Nodes.Add(TN1);

            XMLutilities rdkReadWrite = new XMLutilities();

            rdkReadWrite.ReadFileRDK(fullPathAndFile, "dsXMLTemplate", ref ids);

            foreach (XMLutilities.RDXMLElement id in ids)
            {
                Int32 iTemp;
                String skipped;
                // Tag receives the element's index in the template list, or -1 when no template
                // has this Id. For example, a match with the third template gives Tag 2 and image
                // 0, while no match gives Tag -1 and image 2.
                Predicate<RDXMLTemplateElement> match = RDXMLTemplateElement => RDXMLTemplateElement.Id == id.Id;

                iTemp = rdxmlTemplateList.FindIndex(match);

                TreeNode node3 = new TreeNode();
                node3.Tag = iTemp;
                if (iTemp >= 0)
                {
                    node3.ImageIndex = 0;
                    node3.SelectedImageIndex = node3.ImageIndex;
                }
                else
                {
                    node3.ImageIndex = 2;
                    node3.SelectedImageIndex = node3.ImageIndex;
                }
                node3.Text = id.Value;

                int ii = TN1.Nodes.Add(node3);

                // This check runs after the template check and overrides it. An element whose
                // Value is "Logo" gets image 1 even if it first received image 2 because it had no
                // template.
                Predicate<String> match3 = keys => keys == id.Value;
                skipped = existingPageNames.Find(match3);
                if (skipped != null)
                {
                    node3.ImageIndex = 1;
                    node3.SelectedImageIndex = node3.ImageIndex;
                }
            }
        }

        /// <summary>
        /// Applies treeMenu's icon rules to a single element, appended under the top-level node at
        /// selectedParentIndex. The index must be a valid top-level position, otherwise the Nodes
        /// indexer throws ArgumentOutOfRangeException.
        /// </summary>
        private void treeMenuAdd(int selectedParentIndex, List<RDXMLTemplateElement> rdxmlTemplateList, XMLutilities.RDXMLElement element)
        {
            TreeNode node = new TreeNode();
            TreeNode node1 = new TreeNode();
            XMLutilities rdkReadWrite = new XMLutilities();

            // The parent is selected first and is then used as the node to add to.
            structureTree.SelectedNode = structureTree.Nodes[selectedParentIndex];
            node = structureTree.SelectedNode;
            
            Int32 iTemp;
            Predicate<RDXMLTemplateElement> match = RDXMLTemplateElementCompare => RDXMLTemplateElementCompare.Id == element.Id;
            iTemp = rdxmlTemplateList.FindIndex(match);

            String skipped;

            node1 = new TreeNode();
            node1.Tag = iTemp;
            if (iTemp >= 0)
            {
                node1.ImageIndex = 0;
                node1.SelectedImageIndex = node1.ImageIndex;
            }
            else
            {
                node1.ImageIndex = 2;
                node1.SelectedImageIndex = node1.ImageIndex;
            }
            node1.Text = element.Value;

            int ii = node.Nodes.Add(node1);
            // Selects the parent's last child, which is the node just added when the tree is not
            // sorted. The new element therefore ends up selected.
            structureTree.SelectedNode = node.LastNode;

            Predicate<String> match3 = keys => keys == element.Value;
            skipped = existingPageNames.Find(match3);
            if (skipped != null)
            {
                node1.ImageIndex = 1;
                node1.SelectedImageIndex = node1.ImageIndex;
            }
        }

        /// <summary>
        /// Fills the combo box with the six category labels in the same order as the top-level tree
        /// nodes and shows Company by default. ApplyLocalization runs before the items are added,
        /// so the items take whatever values it leaves in the label fields.
        /// </summary>
        private void CreateStructure_Load(object sender, EventArgs e)
        {
            ApplyLocalization();
            StructureComboBox.Items.Clear();

            Int32 i = StructureComboBox.Items.Add(companyLabel);
            Int32 j = StructureComboBox.Items.Add(clientLabel);
            Int32 k = StructureComboBox.Items.Add(descriptionText);
            Int32 l = StructureComboBox.Items.Add(pathText);
            StructureComboBox.Items.Add(fileNameText);
            StructureComboBox.Items.Add(footerText);
            StructureComboBox.Text = companyLabel;
            // Lets the form receive key events before the focused control does.
            this.KeyPreview = true;
        }

        
        /// <summary>
        /// Searches depth-first and returns the first node whose Text equals nodeName exactly, or
        /// null if there is none. When recursive is true, a node's children are searched before its
        /// later siblings. For example, with Company[Logo] and Client[Logo], a search for "Logo"
        /// returns Company's child.
        /// </summary>
        private TreeNode FindNodeByName(TreeNodeCollection nodes, string nodeName, bool recursive)
        {
            TreeNode result = null;
            bool found = false;

            foreach (TreeNode node in nodes)
            {
                if (node.Text  == nodeName)
                {
                    found = true;
                    result = node;
                    break;
                }
                else
                {
                    if (recursive)
                    {
                        if (!found)
                        {
                            result = FindNodeByName(node.Nodes, nodeName, recursive);

                            if (result != null)
                            {
                                found = true;
                                break;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Enables or disables the import and create buttons together.
        /// </summary>
        void setWorkFormOptions(Boolean state)
        {
            ImportButton.Enabled = state;
            createButton2.Enabled = state;
        }
    }
}
