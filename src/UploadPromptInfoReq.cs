/*
 * Request for savePromInfo.do that records a promotion id and a product id together with the
 * user's identity and level.
 */
using ZalvoRo;

public class UploadPromptInfoReq : BaseReq {
    public string deviceId; //设备唯一编号
    public string curtLevel; //客户端 当前最大关和
    public string promId;	//促销活动ID
    public string prodId;	//购买项目ID
    public string protocol = "1.0";			//协议号，随请求一起发送

    public UploadPromptInfoReq(string promId, string prodId)
        : base("savePromInfo.do") {
        userId = UserManager.Instance.UserId;
        deviceId = DeviInfoUtil.GetInstance().primaryKey;
        // Next level, capped: 279 passed gives "280", and 280 passed also gives "280".
        curtLevel = System.Math.Min(GameInfoManager.CreateInstance().highestPassedLevel + 1, 280).ToString();
        this.promId = promId;
        this.prodId = prodId;
    }
}
