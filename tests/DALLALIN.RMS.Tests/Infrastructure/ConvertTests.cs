using DALLALIN.RMS.Infrastructure;
using Xunit;

namespace DALLALIN.RMS.Tests.Infrastructure
{
    public class ConvertTests
    {
        [Fact]
        public void TryConvertFallsBackInsteadOfThrowing()
        {
            Assert.Equal(5, TryConvertUtil.ToInt("abc", 5));
            Assert.Equal(0, TryConvertUtil.ToInt(DBNull.Value));
            Assert.Equal(12, TryConvertUtil.ToInt("12.0"));
            // A long beyond int range is not an int: LongJsonConverter relies on this to write it as text.
            Assert.Equal(0, TryConvertUtil.ToInt(5000000000L));
            Assert.Equal(5000000000L, TryConvertUtil.ToBigInt(5000000000L));
            Assert.Equal(1.5m, TryConvertUtil.ToDecimal("1.5"));
            Assert.Equal(DateTime.MinValue, TryConvertUtil.ToDateTime("not a date"));
            Assert.True(TryConvertUtil.ToBool("1"));
            Assert.True(TryConvertUtil.ToBool(null, true));
            Assert.Equal(string.Empty, TryConvertUtil.ToString(DBNull.Value));
        }

        [Fact]
        public void PrintWidthCountsChineseAsTwoBytes()
        {
            Assert.Equal(6, "中文ab".BLength());
            Assert.Equal("中a", "中a文b".CutBRightString(4));
            Assert.Equal("文b", "中a文b".CutBLeftString(3));
            Assert.Equal("中文--", "中文".PadBRight(6, '-'));
            Assert.Equal("-中-", "中".PadBSide(4, '-'));
            Assert.Equal(new[] { "中a", "文b" }, "中a文b".CutBRightStringArray(3));
        }
    }
}
