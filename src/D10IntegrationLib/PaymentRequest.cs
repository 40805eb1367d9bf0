/*
 * One request to the POS. IslemTipi and SatisTipi choose the operation, and each member with a
 * Tlv.Tag attribute names the tag its value goes under. IstekReferansNumarasi, GelismisOdemeAdimi,
 * DurumMesajlariAlinsin and GelismisOdemedePuanBilgileriAlinsin are copied by D10OperationMethod
 * into static D10Bootstrapper state. Some tag ids are shared by two members. JsonProperty settings
 * leave some members out of JSON when they hold their default value.
 */
using Newtonsoft.Json;
using D10IntegrationLib.Models;
using System.Collections.Generic;

namespace D10IntegrationLib
{
    public class PaymentRequest
    {
        /// <summary>
        /// Matched against the ApiConstants IslemTipi keys; the eot value bypasses the
        /// single-request guard in D10Operation.
        /// </summary>
        public string IslemTipi;
        /// <summary>
        /// Matched against the ApiConstants SatisTipi keys; the Belbim read needs an exact ==
        /// match.
        /// </summary>
        public string SatisTipi;

        internal bool IsInternalConfigCall = false;

        /// <summary>
        /// Internal. D10OperationMethod adds 0x400 to this to get the reply tag it expects, and the
        /// Belbim branch compares it with BelbimKartokumaIstegi.
        /// </summary>
        [Tlv.Tag((int)Defines.TagValues.IslemDonguTipi)]
        internal int OperationType { set; get; }

        [Tlv.Tag((int)Defines.TagValues.KartPrefixi)]
        public string CardPrefix { get; set; }

        /// <summary>
        /// Tutar tagi her zaman 2 haneli formatta gonderilmelidir.
        /// D10_Interface dokumaninda
        /// </summary>
        [Tlv.Tag((int)Defines.TagValues.Tutar)]
        public string Tutar { get; set; }

        /// <summary>
        /// Uses the same IslemDonguTipi tag as OperationType; being nullable, it may be left unset.
        /// </summary>
        [Tlv.Tag((int)Defines.TagValues.IslemDonguTipi)]
        public int? TagSaleType { get; set; }
        
        [Tlv.Tag((int)Defines.TagValues.BatchNo)]
        public string BatchNo { get; set; }

        [Tlv.Tag((int)Defines.TagValues.StanNo)]
        public string StanNo { get; set; }

        [Tlv.Tag((int)Defines.TagValues.AcquirerBankaId)]
        public string AcquirerBankaId { get; set; }

        [Tlv.Tag((int)Defines.TagValues.IssuerBankaId)]
        public string IssuerId { get; set; }

        /// <summary>
        /// Onprovizyon islemleri icin kullanilir
        /// </summary>
        [Tlv.Tag((int)Defines.TagValues.OtorizasyonKodu)]
        public string OtorizasyonKodu { get; set; }

        /// <summary>
        /// Issveren referans numarasi
        /// </summary>
        [Tlv.Tag((int)Defines.TagValues.ReferansNo)]
        public string ReferansNo { get; set; }

        [Tlv.Tag((int)Defines.TagValues.IslemTarihi)]
        public string IslemTarihi { get; set; }

        [Tlv.Tag((int)Defines.TagValues.IslemSaati)]
        public string IslemSaati { get; set; }

        [Tlv.Tag((int)Defines.TagValues.MerchantId)]
        public string MerchantId { get; set; }

        [Tlv.Tag((int)Defines.TagValues.TerminalId)]
        public string TerminalId { get; set; }
        
        [Tlv.Tag((int)Defines.TagValues.KurKod)]
        public string KurKodu { get; set; }

        /// <summary>
        /// Taksitli satis veya taksit zorunlu olan yemek kartlarinda tagi gonderilmelidir.
        /// </summary>
        [Tlv.Tag((int)Defines.TagValues.TaksitSayisi)]
        public string TaksitSayisi { get; set; }

        /// <summary>
        /// 00 : Slip yaziciya basilir, pinpad e slip gonderilmez
        /// 01 : Slip yaziciya basilir, pinad e de gonderilir
        /// 02 : Slip yazulmaz ve pinpad e gonderilir
        /// 03 : Slip yazulmaz ve pinpad e gonderilmez
        /// 04 : Her iki tarafada duz metin olarak slip gonderilir
        /// </summary>
        [Tlv.Tag((int)Defines.TagValues.SlipTipi)]
        public string SlipType { get; set; }

        /// <summary>
        /// Bu deger 1 gonderildiginde, bakim ekranina gecmek yerine EDC ana ekranina gecer
        /// </summary>
        [Tlv.Tag((int)Defines.TagValues.BakimModu)]
        public string BakimModu { get; set; }

        /// <summary>
        /// Kartsiz islemlerin iade edilmesi icin gerekli
        /// </summary>
        [Tlv.Tag((int)Defines.TagValues.KartsizIslemlerlerRefNo)]
        public string KartsizIslemlerRefNo { get; set; }



        /// <summary>
        /// Murekkeple slip basimi (D10 erroe 40)
        /// </summary>
        [Tlv.Tag((int)Defines.TagValues.EcrOption)]
        public EcrOptions EcrOption { get; set; }

        private string ecrSecenekleriHex;

        public string EcrSecenekleriHex
        {
            get
            {
                return ecrSecenekleriHex;
            }
            // Non-empty values are left-padded with '0' to eight characters, so "1A" is stored as
            // "0000001A". Values of eight or more characters are kept as given.
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    ecrSecenekleriHex = value.PadLeft(8, '0');
                }
                else
                {
                    // Null and empty strings are stored unchanged.
                    ecrSecenekleriHex = value;
                }
            }
        }

        /// <summary>
        /// Uses the same SlipTipi tag as the public string SlipType.
        /// </summary>
        [Tlv.Tag((int)Defines.TagValues.SlipTipi)]
        internal byte SlipOption { get; set; }

        /// <summary>
        /// Sadece poslink port uzerinden erisilebilen cihazlar icin izlenmelidir.(Slip yazma dogrudan slip merkezine yapilmalidir)
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// Bu alanin biri gonderilmesi zorunludur
        /// </summary>
        public string IstekReferansNumarasi { get; set; }

        /// <summary>
        /// 48 veya 40
        /// </summary>
        [Tlv.Tag((int)Defines.TagValues.SlipSatiriKarakterSayisi)]
        public int? SlipSatiriKarakterSayisi { get; set; }
        
        /// <summary>
        /// 'OdemeBaslat' veya 'OdemeBitir'
        /// </summary>
        public string GelismisOdemeAdimi { set; get; }

        /// <summary>
        /// Detay icin => Documents/114602FRM0058_d10IntegrationApi-Gelismis-Odeme-Uzerinden-Puan-Kullanimi.pdf
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool GelismisOdemedePuanBilgileriAlinsin { set; get; }

        /// <summary>
        /// Copied into D10Bootstrapper.CurrPosDurumBilgilendirmeGondersinMi for the current
        /// request.
        /// </summary>
        public bool DurumMesajlariAlinsin { set; get; }

        [Tlv.Tag((int)Defines.TagValues.HariciCihazUreticiMarkası)]
        public string HariciCihazUreticiMarkasi { get; set; }

        [Tlv.Tag((int)Defines.TagValues.HariciCihazModeli)]
        public string HariciCihazModeli { get; set; }

        [Tlv.Tag((int)Defines.TagValues.HariciCihazSeriNumarası)]
        public string HariciCihazSeriNumarasi { get; set; }

        [Tlv.Tag((int)Defines.TagValues.HariciCihazUygulamaVersiyonu)]
        public string HariciCihazUygulamaVersiyonu { get; set; }

        [Tlv.Tag((int)Defines.TagValues.HariciReferansNo)]
        public string HariciReferansNo { get; set; }

        [Tlv.Tag((int)Defines.TagValues.HariciIsyeriNo)]
        public string HariciIsyeriNo { get; set; }

        [Tlv.Tag((int)Defines.TagValues.KurumKodu)]
        public string KurumKodu { get; set; }

        [Tlv.Tag((int)Defines.TagValues.AltIslemTipi)]
        public int? AltIslemTipi { get; set; }

        [Tlv.Tag((int)Defines.TagValues.ProfitCenter)]
        public string ProfitCenter { get; set; }

        [Tlv.Tag((int)Defines.TagValues.HariciIslemIsmi)]
        public string HariciIslemIsmi { get; set; }

        [Tlv.Tag((int)Defines.TagValues.HariciKurumKodu)]
        public string HariciKurumKodu { get; set; }

        [Tlv.Tag((int)Defines.TagValues.SaticiIbanNumarasi)]
        public string SaticiIbanNumarasi { get; set; }

        [Tlv.Tag((int)Defines.TagValues.SaticiUnvanBilgisi)]
        public string SaticiUnvanBilgisi { get; set; }

        [Tlv.Tag((int)Defines.TagValues.KullanilacakPuanBilgi)]
        public List<PuanSecimBilgi> KullanilacakPuanBilgi { set; get; }

        /// <summary>
        /// Left out of JSON when it is 0, the int default.
        /// </summary>
        [Tlv.Tag((int)Defines.TagValues.BilgiSorguTipi)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int BilgiSorguTipi { set; get; }

        [Tlv.Tag((int)Defines.TagValues.TemassizOncelikliBankaListesi)]
        public List<TemassizOncelikliBanka> TemassizOncelikliBankaListesi { set; get; }

        /// <summary>
        /// In a Belbim card read, a non-empty value makes the API expect a continue tag. Null or
        /// empty ends the read after one exchange by sending EOT.
        /// </summary>
        [Tlv.Tag((int)Defines.TagValues.BelbimCommandData)]
        public string BelbimCommandData { get; set; }

        [Tlv.Tag((int)Defines.TagValues.OrjinalIslemTutari)]
        public string OrjinalIslemTutari { get; set; }

        [Tlv.Tag((int)Defines.TagValues.EsnekVeri)]
        public string EsnekVeri { get; set; }

        [Tlv.Tag((int)Defines.TagValues.GuvenliKoparmaSifresi)]
        public string GuvenliKoparmaSifresi { get; set; }

        /// <summary>
        /// Left out of JSON when it is false.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool GuvenliKoparmaSifresiniSifirla { get; set; }

        public TestSenaryolari TestSenaryolari { get; set; }
    }
}
