using System;


using System.Runtime.InteropServices;
using System.Text;

namespace UsingDLL32CA
{
    #region Doord命名空间
    /// <summary>
    /// Wrappers for SWind.dll. Entries without an explicit calling convention use the P/Invoke
    /// default, Winapi, which is StdCall on Windows.
    /// </summary>
    public class SWind
    {
        #region 签名部分
        /// Return Type: int
        [DllImport("SWind.dll", CharSet = CharSet.Auto)]
        public static extern int SW_Init();

        /// Return Type: int
        [DllImport("SWind.dll", CharSet = CharSet.Auto)]
        public static extern int SW_Free();

        /// Return Type: int
        ///DeviceType: Type of the device
        [DllImport("SWind.dll", CharSet = CharSet.Auto)]
        public static extern int SW_SetType(int DeviceType);

        /// Return Type: int
        [DllImport("SWind.dll", CharSet = CharSet.Auto)]
        public static extern int SW_GetCount();

        /// Return Type: int
        ///nIndex: index of the device
        [DllImport("SWind.dll", CharSet = CharSet.Auto)]
        public static extern int SW_GetSN(int nIndex);
         
        /// Return Type: int
        ///nIndex: index of the device
        [DllImport("SWind.dll", CharSet = CharSet.Auto)]
        public static extern int SW_CheckDisconnect(int nIndex);

        /// Return Type: int
        ///nIndex: index of the device
        [DllImport("SWind.dll", CharSet = CharSet.Auto)]
        public static extern int SW_CheckOffHook(int nIndex);
        
        /// Return Type: __int64
        ///nIndex: int
        [DllImport("SWind.dll")]
        public static extern long SW_CheckFileRecordEnd(int nIndex);


        /// Return Type: int
        ///nIndex: index of the device
        ///FileName: file name
        ///FileLength: file length
        [DllImport("SWind.dll")]
        public static extern int SW_StartFileRecord(int nIndex, string FileName, byte FileLength);

        /// Return Type: int
        ///nIndex: u32int
        [DllImport("SWind.dll", CharSet = CharSet.Auto)]
        public static extern int SW_StopFileRecord(int nIndex);


        /// Return Type: int
        ///nIndex: int
        [DllImport("SWind.dll")]
        public static extern int SW_CheckSilence(int nIndex);

        /// Return Type: char* 可返回IntPtr
        ///nIndex: int
        [DllImport("SWind.dll")]
        public static extern IntPtr SW_GetStrCID(int nIndex);

        /// Return Type: int
        ///nIndex: int
        ///lpBuf: char*
        [DllImport("SWind.dll")]
        public static extern int SW_ReceiveCID(int nIndex, StringBuilder lpBuf);

        /// Return Type: int
        ///nIndex: index of the device
        [DllImport("SWind.dll", CharSet = CharSet.Auto)]
        public static extern int SW_CheckRing(int nIndex);
        #endregion

        /// <summary>
        /// 读取来电号码
        /// </summary>
        public static void GetPhoneNumber()
        {
            string m_cnum = string.Empty;

            try
            {
                    // The results of SW_Init and SW_SetType are ignored, and the CID is read
                    // regardless.
                    SW_Init();//初始化语音卡 
                    SW_SetType(1);//选择语音卡型号 SW_CTI2

                    // Reads device 0 once, without waiting for a ring. The string is copied into
                    // managed memory before SW_Free. A zero pointer gives null, which prints as an
                    // empty line.
                    m_cnum = Marshal.PtrToStringAnsi(SW_GetStrCID(0));//读取来电显示

                    SW_Free();
                    Console.WriteLine(m_cnum);
                    return;
                }
            catch
            {
                Console.WriteLine("");
            }
            return;
        }
    }
    #endregion
}
