using DALLALIN.RMS.Infrastructure;
using Xunit;

namespace DALLALIN.RMS.Tests.Infrastructure
{
    public class SecurityUtilTests
    {
        [Fact]
        public void Md5HelpersGiveTheSameLowerCaseHash()
        {
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", SecurityUtil.ConvertToMD5("abc"));
            // The old and the new terminal checks compare against the same stored code.
            Assert.Equal(SecurityUtil.ConvertToMD5("1" + "2" + "1" + "U01"), SecurityUtil.GetMD5Encrpy("121U01"));
        }

        [Fact]
        public void DesTextComesBackWithTheSameKeyOnly()
        {
            var cipher = SecurityUtil.DesEncrypt("salt-key", "{\"score\":10}");
            Assert.Equal("{\"score\":10}", SecurityUtil.DesDecrypt("salt-key", cipher));
            string other = null;
            try { other = SecurityUtil.DesDecrypt("otherkey", cipher); } catch (System.Security.Cryptography.CryptographicException) { }
            Assert.NotEqual("{\"score\":10}", other);
        }
    }
}
