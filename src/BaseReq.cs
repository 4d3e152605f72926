/*
 * Base for server requests: getRealUrl appends the action to the CommonDefine host set in the
 * constructor, and subclasses fill in userId.
 */
using System;
using Net;

[Serializable]
public class BaseReq
{
    protected string action;

    // 域名路径 
    protected string url = "http://203.0.113.10:8081/BOSS_COM_CBP/fg/";
    public BaseReq(string action)
	{
		this.action = action;
        url = ZalvoRo.CommonDefine.COMMON_HOST;
	}

	public string getRealUrl()
	{
		return url + action;
	}

	public string getAction()
	{
		return action;
	}

    public string userId {
        get;
        set;
    }
}
