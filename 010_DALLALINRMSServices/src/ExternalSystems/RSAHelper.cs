using System;
using System.Security.Cryptography;
using System.Text;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    /// <summary>
    /// RSA 工具：Java 格式(Base64)密钥与 .NET XML 密钥互转、私钥解密、SHA256WithRSA 签名与验签
    /// </summary>
    public static class RSAHelper
    {
        /// <summary>
        /// 签名算法
        /// </summary>
        private const string SignAlgorithm = "SHA256withRSA";

        /// <summary>
        /// Base64 的 PKCS#8 私钥转为 .NET 的 XML 私钥
        /// </summary>
        /// <param name="privateKey">Base64 私钥</param>
        public static string RSAPrivateKey(string privateKey)
        {
            var key = (RsaPrivateCrtKeyParameters)PrivateKeyFactory.CreateKey(Convert.FromBase64String(privateKey));
            return string.Format("<RSAKeyValue><Modulus>{0}</Modulus><Exponent>{1}</Exponent><P>{2}</P><Q>{3}</Q><DP>{4}</DP><DQ>{5}</DQ><InverseQ>{6}</InverseQ><D>{7}</D></RSAKeyValue>",
                ToBase64(key.Modulus), ToBase64(key.PublicExponent), ToBase64(key.P), ToBase64(key.Q),
                ToBase64(key.DP), ToBase64(key.DQ), ToBase64(key.QInv), ToBase64(key.Exponent));
        }

        /// <summary>
        /// Base64 的 X.509 公钥转为 .NET 的 XML 公钥
        /// </summary>
        /// <param name="publicKey">Base64 公钥</param>
        public static string RSAPublicKey(string publicKey)
        {
            var key = (RsaKeyParameters)PublicKeyFactory.CreateKey(Convert.FromBase64String(publicKey));
            return string.Format("<RSAKeyValue><Modulus>{0}</Modulus><Exponent>{1}</Exponent></RSAKeyValue>",
                ToBase64(key.Modulus), ToBase64(key.Exponent));
        }

        /// <summary>
        /// XML 私钥解密(PKCS#1 v1.5)，密文为 Base64
        /// </summary>
        /// <param name="xmlPrivateKey">XML 私钥</param>
        /// <param name="content">Base64 密文</param>
        public static string Decrypt(string xmlPrivateKey, string content)
        {
            using (var rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(xmlPrivateKey);
                return Encoding.UTF8.GetString(rsa.Decrypt(Convert.FromBase64String(content), false));
            }
        }

        /// <summary>
        /// 用 Base64 的 PKCS#8 私钥对内容(UTF-8)做 SHA256WithRSA 签名，返回 Base64
        /// </summary>
        /// <param name="content">待签名内容</param>
        /// <param name="privateKey">Base64 私钥</param>
        public static string RSASignBouncyCastle(string content, string privateKey)
        {
            ISigner signer = SignerUtilities.GetSigner(SignAlgorithm);
            signer.Init(true, PrivateKeyFactory.CreateKey(Convert.FromBase64String(privateKey)));
            byte[] data = Encoding.UTF8.GetBytes(content);
            signer.BlockUpdate(data, 0, data.Length);
            return Convert.ToBase64String(signer.GenerateSignature());
        }

        /// <summary>
        /// 用 Base64 的 X.509 公钥验证 SHA256WithRSA 签名
        /// </summary>
        /// <param name="content">原内容</param>
        /// <param name="publicKey">Base64 公钥</param>
        /// <param name="sign">Base64 签名</param>
        public static bool VerifyBouncyCastle(string content, string publicKey, string sign)
        {
            try
            {
                ISigner signer = SignerUtilities.GetSigner(SignAlgorithm);
                signer.Init(false, PublicKeyFactory.CreateKey(Convert.FromBase64String(publicKey)));
                byte[] data = Encoding.UTF8.GetBytes(content);
                signer.BlockUpdate(data, 0, data.Length);
                return signer.VerifySignature(Convert.FromBase64String(sign));
            }
            catch (FormatException)
            {
                return false;
            }
        }

        private static string ToBase64(Org.BouncyCastle.Math.BigInteger value)
        {
            return Convert.ToBase64String(value.ToByteArrayUnsigned());
        }
    }
}
