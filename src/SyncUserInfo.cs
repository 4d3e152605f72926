/*
 * Payload carrying user id, UUID, language, a device snapshot and an empty GameInfo; the
 * constructor also logs the UUID it read.
 */
using Net;

public class SyncUserInfo {
    public string userId ;			//用户编号
    public string language;		//用户语言类型
    public DeviceInfo deviInfo;
    public GameInfo gameInfo;
    public string UUID = string.Empty;
    public string protocol = "1.0";			//协议号，随请求一起发送

    public SyncUserInfo() {
        userId = UserManager.Instance.UserId;
        UUID = UserManager.Instance.UUID;
        language = UserManager.Instance.Language;
        deviInfo = new DeviceInfo();
        gameInfo = new GameInfo();
        UnityEngine.Debug.Log("SyncUserInfo UUID=" + UUID);

    }

}
