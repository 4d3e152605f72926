/*
 * Callback delegate types for an interstitial ad bridge; the internal external forms take an
 * integer id before any error string.
 */
namespace AudienceNetwork {

    public delegate void FBInterstitialAdBridgeCallback();

    public delegate void FBInterstitialAdBridgeErrorCallback(string error);

    internal delegate void FBInterstitialAdBridgeExternalCallback(int uniqueId);

    internal delegate void FBInterstitialAdBridgeErrorExternalCallback(int uniqueId, string error);

}
