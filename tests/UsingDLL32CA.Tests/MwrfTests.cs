/*
 * Writes text with WriteMWRF and reads it back with ReadMWRF, both using a 12-hex-digit key, and
 * card data persists across runs in one directory.
 */
using Xunit;

namespace UsingDLL32CA.Tests
{
    public class MwrfTests
    {
        [Fact]
        public void WriteMWRF_ThenReadMWRF_PrintsTheTextAndBlock0()
        {
            var run = new ProgramRun();

            Assert.Equal(new[] { "True", "", "", "" }, run.Run("WriteMWRF", "ffffffffffff", "会员0001"));

            string[] read = run.Run("ReadMWRF", "ffffffffffff");
            Assert.Equal(new[] { "True", "会员0001", "" }, read[..3]);
            // The fourth line holds block 0 as 32 uppercase hex digits, that is, 16 bytes.
            Assert.Matches("^[0-9A-F]{32}$", read[3]);
        }

        [Fact]
        public void WrongKey_IsRefused_AndTheCardKeepsItsText()
        {
            var run = new ProgramRun();
            run.Run("WriteMWRF", "ffffffffffff", "old");

            Assert.Equal(new[] { "False", "", "密码验证失败！", "" }, run.Run("WriteMWRF", "000000000000", "x"));
            // A six-digit key is refused just like a wrong one.
            Assert.Equal(new[] { "False", "", "密码验证失败！", "" }, run.Run("ReadMWRF", "ffffff"));
            Assert.Equal("old", run.Run("ReadMWRF", "ffffffffffff")[1]);
        }
    }
}
