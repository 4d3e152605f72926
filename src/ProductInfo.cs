/// <summary>
/// Payload of user id, language, device id and platform read from UserManager and DeviInfoUtil when
/// built; UUID is left null, unlike ProductListReq, which fills it.
/// </summary>
public class ProductInfo {

    public string UUID;
    public string userId;			//用户编号
    public string deviceId;	//设备唯一编号
    public string language;		//用户语言类型
    public string platform;		//用户平台
    public string protocol = "1.0";			//协议号，随请求一起发送

    public ProductInfo() {
        UUID = null;
        userId = UserManager.Instance.UserId;
        language = UserManager.Instance.Language;
        deviceId = DeviInfoUtil.GetInstance().primaryKey;
        platform = DeviInfoUtil.GetInstance().platform;
    }

}
