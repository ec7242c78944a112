/*
 * Prints labels with text and a barcode by calling two native label-printer libraries through
 * P/Invoke: the TSCLib.dll functions and the Winpplb.dll functions. PrinBarCode URL-decodes a JSON
 * array of ModelBarCodeConfig. It sends every entry to PrintPPLB when the print type is
 * "PPLB(立象)", and otherwise to PrintTSC with the chosen printer driver name. Both print routines
 * split PrintContent on '⊙' into rows. A row that contains "{BarCode}" becomes a barcode and every
 * other row becomes text, after <f1>–<f6> and <b> tags are stripped and applied to font size and
 * weight. A cursor then moves per row according to RotationAngle "0", "90" or "180". Results go to
 * standard output only through ConsoleWriteLine, as a flag line followed by a message line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Newtonsoft.Json;
using UsingDLL32CA.Model;

namespace UsingDLL32CA
{
    /// <summary>
    /// Static class with no instance state: each print routine opens its own printer connection at
    /// its start and closes it after printing, so entries in one batch share nothing but the native
    /// libraries' own state.
    /// </summary>
    public class BarCode
    {
        //  电子标签打印方法
        [DllImport("TSCLib.dll", EntryPoint = "about")]
        public static extern int about();

        /// <summary>
        /// Opens a printer by its Windows driver name; PrintTSC passes p_BarCodePrintName here and
        /// ends each label with closeport.
        /// </summary>
        [DllImport("TSCLib.dll", EntryPoint = "openport")]
        public static extern int openport(String printername);

        /// <summary>
        /// Every argument is a string, so PrintTSC formats its computed dot positions, heights and
        /// widths with ToString before calling; readable and wide are always passed as "1".
        /// </summary>
        [DllImport("TSCLib.dll", EntryPoint = "barcode")]
        public static extern int barcode(String x, String y, string type, 
		              String height, string readable, string rotation, 
                      String narrow, string wide, String code);

        /// <summary>
        /// PrintTSC calls this after setup and before the first drawing command of each label.
        /// </summary>
        [DllImport("TSCLib.dll", EntryPoint = "clearbuffer")]
        public static extern int clearbuffer();

        /// <summary>
        /// Closes the port opened by openport; PrintTSC calls it once per label, after printlabel.
        /// </summary>
        [DllImport("TSCLib.dll", EntryPoint = "closeport")]
        public static extern int closeport();

        [DllImport("TSCLib.dll", EntryPoint = "downloadpcx")]
        public static extern int downloadpcx(String filename, string image_name);

        [DllImport("TSCLib.dll", EntryPoint = "formfeed")]
        public static extern int formfeed();

        [DllImport("TSCLib.dll", EntryPoint = "nobackfeed")]
        public static extern int nobackfeed();

        [DllImport("TSCLib.dll", EntryPoint = "printerfont")]
        public static extern int printerfont(String x, String y, 
		                    String fonttype, string rotation,
                            String xmul, String ymul, string text);

        /// <summary>
        /// Set and copy counts are strings; PrintTSC passes BarCodeSet and PrintCount here only
        /// after all rows of the label have been drawn.
        /// </summary>
        [DllImport("TSCLib.dll", EntryPoint = "printlabel")]
        public static extern int printlabel(String set, String copy);

        /// <summary>
        /// Sends a raw command string to the printer; PrintTSC uses it to send "DIRECTION 0" and
        /// leaves rotation to the per-element rotation arguments.
        /// </summary>
        [DllImport("TSCLib.dll", EntryPoint = "sendcommand")]
        public static extern int sendcommand(String printercommand);

        /// <summary>
        /// All seven arguments are strings; PrintTSC passes the model's LabelWidth and LabelHeight
        /// text unchanged and fixed values for the other five.
        /// </summary>
        [DllImport("TSCLib.dll", EntryPoint = "setup")]
        public static extern int setup(String width, String height, String speed, 
		                               String density, string sensor, String vertical, 
                                       string offset);

        /// <summary>
        /// Unlike the other TSCLib.dll imports it takes integer coordinates, size, rotation and
        /// style; PrintTSC uses it for every text row with face name "宋体", and the two strings
        /// marshal under the default ANSI character set.
        /// </summary>
        [DllImport("TSCLib.dll", EntryPoint = "windowsfont")]
        public static extern int windowsfont(int x, int y,
		                    int fontheight, int rotation, int fontstyle,
                            int fontunderline, string szFaceName, string content);


        // 条码打印方法

        #region Method 2D Bar Code
        [DllImport("Winpplb.dll", EntryPoint = "B_Bar2d_Maxi")]
        public static extern int B_Bar2d_Maxi(int x, int y, int cl, int cc, int pc, string data);

        [DllImport("Winpplb.dll", EntryPoint = "B_Bar2d_PDF417")]
        public static extern int B_Bar2d_PDF417(int x, int y, int w, int v, int s, int c, int px, int py, int r, int l, int t, int o, string data);	//barcode_type = "E30"

        [DllImport("Winpplb.dll", EntryPoint = "B_Bar2d_PDF417_N")]
        public static extern int B_Bar2d_PDF417_N(int x, int y, int w, int h, string pParameter, string data);	//new api of PDF417

        [DllImport("Winpplb.dll", EntryPoint = "B_Bar2d_DataMatrix")]
        public static extern int B_Bar2d_DataMatrix(int x, int y, int r, int l, int h, int v, string data);	//barcode_type = "D"
        #endregion
        #region Method Port
        /// <summary>
        /// PrintPPLB adds one to this result to size the buffer for B_EnumUSB, and opens a port
        /// only when that sum is above 1.
        /// </summary>
        [DllImport("Winpplb.dll", EntryPoint = "B_GetUSBBufferLen")]
        public static extern int B_GetUSBBufferLen();

        /// <summary>
        /// Fills a caller-allocated byte array; PrintPPLB sizes the array from B_GetUSBBufferLen
        /// just before calling.
        /// </summary>
        [DllImport("Winpplb.dll", EntryPoint = "B_EnumUSB")]
        public static extern int B_EnumUSB(byte[] buf);

        [DllImport("Winpplb.dll", EntryPoint = "B_CreateUSBPort")]
        public static extern int B_CreateUSBPort(int nPort);

        [DllImport("Winpplb.dll", EntryPoint = "B_ResetPrinter")]
        public static extern int B_ResetPrinter();

        // B_GetPrinterResponse
        [DllImport("Winpplb.dll", EntryPoint = "B_GetPrinterResponse")]
        public static extern int B_GetPrinterResponse(byte[] buf,int nMax);
        #endregion
        #region Method for closing printer
        /// <summary>
        /// Returns nothing; PrintPPLB calls it after B_Print_Out to end the connection opened by
        /// B_CreatePrn.
        /// </summary>
        [DllImport("Winpplb.dll", EntryPoint = "B_ClosePrn")]
        public static extern void B_ClosePrn();
        #endregion
        #region Method for create printer file
        /// <summary>
        /// Opens an output from a selection number and a name; PrintPPLB passes the USB device path
        /// from B_GetUSBDeviceInfo and treats only a return of 0 as success.
        /// </summary>
        [DllImport("Winpplb.dll", EntryPoint = "B_CreatePrn")]
        public static extern int B_CreatePrn(int selection, string filename);
        #endregion
        #region Method for delete form
        [DllImport("Winpplb.dll", EntryPoint = "B_Del_Form")]
        public static extern int B_Del_Form(string formname);
        #endregion
        #region Method for delete PCX
        [DllImport("Winpplb.dll", EntryPoint = "B_Del_Pcx")]
        public static extern int B_Del_Pcx(string pcxname);
        #endregion
        #region Method drawing line box
        // Method for drawing line box
        [DllImport("Winpplb.dll", EntryPoint = "B_Draw_Box")]
        public static extern int B_Draw_Box(int x, int y, int thickness, int hor_dots, int ver_dots);
        #endregion
        #region Method drawing horizontal line and vertical line
        // Method for drawing horizontal or vertical line
        [DllImport("Winpplb.dll", EntryPoint = "B_Draw_Line")]
        public static extern int B_Draw_Line(char mode, int x, int y, int hor_dots, int ver_dots);
        #endregion
         #region Method for showing the windows error reports
        [DllImport("Winpplb.dll", EntryPoint = "B_Error_Reporting")]
        public static extern int B_Error_Reporting(char option);
        #endregion
        #region Method Get DLL version
        /// <summary>
        /// Declared to return IntPtr rather than string, so the runtime neither copies nor frees
        /// the native text; reading it needs an explicit Marshal call such as
        /// Marshal.PtrToStringAnsi.
        /// </summary>
        [DllImport("Winpplb.dll", EntryPoint = "B_Get_DLL_Version")]
        public static extern System.IntPtr B_Get_DLL_Version(int nShowMessage);

        [DllImport("Winpplb.dll", EntryPoint = "B_Get_DLL_VersionA")]
        public static extern int B_Get_DLL_VersionA(int nShowMessage);
        #endregion
        #region Method for getting graphic BMP 24bits color only
        [DllImport("Winpplb.dll", EntryPoint = "B_Get_Graphic_ColorBMP")]
        public static extern int B_Get_Graphic_ColorBMP(int x, int y, string filename); // {load}type of PCX, like [.BMP]

        [DllImport("Winpplb.dll", EntryPoint = "B_Get_Graphic_ColorBMPEx")]
        public static extern int B_Get_Graphic_ColorBMPEx(int x, int y,
            int nWidth,	//0 ~ Original width
            int nHeight,	//0 ~ Original height
            int rotate,	//0, 90, 180, 270 clockwise
            string id_name,
            string filename);

        [DllImport("Winpplb.dll", EntryPoint = "B_Get_Graphic_ColorBMP_HBitmap")]
        public static extern int B_Get_Graphic_ColorBMP_HBitmap(int x, int y,
            int nWidth,	//0 ~ Original width
            int nHeight,	//0 ~ Original height
            int rotate,	//0, 90, 180, 270 clockwise
            string id_name,
            IntPtr hbm);
        #endregion

        #region Method for getting graphic PCX monochrome only
        [DllImport("Winpplb.dll", EntryPoint = "B_Get_Pcx")]
        public static extern int B_Get_Pcx(int x, int y, string filename); // {load}type of PCX, like [.PCX]
        #endregion
        #region Method for initial setting
        /**************************************/
        /*  Method for initial setting        */
        /**************************************/
        [DllImport("Winpplb.dll", EntryPoint = "B_Initial_Setting")]
        public static extern int B_Initial_Setting(int Type, string Source);
        #endregion
        #region Method for Writing Direct Data
        /**************************************/
        /* Method for Writing Direct Data     */
        /**************************************/
        [DllImport("Winpplb.dll", EntryPoint = "B_WriteData")]
        public static extern int B_WriteData(int IsImmediate, byte[] pbuf, int length);
        #endregion
        #region Method for Reading Data
        /**************************************/
        /* Method for Reading Data            */
        /**************************************/
        [DllImport("Winpplb.dll", EntryPoint = "B_ReadData")]
        public static extern int B_ReadData(byte[] pbuf, int length, int dwTimeoutms);
        #endregion
        #region Method Load PCX file
        // Method for loading PCX file
        [DllImport("Winpplb.dll", EntryPoint = "B_Load_Pcx")]
        public static extern int B_Load_Pcx(int x, int y, string pcxname);
        #endregion
        #region Method open Chinese Font
        [DllImport("Winpplb.dll", EntryPoint = "B_Open_ChineseFont")]
        public static extern int B_Open_ChineseFont(string path);
        #endregion
        #region Method for Printing the form created by printer's built-in font
        [DllImport("Winpplb.dll", EntryPoint = "B_Print_Form")]
        public static extern int B_Print_Form(int labset, int copies, string form_out, string var);
        #endregion
        #region Method for Printing muliple copies
        [DllImport("Winpplb.dll", EntryPoint = "B_Print_MCopy")]
        public static extern int B_Print_MCopy(int labset, int copies);
        #endregion
        #region Method for Printing the data created by C program only
        /// <summary>
        /// PrintPPLB passes the model's PrintCount here once every barcode and text row has been
        /// placed.
        /// </summary>
        [DllImport("Winpplb.dll", EntryPoint = "B_Print_Out")]
        public static extern int B_Print_Out(int labset);
        #endregion
        #region Method Print barcode
        /// <summary>
        /// Positions and sizes are integers in dots; PrintPPLB passes ori 0, 1 or 2 for rotations
        /// "0", "90" and "180", and the char argument marshals as a single ANSI byte under the
        /// default character set.
        /// </summary>
        [DllImport("Winpplb.dll", EntryPoint = "B_Prn_Barcode")]
        public static extern int B_Prn_Barcode(int x, int y, int ori, string type, int narrow, int width, int height, char human, string data);
        #endregion
        #region Method print configuration
        [DllImport("Winpplb.dll", EntryPoint = "B_Prn_Configuration")]
        public static extern void B_Prn_Configuration();
        #endregion
        #region Method Print text
        [DllImport("Winpplb.dll", EntryPoint = "B_Prn_Text")]
        public static extern int B_Prn_Text(int x, int y, int ori, int font, int hor_factor, int ver_factor, char mode, string data);
        #endregion
        #region Method Print Chinese text
        [DllImport("Winpplb.dll", EntryPoint = "B_Prn_Text_Chinese")]
        public static extern int B_Prn_Text_Chinese(int x, int y, int fonttype, string id_name, string data);
        #endregion
        #region Method printing True Type text
        [DllImport("Winpplb.dll", EntryPoint = "B_Prn_Text_TrueType")]
        public static extern int B_Prn_Text_TrueType(int x, int y, int FSize, string FType, int Fspin,
                                                    int FWeight, int FItalic, int FUnline, int FStrikeOut,
                                                    string id_name, string data);
        #endregion
        #region Method Print True Type text
        /// <summary>
        /// PrintPPLB draws every text row with this call, using font "黑体", separate height and
        /// width, spin 1, 2 or 3 chosen from RotationAngle, and an id_name built from the entry
        /// index and the current coordinate.
        /// </summary>
        [DllImport("Winpplb.dll", EntryPoint = "B_Prn_Text_TrueType_W")]
        public static extern int B_Prn_Text_TrueType_W(int x, int y, int FHeight, int FWidth,
                                                    string FType, int Fspin, int FWeight,
                                                    int FItalic, int FUnline, int FStrikeOut,
                                                    string id_name,
                                                    string data);
        #endregion
        #region Method for selecting printer's built-in font
        //Method for selecting printer's built-in font
        [DllImport("Winpplb.dll", EntryPoint = "B_Select_Option")]
        public static extern int B_Select_Option(int option);

        [DllImport("Winpplb.dll", EntryPoint = "B_Select_Option2")]
        public static extern int B_Select_Option2(int option, int p);
        #endregion
        #region Method Select symbol
        // Method for raw codepage or international symbol
        [DllImport("Winpplb.dll", EntryPoint = "B_Select_Symbol")]
        public static extern int B_Select_Symbol(int num_bit, int symbol, int country);	    // used for NUMERIC codde page

        [DllImport("Winpplb.dll", EntryPoint = "B_Select_Symbol2")]	// used for raw code page
        public static extern int B_Select_Symbol2(int num_bit, string csymbol, int country);
        #endregion
        #region Method for setting backfeed or not backfeed
        // Method for setting backfeed or not backfeed
        [DllImport("Winpplb.dll", EntryPoint = "B_Set_Backfeed")]
        public static extern int B_Set_Backfeed(char option);
        #endregion
        #region Method for setting backfeed point and cut-peel point
        // Method for setting backfeed point and cut-peel point
        [DllImport("Winpplb.dll", EntryPoint = "B_Set_Backfeed_Offset")]
        public static extern int B_Set_Backfeed_Offset(int offset);
        #endregion
        #region Method for setting cut-peel mode
        [DllImport("Winpplb.dll", EntryPoint = "B_Set_CutPeel_Offset")]
        public static extern int B_Set_CutPeel_Offset(int offset);
        #endregion
        #region Method for setting BMP file to be saved
        [DllImport("Winpplb.dll", EntryPoint = "B_Set_BMPSave")]
        public static extern int B_Set_BMPSave(int nSave, string strBMPFName);
        #endregion
        // Method for setting the density of print
        [DllImport("Winpplb.dll", EntryPoint = "B_Set_Darkness")]
        public static extern int B_Set_Darkness(int darkness);
        #region Method for setting debug dialog
        [DllImport("Winpplb.dll", EntryPoint = "B_Set_DebugDialog")]
        public static extern int B_Set_DebugDialog(int nEnable);
        #endregion
        #region Method for setting print direction
        // Method for setting print direction
        [DllImport("Winpplb.dll", EntryPoint = "B_Set_Direction")]
        public static extern int B_Set_Direction(char direction);
        #endregion
        #region Method for downloading and run a file
        // Method for downloading and run a file
        [DllImport("Winpplb.dll", EntryPoint = "B_Set_Form")]
        public static extern int B_Set_Form(string formfile);
        #endregion
        #region Method for setting the length and width of Label
        // Method for setting the length and width of Label
        [DllImport("Winpplb.dll", EntryPoint = "B_Set_Labgap")]
        public static extern int B_Set_Labgap(int lablength, int gaplength);
        #endregion
        #region Method for setting width of label
        // Method for setting width of label
        [DllImport("Winpplb.dll", EntryPoint = "B_Set_Labwidth")]
        public static extern int B_Set_Labwidth(int labwidth);
        #endregion
        #region Method for setting the origin of Label
        // Method for setting the origin of Label
        [DllImport("Winpplb.dll", EntryPoint = "B_Set_Originpoint")]
        public static extern int B_Set_Originpoint(int hor, int ver);
        #endregion
        #region Method for setting the comport of printer
        // Method for setting the comport of printer
        [DllImport("Winpplb.dll", EntryPoint = "B_Set_Prncomport")]
        public static extern int B_Set_Prncomport(int baud, char parity, int data, int stop);
        #endregion
        #region Method for setting the communication port of PC
        [DllImport("Winpplb.dll", EntryPoint = "B_Set_Prncomport_PC")]
        public static extern int B_Set_Prncomport_PC(int nBaudRate, int nByteSize, int nParity, int nStopBits, int nDsr, int nCts, int nXonXoff);
        #endregion
        #region Method for setting the speed of print
        // Method for setting the speed of print
        [DllImport("Winpplb.dll", EntryPoint = "B_Set_Speed")]
        public static extern int B_Set_Speed(int speed);
        #endregion
        #region Method whether to display preview windows of current process
        [DllImport("Winpplb.dll", EntryPoint = "B_Set_ProcessDlg")]
        public static extern int B_Set_ProcessDlg(int nShow);
        #endregion
        #region Method whether to display or hide the preview windows exiting of some error
        [DllImport("Winpplb.dll", EntryPoint = "B_Set_ErrorDlg")]
        public static extern int B_Set_ErrorDlg(int nShow);
        #endregion

        #region new API for TFeed
        [DllImport("Winpplb.dll", EntryPoint = "B_TFeedMode")]
        public static extern int B_TFeedMode(int nMode);

        [DllImport("Winpplb.dll", EntryPoint = "B_TFeedTest")]
        public static extern int B_TFeedTest();
        #endregion
        #region new API for create port
        [DllImport("Winpplb.dll", EntryPoint = "B_CreatePort")]
        public static extern int B_CreatePort(int nPortType, int nPort, string filename);
        #endregion

        #region 20100408 add for consist p1 of myDll
        // Method for executing a form file
        [DllImport("Winpplb.dll", EntryPoint = "B_Execute_Form")]
        public static extern int B_Execute_Form(string form_out, string var);
        #endregion

        #region 20100805 Add Method 2D Bar Code QR-CODE
        [DllImport("Winpplb.dll", EntryPoint = "B_Bar2d_QR")]
        public static extern int B_Bar2d_QR(int x, int y, int model, int scl, char error, char dinput, int c, int d, int p, string data);
        #endregion

        #region 2012-04-24 Add
        [DllImport("Winpplb.dll", EntryPoint = "B_GetNetPrinterBufferLen")]
        public static extern int B_GetNetPrinterBufferLen();

        [DllImport("Winpplb.dll", EntryPoint = "B_EnumNetPrinter")]
        public static extern int B_EnumNetPrinter(byte[] buf);

        [DllImport("Winpplb.dll", EntryPoint = "B_CreateNetPort")]
        public static extern int B_CreateNetPort(int nPort);
        #endregion

        #region 2014-5-12 Add
        // Unicode and UTF-8 for TTF
        [DllImport("Winpplb.dll", EntryPoint = "B_Prn_Text_TrueType_Uni")]
        public static extern int B_Prn_Text_TrueType_Uni(int x, int y, int FSize, string FType, int Fspin,
                                                    int FWeight, int FItalic, int FUnline, int FStrikeOut,
                                                    string id_name, byte[] data, int format);

        [DllImport("Winpplb.dll", EntryPoint = "B_Prn_Text_TrueType_UniB")]
        public static extern int B_Prn_Text_TrueType_UniB(int x, int y, int FSize, string FType, int Fspin,
                                                    int FWeight, int FItalic, int FUnline, int FStrikeOut,
                                                    string id_name, byte[] data, int format);
        #endregion
        #region 2016-10-06 Add
        /// <summary>
        /// Fills the two caller-allocated arrays for device nPort and returns their used lengths
        /// through the out parameters; PrintPPLB decodes the path bytes up to the returned length
        /// as ASCII.
        /// </summary>
        [DllImport("Winpplb.dll", EntryPoint = "B_GetUSBDeviceInfo")]
        public static extern int B_GetUSBDeviceInfo(int nPort, byte[] pDeviceName, out int pDeviceNameLen, byte[] pDevicePath, out int pDevicePathLen);
        #endregion
        // for Encryption key
        [DllImport("Winpplb.dll", EntryPoint = "B_Set_EncryptionKey")]
        public static extern int B_Set_EncryptionKey(string encryptionKey); //decodeKey

        [DllImport("Winpplb.dll", EntryPoint = "B_Check_EncryptionKey")]
        public static extern int B_Check_EncryptionKey(string decodeKey, string encryptionKey, int dwTimeoutms);

        /// <summary>
        /// Returns nothing; PrintPPLB calls it with 0 and -1 just before opening the USB output.
        /// </summary>
        [DllImport("Winpplb.dll", EntryPoint = "B_Set_CommTimeout")]
        public static extern void B_Set_CommTimeout(int ReadTotalTimeoutConstant, int WriteTotalTimeoutConstant);

        /// <summary>
        /// 打印条码
        /// </summary>
        /// <param name="p_Json"></param>
        /// <param name="p_BarCodePrintName"></param>
        /// <param name="p_PrintType"></param>
        public static void PrinBarCode(string p_Json, string p_BarCodePrintName, string p_PrintType)
        {
            // Any exception from decoding, parsing, number conversion or a print routine stops the
            // batch at that entry, and it is reported as False with its message; labels already
            // sent are not undone.
            try
            {
                // The JSON arrives URL-encoded, so '+' turns into a space and %XX sequences are
                // read as UTF-8 bytes; for example "%7B" becomes '{'. A literal plus sign in label
                // text must therefore be sent as "%2B".
                p_Json = HttpUtility.UrlDecode(p_Json, Encoding.UTF8);

                IList<ModelBarCodeConfig> v_ListModelBarCodeConfig = new List<ModelBarCodeConfig>();

                // Expects a JSON array of config objects; the literal JSON null yields null, and
                // the Count check below then throws NullReferenceException, which the catch
                // reports.
                v_ListModelBarCodeConfig = JsonConvert.DeserializeObject<IList<ModelBarCodeConfig>>(p_Json);

                // An empty array prints nothing and reports False with "打印数据不能为空！".
                if (v_ListModelBarCodeConfig.Count > 0)
                {
                    // Entries print in array order; the index i is handed to PrintPPLB, which uses
                    // it in the id names of its text rows.
                    for (int i = 0; i < v_ListModelBarCodeConfig.Count; i++)
                    {
                        ModelBarCodeConfig v_ModelBarCodeConfig = v_ListModelBarCodeConfig[i];

                        // Exact, case-sensitive comparison; any other value, including null, takes
                        // the TSCLib.dll path.
                        if (p_PrintType == "PPLB(立象)")
                        {
                            PrintPPLB(v_ModelBarCodeConfig, i);
                        }
                        else
                        {
                            // "★" marks that no printer was chosen. p_PrintType is the same for
                            // every entry, so this check fires at i = 0 before anything prints,
                            // and the return skips the final success line.
                            if (p_BarCodePrintName == "★")
                            {
                                ConsoleWriteLine(false, "请选择条码打印机！");

                                return;
                            }

                            // Each entry runs a full open, setup, draw, print and close cycle on
                            // the named printer.
                            PrintTSC(v_ModelBarCodeConfig, p_BarCodePrintName);
                        }
                    }

                    // A single True line with an empty message covers the whole batch; it is
                    // written only if every entry finished without an exception.
                    ConsoleWriteLine(true, "");
                }
                else
                {
                    ConsoleWriteLine(false, "打印数据不能为空！");
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is reported, so the failing entry's index and the
                // stack trace are not written.
                ConsoleWriteLine(false, ex.Message);
            }
        }

        /// <summary>
        /// TSC打印条码
        /// </summary>
        /// <param name="_Model"></param>
        /// <param name="p_BarCodePrintName"></param>
        private static void PrintTSC(ModelBarCodeConfig _Model, string p_BarCodePrintName)
        {
            // Each label opens the port anew; nothing in PrintTSC keeps the connection across
            // entries.
            openport(p_BarCodePrintName); // 使用 打印机驱动 名称

            // LabelWidth and LabelHeight go to setup as text and are also converted with
            // Convert.ToInt32 below, so they must be whole-number text such as "60"; "60.5" throws
            // FormatException there.
            setup(_Model.LabelWidth, _Model.LabelHeight, "3", "10", "0", "3", "0");

            // Runs after setup and before the direction command and all drawing, so each label's
            // rows are drawn onto a cleared buffer.
            clearbuffer();

            sendcommand("DIRECTION 0");

            // Each '⊙'-separated piece is one row, and empty pieces still count: "a⊙⊙b" yields
            // three rows, the middle one an empty text row that still moves the cursor.
            string[] v_StrArray = _Model.PrintContent.Split('⊙');

            // The cursor starts 10 dots in from the top-left corner for rotations "0" and "90".
            int v_X = 10;

            int v_Y = 10;

            // Label height in dots at 8 dots per label unit, used as the starting y for rotation
            // "90"; LabelHeight "40" gives 320.
            int v_LabelHeightBit = Convert.ToInt32(_Model.LabelHeight) * 8;

            // For "180" the cursor starts at the far corner and rows move toward smaller y; width
            // "60" and height "40" give (480, 320).
            if (_Model.RotationAngle == "180")
            {
                v_X = Convert.ToInt32(_Model.LabelWidth) * 8;

                v_Y = Convert.ToInt32(_Model.LabelHeight) * 8;
            }

            // Row margin, underline flag and barcode height are read once and apply to every row
            // of this label.
            int v_RowMargin = _Model.RowMargin;

            int v_FontBLine = _Model.FontBLine;

            int v_BarCodeHeight = _Model.BarCodeHeight;

            string v_PrintText = String.Empty;

            // Each row is drawn at the current cursor and then advances it by its own height plus
            // a gap, so rows stack in the order they appear in PrintContent.
            foreach (string v_Text in v_StrArray)
            {
                // A row containing "{BarCode}" anywhere prints the model's BarCode value; the
                // row's own text, placeholder included, is never printed.
                if (v_Text.Contains("{BarCode}"))
                {
                    // A RotationAngle other than "0", "90" or "180" matches no case, so the row
                    // draws nothing and the cursor stays put; the text switch below behaves the
                    // same.
                    switch (_Model.RotationAngle)
                    {
                        case "0":
                            // Every space in the row, not only the leading ones, shifts the
                            // barcode 10 dots right; "  {BarCode}" at x 10 is drawn at x 30.
                            barcode((v_X + v_Text.Count(c => c == ' ') * 10).ToString(), v_Y.ToString(), _Model.BarCodeType,
                                v_BarCodeHeight.ToString(), "1", _Model.RotationAngle, _Model.BarCodeWidth.ToString(), "1", _Model.BarCode);

                            // The next row starts 10 dots below the barcode; y 10 with height 80
                            // gives 100.
                            v_Y = v_Y + v_BarCodeHeight + 10;

                            break;
                        case "90":
                            // For "90" the barcode is sent with rotation "270", and y counts up
                            // from the bottom edge: height 320 with one space gives 320 - 10 - 10
                            // = 300.
                            barcode(v_X.ToString(), (v_LabelHeightBit - 10 - v_Text.Count(c => c == ' ') * 10).ToString(), _Model.BarCodeType,
                                v_BarCodeHeight.ToString(), "1", "270", _Model.BarCodeWidth.ToString(), "1", _Model.BarCode);

                            // In this rotation rows become columns, so the cursor moves along x by
                            // barcode height plus 10.
                            v_X = v_X + v_BarCodeHeight + 10;

                            break;
                        case "180":
                            // For "180" the spaces shift the barcode toward smaller x, mirroring
                            // the "0" case.
                            barcode((v_X - v_Text.Count(c => c == ' ') * 10).ToString(), v_Y.ToString(), _Model.BarCodeType,
                                v_BarCodeHeight.ToString(), "1", _Model.RotationAngle, _Model.BarCodeWidth.ToString(), "1", _Model.BarCode);

                            // Rows stack upward in this rotation; y 320 with height 80 gives 230.
                            v_Y = v_Y - v_BarCodeHeight - 10;

                            break;
                    }
                }
                else
                {
                    // Fresh per-row copies, so a tag in one row never changes the size or weight
                    // of the next.
                    int v_FontWeight = _Model.FontWeight;
                    int v_FontSize = _Model.FontSize;

                    v_PrintText = v_Text;

                    // HTML标签
                    Match v_Match = Regex.Match(v_PrintText, @"(?i)(<.{1,3}>)");

                    // The pattern matches '<', any one to three characters, then '>',
                    // case-insensitively. Matches are walked on the unedited row text, while
                    // v_PrintText is edited separately, so every tag in the original row is
                    // visited once.
                    while (v_Match.Success)
                    {
                        switch (v_Match.Value)
                        {
                            // Size steps add up: FontSize 24 with "<f2>" gives 34, and "<f1>…<f2>"
                            // in one row gives 39. Replace removes every copy of the tag, yet each
                            // copy is still matched and counted, so "<f1>a<f1>b" adds 10.
                            case "<f1>":
                                v_FontSize += 5;

                                v_PrintText = v_PrintText.Replace(v_Match.Value, "");

                                break;

                            case "<f2>":
                                v_FontSize += 10;

                                v_PrintText = v_PrintText.Replace(v_Match.Value, "");

                                break;

                            case "<f3>":
                                v_FontSize += 15;

                                v_PrintText = v_PrintText.Replace(v_Match.Value, "");

                                break;

                            case "<f4>":
                                v_FontSize += 20;

                                v_PrintText = v_PrintText.Replace(v_Match.Value, "");

                                break;

                            case "<f5>":
                                v_FontSize += 25;

                                v_PrintText = v_PrintText.Replace(v_Match.Value, "");

                                break;

                            case "<f6>":
                                v_FontSize += 30;

                                v_PrintText = v_PrintText.Replace(v_Match.Value, "");

                                break;

                            // Closing tags are only removed; one size applies to the whole row, so
                            // they do not end the size change.
                            case "</f1>":
                                v_PrintText = v_PrintText.Replace(v_Match.Value, "");

                                break;

                            case "</f2>":
                                v_PrintText = v_PrintText.Replace(v_Match.Value, "");

                                break;

                            case "</f3>":
                                v_PrintText = v_PrintText.Replace(v_Match.Value, "");

                                break;

                            case "</f4>":
                                v_PrintText = v_PrintText.Replace(v_Match.Value, "");

                                break;

                            case "</f5>":
                                v_PrintText = v_PrintText.Replace(v_Match.Value, "");

                                break;

                            case "</f6>":
                                v_PrintText = v_PrintText.Replace(v_Match.Value, "");

                                break;

                            // Sets weight 2 for the whole row, wherever the tag stands in it.
                            case "<b>":
                                v_FontWeight = 2;

                                v_PrintText = v_PrintText.Replace(v_Match.Value, "");

                                break;

                            case "</b>":
                                v_PrintText = v_PrintText.Replace(v_Match.Value, "");

                                break;

                            // Any other one-to-three-character tag, such as "<i>" or the
                            // upper-case "<F1>", resets the size to the model's FontSize. It
                            // undoes earlier <fN> steps in the row, leaves the weight as it is and
                            // stays in the printed text.
                            default:
                                v_FontSize = _Model.FontSize;

                                break;
                        }

                        v_Match = v_Match.NextMatch();
                    }

                    switch (_Model.RotationAngle)
                    {
                        case "0":
                            // The rotation value is passed as its integer, together with the
                            // tag-adjusted size and weight and the model's underline flag.
                            windowsfont(v_X, v_Y, v_FontSize, Convert.ToInt32(_Model.RotationAngle), v_FontWeight, v_FontBLine, "宋体", v_PrintText);

                            // The next row goes below: y 10, size 24 and margin 4 give 38.
                            v_Y = v_Y + v_FontSize + v_RowMargin;

                            break;
                        case "90":
                            // For "90" every text row starts at y equal to the full label height
                            // in dots, and only x moves from row to row.
                            windowsfont(v_X, v_LabelHeightBit, v_FontSize, Convert.ToInt32(_Model.RotationAngle), v_FontWeight, v_FontBLine, "宋体", v_PrintText);

                            // The cursor moves right by font size plus margin, sharing v_X with
                            // the barcode columns above.
                            v_X = v_X + v_FontSize + v_RowMargin;

                            break;
                        case "180":
                            windowsfont(v_X, v_Y, v_FontSize, Convert.ToInt32(_Model.RotationAngle), v_FontWeight, v_FontBLine, "宋体", v_PrintText);

                            // Rows stack upward: y 320, size 24 and margin 4 give 292.
                            v_Y = v_Y - v_FontSize - v_RowMargin;

                            break;
                    }
                }
            }

            // Nothing is printed until this call; the set and copy counts are converted to text
            // for the native call.
            printlabel(_Model.BarCodeSet.ToString(), _Model.PrintCount.ToString());

            // Closes the port opened at the top, so the next entry reopens it.
            closeport();
        }

        /// <summary>
        /// PPLB打印条码
        /// </summary>
        /// <param name="p_ModelBarCodeConfig"></param>
        /// <param name="p_Index"></param>
        private static void PrintPPLB(ModelBarCodeConfig p_ModelBarCodeConfig, int p_Index)
        {
            // ret starts at -1 so that, when no USB device is reported, the check below throws
            // rather than printing.
            int ret = -1, nPort, nCount = 0;
            byte[] arrBuf;
            Encoding v_Encoding = Encoding.ASCII;

            // As the first Winpplb.dll call in this method, it makes the runtime load the library;
            // a missing DLL raises DllNotFoundException here, before any port is touched.
            IntPtr versionPtr = B_Get_DLL_Version(0);  // check dll

            //read printer
            nCount = B_GetUSBBufferLen() + 1;

            // True only when B_GetUSBBufferLen returned a positive value. With 0, no port is
            // created, ret stays -1, and the method throws "条码打印机连接失败！".
            if (nCount > 1)
            {
                byte[] arrByteDeviceName;
                byte[] arrByteDevicePath;
                // Both arrays are allocated with 128 bytes, and the two lengths are then
                // overwritten by the out parameters of B_GetUSBDeviceInfo.
                int nlen1 = 128;   // caution the array value
                int nlen2 = 128;   // caution the array value
                arrByteDeviceName = new byte[nlen1];
                arrByteDevicePath = new byte[nlen2];

                // One byte longer than the reported enumeration length.
                arrBuf = new byte[nCount];
                B_EnumUSB(arrBuf);
                // Always asks for device 1, whatever B_EnumUSB returned, so that is the only
                // device this method opens.
                B_GetUSBDeviceInfo(1, arrByteDeviceName, out nlen1, arrByteDevicePath, out nlen2);
                // Create port


                nPort = 1;
                B_Set_CommTimeout(0, -1);
                // Opens the device by the path bytes decoded as ASCII, limited to the nlen2 bytes
                // the info call reported.
                if (nPort == 1) // USB
                    ret = B_CreatePrn(12, v_Encoding.GetString(arrByteDevicePath, 0, nlen2));
                else
                    ret = B_CreateUSBPort(1);
            }

            // Only 0 counts as success; any other result, or no device at all, ends this entry.
            // PrinBarCode's catch then reports the message and stops the batch.
            if (ret != 0)
                throw new Exception("条码打印机连接失败！");

            // Set to no dialog 
            B_Set_DebugDialog(0);

            // Set to enable auto feed on return to start print
            B_Select_Option(2);

            // Set to maximum density
            B_Set_Darkness(10);

            // Remove all PCX
            B_Del_Pcx("*");

            // Width in dots at 8 dots per label unit; LabelWidth "60" gives 480.
            B_Set_Labwidth(Convert.ToInt32(p_ModelBarCodeConfig.LabelWidth) * 8);

            // Same '⊙' row split as PrintTSC; empty pieces still become rows.
            string[] v_StrArray = p_ModelBarCodeConfig.PrintContent.Split('⊙');

            // Rows start 1 dot from the top-left corner for rotations "0" and "90".
            int v_X = 1;

            int v_Y = 1;

            // For "90" the rows become columns that start 5 dots in from the right edge and move
            // left; width "60" gives 475.
            int v_XBarCode = Convert.ToInt32(p_ModelBarCodeConfig.LabelWidth) * 8 - 5;

            // For "180" the cursor starts at the far corner, as in PrintTSC.
            if (p_ModelBarCodeConfig.RotationAngle == "180")
            {
                v_X = Convert.ToInt32(p_ModelBarCodeConfig.LabelWidth) * 8;

                v_Y = Convert.ToInt32(p_ModelBarCodeConfig.LabelHeight) * 8;
            }

            // Only "EAN13" is mapped, to "E30"; every other BarCodeType, including null, is sent
            // as "1".
            string v_CodeType = p_ModelBarCodeConfig.BarCodeType == "EAN13" ? "E30" : "1";

            int v_FontBLine = p_ModelBarCodeConfig.FontBLine;

            int v_RowMargin = p_ModelBarCodeConfig.RowMargin;

            // Defaults only; each text row sets weight and italic again from FontWeight below.
            int v_FontWeight = 400;

            int v_FontItalic = 0;

            string v_PrintText = String.Empty;

            foreach (string v_Text in v_StrArray)
            {
                // As in PrintTSC, the row's text is never printed; the model's BarCode value is.
                if (v_Text.Contains("{BarCode}"))
                {
                    switch (p_ModelBarCodeConfig.RotationAngle)
                    {
                        case "0":
                            // Spaces in the row shift x by 10 dots each. BarCodeWidth is sent as
                            // the narrow value, with a fixed width of 3 and 'B' as the
                            // human-readable option.
                            B_Prn_Barcode(v_X + v_Text.Count(c => c == ' ') * 10, v_Y, 0, v_CodeType, p_ModelBarCodeConfig.BarCodeWidth, 3, p_ModelBarCodeConfig.BarCodeHeight, 'B', p_ModelBarCodeConfig.BarCode);

                            // The gap below a barcode is 5 dots here, against 10 in PrintTSC; y 1
                            // with height 80 gives 86.
                            v_Y = v_Y + p_ModelBarCodeConfig.BarCodeHeight + 5;

                            break;
                        case "90":
                            // For "90" the barcode is placed at the column x, and each space
                            // shifts it 10 dots along y.
                            B_Prn_Barcode(v_XBarCode, v_Y + v_Text.Count(c => c == ' ') * 10, 1, v_CodeType, p_ModelBarCodeConfig.BarCodeWidth, 3, p_ModelBarCodeConfig.BarCodeHeight, 'B', p_ModelBarCodeConfig.BarCode);

                            // The next column moves left by barcode height plus 5; 475 with height
                            // 80 gives 390.
                            v_XBarCode = v_XBarCode - p_ModelBarCodeConfig.BarCodeHeight - 5;

                            break;
                        case "180":
                            // For "180" the spaces shift toward smaller x and the cursor moves up
                            // by height plus 10, not plus 5.
                            B_Prn_Barcode(v_X - v_Text.Count(c => c == ' ') * 10, v_Y, 2, v_CodeType, p_ModelBarCodeConfig.BarCodeWidth, 3, p_ModelBarCodeConfig.BarCodeHeight, 'B', p_ModelBarCodeConfig.BarCode);

                            v_Y = v_Y - p_ModelBarCodeConfig.BarCodeHeight - 10;

                            break;
                    }
                }
                else
                {
                    // Height and width both start at FontSize, and every size tag grows both by
                    // the same amount.
                    int v_FontHeight = p_ModelBarCodeConfig.FontSize;
                    int v_FontWidth = p_ModelBarCodeConfig.FontSize;

                    // FontWeight 0 to 3 gives normal, italic, bold and bold italic (weights 400
                    // and 700, italic 0 or 1); any other value prints normal.
                    switch (p_ModelBarCodeConfig.FontWeight)
                    {
                        case 0:
                            v_FontWeight = 400;
                            v_FontItalic = 0;

                            break;
                        case 1:
                            v_FontWeight = 400;
                            v_FontItalic = 1;

                            break;
                        case 2:
                            v_FontWeight = 700;
                            v_FontItalic = 0;

                            break;
                        case 3:
                            v_FontWeight = 700;
                            v_FontItalic = 1;

                            break;
                        default:
                            v_FontWeight = 400;
                            v_FontItalic = 0;

                            break;
                    }

                    // Tags are applied and stripped as in PrintTSC, but here they adjust height
                    // and width together.
                    v_PrintText = v_Text;

                    // HTML标签
                    Match v_Match = Regex.Match(v_PrintText, @"(?i)(<.{1,3}>)");

                    while (v_Match.Success)
                    {
                        switch (v_Match.Value)
                        {
                            // FontSize 24 with "<f1>" gives a 29 by 29 font; a repeated tag is
                            // counted once per match.
                            case "<f1>":
                                v_FontHeight += 5;
                                v_FontWidth += 5;

                                v_PrintText = v_PrintText.Replace(v_Match.Value, "");

                                break;

                            case "<f2>":
                                v_FontHeight += 10;
                                v_FontWidth += 10;

                                v_PrintText = v_PrintText.Replace(v_Match.Value, "");

                                break;

                            case "<f3>":
                                v_FontHeight += 15;
                                v_FontWidth += 15;

                                v_PrintText = v_PrintText.Replace(v_Match.Value, "");

                                break;

                            case "<f4>":
                                v_FontHeight += 20;
                                v_FontWidth += 20;

                                v_PrintText = v_PrintText.Replace(v_Match.Value, "");

                                break;

                            case "<f5>":
                                v_FontHeight += 25;
                                v_FontWidth += 25;

                                v_PrintText = v_PrintText.Replace(v_Match.Value, "");

                                break;

                            case "<f6>":
                                v_FontHeight += 30;
                                v_FontWidth += 30;

                                v_PrintText = v_PrintText.Replace(v_Match.Value, "");

                                break;

                            case "</f1>":
                                v_PrintText = v_PrintText.Replace(v_Match.Value, "");

                                break;

                            case "</f2>":
                                v_PrintText = v_PrintText.Replace(v_Match.Value, "");

                                break;

                            case "</f3>":
                                v_PrintText = v_PrintText.Replace(v_Match.Value, "");

                                break;

                            case "</f4>":
                                v_PrintText = v_PrintText.Replace(v_Match.Value, "");

                                break;

                            case "</f5>":
                                v_PrintText = v_PrintText.Replace(v_Match.Value, "");

                                break;

                            case "</f6>":
                                v_PrintText = v_PrintText.Replace(v_Match.Value, "");

                                break;

                            // Forces bold and clears italic, so a row whose FontWeight is 1 prints
                            // bold and upright.
                            case "<b>":
                                v_FontWeight = 700;
                                v_FontItalic = 0;

                                v_PrintText = v_PrintText.Replace(v_Match.Value, "");

                                break;

                            case "</b>":
                                v_PrintText = v_PrintText.Replace(v_Match.Value, "");

                                break;

                            // An unrecognised tag resets both height and width to FontSize and
                            // stays in the printed text.
                            default:
                                v_FontHeight = p_ModelBarCodeConfig.FontSize;
                                v_FontWidth = p_ModelBarCodeConfig.FontSize;

                                break;
                        }

                        v_Match = v_Match.NextMatch();
                    }

                    switch (p_ModelBarCodeConfig.RotationAngle)
                    {
                        case "0":
                            // The id_name joins the entry index, "_AB" and y; the first row of
                            // entry 0 gets "0_AB1".
                            B_Prn_Text_TrueType_W(v_X, v_Y, v_FontHeight, v_FontWidth, "黑体", 1, v_FontWeight, v_FontItalic, v_FontBLine, 0,
                                                  p_Index + "_AB" + v_Y, v_PrintText);

                            // The next row goes below: y 1, height 24 and margin 4 give 29.
                            v_Y = v_Y + v_FontHeight + v_RowMargin;

                            break;
                        case "90":
                            // The id_name uses the column x, since y does not change between rows
                            // in this rotation.
                            B_Prn_Text_TrueType_W(v_XBarCode, v_Y, v_FontHeight, v_FontWidth, "黑体", 2, v_FontWeight, v_FontItalic, v_FontBLine, 0,
                                                  p_Index + "_AB" + v_XBarCode, v_PrintText);

                            // Text columns move left by height plus margin and share v_XBarCode
                            // with the barcode columns.
                            v_XBarCode = v_XBarCode - v_FontHeight - v_RowMargin;

                            break;
                        case "180":
                            B_Prn_Text_TrueType_W(v_X, v_Y, v_FontHeight, v_FontWidth, "黑体", 3, v_FontWeight, v_FontItalic, v_FontBLine, 0,
                                                  p_Index + "_AB" + v_Y, v_PrintText);

                            // Rows stack upward from the far corner.
                            v_Y = v_Y - v_FontHeight - v_RowMargin;

                            break;
                    }
                }
            }

            // PrintCount is passed as the label set, once every row has been placed.
            B_Print_Out(p_ModelBarCodeConfig.PrintCount);
            // Closes the connection after each entry; the next entry enumerates USB devices and
            // opens the port again.
            B_ClosePrn();
        }

        /// <summary>
        /// Console进度条和返回信息
        /// </summary>
        /// <param name="p_Result"></param>
        /// <param name="p_Msg"></param>
        public static void ConsoleWriteLine(bool p_Result, string p_Msg)
        {
            // Each call writes two lines: the flag as "True" or "False", then the message, which
            // is empty on success. A reader of standard output can pair them in that order.
            Console.WriteLine(p_Result);
            Console.WriteLine(p_Msg);
        }
    }
}
