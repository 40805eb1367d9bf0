/*
 * Static flags that track how far the current transaction has progressed through its Odeme,
 * Kaydet, Yazdir and GunSonu requests, plus BankaCevapKodu and KaydetCevapDahiliHataKodu.
 * ResetStatus clears them only when CurrentRrn differs from LastRrn, so repeated calls for the
 * same RRN keep the recorded progress.
 */
namespace D10IntegrationLib
{
    public static class PaymentFlowStatus
    {
        public static bool OdemeIstekGonderildi { get; set; } = false;
        public static bool OdemeCevapAlindi { get; set; } = false;
        public static string BankaCevapKodu { get; set; } = "";

        public static bool KaydetIstekGonderildi { get; set; } = false;
        public static bool KaydetCevapAlindi { get; set; } = false;
        public static int KaydetCevapDahiliHataKodu { get; set; } = -1;

        public static bool YazdirIstekGonderildi { get; set; } = false;
        public static bool YazdirCevapAlindi { get; set; } = false;

        public static bool GunSonuIstekGonderildi { get; set; } = false;

        public static void ResetStatus()
        {
            // This uses plain string inequality. At startup CurrentRrn is null and LastRrn is "",
            // so the first call counts as a new transaction and resets everything.
            bool newTxn = (D10Bootstrapper.CurrentRrn != D10Bootstrapper.LastRrn);
            if (newTxn)
            {
                OdemeIstekGonderildi = false;
                OdemeCevapAlindi = false;
                BankaCevapKodu = "";

                KaydetIstekGonderildi = false;
                KaydetCevapAlindi = false;
                KaydetCevapDahiliHataKodu = -1;

                YazdirIstekGonderildi = false;
                YazdirCevapAlindi = false;

                GunSonuIstekGonderildi = false;
            }
        }
    }
}
