/*
 * Plain data pair of an Aid string and a BankaEFTKodu string.
 */
namespace D10IntegrationLib.Models {
    public class TemassizOncelikliBanka {
        public string Aid {
            get;
            set;
        }
        public string BankaEFTKodu {
            get;
            set;
        }
    }
}
