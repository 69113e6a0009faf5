// Stand-in for the AssetBundle manager: downloads bundles over HTTP from BaseDownloadingURL in the background,
// counts the downloads under way and queues the error text of each failed one.
using System;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace AssetBundles;

public static class AssetBundleManager
{
	static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
	static readonly ConcurrentDictionary<string, byte[]> Loaded = new ConcurrentDictionary<string, byte[]>();
	static readonly ConcurrentQueue<string> Errors = new ConcurrentQueue<string>();
	static int _downloading;

	public static string BaseDownloadingURL;

	public static int NumDownloading => _downloading;

	public static string PopError() => Errors.TryDequeue(out var error) ? error : null;

	/// <summary>The bundle's bytes once it is downloaded, else null.</summary>
	public static byte[] GetLoadedAssetBundle(string assetBundleName) => Loaded.TryGetValue(assetBundleName, out var bundle) ? bundle : null;

	public static void LoadAssetBundle(string assetBundleName)
	{
		if (Loaded.ContainsKey(assetBundleName)) return;
		Interlocked.Increment(ref _downloading);
		Task.Run(async () =>
		{
			try
			{
				using var answer = await Client.GetAsync(BaseDownloadingURL + assetBundleName);
				if (answer.IsSuccessStatusCode) Loaded[assetBundleName] = await answer.Content.ReadAsByteArrayAsync();
				else Errors.Enqueue(assetBundleName + ": HTTP " + (int)answer.StatusCode);
			}
			catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
			{
				Errors.Enqueue(assetBundleName + ": unknown HTTP error (" + e.Message + ")");
			}
			finally
			{
				Interlocked.Decrement(ref _downloading);
			}
		});
	}
}
