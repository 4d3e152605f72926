/*
 * Connecting dialog whose dismissal also clears LoginManager's login-in-progress flag.
 */
using UnityEngine;
using ZalvoRo;
public class LoginConnecting : BaseTipUI{

    public override void Dismiss()
    {
        base.Dismiss();
        LoginManager.Instance.IsLoginProgress = false;
    }
}
