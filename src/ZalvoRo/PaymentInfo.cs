/*******************************************************
 * 
 * 支付回调参数封装
 * 
 ******************************************************/
using System;
using LitJson;

namespace ZalvoRo
{
    /// <summary>
    /// Flat record of one purchase for the store server; every field is a string so it serialises
    /// as-is.
    /// </summary>
    public class PaymentInfo
    {
        public string prodId;//计费点ID
        public string payType;//交易方式：支付宝、微信、充值卡1070
        public string payAccount;//用户账户
        public string money;//金额，分
        public string orderId;//我方平台交易流水号
        public string purchaseType;//消费类型，测试0，正式null
        public string payLoad;//自定义参数
        public string purchaseToken;//购买令牌
        public string purchaseState;//购买状态
        public string packageName;//IAP 包名
        public string thirdId;//第三方平台流水号
        public string payStartTime;//交易开始时间，时间戳
        public string payLastTime;//交易成功时间，时间戳
        public string googleBackCode;//google返回状态码
        public string payResult;//交易结果，0 失败、1 成功
        public string payFailReason;//失败原因
        public string isConfirm;
        public string isUpload;
        public PaymentInfo()
        {
        }

        /// <summary>
        /// Builds the record from a store order; fields with no source in the order are set to null
        /// on purpose.
        /// </summary>
        public PaymentInfo(FruitGoStore.OrderInfo nowOrderInfo)
        {
            googleBackCode = nowOrderInfo.GooglePlayDesc;
            isConfirm = nowOrderInfo.isConfirm;
            if (nowOrderInfo.isPay)
                payResult = "1";
            else
                payResult = "0";

            // Price comes from the product catalogue looked up by the store product id, not from
            // the order itself.
            Product product = ProductInfoCenter._instance.GetProduct(nowOrderInfo.GPProductId, 0);
            // Stays null when the catalogue has no such product, so a missing price is sent as
            // null rather than zero.
            money = product == null ? null : product.discountPrice.ToString();

            orderId = nowOrderInfo.orderId;
            prodId = nowOrderInfo.productId;
            // thirdId carries the store product id, matching Product.thirdId, while prodId carries
            // the game's own id.
            thirdId = nowOrderInfo.GPProductId;

            packageName = nowOrderInfo.packageName;
            payAccount = nowOrderInfo.googleId;
            payFailReason = null;
            // Timestamps are sent as their decimal text, with no formatting or time-zone change.
            payStartTime = nowOrderInfo.startTime.ToString();
            payLastTime = nowOrderInfo.googleEndTime.ToString();
            payLoad = null;
            // "1" marks the Google payment channel in payType.
            payType = "1";//google支付
            purchaseType = null;
            purchaseToken = nowOrderInfo.purchaseToken;
            purchaseState = nowOrderInfo.purchaseState;
            // A new record always starts as not yet uploaded, whatever the order's state.
            isUpload = "0";
        }
    }

    public class CommonResp
    {
        public CommonResp() { }

        /// <summary>
        /// 返回码
        /// </summary>
        public String resultCode { get; set; }

        /// <summary>
        /// 返回描述
        /// </summary>
        public String resultDesc { get; set; }
    }


    public class GoldProduct
    {
        public GoldProduct() { }
        /// <summary>
        /// 道具代码
        /// </summary>
        public String propId { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public String name { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public String count { get; set; }

        /// <summary>
        /// 折扣后价格（元）
        /// </summary>
        public String discountPrice { get; set; }

        /// <summary>
        /// 折扣
        /// </summary>
        public String discountPersent { get; set; }

        /// <summary>
        /// 排序号
        /// </summary>
        public String orderNo { get; set; }

        /// <summary>
        /// 价格
        /// </summary>
        public String price { get; set; }


    }
    /// <summary>
    /// Catalogue entry; sorting a list of these uses orderNo.
    /// </summary>
    public class Product : IComparable<Product>
    {
        public string updateVersion;

        public Product() { }
        /// <summary>
        /// 计费点ID
        /// </summary>
        public String id { get; set; }

        /// <summary>
        /// googlePlay Id（经销商定义的标识）
        /// </summary>
        public String thirdId { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public String name { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public String desc { get; set; }

        /// <summary>
        /// 简称
        /// </summary>
        public String smallName { get; set; }

        /// <summary>
        /// 价格
        /// </summary>
        public String price { get; set; }

        /// <summary>
        /// 折扣描述
        /// </summary>
        public String discountDesc { get; set; }

        /// <summary>
        /// 按键文字
        /// </summary>
        public String buttonText { get; set; }

        /// <summary>
        /// 道具图片URL
        /// </summary>
        public String picUrl { get; set; }

        /// <summary>
        /// 道具列表
        /// </summary>
        public Basepro[] propList { get; set; }

        /// <summary>
        /// 商品类别;小额直刷自有商品1、小额直刷经销商商品2、区域限制自有商品3、区域限制经销商商品4
        /// </summary>
        public String proClass { get; set; }

        /// <summary>
        /// 展示方式
        /// </summary>
        public String showType { get; set; }

        /// <summary>
        /// 商品类型
        /// </summary>
        public String type { get; set; }

        /// <summary>
        /// 折扣后价格（元）
        /// </summary>
        public String discountPrice { get; set; }

        /// <summary>
        /// 折扣
        /// </summary>
        public String discountPersent { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public String count { get; set; }

        /// <summary>
        /// 额外数量
        /// </summary>
        public String extraCount { get; set; }

        /// <summary>
        /// 总数量
        /// </summary>
        public String totalCount { get; set; }

        /// <summary>
        /// startTime
        /// </summary>
        public String startTime { get; set; }
        /// <summary>
        /// endTime
        /// </summary>
        public String endTime { get; set; }
        /// <summary>
        /// orderNo
        /// </summary>
        public String orderNo { get; set; }

        /// <summary>
        /// rule 推广规则
        /// </summary>
        public String rule { get; set; }

        /// <summary>
        /// 排序回调
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public int CompareTo(Product other)
        {
            // Int32.Parse throws if either orderNo is null or not a whole number, so every product
            // in a sorted list needs a numeric orderNo.
            return Int32.Parse(this.orderNo).CompareTo(Int32.Parse(other.orderNo));
        }
    }

    public class Basepro : IComparable<Basepro>
    {
        public Basepro() { }
        /// <summary>
        /// 道具代码
        /// </summary>
        public String propId { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public String count { get; set; }

        /// <summary>
        /// 排序号
        /// </summary>
        public String orderNo { get; set; }

        /// <summary>
        /// 商品内部排序
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public int CompareTo(Basepro other)
        {
            // Same rule as Product: a null or non-numeric orderNo throws while sorting.
            return Int32.Parse(this.orderNo).CompareTo(Int32.Parse(other.orderNo));
        }
    }
}
