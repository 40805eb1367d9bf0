/*
 * Byte-array helpers for fill, copy, compare and ASCII-digit/BCD conversion, working on explicit
 * offsets and counts. Only SubArray checks bounds itself.
 */
namespace D10IntegrationLib.Utils {
    using System;
    public class ByteUtils {
        public static void Memset(byte[] array, byte val, int len, int startIdx = 0) {
            for (int i = startIdx + len, j = startIdx; j < i; j++)
                array[j] = val;
        }

        public static byte[] SubArray(byte[] input, int idx, int len) {
            if (idx + len > input.Length)
                throw new Exception("idx+len exceeds length of input buffer");
            var ret = new byte[len];
            for (int i = 0; i < len; i++)
                ret[i] = input[idx + i];
            return ret;
        }

        /// <summary>
        /// Same result as SubArray, but without its check, so an out-of-range span throws
        /// IndexOutOfRangeException from the loop instead.
        /// </summary>
        public static byte[] ByteCopy(byte[] input, int idx, int len) {
            var ret = new byte[len];
            for (int i = 0; i < len; i++)
                ret[i] = input[idx + i];
            return ret;
        }

        public static void MemCpy(byte[] dstArr, byte[] sourceArr, int len, int dstStartIdx = 0, int srcIdx = 0) {
            for (int i = 0; i < len; i++)
                dstArr[i + dstStartIdx] = sourceArr[i + srcIdx];
        }

        public static bool Memcmp(byte[] arr1, byte[] arr2, int len, int srcIdx = 0, int dstIdx = 0) {
            for (int i = 0; i < len; i++)
                if (arr1[i + srcIdx] != arr2[i + dstIdx])
                    return false;
            return true;
        }
        /// <summary>
        /// Packs pairs of ASCII digits into BCD in place, filling the first length/2 bytes.
        /// Example: '1','2','3','4' becomes 0x12, 0x34. An odd length reads temp[length], which
        /// throws if the array is exactly that long.
        /// </summary>
        public static void AsciiNumsToBcd(byte[] temp, int length) {
            for (int i = 0; i < length; i += 2) {
                temp[i / 2] = (byte)(temp[i] - 0x30);
                temp[i / 2] = (byte)(temp[i / 2] << 4);
                temp[i / 2] |= (byte)(temp[i + 1] - 0x30);
            }
        }

        /// <summary>
        /// Appends two characters per byte to chToAsc, high nibble first, so 0x12 adds "12".
        /// Nibbles above 9 give characters after '9', such as ':' for 0xA.
        /// </summary>
        public static void bcd2Ascii(byte[] byFromBcd, ref string chToAsc, int usFromLen) {
            for (int i = 0; i < usFromLen; i++) {
                chToAsc += ((char)((byFromBcd[i] >> 4) + 0x30)).ToString();
                chToAsc += ((char)((byFromBcd[i] & 0xF) + 0x30)).ToString();
            }
        }
    }
}
