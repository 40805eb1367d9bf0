/*
 * String, character and JSON helpers: folding Turkish letters to ASCII, remapping single code
 * points to Turkish letters, random identifiers, a bank response code test, and ConvertToJson
 * overloads that all end in one Json.NET call.
 */
namespace D10IntegrationLib.Utils {
    using System;
    using Newtonsoft.Json;
    public static class Utilities {
        /// <summary>
        /// Null or empty input is returned unchanged. ToLower uses the current culture, and six
        /// Turkish lowercase letters are replaced afterwards; under a Turkish culture, 'I' lowers
        /// to 'ı' and ends as 'i'.
        /// </summary>
        public static string ClearTurkishCharahtersLowerCase(string word) {
            if (!string.IsNullOrEmpty(word)) {
                word = word.ToLower();
                word = word
                    .Replace("ç", "c")
                    .Replace("ş", "s")
                    .Replace("ğ", "g")
                    .Replace("ı", "i")
                    .Replace("ü", "u")
                    .Replace("ö", "o");
            }
            return word;
        }
        /// <summary>
        /// Six cases return the character they receive, because 'Ç', 'ç', 'Ö', 'ö', 'Ü' and 'ü'
        /// already have codes 199, 231, 214, 246, 220 and 252. The other six change it; for
        /// example, 253 becomes 'ı' and 208 becomes 'Ğ'. Any other character passes through.
        /// </summary>
        public static char TurkishChars(char ch) {
            switch ((int)ch) {
                case 199:
                    return 'Ç';
                case 231:
                    return 'ç';
                case 208:
                    return 'Ğ';
                case 240:
                    return 'ğ';
                case 221:
                    return 'İ';
                case 253:
                    return 'ı';
                case 214:
                    return 'Ö';
                case 246:
                    return 'ö';
                case 222:
                    return 'Ş';
                case 254:
                    return 'ş';
                case 220:
                    return 'Ü';
                case 252:
                    return 'ü';
                default:
                    return ch;
            }
        }

        /// <summary>
        /// Gives 32 uppercase hexadecimal characters from a new GUID with its dashes removed.
        /// </summary>
        public static string GetRandom() {
            return Guid.NewGuid().ToString().Replace("-", "").ToUpper();
        }
        #region BANK ERRORS
        /// <summary>
        /// Exact, case-sensitive match against three codes; null or any other text, including "0",
        /// gives false.
        /// </summary>
        public static bool IsBankCodeSuccess (this string bankCode) {
            return bankCode == "00" || bankCode == "08" || bankCode == "11";
        }
        #endregion

        #region JSON
        /// <summary>
        /// NULL değerler DAHİL, default data döndürür
        /// </summary>
        public static string ConvertToJson(object obj) {
            return ConvertToJson(obj, Formatting.None, NullValueHandling.Include, DefaultValueHandling.Include);
        }
        /// <summary>
        /// NULL değerler DAHİL, default data döndürür
        /// </summary>
        public static string ConvertToJson(object obj, Formatting formatting) {
            return ConvertToJson(obj, formatting, NullValueHandling.Include, DefaultValueHandling.Include);
        }
        /// <summary>
        /// Default değerler DAHİL
        /// </summary>
        public static string ConvertToJson(object obj, Formatting formatting, NullValueHandling nullValueHandling) {
            return ConvertToJson(obj, formatting, nullValueHandling, DefaultValueHandling.Include);
        }
        /// <summary>
        /// Builds fresh settings on each call; the shorter overloads pass Include for null and
        /// default values.
        /// </summary>
        public static string ConvertToJson(object obj, Formatting formatting, NullValueHandling nullValueHandling, DefaultValueHandling defaultValueHandling) {
            JsonSerializerSettings settings = new JsonSerializerSettings() {
                Formatting = formatting,
                NullValueHandling = nullValueHandling,
                DefaultValueHandling = defaultValueHandling,
            };
            return JsonConvert.SerializeObject(obj, settings);
        }
        #endregion
    }
}
