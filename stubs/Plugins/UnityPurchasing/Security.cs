// Stands in for Unity IAP's receipt validation (UnityEngine.Purchasing.Security). The validator
// never accepts: with no Google Play key it refuses, as the real one does, and with a key it still
// refuses, since this stand-in cannot verify a store signature.
using System;

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message)
        {
        }
    }

    public interface IPurchaseReceipt
    {
        string productID { get; }
        string transactionID { get; }
        DateTime purchaseDate { get; }
    }

    public enum GooglePurchaseState
    {
        Purchased,
        Cancelled,
        Refunded
    }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        public string productID { get; private set; }
        public string transactionID { get; private set; }
        public string packageName { get; private set; }
        public string purchaseToken { get; private set; }
        public DateTime purchaseDate { get; private set; }
        public GooglePurchaseState purchaseState { get; private set; }
    }

    public class CrossPlatformValidator
    {
        private readonly byte[] googlePublicKey;

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            this.googlePublicKey = googlePublicKey;
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            if (googlePublicKey == null || googlePublicKey.Length == 0)
            {
                throw new IAPSecurityException("No Google Play public key: the receipt cannot be validated.");
            }
            throw new IAPSecurityException("The receipt signature cannot be verified.");
        }
    }
}
