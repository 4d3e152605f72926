/*
 * Passes the promotion response to ProductInfoCenter's static instance, which gets null if the
 * response is not a SpePromptInfoResp; errors are only logged.
 */
using UnityEngine;

namespace ZalvoRo
{
    public class SpePromptInfoListener : IBaseRequestListener
    {
        public void OnRequestSuccess(object loadResp)
        {
            SpePromptInfoResp resp = loadResp as SpePromptInfoResp;
            Debug.Log("ProductInfoCenter: GetServerProductInfo\n" + resp);
            ProductInfoCenter._instance.GetNewProductList(resp);
        }

        public void OnRequestError(object obj, string errorCode, string msg)
        {
            Debug.Log("ProductInfoCenter: Get Server Product Information error.\nerror: " + errorCode + "\nmsg: " + msg);
        }
    }
}
