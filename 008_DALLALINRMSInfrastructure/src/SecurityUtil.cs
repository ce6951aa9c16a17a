/*
 * Groups MD5 hashing, DES encryption with Base64 text, and a reversible hex-digit shift for IC
 * card data. The public DES methods differ only in how they derive the 8-byte key and vector
 * before calling the shared private Encrypt and Decrypt. Encrypt, UnEncrypt and EncryptStringByKey
 * are thin wrappers over DesEncrypt and DesDecrypt, while MathHexEncoder and MathHexDecoder run
 * MathHex with opposite signs.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using DALLALIN.RMS.Infrastructure.Runtimes;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 摘要与加解密：MD5、DES（Base64 密文）、IC卡数据编码
    /// </summary>
    public static class SecurityUtil
    {
        /// <summary>
        /// 本机标识（MAC地址）
        /// </summary>
        public static string ClientId
        {
            get { return AppRuntimes.CurrentMacAddress; }
        }

        #region MD5
        /// <summary>
        /// UTF8 文本的 MD5，32位小写十六进制
        /// </summary>
        public static string ConvertToMD5(this string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty));
                StringBuilder sb = new StringBuilder(32);
                // Each of the 16 hash bytes becomes two lowercase hex digits (for example, 0x0A
                // becomes 0a), giving 32 characters.
                foreach (byte b in hash)
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// 与 ConvertToMD5 相同的 MD5 值（终端校验码等）
        /// </summary>
        public static string GetMD5Encrpy(string text)
        {
            return ConvertToMD5(text);
        }
        #endregion

        #region DES
        /// <summary>
        /// DES 加密，密钥取 key 的前8个字节（不足补0），密钥同时作为向量，返回 Base64
        /// </summary>
        public static string DesEncrypt(string key, string text)
        {
            byte[] rgbKey = GetKeyBytes(key);
            // Key and vector are the same 8 bytes, so decryption needs the same key text.
            return Encrypt(rgbKey, rgbKey, text);
        }

        /// <summary>
        /// DesEncrypt 的解密
        /// </summary>
        public static string DesDecrypt(string key, string cipherText)
        {
            byte[] rgbKey = GetKeyBytes(key);
            return Decrypt(rgbKey, rgbKey, cipherText);
        }

        /// <summary>
        /// 总部下发的加密数据（SQL、店铺信息）解密：密钥为 key 的 MD5 前8字节，向量为后8字节
        /// </summary>
        public static string SqlDesDecrypt(string key, string cipherText)
        {
            byte[] hash;
            using (MD5 md5 = MD5.Create())
            {
                hash = md5.ComputeHash(Encoding.UTF8.GetBytes(key ?? string.Empty));
            }
            byte[] rgbKey = new byte[8];
            byte[] rgbIV = new byte[8];
            Array.Copy(hash, 0, rgbKey, 0, 8);
            // The 16-byte digest is split in half: bytes 0–7 form the key and bytes 8–15 the
            // vector.
            Array.Copy(hash, 8, rgbIV, 0, 8);
            return Decrypt(rgbKey, rgbIV, cipherText);
        }

        /// <summary>
        /// 按密钥加密文本（与 UnEncrypt 对应）
        /// </summary>
        public static string Encrypt(string text, string key)
        {
            // The argument order is text then key, the reverse of DesEncrypt.
            return DesEncrypt(key, text);
        }

        /// <summary>
        /// Encrypt 的解密
        /// </summary>
        public static string UnEncrypt(string cipherText, string key)
        {
            return DesDecrypt(key, cipherText);
        }

        /// <summary>
        /// 以标识和密钥加密文本（登录密码传输），密钥为 flag + key
        /// </summary>
        public static string EncryptStringByKey(string text, string flag, string key)
        {
            // The MD5 digest is 32 hex characters, but GetKeyBytes keeps only its first 8 as the
            // key.
            return DesEncrypt(ConvertToMD5(flag + key), text);
        }

        private static byte[] GetKeyBytes(string key)
        {
            byte[] rgbKey = new byte[8];
            byte[] bytes = Encoding.UTF8.GetBytes(key ?? string.Empty);
            // For example, key abc gives bytes 61 62 63 followed by five zero bytes. A key longer
            // than 8 bytes is cut, so keys that share their first 8 bytes encrypt alike.
            Array.Copy(bytes, rgbKey, Math.Min(8, bytes.Length));
            return rgbKey;
        }

        private static string Encrypt(byte[] rgbKey, byte[] rgbIV, string text)
        {
            using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
            using (MemoryStream ms = new MemoryStream())
            {
                using (CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(rgbKey, rgbIV), CryptoStreamMode.Write))
                {
                    byte[] data = Encoding.UTF8.GetBytes(text ?? string.Empty);
                    cs.Write(data, 0, data.Length);
                    // FlushFinalBlock writes the last padded block before the stream is read. With
                    // the default CBC mode and PKCS7 padding, a 5-byte text gives 8 cipher bytes
                    // (12 Base64 characters) and an 8-byte text gives 16 (24 characters).
                    cs.FlushFinalBlock();
                }
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        private static string Decrypt(byte[] rgbKey, byte[] rgbIV, string cipherText)
        {
            // Invalid Base64 throws FormatException. No exception from this method is caught.
            byte[] data = Convert.FromBase64String(cipherText);
            using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
            using (MemoryStream ms = new MemoryStream())
            {
                using (CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(rgbKey, rgbIV), CryptoStreamMode.Write))
                {
                    cs.Write(data, 0, data.Length);
                    cs.FlushFinalBlock();
                }
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }
        #endregion

        #region IC卡数据
        /// <summary>
        /// 十六进制数据按密码逐位相加（模16）编码
        /// </summary>
        public static void MathHexEncoder(ref string data, string password)
        {
            data = MathHex(data, password, 1);
        }

        /// <summary>
        /// MathHexEncoder 的解码
        /// </summary>
        public static void MathHexDecoder(ref string data, string password)
        {
            data = MathHex(data, password, -1);
        }

        private static string MathHex(string data, string password, int sign)
        {
            // Null or empty data is returned as it is, and so is any data when the password is
            // empty.
            if (string.IsNullOrEmpty(data) || string.IsNullOrEmpty(password))
            {
                return data;
            }
            StringBuilder sb = new StringBuilder(data.Length);
            for (int i = 0; i < data.Length; i++)
            {
                // Each data character must be a hex digit, otherwise Convert.ToInt32 throws
                // FormatException.
                int value = Convert.ToInt32(data[i].ToString(), 16);
                int key = HexValue(password[i % password.Length]);
                // Password digits repeat cyclically, and adding 16 keeps the decode difference
                // non-negative. For example, 1F with password 3 encodes to 42 (1+3=4, 15+3=18 mod
                // 16=2) and decodes as 4-3=1 and (2-3+16) mod 16=15, which is F. Output is always
                // uppercase.
                sb.Append(((value + sign * key + 16) % 16).ToString("X"));
            }
            return sb.ToString();
        }

        private static int HexValue(char c)
        {
            int value;
            if (int.TryParse(c.ToString(), System.Globalization.NumberStyles.HexNumber, null, out value))
            {
                return value;
            }
            // A non-hex password character contributes its character code mod 16; for example, g
            // (103) gives 7.
            return c % 16;
        }
        #endregion
    }
}
