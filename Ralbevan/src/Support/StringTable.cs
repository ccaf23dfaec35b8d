// Other names the code uses for Support.EmbeddedStrings.ReadPackedString:
// ResourceStrings.StringTable.ReadPackedString and StringTable.EmbeddedStrings.ReadPackedString.
namespace ResourceStrings
{
    internal class StringTable : Support.EmbeddedStrings { }

    // Created by DefectCodesXMLEdit and never used.
    internal class CodeSetHelper { }
}

namespace StringTable
{
    internal class EmbeddedStrings : Support.EmbeddedStrings { }
}
