using System;

namespace Obtanix.AssetBundles {
	/// <summary>
	/// Raised when a pack or one of its entries cannot be loaded.
	/// </summary>
	public class AssetBundleException : Exception {
		public AssetBundleException(string message) : base(message) { }

		public AssetBundleException(string message, Exception inner) : base(message, inner) { }
	}
}
