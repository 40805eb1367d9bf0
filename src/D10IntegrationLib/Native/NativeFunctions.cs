/*
 * Encodes and decodes BER-style tag-length-value items in byte buffers and wraps them into framed
 * messages. ParseData decodes one item at an offset. FindTag walks a packet item by item through
 * ParseData until a tag matches. AppendData writes one item at the packet's current end and uses
 * FindTag to skip tags already present. PrepareMessage wraps a filled packet under an outer tag
 * between STX and ETX, adding a length field, a serial number and a CRC.
 */
namespace D10IntegrationLib.Native {
    using D10IntegrationLib.Defines;
    using D10IntegrationLib.Tlv;
    using D10IntegrationLib.Utils;
    using System;
    public class NativeFunctions {
        /// <summary>
        /// Value must be allocated by the caller before ParseData; ParseData copies into it and
        /// leaves bytes past Length as they were.
        /// </summary>
        public struct TagData {
            public int Tag;
            public int Length;
            public byte[] Value;
        }
        /// <summary>
        /// Length is the number of bytes in use. AppendData writes into Data past Length, so Data
        /// must be allocated with room for every item the caller adds.
        /// </summary>
        public struct TlvPacket {
            public int Length;
            public byte[] Data;
        }

        /// <summary>
        /// On a match, Tlv holds the first item with that tag and the method returns true. Each
        /// step advances by the header bytes plus the value bytes. A parse failure ends the search
        /// with false; this includes a zero tag byte and a Tlv.Value too small for the item.
        /// Example: for 9F 02 01 05 the header is 3 bytes, so the next item is read from offset 4.
        /// </summary>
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
        /// <summary>
        /// byTagLen returns the header size (tag bytes plus length bytes), not counting the value.
        /// Any read past the array end returns false, as does a zero first byte.
        /// </summary>
        public static bool ParseData(ref TagData Tlv, byte[] pbyData, int startIdx, out int byTagLen) {
            byTagLen = 1;

            if (startIdx < 0 || startIdx >= pbyData.Length) {
                return false;
            }

            Tlv.Tag = pbyData[startIdx];
            if (Tlv.Tag == 0) {
                return false;
            }

            // Low five bits all set means another tag byte follows, and a set high bit in that
            // byte means one more, so tags stop at three bytes. Example: 9F 02 gives 0x9F02, and
            // 9F 81 01 gives 0x9F8101.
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

            // Long form: the low seven bits count the following length bytes, limited to 1 or 2.
            // Example: 81 C8 gives 200, and 82 01 2C gives 300. Short-form lengths are at most 127
            // and skip the MaxTlvDataLen check; the Value capacity check below bounds both forms.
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
                if (Tlv.Length > D10Constants.MaxTlvDataLen) {
                    return false;
                }
            }

            if (Tlv.Value == null || Tlv.Length > Tlv.Value.Length || Tlv.Length > pbyData.Length - startIdx) {
                return false;
            }

            Array.Copy(pbyData, startIdx, Tlv.Value, 0, Tlv.Length);
            return true;
        }
        /// <summary>
        /// TDataFrame is passed by ref, so the advanced Length reaches the caller. With
        /// AppendMultiple false, a tag already in the packet is left unchanged and the call still
        /// returns true, so the first value wins.
        /// </summary>
        public static bool AppendData(int tag, int length, byte[] pbValue, ref TlvPacket TDataFrame, bool AppendMultiple = false) {
            TagData Tlv = new TagData();

            int locIdx = TDataFrame.Length > 0 ? TDataFrame.Length : 0;

            // The limit sums the bytes in use and the new value length; the new item's tag and
            // length bytes are not part of that sum. A zero tag would be written as a 0 byte,
            // which ParseData reads as no item.
            if (tag == 0 || ((TDataFrame.Length + length) > D10Constants.MaxTlvDataLen)) {
                return false;
            }

            // Sized to MaxTlvDataLen, so FindTag does not fail on an existing long-form value that
            // passed that limit.
            Tlv.Value = new byte[D10Constants.MaxTlvDataLen];

            if (AppendMultiple == false) {
                if (FindTag(tag, ref Tlv, TDataFrame)) {
                    return true;
                }
            }

            // Writes the tag big-endian in as few bytes as its value needs, matching ParseData:
            // 0x9F02 becomes 9F 02, and 0xDF8101 becomes DF 81 01.
            if ((tag >> 16) != 0) {
                TDataFrame.Data[locIdx++] = (byte)(tag >> 16);
                TDataFrame.Data[locIdx++] = (byte)(tag >> 8);
            } else if ((tag >> 8) != 0) {
                TDataFrame.Data[locIdx++] = (byte)(tag >> 8);
            }
            TDataFrame.Data[locIdx++] = (byte)(tag);

            // Uses the length forms ParseData reads: 300 becomes 82 01 2C, 200 becomes 81 C8, and
            // 5 becomes 05.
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
        /// <summary>
        /// The frame is STX, two length bytes, 12 serial-number bytes, the outer tag and its length
        /// part, the packet bytes, two CRC bytes and ETX. Example: with a one-byte tag, a one-byte
        /// length part and a 10-byte packet, the inner part is 12 bytes, the length field carries
        /// 24 and the frame is 30 bytes.
        /// </summary>
        public static byte[] PrepareMessage(int tag, TlvPacket tlvPacket) {
            int stxLength = 1;
            byte[] stx = new byte[] { D10Constants.STX };
            int serial_NoLength = 12;
            byte[] serial_No = ConvertUtils.AsciiToBytes(D10Constants.SerialNumber);
            int dataLength = tlvPacket.Length;
            byte[] dataPart = tlvPacket.Data;
            // Only the packet's length reaches CalculateTlvLenPart, through a zero-filled array of
            // that size.
            byte[] lenPart = ConvertUtils.CalculateTlvLenPart(new byte[tlvPacket.Length]);
            byte[] tagPart = ConvertUtils.GetTlvTagAsBytes(tag);

            int dataPartLength = tagPart.Length + lenPart.Length + dataLength;
            byte[] dataPartBase = new byte[dataPartLength];
            Array.Copy(tagPart, 0, dataPartBase, 0, tagPart.Length);
            Array.Copy(lenPart, 0, dataPartBase, tagPart.Length, lenPart.Length);
            Array.Copy(dataPart, 0, dataPartBase, (tagPart.Length + lenPart.Length), dataLength);

            int msgLenLength = 2;
            byte[] msgLenPartBase = new byte[msgLenLength];
            // Counts only the serial number and the inner part. Element 1 of the IntegerToBytes
            // result goes first and element 0 second; any higher bytes are dropped.
            byte[] msgLenPart = ConvertUtils.IntegerToBytes(serial_NoLength + dataPartLength);
            msgLenPartBase[0] = msgLenPart[1];
            msgLenPartBase[1] = msgLenPart[0];

            int crcLength = 2;
            byte[] crcBytesBase = new byte[serial_NoLength + dataPartLength];
            // Array.Copy throws if the serial number converts to fewer than 12 bytes.
            Array.Copy(serial_No, 0, crcBytesBase, 0, serial_NoLength);
            Array.Copy(dataPartBase, 0, crcBytesBase, serial_NoLength, dataPartLength);
            // The CRC covers the same bytes the length field counts, and only its first two bytes
            // go into the frame.
            byte[] crcCheckSum = ConvertUtils.CalculateCRC16(crcBytesBase);

            int etxLength = 1;
            byte[] etx = new byte[] { D10Constants.ETX };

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

        /// <summary>
        /// INFORMATION_QUERY_RESPONSE and BELBIM_KART_OKUMA share one value, so turning that value
        /// back into a name can give either.
        /// </summary>
        public enum OperationTypes {
            SALE = TagsOfFields.TAG_ODEMEALMA_ISTEK,
            END_OF_DAY = TagsOfFields.TAG_GUNSONU_ISTEK,
            BANK_LIST = TagsOfFields.TAG_BANKALISTESI_ISTEK,
            CONFIG_USAGE_CONFIRM = TagsOfFields.TAG_KONFIGURASYON_ISTEK,
            TRANSACTION_INQUIRY = TagsOfFields.TAG_ISLEMSORGU_ISTEK,
            ADDITIONAL_SLIP_COPY = TagsOfFields.TAG_EKNUSHAAL_ISTEK,
            MAINTANENCE_START = TagsOfFields.TAG_BAKIMBASLAT_ISTEK,
            POS_STATUS_INFORMATION = TagsOfFields.TAG_DURUMBILGILENDIRME_ISTEK,
            TECHNICAL_CANCEL = TagsOfFields.TAG_TEKNIKIPTAL_ISTEK,
            INFORMATION_QUERY = TagsOfFields.TAG_BILGISORGU_ISTEK,
            INFORMATION_QUERY_RESPONSE = TagsOfFields.TAG_BILGISORGU_CEVAP,
            BELBIM_KART_OKUMA = TagsOfFields.TAG_BILGISORGU_CEVAP,
            POS_TO_POS = TagsOfFields.TAG_SERBESTMESAJ_ISTEK
        }

        /// <summary>
        /// Some names share a value, such as MP_TAG_CARD_ENTRY_MODE and MP_TAG_POS_EM, or
        /// MP_TAG_SLIP_OPTION and MP_TAG_SLIP_TYPE.
        /// </summary>
        public enum MponParamTags {
            MP_TAG_MSGSEQID = TagsOfFields.TAG_MESAJSIRANO,
            MP_TAG_SATIS_TIPI = TagsOfFields.TAG_ISLEMTIPI,
            MP_TAG_ISLEM_TUTARI = TagsOfFields.TAG_TUTAR,
            MP_TAG_CARD_ENTRY_MODE = TagsOfFields.TAG_POSEM,
            MP_TAG_POS_EM = TagsOfFields.TAG_POSEM,
            MP_TAG_SNK_PASSWORD = TagsOfFields.TAG_GuvenliKoparmaSifresi,
            MP_TAG_ECR_OPTIONS = TagsOfFields.TAG_ECROPTIONS,
            MP_TAG_SLIP_OPTION = TagsOfFields.TAG_SLIPTIPI,
            MP_TAG_SLIP_TYPE = TagsOfFields.TAG_SLIPTIPI,
            MP_TAG_SLIP_NO = TagsOfFields.TAG_SLIPBLOKNO,
            MP_TAG_SLIP_MESSAGE = TagsOfFields.TAG_SLIPBLOGU,
            MP_TAG_BANK_NO = TagsOfFields.TAG_ISSUERID,
            MP_TAG_BATCHNO = TagsOfFields.TAG_BATCHNO,
            MP_TAG_STANNO = TagsOfFields.TAG_STANNO,
            MP_TAG_RNN = TagsOfFields.TAG_REFERANSNO,
            MP_TAG_PROVIDER_ID = TagsOfFields.TAG_ACQUIRERID,
            MP_TAG_ALT_ISLEM_TIPI = TagsOfFields.AltIslemTipi,
            MP_TAG_BASILACAK_SLIP_SATIRI_KARAKTER_SAYISI = TagsOfFields.TAG_SLIPROW_CHARACTER_COUNT,
            MP_TAG_BILGI_SORGU_TIPI = TagsOfFields.TAG_BILGISORGUTIPI,
            MP_TAG_BAKIM_MODU = TagsOfFields.TAG_BAKIMTIPI,
            MP_TAG_LOYALTY_POINT_APP_DATA = TagsOfFields.TAG_PUANSECIM,
            MP_TAG_ODEME_EKRANI_GOSTERIM_SURESI_BANKA_LISTESI = TagsOfFields.TAG_TEMASSIZ_BANKA_SECIMI,
            MP_TAG_TAKSIT_SAYISI = TagsOfFields.TAG_TAKSITSAYISI,
            MP_TAG_ESNEK_VERI = TagsOfFields.TAG_ESNEK_VERI,
            MP_TAG_KONFIG_ILE_ALAKALI_DAHILI_HATA_KODU = TagsOfFields.TAG_DAHILIHATAKODU,
            MP_TAG_BANK_RESPONSE_CODE = TagsOfFields.TAG_BANKACEVAPKODU,
            MP_TAG_UYGULAMA_LISTESI = TagsOfFields.TAG_UYGULAMALISTESI,
            MP_TAG_ODEME_ISTEK = TagsOfFields.TAG_ODEMEALMA_ISTEK,
            MP_TAG_ODEME_CEVAP = TagsOfFields.TAG_ODEMEALMA_CEVAP,
            MP_TAG_KAYDET_IST = TagsOfFields.TAG_KAYDET_ISTEK,
            MP_TAG_KAYDET_CEVAP = TagsOfFields.TAG_KAYDET_CEVAP,
            MP_TAG_YAZDIR_IST = TagsOfFields.TAG_YAZDIR_ISTEK,
            MP_TAG_YAZDIR_CEVAP = TagsOfFields.TAG_YAZDIR_CEVAP,
            MP_TAG_SLIP_BLOCK_REQ = TagsOfFields.TAG_YAZICISATIRYAZDIR_ISTEK,
            MP_TAG_GUNSONU_ISTEK = TagsOfFields.TAG_GUNSONU_ISTEK,
            MP_TAG_CONFIG_USAGE_CONFIRM_REQ = TagsOfFields.TAG_KONFIGURASYON_ISTEK,
            MP_TAG_CONFIG_USAGE_CONFIRM_RESP = TagsOfFields.TAG_KONFIGURASYON_CEVAP,
            MP_TAG_DURUM_BILGILENDIRME = TagsOfFields.TAG_DURUMBILGILENDIRME_CEVAP,
            // D10 mesajlarinda karsiligi olmayan alanlar: hicbir mesajda gelmeyen degerler
            MP_TAG_APP_PRICE_LIST = -1,
            MP_TAG_BELLEKSIZI = -2,
            MP_TAG_NAKITBORCODEMESAKLAMATUTAR = -3,
            MP_TAG_CASH_PAYMENT_IN_INST_DATA = -4,
            MP_TAG_PAYMENT_DETAIL = -5
        }

        public enum FramingConstants {
            STX = D10Constants.STX,
            EOT = D10Constants.EOT,
            ACK = D10Constants.ACK,
            NAK = D10Constants.NAK
        }
    }
}
