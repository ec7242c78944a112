/*
 * Writes card text with WriteIC_MW and reads it back with ReadIC_MW, and each run prints four
 * lines starting with True or False. Card data outlives a run, so a later run in the same
 * directory reads it back.
 */
using Xunit;

namespace UsingDLL32CA.Tests
{
    public class MwicTests
    {
        [Fact]
        public void WriteIC_MW_OverUsb_ThenReadIC_MW_OverSerial_PrintsTheText()
        {
            var run = new ProgramRun();

            Assert.Equal(new[] { "True", "", "ok", "" }, run.Run("WriteIC_MW", "ffffff", "会员卡 No.0001", "USB"));
            Assert.Equal(new[] { "True", "会员卡 No.0001", "", "" }, run.Run("ReadIC_MW", "ffffff", "COM1"));
        }

        [Fact]
        public void WrongPsc_IsRefused()
        {
            string[] lines = new ProgramRun().Run("WriteIC_MW", "123456", "x", "USB");

            Assert.Equal("False", lines[0]);
            // Only the start of the message is checked, so more text may follow it.
            Assert.StartsWith("验证密码错误！", lines[2]);
        }

        [Fact]
        public void EmptyPsc_IsTakenAsFfffff()
        {
            var run = new ProgramRun();

            Assert.Equal(new[] { "True", "", "ok", "" }, run.Run("WriteIC_MW", "", "0001", "USB"));
            Assert.Equal("0001", run.Run("ReadIC_MW", "ffffff", "USB")[1]);
        }
    }
}
