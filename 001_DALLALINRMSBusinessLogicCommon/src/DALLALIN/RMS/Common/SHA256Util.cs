/*
 * Hashes text with SHA-256 over its UTF-8 bytes and returns the 32-byte digest as 64 lowercase hex
 * characters. PasswrodEncrypt first joins the password and merchant code with an underscore, so
 * one password hashes differently for each merchant.
 */
using System.Security.Cryptography;
using System.Text;

namespace DALLALIN.RMS.Common
{
    public static class SHA256Util
    {
        public static string PasswrodEncrypt(string pwdStr, string merchantCode)
        {
            return SHA256EncryptString(pwdStr + "_" + merchantCode);
        }

        public static string SHA256EncryptString(string deseninstr)
        {
            using (SHA256 sHA = SHA256.Create())
            {
                byte[] bytes = Encoding.UTF8.GetBytes(deseninstr);
                byte[] array = sHA.ComputeHash(bytes);
                StringBuilder stringBuilder = new StringBuilder();
                for (int i = 0; i < array.Length; i++)
                {
                    stringBuilder.Append(array[i].ToString("x2"));
                }

                return stringBuilder.ToString();
            }
        }
    }
}
