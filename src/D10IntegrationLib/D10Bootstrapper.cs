/*
 * Holds process-wide state as static properties and uses it to open the POS link and, when the
 * current transaction calls for it, to send a four-byte ECR option mask to the device. Boot logs
 * that state and opens communication, choosing serial or TCP/IP from settings only if no medium is
 * selected yet. DetermineInternalConfig picks when SetInternalConfig runs from CurrentTxnType,
 * CurrentRrn against LastRrn, and the advanced-payment step. SetInternalConfig builds the mask
 * from settings, the stored config and the Curr* flags, saves default bits to the database, and
 * sends the mask through SetEcrOptions as an internal sale request unless it equals
 * LastEcrOptions. Callers must set the Curr* properties before calling DetermineInternalConfig,
 * because SetInternalConfig reads them.
 */
using D10IntegrationLib.Utils;
using D10IntegrationLib.Native;
using System.Runtime.InteropServices;
using System;
using D10IntegrationLib.Database;
using D10IntegrationLib.Defines;
using D10IntegrationLib.Communication;
using D10IntegrationLib.Tlv;

namespace D10IntegrationLib
{
    public static class D10Bootstrapper
    {
        /// <summary>
        /// Starts false. While it is false, DetermineInternalConfig always runs SetInternalConfig,
        /// which then rewrites the default bits in the stored options and never skips the send.
        /// Nothing in this class assigns it.
        /// </summary>
        public static bool BootstrapCalled { get; set; } = false;
        public static string CurrentTxnType { get; set; } = "";

        /// <summary>
        /// Compared with LastRrn both in DetermineInternalConfig and in
        /// PaymentFlowStatus.ResetStatus. It has no initializer, so it starts as null while LastRrn
        /// starts as an empty string.
        /// </summary>
        public static string CurrentRrn { get; set; } //db e atilmadan once değer atanir, atanan deger d10Requestden veya db den gelir
        public static string LastRrn { get; set; } = "";

        /// <summary>
        /// Hex text of the last option mask. When BootstrapCalled is true and the newly built mask
        /// equals it, SetInternalConfig returns without contacting the POS.
        /// </summary>
        public static string LastEcrOptions { get; set; } = "";
        
        /// <summary>
        /// Copied into bit 0x04 of mask byte 3, both for IslemTipiOdeme and for the OdemeBaslat
        /// step of IslemTipiGelismisOdeme.
        /// </summary>
        public static bool CurrPosDurumBilgilendirmeGondersinMi { get; set; } = false;
        
        /// <summary>
        /// Copied into bit 0x01 of mask byte 2, but only at the OdemeBaslat step of
        /// IslemTipiGelismisOdeme.
        /// </summary>
        public static bool CurrBilgiSorguIcindePuanGonderilsinMi { get; set; } = false;
        
        /// <summary>
        /// Only the value GelismisOdemeAdimlari.OdemeBaslat makes DetermineInternalConfig and
        /// SetInternalConfig act on an advanced payment.
        /// </summary>
        public static string CurrGelismisOdemeAdimi { get; set; } = "";

        /// <summary>
        /// Stays -1 until a tag is recorded. Boot formats it with X6, which sets only a minimum
        /// width, so -1 is logged as FFFFFFFF.
        /// </summary>
        public static int LastReceivedTag { get; set; } = -1;

        /// <summary>
        /// Logs every state value, then opens the link. The D10Exception thrown for an unknown
        /// connection type is not caught here and reaches the caller.
        /// </summary>
        public static void Boot()
        {
            LogUtil.StepLog("Boot");

            LogUtil.Info("ApiVersion            : " + D10LibVersion.Version);

            LogUtil.Info($"BootstrapCalled       : {BootstrapCalled}");
            LogUtil.Info("CurrentRequest        : " + CurrentTxnType);

            LogUtil.Info("CurrentRrn            : " + CurrentRrn);
            LogUtil.Info("LastRrn               : " + LastRrn);

            LogUtil.Info("LastEcrOptions        : " + LastEcrOptions);

            LogUtil.Info($"Durum Bilgilendirme   : {CurrPosDurumBilgilendirmeGondersinMi}");
            LogUtil.Info($"Puan Bilgileri        : {CurrBilgiSorguIcindePuanGonderilsinMi}");
            LogUtil.Info("Gelismis Odeme Adimi  : " + CurrGelismisOdemeAdimi);
            LogUtil.Info($"LastReceivedTag       : {LastReceivedTag:X6} {TagInfo.GetTagDescription(LastReceivedTag)}");

            OpenCommunication();
        }

        private static void OpenCommunication()
        {
            LogUtil.StepLog("OpenCommunication");

            // The manager is a shared instance, so the medium chosen on the first call stays
            // selected. Once IsSelected is true, a later change of ConnectionType has no effect,
            // while Open still runs on every Boot.
            CommunicationManager commManager = CommunicationManager.GetInstance();

            string actCommType = D10SettingsManager.D10Settings.ConnectionType.ToLower();
            if (!commManager.IsSelected())
            {
                if (actCommType == ApiConstants.CommTypeSerial)
                {
                    commManager.SelectMedia(CommunicationType.SERIAL);
                }
                else if (actCommType == ApiConstants.CommTypeEthernet)
                {
                    commManager.SelectMedia(CommunicationType.TCPIP);
                }
                else
                {
                    throw new D10Exception(D10ErrorCodes.SystemError, "Incorrect Connection Type: " + actCommType);
                }
            }
            commManager.Open();
        }

        /// <summary>
        /// Sends the mask only in three cases: the first run, an IslemTipiOdeme whose CurrentRrn
        /// differs from LastRrn, or the OdemeBaslat step of IslemTipiGelismisOdeme. For example, a
        /// second payment call with CurrentRrn equal to LastRrn matches none of them, so nothing is
        /// sent.
        /// </summary>
        public static void DetermineInternalConfig()
        {
            // The request built in SetEcrOptions carries this same transaction type.
            if (StringHelper.Equals(CurrentTxnType, ApiConstants.IsleTipiEcrOptions)) return; //Recursive call olmasin diye
            if (!BootstrapCalled)
            {
                LogUtil.Info("SetInternalConfig - Case 1");
                SetInternalConfig();
                return;
            }

            // Normal Islem ise
            if (StringHelper.Equals(CurrentTxnType, ApiConstants.IslemTipiOdeme) && !StringHelper.Equals(CurrentRrn, LastRrn))
            {
                LogUtil.Info("SetInternalConfig - Case 2");
                SetInternalConfig();
                return;
            }

            // Gelismis Odeme Islemi ise.
            if (StringHelper.Equals(CurrentTxnType, ApiConstants.IslemTipiGelismisOdeme) &&
                StringHelper.Equals(CurrGelismisOdemeAdimi, ApiConstants.GelismisOdemeAdimlari.OdemeBaslat))
            {
                LogUtil.Info("SetInternalConfig - Case 3");
                SetInternalConfig();
            }
        }

        /// <summary>
        /// Builds the four-byte mask, persists its default bits when needed, adds
        /// transaction-specific bits, and sends it unless it matches LastEcrOptions. A failed send
        /// throws.
        /// </summary>
        private static void SetInternalConfig()
        {
            LogUtil.StepLog("SetInternalConfig");

            // Only the two slip flags and the transaction flags below are set. Every other
            // EcrOptions field stays false in the object that is sent.
            EcrOptions ecrOption = new EcrOptions();
            ecrOption.SliplerPostaBasilacak = D10SettingsManager.D10Settings.PrintSlipsOnPos;
            ecrOption.DigitalSlipDestekleniyor = D10SettingsManager.D10Settings.DigitalSlipDestekleniyor;
            if (StringHelper.Equals(CurrentTxnType, ApiConstants.IslemTipiOdeme))
            {
                ecrOption.PosDurumBilgilendirmeMesajiGondersin = CurrPosDurumBilgilendirmeGondersinMi;
            }
            else if (StringHelper.Equals(CurrentTxnType, ApiConstants.IslemTipiGelismisOdeme) &&
                     StringHelper.Equals(CurrGelismisOdemeAdimi, ApiConstants.GelismisOdemeAdimlari.OdemeBaslat))
            {
                ecrOption.PosDurumBilgilendirmeMesajiGondersin = CurrPosDurumBilgilendirmeGondersinMi;
                ecrOption.BilgiSorguMesajiIcerisindePuanBilgileriGonderilsin = CurrBilgiSorguIcindePuanGonderilsinMi;
                ecrOption.PosBilgiSorguMesajiGondersin = true;
            }

            D10DbManager dbManager = new D10DbManager();

            D10Config cfg = dbManager.GetEcrOptions();
            // A missing record becomes an empty config, and an empty stored value starts from four
            // zero bytes. A stored value must decode to at least four bytes, because bytes 2 and 3
            // are written below.
            if (cfg == null) cfg = new D10Config();
            bool ecrOptionsIsEmpty = StringHelper.IsNullOrEmpty(cfg.EcrOptions);
            byte[] CmtEnableGePosOptions = ecrOptionsIsEmpty ? Converter.HexStringToByteArray("00000000") : Converter.HexStringToByteArray(cfg.EcrOptions);
            // Default bits reach the database only on the first run or when nothing was stored.
            // Example: stored 00000000, PrintSlipsOnPos true and DigitalSlipDestekleniyor false
            // set byte 3 to 0x10, so 00000010 is saved.
            if (ecrOptionsIsEmpty || !BootstrapCalled)
            {
                // Varsayilan Ecr Secenekleri
                if (ecrOption.SliplerPostaBasilacak) CmtEnableGePosOptions[3] |= 0x10;
                else CmtEnableGePosOptions[3] &= unchecked((byte)~0x10);

                if (ecrOption.DigitalSlipDestekleniyor) CmtEnableGePosOptions[2] |= 0x10;
                else CmtEnableGePosOptions[2] &= unchecked((byte)~0x10);

                cfg.EcrOptions = Converter.ByteArrayToHexString(CmtEnableGePosOptions);
                cfg.UpdateDate = DateTime.Now;
                dbManager.SaveEcrOptions(cfg);
            }

            // The transaction bits below are sent but never saved. Continuing the example, an
            // IslemTipiOdeme with CurrPosDurumBilgilendirmeGondersinMi true turns 00000010 into
            // 00000014.
            if (StringHelper.Equals(CurrentTxnType, ApiConstants.IslemTipiOdeme))
            {
                if (ecrOption.PosDurumBilgilendirmeMesajiGondersin) CmtEnableGePosOptions[3] |= 0x04;
                else CmtEnableGePosOptions[3] &= unchecked((byte)~0x04);
            }

            // Example: starting from 00000010 with both Curr flags true, byte 2 gains 0x01 and
            // byte 3 becomes 0x1C (0x10|0x04|0x08), giving 0000011C. Bit 0x08 is always set on
            // this path, because PosBilgiSorguMesajiGondersin was set true above.
            if (StringHelper.Equals(CurrentTxnType, ApiConstants.IslemTipiGelismisOdeme) &&
                StringHelper.Equals(CurrGelismisOdemeAdimi, ApiConstants.GelismisOdemeAdimlari.OdemeBaslat))
            {
                if (ecrOption.PosDurumBilgilendirmeMesajiGondersin) CmtEnableGePosOptions[3] |= 0x04;
                else CmtEnableGePosOptions[3] &= unchecked((byte)~0x04);

                if (ecrOption.BilgiSorguMesajiIcerisindePuanBilgileriGonderilsin) CmtEnableGePosOptions[2] |= 0x01;
                else CmtEnableGePosOptions[2] = (byte)(CmtEnableGePosOptions[2] & (~0x01));

                if (ecrOption.PosBilgiSorguMesajiGondersin) CmtEnableGePosOptions[3] |= 0x08; //Puan bilgilerinin POS BB2 2. Byte istegi
                else CmtEnableGePosOptions[3] = (byte)(CmtEnableGePosOptions[3] & (~0x08)); //Puan bilgilerinin POS BB2 2. Byte istegi
            }

            String actOption = Converter.ByteArrayToHexString(CmtEnableGePosOptions);
            LogUtil.Info("CurrentEcrOptions: " + actOption);

            // The shortcut applies only after bootstrap. Before it, the mask is sent even when it
            // equals LastEcrOptions.
            if (BootstrapCalled && StringHelper.Equals(LastEcrOptions, actOption))
            {
                LogUtil.Info("LastEcrOptions ile CurrentEcrOptions ayni");
                return;
            }

            LogUtil.Info("LastEcrOptions ile CurrentEcrOptions farkli");

            Result result = SetEcrOptions(ecrOption, actOption, cfg);
            // Any non-success code is cast back to D10ErrorCodes and thrown, so the caller's flow
            // stops here.
            if (result.ResultCode != D10ErrorCodes.Success.ToInt())
            {
                D10ErrorCodes errorCode = (D10ErrorCodes)result.ResultCode;
                string errorMessage = "Ilk konfigurasyon mesaji posa gonderilemedi. Daha sonra tekrar denenecek.";
                LogUtil.Error($"[SetInternalConfig] {errorCode} - {errorMessage}");
                throw new D10Exception(errorCode, errorMessage);
            }
        }

        /// <summary>
        /// Sends the mask as an internal sale request through PaymentOperation and turns the reply
        /// into a Result. Exceptions inside the try come back as a Result: a D10Exception keeps its
        /// own code and any other exception becomes SystemError.
        /// </summary>
        private static Result SetEcrOptions(EcrOptions ecrOptions, string CurrentEcrOptions, D10Config d10Config)
        {
            LogUtil.StepLog("SetEcrOptions");

            var paymentRequest = new PaymentRequest();
            PaymentResponse response = new PaymentResponse();

            try
            {
                paymentRequest.EcrOption = ecrOptions;
                paymentRequest.EcrSecenekleriHex = CurrentEcrOptions;
                paymentRequest.IslemTipi = ApiConstants.IsleTipiEcrOptions;
                // A new GUID without dashes gives a fresh 32-character hex reference on every
                // call.
                paymentRequest.IstekReferansNumarasi = Guid.NewGuid().ToString().Replace("-", "");
                paymentRequest.IsInternalConfigCall = true; // Bu islem IntenralConfigCall

                // The null-conditional reads leave these fields null when no config is passed;
                // SetInternalConfig always passes a non-null one.
                paymentRequest.AcquirerBankaId = d10Config?.AcquirerId;
                paymentRequest.HariciCihazUreticiMarkasi = d10Config?.HariciCihazUreticiMarkasi;
                paymentRequest.HariciCihazModeli = d10Config?.HariciCihazModeli;
                paymentRequest.HariciCihazSeriNumarasi = d10Config?.HariciCihazSeriNumarasi;
                paymentRequest.HariciCihazUygulamaVersiyonu = d10Config?.HariciCihazUygulamaVersiyonu;

                PaymentOperation po = new PaymentOperation(paymentRequest);
                response = po.DoSale();

                // PaymentDataList entries are matched as six-digit uppercase hex text, so the enum
                // value is formatted the same way.
                string hexTagVal = ((int)TagValues.DahiliHataKodu).ToString("X6");
                Tag tag = response.PaymentDataList.Find(a => a.tag == hexTagVal);
                if (tag != null)
                {
                    string internalError = tag.value;
                    // The value is parsed as decimal, so a non-numeric value throws and ends up as
                    // SystemError below. Zero replaces the Result from DoSale with Success; a
                    // nonzero value is only logged, and DoSale's Result is kept.
                    if (int.Parse(internalError) == 0)
                    {
                        response.Result = Result.Create(D10ErrorCodes.Success); // succes
                    }
                    else
                    {
                        LogUtil.Error("postan beklenmeyen dahili hata kodu cevap " + internalError);
                    }
                }

                // Without the tag, the Result set by DoSale is returned unchanged.
                return response.Result;
            }
            catch (D10Exception e)
            {
                LogUtil.Error($"SetEcrOptions - {e.ErrorCode} - {e.ErrorMessage}");
                response.Result = Result.Create(e.ErrorCode);
            }
            catch (Exception e)
            {
                LogUtil.Error("SetEcrOptions - " + e.GetType().Name + " - " + e.Message, e);
                response.Result = Result.Create(D10ErrorCodes.SystemError);
            }

            return response.Result;
        }
    }
}
