/*
 * Rewarded video ad bridge callback delegates; the internal external forms add an integer id
 * before any error string.
 */
namespace AudienceNetwork {

    public delegate void FBRewardedVideoAdBridgeCallback();

    public delegate void FBRewardedVideoAdBridgeErrorCallback(string error);

    internal delegate void FBRewardedVideoAdBridgeExternalCallback(int uniqueId);

    internal delegate void FBRewardedVideoAdBridgeErrorExternalCallback(int uniqueId, string error);

}
