namespace Ralbevan
{
    // The structures that stood at the top of SewerParameterInput.ElementPredicates.cs;
    // Sewer.SplitParameters reads observation options into ObservationIDStruct, so they build with
    // the core classes.
    public partial class SewerParameterInput
    {
        #region Sewer Codes Structures
        /// <summary>
        /// Both fields are null in a default instance, so code that reads them must handle null.
        /// </summary>
        public struct DefectCode
        {
            public string Code;
            public string Description;
        }
        /// <summary>
        /// All four members are strings. A default instance holds nulls, and comparisons against it
        /// return false rather than throwing.
        /// </summary>
        public struct ObservationIDStruct
        {
            public string Name;
            public string Type;
            public string OptID;
            public string Value;
        }
        #endregion
    }
}
