/*
 * Nested helper types for the defect codes editor form. Each one holds target values in public
 * fields and exposes instance methods that take one Sewer schema, definition or code and return
 * whether it matches those targets, so a method can serve as a one-item predicate. The fields must
 * be assigned before any method runs, since each method dereferences them directly.
 */
using System;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Data.SqlClient;
using Support;

namespace Ralbevan
{
	public partial class DefectCodesXMLEdit : Form
	{
		/// <summary>
		/// Thirteen members, Level0 through Level12, which take the default underlying values 0 to
		/// 12.
		/// </summary>
		private enum EditMode2
		{
			Level0,
			Level1,
			Level2,
			Level3,
			Level4,
			Level5,
			Level6,
			Level7,
			Level8,
			Level9,
			Level10,
			Level11,
			Level12
		}

		/// <summary>
		/// Matches a schema on two conditions: its name equals SchemaName ignoring case, and its
		/// Lang equals the owner's caldeRex current language exactly.
		/// </summary>
		private sealed class SchemaNameFilter
		{
			public string SchemaName;

			public DefectCodesXMLEdit Owner;

			public bool MatchesSchema(Sewer.SewerSchema schema)
			{
				// The language is read from Owner on each call, so one filter instance follows any
				// change to the current language between calls.
				return schema.name.ToUpper() == SchemaName.ToUpper() && schema.Lang == Owner.caldeRex.CurrentLanguage.ToString();
			}
		}

		/// <summary>
		/// Every SewerDefinition method here uses the same test: both Code and Definition must
		/// equal Target's values under exact, case-sensitive string equality. MatchesTargetCode
		/// applies that test against TargetCode instead.
		/// </summary>
		private sealed class DefinitionMatcher
		{
			public Sewer.SewerDefinition Target;

			public Sewer.SewerCode TargetCode;

			public bool MatchesTargetDefinition(Sewer.SewerDefinition definition)
			{
				return definition.Code == Target.Code && definition.Definition == Target.Definition;
			}

			public bool MatchesTargetDefinitionAlt(Sewer.SewerDefinition definition)
			{
				return definition.Code == Target.Code && definition.Definition == Target.Definition;
			}

			public bool MatchesTargetCode(Sewer.SewerCode code)
			{
				return code.Code == TargetCode.Code && code.Definition == TargetCode.Definition;
			}

			public bool MatchesTargetDefinitionThird(Sewer.SewerDefinition definition)
			{
				return definition.Code == Target.Code && definition.Definition == Target.Definition;
			}

			public bool MatchesTargetPair(Sewer.SewerDefinition definition)
			{
				return definition.Code == Target.Code && definition.Definition == Target.Definition;
			}

			public bool MatchesTargetPairAlt(Sewer.SewerDefinition definition)
			{
				return definition.Code == Target.Code && definition.Definition == Target.Definition;
			}

			public bool MatchesTargetVariantOne(Sewer.SewerDefinition definition)
			{
				return definition.Code == Target.Code && definition.Definition == Target.Definition;
			}

			public bool MatchesTargetVariantTwo(Sewer.SewerDefinition definition)
			{
				return definition.Code == Target.Code && definition.Definition == Target.Definition;
			}

			public bool MatchesTargetVariantThree(Sewer.SewerDefinition definition)
			{
				return definition.Code == Target.Code && definition.Definition == Target.Definition;
			}

			public bool MatchesTargetVariantFour(Sewer.SewerDefinition definition)
			{
				return definition.Code == Target.Code && definition.Definition == Target.Definition;
			}

			public bool MatchesTargetVariantFive(Sewer.SewerDefinition definition)
			{
				return definition.Code == Target.Code && definition.Definition == Target.Definition;
			}

			public bool MatchesTargetVariantSix(Sewer.SewerDefinition definition)
			{
				return definition.Code == Target.Code && definition.Definition == Target.Definition;
			}

			public bool MatchesTargetVariantSeven(Sewer.SewerDefinition definition)
			{
				return definition.Code == Target.Code && definition.Definition == Target.Definition;
			}
		}

		/// <summary>
		/// Compares on Code alone and ignores Definition, so two definitions that share a code with
		/// First or Second both match.
		/// </summary>
		private sealed class DefinitionCodePairMatcher
		{
			public Sewer.SewerDefinition First;

			public Sewer.SewerDefinition Second;

			public bool MatchesFirstCode(Sewer.SewerDefinition definition)
			{
				return definition.Code == First.Code;
			}

			public bool MatchesSecondCode(Sewer.SewerDefinition definition)
			{
				return definition.Code == Second.Code;
			}
		}

		private sealed class CodePairMatcher
		{
			public Sewer.SewerCode First;

			public Sewer.SewerCode Second;

			public bool MatchesFirstCode(Sewer.SewerCode code)
			{
				return code.Code == First.Code;
			}

			public bool MatchesSecondCode(Sewer.SewerCode code)
			{
				return code.Code == Second.Code;
			}
		}

		private sealed class DefinitionCodeTextFilter
		{
			public TextBox CodeBox;

			/// <summary>
			/// Reads the text box at each call, so results follow whatever is typed at that moment;
			/// the comparison is case-sensitive.
			/// </summary>
			public bool MatchesCodeText(Sewer.SewerDefinition definition)
			{
				return definition.Code == CodeBox.Text;
			}
		}

		private sealed class CodeTextFilter
		{
			public TextBox CodeBox;

			public bool MatchesCodeTextIgnoreCase(Sewer.SewerCode code)
			{
				// Both sides are upper-cased with the current culture before comparing, so "ab1"
				// matches "AB1".
				return code.Code.ToUpper() == CodeBox.Text.ToUpper();
			}
		}
	}
}
