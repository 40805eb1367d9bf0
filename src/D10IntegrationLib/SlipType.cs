/*
 * Slip kind codes; the value 3 is the sum of 1 and 2.
 */
namespace D10IntegrationLib
{
    public enum SlipType
    {
        Isyeri_Nushası = 1,
        Kart_Sahibi_Nushasi = 2,
        Kart_Sahibi_Ve_Işyeri_Nushasi = 3,
        Gunsonu_Raporu = 4,
        Hata_Slibi = 8
    }
}
