// D10PosStandIn: a plain stand-in for the D10 payment terminal (POS). The terminal is a device and is not
// rebuilt here; this program only lets D10IntegrationLib run every job end to end, over TCP (it connects to
// the ECR's server) or over the POS end of a socat pty pair. It answers from what it receives and from its
// own small state (batch, STAN counter, stored transactions, ECR options, point balance). It does not
// reference the library.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace D10PosStandIn
{
    public class PosStandIn
    {
        const byte STX = 0x02, ETX = 0x03, EOT = 0x04, ACK = 0x06, NAK = 0x15;
        /// <summary>
        /// Every frame this stub sends carries this fixed serial number, where a real terminal
        /// sends its own.
        /// </summary>
        const string SerialNo = "D10STANDIN01";

        // Mesaj taglari
        const int KonfigurasyonIstek = 0xFF8A70, KonfigurasyonCevap = 0xFF8E70, IslemSorguIstek = 0xFF8A71, IslemSorguCevap = 0xFF8E71,
            OdemeIstek = 0xFF8A72, OdemeCevap = 0xFF8E72, YaziciSatirYazdirIstek = 0xFF8A73, EkNushaAlIstek = 0xFF8A74, EkNushaAlCevap = 0xFF8E74,
            GunsonuIstek = 0xFF8A75, GunsonuCevap = 0xFF8E75, BakimBaslatIstek = 0xFF8A76, SerbestMesajIstek = 0xFF8A78, SerbestMesajCevap = 0xFF8E78,
            BilgiSorguIstek = 0xFF8A79, BilgiSorguCevap = 0xFF8E79, KaydetIstek = 0xFF8A7B, KaydetCevap = 0xFF8E7B, BankaListesiIstek = 0xFF8A7D,
            BankaListesiCevap = 0xFF8E7D, YazdirIstek = 0xFF8A7E, YazdirCevap = 0xFF8E7E, DurumBilgilendirmeIstek = 0xFF8A7F,
            DurumBilgilendirmeCevap = 0xFF8E7F, TeknikIptalIstek = 0xFF9A71, TeknikIptalCevap = 0xFF9E71;

        // Alan taglari
        const int MesajSiraNo = 0xDF8208, IslemTipi = 0xDFEE02, AcquirerId = 0xDFEE06, IssuerId = 0xDFEE07, MerchantId = 0xDFEE08,
            TerminalId = 0xDFEE09, BatchNo = 0xDFEE0A, StanNo = 0xDFEE0B, Tutar = 0xDFEE0E, KartNo = 0xDFEE10, IslemTarihi = 0xDFEE11,
            IslemSaati = 0xDFEE12, TaksitSayisi = 0xDFEE13, OtorizasyonKodu = 0xDFEE1D, SlipTipi = 0xDFEE1E, SlipBlokNo = 0xDFEE20,
            SlipBlogu = 0xDFEE21, EcrOptions = 0xDFEE22, BankaCevapKodu = 0xDFEE26, DahiliHataKodu = 0xDFEE29, ReferansNo = 0xDFEE30,
            UygulamaAkisBilgisi = 0xDFEE44, KartPrefix = 0xDFEE54, BilgiSorguTipi = 0xDFEE58, Posem = 0xDFEE59, PuanBilgi = 0xDFED0B,
            GunsonuBilgileri = 0xDFED0D, UygulamaListesi = 0xDFED0F, PuanSecim = 0xDFED1B, EsnekVeri = 0xDFED1E,
            BelbimCommandData = 0xDFF219, BelbimRequestData = 0xDFF220;

        const string Done = "0000", NotInBatch = "0040", CardPrefix = "454360";
        static readonly int[] Acquirers = { 62, 46 };
        static readonly Encoding Turkish;

        class Message
        {
            public int Tag;
            public readonly Dictionary<int, byte[]> Fields = new Dictionary<int, byte[]>();
            public byte[] Get(int tag) { return Fields.TryGetValue(tag, out var v) ? v : null; }
            public long? Number(int tag) { return long.TryParse(Convert.ToHexString(Get(tag) ?? new byte[0]), out long n) ? n : (long?)null; }
        }

        class Txn
        {
            public int Batch, Stan, Acquirer, Installments;
            public long Amount, UsedPoints;
            public byte SaleType;
            public string Card, Auth, BankCode;
            public DateTime Time;
            public bool Void;
        }

        readonly TextWriter log;
        readonly Random random = new Random();
        Stream stream;
        int pushback = -1;
        byte[] seq = { 0, 0, 0 };
        byte[] ecrOptions = new byte[4];
        byte flowState;
        int batchNo = 1, stan;
        /// <summary>
        /// The point balance starts at a fixed value and lives only in this process.
        /// </summary>
        long points = 125000;
        readonly List<Txn> approved = new List<Txn>(), batch = new List<Txn>();
        Txn lastPayment, belbim;

        static PosStandIn()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Turkish = Encoding.GetEncoding("iso-8859-9");
        }

        public PosStandIn(TextWriter log)
        {
            this.log = log;
        }

        public static void Main(string[] args)
        {
            var pos = new PosStandIn(Console.Out);
            if (args.Length == 2 && args[0] == "--tcp")
            {
                var hostPort = args[1].Split(':');
                pos.RunTcp(hostPort[0], int.Parse(hostPort[1]));
            }
            else if (args.Length == 2 && args[0] == "--serial")
            {
                pos.RunSerial(args[1]);
            }
            else
            {
                Console.Error.WriteLine("usage: D10PosStandIn --tcp HOST:PORT | --serial /dev/ttyPOS");
                Environment.Exit(2);
            }
        }

        /// <summary>ECR'nin TCP sunucusuna baglanir; dinlemiyorsa 200 ms'de bir tekrar dener, kapanirsa yeniden baglanir.</summary>
        public void RunTcp(string host, int port)
        {
            while (true)
            {
                try
                {
                    using (var client = new TcpClient())
                    {
                        client.Connect(host, port);
                        client.NoDelay = true;
                        Log($"connected to {host}:{port}");
                        Serve(client.GetStream());
                    }
                }
                catch (Exception e) when (e is SocketException || e is IOException)
                {
                    Thread.Sleep(200);
                }
            }
        }

        public void RunSerial(string device)
        {
            while (true)
            {
                try
                {
                    using (var port = new FileStream(device, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1))
                    {
                        Log("opened " + device);
                        Serve(port);
                    }
                }
                catch (IOException)
                {
                    Thread.Sleep(200);
                }
            }
        }

        void Serve(Stream s)
        {
            stream = s;
            pushback = -1;
            while (true)
            {
                var m = Read();
                if (m != null)
                    Handle(m);
            }
        }

        void Handle(Message m)
        {
            seq = m.Get(MesajSiraNo) ?? seq;
            Txn t;
            switch (m.Tag)
            {
                case KonfigurasyonIstek:
                    ecrOptions = m.Get(EcrOptions) ?? ecrOptions;
                    Answer(KonfigurasyonCevap, Done);
                    break;
                case OdemeIstek:
                    Payment(m);
                    break;
                case KaydetIstek:
                    t = Find(approved, m);
                    if (t != null)
                    {
                        approved.Remove(t);
                        batch.Add(t);
                    }
                    Answer(KaydetCevap, t != null ? Done : NotInBatch);
                    break;
                case YazdirIstek:
                    if (SendSlips(lastPayment, 3))
                        Answer(YazdirCevap, Done);
                    break;
                case EkNushaAlIstek:
                    t = Find(batch, m);
                    if (t == null || SendSlips(t, m.Get(SlipTipi)?[0] ?? 3))
                        Answer(EkNushaAlCevap, t != null ? Done : NotInBatch);
                    break;
                case IslemSorguIstek:
                    Answer(IslemSorguCevap, Find(batch, m) != null ? Done : NotInBatch);
                    break;
                case TeknikIptalIstek:
                    t = Find(batch, m);
                    if (t != null)
                        t.Void = true;
                    Answer(TeknikIptalCevap, t != null ? Done : NotInBatch);
                    break;
                case GunsonuIstek:
                    EndOfDay(m.Number(AcquirerId));
                    break;
                case BankaListesiIstek:
                    var list = new MemoryStream();
                    foreach (int acquirer in Acquirers)
                    {
                        list.Write(Bcd(acquirer, 2));
                        list.Write(new byte[] { 0x00, 0x00 });
                        list.Write(Turkish.GetBytes("01.02.03"));
                    }
                    Send(BankaListesiCevap, (UygulamaListesi, list.ToArray()));
                    break;
                case DurumBilgilendirmeIstek:
                    Send(DurumBilgilendirmeCevap, (UygulamaAkisBilgisi, new[] { flowState }));
                    break;
                case BakimBaslatIstek:
                    break;
                case BilgiSorguIstek:
                    Send(BilgiSorguCevap, (KartPrefix, Turkish.GetBytes(CardPrefix)), (PuanBilgi, PointInfo()));
                    break;
                case SerbestMesajIstek:
                    string received = Turkish.GetString(m.Get(EsnekVeri) ?? new byte[0]);
                    Send(SerbestMesajCevap, (EsnekVeri, Turkish.GetBytes("{\"Durum\":\"Alindi\",\"GelenVeri\":" + received + "}")));
                    break;
                case BilgiSorguCevap:
                    BelbimStep(m);
                    break;
            }
        }

        /// <summary>OdemeIstek: durum mesajlari, bilgi sorgu, kurusa gore sonuc (,51 red; ,64 EOT; ,99 kart yok), OdemeCevap.</summary>
        void Payment(Message m)
        {
            var t = new Txn
            {
                Amount = m.Number(Tutar) ?? 0,
                SaleType = m.Get(IslemTipi)?[0] ?? 1,
                Installments = m.Get(TaksitSayisi)?[0] ?? 0,
                Acquirer = Acquirers[0],
                Batch = batchNo,
                Stan = ++stan,
                Card = CardPrefix + "******" + random.Next(10000).ToString("D4")
            };
            bool statusMessages = (ecrOptions[3] & 0x04) != 0;
            bool belbimRead = t.SaleType == 0x92;

            if (statusMessages && !SendFlowState(0x01))
                return;
            flowState = 0x01;

            if (belbimRead || (ecrOptions[3] & 0x08) != 0)
            {
                var query = belbimRead ? (BelbimRequestData, Turkish.GetBytes("KART:" + t.Card.Substring(12)))
                                       : (PuanBilgi, PointInfo());
                if (!Send(BilgiSorguIstek, (BilgiSorguTipi, new byte[] { 0x01 }), (KartPrefix, Turkish.GetBytes(CardPrefix)), query))
                    return;
                if (belbimRead)
                {
                    belbim = t;
                    return;
                }
                var answer = Read();
                if (answer == null || answer.Tag != BilgiSorguCevap)
                {
                    flowState = 0;
                    if (answer != null)
                        Handle(answer);
                    return;
                }
                t.Amount = answer.Number(Tutar) ?? t.Amount;
                var chosen = answer.Get(PuanSecim) ?? new byte[0];
                for (int i = 0; i + 8 <= chosen.Length; i += 8)
                    t.UsedPoints += long.Parse(Convert.ToHexString(chosen, i + 2, 6));
                points -= t.UsedPoints;
            }

            long kurus = t.Amount % 100;
            if (kurus == 64)
            {
                flowState = 0;
                Write(new byte[] { EOT, 0x64 }, "EOT 0x64 (musteri iptal etti)");
                return;
            }
            if (kurus == 99)
            {
                Log("kart okutulmadi, EOT bekleniyor");
                while (Read() != null)
                {
                }
                flowState = 0;
                return;
            }

            if (statusMessages && !SendFlowState(0x08))
                return;
            flowState = 0;
            // The bank's answer is chosen from the kuruş part, "51" for ,51 and "00" otherwise,
            // and approvals get a random six-digit code. A real terminal gets both from the bank.
            t.BankCode = kurus == 51 ? "51" : "00";
            t.Auth = t.BankCode == "00" ? random.Next(1000000).ToString("D6") : "000000";
            lastPayment = t;
            if (t.BankCode == "00")
                approved.Add(t);
            SendPaymentAnswer(t, m.Get(TaksitSayisi) != null);
        }

        /// <summary>Odeme disinda gelen BilgiSorguCevap (Belbim adimi): komut varsa yeni BilgiSorguIstek, yoksa okuma biter.</summary>
        void BelbimStep(Message m)
        {
            var command = m.Get(BelbimCommandData);
            if (command != null)
            {
                Send(BilgiSorguIstek, (BilgiSorguTipi, new byte[] { 0x01 }), (BelbimRequestData, Turkish.GetBytes("YANIT:" + Turkish.GetString(command))));
                return;
            }
            var t = belbim ?? new Txn { SaleType = 0x92, Acquirer = Acquirers[0], Batch = batchNo, Stan = ++stan, Card = CardPrefix + "******0000" };
            belbim = null;
            flowState = 0;
            t.BankCode = "00";
            t.Auth = random.Next(1000000).ToString("D6");
            SendPaymentAnswer(t, false);
        }

        void SendPaymentAnswer(Txn t, bool withInstallments)
        {
            t.Time = DateTime.Now;
            var fields = new List<(int, byte[])>
            {
                (ReferansNo, Turkish.GetBytes(t.Batch.ToString("D4") + t.Stan.ToString("D6"))), (OtorizasyonKodu, Turkish.GetBytes(t.Auth)), (DahiliHataKodu, Bcd(0, 2)),
                (Tutar, Bcd(t.Amount, 6)), (Posem, new byte[] { 0x01 }), (IslemTipi, new[] { t.SaleType }),
                (AcquirerId, Bcd(t.Acquirer, 2)), (IssuerId, Bcd(t.Acquirer, 2)), (MerchantId, Turkish.GetBytes(Merchant(t.Acquirer))),
                (TerminalId, Turkish.GetBytes(Terminal(t.Acquirer))), (BatchNo, Bcd(t.Batch, 3)), (StanNo, Bcd(t.Stan, 3)),
                (IslemTarihi, Bcd(long.Parse(t.Time.ToString("yyMMdd")), 3)), (IslemSaati, Bcd(long.Parse(t.Time.ToString("HHmmss")), 3)),
                (KartNo, Turkish.GetBytes(t.Card)), (BankaCevapKodu, Turkish.GetBytes(t.BankCode))
            };
            if (withInstallments)
                fields.Add((TaksitSayisi, new[] { (byte)t.Installments }));
            Send(OdemeCevap, fields.ToArray());
        }

        void EndOfDay(long? onlyAcquirer)
        {
            var records = new MemoryStream();
            foreach (int acquirer in Acquirers.Where(a => onlyAcquirer == null || a == onlyAcquirer))
            {
                var txns = batch.Where(x => x.Acquirer == acquirer && !x.Void).ToList();
                records.Write(Bcd(acquirer, 2));
                records.Write(Turkish.GetBytes(Merchant(acquirer)));
                records.Write(Turkish.GetBytes(Terminal(acquirer)));
                records.Write(Bcd(0, 2));
                records.Write(Turkish.GetBytes(txns.Count.ToString("D3")));
                records.Write(Bcd(txns.Sum(x => x.Amount), 6));
                records.Write(Bcd(batchNo, 3));
            }
            if (Send(GunsonuCevap, (GunsonuBilgileri, records.ToArray())))
            {
                batch.Clear();
                approved.Clear();
                batchNo++;
            }
        }

        /// <summary>Slipler kasada basilacaksa (ECR secenekleri byte 3, bit 0x10 temiz) her nusha icin bir YaziciSatirYazdirIstek.</summary>
        bool SendSlips(Txn t, int copies)
        {
            if (t == null || (ecrOptions[3] & 0x10) != 0)
                return true;
            for (byte copy = 1; copy <= 2; copy++)
            {
                if ((copies & copy) == 0)
                    continue;
                var lines = new List<(byte, string)>
                {
                    (2, copy == 1 ? "İŞYERİ NÜSHASI" : "KART SAHİBİ NÜSHASI"),
                    (1, "TARİH: " + t.Time.ToString("dd.MM.yyyy HH:mm")),
                    (1, "KART NO: " + t.Card),
                    (1, "TUTAR: " + (t.Amount / 100) + "," + (t.Amount % 100).ToString("D2") + " TL"),
                    (1, "ONAY KODU: " + t.Auth),
                    (2, t.BankCode == "00" ? "ONAYLANDI" : "ONAYLANMADI (" + t.BankCode + ")")
                };
                if (t.UsedPoints > 0)
                    lines.Insert(4, (1, "KULLANILAN PUAN: " + (t.UsedPoints / 100) + "," + (t.UsedPoints % 100).ToString("D2")));
                var block = new MemoryStream();
                for (int i = 0; i < lines.Count; i++)
                {
                    byte[] text = Turkish.GetBytes(lines[i].Item2);
                    block.Write(new[] { lines[i].Item1, (byte)(i + 1), (byte)text.Length });
                    block.Write(text);
                }
                if (!Send(YaziciSatirYazdirIstek, (SlipTipi, new[] { copy }), (SlipBlokNo, new byte[] { 0x01 }), (SlipBlogu, block.ToArray())))
                    return false;
            }
            return true;
        }

        bool SendFlowState(byte state)
        {
            return Send(DurumBilgilendirmeCevap, (UygulamaAkisBilgisi, new[] { state }));
        }

        void Answer(int tag, string dahiliHataKodu)
        {
            Send(tag, (DahiliHataKodu, Convert.FromHexString(dahiliHataKodu)));
        }

        Txn Find(List<Txn> list, Message m)
        {
            return list.FirstOrDefault(x => !x.Void && x.Batch == m.Number(BatchNo) && x.Stan == m.Number(StanNo) && x.Acquirer == m.Number(AcquirerId));
        }

        byte[] PointInfo()
        {
            var entry = new MemoryStream();
            entry.Write(new byte[] { 0x00, 0x01 });
            entry.Write(Bcd(points, 6));
            entry.Write(Turkish.GetBytes("BONUS".PadRight(20)));
            return entry.ToArray();
        }

        static string Merchant(int acquirer) { return acquirer.ToString("D4") + "00000012345"; }

        static string Terminal(int acquirer) { return "D10T" + acquirer.ToString("D4"); }

        static byte[] Bcd(long value, int length)
        {
            return Convert.FromHexString(value.ToString().PadLeft(length * 2, '0'));
        }

        // ---- Baglanti katmani: STX | uzunluk (2, big-endian) | seri no (12) | veri blogu | CRC (2) | ETX ----

        /// <summary>Bir sonraki cerceveyi okur ve ACK'ler (CRC hatasinda NAK); EOT gelirse null doner.</summary>
        Message Read()
        {
            while (true)
            {
                int b = ReadByte();
                if (b == EOT)
                {
                    Log("<- EOT");
                    return null;
                }
                if (b != STX)
                    continue;
                int len = (ReadByte() << 8) | ReadByte();
                byte[] body = ReadExact(len);
                byte[] crc = ReadExact(2);
                ReadByte();
                if (!Crc16(body).SequenceEqual(crc))
                {
                    Write(new[] { NAK }, "NAK (CRC hatasi)");
                    continue;
                }
                stream.Write(new[] { ACK });
                var m = new Message();
                int i = 12;
                m.Tag = ReadTlv(body, ref i, out byte[] inner);
                for (int j = 0; j < inner.Length;)
                {
                    int tag = ReadTlv(inner, ref j, out byte[] value);
                    m.Fields[tag] = value;
                }
                Log($"<- {m.Tag:X6} {Name(m.Tag)}");
                return m;
            }
        }

        /// <summary>Cerceveyi gonderir ve ECR'nin ACK'ini bekler. EOT ya da yeni bir cerceve gelirse islem biter.</summary>
        bool Send(int tag, params (int Tag, byte[] Value)[] fields)
        {
            var inner = new MemoryStream();
            PutTlv(inner, MesajSiraNo, seq);
            foreach (var f in fields)
                PutTlv(inner, f.Tag, f.Value);
            var body = new MemoryStream();
            body.Write(Encoding.ASCII.GetBytes(SerialNo));
            PutTlv(body, tag, inner.ToArray());
            byte[] data = body.ToArray();
            var frame = new MemoryStream();
            frame.Write(new[] { STX, (byte)(data.Length >> 8), (byte)data.Length });
            frame.Write(data);
            frame.Write(Crc16(data));
            frame.WriteByte(ETX);
            Write(frame.ToArray(), $"{tag:X6} {Name(tag)}");

            while (true)
            {
                int b = ReadByte();
                if (b == ACK)
                    return true;
                if (b == EOT || b == STX)
                {
                    Log(b == EOT ? "<- EOT" : "ACK yerine yeni mesaj geldi");
                    if (b == STX)
                        pushback = STX;
                    flowState = 0;
                    return false;
                }
            }
        }

        void Write(byte[] data, string what)
        {
            stream.Write(data);
            stream.Flush();
            Log("-> " + what);
        }

        int ReadByte()
        {
            int b = pushback;
            pushback = -1;
            if (b < 0)
                b = stream.ReadByte();
            if (b < 0)
                throw new EndOfStreamException();
            return b;
        }

        byte[] ReadExact(int count)
        {
            var buffer = new byte[count];
            for (int i = 0; i < count; i++)
                buffer[i] = (byte)ReadByte();
            return buffer;
        }

        static int ReadTlv(byte[] data, ref int i, out byte[] value)
        {
            int tag = data[i++];
            if ((tag & 0x1F) == 0x1F)
            {
                do
                    tag = (tag << 8) | data[i];
                while ((data[i++] & 0x80) != 0 && tag <= 0xFFFF);
            }
            int len = data[i++];
            if ((len & 0x80) != 0)
            {
                int n = len & 0x7F;
                for (len = 0; n > 0; n--)
                    len = (len << 8) | data[i++];
            }
            value = data.Skip(i).Take(len).ToArray();
            i += len;
            return tag;
        }

        static void PutTlv(Stream s, int tag, byte[] value)
        {
            for (int shift = 16; shift >= 0; shift -= 8)
                if ((tag >> shift) != 0 || shift == 0)
                    s.WriteByte((byte)(tag >> shift));
            if (value.Length >= 0x100)
                s.Write(new byte[] { 0x82, (byte)(value.Length >> 8), (byte)value.Length });
            else if (value.Length >= 0x80)
                s.Write(new byte[] { 0x81, (byte)value.Length });
            else
                s.WriteByte((byte)value.Length);
            s.Write(value);
        }

        /// <summary>CRC-16/CCITT-FALSE: poly 0x1021, baslangic 0xFFFF, yuksek byte basta.</summary>
        static byte[] Crc16(byte[] data)
        {
            int crc = 0xFFFF;
            foreach (byte b in data)
            {
                crc ^= b << 8;
                for (int i = 0; i < 8; i++)
                    crc = (crc & 0x8000) != 0 ? ((crc << 1) ^ 0x1021) & 0xFFFF : (crc << 1) & 0xFFFF;
            }
            return new[] { (byte)(crc >> 8), (byte)crc };
        }

        static string Name(int tag)
        {
            switch (tag)
            {
                case KonfigurasyonIstek: return "KonfigurasyonIstek";
                case KonfigurasyonCevap: return "KonfigurasyonCevap";
                case IslemSorguIstek: return "IslemSorguIstek";
                case IslemSorguCevap: return "IslemSorguCevap";
                case OdemeIstek: return "OdemeIstek";
                case OdemeCevap: return "OdemeCevap";
                case YaziciSatirYazdirIstek: return "YaziciSatirYazdirIstek";
                case EkNushaAlIstek: return "EkNushaAlIstek";
                case EkNushaAlCevap: return "EkNushaAlCevap";
                case GunsonuIstek: return "GunsonuIstek";
                case GunsonuCevap: return "GunsonuCevap";
                case BakimBaslatIstek: return "BakimBaslatIstek";
                case SerbestMesajIstek: return "SerbestMesajIstek";
                case SerbestMesajCevap: return "SerbestMesajCevap";
                case BilgiSorguIstek: return "BilgiSorguIstek";
                case BilgiSorguCevap: return "BilgiSorguCevap";
                case KaydetIstek: return "KaydetIstek";
                case KaydetCevap: return "KaydetCevap";
                case BankaListesiIstek: return "BankaListesiIstek";
                case BankaListesiCevap: return "BankaListesiCevap";
                case YazdirIstek: return "YazdirIstek";
                case YazdirCevap: return "YazdirCevap";
                case DurumBilgilendirmeIstek: return "DurumBilgilendirmeIstek";
                case DurumBilgilendirmeCevap: return "DurumBilgilendirmeCevap";
                case TeknikIptalIstek: return "TeknikIptalIstek";
                case TeknikIptalCevap: return "TeknikIptalCevap";
                default: return "?";
            }
        }

        void Log(string line)
        {
            lock (log)
                log.WriteLine("[D10PosStandIn] " + line);
        }
    }
}
