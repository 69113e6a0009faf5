using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;
using AssetBundles;

/// <summary>Holds the texts of the current language, read from Localization/(language).json.</summary>
public class LocalizationManager : MonoBehaviour
{
	public static LocalizationManager Instance;

	public LocalizedLanguage CurrentLanguage { get; private set; }
	private Dictionary<string, string> _texts = new Dictionary<string, string>();
	private bool _loading;

	private void Awake()
	{
		Instance = this;
		SetLanguage(CurrentLanguage, false);
	}

	/// <summary>The text of the key in the current language; the key itself where it has none.</summary>
	public string GetText(string key)
	{
		return _texts.TryGetValue(key, out string text) ? text : key;
	}

	public bool IsLoading()
	{
		return _loading;
	}

	/// <summary>Switches to the language, first downloading its asset bundle where the platform downloads bundles.</summary>
	public void SetLanguage(LocalizedLanguage language, bool downloadBundles)
	{
		_loading = true;
		StartCoroutine(LoadLanguage(language, downloadBundles));
	}

	private IEnumerator LoadLanguage(LocalizedLanguage language, bool downloadBundles)
	{
		if (downloadBundles && AssetCatalog.PlatformDownloadsBundles())
		{
			string bundle = language.ToString().ToLowerInvariant();
			AssetBundleManager.LoadAssetBundle(bundle);
			// A failed download leaves the language loading until the caller stops it.
			while (AssetBundleManager.GetLoadedAssetBundle(bundle) == null)
				yield return null;
		}
		string path = Path.Combine(System.AppContext.BaseDirectory, "Localization", language + ".json");
		_texts = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path));
		CurrentLanguage = language;
		_loading = false;
	}
}
