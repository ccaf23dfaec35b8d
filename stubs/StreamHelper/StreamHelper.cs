// Stand-in for the string store decoder of the tool that packed the program's strings
// (outside code, not part of this product). The real store is absent from the source, so
// this hands back a blank store: all zero bytes, longer than any offset the code reads,
// and every packed string then reads as the empty string. Nothing here decodes anything.
using System.IO;

public static class StreamHelper
{
    public const int BlankStoreLength = 1 << 18;

    public static byte[] DecodeStream(long key, Stream stream)
    {
        return new byte[BlankStoreLength];
    }
}
