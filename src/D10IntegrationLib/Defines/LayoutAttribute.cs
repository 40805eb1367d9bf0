/*
 * Marks a field with its byte offset, byte length and optional encoding inside a fixed-size record
 * read by the reflection-based list parsers.
 */
namespace D10IntegrationLib.Defines
{
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class LayoutAttribute : System.Attribute
    {
        public int Index { get; }
        public int Length { get; }
        public string Encoding { get; }

        public LayoutAttribute(int index, int length, string encoding = null)
        {
            this.Index = index;
            this.Length = length;
            this.Encoding = encoding;
        }
    }
}
