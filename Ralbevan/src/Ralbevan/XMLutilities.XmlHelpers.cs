/*
 * Builds XML from a folder tree. Each subfolder holding a file.properties.xml gets its declaration
 * rewritten by NormaliseXML, then becomes elements filled from values returned by Read and from
 * the folder path. AppendDirectoryEntries makes a Caption element per folder and passes it to
 * AppendDirectoryDetails, which adds one Observation per qualifying subfolder beneath. All
 * elements come from the shared xmlDocument field, so every target node must belong to that
 * document. The other methods mirror an XmlNode tree into WinForms TreeNodes, compare an
 * Observation node with a list of RDXMLElement entries, and quote strings for XPath.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using System.IO;

namespace Ralbevan
{ 
    public partial class XMLutilities
    {
        #region proc 1.0

         /// <summary>
         /// Each qualifying immediate subfolder adds one Caption under location and then its own
         /// Observation children, so the tree is two levels deep. A subfolder without the
         /// properties file is skipped along with everything below it.
         /// </summary>
         private void AppendDirectoryEntries(string directory, XmlElement location)
        {
            string filename = "";

            DirectoryInfo dir = new DirectoryInfo(directory);
            // GetDirectories with no options returns only immediate subfolders. A missing
            // directory throws here, and nothing in this method catches it.
            DirectoryInfo[] diA = dir.GetDirectories(); 

            foreach (DirectoryInfo di in diA)
            {

                // The backslash separator is appended literally, and the properties file name is
                // fixed, so each folder has at most one properties file.
                filename = di.FullName + "\\file.properties.xml";

                // test if properties file exists
                if (File.Exists(filename))
                {
                    // This runs before Read opens the file, so the declaration is rewritten first.
                    // NormaliseXML swallows its own failures, so reading goes ahead either way.
                    NormaliseXML(filename);

                    // Create XML elements
                    XmlElement Cenelem = xmlDocument.CreateElement("Caption");
                    // Observation_path receives the caption value returned by Read, and
                    // Analysis_path receives the folder's full path, as set by the AppendChild
                    // calls below.
                    XmlElement path1elem = xmlDocument.CreateElement("Observation_path");
                    XmlElement path2elem = xmlDocument.CreateElement("Analysis_path");

                    // Load Caption data in XML
                    XmlText Ctext = xmlDocument.CreateTextNode(Read(filename, "file", "caption"));
      
                    // Load Observation & Analysis Paths in XML

                    XmlText pathtext1 = xmlDocument.CreateTextNode(di.FullName);

                    // Build the XML document correctly
                    XmlNode obsnode = location.AppendChild(Cenelem);
                    // Caption is attached to location before it gets its two children. As a
                    // result, the Observation elements added later by AppendDirectoryDetails
                    // follow Observation_path and Analysis_path inside it.
                    XmlNode techNode = Cenelem.AppendChild(path1elem);
                    Cenelem.AppendChild(path2elem);

                    path1elem.AppendChild(Ctext);
                    path2elem.AppendChild(pathtext1);

                    // Step into the next treenode level                  
                    AppendDirectoryDetails(di.FullName, Cenelem);
                }
            }
        }
    
        #endregion proc 1.0

        #region proc 1.1

        /// <summary>
        /// Works like the Caption level but does not recurse: each qualifying immediate subfolder
        /// yields one Observation under location with six text children, and deeper folders are
        /// never visited. A call passing an XmlElement, as AppendDirectoryEntries does, binds to
        /// this overload rather than the XmlNode one.
        /// </summary>
        private void AppendDirectoryDetails(string directory, XmlElement location)
        {
            string filename = "";

            DirectoryInfo dir = new DirectoryInfo(directory);
            DirectoryInfo[] diA = dir.GetDirectories();

            foreach (DirectoryInfo di in diA)
            {
                filename = di.FullName + "\\file.properties.xml";
                
                // test if properties file exists
                if (File.Exists(filename))
                {
                    NormaliseXML(filename);

                    // Create XML elements
                    XmlElement obselem = xmlDocument.CreateElement("Observation");
                    XmlElement elem2 = xmlDocument.CreateElement("Path"); 
                    XmlElement elem3 = xmlDocument.CreateElement("Technique");
                    XmlElement elem5 = xmlDocument.CreateElement("Year");
                    XmlElement elem6 = xmlDocument.CreateElement("Month");
                    XmlElement elem7 = xmlDocument.CreateElement("Investigation");
                    XmlElement elem9 = xmlDocument.CreateElement("Media");

                   // Load properities file data in XML
                    XmlText test1text = xmlDocument.CreateTextNode(Read(filename, "file", "technique"));

                    // Each text comes from Read with the fixed "file" argument and a lowercase key
                    // matching its element name.
                    XmlText datetext = xmlDocument.CreateTextNode(Read(filename, "file", "year"));
                    XmlText month = xmlDocument.CreateTextNode(Read(filename, "file", "month"));
                    XmlText investigationtext = xmlDocument.CreateTextNode(Read(filename, "file", "investigation"));
                    XmlText mediatext = xmlDocument.CreateTextNode(Read(filename, "file", "media"));
                    XmlText pathtext = xmlDocument.CreateTextNode(di.FullName); 

                    // Build the XML document correctly
                  
                    XmlNode obsnode = location.AppendChild(obselem);
                    // Children are appended in the order Technique, Year, Path, Month,
                    // Investigation, Media, not in their creation order. Serialized output follows
                    // this order, while IsObservationEqual finds children by name and does not
                    // depend on it.
                    XmlNode technode = obselem.AppendChild(elem3);
                    XmlNode yearnode = obselem.AppendChild(elem5);
                    XmlNode pathnode = obselem.AppendChild(elem2);
                    XmlNode monthnode = obselem.AppendChild(elem6);
                    XmlNode invnode = obselem.AppendChild(elem7);
                    XmlNode mednode = obselem.AppendChild(elem9);

                    // Text nodes are linked after their elements are placed; linking them first
                    // would give the same tree.
                    elem2.AppendChild(pathtext);
                    elem3.AppendChild(test1text);
                    elem5.AppendChild(datetext);
                    elem6.AppendChild(month);
                    elem7.AppendChild(investigationtext);
                    elem9.AppendChild(mediatext);
                }
            }
        }

        /// <summary>
        /// Same body as the XmlElement overload, but it accepts any XmlNode, such as the
        /// XmlDocument itself. A document that already has a root element rejects a second
        /// Observation appended directly to it.
        /// </summary>
        private void AppendDirectoryDetails(string directory, XmlNode location)
        {
            string filename = "";

            DirectoryInfo dir = new DirectoryInfo(directory);
            DirectoryInfo[] diA = dir.GetDirectories();

            foreach (DirectoryInfo di in diA)
            {
                filename = di.FullName + "\\file.properties.xml";
                
                // test if properties file exists
                if (File.Exists(filename))
                {
                    NormaliseXML(filename);

                    // Create XML elements
                    XmlElement obselem = xmlDocument.CreateElement("Observation");
                    XmlElement elem2 = xmlDocument.CreateElement("Path"); 
                    XmlElement elem3 = xmlDocument.CreateElement("Technique");
                    XmlElement elem5 = xmlDocument.CreateElement("Year");
                    XmlElement elem6 = xmlDocument.CreateElement("Month");
                    XmlElement elem7 = xmlDocument.CreateElement("Investigation");
                    XmlElement elem9 = xmlDocument.CreateElement("Media");

                    // Load properities file data in XML
                    XmlText test1text = xmlDocument.CreateTextNode(Read(filename, "file", "technique"));

                    XmlText datetext = xmlDocument.CreateTextNode(Read(filename, "file", "year"));
                    XmlText month = xmlDocument.CreateTextNode(Read(filename, "file", "month"));
                    XmlText investigationtext = xmlDocument.CreateTextNode(Read(filename, "file", "investigation"));
                    XmlText mediatext = xmlDocument.CreateTextNode(Read(filename, "file", "media"));
                    XmlText pathtext = xmlDocument.CreateTextNode(di.FullName); 

                    // Build the XML document correctly              
   
                    XmlNode obsnode = location.AppendChild(obselem);
                    XmlNode technode = obselem.AppendChild(elem3);
                    XmlNode yearnode = obselem.AppendChild(elem5);
                    XmlNode pathnode = obselem.AppendChild(elem2);
                    XmlNode monthnode = obselem.AppendChild(elem6);
                    XmlNode invnode = obselem.AppendChild(elem7);
                    XmlNode mednode = obselem.AppendChild(elem9);

                    elem2.AppendChild(pathtext);
                    elem3.AppendChild(test1text);
                    elem5.AppendChild(datetext);
                    elem6.AppendChild(month);
                    elem7.AppendChild(investigationtext);
                    elem9.AppendChild(mediatext);
                }
            }
        }

        #endregion proc 1.1
        
        #region proc 1.15

        // Test if two observation XML nodes are the same return boolean value
        // Note StructData observation is an xml node DirData observation is a RDXMLElement

        public bool IsObservationEqual(XmlNode Observation1, List<RDXMLElement> Observation2)
        {
            // First Path
            XmlNode obs1 = Observation1.SelectSingleNode("Path");
            // Second path
            List<RDXMLElement> mylist = Observation2;
            // Using Lamba expression
            RDXMLElement path1 = mylist.Find(xx => xx.Name.ToString() == "Path");
            // All six values are fetched before any comparison. Observation1 must therefore have
            // Path, Technique, Year, Investigation, Month and Media children: SelectSingleNode
            // returns null for a missing one, and its InnerText then throws NullReferenceException
            // even if an earlier field differs. List.Find returns the first entry whose Name
            // matches, so with duplicate names the earliest entry is used.
            string obText1 = path1.Value.ToString();
            // First Technique
            XmlNode techn1 = Observation1.SelectSingleNode("Technique");
            mylist = Observation2;
            RDXMLElement techn2 = mylist.Find(xx => xx.Name.ToString() == "Technique");
            string techn2Text = techn2.Value.ToString();
            // First Year,Month
            XmlNode yr1 = Observation1.SelectSingleNode("Year");
            mylist = Observation2;
            RDXMLElement yr2 = mylist.Find(xx => xx.Name.ToString() == "Year");
            string yr2text = yr2.Value.ToString();
            
            XmlNode rst1 = Observation1.SelectSingleNode("Investigation");
            mylist = Observation2;
            RDXMLElement rst2 = mylist.Find(xx => xx.Name.ToString() == "Investigation");
            string rst2Text = rst2.Value.ToString();

            XmlNode mo1 = Observation1.SelectSingleNode("Month");
            mylist = Observation2;
            RDXMLElement mo2 = mylist.Find(xx => xx.Name.ToString() == "Month");
            string mo2Text = mo2.Value.ToString();

            XmlNode med1 = Observation1.SelectSingleNode("Media");
            mylist = Observation2;
            RDXMLElement med2 = mylist.Find(xx => xx.Name.ToString() == "Media");
            string med2Text = med2.Value.ToString();

            // Fields are checked in the order Path, Technique, Year, Month, Media, Investigation,
            // stopping at the first mismatch. string.CompareTo is culture-sensitive and
            // case-sensitive, so "abc" against "ABC" is not 0. No trimming is done, so a trailing
            // space counts as a difference.
            if (obs1.InnerText.CompareTo(obText1) == 0)
                {
                    if (techn1.InnerText.CompareTo(techn2Text) == 0)
                    {
                        if (yr1.InnerText.CompareTo(yr2text) == 0)
                        {
                            if (mo1.InnerText.CompareTo(mo2Text) == 0)
                            {
                                if (med1.InnerText.CompareTo(med2Text) == 0)
                                {
                                    if (rst1.InnerText.CompareTo(rst2Text) == 0)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            // Reached from a mismatch at any of the six levels.
            return false;           
        }

        #endregion proc 1.15

        #region proc 2.2

        /// <summary>
        /// Copies the XML subtree into treenode recursively. Each XML child becomes a TreeNode
        /// labelled with its Name, such as "#text" for a text node. A node without children then
        /// replaces its label with its trimmed OuterXml. Example:
        /// &lt;Technique&gt;X&lt;/Technique&gt; gives a "Technique" node with one child whose label
        /// changes from "#text" to "X".
        /// </summary>
        private void PopulateTreeNodes(XmlNode node, TreeNode treenode)
        {
            if (node.HasChildNodes)
            {
                // Goto each child node of the treenode
                XmlNode childnode;
                TreeNode treenodechild;
                XmlNodeList children;
                children = node.ChildNodes;

                for (int i = 0; i <= (children.Count - 1); i++)
                {
                    childnode = node.ChildNodes[i];
                    treenode.Nodes.Add(new TreeNode(childnode.Name));
                    // treenode must have no children on entry; only then does index i point at the
                    // node just added and not at an earlier one.
                    treenodechild = treenode.Nodes[i];
                    // Verify whether the childnode has children
                    PopulateTreeNodes(childnode, treenodechild);                   
                }
                // Returning here keeps a parent's label as its element name; only leaves get their
                // OuterXml as text.
                return;
            }
            // If no children - add the text and return

            treenode.Text = node.OuterXml.Trim();
        }

        #endregion proc 2.2

        /// <summary>
        /// XPath 1.0 string literals have no escape character, so the input is wrapped in whichever
        /// quote kind it lacks. For example, abc gives 'abc' and it's gives "it's". Only input
        /// holding both kinds falls through to a concat() call. An empty string gives '' and null
        /// throws at Contains.
        /// </summary>
        public string WrapXPathString(string input)
        {
            // Wraps a string be it single or from a list in XPATH quotes

            if (!input.Contains("'")) // no single quotes
                return string.Format("'{0}'", input);

            if (!input.Contains(@"""")) // no double-quotes
                return string.Format(@"""{0}""", input);

            // Trace for a'b"c: the quote at 1 adds 'a' and ,"'" and sets indx to 2. No further
            // quote follows, so the tail adds ,'b"c', giving concat('a',"'",'b"c'). Pieces are
            // split on single quotes, so wrapping each one in single quotes stays valid even when
            // it holds double quotes.
            StringBuilder sb = new StringBuilder(@"concat(");
            int indx = 0;
            int pos = input.IndexOf("'");

            while (pos != -1)
            {
                // indx is 0 only for the first piece, which needs no leading comma; each later
                // piece follows the preceding ,"'" argument. A leading quote gives a first piece
                // of '' at indx 0.
                if (indx != 0) // not s single
                    sb.Append(",");

                sb.AppendFormat(@"'{0}'", input.Substring(indx, pos - indx));
                sb.Append(@",""'""");
                // Both variables move past the quote, and pos is then replaced by the next search
                // starting from indx.
                indx = pos = pos + 1;
                pos = input.IndexOf("'", indx);
            }
            // The tail after the last quote is always added, giving ,'' when the input ends in a
            // quote. This branch always sees at least one single quote, so the concat has at least
            // three arguments.
            sb.AppendFormat(@",'{0}'", input.Substring(indx));
            sb.Append(@")");
            return sb.ToString();
        }

        /// <summary>
        /// Public and swallows every error, so callers cannot tell whether the file was rewritten,
        /// unchanged or unreadable.
        /// </summary>
        public void NormaliseXML(string filename)
        {
            try
            {
                // Normaise properties.xml checking the encoding method is correct
                string[] allLines = File.ReadAllLines(filename, Encoding.GetEncoding(1252)); // ANSI

                // Only line 0 is checked: an existing declaration there is replaced and anything
                // after it kept, otherwise the header is inserted above; an empty file makes
                // allLines[0] throw, which the catch below swallows.
                string header = "<?xml version=\"1.0\" encoding=\"Windows-1252\"?>";
                if (allLines[0].IndexOf(header) < 0)
                {
                    // Ensure document headinf is correct
                    if (allLines[0].TrimStart().StartsWith("<?xml"))
                    {
                        int end = allLines[0].IndexOf("?>");
                        allLines[0] = header + (end < 0 ? "" : allLines[0].Substring(end + 2));
                    }
                    else
                    {
                        List<string> lines = new List<string>(allLines);
                        lines.Insert(0, header);
                        allLines = lines.ToArray();
                    }
                    File.WriteAllLines(filename, allLines, Encoding.GetEncoding(1252)); // ANSI
                }
            }
            catch { } // Disregard issues with the properties.xml
        }
    }

}
