/*
 * Row model for the D10Config table, which D10DbManager keeps as a single row under a fixed key,
 * so the Key set here is never saved.
 */
using System;

namespace D10IntegrationLib.Database
{
    public class D10Config
    {                
        public string Key { get; set; }        
        public DateTime? UpdateDate { get; set; }
        public string EcrOptions { get; set; }        
        public string AcquirerId { get; set; }
        public string HariciCihazUreticiMarkasi { get; set; }
        public string HariciCihazModeli { get; set; }
        public string HariciCihazSeriNumarasi { get; set; }
        public string HariciCihazUygulamaVersiyonu { get; set; }
    }
}
