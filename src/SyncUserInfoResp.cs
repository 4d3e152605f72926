/*
 * Defines the response shapes for server calls: BaseResp carries the result code and description
 * that each response inherits, and each subclass adds the payload of one call, such as product
 * lists, promotion data or synced user and game info. Apart from one constructor and some accessor
 * wrappers, the types only hold data.
 */
using System;
using System.Collections.Generic;
using Net;
using ZalvoRo;

[Serializable]
public class BaseResp
{
    public string resultCode;
    public string resultDesc;
}

public class OperationInfoResp : BaseResp
{
    public OperActiList operActiList { get; set; }
}

public class ProductResp : BaseResp
{
    public List<Product> productList { get; set; }
	public List<GoldProduct> goldProductList{ get; set; }

	/// <summary>
	/// Builds a response with code "200" and a fixed description, wraps the given list and leaves
	/// the gold product list null.
	/// </summary>
	public ProductResp(List<Product> list)
    {
		this.resultCode = "200";
		this.resultDesc = "商品列表返回成功";
		this.productList = list;
		goldProductList = null;
    }

	/// <summary>
	/// Lets an empty instance be created and then filled field by field.
	/// </summary>
	public ProductResp()
	{
	}
}

public class SpePromptInfoResp : BaseResp
{
    public List<Product> productList { get; set; }
	public List<GoldProduct> goldProductList{ get; set;}
	public PromInfo promInfo { get; set; }
	public Add5PromInfo add5PromInfo{ get; set; }
}

public class SyncUserInfoResp : BaseResp
{
    public String userId;
    public int isFirstLogin;
    public int isChange ;
    public GameInfo gameInfo;

    /// <summary>
    /// These properties wrap the public fields, so either name reads and writes the same value;
    /// isChange has no wrapper.
    /// </summary>
    public string UserId
    {
        get { return userId; }
        set { userId = value; }
    }

    

    public int IsFirstLogin
    {
        get
        {
            return isFirstLogin;
        }
        set
        {
            isFirstLogin = value;
        }
    }

    public GameInfo GameInfoValue
    {
        get
        {
            return gameInfo;
        }
        set
        {
            gameInfo = value;
        }
    }
}

public class UploadPromptInfoResp : BaseResp
{
	public String userId { get; set; }
	public PromInfo promInfo { get; set; }
	public String isNew { get; set; }
	public ZalvoRo.Product prodInfo{ get; set; }
}

public class UploadUserInfoResp : BaseResp
{
    public int result;

    public int getResult()
    {
        return result;
    }
}

public class UserIdAndDataResp : BaseResp
{
    public String userId { get; set; }
    public String userType { get; set; } 
    public String buySign { get; set; }
    public String serverShopVers { get; set; }
    public GameInfo gameInfo { get; set; }
    public PromInfo promInfo { get; set; }
    public WinSkInfo winSkInfo { get; set; }
	public List<ZalvoRo.Product> prodList { get; set; }
	public Add5PromInfo add5PromInfo{get; set;}
}
