using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace D10IntegrationLib
{
    /// <summary>
    /// One slip. slipData keeps the text as the POS sent it, next to the parsed lines.
    /// </summary>
    public class SlipInfo
    {
        [NonSerialized]
        public int blockNo;

        public int type { get; set; } // 1: isyeri, 2: kart hamili, 3: ikisi birlikte, 4: gunsonu 8: hata
        public string slipData { get; set; } //Direk POS dan gelen datayi dondurur.
        public List<SlipLine> parsedSlipLines { get; set; }
    }

    public class SlipLine
    {
        public int lineIndex { get; set; }
        public int format { get; set; } // 1: left, 2: center, 3: right, 4: double, 5: logo
        public int order { get; set; }
        public int length { get; set; }
        public string data { get; set; }
        public string decodedData { get; set; }
    }
}
