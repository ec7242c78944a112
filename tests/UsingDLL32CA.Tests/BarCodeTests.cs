/*
 * Runs the program with PrinBarCode and checks both its two-line reply and the printer commands it
 * leaves in a file in the run's directory. Labels go in as a URL-escaped JSON array, and the
 * fourth argument picks the command set. Each label becomes its own block in that file.
 */
using System;
using System.IO;
using Xunit;

namespace UsingDLL32CA.Tests
{
    public class BarCodeTests
    {
        /// <summary>
        /// Two labels: the first sets no PrintCount or RotationAngle, and the second sets
        /// PrintCount 2 and RotationAngle 90. ⊙ splits PrintContent into lines, and {BarCode} marks
        /// where the BarCode value is drawn.
        /// </summary>
        private const string TwoTscLabels = "[{\"LabelWidth\":\"60\",\"LabelHeight\":\"40\",\"BarCodeType\":\"128\",\"BarCodeHeight\":50,\"BarCodeWidth\":2,\"BarCodeSet\":1,"
            + "\"PrintContent\":\"<f2><b>品名</f2>⊙  {BarCode}⊙单价\",\"BarCode\":\"6901234567892\"},"
            + "{\"LabelWidth\":\"60\",\"LabelHeight\":\"40\",\"BarCodeType\":\"128\",\"BarCodeHeight\":50,\"BarCodeWidth\":2,\"BarCodeSet\":1,\"PrintCount\":2,"
            + "\"RotationAngle\":\"90\",\"PrintContent\":\"{BarCode}⊙<f1>X\",\"BarCode\":\"6901234567892\"}]";

        [Fact]
        public void PrinBarCode_ToTsc_SendsEachLabelToTheNamedPrinter()
        {
            var run = new ProgramRun();

            Assert.Equal(new[] { "True", "" }, run.Run("PrinBarCode", Uri.EscapeDataString(TwoTscLabels), "TSC TTP-244", "TSC"));
            // Each label yields one block from setup to printlabel, and printlabel's second number
            // is PrintCount, or 1 when it is absent. The <f2><b> line gets height 25 and style 2,
            // while the untagged line gets 15 and 0. Rotation 90 turns the barcode to 270 and the
            // text to 90.
            Assert.Equal(new[]
            {
                "setup 60,40,3,10,0,3,0", "clearbuffer", "sendcommand DIRECTION 0",
                "windowsfont 10,10,25,0,2,0,宋体,品名",
                "barcode 30,40,128,50,1,0,2,1,6901234567892",
                "windowsfont 10,100,15,0,0,0,宋体,单价",
                "printlabel 1,1",
                "setup 60,40,3,10,0,3,0", "clearbuffer", "sendcommand DIRECTION 0",
                "barcode 10,310,128,50,1,270,2,1,6901234567892",
                "windowsfont 70,320,20,90,0,0,宋体,X",
                "printlabel 1,2",
            }, File.ReadAllLines(run.PathOf("TSC TTP-244.prn")));
        }

        [Fact]
        public void PrinBarCode_ToTsc_WithNoPrinterChosen_IsRefused()
        {
            var run = new ProgramRun();

            Assert.Equal(new[] { "False", "请选择条码打印机！" }, run.Run("PrinBarCode", Uri.EscapeDataString(TwoTscLabels), "★", "TSC"));
            // A refused print leaves no command file behind.
            Assert.Empty(Directory.GetFiles(run.Dir));
        }

        [Fact]
        public void PrinBarCode_WithAnEmptyList_IsRefused()
        {
            // %5B%5D is an escaped empty JSON array, so it is refused even though the printer name
            // is valid.
            Assert.Equal(new[] { "False", "打印数据不能为空！" }, new ProgramRun().Run("PrinBarCode", "%5B%5D", "TSC TTP-244", "TSC"));
        }

        [Fact]
        public void PrinBarCode_ToPplb_SendsEachLabelToTheUsbPrinter()
        {
            var run = new ProgramRun();
            string labels = "[{\"LabelWidth\":\"50\",\"LabelHeight\":\"30\",\"BarCodeType\":\"EAN13\",\"BarCodeHeight\":50,\"BarCodeWidth\":2,\"PrintCount\":2,"
                + "\"PrintContent\":\"<f3>品名⊙ {BarCode}\",\"BarCode\":\"6901234567892\"},"
                + "{\"LabelWidth\":\"50\",\"LabelHeight\":\"30\",\"BarCodeType\":\"128\",\"BarCodeHeight\":50,\"BarCodeWidth\":2,"
                + "\"RotationAngle\":\"90\",\"PrintContent\":\"<b>X⊙{BarCode}\",\"BarCode\":\"6901234567892\"}]";

            Assert.Equal(new[] { "True", "" }, run.Run("PrinBarCode", Uri.EscapeDataString(labels), "Argox", "PPLB(立象)"));
            // Here the file name is fixed instead of coming from the printer name. B_Set_Labwidth
            // 400 is eight times LabelWidth 50, EAN13 becomes E30 and 128 becomes 1, and
            // B_Print_Out follows PrintCount, or 1 when it is absent.
            Assert.Equal(new[]
            {
                "B_Set_DebugDialog 0", "B_Select_Option 2", "B_Set_Darkness 10", "B_Del_Pcx *", "B_Set_Labwidth 400",
                "B_Prn_Text_TrueType_W 1,1,30,30,黑体,1,400,0,0,0,0_AB1,品名",
                "B_Prn_Barcode 11,36,0,E30,2,3,50,B,6901234567892",
                "B_Print_Out 2",
                "B_Set_DebugDialog 0", "B_Select_Option 2", "B_Set_Darkness 10", "B_Del_Pcx *", "B_Set_Labwidth 400",
                "B_Prn_Text_TrueType_W 395,1,15,15,黑体,2,700,0,0,0,1_AB395,X",
                "B_Prn_Barcode 375,1,1,1,2,3,50,B,6901234567892",
                "B_Print_Out 1",
            }, File.ReadAllLines(run.PathOf("Winpplb.prn")));
        }

        [Fact]
        public void PrinBarCode_ToPplb_WhenThePrinterCannotBeOpened_IsRefused()
        {
            var run = new ProgramRun();
            // A directory at the command file's path keeps the printer from being opened, so the
            // run reports a connection failure.
            Directory.CreateDirectory(run.PathOf("Winpplb.prn"));

            Assert.Equal(new[] { "False", "条码打印机连接失败！" }, run.Run("PrinBarCode", Uri.EscapeDataString(TwoTscLabels), "Argox", "PPLB(立象)"));
        }
    }
}
