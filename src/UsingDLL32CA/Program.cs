/*
 * Sends a command-line request, chosen by its first argument, to one static call on MWRF, SWind,
 * BarCode or SynIDCard, and passes the later arguments in order.
 */
namespace UsingDLL32CA
{
    class Program
    {
        static void Main(string[] args)
        {
            // With no arguments, args[0] throws IndexOutOfRangeException; an unmatched command
            // matches no case, and the program exits doing nothing.
            switch(args[0])
            {
                case "ReadMWRF":// 天诚卡，密码必须是ffffff
                    MWRF.ReadIC(args[1]);
                    break;
                case "WriteMWRF":// 天诚卡，密码必须是ffffff
                    MWRF.WriteIC(args[1], args[2]);
                    break;

                case "PhoneNumber":// 读取本机来电号码
                    SWind.GetPhoneNumber();
                    break;

                case "PrinBarCode":// 打印二维码方法 priDataL+13|ini+0|userName+账户
                    // Needs at least four arguments; fewer throw before the call.
                    BarCode.PrinBarCode(args[1], args[2], args[3]);
                    break;

                case "GetSynIDCard":// 读取二代身份证件信息
                    SynIDCard.GetSynIDCard();
                    break;

                case "ReadIC_MW":// 实达卡读卡
                    MWRF.ReadIC_MW(args[1], args[2]);
                   break;

                case "WriteIC_MW":// 实达卡写卡
                    MWRF.WriteIC_MW(args[1], args[2], args[3]);
                    break;
            }
        }
    }
}
