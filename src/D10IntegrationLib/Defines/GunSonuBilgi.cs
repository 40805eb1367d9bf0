/*
 * Parses a hex string of fixed-size records into GunSonuBilgi objects, cutting each record by the
 * LayoutAttribute offsets on its public fields. One record size is picked from the total length,
 * and every record in the string is read with that size. Fields marked ascii are decoded from
 * bytes as ISO-8859-9 with NUL characters removed. The others, including the bcd Tutar, keep their
 * hex text.
 */
using D10IntegrationLib.Tlv;
using D10IntegrationLib.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace D10IntegrationLib.Defines
{
    public class GunSonuBilgi
    {
        [Layout(0, 2, null)]
        public String AcquirerId;
        [Layout(2, 15, "ascii")]
        public String MerchantId;
        [Layout(17, 8, "ascii")]
        public String TerminalId;
        [Layout(25, 2, null)]
        public String DahiliHataKodu;
        [Layout(27, 3, "ascii")]
        public String ToplamIslemSayisi;
        [Layout(30, 6, "bcd")]
        public String Tutar;

        /// <summary>
        /// These are record sizes in bytes. The 39-byte form is the 36-byte layout plus a 3-byte
        /// batch number at its end.
        /// </summary>
        private static int instanceWithoutBatchLength = 36;
        private static int instanceWithBatchLength = 39;

        public String BatchNo;


        public static List<GunSonuBilgi> GetGunsonuList(String hexVal)
        {
            List<GunSonuBilgi> result = new List<GunSonuBilgi>();

            int byteLength = 0;
            // The 39-byte size (78 hex characters) is tried first. A length divisible by both 78
            // and 72, such as 936, is therefore read as twelve 39-byte records. A length of 144
            // fails 78 and passes 72, giving two 36-byte records, and an empty string gives an
            // empty list.
            if (hexVal.Length % (instanceWithBatchLength * 2) == 0)
            {
                byteLength = instanceWithBatchLength * 2;
            }
            else if (hexVal.Length % (instanceWithoutBatchLength * 2) == 0)
            {
                byteLength = instanceWithoutBatchLength * 2;
            }
            else
            {
                // A length matching neither size returns null rather than an empty list, so
                // callers must handle both.
                LogUtil.Warn("can not parse gunsonu list. length of incoming data is not supported data :" + hexVal);
                return null;
            }

            for(int index = 0; index < hexVal.Length;index+=byteLength)
            {
                String unit = hexVal.Substring(index, byteLength);
                GunSonuBilgi gunSonuBilgi = new GunSonuBilgi();

                var members = gunSonuBilgi.GetType().GetFields();

                foreach (var mi in members)
                {
                    var att = mi.GetCustomAttributes(false).OfType<LayoutAttribute>().LastOrDefault();
                    if (att != null)
                    {
                        String value = unit.Substring(att.Index * 2, att.Length * 2);
                        if (att.Encoding == "ascii")
                        {
                            mi.SetValue(gunSonuBilgi, System.Text.Encoding.GetEncoding("iso-8859-9").GetString(Converter.HexStringToByteArray(value)).Replace(System.Text.Encoding.ASCII.GetString(new byte[] { 0x00 }),""));
                        }
                        else
                        {
                            mi.SetValue(gunSonuBilgi, value);
                        }
                    }
                }

                // BatchNo carries no Layout attribute, so the reflection loop above skips it. It
                // is taken here from the last 6 hex characters, i.e. bytes 36 to 38.
                if(byteLength == instanceWithBatchLength * 2)
                {
                    gunSonuBilgi.BatchNo = unit.Substring(byteLength - 6, 6);
                }

                result.Add(gunSonuBilgi);

            }
            return result;
        }
    }
}
