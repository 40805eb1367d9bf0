/*
 * Byte and text conversions for the link layer: hex and ASCII text, big-endian tag and
 * frame-length handling, BER-style TLV lengths, and a CRC-16 over frame data.
 */
namespace D10IntegrationLib.Utils {
    using System;
    using System.Runtime.CompilerServices;
    using System.Text;
    public static class ConvertUtils {
        /// <summary>
        /// iso-8859-9 (Turkce) kod sayfasi .NET'te ayrica kaydedilmelidir; kutuphane yuklenirken bir kez yapilir.
        /// </summary>
#pragma warning disable CA2255 // kutuphane kendi kod sayfasini, hicbir public cagridan once kaydeder
        [ModuleInitializer]
        internal static void RegisterCodePages() {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }
#pragma warning restore CA2255

        public static string BytesToHex(this byte[] data) {
            return Converter.ByteArrayToHexString(data);
        }

        public static string BytesToHex(byte[] data, int offset, int count) {
            // BitConverter writes "0A-FF" and dropping the dashes gives "0AFF". It throws if
            // offset + count runs past the array.
            return BitConverter.ToString(data, offset, count).Replace("-", "");
        }

        public static string BytesToAscii(byte[] data) {
            return Encoding.ASCII.GetString(data);
        }

        public static byte[] AsciiToBytes(string text) {
            return Encoding.ASCII.GetBytes(text);
        }

        /// <summary>
        /// Little-endian: en dusuk byte basta.
        /// </summary>
        public static byte[] IntegerToBytes(int value) {
            // e.g. 0x12345678 gives 78 56 34 12.
            return new byte[] { (byte)value, (byte)(value >> 8), (byte)(value >> 16), (byte)(value >> 24) };
        }

        /// <summary>
        /// Cerceve uzunlugu: 2 byte, big-endian.
        /// </summary>
        public static int GetTlvLenPartAsInt(byte[] lenPart) {
            // e.g. {0x01, 0x2C} gives 300. The array needs at least two bytes.
            return (lenPart[0] << 8) | lenPart[1];
        }

        public static byte[] GetTlvTagAsBytes(int tag) {
            // Leading zero bytes are dropped: 0xDFEE0E gives DF EE 0E, 0x9F02 gives 9F 02, and 0
            // gives 00. Bits above the third byte are lost.
            if ((tag >> 16) != 0)
                return new byte[] { (byte)(tag >> 16), (byte)(tag >> 8), (byte)tag };
            if ((tag >> 8) != 0)
                return new byte[] { (byte)(tag >> 8), (byte)tag };
            return new byte[] { (byte)tag };
        }

        public static int GetTlvTagAsInt(byte[] tagPart) {
            int tag = 0;
            // This is the inverse of GetTlvTagAsBytes: DF EE 0E gives 0xDFEE0E.
            foreach (byte b in tagPart)
                tag = (tag << 8) | b;
            return tag;
        }

        /// <summary>
        /// data uzunlugunun BER kodlamasi: 0x80 altinda 1 byte, 0x100 altinda 0x81 n, digerlerinde 0x82 hi lo.
        /// </summary>
        public static byte[] CalculateTlvLenPart(byte[] data) {
            int len = data.Length;
            if (len < 0x80)
                return new byte[] { (byte)len };
            // e.g. 200 bytes gives 81 C8 and 300 gives 82 01 2C. Above 0xFFFF only the low 16 bits
            // are written.
            if (len < 0x100)
                return new byte[] { 0x81, (byte)len };
            return new byte[] { 0x82, (byte)(len >> 8), (byte)len };
        }

        /// <summary>
        /// CRC-16/CCITT-FALSE (poly 0x1021, init 0xFFFF), yuksek byte basta.
        /// </summary>
        public static byte[] CalculateCRC16(byte[] data) {
            ushort crc = 0xFFFF;
            foreach (byte b in data) {
                // Each byte enters the top of the register and leaves it high bit first. The
                // ushort cast drops bit 16 after every shift.
                crc ^= (ushort)(b << 8);
                for (int i = 0; i < 8; i++)
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
            }
            return new byte[] { (byte)(crc >> 8), (byte)crc };
        }
    }
}
