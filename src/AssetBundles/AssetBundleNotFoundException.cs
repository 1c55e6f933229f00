namespace Obtanix.AssetBundles {
	/// <summary>
	/// Raised when the registered manifest does not list the requested pack.
	/// </summary>
	public class AssetBundleNotFoundException : AssetBundleException {
		public AssetBundleNotFoundException(string message) : base(message) { }
	}
}
