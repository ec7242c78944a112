/*
 * Checks that PhoneNumber prints the caller number from SWind.cid in the run directory, or an
 * empty line when that file is missing.
 */
using System.IO;
using Xunit;

namespace UsingDLL32CA.Tests
{
    public class SWindTests
    {
        [Fact]
        public void PhoneNumber_PrintsTheNumberOnLine0()
        {
            var run = new ProgramRun();
            // Only the first of the two lines is expected in the output.
            File.WriteAllText(run.PathOf("SWind.cid"), "13800138000\r\n02188886666\r\n");

            Assert.Equal(new[] { "13800138000" }, run.Run("PhoneNumber"));
        }

        [Fact]
        public void PhoneNumber_WithNoCallerId_PrintsAnEmptyLine()
        {
            Assert.Equal(new[] { "" }, new ProgramRun().Run("PhoneNumber"));
        }
    }
}
