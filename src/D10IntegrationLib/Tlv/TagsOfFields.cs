/*
 * Gathers static lookup data for the device messages. It holds dictionaries that turn numeric
 * codes into display text, tag numbers for request, response and field items, and the fixed or
 * minimum and maximum widths of those fields. It also holds Turkish letters with their single-byte
 * codes, and point-type codes. No method runs here. The dictionaries are public static fields
 * built once when the class is first used, so a change made through one caller is seen by every
 * other.
 */
using System;
using System.Collections.Generic;
using D10IntegrationLib.Utils;

namespace D10IntegrationLib.Tlv
{
    public class TagsOfFields
    {
        /// <summary>
        /// Keys are process-type codes and are not contiguous: there is no 4, and the decimal run
        /// jumps from 8 to 32. The last three keys are hex 0x90 to 0x92, that is 144 to 146. The
        /// indexer throws KeyNotFoundException for an unlisted code, so a code outside this set
        /// needs TryGetValue or ContainsKey.
        /// </summary>
        public static Dictionary<int, string> produceProcessTypeText = new Dictionary<int, string>() { { 1, "Satis" }, {2, "Taksitli Satis"}, {3, "Puanli Satis"}, {5, "On Provizyon Kapama"}, {6, "Vade Farkli Satis"}, {7, "On Provizyon Acma"}, {8, "Apm Odeme"}, {32, "Nakit Islem"}, {33, "Borc Odeme"}, {48, "Iptal"}, {49, "Apm Iptal"}, {64, "Yemek Karti"}, {65, "Mobil Odeme"}, {66, "Yemek Karti Iptal"}, {80, "Iade"}, {81, "On Provizyon Iade"}, {82, "Apm Iade"}, {96, "Cashback"}, {128, "Sorgu"}, {129, "LoyaltyCard Money"},{0x90, "Bkm Express"}, { 0x91, "Fatura Odeme" }, { 0x92, "Belbim Kart Okuma" } };

        /// <summary>
        /// Keys are two-byte arrays written high byte first, the same width as LEN_ACQUIRERID and
        /// as the AcquirerId field of BankList and GunSonuBilgi records. The four hex characters
        /// 0102 would line up with { 0x01, 0x02 }.
        /// </summary>
        public static Dictionary<byte[], string> bankDefinesTable = new Dictionary<byte[], string>() { { new byte[] { 0x01, 0x00 }, "Adabank" }, { new byte[] { 0x00, 0x46 }, "Akbank" }, { new byte[] { 0x01, 0x43 }, "Aktif Yatırım Bankası" }, { new byte[] { 0x02, 0x03 }, "Albaraka Türk Katılım Bankası" }, { new byte[] { 0x01, 0x24 }, "Alternatif Bank" }, { new byte[] { 0x01, 0x35 }, "Anadolu Bank" }, { new byte[] { 0x00, 0x91 }, "Arap Türk Bankası" },
            { new byte[] { 0x00, 0x94 }, "Bank Mellat" }, { new byte[] { 0x01, 0x47 }, "Bank of Tokyo-Mitsubishi UFJ Turkey" }, { new byte[] { 0x01, 0x42 }, "Bankpozitif Kredi ve Kalkınma Bankası" }, { new byte[] { 0x00, 0x29 }, "Birleşik Fon Bankası" }, { new byte[] { 0x01, 0x25 }, "Burgan Bank" }, { new byte[] { 0x00, 0x92 }, "Citibank" }, { new byte[] { 0x01, 0x34 }, "Denizbank" },
            { new byte[] { 0x01, 0x15 }, "Deutsche Bank" }, { new byte[] { 0x01, 0x38 }, "Dilerbank" }, { new byte[] { 0x00, 0x16 }, "Eximbank" }, { new byte[] { 0x01, 0x03 }, "Fibabanka" }, { new byte[] { 0x01, 0x11 }, "Finansbank" }, { new byte[] { 0x00, 0x62 }, "Garanti Bankası" }, { new byte[] { 0x01, 0x39 }, "GSD Bank" },
            { new byte[] { 0x00, 0x12 }, "Halkbank" }, { new byte[] { 0x01, 0x23 }, "HSBC" }, { new byte[] { 0x01, 0x09 }, "ICBC Turkey Bank" }, { new byte[] { 0x00, 0x99 }, "ING Bank" }, { new byte[] { 0x01, 0x48 }, "Intesa Sanpaolo S.p.A" }, { new byte[] { 0x00, 0x04 }, "İller Bankası" }, { new byte[] { 0x00, 0x64 }, "İş Bankası" }, 
            { new byte[] { 0x00, 0x98 }, "JPMorgan Chase Bank" }, { new byte[] { 0x00, 0x17 }, "Kalkınma Bankası" }, { new byte[] { 0x02, 0x05 }, "Kuveyt Türk Katılım Bankası" }, { new byte[] { 0x08, 0x06 }, "Merkezi Kayıt Kuruluşu" }, { new byte[] { 0x01, 0x29 }, "Merrill Lynch Yatırım Bank" }, { new byte[] { 0x01, 0x41 }, "Nurol Yatırım Bankası" }, { new byte[] { 0x01, 0x46 }, "Odea Bank" },
            { new byte[] { 0x01, 0x16 }, "Pasha Yatırım Bankası" }, { new byte[] { 0x01, 0x37 }, "Rabobank" }, { new byte[] { 0x00, 0x88 }, "Royal Bank of Scotland" }, { new byte[] { 0x00, 0x14 }, "Sınai Kalkınma Bankası" }, { new byte[] { 0x01, 0x22 }, "Societe Generale" }, { new byte[] { 0x01, 0x21 }, "Standard Chartered Yatırım Bankası" }, { new byte[] { 0x00, 0x59 }, "Şekerbank" }, 
            { new byte[] { 0x01, 0x32 }, "Takasbank" }, { new byte[] { 0x00, 0x01 }, "TC Merkez Bankası" }, { new byte[] { 0x00, 0x96 }, "Turkish Bank" }, { new byte[] { 0x01, 0x08 }, "Turkland Bank" }, { new byte[] { 0x00, 0x32 }, "Türk Ekonomi Bankası" }, { new byte[] { 0x02, 0x06 }, "Türkiye Finans Katılım Bankası" }, { new byte[] { 0x02, 0x10 }, "Vakıf Katılım Bankası" },
            { new byte[] { 0x00, 0x15 }, "Vakıflar Bankası" }, { new byte[] { 0x00, 0x67 }, "Yapı Kredi Bankası" }, { new byte[] { 0x00, 0x10 }, "Ziraat Bankası" }, { new byte[] { 0x02, 0x09 }, "Ziraat Katılım Bankası" }};

        /// <summary>
        /// Apart from 0x0000, every key has exactly one bit set: 0x0001, 0x0002, 0x0004, 0x0008,
        /// 0x0020, 0x0040, 0x1000, 0x2000 and 0x8000. A state with several bits set, such as 0x0005
        /// = 0x0004 | 0x0001, has no entry of its own and only resolves bit by bit. Bits 0x0010,
        /// 0x0080 to 0x0800 and 0x4000 have no text.
        /// </summary>
        public static Dictionary<ushort,string> bank_appstateText = new Dictionary<ushort,string>() { { 0x0000, "Başarılı" }, { 0x0001, "Kurulum Gerekli"}, { 0x0002, "Parametre yükleme gerekli" }, { 0x0004, "Günsonu gerekli" }, { 0x0008, "Terminal Kapatılmış" }, {0x0020, "Günsonu tamamlanmamış"}, { 0x0040, "Anahtar Değişimi Gerekli" }, { 0x1000, "İşlem için yeterli yer yok" }, { 0x2000, "İşlem Maks. Sayıya ulaşıldı" }, {0x8000, "OS Konfigürasyonu hatalı" } };


        /// <summary>
        /// Keys are the same values as the PuanTipi_ constants further down. The texts are padded
        /// for column output with trailing spaces and, in some entries, a tab, so they differ in
        /// length and need trimming before any comparison. Key 0x201 is written without its leading
        /// zero but is the same key as PuanTipi_KobiPuan (0x0201).
        /// </summary>
        public static Dictionary<int, string> pointTypeText = new Dictionary<int, string>() { { 1, "PuanTipi_Bonus\t   " }, { 2, "PuanTipi_MaxiPuan\t   " }, { 3, "PuanTipi_WorldPuan   " }, { 4, "PuanTipi_ChipPara_CCB" }, { 5, "PuanTipi_ChipPara_PCB" }, { 6, "PuanTipi_ChipPara_XCB" }, { 0x0101, "PuanTipi_FirmaBonus  " }, { 0x0102, "PuanTipi_FirmaCek\t   " }, { 0x201, "PuanTipi_KobiPuan\t   " }, { 0x0202, "PuanTipi_UreticiPuan " }, { 0x0301, "PuanTipi_AktifPuan   "}, { 0x0404, "PuanTipi_DostPuan\t   " }, { 0x0405, "PuanTipi_MilPuan\t   "}, { 0x0501, "PuanTipi_Paraf\t   " }, { 0x0602, "PuanTipi_ImecePuan   " },{ 0x0701, "PuanTipi_AsyaPuan\t   "}, { 0x0702, "PuanTipi_HediyeCeki  " },{0x0801, "PuanTipi_ParaPuan\t   " }, { 0x0802, "PuanTipi_AvansPuan   "}, { 0x0803, "PuanTipi_OzelPuan\t   "}};

        /// <summary>
        /// Message tags start with 0xFF. Each _ISTEK tag that has a _CEVAP partner differs from it
        /// only in the middle byte, 0x8A against 0x8E, e.g. 0xFF8A72 and 0xFF8E72.
        /// </summary>
        public const int TAG_ODEMEALMA_ISTEK = 0xff8a72;
        public const int TAG_ODEMEALMA_CEVAP = 0xff8e72;
        public const int TAG_KAYDET_ISTEK = 0xff8a7b;
        public const int TAG_KAYDET_CEVAP = 0xff8e7b;
        public const int TAG_YAZDIR_ISTEK = 0xff8a7e;
        public const int TAG_YAZDIR_CEVAP = 0xff8e7e;
        /// <summary>
        /// TAG_YAZICISATIRYAZDIR_ISTEK and TAG_BAKIMBASLAT_ISTEK are the only _ISTEK tags here
        /// without a _CEVAP constant.
        /// </summary>
        public const int TAG_YAZICISATIRYAZDIR_ISTEK = 0xff8a73;
        public const int TAG_BILGISORGU_ISTEK = 0xff8a79;
        public const int TAG_BILGISORGU_CEVAP = 0xff8e79;
        public const int TAG_EKNUSHAAL_ISTEK = 0xff8a74;
        public const int TAG_EKNUSHAAL_CEVAP = 0xff8e74;
        public const int TAG_GUNSONU_ISTEK = 0xff8a75;
        public const int TAG_GUNSONU_CEVAP = 0xff8e75;
        public const int TAG_BANKALISTESI_ISTEK = 0xff8a7d;
        public const int TAG_BANKALISTESI_CEVAP = 0xff8e7d;
        public const int TAG_DURUMBILGILENDIRME_ISTEK = 0xff8a7f;
        public const int TAG_DURUMBILGILENDIRME_CEVAP = 0xff8e7f;
        public const int TAG_KONFIGURASYON_ISTEK = 0xff8a70;
        public const int TAG_KONFIGURASYON_CEVAP = 0xff8e70;
        public const int TAG_BAKIMBASLAT_ISTEK = 0xff8a76;
        public const int TAG_ISLEMSORGU_ISTEK = 0xff8a71;
        public const int TAG_ISLEMSORGU_CEVAP = 0xff8e71;
        /// <summary>
        /// The TEKNIKIPTAL pair moves the middle byte up to 0x9A and 0x9E, so a check that only
        /// tests for 0x8A or 0x8E would not match it.
        /// </summary>
        public const int TAG_TEKNIKIPTAL_ISTEK = 0xff9a71;
        public const int TAG_TEKNIKIPTAL_CEVAP = 0xff9e71;
        public const int TAG_SERBESTMESAJ_ISTEK = 0xff8a78;
        public const int TAG_SERBESTMESAJ_CEVAP = 0xff8e78;

        /////////////////////////////////
        //ORTAK TLV ALANLARI
        /////////////////////////////////
        public const int TAG_MESAJSIRANO = 0xdf8208;
        /// <summary>
        /// Field tags all start with 0xDF. In this block most fall in 0xDFEExx, with six in
        /// 0xDFEDxx and TAG_MESAJSIRANO in 0xDF82xx. TAG_TUTAR is 6 bytes by LEN_TUTAR and
        /// tagMNGR_AMOUNT_LEN, the same width as the bcd Tutar field that GunSonuBilgi reads.
        /// </summary>
        public const int TAG_TUTAR = 0xdfee0e;
        public const int TAG_ISLEMTIPI = 0xdfee02;
        public const int TAG_ACQUIRERID = 0xdfee06;
        public const int TAG_ISSUERID = 0xdfee07;
        public const int TAG_OTORIZASYONKODU = 0xdfee1d;
        public const int TAG_REFERANSNO = 0xdfee30;
        /// <summary>
        /// Transaction date and time take 3 bytes each, by LEN_ISLEMTARIHI, LEN_ISLEMSAATI,
        /// tagMNGR_TRX_DATE_LEN and tagMNGR_TRX_TIME_LEN.
        /// </summary>
        public const int TAG_ISLEMTARIHI = 0xdfee11;
        public const int TAG_ISLEMSAATI = 0xdfee12;
        public const int TAG_MERCHANTID = 0xdfee08;
        public const int TAG_TERMINALID = 0xdfee09;
        public const int TAG_ONDALIKHANEYERI = 0xdfee0d;
        public const int TAG_TAKSITSAYISI = 0xdfee13;
        public const int TAG_KURKODU = 0xdfee0c;
        public const int TAG_ECROPTIONS = 0xdfee22;
        /// <summary>
        /// TAG_BATCHNO and TAG_STANNO are 3 bytes each. A 3-byte batch number is also what a
        /// 39-byte GunSonuBilgi record carries in its last 6 hex characters.
        /// </summary>
        public const int TAG_BATCHNO = 0xdfee0a;
        public const int TAG_STANNO = 0xdfee0b;
        public const int TAG_BANKACEVAPKODU = 0xdfee26;
        public const int TAG_POSEM = 0xdfee59;
        public const int TAG_KARTNO = 0xdfee10;
        public const int TAG_KARTTIPI = 0xdfee0f;
        public const int TAG_ISLEMSONUCMESAJI = 0xdfee28;
        /// <summary>
        /// LEN_DAHILIHATAKODU is 2, the width of DahiliHataKodu in both BankList and GunSonuBilgi
        /// records. BankList decodes that field as ascii, while GunSonuBilgi keeps it as hex.
        /// </summary>
        public const int TAG_DAHILIHATAKODU = 0xdfee29;
        public const int TAG_PUANBILGI = 0xdfed0b;
        public const int TAG_PUANSECIM = 0xdfed1b;
        public const int TAG_KULLANILABILIRPUAN = 0xdfee14;
        public const int TAG_KULLANILANPUAN = 0xdfee16;
        public const int TAG_PUANTIPI = 0xdfee53;
        public const int TAG_PUANTANIMI = 0xdfee17;
        public const int TAG_INDIRIMBILGI = 0xdfed0c;
        public const int TAG_INDIRIMTIPI = 0xdfee60;
        public const int TAG_INDIRIMTANIMI = 0xdfee19;
        public const int TAG_KULLANILABILIRINDIRIM = 0xdfee15;
        public const int TAG_KULLANILANINDIRIM = 0xdfee18;
        public const int TAG_AID = 0xdfee57;
        public const int TAG_UYGULAMAAKISBILGISI = 0xdfee44;
        public const int TAG_SLIPTIPI = 0xdfee1e;
        public const int TAG_SLIPBLOKNO = 0xdfee20;
        public const int TAG_SLIPBLOGU = 0xdfee21;
        public const int TAG_BILGISORGUTIPI = 0xdfee58;
        public const int TAG_ISLEMTIPILISTESI = 0xdfed0e;
        public const int TAG_BAKIMTIPI = 0xdfee56;
        public const int TAG_GUNSONUBILGILERI = 0xdfed0d;
        public const int TAG_UYGULAMALISTESI = 0xdfed0f;
        /// <summary>
        /// LEN_TOPLAMISLEMSAYISI and tagMNGR_TOTAL_TRX_COUNT_LEN both give 3, the width of
        /// ToplamIslemSayisi in GunSonuBilgi records.
        /// </summary>
        public const int TAG_TOPLAMISLEMSAYISI = 0xdfee50;
        public const int TAG_UYGULAMAVERSIYONBILGISI = 0xdfee55;
        public const int TAG_KARTPREFIX = 0xdfee54;

        /// <summary>
        /// Local date and time sit in their own 0xDF28xx range. Together with
        /// TAG_ISLEMTARIHI/TAG_ISLEMSAATI and tagMNGR_TRN_DATE/tagMNGR_TRN_TIME, that gives three
        /// distinct date tags and three time tags.
        /// </summary>
        public const int TAG_LOKALSAAT = 0xdf280a;
        public const int TAG_LOKALTARIH = 0xdf2809;
        /// <summary>
        /// Tags in 0xDFF2xx are spread over this block, the Harici block and the tagMNGR_ block
        /// below and are not in numeric order. A new tag in that range needs checking against all
        /// three groups to avoid reusing a value.
        /// </summary>
        public const int TAG_TEMASSIZ_BANKA_SECIMI = 0xDFF223;
        public const int TAG_TELEFON_NO = 0xDFF221;
        public const int TAG_SLIPROW_CHARACTER_COUNT = 0xDFF224;

        public const int TAG_BELBIM_COMMAND_DATA = 0xDFF219;
        public const int TAG_BELBIM_REQUEST_DATA = 0xDFF220;

        /// <summary>
        /// These continue the 0xDFEExx range at 0x70 and 0x71. tagMNGR_CASHBACKAMOUNT_LEN (6) and
        /// tagMNGR_LOYALTYCARBRAND_LEN (1) below give their widths.
        /// </summary>
        public const int tagMNGR_CASHBACKAMOUNT = 0xDFEE70;
        public const int tagMNGR_LOYALTYCARBRAND = 0xDFEE71;

        public const int tagMNGR_LOYALTY_CARD_NO = 0xDFEE67;
        public const int tagMNGR_LOYALTY_CARD_TRACK2 = 0xDFEE68;

        public const int TAG_IMZA_SATIRI = 0xDFF222;
        public const int TAG_ORJINAL_ISLEM_TUTARI = 0xDFEE33;

        public const int TAG_ESNEK_VERI = 0xDFED1E;
        public const int TAG_GuvenliKoparmaSifresi = 0xDFF228;

        public const int TAG_ECRPROTOKOLVERSIYONU = 0xDFEE52;

        /// <summary>
        /// These carry no TAG_ prefix but are tag numbers of the same kind. 0xDFC10A to 0xDFC10C
        /// follow tagMNGR_DEV_BRAND, tagMNGR_DEV_MODEL and tagMNGR_DEV_SERIAL_NO at 0xDFC107 to
        /// 0xDFC109.
        /// </summary>
        public const int HariciCihazUreticiMarkasi = 0xDFC10A;
        public const int HariciCihazModeli = 0xDFC10B;
        public const int HariciCihazSeriNumarasi = 0xDFC10C;
        public const int HariciCihazUygulamaVersiyonu = 0xDFEE40;
        public const int HariciReferansNo = 0xDFF211;
        public const int HariciIsyeriNo = 0xDFF212;
        public const int KurumKodu = 0xDFF204;
        public const int AltIslemTipi = 0xDFF205;
        public const int ProfitCenter = 0xDFF216;
        public const int HariciIslemIsmi = 0xDFF217;
        public const int HariciKurumKodu = 0xDFF229;
        public const int SaticiIbanNumarasi = 0xDFF208;
        public const int SaticiUnvanBilgisi = 0xDFF209;
        public const int TAG_DIGITALSLIPINFO = 0xDFEE79;
        public const int TAG_QR_BANKA_LISTESI = 0xDFED1C;
        public const int TAG_KartsizIslemlerRefNo = 0xDFF232;


        /// <summary>
        /// These are Turkish letters as .NET chars, i.e. UTF-16 code units. Each one pairs with a
        /// _CHAR_TRK_ byte below.
        /// </summary>
        public const Char UTF_TRK_C = 'Ç';
        public const Char UTF_TRK_G = 'Ğ';
        public const Char UTF_TRK_I = 'İ';
        public const Char UTF_TRK_O = 'Ö';
        public const Char UTF_TRK_S = 'Ş';
        public const Char UTF_TRK_U = 'Ü';
        public const Char UTF_TRK_c = 'ç';
        public const Char UTF_TRK_g = 'ğ';
        public const Char UTF_TRK_i = 'ı';
        public const Char UTF_TRK_o = 'ö';
        public const Char UTF_TRK_s = 'ş';
        public const Char UTF_TRK_u = 'ü';

        /// <summary>
        /// These are single-byte codes for the same twelve letters in ISO-8859-9, the code page the
        /// list parsers decode with. For Ç, Ö, Ü and their lower-case forms, the byte equals the
        /// char's Unicode value (Ç is U+00C7 and 0xC7). For the other six letters it does not: a
        /// plain cast (byte)'Ğ' gives 0x1E, not 0xD0.
        /// </summary>
        public const int _CHAR_TRK_C = 0xC7;
        public const int _CHAR_TRK_c = 0xE7;
        public const int _CHAR_TRK_G = 0xD0;
        public const int _CHAR_TRK_g = 0xF0;
        public const int _CHAR_TRK_I = 0xDD;
        public const int _CHAR_TRK_i = 0xFD;
        public const int _CHAR_TRK_O = 0xD6;
        public const int _CHAR_TRK_o = 0xF6;
        public const int _CHAR_TRK_S = 0xDE;
        public const int _CHAR_TRK_s = 0xFE;
        public const int _CHAR_TRK_U = 0xDC;
        public const int _CHAR_TRK_u = 0xFC;

        /// <summary>
        /// The high byte is zero for the first six codes and 0x01 to 0x08 for the rest. Each value
        /// is also a key of pointTypeText; e.g. PuanTipi_DostPuan, 0x0404, finds the padded text
        /// "PuanTipi_DostPuan\t   ".
        /// </summary>
        public const int PuanTipi_Bonus = 0x01;
        public const int PuanTipi_MaxiPuan = 0x02;
        public const int PuanTipi_WorldPuan = 0x03;
        public const int PuanTipi_ChipPara_CCB = 0x04;
        public const int PuanTipi_ChipPara_PCB = 0x05;
        public const int PuanTipi_ChipPara_XCB = 0x06;
        public const int PuanTipi_FirmaBonus = 0x0101;
        public const int PuanTipi_FirmaCek = 0x0102;
        public const int PuanTipi_KobiPuan = 0x0201;
        public const int PuanTipi_UreticiPuan = 0x0202;
        public const int PuanTipi_AktifPuan = 0x0301;
        public const int PuanTipi_DostPuan = 0x0404;
        public const int PuanTipi_MilPuan = 0x0405;
        public const int PuanTipi_Paraf = 0x0501;
        public const int PuanTipi_ImecePuan = 0x0602;
        public const int PuanTipi_AsyaPuan = 0x0701;
        public const int PuanTipi_HediyeCeki = 0x0702;
        public const int PuanTipi_ParaPuan = 0x0801;
        public const int PuanTipi_AvansPuan = 0x0802;
        public const int PuanTipi_OzelPuan = 0x0803;

        /// <summary>
        /// fixed values/defines for input/output messages
        /// </summary>
        public const int tagMNGR_MEMBER_NO_LEN = 10;
        /// <summary>
        /// Pairs ending in _MIN and _MAX bound a variable width, e.g. 6 to 20 for the external
        /// reference number, while single _LEN values are fixed. Where a width also appears in a
        /// Layout attribute, the two agree in bytes, e.g. tagMNGR_TERMINAL_ID_LEN 8 and the 8-byte
        /// TerminalId of GunSonuBilgi.
        /// </summary>
        public const int tagMNGR_EXTERNAL_REF_NO_LEN_MIN = 6;
        public const int tagMNGR_EXTERNAL_REF_NO_LEN_MAX = 20;
        public const int tagMNGR_EXTERNAL_MERCHANT_ID_LEN_MIN = 10;
        public const int tagMNGR_EXTERNAL_MERCHANT_ID_LEN_MAX = 20;
        public const int tagMNGR_INVOICE_NO_LEN_MIN = 7;
        public const int tagMNGR_INVOICE_NO_LEN_MAX = 16;
        public const int tagMNGR_EXTERNAL_TRAN_TYPE_LEN = 1;
        public const int tagMNGR_PROFIT_CENTER_LEN = 4;
        public const int tagMNGR_EXTERNAL_TRAN_NAME_LEN = 8;
        public const int tagMNGR_CASHBACKAMOUNT_LEN = 6;
        public const int tagMNGR_NTCM_LEN_MIN = 1;
        public const int tagMNGR_NTCM_LEN_MAX = 10;
        public const int tagMNGR_LOYALTYCARBRAND_LEN = 1;

        public const int tagMNGR_REQ_DEV_RAND_NO_LEN = 16;
        public const int tagMNGR_RES_YOKC_RAND_NO_LEN = 16;


        public const int tagMNGR_YOKC_SERIAL_NO_MIN_LEN = 12;
        public const int tagMNGR_YOKC_SERIAL_NO_MAX_LEN = 16;
        public const int tagMNGR_DEV_SERIAL_NO_LEN = 16;
        public const int tagMNGR_CRYPT_LEN = 256;
        public const int tagMNGR_EFTPOS_INDEX_LEN = 1;
        public const int tagMNGR_DH_PRIME_P_LEN = 256;
        public const int tagMNGR_DH_GEN_G_LEN = 1;
        public const int tagMNGR_ERR_RES_CODE_LEN = 2;
        public const int tagMNGR_YOKC_SIGN_DATA_LEN = 256;
        public const int tagMNGR_KEY_CHECK_VALUE_LEN = 32;
        public const int tagMNGR_KEY_CANCEL_CNT_LEN = 2;
        public const int tagMNGR_ACQUIRER_ID_LEN = 2;
        public const int tagMNGR_ISSUER_ID_LEN = 2;
        public const int tagMNGR_TERMINAL_ID_LEN = 8;
        public const int tagMNGR_RESP_CODE_LEN = 2;
        public const int tagMNGR_TRX_OUT_MSG_LEN_MIN = 10;
        public const int tagMNGR_TRX_OUT_MSG_LEN_MAX = 60;
        public const int tagMNGR_CARD_TYPE_LEN = 1;
        public const int tagMNGR_REF_NO_LEN_MIN = 10;
        public const int tagMNGR_REF_NO_LEN_MAX = 16;
        public const int tagMNGR_AUTH_CODE_LEN = 6;
        public const int tagMNGR_AMOUNT_LEN = 6;
        public const int tagMNGR_SLIP_FORMAT_LEN = 1;
        public const int tagMNGR_SLIP_ALIGNMENT_LEN = 1;
        public const int tagMNGR_SLIP_DATA_LENGTH_LEN = 1;
        public const int tagMNGR_SLIP_TYPE_LEN = 1;
        public const int tagMNGR_DIGIT_LEN = 1;
        public const int tagMNGR_INS_COUNT_LEN = 1;
        public const int tagMNGR_BATCH_NO_LEN = 3;
        public const int tagMNGR_STAN_NO_LEN = 3;
        public const int tagMNGR_TRX_DATE_LEN = 3;
        public const int tagMNGR_TRX_TIME_LEN = 3;
        public const int tagMNGR_CARD_NO_LEN_MIN = 15;
        public const int tagMNGR_CARD_NO_LEN_MAX = 19;
        public const int tagMNGR_HASH_CARD_NO_LEN = 20;
        public const int tagMNGR_USED_BONUS_LEN = 6;
        public const int tagMNGR_AVLBL_BONUS_LEN = 6;
        public const int tagMNGR_BONUS_TYPE_LEN = 2;
        public const int tagMNGR_BONUS_DEF_LEN = 20;
        public const int tagMNGR_USED_DISCNT_LEN = 6;
        public const int tagMNGR_AVLBL_DISCNT_LEN = 6;
        public const int tagMNGR_DISCNT_DEF_LEN = 20;
        public const int tagMNGR_DISCNT_TYPE_LEN = 1;
        public const int tagMNGR_CURRENCY_LEN = 2;
        public const int tagMNGR_ECR_OPTIONS_LEN = 4;
        public const int tagMNGR_TRX_TYPE_LEN = 1;
        public const int tagMNGR_TOTAL_TRX_COUNT_LEN = 3;
        public const int tagMNGR_APPL_FLOW_INFO_LEN = 1;

        /// <summary>
        /// It is negative, so no real field width can equal it.
        /// </summary>
        public const int tagMNGR_VARIABLE_LENGTH = -1;
        public const int HEXLINECHARNUMS = 20;

        /// <summary>
        /// numeric definitions of TAG fields
        /// </summary>
        public const int tagMNGR_TRN_DATE = 0xdf8209;
        /// <summary>
        /// These sit next to TAG_MESAJSIRANO (0xDF8208) at 0xDF8209 and 0xDF820A.
        /// </summary>
        public const int tagMNGR_TRN_TIME = 0xdf820a;
        public const int tagMNGR_ERR_RES_CODE = 0xdfef06;
        public const int tagMNGR_DH_GEN_G = 0xdfef0d;
        public const int tagMNGR_DH_PRIME_P = 0xdfef0c;
        public const int tagMNGR_KEY_CANCEL_CNT = 0xdfef02;
        public const int tagMNGR_DRI_VER_INFO = 0xdfef0b;
        public const int tagMNGR_RES_YOKC_RAND_NO = 0xdfc10e;
        public const int tagMNGR_REQ_DEV_RAND_NO = 0xdfc10d;
        public const int tagMNGR_KEY_CHECK_VALUE = 0xdfef0e;
        public const int tagMNGR_EFTPOS_INDEX = 0xdfef09;
        public const int tagMNGR_CRYPT = 0xdfef03;
        public const int tagMNGR_DEV_BRAND = 0xdfc107;
        public const int tagMNGR_DEV_MODEL = 0xdfc108;
        public const int tagMNGR_DEV_SERIAL_NO = 0xdfc109;
        public const int tagMNGR_NF_CONTAINER = 0xdfe001;
        public const int tagMNGR_NF_ECHODATA_BLOCK_RECEIVE = 0xdfe101;
        public const int tagMNGR_EXTERNAL_TRAN_NAME = 0xdff207;
        /// <summary>
        /// This is 0xDFF206, a different value from the 0xDFF216 of ProfitCenter above. Its
        /// upper-case hex digits do not change the value.
        /// </summary>
        public const int tagMNGR_PROFIT_CENTER = 0xDFF206;
        public const int tagMNGR_INVOICE_NO = 0xdff203;
        public const int tagMNGR_EXTERNAL_MERCHANT_ID = 0xdff202;
        public const int tagMNGR_EXTERNAL_REF_NO = 0xdff201;
        public const int tagMNGR_MEMBER_NO = 0xdff132;
        public const int tagMNGR_NTCM = 0xdfee69;
        /// <summary>
        /// numeric definitions of length of fields
        /// </summary>
        public const int LEN_MESAJSIRANO = 3;
        /// <summary>
        /// Where a tagMNGR_ range exists for the same field, the LEN_ value equals its lower bound.
        /// LEN_REFERANSNO is 10 against 10 to 16, LEN_KARTNO is 15 against 15 to 19, and
        /// LEN_ISLEMSONUCMESAJI is 10 against 10 to 60.
        /// </summary>
        public const int LEN_ZNO = 2;
        public const int LEN_FISNO = 3;
        public const int LEN_EKUNO = 2;
        public const int LEN_TUTAR = 6;
        public const int LEN_ISLEMTIPI = 1;
        public const int LEN_ACQUIRERID = 2;
        public const int LEN_ISSUERID = 2;
        public const int LEN_OTORIZASYONKODU = 6;
        public const int LEN_REFERANSNO = 10;
        public const int LEN_ISLEMTARIHI = 3;
        public const int LEN_ISLEMSAATI = 3;
        /// <summary>
        /// These are the same 15 and 8 that the GunSonuBilgi layout gives MerchantId and
        /// TerminalId. Those attributes hold their own literals, so changing the constants here
        /// does not change how the records are parsed.
        /// </summary>
        public const int LEN_MERCHANTID = 15;
        public const int LEN_TERMINALID = 8;
        public const int LEN_ONDALIKHANEYERI = 1;
        public const int LEN_TAKSITSAYISI = 1;
        public const int LEN_KURKODU = 2;
        public const int LEN_ECROPTIONS = 4;
        public const int LEN_BATCHNO = 3;
        public const int LEN_STANNO = 3;
        public const int LEN_CEVAPKODU = 2;
        public const int LEN_KARTNO = 15;
        public const int LEN_KARTTIPI = 1;
        public const int LEN_ISLEMSONUCMESAJI = 10;
        public const int LEN_DAHILIHATAKODU = 2;
        public const int LEN_PUANBILGI = 28;
        public const int LEN_KAZANILANPUAN = 6;
        public const int LEN_KULLANILANPUAN = 6;
        public const int LEN_KULLANILABILIRPUAN = 6;
        public const int LEN_PUANTIPI = 2;
        public const int LEN_PUANTANIMI = 20;
        public const int LEN_INDIRIMBILGI = 6;
        public const int LEN_INDIRIMTIPI = 1;
        public const int LEN_INDIRIMTANIMI = 20;
        public const int LEN_KULLANILABILIRINDIRIM = 6;
        public const int LEN_KULLANILANINDIRIM = 6;
        public const int LEN_AID = 14;
        public const int LEN_UYGULAMAAKISBILGISI = 1;
        public const int LEN_SLIPTIPI = 1;
        public const int LEN_SLIPBLOKNO = 1;
        public const int LEN_SLIPBLOGU = 41;
        public const int LEN_BILGISORGUTIPI = 1;
        public const int LEN_ECRPROTOKOLVERSIYONU = 1;
        public const int LEN_ISLEMTIPILISTESI = 1;
        public const int LEN_BAKIMTIPI = 1;
        public const int LEN_TOPLAMISLEMSAYISI = 3;
        /// <summary>
        /// This is 8, the same width as the Version field that BankList decodes from each 12-byte
        /// record.
        /// </summary>
        public const int LEN_UYGULAMAVERSIYONBILGISI = 8;
    }
}
