/*
 * Builds the sewer observation parameter form in one of four ways: from an existing row of an
 * observation grid, or from a code string together with a target folder, a photo path, or a video
 * name and position. Each constructor sets the shared fields first (code set, language settings,
 * the grid, edit and loaded flags), then creates the designer controls, applies the language and
 * fills the parameter controls. LoadDefinitions reads the definition lists for the code set into
 * fields and combo boxes. SelectOrAddDefinition later reads those same lists by reference, so the
 * lists must be filled before it runs. ObservationResult returns elementRows and AddEvent is
 * raised through FireAddEvent.
 */
namespace Ralbevan
{
    using Support;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Forms;

    public partial class SewerParameterInput : Form
    {
        /// <summary>
        /// Raised by FireAddEvent with this form as the sender.
        /// </summary>
        public event SnapHandler AddEvent;

        /// <summary>
        /// Opens row Index of ObservationArray for editing, with loaded set to true. The column of
        /// each field is found by matching a predicate against XMLformat, so XMLformat must list
        /// the grid's columns in the same order as the grid. TextMode is stored as maxLevel and
        /// only the values 0 and 1 change control visibility; any other value keeps the designer
        /// defaults.
        /// </summary>
        public SewerParameterInput(string FilePath, XMLutilities.RDXMLElement[,] ObservationArray,
          List<XMLutilities.RDXMLElement> XMLformat, int Index, bool EditMode, int TextMode, string strCodeSet)
        {
            codeSet = strCodeSet;
            hasChanges = false;
            translator = new SettingsManager();
            caldeRex = CaldeRex.Instance;
            cellGrid = ObservationArray;
            flagStates = new List<bool>();
            editing = EditMode;
            maxLevel = TextMode;
            loaded = true;
            observationIndex = Index;
            caldeRex = CaldeRex.Instance;
            translator = new SettingsManager();

            // Both settings are looked up under a name that ends with the current language, so
            // each language keeps its own values.
            altPrefix = translator.ReadSetting(EmbeddedStrings.ReadPackedString(137) +
              caldeRex.CurrentLanguage.ToString(),
              EmbeddedStrings.ReadPackedString(18286),
              EmbeddedStrings.ReadPackedString(18337));

            localizedUnits = translator.ReadSetting(EmbeddedStrings.ReadPackedString(137) +
              caldeRex.CurrentLanguage.ToString(),
              EmbeddedStrings.ReadPackedString(18340),
              EmbeddedStrings.ReadPackedString(18393));

            // Controls exist only after this call, so every later step that touches a control must
            // come after it.
            InitializeComponent();

            if (TextMode == 0)
            {
                mainGroup.Visible = true;
                optionsGroup.Visible = false;
            }
            if (TextMode == 1)
            {
                mainGroup.Visible = true;
                optionsGroup.Visible = false;
                addButton.Visible = true;
                downloadButton.Visible = true;
            }

            cancelButton.DialogResult = DialogResult.Cancel;

            dataFolder = FilePath;

            sewerCodes = new List<Sewer.SewerCode>();

            // The code list depends on the code set passed in; LoadDefinitions builds its own
            // Sewer for the same set.
            var sewer = new Sewer(strCodeSet);

            sewerCodes = sewer.SewerCodes;

            // The definition lists are filled here because SelectOrAddDefinition reads them
            // further down.
            LoadDefinitions();

            // List.FindIndex returns -1 when no element matches, and indexing the grid with -1
            // then throws IndexOutOfRangeException.
            int primary_index = XMLformat.FindIndex(IsElementNamed10);
            var element = ObservationArray[Index, primary_index];
            primaryValue = element.Value;

            int current_index = XMLformat.FindIndex(IsElementNamed11);
            element = ObservationArray[Index, current_index];
            currentValue = element.Value;

            // Only the text before the first comma is the code; for example "X1,5" gives
            // currentCode "X1", and an empty value gives "", which skips the parameter controls
            // below.
            string[] strArray = element.Value.Split(',');

            currentCode = strArray[0];

            // A found entry with a null Code counts as no match, and the definition is then left
            // empty.
            Sewer.SewerCode sewerCode = sewerCodes.Find(HasTargetCode01);
            if (sewerCode.Code != null)
                codeDefinition = sewerCode.Definition;
            else
                codeDefinition = string.Empty;

            int alpha_index = XMLformat.FindIndex(IsElementNamed12);
            element = ObservationArray[Index, alpha_index];
            alphaValue = element.Value;

            int beta_index = XMLformat.FindIndex(IsElementNamed13);
            element = ObservationArray[Index, beta_index];
            betaValue = element.Value;

            int gamma_index = XMLformat.FindIndex(IsElementNamed14);
            element = ObservationArray[Index, gamma_index];
            gammaValue = element.Value;

            int delta_index = XMLformat.FindIndex(IsElementNamed15);
            element = ObservationArray[Index, delta_index];
            deltaValue = element.Value;

            int file_index = XMLformat.FindIndex(IsElementNamed16);
            element = ObservationArray[Index, file_index];
            fileName = element.Value;

            int epsilon_index = XMLformat.FindIndex(IsElementNamed17);
            element = ObservationArray[Index, epsilon_index];
            epsilonValue = element.Value;

            // When fileName is empty the path names the folder itself, and File.Exists returns
            // false for a directory, so that case takes the second branch.
            if (System.IO.File.Exists(dataFolder + "\\" + fileName))
                addButton.Enabled = false;
            else
            {
                // No file is present, so removing or downloading it is disabled, while adding one
                // stays possible.
                removeButton.Enabled = false;
                downloadButton.Enabled = false;
            }

            int residual_index = XMLformat.FindIndex(IsElementNamed18);
            var residual_find_element = ObservationArray[Index, residual_index];

            string val = residual_find_element.Value;

            // An empty value or "0" both tick the check box; any other text clears it.
            if (val == "" || val == "0")
                emptyCheck.Checked = true;
            else
                emptyCheck.Checked = false;

            // Runs after the check box and button states are set and before the parameter controls
            // are built.
            ApplyLanguage();

            // With no code there are no parameter controls to build or select.
            if (currentCode != "")
            {
                BuildParameterControls(currentCode, codeDefinition, Index);

                int first_index = XMLformat.FindIndex(IsElementNamed19);
                var first_find_element = ObservationArray[Index, first_index];
                // Each call selects the stored value in its combo box and passes the list by
                // reference, so the list may be changed during the call.
                SelectOrAddDefinition(firstDefinitionBox, first_find_element.Value, ref connectionDefinitions);

                int secondary_index = XMLformat.FindIndex(IsElementNamed20);
                var secondary_find_element = ObservationArray[Index, secondary_index];
                SelectOrAddDefinition(diameterCombo, secondary_find_element.Value, ref secondaryDefinitions);

                // A list holding a single entry gets an extra blank item appended.
                if (diameterCombo.Items.Count == 1)
                {
                    int val_lat_size = diameterCombo.Items.Add(string.Empty);
                }

                int lateral_index = XMLformat.FindIndex(IsElementNamed21);
                var lateral_find_element = ObservationArray[Index, lateral_index];
                SelectOrAddDefinition(gradeCombo, lateral_find_element.Value, ref lateralDefinitions);
            }
        }

        /// <summary>
        /// Builds the form from a code string for a new observation, with edit mode on, loaded off
        /// and maxLevel 3. The data, video and photo fields start empty and the target folder is
        /// ObsPath.
        /// </summary>
        public SewerParameterInput(string Code, string DefectString, string ObsPath, XMLutilities.RDXMLElement[,] ObservationArray, string strCodeSet)
        {
            maxLevel = 3;
            codeSet = strCodeSet;
            hasChanges = false;
            translator = new SettingsManager();
            caldeRex = CaldeRex.Instance;

            altPrefix = translator.ReadSetting(EmbeddedStrings.ReadPackedString(137) +
              caldeRex.CurrentLanguage.ToString(),
              EmbeddedStrings.ReadPackedString(18286),
              EmbeddedStrings.ReadPackedString(18337));

            localizedUnits = translator.ReadSetting(EmbeddedStrings.ReadPackedString(137) +
              caldeRex.CurrentLanguage.ToString(),
              EmbeddedStrings.ReadPackedString(18340),
              EmbeddedStrings.ReadPackedString(18393));

            flagStates = new List<bool>();
            cellGrid = ObservationArray;
            editing = true;
            loaded = false;
            gammaValue = string.Empty;
            dataFolder = ObsPath;
            deltaValue = string.Empty;
            fileName = string.Empty;

            currentValue = Code;

            string[] strArray = Code.Split(',');
            currentCode = strArray[0];
            // An empty code gives a fixed window title; otherwise the code itself is the title.
            if (currentCode == "") Text = EmbeddedStrings.ReadPackedString(416);
            else Text = currentCode;

            primaryValue = string.Empty;
            codeDefinition = DefectString;
            alphaValue = string.Empty;
            betaValue = string.Empty;

            caldeRex = CaldeRex.Instance;
            translator = new SettingsManager();

            InitializeComponent();

            mainGroup.Visible = false;
            optionsGroup.Visible = false;
            cancelButton.DialogResult = DialogResult.Cancel;

            ApplyLanguage();

            // Here the parameters are set up from the code before LoadDefinitions; the constructor
            // that reads from a grid row does the reverse.
            InitializeParameters(Code, DefectString);

            LoadDefinitions();

            // Adding and downloading are hidden and disabled, and the empty check box is ticked,
            // because there is no stored row to read these from.
            addButton.Enabled = false;
            addButton.Visible = false;
            downloadButton.Enabled = false;
            downloadButton.Visible = false;
            emptyCheck.Checked = true;
        }

        /// <summary>
        /// Builds the form for a new observation tied to a photo, with both groups shown. The photo
        /// path is split into dataFolder and fileName. This is the only constructor that starts
        /// with hasChanges true.
        /// </summary>
        public SewerParameterInput(string Code, string DefectString, XMLutilities.RDXMLElement[,] ObservationArray, string Photo, string strCodeSet)
        {
            maxLevel = 3;
            hasChanges = true;
            codeSet = strCodeSet;
            translator = new SettingsManager();
            caldeRex = CaldeRex.Instance;

            altPrefix = translator.ReadSetting(EmbeddedStrings.ReadPackedString(137) + caldeRex.CurrentLanguage.ToString(), EmbeddedStrings.ReadPackedString(18286), EmbeddedStrings.ReadPackedString(18337));

            localizedUnits = translator.ReadSetting(EmbeddedStrings.ReadPackedString(137) + caldeRex.CurrentLanguage.ToString(), EmbeddedStrings.ReadPackedString(18340), EmbeddedStrings.ReadPackedString(18393));

            cellGrid = ObservationArray;
            flagStates = new List<bool>();
            editing = true;
            loaded = false;
            gammaValue = string.Empty;
            dataFolder = Path.GetDirectoryName(Photo);
            deltaValue = string.Empty;
            fileName = Path.GetFileName(Photo);

            currentValue = Code;

            string[] strArray = Code.Split(',');
            currentCode = strArray[0];
            primaryValue = string.Empty;
            codeDefinition = DefectString;
            alphaValue = string.Empty;
            betaValue = string.Empty;

            caldeRex = CaldeRex.Instance;
            translator = new SettingsManager();

            InitializeComponent();

            mainGroup.Visible = true;
            optionsGroup.Visible = true;
            cancelButton.DialogResult = DialogResult.Cancel;

            ApplyLanguage();

            InitializeParameters(Code, DefectString);

            addButton.Enabled = false;
            addButton.Visible = false;
            downloadButton.Enabled = false;
            downloadButton.Visible = false;
            emptyCheck.Checked = true;
        }

        /// <summary>
        /// Builds the form for a new observation tied to a video, with only the options group
        /// shown. dataFolder is the directory of VideoName, VideoPosition is kept in deltaValue and
        /// Photo is used as the file name as it is.
        /// </summary>
        public SewerParameterInput(string Code, string DefectString, XMLutilities.RDXMLElement[,] ObservationArray,
           string VideoName, string VideoPosition, string Photo, string strCodeSet)
        {
            maxLevel = 3;
            codeSet = strCodeSet;
            hasChanges = false;
            cellGrid = ObservationArray;
            flagStates = new List<bool>();
            editing = true;
            loaded = false;
            gammaValue = VideoName;
            dataFolder = Path.GetDirectoryName(VideoName);
            deltaValue = VideoPosition;
            fileName = Photo;

            currentValue = Code;

            string[] strArray = Code.Split(',');
            currentCode = strArray[0];
            primaryValue = string.Empty;
            codeDefinition = DefectString;
            alphaValue = string.Empty;
            betaValue = string.Empty;

            caldeRex = CaldeRex.Instance;
            translator = new SettingsManager();

            altPrefix = translator.ReadSetting(EmbeddedStrings.ReadPackedString(137) + caldeRex.CurrentLanguage.ToString(), EmbeddedStrings.ReadPackedString(18286), EmbeddedStrings.ReadPackedString(18337));

            localizedUnits = translator.ReadSetting(EmbeddedStrings.ReadPackedString(137) + caldeRex.CurrentLanguage.ToString(), EmbeddedStrings.ReadPackedString(18340), EmbeddedStrings.ReadPackedString(18393));

            InitializeComponent();

            mainGroup.Visible = false;
            optionsGroup.Visible = true;
            cancelButton.DialogResult = DialogResult.Cancel;

            ApplyLanguage();

            InitializeParameters(Code, DefectString);
            // An existing file disables adding. Unlike the row constructor, the buttons are not
            // hidden and the remove and download buttons are not touched when the file is missing.
            if (System.IO.File.Exists(dataFolder + "\\" + fileName))
                addButton.Enabled = false;
            emptyCheck.Checked = true;
        }

        /// <summary>
        /// Raises AddEvent only when at least one handler is attached, so an unsubscribed event is
        /// silently skipped.
        /// </summary>
        public void FireAddEvent(ButtonEventArgs e)
        {
            if (AddEvent != null)
                AddEvent(this, e);
        }

        /// <summary>
        /// Returns elementRows as it stands; this file never assigns it.
        /// </summary>
        public List<XMLutilities.RDXMLElement> ObservationResult
        {
            get { return elementRows; }
        }

        /// <summary>
        /// Replaces every definition list with the lists of a new Sewer for codeSet, then refills
        /// four combo boxes from them. Each box is cleared first, so calling this again does not
        /// duplicate items. The first item of languageComboBox is blank, which puts every grade
        /// definition one position later than in its list.
        /// </summary>
        private void LoadDefinitions()
        {
            sewerCodes2 = new List<Sewer.SewerCode>();

            connectionDefinitions = new List<Sewer.SewerDefinition>();
            lateralDefinitions = new List<Sewer.SewerDefinition>();
            diameterDefinitions = new List<Sewer.SewerDefinition>();
            unitDefinitions = new List<Sewer.SewerDefinition>();
            secondaryDefinitions = new List<Sewer.SewerDefinition>();
            materialDefinitions2 = new List<Sewer.SewerDefinition>();
            materialDefinitions = new List<Sewer.SewerDefinition>();

            var sewer = new Sewer(codeSet);

            // The field names do not match the Sewer lists they take: connection definitions hold
            // the materials, lateral definitions the bands, secondary definitions the joints and
            // the materials fields the clock and grade lists.
            connectionDefinitions = sewer.SewerMaterials;

            sewerCodes2 = sewer.SewerCodes;

            diameterDefinitions = sewer.Percent;
            lateralDefinitions = sewer.SewerBands;
            gradeDefinitions = sewer.FlowDirection;
            secondaryDefinitions = sewer.Joint;
            materialDefinitions2 = sewer.Clock;
            materialDefinitions = sewer.Grade;

            // Items are added in list order, so an item's position in the box matches its index in
            // the list.
            firstDefinitionBox.Items.Clear();
            foreach (Sewer.SewerDefinition def in connectionDefinitions)
            {
                int temp_lat_size = firstDefinitionBox.Items.Add(def.Definition);
            }

            gradeCombo.Items.Clear();

            foreach (Sewer.SewerDefinition def in lateralDefinitions)
            {
                gradeCombo.Items.Add(def.Definition);
            }

            diameterCombo.Items.Clear();
            foreach (Sewer.SewerDefinition def in secondaryDefinitions)
            {
                diameterCombo.Items.Add(def.Definition);
            }

            // The leading empty item lets the box show no grade.
            languageComboBox.Items.Clear();
            int temp_lat_size2 = languageComboBox.Items.Add(string.Empty);
            foreach (Sewer.SewerDefinition def in materialDefinitions)
            {
                int barr_temp = languageComboBox.Items.Add(def.Definition);
            }
        }
    }
}
