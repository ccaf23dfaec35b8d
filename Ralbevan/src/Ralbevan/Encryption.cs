/*
 * Converts strings to and from a reversible DES form carried as Base64, and also computes one-way
 * password hashes. Encrypt and Decrypt share one static key, used as both the DES key and the IV,
 * so text decrypts back only with that same key. Both return false on empty input or on any
 * exception, and then leave the ref output untouched.
 */
using System;
using System.Text;
using Microsoft.Win32;
using System.IO;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data;
using Support;

namespace Ralbevan
{
    public class Encryption
    {
        /// <summary>
        /// DES accepts only an 8-byte key, so if this string's ASCII bytes are any other length,
        /// CreateEncryptor and CreateDecryptor throw and both methods return false.
        /// </summary>
        static byte[] DefaultKey = System.Text.Encoding.ASCII.GetBytes(EmbeddedStrings.ReadPackedString(137122));

        public Encryption()
        {
        }

        public static bool Encrypt(
            string szinString,
            ref string szoutstring)
        {
            try
            {
                if (string.IsNullOrEmpty(szinString))
                {
                    return false;
                }

                System.Security.Cryptography.DESCryptoServiceProvider provider =
                        new System.Security.Cryptography.DESCryptoServiceProvider();
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                System.Security.Cryptography.CryptoStream stream =
                        new System.Security.Cryptography.CryptoStream(
                            ms,
                            provider.CreateEncryptor(DefaultKey, DefaultKey),
                            System.Security.Cryptography.CryptoStreamMode.Write);
                System.IO.StreamWriter writer = new System.IO.StreamWriter(stream);
                writer.Write(szinString);
                // The first Flush pushes the text into the crypto stream. FlushFinalBlock then
                // pads and writes the last 8-byte block, so the output length is always a multiple
                // of 8; for example, 5 bytes of text become 8.
                writer.Flush();
                stream.FlushFinalBlock();
                writer.Flush();

                // GetBuffer returns the whole internal array, which can be longer than the data,
                // so only the first ms.Length bytes are encoded.
                szoutstring = System.Convert.ToBase64String(ms.GetBuffer(), 0, (int)ms.Length);

                return true;
            }
            catch (Exception ex)
            {

                Console.WriteLine(EmbeddedStrings.ReadPackedString(137036) + ex.Message);
            }

            return false;
        }

        public static bool Decrypt(
            string szinString,
            ref string szoutstring)
        {
            try
            {

                if (string.IsNullOrEmpty(szinString))
                {
                    return false;
                }

                System.Security.Cryptography.DESCryptoServiceProvider provider =
                new System.Security.Cryptography.DESCryptoServiceProvider();
                // Malformed Base64 throws a FormatException here, and a wrong key or corrupted
                // data usually fails on padding while reading; both cases land in the catch below.
                System.IO.MemoryStream ms = new System.IO.MemoryStream(System.Convert.FromBase64String(szinString));
                System.Security.Cryptography.CryptoStream stream =
                        new System.Security.Cryptography.CryptoStream(
                            ms,
                            provider.CreateDecryptor(DefaultKey, DefaultKey),
                            System.Security.Cryptography.CryptoStreamMode.Read);
                System.IO.StreamReader reader = new System.IO.StreamReader(stream);

                szoutstring = reader.ReadToEnd();

                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(EmbeddedStrings.ReadPackedString(137079) + ex.Message);
            }

            return false;
        }

        /// <summary>
        /// One-way form of a password: the SHA-256 hash of its UTF-8 bytes as 64 hex digits,
        /// the same for the same password on every machine.
        /// </summary>
        public static bool EncryptPassword(
            string szinString,
            ref string szoutstring)
        {
            if (string.IsNullOrEmpty(szinString))
            {
                return false;
            }

            using (System.Security.Cryptography.SHA256 sha = System.Security.Cryptography.SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(szinString));
                // BitConverter gives uppercase hex pairs separated by dashes, such as "0A-FF", and
                // removing the dashes yields "0AFF".
                szoutstring = BitConverter.ToString(hash).Replace("-", string.Empty);
            }

            return true;
        }
    }
}
