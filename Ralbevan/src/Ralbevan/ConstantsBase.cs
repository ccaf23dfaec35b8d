namespace Ralbevan
{
    /// <summary>
    /// The names TextPage reads its texts and files under. Its texts are read with
    /// SettingsManager.ReadSetting(section, key, fallback): the section is TextFileFallThrough
    /// followed by the language number, as SettingsManager names the language sections of
    /// FlexiConfig.xml; each key is named as its member; a *FallThrough member is the text shown
    /// when the key is absent. The allowed page names are compared with the lowercased file name.
    /// </summary>
    public static class ConstantsBase
    {
        public const string TextFileFallThrough = "LanguageTag";

        public const string TextPageCaption = "TextPageCaption";
        public const string ButtonCancelMessage = "ButtonCancelMessage";
        public const string ButtonCancelMessageToolTip = "ButtonCancelMessageToolTip";
        public const string ButtonCancelMessageToolTipFallThrough = "";
        public const string ButtonOKMessage = "ButtonOKMessage";
        public const string ButtonOKMessageToolTip = "ButtonOKMessageToolTip";
        public const string ButtonOKMessageToolTipFallThrough = "";
        public const string ButtonNewMessage = "ButtonNewMessage";
        public const string ButtonNewMessageToolTip = "ButtonNewMessageToolTip";
        public const string ButtonNewMessageToolTipFallThrough = "";
        public const string ButtonSaveMessage = "ButtonSaveMessage";
        public const string ButtonSaveMessageToolTip = "ButtonSaveMessageToolTip";
        public const string ButtonSaveMessageToolTipFallThrough = "";
        public const string PwCaptionMessage = "PwCaptionMessage";
        public const string PwCaptionMessageFallThrough = "";
        public const string BaseFileUnsaved = "BaseFileUnsaved";
        public const string BaseFileUnsavedFallThrough = "";
        public const string BaseConfirmOkMessage = "BaseConfirmOkMessage";
        public const string BaseConfirmOkMessageFallThrough = "&Ok";
        public const string BaseConfirmCancelMessage = "BaseConfirmCancelMessage";
        public const string BaseConfirmCancelMessageFallThrough = "&Cancel";
        public const string BaseErrorSavingFile = "BaseErrorSavingFile";
        public const string BaseErrorSavingFileFallThrogh = "";
        public const string BaseTextFileXgaMessage = "BaseTextFileXgaMessage";
        public const string BaseTextFileVgaMessage = "BaseTextFileVgaMessage";
        public const string BaseTextFileBoldMessage = "BaseTextFileBoldMessage";
        public const string BaseTextFileBoldMessageFallThrough = "&Bold";
        public const string BaseTextFileNormalMessage = "BaseTextFileNormalMessage";
        public const string BaseTextFileNormalMessageFallThrough = "&All";
        public const string BaseTextFileBoldChoiceMessage = "BaseTextFileBoldChoiceMessage";
        public const string BaseTextFileAllChoiceMessage = "BaseTextFileAllChoiceMessage";
        public const string BaseTextFileFontCaption = "BaseTextFileFontCaption";
        public const string BaseTextFileFontCaptionFallThrough = "";
        public const string BaseTextFileFontMessage = "BaseTextFileFontMessage";
        public const string BaseTextFileFontMessageFallThrough = "";
        public const string BaseLoadTextPageFilter = "BaseLoadTextPageFilter";
        public const string BaseSaveTextPageFileFilterMessage = "BaseSaveTextPageFileFilterMessage";

        // The marker file and the export file of the Ctrl+Shift+Q export, in
        // My Documents + BaseFileFolder + the product name.
        public const string BaseFileFolder = "\\";
        public const string BaseInifilename = "\\TextPage.ini";
        public const string BasePictureFileFallThrough = "TextPage.jpg";

        // The page names the save accepts, and the name offered when no page is open.
        public const string LanguageEmptyTextPageFile = "english1.txt";
        public const string LangaugeEnglish1TextPage = "english1.txt";
        public const string LangaugeEnglish2TextPage = "english2.txt";
        public const string LangaugeEnglish3TextPage = "english3.txt";
        public const string LangaugeSwedishTextPage = "swedish.txt";
        public const string LangaugeGermanTextPage = "german.txt";
        public const string LangaugeFrenchTextPage = "french.txt";
        public const string LangaugeDutchTextPage = "dutch.txt";
        public const string LangaugeNorwegianTextPage = "norwegian.txt";
        public const string LangaugeSpanishTextPage = "spanish.txt";
        public const string LangaugeDanishTextPage = "danish.txt";
        public const string LangaugeItalianTextPage = "italian.txt";
        public const string LangaugePortugueseTextPage = "portuguese.txt";
        public const string LangaugeFinishTextPage = "finish.txt";
        public const string LangaugePolishTextPage = "polish.txt";
        public const string LangaugeEstonianTextPage = "estonian.txt";
        public const string LangaugeLithuanianTextPage = "lithuanian.txt";
        public const string LangaugeCzechTextPage = "czech.txt";
        public const string LangaugeSlovanianTextPage = "slovanian.txt";
        public const string LangaugeTurkishTextPage = "turkish.txt";
        public const string LangaugeHungarianTextPage = "hungarian.txt";
    }

    public static class CommonUIBusinessLogic
    {
        /// <summary>Follows the translated "Text Page" label in the file dialogs' filter.</summary>
        public const string TextFileFilter = " (*.txt)|*.txt|*.*|*.*";
    }

    public static class ConstantsManager
    {
        /// <summary>The file the language texts are read from, logged after they are read.</summary>
        public const string MessageStringFile = "FlexiConfig.xml";
    }
}
