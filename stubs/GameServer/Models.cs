// Stands in for the game server's data: the JSON shapes the game's reply classes read
// (Net.GameInfo, ZalvoRo.Product/Basepro/GoldProduct, PromInfo, WinSkInfo, Add5PromInfo,
// ZalvoRo.GiftRule), with the same field names, plus the server's own user record.
using System.Collections.Generic;
using LitJson;

namespace GameServer
{
    /// <summary>A user the server knows: ids, flags, game info and orders.</summary>
    public sealed class User
    {
        public string UserId;
        public string UserType = "0";   // "0" until a Facebook UUID is bound, then "1"
        public string BuySign = "0";    // "1" once the user has a paid order
        public string DeviceId;
        public string UUID;
        public GameInfo GameInfo;       // null until an upload carries game data
        public List<JsonData> Orders = new List<JsonData>();
    }

    public sealed class GameInfo
    {
        public int goldInfo;
        public int tallest;
        public Dictionary<string, string> leveInfo = new Dictionary<string, string>();
        public Dictionary<string, string> propInfo = new Dictionary<string, string>();
    }

    public sealed class Basepro
    {
        public string propId;
        public string count;
        public string orderNo;
    }

    public sealed class Product
    {
        public string updateVersion;
        public string id;
        public string thirdId;
        public string name;
        public string desc;
        public string smallName;
        public string price;
        public string discountDesc;
        public string buttonText;
        public string picUrl;
        public Basepro[] propList;
        public string proClass;
        public string showType;
        public string type;
        public string discountPrice;
        public string discountPersent;
        public string count;
        public string extraCount;
        public string totalCount;
        public string startTime;
        public string endTime;
        public string orderNo;
        public string rule;
    }

    public sealed class GoldProduct
    {
        public string propId;
        public string name;
        public string count;
        public string discountPrice;
        public string discountPersent;
        public string orderNo;
        public string price;
    }

    public sealed class PromInfo
    {
        public string name;
        public string type;
        public string openLevel;
        public string showInterval;
        public string prodId;
        public string promId;
        public string startTime;
        public string endTime;
    }

    /// <summary>Win-streak activity; also the shape of operActivity.do's operActiList.</summary>
    public sealed class WinSkInfo
    {
        public string operType;
        public string optiId;
        public string startTime;
        public string endTime;
        public string openLevel;
        public string opacId;
    }

    public sealed class Add5PromInfo
    {
        public string openLevel;
        public string prodId;
    }

    public sealed class GiftRule
    {
        public string gift;
        public string lBDDTS;
        public string lBTCTS;
        public string lBZSPL;
    }
}
