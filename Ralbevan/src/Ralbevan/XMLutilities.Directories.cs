/*
 * File and folder helpers for job directories. BuildElementGrid turns the job elements of an XML
 * file into a grid of template-shaped entries. The copy, compare and delete methods work on
 * folders, and the filtered copy and the folder comparison share one fixed list of extensions, so
 * changing that list in one place and not the other makes them disagree. ReadFileRDK collects SVS_
 * entries from one section of an XML file. Both CreateJobStructure overloads rebuild the shared
 * xmlDocument field from every subfolder that holds sgregion.cfg. Most methods catch exceptions,
 * show the message in a message box, log it through exceptionLogger and do not rethrow.
 */
namespace Ralbevan
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Xml;
    using System.IO;

    public partial class XMLutilities
    {
        #region Copy stuff

        /// <summary>
        /// Allocates FilterVariables with one row per job element found anywhere in the file and
        /// one column per template entry, plus one extra row when bArrival is true. Every cell is
        /// first filled with a blank entry named after its template column. Each job's child
        /// elements then overwrite the cell at their template position. Any exception is shown and
        /// logged, and FilterVariables keeps whatever had been written before the failure.
        /// </summary>
        private void BuildElementGrid(string XMLFileName, List<RDXMLElement> StandardTemplate, ref RDXMLElement[,] FilterVariables, bool bArrival)
        {
            XmlDocument xmldoc = new XmlDocument();
            // With no resolver, loading does not fetch external DTDs or entities referenced by the
            // file.
            xmldoc.XmlResolver = null;
            int j = 0;
            int counter = 0;
            int lenvar = 0;

            try
            {
                xmldoc.Load(XMLFileName);
                XmlElement nodeele = xmldoc.DocumentElement;
                XmlNodeList xmlall = nodeele.SelectNodes("//job");

                if (bArrival)
                {
                    // For example, 3 jobs with bArrival give 4 rows. The last row keeps only the
                    // blank entries, because the fill loop below covers just xmlall.Count rows.
                    lenvar = xmlall.Count + 1;
                }
                else
                {
                    lenvar = xmlall.Count;
                }

                FilterVariables = new RDXMLElement[lenvar, StandardTemplate.Count];

                // Pre-filling makes sure a column with no matching child in a job still holds an
                // entry with empty Value, Type and Maxlen rather than nothing.
                for (int k = 0; k < lenvar; k++)
                {

                    counter = 0;
                    for (int m = 0; m < StandardTemplate.Count; m++)
                    {
                        RDXMLElement Var = new RDXMLElement();
                        RDXMLElement thevar = StandardTemplate[m];

                        Var.Name = thevar.Name;
                        Var.Value = string.Empty;
                        Var.Type = string.Empty;
                        Var.Maxlen = string.Empty;
                        FilterVariables[k, m] = Var;
                    }
                }

                RDXMLElement ele;
                int index = -1;
                for (int i = 0; i < xmlall.Count; i++)
                {

                    counter = 0;
                    XmlNode thenode = xmlall[i];
                    XmlNodeList children = thenode.ChildNodes;

                    foreach (XmlNode child in children)
                    {
                        Predicate<RDXMLElement> thepredicate = null;

                        RDXMLElement MyXMLElement = new RDXMLElement();
                        MyXMLElement.Name = child.Name;
                        MyXMLElement.Value = child.InnerText;

                        // An "index" child is renamed to the template entry that IsPhotoElement
                        // finds. The next test is a separate if, so the else branch then looks the
                        // renamed element up again by its new name.
                        if (MyXMLElement.Name == "index")
                        {
                            ele = StandardTemplate.Find(IsPhotoElement);
                            index = StandardTemplate.FindIndex(IsPhotoElementMatch);
                            MyXMLElement.Name = ele.Name;
                        }
                        // A "beadheight" child goes to the template entry chosen by
                        // IsNotesElement. Any other child must match a template name exactly, or
                        // the lookup fails and the exception ends the whole fill at the outer
                        // catch.
                        if (MyXMLElement.Name == "beadheight")
                        {
                            ele = StandardTemplate.Find(IsNotesElement);
                            index = StandardTemplate.FindIndex(IsNotesElementMatch);
                            MyXMLElement.Name = ele.Name;
                        }
                        else
                        {
                            thepredicate = a => a.Name == MyXMLElement.Name;
                            ele = StandardTemplate.Find(thepredicate);
                            index = StandardTemplate.FindIndex(thepredicate);
                        }

                        // Type and Maxlen come from the template entry, and Value comes from the
                        // child's InnerText.
                        MyXMLElement.Type = ele.Type;
                        MyXMLElement.Maxlen = ele.Maxlen;
                        // The row is the job's position in document order, and the column is the
                        // template position. If one job has two children mapped to the same
                        // column, the later child wins.
                        FilterVariables[i, index] = MyXMLElement;
                        counter++;
                    }

                    j++;
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.ToString());
                exceptionLogger.AppendToExceptionFile(exception);
            }
        }

        /// <summary>
        /// Copies Src into Dst recursively, recreating each subfolder under Dst with the same name.
        /// Only files whose extension is in the fixed list are copied, and all other files are
        /// skipped. A failure on one entry is shown and logged, and the loop moves on to the next
        /// entry.
        /// </summary>
        public void copyDirectory(string Src, string Dst)
        {
            // Adding a trailing separator lets Dst + file name form a full path. An empty Dst
            // throws here, outside any catch.
            if (Dst[Dst.Length - 1] != Path.DirectorySeparatorChar)
            {
                Dst = Dst + Path.DirectorySeparatorChar;
            }

            if (!Directory.Exists(Dst))
            {
                DirectoryInfo di = Directory.CreateDirectory(Dst);
            }

            // GetFileSystemEntries returns both files and folders, which is why each entry is
            // tested with Directory.Exists below.
            String[] Files = Directory.GetFileSystemEntries(Src);

            foreach (string Element in Files)
            {

                try
                {
                    // Sub direcotries
                    if (Directory.Exists(Element))
                    {
                        copyDirectory(Element, Dst + Path.GetFileName(Element));
                    }
                    // Files in directory
                    else
                    {
                        string ext = Path.GetExtension(Element);
                        // Upper-casing lets ".txt", ".Txt" and ".TXT" all match the list.
                        ext = ext.ToUpper();

                        if(ext == ".TXT" ||
                            ext == ".FRC" ||
                            ext == ".CFG" ||
                            ext == ".DAT" ||
                            ext == ".LCK" ||
                            ext == ".MRK" ||
                            ext == ".PRA" ||
                            ext == ".PRM" ||
                            ext == ".PRN" ||
                            ext == ".PRT" ||
                            ext == ".PRX")
                        {
                            // The overwrite flag replaces a file that already exists in Dst.
                            File.Copy(Element, Dst + Path.GetFileName(Element), true);
                        }
                    }
                }

                catch (Exception e)
                {
                    DialogResult result;

                    result = MessageBox.Show(e.Message);
                    exceptionLogger.AppendToExceptionFile(e);
                }
            }
        }

        /// <summary>
        /// Copies the files listed by Directory.GetFiles(Src) into Dst with no extension filter and
        /// overwrites existing files. There is no catch here, so any I/O exception reaches the
        /// caller.
        /// </summary>
        public void copyDirectory(string Src, string Dst, bool btree)
        {
            if (Dst[Dst.Length - 1] != Path.DirectorySeparatorChar)
            {
                Dst = Dst + Path.DirectorySeparatorChar;
            }

            if (!Directory.Exists(Dst))
            {
                DirectoryInfo di = Directory.CreateDirectory(Dst);
            }

            String[] Files = Directory.GetFiles(Src);

            foreach (string Element in Files)
            {
                if (btree == true)
                {
                    // Sub direcotries
                    if (Directory.Exists(Element))
                    {
                        copyDirectory(Element, Dst + Path.GetFileName(Element));
                    }
                    // Files in directory
                    else
                    {
                        File.Copy(Element, Dst + Path.GetFileName(Element), true);
                    }
                }
                else
                {
                    File.Copy(Element, Dst + Path.GetFileName(Element), true);
                }
            }
        }

        /// <summary>
        /// Deletes the top-level files of theDir and then the folder itself. Directory.Delete
        /// without the recursive flag throws if subfolders remain, and File.Delete throws on
        /// read-only files. Either error is shown and logged, and the folder is left in place.
        /// </summary>
        public void deleteDirectory(string theDir)
        {
            try
            {
                String[] Files = Directory.GetFiles(theDir);

                foreach (string Element in Files)
                {
                    File.Delete(Element);
                }

                System.IO.Directory.Delete(theDir);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                exceptionLogger.AppendToExceptionFile(e);
            }
        }

        /// <summary>
        /// Returns true when both files hold the same bytes. Identical path strings count as equal
        /// without opening either file. Files of different length are unequal without reading any
        /// bytes. Otherwise the files are read in step until a byte differs or both reach the end.
        /// </summary>
        public bool binaryFileCompare(string file1, string file2)
        {
            int MyByte1;
            int MyByte2;

            // This is a plain string test, so the same file reached through differently written
            // paths is still opened and compared byte by byte.
            if (file1 == file2)
            {
                return (true);
            }

            FileStream MyFileStream1 = new FileStream(file1, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            FileStream MyFileStream2 = new FileStream(file2, System.IO.FileMode.Open, System.IO.FileAccess.Read);

            if (MyFileStream1.Length != MyFileStream2.Length)
            {
                MyFileStream1.Close();
                MyFileStream2.Close();
                return (false);
            }

            long charcount = 0;

            do
            {
                MyByte1 = MyFileStream1.ReadByte();
                MyByte2 = MyFileStream2.ReadByte();
                charcount++;
            }
            while (MyByte1 == MyByte2 && MyByte1 != -1);

            MyFileStream1.Close();
            MyFileStream2.Close();
            return ((MyByte1 - MyByte2) == 0);
        }

        /// <summary>
        /// Works like the overload above, but bytes before StartComparisonIndex are skipped. The
        /// length test still covers the whole file, so files that differ in length are unequal even
        /// if they match after the offset.
        /// </summary>
        public bool binaryFileCompare(string file1, string file2, long StartComparisonIndex)
        {
            int MyByte1;
            int MyByte2;

            if (file1 == file2)
            {
                return (true);
            }

            // Both files are opened with FileMode.Open and read-only access.
            FileStream MyFileStream1 = new FileStream(file1, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            FileStream MyFileStream2 = new FileStream(file2, System.IO.FileMode.Open, System.IO.FileAccess.Read);

            if (MyFileStream1.Length != MyFileStream2.Length)
            {
                MyFileStream1.Close();
                MyFileStream2.Close();
                return (false);
            }

            long charcount = StartComparisonIndex;

            // Both streams are positioned at the same offset. An offset at or past the end makes
            // the first ReadByte return -1 on both, so the result is true. A negative offset makes
            // Seek throw, and this method has no catch.
            long a = MyFileStream1.Seek(StartComparisonIndex, System.IO.SeekOrigin.Begin);
            long b = MyFileStream2.Seek(StartComparisonIndex, System.IO.SeekOrigin.Begin);

            do
            {
                MyByte1 = MyFileStream1.ReadByte();
                MyByte2 = MyFileStream2.ReadByte();

                charcount++;
            }
            while (MyByte1 == MyByte2 && MyByte1 != -1);

            MyFileStream1.Close();
            MyFileStream2.Close();
            return ((MyByte1 - MyByte2) == 0);
        }

        /// <summary>
        /// Compares only the top-level files of the two folders, and subfolders are not looked at.
        /// The per-extension counts must match first. Then every listed-extension file in path1
        /// needs a byte-identical file of the same name in path2. Files with other extensions are
        /// ignored on both sides.
        /// </summary>
        public bool FolderStructureIdentical(string path1, string path2)
        {
            DirectoryInfo dir1 = new DirectoryInfo(path1);
            DirectoryInfo dir2 = new DirectoryInfo(path2);
            FileInfo[] fileArray1 = dir1.GetFiles();
            FileInfo[] fileArray2 = dir2.GetFiles();

            string[] xclfiles = {".TXT", ".FRC", ".CFG", ".DAT", ".LCK", ".MRK", ".PRA", ".PRM", ".PRN", ".PRT",".PRX"};
            FileInfo[] file1info, file2info;

            foreach(string s in xclfiles)
            {
                // The count check catches extra files in path2, which the loop over path1 alone
                // would miss.
                file1info = dir1.GetFiles("*"+s);
                file2info = dir2.GetFiles("*"+s);

                if (file1info.Length != file2info.Length)
                {
                    return false;
                }
            }

            foreach (FileInfo file in fileArray1)
            {
                String ext = Path.GetExtension(file.Name);
                ext = ext.ToUpper();

                if (ext == ".TXT" ||
                    ext == ".FRC" ||
                    ext == ".CFG" ||
                    ext == ".DAT" ||
                    ext == ".LCK" ||
                    ext == ".MRK" ||
                    ext == ".PRA" ||
                    ext == ".PRM" ||
                    ext == ".PRN" ||
                    ext == ".PRT" ||
                    ext == ".PRX")
                {
                    // The path is joined with a backslash, so it assumes Windows-style paths.
                    if (File.Exists(dir2.FullName + @"\" + file.Name))
                    {
                        if (!binaryFileCompare(file.FullName, dir2.FullName + @"\" + file.Name))
                            return false; 
                    }
                    else
                    {
                        // A listed-extension file in path1 with no file of the same name in path2
                        // makes the folders differ.
                        return false;
                    }
                }
            }

            return true;
        }

        #endregion
        #region Misc stuff

        /// <summary>
        /// Deletes only the top-level files and leaves subfolders and the folder itself. The first
        /// failure stops the loop, so the remaining files stay, and the error is shown and logged.
        /// </summary>
        public void emptyDirectory(string theDir)
        {
            try
            {
                String[] Files = Directory.GetFiles(theDir);

                foreach (string Element in Files)
                {
                    File.Delete(Element);
                }
            }
            catch (Exception e)
            {
                DialogResult result;

                result = MessageBox.Show(e.Message);
                exceptionLogger.AppendToExceptionFile(e);
            }
        }

        /// <summary>
        /// SetAttributes replaces the whole attribute set, so protecting also clears flags such as
        /// Hidden, and unprotecting sets Normal. The first failure stops the loop for the remaining
        /// files.
        /// </summary>
        public void protectDirectoryFiles(string theDir, bool bProtect)
        {
            try
            {
                String[] Files = Directory.GetFiles(theDir);

                foreach (string Element in Files)
                {
                    if (bProtect)
                    {
                        File.SetAttributes(Element, FileAttributes.ReadOnly);
                    }
                    else
                        File.SetAttributes(Element, FileAttributes.Normal);
                }
            }
            catch (Exception e)
            {
                DialogResult result;
                result = MessageBox.Show(e.Message);
                exceptionLogger.AppendToExceptionFile(e);
            }
        }  

        /// <summary>
        /// Recursively deletes every file whose name equals FileName, matched case-sensitively, in
        /// theDir and all its subfolders. A missing folder returns silently.
        /// </summary>
        public void delDirFile(string theDir, string FileName)
        {
            if (!Directory.Exists(theDir))
            {
                return;
            }

            try
            {
                DirectoryInfo di = new DirectoryInfo(theDir);

                foreach (DirectoryInfo d in di.GetDirectories())
                {
                    // Each recursive call has its own catch, so an error in one subfolder is shown
                    // and logged without stopping its sibling folders.
                    delDirFile(theDir + @"\" + d.Name, FileName);
                }
                foreach (FileInfo f in di.GetFiles())
                {
                    if (f.Name == FileName)
                    {
                        // The read-only flag is cleared first because deleting a read-only file
                        // throws.
                        File.SetAttributes(f.FullName, FileAttributes.Normal);
                        f.Delete();
                    }
                }
            }
            catch (Exception e)
            {
                DialogResult result;
                result = MessageBox.Show(e.Message + " - " + e.Source.ToString());
                exceptionLogger.AppendToExceptionFile(e);
            }
        }

        /// <summary>
        /// Deletes a folder tree depth-first. Subfolders are emptied and removed before this
        /// folder's files, so the folder is empty by the time di.Delete runs.
        /// </summary>
        public void delDir(string theDir)
        {
            if (!Directory.Exists(theDir))
            {
                return;
            }

            try
            {
                DirectoryInfo di = new DirectoryInfo(theDir);

                foreach (DirectoryInfo d in di.GetDirectories())
                {
                    delDir(theDir + @"\" + d.Name);
                }
                foreach (FileInfo f in di.GetFiles())
                {
                    File.SetAttributes(f.FullName, FileAttributes.Normal);
                    f.Delete();
                }
                // A failure to remove the folder itself is ignored without a message or log entry,
                // and its files stay deleted.
                try
                {
                    di.Delete();
                }
                catch
                { }
            }
            catch (Exception e)
            {
                DialogResult result;
                result = MessageBox.Show(e.Message + " - " + e.Source.ToString());
                exceptionLogger.AppendToExceptionFile(e);
            }
        }

        #endregion

        /// <summary>
        /// Reads the file as a forward-only stream until the element named Section, then adds to
        /// Info each element inside it whose name starts with "SVS_". For each such element it
        /// takes the Type, Maxlen and Description attributes and its text. Reading stops at the
        /// next node named Section, which is the section's end tag unless an element of the same
        /// name is nested inside.
        /// </summary>
        public void ReadFileRDK(string FileName, string Section, ref List<CreateStructure.RDXMLTemplateElement> Info, bool bDummyParam)
        {
            string FileData = string.Empty;

            CreateStructure.RDXMLTemplateElement ele;

            XmlTextReader reader = new XmlTextReader(FileName);
            // With no resolver, the reader does not fetch external DTDs or entities.
            reader.XmlResolver = null;

            try
            {
                while (!reader.EOF)
                {
                    // After the inner loop has stopped on the Section end tag, this test ends the
                    // outer scan.
                    if (reader.Name == Section)
                    {
                        break;
                    }

                    bool bSection = reader.Read(); 

                    if (reader.MoveToContent() == XmlNodeType.Element)
                    {
                        if (reader.Name == Section)
                        {
                            while (reader.Read())
                            {
                                if (reader.Name == Section)
                                {
                                    break;
                                }
                                ele = new CreateStructure.RDXMLTemplateElement();

                                if (reader.NodeType == XmlNodeType.Element)
                                {
                                    ele.Name = reader.Name;

                                    // An index of 0 means the name starts with "SVS_", and all
                                    // other elements are skipped.
                                    if (ele.Name.IndexOf("SVS_") == 0)
                                    {
                                        // An SVS_ element with no attributes is still added, with
                                        // only its Name set. If it has some attributes but lacks
                                        // one of the three, GetAttribute returns null and the
                                        // ToString call throws into the catch below, ending the
                                        // read.
                                        if (reader.HasAttributes == true)
                                        {
                                            ele.Type = reader.GetAttribute("Type").ToString();
                                            ele.Maxlen = reader.GetAttribute("Maxlen").ToString();
                                            ele.Description = reader.GetAttribute("Description").ToString();
                                            // ReadString leaves the reader on the end tag, so the
                                            // loop's Read moves on to the next node.
                                            ele.Value = reader.ReadString();
                                        }

                                        Info.Add(ele);
                                    }
                                }
                            }
                        }
                    }
                }

                reader.Close();
            }
            catch (Exception e)
            {
                string strError = e.ToString() + " - " + e.Source.ToString();
                MessageBox.Show(strError);
                exceptionLogger.AppendToExceptionFile(e);
                reader.Close();
            }
        }
        /// <summary>
        /// Builds the job list XML from the job folders under StartDirectory and saves it to FileName.
        /// </summary>
        public void CreateJobStructure(string StartDirectory, string FileName)
        {
            string sgregionfile = string.Empty;
            DirectoryInfo DirInfo = new DirectoryInfo(StartDirectory);
            var DirLst = DirInfo.GetDirectories();

            // Replaces the class's xmlDocument field, so after this call the field holds the newly
            // built job list.
            xmlDocument = new XmlDocument();
            XmlDeclaration xmldecl;

            xmldecl = xmlDocument.CreateXmlDeclaration("1.0", null, null);
            XmlElement rootNode = xmlDocument.CreateElement("root");

            xmlDocument.InsertBefore(xmldecl, xmlDocument.DocumentElement);
            XmlNode xmlroot = xmlDocument.AppendChild(rootNode);

            foreach (var Dir in DirLst)
            {
                // Only subfolders that contain sgregion.cfg become job entries, and all others are
                // skipped.
                sgregionfile = Dir.FullName + @"\sgregion.cfg";
                if (File.Exists(sgregionfile))
                {
                    XmlElement xmlelement = xmlDocument.CreateElement("job");
                    // PrependChild puts each new job first, so the saved jobs appear in reverse of
                    // the GetDirectories order.
                    xmlDocument.DocumentElement.PrependChild(xmlelement);

                    XmlElement upperelement = xmlDocument.CreateElement("BeadSettings");
                    XmlElement lowerelement = xmlDocument.CreateElement("CamSettings");
                    XmlElement PCBelement = xmlDocument.CreateElement("PCB");

                    // Each job gets BeadSettings, CamSettings and PCB children in that order,
                    // followed by whatever AppendDirectoryEntries adds. The first two hold the
                    // BeadThend and CamCenterHeight values that Read takes from the StrongBack
                    // section, and PCB holds the folder's full path.
                    XmlText thetext = xmlDocument.CreateTextNode(Read(sgregionfile, "StrongBack", "BeadThend"));
                    XmlText thetext1 = xmlDocument.CreateTextNode(Read(sgregionfile, "StrongBack", "CamCenterHeight"));
                    XmlText thetext2 = xmlDocument.CreateTextNode(Dir.FullName);

                    XmlNode node1 = xmlelement.AppendChild(upperelement);
                    XmlNode node2 = xmlelement.AppendChild(lowerelement);

                    xmlelement.AppendChild(PCBelement);

                    XmlNode upperText = upperelement.AppendChild(thetext);
                    XmlNode lowerText = lowerelement.AppendChild(thetext1);
                    XmlNode pcbtext = PCBelement.AppendChild(thetext2);

                    AppendDirectoryEntries(Dir.FullName, xmlelement);
                }
            }

            // Save overwrites any file already at FileName.
            xmlDocument.Save(FileName);

        }
        /// <summary>
        /// Builds the job list XML from the job folders under StartDirectory and saves it in the application's documents folder.
        /// </summary>
        public void CreateJobStructure(string StartDirectory)
        {
            // Builds the same job elements as the overload above. It also calls NormaliseXML on
            // each sgregion.cfg before its values are read, and it writes to a fixed output path.
            string sgregionfile = string.Empty;
            DirectoryInfo DirInfo = new DirectoryInfo(StartDirectory);
            var DirLst = DirInfo.GetDirectories();

            xmlDocument = new XmlDocument();
            XmlDeclaration xmldecl;

            xmldecl = xmlDocument.CreateXmlDeclaration("1.0", null, null);
            XmlElement rootNode = xmlDocument.CreateElement("root");

            xmlDocument.InsertBefore(xmldecl, xmlDocument.DocumentElement);
            XmlNode xmlroot = xmlDocument.AppendChild(rootNode);

            foreach (var Dir in DirLst)
            {
                sgregionfile = Dir.FullName + @"\sgregion.cfg";
                if (File.Exists(sgregionfile))
                {
                    // NormaliseXML runs before Read so the values are taken from the file as
                    // NormaliseXML leaves it.
                    NormaliseXML(sgregionfile);

                    XmlElement xmlelement = xmlDocument.CreateElement("job");
                    // As above, jobs are prepended, so the output lists folders in reverse
                    // enumeration order.
                    xmlDocument.DocumentElement.PrependChild(xmlelement);

                    XmlElement upperelement = xmlDocument.CreateElement("BeadSettings");
                    XmlElement lowerelement = xmlDocument.CreateElement("CamSettings");
                    XmlElement PCBelement = xmlDocument.CreateElement("PCB");

                    XmlText thetext = xmlDocument.CreateTextNode(Read(sgregionfile, "StrongBack", "BeadThend"));
                    XmlText thetext1 = xmlDocument.CreateTextNode(Read(sgregionfile, "StrongBack", "CamCenterHeight"));
                    XmlText thetext2 = xmlDocument.CreateTextNode(Dir.FullName);

                    XmlNode node1 = xmlelement.AppendChild(upperelement);
                    XmlNode node2 = xmlelement.AppendChild(lowerelement);

                    xmlelement.AppendChild(PCBelement);

                    XmlNode upperText = upperelement.AppendChild(thetext);
                    XmlNode lowerText = lowerelement.AppendChild(thetext1);
                    XmlNode pcbtext = PCBelement.AppendChild(thetext2);

                    AppendDirectoryEntries(Dir.FullName, xmlelement);
                }
            }

            // The output path is fixed as RalbeVan.XML under a folder named after
            // Application.ProductName in exceptionLogger.MyDocumentsFolder. That folder must
            // already exist for Save to succeed.
            xmlDocument.Save(exceptionLogger.MyDocumentsFolder + @"\" + Application.ProductName + "\\RalbeVan.XML");
        }
    }
}
