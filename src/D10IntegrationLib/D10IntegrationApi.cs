/*
 * Runs one request to the D10 POS from start to finish. D10Operation logs the request and sends
 * EOT requests straight to the link. It turns away overlapping calls through an interlocked
 * counter, and otherwise runs D10OperationMethod on a worker thread, polling until it ends.
 * D10OperationMethod loads request fields into static D10Bootstrapper state, boots, clears the
 * static PaymentFlowStatus flags, calls PaymentOperation.DoSale, then checks the result by
 * IslemTipi and maps exceptions to codes. FormatResponse then parses known tags, merges receipt
 * blocks and sets ResponseType; since this state is static, only one non-EOT request runs at a
 * time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using D10IntegrationLib.Communication;
using D10IntegrationLib.Defines;
using D10IntegrationLib.Utils;

namespace D10IntegrationLib
{
    public static class D10IntegrationApi
    {
        /// <summary>
        /// Number of callers inside the guarded section. With maxConcurrentRequests at 1, a second
        /// overlapping call sees 2 and is turned away. EOT calls never touch it.
        /// </summary>
        private static int currentRequestCount = 0;
        private static readonly int maxConcurrentRequests = 1;

        /// <summary>
        /// D10_Interface dokumanina gore; islemler icin tag degerleri ve ilgili tag degerlerinin yer aldigi mesajlar
        /// </summary>
        public static PaymentResponse D10Operation(PaymentRequest request)
        {
            LogUtil.RequestLog(request);
            
            LogUtil.ResetStepNo();
            LogUtil.StepLog("D10Operation");

            // EOT skips the counter so the register can end a running transaction; the running
            // request keeps its slot meanwhile.
            if (StringHelper.Compare(request.IslemTipi, ApiConstants.IslemTipiEot))
            {
                return HandleEotRequest();
            }

            try
            {
                // Increment and test are one atomic step. The first call raises 0 to 1 and
                // proceeds. An overlapping call raises it to 2, gets the busy response, and its
                // finally lowers it back to 1.
                if (Interlocked.Increment(ref currentRequestCount) > maxConcurrentRequests)
                {
                    return HandleErrThereIsAOngoingRequest();
                }

                return HandleD10Request(request);
            }
            finally
            {
                // Runs on every path, the rejected one included, because each path through the try
                // has already incremented.
                Interlocked.Decrement(ref currentRequestCount);
            }
        }

        private static PaymentResponse HandleEotRequest()
        {
            LogUtil.Warn("Eot istegi alindi. Kasa tarafindan islemin sonlandirilmasi istendi...");

            // Send failures are only logged inside SendEotData, so the EOT call below reports
            // Success whether or not the byte went out.
            SendEotData();

            var paymentResponse = new PaymentResponse
            {
                Result = Result.Create(D10ErrorCodes.Success),
                ResponseType = "EOT"
            };

            LogUtil.ResponseLog(paymentResponse);
            return paymentResponse;
        }

        private static PaymentResponse HandleErrThereIsAOngoingRequest()
        {
            LogUtil.Warn("Ayni anda sadece bir istek gonderilebilir...");

            var response = new PaymentResponse
            {
                Result = Result.Create(D10ErrorCodes.ErrThereIsAOngoingRequest)
            };

            LogUtil.ResponseLog(response);
            return response;
        }

        private static PaymentResponse HandleD10Request(PaymentRequest request)
        {
            var response = new PaymentResponse();
            var thread = new Thread(() =>
            {
                var stopWatch = new Stopwatch();
                stopWatch.Start();

                response = D10OperationMethod(request);

                stopWatch.Stop();

                LogUtil.Info($"Total Response Time: {stopWatch.ElapsedMilliseconds} ms");
                LogUtil.ResponseLog(response);
            });

            thread.Start();

            // The caller waits by checking IsAlive every 50 ms; response is read only after the
            // worker has finished writing it.
            while (thread.IsAlive)
            {
                Thread.Sleep(50);
            }

            return response;
        }

        private static PaymentResponse D10OperationMethod(PaymentRequest request)
        {
            var response = new PaymentResponse();
            var paymentOperation = new PaymentOperation(request);

            try
            {
                // These are static fields, so each request overwrites the previous one's values.
                // They are set before Boot and DetermineInternalConfig so those steps see this
                // request.
                D10Bootstrapper.CurrentTxnType = paymentOperation.PaymentRequest.IslemTipi;
                D10Bootstrapper.CurrentRrn = paymentOperation.PaymentRequest.IstekReferansNumarasi;
                D10Bootstrapper.CurrPosDurumBilgilendirmeGondersinMi = paymentOperation.PaymentRequest.DurumMesajlariAlinsin;
                D10Bootstrapper.CurrBilgiSorguIcindePuanGonderilsinMi = paymentOperation.PaymentRequest.GelismisOdemedePuanBilgileriAlinsin;
                D10Bootstrapper.CurrGelismisOdemeAdimi = paymentOperation.PaymentRequest.GelismisOdemeAdimi;

                D10Bootstrapper.Boot();

                D10Bootstrapper.DetermineInternalConfig();

                // Clears the previous request's flags before DoSale sets them again;
                // CheckPaymentProcess and the general catch read them afterwards.
                PaymentFlowStatus.ResetStatus();
                response = paymentOperation.DoSale();

                // The reply tag is the request loop type plus 0x400. For example, OperationType
                // 0x0012 expects 0x0412. The last branch below compares this with the tag actually
                // received.
                var expectedReceiveTag = request.OperationType + 0x400;

                // For a Belbim card read this may swap the expected tag; with no command data it
                // also completes the read and sends EOT.
                expectedReceiveTag = BelbimKartOkumaAkisi(request, response, paymentOperation, expectedReceiveTag);

                if (StringHelper.Compare(request.IslemTipi, ApiConstants.IslemTipiOdeme) || StringHelper.Compare(request.IslemTipi, ApiConstants.IslemTipiGelismisOdeme))
                {
                    // A continue tag means the POS waits for a follow-up request, so
                    // PaymentCompleted is false and the step checks are skipped.
                    if (paymentOperation.receivedTag == (int)TxnTypes.OdemeIstekDevamEt || paymentOperation.receivedTag == (int)TxnTypes.OdemeEsnekIstekDevamEt)
                    {
                        response.PaymentCompleted = false;
                        LogUtil.Info("Odeme islemine devam edilecek...");
                    }
                    else
                    {
                        CheckPaymentProcess(paymentOperation);
                    }
                }
                else if (StringHelper.Compare(request.IslemTipi, ApiConstants.IslemTipiIslemSorgu) || StringHelper.Compare(request.IslemTipi, ApiConstants.IslemTipiEkNusha))
                {
                    if (paymentOperation.D10Record != null)
                    {
                        // Tags from the stored record are added without their DahiliHataKodu
                        // entry. The check below therefore sees only the one from the POS reply.
                        // Tag keys are six-digit uppercase hex, so 0xAB12 becomes "00AB12".
                        var tagList = paymentOperation.D10Record.PaymentDataList
                                                               .XmlStringToObject<List<Tag>>()
                                                               .Where(p => p.tag != ((int)TagValues.DahiliHataKodu).ToString("X6"));

                        response.PaymentDataList.AddRange(tagList);
                    }

                    // The check runs only on success. A missing tag, or any value other than the
                    // exact four-character text "0000", becomes an error through the D10Exception
                    // catch.
                    if (response.Result.ResultCode == D10ErrorCodes.Success.ToInt())
                    {
                        var dahiliHataKoduTag = response.PaymentDataList.Find(p => p.tag == ((int)TagValues.DahiliHataKodu).ToString("X6"));

                        if (dahiliHataKoduTag == null)
                        {
                            throw new D10Exception(D10ErrorCodes.CouldNotGetExpectedTagFromPos, "Beklenen DahiliHataKodu tagi alinamadi.");
                        }

                        if (dahiliHataKoduTag.value != "0000")
                        {
                            throw new D10Exception(D10ErrorCodes.UnexpectedQueryTransactionResponse, "Basarisiz DahiliHataKodu degeri alindi: " + dahiliHataKoduTag.value);
                        }
                    }
                }
                else if (StringHelper.Compare(request.IslemTipi, ApiConstants.IslemTipiTeknikIptal))
                {
                    // Here the value is parsed as an integer, so "0000" and "0" both pass.
                    // Non-numeric text, a nonzero value or a missing tag all raise
                    // UnexpectedReversalResponse.
                    var dahiliHataKoduTag = response.PaymentDataList.Find(p => p.tag == ((int)TagValues.DahiliHataKodu).ToString("X6"));

                    if (dahiliHataKoduTag != null)
                    {
                        int dhkValue = -1;
                        if (!int.TryParse(dahiliHataKoduTag.value, out dhkValue) || dhkValue != 0)
                        {
                            throw new D10Exception(D10ErrorCodes.UnexpectedReversalResponse, "DahiliHataKodu: " + dahiliHataKoduTag.value);
                        }
                    }
                    else
                    {
                        throw new D10Exception(D10ErrorCodes.UnexpectedReversalResponse, "DahiliHataKodu: NullOrEmpty");
                    }

                    // Reached only when the reversal's DahiliHataKodu parsed to zero.
                    response.PaymentCompleted = true;
                }
                else if (StringHelper.Compare(request.IslemTipi, ApiConstants.IslemTipiBakimBaslat))
                {
                    // No reply is expected, so the expected-tag comparison is skipped.
                    LogUtil.Info("BakimBaslat islemi icin postan bir cevap beklenmiyor.");
                }
                else if (expectedReceiveTag != paymentOperation.receivedTag && response.Result.ResultCode == 0)
                {
                    LogUtil.Error("Beklenmeyen bir mesaj alindi.");
                    response.Result = Result.Create(D10ErrorCodes.CouldNotGetExpectedMessageFromPos);
                }
            }
            catch (D10Exception ex)
            {
                LogUtil.Error($"D10OperationMethod - {ex.ErrorCode} - {ex.ErrorMessage}");
                response.Result = Result.Create(ex.ErrorCode);
            }
            catch (ThreadAbortException ex)
            {
                LogUtil.Error("Eot ile diger thread sonlandirildi");
                LogUtil.Error("ThreadAbortException", ex);
            }
            catch (Exception e)
            {
                LogUtil.Error("D10OperationMethod - " + e.GetType().Name + " - " + e.Message, e);
                response.Result = Result.Create(D10ErrorCodes.SystemError);

                // Once the POS has answered the payment, a later failure leaves the money outcome
                // unknown, so SystemError is replaced with the more specific code.
                if (PaymentFlowStatus.OdemeCevapAlindi)
                {
                    LogUtil.Error("OdemeCevap alindiktan sonra sistem hatasi olustu. Islemin finansal durumu kontrol edilmeli...");
                    response.Result = Result.Create(D10ErrorCodes.FinancialStatusOfTransactionCanNotBeDetermined);
                }
            }

            // Runs after every caught outcome, so failed responses also get parsed tags and a
            // ResponseType.
            FormatResponse(response, paymentOperation);

            return response;
        }

        private static void FormatResponse(PaymentResponse resp, PaymentOperation op)
        {
            try
            {
                #region paymentData

                // The null-conditional chain makes the test false when the response or its list is
                // null, which skips the block.
                if (resp?.PaymentDataList?.Count > 0)
                {
                    for (var i = 0; i < resp.PaymentDataList.Count; i++)
                    {
                        // Tag strings are parsed as hex, so "00AB12" gives 0xAB12. A non-hex tag
                        // throws into the outer catch, which leaves the later tags and
                        // ResponseType unset.
                        switch (int.Parse(resp.PaymentDataList[i].tag, System.Globalization.NumberStyles.HexNumber))
                        {
                            case (int)TagValues.GunSonuBilgileri:
                                resp.PaymentDataList[i].parsedValue = GunSonuBilgi.GetGunsonuList(resp.PaymentDataList[i].value);
                                break;

                            case (int)TagValues.BankaGelenTumListe:
                                // Reuses the bank list already on the response instead of parsing
                                // this tag's value.
                                resp.PaymentDataList[i].parsedValue = resp.BankList;
                                break;

                            case (int)TagValues.PuanBilgi:
                                resp.PaymentDataList[i].parsedValue = ParseFunctions.ParsePuanBilgi(resp.PaymentDataList[i].value);
                                break;

                            case (int)TagValues.UygulamaAkisBilgisi:
                                resp.PaymentDataList[i].parsedValue = ParseFunctions.GetUygulamaAkisBilgisi(resp.PaymentDataList[i].value);
                                break;

                            case (int)TagValues.DahiliHataKodu:
                                resp.PaymentDataList[i].parsedValue = ParseFunctions.GetDahiliHataKodu(resp.PaymentDataList[i].value);
                                break;

                            case (int)TagValues.QrGelenBankaListesi:
                                resp.PaymentDataList[i].parsedValue = ParseFunctions.ParseQrBankList(resp.PaymentDataList[i].value);
                                break;

                            case (int)TagValues.EsnekVeri:
                                // EsnekVeri is parsed only when the last tag received was
                                // OdemeCevapOk; otherwise parsedValue stays unset.
                                if (op.receivedTag == (int)TxnTypes.OdemeCevapOk)
                                {
                                    resp.PaymentDataList[i].parsedValue = ParseFunctions.ParseSerbestEsnekVeri(resp.PaymentDataList[i].value);
                                }
                                break;
                        }
                    }
                }

                #endregion paymentData

                #region slipData

                if (resp?.ReceiptInfo?.Count > 0)
                {
                    var temp = new List<SlipInfo>();
                    // Blocks of each receipt type are joined in blockNo order, so blocks 2 then 1
                    // become 1+2. The joined text is split into lines, and the grouped list
                    // replaces the original.
                    foreach (var item in resp.ReceiptInfo.GroupBy(a => a.type))
                    {
                        var slipInfo = new SlipInfo();

                        slipInfo.type = item.Key;

                        foreach (var iItem in item.OrderBy(a => a.blockNo))
                        {
                            slipInfo.slipData += iItem.slipData;
                        }

                        slipInfo.parsedSlipLines = ParseFunctions.ParseSlipData(slipInfo.slipData);

                        temp.Add(slipInfo);
                    }

                    resp.ReceiptInfo = temp;
                }

                #endregion slipData

                // Named after the last tag received from the POS, which can differ from the
                // expected one.
                resp.ResponseType = TagInfo.GetTagDescription(op.receivedTag);
            }
            catch (Exception ex)
            {
                LogUtil.Error("unexpected while formatting reponse ", ex);
            }
        }

        /// <summary>
        /// Walks the payment flags in protocol order and stops at the first one that fails. A
        /// missing OdemeIstek or OdemeCevap only logs, leaving the result as DoSale set it. A
        /// failed bank code gives PaymentFailed. Any missing or failed Kaydet or Yazdir step gives
        /// FinancialStatusOfTransactionCanNotBeDetermined. PaymentCompleted is set only when all of
        /// them pass.
        /// </summary>
        private static void CheckPaymentProcess(PaymentOperation op)
        {
            if (!PaymentFlowStatus.OdemeIstekGonderildi)
            {
                LogUtil.Error("OdemeIstek mesaji gonderilemedi...");
                return;
            }

            if (!PaymentFlowStatus.OdemeCevapAlindi)
            {
                LogUtil.Error("OdemeCevap mesaji alinamadi...");
                return;
            }

            if (!PaymentFlowStatus.BankaCevapKodu.IsBankCodeSuccess())
            {
                LogUtil.Error("OdemeCevap mesajindaki BankaCevapKodu basarisiz. Islem banka tarafindan onaylamadi...");
                op.PaymentResponse.Result = Result.Create(D10ErrorCodes.PaymentFailed);
                return;
            }
            if (!PaymentFlowStatus.KaydetIstekGonderildi)
            {
                LogUtil.Error("KaydetIstek mesaji gonderilemedi...");
                op.PaymentResponse.Result = Result.Create(D10ErrorCodes.FinancialStatusOfTransactionCanNotBeDetermined);
                return;
            }

            if (!PaymentFlowStatus.KaydetCevapAlindi)
            {
                LogUtil.Error("KaydetCevap mesajinin alinamadi...");
                op.PaymentResponse.Result = Result.Create(D10ErrorCodes.FinancialStatusOfTransactionCanNotBeDetermined);
                return;
            }

            // A nonzero DahiliHataKodu in the save reply counts as a failed save, even though
            // KaydetCevap arrived.
            if (PaymentFlowStatus.KaydetCevapDahiliHataKodu != 0)
            {
                LogUtil.Error("KaydetCevap mesajindaki DahiliHataKodu basarisiz. Kaydetme islemi tamamlanamadi...");
                op.PaymentResponse.Result = Result.Create(D10ErrorCodes.FinancialStatusOfTransactionCanNotBeDetermined);
                return;
            }
            if (!PaymentFlowStatus.YazdirIstekGonderildi)
            {
                LogUtil.Error("YazdirIstek mesaji gonderilemedi...");
                op.PaymentResponse.Result = Result.Create(D10ErrorCodes.FinancialStatusOfTransactionCanNotBeDetermined);
                return;
            }

            if (!PaymentFlowStatus.YazdirCevapAlindi)
            {
                LogUtil.Error("YazdirCevap mesaji alinamadi...");
                op.PaymentResponse.Result = Result.Create(D10ErrorCodes.FinancialStatusOfTransactionCanNotBeDetermined);
                return;
            }

            op.PaymentResponse.PaymentCompleted = true;
        }

        /// <summary>
        /// Acts only when OperationType is the Belbim read request and SatisTipi is exactly the
        /// Belbim key; otherwise the expected tag passes through unchanged. With command data, a
        /// continue tag is expected. Without it, the read counts as complete: the Kaydet flags are
        /// marked done, success is set, and expected equals received so the tag check passes. One
        /// EOT byte is then sent and the thread sleeps for TimeoutAfterSending.
        /// </summary>
        private static int BelbimKartOkumaAkisi(PaymentRequest request, PaymentResponse response, PaymentOperation op, int expectedReceiveTag)
        {
            if (request.OperationType == (int)TxnTypes.BelbimKartokumaIstegi && request.SatisTipi == ApiConstants.SatisTipiBelbimKartOkuma)
            {
                if (!String.IsNullOrEmpty(request.BelbimCommandData))
                {
                    expectedReceiveTag = (int)TxnTypes.OdemeIstekDevamEt;
                }
                else
                {
                    response.PaymentCompleted = true;
                    expectedReceiveTag = op.receivedTag;
                    PaymentFlowStatus.KaydetIstekGonderildi = true;
                    PaymentFlowStatus.KaydetCevapAlindi = true;
                    PaymentFlowStatus.KaydetCevapDahiliHataKodu = 0;
                    response.Result = Result.Create(D10ErrorCodes.Success);
                    CommunicationManager.GetInstance().SendData(new byte[] { D10Constants.EOT }, 1);
                    LogUtil.Info($"TimeoutAfterSending: {D10SettingsManager.D10Settings.TimeoutAfterSending}");
                    Thread.Sleep(D10SettingsManager.D10Settings.TimeoutAfterSending);
                }
            }

            return expectedReceiveTag;
        }

        /// <summary>
        /// Sends a single EOT byte and only logs send failures. CancelCurrentRequest runs in
        /// finally whether or not sending worked.
        /// </summary>
        private static void SendEotData()
        {
            try
            {
                CommunicationManager.GetInstance().SendData(new byte[] { D10Constants.EOT }, 1);
            }
            catch (D10Exception ex)
            {
                LogUtil.Warn($"[SendEotData] {ex.ErrorCode} - {ex.ErrorMessage}");
            }
            catch (Exception ex)
            {
                LogUtil.Warn("[SendEotData] " + ex.GetType().Name + " - " + ex.Message);
            }
            finally
            {
                CommunicationManager.GetInstance().CancelCurrentRequest();
            }
        }
    }
}
