/*
 * One record filled by ParsePuanBilgi, with points written with a decimal point.
 */
namespace D10IntegrationLib
{
    public class PuanBilgi
    {
        public int tip { get; set; }
        public string aciklama { get; set; } // ascii

        public string kullanilabilirPuan { get; set; } // ascii
    }
}
