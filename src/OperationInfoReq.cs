/*
 * Request for operActivity.do built from the current user id, device id, client version and
 * highest passed level, each read once in the constructor.
 */
using ZalvoRo;

public class OperationInfoReq : BaseReq {

    public string deviceId;	//设备唯一编号
    public string gameVersion;		//客户端版本
    public string level;		//客户端 当前最大关和
    public string protocol = "1.0";			//协议号，随请求一起发送

    public OperationInfoReq()
        : base("operActivity.do") {
        userId = UserManager.Instance.UserId;
        deviceId = DeviInfoUtil.GetInstance().primaryKey;
        gameVersion = DeviInfoUtil.GetInstance().gameVersion;
        level = GameInfoManager.CreateInstance().highestPassedLevel.ToString();
    }
}
