namespace UnityEngine.Purchasing.Security
{
    /// <summary>
    /// Holder of the Google Play public key that receipt validation checks against. It holds no
    /// key, so CrossPlatformValidator refuses every Google Play receipt.
    /// </summary>
    public static class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }
}
