/// <summary>
/// Win-streak activity; the sync listener only stores it when operType parses to 3.
/// </summary>
public class WinSkInfo {

    public string operType;//运营类型
    public string optiId;//运营活动ID
    public string startTime;//开始时间
    public string endTime;//结束时间
    public string openLevel;//开启关卡
    public string opacId;//活动配置ID

}
