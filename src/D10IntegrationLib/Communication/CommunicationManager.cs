/*
 * Holds one process-wide ICommunication link, built from the D10SettingsManager settings as either
 * a serial port or a TCP server, and forwards open, clear, send and receive calls to it.
 * SelectMedia must run before Open, ClearBuffer, SendData or ReceiveData, which use the link
 * without a null check, and IsSelected reports whether it has run.
 */
namespace D10IntegrationLib.Communication
{
    public class CommunicationManager
    {
        private static readonly CommunicationManager instance = new CommunicationManager();

        /// <summary>
        /// Null until SelectMedia runs, and each later call replaces it with a newly built link.
        /// </summary>
        private ICommunication communication;

        public static CommunicationManager GetInstance()
        {
            return instance;
        }

        public bool IsSelected()
        {
            return communication != null;
        }

        public void SelectMedia(CommunicationType communicationType)
        {
            D10Settings settings = D10SettingsManager.D10Settings;

            // Any type other than SERIAL selects the TCP server on the configured Ethernet port.
            if (communicationType == CommunicationType.SERIAL)
                communication = new SerialPortCommunication(settings.ComPort, settings.BaudRate, settings.DataBits, settings.Parity, settings.StopBits);
            else
                communication = new TcpServerCommunication(settings.EthernetPort);
        }

        public void Open()
        {
            communication.Open();
        }

        public void ClearBuffer()
        {
            communication.ClearBuffer();
        }

        public int SendData(byte[] data, int sendRetryCount)
        {
            return communication.SendData(data, sendRetryCount);
        }

        public ReceivedPacket ReceiveData(int expectedDataSize, int receiveTimeout)
        {
            return communication.ReceiveData(expectedDataSize, receiveTimeout);
        }

        /// <summary>
        /// Henuz bir baglanti secilmeden gelen eot istegi de normal EOT cevabi alir.
        /// </summary>
        public void CancelCurrentRequest()
        {
            // The null-conditional call makes this a no-op while no link is selected, so it cannot
            // throw here.
            communication?.CancelCurrentRequest();
        }
    }
}
