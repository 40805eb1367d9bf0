/*
 * Holds the static message schema for a tag-based protocol. For each transaction-type code it
 * keeps the array of RequiredMessage entries that message carries. For each tag it keeps a
 * TagInfo_st record with length bounds, padding, value encoding, a display name and, for some
 * tags, a preset value buffer. Callers find a record with GetTagInfo, get a name with
 * GetTagDescription, which prefers the short TagDesc table over the record's definition, and reset
 * stored values with ClearTagInfos. All of it is process-wide static state, so the records
 * GetTagInfo returns and the arrays in AllRequiredMessagesForPaymentOps are shared by every
 * caller, not copied.
 */
using System;
using System.Collections.Generic;
using System.Text;
using D10IntegrationLib.Tlv;
using D10IntegrationLib.Utils;

namespace D10IntegrationLib.Defines
{
    /// <summary>
    /// Has only static members, so it is always used through the class name. C# runs static field
    /// initializers in textual order the first time the class is used. That is why the per-message
    /// arrays are declared before AllRequiredMessagesForPaymentOps reads them; moving the
    /// dictionary above them would store null values. Every field except TagDesc is public and not
    /// readonly, so any caller can swap an array, edit a record or add to TagInfos, and every other
    /// caller sees the change.
    /// </summary>
    public class TagInfo
    {

        //acquire
        public static RequiredMessage[] paymentRequestReqiredMsgTags = { new RequiredMessage(Constants.TAG_MSG_SERIAL_NUMER), new RequiredMessage(Constants.TAG_ISLEM_TIPI, false), new RequiredMessage(Constants.TAG_TUTAR, false), 
                                                                               new RequiredMessage(Constants.TAG_ACQUIRER_ID, false), new RequiredMessage(Constants.TAG_ISSUERID, false), new RequiredMessage(Constants.TAG_OTORIZASYON_KODU, false), new RequiredMessage(Constants.TAG_REFERANS_NO, false),
                                                                               new RequiredMessage(Constants.TAG_LOCAL_TARIH, false), new RequiredMessage(Constants.TAG_LOCAL_SAAT, false),
                                                                               new RequiredMessage(Constants.TAG_MERCHANT_ID, false), new RequiredMessage(Constants.TAG_TERMINAL_ID, false), new RequiredMessage(Constants.TAG_KURKODU, false),
                                                                               new RequiredMessage(Constants.TAG_TAKSIT_SAYISI, false), new RequiredMessage(Constants.TAG_ONDALIKYERI), 
                                                                               new RequiredMessage(Constants.TAG_BATCH_NO, false), new RequiredMessage(Constants.TAG_STAN_NO, false),
                                                                               new RequiredMessage(TagsOfFields.HariciReferansNo, false), new RequiredMessage(TagsOfFields.HariciIsyeriNo, false), new RequiredMessage(Constants.TAG_INSTITUTION_ID, false),
                                                                               new RequiredMessage(Constants.TAG_ALT_ISLEM_TIPI, false), new RequiredMessage(TagsOfFields.ProfitCenter, false), new RequiredMessage(Constants.TAG_EXT_TRX_OUT_MSG, false), 
                                                                               new RequiredMessage(Constants.TAG_EXT_TRX_OUT_PARAM, false), new RequiredMessage(TagsOfFields.SaticiIbanNumarasi, false), new RequiredMessage(Constants.TAG_EXT_EXP_DATE, false),
                                                                               new RequiredMessage(Constants.TAG_ORJ_TUTAR, false), new RequiredMessage(Constants.TAG_CardlessReferenceNumber, false)};

        /// <summary>
        /// Response counterpart of paymentRequestReqiredMsgTags. In the 27-entry request list
        /// above, only TAG_MSG_SERIAL_NUMER and TAG_ONDALIKYERI use the single-argument
        /// constructor. Here 15 of the 28 entries do, and 13 pass false: TAG_REFERANS_NO,
        /// TAG_INTERNAL_ERR_CODE, TAG_CARD_TYPE, TAG_ISLEM_SONUC_MESAJI, TAG_TAKSIT_SAYISI,
        /// TAG_KURKODU, TAG_ONDALIKYERI, TAG_DISCNT_INFO, TAG_BONUS_INFO, TAG_IMZA_SATIRI,
        /// TAG_CARD_PREFIX, TAG_DIGITAL_SLIP_INFO and TAG_CardlessReferenceNumber. TAG_ONDALIKYERI
        /// therefore changes form between request and response, so check both lists when adding or
        /// moving a tag.
        /// </summary>
        public static RequiredMessage[] paymentResponseReqiredMsgTags = { new RequiredMessage(Constants.TAG_MSG_SERIAL_NUMER), new RequiredMessage(Constants.TAG_REFERANS_NO, false), new RequiredMessage(Constants.TAG_OTORIZASYON_KODU), 
                                                                                new RequiredMessage(Constants.TAG_INTERNAL_ERR_CODE, false), new RequiredMessage(Constants.TAG_TUTAR), new RequiredMessage(Constants.TAG_POSEM),
                                                                                new RequiredMessage(Constants.TAG_ISLEM_TIPI), new RequiredMessage(Constants.TAG_ACQUIRER_ID), new RequiredMessage(Constants.TAG_ISSUERID),
                                                                                new RequiredMessage(Constants.TAG_MERCHANT_ID), new RequiredMessage(Constants.TAG_TERMINAL_ID), new RequiredMessage(Constants.TAG_BATCH_NO),
                                                                                new RequiredMessage(Constants.TAG_STAN_NO), new RequiredMessage(Constants.TAG_LOCAL_TARIH), new RequiredMessage(Constants.TAG_LOCAL_SAAT), 
                                                                                new RequiredMessage(Constants.TAG_CARD_NO), new RequiredMessage(Constants.TAG_CARD_TYPE, false),new RequiredMessage(Constants.TAG_ISLEM_SONUC_MESAJI, false),
                                                                                new RequiredMessage(Constants.TAG_TAKSIT_SAYISI, false), new RequiredMessage(Constants.TAG_KURKODU, false), new RequiredMessage(Constants.TAG_ONDALIKYERI, false), 
                                                                                new RequiredMessage(Constants.TAG_DISCNT_INFO, false), new RequiredMessage(Constants.TAG_BONUS_INFO, false), new RequiredMessage(Constants.TAG_RESP_CODE), new RequiredMessage(Constants.TAG_IMZA_SATIRI, false),
                                                                                new RequiredMessage(Constants.TAG_CARD_PREFIX, false), new RequiredMessage(Constants.TAG_DIGITAL_SLIP_INFO, false), new RequiredMessage(Constants.TAG_CardlessReferenceNumber, false)};
        //query
        public static RequiredMessage[] saveRequestReqiredMsgTags = { new RequiredMessage(Constants.TAG_MSG_SERIAL_NUMER), new RequiredMessage(Constants.TAG_BATCH_NO), new RequiredMessage(Constants.TAG_STAN_NO), new RequiredMessage(Constants.TAG_ACQUIRER_ID) };
        /// <summary>
        /// Two-tag response used after a save: the serial number and TAG_INTERNAL_ERR_CODE, both
        /// built with the tag alone. The print, extra-slip, configuration, process-query and
        /// reverse responses hold the same two tags, but each is its own array instance. Changing
        /// this one leaves theirs as they are. The dictionary below does see the change, because it
        /// holds this same instance.
        /// </summary>
        public static RequiredMessage[] saveResponseReqiredMsgTags = { new RequiredMessage(Constants.TAG_MSG_SERIAL_NUMER), new RequiredMessage(Constants.TAG_INTERNAL_ERR_CODE)};
        /// <summary>
        /// Print request carries only the serial number and TAG_ACQUIRER_ID, both single-argument.
        /// The save request above also lists TAG_BATCH_NO and TAG_STAN_NO. This array is registered
        /// under TAG_TRX_TYPE_PRINT, and the response array on the next line under
        /// TAG_TRX_TYPE_PRINT_RESP.
        /// </summary>
        public static RequiredMessage[] printRequestReqiredMsgTags = { new RequiredMessage(Constants.TAG_MSG_SERIAL_NUMER), new RequiredMessage(Constants.TAG_ACQUIRER_ID) };
        /// <summary>
        /// Same serial-number plus TAG_INTERNAL_ERR_CODE shape as saveResponseReqiredMsgTags, kept
        /// as a separate array. Like every array in this class, it starts with
        /// TAG_MSG_SERIAL_NUMER, the one tag ClearTagInfos skips.
        /// </summary>
        public static RequiredMessage[] printResponseReqiredMsgTags = { new RequiredMessage(Constants.TAG_MSG_SERIAL_NUMER), new RequiredMessage(Constants.TAG_INTERNAL_ERR_CODE)};

        //printer print 
        public static RequiredMessage[] printerprintRequestReqiredMsgTags = { new RequiredMessage(Constants.TAG_MSG_SERIAL_NUMER), new RequiredMessage(Constants.TAG_SLIP_TYPE, false), new RequiredMessage(Constants.TAG_SLIP_BLOCK_NO, false), new RequiredMessage(Constants.TAG_SLIP_BLOCK)};

        //query - 
        //paket = req_min + terminal_info(key val data subset) + özel req
        public static RequiredMessage[] infoqueryRequestReqiredMsgTags = { new RequiredMessage(Constants.TAG_MSG_SERIAL_NUMER), new RequiredMessage(Constants.TAG_INFO_QRY_TYPE), new RequiredMessage(Constants.TAG_ACQUIRER_ID, false), new RequiredMessage(Constants.TAG_ISSUERID, false),
            new RequiredMessage(Constants.TAG_CARD_PREFIX, false), new RequiredMessage(Constants.TAG_TRX_TYPE_LIST, false), new RequiredMessage(Constants.TAG_BONUS_INFO, false), new RequiredMessage(Constants.TAG_EXT_CARD_NO, false), new RequiredMessage(Constants.TAG_EXT_TRACK2_STR, false), new RequiredMessage(Constants.TAG_EXT_CARDBRAND, false), new RequiredMessage(Constants.TAG_Belbim_RequestData, false), new RequiredMessage(Constants.TAG_ALT_ISLEM_TIPI,false),new RequiredMessage(Constants.TAG_ESNEK_VERI,false)};
        //paket = rsp_min + terminal_info(key val data subset) + özel rsp
        public static RequiredMessage[] infoqueryResponseReqiredMsgTags = { new RequiredMessage(Constants.TAG_MSG_SERIAL_NUMER), new RequiredMessage(Constants.TAG_ISLEM_TIPI, false), new RequiredMessage(Constants.TAG_TAKSIT_SAYISI, false), new RequiredMessage(Constants.TAG_TUTAR, false), 
            new RequiredMessage(Constants.TAG_BONUS_INFO, false), new RequiredMessage(Constants.TAG_BONUS_CHOOSE_INFO, false), new RequiredMessage(Constants.TAG_DISCNT_INFO, false), new RequiredMessage(Constants.TAG_CARD_PREFIX, false), new RequiredMessage(Constants.TAG_TAG_TELEFON_NO, false), new RequiredMessage(Constants.TAG_Belbim_CommandData, false), new RequiredMessage(Constants.TAG_QR_BANK_LIST, false)};

        //package = req_min + terminal_info(key val data subset) + özel req
        public static RequiredMessage[] extraslipRequestReqiredMsgTags = { new RequiredMessage(Constants.TAG_MSG_SERIAL_NUMER), new RequiredMessage(Constants.TAG_SLIP_TYPE), new RequiredMessage(Constants.TAG_BATCH_NO), new RequiredMessage(Constants.TAG_STAN_NO), new RequiredMessage(Constants.TAG_ACQUIRER_ID),
                                                                            new RequiredMessage(Constants.TAG_MERCHANT_ID, false), new RequiredMessage(Constants.TAG_TERMINAL_ID, false),new RequiredMessage(Constants.TAG_ALT_ISLEM_TIPI,false),new RequiredMessage(Constants.TAG_REFERANS_NO,false)};
        //package = rsp_min + terminal_info(key val data subset) + özel rsp
        public static RequiredMessage[] extraslipResponseReqiredMsgTags = { new RequiredMessage(Constants.TAG_MSG_SERIAL_NUMER), new RequiredMessage(Constants.TAG_INTERNAL_ERR_CODE) };
        //acquire
        //package = req_min + terminal_info(key val data subset) +özel req
        public static RequiredMessage[] settlementRequestReqiredMsgTags = { new RequiredMessage(Constants.TAG_MSG_SERIAL_NUMER),new RequiredMessage(Constants.TAG_ACQUIRER_ID,false) };
        //package = rsp_min +  terminal_info(key val data subset) + özel rsp
        public static RequiredMessage[] settlementResponseReqiredMsgTags = { new RequiredMessage(Constants.TAG_MSG_SERIAL_NUMER), new RequiredMessage(Constants.TAG_BATCH_CLOSE_INFO)};
        //acquire
        //package = req_min + terminal_info(key val data subset) +özel req
        public static RequiredMessage[] banklistRequestReqiredMsgTags = { new RequiredMessage(Constants.TAG_MSG_SERIAL_NUMER) };
        //package = rsp_min +  terminal_info(key val data subset) + özel rsp
        public static RequiredMessage[] banklistResponseReqiredMsgTags = { new RequiredMessage(Constants.TAG_MSG_SERIAL_NUMER), new RequiredMessage(Constants.TAG_APPL_LIST) };

        //acquire
        //package = req_min + terminal_info(key val data subset) +özel req
        public static RequiredMessage[] statusinfoRequestReqiredMsgTags = { new RequiredMessage(Constants.TAG_MSG_SERIAL_NUMER) };
        //package = rsp_min +  terminal_info(key val data subset) + özel rsp
        public static RequiredMessage[] statusinfoResponseReqiredMsgTags = { new RequiredMessage(Constants.TAG_MSG_SERIAL_NUMER), new RequiredMessage(Constants.TAG_APPL_FLOW_INFO), new RequiredMessage(Constants.TAG_POSEM, false), new RequiredMessage(Constants.TAG_ACQUIRER_ID, false)};
      
        //query
        //package = req_min + terminal_info(key val data subset) + özel req
        public static RequiredMessage[] configurationRequestReqiredMsgTags = { new RequiredMessage(Constants.TAG_MSG_SERIAL_NUMER), new RequiredMessage(Constants.TAG_ECR_OPTIONS), new RequiredMessage(Constants.TAG_ACQUIRER_ID, false),
                                                                                new RequiredMessage(Constants.TAG_ECR_PROT_VERS),new RequiredMessage(Constants.TAG_EXT_DEVMARK,false),new RequiredMessage(Constants.TAG_EXT_DEVMODEL,false),new RequiredMessage(Constants.TAG_EXT_SERIALNO,false),new RequiredMessage(Constants.TAG_EXT_APPLVERS,false),new RequiredMessage(Constants.TAG_TemassizOncelikliBankaSecimi,false),new RequiredMessage(Constants.TAG_TAG_SLIPROW_CHARACTER_COUNT,false),new RequiredMessage(Constants.TAG_GUVENLIKOPARMASIFRESI,false)};
        //package = rsp_min +  terminal_info(key val data subset) + özel rsp
        public static RequiredMessage[] configurationResponseReqiredMsgTags = { new RequiredMessage(Constants.TAG_MSG_SERIAL_NUMER), new RequiredMessage(Constants.TAG_INTERNAL_ERR_CODE) };
        
        //maintenance
        //paket = req_min +terminal_info (key val data subset)
        public static RequiredMessage[] maintenanceRequestReqiredMsgTags = { new RequiredMessage(Constants.TAG_MSG_SERIAL_NUMER),new RequiredMessage(Constants.TAG_MAINT_TYPE),new RequiredMessage(Constants.TAG_ACQUIRER_ID,false)};
        
        //query
        //package = req_min + terminal_info(key val data subset) + özel req
        public static RequiredMessage[] processqueryRequestReqiredMsgTags = { new RequiredMessage(Constants.TAG_MSG_SERIAL_NUMER), new RequiredMessage(Constants.TAG_BATCH_NO), new RequiredMessage(Constants.TAG_STAN_NO), new RequiredMessage(Constants.TAG_ACQUIRER_ID),
                                                                                    new RequiredMessage(Constants.TAG_MERCHANT_ID, false), new RequiredMessage(Constants.TAG_TERMINAL_ID, false), new RequiredMessage(Constants.TAG_ALT_ISLEM_TIPI, false), new RequiredMessage(Constants.TAG_REFERANS_NO, false)};
        //package = rsp_min +  terminal_info(key val data subset) + özel rsp
        public static RequiredMessage[] processqueryResponseReqiredMsgTags = { new RequiredMessage(Constants.TAG_MSG_SERIAL_NUMER), new RequiredMessage(Constants.TAG_INTERNAL_ERR_CODE)};

        //acquire
        public static RequiredMessage[] reverseRequestReqiredMsgTags = { new RequiredMessage(Constants.TAG_MSG_SERIAL_NUMER),new RequiredMessage(Constants.TAG_ISLEM_TIPI),new RequiredMessage(Constants.TAG_ACQUIRER_ID), new RequiredMessage(Constants.TAG_BATCH_NO), new RequiredMessage(Constants.TAG_STAN_NO), new RequiredMessage(Constants.TAG_ALT_ISLEM_TIPI, false), 
                                                                            new RequiredMessage(Constants.TAG_REFERANS_NO, false)};
        /// <summary>
        /// Reverse response returns only the serial number and TAG_INTERNAL_ERR_CODE. The reverse
        /// request just above makes TAG_ISLEM_TIPI, TAG_ACQUIRER_ID, TAG_BATCH_NO and TAG_STAN_NO
        /// single-argument. It passes false for TAG_ALT_ISLEM_TIPI and TAG_REFERANS_NO, as the
        /// extra-slip and process-query requests also do for those two tags.
        /// </summary>
        public static RequiredMessage[] reverseResponseReqiredMsgTags = { new RequiredMessage(Constants.TAG_MSG_SERIAL_NUMER), new RequiredMessage(Constants.TAG_INTERNAL_ERR_CODE)};

        //virtual
        public static RequiredMessage[] SerbestMesajIstekTags = { new RequiredMessage(Constants.TAG_MSG_SERIAL_NUMER),new RequiredMessage(Constants.TAG_ACQUIRER_ID),
                                                                      new RequiredMessage(Constants.TAG_ESNEK_VERI)};
        /// <summary>
        /// Response of the TAG_TRX_TYPE_VIRTUAL_SERIAL_MSG exchange: the serial number and
        /// TAG_ESNEK_VERI, both single-argument. The request above also requires TAG_ACQUIRER_ID.
        /// In TagInfos, the TAG_ESNEK_VERI record is the only RawByte entry, with minLength 0 and
        /// maxLength 2048. infoqueryRequestReqiredMsgTags also lists this tag, but there it passes
        /// false.
        /// </summary>
        public static RequiredMessage[] SerbestMesajCevapTags = { new RequiredMessage(Constants.TAG_MSG_SERIAL_NUMER), 
                                                                       new RequiredMessage(Constants.TAG_ESNEK_VERI)};

        /// <summary>
        /// Maps each transaction-type code to the RequiredMessage array for that message, 26 pairs
        /// in all. Printer print and maintenance are registered only on the request side, with no
        /// response key. The indexer throws KeyNotFoundException for an absent code, while
        /// TryGetValue returns false. The collection initializer calls Add, so two constants with
        /// equal values would throw ArgumentException during type initialization, seen as
        /// TypeInitializationException on first use of the class. The values are the same array
        /// instances as the fields above.
        /// </summary>
        public static Dictionary<int, RequiredMessage[]> AllRequiredMessagesForPaymentOps = new Dictionary<int, RequiredMessage[]>()
        {
            {Constants.TAG_TRX_TYPE_PAYMENT_ACQUIRE,paymentRequestReqiredMsgTags},
            {Constants.TAG_TRX_TYPE_PAYMENT_RESP_ACQUIRE,paymentResponseReqiredMsgTags},
            {Constants.TAG_TRX_TYPE_SAVE_ACQUIRE,saveRequestReqiredMsgTags},
            {Constants.TAG_TRX_TYPE_SAVE_RESP_ACQUIRE,saveResponseReqiredMsgTags},
            {Constants.TAG_TRX_TYPE_PRINT,printRequestReqiredMsgTags},
            {Constants.TAG_TRX_TYPE_PRINT_RESP,printResponseReqiredMsgTags},
            {Constants.TAG_TRX_TYPE_PRINTER_PRINT,printerprintRequestReqiredMsgTags},
            {Constants.TAG_TRX_TYPE_INFO_QUERY,infoqueryRequestReqiredMsgTags},
            {Constants.TAG_TRX_TYPE_INFO_QUERY_RESP,infoqueryResponseReqiredMsgTags},
            {Constants.TAG_TRX_TYPE_EXTRASLIP,extraslipRequestReqiredMsgTags},
            {Constants.TAG_TRX_TYPE_EXTRASLIP_RESP,extraslipResponseReqiredMsgTags},
            {Constants.TAG_TRX_TYPE_SETTLEMENT,settlementRequestReqiredMsgTags},
            {Constants.TAG_TRX_TYPE_SETTLEMENT_RESP,settlementResponseReqiredMsgTags},
            {Constants.TAG_TRX_TYPE_BANK_LIST,banklistRequestReqiredMsgTags},
            {Constants.TAG_TRX_TYPE_BANK_LIST_RESP,banklistResponseReqiredMsgTags},
            {Constants.TAG_TRX_TYPE_STATUSINFO,statusinfoRequestReqiredMsgTags},
            {Constants.TAG_TRX_TYPE_STATUSINFO_RESP,statusinfoResponseReqiredMsgTags},
            {Constants.TAG_TRX_TYPE_CONFIG,configurationRequestReqiredMsgTags},
            {Constants.TAG_TRX_TYPE_CONFIG_RESP,configurationResponseReqiredMsgTags},
            {Constants.TAG_TRX_TYPE_MAINTENANCE,maintenanceRequestReqiredMsgTags},
            {Constants.TAG_TRX_TYPE_PROCESSQ,processqueryRequestReqiredMsgTags},
            {Constants.TAG_TRX_TYPE_PROCESSQ_RESP,processqueryResponseReqiredMsgTags},
            {Constants.TAG_TRX_TYPE_REVERSE_REQ,reverseRequestReqiredMsgTags},
            {Constants.TAG_TRX_TYPE_REVERSE_RESP,reverseResponseReqiredMsgTags},
            {Constants.TAG_TRX_TYPE_VIRTUAL_SERIAL_MSG,SerbestMesajIstekTags},
            {Constants.TAG_TRX_TYPE_VIRTUAL_SERIAL_MSG_RESP,SerbestMesajCevapTags},
        };

        /// <summary>
        /// One record per tag: wire tag, length bounds, pad character and side, value encoding,
        /// display name and an optional preset val. Both bounds are -1 on open-ended entries such
        /// as TAG_REFERANS_NO, TAG_ECHODATA, TAG_APPL_LIST and TAG_SLIP_BLOCK, so a plain length
        /// &lt;= maxLength check would reject every value there. TAG_ESNEK_VERI and
        /// TAG_QR_BANK_LIST allow a minimum of 0. Only TAG_BONUS_DEF and TAG_DISCNT_DEF use
        /// PAD_RIGHT, both padding with a space. Seven records start with a preset val, among them
        /// TAG_KEY_SELECT and TAG_ECR_PROT_VERS. ClearTagInfos passes those buffers to
        /// ByteUtils.Memset too.
        /// </summary>
        public static List<TagInfo_st> TagInfos = new List<TagInfo_st>()
        {
            //Start take resp
            new TagInfo_st() { Tag=Constants.TAG_ISSUERID, minLength=2, maxLength =2, padValue='\0',padType=PaddingStyle.PAD_LEFT, type=ValueType.bcd,definition="IssuerID"},
            new TagInfo_st() { Tag=Constants.TAG_ACQUIRER_ID, minLength=2, maxLength =2, padValue='\0',padType=PaddingStyle.PAD_LEFT, type=ValueType.bcd,definition="AcquirerID"},
            new TagInfo_st() { Tag=Constants.TAG_MERCHANT_ID,minLength=10,maxLength=15,padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.ascii,definition="MerchantID"},
            new TagInfo_st() { Tag=Constants.TAG_TERMINAL_ID,minLength=8,maxLength=8,padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.ascii,definition="TerminalID"},
            new TagInfo_st() { Tag=Constants.TAG_RESP_CODE,minLength=2,maxLength=2,padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.ascii,definition="RESP_CODE"},
            new TagInfo_st() { Tag=Constants.TAG_ISLEM_SONUC_MESAJI,minLength=10,maxLength=60,padValue=' ',padType=PaddingStyle.PAD_LEFT,type=ValueType.ascii,definition="TRX_OUT_MSG"}, //acquire bilgisi bu width daki rspe sığdırılmak zorunda
            new TagInfo_st() { Tag=Constants.TAG_CARD_TYPE,minLength=1,maxLength=1,padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.BYTE,definition="CARD_TYPE"},
            new TagInfo_st() { Tag=Constants.TAG_REFERANS_NO, minLength =-1,maxLength=-1, padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.ascii,definition="ReferansNO"},
            new TagInfo_st() { Tag=Constants.TAG_OTORIZASYON_KODU, minLength =6,maxLength=6, padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.ascii,definition="OtorizasyonKodu"},
            new TagInfo_st() { Tag=Constants.TAG_TUTAR, minLength=6,maxLength=6, padValue='\0',padType=PaddingStyle.PAD_LEFT,type=ValueType.bcd,definition="Tutar"},
            new TagInfo_st() { Tag=Constants.TAG_SLIP_TYPE,minLength =1,maxLength=1, padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.BYTE,definition="SLIP_TYPE"},
            new TagInfo_st() { Tag=Constants.TAG_SLIP_BLOCK_NO,minLength =1,maxLength=1, padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.BYTE,definition="SLIP_BLOCK_NO"},   
            new TagInfo_st() { Tag=Constants.TAG_ONDALIKYERI, minLength =1,maxLength=1, padValue='\0',padType=PaddingStyle.PAD_LEFT,type=ValueType.BYTE,definition="OndalikHaneYeri"},
            new TagInfo_st() { Tag=Constants.TAG_TAKSIT_SAYISI, minLength =1,maxLength=1, padValue='\0',padType=PaddingStyle.PAD_NONE,type=ValueType.BYTE,definition="TaksitSayisi"},
            new TagInfo_st() { Tag=Constants.TAG_BATCH_NO, minLength =3,maxLength=3, padValue='\0',padType=PaddingStyle.PAD_LEFT,type=ValueType.bcd,definition="BATCH_NO"},
            new TagInfo_st() { Tag=Constants.TAG_STAN_NO, minLength =3,maxLength=3, padValue='\0',padType=PaddingStyle.PAD_LEFT,type=ValueType.bcd,definition="STAN_NO"},
            new TagInfo_st() { Tag=Constants.TAG_LOCAL_TARIH, minLength =3,maxLength=3, padValue='\0',padType=PaddingStyle.PAD_LEFT,type=ValueType.bcd,definition="IslemTarihi"},
            new TagInfo_st() { Tag=Constants.TAG_LOCAL_SAAT, minLength =3,maxLength=3, padValue='\0',padType=PaddingStyle.PAD_LEFT,type=ValueType.bcd,definition="IslemSaati"},
            new TagInfo_st() { Tag=Constants.TAG_CARD_NO, minLength =15,maxLength=19, padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.ascii,definition="CARD_NO"},
            new TagInfo_st() { Tag=Constants.TAG_USED_BONUS, minLength =6,maxLength=6, padValue='\0',padType=PaddingStyle.PAD_LEFT,type=ValueType.bcd,definition="USED_BONUS"},
            new TagInfo_st() { Tag=Constants.TAG_AVLBL_BONUS, minLength =6,maxLength=6, padValue='\0',padType=PaddingStyle.PAD_LEFT,type=ValueType.bcd,definition="AVLBL_BONUS"}, 
            new TagInfo_st() { Tag=Constants.TAG_BONUS_TYPE, minLength =2,maxLength=2, padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.BYTE,definition="BONUS_TYPE"},
            new TagInfo_st() { Tag=Constants.TAG_BONUS_DEF, minLength =20,maxLength=20, padValue=' ',padType=PaddingStyle.PAD_RIGHT,type=ValueType.bcd,definition="BONUS_DEF"},
            new TagInfo_st() { Tag=Constants.TAG_USED_DISCNT, minLength =6,maxLength=6, padValue='\0',padType=PaddingStyle.PAD_LEFT,type=ValueType.bcd,definition="USED_DISCNT"},
            new TagInfo_st() { Tag=Constants.TAG_AVLBL_DISCNT, minLength =6,maxLength=6, padValue='\0',padType=PaddingStyle.PAD_LEFT,type=ValueType.bcd,definition="AVLBL_DISCNT"}, 
            new TagInfo_st() { Tag=Constants.TAG_DISCNT_DEF, minLength =20,maxLength=20, padValue=' ',padType=PaddingStyle.PAD_RIGHT,type=ValueType.bcd,definition="DISCNT_DEF"},
            new TagInfo_st() { Tag=Constants.TAG_DISCNT_TYPE, minLength =1,maxLength=1,padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.bcd,definition="DISCNT_TYPE"},
            new TagInfo_st() { Tag=Constants.TAG_KURKODU, minLength = 2, maxLength=2,  padValue='\0',padType=PaddingStyle.PAD_LEFT,type=ValueType.bcd,definition="KurKodu"},
            new TagInfo_st() { Tag=Constants.TAG_ECR_OPTIONS, minLength =4,maxLength=4,padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.BYTE,definition="ECR_OPTIONS"},
            new TagInfo_st() { Tag=Constants.TAG_ISLEM_TIPI, minLength =1,maxLength=1,padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.BYTE,definition="IslemTipi"},
            new TagInfo_st() { Tag=Constants.TAG_TOTAL_TRX_COUNT, minLength =3, maxLength=3,  padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.ascii,definition="TOTAL_TRX_COUNT"},
            new TagInfo_st() { Tag=Constants.TAG_APPL_FLOW_INFO, minLength =1, maxLength=1,  padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.BYTE,definition="APPL_FLOW_INFO"},
            new TagInfo_st() { Tag=Constants.TAG_MAINT_TYPE, minLength =1, maxLength=1,  padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.BYTE,definition="MAINT_TYPE"},
            new TagInfo_st() { Tag=Constants.TAG_INTERNAL_ERR_CODE, minLength=2, maxLength=2, padValue='0', padType=PaddingStyle.PAD_LEFT, type= ValueType.bcd, definition="INTERNAL_ERR_CODE" },
            new TagInfo_st() { Tag=Constants.TAG_APPL_VERS_INFO, minLength =8, maxLength=8,  padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.bcd,definition="APPL_VERS_INFO"},
            new TagInfo_st() { Tag=Constants.TAG_POSEM, minLength =1, maxLength=1,  padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.bcd,definition="POSEM"},
            new TagInfo_st() { Tag=Constants.TAG_AID, minLength =14, maxLength=14,  padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.ascii,definition="AID"},
            new TagInfo_st() { Tag=Constants.TAG_INFO_QRY_TYPE, minLength =1, maxLength=1,  padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.BYTE,definition="INFO_QRY_TYPE"},
            new TagInfo_st() { Tag=Constants.TAG_MSG_SERIAL_NUMER, minLength =3, maxLength=3,  padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.bcd,definition="MesajSiraNo"},
            new TagInfo_st() { Tag=Constants.TAG_CARD_PREFIX, minLength =6, maxLength=8,  padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.ascii,definition="CARD_PREFIX"},
            new TagInfo_st() { Tag=Constants.TAG_TRX_CASHBACK, minLength =6, maxLength=6,  padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.bcd,definition="CASHBACK AMOUNT"},
            new TagInfo_st() { Tag=Constants.TAG_NTCM, minLength =1, maxLength=10,  padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.bcd,definition="NTCM"},
            new TagInfo_st() { Tag=Constants.TAG_EXT_CARDBRAND, minLength =1, maxLength=1,  padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.bcd,definition="LOYALTY CARD BRAND"},
            new TagInfo_st() { Tag=Constants.TAG_EXT_MEMBER_NO, minLength =10, maxLength=10,  padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.bcd,definition="MEMBER NO"},
            new TagInfo_st() { Tag=Constants.TAG_EXT_REF_NO, minLength =6, maxLength=20,  padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.bcd,definition="REF NO"},
            new TagInfo_st() { Tag=Constants.TAG_EXT_MERCHANT_ID, minLength =10, maxLength=20,  padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.bcd,definition="MERCHANT ID"},
            new TagInfo_st() { Tag=Constants.TAG_EXT_INVOICE_NO, minLength =7, maxLength=16,  padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.bcd,definition="INVOICE NO"},
            new TagInfo_st() { Tag=Constants.TAG_PROFIT_CENTER, minLength =4, maxLength=4,  padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.bcd,definition="PROFIT CENTER"},
            new TagInfo_st() { Tag=Constants.TAG_EXT_TRX_NAME, minLength =8, maxLength=8,  padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.bcd,definition="EXTERNAL TRAN NAME"},
            new TagInfo_st() { Tag=Constants.TAG_ECHODATA, minLength =-1, maxLength=-1,  padValue='\0',padType=PaddingStyle.PAD_NONE,type=ValueType.bcd,definition="ECHODATA BLOCK"},
            new TagInfo_st() { Tag=Constants.TAG_TRANSFER_DATA, minLength =-1, maxLength=-1,  padValue='\0',padType=PaddingStyle.PAD_NONE,type=ValueType.bcd,definition="NF CONTAINER"},
            new TagInfo_st() { Tag=Constants.TAG_BATCH_CLOSE_INFO, minLength =-1, maxLength=-1,  padValue='\0',padType=PaddingStyle.PAD_NONE,type=ValueType.BYTE,definition="BATCH_CLOSE_INFO"},
            new TagInfo_st() { Tag=Constants.TAG_DISCNT_INFO, minLength =-1, maxLength=-1,  padValue='\0',padType=PaddingStyle.PAD_NONE,type=ValueType.BYTE,definition="DISCNT_INFO"},
            new TagInfo_st() { Tag=Constants.TAG_BONUS_INFO, minLength =-1, maxLength=-1,  padValue='\0',padType=PaddingStyle.PAD_NONE,type=ValueType.BYTE,definition="BONUS_INFO"},
            new TagInfo_st() { Tag=Constants.TAG_TRX_TYPE_LIST, minLength =-1, maxLength=-1,  padValue='\0',padType=PaddingStyle.PAD_NONE,type=ValueType.bcd,definition="TRX_TYPE_LIST"},
            new TagInfo_st() { Tag=Constants.TAG_BONUS_CHOOSE_INFO, minLength =-1, maxLength=-1,  padValue='\0',padType=PaddingStyle.PAD_NONE,type=ValueType.BYTE,definition="BONUS_CHOOSE_INFO"},
            new TagInfo_st() { Tag=Constants.TAG_APPL_LIST, minLength =-1, maxLength=-1,  padValue='\0',padType=PaddingStyle.PAD_NONE,type=ValueType.bcd,definition="APPL_LIST"},
            new TagInfo_st() { Tag=Constants.TAG_SLIP_BLOCK, minLength =-1, maxLength=-1,  padValue='\0',padType=PaddingStyle.PAD_NONE,type=ValueType.bcd,definition="SLIP_BLOCK"},
            //end take resp
            //device info
            new TagInfo_st() { Tag=TagsOfFields.tagMNGR_DEV_BRAND, minLength =-1, maxLength=-1,  padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.ascii,definition="DEVICE BRAND"},
            new TagInfo_st() { Tag=TagsOfFields.tagMNGR_DEV_MODEL, minLength =-1, maxLength=-1,  padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.ascii,definition="DEVICE MODE"},
            new TagInfo_st() { Tag=TagsOfFields.tagMNGR_DEV_SERIAL_NO, minLength =-1, maxLength=-1,  padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.ascii,definition="DEVICE SERIAL NO"},
            //end device info
            //encrypted tags                           
            new TagInfo_st() { Tag=Constants.TAG_YP_CRYPT, minLength =256, maxLength=256,  padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.ascii,definition="CRYPT"},
            new TagInfo_st() { Tag=Constants.TAG_KEY_SELECT, minLength =-1, maxLength=-1,  padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.ascii,definition="POS INDEX",val = new byte[] {0x01}},
            new TagInfo_st() { Tag=Constants.TAG_KEY_CHECK_VALUE,minLength =32, maxLength=32,padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.ascii,definition="KEY CHECK VALUE"},
            new TagInfo_st() { Tag=Constants.TAG_DEVICE_RANDOM_NUMBER, minLength =16, maxLength=16,  padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.BYTE,definition="DEVICE RANDOM NUMBER"},
            new TagInfo_st() { Tag=Constants.TAG_RANDOM_NUMBER, minLength =16, maxLength=16,  padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.BYTE,definition="YOKC RANDOM NUMBER",val = Encoding.ASCII.GetBytes("3edh9830gb")},
            new TagInfo_st() { Tag=Constants.TAG_DRIVER_VERSION_INFO, minLength =-1, maxLength=-1,padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.ascii,definition="DRIVER VERSION INFO",val = Encoding.ASCII.GetBytes("03.05.00")},
            new TagInfo_st() { Tag=Constants.TAG_KEY_CANCEL_CNT, minLength =2, maxLength=2,  padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.BYTE,definition="KEY CANCEL COUNT",val = new byte[] {0x07,0x00}},
            new TagInfo_st() { Tag=Constants.TAG_DH_PRIME, minLength =256, maxLength=256,  padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.BYTE,definition="DH PRIME"},
            new TagInfo_st() { Tag=Constants.TAG_DH_GENERATOR, minLength =1, maxLength=1,  padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.BYTE,definition="DH GENERATOR",val = new byte[] {0x01}},
            new TagInfo_st() { Tag=Constants.TAG_ERROR_RESPONSE_CODE,minLength =2, maxLength=2,  padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.ascii,definition="ERROR RESPONSE CODE",val = Encoding.ASCII.GetBytes("00")},
            new TagInfo_st() { Tag=TagsOfFields.tagMNGR_TRN_TIME, minLength =3, maxLength=3,  padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.bcd,definition="TRN TIME"},
            new TagInfo_st() { Tag=TagsOfFields.tagMNGR_TRN_DATE, minLength =3, maxLength=3,  padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.bcd,definition="TRN DATE"},
            new TagInfo_st() { Tag=Constants.TAG_EXT_DEVMARK, minLength =-1, maxLength=-1,  padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.ascii,definition="HariciCihazUreticiMarkasi"},
            new TagInfo_st() { Tag=Constants.TAG_EXT_DEVMODEL, minLength =-1, maxLength=-1,  padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.ascii,definition="HariciCihazModeli"},
            new TagInfo_st() { Tag=Constants.TAG_EXT_SERIALNO, minLength =12, maxLength=16,  padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.ascii,definition="HariciCihazSeriNumarasi"},
            new TagInfo_st() { Tag=Constants.TAG_EXT_APPLVERS, minLength =8,maxLength=10,padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.ascii,definition="HariciCihazUygulamaVersiyonu"},
            new TagInfo_st() { Tag=TagsOfFields.HariciReferansNo, minLength =6,maxLength=20,padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.ascii,definition="HariciReferansNo"},
            new TagInfo_st() { Tag=TagsOfFields.HariciIsyeriNo, minLength =1,maxLength=15,padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.ascii,definition="HariciIsyeriNo"},
            new TagInfo_st() { Tag=Constants.TAG_INSTITUTION_ID, minLength =4,maxLength=4,padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.ascii,definition="INSTITUTION ID"},
            new TagInfo_st() { Tag=Constants.TAG_ALT_ISLEM_TIPI, minLength =1,maxLength=1,padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.BYTE,definition="AltIslemTipi"},
            new TagInfo_st() { Tag=TagsOfFields.ProfitCenter, minLength =1,maxLength=6,padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.ascii,definition="ProfitCenter"},
            new TagInfo_st() { Tag=Constants.TAG_EXT_TRX_OUT_MSG, minLength =1,maxLength=32,padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.ascii,definition="HariciIslemIsmi"},
            new TagInfo_st() { Tag=Constants.TAG_EXT_TRX_OUT_PARAM, minLength =1,maxLength=4,padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.ascii,definition="HariciKurumKodu"},
            new TagInfo_st() { Tag=TagsOfFields.SaticiIbanNumarasi, minLength =26,maxLength=26,padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.ascii,definition="SaticiIbanNumarasi"},
            new TagInfo_st() { Tag=Constants.TAG_EXT_EXP_DATE, minLength =40,maxLength=160,padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.ascii,definition="SaticiUnvanBilgisi"},
            new TagInfo_st() { Tag=Constants.TAG_TemassizOncelikliBankaSecimi,minLength=-1, maxLength=-1,padValue='\0',padType=PaddingStyle.PAD_NONE,type=ValueType.BYTE,definition="TemassizOncelikliBankaSecimi"},
            new TagInfo_st() { Tag=Constants.TAG_TAG_TELEFON_NO, minLength =10, maxLength=10,padValue='\0',padType=PaddingStyle.PAD_NONE,type=ValueType.ascii,definition="TAG_TELEFON_NO"},
            new TagInfo_st() { Tag=Constants.TAG_TAG_SLIPROW_CHARACTER_COUNT,minLength =1, maxLength=1,  padValue='\0',padType=PaddingStyle.PAD_NONE,type=ValueType.BYTE,definition="TAG_SLIPROW_CHARACTER_COUNT"},
            new TagInfo_st() { Tag=Constants.TAG_Belbim_CommandData, minLength=1,maxLength=490, padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.ascii,definition="Belbim CommandData"},
            new TagInfo_st() { Tag=Constants.TAG_Belbim_RequestData, minLength=1,maxLength=490, padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.ascii,definition="Belbim RequestData"},
            new TagInfo_st() { Tag=Constants.TAG_EXT_CARD_NO, minLength =14, maxLength=19,  padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.ascii,definition="Loyalty Kart Numarasi"},
            new TagInfo_st() { Tag=Constants.TAG_EXT_TRACK2_STR, minLength =20,maxLength=20, padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.BYTE,definition="Loyalty Kart Track2"},
            new TagInfo_st() { Tag=Constants.TAG_IMZA_SATIRI, minLength=1,maxLength=1,padValue='0',padType=PaddingStyle.PAD_LEFT, type=ValueType.bcd,definition="Imza Satiri"},
            new TagInfo_st() { Tag=Constants.TAG_ORJ_TUTAR, minLength =6,maxLength=6, padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.bcd,definition="Orjinal Islem Tutari"},
            new TagInfo_st() { Tag=Constants.TAG_ESNEK_VERI, minLength=0,maxLength=2048,padValue='0',padType=PaddingStyle.PAD_NONE, type=ValueType.RawByte,definition="Esnek Veri"},
            new TagInfo_st() { Tag=Constants.TAG_ECR_PROT_VERS, minLength =1,maxLength=1, padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.BYTE,definition="ECR_PROT_VERS",val = new byte[] {0x01}},
            new TagInfo_st() { Tag=Constants.TAG_GUVENLIKOPARMASIFRESI, minLength =1,maxLength=6, padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.ascii,definition="GuvenliKoparmaSifresi"},
            new TagInfo_st() { Tag=Constants.TAG_DIGITAL_SLIP_INFO, minLength=2,maxLength=2, padValue='0',padType=PaddingStyle.PAD_LEFT, type=ValueType.ascii,definition="DigitalSlipInfo"},
            new TagInfo_st() { Tag=Constants.TAG_QR_BANK_LIST, minLength =0, maxLength=256,  padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.bcd,definition="QRBankaListesi"},
            new TagInfo_st() { Tag=Constants.TAG_CardlessReferenceNumber, minLength=6, maxLength=20,padValue='0',padType=PaddingStyle.PAD_LEFT,type=ValueType.ascii, definition="KartsizIslemlerRefNo"}
            //end encrypted tags
        };

        /// <summary>
        /// Private table of short names that GetTagDescription checks before TagInfos. It holds
        /// field tags and transaction-type codes such as TAG_TRX_TYPE_PAYMENT_ACQUIRE in one key
        /// space. Every key must therefore differ across both groups, or the initializer's Add
        /// throws when the class is first used. When a tag is both here and in TagInfos, the name
        /// here wins: TAG_BATCH_NO gives "BatchNo", not the record's "BATCH_NO". Tags missing here,
        /// such as TAG_MERCHANT_ID, fall back to their record's definition.
        /// </summary>
        private static Dictionary<int, string> TagDesc = new Dictionary<int, string>()
            {
                {Constants.TAG_ECR_OPTIONS, "ECROptions"},
                {Constants.TAG_BATCH_NO, "BatchNo"},
                {Constants.TAG_STAN_NO, "StanNo"},
                {Constants.TAG_RESP_CODE, "BankaCevapKodu"},
                {Constants.TAG_POSEM, "Posem"},
                {Constants.TAG_CARD_NO, "KartNo"},
                {Constants.TAG_CARD_TYPE, "KartTipi"},
                {Constants.TAG_ISLEM_SONUC_MESAJI, "IslemSonucMesaji"},
                {Constants.TAG_INTERNAL_ERR_CODE, "DahiliHataKodu"},
                {Constants.TAG_BONUS_INFO, "PuanBilgi"},
                {Constants.TAG_AVLBL_BONUS, "KullanilabilirPuan"},
                {Constants.TAG_USED_BONUS, "KullanilanPuan"},
                {Constants.TAG_BONUS_TYPE, "PuanTipi"},
                {Constants.TAG_BONUS_DEF, "PuanTanimi"},
                {Constants.TAG_DISCNT_INFO, "IndirimBilgi"},
                {Constants.TAG_DISCNT_TYPE, "IndirimTipi"},
                {Constants.TAG_DISCNT_DEF, "IndirimTanimi"},
                {Constants.TAG_AVLBL_DISCNT, "KullanilabilirIndirim"},
                {Constants.TAG_USED_DISCNT, "KullanilanIndirim"},
                {Constants.TAG_AID, "AID"},
                {Constants.TAG_APPL_FLOW_INFO, "UygulamaAkisBilgisi"},
                {Constants.TAG_SLIP_TYPE, "SlipTipi"},
                {Constants.TAG_SLIP_BLOCK_NO, "SlipBlokNo"},
                {Constants.TAG_SLIP_BLOCK, "SlipBlogu"},
                {Constants.TAG_INFO_QRY_TYPE, "BilgiSorguTipi"},
                {Constants.TAG_ECR_PROT_VERS, "EcrProtokolVersiyonu"},
                {Constants.TAG_TRX_TYPE_LIST, "IslemTipiListesi"},
                {Constants.TAG_MAINT_TYPE, "BakimTipi"},
                {Constants.TAG_BATCH_CLOSE_INFO, "GunsonuBilgileri"},
                {Constants.TAG_APPL_LIST, "UygulamaListesi"},
                {Constants.TAG_TOTAL_TRX_COUNT, "ToplamIslemSayisi"},
                {Constants.TAG_APPL_VERS_INFO, "UygulamaVersiyonBilgisi"},
                {Constants.TAG_CARD_PREFIX, "KartPrefix"},
                {TagsOfFields.TAG_LOKALSAAT, "LokalSaat"},
                {TagsOfFields.TAG_LOKALTARIH, "LokalTarih"},
                //transaction tip 
                {Constants.TAG_TRX_TYPE_PAYMENT_ACQUIRE, "OdemeAlIstek"}, //payment - taksit
                {Constants.TAG_TRX_TYPE_PAYMENT_RESP_ACQUIRE, "OdemeAlCevap"}, //payment rsp taksit 
                {Constants.TAG_TRX_TYPE_SAVE_ACQUIRE, "KaydetIstek"}, //query
                {Constants.TAG_TRX_TYPE_SAVE_RESP_ACQUIRE, "KaydetCevap"}, //query
                {Constants.TAG_TRX_TYPE_PRINT, "YazdirIstek"}, //query
                {Constants.TAG_TRX_TYPE_PRINT_RESP, "YazdirCevap"}, //query
                {Constants.TAG_TRX_TYPE_PRINTER_PRINT, "YaziciSatirYazdirIstek"},
                {Constants.TAG_TRX_TYPE_INFO_QUERY, "BilgiSorguIstek"}, //paket
                {Constants.TAG_TRX_TYPE_INFO_QUERY_RESP, "BilgiSorguCevap"}, //paket rsp
                {Constants.TAG_TRX_TYPE_EXTRASLIP, "EkNushaAlIstek"}, //ek slip paketi
                {Constants.TAG_TRX_TYPE_EXTRASLIP_RESP, "EkNushaAlcevap"}, //ek slip paketi rsp
                {Constants.TAG_TRX_TYPE_SETTLEMENT, "GunsonuIstek"}, //gunsonu  paketi
                {Constants.TAG_TRX_TYPE_SETTLEMENT_RESP, "GunsonuCevap"}, //gunsonu  paketi rsp
                {Constants.TAG_TRX_TYPE_BANK_LIST, "BankaListesiIstek" }, //paket
                {Constants.TAG_TRX_TYPE_BANK_LIST_RESP, "BankaListesiCevap" }, //paket 
                {Constants.TAG_TRX_TYPE_STATUSINFO, "DurumBilgilendirmeIstek" }, //paket
                {Constants.TAG_TRX_TYPE_STATUSINFO_RESP, "DurumBilgilendirmeCevap" }, //paket
                {Constants.TAG_TRX_TYPE_CONFIG, "KonfigurasyonIstek" }, //paket
                {Constants.TAG_TRX_TYPE_CONFIG_RESP, "KonfigurasyonCevap" }, //paket
                {Constants.TAG_TRX_TYPE_MAINTENANCE, "BakimBaslatIstek" },
                {Constants.TAG_TRX_TYPE_PROCESSQ, "IslemSorguIstek" }, //query
                {Constants.TAG_TRX_TYPE_PROCESSQ_RESP, "IslemSorguCevap" }, //query rsp
                {Constants.TAG_TRX_TYPE_REVERSE_REQ, "TeknikIptalIstek" }, //ters islek
                {Constants.TAG_TRX_TYPE_REVERSE_RESP, "TeknikIptalCevap" }, //ters islem rsp

                //dual comm belbim
                {Constants.TAG_TemassizOncelikliBankaSecimi,"TemassizOncelikliBankaSecimi" },
                {Constants.TAG_TAG_TELEFON_NO, "TelefonNo" },
                {Constants.TAG_Belbim_CommandData,"BelbimCommandData" }, 
                {Constants.TAG_Belbim_RequestData, "BelbimRequestData"},
                {Constants.TAG_EXT_CARD_NO,"LoyaltyKartNo" },
                {Constants.TAG_EXT_TRACK2_STR, "LoyaltyKartTrack2"},
                {Constants.TAG_EXT_CARDBRAND,"LoyaltyKartMarkasi" },
                {Constants.TAG_IMZA_SATIRI, "ImzaSatiri"},
                {Constants.TAG_ORJ_TUTAR, "OrjinalIslemTutari"},
                // flexible functions
                {Constants.TAG_ESNEK_VERI, "EsnekVeri"},
                {Constants.TAG_GUVENLIKOPARMASIFRESI, "GuvenliKoparmaSifresi" },
                //end flexible func
                //virtual
                {Constants.TAG_TRX_TYPE_VIRTUAL_SERIAL_MSG, "SerbestMesajIstek" },
                {Constants.TAG_TRX_TYPE_VIRTUAL_SERIAL_MSG_RESP, "SerbestMesajCevap" },
                {Constants.TAG_DIGITAL_SLIP_INFO, "DigitalSlipInfo"},
                {Constants.TAG_QR_BANK_LIST,"QRBankaListesi" },
            //end virtual
                
            };

        /// <summary>
        /// Linear lookup of a tag's record in TagInfos. It returns the list element itself, not a
        /// copy: TagInfo_st is a reference type, as the null return shows. Setting val or a bound
        /// on the result changes the entry for every later caller, and ClearTagInfos acts on that
        /// same object. Returns null when no record has the tag.
        /// </summary>
        public static TagInfo_st GetTagInfo(int Tag)
        {
            // Scans the whole list by index on every call, with nothing cached. A lookup costs one
            // comparison per record, up to 101 for an unknown tag. Records added to TagInfos at
            // run time are found on the very next call.
            for (int i = 0; i < TagInfos.Count; i++)
            {
                // Compares only the int tag value. If two constants from Constants and
                // TagsOfFields had the same value, the earlier record would always be returned and
                // the later one could never be reached here. Example: a lookup of
                // TAG_MSG_SERIAL_NUMER stops at the 39th record, the bcd entry whose bounds are 3
                // and 3.
                if (TagInfos[i].Tag == Tag)
                    return TagInfos[i];
            }
            // No record matched. Callers must check for null before reading fields;
            // GetTagDescription does. ClearTagInfos never reaches this path, because it walks the
            // list directly and does not call GetTagInfo.
            return null;
        }

        /// <summary>
        /// Walks every record in TagInfos and passes its val buffer, its full length and zero
        /// arguments to ByteUtils.Memset. Each record reaching this call needs a non-null val,
        /// since val.Length is read before Memset runs. The preset buffers set in the initializer,
        /// such as those of TAG_KEY_SELECT and TAG_KEY_CANCEL_CNT, are the same array objects and
        /// are passed in as well. The records are shared process-wide, so a clear affects every
        /// caller at once.
        /// </summary>
        public static void ClearTagInfos()
        {
            // A foreach over the List<T> enumerator. Adding or removing records in TagInfos while
            // this loop runs throws InvalidOperationException. Changing the contents of a record's
            // val does not, since the list itself stays the same.
            foreach (TagInfo_st info in TagInfos)
            {
                // TAG_MSG_SERIAL_NUMER is skipped, so its stored value lasts through every clear.
                // It is also the tag that every RequiredMessage array in this class lists first,
                // always built with the single-argument constructor.
                if (info.Tag != Constants.TAG_MSG_SERIAL_NUMER)
                    ByteUtils.Memset(info.val, 0, info.val.Length, 0);
            }
        }

        /// <summary>
        /// Returns a display name for a tag or a transaction-type code by checking two sources in
        /// turn. It tries the private TagDesc table first, then the definition in TagInfos through
        /// GetTagInfo, and otherwise returns an empty string. Example: TAG_TRX_TYPE_SETTLEMENT is
        /// found in TagDesc and gives "GunsonuIstek". TAG_TERMINAL_ID has no TagDesc entry and
        /// gives its record's "TerminalID". A code in neither table gives "".
        /// </summary>
        public static string GetTagDescription(int tag)
        {
            // ContainsKey guards the indexer, which would otherwise throw KeyNotFoundException for
            // a code not in the table. Checking TagDesc first is what lets its names override the
            // TagInfos definitions for tags listed in both.
            if (TagDesc.ContainsKey(tag))
                return TagDesc[tag];

            // Fallback for codes TagDesc lacks, such as TAG_MERCHANT_ID, TAG_TUTAR or the
            // device-info tags from TagsOfFields. It costs a full linear scan through GetTagInfo,
            // up to 101 comparisons when the tag is unknown there too.
            TagInfo_st info = GetTagInfo(tag);
            // GetTagInfo returns null for unknown tags, so this check keeps an unlisted code from
            // throwing NullReferenceException on the definition read.
            if (info != null)
                return info.definition;

            // Neither table knows the code. Returning an empty string rather than null lets
            // callers that build log text or labels join the result without a null check.
            return "";
        }
    }
}
