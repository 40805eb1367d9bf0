using D10IntegrationLib.Tlv;

namespace D10IntegrationLib.Defines
{
    public enum TxnTypes
    {
        OdemeIstekDevamEt = TagsOfFields.TAG_BILGISORGU_ISTEK, // POS odeme sirasinda kasaya bilgi sorgu gonderir, odeme sonraki cagrida devam eder
        OdemeEsnekIstekDevamEt = TagsOfFields.TAG_SERBESTMESAJ_ISTEK,
        OdemeCevapOk = TagsOfFields.TAG_ODEMEALMA_CEVAP,
        BelbimKartokumaIstegi = TagsOfFields.TAG_BILGISORGU_CEVAP
    }
}
