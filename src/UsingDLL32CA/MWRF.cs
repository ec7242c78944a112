/*
 * Wraps two native reader libraries through P/Invoke and builds console-driven read and write
 * routines on top of them. Each public routine opens a device handle, loads or checks a key, reads
 * or writes one fixed card area, closes the handle, and prints its outcome through
 * ConsoleWriteLine. ReadIC and WriteIC use the rf_* functions and follow the order init, load key,
 * rf_card, authenticate, read or write, exit. ReadIC_MW and WriteIC_MW share OpenReadIC_MW for
 * init and password check before using srd_4442 or swr_4442. No state lives between calls; each
 * routine keeps its own icdev handle.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

namespace UsingDLL32CA
{
    #region Doord命名空间
    /// <summary>
    /// All members are static: extern entry points into the native libraries plus routines that
    /// call them, so the class holds no instance state.
    /// </summary>
    public class MWRF
    {
        #region 调用driver
        /// <summary>
        /// ReadIC and WriteIC open the reader with port 0 at 9600 baud and treat a negative return
        /// as "no reader"; any other value is used as the handle for every later rf_* call.
        /// </summary>
        [DllImport("mwrf32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int rf_init(short port, int baud);//初始化端口,paaram port 要初始化的端口,paaram baud 波特率;返回值 返回初始化设备的标识符

        [DllImport("mwrf32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern Int16 rf_exit(Int32 icdev);//关闭设备,param icdev 设备标识符;返回值 成功时返回0

        [DllImport("mwrf32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern Int16 rf_beep(Int32 icdev, Int32 msec);//延时大约等于0.1秒,param icdev 设备标识符，param msec 延时参数

        [DllImport("mwrf32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern Int16 rf_get_status(Int32 icdev, [MarshalAs(UnmanagedType.LPArray)] Byte[] state);//返回设备的状态值。返回值 0:成功 不为0时返回错误值

        [DllImport("mwrf32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short rf_load_key(Int32 icdev, Int32 mode, Int32 secnr, [MarshalAs(UnmanagedType.LPArray)] Byte[] keybuff);//把密码装载到密码区

        /// <summary>
        /// Both routines load the key with mode 1 into sector slot 1 before authenticating with the
        /// same mode and sector, and ReadIC later loads slot 0 the same way.
        /// </summary>
        [DllImport("mwrf32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short rf_load_key_hex(Int32 icdev, Int32 mode, Int32 secnr, [MarshalAs(UnmanagedType.LPArray)] Byte[] keybuff);//把密码装载到密码区

        [DllImport("mwrf32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short a_hex([MarshalAs(UnmanagedType.LPArray)] Byte[] asc, [MarshalAs(UnmanagedType.LPArray)] Byte[] hex, Int32 len);
        [DllImport("mwrf32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short hex_a([MarshalAs(UnmanagedType.LPArray)] Byte[] hex, [MarshalAs(UnmanagedType.LPArray)] Byte[] asc, Int32 len);

        [DllImport("mwrf32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short rf_reset(Int32 icdev, Int32 msec);//功能:在多功能读卡器和射频卡之间建立起通信链路

        [DllImport("mwrf32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short rf_request(Int32 icdev, Int32 mode, out ushort tagtype);//建立读写频卡链路

        [DllImport("mwrf32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short rf_anticoll(Int32 icdev, Int32 bcnt, out uint snr);//此函数用于从工作区内的多张卡中读出序列号最小的一张卡的序列号

        [DllImport("mwrf32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short rf_select(Int32 icdev, uint snr, out Byte size);//此函数用于锁定被选中的射频卡

        [DllImport("mwrf32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short rf_card(Int32 icdev, Int32 mode, [MarshalAs(UnmanagedType.LPArray)] Byte[] snr);//该函数实现寻卡，读卡的序列号，锁定卡片

        /// <summary>
        /// Callers pair this with an rf_load_key_hex that uses the same mode and sector number, so
        /// the key loaded there is the one checked against the card.
        /// </summary>
        [DllImport("mwrf32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short rf_authentication(Int32 icdev, Int32 mode, Int32 secnr);//从密码区传送密码到卡片,密码验证

        [DllImport("mwrf32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short rf_authentication_2(Int32 icdev, Int32 mode, Int32 keynr, Int32 blocknr);//从密码区传送密码到卡片,密码验证

        /// <summary>
        /// ReadIC reads block 4 for the stored text and block 0 for the hex string printed as the
        /// fourth output line.
        /// </summary>
        [DllImport("mwrf32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short rf_read(Int32 icdev, Int32 blocknr, [MarshalAs(UnmanagedType.LPArray)] Byte[] databuff);//从射频卡中读取数据

        [DllImport("mwrf32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short rf_read_hex(Int32 icdev, Int32 blocknr, [MarshalAs(UnmanagedType.LPArray)] Byte[] databuff);

        [DllImport("mwrf32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short rf_write_hex(Int32 icdev, Int32 blocknr, [MarshalAs(UnmanagedType.LPArray)] Byte[] databuff);//向射频卡中写入数据

        /// <summary>
        /// WriteIC uses this raw variant and always passes a 16-byte buffer for block 4.
        /// </summary>
        [DllImport("mwrf32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short rf_write(Int32 icdev, Int32 blocknr, [MarshalAs(UnmanagedType.LPArray)] Byte[] databuff);//向射频卡中写入数据

        [DllImport("mwrf32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short rf_halt(Int32 icdev);//将被选中的射频卡置成休眠状态,之后只有复位射频读写器,或者让卡离开天线的有效操作范围才能将卡唤醒。此函数1.1以上版本可以使用

        /*修改密钥  模块通过icdev连接的卡发送需要执行的命令*/
        [DllImport("mwrf32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short rf_changeb3(Int32 icdev, Int32 sector, [MarshalAs(UnmanagedType.LPArray)] Byte[] keya, Int32 B0, Int32 B1, Int32 B2, Int32 B3, Int32 Bk, [MarshalAs(UnmanagedType.LPArray)] Byte[] keyb);
        #endregion

        #region 新增方法
        /// Return Type: int
        ///poud: short
        ///baud: int
        [DllImport("Mwic_32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int ic_init(Int16 poud, int baud);

        /// Return Type: int
        [DllImport("Mwic_32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int ic_usbinit();

        /// Return Type: int
        ///icdev: int
        [DllImport("Mwic_32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short ic_exit(int icdev);

        
        /// Return Type: int
        ///icdev: int
        ///len: int
        ///ver: unsigned char*
        [DllImport("Mwic_32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short srd_ver(int icdev, int len, byte[] ver);
        
        /// Return Type: int
        ///icdev: int
        ///number: unsigned short*
        [DllImport("Mwic_32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short get_status(int icdev, ref short number);
        
        /// Return Type: int
        ///icdev: int
        ///time: unsigned short
        [DllImport("Mwic_32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short dv_beep(int icdev, short time);

        
        /// Return Type: int
        ///icdev: int
        [DllImport("Mwic_32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short chk_4442(int icdev);

        
        /// Return Type: short
        ///icdev: int
        ///counter: unsigned short*
        [DllImport("Mwic_32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short rsct_4442(int icdev, ref short counter);

        /// Return Type: short
        ///icdev: int
        ///offset: unsigned short
        ///len: unsigned short
        ///w_string: unsigned char*
        [DllImport("Mwic_32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short swr_4442(int icdev, short offset, short len, byte[] w_string);
        
        /// Return Type: short
        ///icdev: int
        ///offset: unsigned short
        ///len: unsigned short
        ///r_string: unsigned char*
        [DllImport("Mwic_32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short srd_4442(int icdev, short offset, short len, byte[] r_string);
        
        /// Return Type: short
        ///icdev: int
        ///len: unsigned short
        ///p_string: unsigned char*
        [DllImport("Mwic_32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short csc_4442(int icdev, short len, byte[] p_string);
        
        /// Return Type: short
        ///icdev: int
        ///len: unsigned short
        ///p_string: unsigned char*
        [DllImport("Mwic_32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short wsc_4442(int icdev, short len, byte[] p_string);
        
        /// Return Type: short
        ///icdev: int
        ///len: unsigned short
        ///p_string: unsigned char*
        [DllImport("Mwic_32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short rsc_4442(int icdev, short len, byte[] p_string);
        

        /// Return Type: short
        ///asc: unsigned char*
        ///hex: unsigned char*
        ///length: int
        [DllImport("Mwic_32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short asc_hex(byte[] asc, byte[] hex, int length);
        
        /// Return Type: short
        ///hex: unsigned char*
        ///asc: unsigned char*
        ///length: int
        [DllImport("Mwic_32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short hex_asc(byte[] hex, byte[] asc, int length);
        #endregion


        /// <summary>
        /// len is passed by reference so the native side can report how many bytes it placed in
        /// receive_data.
        /// </summary>
        [DllImport("Mwic_32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short sam_slt_reset(int icdev, byte cardSet, ref short len, byte[] receive_data);

        [DllImport("Mwic_32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short sam_slt_protocol(int icdev, byte CardType, Int16 sLen, byte[] send_cmd, ref short rLen, byte[] receive_data);

        /// <summary>
        /// Every return path of the four public routines ends here, so a caller always sees four
        /// lines: the success flag, the card text, the message, and the extra content (an empty
        /// line when unused).
        /// </summary>
        public static void ConsoleWriteLine(bool p_Result, string p_ICCard, string p_Msg, string p_Content0)
        {
            System.Console.WriteLine(p_Result);
            System.Console.WriteLine(p_ICCard);
            System.Console.WriteLine(p_Msg);
            System.Console.WriteLine(p_Content0);
        }
        // 天诚卡读卡和写卡方法，密码必须是ffffff
        public static void ReadIC(string p_PWD)
        {
            // These defaults are what gets printed on any failure: False, then empty card text and
            // content, with only the message filled in.
            bool _Result = false;
            string _ICCard = string.Empty;
            string _Msg = string.Empty;
            string _Content0 = string.Empty;

            int icdev = 0;
            // On a negative handle nothing was opened, so the routine reports and returns without
            // calling rf_exit.
            icdev = rf_init(0, 9600); if (icdev < 0) { _Msg = "没有找到读卡器！"; ConsoleWriteLine(_Result, _ICCard, _Msg, _Content0); return; }

            // The password's UTF-8 characters are passed as they are, not decoded, so a
            // 12-character password gives a 12-byte buffer.
            rf_load_key_hex(icdev, 1, 1, System.Text.Encoding.UTF8.GetBytes(p_PWD));
            Byte[] _snr = new Byte[5];
            // The rf_card result is not checked; only the authentication result decides whether
            // the routine goes on.
            rf_card(icdev, 1, _snr);
            int i = rf_authentication(icdev, 1, 1);
            // Only codes 1 and 4 get a message; any other nonzero code still aborts below but
            // prints an empty message.
            switch (i)
            {
                case 1: _Msg = "没有发现卡！"; break;
                case 4: _Msg = "密码验证失败！"; break;
            }
            if (i != 0)
            {
                // The handle is closed before reporting, so every early exit after a successful
                // init releases the device.
                rf_exit(icdev);
                ConsoleWriteLine(_Result, _ICCard, _Msg, _Content0);
                return;
            }
            Byte[] _bt = new Byte[32];
            Byte[] _bt0 = new Byte[16];
            // Only this read decides success; the sector-0 steps inside the branch have their
            // results ignored, and the value assigned to i there is not checked again.
            i = rf_read(icdev, 4, _bt);
            if (i == 0)
            {
                // A fixed key string is loaded into slot 0 and authenticated so block 0 can be
                // read for the fourth output line.
                rf_load_key_hex(icdev, 1, 0, System.Text.Encoding.UTF8.GetBytes("ffffffffffff"));
                rf_authentication(icdev, 1, 0);
                i = rf_read(icdev, 0, _bt0);

                _Result = true;

                // The beep runs only after the block 4 read succeeds, as audible confirmation.
                rf_beep(icdev, 5);
            }
            else
            {
                _Msg = "读卡失败！";
            }
            rf_exit(icdev);
            // The whole 32-byte buffer is decoded, so unused zero bytes become NUL characters; the
            // next step strips them, e.g. "AB" followed by 30 zero bytes prints as "AB".
            _ICCard = System.Text.Encoding.UTF8.GetString(_bt);
            _ICCard = System.Text.RegularExpressions.Regex.Replace(_ICCard, "\0", "");// 有乱码先去掉

            // BitConverter gives text such as "01-AB-…"; removing the dashes leaves 32 hex
            // characters for the 16 bytes of block 0.
            _Content0 = BitConverter.ToString(_bt0, 0).Replace("-", string.Empty).ToUpper();

            ConsoleWriteLine(_Result, _ICCard, _Msg, _Content0);
        }
        /// <summary>
        /// Uses the same open, key load, card and authentication steps as ReadIC, then writes
        /// p_Content into block 4; it never fills card text, so that output line is always empty.
        /// </summary>
        public static void WriteIC(string p_PWD, string p_Content)
        {
            bool _Result = false;
            string _ICCard = string.Empty;
            string _Msg = string.Empty;

            int icdev = 0;
            icdev = rf_init(0, 9600); if (icdev < 0) { _Msg = "没有找到读卡器！"; ConsoleWriteLine(_Result, _ICCard, _Msg, ""); return; }

            rf_load_key_hex(icdev, 1, 1, System.Text.Encoding.UTF8.GetBytes(p_PWD));
            Byte[] _snr = new Byte[5];
            rf_card(icdev, 1, _snr);
            int i = rf_authentication(icdev, 1, 1);
            switch (i)
            {
                case 1: _Msg = "没有发现卡！"; break;
                case 4: _Msg = "密码验证失败！"; break;
            }
            if (i != 0)
            {
                rf_exit(icdev); ConsoleWriteLine(_Result, _ICCard, _Msg, "");
                return;
            }
            // Content is cut or padded to exactly one 16-byte block: "hello" gives 5 bytes plus 11
            // zeros, and a longer text keeps only its first 16 UTF-8 bytes, which can split a
            // multibyte character.
            Byte[] _content = System.Text.Encoding.UTF8.GetBytes(p_Content);
            Byte[] _block = new Byte[16];
            Array.Copy(_content, _block, Math.Min(_content.Length, _block.Length));
            i = rf_write(icdev, 4, _block);
            if (i == 0)
            {
                _Result = true;

                rf_beep(icdev, 5);
            }
            else
            {
                _Msg = "写卡失败！";
            }
            rf_exit(icdev); ConsoleWriteLine(_Result, _ICCard, _Msg, "");
        }


        /// <summary>
        /// 实达卡读卡
        /// </summary>
        /// <param name="p_PWD">卡密码</param>
        /// <param name="p_Port">端口,如果为USB，一上来就认为是USB</param>
        private static bool OpenReadIC_MW(string p_PWD, string p_Port, ref int icdev, ref string p_Msg)
        {
            // _Step records the last stage reached and is appended to any exception message;
            // stages run in the order 1 or 2, then 4, 5 and 3.
            int _Step = 0;
            try
            {
            icdev = 0;

            // Any port text other than exactly "USB" selects serial init on port 0 at 9600 baud;
            // the value is not otherwise used.
            if (p_Port != "USB")
            {
                _Step = 1;
                icdev = ic_init(0, 9600);  //port COM1  baud9600
                // Here a zero handle also counts as failure, unlike rf_init, where only negative
                // values are rejected.
                if (icdev <= 0)
                {
                    p_Msg = "没有找到读卡器！"; return false;
                }
            }
            else
            {
                _Step = 2;

                // Only an exception from ic_usbinit counts as failure here; the handle it returns
                // is tested later by the icdev > 0 branch.
                try
                {
                    icdev = ic_usbinit();
                }
                catch
                {
                    p_Msg = "没有找到读卡器！"; return false;
                }
            }

            short result;
            byte[] pascpass = new byte[4];
            // A null or empty password falls back to "ffffff".
            if (string.IsNullOrEmpty(p_PWD))
                p_PWD = "ffffff";
            _Step = 4;
            // The password text is turned into bytes with Encoding.Default and passed through
            // asc_hex into a 4-byte buffer, of which csc_4442 is sent the first 3 bytes.
            var ascpass = System.Text.Encoding.Default.GetBytes(p_PWD);
            int iLenght = ascpass.Length;
            asc_hex(ascpass, pascpass, iLenght);
            _Step = 5;

            // The native result code is appended to the message, so a caller can tell failure
            // codes apart, e.g. the message text followed by the number.
            result = csc_4442(icdev, 3, pascpass);//密码认证 不正确，不能读写，和VB一样，这个命令是必须的
            if (result != 0)
            {
                p_Msg = "验证密码错误！"+result;
                return false;
            }
            // The version read's result controls only the beep; when it fails, the open still
            // returns true and reading or writing continues.
            if (icdev > 0)
            {
                _Step = 3;
                byte[] pcardid = new byte[20];
                result = srd_ver(icdev, 18, pcardid);//读取4442卡ID号如果出错则是找不到卡，可以用于判断 
                if (result == 0)
                {
                    dv_beep(icdev, 30);
                }
            }
            else
            {
                p_Msg = "没有找到读卡器！";
                    return true;
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any managed exception during opening becomes "message~~~step", e.g. an error
                // after stage 4 prints with "~~~4" at the end.
                p_Msg = ex.Message+"~~~"+_Step;
                return false;
            }
        }
        // 实达卡的读卡和写卡方法，密码必须是ffffff
        public static void ReadIC_MW(string p_PWD, string p_Port)
        {
            bool _Result = false;
            string _ICCard = string.Empty;
            string _Msg = string.Empty;

            int icdev = 0;
            if (!OpenReadIC_MW(p_PWD, p_Port, ref icdev, ref _Msg))
            {
                ConsoleWriteLine(_Result, _ICCard, _Msg, "");
                // ic_exit is called even when opening failed, using whatever value OpenReadIC_MW
                // left in icdev.
                ic_exit(icdev);
                return;
            }
            short result;

            byte[] pbuf = new byte[256];
            // Reads 223 bytes from offset 32 into a 256-byte buffer, the same range WriteIC_MW
            // writes.
            result = srd_4442(icdev, 32, 223, pbuf);
            if (result != 0)
            {
                _Msg = "读数据错误！";
            }
            else
            {
                _Result = true;
                // The text is decoded as UTF-8 and cut at the first NUL, which drops the zero
                // padding WriteIC_MW adds after shorter content.
                var _Text = System.Text.Encoding.UTF8.GetString(pbuf); _ICCard = _Text.Substring(0, _Text.IndexOf("\0"));
            }
            ic_exit(icdev);

            ConsoleWriteLine(_Result, _ICCard, _Msg, "");
        }
        public static void WriteIC_MW(string p_PWD, string p_Content, string p_Port)
        {
            bool _Result = false;
            string _ICCard = string.Empty;
            string _Msg = string.Empty;

            int icdev = 0;
            if (!OpenReadIC_MW(p_PWD, p_Port, ref icdev, ref _Msg))
            {
                ConsoleWriteLine(_Result, _ICCard, _Msg, "");
                return;
            }
            short result;
            // Content is encoded with Encoding.Default, then cut to 223 bytes or padded with
            // zeros, so a short text ends in NUL bytes that ReadIC_MW stops at.
            byte[] content = System.Text.Encoding.Default.GetBytes(p_Content);
            byte[] pbuf = new byte[223];
            Array.Copy(content, pbuf, Math.Min(content.Length, pbuf.Length));
            // Offset 32 and length 223 match the read range in ReadIC_MW, so the whole padded
            // buffer is always written.
            result = swr_4442(icdev, 32, 223, pbuf);
            if (result != 0)
            {
                _Msg = "写数据错误！";
            }
            else
            {
                _Result = true;
                // Only this routine sets a message on success, so its third output line reads "ok"
                // rather than empty.
                _Msg = "ok";
            }
            ic_exit(icdev);
            ConsoleWriteLine(_Result, _ICCard, _Msg, "");
            return;
        }

    }
    #endregion
}
