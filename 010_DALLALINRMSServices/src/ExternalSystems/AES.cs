/*
 * Encrypts and decrypts strings with AES, turning UTF-8 text into Base64 ciphertext and back. Both
 * directions build the cipher through the same Create helper, so one key string yields the same
 * key bytes on each side.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    /// <summary>
    /// AES 加解密：AES-256/ECB/PKCS7，密钥取字符串 UTF-8 字节的前 32 字节(不足补 0)，密文为 Base64
    /// </summary>
    public static class AES
    {
        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="content">明文</param>
        /// <param name="key">密钥</param>
        public static string AESEncrypt(string content, string key)
        {
            using (var aes = Create(key))
            using (var encryptor = aes.CreateEncryptor())
            {
                // Text is encoded as UTF-8 before encryption and decoded as UTF-8 after
                // decryption, so the other party must use the same encoding.
                byte[] data = Encoding.UTF8.GetBytes(content);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="content">Base64 密文</param>
        /// <param name="key">密钥</param>
        public static string AESDecrypt(string content, string key)
        {
            using (var aes = Create(key))
            using (var decryptor = aes.CreateDecryptor())
            {
                // FromBase64String throws FormatException on invalid input, and
                // TransformFinalBlock throws CryptographicException when the PKCS7 padding does
                // not check out, for example under a different key.
                byte[] data = Convert.FromBase64String(content);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        private static RijndaelManaged Create(string key)
        {
            // The key array is fixed at 32 bytes, giving a 256-bit key: longer keys are cut after
            // byte 32, which can split a multi-byte UTF-8 character, and shorter ones leave the
            // remaining bytes zero.
            byte[] keyBytes = new byte[32];
            byte[] source = Encoding.UTF8.GetBytes(key ?? string.Empty);
            Array.Copy(source, keyBytes, Math.Min(source.Length, keyBytes.Length));
            // ECB uses no IV, so only the key has to match between AESEncrypt and AESDecrypt.
            return new RijndaelManaged
            {
                Key = keyBytes,
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7
            };
        }
    }
}
