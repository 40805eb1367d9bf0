namespace D10IntegrationLib.Defines
{
    public enum ValueType
    {
        bcd,
        BYTE,
        ascii,
        RawByte
    }
}
