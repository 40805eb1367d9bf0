/*
 * One TLV entry: tag as hex text, description, raw value, optional parsed object.
 */
using D10IntegrationLib.Defines;
using D10IntegrationLib.Utils;

namespace D10IntegrationLib
{
    public class Tag
    {
        public string tag;
        public string description;
        public string value;
        public object parsedValue;
    }
}
