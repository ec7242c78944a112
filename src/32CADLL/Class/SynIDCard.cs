using System;
using System.Runtime.InteropServices;

namespace UsingDLL32CA
{
     public class SynIDCard
    {
        private  static  int m_iPort;

        #region 调用方法

        /* 函数名称：GetCOMBaud
         * 作    用: 取得串口通讯波特率
         * 参    数: iPort  --  端口号
                     puiBaudRate -- 返回的当前波特率                  
         * 返 回 值: 返回数值>0 
         *         =0 表示读取成功
         *         <0 表示失败
         */
        [DllImport("SynIDCardAPI.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 Syn_GetCOMBaud(Int32 iPort, ref UInt32 puiBaudRate);

        /* 函数名称：SetCOMBaud
         * 作    用: 设定串口通讯波特率
         * 参    数: iPort  --  端口号
                     uiCurrBaud -- 当前波特率
                     uiSetBaud  -- 要设定的波特率                  
         * 返 回 值: 返回数值>0 
         *         =0 表示读取成功
         *         <0 表示失败
         */
        [DllImport("SynIDCardAPI.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 Syn_SetCOMBaud(Int32 iPort, UInt32 uiCurrBaud, UInt32 uiSetBaud);

        /// <summary>
        /// 初始化设备
        /// </summary>
        /// <param name="iPort">端口号，>1000代表USB口</param>
        /// <returns></returns>
        [DllImport("SynIDCardAPI.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 Syn_OpenPort(Int32 iPort);

        /* 函数名称：ClosePort
         * 作    用: 关闭端口
         * 参    数: iPort  --  端口号
                     
         * 返 回 值: 返回数值>0 
         *         =0 表示读取成功
         *         <0 表示失败
         */
        [DllImport("SynIDCardAPI.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 Syn_ClosePort(Int32 iPort);

        /* 函数名称：SetMaxRFByte
         * 作    用: 射频适配器设定
         * 参    数: iPort     --  端口号 若<1000固定为0
                     ucByte    -- 默认值为80
                     iIfOpen   -- 是否需要打开设备（0：新打开一个设备；1：使用上一次打开的设备）                 
         * 返 回 值: 返回数值>0 
         *         =0 表示读取成功
         *         <0 表示失败
         */
        [DllImport("SynIDCardAPI.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 Syn_SetMaxRFByte(Int32 iPort, byte ucByte, Int32 iIfOpen);

        /* 函数名称：ResetSAM
         * 作    用: SAM卡初始化
         * 参    数: iPort   -- 端口号 若<1000固定为0
                     iIfOpen -- 是否需要打开设备（0：新打开一个设备；1：使用上一次打开的设备）                 
         * 返 回 值: 返回数值>0 
         *         =0 表示读取成功
         *         <0 表示失败
         */
        [DllImport("SynIDCardAPI.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 Syn_ResetSAM(Int32 iPort, Int32 iIfOpen);

        [DllImport("SynIDCardAPI.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 Syn_GetSAMStatus(Int32 iPort, Int32 iIfOpen);

        [DllImport("SynIDCardAPI.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 Syn_GetSAMID(Int32 iPort, ref byte pucSAMID, Int32 iIfOpen);

        [DllImport("SynIDCardAPI.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 Syn_GetSAMIDToStr(Int32 iPort, ref byte pcSAMID, Int32 iIfOpen);

        [DllImport("SynIDCardAPI.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 Syn_StartFindIDCard(Int32 iPort, ref byte pucIIN, Int32 iIfOpen);

        [DllImport("SynIDCardAPI.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 Syn_SelectIDCard(Int32 iPort, ref byte pucSN, Int32 iIfOpen);

        /// <summary>
        /// 基本信息读取
        /// </summary>
        /// <param name="iPort">端口号，>1000代表USB口,USB时不用SAM模块</param>
        /// <param name="pucCHMsg">SDT广州+出生日期（20）+卡识读器编号（16）+XXXX(4)</param>
        /// <param name="puiCHMsgLen">返回的信息长度</param>
        /// <param name="pucPHMsg">红外头像信息</param>
        /// <param name="puiPHMsgLen">返回的红外头像信息长度</param>
        /// <param name="iIfOpen">端口打开状态 0,新打开一个端口，1已经打开的端口</param>
        /// <returns></returns>
        [DllImport("SynIDCardAPI.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 Syn_ReadBaseMsg(Int32 iPort, ref byte pucCHMsg, ref UInt32 puiCHMsgLen,
                                            ref byte pucPHMsg, ref UInt32 puiPHMsgLen, Int32 iIfOpen);

        /// <summary>
        /// 基本信息读取并指定文件名称
        /// </summary>
        /// <param name="iPort">端口号，>1000代表USB口,USB时不用SAM模块</param>
        /// <param name="pcCHMsgFileName">返回的文件名称</param>
        /// <param name="puiCHMsgFileLen">返回的文件名称长度</param>
        /// <param name="pcPHMsgFileName">返回的照片名称FullPath/wz.bmp ，如果全部为0将用默认文件名称</param>
        /// <param name="puiPHMsgFileLen">返回的照片文内长度</param>
        /// <param name="iIfOpen">端口打开状态 0,新打开一个端口，1已经打开的端口</param>
        /// <returns></returns>
        [DllImport("SynIDCardAPI.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 Syn_ReadBaseMsgToFile(Int32 iPort, ref byte pcCHMsgFileName, ref UInt32 puiCHMsgFileLen,
		                                                 ref byte pcPHMsgFileName, ref UInt32 puiPHMsgFileLen, Int32 iIfOpen);

        /// <summary>
        /// 基本信息读取+指纹信息
        /// </summary>
        /// <param name="iPort">端口号，>1000代表USB口,USB时不用SAM模块</param>
        /// <param name="pucCHMsg">SDT广州+出生日期（20）+卡识读器编号（16）+XXXX(4)</param>
        /// <param name="puiCHMsgLen">返回的信息长度</param>
        /// <param name="pucPHMsg">红外头像信息</param>
        /// <param name="puiPHMsgLen">返回的红外头像信息长度</param>
        /// <param name="pucFPMsg">指纹信息缓冲区</param>
        /// <param name="puiFPMsgLen">返回的指纹信息长度</param>
        /// <param name="iIfOpen">端口打开状态 0,新打开一个端口，1已经打开的端口</param>
        /// <returns></returns>
        [DllImport("SynIDCardAPI.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 Syn_ReadBaseFPMsg(Int32 iPort, ref byte pucCHMsg, ref UInt32 puiCHMsgLen,
	                                                 ref byte pucPHMsg, ref UInt32 puiPHMsgLen,
	                                                 ref byte pucFPMsg, ref UInt32 puiFPMsgLen, Int32 iIfOpen);

        /// <summary>
        /// 基本信息读取+指纹信息+指定文件名称
        /// </summary>
        /// <param name="iPort">端口号，>1000代表USB口,USB时不用SAM模块</param>
        /// <param name="pcCHMsgFileName">返回的文件名称</param>
        /// <param name="puiCHMsgFileLen">返回的文件名称长度</param>
        /// <param name="pcPHMsgFileName">返回的照片名称FullPath/wz.bmp ，如果全部为0将用默认文件名称</param>
        /// <param name="puiPHMsgFileLen">返回的照片文内长度</param>
        /// <param name="pcFPMsgFileName">返回的指纹信息文件名称返回的照片名称FullPath/WZ.wlt ，如果全部为0将用默认文件名称</param>
        /// <param name="puiFPMsgFileLen">指纹信息长度</param>
        /// <param name="iIfOpen">端口打开状态 0,新打开一个端口，1已经打开的端口</param>
        /// <returns></returns>
        [DllImport("SynIDCardAPI.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 Syn_ReadBaseFPMsgToFile(Int32 iPort, ref byte pcCHMsgFileName, ref UInt32 puiCHMsgFileLen,
		                                                 ref byte pcPHMsgFileName, ref UInt32 puiPHMsgFileLen,
		                                                 ref byte pcFPMsgFileName, ref UInt32 puiFPMsgFileLen, Int32 iIfOpen);



        /// <summary>
        /// 基本信息读取并解码
        /// </summary>
        /// <param name="iPort">端口号，>1000代表USB口,USB时不用SAM模块</param>
        /// <param name="pIDCardData">返回的身份证数据</param>
        /// <param name="iIfOpen">端口打开状态 0,新打开一个端口，1已经打开的端口</param>
        /// <returns></returns>
        [DllImport("SynIDCardAPI.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 Syn_ReadMsg(Int32 iPortID, Int32 iIfOpen, ref IDCardData pIDCardData);

        /// <summary>
        /// 基本信息读取并解码+指纹
        /// </summary>
        /// <param name="iPort">端口号，>1000代表USB口,USB时不用SAM模块</param>
        /// <param name="pIDCardData">返回的身份证数据</param>
        /// <param name="iIfOpen">端口打开状态 0,新打开一个端口，1已经打开的端口</param>
        /// <param name="cFPhotoname">返回的指纹文件生成目录</param>
        /// <returns></returns>

        [DllImport("SynIDCardAPI.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 Syn_ReadFPMsg(Int32 iPortID, Int32 iIfOpen, ref IDCardData pIDCardData, ref byte cFPhotoname);

        /// <summary>
        /// 新应用入口
        /// </summary>
        /// <param name="iPort">端口号，>1000代表USB口,USB时不用SAM模块</param>
        /// <param name="pucAppMsg">返回的数据信息</param>
        /// <param name="puiAppMsgLen">返回的数据信息长度</param>
        /// <param name="iIfOpen">端口打开状态 0,新打开一个端口，1已经打开的端口</param>
        /// <returns></returns>
        [DllImport("SynIDCardAPI.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 Syn_ReadNewAppMsg(Int32 iPort, ref byte pucAppMsg, ref UInt32 puiAppMsgLen, Int32 iIfOpen);

        // 从wlt文件获取bmp数据函数（wlt：21K北京文件格式，返回：0 成功，非0 失败）
        [DllImport("SynIDCardAPI.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 Syn_GetBmp(Int32 iPort, ref byte Wlt_File);

        /// <summary>
        /// USB口读卡器查找
        /// </summary>
        /// <returns>>0:端口号 <0所有的USB读卡器都已经使用</returns>
        [DllImport("SynIDCardAPI.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 Syn_FindReader();

        /// <summary>
        /// USB口读卡器查找
        /// </summary>
        /// <returns>返回的数据>0:端口号 <0所有的USB读卡器都已经使用</returns>
        [DllImport("SynIDCardAPI.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 Syn_FindUSBReader();

        /// <summary>
        /// 设置照片存放的位置
        /// </summary>
        /// <param name="iOption">IOption=0不生成文件名  iOption=1生成文件名</param>
        /// <param name="cPhotoPath">文件名存放位置</param>
        /// <returns></returns>
        [DllImport("SynIDCardAPI.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 Syn_SetPhotoPath(Int32 iOption, ref byte cPhotoPath);

        /// <summary>
        /// 设置输出的照片类型
        /// </summary>
        /// <param name="iType">0：默认不设置照片 1：BMP类型  2：JPG类型，4：原WLT格式</param>
        /// <returns></returns>
        [DllImport("SynIDCardAPI.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 Syn_SetPhotoType(Int32 iType);

        /// <summary>
        /// 设置输出的BMP照片文件名
        /// </summary>
        /// <param name="iType">咱时没用</param>
        /// <returns></returns>
        [DllImport("SynIDCardAPI.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 Syn_SetPhotoName(Int32 iType);

        /// <summary>
        /// 性别格式设置函数
        /// </summary>
        /// <param name="iType">iType=1 输出文："男"、"女" ；iType=2 置输出文："1"、"2"；iType=3 输出"0"、"1"</param>
        /// <returns></returns>
        [DllImport("SynIDCardAPI.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 Syn_SetSexType(Int32 iType);

        [DllImport("SynIDCardAPI.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 Syn_SetNationType(Int32 iType);

        [DllImport("SynIDCardAPI.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 Syn_SetBornType(Int32 iType);


        /// <summary>
        /// 用户期限开始
        /// </summary>
        /// <param name="iType">iType=1 输出文本格式：20110105 iType=2输出文本格式：2011年01月05日 iType=3输出文本格式：2011.01.05</param>
        /// <returns></returns>
        [DllImport("SynIDCardAPI.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 Syn_SetUserLifeBType(Int32 iType);


        /// <summary>
        /// 用户期限结束
        /// </summary>
        /// <param name="iType">iType=1 输出文本格式：20110105 iType=2输出文本格式：2011年01月05日 iType=3输出文本格式：2011.01.05 iType=4 输出长期</param>
        /// <param name="iOption">0  输出为1：长期/null   1 输出为0</param>
        /// <returns></returns>
        [DllImport("SynIDCardAPI.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 Syn_SetUserLifeEType(Int32 iType, Int32 iOption);

        #endregion

        public static void GetSynIDCard()//取得身份证信息
        {
            FindReader();

            IDCardData pIDCardData = new IDCardData();
            Int32 iRet;

            byte[] cPhotoPath = new Byte[255];
            byte[] pucIIN = new byte[4];
            byte[] pucSN = new byte[8];

            Syn_SetPhotoPath(1, ref cPhotoPath[0]);//设置照片存放的位置
            Syn_SetPhotoType(4);//设置输出的照片类型
            Syn_SetPhotoName(0); //设置输出的BMP照片文件名---没有用

            Syn_SetSexType(1);// 性别格式设置函数 iType=1只输出文本格式："男"、"女"，
            Syn_SetNationType(1);//民族格式设置函数 iType=1显示汉字
            Syn_SetBornType(3);//出生格式设置函数 iType=1显示格式“20080808”   iType=2显示格式“2008年08月08日”
            //iType=3显示格式“2008.08.08”
            if (Syn_OpenPort(m_iPort) == 0)
            {
                if (Syn_SetMaxRFByte(m_iPort, 0x50, 0) == 0)
                {
                    iRet = Syn_StartFindIDCard(m_iPort, ref pucIIN[0], 0);
                    iRet = Syn_SelectIDCard(m_iPort, ref pucSN[0], 0);
                    iRet = Syn_ReadMsg(m_iPort, 0, ref pIDCardData);//获取身份证内容信息，包括照片信息

                    if (iRet == 0 || iRet == 1)//获取数据成功、数据解码失败
                    {
                        ConsoleWriteLine("{State:0,Msg:'',Content:'" + Newtonsoft.Json.JsonConvert.SerializeObject(pIDCardData) + "'}");
                    }
                    else
                    {
                        ConsoleWriteLine("{State:1,Msg:'读取身份证信息错误！'}");
                    }
                }
                else
                {
                    ConsoleWriteLine("{State:1,Msg:'射频适配器设置失败！'}");
                }
            }
            else
            {
                ConsoleWriteLine("{State:1,Msg:'打开端口失败！'}");
            }
        }

        private static void FindReader()
        {
            Int32 iRet;

            iRet = Syn_FindReader();
            m_iPort = iRet;
            if (iRet > 0)
            {
            }
            else
            {
                ConsoleWriteLine("{State:1,Msg:'没有找到读卡器！'}");
            }
        }

        public static void ConsoleWriteLine(string p_Msg)
        {
            Console.WriteLine(p_Msg);
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct IDCardData
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string Name;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 6)]
            public string Sex;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string Nation;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 18)]
            public string Born;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 72)]
            public string Address;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 38)]
            public string IDCardNo;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string GrantDept;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 18)]
            public string UserLifeBegin;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 18)]
            public string UserLifeEnd;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 38)]
            public string reserved;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
            public string PhotoFileName;
        };
    }
}
