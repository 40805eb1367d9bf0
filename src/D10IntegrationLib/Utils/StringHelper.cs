/*
 * Thin wrappers over string. Compare is ordinal and case-insensitive ("abc" equals "ABC"), and
 * PadLeft throws on a null string.
 */
namespace D10IntegrationLib.Utils {
    using System;
    public static class StringHelper {
        public static bool Compare(string a, string b) {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsNullOrEmpty(string s) {
            return string.IsNullOrEmpty(s);
        }

        public static string PadLeft(string s, int totalWidth, char paddingChar) {
            return s.PadLeft(totalWidth, paddingChar);
        }
    }
}
