/*
 * Holds zero-filled byte buffers: two bytes each for acqId and errorCode, and nine for version.
 */
using log4net;
using D10IntegrationLib.Utils;

namespace D10IntegrationLib.Defines
{
   public class ApplicationInfo
    {
        public  byte[] acqId = new byte[2];
        public  byte[] errorCode = new byte[2];
        public  byte[] version = new byte[9];
    }
}
