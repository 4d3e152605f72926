/// <summary>
/// Operation activity entry; every field, times included, is kept as a string as received.
/// </summary>
public class OperActiList{
	public OperActiList() { }
	/// <summary>
	/// 运营活动ID
	/// </summary>
	public string optiId { get; set; }
	/// <summary>
	/// 运营类型
	/// </summary>
	public string operType { set; get; }
	/// <summary>
	/// 开始时间
	/// </summary>
	public string startTime { set; get; }
	/// <summary>
	/// 结束时间
	/// </summary>
	public string endTime { set; get; }
	/// <summary>
	/// 开启关和
	/// </summary>
	public string openLevel { get; set; }
	/// <summary>
	/// 活动配置id
	/// </summary>
	public string opacId { set; get; }
}
