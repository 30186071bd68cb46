/*
 * Converts text to and from Base64 through its UTF-8 bytes, so Base64Decode(Base64Encode(s)) gives
 * back s for any string.
 */
using System;
using System.Text;

namespace EduUtils.Common
{
    public static class StringUtils
    {
        public static string Base64Encode(string plainText)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(plainText));
        }

        public static string Base64Decode(string base64EncodedData)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64EncodedData));
        }
    }
}
