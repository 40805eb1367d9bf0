/*
 * Contract for a byte transport: open and close a link, send with retries, receive a fixed-size
 * packet, and cancel.
 */
namespace D10IntegrationLib.Communication
{
    public interface ICommunication
    {
        bool IsOpen();
        void Open();
        void Close();
        void ClearBuffer();
        int SendData(byte[] data, int sendRetryCount);
        ReceivedPacket ReceiveData(int expectedDataSize, int receiveTimeout);
        void CancelCurrentRequest();
    }
}
