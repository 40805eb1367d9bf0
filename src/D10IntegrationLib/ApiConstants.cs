/*
 * String keys that callers put in PaymentRequest.IslemTipi and SatisTipi, plus the
 * advanced-payment step names, communication type names and money format settings.
 * D10IntegrationApi.D10OperationMethod compares IslemTipi with the odeme, gelismisodeme,
 * islemsorgu, eknusha, teknikiptal and bakimbaslat keys through StringHelper.Compare to choose how
 * it checks the POS reply. It compares SatisTipi with the Belbim key using ==.
 */
namespace D10IntegrationLib
{
    public class ApiConstants
    {
        public const string IslemTipiOdeme = "odeme";
        public const string IslemTipiGelismisOdeme = "gelismisodeme";
        public const string IslemTipiGunsonu = "gunsonu";
        public const string IslemTipiBankaListesi = "bankalistesi";
        public const string IslemTipiIslemSorgu = "islemsorgu";
        public const string IslemTipiEkNusha = "eknusha";
        public const string IslemTipiBakimBaslat = "bakimbaslat";
        public const string IslemTipiDurumBilgilendirme = "durumbilgilendirme";
        public const string IslemTipiTeknikIptal = "teknikiptal";
        public const string IslemTipiBilgiSorgu = "bilgisorgu";
        /// <summary>
        /// The member name and its value differ here; what is matched is the value shown.
        /// </summary>
        public const string IsleTipiEcrOptions = "konfigurasyon";
        public const string IslemTipiSerbestMesaj = "serbestmesaj";
        /// <summary>
        /// D10Operation checks for this key before the single-request guard, so an EOT call can go
        /// out while another request still holds the slot.
        /// </summary>
        public const string IslemTipiEot = "eot";

        public const string SatisTipiSatis = "satis";
        public const string SatisTipiTaksitliSatis = "taksitlisatis";
        public const string SatisTipiPuanliSatis = "puanlisatis";
        public const string SatisTipiOnProvizyonKapa = "onprovizyonkapa";
        public const string SatisTipiVadeFarkliSatis = "vadefarklisatis";
        public const string SatisTipiOnProvizyonAcma = "onprovizyonacma";
        public const string SatisTipiNakitIslem = "nakitislem";
        public const string SatisTipiBorcOdeme = "borcodeme";
        public const string SatisTipiIptal = "iptal";
        public const string SatisTipiYemekKarti = "yemekkarti";
        public const string SatisTipiIade = "iade";
        public const string SatisTipiMobilOdeme = "mobilodeme";
        public const string SatisTipiYemekKartiIptal = "yemekkartiiptal";
        public const string SatisTipiCashback = "cashback";
        public const string SatisTipiSorgu = "sorgu";
        public const string SatisTipiLoyaltycardMoney = "loyaltycardmoney";
        public const string SatisTipiBkmExpress = "bkmexpress";
        public const string SatisTipiFaturaOdeme = "faturaodeme";
        /// <summary>
        /// BelbimKartOkumaAkisi compares SatisTipi to this with plain ==, so the request must carry
        /// exactly this casing.
        /// </summary>
        public const string SatisTipiBelbimKartOkuma = "belbimkartokuma";
        public const string SatisTipiOnProvizyonIade = "onprovizyoniade";

        public class GelismisOdemeAdimlari
        {
            /// <summary>
            /// Values for PaymentRequest.GelismisOdemeAdimi, which D10OperationMethod copies into
            /// D10Bootstrapper.CurrGelismisOdemeAdimi before Boot.
            /// </summary>
            public const string OdemeBaslat = "odemebaslat";
            public const string OdemeBitir = "odemebitir";
        }

        // CommunicationTypes
        public const string CommTypeEthernet = "ethernet";
        public const string CommTypeSerial = "serial";

        // Money Values
        public const string DecimalSeperator = ".";
        public const int DecimalNumbersLen = 2;
    }
}
