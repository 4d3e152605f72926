/// <summary>
/// Promotion payload whose curtLevel is the highest passed level itself, whereas
/// UploadPromptInfoReq sends the next level capped at 280.
/// </summary>
public class UploadPromptInfo {

    public string userId;			//用户编号
    public string deviceId; //设备唯一编号
    public string curtLevel; //客户端 当前最大关和
    public string promId ;	//促销活动ID
    public string protocol = "1.0";		//协议号，随请求一起发送

    public UploadPromptInfo(string promId) {
        userId = UserManager.Instance.UserId;
        deviceId = DeviInfoUtil.GetInstance().primaryKey;
        curtLevel = ZalvoRo.GameInfoManager.CreateInstance().highestPassedLevel.ToString();
        this.promId = promId;
    }

}
