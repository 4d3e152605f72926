namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Native ad type.
    /// </summary>
    public enum NativeAdType
    {
        // The default value for ad types.
        CustomTemplate,
    };

    /// <summary>
    /// Purchase resolution type
    /// </summary>
    public enum PurchaseResolutionType
    {
        // The purchase failed.
        Failure,

        // The purchase was successful and the user should be credited; the
        // consuming/acknowledging of the in-app purchase should also be done.
        Success,

        // The purchase was cancelled (did not complete).
        Cancelled,

        // The product purchased was invalid or did not match the product IDs
        // allowed.
        InvalidProduct,
    }

    // Client facing data types for custom in-app purchase
    /// <summary>
    /// Interface of the custom in-app purchase.
    /// </summary>
    public interface ICustomInAppPurchase
    {
        /// <summary>
        /// Identifies the purchased product whose outcome RecordResolution reports.
        /// </summary>
        string ProductId { get; }

        /// <summary>
        /// The publisher app should record the result of a
        /// custom in-app purchase using this call.
        /// </summary>
        /// <param name="resolution">Resolution.</param>
        void RecordResolution(PurchaseResolutionType resolution);
    };

    /// <summary>
    /// Enumeration for applying gender on ad request
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Unknown comes first, so it is the zero value and the default Gender.
        /// </summary>
        Unknown,
        Male,
        Female,
    };
}
