/*
 * Splits a hex string into 12-byte records of 24 hex characters each, and fills one BankList per
 * record from the LayoutAttribute offset and length on each field. AcquirerId keeps its four hex
 * characters as they are. Fields marked ascii are turned back into bytes, decoded as ISO-8859-9
 * and stripped of NUL characters.
 */
using D10IntegrationLib.Tlv;
using D10IntegrationLib.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace D10IntegrationLib.Defines
{
    public class BankList
    {
        [Layout(0, 2)]
        public String AcquirerId;
        [Layout(2, 2, "ascii")]
        public String DahiliHataKodu;
        [Layout(4, 8, "ascii")]
        public String Version;

        public static List<BankList> GetBankList(String hexVal)
        {
            List<BankList> result = new List<BankList>();

            // Only whole records are read. For a 50-character string the loop takes offsets 0 and
            // 24 and drops the last 2 characters, and an empty string gives an empty list.
            for(int index = 0; index + 24 <= hexVal.Length; index= index+24)
            {
                String unit = hexVal.Substring(index, 24);
                BankList aBankinResult = new BankList();

                var members = aBankinResult.GetType().GetFields();

                foreach (var mi in members)
                {
                    var att = mi.GetCustomAttributes(false).OfType<LayoutAttribute>().LastOrDefault();
                    if (att != null)
                    {
                        // Layout offsets and lengths count bytes, so both are doubled to index hex
                        // characters; Version at (4, 8) becomes characters 8 to 23 of the record.
                        String value = unit.Substring(att.Index * 2, att.Length * 2);
                        if (att.Encoding == "ascii")
                        {
                            mi.SetValue(aBankinResult, System.Text.Encoding.GetEncoding("iso-8859-9").GetString(Converter.HexStringToByteArray(value)).Replace(System.Text.Encoding.ASCII.GetString(new byte[] { 0x00 }), ""));
                        }
                        else
                        {
                            mi.SetValue(aBankinResult, value);
                        }
                    }
                }

                result.Add(aBankinResult);

            }
            return result;
        }

    }
}
