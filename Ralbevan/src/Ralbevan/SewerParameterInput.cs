/*
 * Builds a dialog for editing one observation row. The constructor reads two localized strings and
 * loads the sewer codes for the given code set. It then copies each field of row Index out of the
 * observation grid, finding each field's column with a predicate over the XML format list. Those
 * values set the form's state and decide which file buttons start enabled and which checkboxes
 * start checked. Last, they drive the language setup, the controls for the current code, and the
 * selection in three definition combo boxes, in that order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Support;
using static Ralbevan.Sewer;
using static Ralbevan.XMLutilities;

namespace Ralbevan {
  public partial class SewerParameterInput : Form {
    private SnapHandler pointSnapper;
    private String[] ruleParts;
    private List<SewerCode> sewerCodes2;
    private List<SewerDefinition> connectionDefinitions;
    private List<SewerDefinition> lateralDefinitions;
    private List<SewerDefinition> unitDefinitions;
    private List<SewerDefinition> gradeDefinitions;
    private List<SewerDefinition> secondaryDefinitions;
    private List<SewerDefinition> materialDefinitions;
    private List<SewerDefinition> diameterDefinitions;
    private List<SewerDefinition> materialDefinitions2;
    private List<string> loadedRules;
    private CaldeRex caldeRex;
    private SettingsManager translator;
    private string headerText;
    private string footerText;
    private string toolTipText;
    private string currentValue;
    private string inputTitle;
    private string commentText;
    private string backText;
    private string nextText;
    private string cancelText;
    private string confirmText;
    private string labelText;
    private string helpText;
    private string currentParameterText;
    private int placeholderCount;
    private List<CharacterRange> characterRanges;
    private ComboBoxArray comboBoxes;
    private string primaryValue;
    private string currentCode;
    private string pendingText;
    private string codeDefinition;
    private string alphaValue;
    private string betaValue;
    private string fileName;
    private string gammaValue;
    private string deltaValue;
    private string epsilonValue;
    private bool loaded;
    private bool editing;
    private int maxLevel;
    private bool hasChanges;
    private string dataFolder;
    private int observationIndex;
    private List<bool> flagStates;
    private SewerCode selectedCode;
    List<RDXMLElement> elementRows;
    List<SewerCode> sewerCodes;
    List<RDXMLElement> xmlElements;
    RDXMLElement[,] cellGrid;
    String codeSet;
    String altPrefix;
    String localizedUnits;
    private IContainer components;
    private Button applyButton;
    private GroupBox optionsGroup;
    private CheckBox editPictureCheckBox;
    private CheckBox fileExistsCheck;
    private Button cancelButton;
    private TextBox extraTextBox;
    private Label extraLabel;
    private TextBox codeTextBox;
    private Label unitLabel;
    private Label titleLabel;
    private GroupBox detailsGroup;
    private Button deleteButton;
    private GroupBox mainGroup;
    private Button downloadButton;
    private Button removeButton;
    private Button addButton;
    private ToolTip toolTip;
    private Label commentLabel;
    private CheckBox emptyCheck;
    private Label groupLabel;
    private ComboBox languageComboBox;
    private ComboBox gradeCombo;
    private ComboBox firstDefinitionBox;
    private ComboBox diameterCombo;
    private Label descriptionLabel;
    private Label noteLabel;
    private Label tertiaryLabel;
    private Button helpButton;
    private TextBox searchTextBox;

    /// <summary>
    /// ObservationArray is indexed as [row, column]: Index picks the row, and a field's column is
    /// its position in XMLformat. FilePath is the folder that holds the row's attached file.
    /// </summary>
    public SewerParameterInput(string FilePath, RDXMLElement[,] ObservationArray,
      List<RDXMLElement> XMLformat, int Index, bool EditMode, String strCodeSet) {

      codeSet = strCodeSet;
      hasChanges = false;
      this.cellGrid = ObservationArray;
      translator = new SettingsManager();
      caldeRex = CaldeRex.Instance;
      // Both strings come from the settings section named "Text" plus the current language, and
      // each call also passes a packed embedded string.
      altPrefix = translator.ReadSetting(@"Text" + caldeRex.CurrentLanguage.ToString(),
          @"errorMessageBoxText", EmbeddedStrings.ReadPackedString(18337));
      localizedUnits = translator.ReadSetting(@"Text" + caldeRex.CurrentLanguage.ToString(),
        @"errorMessageBoxTitle", EmbeddedStrings.ReadPackedString(18393));

      flagStates = new List<bool>();
      editing = EditMode;
      maxLevel = 3;
      loaded = true;
      observationIndex = Index;
      // Every control is created here, so none of the control assignments below may move above
      // this call.
      InitializeComponent();
      this.mainGroup.Visible = true;
      this.optionsGroup.Visible = false;
      // Setting DialogResult lets this button close the form when it is shown modally.
      cancelButton.DialogResult = DialogResult.Cancel;

      dataFolder = FilePath;
      sewerCodes = new List<SewerCode>();
      Sewer shallow = new Sewer(strCodeSet);
      // The empty list made just above is replaced by the list loaded for strCodeSet.
      sewerCodes = shallow.SewerCodes;

      List<RDXMLElement> collect = XMLformat;
      // FindIndex returns -1 when no format element matches, and indexing the grid with -1 throws;
      // each later lookup in this constructor has the same condition.
      int str2Find = collect.FindIndex(IsStartElement);
      RDXMLElement wsxml = ObservationArray[Index, str2Find];
      primaryValue = wsxml.Value;

      collect = XMLformat;
      str2Find = collect.FindIndex(IsEndElement);
      wsxml = ObservationArray[Index, str2Find];
      currentValue = wsxml.Value;
      // Only the part before the first comma is the code; for example "ABC,2" gives currentCode
      // "ABC", and a value with no comma is used whole.
      string[] comboStrings = wsxml.Value.Split(new char[] { ',' });
      currentCode = comboStrings[0];
      SewerCode angleMat = sewerCodes.Find(MatchesSewerCode);
      // A definition is taken only when the found entry has a non-null Code; otherwise
      // codeDefinition is left empty.
      if (angleMat.Code != null)
        codeDefinition = angleMat.Definition;
      else
        codeDefinition = string.Empty;

      collect = XMLformat;
      str2Find = collect.FindIndex(IsCodeElement);
      wsxml = ObservationArray[Index, str2Find];
      alphaValue = wsxml.Value;

      collect = XMLformat;
      str2Find = collect.FindIndex(IsElementNamed01);
      wsxml = ObservationArray[Index, str2Find];
      betaValue = wsxml.Value;

      collect = XMLformat;
      str2Find = collect.FindIndex(IsElementNamed02);
      wsxml = ObservationArray[Index, str2Find];
      gammaValue = wsxml.Value;

      collect = XMLformat;
      str2Find = collect.FindIndex(IsElementNamed03);
      wsxml = ObservationArray[Index, str2Find];
      deltaValue = wsxml.Value;

      collect = XMLformat;
      str2Find = collect.FindIndex(IsElementNamed04);
      wsxml = ObservationArray[Index, str2Find];
      fileName = wsxml.Value;

      collect = XMLformat;
      str2Find = collect.FindIndex(IsElementNamed05);
      wsxml = ObservationArray[Index, str2Find];
      epsilonValue = wsxml.Value;

      // The file path is the folder, a backslash and the row's file name. If that file exists,
      // adding is disabled and the exists box is checked; if not, removing and downloading are
      // disabled.
      if (File.Exists(dataFolder + @"\" + fileName)) {
        addButton.Enabled = false;
        fileExistsCheck.Checked = true;
      }
      else {
        removeButton.Enabled = false;
        downloadButton.Enabled = false;
      }

      collect = XMLformat;
      str2Find = collect.FindIndex(IsElementNamed06);
      wsxml = ObservationArray[Index, str2Find];
      string option = wsxml.Value;
      // An empty value and the literal "N/A" both count as empty.
      if (option == @"" || option == @"N/A")
        emptyCheck.Checked = true;
      else
        emptyCheck.Checked = false;
      // The language is applied before the parameter controls are built from the current code, its
      // definition and the row.
      ApplyLanguage();
      BuildParameterControls(currentCode, codeDefinition, Index);

      collect = XMLformat;
      str2Find = collect.FindIndex(IsElementNamed07);
      wsxml = ObservationArray[Index, str2Find];
      // The stored value is matched against this combo, and connectionDefinitions is passed by ref
      // so the call can change the list.
      SelectOrAddDefinition(firstDefinitionBox, wsxml.Value, ref connectionDefinitions);

      collect = XMLformat;
      str2Find = collect.FindIndex(IsElementNamed08);
      wsxml = ObservationArray[Index, str2Find];
      SelectOrAddDefinition(diameterCombo, wsxml.Value, ref secondaryDefinitions);
      // When the diameter box holds exactly one item after selection, a blank entry is added so
      // that it holds two.
      if (diameterCombo.Items.Count == 1) {
        diameterCombo.Items.Add(string.Empty);
      }

      collect = XMLformat;
      str2Find = collect.FindIndex(IsElementNamed09);
      wsxml = ObservationArray[Index, str2Find];
      // The grade box is filled the same way, with lateralDefinitions as its list.
      SelectOrAddDefinition(gradeCombo, wsxml.Value, ref lateralDefinitions);
    }
  }
}
