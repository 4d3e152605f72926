/// <summary>
/// Promotion entry assigned to the operation manager from the sync reply.
/// </summary>
public class PromInfo {

	public string name;		//促销活动名称 
	public string type;		//促销活动类型 参照特殊促销类型，促销类型参照domain 的PromotionType类枚举
	public string openLevel;		//促销活动开启等级
	public string showInterval;		//促销活动展示间隔 促销活动时使用=showInterval
	public string prodId;		//购买项目ID
	public string promId;		//促销活动ID
	public string startTime;		//活动开始时间
	public string endTime;		//活动结束时间
}
