/*
 * Four boolean switches, one for each EOT or TIMEOUT case in the Odeme or Kaydet reply.
 */
namespace D10IntegrationLib
{
    public class TestSenaryolari
    {
        public bool OdemeCevabindaEOTKesintisi { get; set; }
        public bool OdemeCevabindaTIMEOUTKesintisi { get; set; }
        public bool KaydetCevabindaEOTKesintisi { get; set; }
        public bool KaydetCevabindaTIMEOUTKesintisi { get; set; }
    }
}
