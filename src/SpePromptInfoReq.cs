/*
 * Request for promProdInfo.do carrying the user id, device id, platform and language, each read
 * once when the request is built.
 */
using ZalvoRo;

public class SpePromptInfoReq : BaseReq {

    /* 特殊促销活动模块  BEGIN*/
    public string deviceId;	//设备唯一编号
    public string language;		//用户语言类型
    public string platform;		//用户平台
    public string protocol = "1.0";			//协议号，随请求一起发送


    public SpePromptInfoReq()
        : base("promProdInfo.do") {
        userId = UserManager.Instance.UserId;
        deviceId = DeviInfoUtil.GetInstance().primaryKey;
        platform = DeviInfoUtil.GetInstance().platform;
        language = UserManager.Instance.Language;
    }
}
