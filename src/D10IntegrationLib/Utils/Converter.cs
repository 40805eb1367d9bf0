/*
 * Converts between hex text and byte arrays, and between objects and XML text using XmlSerializer.
 */
namespace D10IntegrationLib.Utils {
    using System;
    using System.IO;
    using System.Xml;
    using System.Xml.Serialization;
    public static class Converter {
        /// <summary>
        /// Reads two characters per byte, so "0A1F" gives 0x0A, 0x1F; an odd length makes the last
        /// Substring call throw.
        /// </summary>
        public static byte[] HexStringToByteArray(string hex) {
            int chars = hex.Length;               // get the string length
            byte[] bytes = new byte[chars / 2];   //reserve half the size in bytes
            for (int i = 0; i < chars; i += 2)
                bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);  //grab two chars at a time while bumping counter
            return bytes;
        }
        /// <summary>
        /// Returns uppercase hex with no separators; for example, 0x0A, 0x1F gives "0A1F".
        /// </summary>
        public static string ByteArrayToHexString(byte[] bytes) {
            var hex = BitConverter.ToString(bytes);
            return hex.Replace("-", "");
        }
        public static string ObjectToXmlString(object obj) {
            StringWriter str = new StringWriter();
            XmlTextWriter xmlTxtWriter = null;
            XmlSerializer serializer = new XmlSerializer(obj.GetType());
            xmlTxtWriter = new XmlTextWriter(str);
            serializer.Serialize(xmlTxtWriter, obj);
            // StringWriter keeps its text after Close, so ToString still returns the serialized
            // XML.
            str.Close();
            xmlTxtWriter.Close();
            return str.ToString();
        }

        /// <summary>
        /// Extension method on string. XmlResolver is set to null, so the reader resolves no
        /// external resources while deserializing.
        /// </summary>
        public static T XmlStringToObject<T>(this string xml) {
            StringReader strReader = null;
            XmlTextReader xmlReader = null;
            strReader = new StringReader(xml);
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            xmlReader = new XmlTextReader(strReader);
            xmlReader.XmlResolver = null;
            T obj = (T)serializer.Deserialize(xmlReader);
            xmlReader.Close();
            strReader.Close();
            return obj;
        }
    }
}
