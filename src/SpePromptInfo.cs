/// <summary>
/// Payload with user id, language, device id and platform read at construction; SpePromptInfoReq
/// sends the same fields to promProdInfo.do.
/// </summary>
public class SpePromptInfo {

    public string userId;			//用户编号
    public string deviceId;	//设备唯一编号
    public string language;		//用户语言类型
    public string platform;		//用户平台
    public string protocol = "1.0";			//协议号，随请求一起发送

    public SpePromptInfo() {
        userId = UserManager.Instance.UserId;
        deviceId = DeviInfoUtil.GetInstance().primaryKey;
        platform = DeviInfoUtil.GetInstance().platform;
        language = UserManager.Instance.Language;
    }

}
