using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using D10IntegrationLib.Database;
using D10IntegrationLib.Defines;
using D10IntegrationLib.Tlv;
using D10PosStandIn;
using Xunit;

namespace D10IntegrationLib.Tests
{
    /// <summary>
    /// The terminal's stand-in runs on a thread of the test process, connected to the library's TCP server on
    /// a port of the tests' own, set before the first D10Operation.
    /// </summary>
    public class PosFixture
    {
        public PosFixture()
        {
            File.Delete(@"Data\D10API.sqlite");
            // Binding to port 0 lets the OS choose a free port. The listener is stopped at once so
            // the library's server can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            D10SettingsManager.D10Settings.EthernetPort = port.ToString();
            new Thread(() => new PosStandIn(TextWriter.Null).RunTcp("127.0.0.1", port)) { IsBackground = true }.Start();
        }
    }

    /// <summary>
    /// xUnit builds one PosFixture for every class in this collection and does not run those
    /// classes in parallel with each other.
    /// </summary>
    [CollectionDefinition("D10")]
    public class D10Collection : ICollectionFixture<PosFixture>
    {
    }

    /// <summary>Every job through D10IntegrationApi.D10Operation, as a cash register calls it.</summary>
    [Collection("D10")]
    public class JobTests
    {
        /// <summary>
        /// Taking PosFixture as a parameter makes xUnit create the shared fixture before this
        /// class's tests run.
        /// </summary>
        public JobTests(PosFixture pos)
        {
        }

        static string NewRrn()
        {
            // The "N" format gives 32 hex digits with no dashes, so every call gets a reference
            // number no earlier test has used.
            return Guid.NewGuid().ToString("N");
        }

        static PaymentResponse Call(string islemTipi, string rrn, Action<PaymentRequest> fill = null)
        {
            var request = new PaymentRequest { IslemTipi = islemTipi, IstekReferansNumarasi = rrn };
            // fill runs after IslemTipi and the reference number are set, so it can add fields or
            // overwrite them.
            fill?.Invoke(request);
            return D10IntegrationApi.D10Operation(request);
        }

        static PaymentResponse Pay(string tutar, string rrn, Action<PaymentRequest> fill = null)
        {
            // Pay's own fill runs after SatisTipi and Tutar are set, so a test can override them;
            // test 1 switches SatisTipi to "taksitlisatis" this way.
            return Call("odeme", rrn, r =>
            {
                r.SatisTipi = "satis";
                r.Tutar = tutar;
                fill?.Invoke(r);
            });
        }

        static Tag Find(PaymentResponse response, int tag)
        {
            // Tags are matched as six uppercase hex digits (0xDFEE0E gives "DFEE0E"). List.Find
            // returns null when no such tag is present.
            return response.PaymentDataList.Find(t => t.tag == tag.ToString("X6"));
        }

        static string Value(PaymentResponse response, TagValues tag)
        {
            return Find(response, (int)tag)?.value;
        }

        static void SlipsPrintedByEcr()
        {
            var config = Call("konfigurasyon", NewRrn(), r => r.EcrOption = new EcrOptions { SliplerPostaBasilacak = false });
            Assert.Equal(0, config.Result.ResultCode);
        }

        static void AssertSlips(PaymentResponse response, string amountLine)
        {
            // Ordering the types and comparing to {1, 2} checks that there are exactly two slips,
            // one merchant copy and one cardholder copy.
            Assert.Equal(new[] { 1, 2 }, response.ReceiptInfo.Select(s => s.type).OrderBy(t => t));
            var merchantCopy = response.ReceiptInfo.Single(s => s.type == 1).parsedSlipLines.Select(l => l.decodedData).ToList();
            Assert.Equal("İŞYERİ NÜSHASI", merchantCopy[0]);
            Assert.Contains(amountLine, merchantCopy);
        }

        // 1
        [Fact]
        public void Odeme_Completes_And_Stores_The_Payment()
        {
            string rrn = NewRrn();
            // refused before anything was sent: the same reference number is paid afresh
            Assert.Equal(4, Pay("20,0", rrn).Result.ResultCode);

            var response = Pay("20,00", rrn, r => { r.SatisTipi = "taksitlisatis"; r.TaksitSayisi = "3"; });

            Assert.Equal(0, response.Result.ResultCode);
            Assert.True(response.PaymentCompleted);
            Assert.Equal("000000002000", Value(response, TagValues.Tutar));
            Assert.Equal("03", Value(response, TagValues.TaksitSayisi));
            Assert.Equal("00", Find(response, TagsOfFields.TAG_BANKACEVAPKODU).value);

            // The row is looked up by the request reference number. Its batch, STAN and acquirer
            // must equal those in the response.
            D10 row = new D10DbManager().GetPaymentData(rrn);
            Assert.Equal(Value(response, TagValues.BatchNo), row.BatchNo);
            Assert.Equal(Value(response, TagValues.StanNo), row.StanNo);
            Assert.Equal(Value(response, TagValues.AcquirerBankaId), row.AcquirerId);
            Assert.Contains("000000002000", row.PaymentDataList);
        }

        /// <summary>
        /// In these cases "12,5", "12" and "1a,00" give 4, a missing amount gives 16, and "12.50"
        /// with a dot is accepted.
        /// </summary>
        [Theory]
        [InlineData("12,5", 4)]
        [InlineData("12", 4)]
        [InlineData("1a,00", 4)]
        [InlineData(null, 16)]
        [InlineData("12.50", 0)]
        public void Odeme_Checks_The_Amount(string tutar, int resultCode)
        {
            Assert.Equal(resultCode, Pay(tutar, NewRrn()).Result.ResultCode);
        }

        [Theory]
        [InlineData("odeme", "empty", 9)]
        [InlineData("odeme", "used", 10)]
        [InlineData("islemsorgu", "unknown", 11)]
        public void Request_Reference_Number_Rules(string islemTipi, string kind, int resultCode)
        {
            // Case "empty" uses an empty reference number (9). Case "used" repeats one that has
            // already paid (10). Case "unknown" queries one never used (11).
            string rrn = kind == "empty" ? "" : NewRrn();
            if (kind == "used")
                Assert.Equal(0, Pay("10,00", rrn).Result.ResultCode);

            Assert.Equal(resultCode, Call(islemTipi, rrn, r => { r.SatisTipi = "satis"; r.Tutar = "10,00"; }).Result.ResultCode);
        }

        [Theory]
        [InlineData("odeme", "abc", null)]
        [InlineData("gelismisodeme", "satis", null)]
        public void Missing_Or_Incorrect_Field_Is_Refused(string islemTipi, string satisTipi, string adim)
        {
            // "abc" is not a known sale type, and gelismisodeme is sent with no
            // GelismisOdemeAdimi; both give RequestMissingOrIncorrectField.
            var response = Call(islemTipi, NewRrn(), r => { r.SatisTipi = satisTipi; r.Tutar = "10,00"; r.GelismisOdemeAdimi = adim; });

            Assert.Equal((int)D10ErrorCodes.RequestMissingOrIncorrectField, response.Result.ResultCode);
        }

        // 2
        [Theory]
        [InlineData("10,51", 8, null)]
        [InlineData("10,64", 5, "0x64")]
        public void Odeme_Declined_Or_Cancelled_At_The_Pos(string tutar, int resultCode, string eotReason)
        {
            var response = Pay(tutar, NewRrn());

            Assert.Equal(resultCode, response.Result.ResultCode);
            Assert.False(response.PaymentCompleted);
            Assert.Equal(eotReason, response.EotReason?.EotReasonCode);
        }

        // 3
        [Fact]
        public void Odeme_With_Status_Messages_Is_Polled_With_The_Same_Rrn()
        {
            string rrn = NewRrn();
            Action<PaymentRequest> status = r => r.DurumMesajlariAlinsin = true;

            var cardRead = Pay("30,00", rrn, status);
            var online = Pay("30,00", rrn, status);
            var done = Pay("30,00", rrn, status);

            Assert.Equal(("DurumBilgilendirmeCevap", false), (cardRead.ResponseType, cardRead.PaymentCompleted));
            Assert.Equal("Kart Okundu", Find(cardRead, (int)TagValues.UygulamaAkisBilgisi).parsedValue);
            Assert.Equal("Online Cevap Alindi", Find(online, (int)TagValues.UygulamaAkisBilgisi).parsedValue);
            Assert.Equal((0, true), (done.Result.ResultCode, done.PaymentCompleted));
        }

        // 4
        [Fact]
        public void GelismisOdeme_Asks_For_Points_Then_Finishes()
        {
            string rrn = NewRrn();

            var start = Call("gelismisodeme", rrn, r => { r.GelismisOdemeAdimi = "odemebaslat"; r.SatisTipi = "satis"; r.GelismisOdemedePuanBilgileriAlinsin = true; });

            Assert.Equal((0, false, "BilgiSorguIstek"), (start.Result.ResultCode, start.PaymentCompleted, start.ResponseType));
            Assert.Equal("454360", Value(start, TagValues.KartPrefixi));
            var points = (List<PuanBilgi>)Find(start, (int)TagValues.PuanBilgi).parsedValue;
            Assert.Equal((1, "BONUS"), (points[0].tip, points[0].aciklama));

            var finish = Call("gelismisodeme", rrn, r =>
            {
                r.GelismisOdemeAdimi = "odemebitir";
                r.SatisTipi = "satis";
                r.Tutar = "15,00";
                r.KullanilacakPuanBilgi = new List<PuanSecimBilgi> { new PuanSecimBilgi { tip = 1, kullanilacakPuan = "5,00" } };
            });

            Assert.Equal((0, true), (finish.Result.ResultCode, finish.PaymentCompleted));
            Assert.Equal("000000001500", Value(finish, TagValues.Tutar));
        }

        // 5
        [Fact]
        public void Belbim_Card_Read_Goes_Command_By_Command()
        {
            string rrn = NewRrn();
            Action<PaymentRequest> belbim = r => r.SatisTipi = "belbimkartokuma";

            var read = Call("odeme", rrn, belbim);
            var command = Call("bilgisorgu", rrn, r => { r.SatisTipi = "belbimkartokuma"; r.BelbimCommandData = "CMD1"; });
            var done = Call("bilgisorgu", rrn, belbim);

            Assert.Equal((0, false), (read.Result.ResultCode, read.PaymentCompleted));
            Assert.NotNull(Find(read, TagsOfFields.TAG_BELBIM_REQUEST_DATA));
            Assert.Equal((0, false), (command.Result.ResultCode, command.PaymentCompleted));
            Assert.Contains("CMD1", Find(command, TagsOfFields.TAG_BELBIM_REQUEST_DATA).value);
            Assert.Equal((0, true), (done.Result.ResultCode, done.PaymentCompleted));
        }

        // 6
        [Fact]
        public void Gunsonu_Returns_The_Batch_Totals()
        {
            Call("gunsonu", NewRrn());
            Pay("10,00", NewRrn());
            Pay("2,50", NewRrn());

            var response = Call("gunsonu", NewRrn());

            Assert.Equal(0, response.Result.ResultCode);
            var records = (List<GunSonuBilgi>)Find(response, (int)TagValues.GunSonuBilgileri).parsedValue;
            // Acquirer 62 is written as two BCD bytes, which read back as "0062".
            var garanti = records.Single(g => g.AcquirerId == "0062");
            Assert.Equal(("002", "000000001250"), (garanti.ToplamIslemSayisi, garanti.Tutar));
            Assert.NotNull(garanti.BatchNo);
        }

        // 7
        [Fact]
        public void BankaListesi_Names_Each_Bank()
        {
            var response = Call("bankalistesi", NewRrn());

            Assert.Equal(0, response.Result.ResultCode);
            var banks = (List<BankListResponse>)Find(response, (int)TagValues.BankaGelenTumListe).parsedValue;
            Assert.Equal(("0062", "Garanti Bankası", "Başarılı", "01.02.03"), (banks[0].BankAccId, banks[0].BankName, banks[0].BankStatus, banks[0].BankVersion));
            // The raw hex is acquirer 00 62, status 00 00, then the ASCII bytes of "01.02.03".
            Assert.StartsWith("0062000030312E30322E3033", Value(response, TagValues.BankaGelenTumListe));
        }

        // 8
        [Fact]
        public void Konfigurasyon_Is_Saved_And_Used_By_Later_Payments()
        {
            // The one-byte hex "10" is stored padded to four bytes, as "00000010", which makes
            // byte 3 of the options 0x10.
            var response = Call("konfigurasyon", NewRrn(), r => { r.EcrSecenekleriHex = "10"; r.HariciCihazModeli = "M100"; });

            Assert.Equal((0, "KonfigurasyonCevap", "0000"), (response.Result.ResultCode, response.ResponseType, Value(response, TagValues.DahiliHataKodu)));
            D10Config config = new D10DbManager().GetEcrOptions();
            Assert.Equal(("00000010", "M100"), (config.EcrOptions, config.HariciCihazModeli));

            var payment = Pay("10,00", NewRrn());
            Assert.True(payment.PaymentCompleted);
            Assert.Empty(payment.ReceiptInfo);
        }

        // 9
        [Fact]
        public void IslemSorgu_Adds_The_Stored_Payment()
        {
            string rrn = NewRrn();
            Pay("40,00", rrn);

            var response = Call("islemsorgu", rrn);

            Assert.Equal((0, "IslemSorguCevap"), (response.Result.ResultCode, response.ResponseType));
            Assert.Equal("0000", Value(response, TagValues.DahiliHataKodu));
            Assert.Equal("000000004000", Value(response, TagValues.Tutar));
        }

        [Theory]
        [InlineData("islemsorgu", 14)]
        [InlineData("eknusha", 14)]
        [InlineData("teknikiptal", 18)]
        public void A_Payment_The_Pos_Does_Not_Hold_Is_Refused(string islemTipi, int resultCode)
        {
            var response = Call(islemTipi, NewRrn(), r => { r.BatchNo = "999"; r.StanNo = "1"; r.AcquirerBankaId = "62"; });

            Assert.Equal(resultCode, response.Result.ResultCode);
        }

        // 10
        [Fact]
        public void EkNusha_Returns_The_Slips_Of_A_Stored_Payment()
        {
            SlipsPrintedByEcr();
            string rrn = NewRrn();
            Pay("7,25", rrn);

            var response = Call("eknusha", rrn);

            Assert.Equal(0, response.Result.ResultCode);
            // 725 kuruş is printed as 7 and "25", giving "7,25 TL".
            AssertSlips(response, "TUTAR: 7,25 TL");
        }

        // 11
        [Fact]
        public void TeknikIptal_Reverses_A_Stored_Payment()
        {
            var payment = Pay("9,00", NewRrn());

            var response = Call("teknikiptal", NewRrn(), r =>
            {
                r.BatchNo = Value(payment, TagValues.BatchNo);
                r.StanNo = Value(payment, TagValues.StanNo);
                r.AcquirerBankaId = Value(payment, TagValues.AcquirerBankaId);
            });

            Assert.Equal((0, true), (response.Result.ResultCode, response.PaymentCompleted));
        }

        // 12
        [Fact]
        public void BakimBaslat_Awaits_Nothing()
        {
            var response = Call("bakimbaslat", NewRrn());

            Assert.Equal(0, response.Result.ResultCode);
            Assert.Empty(response.PaymentDataList);
        }

        // 13
        [Fact]
        public void DurumBilgilendirme_Tells_The_Flow_State()
        {
            var response = Call("durumbilgilendirme", NewRrn());

            Assert.Equal(0, response.Result.ResultCode);
            Assert.Equal("Sistem Bosta", Find(response, (int)TagValues.UygulamaAkisBilgisi).parsedValue);
        }

        // 14
        [Fact]
        public void BilgiSorgu_Returns_Card_Prefix_And_Points()
        {
            var response = Call("bilgisorgu", NewRrn());

            Assert.Equal((0, "BilgiSorguCevap"), (response.Result.ResultCode, response.ResponseType));
            Assert.Equal("454360", Value(response, TagValues.KartPrefixi));
            Assert.Single((List<PuanBilgi>)Find(response, (int)TagValues.PuanBilgi).parsedValue);
        }

        // 15
        [Fact]
        public void SerbestMesaj_Sends_Compacted_Json()
        {
            var response = Call("serbestmesaj", NewRrn(), r => r.EsnekVeri = "{ \"a\" : 1,\n  \"b\": [1, 2] }");

            Assert.Equal(0, response.Result.ResultCode);
            // EsnekVeri comes back as hex of iso-8859-9 bytes, so it is decoded in two steps.
            string answer = Encoding.GetEncoding("iso-8859-9").GetString(Convert.FromHexString(Value(response, TagValues.EsnekVeri)));
            Assert.Contains("{\"a\":1,\"b\":[1,2]}", answer);
        }

        // 16
        [Fact]
        public void Eot_From_A_Second_Thread_Ends_The_Waiting_Payment()
        {
            string rrn = NewRrn();
            var waiting = Task.Run(() => Pay("10,99", rrn));
            // Polls for up to 200 × 100 ms = 20 s until the library reports that this reference
            // number's OdemeIstek has been sent.
            for (int i = 0; i < 200 && !(D10Bootstrapper.CurrentRrn == rrn && PaymentFlowStatus.OdemeIstekGonderildi); i++)
                Thread.Sleep(100);
            Thread.Sleep(500); // the payment now waits for the POS's answer

            var busy = Call("gunsonu", NewRrn());
            var eot = Call("eot", null);

            Assert.Equal((int)D10ErrorCodes.ErrThereIsAOngoingRequest, busy.Result.ResultCode);
            Assert.Equal((0, "EOT"), (eot.Result.ResultCode, eot.ResponseType));
            // The bounded wait makes the test fail rather than hang if the waiting payment never
            // returns.
            Assert.True(waiting.Wait(TimeSpan.FromSeconds(10)));
            Assert.Equal((int)D10ErrorCodes.CancellationRequestByRequest, waiting.Result.Result.ResultCode);
        }

        // 17
        [Fact]
        public void Slips_Printed_By_The_Ecr_Come_Back_Grouped_By_Type()
        {
            SlipsPrintedByEcr();

            var response = Pay("12,00", NewRrn());

            Assert.True(response.PaymentCompleted);
            AssertSlips(response, "TUTAR: 12,00 TL");
        }

        // 19
        [Fact]
        public void Unknown_IslemTipi_Is_A_System_Error()
        {
            // An IslemTipi that no job matches gives SystemError.
            Assert.Equal((int)D10ErrorCodes.SystemError, Call("xyz", NewRrn()).Result.ResultCode);
        }
    }
}
