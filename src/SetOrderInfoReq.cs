/*
 * Request for userOrderInfo.do that wraps a PaymentInfo with the current UUID and user id and sets
 * protocol in the constructor.
 */
using ZalvoRo;

public class SetOrderInfoReq : BaseReq
{
    /* 设定订单 BEGIN */
    public string UUID;
    public string protocol;//协议号，随请求一起发送
    public PaymentInfo paymentInfo;//支付信息
    public SetOrderInfoReq(PaymentInfo pi)
        : base("userOrderInfo.do")
	{
        UUID = UserManager.Instance.UUID;
        userId = UserManager.Instance.UserId;
        protocol = "1.0";
        paymentInfo = pi;
	}
}
