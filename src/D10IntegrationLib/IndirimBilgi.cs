/*
 * Holds one entry: a numeric type code, its text and kullanilanIndirim as a string.
 */
namespace D10IntegrationLib
{
    public class IndirimBilgi
    {
        public int tip { get; set; }         // TypeCode
        public string tipAciklamasi { get; set; }       // ascii
        public string kullanilanIndirim { get; set; }   // string

    }
}
