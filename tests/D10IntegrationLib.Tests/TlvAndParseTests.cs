/*
 * Checks the TLV helpers, frame building, byte comparison, the hex text parsers and the TCP server
 * against hand-built inputs. The expected bytes are worked out in the assertions. Before use, the
 * two helpers give the native packet and tag structs 4096-byte buffers. AppendData and FindTag
 * share one packet, so the lookups read what was appended. The TCP test binds to a free loopback
 * port found by a throwaway listener and runs twice to show that a closed server opens again.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using D10IntegrationLib;
using D10IntegrationLib.Communication;
using D10IntegrationLib.Defines;
using D10IntegrationLib.Native;
using D10IntegrationLib.Utils;
using Xunit;

namespace D10IntegrationLib.Tests
{
    public class TlvAndParseTests
    {
        /// <summary>
        /// Starts an empty packet with a 4096-byte data buffer that AppendData writes into while
        /// advancing Length.
        /// </summary>
        static NativeFunctions.TlvPacket NewPacket()
        {
            return new NativeFunctions.TlvPacket { Length = 0, Data = new byte[4096] };
        }

        /// <summary>
        /// Gives FindTag and ParseData a 4096-byte value buffer to copy into.
        /// </summary>
        static NativeFunctions.TagData NewTagData()
        {
            return new NativeFunctions.TagData { Value = new byte[4096] };
        }

        [Fact]
        public void AppendData_And_FindTag_Handle_One_Two_And_Three_Byte_Tags_With_Ber_Lengths()
        {
            var packet = NewPacket();
            // The bytes run 0..255 and then 0..43, long enough that lengths of 200 and 300 need
            // the long length form.
            byte[] big = Enumerable.Range(0, 300).Select(i => (byte)i).ToArray();

            Assert.True(NativeFunctions.AppendData(0x5A, 2, new byte[] { 0x12, 0x34 }, ref packet));
            Assert.True(NativeFunctions.AppendData(0x9F02, 200, big, ref packet));
            Assert.True(NativeFunctions.AppendData(0xDFEE0E, 300, big, ref packet));
            // A length under 128 takes one byte (0x02), while 200 takes 0x81 0xC8 and 300 takes
            // 0x82 0x01 0x2C: a count byte with the high bit set, followed by the big-endian
            // length.
            Assert.Equal(new byte[] { 0x5A, 0x02, 0x12, 0x34, 0x9F, 0x02, 0x81, 0xC8 }, packet.Data.Take(8).ToArray());
            // The third tag starts at 208, right after 4 bytes for the first entry and 204 for the
            // second.
            Assert.Equal(new byte[] { 0xDF, 0xEE, 0x0E, 0x82, 0x01, 0x2C }, packet.Data.Skip(208).Take(6).ToArray());
            // Each entry is tag bytes plus length bytes plus value: 1+1+2, 2+2+200 and 3+3+300,
            // 514 in all.
            Assert.Equal(4 + 204 + 306, packet.Length);

            // a tag already in the packet is not appended twice
            Assert.True(NativeFunctions.AppendData(0x5A, 2, new byte[] { 0x56, 0x78 }, ref packet));
            // Still 514: the call returns true, but the duplicate 0x5A adds nothing.
            Assert.Equal(514, packet.Length);

            var tlv = NewTagData();
            // Tags are found whatever their order or size, and the value is copied into tlv with
            // its length; a tag never appended returns false.
            Assert.True(NativeFunctions.FindTag(0xDFEE0E, ref tlv, packet));
            Assert.Equal(300, tlv.Length);
            Assert.Equal(big, tlv.Value.Take(300).ToArray());
            Assert.True(NativeFunctions.FindTag(0x9F02, ref tlv, packet));
            Assert.Equal(200, tlv.Length);
            Assert.True(NativeFunctions.FindTag(0x5A, ref tlv, packet));
            Assert.Equal(new byte[] { 0x12, 0x34 }, tlv.Value.Take(2).ToArray());
            Assert.False(NativeFunctions.FindTag(0xDFEE29, ref tlv, packet));
        }

        [Fact]
        public void ParseData_Rejects_Values_Longer_Than_The_Buffer()
        {
            var tlv = NewTagData();
            // The first input declares 144 value bytes (0x81 0x90) with only one present, the
            // second uses a three-byte length form, and both return false.
            Assert.False(NativeFunctions.ParseData(ref tlv, new byte[] { 0xDF, 0xEE, 0x0E, 0x81, 0x90, 0x01 }, 0, out _));
            Assert.False(NativeFunctions.ParseData(ref tlv, new byte[] { 0xDF, 0xEE, 0x0E, 0x83, 0x00, 0x00, 0x01 }, 0, out _));
            // With a short-form length of 1, used comes out as 4: the three tag bytes plus the one
            // length byte.
            Assert.True(NativeFunctions.ParseData(ref tlv, new byte[] { 0xDF, 0xEE, 0x0E, 0x01, 0x07 }, 0, out int used));
            Assert.Equal(4, used);
        }

        [Fact]
        public void PrepareMessage_Frames_Length_Serial_Data_And_Crc()
        {
            var packet = NewPacket();
            NativeFunctions.AppendData(0xDF8208, 3, new byte[] { 0x00, 0x00, 0x01 }, ref packet);

            // The frame is start byte 0x02, then a two-byte length 0x0017 = 23 covering the
            // 12-byte serial, the 3-byte message tag, the 1-byte packet length 0x07 and the 7
            // packet bytes, then two CRC bytes and end byte 0x03.
            byte[] frame = NativeFunctions.PrepareMessage(0xFF8A7D, packet);

            var expected = new byte[] { 0x02, 0x00, 0x17 }
                .Concat(Encoding.ASCII.GetBytes("123456789012"))
                .Concat(new byte[] { 0xFF, 0x8A, 0x7D, 0x07, 0xDF, 0x82, 0x08, 0x03, 0x00, 0x00, 0x01, 0x5A, 0x7E, 0x03 });
            Assert.Equal(expected.ToArray(), frame);
        }

        [Fact]
        public void Memcmp_Compares_From_The_Given_Offsets()
        {
            // PaymentOperation leaves an optional tag out only when each of its bytes, compared at offset i, is 0xFF
            Assert.False(ByteUtils.Memcmp(new byte[] { 0xFF, 0x01 }, new byte[] { 0xFF }, 1, 1));
            // With an offset of 1, the first call compares 0x01 to 0xFF and fails even though both
            // arrays start with 0xFF; the second call, whose arrays differ only at index 0,
            // succeeds.
            Assert.True(ByteUtils.Memcmp(new byte[] { 0x01, 0xFF }, new byte[] { 0x00, 0xFF }, 1, 1, 1));
        }

        [Fact]
        public void ParseSlipData_Reads_Format_Order_Length_And_Turkish_Text()
        {
            byte[] text = Encoding.GetEncoding("iso-8859-9").GetBytes("İŞYERİ");
            // Each line is a format byte, an order byte, a length byte and that many ISO-8859-9
            // bytes, all as hex; the second line is 01 02 03 followed by the ASCII bytes of ABC.
            string hex = "0201" + text.Length.ToString("X2") + Convert.ToHexString(text) + "010203414243";

            var lines = ParseFunctions.ParseSlipData(hex);

            Assert.Equal(2, lines.Count);
            Assert.Equal(("İŞYERİ", 2, 1), (lines[0].decodedData, lines[0].format, lines[0].order));
            // lineIndex is the line's position in the list, here 1, while format is read from the
            // data.
            Assert.Equal(("ABC", 1, 1), (lines[1].decodedData, lines[1].format, lines[1].lineIndex));
        }

        [Fact]
        public void ParsePuanBilgi_Reads_Type_Points_And_Description()
        {
            // A record is a 4-digit type, 12 digits of points and a 20-byte space-padded
            // description in hex.
            string entry = "0001" + "000000012550" + Convert.ToHexString(Encoding.ASCII.GetBytes("BONUS".PadRight(20)));

            var points = ParseFunctions.ParsePuanBilgi(entry);

            // The points gain a decimal point before the last two digits, and the description
            // comes back without its padding.
            Assert.Equal((1, "0000000125.50", "BONUS"), (points[0].tip, points[0].kullanilabilirPuan, points[0].aciklama));
            // One extra byte past the record makes the whole parse return null.
            Assert.Null(ParseFunctions.ParsePuanBilgi(entry + "00"));
        }

        [Fact]
        public void ParseQrBankList_Names_Each_Acquirer()
        {
            // Each 8 hex digits give a 4-digit acquirer id and a 4-digit status code, and the bank
            // name is looked up from the id.
            var banks = ParseFunctions.ParseQrBankList("0062000000460001");

            Assert.Equal(("0062", "Garanti Bankası", "0000"), (banks[0].AcqId, banks[0].BankName, banks[0].StatusCode));
            Assert.Equal(("0046", "Akbank", "0001"), (banks[1].AcqId, banks[1].BankName, banks[1].StatusCode));
        }

        [Theory]
        [InlineData("0000", "Basarili")]
        [InlineData("0040", "Islem batch icerisinde bulunamadi")]
        [InlineData("0099", "Tanimsiz Dahili Hata Kodu")]
        [InlineData("zz", "Gecersiz Dahili Hata Kodu")]
        public void GetDahiliHataKodu_Describes_The_Code(string hex, string text)
        {
            // A known code maps to its text, an unknown but valid hex code to the undefined-code
            // text, and non-hex input to the invalid-code text.
            Assert.Equal(text, ParseFunctions.GetDahiliHataKodu(hex));
        }

        [Fact]
        public void ParseUygulamaListesi_Writes_The_Value_As_Hex_Digits()
        {
            // The twelve bytes are a two-byte id, two zero bytes and eight ASCII bytes.
            var tlv = new NativeFunctions.TagData { Length = 12, Value = Convert.FromHexString("0062" + "0000" + "30312E30322E3033") };
            string text = "";
            var infos = new System.Collections.Generic.List<ApplicationInfo>();

            Assert.True(ParseFunctions.parseUygulamaListesi(tlv, ref text, infos));
            // All 12 bytes appear as 24 upper-case hex digits, and the first two bytes become the
            // acquirer id.
            Assert.Equal("0062000030312E30322E3033", text);
            Assert.Equal(new byte[] { 0x00, 0x62 }, infos[0].acqId);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void GetGunsonuList_Reads_Records_With_And_Without_BatchNo(bool withBatch)
        {
            // A record holds the acquirer id in hex, the 15-character merchant and 8-character
            // terminal ids as ASCII hex, four hex digits, a 3-character count as ASCII hex, a
            // 12-digit amount and, in one case, a 6-digit batch number.
            string record = "0062" + Convert.ToHexString(Encoding.ASCII.GetBytes("006200000012345D10T0062")) + "0000"
                            + Convert.ToHexString(Encoding.ASCII.GetBytes("002")) + "000000005500" + (withBatch ? "000007" : "");

            var list = GunSonuBilgi.GetGunsonuList(record + record);

            Assert.Equal(2, list.Count);
            Assert.Equal(("0062", "006200000012345", "D10T0062", "002", "000000005500"),
                         (list[1].AcquirerId, list[1].MerchantId, list[1].TerminalId, list[1].ToplamIslemSayisi, list[1].Tutar));
            Assert.Equal(withBatch ? "000007" : null, list[1].BatchNo);
            // A trailing byte that fits no record makes the parse return null.
            Assert.Null(GunSonuBilgi.GetGunsonuList(record + "00"));
        }

        [Fact]
        public void TcpServer_Keeps_A_Packet_Sent_In_Two_Chunks_Across_A_Timeout_And_Opens_Again_After_Close()
        {
            // Port 0 lets the OS pick a free port, and the probe is stopped so the server can bind
            // that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var server = new TcpServerCommunication(port.ToString());

            // The second round reopens the same server after Close, on the same port.
            for (int round = 0; round < 2; round++)
            {
                server.Open();
                using (var pos = new TcpClient("127.0.0.1", port))
                {
                    // Gives the server time to accept the client before the read starts.
                    Thread.Sleep(300); // accepted
                    // The read runs on a task so both chunks can be written while it waits for
                    // five bytes.
                    var receive = Task.Run(() => server.ReceiveData(5, 3000));
                    pos.GetStream().Write(new byte[] { 1, 2, 3 });
                    Thread.Sleep(1500); // past the one-second receive timeout: the first chunk is kept
                    pos.GetStream().Write(new byte[] { 4, 5 });

                    Assert.Equal((CommunicationStatus.Success, 5), (receive.Result.CommunicationStatus, receive.Result.ReceivedDataSize));
                    Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, receive.Result.ReceivedData);
                    server.Close();
                }
            }
        }
    }
}
