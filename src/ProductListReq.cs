/*
 * Request for productList.do whose fields, including the UUID from UserManager, are read once in
 * the constructor, so a request built earlier carries the values of that moment.
 */
using ZalvoRo;

/// <summary>
/// 获取产品列表
/// </summary>
public class ProductListReq : BaseReq {

    /* 商品请求模块 BEGIN*/
    public string UUID;
    public string deviceId;	//设备唯一编号
    public string language;		//用户语言类型
    public string platform;		//用户平台
    public string protocol = "1.0";			//协议号，随请求一起发送

    public ProductListReq()
        : base("productList.do") {
        UUID = UserManager.Instance.UUID;
        userId = UserManager.Instance.UserId;
        language = UserManager.Instance.Language;
        deviceId = DeviInfoUtil.GetInstance().primaryKey;
        platform = DeviInfoUtil.GetInstance().platform;
    }
}
