// Other names the code uses for Support.EmbeddedStrings.ReadPackedString:
// ResourceStrings.StringTable.ReadPackedString and StringTable.EmbeddedStrings.ReadPackedString.
namespace ResourceStrings
{
    internal class StringTable : Support.EmbeddedStrings { }
}

namespace StringTable
{
    internal class EmbeddedStrings : Support.EmbeddedStrings { }
}
