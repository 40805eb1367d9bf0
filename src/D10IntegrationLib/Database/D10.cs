/*
 * Row model for the D10 table, one stored payment record per RequestReferenceNumber, read and
 * written by D10DbManager.
 */
using System;

namespace D10IntegrationLib.Database
{
    public class D10
    {                
        public string RequestReferenceNumber { get; set; }
        public DateTime? InsertDate { get; set; }
        public string BatchNo { get; set; }
        public string StanNo { get; set; }
        public string AcquirerId { get; set; }
        public string PaymentDataList { get; set; }
    }
}
