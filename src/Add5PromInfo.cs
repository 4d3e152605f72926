/// <summary>
/// Add-five-steps promotion data taken from the sync reply; both values stay strings.
/// </summary>
public class Add5PromInfo{
	public Add5PromInfo() { }
	/// <summary>
	/// 开启关和
	/// </summary>
	public string openLevel { get; set; }
	/// <summary>
	/// 购买项目ID
	/// </summary>
	public string prodId { set; get; }
}
