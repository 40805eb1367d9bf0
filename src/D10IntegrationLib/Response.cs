/*
 * A plain code-and-description pair, shaped like Result but without a factory.
 */
namespace D10IntegrationLib
{
    public class Response
    {
        public int ResultCode { get; set; }
        public string ResultDesc { get; set; }
    }
}
