/*
 * Checks that GetSynIDCard turns the nine lines of SynIDCard.txt into one output line, or into an
 * error line with State 1 when the file is missing.
 */
using System.IO;
using Xunit;

namespace UsingDLL32CA.Tests
{
    public class SynIDCardTests
    {
        [Fact]
        public void GetSynIDCard_PrintsTheCardsFieldsAsJson()
        {
            var run = new ProgramRun();
            string[] fields = { "张三", "男", "汉", "1990.01.02", "广东省广州市天河区体育西路123号", "440106199001020011", "广州市公安局天河分局", "2015.03.04", "2035.03.04" };
            File.WriteAllLines(run.PathOf("SynIDCard.txt"), fields);

            string[] lines = run.Run("GetSynIDCard");

            Assert.Single(lines);
            // The wrapper uses unquoted keys and single quotes, while each field inside Content is
            // a double-quoted JSON pair taken from the file line at the same position.
            Assert.StartsWith("{State:0,Msg:'',Content:'", lines[0]);
            string[] names = { "Name", "Sex", "Nation", "Born", "Address", "IDCardNo", "GrantDept", "UserLifeBegin", "UserLifeEnd" };
            for (int i = 0; i < names.Length; i++)
                Assert.Contains($"\"{names[i]}\":\"{fields[i]}\"", lines[0]);
        }

        [Fact]
        public void GetSynIDCard_WithNoCard_PrintsAnError()
        {
            Assert.Equal(new[] { "{State:1,Msg:'读取身份证信息错误！'}" }, new ProgramRun().Run("GetSynIDCard"));
        }
    }
}
