namespace D10IntegrationLib
{
    public static class EotReasonsExtensions
    {
        /// <summary>
        /// Returns whatever number each EotReasons member is defined with; the summary table below
        /// shows the codes these members are meant to carry.
        /// </summary>
        public static int ToInt(this EotReasons value)
        {
            return (int)value;
        }
        /// <summary>
        /// Satis esnasinda herhangi bir hatada POS'tan eot alinirken reason belirtilebilmektedir.
        /// 
        /// EOT_REASON_NONE             0x64    Kullanici Tarafindan Islem Kesildi
        /// EOT_REASON_TIMEOUT          0x65    Timeout
        /// EOT_REASON_NEGATIVE_ANSWER  0x66    Olumsuz Cevap Alindi
        /// EOT_REASON_PAN_ERROR        0x67    Pan Hatasi Alindi
        /// EOT_REASON_CARD_UNSUPPORTED 0x68    Kart Desteklenmedi 
        /// EOT_REASON_SESSION_CLOSED   0x69    ECR Session Kesildi 
        /// EOT_REASON_COMM_ERR         0x6A    Baglanti Hatasi Alindi 
        /// EOT_REASON_UPDT_PARAM_ERR   0x6B    Uzaktan Yukleme Parametre Hatasi Alindi 
        /// EOT_REASON_EVENT_ERR        0x6C    Event Hatasi Alindi 
        /// EOT_REASON_CARD_READ_ERR    0x6D    Kart Okuma Hatasi 
        /// EOT_REASON_FALLBACK         0x6E    Fallback 
        /// EOT_REASON_BANK_ERR         0x6F    Banka Hatasi Alindi  
        /// </summary>
        public static string GetDescription(this EotReasons value)
        {
            // Texts follow the summary table; when a reason is added, update both the table and
            // this switch.
            switch (value)
            {
                case EotReasons.EOT_0x64:return "Kullanici Tarafindan Islem Kesildi";
                case EotReasons.EOT_0x65:return "Timeout";
                case EotReasons.EOT_0x66:return "Olumsuz Cevap Alindi";
                case EotReasons.EOT_0x67:return "Pan Hatasi Alindi";
                case EotReasons.EOT_0x68:return "Kart Desteklenmedi";
                case EotReasons.EOT_0x69:return "ECR Session Kesildi";
                case EotReasons.EOT_0x6A:return "Baglanti Hatasi Alindi";
                case EotReasons.EOT_0x6B:return "Uzaktan Yukleme Parametre Hatasi Alindi";
                case EotReasons.EOT_0x6C:return "Event Hatasi Alindi";
                case EotReasons.EOT_0x6D:return "Kart Okuma Hatasi";
                case EotReasons.EOT_0x6E:return "Fallback";
                case EotReasons.EOT_0x6F:return "Banka Hatasi Alindi";

            }

            // Reasons without a case, including unnamed values cast to EotReasons, give an empty
            // string rather than null.
            return "";
        }
    }
}
