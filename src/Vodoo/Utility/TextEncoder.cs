/*
 * Converts text between UTF-8 strings and Base64. FormHelper uses Base64Decode to recover sort
 * expressions carried in submit field names.
 */
using System;
using System.Text;

namespace Vodoo.Utility
{
    public static class TextEncoder
    {
        public static string Base64Encode(string data)
        {
            // Set up
            byte[] bpData = System.Text.Encoding.UTF8.GetBytes(data);

            // Do the encoding
            var base64Data = Convert.ToBase64String(bpData);

            // Return it
            return base64Data;
        }

        public static string Base64Decode(string data)
        {
            // Set up
            UTF8Encoding enc = new UTF8Encoding();
            Decoder utf8Decode = enc.GetDecoder();

            // Decode it
            byte[] todecode_byte = Convert.FromBase64String(data);

            // Create output
            int charCount = utf8Decode.GetCharCount(todecode_byte, 0, todecode_byte.Length);
            char[] decoded_char = new char[charCount];
            utf8Decode.GetChars(todecode_byte, 0, todecode_byte.Length, decoded_char, 0);
            return new String(decoded_char);
        }
    }
}
