/*
 * Holds translated texts in one DataTable, with a row per dotted key name and a column per
 * language, loaded from Language.xml files found under the data folder's Languages subfolder,
 * while Control.xml names the language in use. ControlXml and LanguageXml read and write those two
 * file shapes, and LanguageData, a lazily created singleton, drives them. CreateDataTable takes
 * its rows from the first language file found and fills the other language columns by key.
 * GetTagFromName reads the current language's column, adding unknown keys with a default before
 * WriteXML saves every file back, and ReadCSV and WriteCSV swap the table for delimited text.
 * Errors in these operations are logged to the exception log and not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Xml;
using System.IO;
using System.Xml.XPath;
using System.Windows.Forms;
using MelvoLin.FSMRegistry;

namespace MelvoLin.LanguageData
{

    #region ControlXml

    // <?xml version="1.0" encoding="UTF-8"?>
    // <Fields>
    // <Current>
    //   <value><![CDATA[Japanese]]></value>
    // </Current>
    // </Fields>

    public class ControlXml
    {
        #region Construction
        public ControlXml()
        {
            mszCurrent = String.Empty;
        }
        #endregion

        #region Read/Write
        /// <summary>
        /// Current is cleared first, so a missing file or any failure below leaves it empty rather
        /// than holding a value from an earlier read.
        /// </summary>
        public void Read(string szFile)
        {
            try
            {
                mszCurrent = String.Empty;
                if (!File.Exists(szFile))
                {
                    return;
                }

                FileStream builderStream = new FileStream(szFile, FileMode.Open, FileAccess.Read);
                XPathDocument builderDoc = new XPathDocument(builderStream);
                XPathNavigator builderNav = builderDoc.CreateNavigator();

                // Value gives the element's text, CDATA included, so the sample above yields
                // "Japanese". A file without /Fields/Current makes SelectSingleNode return null,
                // and the exception is logged with Current still empty.
                mszCurrent = builderNav.SelectSingleNode("/Fields/Current").Value;

                builderStream.Close();
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("ControlXml.Read", ex);
            }

        }

        /// <summary>
        /// Updates an existing file in place and does not create one. The file must already hold
        /// /Fields/Current with a CDATA section as its first child; otherwise the null reference or
        /// failed cast is logged and the file is left as it was.
        /// </summary>
        public void Write(string szFile)
        {
            try
            {
                XmlTextReader reader = new XmlTextReader(szFile);
                XmlDocument doc = new XmlDocument();
                doc.Load(reader);
                // The reader is closed before Save so the same path can be written.
                reader.Close();

                XmlElement root = doc.DocumentElement;

                string nodeRoot = string.Format("/Fields/Current");
                ((XmlCDataSection)root.SelectSingleNode(nodeRoot).FirstChild).Value = mszCurrent;

                doc.Save(szFile);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("ControlXml.Write", ex);
            }

        }
        #endregion

        #region Properties
        public string Current
        {
            get { return mszCurrent; }
            set { mszCurrent = value; }
        }
        #endregion

        #region Member variables
        /// <summary>
        /// Language name taken from Control.xml; empty until Read finds one.
        /// </summary>
        string mszCurrent;
        #endregion
    }
    #endregion

    #region LanguageTranslation
    /// <summary>
    /// Pairs a key name, which LanguageData splits on '.' into level-1 and level-2 parts, with its
    /// text in one language.
    /// </summary>
    public class LanguageTranslation
    {
        #region Construction
        public LanguageTranslation()
        {
            mszName = String.Empty;
            mszTag = String.Empty;
        }

        public LanguageTranslation(string szName, string szTag)
        {
            mszName = szName;
            mszTag = szTag;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Tag holds the text stored in the Field's Value element.
        /// </summary>
        public string Tag
        {
            get { return mszTag; }
            set { mszTag = value; }
        }

        public string Name
        {
            get { return mszName; }
            set { mszName = value; }
        }
        #endregion

        #region Member variables
        string mszTag;
        string mszName;
        #endregion
    }
    #endregion

    #region LanguageXml
    /// <summary>
    /// In-memory form of one Language.xml: the /Fields/Language name plus a Field list, where each
    /// Field carries a name attribute and a Value element with CDATA text.
    /// </summary>
    public class LanguageXml
    {
        #region Construction
        public LanguageXml()
        {
            mszLanguage = string.Empty;
            mTranslationList = new List<LanguageTranslation>();
        }
        #endregion

        #region Read/Write
        /// <summary>
        /// A missing file returns before the list is cleared, so earlier entries remain; otherwise
        /// the list is rebuilt from the file.
        /// </summary>
        public void Read(string szFile)
        {
            try
            {
                if (!File.Exists(szFile))
                {
                    return;
                }

                mTranslationList.Clear();

                FileStream builderStream = new FileStream(szFile, FileMode.Open, FileAccess.Read);
                XPathDocument builderDoc = new XPathDocument(builderStream);
                XPathNavigator builderNav = builderDoc.CreateNavigator();
                // A file without /Fields/Language throws here, before any Field is read; the error
                // is logged and the list stays empty.
                mszLanguage = builderNav.SelectSingleNode("/Fields/Language").Value;
                
                // Selects every name attribute anywhere in the document, in document order, so
                // each Field contributes one entry.
                XPathExpression expr = builderNav.Compile("//@name");
                XPathNodeIterator iter = builderNav.Select(expr);
                while (iter.MoveNext())
                {
                    XPathNavigator nav = iter.Current.Clone();
                    string szName = nav.Value;
                    string xPath = string.Format("/Fields/Field[@name='{0}']/Value", szName);
                    // The name is looked up again to reach its Value. If two Fields share a name,
                    // both entries get the first one's text. A Field with no Value makes
                    // SelectSingleNode return null, which ends the read and keeps the entries
                    // added so far.
                    string szTag = builderNav.SelectSingleNode(xPath).Value;

                    mTranslationList.Add(new LanguageTranslation(szName, szTag));
                }

                builderStream.Close();
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("LanguageXml.Read", ex);
            }
        }

        /// <summary>
        /// Merges into an existing file rather than writing a new one. It needs /Fields/Language
        /// with a CDATA first child; a missing file or element is logged and leaves the file
        /// unchanged.
        /// </summary>
        public void Write(string szFile)
        {
            try
            {
                XmlTextReader reader = new XmlTextReader(szFile);
                XmlDocument doc = new XmlDocument();
                doc.Load(reader);
                reader.Close();

                XmlElement root = doc.DocumentElement;
                // New Field elements are appended under this node.
                XmlNode fields = root.SelectSingleNode("/Fields");

                ((XmlCDataSection)root.SelectSingleNode("/Fields/Language").FirstChild).Value = Language;

                // Fields already in the file get their CDATA replaced, and names not yet there get
                // a new Field element. Fields in the file whose names are not in the list are kept
                // as they are.
                foreach (LanguageTranslation translation in mTranslationList)
                {
                    string nodeRoot = string.Format("/Fields/Field[@name='{0}']/Value", translation.Name);
                    // An existing Value must begin with a CDATA section, since the update below
                    // casts its first child.
                    if (root.SelectSingleNode(nodeRoot) == null)
                    {
                        // Add new Field node to XML file
                        XmlElement field = doc.CreateElement("Field");
                        XmlAttribute attrib = doc.CreateAttribute("name");
                        attrib.Value = translation.Name;
                        field.Attributes.Append(attrib);

                        XmlElement value = doc.CreateElement("Value");
                        XmlCDataSection data = doc.CreateCDataSection(translation.Tag);
                        value.AppendChild(data);

                        field.AppendChild(value);
                        fields.AppendChild(field);
                    }
                    else
                    {
                        ((XmlCDataSection)root.SelectSingleNode(nodeRoot).FirstChild).Value = translation.Tag;
                    }
                }

                doc.Save(szFile);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("LanguageXml.Write", ex);
            }
        }
        #endregion

        #region Collection of translation items
        public int TranslationCount
        {
            get { return mTranslationList.Count; }
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException outside 0 to TranslationCount - 1.
        /// </summary>
        public LanguageTranslation TranslationAtIndex(int nIndex)
        {
            return mTranslationList[nIndex];
        }

        public void Add(LanguageTranslation translation)
        {
            mTranslationList.Add(translation);
        }
        #endregion

        #region Properties
        public string Language
        {
            get { return mszLanguage; }
            set { mszLanguage = value; }
        }
        #endregion

        #region Member variables
        string mszLanguage;
        List<LanguageTranslation> mTranslationList;
        #endregion


    }
    #endregion

    #region LanguageData
    /// <summary>
    /// Singleton that owns the translation table and the language and filter lists derived from it.
    /// </summary>
    public class LanguageData
    {
        #region attributes

        /// <summary>
        /// Language whose column GetTagFromName reads; CreateDataTable sets it from Control.xml and
        /// WriteXML saves it back.
        /// </summary>
        private string mszCurrentLanguage;
        /// <summary>
        /// Language column names, in table order after Name.
        /// </summary>
        private List<string> mszLanguageList;
        /// <summary>
        /// Distinct first segments of key names, compared without case, e.g. "Main" from
        /// "Main.Title".
        /// </summary>
        private List<string> mszLevel1FilterList;
        /// <summary>
        /// Distinct second segments of the key names whose first segment matches the chosen level-1
        /// filter.
        /// </summary>
        private List<string> mszLevel2FilterList;
        /// <summary>
        /// The data table to store the language details read in from the XML files, or read from the import
        /// data file.
        /// </summary>
        private DataTable mDataTable;

        /// <summary>
        /// The only instance of the Language data class this application will ever use.
        /// </summary>
        private static LanguageData mInstance;
        #endregion

        #region Construction
        /// <summary>
        /// Get the only instance of the LanguageData class this application will ever use.
        /// </summary>
        public static LanguageData Instance
        {
            get
            {
                if (mInstance == null)
                {
                    // Created on first access without locking; the constructor reads the language
                    // files at that point.
                    mInstance = new LanguageData();
                }
                return mInstance;
            }
        }
        /// <summary>
        /// Constructor made private to ensure it is never used. Any class requiring access to
        /// the apps data will have to use the instance copy.
        /// </summary>
        private LanguageData()
        {
            mDataTable = new DataTable();
            mszLanguageList = new List<string>();
            mszLevel1FilterList = new List<string>();
            mszLevel2FilterList = new List<string>();
            // Loads the table with no filtering on either level.
            CreateDataTable("ALL", "ALL");
        }
        #endregion


        #region row and column collections

        /// <summary>
        /// RowCount - get the total number rows in the DataTable.
        /// </summary>
        /// <value>The number of rows.</value>
        public int RowCount
        {
            get
            {
                return mDataTable.Rows.Count;
            }
        }
        /// <summary>
        /// Count - get the total number columns in the DataTable.
        /// </summary>
        /// <value>The number columns.</value>
        public int ColumnCount
        {
            get
            {
                return mDataTable.Columns.Count;
            }
        }

        public string ColumnAtIndex(int nIndex)
        {
            // After CreateDataTable, index 0 is "Name" and the remaining columns are language
            // names.
            return mDataTable.Columns[nIndex].ColumnName;
        }

        #endregion

        #region Translate Name
        /// <summary>
        /// Translate the name to text using the current language.
        /// </summary>
        /// <param name="szName"></param>
        /// <param name="szDefault"></param>
        /// <returns></returns>
        public string GetTagFromName(string szName, string szDefault)
        {
            // szDefault is returned when the current language has no column, when the key's cell
            // is null, or when an exception is caught.
            string szRetVal = szDefault;
            try
            {
                // Find the column that matches the current language.
                int nColumnIndex = 0;
                bool bColumnIndexFound = false;
                foreach (DataColumn col in mDataTable.Columns)
                {
                    // Column names are matched to the current language without regard to case.
                    if (String.Compare(col.ColumnName, mszCurrentLanguage, true) == 0)
                    {
                        nColumnIndex = col.Ordinal;
                        bColumnIndexFound = true;
                        break;
                    }
                }
                // If the current language was not a column then return the szDefault.
                if (!bColumnIndexFound)
                {
                    return szRetVal;
                }

                // Get the row based on the key name and return the value.
                bool bRowIndexFound = false;
                foreach (DataRow row in mDataTable.Rows)
                {
                    // Linear scan over column 0, the key, compared without case.
                    if (String.Compare(row[0].ToString(), szName, true) == 0)
                    {
                        // return the text from the row.
                        if (!row.IsNull(nColumnIndex))
                        {
                            // A key present in the first language file but missing from this
                            // language's file has a null cell, so szDefault is returned instead.
                            szRetVal = row[nColumnIndex].ToString();
                        }
                        bRowIndexFound = true;
                        break;
                    }
                }

                // If the szName was not added to the data set, then add it, and give it the
                // default text for all languages.
                if (!bRowIndexFound)
                {
                    // An unknown key is added with szDefault in every language column and then
                    // persisted, so each call with a new key rewrites Control.xml and all language
                    // files. For example, an unknown "Main.Title" with default "Title" becomes a
                    // row of Main.Title followed by Title in each language column, and "Title" is
                    // returned.
                    DataRow newRow = mDataTable.NewRow();

                    newRow[0] = szName;
                    for (int nCount = 1; nCount < mDataTable.Columns.Count; ++nCount)
                    {
                        newRow[nCount] = szDefault;
                    }
                    mDataTable.Rows.Add(newRow);

                    WriteXML();
                }
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("LanguageData.GetTagFromName", ex);
            }

            return szRetVal;
        }

        #endregion

        #region Create DataTable
        /// <summary>
        /// Create DataTable - this function builds the data table from the language files in the
        /// languages folder.
        /// </summary>
        public void CreateDataTable(string szLevel1Text, string szLevel2Text)
        {
            try
            {
                // A null or empty value, or "ALL" in any case, means that level is not filtered.
                bool bLevel1TextIsAll = string.IsNullOrEmpty(szLevel1Text) || String.Compare(szLevel1Text, "ALL", true) == 0;
                bool bLevel2TextIsAll = string.IsNullOrEmpty(szLevel2Text) || String.Compare(szLevel2Text, "ALL", true) == 0;
                
                // The key, rows, columns and derived lists from the previous load are all reset,
                // so the first file read below defines the columns afresh.
                mDataTable.PrimaryKey = null;
                mDataTable.Clear();
                mDataTable.Columns.Clear();
                mszLanguageList.Clear();
                mszLevel1FilterList.Clear();
                mszLevel2FilterList.Clear();

                string szDataFolder = string.Empty;
                // GetDataFolder fills szDataFolder through the ref argument.
                FSMRegistry.FSMRegistry.Instance.GetDataFolder(ref szDataFolder);
                szDataFolder += @"\Languages";
                ControlXml control = new ControlXml();
                string szControlFile = szDataFolder + @"\Control.xml";
                control.Read(szControlFile);
                // With no readable Control.xml this is empty, and the language folder path below
                // then resolves to the Languages folder itself.
                mszCurrentLanguage = control.Current;

                // Make sure a language folder and language file exist for the current language.
                string szLanguageFolder = szDataFolder + @"\" + mszCurrentLanguage;
                if (!Directory.Exists(szLanguageFolder))
                {
                    // Creates the folder so the current language gets a file even before it has
                    // any translation.
                    Directory.CreateDirectory(szLanguageFolder);
                }

                if (!File.Exists(szLanguageFolder + @"\Language.Xml"))
                {
                    // A minimal file with only the Language element, which LanguageXml.Read
                    // accepts as a language with no Field entries; {0} is replaced by the current
                    // language name.
                    string content = "<?xml version=\"1.0\" encoding=\"utf-8\"?>"
                        + Environment.NewLine
                        + "<Fields>"
                        + Environment.NewLine
                        + "<Language><![CDATA[{0}]]></Language>"
                        + Environment.NewLine
                        + "</Fields>";
                    content = string.Format(content, mszCurrentLanguage);
                    File.WriteAllText(szLanguageFolder + @"\Language.Xml", content);
                }

                string[] szLanguageFiles;
                try
                {
                    // Searches every subfolder, and each Language.xml found becomes one language
                    // column. GetFiles makes no promise about order, and the first path returned
                    // decides which keys become rows.
                    szLanguageFiles = Directory.GetFiles(szDataFolder, "Language.xml", System.IO.SearchOption.AllDirectories);
                }
                catch (Exception ex)
                {
                    ExceptionLog.ExceptionLog.Instance.Write("LanguageData.CreateDataTable2", ex);
                    // If the folder cannot be searched, the table is left empty with its lists
                    // cleared.
                    return;
                }

                bool bFirst = true;
                foreach (string szLanguageFile in szLanguageFiles)
                {
                    LanguageXml xml = new LanguageXml();
                    xml.Read(szLanguageFile);
                    // The first file creates the Name key column and its own language column, and
                    // it is the only source of rows.
                    if (bFirst)
                    {
                        DataColumn col1 = new DataColumn("Name");
                        DataColumn col2 = new DataColumn(xml.Language);
                        mDataTable.Columns.Add(col1);
                        mDataTable.Columns.Add(col2);
                        mszLanguageList.Add(xml.Language);

                        DataColumn[] pkey = new DataColumn[1];
                        pkey[0] = col1;
                        mDataTable.PrimaryKey = pkey;

                        for (int nIndex = 0; nIndex < xml.TranslationCount; nIndex++)
                        {
                            try
                            {
                                string szLevel1Filter = xml.TranslationAtIndex(nIndex).Name.Split('.')[0];
                                // Names are split on '.', so "Main.Title" gives "Main" and
                                // "Title". A name without a dot throws here, and the catch below
                                // logs it and skips that key.
                                string szLevel2Filter = xml.TranslationAtIndex(nIndex).Name.Split('.')[1];

                                // First segments are collected before filtering, so the level-1
                                // list also covers keys that are filtered out.
                                if (!mszLevel1FilterList.Contains(szLevel1Filter, StringComparer.CurrentCultureIgnoreCase))
                                {
                                    mszLevel1FilterList.Add(szLevel1Filter);
                                }

                                if (String.Compare(szLevel1Text, szLevel1Filter, true) == 0 || bLevel1TextIsAll)
                                {
                                    // The level-2 list is built only when level 1 is not literally
                                    // "ALL". A null or empty szLevel1Text also passes this test,
                                    // so every key's second segment is then collected.
                                    if (String.Compare(szLevel1Text, "ALL", true) != 0)
                                    {
                                        if (!mszLevel2FilterList.Contains(szLevel2Filter, StringComparer.CurrentCultureIgnoreCase))
                                        {
                                            mszLevel2FilterList.Add(szLevel2Filter);
                                        }
                                    }

                                    // A row is added only when both levels match or are
                                    // unfiltered. A name repeated in the file breaks the primary
                                    // key, and that item is logged and skipped.
                                    if (String.Compare(szLevel2Text, szLevel2Filter, true) == 0 || bLevel2TextIsAll)
                                    {
                                        DataRow Row = mDataTable.NewRow();
                                        Row[col1] = xml.TranslationAtIndex(nIndex).Name;
                                        Row[col2] = xml.TranslationAtIndex(nIndex).Tag;
                                        mDataTable.Rows.Add(Row);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                ExceptionLog.ExceptionLog.Instance.Write("LanguageData.CreateDataTable3", ex);
                            }
                        }

                        bFirst = false;
                    }
                    else
                    {
                        // Each later file adds one column named by its Language element. If that
                        // name repeats an existing column name, Add throws and the outer catch
                        // ends the load with the columns built so far.
                        DataColumn col = new DataColumn(xml.Language);
                        mDataTable.Columns.Add(col);
                        mszLanguageList.Add(xml.Language);

                        for (int nIndex = 0; nIndex < xml.TranslationCount; nIndex++)
                        {
                            try
                            {
                                string szKeyName = xml.TranslationAtIndex(nIndex).Name;
                                DataRow foundRow = mDataTable.Rows.Find(szKeyName);
                                if (foundRow == null)
                                {
                                    // Keys that are missing from the first file, or were filtered
                                    // out, have no row, so their text in this language is not
                                    // loaded.
                                    continue;
                                }

                                // Keys of the first file that are missing here keep a null cell in
                                // this column.
                                foundRow[col] = xml.TranslationAtIndex(nIndex).Tag;
                            }
                            catch (Exception ex)
                            {
                                ExceptionLog.ExceptionLog.Instance.Write("LanguageData.CreateDataTable4", ex);
                            }

                        }
                    }
                }

            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("LanguageData.CreateDataTable", ex);
            }
        }
        #endregion

        #region ReadXML/WriteXML
        /// <summary>
        /// Saves Control.xml with the current language, then one Language.xml per language column
        /// under Languages\&lt;column name&gt;. LanguageXml.Write only merges into existing files,
        /// so a language without a file is logged and skipped, and keys removed by filtering stay
        /// in the files.
        /// </summary>
        public void WriteXML()
        {
            try
            {
                string szDataFolder = string.Empty;
                FSMRegistry.FSMRegistry.Instance.GetDataFolder(ref szDataFolder);
                szDataFolder += @"\Languages";
                ControlXml control = new ControlXml();
                control.Current = mszCurrentLanguage;
                string szControlFile = szDataFolder + @"\Control.xml";
                control.Write(szControlFile);

                // Column 0 is Name, so languages start at index 1.
                for (int nIndex = 1; nIndex < mDataTable.Columns.Count; ++nIndex)
                {
                    LanguageXml xml = new LanguageXml();
                    string szLanguageName = mDataTable.Columns[nIndex].ColumnName;
                    xml.Language = szLanguageName;
                    string szLanguageFileName = szDataFolder + @"\" + szLanguageName + @"\Language.xml";
                    foreach (DataRow row in mDataTable.Rows)
                    {
                        // A null cell becomes an empty string, so a key missing in one language is
                        // written to that file with empty text.
                        LanguageTranslation translation = new LanguageTranslation(row[0].ToString(), row[nIndex].ToString());
                        xml.Add(translation);
                    }

                    xml.Write(szLanguageFileName);
                }
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("LanguageData.WriteXML", ex);
            }
        }

        /// <summary>
        /// Replaces the table with CSV text read as Windows-1252, or as the encoding its byte order
        /// mark names. Fields are split on the culture's list separator, as WriteCSV writes them;
        /// quoting is not handled, and a line with more fields than the header throws and stops
        /// the import.
        /// The level-2 filter list is kept as it was.
        /// </summary>
        public void ReadCSV(string szFileName)
        {
            try
            {
                // The whole file is read before anything is cleared, so a missing or unreadable
                // file leaves the current table intact.
                string[] lines = System.IO.File.ReadAllLines(szFileName, Encoding.GetEncoding(1252));

                bool first = true;
                // The current language is not changed here, so if the new header has no column by
                // that name, GetTagFromName returns its defaults.
                mDataTable.PrimaryKey = null;
                mDataTable.Clear();
                mDataTable.Columns.Clear();
                mszLanguageList.Clear();
                mszLevel1FilterList.Clear();

                foreach (var line in lines)
                {
                    string[] values = line.Split(new string[] { System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator }, StringSplitOptions.None);
                    if (first)
                    {
                        // The header names the columns in file order. A column called Name, in any
                        // case, becomes the key, and all others count as languages.
                        foreach (string value in values)
                        {
                            DataColumn col = new DataColumn(value);
                            mDataTable.Columns.Add(col);

                            if (String.Compare(value, "Name", true) == 0)
                            {
                                DataColumn[] pkey = new DataColumn[1];
                                pkey[0] = col;
                                mDataTable.PrimaryKey = pkey;
                            }
                            else
                            {
                                mszLanguageList.Add(value);
                            }
                        }
                        first = false;
                    }
                    else
                    {
                        DataRow Row = mDataTable.NewRow();
                        int width = 0;
                        foreach (string value in values)
                        {
                            if (width == 0)
                            {
                                // Only the first field of a data line feeds the level-1 list; a
                                // value without a dot is taken whole.
                                string szFilter = value.Split('.')[0];
                                if (!mszLevel1FilterList.Contains(szFilter, StringComparer.CurrentCultureIgnoreCase))
                                {
                                    mszLevel1FilterList.Add(szFilter);
                                }
                            }

                            // Cells are filled by position, and a short line leaves the remaining
                            // cells null. A repeated key name makes Rows.Add throw, which ends the
                            // import with the rows read so far.
                            Row[width] = value;
                            width++;
                        }
                        mDataTable.Rows.Add(Row);
                    }
                }

            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("LanguageData.ReadCSV", ex);
            }
        }

        /// <summary>
        /// Separates fields with the culture's list separator, which may not be a comma. The file
        /// is written as UTF-8 with a byte order mark, which ReadCSV recognises.
        /// </summary>
        public void WriteCSV(string szFileName)
        {
            try
            {
                // Builds the whole text in memory: a header line of column names, then one line
                // per row.
                string szOutput = string.Empty;
                foreach (DataColumn col in mDataTable.Columns)
                {
                    szOutput += col.ColumnName;
                    // The separator goes between fields and a newline after the last one, e.g.
                    // with a ';' separator the header reads "Name;English;French".
                    if (col.Ordinal < mDataTable.Columns.Count - 1)
                    {
                        szOutput += System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator;
                    }
                    else
                    {
                        szOutput += Environment.NewLine;
                    }
                }

                foreach (DataRow row in mDataTable.Rows)
                {
                    foreach (DataColumn col in mDataTable.Columns)
                    {
                        szOutput += row[col.Ordinal].ToString();
                        if (col.Ordinal < mDataTable.Columns.Count - 1)
                        {
                            szOutput += System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator;
                        }
                        else
                        {
                            szOutput += Environment.NewLine;
                        }
                    }
                }

                File.WriteAllText(szFileName, szOutput, Encoding.UTF8);

            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("LanguageData.WriteCSV", ex);
            }
        }
        #endregion

        #region Properties
        public string CurrentLanguage
        {
            // Setting this does not reload the table; GetTagFromName uses the new value at once,
            // and WriteXML stores it in Control.xml.
            set { mszCurrentLanguage = value; }
            get { return mszCurrentLanguage; }
        }

        public DataTable DataTable
        {
            get { return mDataTable; }
            // Replacing the table does not update the language or filter lists.
            set { mDataTable = value; }
        }

        /// <summary>
        /// Return the number of languages in the language list.
        /// </summary>
        public int LanguageCount
        {
            get { return mszLanguageList.Count; }
        }

        public string Level1FilterAtIndex(int nIndex)
        {
            // The index must be below Level1FilterCount; the other indexed accessors here have the
            // same bound on their own counts.
            return mszLevel1FilterList[nIndex];
        }

        public int Level1FilterCount
        {
            get { return mszLevel1FilterList.Count; }
        }

        public string Level2FilterAtIndex(int nIndex)
        {
            return mszLevel2FilterList[nIndex];
        }

        public int Level2FilterCount
        {
            get { return mszLevel2FilterList.Count; }
        }

        /// <summary>
        /// Rebuilds the level-2 list from the first Language.xml found on disk, not from the table.
        /// It keeps each second segment whose first segment matches szFilterItem without case; a
        /// null or empty szFilterItem, or "ALL", keeps them all.
        /// </summary>
        public void CreateLevel2Filter(string szFilterItem)
        {
            try
            {
                // Cleared first, so a failure leaves the list empty or partly filled.
                mszLevel2FilterList.Clear();
                bool bLevel2TextIsAll = string.IsNullOrEmpty(szFilterItem) || String.Compare(szFilterItem, "ALL", true) == 0;

                string szDataFolder = string.Empty;
                FSMRegistry.FSMRegistry.Instance.GetDataFolder(ref szDataFolder);
                szDataFolder += @"\Languages";

                string[] szLanguageFiles;
                try
                    {
                        szLanguageFiles = Directory.GetFiles(szDataFolder, "Language.xml", System.IO.SearchOption.AllDirectories);
                    }
                    catch (Exception ex)
                    {
                        ExceptionLog.ExceptionLog.Instance.Write("LanguageData.CreateDataTable2", ex);
                        return;
                    }

                    LanguageXml xml = new LanguageXml();
                    // With no language file found, the index throws and the outer catch logs it,
                    // leaving the list empty.
                    xml.Read(szLanguageFiles[0]);

                    for (int nIndex = 0; nIndex < xml.TranslationCount; nIndex++)
                    {
                        try
                        {
                            // A name without a dot has no level[1]; the exception is logged and
                            // that key is skipped.
                            string[] level = xml.TranslationAtIndex(nIndex).Name.Split('.');

                            if (String.Compare(szFilterItem, level[0], true) == 0 || bLevel2TextIsAll)
                            {
                                if (!mszLevel2FilterList.Contains(level[1], StringComparer.CurrentCultureIgnoreCase))
                                {
                                    mszLevel2FilterList.Add(level[1]);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            ExceptionLog.ExceptionLog.Instance.Write("LanguageData.CreateDataTable3", ex);
                        }
                    }

            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("LanguageData.CreateLevel2Filter", ex);
            }

        }



        public string LanguageAtIndex(int nIndex)
        {
            // Order matches the language columns after Name.
            return mszLanguageList[nIndex];
        }

        #endregion
    }
    #endregion
}
