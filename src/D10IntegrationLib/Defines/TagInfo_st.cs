/*
 * Describes one tag by its number, length limits, padding and type, with a value buffer fixed at
 * MaxTlvDataLen (4096) bytes.
 */
using System;

namespace D10IntegrationLib.Defines
{
    public class TagInfo_st
    {
        public int Tag;
        public int minLength;
        public int maxLength;
        public int variableLen;
        public char padValue;
        public PaddingStyle padType;
        public ValueType type;
        public String definition;
        public String interfaceControl;

        public byte[] val = new byte[D10Constants.MaxTlvDataLen];
    }
}
