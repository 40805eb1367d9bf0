/*
 * Transaction type codes with explicit, non-contiguous values; related members sit in numeric
 * groups such as 48–49, 64–66, 80–82 and 128–129, so new members need an explicit unused value.
 */
namespace D10IntegrationLib
{
    public enum SaleTypes
    {
        SATIS = 1,
        TAKSITLI_SATIS = 2,
        PUANLI_SATIS = 3,
        ON_PROVIZYON_KAPAMA = 5,
        VADE_FARKLI_SATIS = 6,
        ON_PROVIZYON_ACMA = 7,
        APM_ODEME = 8,
        NAKIT_ISLEM = 32,
        BORC_ODEME = 33,
        IPTAL = 48,
        APM_IPTAL = 49,
        YEMEK_KARTI = 64,
        MOBIL_ODEME = 65,
        YEMEK_KARTI_IPTAL = 66,
        IADE = 80,
        ON_PROVIZYON_IADE = 81,
        APM_IADE = 82,
        CASHBACK = 96,
        SORGU = 128,
        LOYALTYCARD_MONEY = 129,
        BKM_EXPRESS = 144,
        FATURA_ODEME = 145,
        BELBIM_KART_OKUMA = 146
    }
}
