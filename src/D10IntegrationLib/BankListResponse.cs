namespace D10IntegrationLib
{
    /// <summary>
    /// Every field is a string, including BankStatusCode, so compare it with two-digit strings such
    /// as "00", not numbers.
    /// </summary>
    public class BankListResponse
    {
        public string BankAccId { set; get; }

        public string BankName { set; get; }

        /// <summary>
        /// 00        Banka Erisimi Acik
        /// 01        Banka Erisiminde Problem var
        /// 02        Banka Ile Iletisim Kesilmis
        /// 03        Bankanin Karsi Tarafi ile Iletisim kesilmis
        /// </summary>
        public string BankStatusCode { set; get; }

        /// <summary>
        /// Acik  veya Kapali
        /// </summary>
        public string BankStatus { set; get; }

        public string BankVersion { set; get; }
    }
}
