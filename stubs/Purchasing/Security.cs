// Stands in for Unity IAP receipt validation (namespace UnityEngine.Purchasing.Security). The
// validator holds no store keys and refuses every receipt; the key classes GooglePlayTangle and
// AppleTangle (generated into a project by the IAP obfuscator) carry no key here.
using System;

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }

    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        public string productID { get; private set; }
        public DateTime purchaseDate { get; private set; }
        public string transactionID { get; private set; }
        public string purchaseToken { get; private set; }
        public int purchaseState { get; private set; }
    }

    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }

        /// <summary>No store key is held, so no receipt can be proven: every receipt is refused.</summary>
        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            throw new IAPSecurityException("No store key to check the receipt against; receipt refused.");
        }
    }

    /// <summary>Generated key class: no key is made.</summary>
    public class GooglePlayTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }

    /// <summary>Generated key class: no key is made.</summary>
    public class AppleTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }
}
