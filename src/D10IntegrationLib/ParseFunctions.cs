/*
 * Static helpers that turn hex strings or raw TLV bytes from the POS into typed lists and fixed
 * message strings. Records are cut by byte offset: 28-byte PuanBilgi records, 12-byte
 * ApplicationInfo records, 4-byte QR bank records, and length-prefixed slip lines. Text fields are
 * decoded as ISO-8859-9. The code-to-message helpers share one pattern: they parse the input as
 * hex and return a separate fallback text for input that is invalid and for input that is unknown.
 * Bank names come from TagsOfFields.bankDefinesTable, matched on two bytes.
 */
using D10IntegrationLib.Native;
using D10IntegrationLib.Tlv;
using D10IntegrationLib.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;
using D10IntegrationLib.Defines;

namespace D10IntegrationLib
{
    public class ParseFunctions
    {
        /// <summary>
        /// Each 28-byte record is laid out as 2 bytes tip, then 6 bytes of points, then 20 bytes of
        /// text. The offsets follow that order, not the order the lengths are declared in. A total
        /// length that is not a multiple of 28 gives null rather than a partial list.
        /// </summary>
        public static List<PuanBilgi> ParsePuanBilgi(string hexPointInfo)
        {
            int typeLength = 2;
            int descriptionLength = 20;
            int availablePointLength = 6;

            List<PuanBilgi> pointInfoList = new List<PuanBilgi>();
            byte[] pointInfoArr = Converter.HexStringToByteArray(hexPointInfo);
            if (pointInfoArr.Length % (typeLength + descriptionLength + availablePointLength) != 0) return null;
            int loopCount = pointInfoArr.Length / (typeLength + descriptionLength + availablePointLength);
            for (int i = 0; i < loopCount; ++i)
            {
                int index = (i * (typeLength + descriptionLength + availablePointLength));
                PuanBilgi puanBilgi = new PuanBilgi();

                // The two type bytes are read as one big-endian hex number; bytes 00 05 give tip
                // 5.
                puanBilgi.tip = Int32.Parse(Converter.ByteArrayToHexString(ByteUtils.SubArray(pointInfoArr, index, typeLength)), NumberStyles.HexNumber);

                // The six point bytes become their hex digits, and a dot goes before the last two
                // digits. For example, bytes 00 00 00 01 23 45 give "0000000123.45".
                string actualPoint = Converter.ByteArrayToHexString(ByteUtils.SubArray(pointInfoArr, index + typeLength, availablePointLength));
                if (actualPoint.Length > 2)
                {
                    puanBilgi.kullanilabilirPuan = actualPoint.Insert(actualPoint.Length - 2, ".");
                }
                else
                {
                    puanBilgi.kullanilabilirPuan = actualPoint;
                }
                // Trim removes the padding around the 20-byte text.
                puanBilgi.aciklama = Encoding.GetEncoding("iso-8859-9").GetString(ByteUtils.SubArray(pointInfoArr, index + typeLength + availablePointLength, descriptionLength)).Trim();

                pointInfoList.Add(puanBilgi);
            }

            return pointInfoList;
        }

        /// <summary>
        /// The whole value is appended to str as hex before the length is checked, so str grows
        /// even when the method returns false. A 24-byte value adds two entries, copying acqId,
        /// errorCode and version from offsets i, i+2 and i+4. A 20-byte value returns false and
        /// adds none.
        /// </summary>
        public static bool parseUygulamaListesi(NativeFunctions.TagData Tlv, ref string str, List<ApplicationInfo> message)
        {
            for (int i = 0; i < Tlv.Length; ++i)
            {
                str += Tlv.Value[i].ToString("X2");
            }

            if (Tlv.Length % 12 != 0) return false;
            for (int i = 0; i < Tlv.Length; i += 12)
            {
                ApplicationInfo info = new ApplicationInfo();
                ByteUtils.MemCpy(info.acqId, Tlv.Value, 2, 0, i);
                ByteUtils.MemCpy(info.errorCode, Tlv.Value, 2, 0, i + 2);
                ByteUtils.MemCpy(info.version, Tlv.Value, 8, 0, i + 2 + 2);
                message.Add(info);
            }

            return true;
        }

        /// <summary>
        /// Returns the value of the first table key whose first two bytes equal code, or an empty
        /// string when no key matches.
        /// </summary>
        public static string getBankStringWithAcq(byte[] code)
        {
            for (int i = 0; i < TagsOfFields.bankDefinesTable.Count; ++i)
            {
                if (ByteUtils.Memcmp(TagsOfFields.bankDefinesTable.Keys.ElementAt(i), code, 2, 0, 0))
                {
                    return TagsOfFields.bankDefinesTable.Values.ElementAt(i);
                }
            }
            return "";
        }

        /// <summary>
        /// An empty byte array gives null; otherwise the text is decoded and trimmed.
        /// </summary>
        public static string ParseSerbestEsnekVeri(string hexData)
        {
            byte[] arr = Converter.HexStringToByteArray(hexData);
            if (arr.Length == 0) return null;
            return Encoding.GetEncoding("iso-8859-9").GetString(arr).Trim();
        }

        /// <summary>
        /// Each line in the hex text holds one byte each for format, order and length, followed by
        /// length data bytes. Every byte is two characters, so index moves by 2 per byte. For
        /// example, "010003414243" gives format 1, order 0, length 3 and data "ABC". A parse error
        /// logs, stops, and returns the lines read so far. slipData must not be null, because its
        /// Length is read outside the try.
        /// </summary>
        public static List<SlipLine> ParseSlipData(string slipData)
        {
            List<SlipLine> lineList = new List<SlipLine>();


            int slipDataLength = slipData.Length;
            int index = 0;
            int lineCount = 0;
            while (index < slipDataLength)
            {
                SlipLine line = new SlipLine();

                try
                {
                    line.lineIndex = lineCount;

                    line.format = Int32.Parse(slipData.Substring(index, 2), NumberStyles.HexNumber);
                    index += 2;

                    line.order = Int32.Parse(slipData.Substring(index, 2), NumberStyles.HexNumber);
                    index += 2;

                    line.length = Int32.Parse(slipData.Substring(index, 2), NumberStyles.HexNumber);
                    index += 2;

                    line.data = slipData.Substring(index, line.length * 2);
                    index += line.length * 2;

                    line.decodedData = Encoding.GetEncoding("iso-8859-9").GetString(Converter.HexStringToByteArray(line.data)).Replace(Encoding.ASCII.GetString(new byte[1]), ""); // Replaces '\0' with empty string.

                    lineList.Add(line);
                    lineCount += 1;
                }
                catch (Exception e)
                {
                    LogUtil.Error("slip line parse error", e);
                    break;
                }
            }

            return lineList;
        }

        /// <summary>
        /// The input is read as bare hex digits with the invariant culture, so "20" gives "Gunsonu
        /// yapilmali" while "0x20" fails to parse and gives "Gecersiz Dahili Hata Kodu".
        /// </summary>
        public static String GetDahiliHataKodu(String hex)
        {
            int tagval;

            bool result = int.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out tagval);
            if (!result)
            {
                return "Gecersiz Dahili Hata Kodu";
            }

            switch (tagval)
            {
                case 0x00:
                    return "Basarili";
                case 0x10:
                    return "Baglanti kurulamadi";
                case 0x11:
                    return "Cevap alinamadi";
                case 0x20:
                    return "Gunsonu yapilmali";
                case 0x21:
                    return "Gunsonu hatali";
                case 0x30:
                    return "Terminal keyleri yuklenmeli";
                case 0x31:
                    return "Terminal kurulumu yapilmali";
                case 0x32:
                    return "Terminal key exchange yapilmali";
                case 0x33:
                    return "Terminal parametreleri yuklenmeli/guncellenmeli";
                case 0x40:
                    return "Islem batch icerisinde bulunamadi";
                case 0x41:
                    return "islem batche kaydedilemedi";
                case 0x42:
                    return "Islem batch icerisinde var ancak slip verilemiyor";
                case 0x43:
                    return "Batch icerisinde islem yok";
                case 0x50:
                    return "Kullanici kesti";
                case 0x51:
                    return "Kullanici zaman asimi";
                case 0x60:
                    return "BKM ID bulunamadi";
                case 0x70:
                    return "Hatali deger/mesaj icerigi";
                case 0x71:
                    return "Hatali/eksik mesaj";
                case 0x72:
                    return "Eksik mesaj (MultiMerchant uygulamalarda Merchant ID ve Terminal ID gonderilmelidir)";
                default:
                    return "Tanimsiz Dahili Hata Kodu";
            }
        }
        /// <summary>
        /// Uses the same parsing. Only 01, 02, 03, 04 and 08 have texts, so an input such as "05"
        /// gives "Tanimsiz Slip Tipi".
        /// </summary>
        public static String GetSlipTipi(String hex)
        {
            int tagval;

            bool result = int.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out tagval);
            if (!result)
            {
                return "Gecersiz Slip Tipi";
            }

            switch (tagval)
            {
                case 0x01:
                    return "Isyeri Nushasi";
                case 0x02:
                    return "Kart Sahibi Nushasi";
                case 0x03:
                    return "Kart Sahibi ve Isyeri Nushasi";
                case 0x04:
                    return "Gunsonu raporu";
                case 0x08:
                    return "Hata slibi";
                default:
                    return "Tanimsiz Slip Tipi";
            }
        }
        /// <summary>
        /// Uses the same parsing. Values 00 to 09 map one-to-one, "1E" and "1F" cover the QR steps,
        /// and anything else gives the undefined text.
        /// </summary>
        public static String GetUygulamaAkisBilgisi(String hex)
        {
            int tagval;

            bool result = int.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out tagval);
            if (!result)
            {
                return "Gecersiz Uygulama Akis Bilgisi";
            }

            switch (tagval)
            {
                case 0x00:
                    return "Sistem Bosta";
                case 0x01:
                    return "Kart Okundu";
                case 0x02:
                    return "Kart Cikartildi";
                case 0x03:
                    return "Pin Giriniz";
                case 0x04:
                    return "Pin Girildi";
                case 0x05:
                    return "Pin Girilmedi";
                case 0x06:
                    return "Online Baglanti Kuruluyor";
                case 0x07:
                    return "Online Cevap Bekleniyor";
                case 0x08:
                    return "Online Cevap Alindi";
                case 0x09:
                    return "Islem Tamamlandi";
                case 0x1E:
                    return "QR Kod Okutunuz";
                case 0x1F:
                    return "QR Kod Okutuldu";
                default:
                    return "Tanimsiz Uygulama Akis Bilgisi";
            }
        }

        /// <summary>
        /// Each 4-byte record holds a 2-byte acquirer id followed by a 2-byte status. The integer
        /// division ignores trailing bytes, so 10 bytes give two entries and the last 2 bytes are
        /// dropped. An unknown acquirer gets an empty BankName.
        /// </summary>
        public static List<QrBankListResponse> ParseQrBankList(string hex)
        {
            List<QrBankListResponse> list = new List<QrBankListResponse>();

            byte[] arr = Converter.HexStringToByteArray(hex);
            int length = 4;

            int count = arr.Length / length;
            for (int i = 0; i < count; i++)
            {
                QrBankListResponse banka = new QrBankListResponse();

                int ind = i * length;
                byte[] acqID = new byte[2];
                acqID[0] = arr[ind];
                ++ind;
                acqID[1] = arr[ind];
                ++ind;

                byte[] statusCode = new byte[2];
                statusCode[0] = arr[ind];
                ++ind;
                statusCode[1] = arr[ind];

                banka.AcqId = Converter.ByteArrayToHexString(acqID);
                banka.BankName = getBankStringWithAcq(acqID);
                banka.StatusCode = Converter.ByteArrayToHexString(statusCode);

                list.Add(banka);
            }
            return list;
        }
    }
}
