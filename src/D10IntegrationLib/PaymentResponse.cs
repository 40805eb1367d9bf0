/*
 * Reply from a payment operation. The JsonProperty Order values fix the serialized order of the
 * seven properties. BankList is a field marked NonSerialized, which Json.NET skips. SetEcrOptions
 * searches PaymentDataList by hex tag text.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace D10IntegrationLib
{
    public class PaymentResponse
    {
        [JsonProperty(Order = 1)]
        public Result Result { get; set; }

        [JsonProperty(Order = 2)]
        public List<Tag> PaymentDataList { get; set; }

        [JsonProperty(Order = 3)]
        public List<SlipInfo> ReceiptInfo { get; set; }

        [JsonProperty(Order = 4)]
        public Boolean PaymentCompleted { get; set; }

        [JsonProperty(Order = 5)]
        public string ResponseType { get; set; } //Senkron,Eot,Error

        [JsonProperty(Order = 6)]
        public string TerminalSerialNumber { get; set; }

        [JsonProperty(Order = 7)]
        public EotReason EotReason { get; set; }

        [NonSerialized]
        public List<BankListResponse> BankList;
    }
}
