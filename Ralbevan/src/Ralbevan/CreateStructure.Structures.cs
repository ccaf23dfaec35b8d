using System;
using System.Data.OleDb;
using System.Windows.Forms;
using System.IO;


namespace Ralbevan
  {
  /// <summary>
  /// This class creates base data structures for use in the Ralbevan Field Data Collector application suite.<br />
  /// The structures are built using data passed in multiple XML files that define the data formats required to run the system.
  /// </summary>
  public partial class CreateStructure  : Form
    {
#region "Structures"
    public struct RDXMLObservationTemplateElement
      {
      public string Name;
      public string Type;
      public string Maxlen;
      public string OptID;
      public string Value;
      public string Description;
      }
    public struct RDXMLTemplateElement
      {
      public string Name;
      public string Type;
      public string Maxlen;
      public string Value;
      public string Description;
      // No reader fills a separate key: elements are matched by their Name.
      public string DBFieldName { get { return Name; } }
      public string Id { get { return Name; } }
      }

    public enum XMLFileType
      {
      Company,
      Client,
      Site,
      Survey,
      Observation,
      Freetext,
      Header,
      }

    private enum MoveDirection
      {
      Standard,
      Alternate,
      }

    #endregion
    }
  }
