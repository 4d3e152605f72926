// The operation manager (UserManager.mOperationManager): the shop,
// promotion and activity requests, and the operation data the sync reply hands out.
using System.Collections.Generic;
using ZalvoRo;

public class OperationManager
{
    // Set from the sync reply (syncUserDataListener) and from later promotion replies.
    public PromInfo promInfo;
    public WinSkInfo winSKInfo;
    public List<Product> ProductList;
    public Add5PromInfo mAdd5PromInfo;

    /// <summary>
    /// operActivity.do: the running activity (win streak), answered as OperationInfoResp.
    /// </summary>
    public void GetOperationInfo(IBaseRequestListener listener)
    {
        Send(new OperationInfoReq(), typeof(OperationInfoResp), listener);
    }

    /// <summary>
    /// productList.do: the shop's product list, answered as ProductResp.
    /// </summary>
    public void GetProductListInfo(IBaseRequestListener listener)
    {
        Send(new ProductListReq(), typeof(ProductResp), listener);
    }

    /// <summary>
    /// promProdInfo.do: the special promotion products, answered as SpePromptInfoResp.
    /// </summary>
    public void GetSpePromptInfo(IBaseRequestListener listener)
    {
        Send(new SpePromptInfoReq(), typeof(SpePromptInfoResp), listener);
    }

    /// <summary>
    /// userOrderInfo.do: uploads one order; the reply carries only the result code.
    /// </summary>
    public void SetOrderInfoToServer(PaymentInfo payInfo, IBaseRequestListener listener)
    {
        Send(new SetOrderInfoReq(payInfo), typeof(BaseResp), listener);
    }

    /// <summary>
    /// savePromInfo.do: records that a promotion was shown, answered as UploadPromptInfoResp.
    /// </summary>
    public void UploadPromptInfo(string promId, string prodId, IBaseRequestListener listener)
    {
        Send(new UploadPromptInfoReq(promId, prodId), typeof(UploadPromptInfoResp), listener);
    }

    // Without a user id yet, NetRequestManager parks the request until the id arrives.
    private void Send(BaseReq req, System.Type typeOfT, IBaseRequestListener listener)
    {
        NetRequestManager.GetInstance().RequestNetData(req, typeOfT, listener);
    }
}
