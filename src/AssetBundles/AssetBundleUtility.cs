using UnityEngine;

namespace Obtanix.AssetBundles {
	public static class AssetBundleUtility {
		/// <summary>
		/// The folder the packs of the running platform are built into; every desktop player shares
		/// "Standalone".
		/// </summary>
		public static string GetPlatformName() {
			switch (Application.platform) {
				case RuntimePlatform.Android:
					return "Android";
				case RuntimePlatform.IPhonePlayer:
					return "iOS";
				default:
					return "Standalone";
			}
		}
	}
}
