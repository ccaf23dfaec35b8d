namespace Ralbevan
{
    /// <summary>
    /// The names ImportForm reads: the clock animations beside the exe, its settings section
    /// (the language texts of FlexiConfig.xml), the keys of its texts with the code's own
    /// default texts, and the files of its Ctrl+Shift+Q export.
    /// </summary>
    internal static class Constants
    {
        public const string CLOCK_ANIMATION_FILENAME = @"\Images\Clock.gif";
        public const string CLOCK_ANIMATION_FILENAME_USB = @"\Images\ClockUSB.gif";
        public const string LANGUAGE_UNIQUE_NAME = "LanguageTag";
        public const string COPYEVENTTEXT_TI = "ImportFormCopyEventText";
        public const string IMPORTEVENTTEXT_TI = "ImportFormImportEventText";
        public const string LANGUAGE_CLOSE_BUTTON_TI = "ImportFormCloseButton";
        public const string BUTTON_OK_TI = "ImportFormOkButton";
        public const string BUTTON_CANCEL_TI = "ImportFormCancelButton";
        public const string CANCELEVENTTEXT_TI = "ImportFormCancelEventText";
        public const string TECH_TEXT = "Copy";
        public const string IMPORT_TEXT = "Import";
        public const string LANGUAGE_BUTTON_CLOSE = "Close";
        public const string LANGUAGE_BUTTON_OK = "Ok";
        public const string LANGUAGE_BUTTON_CANCEL = "Cancel";
        public const string CANCEL_EVENT_TEXT = "Import cancelled";
        public const string IMPORT_TEXT_SOURCE = " : ";
        public const string SUPERUSER_FILENAME = ".lck";
        public const string LANGUAGE_FILENAME = "LangEntriesLog.txt";
        public const string IMPORT_NAME = "ImportForm";
    }

    /// <summary>The language entries file that P330ImportMove's Ctrl+Shift+Q export writes.</summary>
    internal static class FSMconstants
    {
        public const string FS_CHILD_COUNTRY_FILENAME = "LangEntriesLog.txt";
    }
}
