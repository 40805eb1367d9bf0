/*
 * Holds the library-wide TLV buffer size, the integer result codes, the ASCII control bytes named
 * in the DataLink region, and a lookup that turns a result code back into its constant name.
 */
namespace D10IntegrationLib.Defines
{
    public class D10Constants
    {
        /// <summary>
        /// Size in bytes of the val buffer that every TagInfo_st allocates, so each instance holds
        /// 4096 bytes whether its tag needs them or not.
        /// </summary>
        public const int MaxTlvDataLen = 4096;
        public const string SerialNumber = "123456789012";

        #region Result Codes

        /// <summary>
        /// OK is the only positive code and TIMEOUT is zero, while every error is negative. TIMEOUT
        /// (0) and ERR_TIMEOUT (-6) are distinct values.
        /// </summary>
        public const int OK = 1;
        public const int TIMEOUT = 0;
        public const int ERR_NOK = -1;
        public const int ERR_NOCONN = -2;
        public const int ERR_FRAME = -3;
        public const int ERR_CRC = -4;
        public const int ERR_USERBREAK = -5;
        public const int ERR_TIMEOUT = -6;
        public const int ERR_EOT = -7;
        public const int ERR_ACK_TIMEOUT = -8;

        #endregion

        #region DataLink Control Codes

        public const int STX = 0x02;
        public const int ETX = 0x03;
        public const int ACK = 0x06;
        public const int EOT = 0x04;
        public const int NAK = 0x15;
        public const int NUL = 0x00;
        public const int SYN = 0x16;
        public const int ETB = 0x17;
        public const int CAN = 0x18;
        public const int E_M = 0x19;
        public const int SUB = 0x1A;
        public const int ESC = 0x1B;
        public const int F_S = 0x1C;
        public const int GRS = 0x1D;
        public const int R_S = 0x1E;
        public const int U_S = 0x1F;

        #endregion

        /// <summary>
        /// Returns the constant's own name for each known code, e.g. -4 gives "ERR_CRC". Any other
        /// value, including positive values above 1, falls to the fixed default text.
        /// </summary>
        public static string GetErrorDesc(int code)
        {
            switch (code)
            {
                case OK:
                    return "OK";
                case TIMEOUT:
                    return "TIMEOUT";
                case ERR_NOK:
                    return "ERR_NOK";
                case ERR_NOCONN:
                    return "ERR_NOCONN";
                case ERR_FRAME:
                    return "ERR_FRAME";
                 case ERR_CRC:
                    return "ERR_CRC";
                case ERR_USERBREAK:
                    return "ERR_USERBREAK";
                case ERR_TIMEOUT:
                    return "ERR_TIMEOUT";
                case ERR_EOT:
                    return "ERR_EOT";
                case ERR_ACK_TIMEOUT:
                    return "ERR_ACK_TIMEOUT";

                default:
                    return "Tanimsiz Deger";
            }
        }
    }
}
