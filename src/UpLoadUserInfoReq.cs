/*
 * Request for updateGameInfo.do; its empty gameInfo is filled with pending changes by
 * syncUserDataListener when the request had to wait for a user id.
 */
using ZalvoRo;
using Net;

public class UpLoadUserInfoReq : BaseReq {
    /* 存储数据 BEGIN */
    public string UUID;
    public string deviceId;	//设备唯一编号
    public GameInfo gameInfo;
    public string protocol = "1.0";			//协议号，随请求一起发送


    public UpLoadUserInfoReq()
        : base("updateGameInfo.do") {
        userId = UserManager.Instance.UserId;
        UUID = UserManager.Instance.UUID;
        deviceId = DeviInfoUtil.GetInstance().primaryKey;
        gameInfo = new GameInfo();
    }
}
