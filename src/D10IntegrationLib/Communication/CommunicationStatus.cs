/*
 * Outcome codes that ReceiveData reports inside its returned packet.
 */
namespace D10IntegrationLib.Communication
{
    public enum CommunicationStatus
    {
        Success = 0,
        Timeout = 1,
        NoConnection = 2
    }
}
