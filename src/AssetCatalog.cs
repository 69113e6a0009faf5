using UnityEngine;

public static class AssetCatalog
{
	/// <summary>Whether this platform downloads its asset bundles instead of shipping them.</summary>
	public static bool PlatformDownloadsBundles()
	{
		return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
	}
}
