/*
 * Holds a type code and kullanilacakPuan as a string.
 */
namespace D10IntegrationLib
{
    public class PuanSecimBilgi
    {
        public int tip { get; set; }         // TypeCode
        public string kullanilacakPuan { get; set; }

    }
}
