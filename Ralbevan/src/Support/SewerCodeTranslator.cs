using System.Collections.Generic;
using Ralbevan;

namespace Support
{
    /// <summary>
    /// Gives the descriptions of the codes of one defect code set for the observation list: a
    /// code's definition, and the definition with its "XXX" markers filled, in order, with the
    /// parameters Sewer.SplitParameters splits off after the code.
    /// </summary>
    public class SewerCodeTranslator
    {
        private List<Sewer.SewerCode> codes;

        public SewerCodeTranslator(string codeSet)
        {
            UpdateS_1TitleDisplay(codeSet);
        }

        /// <summary>
        /// Loads the codes of the named code set.
        /// </summary>
        public void UpdateS_1TitleDisplay(string codeSet)
        {
            codes = new Sewer(codeSet).SewerCodes;
        }

        /// <summary>
        /// The definition of the code, or null when the set has no such code.
        /// </summary>
        public string GetSchemaDescByCode(string code)
        {
            Sewer.SewerCode found = codes.Find(c => c.Code == code);
            return found.Code == null ? null : found.Definition;
        }

        public string BuildOBSDescription(string description, string[] parameters)
        {
            for (int i = 1; i < parameters.Length; i++)
            {
                int marker = description.IndexOf("XXX");
                if (marker < 0)
                {
                    break;
                }
                description = description.Substring(0, marker) + parameters[i] + description.Substring(marker + 3);
            }
            return description;
        }
    }
}
