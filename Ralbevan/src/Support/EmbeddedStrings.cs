/*
 * A static constructor loads a packed byte block once from an embedded manifest resource whose
 * name is stored base64-encoded. Strings are then read from that block by byte offset, each one
 * prefixed with its length.
 */
using System;
using System.Text;

namespace Support
{
	internal class EmbeddedStrings
	{
		internal static readonly byte[] EncodedData;

		static EmbeddedStrings()
		{
			if (EncodedData == null)
			{
				string text = "RlNNYW5hZ2VyJA==";
				byte[] bytes = Convert.FromBase64String(text);
				text = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
				var stream = global::System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(text);
				EncodedData = StreamHelper.DecodeStream(97L, stream);
			}
		}

		/// <summary>
		/// The top bits of the first byte choose the prefix width. A clear top bit gives a one-byte
		/// length of 0 to 127. The pattern 10 gives two bytes carrying 14 bits, and 11 gives four
		/// bytes carrying 30 bits. For example, bytes 0x80 0x0A give length 10, which is five
		/// UTF-16 characters starting at offset+2.
		/// </summary>
		internal static string ReadPackedString(int offset)
		{
			var num = 0;
			if ((EncodedData[offset] & 128) == 0)
			{
				num = (int)EncodedData[offset];
				offset++;
			}
			else if ((EncodedData[offset] & 64) == 0)
			{
				num = (int)(EncodedData[offset] & 127) << 8;
				num |= (int)EncodedData[offset + 1];
				offset += 2;
			}
			else
			{
				num = (int)(EncodedData[offset] & 63) << 24;
				num |= (int)EncodedData[offset + 1] << 16;
				num |= (int)EncodedData[offset + 2] << 8;
				num |= (int)EncodedData[offset + 3];
				offset += 4;
			}
			// A zero length returns an empty string without decoding any text.
			if (num < 1)
			{
				return string.Empty;
			}
			var value = Encoding.Unicode.GetString(EncodedData, offset, num);
			// Interning makes repeated reads of the same text return one shared instance.
			return string.Intern(value);
		}
	}
}
