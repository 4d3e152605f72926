/*
 * Native ad bridge callback delegates, with internal forms that carry an integer id, plus a
 * delegate reporting whether handler validation succeeded.
 */
namespace AudienceNetwork {

    public delegate void FBNativeAdBridgeCallback();

    public delegate void FBNativeAdBridgeErrorCallback(string error);

    internal delegate void FBNativeAdBridgeExternalCallback(int uniqueId);

    internal delegate void FBNativeAdBridgeErrorExternalCallback(int uniqueId, string error);

    public delegate void FBNativeAdHandlerValidationCallback(bool success);

}
