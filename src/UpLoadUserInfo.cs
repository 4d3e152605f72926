/*
 * Payload of user id, UUID, device id and an empty GameInfo for the caller to fill with progress
 * before sending.
 */
using Net;

public class UpLoadUserInfo {

    public string userId ;			//用户编号
    public string UUID;
    public string deviceId;	//设备唯一编号
    public GameInfo gameInfo;
    public string protocol = "1.0";			//协议号，随请求一起发送

    public UpLoadUserInfo() {
        userId = UserManager.Instance.UserId;
        UUID = UserManager.Instance.UUID;
        deviceId = DeviInfoUtil.GetInstance().primaryKey;
        gameInfo = new GameInfo();
    }

}
