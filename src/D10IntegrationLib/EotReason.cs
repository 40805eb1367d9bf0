/*
 * Pairs an EotReasons value's code, written as "0x" plus two uppercase hex digits (5 gives
 * "0x05"), with its description.
 */
namespace D10IntegrationLib
{
    public class EotReason
    {
        public string EotReasonCode { get; set; }
        public string EotReasonDesc { get; set; }

        public static EotReason Create(EotReasons eotReason)
        {
            return new EotReason()
            {
                EotReasonCode = string.Format("0x{0:X2}", eotReason.ToInt())
                ,
                EotReasonDesc = eotReason.GetDescription()
            };
        }
    }
}
