/*
 * Predicates and small holder classes for filtering collections in the sewer parameter form. XML
 * elements are matched by name against strings fetched by index from Support.EmbeddedStrings,
 * sewer codes against the form's currentCode field, and sewer definitions against the text of form
 * controls. Each nested class keeps the value to compare in a public field, which must be assigned
 * before its predicate runs. Static predicates depend only on their argument and the packed-string
 * store, while instance predicates read form state at the moment they are called.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using static Ralbevan.XMLutilities;

namespace Ralbevan
{
    public partial class SewerParameterInput : Form
    {
        #region Static Code Functions
        /// <summary>
        /// Returns true only when the element's Name equals the string at packed index 12349, with
        /// no trimming or case folding. A null element throws NullReferenceException before any
        /// comparison is made.
        /// </summary>
        private static bool IsElementNamed01(XMLutilities.RDXMLElement emt)
        {
            // The packed string is fetched again on every call, so a predicate used over a long
            // element list repeats the lookup once per element.
            if (emt.Name == Support.EmbeddedStrings.ReadPackedString(12349))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same shape as the first predicate but keyed on packed index 2704. Each IsElementNamed
        /// method differs only in the index it reads.
        /// </summary>
        private static bool IsElementNamed02(XMLutilities.RDXMLElement emt)
        {
            if (emt.Name == Support.EmbeddedStrings.ReadPackedString(2704))
            {
                return true;
            }

            return false;
        }

        private static bool IsElementNamed03(XMLutilities.RDXMLElement emt)
        {
            if (emt.Name == Support.EmbeddedStrings.ReadPackedString(12817))
            {
                return true;
            }

            return false;
        }

        private static bool IsElementNamed04(XMLutilities.RDXMLElement emt)
        {
            if (emt.Name == Support.EmbeddedStrings.ReadPackedString(2668))
            {
                return true;
            }

            return false;
        }

        private static bool IsElementNamed05(XMLutilities.RDXMLElement emt)
        {
            if (emt.Name == Support.EmbeddedStrings.ReadPackedString(12453))
            {
                return true;
            }

            return false;
        }

        private static bool IsElementNamed06(XMLutilities.RDXMLElement emt)
        {
            if (emt.Name == Support.EmbeddedStrings.ReadPackedString(2576))
            {
                return true;
            }

            return false;
        }

        private static bool IsElementNamed07(XMLutilities.RDXMLElement emt)
        {
            if (emt.Name == Support.EmbeddedStrings.ReadPackedString(12374))
            {
                return true;
            }

            return false;
        }

        private static bool IsElementNamed08(XMLutilities.RDXMLElement emt)
        {
            if (emt.Name == Support.EmbeddedStrings.ReadPackedString(12428))
            {
                return true;
            }

            return false;
        }

        private static bool IsElementNamed09(XMLutilities.RDXMLElement emt)
        {
            if (emt.Name == Support.EmbeddedStrings.ReadPackedString(12405))
            {
                return true;
            }

            return false;
        }

        private static bool IsElementNamed10(XMLutilities.RDXMLElement emt)
        {
            if (emt.Name == Support.EmbeddedStrings.ReadPackedString(12293))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Keyed on index 12781, which no other IsElementNamed predicate in this group reads.
        /// </summary>
        private static bool IsElementNamed11(XMLutilities.RDXMLElement emt)
        {
            if (emt.Name == Support.EmbeddedStrings.ReadPackedString(12781))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads the currentCode field at call time rather than capturing it. Reassigning
        /// currentCode between filter passes changes which codes match, even with the same
        /// predicate instance.
        /// </summary>
        private bool HasTargetCode01(Sewer.SewerCode scode)
        {
            return scode.Code == currentCode;
        }

        /// <summary>
        /// Keyed on index 12324, which no other IsElementNamed predicate in this group reads.
        /// </summary>
        private static bool IsElementNamed12(XMLutilities.RDXMLElement emt)
        {
            if (emt.Name == Support.EmbeddedStrings.ReadPackedString(12324))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads the same packed index, 12349, as IsElementNamed01, so both give identical results
        /// for any element. Likewise 14 through 21 reuse the indices of 02 through 09 in the same
        /// order.
        /// </summary>
        private static bool IsElementNamed13(XMLutilities.RDXMLElement emt)
        {
            if (emt.Name == Support.EmbeddedStrings.ReadPackedString(12349))
            {
                return true;
            }

            return false;
        }

        private static bool IsElementNamed14(XMLutilities.RDXMLElement emt)
        {
            if (emt.Name == Support.EmbeddedStrings.ReadPackedString(2704))
            {
                return true;
            }

            return false;
        }

        private static bool IsElementNamed15(XMLutilities.RDXMLElement emt)
        {
            if (emt.Name == Support.EmbeddedStrings.ReadPackedString(12817))
            {
                return true;
            }

            return false;
        }

        private static bool IsElementNamed16(XMLutilities.RDXMLElement emt)
        {
            if (emt.Name == Support.EmbeddedStrings.ReadPackedString(2668))
            {
                return true;
            }

            return false;
        }

        private static bool IsElementNamed17(XMLutilities.RDXMLElement emt)
        {
            if (emt.Name == Support.EmbeddedStrings.ReadPackedString(12453))
            {
                return true;
            }

            return false;
        }

        private static bool IsElementNamed18(XMLutilities.RDXMLElement emt)
        {
            if (emt.Name == Support.EmbeddedStrings.ReadPackedString(2576))
            {
                return true;
            }

            return false;
        }

        private static bool IsElementNamed19(XMLutilities.RDXMLElement emt)
        {
            if (emt.Name == Support.EmbeddedStrings.ReadPackedString(12374))
            {
                return true;
            }

            return false;
        }

        private static bool IsElementNamed20(XMLutilities.RDXMLElement emt)
        {
            if (emt.Name == Support.EmbeddedStrings.ReadPackedString(12428))
            {
                return true;
            }

            return false;
        }

        private static bool IsElementNamed21(XMLutilities.RDXMLElement emt)
        {
            if (emt.Name == Support.EmbeddedStrings.ReadPackedString(12405))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Identical test to HasTargetCode01, so it also depends on currentCode being set before
        /// filtering.
        /// </summary>
        private bool HasTargetCode02(Sewer.SewerCode scode)
        {
            return scode.Code == currentCode;
        }

        private bool HasTargetCode03(Sewer.SewerCode scode)
        {
            return scode.Code == currentCode;
        }

        /// <summary>
        /// Compares against firstDefinitionBox.Text as it reads when invoked. A trailing space
        /// typed by the user makes every definition fail to match.
        /// </summary>
        private bool MatchesFirstDefinition(Sewer.SewerDefinition sd)
        {
            return sd.Definition == firstDefinitionBox.Text;
        }

        /// <summary>
        /// Matches on the diameter combo's current text, not its selected index, so the text must
        /// equal a stored Definition exactly.
        /// </summary>
        private bool MatchesSecondDefinition(Sewer.SewerDefinition sd)
        {
            return sd.Definition == diameterCombo.Text;
        }

        /// <summary>
        /// Same text-based match as the diameter predicate, but against the grade combo.
        /// </summary>
        private bool MatchesThirdDefinition(Sewer.SewerDefinition sd)
        {
            return sd.Definition == gradeCombo.Text;
        }

        private bool HasTargetCode04(Sewer.SewerCode scode)
        {
            return scode.Code == currentCode;
        }

        /// <summary>
        /// Tests a whole string against the packed entry at index 18256. The five IsLiteralValue
        /// predicates after it each read a different index, so a given string can satisfy at most
        /// one of them unless two entries are equal.
        /// </summary>
        private static bool IsLiteralValue01(string s)
        {
            return s == Support.EmbeddedStrings.ReadPackedString(18256);
        }

        private static bool IsLiteralValue02(string s)
        {
            return s == Support.EmbeddedStrings.ReadPackedString(18261);
        }

        private static bool IsLiteralValue03(string s)
        {
            return s == Support.EmbeddedStrings.ReadPackedString(18266);
        }

        private static bool IsLiteralValue04(string s)
        {
            return s == Support.EmbeddedStrings.ReadPackedString(18271);
        }

        private static bool IsLiteralValue05(string s)
        {
            return s == Support.EmbeddedStrings.ReadPackedString(18276);
        }

        private static bool IsLiteralValue06(string s)
        {
            return s == Support.EmbeddedStrings.ReadPackedString(18281);
        }

        private bool HasTargetCode05(Sewer.SewerCode scode)
        {
            return scode.Code == currentCode;
        }

        private bool HasTargetCode06(Sewer.SewerCode scode)
        {
            return scode.Code == currentCode;
        }

        /// <summary>
        /// Carries a pair of option IDs so that list searches can test against either slot without
        /// extra parameters.
        /// </summary>
        private sealed class ObservationOptIdClosure
        {
            /// <summary>
            /// Must be assigned before any predicate runs. A null array throws
            /// NullReferenceException, and MatchesOptIdAt1 also needs at least two elements or it
            /// throws IndexOutOfRangeException.
            /// </summary>
            public string[] optIdPair;

            public ObservationOptIdClosure()
            {
            }

            /// <summary>
            /// Tests the second slot. Example: with optIdPair = {"A","B"}, an entry whose OptID is
            /// "B" returns true.
            /// </summary>
            public bool MatchesOptIdAt1(ObservationIDStruct optID)
            {
                return optID.OptID == optIdPair[1];
            }

            /// <summary>
            /// Tests the first slot, so it needs only one element in optIdPair.
            /// </summary>
            public bool MatchesOptIdAt0(ObservationIDStruct optID)
            {
                return optID.OptID == optIdPair[0];
            }

            /// <summary>
            /// Performs exactly the same comparison as MatchesOptIdAt1.
            /// </summary>
            public bool MatchesOptIdAt1Again(ObservationIDStruct optID)
            {
                return optID.OptID == optIdPair[1];
            }
        }

        /// <summary>
        /// Holder for a single option ID to search observation entries for.
        /// </summary>
        private sealed class IdLookup
        {
            public SewerParameterInput.ObservationOptIdClosure optIdClosure;
            public string optId;

            public IdLookup()
            {
            }

            /// <summary>
            /// True when the entry's OptID equals optId. A null optId matches only entries whose
            /// OptID is also null.
            /// </summary>
            public bool MatchesOptId(ObservationIDStruct optID)
            {
                return optID.OptID == optId;
            }
        }

        /// <summary>
        /// Matches sewer definitions whose Code equals the Value of the held observation. Assign
        /// observation before use.
        /// </summary>
        private sealed class DefinitionFilter
        {
            public ObservationIDStruct observation;

            public DefinitionFilter()
            {
            }

            /// <summary>
            /// All four MatchesDefinitionValue methods perform the same Code-to-Value comparison.
            /// </summary>
            public bool MatchesDefinitionValue01(Sewer.SewerDefinition sd)
            {
                return sd.Code == observation.Value;
            }

            public bool MatchesDefinitionValue02(Sewer.SewerDefinition sd)
            {
                return sd.Code == observation.Value;
            }

            public bool MatchesDefinitionValue03(Sewer.SewerDefinition sd)
            {
                return sd.Code == observation.Value;
            }

            public bool MatchesDefinitionValue04(Sewer.SewerDefinition sd)
            {
                return sd.Code == observation.Value;
            }
        }

        /// <summary>
        /// Holds one string that the predicates compare against either the Definition text or the
        /// Code of a definition.
        /// </summary>
        private sealed class CodeFilter
        {
            public string definitionCode;

            public CodeFilter()
            {
            }

            /// <summary>
            /// Unlike the other three methods in this class, this one compares the Definition text
            /// rather than the Code. Choosing it over 02 to 04 changes which field must match.
            /// </summary>
            public bool MatchesDefinitionCode01(Sewer.SewerDefinition sd)
            {
                return sd.Definition == definitionCode;
            }

            /// <summary>
            /// Compares the Code field. MatchesDefinitionCode03 and 04 repeat this same test.
            /// </summary>
            public bool MatchesDefinitionCode02(Sewer.SewerDefinition sd)
            {
                return sd.Code == definitionCode;
            }

            public bool MatchesDefinitionCode03(Sewer.SewerDefinition sd)
            {
                return sd.Code == definitionCode;
            }

            public bool MatchesDefinitionCode04(Sewer.SewerDefinition sd)
            {
                return sd.Code == definitionCode;
            }
        }

        /// <summary>
        /// Matches definitions by their Definition text. All four methods compare the same field
        /// with the same value.
        /// </summary>
        private sealed class DefinitionFilter2
        {
            public string definitionText;

            public DefinitionFilter2()
            {
            }

            public bool MatchesDefinitionText01(Sewer.SewerDefinition sd)
            {
                return sd.Definition == definitionText;
            }

            public bool MatchesDefinitionText02(Sewer.SewerDefinition sd)
            {
                return sd.Definition == definitionText;
            }

            public bool MatchesDefinitionText03(Sewer.SewerDefinition sd)
            {
                return sd.Definition == definitionText;
            }

            public bool MatchesDefinitionText04(Sewer.SewerDefinition sd)
            {
                return sd.Definition == definitionText;
            }
        }

        /// <summary>
        /// Matches sewer codes against a stored value instead of the form's currentCode field.
        /// </summary>
        private sealed class CodeValueFilter
        {
            public string codeValue;

            public CodeValueFilter()
            {
            }

            public bool MatchesCodeValue(Sewer.SewerCode scode)
            {
                return scode.Code == codeValue;
            }
        }

        /// <summary>
        /// Mutable box around an int, so a MarkerSearch that holds a reference to it sees later
        /// updates to offsetValue.
        /// </summary>
        private sealed class DelimiterPosition
        {
            public int offsetValue;

            public DelimiterPosition()
            {
            }
        }

        /// <summary>
        /// Looks for a position computed as a base offset plus a shared, changeable offset.
        /// </summary>
        private sealed class MarkerSearch
        {
            /// <summary>
            /// Must be set before MatchesOffset is called, or the call throws
            /// NullReferenceException.
            /// </summary>
            public SewerParameterInput.DelimiterPosition offsetHolder;
            public int baseOffset;

            public MarkerSearch()
            {
            }

            /// <summary>
            /// The sum is recomputed on every call. Example: with baseOffset 10 and offsetValue 3,
            /// only x = 13 matches, and raising offsetValue to 4 afterwards makes only 14 match.
            /// </summary>
            public bool MatchesOffset(int x)
            {
                return x == (baseOffset + offsetHolder.offsetValue);
            }
        }

        /// <summary>
        /// Matches definitions whose Code equals definitionCodeValue.
        /// </summary>
        private sealed class DefinitionCodeValueFilter
        {
            public string definitionCodeValue;

            public DefinitionCodeValueFilter()
            {
            }

            public bool MatchesDefinitionCodeValue(Sewer.SewerDefinition sd)
            {
                return sd.Code == definitionCodeValue;
            }
        }

        /// <summary>
        /// Lets a caller search elements for a name that is only known at run time, unlike the
        /// fixed packed-index predicates above.
        /// </summary>
        private sealed class ElementNameFilter
        {
            public string elementName;

            public ElementNameFilter()
            {
            }

            /// <summary>
            /// An exact string equality on Name. If elementName is left null, only elements with a
            /// null Name match.
            /// </summary>
            public bool MatchesElementName(RDXMLElement re)
            {
                if (re.Name == elementName)
                {
                    return true;
                }

                return false;
            }
        }

        #endregion
    }
}
