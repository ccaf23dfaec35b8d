/*
 * Reads and rewrites XML observation files (.obs), survey files (survey.srv) and job list files
 * with XmlDocument. Each method loads its file afresh, and each writer saves the whole document
 * back. Observation records are observations elements under /observations_file/observations_List.
 * Merge and sort rebuild that list in a copy of the document: they empty it, order the nodes with
 * ObservationComparer and import them back. Readers address an observation by zero-based position,
 * so a sort or merge changes which record an index refers to. ReadJoblist fills job, site and
 * survey templates, loaded from per-language name files, with values found in a job file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Support;

namespace Ralbevan
{
  public partial class XMLutilities
  {
    /// <summary>
    /// Adds to the output file each input observation that has no match there, then writes the
    /// output back with all observations sorted. Both paths are given without extension, and ".obs"
    /// is appended to each. Returns true only if at least one input observation was added. The
    /// output is saved even when nothing was added, so its records are re-sorted either way. Load
    /// and save errors are not caught and reach the caller.
    /// </summary>
    public bool MergeObservationFiles(string inFilepath, string outFilepath)
    {
      bool flag = false;
      XmlDocument xmlDocument1 = new XmlDocument();
      xmlDocument1.XmlResolver = null;
      XmlDocument xmlDocument2 = new XmlDocument();
      xmlDocument2.XmlResolver = null;
      xmlDocument2.Load(inFilepath + ".obs");
      xmlDocument2.SelectSingleNode("/observations_file");
      // The nodes are copied into a List so FindIndex can be used on them. They still belong to
      // xmlDocument2 until they are imported below.
      XmlNodeList xmlNodeList1 = xmlDocument2.SelectNodes("/observations_file/observations_List/observations");
      List<XmlNode> xmlNodeList2 = new List<XmlNode>();
      IEnumerator enumerator1 = xmlNodeList1.GetEnumerator();
      try
      {
        while (enumerator1.MoveNext())
        {
          XmlNode current = (XmlNode) enumerator1.Current;
          xmlNodeList2.Add(current);
        }
      }
      finally
      {
        IDisposable disposable = enumerator1 as IDisposable;
        if (disposable != null)
          disposable.Dispose();
      }
      xmlDocument1.Load(outFilepath + ".obs");
      XmlDocument xmlDocument3 = new XmlDocument();
      // Copies made from the loaded output. Only xmlDocument3 is written. Its observations_List is
      // emptied and refilled with the sorted observations.
      xmlDocument3.LoadXml(xmlDocument1.OuterXml);
      XmlDocument xmlDocument4 = new XmlDocument();
      xmlDocument4.LoadXml(xmlDocument1.OuterXml);
      XmlNode xmlNode1 = xmlDocument3.SelectSingleNode("/observations_file");
      // RemoveAll clears the attributes of observations_List as well as its children, so any
      // attribute on that element is not carried into the saved file.
      xmlDocument3.SelectSingleNode("/observations_file/observations_List").RemoveAll();
      XmlNode xmlNode2 = xmlDocument1.SelectSingleNode("/observations_file");
      XmlNodeList xmlNodeList3 = xmlDocument1.SelectNodes("/observations_file/observations_List/observations");
      List<XmlNode> xmlNodeList4 = new List<XmlNode>();
      IEnumerator enumerator2 = xmlNodeList3.GetEnumerator();
      try
      {
        while (enumerator2.MoveNext())
        {
          XmlNode current = (XmlNode) enumerator2.Current;
          xmlNodeList4.Add(current);
        }
      }
      finally
      {
        IDisposable disposable = enumerator2 as IDisposable;
        if (disposable != null)
          disposable.Dispose();
      }
      using (List<XmlNode>.Enumerator enumerator3 = xmlNodeList2.GetEnumerator())
      {
        // The predicate is created once and bound to the single matcher instance. matcher.Node is
        // reassigned before every FindIndex, so each search compares against the current input
        // node.
        Predicate<XmlNode> match = null;
        XMLutilities.ObservationNodeMatcher matcher = new XMLutilities.ObservationNodeMatcher();
        while (enumerator3.MoveNext())
        {
          matcher.Node = enumerator3.Current;
          List<XmlNode> xmlNodeList5 = xmlNodeList4;
          if (match == null)
            match = new Predicate<XmlNode>(matcher.Matches);
          // The searched list grows as input nodes are added, so a later input node is also
          // checked against input nodes added earlier in this loop. For example, with 3 output
          // observations, if the first input node is added, the search for the second input node
          // runs over 4 nodes.
          int index = xmlNodeList5.FindIndex(match);
          if (index < 0)
          {
            // The node is still owned by the input document. The ImportNode call below copies it
            // into xmlDocument3.
            xmlNodeList4.Add(matcher.Node);
            flag = true;
          }
        }
      }
      // The order comes entirely from ObservationComparer, and existing output records are
      // reordered along with the new ones.
      xmlNodeList4.Sort(new ObservationComparer());
      using (List<XmlNode>.Enumerator enumerator3 = xmlNodeList4.GetEnumerator())
      {
        while (enumerator3.MoveNext())
        {
          XmlNode xmlNode3 = enumerator3.Current;
          // A deep import is required because nodes owned by xmlDocument1 or the input document
          // cannot be appended directly to another document.
          XmlNode node = xmlDocument3.ImportNode(xmlNode3, true);
          xmlDocument3.SelectSingleNode("/observations_file/observations_List").AppendChild(node);
        }
      }
      xmlDocument1 = null;
      // Writes to the same output path that was loaded and replaces the whole file.
      xmlDocument3.Save(outFilepath + ".obs");
      return flag;
    }

    /// <summary>
    /// Returns the zero-based position, among observations elements, of the first record for which
    /// IsObservationEqual holds against XMLObs. It returns -1 when nothing matches, when the file
    /// can't be loaded, or when any other exception occurs; all exceptions are swallowed.
    /// </summary>
    public int FindObservation(string m_Filepath, List<XMLutilities.RDXMLElement> XMLObs)
    {
      int num = -1;
      XmlDocument xmlDocument = new XmlDocument();
      xmlDocument.XmlResolver = null;
      string filename = m_Filepath;
      // ".obs" is added only when the path contains no ".obs" anywhere. So "a.obs" and "a.obs.bak"
      // are used unchanged, while "a" becomes "a.obs".
      if (m_Filepath.IndexOf(".obs") < 0)
        filename = m_Filepath + ".obs";
      try
      {
        xmlDocument.Load(filename);
        XmlDocument xmlDocument2 = new XmlDocument();
        XmlNode xmlNode = xmlDocument.SelectSingleNode("/observations_file");
        XmlNodeList xmlNodeList = xmlDocument.SelectNodes("/observations_file/observations_List/observations");
        for (int index = 0; index < xmlNodeList.Count; ++index)
        {
          if (this.IsObservationEqual(xmlNodeList[index], XMLObs))
          {
            num = index;
            // The first match wins, and later equal records are never reported.
            break;
          }
        }
      }
      catch
      {
      }
      return num;
    }

    /// <summary>
    /// Rewrites the file with observations in comparer order. Like the merge, it empties
    /// observations_List and appends the records to it again. All errors are silently ignored, and
    /// the file is left untouched if loading fails.
    /// </summary>
    public void SortObservations(string m_Filepath)
    {
      XmlDocument xmlDocument1 = new XmlDocument();
      xmlDocument1.XmlResolver = null;
      string filename = m_Filepath;
      // Uses the same extension rule as FindObservation.
      if (m_Filepath.IndexOf(".obs") < 0)
        filename = m_Filepath + ".obs";
      try
      {
        xmlDocument1.Load(filename);
        XmlDocument xmlDocument2 = new XmlDocument();
        // xmlDocument2 is a separate copy, so emptying its list leaves the nodes in xmlDocument1
        // intact for collecting and importing.
        xmlDocument2.LoadXml(xmlDocument1.OuterXml);
        XmlDocument xmlDocument3 = new XmlDocument();
        xmlDocument3.LoadXml(xmlDocument1.OuterXml);
        // RemoveAll also drops any attributes of observations_List.
        xmlDocument2.SelectSingleNode("/observations_file/observations_List").RemoveAll();
        XmlNode xmlNode = xmlDocument1.SelectSingleNode("/observations_file");
        XmlNodeList xmlNodeList1 = xmlDocument1.SelectNodes("/observations_file/observations_List/observations");
        List<XmlNode> xmlNodeList2 = new List<XmlNode>();
        IEnumerator enumerator = xmlNodeList1.GetEnumerator();
        try
        {
          while (enumerator.MoveNext())
          {
            XmlNode current = (XmlNode) enumerator.Current;
            xmlNodeList2.Add(current);
          }
        }
        finally
        {
          IDisposable disposable = enumerator as IDisposable;
          if (disposable != null)
            disposable.Dispose();
        }
        xmlNodeList2.Sort(new ObservationComparer());
        using (List<XmlNode>.Enumerator enumerator2 = xmlNodeList2.GetEnumerator())
        {
          while (enumerator2.MoveNext())
          {
            XmlNode xmlNode1 = enumerator2.Current;
            // A deep import copies each node out of xmlDocument1, because a node cannot be
            // appended to a different document.
            XmlNode node = xmlDocument2.ImportNode(xmlNode1, true);
            xmlDocument2.SelectSingleNode("/observations_file/observations_List").AppendChild(node);
          }
        }
        xmlDocument1 = null;
        // Saves to the resolved file name. A failed load throws before this line, so nothing is
        // written.
        xmlDocument2.Save(filename);
      }
      catch
      {
      }
    }

    /// <summary>
    /// Returns the number of child nodes of observations_List. It returns -1 when the file is
    /// missing, has no such list, or fails to load; a load failure is also shown in a message box
    /// and logged. NormaliseXML runs on the file before it is read. FileName is used exactly as
    /// given, with no ".obs" added.
    /// </summary>
    public int GetObservationCount(string FileName)
    {
      if (File.Exists(FileName))
      {
        this.NormaliseXML(FileName);
        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.XmlResolver = null;
        try
        {
          xmlDocument.Load(FileName);
          XmlElement documentElement = xmlDocument.DocumentElement;
          XmlNode xmlNode = documentElement.SelectSingleNode("/observations_file/observations_List");
          if (xmlNode != null)
          {
            // The count covers every kind of child node, not only observations elements; for
            // example, an XML comment inside the list is counted.
            XmlNodeList childNodes = xmlNode.ChildNodes;
            if (childNodes != null)
              return childNodes.Count;
            return -1;
          }
          return -1;
        }
        catch (Exception ex)
        {
          MessageBox.Show(ex.ToString());
          this.exceptionLogger.AppendToExceptionFile(ex);
          return -1;
        }
      }
      else
        return -1;
    }

    /// <summary>
    /// Sets the include element that GetSurveyInclude reads to "True" or "False" and saves
    /// survey.srv. A file without it throws. Errors propagate to the caller.
    /// </summary>
    public void SetSurveyInclude(string FilePath, bool Value)
    {
      XmlDocument xmlDocument = new XmlDocument();
      xmlDocument.XmlResolver = null;
      xmlDocument.Load(FilePath + "\\survey.srv");
      XmlNode xmlNode = xmlDocument.SelectSingleNode("/survey_file/include");
      if (Value)
        xmlNode.InnerText = "True";
      else
        xmlNode.InnerText = "False";
      xmlDocument.Save(FilePath + "\\survey.srv");
    }

    /// <summary>
    /// Key is an XPath expression evaluated against the whole document, and the text of the first
    /// matching node is returned. When nothing matches, SelectSingleNode gives null and reading
    /// InnerText throws. So a missing key, like a load failure, shows a message box, is logged and
    /// yields an empty string.
    /// </summary>
    public string GetXMLElementData(string FileName, string Key)
    {
      XmlDocument xmlDocument = new XmlDocument();
      xmlDocument.XmlResolver = null;
      try
      {
        xmlDocument.Load(FileName);
        return xmlDocument.SelectSingleNode(Key).InnerText;
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message + "\n" + ex.StackTrace);
        this.exceptionLogger.AppendToExceptionFile(ex);
        return string.Empty;
      }
    }

    /// <summary>
    /// Reads the flag written by SetSurveyInclude. The comparison is ordinal and case-sensitive, so
    /// "true" or " True" reads as false. A missing file or a missing element also gives false, with
    /// no message.
    /// </summary>
    public bool GetSurveyInclude(string FilePath)
    {
      XmlDocument xmlDocument = new XmlDocument();
      xmlDocument.XmlResolver = null;
      try
      {
        xmlDocument.Load(FilePath + "\\survey.srv");
        return xmlDocument.SelectSingleNode("/survey_file/include").InnerText == "True";
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// strField is appended to the XPath below survey_data, so it may be a child name or a deeper
    /// path such as "a/b". An empty string comes back both for a missing node and for any error, so
    /// callers can't tell an absent field from an empty one.
    /// </summary>
    public string GetSurveyField(string FilePath, string strField)
    {
      XmlDocument xmlDocument = new XmlDocument();
      xmlDocument.XmlResolver = null;
      try
      {
        string xpath = "/survey_file/survey_data/" + strField;
        xmlDocument.Load(FilePath + "\\survey.srv");
        XmlNode xmlNode = xmlDocument.SelectSingleNode(xpath);
        if (xmlNode != null)
          return xmlNode.InnerText;
        return string.Empty;
      }
      catch
      {
        return string.Empty;
      }
    }

    /// <summary>
    /// Index counts only observations elements, zero-based, which is the numbering FindObservation
    /// returns. An out-of-range index makes the list indexer return null, and the next call throws.
    /// That, a missing include child, or a load failure is swallowed, and the file is left unsaved.
    /// ".obs" is always appended here, unlike in FindObservation.
    /// </summary>
    public void SetObservationInclude(string FilePath, int Index, bool Value)
    {
      XmlDocument xmlDocument = new XmlDocument();
      xmlDocument.XmlResolver = null;
      try
      {
        xmlDocument.Load(FilePath + ".obs");
        XmlNodeList xmlNodeList = xmlDocument.SelectNodes("/observations_file/observations_List/observations");
        XmlNode xmlNode = xmlNodeList[Index];
        XmlNode includeNode = xmlNode.SelectSingleNode("include");
        if (Value)
          includeNode.InnerText = "True";
        else
          includeNode.InnerText = "False";
        xmlDocument.Save(FilePath + ".obs");
      }
      catch
      {
      }
    }

    /// <summary>
    /// Appends one RDXMLElement per child of the observation at Index, taking the name, the text
    /// and the type and maxlen attributes; the list is not cleared first. Index here counts every
    /// child node of observations_List, so it matches the observations numbering only when the list
    /// holds no other node kinds. FileName is used as given.
    /// </summary>
    public void ReadObservation(string FileName, ref List<XMLutilities.RDXMLElement> elements, int Index)
    {
      XmlDocument xmlDocument = new XmlDocument();
      xmlDocument.XmlResolver = null;
      int num = 0;
      try
      {
        xmlDocument.Load(FileName);
        XmlElement documentElement = xmlDocument.DocumentElement;
        XmlNode xmlNode = documentElement.SelectSingleNode("/observations_file/observations_List");
        XmlNodeList childNodes1 = xmlNode.ChildNodes;
        num = 0;
        XmlNode xmlNode1 = childNodes1[Index];
        IEnumerator enumerator1 = xmlNode1.ChildNodes.GetEnumerator();
        try
        {
          while (enumerator1.MoveNext())
          {
            XmlNode xmlNode2 = (XmlNode) enumerator1.Current;
            XMLutilities.RDXMLElement RDXMLElement = new XMLutilities.RDXMLElement();
            RDXMLElement.Name = xmlNode2.Name;
            RDXMLElement.Value = xmlNode2.InnerText;
            XmlAttributeCollection attributes = xmlNode2.Attributes;
            // A child without a type or maxlen attribute, or with no attributes at all such as a
            // comment, throws here. The exception is shown and logged, and the elements added
            // before it stay in the list.
            RDXMLElement.Type = attributes["type"].InnerText;
            RDXMLElement.Maxlen = attributes["maxlen"].InnerText;
            elements.Add(RDXMLElement);
            ++num;
          }
        }
        finally
        {
          IDisposable disposable = enumerator1 as IDisposable;
          if (disposable != null)
            disposable.Dispose();
        }
      }
      catch (Exception ex)
      {
        DialogResult dialogResult = MessageBox.Show(ex.ToString());
        this.exceptionLogger.AppendToExceptionFile(ex);
      }
    }

    /// <summary>
    /// Returns the text of the first video_link child of the observation at Index, or an empty
    /// string when there is none. Errors, including an out-of-range Index that leaves xmlNode1
    /// null, are shown in a message box and logged before the empty string is returned.
    /// </summary>
    public string ReadObservationVideoName(string FileName, int Index)
    {
      XmlDocument xmlDocument = new XmlDocument();
      xmlDocument.XmlResolver = null;
      try
      {
        xmlDocument.Load(FileName);
        XmlElement documentElement = xmlDocument.DocumentElement;
        XmlNode xmlNode = documentElement.SelectSingleNode("/observations_file/observations_List");
        XmlNodeList childNodes1 = xmlNode.ChildNodes;
        XmlNode xmlNode1 = childNodes1[Index];
        IEnumerator enumerator = xmlNode1.ChildNodes.GetEnumerator();
        try
        {
          while (enumerator.MoveNext())
          {
            XmlNode xmlNode2 = (XmlNode) enumerator.Current;
            XMLutilities.RDXMLElement RDXMLElement = new XMLutilities.RDXMLElement();
            RDXMLElement.Name = xmlNode2.Name;
            if (RDXMLElement.Name == "video_link")
            {
              RDXMLElement.Value = xmlNode2.InnerText;
              // Returning from inside the loop still runs the finally block below.
              return xmlNode2.InnerText;
            }
          }
        }
        finally
        {
          IDisposable disposable = enumerator as IDisposable;
          if (disposable != null)
            disposable.Dispose();
        }
      }
      catch (Exception ex)
      {
        DialogResult dialogResult = MessageBox.Show(ex.ToString());
        this.exceptionLogger.AppendToExceptionFile(ex);
      }
      return string.Empty;
    }

    /// <summary>
    /// Does the same lookup as ReadObservationVideoName, but returns the first photo_link child.
    /// </summary>
    public string ReadObservationPhotoName(string FileName, int Index)
    {
      XmlDocument xmlDocument = new XmlDocument();
      xmlDocument.XmlResolver = null;
      try
      {
        xmlDocument.Load(FileName);
        XmlElement documentElement = xmlDocument.DocumentElement;
        XmlNode xmlNode = documentElement.SelectSingleNode("/observations_file/observations_List");
        XmlNodeList childNodes1 = xmlNode.ChildNodes;
        XmlNode xmlNode1 = childNodes1[Index];
        IEnumerator enumerator = xmlNode1.ChildNodes.GetEnumerator();
        try
        {
          while (enumerator.MoveNext())
          {
            XmlNode xmlNode2 = (XmlNode) enumerator.Current;
            XMLutilities.RDXMLElement RDXMLElement = new XMLutilities.RDXMLElement();
            RDXMLElement.Name = xmlNode2.Name;
            if (RDXMLElement.Name == "photo_link")
            {
              RDXMLElement.Value = xmlNode2.InnerText;
              return xmlNode2.InnerText;
            }
          }
        }
        finally
        {
          IDisposable disposable = enumerator as IDisposable;
          if (disposable != null)
            disposable.Dispose();
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.ToString());
        this.exceptionLogger.AppendToExceptionFile(ex);
      }
      return string.Empty;
    }

    /// <summary>
    /// Returns the text of the first child of the first top-level schema element, or an empty
    /// string if the root has no schema child. Nothing is caught: load errors propagate, and a
    /// schema element with no children makes FirstChild null, which throws.
    /// </summary>
    public string GetFileSchema(string FileName)
    {
      XmlDocument xmlDocument = new XmlDocument();
      xmlDocument.XmlResolver = null;
      xmlDocument.Load(FileName);
      XmlElement documentElement = xmlDocument.DocumentElement;
      IEnumerator enumerator = documentElement.ChildNodes.GetEnumerator();
      try
      {
        while (enumerator.MoveNext())
        {
          XmlNode xmlNode = (XmlNode) enumerator.Current;
          if (xmlNode.Name == "schema")
            return xmlNode.FirstChild.InnerText;
        }
      }
      finally
      {
        IDisposable disposable = enumerator as IDisposable;
        if (disposable != null)
          disposable.Dispose();
      }
      return string.Empty;
    }

    /// <summary>
    /// Parses a job file into theJobList. It returns true, or false if any exception is raised
    /// while loading or walking the file; jobs appended before the failure stay in the list. Each
    /// top-level child of the root other than schema is read as a job record. Field lists start as
    /// templates loaded by GetFileDataInfo, and values from the XML overwrite template entries in
    /// place.
    /// </summary>
    public bool ReadJoblist(string FileName, ref List<MakeSchedule.Job> theJobList)
    {
      XMLutilities xmlUtilities = new XMLutilities();
      CaldeRex instance = CaldeRex.Instance;
      List<XMLutilities.RDXMLElement> RDXMLElements1 = new List<XMLutilities.RDXMLElement>();
      List<XMLutilities.RDXMLElement> RDXMLElements2 = new List<XMLutilities.RDXMLElement>();
      List<XMLutilities.RDXMLElement> RDXMLElements3 = new List<XMLutilities.RDXMLElement>();
      // Templates are read from MyDocumentsFolder\ProductName\CurrentLanguage. For example,
      // job_XML_Names.txt in that folder supplies the client field list.
      string path1 = instance.MyDocumentsFolder + "\\" + Application.ProductName + "\\" + instance.CurrentLanguage.ToString();
      xmlUtilities.GetFileDataInfo(path1 + "\\job_XML_Names.txt", ref RDXMLElements1);
      xmlUtilities.GetFileDataInfo(path1 + "\\site_XML_Names.txt", ref RDXMLElements2);
      XmlDocument xmlDocument = new XmlDocument();
      xmlDocument.XmlResolver = null;
      bool flag = false;
      MakeSchedule.Job job = new MakeSchedule.Job();
      RDXMLElements1 = new List<XMLutilities.RDXMLElement>();
      xmlUtilities.GetFileDataInfo(path1 + "\\job_XML_Names.txt", ref RDXMLElements1);
      job.Client = RDXMLElements1;
      job.SiteList = new List<MakeSchedule.JobSite>();
      MakeSchedule.JobSite jobSite = new MakeSchedule.JobSite();
      jobSite.Site = new List<XMLutilities.RDXMLElement>();
      jobSite.SurveyList = new List<MakeSchedule.JobSurvey>();
      try
      {
        xmlDocument.Load(FileName);
        XmlElement documentElement = xmlDocument.DocumentElement;
        IEnumerator enumerator1 = documentElement.ChildNodes.GetEnumerator();
        try
        {
          while (enumerator1.MoveNext())
          {
            XmlNode current1 = (XmlNode) enumerator1.Current;
            if (current1.Name != "schema")
            {
              XmlNode xmlNode1 = current1;
              IEnumerator enumerator2 = current1.ChildNodes.GetEnumerator();
              try
              {
                Predicate<XMLutilities.RDXMLElement> match1 = null;
                XMLutilities.ElementContext context = new XMLutilities.ElementContext();
                while (enumerator2.MoveNext())
                {
                  context.Node = (XmlNode) enumerator2.Current;
                  xmlNode1 = context.Node;
                  // Every child of a job record other than sites_List is treated as a client
                  // field.
                  if (context.Node.Name != "sites_List")
                  {
                    XMLutilities.RDXMLElement RDXMLElement = ToElement(context.Node);
                    List<XMLutilities.RDXMLElement> rdxmlElementList = RDXMLElements1;
                    // The predicate is built once over the shared context object. context.Node is
                    // reassigned on each pass, so each FindIndex tests the current node. The site
                    // and survey matchers are handed the same context.
                    if (match1 == null)
                      match1 = new Predicate<XMLutilities.RDXMLElement>(context.Matches);
                    int index1 = rdxmlElementList.FindIndex(match1);
                    // The matching template entry is replaced at the same index, so Client keeps
                    // the template's length and order. A field with no template match is dropped,
                    // and a template entry with no field in the file keeps its template value.
                    if (index1 != -1)
                    {
                      job.Client.RemoveAt(index1);
                      job.Client.Insert(index1, RDXMLElement);
                    }
                  }
                  else
                  {
                    // Records that this job record had a sites_List, which decides below whether
                    // the job is stored.
                    flag = true;
                    RDXMLElements2 = new List<XMLutilities.RDXMLElement>();
                    xmlUtilities.GetFileDataInfo(path1 + "\\site_XML_Names.txt", ref RDXMLElements2);
                    jobSite.Site = RDXMLElements2;
                    // xmlNode1 is the sites_List node here, so its children are read directly as
                    // site fields and surveys_List entries; each sites_List element yields one
                    // JobSite.
                    IEnumerator enumerator3 = xmlNode1.ChildNodes.GetEnumerator();
                    try
                    {
                      Predicate<XMLutilities.RDXMLElement> match2 = null;
                      XMLutilities.NodeNameMatcher siteMatcher = new XMLutilities.NodeNameMatcher();
                      siteMatcher.Context = context;
                      while (enumerator3.MoveNext())
                      {
                        siteMatcher.Node = (XmlNode) enumerator3.Current;
                        if (siteMatcher.Node.Name != "surveys_List")
                        {
                          // Surveys are collected by the second pass over the same children, which
                          // starts only after this loop ends. So resetting SurveyList here never
                          // discards a survey.
                          jobSite.SurveyList = new List<MakeSchedule.JobSurvey>();
                          XMLutilities.RDXMLElement RDXMLElement = ToElement(siteMatcher.Node);
                          List<XMLutilities.RDXMLElement> rdxmlElementList = RDXMLElements2;
                          if (match2 == null)
                            match2 = new Predicate<XMLutilities.RDXMLElement>(siteMatcher.MatchesNodeName);
                          int index2 = rdxmlElementList.FindIndex(match2);
                          if (index2 != -1)
                          {
                            jobSite.Site.RemoveAt(index2);
                            jobSite.Site.Insert(index2, RDXMLElement);
                          }
                        }
                      }
                    }
                    finally
                    {
                      IDisposable disposable = enumerator3 as IDisposable;
                      if (disposable != null)
                        disposable.Dispose();
                    }
                    // In this second pass, each surveys_List child of the site yields one
                    // JobSurvey built from survey_definition_XML_Names.txt. For example, a site
                    // with two surveys_List elements gets two surveys.
                    IEnumerator enumerator4 = xmlNode1.ChildNodes.GetEnumerator();
                    try
                    {
                      while (enumerator4.MoveNext())
                      {
                        XmlNode current2 = (XmlNode) enumerator4.Current;
                        if (current2.Name == "surveys_List")
                        {
                          MakeSchedule.JobSurvey jobSurvey1 = new MakeSchedule.JobSurvey();
                          RDXMLElements3 = new List<XMLutilities.RDXMLElement>();
                          xmlUtilities.GetFileDataInfo(path1 + "\\survey_definition_XML_Names.txt", ref RDXMLElements3);
                          jobSurvey1.Survey = RDXMLElements3;
                          IEnumerator enumerator5 = current2.ChildNodes.GetEnumerator();
                          try
                          {
                            Predicate<XMLutilities.RDXMLElement> match3 = null;
                            XMLutilities.ElementNameMatcher surveyMatcher = new XMLutilities.ElementNameMatcher();
                            surveyMatcher.Context = context;
                            while (enumerator5.MoveNext())
                            {
                              surveyMatcher.Node = (XmlNode) enumerator5.Current;
                              XMLutilities.RDXMLElement RDXMLElement = ToElement(surveyMatcher.Node);
                              List<XMLutilities.RDXMLElement> rdxmlElementList = RDXMLElements3;
                              if (match3 == null)
                                match3 = new Predicate<XMLutilities.RDXMLElement>(surveyMatcher.MatchesName);
                              int index3 = rdxmlElementList.FindIndex(match3);
                              // Uses the same in-place replacement as for client fields, keeping
                              // the survey template's order.
                              if (index3 != -1)
                              {
                                jobSurvey1.Survey.RemoveAt(index3);
                                jobSurvey1.Survey.Insert(index3, RDXMLElement);
                              }
                            }
                          }
                          finally
                          {
                            IDisposable disposable = enumerator5 as IDisposable;
                            if (disposable != null)
                              disposable.Dispose();
                          }
                          jobSite.SurveyList.Add(jobSurvey1);
                        }
                      }
                    }
                    finally
                    {
                      IDisposable disposable = enumerator4 as IDisposable;
                      if (disposable != null)
                        disposable.Dispose();
                    }
                    // Each sites_List child is added as its own jobSite; the next one starts
                    // from a new instance.
                    job.SiteList.Add(jobSite);
                    jobSite = new MakeSchedule.JobSite();
                    jobSite.SurveyList = new List<MakeSchedule.JobSurvey>();
                  }
                }
              }
              finally
              {
                IDisposable disposable = enumerator2 as IDisposable;
                if (disposable != null)
                  disposable.Dispose();
              }
              // A job is stored only if it had a sites_List. Otherwise the same Job object is
              // carried into the next record.
              if (flag)
              {
                theJobList.Add(job);
                job = new MakeSchedule.Job();
                RDXMLElements1 = new List<XMLutilities.RDXMLElement>();
                // Reloading the name file gives the next job its own template list, because the
                // stored job's Client list was edited in place and must not be shared.
                xmlUtilities.GetFileDataInfo(path1 + "\\job_XML_Names.txt", ref RDXMLElements1);
                job.Client = RDXMLElements1;
                job.SiteList = new List<MakeSchedule.JobSite>();
                jobSite = new MakeSchedule.JobSite();
                jobSite.Site = new List<XMLutilities.RDXMLElement>();
                jobSite.SurveyList = new List<MakeSchedule.JobSurvey>();
                flag = false;
              }
            }
          }
        }
        finally
        {
          IDisposable disposable = enumerator1 as IDisposable;
          if (disposable != null)
            disposable.Dispose();
        }
      }
      catch
      {
        // Any parsing error ends the walk. Jobs already stored stay in theJobList.
        return false;
      }
      return true;
    }
  }
}
