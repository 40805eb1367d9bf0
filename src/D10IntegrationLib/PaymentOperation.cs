/*
 * Drives one request to the payment terminal from start to finish. DoSale checks the
 * PaymentRequest, maps IslemTipi and SatisTipi to operation and sale-type codes, and copies
 * request properties into the shared TagInfo table through their TagAttribute numbers. It then
 * sends the first message over the serial or ethernet link. Send builds a TLV packet from that
 * table and waits for an ACK, and Receive reads one framed reply, checks its CRC and answers with
 * an ACK. ParseIncomingMessage copies reply tags into PaymentResponse and can start the next
 * exchange itself, so one DoSale call may run a recursive chain of send/receive steps that reads
 * and writes static state in PaymentFlowStatus and D10Bootstrapper.
 */
using D10IntegrationLib.Communication;
using D10IntegrationLib.Database;
using D10IntegrationLib.Defines;
using D10IntegrationLib.Models;
using D10IntegrationLib.Native;
using D10IntegrationLib.Tlv;
using D10IntegrationLib.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using ValueType = D10IntegrationLib.Defines.ValueType;

/// <summary>
/// <para>Odeme, Bilgi Sorgu, Teknik Iptal, Gun Sonu, Ekstre ve Banka Sorgu Islemleri icin Odeme Islemi Gerceklestirilir</para>
/// <para>
/// Odeme Islemi Icin Girilmesi Gereken Zorunlu Alanlar
/// IstekReferansNumarasi, IslemTipi ve Tutar
/// </para>
/// <para>
/// Teknik Iptal Islemi Icin Girilmesi Gereken Zorunlu Alanlar
/// IstekReferansNumarasi(DB De Kaydettigimiz Orjinal Odeme Islemine Ait IstekReferansNumarasi), IslemTipi: teknikiptal,
/// AcquirerBankaId (Program Guncellendiginde BankalistesiIslemi Sonucunda DB De Kaydettigimiz Orjinal Odeme Islemini Yapan Bankanin AcquirerId Si)
/// </para>
/// <para>Icin Burada Tanimlanan constructor kullanilir.</para>
/// </summary>
namespace D10IntegrationLib
{
    /// <summary>
    /// One instance serves one request. Per-request data lives in the fields below, while flow
    /// flags, the last reference number, the last received tag and the tag value table are static
    /// and shared with other code.
    /// </summary>
    public class PaymentOperation
    {
        /// <summary>
        /// Normalized in the constructor and then rewritten by DoSale (OperationType, TagSaleType,
        /// padded batch/stan/acquirer values, reformatted Tutar) before its properties are copied
        /// into tag values.
        /// </summary>
        private PaymentRequest paymentRequest;
        public PaymentRequest PaymentRequest
        {
            get { return paymentRequest; }
            set { paymentRequest = value; }
        }

        /// <summary>
        /// Created fresh at the start of each DoSale. Receive, ParseTLVTag, ParseIncomingMessage
        /// and the ACK/STX checks fill it as replies arrive, and the catch blocks set its Result.
        /// </summary>
        private PaymentResponse paymentResponse;
        public PaymentResponse PaymentResponse
        {
            get { return paymentResponse; }
            set { paymentResponse = value; }
        }

        /// <summary>
        /// Outgoing TLV buffer of D10Constants.MaxTlvDataLen bytes, reused by every send.
        /// messageAppend appends tag values into it and NativeFunctions.PrepareMessage frames it.
        /// </summary>
        private NativeFunctions.TlvPacket tlvPacket;
        /// <summary>
        /// Odeme Islemi basini sifirlanir.
        /// </summary>
        private void ResetMessageBuffer()
        {
            // Setting Length back to zero makes the next AppendData start at the beginning.
            // Clearing the bytes keeps data from the previous message out of the new one.
            tlvPacket.Length = 0;
            Array.Clear(tlvPacket.Data, 0, tlvPacket.Data.Length);
        }

        /// <summary>
        /// Filled only when an additional-slip-copy or transaction-inquiry request omits BatchNo,
        /// StanNo and AcquirerBankaId; it then holds the stored record of the original payment.
        /// </summary>
        private D10 _d10Record;
        public D10 D10Record
        {
            get { return _d10Record; }
            set { _d10Record = value; }
        }

        private int _lastReceiveStatus;
        public int LastReceiveStatus
        {
            get { return _lastReceiveStatus; }
            set { _lastReceiveStatus = value; }
        }

        /// <summary>
        /// Tag of the last framed reply. Receive sets it from the first three bytes of the data
        /// block, and SendReceiveMessage uses it to decide what to do with that reply.
        /// </summary>
        public int receivedTag { get; set; }

        public PaymentOperation(PaymentRequest request)
        {
            this.paymentRequest = request;
            // IslemTipi, SatisTipi and GelismisOdemeAdimi are normalized here, before any check.
            // Several later comparisons use plain == against ApiConstants values and depend on
            // this form. A null request fails here with a NullReferenceException.
            this.paymentRequest.IslemTipi = Utilities.ClearTurkishCharahtersLowerCase(this.paymentRequest.IslemTipi);
            this.paymentRequest.SatisTipi = Utilities.ClearTurkishCharahtersLowerCase(this.paymentRequest.SatisTipi);
            this.paymentRequest.GelismisOdemeAdimi = Utilities.ClearTurkishCharahtersLowerCase(this.paymentRequest.GelismisOdemeAdimi);

            // The packet starts empty with a buffer of MaxTlvDataLen bytes; ResetMessageBuffer
            // clears it again before each send.
            tlvPacket = new NativeFunctions.TlvPacket();
            tlvPacket.Length = 0;
            tlvPacket.Data = new byte[D10Constants.MaxTlvDataLen];
        }

        /// <summary>
        /// Request nesnesi kullanilarak odeme islemi baslar.
        /// </summary>
        public PaymentResponse DoSale()
        {
            try
            {
                // The response starts as Success with empty lists. The catch blocks below can then
                // set Result on it, and parsing code can add to the lists without null checks.
                paymentResponse = new PaymentResponse();
                paymentResponse.Result = Result.Create(D10ErrorCodes.Success);
                paymentResponse.PaymentDataList = new List<Tag>();
                paymentResponse.ReceiptInfo = new List<SlipInfo>();

                // An empty IstekReferansNumarasi stops the request before anything is sent; the
                // catch below turns this into a RrnCanNotBeEmpty result.
                if (string.IsNullOrEmpty(paymentRequest.IstekReferansNumarasi))
                {
                    throw new D10Exception(D10ErrorCodes.RrnCanNotBeEmpty, "istek referans numarası boş olmamalı");
                }

                // Becomes true only when ConvertSatisTipi accepts an empty SatisTipi or the sale,
                // installment sale or points sale type. Only then is Tutar validated below.
                bool isSaleTypeConverted = false;

                #region [IsIslemTipi]

                // Each IslemTipi maps to one OperationType. That number later selects the list of
                // required tags and is the tag of the first message sent. An unknown IslemTipi
                // throws a plain Exception, which ends as SystemError.
                if (StringHelper.Compare(this.paymentRequest.IslemTipi, ApiConstants.IslemTipiOdeme))
                {
                    this.paymentRequest.OperationType = (int)NativeFunctions.OperationTypes.SALE;
                    isSaleTypeConverted = ConvertSatisTipi();
                }
                else if (StringHelper.Compare(this.paymentRequest.IslemTipi, ApiConstants.IslemTipiGelismisOdeme))
                {
                    // The advanced payment type needs GelismisOdemeAdimi set to either the start
                    // step or the finish step. Anything else, including empty, is rejected before
                    // any tag is filled.
                    if (string.IsNullOrEmpty(this.paymentRequest.GelismisOdemeAdimi)
                        || (this.paymentRequest.GelismisOdemeAdimi != ApiConstants.GelismisOdemeAdimlari.OdemeBaslat && this.paymentRequest.GelismisOdemeAdimi != ApiConstants.GelismisOdemeAdimlari.OdemeBitir))
                    {
                        throw new D10Exception(D10ErrorCodes.RequestMissingOrIncorrectField, "Islem tipi gelismisodeme ise gelismisodemeadimi dolu olmalidir ve dogru degeri almadlidir. mevcut deger " + this.paymentRequest?.GelismisOdemeAdimi);
                    }

                    this.paymentRequest.OperationType = (int)NativeFunctions.OperationTypes.SALE;
                    isSaleTypeConverted = ConvertSatisTipi();
                }
                else if (StringHelper.Compare(this.paymentRequest.IslemTipi, ApiConstants.IslemTipiGunsonu))
                {
                    this.paymentRequest.OperationType = (int)NativeFunctions.OperationTypes.END_OF_DAY;
                }
                else if (StringHelper.Compare(this.paymentRequest.IslemTipi, ApiConstants.IslemTipiBankaListesi))
                {
                    this.paymentRequest.OperationType = (int)NativeFunctions.OperationTypes.BANK_LIST;
                }
                else if (StringHelper.Compare(this.paymentRequest.IslemTipi, ApiConstants.IsleTipiEcrOptions))
                {
                    this.paymentRequest.OperationType = (int)NativeFunctions.OperationTypes.CONFIG_USAGE_CONFIRM;
                }
                else if (StringHelper.Compare(this.paymentRequest.IslemTipi, ApiConstants.IslemTipiIslemSorgu))
                {
                    this.paymentRequest.OperationType = (int)NativeFunctions.OperationTypes.TRANSACTION_INQUIRY;
                }
                else if (StringHelper.Compare(this.paymentRequest.IslemTipi, ApiConstants.IslemTipiEkNusha))
                {
                    this.paymentRequest.OperationType = (int)NativeFunctions.OperationTypes.ADDITIONAL_SLIP_COPY;
                }
                else if (StringHelper.Compare(this.paymentRequest.IslemTipi, ApiConstants.IslemTipiBakimBaslat))
                {
                    this.paymentRequest.OperationType = (int)NativeFunctions.OperationTypes.MAINTANENCE_START;
                }
                else if (StringHelper.Compare(this.paymentRequest.IslemTipi, ApiConstants.IslemTipiDurumBilgilendirme))
                {
                    this.paymentRequest.OperationType = (int)NativeFunctions.OperationTypes.POS_STATUS_INFORMATION;
                }
                else if (StringHelper.Compare(this.paymentRequest.IslemTipi, ApiConstants.IslemTipiTeknikIptal))
                {
                    this.paymentRequest.OperationType = (int)NativeFunctions.OperationTypes.TECHNICAL_CANCEL;
                    // Technical cancel always sends the cancel sale type, whatever SatisTipi
                    // holds.
                    this.paymentRequest.TagSaleType = (int)SaleTypes.IPTAL;
                }
                else if (StringHelper.Compare(this.paymentRequest.IslemTipi, ApiConstants.IslemTipiBilgiSorgu))
                {
                    this.paymentRequest.OperationType = (int)NativeFunctions.OperationTypes.INFORMATION_QUERY;
                    // An information query with the Belbim card reading sale type is sent as a
                    // separate operation with its own required tag list.
                    if (this.paymentRequest.SatisTipi == ApiConstants.SatisTipiBelbimKartOkuma)
                    {
                        this.paymentRequest.OperationType = (int)NativeFunctions.OperationTypes.BELBIM_KART_OKUMA;
                    }
                }
                else if (StringHelper.Compare(this.paymentRequest.IslemTipi, ApiConstants.IslemTipiSerbestMesaj))
                {
                    this.paymentRequest.OperationType = (int)NativeFunctions.OperationTypes.POS_TO_POS;

                    // The JSON in EsnekVeri is parsed and written back without whitespace or line
                    // breaks, so the POS_TO_POS message carries it in compact form. Text that is
                    // not valid JSON throws here and ends as SystemError.
                    string compressedJson = JsonConvert.SerializeObject(
                        JsonConvert.DeserializeObject(this.paymentRequest.EsnekVeri),
                        Newtonsoft.Json.Formatting.None);  // formatting none removes spaces/new lines

                    this.paymentRequest.EsnekVeri = compressedJson;
                }
                else
                {
                    throw new System.Exception("Beklenmeyen Islem Tipi.");
                }

                #endregion [IsIslemTipi]

                #region [Tutar]

                if (isSaleTypeConverted)
                {
                    #region [ValidationForTutar]

                    if (!string.IsNullOrEmpty(paymentRequest.Tutar))
                    {
                        // A dot is turned into a comma first, so "12.50" becomes "12,50". After
                        // that the amount needs exactly one comma, exactly two digits after it, at
                        // most 12 characters and no leading minus. "12,50" passes, "12,5" and
                        // "1250" fail, and "1234567890,00" fails on length.
                        if (paymentRequest.Tutar.Contains("."))
                        {
                            paymentRequest.Tutar = paymentRequest.Tutar.Replace(".", ",");
                        }
                        if (!paymentRequest.Tutar.Contains(",") || paymentRequest.Tutar.Count(a => a == ',') > 1)
                        {
                            throw new D10Exception(D10ErrorCodes.PriceFieldFormatError, "tutar format hatası " + paymentRequest.Tutar);
                        }
                        string[] tutarArray = paymentRequest.Tutar.Split(',');
                        if (tutarArray.Length != 2 || tutarArray[1].Count() != 2 || paymentRequest.Tutar.Length > 12 || paymentRequest.Tutar.StartsWith("-"))
                        {
                            throw new D10Exception(D10ErrorCodes.PriceFieldFormatError, "tutar format hatası " + paymentRequest.Tutar);
                        }
                        // The final parse uses the tr-TR culture, where the comma is the decimal
                        // separator. The parsed number is not kept: Tutar stays a string and is
                        // encoded digit by digit in UpdateTagFields.
                        CultureInfo tryParseCultureInfo = new CultureInfo("tr-TR");
                        decimal result;
                        if (!decimal.TryParse(paymentRequest.Tutar, NumberStyles.Currency, tryParseCultureInfo, out result))
                        {
                            throw new D10Exception(D10ErrorCodes.PriceFieldFormatError, "tutar format hatası " + paymentRequest.Tutar);
                        }
                    }
                    else if (this.paymentRequest.IslemTipi != ApiConstants.IslemTipiGelismisOdeme && this.paymentRequest.GelismisOdemeAdimi != ApiConstants.GelismisOdemeAdimlari.OdemeBitir)
                    {
                        throw new D10Exception(D10ErrorCodes.PriceIsMustError, "tutar alanı zorunludur");
                    }

                    #endregion [ValidationForTutar]
                }

                #endregion [Tutar]

                // For sales only, the reference number must not already exist in the local
                // database. The stored payment record later used for slip copies and inquiries is
                // keyed on it.
                if (this.paymentRequest.OperationType == (int)NativeFunctions.OperationTypes.SALE)
                {
                    D10DbManager d10DbManager = new D10DbManager();
                    if (d10DbManager.IsRequestReferenceNumberExist(this.paymentRequest.IstekReferansNumarasi))
                    {
                        throw new D10Exception(D10ErrorCodes.RrnMustBeUnique, "Istek referans numarasi unique olmali. IstekReferansNumarasi: " + this.paymentRequest.IstekReferansNumarasi);
                    }
                }

                if (!string.IsNullOrEmpty(paymentRequest.SlipType))
                {
                    // SlipType is parsed as a byte; text that does not parse leaves SlipOption at
                    // 0.
                    byte tmpSlipOption;
                    byte.TryParse(paymentRequest.SlipType, out tmpSlipOption);
                    paymentRequest.SlipOption = tmpSlipOption;
                }

                if (this.paymentRequest.OperationType == (int)NativeFunctions.OperationTypes.ADDITIONAL_SLIP_COPY ||
                    this.paymentRequest.OperationType == (int)NativeFunctions.OperationTypes.TRANSACTION_INQUIRY)
                {

                    // BatchNo, StanNo ve AcquirerBankaId alanlarinin gelmedigi durumlarda orjinal odemeden loglanan aliyoruz.
                    if (string.IsNullOrEmpty(paymentRequest.BatchNo) &&
                        string.IsNullOrEmpty(paymentRequest.StanNo) &&
                        string.IsNullOrEmpty(paymentRequest.AcquirerBankaId))
                    {
                        D10DbManager d10DbManager = new D10DbManager();

                        // The original payment must have been stored under the same reference
                        // number; otherwise RrnDoesNotExist is raised.
                        if (!d10DbManager.IsRequestReferenceNumberExist(this.paymentRequest.IstekReferansNumarasi))
                        {
                            throw new D10Exception(D10ErrorCodes.RrnDoesNotExist, "Istek referans numarasi bulunamadi. IstekReferansNumarasi: " + this.paymentRequest.IstekReferansNumarasi);
                        }

                        D10Record = d10DbManager.GetPaymentData(this.paymentRequest.IstekReferansNumarasi);

                        // Stored values are left-padded with '0' to six characters for batch and
                        // stan and to four for the acquirer id.
                        this.paymentRequest.BatchNo = D10Record.BatchNo.PadLeft(6, '0');
                        this.paymentRequest.StanNo = D10Record.StanNo.PadLeft(6, '0');
                        this.paymentRequest.AcquirerBankaId = D10Record.AcquirerId.PadLeft(4, '0');
                    }

                    // Values given by the caller are padded the same way, so StanNo "123" becomes
                    // "000123". If only some of the three were given, none is loaded from the
                    // database and the missing ones stay empty.
                    if (!string.IsNullOrEmpty(this.paymentRequest.BatchNo))
                        paymentRequest.BatchNo = this.paymentRequest.BatchNo.PadLeft(6, '0');
                    if (!string.IsNullOrEmpty(this.paymentRequest.StanNo))
                        paymentRequest.StanNo = this.paymentRequest.StanNo.PadLeft(6, '0');
                    if (!string.IsNullOrEmpty(this.paymentRequest.AcquirerBankaId))
                        paymentRequest.AcquirerBankaId = this.paymentRequest.AcquirerBankaId.PadLeft(4, '0');
                }

                if (this.paymentRequest.OperationType == (int)NativeFunctions.OperationTypes.ADDITIONAL_SLIP_COPY ||
                    this.paymentRequest.OperationType == (int)NativeFunctions.OperationTypes.TRANSACTION_INQUIRY)
                {
                    // When no slip option was given, or it did not parse, these two operations use
                    // slip option 3.
                    if (this.paymentRequest.SlipOption == 0)
                    {
                        this.paymentRequest.SlipOption = 3;
                    }
                }

                // The shared tag table is reset before filling, so values written for an earlier
                // request do not carry over into this one.
                TagInfo.ClearTagInfos();

                RequiredMessage[] requiredMessages = null;

                // The finish step of an advanced payment reuses the required tag list of the
                // Belbim card reading operation instead of the list for its own OperationType.
                if (
                       StringHelper.Compare(this.paymentRequest.IslemTipi, ApiConstants.IslemTipiGelismisOdeme)
                       && this.paymentRequest.GelismisOdemeAdimi == ApiConstants.GelismisOdemeAdimlari.OdemeBitir
                    )
                {
                    requiredMessages = TagInfo.AllRequiredMessagesForPaymentOps[(int)NativeFunctions.OperationTypes.BELBIM_KART_OKUMA];
                }
                else
                {
                    requiredMessages = TagInfo.AllRequiredMessagesForPaymentOps[this.paymentRequest.OperationType];
                }

                // Fills the shared TagInfo values for every tag in the chosen list. PrepareMessage
                // later reads them back when it builds each outgoing message.
                foreach (var requiredMessage in requiredMessages)
                {
                    TagInfo_st tagInfo = TagInfo.GetTagInfo(requiredMessage.tag);

                    // A required tag with no matching request property is not filled from the
                    // request. An optional one is set to all 0xFF, which PrepareMessage treats as
                    // absent and skips. A mandatory one keeps whatever the table already holds.
                    if (GetTagProp(requiredMessage) == null)
                    {
                        if (!requiredMessage.isMandatory)
                        {
                            ByteUtils.Memset(tagInfo.val, 0xFF, tagInfo.val.Length, 0);
                        }

                        continue;
                    }

                    UpdateTagFields(requiredMessage);
                }

                if (
                    StringHelper.Compare(this.paymentRequest.IslemTipi, ApiConstants.IslemTipiGelismisOdeme)
                    && this.paymentRequest.GelismisOdemeAdimi == ApiConstants.GelismisOdemeAdimlari.OdemeBitir
                    )
                {
                    // The finish step depends on where the terminal stopped, as recorded in
                    // D10Bootstrapper.LastReceivedTag. After an information query the Belbim card
                    // reading message is sent, and after the query response only the next message
                    // is awaited. Any other tag ends the flow with
                    // D10FlowDidNotFinishedSuccessfully.
                    if (D10Bootstrapper.LastReceivedTag == (int)NativeFunctions.OperationTypes.INFORMATION_QUERY)
                    {
                        #region [SendAndReceiveMessage] BelbimKartOkuma

                        int sendTag = (int)NativeFunctions.OperationTypes.BELBIM_KART_OKUMA;
                        int ackTimeout = D10SettingsManager.D10Settings.D10AckTimeout;
                        int msgInFlowTimeout = D10SettingsManager.D10Settings.D10MsgDurationTimeout;

                        SendAndReceiveMessage(sendTag, 10, ackTimeout, msgInFlowTimeout);

                        #endregion
                    }
                    else if (D10Bootstrapper.LastReceivedTag == (int)NativeFunctions.OperationTypes.INFORMATION_QUERY_RESPONSE)
                    {
                        OnlyReceiveMessage(D10SettingsManager.D10Settings.D10MsgDurationTimeout);
                    }
                    else
                    {
                        throw new D10Exception(D10ErrorCodes.D10FlowDidNotFinishedSuccessfully, string.Format("Beklenmeyen Pos Cevabi - Tag: {0}", D10Bootstrapper.LastReceivedTag));
                    }
                }
                else if (
                    StringHelper.Compare(this.paymentRequest.IslemTipi, ApiConstants.IslemTipiOdeme)
                    && D10Bootstrapper.LastRrn == this.paymentRequest.IstekReferansNumarasi
                    && PaymentFlowStatus.OdemeIstekGonderildi)
                {
                    LogUtil.Info("Önceki IstekReferansNumarasi ile son IstekReferansNumarasi aynı...");
                    OnlyReceiveMessage(D10SettingsManager.D10Settings.D10MsgDurationTimeout);
                }
                else if (D10SettingsManager.D10Settings.ConnectionType.ToLower() == ApiConstants.CommTypeSerial)
                {
                    #region [SendAndReceiveMessage]

                    int sendTag = this.paymentRequest.OperationType;
                    int ackTimeout = D10SettingsManager.D10Settings.D10AckTimeout;
                    int msgInFlowTimeout = D10SettingsManager.D10Settings.D10MsgDurationTimeout;

                    SendAndReceiveMessage(sendTag, 10, ackTimeout, msgInFlowTimeout); //Cihaza cevap gelmediginde tekrar deneme sayisi(SendRetryCount) 10. SendAndReceiveMessage kullanilan tum yerlerde(tüm message typelarda) 10 olmali. Diger sartlarda degistirme.

                    #endregion
                }
                else if (D10SettingsManager.D10Settings.ConnectionType.ToLower() == ApiConstants.CommTypeEthernet)
                {
                    // On ethernet the whole send/receive is retried on ACK timeout. With
                    // ResendAckTryCount 3, attempts 1 and 2 each end in an EOT and a resend, and
                    // the third timeout is rethrown. Other D10Exceptions are rethrown at once.
                    int tryCount = 1;
                    int sendTag = this.paymentRequest.OperationType;
                    int resendAckTimeout = D10SettingsManager.D10Settings.ResendAckTimeout;
                    int resendAckTryCount = D10SettingsManager.D10Settings.ResendAckTryCount;
                    int msgInFlowTimeout = D10SettingsManager.D10Settings.D10MsgDurationTimeout;

                    while (true)
                    {
                        try
                        {
                            LogUtil.Info(string.Format("***** Current Ack Receive Timeout: {0}", resendAckTimeout));
                            LogUtil.Info(string.Format("***** Current Ack Receive Retry: {0}/{1}", tryCount, resendAckTryCount));

                            SendAndReceiveMessage(sendTag, 10, resendAckTimeout, msgInFlowTimeout); //Cihaza cevap gelmediginde tekrar deneme sayisi(SendRetryCount) 10. SendAndReceiveMessage kullanilan tum yerlerde(tüm message typelarda) 10 olmali. Diger sartlarda degistirme. 

                            break;
                        }
                        catch (D10Exception ex)
                        {
                            if (ex.ErrorCode == D10ErrorCodes.AckTimeoutError)
                            {
                                // Later steps such as the record and print requests are sent from
                                // ParseIncomingMessage inside this same call. An ACK timeout after
                                // the payment reply has arrived is therefore not retried, because
                                // a retry would send the payment request again.
                                if (PaymentFlowStatus.OdemeCevapAlindi)
                                {
                                    LogUtil.Warn("Odeme cevap mesajindan sonraki ack timeout hatalari icin tekrar gonderim denemesi yapilmayacak.");
                                    throw;
                                }
                                else if (tryCount < resendAckTryCount)
                                {
                                    tryCount++;
                                    // An EOT goes out before each resend.
                                    TrySendEot();
                                    LogUtil.Warn(string.Format("ACK alinamadi. Mesaj {0}. kez tekrar gonderilecek.", tryCount));
                                    continue;
                                }
                                else
                                {
                                    LogUtil.Error("Beklenen sure icerisinde ACK alinamadi.");
                                    throw;
                                }
                            }
                            else
                            {
                                throw;
                            }
                        }
                    }
                }

                return this.paymentResponse;
            }
            catch (D10Exception myException)
            {
                // Protocol and validation errors keep their own error code in Result. The response
                // object is returned with anything already parsed into it.
                LogUtil.Error(string.Format("[DoSale] {0} - {1}", myException.ErrorCode, myException.ErrorMessage));
                SendEotExtendedPayment(paymentRequest);

                this.paymentResponse.Result = Result.Create(myException.ErrorCode);
                return this.paymentResponse;
            }
            catch (System.Exception exception)
            {
                // Any other exception is logged with its details and reported as SystemError.
                LogUtil.Error("[DoSale] " + exception.GetType().Name + " - " + exception.Message, exception);
                SendEotExtendedPayment(paymentRequest);

                this.paymentResponse.Result = Result.Create(D10ErrorCodes.SystemError);
                return this.paymentResponse;
            }
            finally
            {
                // Runs on every exit, success or failure, so the next DoSale can recognize a
                // repeated reference number in the receive-only branch above.
                D10Bootstrapper.LastRrn = paymentRequest.IstekReferansNumarasi;
            }
        }

        private void SendEotExtendedPayment(PaymentRequest paymentRequest)
        {
            try
            {
                // Only the finish step of an advanced payment ends with an EOT after an error. A
                // failure while sending it is logged and never replaces the original error code.
                if (
                    paymentRequest.IslemTipi == ApiConstants.IslemTipiGelismisOdeme &&
                    paymentRequest.GelismisOdemeAdimi == ApiConstants.GelismisOdemeAdimlari.OdemeBitir
                    )
                {
                    LogUtil.Info("GelismisOdeme Islemini Sonlandir");
                    TrySendEot();
                }
            }
            catch (Exception eotException)
            {
                LogUtil.Error("SendEotExtendedPayment - Error while sending eot", eotException);
            }
        }

        /// <summary>
        /// Operasyon tipine gore satis tiplerinin belirlendigi fonksiyondur.
        /// </summary>
        private bool ConvertSatisTipi()
        {
            // Every known SatisTipi sets TagSaleType, but only empty, sale, installment sale and
            // points sale return true, and empty leaves TagSaleType null. An unknown value throws
            // RequestMissingOrIncorrectField.
            bool isSuccess = false;

            if (string.IsNullOrWhiteSpace(this.paymentRequest.SatisTipi))
            {
                isSuccess = true;
                this.paymentRequest.TagSaleType = null;
            }
            else if (StringHelper.Compare(this.paymentRequest.SatisTipi, ApiConstants.SatisTipiSatis))
            {
                isSuccess = true;
                this.paymentRequest.TagSaleType = (int)SaleTypes.SATIS;
            }
            else if (StringHelper.Compare(this.paymentRequest.SatisTipi, ApiConstants.SatisTipiTaksitliSatis))
            {
                isSuccess = true;
                this.paymentRequest.TagSaleType = (int)SaleTypes.TAKSITLI_SATIS;
            }
            else if (StringHelper.Compare(this.paymentRequest.SatisTipi, ApiConstants.SatisTipiPuanliSatis))
            {
                isSuccess = true;
                this.paymentRequest.TagSaleType = (int)SaleTypes.PUANLI_SATIS;
            }
            else if (StringHelper.Compare(this.paymentRequest.SatisTipi, ApiConstants.SatisTipiIade))
            {
                this.paymentRequest.TagSaleType = (int)SaleTypes.IADE;
            }
            else if (StringHelper.Compare(this.paymentRequest.SatisTipi, ApiConstants.SatisTipiIptal))
            {
                this.paymentRequest.TagSaleType = (int)SaleTypes.IPTAL;
            }
            else if (StringHelper.Compare(this.paymentRequest.SatisTipi, ApiConstants.SatisTipiOnProvizyonKapa))
            {
                this.paymentRequest.TagSaleType = (int)SaleTypes.ON_PROVIZYON_KAPAMA;
            }
            else if (StringHelper.Compare(this.paymentRequest.SatisTipi, ApiConstants.SatisTipiVadeFarkliSatis))
            {
                this.paymentRequest.TagSaleType = (int)SaleTypes.VADE_FARKLI_SATIS;
            }
            else if (StringHelper.Compare(this.paymentRequest.SatisTipi, ApiConstants.SatisTipiOnProvizyonAcma))
            {
                this.paymentRequest.TagSaleType = (int)SaleTypes.ON_PROVIZYON_ACMA;
            }
            else if (StringHelper.Compare(this.paymentRequest.SatisTipi, ApiConstants.SatisTipiNakitIslem))
            {
                this.paymentRequest.TagSaleType = (int)SaleTypes.NAKIT_ISLEM;
            }
            else if (StringHelper.Compare(this.paymentRequest.SatisTipi, ApiConstants.SatisTipiBorcOdeme))
            {
                this.paymentRequest.TagSaleType = (int)SaleTypes.BORC_ODEME;
            }
            else if (StringHelper.Compare(this.paymentRequest.SatisTipi, ApiConstants.SatisTipiYemekKarti))
            {
                this.paymentRequest.TagSaleType = (int)SaleTypes.YEMEK_KARTI;
            }
            else if (StringHelper.Compare(this.paymentRequest.SatisTipi, ApiConstants.SatisTipiMobilOdeme))
            {
                this.paymentRequest.TagSaleType = (int)SaleTypes.MOBIL_ODEME;
            }
            else if (StringHelper.Compare(this.paymentRequest.SatisTipi, ApiConstants.SatisTipiYemekKartiIptal))
            {
                this.paymentRequest.TagSaleType = (int)SaleTypes.YEMEK_KARTI_IPTAL;
            }
            else if (StringHelper.Compare(this.paymentRequest.SatisTipi, ApiConstants.SatisTipiCashback))
            {
                this.paymentRequest.TagSaleType = (int)SaleTypes.CASHBACK;
            }
            else if (StringHelper.Compare(this.paymentRequest.SatisTipi, ApiConstants.SatisTipiSorgu))
            {
                this.paymentRequest.TagSaleType = (int)SaleTypes.SORGU;
            }
            else if (StringHelper.Compare(this.paymentRequest.SatisTipi, ApiConstants.SatisTipiLoyaltycardMoney))
            {
                this.paymentRequest.TagSaleType = (int)SaleTypes.LOYALTYCARD_MONEY;
            }
            else if (StringHelper.Compare(this.paymentRequest.SatisTipi, ApiConstants.SatisTipiBkmExpress))
            {
                this.paymentRequest.TagSaleType = (int)SaleTypes.BKM_EXPRESS;
            }
            else if (StringHelper.Compare(this.paymentRequest.SatisTipi, ApiConstants.SatisTipiFaturaOdeme))
            {
                this.paymentRequest.TagSaleType = (int)SaleTypes.FATURA_ODEME;
            }
            else if (StringHelper.Compare(this.paymentRequest.SatisTipi, ApiConstants.SatisTipiBelbimKartOkuma))
            {
                this.paymentRequest.TagSaleType = (int)SaleTypes.BELBIM_KART_OKUMA;
            }
            else if (StringHelper.Compare(this.paymentRequest.SatisTipi, ApiConstants.SatisTipiOnProvizyonIade))
            {
                this.paymentRequest.TagSaleType = (int)SaleTypes.ON_PROVIZYON_IADE;
            }
            else
            {
                throw new D10Exception(D10ErrorCodes.RequestMissingOrIncorrectField, "Gecersiz Satis Tipi");
            }

            return isSuccess;
        }

        /// <summary>
        /// Pos a gonderilecek tum mesajlar icin msgSeqNo nun bir arttirilmasi gerekmektedir. Requestten gelmez.
        /// </summary>
        private void IncrementMsgSeqNo()
        {
            // The sequence number lives as ASCII digits in the shared MSGSEQID tag. It is read,
            // incremented and written back in place before each send, and an all-NUL buffer counts
            // as 0.
            TagInfo_st tagInfo = TagInfo.GetTagInfo((int)NativeFunctions.MponParamTags.MP_TAG_MSGSEQID);

            string pre = System.Text.Encoding.ASCII.GetString(tagInfo.val);
            int preValue = 0;

            if (pre.Trim('\0') != "")
            {
                preValue = Convert.ToInt32(System.Text.Encoding.ASCII.GetString(tagInfo.val));
            }

            // The new number is left-padded to two digits per byte of minLength, and MemCpy
            // overwrites exactly that many bytes. With minLength 2, "0041" becomes "0042".
            string now = (preValue + 1).ToString().PadLeft(tagInfo.minLength * 2, '0');

            ByteUtils.MemCpy(tagInfo.val, System.Text.Encoding.ASCII.GetBytes(now), tagInfo.minLength * 2);
        }

        /// <summary>
        /// Odeme islemi icin hazirlanan mesajin loglanan formati.
        /// </summary>
        /// <param name="tag"></param>
        /// <returns></returns>
        private string buildMessageFlowText(int tag)
        {
            // Builds one log line for an outgoing tag: its description left-aligned in 30
            // characters, then the value in a form chosen by the tag type. It only formats text
            // and does not change what is sent.
            TagInfo_st tagInfo = TagInfo.GetTagInfo(tag);
            if (tagInfo == null)
            {
                throw new Exception("Tag bilgisi bulunamadı");
            }

            string result = string.Format("{0,-30}: ", TagInfo.GetTagDescription(tag));

            byte[] ffFilledByteArr = new byte[tagInfo.val.Length];
            ByteUtils.Memset(ffFilledByteArr, 0xFF, ffFilledByteArr.Length);
            // A value that is 0xFF in every byte marks a tag that was never filled. It is logged
            // as a warning and adds nothing to the log text.
            if (ByteUtils.Memcmp(tagInfo.val, ffFilledByteArr, tagInfo.val.Length))
            {
                LogUtil.Warn("Tag value is not defined tag " + tag.ToString("X6"));
                return "";
            }

            if (tagInfo.type == ValueType.BYTE)
            {
                // For the sale type tag, a nonzero first byte is also shown by name from
                // TagsOfFields.produceProcessTypeText. Each byte then follows as " (0xNN)".
                if (tag == (int)NativeFunctions.MponParamTags.MP_TAG_SATIS_TIPI)
                {
                    if (tagInfo.val[0] != 0)
                    {
                        result += TagsOfFields.produceProcessTypeText[tagInfo.val[0]];
                    }

                    string resultHex = "";
                    for (int i = 0; i < tagInfo.minLength; i++)
                    {
                        resultHex += string.Format(" (0x{0:X2})", tagInfo.val[i]);
                    }

                    result += resultHex;
                }
                else
                {
                    string byteChartHex = "";
                    for (int i = 0; i < tagInfo.minLength; i++)
                    {
                        byteChartHex += tagInfo.val[i].ToString("X2");
                    }

                    result += byteChartHex;
                }
            }
            else if (tagInfo.type == ValueType.RawByte)
            {
                // RawByte values are shown as hex over variableLen bytes, the length recorded when
                // the value was filled.
                string byteChartHex = BitConverter.ToString(tagInfo.val, 0, tagInfo.variableLen).Replace("-", "");
                result += byteChartHex;
            }
            else
            {
                // Other types are decoded as ISO-8859-9 text. For the amount tag a comma is
                // inserted before the last two characters, so a value ending in "001250" is logged
                // ending in "0012,50".
                string asciiChart = System.Text.Encoding.GetEncoding("iso-8859-9").GetString(tagInfo.val);
                result += asciiChart;
                if (tag == (int)NativeFunctions.MponParamTags.MP_TAG_ISLEM_TUTARI)
                {
                    result = result.Insert(result.Length - 2, ",");
                }
            }

            return result + "\n";
        }

        /// <summary>
        /// Her bilgi alaninin verisinin eklendigi fonksiyon.
        /// </summary>
        private void messageAppend(int tag)
        {
            // Appends one tag from the shared table to tlvPacket with a length chosen by the tag
            // type. The encoding UpdateTagFields used for the value must match the branch taken
            // here.
            byte[] input = new byte[D10Constants.MaxTlvDataLen];
            TagInfo_st tagInfo = TagInfo.GetTagInfo(tag);
            // A zero sale type means no sale type was set, and the tag is left out of the packet
            // entirely.
            if (tag == (int)NativeFunctions.MponParamTags.MP_TAG_SATIS_TIPI &&
                tagInfo.val[0] == 0)
            {
                return;
            }

            if (tagInfo.type == ValueType.BCD)
            {
                // BCD tags hold 2×minLength ASCII digits. These are copied to a scratch buffer and
                // packed two digits per byte, so "000045" with minLength 3 is appended as 00 00
                // 45.
                ByteUtils.MemCpy(input, tagInfo.val, 2 * tagInfo.minLength);
                ByteUtils.AsciiNumsToBcd(input, 2 * tagInfo.minLength);
                bool appendResult = NativeFunctions.AppendData(tag, tagInfo.minLength, input, ref tlvPacket);
                LogUtil.Info(string.Format("AppendData({0:X6}, {1}, {2}) Result: {3}", tag, tagInfo.minLength, BitConverter.ToString(input, 0, tagInfo.minLength).Replace("-", ""), appendResult));
            }
            else if (tagInfo.type == ValueType.ascii)
            {
                // The length sent is that of the decoded text with every NUL removed, so zero
                // bytes from the cleared buffer are not counted. A value with no non-NUL
                // characters is not appended.
                string asciiChart = System.Text.Encoding.GetEncoding("iso-8859-9").GetString(tagInfo.val);
                asciiChart = asciiChart.Replace(System.Text.Encoding.ASCII.GetString(new byte[1]), ""); // 00 value remove for chart. Missing Fill Char removal.

                if (!string.IsNullOrEmpty(asciiChart))
                {
                    // append len of chart
                    bool appendResult = NativeFunctions.AppendData(tag, asciiChart.Length, tagInfo.val, ref tlvPacket);
                    LogUtil.Info(string.Format("AppendData({0:X6}, {1}, {2}) Result: {3}", tag, asciiChart.Length, BitConverter.ToString(tagInfo.val, 0, asciiChart.Length).Replace("-", ""), appendResult));
                }
            }
            else if (tagInfo.type == ValueType.RawByte)
            {
                // append len of chart
                bool appendResult = NativeFunctions.AppendData(tag, tagInfo.variableLen, tagInfo.val, ref tlvPacket);
                LogUtil.Info(string.Format("AppendData({0:X6}, {1}, {2}) Result: {3}", tag, tagInfo.variableLen, BitConverter.ToString(tagInfo.val, 0, tagInfo.variableLen).Replace("-", ""), appendResult));
            }
            else
            {
                // variable length ascii tag that filled with len, data pair
                if (tagInfo.minLength == -1) // its mean unsigned char or unsigned short tags that we want
                {
                    // With minLength -1 the length comes from variableLen when a handler set it,
                    // and otherwise from the NUL-stripped text, as in the ascii branch.
                    if (tagInfo.variableLen > 0)
                    {
                        // append len
                        bool appendResult = NativeFunctions.AppendData(tag, tagInfo.variableLen, tagInfo.val, ref tlvPacket);
                        LogUtil.Info(string.Format("AppendData({0:X6}, {1}, {2}) Result: {3}", tag, tagInfo.variableLen, BitConverter.ToString(tagInfo.val, 0, tagInfo.variableLen).Replace("-", ""), appendResult));
                    }
                    else
                    {
                        string asciiChart = System.Text.Encoding.GetEncoding("iso-8859-9").GetString(tagInfo.val);
                        asciiChart = asciiChart.Replace(System.Text.Encoding.ASCII.GetString(new byte[1]), ""); // 00 value remove for chart. Missing Fill Char removal.
                        // append len of chart
                        bool appendResult = NativeFunctions.AppendData(tag, asciiChart.Length, tagInfo.val, ref tlvPacket);
                        LogUtil.Info(string.Format("AppendData({0:X6}, {1}, {2}) Result: {3}", tag, asciiChart.Length, BitConverter.ToString(tagInfo.val, 0, asciiChart.Length).Replace("-", ""), appendResult));
                    }
                }
                else
                {
                    // Fixed-length tags are appended with exactly minLength bytes.
                    bool appendResult = NativeFunctions.AppendData(tag, tagInfo.minLength, tagInfo.val, ref tlvPacket);
                    LogUtil.Info(string.Format("AppendData({0:X6}, {1}, {2}) Result: {3}", tag, tagInfo.minLength, BitConverter.ToString(tagInfo.val, 0, tagInfo.minLength).Replace("-", ""), appendResult));
                }
            }
        }

        private PropertyInfo GetTagProp(RequiredMessage tag)
        {
            // Finds the first public PaymentRequest property whose TagAttribute carries this tag
            // number; null means the request has no field for the tag. The reflection scan runs
            // again on every call.
            return this.PaymentRequest.GetType().GetProperties()
                .Where(p => p.GetCustomAttributes(false).OfType<TagAttribute>().Any(a => a.tagNo == tag.tag))
                .FirstOrDefault();
        }

        /// <summary>
        /// Ilgili requesti gonderilen tag e atmak icin kullaniliyor.
        /// </summary>
        /// <param name="tag"></param>
        /// <returns></returns>
        private int UpdateTagFields(RequiredMessage tag)
        {
            // Card entry mode is not taken from the request. The amount handlers below set its
            // first byte to 2, and returning here keeps that value.
            if (tag.tag == (int)NativeFunctions.MponParamTags.MP_TAG_CARD_ENTRY_MODE)
            {
                return 0;
            }

            var propInfo = GetTagProp(tag);
            if (propInfo == null)
            {
                return -1;
            }

            // The value is read as object and mostly used through ToString(), so string, numeric
            // and nullable properties all go through the same empty checks.
            object value = propInfo.GetValue(this.paymentRequest, null);

            TagInfo_st tagInfo = TagInfo.GetTagInfo(tag.tag);

            if (tag.tag == (int)NativeFunctions.MponParamTags.MP_TAG_SNK_PASSWORD)
            {
                // A password reset request sends this tag as a single zero byte of type BYTE.
                // Otherwise the type is set explicitly to ascii, so the generic ascii path below
                // handles it.
                if (this.paymentRequest.GuvenliKoparmaSifresiniSifirla)
                {
                    tagInfo.type = ValueType.BYTE;
                    ByteUtils.Memset(tagInfo.val, 0, 1);
                    return 1;
                }
                else
                {
                    tagInfo.type = ValueType.ascii;
                }
            }

            // ECR options are four bytes. A hex string in EcrSecenekleriHex wins and is
            // left-padded to eight hex digits, so "1F" becomes "0000001F". Otherwise EcrOption
            // flags are OR-ed into the last two bytes: byte 3 takes eight flags from bit 0x01 up
            // to 0x80, and byte 2 takes the next five.
            if (tag.tag == (int)NativeFunctions.MponParamTags.MP_TAG_ECR_OPTIONS)
            {
                // ECR Secenekleri :: 4 Bytes
                byte[] strByteArr = new byte[4];

                if (string.IsNullOrEmpty(this.paymentRequest.EcrSecenekleriHex))
                {
                    // With neither a hex string nor an EcrOption object, the tag falls through to
                    // the generic handling below with its property's own value.
                    if (this.paymentRequest.EcrOption != null)
                    {
                        if (this.paymentRequest.EcrOption.OtomatikGunSonuKasadanBaslatilacak)
                        {
                            strByteArr[3] |= 0x01;
                        }
                        if (this.paymentRequest.EcrOption.OtomatikUzaktanYuklemeParametreSadeceKasadanBaslatilacak)
                        {
                            strByteArr[3] |= 0x02;
                        }
                        if (this.paymentRequest.EcrOption.PosDurumBilgilendirmeMesajiGondersin)
                        {
                            strByteArr[3] |= 0x04;
                        }
                        if (this.paymentRequest.EcrOption.PosBilgiSorguMesajiGondersin)
                        {
                            strByteArr[3] |= 0x08;
                        }
                        if (this.paymentRequest.EcrOption.SliplerPostaBasilacak)
                        {
                            strByteArr[3] |= 0x10;
                        }
                        if (this.paymentRequest.EcrOption.UnattendedPos)
                        {
                            strByteArr[3] |= 0x20;
                        }
                        if (this.paymentRequest.EcrOption.TusTakimiKilitlenmesin)
                        {
                            strByteArr[3] |= 0x40;
                        }
                        if (this.paymentRequest.EcrOption.BankaListesindeTumBankaListesiGonderilsin)
                        {
                            strByteArr[3] |= 0x80;
                        }
                        if (this.paymentRequest.EcrOption.BilgiSorguMesajiIcerisindePuanBilgileriGonderilsin)
                        {
                            strByteArr[2] |= 0x01;
                        }
                        if (this.paymentRequest.EcrOption.GrafikLogoDestekleniyor)
                        {
                            strByteArr[2] |= 0x02;
                        }
                        if (this.paymentRequest.EcrOption.IadeIslemMenusuDestekleniyor)
                        {
                            strByteArr[2] |= 0x04;
                        }
                        if (this.paymentRequest.EcrOption.OdemeEkranindaQRMesajiGosterilmesin)
                        {
                            strByteArr[2] |= 0x08;
                        }
                        if (this.paymentRequest.EcrOption.DigitalSlipDestekleniyor)
                        {
                            strByteArr[2] |= 0x10;
                        }

                        // The built bytes are also stored back as EcrSecenekleriHex, which
                        // SendReceiveMessage later keeps as LastEcrOptions and SaveEcrOptions
                        // stores. For example, UnattendedPos plus GrafikLogoDestekleniyor give
                        // bytes 00 00 02 20.
                        this.paymentRequest.EcrSecenekleriHex = Converter.ByteArrayToHexString(strByteArr);
                        ByteUtils.MemCpy(tagInfo.val, strByteArr, tagInfo.minLength);

                        return tagInfo.minLength;
                    }
                }
                else
                {
                    strByteArr = Converter.HexStringToByteArray(this.paymentRequest.EcrSecenekleriHex.PadLeft(8, '0'));

                    ByteUtils.MemCpy(tagInfo.val, strByteArr, tagInfo.minLength);

                    return tagInfo.minLength;
                }
            }

            // A null or empty value marks the tag absent with 0xFF bytes and returns -1. Only the
            // cash-payment-in-installment and slip option tags continue: the first to the padding
            // rules below, the second to its single-byte handler.
            if (value == null || value.ToString().Length == 0)
            {
                if (tag.tag != (int)NativeFunctions.MponParamTags.MP_TAG_CASH_PAYMENT_IN_INST_DATA &&
                    tag.tag != (int)NativeFunctions.MponParamTags.MP_TAG_SLIP_OPTION)
                {
                    ByteUtils.Memset(tagInfo.val, 0xFF, tagInfo.val.Length, 0);
                    return -1;
                }
            }

            #region [FillZeroToBegin]

            // These numeric tags are left-padded with '0' to their full digit count, which is
            // 2×minLength for BCD and minLength otherwise. A batch number "45" in a BCD tag with
            // minLength 3 becomes "000045". An empty value here is marked absent with 0xFF and
            // returns 0.
            if (tag.tag == (int)NativeFunctions.MponParamTags.MP_TAG_BANK_NO ||
                tag.tag == (int)NativeFunctions.MponParamTags.MP_TAG_BATCHNO ||
                tag.tag == (int)NativeFunctions.MponParamTags.MP_TAG_MSGSEQID ||
                tag.tag == (int)NativeFunctions.MponParamTags.MP_TAG_RNN ||
                tag.tag == (int)NativeFunctions.MponParamTags.MP_TAG_BELLEKSIZI ||
                tag.tag == (int)NativeFunctions.MponParamTags.MP_TAG_NAKITBORCODEMESAKLAMATUTAR ||
                tag.tag == (int)NativeFunctions.MponParamTags.MP_TAG_PROVIDER_ID ||
                tag.tag == (int)NativeFunctions.MponParamTags.MP_TAG_CASH_PAYMENT_IN_INST_DATA ||
                tag.tag == (int)NativeFunctions.MponParamTags.MP_TAG_STANNO ||
                tag.tag == (int)NativeFunctions.MponParamTags.MP_TAG_PAYMENT_DETAIL)
            {
                if (value.ToString().Length != 0)
                {
                    int targetCount = 0;

                    if (tagInfo.type == ValueType.BCD)
                    {
                        targetCount = tagInfo.minLength * 2;
                    }
                    else
                    {
                        targetCount = tagInfo.minLength;
                    }

                    while (value.ToString().Length < targetCount)
                    {
                        value = "0" + value;
                    }
                }
                else
                {
                    ByteUtils.Memset(tagInfo.val, 0xFF, tagInfo.val.Length, 0);
                    return 0;
                }
            }

            #endregion [FillZeroToBegin]

            #region [SpecialTags]

            // Single-byte tags take their value from the typed request property, cast to a byte,
            // rather than from value. Only val[0] is written.
            if (tag.tag == (int)NativeFunctions.MponParamTags.MP_TAG_SATIS_TIPI)
            {
                tagInfo.val[0] = (byte)this.paymentRequest.TagSaleType;
                return tagInfo.minLength * 2;
            }
            else if (tag.tag == (int)NativeFunctions.MponParamTags.MP_TAG_ALT_ISLEM_TIPI)
            {
                tagInfo.val[0] = (byte)this.paymentRequest.AltIslemTipi;
                return tagInfo.minLength * 2;
            }
            else if (tag.tag == (int)NativeFunctions.MponParamTags.MP_TAG_BASILACAK_SLIP_SATIRI_KARAKTER_SAYISI)
            {
                tagInfo.val[0] = (byte)this.paymentRequest.SlipSatiriKarakterSayisi;
                return tagInfo.minLength * 2;
            }
            else if (tag.tag == (int)NativeFunctions.MponParamTags.MP_TAG_SLIP_OPTION)
            {
                tagInfo.val[0] = this.paymentRequest.SlipOption;
                return tagInfo.minLength * 2;
            }
            else if (tag.tag == (int)NativeFunctions.MponParamTags.MP_TAG_BILGI_SORGU_TIPI)
            {
                tagInfo.val[0] = (byte)this.paymentRequest.BilgiSorguTipi;
                return tagInfo.minLength * 2;
            }
            else if (tag.tag == (int)NativeFunctions.MponParamTags.MP_TAG_BAKIM_MODU)
            {
                // BakimModu is text; if it does not parse as an int, 0 is sent.
                int tmpBakimMode = 0;
                int.TryParse(this.paymentRequest.BakimModu, out tmpBakimMode);

                tagInfo.val[0] = (byte)tmpBakimMode;
                return tagInfo.minLength * 2;
            }
            else if (tag.tag == (int)NativeFunctions.MponParamTags.MP_TAG_ISLEM_TUTARI)
            {
                // Setting an amount also sets the first byte of card entry mode to 2 in the shared
                // table.
                TagInfo.GetTagInfo((int)NativeFunctions.MponParamTags.MP_TAG_CARD_ENTRY_MODE).val[0] = 2;

                // Separators are dropped and the digits are right-aligned in a field of
                // 2×minLength '0' characters. With Tutar "12,50" and minLength 6 the field becomes
                // "000000001250", which messageAppend packs as BCD.
                string amount = this.paymentRequest.Tutar.Replace(".", "").Replace(",", "");
                ByteUtils.Memset(tagInfo.val, Convert.ToByte('0'), tagInfo.minLength * 2);
                ByteUtils.MemCpy(tagInfo.val, System.Text.Encoding.ASCII.GetBytes(amount), amount.Length,
                                                tagInfo.minLength * 2 - amount.Length);
                return tagInfo.minLength * 2;
            }
            else if (tag.tag == (int)NativeFunctions.MponParamTags.MP_TAG_APP_PRICE_LIST)
            {

                // The app price list tag is filled from Tutar the same way as the amount tag,
                // including the card entry mode side effect.
                TagInfo.GetTagInfo((int)NativeFunctions.MponParamTags.MP_TAG_CARD_ENTRY_MODE).val[0] = 2;

                string amount = this.paymentRequest.Tutar.Replace(".", "").Replace(",", "");
                ByteUtils.Memset(tagInfo.val, Convert.ToByte('0'), tagInfo.minLength * 2);
                ByteUtils.MemCpy(tagInfo.val, System.Text.Encoding.ASCII.GetBytes(amount),
                                 amount.Length,
                                 tagInfo.minLength * 2 - amount.Length);
                return tagInfo.minLength * 2;
            }
            else if (tag.tag == (int)NativeFunctions.MponParamTags.MP_TAG_LOYALTY_POINT_APP_DATA)
            {
                // Each loyalty entry becomes eight bytes: the type as two bytes from its X4 hex
                // form, then the points as twelve digits packed into six bytes. Type 1 with points
                // "1.500" gives 00 01 00 00 00 00 15 00. With no entries, variableLen stays 0 and
                // the method falls through to the generic handling.
                tagInfo.variableLen = 0;
                // Check Values
                if (this.paymentRequest.KullanilacakPuanBilgi != null
                    && this.paymentRequest.KullanilacakPuanBilgi.Count() > 0)
                {
                    byte[] tmp = new byte[this.paymentRequest.KullanilacakPuanBilgi.Count() * 8];

                    int cpyLen = 0;
                    for (int i = 0; i < this.paymentRequest.KullanilacakPuanBilgi.Count(); i++)
                    {
                        // Spaces, commas and dots are removed from the points text in the request
                        // object itself before the text is read as hex digits.
                        this.paymentRequest.KullanilacakPuanBilgi[i].kullanilacakPuan = this.paymentRequest.KullanilacakPuanBilgi[i].kullanilacakPuan.Replace(" ", "");
                        this.paymentRequest.KullanilacakPuanBilgi[i].kullanilacakPuan = this.paymentRequest.KullanilacakPuanBilgi[i].kullanilacakPuan.Replace(",", "");
                        this.paymentRequest.KullanilacakPuanBilgi[i].kullanilacakPuan = this.paymentRequest.KullanilacakPuanBilgi[i].kullanilacakPuan.Replace(".", "");

                        // Assign Tip
                        ByteUtils.MemCpy(tmp, Converter.HexStringToByteArray(this.paymentRequest.KullanilacakPuanBilgi[i].tip.ToString("X4")), 2, cpyLen, 0);
                        cpyLen += 2;
                        // Assign Value
                        ByteUtils.MemCpy(tmp, Converter.HexStringToByteArray(this.paymentRequest.KullanilacakPuanBilgi[i].kullanilacakPuan.PadLeft(12, '0')), 6, cpyLen, 0);
                        cpyLen += 6;
                    }

                    ByteUtils.MemCpy(tagInfo.val, tmp, tmp.Length);
                    tagInfo.variableLen = tmp.Length;

                    return tmp.Length;
                }
            }
            else if (tag.tag == (int)NativeFunctions.MponParamTags.MP_TAG_ODEME_EKRANI_GOSTERIM_SURESI_BANKA_LISTESI)
            {
                // The layout is one count byte, then for each bank the AID length in bytes, the
                // AID bytes from its hex text, and the EFT code left-padded to four hex digits as
                // two bytes. AID "AABBCC" with EFT code "62" adds 03 AA BB CC 00 62. minLength is
                // overwritten with the built length, which is 0 for an empty list.
                int cpyLen = 0;
                if (this.paymentRequest.TemassizOncelikliBankaListesi != null && this.paymentRequest.TemassizOncelikliBankaListesi.Count > 0)
                {
                    tagInfo.val[cpyLen] = (byte)this.paymentRequest.TemassizOncelikliBankaListesi.Count;
                    cpyLen++;
                    foreach (var item in this.paymentRequest.TemassizOncelikliBankaListesi)
                    {
                        tagInfo.val[cpyLen] = (byte)(item.Aid.Length / 2);
                        cpyLen++;

                        Array.Copy(Converter.HexStringToByteArray(item.Aid), 0, tagInfo.val, cpyLen, (item.Aid.Length / 2));
                        cpyLen += (item.Aid.Length / 2);

                        Array.Copy(Converter.HexStringToByteArray(item.BankaEFTKodu.PadLeft(4, '0')), 0, tagInfo.val, cpyLen, item.BankaEFTKodu.PadLeft(4, '0').Length / 2);
                        cpyLen += item.BankaEFTKodu.PadLeft(4, '0').Length / 2;
                    }
                }

                tagInfo.minLength = cpyLen;
                return cpyLen;

            }
            else if (tag.tag == (int)NativeFunctions.MponParamTags.MP_TAG_TAKSIT_SAYISI)
            {
                // An installment count that is blank or not positive marks the tag absent.
                // Otherwise TaksitSayisi is sent as one byte.
                if (string.IsNullOrWhiteSpace(value.ToString()) || Convert.ToInt32(value) <= 0)
                {
                    ByteUtils.Memset(tagInfo.val, 0xFF, tagInfo.val.Length, 0);
                    return -1;
                }
                else
                {
                    tagInfo.val[0] = Convert.ToByte(this.paymentRequest.TaksitSayisi);
                    return tagInfo.minLength * 2;
                }
            }
            else if (tag.tag == (int)NativeFunctions.MponParamTags.MP_TAG_ESNEK_VERI &&
                this.paymentRequest.OperationType == (int)NativeFunctions.OperationTypes.POS_TO_POS)
            {
                // For POS_TO_POS, the compact JSON from DoSale is stored as ISO-8859-9 bytes in a
                // zero-cleared buffer. variableLen tells messageAppend how many bytes to send.
                string valueStr = value.ToString();
                byte[] valueBytes = System.Text.Encoding.GetEncoding("iso-8859-9").GetBytes(valueStr);

                ByteUtils.Memset(tagInfo.val, 0, tagInfo.val.Length);
                ByteUtils.MemCpy(tagInfo.val, valueBytes, valueBytes.Length);
                tagInfo.variableLen = valueBytes.Length;
                return tagInfo.variableLen;
            }

            #endregion [SpecialTags]

            // Generic BCD tags store ASCII digits right-aligned in 2×minLength characters, padded
            // with '0', the same layout the amount tag uses.
            if (tagInfo.type == ValueType.BCD)
            {
                string valueStr = value.ToString();

                ByteUtils.Memset(tagInfo.val, Convert.ToByte('0'), tagInfo.minLength * 2);
                ByteUtils.MemCpy(tagInfo.val, System.Text.Encoding.ASCII.GetBytes(valueStr), valueStr.Length, tagInfo.minLength * 2 - valueStr.Length);
                return tagInfo.minLength * 2;
            }
            else if (tagInfo.type == ValueType.ascii)
            {
                // ASCII values are written into a zero-cleared buffer, and messageAppend later
                // sends only the non-NUL characters.
                string valueStr = value.ToString();
                ByteUtils.Memset(tagInfo.val, 0, tagInfo.val.Length);
                ByteUtils.MemCpy(tagInfo.val, System.Text.Encoding.GetEncoding("iso-8859-9").GetBytes(valueStr), valueStr.Length);
            }
            else if (tagInfo.type == ValueType.RawByte)
            {
                // RawByte values arrive as hex text. Text that does not convert fails with
                // RequestMissingOrIncorrectField naming the property, and variableLen records the
                // decoded length.
                string valueStr = value.ToString();
                byte[] valueBytes;
                try
                {
                    valueBytes = Converter.HexStringToByteArray(valueStr);
                }
                catch (Exception)
                {
                    throw new D10Exception(D10ErrorCodes.RequestMissingOrIncorrectField, propInfo.Name + " alanı eksik veya hatalı.");
                }

                tagInfo.variableLen = valueBytes.Length;
                ByteUtils.MemCpy(tagInfo.val, valueBytes, valueBytes.Length);
            }

            return value.ToString().Length;
        }



        private void SaveEcrOptions()
        {
            LogUtil.StepLog("SaveEcrOptions");

            // Stores this request's configuration values in the local database with the current
            // time; empty request fields are not set on the D10Config. Called only after the
            // terminal confirms a non-internal configuration request with internal error code 0.
            D10Config myConfig = new D10Config();

            if (!StringHelper.IsNullOrEmpty(paymentRequest.EcrSecenekleriHex))
            {
                myConfig.EcrOptions = StringHelper.PadLeft(this.paymentRequest.EcrSecenekleriHex, 8, '0');
            }
            if (!StringHelper.IsNullOrEmpty(paymentRequest.AcquirerBankaId))
            {
                myConfig.AcquirerId = StringHelper.PadLeft(this.paymentRequest.AcquirerBankaId, 4, '0');
            }
            if (!StringHelper.IsNullOrEmpty(paymentRequest.HariciCihazUreticiMarkasi))
            {
                myConfig.HariciCihazUreticiMarkasi = this.paymentRequest.HariciCihazUreticiMarkasi;
            }
            if (!StringHelper.IsNullOrEmpty(paymentRequest.HariciCihazModeli))
            {
                myConfig.HariciCihazModeli = this.paymentRequest.HariciCihazModeli;
            }
            if (!StringHelper.IsNullOrEmpty(paymentRequest.HariciCihazSeriNumarasi))
            {
                myConfig.HariciCihazSeriNumarasi = this.paymentRequest.HariciCihazSeriNumarasi;
            }
            if (!StringHelper.IsNullOrEmpty(paymentRequest.HariciCihazUygulamaVersiyonu))
            {
                myConfig.HariciCihazUygulamaVersiyonu = this.paymentRequest.HariciCihazUygulamaVersiyonu;
            }

            D10DbManager d10dbManager = new D10DbManager();

            myConfig.UpdateDate = DateTime.Now;
            d10dbManager.SaveEcrOptions(myConfig);
        }

        /// <summary>
        /// Gelen verilerin ilgili alanlara atandigi fonksiyon.
        /// </summary>
        /// <param name="msgTag">islem tipi</param>
        /// <param name="TDataTmpFrame">gelen mesaj</param>
        private void ParseIncomingMessage(int msgTag, NativeFunctions.TlvPacket TDataTmpFrame)
        {
            LogUtil.StepLog("ParseIncomingMessage");

            // The received tag selects the tags expected in this message. Each is looked up in the
            // reply: missing mandatory tags are only logged, and found values go into
            // PaymentDataList keyed by their six-digit hex tag.
            RequiredMessage[] messageTags = TagInfo.AllRequiredMessagesForPaymentOps[msgTag];

            var mesajText = "ResponseTags:\n";
            mesajText += "--------------------------------------------------------------------\n";
            mesajText += string.Format("{0,-30}: {1}\n", "Mesaj Tipi", TagInfo.GetTagDescription(msgTag));

            string tagValue = "";
            // One SlipInfo collects slip type, block number and slip data from this message, and
            // it is added to ReceiptInfo once slipData has been set.
            SlipInfo slipInfo = new SlipInfo();
            for (int i = 0; i < messageTags.Count(); i++)
            {
                tagValue = "";
                if (!ParseTLVTag(messageTags[i].tag, TDataTmpFrame, ref tagValue, slipInfo))
                {
                    if (messageTags[i].isMandatory)
                    {
                        LogUtil.Error("maintag " + msgTag.ToString("X6") + " : missing tag" + messageTags[i].tag.ToString("X6"));
                    }
                }
                else if (msgTag != (int)NativeFunctions.MponParamTags.MP_TAG_SLIP_BLOCK_REQ)
                {
                    // Slip block messages only feed ReceiptInfo and are not copied into
                    // PaymentDataList.
                    TagInfo_st tagInfo = TagInfo.GetTagInfo(messageTags[i].tag);

                    string tagDesc = TagInfo.GetTagDescription(messageTags[i].tag);
                    if (tagDesc == "")
                    {
                        tagDesc += tagInfo.definition;
                    }


                    bool paymentDataExist = false;
                    for (int f = 0; f < paymentResponse.PaymentDataList.Count(); f++)
                    {

                        // A tag already present from an earlier message in the chain is updated in
                        // place rather than added twice. The configuration internal error code is
                        // the exception: only the record (KAYDET) reply overwrites it.
                        if (paymentResponse.PaymentDataList[f].tag == messageTags[i].tag.ToString("X6"))
                        {
                            paymentDataExist = true;
                            if (paymentResponse.PaymentDataList[f].tag == ((int)NativeFunctions.MponParamTags.MP_TAG_KONFIG_ILE_ALAKALI_DAHILI_HATA_KODU).ToString("X6"))
                            {
                                //Banka tarafından gelen cevap kodunu 000 anlamsız olduğu için ezilmiyor
                                //pos, aslında kendi başına anlam ifade edebilen kendi hata kodlarını üretiyor, işlem sonuç durumu, kayıt işlem sonuç durumu ve konfigürasyon yenileme sonuç durumu
                                if (msgTag == (int)NativeFunctions.MponParamTags.MP_TAG_KAYDET_CEVAP)
                                {
                                    paymentResponse.PaymentDataList[f].description = tagDesc;
                                    paymentResponse.PaymentDataList[f].value = tagValue;
                                }
                            }
                            else
                            {
                                paymentResponse.PaymentDataList[f].description = tagDesc;
                                paymentResponse.PaymentDataList[f].value = tagValue;
                            }


                        }
                    }
                    if (!paymentDataExist)
                    {
                        paymentResponse.PaymentDataList.Add(new Tag()
                        {
                            tag = messageTags[i].tag.ToString("X6"),
                            description = tagDesc,
                            value = tagValue
                        });
                    }
                }

                if (slipInfo.slipData != null)
                {
                    paymentResponse.ReceiptInfo.Add(slipInfo);
                }

                string tagDescription = TagInfo.GetTagDescription(messageTags[i].tag);
                TagInfo_st tg = TagInfo.GetTagInfo(messageTags[i].tag);
                if (tagDescription == "")
                {
                    tagDescription += tg.definition;
                }

                // Log olarak bastigimiz alan
                mesajText += string.Format("{0,-30}: {1}\n", tagDescription, tagValue);

                tagValue = tagValue.Replace(Convert.ToChar(0x00).ToString(), ""); // Missing Fill Chars
                mesajText = mesajText.Replace(Convert.ToChar(0x00).ToString(), "");
            }

            mesajText += "--------------------------------------------------------------------";
            LogUtil.Info(mesajText);

            // The terminal sends slips in blocks. After each block the next message is awaited for
            // up to 120000 ms, recursively, before the checks below run.
            if (msgTag == (int)NativeFunctions.MponParamTags.MP_TAG_SLIP_BLOCK_REQ)
            {
                OnlyReceiveMessage(120000);
            }

            // The next step depends on the bank response code last stored by ParseTLVTag in
            // PaymentFlowStatus. On success, a payment reply leads to a record (KAYDET) request
            // and a record reply to a print (YAZDIR) request, each with a 30000 ms ACK wait and a
            // two-minute reply wait. On failure, a payment reply goes straight to the print
            // request.
            if (Utilities.IsBankCodeSuccess(PaymentFlowStatus.BankaCevapKodu))
            {
                if (msgTag == (int)NativeFunctions.MponParamTags.MP_TAG_ODEME_CEVAP)
                {

                    // A Belbim card reading sale stops after the payment reply, with no record or
                    // print step.
                    if (this.paymentRequest.SatisTipi == ApiConstants.SatisTipiBelbimKartOkuma)
                    {
                        return;
                    }

                    // Test scenario flags in the request interrupt the chain here. One sends an
                    // EOT and the other waits 10000 ms, and both return without sending the next
                    // request.
                    if (this.paymentRequest.TestSenaryolari != null && this.paymentRequest.TestSenaryolari.OdemeCevabindaEOTKesintisi)
                    {
                        TrySendEot();
                        LogUtil.Info("Sent EOT");
                        return;
                    }

                    if (this.paymentRequest.TestSenaryolari != null && this.paymentRequest.TestSenaryolari.OdemeCevabindaTIMEOUTKesintisi)
                    {
                        Thread.Sleep(10000);
                        return;
                    }

                    SendAndReceiveMessage((int)NativeFunctions.MponParamTags.MP_TAG_KAYDET_IST,
                        10,
                        30000,
                        2 * 60 * 1000);
                }
                else if (msgTag == (int)NativeFunctions.MponParamTags.MP_TAG_KAYDET_CEVAP)
                {
                    if (this.paymentRequest.TestSenaryolari != null && this.paymentRequest.TestSenaryolari.KaydetCevabindaEOTKesintisi)
                    {
                        TrySendEot();
                        LogUtil.Info("Sent EOT");
                        return;
                    }

                    if (this.paymentRequest.TestSenaryolari != null && this.paymentRequest.TestSenaryolari.KaydetCevabindaTIMEOUTKesintisi)
                    {
                        Thread.Sleep(10000);
                        return;
                    }

                    SendAndReceiveMessage((int)NativeFunctions.MponParamTags.MP_TAG_YAZDIR_IST,
                        10,
                        30 * 1000,
                        2 * 60 * 1000);
                }
            }
            else
            {
                if (msgTag == (int)NativeFunctions.MponParamTags.MP_TAG_ODEME_CEVAP)
                {
                    SendAndReceiveMessage((int)NativeFunctions.MponParamTags.MP_TAG_YAZDIR_IST,
                        10,
                        30000,
                        2 * 60 * 1000);
                }
            }
        }

        /// <summary>
        /// Gelen mesajin tag larini parse etmek icin kullanilan fonksiyon.
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="TDataTmpFrame"></param>
        /// <param name="str"></param>
        /// <returns></returns>
        private bool ParseTLVTag(int tag, NativeFunctions.TlvPacket TDataTmpFrame, ref string str, SlipInfo slipInfo)
        {
            // Looks up one tag in a received packet and appends its rendered value to str. Returns
            // false when the tag is absent or a BCD value is not numeric. Some tags write
            // elsewhere: slip fields into slipInfo, the application list into BankList, the bank
            // response code into PaymentFlowStatus. Callers pass a null slipInfo only for tags
            // outside the slip branches.
            NativeFunctions.TagData tagData = new NativeFunctions.TagData();
            // The value buffer is as large as the whole packet, so it can hold any single tag
            // found in it.
            tagData.Value = new byte[TDataTmpFrame.Length];

            bool tagFound = NativeFunctions.FindTag(tag, ref tagData, TDataTmpFrame);
            LogUtil.Info(string.Format("FindTag({0:X6}) : {1}", tag, tagFound));

            if (!tagFound) return false;

            TagInfo_st tagInfo = TagInfo.GetTagInfo(tag);
            if (tagInfo == null)
            {
                // A tag found in the packet but unknown to the TagInfo table is an error, not a
                // skip.
                throw new System.Exception(string.Format("can not find tag {0}", tag));
            }

            #region [SpecialTags]

            if (tag == (int)NativeFunctions.MponParamTags.MP_TAG_SLIP_TYPE)
            {
                slipInfo.type = tagData.Value[0];
                return true;
            }
            else if (tag == (int)NativeFunctions.MponParamTags.MP_TAG_SLIP_NO)
            {
                slipInfo.blockNo = tagData.Value[0];
                return true;
            }
            else if (tag == (int)NativeFunctions.MponParamTags.MP_TAG_SLIP_MESSAGE)
            {
                // Slip data is kept as hex of the raw bytes, not decoded as text.
                byte[] hexSlipValue = new byte[tagData.Length];
                ByteUtils.MemCpy(hexSlipValue, tagData.Value, tagData.Length);
                slipInfo.slipData = Converter.ByteArrayToHexString(hexSlipValue);
                return true;
            }
            else if (tag == (int)NativeFunctions.MponParamTags.MP_TAG_UYGULAMA_LISTESI)
            {
                List<ApplicationInfo> applicationInfos = new List<ApplicationInfo>();

                // ParseFunctions decodes the application list, and each application becomes one
                // BankListResponse. The bank name is empty when no name is known for the acquirer
                // id.
                ParseFunctions.parseUygulamaListesi(tagData, ref str, applicationInfos);

                this.paymentResponse.BankList = new List<BankListResponse>();
                for (int i = 0; i < applicationInfos.Count(); i++)
                {
                    BankListResponse bankListResponse = new BankListResponse();
                    string bankStr = ParseFunctions.getBankStringWithAcq(applicationInfos[i].acqId);
                    if (bankStr == null)
                    {
                        bankStr = "";
                    }

                    // The two error code bytes form a big-endian status, so 01 02 gives 258. The
                    // status text is filled only when TagsOfFields.bank_appstateText knows that
                    // code.
                    int statusCode = (applicationInfos[i].errorCode[0] << 8) + applicationInfos[i].errorCode[1];

                    bankListResponse.BankAccId = Converter.ByteArrayToHexString(applicationInfos[i].acqId);
                    bankListResponse.BankName = bankStr;
                    bankListResponse.BankVersion = System.Text.Encoding.GetEncoding("iso-8859-9").GetString(applicationInfos[i].version).TrimEnd('\0');
                    bankListResponse.BankStatusCode = statusCode.ToString();

                    if (TagsOfFields.bank_appstateText.Keys.Contains((ushort)statusCode))
                    {
                        bankListResponse.BankStatus = TagsOfFields.bank_appstateText[(ushort)statusCode];
                    }

                    this.paymentResponse.BankList.Add(bankListResponse);
                }
                return true;
            }
            #endregion [SpecialTags]

            if (tagInfo.type == ValueType.BCD)
            {
                string strResult = "";
                // BCD digits are decoded to text and also written back into the tag's shared
                // buffer. A non-numeric result returns false after that write, so the caller
                // treats the tag as missing.
                ByteUtils.bcd2Ascii(tagData.Value, ref strResult, tagData.Length);
                ByteUtils.MemCpy(tagInfo.val, System.Text.Encoding.ASCII.GetBytes(strResult), tagData.Length * 2);

                if (!double.TryParse(strResult, out _))
                {
                    return false;
                }
                str += strResult;
            }
            else if (tagInfo.type == ValueType.BYTE)
            {
                string tmpAppend = "";

                for (int i = 0; i < tagData.Length; i++)
                {
                    tmpAppend += tagData.Value[i].ToString("X2");
                }

                str += tmpAppend;
            }
            else if (tagInfo.type == ValueType.RawByte)
            {
                string tmpAppend = "";

                for (int i = 0; i < tagData.Length; i++)
                {
                    tmpAppend += tagData.Value[i].ToString("X2");
                }

                str += tmpAppend;
            }
            else if (tagInfo.type == ValueType.ascii)
            {
                string tmpAppend = "";
                for (int i = 0; i < tagData.Length; i++)
                {
                    // ASCII bytes are decoded one at a time as ISO-8859-9, and NUL bytes are
                    // dropped.
                    tmpAppend += System.Text.Encoding.GetEncoding("iso-8859-9").GetString(new[] { tagData.Value[i] }).Replace(System.Text.Encoding.ASCII.GetString(new byte[1]), "");
                }

                // The bank response code is rebuilt byte by byte: a '0' (0x30) byte stays "0" and
                // any other byte becomes two hex digits. Bytes 30 30 give "00", and 30 35 give
                // "035". The result goes into PaymentFlowStatus.BankaCevapKodu, which
                // ParseIncomingMessage uses to choose the next step.
                if (tag == (int)NativeFunctions.MponParamTags.MP_TAG_BANK_RESPONSE_CODE)
                {
                    tmpAppend = "";
                    for (int i = 0; i < tagData.Length; i++)
                    {
                        if (tagData.Value[i] == 0x30)
                        {
                            tmpAppend += "0";
                        }
                        else
                            tmpAppend += tagData.Value[i].ToString("X2");
                    }
                    PaymentFlowStatus.BankaCevapKodu = tmpAppend;
                }

                str += tmpAppend;
            }

            return true;
        }

        /// <summary>
        /// Pos a gonderilecek mesajlarin hazirlanisi icin kullanilan fonksiyon.
        /// </summary>
        /// <param name="tag"></param>
        /// <returns></returns>
        private byte[] PrepareMessage(int tag)
        {
            // EOT is a single framing byte rather than a TLV message, so tlvPacket is replaced by
            // that one byte.
            if (tag == (int)NativeFunctions.FramingConstants.EOT)
            {
                this.tlvPacket.Length = 1;
                this.tlvPacket.Data = new byte[] { (byte)NativeFunctions.FramingConstants.EOT };
                return new byte[] { (byte)NativeFunctions.FramingConstants.EOT };
            }

            string mesajText = "RequestTags:\n";
            mesajText += "--------------------------------------------------------------------\n";
            mesajText += string.Format("{0,-30}: {1}\n", "Mesaj Tipi", TagInfo.GetTagDescription(tag));

            // Every tag listed for the message type is appended in list order. Optional tags are
            // skipped when all their bytes are 0xFF, the marker used elsewhere for "not set".
            // Mandatory tags are always appended.
            foreach (RequiredMessage rMessage in TagInfo.AllRequiredMessagesForPaymentOps[tag])
            {
                if (rMessage.isMandatory == false)
                {
                    bool gonderilmeyecek = true;
                    TagInfo_st tagInfo = TagInfo.GetTagInfo(rMessage.tag);
                    for (int i = 0; i < tagInfo.val.Length; i++)
                    {
                        if (!ByteUtils.Memcmp(tagInfo.val, new byte[] { 0xFF }, 1, i))
                        {
                            gonderilmeyecek = false;
                            break;
                        }
                    }

                    // For internally triggered configuration confirmations, the slip line
                    // character count is left out when it is null or 0. The provider id is left
                    // out unless SendAcquirerIdOnInternalConfigMsg is enabled.
                    if (tag == (int)NativeFunctions.MponParamTags.MP_TAG_CONFIG_USAGE_CONFIRM_REQ)
                    {
                        if (this.paymentRequest.IsInternalConfigCall)
                        {
                            if (rMessage.tag == (int)NativeFunctions.MponParamTags.MP_TAG_BASILACAK_SLIP_SATIRI_KARAKTER_SAYISI && (this.paymentRequest.SlipSatiriKarakterSayisi == null || this.paymentRequest.SlipSatiriKarakterSayisi == 0))
                            {
                                gonderilmeyecek = true;
                            }

                            if (rMessage.tag == (int)NativeFunctions.MponParamTags.MP_TAG_PROVIDER_ID && !D10SettingsManager.D10Settings.SendAcquirerIdOnInternalConfigMsg)
                            {
                                gonderilmeyecek = true;
                            }
                        }
                    }

                    if (gonderilmeyecek) continue;
                }
                mesajText += buildMessageFlowText(rMessage.tag);
                messageAppend(rMessage.tag);
            }

            mesajText += "--------------------------------------------------------------------";

            // NUL and 0xFF characters are removed only from the log text; the packet is not
            // affected.
            mesajText = mesajText.Replace(System.Text.Encoding.GetEncoding("iso-8859-9").GetString(new[] { (byte)0 }), "");
            mesajText = mesajText.Replace(System.Text.Encoding.GetEncoding("iso-8859-9").GetString(new[] { (byte)0xFF }), "");
            LogUtil.Info(mesajText);

            // NativeFunctions.PrepareMessage turns the accumulated TLV data into the bytes written
            // to the link.
            byte[] preparedMessage = NativeFunctions.PrepareMessage(tag, this.tlvPacket);
            return preparedMessage;
        }



        /// <summary>
        /// Mesaj gonderme ve cevap alma fonksiyonunu cagiracak fonskiyon.
        /// </summary>
        /// <param name="sendTag"></param>
        /// <param name="sendRetryCount"></param>
        /// <param name="ackReceiveTimeout"></param>
        /// <param name="msgReceiveTimeout"></param>
        private void SendAndReceiveMessage(int sendTag, int sendRetryCount, int ackReceiveTimeout, int msgReceiveTimeout)
        {
            SendReceiveMessage(true, sendTag, sendRetryCount, ackReceiveTimeout, msgReceiveTimeout);
        }

        /// <summary>
        /// Odeme cevabı gortuldugu icin tekrardan mesaj gonderilmeyecektir. Sadece receive edilecektir.
        /// </summary>
        /// <param name="msgReceiveTimeout"></param>
        private void OnlyReceiveMessage(int msgReceiveTimeout)
        {
            // Receive-only mode passes a send tag of -1 and never calls Send, so only
            // msgReceiveTimeout matters here.
            SendReceiveMessage(false, -1, 1, 30000, msgReceiveTimeout);
        }

        /// <summary>
        /// Mesaj gonderme veya mesaj alma islemini yapan fonksiyon.
        /// </summary>
        /// <param name="isSend"></param>
        /// <param name="sendTag"></param>
        /// <param name="sendRetryCount"></param>
        /// <param name="ackReceiveTimeout"></param>
        /// <param name="msgReceiveTimeout"></param>
        private void SendReceiveMessage(bool isSend, int sendTag, int sendRetryCount, int ackReceiveTimeout, int msgReceiveTimeout)
        {
            // One step of the exchange: optionally send and await the ACK, then read one reply,
            // react to its tag and hand it to ParseIncomingMessage. ParseIncomingMessage may call
            // back into this method for the next step.
            LogUtil.StepLog("SendReceiveMessage");
            LogUtil.Info((isSend ? "Send & Receive" : "Receive"));

            LogUtil.Info(string.Format("SendTag: {0:X6} ({1})", sendTag, TagInfo.GetTagDescription(sendTag)));

            LogUtil.Warn(string.Format("SendRetryCount    : {0} sn boyunca gonderme islemi denenecek...", sendRetryCount));
            LogUtil.Warn(string.Format("AckReceiveTimeout : {0} sn icinde ack alinmasi beklenecek...", ackReceiveTimeout / 1000));
            LogUtil.Warn(string.Format("MsgReceiveTimeout : {0} sn icinde msg alinmasi beklenecek...", msgReceiveTimeout / 1000));

            if (isSend)
            {
                Send(sendTag, sendRetryCount, ackReceiveTimeout);
                // The maintenance start message is not followed by a reply read; the method
                // returns right after the ACK.
                if (sendTag == (int)NativeFunctions.OperationTypes.MAINTANENCE_START)
                {
                    return;
                }

                // These PaymentFlowStatus flags record which requests have gone out. DoSale and
                // the status message check below read them.
                if (sendTag == (int)NativeFunctions.MponParamTags.MP_TAG_ODEME_ISTEK)
                {
                    PaymentFlowStatus.OdemeIstekGonderildi = true;
                }
                if (sendTag == (int)NativeFunctions.MponParamTags.MP_TAG_KAYDET_IST)
                {
                    PaymentFlowStatus.KaydetIstekGonderildi = true;
                }
                if (sendTag == (int)NativeFunctions.MponParamTags.MP_TAG_YAZDIR_IST)
                {
                    PaymentFlowStatus.YazdirIstekGonderildi = true;
                }
                if (sendTag == (int)NativeFunctions.MponParamTags.MP_TAG_GUNSONU_ISTEK)
                {
                    PaymentFlowStatus.GunSonuIstekGonderildi = true;
                }

                TimeoutAfterSending(); //pos cevap gondermeden hemen eot atip islemi iptal edebilir. Bu durumun onune gecmek icin sendAndReceive sonrasi sure veriyoruz.

            }

            NativeFunctions.TlvPacket response = Receive(msgReceiveTimeout);

            // A configuration reply is checked for its internal error code, and a missing or
            // unparsable code returns without calling ParseIncomingMessage. Code 0 marks bootstrap
            // as done and keeps the ECR options, padded to eight hex digits, in
            // D10Bootstrapper.LastEcrOptions. For non-internal calls it also saves them to the
            // database.
            if (receivedTag == (int)NativeFunctions.MponParamTags.MP_TAG_CONFIG_USAGE_CONFIRM_RESP)
            {
                LogUtil.Info("Konfigurasyon Cevap Alindi");

                string dahiliHataKoduStr = "";
                if (!ParseTLVTag((int)NativeFunctions.MponParamTags.MP_TAG_KONFIG_ILE_ALAKALI_DAHILI_HATA_KODU, response, ref dahiliHataKoduStr, null))
                {
                    LogUtil.Error("DahiliHataKodu bulunamadi.");
                    return;
                }

                int dahiliHataKodu;
                if (!int.TryParse(dahiliHataKoduStr, out dahiliHataKodu))
                {
                    LogUtil.Error("DahiliHataKodu parse edilemedi.");
                    return;
                }

                if (dahiliHataKodu == 0)
                {
                    D10Bootstrapper.BootstrapCalled = true;
                    if (this.paymentRequest.EcrSecenekleriHex != null)
                    {
                        D10Bootstrapper.LastEcrOptions = StringHelper.PadLeft(this.paymentRequest.EcrSecenekleriHex, 8, '0');
                    }
                    if (!this.paymentRequest.IsInternalConfigCall)
                    {
                        SaveEcrOptions();
                    }
                }
            }

            // For a payment reply, OdemeCevapAlindi is set first, because DoSale's ethernet retry
            // reads it. Parsing the bank response code here also stores it in PaymentFlowStatus,
            // where ParseIncomingMessage looks for it.
            if (receivedTag == (int)NativeFunctions.MponParamTags.MP_TAG_ODEME_CEVAP)
            {
                PaymentFlowStatus.OdemeCevapAlindi = true;
                LogUtil.Info("Odeme Cevap Alindi");

                string posemStr = "";
                if (!ParseTLVTag((int)NativeFunctions.MponParamTags.MP_TAG_POS_EM, response, ref posemStr, null))
                {
                    LogUtil.Info("Posem bilgisi bulunamadi.");
                }
                else
                {
                    int posem;
                    if (!int.TryParse(posemStr, out posem))
                    {
                        LogUtil.Info("Posem degeri parse edilemedi.");
                    }
                    else
                    {
                        LogUtil.Info(string.Format("Posem: {0}", posem));
                    }
                }

                string bankaCevapKodu = "";
                if (!ParseTLVTag((int)NativeFunctions.MponParamTags.MP_TAG_BANK_RESPONSE_CODE, response, ref bankaCevapKodu, null))
                {
                    LogUtil.Info("BankaCevapKodu bulunamadi.");
                }
                else
                {
                    LogUtil.Info("BankaCevapKodu: " + bankaCevapKodu);
                }
            }

            // The record reply's internal error code is stored in PaymentFlowStatus. If it is
            // missing or not an int, the method returns and the reply is not parsed further.
            if (receivedTag == (int)NativeFunctions.MponParamTags.MP_TAG_KAYDET_CEVAP)
            {
                PaymentFlowStatus.KaydetCevapAlindi = true;
                LogUtil.Info("Kaydet Cevap Alindi");

                string dahiliHataKoduStr = "";

                if (!ParseTLVTag((int)NativeFunctions.MponParamTags.MP_TAG_KONFIG_ILE_ALAKALI_DAHILI_HATA_KODU, response, ref dahiliHataKoduStr, null))
                {
                    LogUtil.Error("DahiliHataKodu bulunamadi.");
                    return;
                }

                int dahiliHataKodu;
                if (!int.TryParse(dahiliHataKoduStr, out dahiliHataKodu))
                {
                    LogUtil.Error("DahiliHataKodu parse edilemedi.");
                    return;
                }
                PaymentFlowStatus.KaydetCevapDahiliHataKodu = dahiliHataKodu;
            }

            if (receivedTag == (int)NativeFunctions.MponParamTags.MP_TAG_YAZDIR_CEVAP)
            {
                PaymentFlowStatus.YazdirCevapAlindi = true;
                LogUtil.Info("Yazdir Cevap Alindi");
            }

            // Once a record, print or end-of-day request has gone out, a status information
            // message from the terminal is ignored. The next message is awaited for up to 120000
            // ms instead.
            if (PaymentFlowStatus.KaydetIstekGonderildi || PaymentFlowStatus.YazdirIstekGonderildi || PaymentFlowStatus.GunSonuIstekGonderildi)
            {
                if (receivedTag == (int)NativeFunctions.MponParamTags.MP_TAG_DURUM_BILGILENDIRME)
                {
                    LogUtil.Error("Durum bilgilendirme mesajini yoksay...");
                    OnlyReceiveMessage(120000);
                    return;
                }
            }


            if (this.paymentRequest.OperationType == (int)NativeFunctions.OperationTypes.SALE && this.paymentRequest.TagSaleType == (int)SaleTypes.BELBIM_KART_OKUMA)
            {
                this.ParseIncomingMessage(receivedTag, response);
                return;
            }

            ParseIncomingMessage(receivedTag, response);
        }

        /// <summary>
        /// Gonderilecek mesaji ilgili soketten send etmek icin kullanilir.
        /// </summary>
        /// <param name="sendTag"></param>
        /// <param name="sendRetryCount"></param>
        /// <param name="ackReceiveTimeout"></param>
        private void Send(int sendTag, int sendRetryCount, int ackReceiveTimeout)
        {
            // Order matters: the buffer is cleared and the sequence number incremented in the
            // shared table before the packet is built from that table.
            ResetMessageBuffer(); //BUFFER RESET

            IncrementMsgSeqNo();

            byte[] sentData = PrepareMessage(sendTag);

            // The payment is written to the database just before the record request is sent, using
            // the batch, stan and provider id values parsed from the payment reply.
            if (sendTag == (int)NativeFunctions.MponParamTags.MP_TAG_KAYDET_IST)
            {
                SavePaymentData(this.paymentRequest, this.paymentResponse);
            }

            CommunicationManager communicationManager = CommunicationManager.GetInstance();
            // Bytes left in the receive buffer are discarded before sending, so the ACK read next
            // belongs to this message.
            communicationManager.ClearBuffer();

            LogUtil.Info("Sending message...");
            var result = communicationManager.SendData(sentData, sendRetryCount);
            LogUtil.Info(string.Format("Send success. Sent {0} bytes.", result));

            LogUtil.Warn("Waiting for ACK...");
            // One byte is read within ackReceiveTimeout, and CheckAckStatus turns anything other
            // than an ACK into a D10Exception.
            ReceivedPacket ackPacket = communicationManager.ReceiveData(1, ackReceiveTimeout);
            CheckAckStatus(ackPacket);
        }

        /// <summary>
        /// pos tan gelen mesaji alan fonksiyon.
        /// </summary>
        /// <param name="msgReceiveTimeout"></param>
        /// <returns></returns>
        private NativeFunctions.TlvPacket Receive(int msgReceiveTimeout)
        {
            CommunicationManager communicationManager = CommunicationManager.GetInstance();

            // Reads one frame field by field, each with msgReceiveTimeout: STX (1 byte), LEN (2),
            // terminal serial number (12), data block (LEN - 12), CRC (2) and ETX (1). LEN counts
            // the serial number plus the data block. For LEN 40 the data block is 28 bytes and the
            // whole frame 46.
            LogUtil.Warn("Waiting for STX...");
            ReceivedPacket stxPacket = communicationManager.ReceiveData(1, msgReceiveTimeout);
            CheckStxStatus(stxPacket);

            LogUtil.Warn("Waiting for LEN...");
            ReceivedPacket lenPacket = communicationManager.ReceiveData(2, msgReceiveTimeout);
            int packetLen = ConvertUtils.GetTlvLenPartAsInt(lenPacket.ReceivedData);
            LogUtil.Info(string.Format("PacketLen: {0} bytes", packetLen));

            LogUtil.Warn("Waiting for SERINO...");
            ReceivedPacket seriNoPacket = communicationManager.ReceiveData(12, msgReceiveTimeout);
            // Every reply overwrites paymentResponse.TerminalSerialNumber with the serial number
            // it carries.
            this.paymentResponse.TerminalSerialNumber = ConvertUtils.BytesToAscii(seriNoPacket.ReceivedData);
            LogUtil.Info("TerminalSerialNumber: " + this.paymentResponse.TerminalSerialNumber);

            int dataBlockLen = packetLen - 12;

            LogUtil.Warn(string.Format("DataBlockLen: {0} bytes", dataBlockLen));
            LogUtil.Warn("Waiting for DATABLOCK...");
            ReceivedPacket dataBlockPacket = communicationManager.ReceiveData(dataBlockLen, msgReceiveTimeout);

            LogUtil.Warn("Waiting for CRC...");
            ReceivedPacket crcPacket = communicationManager.ReceiveData(2, msgReceiveTimeout);

            LogUtil.Info("Waiting for ETX...");
            ReceivedPacket etxPacket = communicationManager.ReceiveData(1, msgReceiveTimeout);

            int index = 0;
            // The full frame is rebuilt only for the hex log line.
            byte[] fullPacketData = new byte[15 + dataBlockLen + 2 + 1];

            Array.Copy(stxPacket.ReceivedData, 0, fullPacketData, index, 1);
            index += 1;

            Array.Copy(lenPacket.ReceivedData, 0, fullPacketData, index, 2);
            index += 2;

            Array.Copy(seriNoPacket.ReceivedData, 0, fullPacketData, index, 12);
            index += 12;

            Array.Copy(dataBlockPacket.ReceivedData, 0, fullPacketData, index, dataBlockLen);
            index += dataBlockLen;

            Array.Copy(crcPacket.ReceivedData, 0, fullPacketData, index, 2);
            index += 2;

            Array.Copy(etxPacket.ReceivedData, 0, fullPacketData, index, 1);

            LogUtil.Info("ReceivedFullData: " + ConvertUtils.BytesToHex(fullPacketData));

            byte[] tagByteArray = new byte[3];

            // The first three bytes of the data block are the message tag. It is stored in
            // receivedTag and D10Bootstrapper.LastReceivedTag before the CRC check, so a frame
            // that fails the check still updates both.
            Array.Copy(dataBlockPacket.ReceivedData, tagByteArray, 3);
            LogUtil.Info("ReceivedTag: " + ConvertUtils.BytesToHex(tagByteArray));

            receivedTag = ConvertUtils.GetTlvTagAsInt(tagByteArray);
            D10Bootstrapper.LastReceivedTag = receivedTag;

            CheckCrc(seriNoPacket.ReceivedData, dataBlockPacket.ReceivedData, crcPacket.ReceivedData);

            // The ACK goes out only after the CRC check passes. A failing check throws
            // ReceiveFrameError and no ACK is sent.
            SendAck();

            NativeFunctions.TlvPacket receivedPacket = new NativeFunctions.TlvPacket
            {
                Data = dataBlockPacket.ReceivedData,
                Length = dataBlockLen
            };

            // The packet returned is the value of the message tag found in the data block, so
            // callers search for field tags inside the message body.
            NativeFunctions.TagData tagData = new NativeFunctions.TagData();
            tagData.Value = new byte[receivedPacket.Length];

            //Mesaj sonunda sadece TAG- BGN- DONE icerdigi durumlar var. Bu durumda FindTag exception firlatiyordu.
            NativeFunctions.FindTag(
                this.receivedTag,
                ref tagData,
                receivedPacket);

            return new NativeFunctions.TlvPacket()
            {
                Data = tagData.Value,
                Length = tagData.Length
            };
        }

        private void SendAck()
        {
            // A single ACK byte, sent with a retry count of 1.
            var packet = new byte[] { (byte)NativeFunctions.FramingConstants.ACK };
            CommunicationManager.GetInstance().SendData(packet, 1);
        }

        /// <summary>
        /// Mesaj gonderildikten sonra ayarlarda belirtilen sure kadar beklenir.
        /// </summary>
        private void TimeoutAfterSending()
        {
            // Sleeps for TimeoutAfterSending milliseconds from the settings, blocking the calling
            // thread.
            LogUtil.Info(string.Format("Wait {0} ms", D10SettingsManager.D10Settings.TimeoutAfterSending));
            Thread.Sleep(D10SettingsManager.D10Settings.TimeoutAfterSending);
        }

        /// <summary>
        /// EOT gonderilmeye calisilir, hata olusursa loglanir.
        /// </summary>
        private void TrySendEot()
        {
            try
            {
                // Any exception from the link is logged and swallowed, so catch blocks and retry
                // loops can send an EOT without raising a new failure.
                var packet = new byte[] { (byte)NativeFunctions.FramingConstants.EOT };
                CommunicationManager.GetInstance().SendData(packet, 1);
            }
            catch (Exception ex)
            {
                LogUtil.Error("TrySendEot Error - " + ex.GetType().Name + " - " + ex.Message);
            }
        }

        /// <summary>
        /// Seri no ve data blogunun birlesimi uzerinden gelen paketin crc kontrolu yapilir.
        /// </summary>
        private void CheckCrc(byte[] seriNo, byte[] dataBlock, byte[] crcBytes)
        {
            // The CRC16 covers the 12-byte serial number followed by the data block, not the STX,
            // LEN or ETX bytes. Both received CRC bytes must match, in order.
            byte[] calculateCRC = new byte[12 + dataBlock.Length];

            Array.Copy(seriNo, 0, calculateCRC, 0, 12);
            Array.Copy(dataBlock, 0, calculateCRC, 12, dataBlock.Length);

            byte[] crc = ConvertUtils.CalculateCRC16(calculateCRC);

            if (!(crc[0] == crcBytes[0] && crc[1] == crcBytes[1]))
            {
                throw new D10Exception(D10ErrorCodes.ReceiveFrameError, "CRC Error - Incoming packet cannot be verified.");
            }
        }

        /// <summary>
        /// ACK STATE CHECK
        /// </summary>
        /// <param name="receivedPacket"></param>
        private void CheckAckStatus(ReceivedPacket receivedPacket)
        {
            // Maps the byte read after a send. ACK passes; EOT reads the following reason byte
            // into EotReason and throws EotError; NAK throws FrameError; any other byte throws
            // UndefinedData. A timeout throws AckTimeoutError, the only error DoSale's ethernet
            // loop retries.
            if (receivedPacket.CommunicationStatus == CommunicationStatus.Success)
            {
                if (receivedPacket.ReceivedData[0] == (int)NativeFunctions.FramingConstants.ACK)
                {
                    LogUtil.Info("ACK alindi.");
                }
                else if (receivedPacket.ReceivedData[0] == (int)NativeFunctions.FramingConstants.EOT)
                {
                    LogUtil.Error("ACK yerine EOT alindi.");
                    paymentResponse.EotReason = ReceiveEotReason();
                    throw new D10Exception(D10ErrorCodes.EotError, "ACK yerine EOT alindi.");
                }
                else if (receivedPacket.ReceivedData[0] == (int)NativeFunctions.FramingConstants.NAK)
                {
                    throw new D10Exception(D10ErrorCodes.FrameError, "ACK yerine NAK alindi.");
                }
                else
                {
                    throw new D10Exception(D10ErrorCodes.UndefinedData, "ACK yerine tanimsiz veri alindi.");
                }
            }
            else if (receivedPacket.CommunicationStatus == CommunicationStatus.Timeout)
            {
                throw new D10Exception(D10ErrorCodes.AckTimeoutError, "ACK alinamadi. Timeout olustu.");
            }
            else if (receivedPacket.CommunicationStatus == CommunicationStatus.NoConnection)
            {
                throw new D10Exception(D10ErrorCodes.FailedToOpenCommunicationLink, "No Connection");
            }
        }

        private void CheckStxStatus(ReceivedPacket receivedPacket)
        {
            // Same mapping as CheckAckStatus, applied to the first byte of a reply, except that a
            // timeout throws MsgTimeoutError, which is never retried.
            if (receivedPacket.CommunicationStatus == CommunicationStatus.Success)
            {
                if (receivedPacket.ReceivedData[0] == (int)NativeFunctions.FramingConstants.STX)
                {
                    LogUtil.Info("STX alindi.");
                }
                else if (receivedPacket.ReceivedData[0] == (int)NativeFunctions.FramingConstants.EOT)
                {
                    LogUtil.Error("STX yerine EOT alindi.");
                    paymentResponse.EotReason = ReceiveEotReason();
                    throw new D10Exception(D10ErrorCodes.EotError, "STX yerine EOT alindi.");
                }
                else if (receivedPacket.ReceivedData[0] == (int)NativeFunctions.FramingConstants.NAK)
                {
                    throw new D10Exception(D10ErrorCodes.FrameError, "STX yerine NAK alindi.");
                }
                else
                {
                    throw new D10Exception(D10ErrorCodes.UndefinedData, "STX yerine tanimsiz veri alindi.");
                }
            }
            else if (receivedPacket.CommunicationStatus == CommunicationStatus.Timeout)
            {
                throw new D10Exception(D10ErrorCodes.MsgTimeoutError, "STX alinamadi. Timeout olustu.");
            }
            else if (receivedPacket.CommunicationStatus == CommunicationStatus.NoConnection)
            {
                throw new D10Exception(D10ErrorCodes.FailedToOpenCommunicationLink, "No Connection");
            }
        }

        private EotReason ReceiveEotReason()
        {
            LogUtil.Info("Receiving EOT Reason...");

            // Waits up to 1000 ms for one more byte after an EOT and casts it to EotReasons; with
            // no data it returns null.
            ReceivedPacket response = CommunicationManager.GetInstance().ReceiveData(1, 1000);

            if (response.ReceivedData != null)
            {
                return EotReason.Create((EotReasons)response.ReceivedData[0]);
            }

            return null;
        }

        private void SavePaymentData(PaymentRequest request, PaymentResponse response)
        {
            LogUtil.StepLog("SavePaymentData");

            // The record is keyed on IstekReferansNumarasi, the same key DoSale checks for
            // uniqueness and later uses to look up batch, stan and acquirer id. Tags missing from
            // PaymentDataList leave those fields null, and the full list is kept as XML.
            D10 myD10 = new D10()
            {
                RequestReferenceNumber = request.IstekReferansNumarasi,
                InsertDate = DateTime.Now,
                BatchNo = response.PaymentDataList.Find(p => p.tag == ((int)NativeFunctions.MponParamTags.MP_TAG_BATCHNO).ToString("X6"))?.value,
                StanNo = response.PaymentDataList.Find(p => p.tag == ((int)NativeFunctions.MponParamTags.MP_TAG_STANNO).ToString("X6"))?.value,
                AcquirerId = response.PaymentDataList.Find(p => p.tag == ((int)NativeFunctions.MponParamTags.MP_TAG_PROVIDER_ID).ToString("X6"))?.value,
                PaymentDataList = Converter.ObjectToXmlString(response.PaymentDataList)
            };

            D10DbManager d = new D10DbManager();
            d.SavePaymentData(myD10);
        }
    }
}
