using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Support;

namespace Ralbevan
{
    /// <summary>
    /// The fields of the editor: the controls InitializeComponent creates and the state the other
    /// parts share.
    /// </summary>
    public partial class EditXML : Form
    {
        private IContainer components;
        private Button OkButton;
        // Declared new, so the Cancel button is this control rather than Form.CancelButton.
        private new Button CancelButton;
        private DataGridView dataGrid;
        private ComboBox cellComboBox, overlayComboBox, optionCombo01, optionCombo02, optionCombo03, optionCombo04, optionCombo05,
            optionCombo06, fileNameBox, firstSewerBox, optionCombo09, optionCombo10, fourthSewerBox;
        private DateTimePicker cellDatePicker, timePicker;
        private CheckBox cellCheckBox;
        private ToolTip toolTip;
        private Label instructionLabel;
        private Button toggleButton;

        private CaldeRex appSettings;
        private SettingsManager Translator;
        private XMLutilities xmlUtilities;
        private string currentFilename, currentFileType;
        private EditMode2 editMode;
        private RowMode rowMode;
        private List<XMLutilities.RDXMLElement> formatElements, dataElements, baseElements, observedElements, rdkFormatElements, rdkDataElements, xmlData;
        private XMLutilities.RDXMLElement[,] observationData;
        private int observationIndex;
        private bool isChanged, cellEditingEnabled, editResult;
        private CreateStructure.RDXMLTemplateElement templateElement;
        private string surveyStart, surveyFinish, surveyDate, surveyTime, surveyCrew, surveyNode, SelectedTemplate, instruction;

        private List<Sewer.SewerCode> SewerCodes;
        private List<Sewer.SewerDefinition> Materials, Percents, Bands, Shapes, FlowDirections, firstDefinitions, secondDefinitions,
            thirdDefinitions, fourthDefinitions;
        private int DateRowIndex, TimeRowIndex, FileRowIndex, DirectoryRowIndex, checkBoxRowIndex, flowRowIndex, templateRowIndex,
            firstRowIndex, secondRowIndex, fourthRowIndex, skipIndex1, skipIndex2, skipIndex3, skipIndex4, skipIndex6;

        private string message01, message02, message03, message04, message05, message06, message07, message08, message09, message10,
            message11, message12, message13, fieldLabel, requiredMessage, caption, valueHeader, maxlenHeader, descriptionHeader,
            invalidCharMessage, placeholderMessage, missingValueMessage, missingValueCaption, positiveNumberMessage, notNumberMessage;

        /// <summary>The three validation messages, the same packed strings ValidateEntry reads.</summary>
        private static class uiStrings
        {
            public static string GetString(string name)
            {
                return EmbeddedStrings.ReadPackedString(name == "INVALIDVALUE" ? 2309 : name == "D65" ? 2384 : 2387);
            }
        }

        private class ElementMatcher
        {
            public string storedName;
            public bool MatchesStoredName6(XMLutilities.RDXMLElement element) { return element.Name == storedName; }
        }

        private class ElementNameLookup
        {
            public string storedName;
            public bool MatchesStoredName(XMLutilities.RDXMLElement element) { return element.Name == storedName; }
        }

        private class ElementNameCheck
        {
            public string storedName;
            public bool MatchesStoredName2(XMLutilities.RDXMLElement element) { return element.Name == storedName; }
        }
    }
}
