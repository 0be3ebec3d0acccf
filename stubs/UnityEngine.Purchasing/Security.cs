// Stand-in for Unity IAP receipt validation (UnityEngine.Purchasing.Security): without a store key no receipt can be checked, so every one is refused.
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

	public class CrossPlatformValidator
	{
		readonly bool hasKey;

		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
		{
			hasKey = (googlePublicKey != null && googlePublicKey.Length > 0) || (appleRootCert != null && appleRootCert.Length > 0);
		}

		public IPurchaseReceipt[] Validate(string unityIAPReceipt)
		{
			if (string.IsNullOrEmpty(unityIAPReceipt))
				throw new IAPSecurityException("No receipt to validate");
			throw new IAPSecurityException(hasKey ? "Receipt signature cannot be checked here" : "No store key to validate the receipt");
		}
	}
}
