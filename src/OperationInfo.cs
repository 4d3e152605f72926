/*
 * Payload that takes the user id, device id, client version and highest passed level at
 * construction, so it reflects state only as of that moment.
 */
using ZalvoRo;
public class OperationInfo {

    public string userId;			//用户编号
    public string deviceId;	//设备唯一编号
    public string gameVersion; //客户端 版本 
    public string level; //客户端 当前最大关和
    public string protocol = "1.0";			//协议号，随请求一起发送

    public OperationInfo() {
        userId = UserManager.Instance.UserId;
        deviceId = DeviInfoUtil.GetInstance().primaryKey;
        gameVersion = DeviInfoUtil.GetInstance().gameVersion;
        level = GameInfoManager.CreateInstance().highestPassedLevel.ToString();
    }

}
