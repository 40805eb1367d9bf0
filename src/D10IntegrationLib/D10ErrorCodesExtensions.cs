/*
 * Turns D10ErrorCodes values into their number and a Turkish message for users. D10IntegrationApi
 * compares a response's ResultCode with ToInt() of Success, so the enum numbers are the result
 * codes callers see. The texts cover the codes that D10IntegrationApi sets itself, such as the
 * busy, reversal and undetermined-financial-status cases. Some texts send the reader to the logs,
 * and some to specific response tags.
 */
namespace D10IntegrationLib
{
    public static class D10ErrorCodesExtensions
    {
        /// <summary>
        /// Plain cast to the enum's underlying number; D10OperationMethod checks
        /// response.Result.ResultCode against Success.ToInt() before it validates DahiliHataKodu.
        /// </summary>
        public static int ToInt(this D10ErrorCodes value)
        {
            return (int)value;
        }

        /// <summary>
        /// Hatanin nedenini anlatmak icin enum da tanimli hata koduna ait mesaji geri dondurur
        /// </summary>
        public static string GetDescription(this D10ErrorCodes value)
        {
            // Each named code has a fixed message; the switch has no default, so anything
            // unmatched falls through to the return below.
            switch (value)
            {
                case D10ErrorCodes.Success:
                    return "Basarili";
                case D10ErrorCodes.FailedToOpenCommunicationLink:
                    return "POS ile iletisim kurulamadi. Baglanti durumunu kontrol edip tekrar deneyiniz.";
                case D10ErrorCodes.CouldNotGetExpectedMessageFromPos:
                    return "POS'tan beklenen mesaj alinamadi. Hata detayi icin loglari inceleyiniz.";
                case D10ErrorCodes.D10FlowDidNotFinishedSuccessfully:
                    return "D10 akisi basarili bir sekilde tamamlanamadi. POS'un durumunu kontrol edip tekrar deneyiniz.";
                case D10ErrorCodes.PriceFieldFormatError:
                    return "Tutar format hatasi. Ornek tutar 1,23";
                case D10ErrorCodes.EotError:
                    return "Islem POS tarafindan EOT ile sonlandirildi. POS'un durumunu kontrol edip tekrar deneyiniz.";
                case D10ErrorCodes.AckTimeoutError:
                    return "Islem zaman asimina ugradi. POS'tan ACK alinamadi. POS'un durumunu kontrol edip tekrar deneyiniz.";
                case D10ErrorCodes.MsgTimeoutError:
                    return "Islem zaman asimina ugradi. POS'tan CEVAP alinamadi. POS'un durumunu kontrol edip tekrar deneyiniz.";
                case D10ErrorCodes.PaymentFailed:
                    return "Odeme islemi onaylanmadi. Hata detayi icin BankaCevapKodu (DFEE26) ve DahiliHataKodu (DFEE29) alanlarini inceleyiniz.";
                case D10ErrorCodes.RrnCanNotBeEmpty:
                    return "Istek referans numarasi bos olamaz.";
                case D10ErrorCodes.RrnMustBeUnique:
                    return "Istek referans numarasi unique olmali.";
                case D10ErrorCodes.RrnDoesNotExist:
                    return "Istek referans numarasi bulunamadi.";
                // D10IntegrationApi sets this when the bank has approved but a later Kaydet or
                // Yazdir step is missing or failed, or when an unexpected exception follows an
                // OdemeCevap. As the text says, an islemsorgu request is then needed to learn the
                // real outcome.
                case D10ErrorCodes.FinancialStatusOfTransactionCanNotBeDetermined:
                    return "Islemin finansal durumu belirlenemedi. Islem sorgusu ile islemin finansal durumunu belirleyiniz.";
                // Raised for islemsorgu and eknusha when the POS reply's DahiliHataKodu is
                // anything other than "0000".
                case D10ErrorCodes.UnexpectedQueryTransactionResponse:
                    return "Sorgulanan islemin finansal durumu basarisiz. Ek nusha alinamaz.";
                // Returned when a second non-EOT D10Operation call overlaps one that is still
                // running.
                case D10ErrorCodes.ErrThereIsAOngoingRequest:
                    return "Ayni anda sadece bir istek gonderilebilir.";
                case D10ErrorCodes.PriceIsMustError:
                    return "Tutar alani zorunludur.";
                case D10ErrorCodes.RequestMissingOrIncorrectField:
                    return "Istek mesajinda eksik veya hatali alan";
                // Raised for teknikiptal when DahiliHataKodu is missing, is not numeric, or is not
                // zero.
                case D10ErrorCodes.UnexpectedReversalResponse:
                    return "Teknik iptalde POS'tan beklenmeyen dahili hata kodu alindi.";
                case D10ErrorCodes.CancellationRequestByRequest:
                    return "Islem kasa tarafindan sonlandirildi.";
                case D10ErrorCodes.FrameError:
                    return "Data paketi POS'a dogru sekilde iletilemedi veya gonderilen paket hatali. Fiziksel baglantilari kontrol edip tekrar deneyiniz.";
                case D10ErrorCodes.ReceiveFrameError:
                    return "Gelen paket hatali veya veri kaybi yasandi.";
                case D10ErrorCodes.UndefinedData:
                    return "POS'tan tanimsiz veri alindi.";
                case D10ErrorCodes.CouldNotGetExpectedTagFromPos:
                    return "POS'tan beklenen tag alinamadi. Hata detayi icin loglari inceleyiniz.";
                case D10ErrorCodes.SystemError:
                    return "Beklenmeyen bir hata olustu. Hata detayi icin loglari inceleyiniz.";
            }

            // Values with no case, including numbers cast to the enum that match no member, give
            // an empty string rather than an exception.
            return "";
        }
    }
}
