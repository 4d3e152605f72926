/*
 * Device identity read from DeviInfoUtil at construction and sent inside sync requests; the
 * channel is always the fixed code set here, not read from the device.
 */
namespace Net {
    public class DeviceInfo {

        public string deviceId;
        public string osVersion;
        public string platform;
        public string gameVersion;
        public string channel;

        public DeviceInfo() {
            deviceId = DeviInfoUtil.GetInstance().primaryKey;
            osVersion = DeviInfoUtil.GetInstance().osVersion;
            platform = DeviInfoUtil.GetInstance().platform;
            gameVersion = DeviInfoUtil.GetInstance().gameVersion;
            channel = "001";
        }
        
    }
}
