/*
 * Drives the scene's language dropdown, popup and key handling on desktop and Android, and checks
 * the matchmaking message format and asset receipts. On desktop a chosen language applies at once.
 * On Android the popup first asks whether to download that language's bundle from the backend, and
 * the loading window shows until the bundle arrives or the download fails. The tests set
 * Dropdown.value directly, which calls its listeners only when the value changes, and they advance
 * the game with Host.Frame or RunUntil.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pixelplacement;
using SPTESL;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class DesktopTests : SceneTest
{
	public DesktopTests() : base(RuntimePlatform.LinuxPlayer) { }

	[Fact]
	public void PickingALanguageSwitchesTheTextsAtOnce()
	{
		Assert.Equal(new[] { "English", "French", "German" }, Dropdown.options.Select(o => o.text));
		Assert.Equal("English", Dropdown.captionText);
		// After one frame the language is French, with no popup and no loading window.
		Dropdown.value = 1;
		Host.Frame();
		Assert.False(Popup.IsOpen);
		Assert.Equal(LocalizedLanguage.French, LocalizationManager.Instance.CurrentLanguage);
		Assert.Equal("Oui", LocalizationManager.Instance.GetText(LocalizationKeys.Common_Dialog_Yes));
		Assert.False(Singleton<LoadingScreenManager>.Instance.LoadingWin.IsActive);
	}

	[Fact]
	public void EscapeClosesTheOpenPopupElseAsksForTheOptions()
	{
		int options = 0;
		Input.OnOptions = () => options++;
		Popup.Show("title", null, "message", null, "OK", null, false, false, null, null, null);
		// A press lasts only for the next frame, so each Escape needs its own Press before
		// Host.Frame. The first Escape closes the open popup without calling the options callback;
		// the second, with nothing open, calls it once.
		Host.Press("escape");
		Host.Frame();
		Assert.False(Popup.IsOpen);
		Assert.Equal(0, options);
		Host.Press("escape");
		Host.Frame();
		Assert.Equal(1, options);
	}

	[Fact]
	public void FakeMatchmakingMessageRoundTrips()
	{
		var writer = new NetworkWriter();
		new FakeMatchmakingNetworkProtocol.Message { byteCount = 3, buffer = new byte[] { 7, 8, 9 } }.Serialize(writer);
		// The writer holds a 3, then WriteBytesFull's output: the count 3 as a one-byte varint,
		// then the three bytes.
		Assert.Equal(new byte[] { 3, 3, 7, 8, 9 }, writer.ToArray());
		var read = new FakeMatchmakingNetworkProtocol.Message();
		read.Deserialize(new NetworkReader(writer.ToArray()));
		Assert.Equal(3, read.byteCount);
		Assert.Equal(new byte[] { 7, 8, 9 }, read.buffer);
	}

	class Handler : IAssetHandler
	{
		public readonly List<string> Calls = new List<string>();
		public void OnAssetLoad(int hash) => Calls.Add("load " + hash);
		public void OnAssetDispose(int hash) => Calls.Add("dispose " + hash);
		public void OnAssetLateDispose(int hash) => Calls.Add("late " + hash);
		public IEnumerator FinishLoad(int hash) { yield break; }
	}

	class Receipt : AssetReceipt
	{
		public Receipt(IAssetHandler handler, string path) : base(handler, path, 42) { }
	}

	/// <summary>
	/// A receipt with a path tells its handler of the load, the dispose and the late dispose, each
	/// with the 42 that Receipt passes; with an empty path only the load is reported.
	/// </summary>
	[Theory]
	[InlineData("cards/ace", "load 42,dispose 42,late 42")]
	[InlineData("", "load 42")]
	public void AssetReceiptTellsItsHandler(string path, string calls)
	{
		var handler = new Handler();
		var receipt = new Receipt(handler, path);
		receipt.Dispose();
		receipt.LateDispose();
		Assert.Equal(calls, string.Join(",", handler.Calls));
	}
}

public class AndroidTests : SceneTest
{
	public AndroidTests() : base(RuntimePlatform.Android) { }

	[Fact]
	public void YesDownloadsTheBundleBehindTheLoadingWindow()
	{
		Dropdown.value = 1;
		// On Android, choosing French opens a Yes/No popup instead of switching.
		Assert.Equal(new[] { "Yes", "No" }, new[] { Popup.ConfirmText, Popup.CancelText });
		Popup.Confirm();
		var loading = Singleton<LoadingScreenManager>.Instance.LoadingWin;
		// The loading window opens as soon as Yes is confirmed. Frames run until it closes, and by
		// then French is set and the bundle's path is among the backend's requests.
		Assert.True(loading.IsActive);
		RunUntil(() => !loading.IsActive);
		Assert.Equal(LocalizedLanguage.French, LocalizationManager.Instance.CurrentLanguage);
		Assert.Contains("/bundles/french", Backend.Received);
	}

	[Fact]
	public void NoPutsTheDropdownBackAndTheNextChoiceAsksAgain()
	{
		Dropdown.value = 2;
		Popup.Cancel();
		// Cancel puts the dropdown back to 0. Had it stayed at 2, setting 2 again would call no
		// listener and no popup would open.
		Assert.Equal(0, Dropdown.value);
		Dropdown.value = 2;
		Assert.True(Popup.IsOpen);
	}

	[Fact]
	public void ADownloadWithNoAnswerShowsCheckInternetAndKeepsTheLanguage()
	{
		// With the shared backend stopped, the bundle download gets no answer.
		Backend.Stop();
		try
		{
			Dropdown.value = 2;
			Popup.Confirm();
			RunUntil(() => !Singleton<LoadingScreenManager>.Instance.LoadingWin.IsActive);
			Assert.StartsWith("Please check your internet connection", Popup.Message);
			Assert.Equal(LocalizedLanguage.English, LocalizationManager.Instance.CurrentLanguage);
			Assert.Equal(0, Dropdown.value);
		}
		finally
		{
			// Backend is static and shared, so the finally block starts a new server for the tests
			// that follow.
			Backend = StartBackend();
		}
	}
}
