/*
 * Numeric codes for the serial and TCP/IP transport kinds.
 */
namespace D10IntegrationLib.Communication
{
    public enum CommunicationType
    {
        SERIAL = 1,
        TCPIP = 2
    }
}
