namespace D10IntegrationLib.Native {
    using D10IntegrationLib.Utils;
    using System;
    public class NativeFunctions {
        public struct TagData {
            public int Tag;
            public int Length;
            public byte[] Value;
        }
        public struct TlvPacket {
            public int Length;
            public byte[] Data;
        }

        public static bool FindTag(int tag, ref TagData Tlv, TlvPacket TData) {
            int tagLen = 0;
            int startPos = 0;
            int len = TData.Length;
            while (len > 0 && len <= TData.Length) {
                if (!ParseData(ref Tlv, TData.Data, startPos, out tagLen))
                    break;
                if (Tlv.Tag == tag)
                    return true;
                len -= Tlv.Length + tagLen;
                startPos += Tlv.Length + tagLen;
            }

            return false;
        }
        public static bool ParseData(ref TagData Tlv, byte[] pbyData, int startIdx, out int byTagLen) {
            byTagLen = 1;

            if (startIdx < 0 || startIdx >= pbyData.Length) {
                return false;
            }

            Tlv.Tag = pbyData[startIdx];
            if (Tlv.Tag == 0) {
                return false;
            }

            if ((pbyData[startIdx++] & 0x1F) == 0x1F) {
                if (startIdx >= pbyData.Length) {
                    return false;
                }
                Tlv.Tag <<= 8;
                Tlv.Tag |= pbyData[startIdx];
                byTagLen++;

                if ((pbyData[startIdx++] & 0x80) != 0) {
                    if (startIdx >= pbyData.Length) {
                        return false;
                    }
                    Tlv.Tag <<= 8;
                    Tlv.Tag |= pbyData[startIdx++];
                    byTagLen++;
                }
            }

            if (startIdx >= pbyData.Length) {
                return false;
            }

            int lengthPartSize = Tlv.Length = pbyData[startIdx++];
            byTagLen++;

            if ((Tlv.Length & 0x80) != 0) {
                lengthPartSize &= 0x7F;
                if (lengthPartSize > 2 || lengthPartSize == 0 || lengthPartSize > pbyData.Length - startIdx) {
                    return false;
                }
                Tlv.Length = 0;
                for (int i = 0; i < lengthPartSize; i++) {
                    Tlv.Length <<= 8;
                    Tlv.Length |= pbyData[startIdx++];
                    byTagLen++;
                }
                if (Tlv.Length > 4096) {
                    return false;
                }
            }

            if (Tlv.Value == null || Tlv.Length > Tlv.Value.Length || Tlv.Length > pbyData.Length - startIdx) {
                return false;
            }

            Array.Copy(pbyData, startIdx, Tlv.Value, 0, Tlv.Length);
            return true;
        }
        public static bool AppendData(int tag, int length, byte[] pbValue, ref TlvPacket TDataFrame, bool AppendMultiple = false) {
            TagData Tlv = new TagData();

            int locIdx = TDataFrame.Length > 0 ? TDataFrame.Length : 0;

            if (tag == 0 || ((TDataFrame.Length + length) > 4096)) {
                return false;
            }

            Tlv.Value = new byte[4096];

            if (AppendMultiple == false) {
                if (FindTag(tag, ref Tlv, TDataFrame)) {
                    return true;
                }
            }

            if ((tag >> 16) != 0) {
                TDataFrame.Data[locIdx++] = (byte)(tag >> 16);
                TDataFrame.Data[locIdx++] = (byte)(tag >> 8);
            } else if ((tag >> 8) != 0) {
                TDataFrame.Data[locIdx++] = (byte)(tag >> 8);
            }
            TDataFrame.Data[locIdx++] = (byte)(tag);

            if (length > 0xFF) {
                TDataFrame.Data[locIdx++] = 0x82;
                TDataFrame.Data[locIdx++] = (byte)(length >> 8);
            } else if (length > 0x7F) {
                TDataFrame.Data[locIdx++] = 0x81;
            }

            TDataFrame.Data[locIdx++] = (byte)(length);
            Array.Copy(pbValue, 0, TDataFrame.Data, locIdx, length);

            locIdx += length;

            TDataFrame.Length = locIdx;
            return true;
        }
        public static byte[] PrepareMessage(int tag, TlvPacket tlvPacket) {
            int stxLength = 1;
            byte[] stx = new byte[] { 0x02 };
            int serial_NoLength = 12;
            byte[] serial_No = ConvertUtils.AsciiToBytes("123456789012");
            int dataLength = tlvPacket.Length;
            byte[] dataPart = tlvPacket.Data;
            byte[] lenPart = ConvertUtils.CalculateTlvLenPart(new byte[tlvPacket.Length]);
            byte[] tagPart = ConvertUtils.GetTlvTagAsBytes(tag);

            int dataPartLength = tagPart.Length + lenPart.Length + dataLength;
            byte[] dataPartBase = new byte[dataPartLength];
            Array.Copy(tagPart, 0, dataPartBase, 0, tagPart.Length);
            Array.Copy(lenPart, 0, dataPartBase, tagPart.Length, lenPart.Length);
            Array.Copy(dataPart, 0, dataPartBase, (tagPart.Length + lenPart.Length), dataLength);

            int msgLenLength = 2;
            byte[] msgLenPartBase = new byte[msgLenLength];
            byte[] msgLenPart = ConvertUtils.IntegerToBytes(serial_NoLength + dataPartLength);
            msgLenPartBase[0] = msgLenPart[1];
            msgLenPartBase[1] = msgLenPart[0];

            int crcLength = 2;
            byte[] crcBytesBase = new byte[serial_NoLength + dataPartLength];
            Array.Copy(serial_No, 0, crcBytesBase, 0, serial_NoLength);
            Array.Copy(dataPartBase, 0, crcBytesBase, serial_NoLength, dataPartLength);
            byte[] crcCheckSum = ConvertUtils.CalculateCRC16(crcBytesBase);

            int etxLength = 1;
            byte[] etx = new byte[] { 0x03 };

            int index = 0;
            byte[] retVal = new byte[stxLength + msgLenLength + serial_NoLength + dataPartLength + crcLength + etxLength];
            Array.Copy(stx, 0, retVal, index, stxLength); index += stxLength;
            Array.Copy(msgLenPartBase, 0, retVal, index, msgLenLength); index += msgLenLength;
            Array.Copy(serial_No, 0, retVal, index, serial_NoLength); index += serial_NoLength;
            Array.Copy(dataPartBase, 0, retVal, index, dataPartLength); index += dataPartLength;
            Array.Copy(crcCheckSum, 0, retVal, index, crcLength); index += crcLength;
            Array.Copy(etx, 0, retVal, index, etxLength);
            return retVal;
        }

    }
}
