// Stand-in for Unity IAP receipt validation (UnityEngine.Purchasing.Security): holds no key, so every receipt is refused.
using System;

namespace UnityEngine.Purchasing.Security {
	public interface IPurchaseReceipt {
		string productID { get; }
		DateTime purchaseDate { get; }
		string transactionID { get; }
	}

	public class IAPSecurityException : Exception {
	}

	public class MissingStoreSecretException : IAPSecurityException {
	}

	public class CrossPlatformValidator {
		byte[] googlePublicKey;
		byte[] appleRootCert;

		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) {
			this.googlePublicKey = googlePublicKey;
			this.appleRootCert = appleRootCert;
		}

		public IPurchaseReceipt[] Validate(string unityIAPReceipt) {
			if (googlePublicKey == null || googlePublicKey.Length == 0 || appleRootCert == null || appleRootCert.Length == 0) {
				throw new MissingStoreSecretException();
			}
			throw new IAPSecurityException();
		}
	}

	// Stands in for the generated obfuscated Google Play key class; it holds no key.
	public class GooglePlayTangle {
		public static byte[] Data() {
			return new byte[0];
		}
	}

	// Stands in for the generated obfuscated Apple root certificate class; it holds no key.
	public class AppleTangle {
		public static byte[] Data() {
			return new byte[0];
		}
	}
}
