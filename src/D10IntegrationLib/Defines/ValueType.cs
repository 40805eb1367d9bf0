/*
 * Value encodings; bcd and BCD share one underlying value.
 */
namespace D10IntegrationLib.Defines
{
    public enum ValueType
    {
        bcd,
        BCD = bcd,
        BYTE,
        ascii,
        RawByte
    }
}
