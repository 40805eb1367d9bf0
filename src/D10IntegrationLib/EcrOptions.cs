/*
 * Plain set of boolean options attached to the request. SetInternalConfig reads five of them to
 * set mask bits: SliplerPostaBasilacak byte 3 0x10, DigitalSlipDestekleniyor byte 2 0x10,
 * PosDurumBilgilendirmeMesajiGondersin byte 3 0x04,
 * BilgiSorguMesajiIcerisindePuanBilgileriGonderilsin byte 2 0x01, PosBilgiSorguMesajiGondersin
 * byte 3 0x08.
 */
namespace D10IntegrationLib
{
    public class EcrOptions
    {
        public bool OtomatikGunSonuKasadanBaslatilacak { get; set; }
        public bool OtomatikUzaktanYuklemeParametreSadeceKasadanBaslatilacak { get; set; }

        public bool PosDurumBilgilendirmeMesajiGondersin { get; set; }
        public bool PosBilgiSorguMesajiGondersin { get; set; }
        public bool SliplerPostaBasilacak { get; set; }

        public bool UnattendedPos { get; set; }

        public bool TusTakimiKilitlenmesin { get; set; }

        public bool BankaListesindeTumBankaListesiGonderilsin { get; set; }
        public bool BilgiSorguMesajiIcerisindePuanBilgileriGonderilsin { get; set; }

        public bool GrafikLogoDestekleniyor { get; set; }
        public bool IadeIslemMenusuDestekleniyor { get; set; } //IPT
        public bool OdemeEkranindaQRMesajiGosterilmesin { get; set; } //IPT
        public bool DigitalSlipDestekleniyor { get; set; } //IPT
    }
}
