/*
 * Immutable result of one serial read: a status plus the byte count and buffer, all set once
 * through the constructor; failure results carry zero and null.
 */
namespace D10IntegrationLib.Communication
{
    public class ReceivedPacket
    {
        public CommunicationStatus CommunicationStatus { get; }
        public int ReceivedDataSize { get; }
        public byte[]  ReceivedData { get; }

        public ReceivedPacket(CommunicationStatus communicationStatus, int receivedDataSize, byte[] receivedData)
        {
            CommunicationStatus = communicationStatus;
            ReceivedDataSize = receivedDataSize;
            ReceivedData = receivedData;
        }
    }
}
