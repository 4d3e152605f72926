/*
 * Ad view sizes and bridge callback delegates; the internal external variants add an integer id,
 * and the error variants add an error string.
 */
namespace AudienceNetwork {

    public enum AdSize {
        BANNER_HEIGHT_50 = 0,
        BANNER_HEIGHT_90 = 1,
        RECTANGLE_HEIGHT_250 = 2
    }

    public delegate void FBAdViewBridgeCallback();

    public delegate void FBAdViewBridgeErrorCallback(string error);

    internal delegate void FBAdViewBridgeExternalCallback(int uniqueId);

    internal delegate void FBAdViewBridgeErrorExternalCallback(int uniqueId, string error);

}
