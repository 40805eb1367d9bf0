/*
 * One ParseQrBankList entry: hex acquirer id, looked-up name, hex status.
 */
namespace D10IntegrationLib
{
    public class QrBankListResponse
    {
        public string AcqId { get; set; }
        public string BankName { get; set; }
        public string StatusCode { get; set; }
    }
}
