/*
 * Offers one dropdown option per player-facing language and switches the game's language when the
 * player picks one. A pick reaches HandleLanguageOnValueChanged, which first asks in the popup on
 * platforms that download bundles and otherwise starts UpdateLanguage at once. UpdateLanguage
 * keeps the loading window open while texts load or bundles download, and on a download error it
 * returns to the last loaded language. Whenever the code itself puts the dropdown back, it sets
 * _ignoreMostRecentValueChange so that the change event this raises starts no second switch.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using SPTESL;
using Pixelplacement;

public class LanguageSelectDropdown : MonoBehaviour
{
	[SerializeField] 
	private TMP_Dropdown _langaugeDropdown;
	/// <summary>
	/// The value the dropdown returns to when the player cancels the confirmation.
	/// </summary>
	private int _lastDropdownValue;
	private bool _ignoreMostRecentValueChange;
	/// <summary>
	/// The language to fall back on after a download error; it is taken in OnEnable and updated
	/// after each completed switch.
	/// </summary>
	private LocalizedLanguage _lastLoadedLanguage;
	
	[NamedArray(typeof (LocalizedLanguage))]
	[SerializeField] 
	private Sprite[] _languageIcons = new Sprite[Enum.GetNames(typeof(PlayerFacingLocalizedLanguage)).Length];
	
	private void Awake()
	{
		_langaugeDropdown.ClearOptions();
		int languageCount = Enum.GetNames(typeof (PlayerFacingLocalizedLanguage)).Length;
		for (int i = 0; i < languageCount; i++)
		{
			// Where an icon is set the option shows it; otherwise it shows the enum name, so index
			// 1 gives "French".
			if (_languageIcons[i] != null)
				_langaugeDropdown.options.Add(new TMP_Dropdown.OptionData(_languageIcons[i]));
			else
				_langaugeDropdown.options.Add(new TMP_Dropdown.OptionData(((LocalizedLanguage)i).ToString()));
		}

		// Option indices are enum values. The value is set before the listener is added below, so
		// this start-up selection starts no switch. LocalizationManager's Awake must already have
		// run.
		_langaugeDropdown.value = (int)LocalizationManager.Instance.CurrentLanguage;
		_langaugeDropdown.RefreshShownValue();
		_langaugeDropdown.onValueChanged.AddListener(HandleLanguageOnValueChanged);
	}

	private void OnEnable()
	{
		_lastLoadedLanguage = LocalizationManager.Instance.CurrentLanguage;
		_lastDropdownValue = _langaugeDropdown.value;
	}

	private void HandleLanguageOnValueChanged(int value)
	{
		// Skips one event: the one raised when the code resets the dropdown value itself.
		if (_ignoreMostRecentValueChange)
		{
			_ignoreMostRecentValueChange = false;
			return;
		}
		AudioPlaybackManager.PlayGenericEvent("MouseClickBtn", true);
		
		// Prompt for confirmation before loading asset bundles.
		string title = LocalizationManager.Instance.GetText("currency.overflowConfirm.title");
		string message = LocalizationManager.Instance.GetText("languageChange.confirm.message");
		string confirm = LocalizationManager.Instance.GetText(LocalizationKeys.Common_Dialog_Yes);
		string cancel = LocalizationManager.Instance.GetText(LocalizationKeys.Common_Dialog_No);
		// Confirm makes the pick the new revert target and starts the switch. Cancel sets the
		// value back: from English (0), picking German (2) and cancelling sets the value to 0.
		// That raises an event, which this handler swallows.
		if (AssetCatalog.PlatformDownloadsBundles())
			Singleton<WinManager>.Instance.Popup.Show(title, null, message, null, confirm, cancel, false, false, delegate
			{
				_lastDropdownValue = value;
				StartCoroutine(UpdateLanguage((LocalizedLanguage)value));
			}, delegate
			{
				_ignoreMostRecentValueChange = true;
				_langaugeDropdown.value = this._lastDropdownValue;
			}, null);
		else
		{
			StartCoroutine(UpdateLanguage((LocalizedLanguage)value));
		}
	}

	private IEnumerator UpdateLanguage(LocalizedLanguage newLanguage)
	{
		// This is keyed by the instance ID, so the hide calls below release the same requester.
		Singleton<LoadingScreenManager>.Instance.SetLoadingWinActive(true, GetInstanceID(), false, false, false, 1f);
		Singleton<SettingsManager>.Instance.SetCurrentLanguage(newLanguage);
		// Int32.MaxValue means the total is not sampled yet. If 3 bundles are downloading at first
		// and 1 later, the bar shows 2 of 3. Math.Max keeps it at 0 if more downloads start.
		int curMaxDownloading = Int32.MaxValue;
		bool shownError = false;
		while ((LocalizationManager.Instance.IsLoading() || AssetBundles.AssetBundleManager.NumDownloading > 0))
		{
			string assetBundleLoadError = AssetBundles.AssetBundleManager.PopError();
			if (assetBundleLoadError != null && !shownError)
			{
				string error = string.Format(LocalizationManager.Instance.GetText("assetBundles.downloadError"), assetBundleLoadError);
				// An error containing "unknown HTTP error" gets the check-internet text instead.
				// Both texts put the error in at {0}.
				if (assetBundleLoadError.Contains("unknown HTTP error"))
					error = string.Format(LocalizationManager.Instance.GetText("error.generic.checkInternet"), assetBundleLoadError);
				string okay = LocalizationManager.Instance.GetText(LocalizationKeys.Common_Dialog_Ok);
				Singleton<WinManager>.Instance.Popup.Show(LocalizationManager.Instance.GetText("error.generic.title"), null, error, null, okay, null, true, false, null, null, null);
				shownError = true;
				// Stops LoadLanguage, which would otherwise wait for the failed bundle, then
				// reloads the previous language without downloading.
				LocalizationManager.Instance.StopAllCoroutines();
				LocalizationManager.Instance.SetLanguage(_lastLoadedLanguage, false);
				_lastDropdownValue = (int)_lastLoadedLanguage;
				_ignoreMostRecentValueChange = true;
				_langaugeDropdown.value = _lastDropdownValue;
				Singleton<LoadingScreenManager>.Instance.SetLoadingWinActive(false, GetInstanceID(), false, false, false, 1f);
				yield break;
			}
			else
			{
				if (curMaxDownloading == Int32.MaxValue)
					curMaxDownloading = AssetBundles.AssetBundleManager.NumDownloading;
				else
				{
					int completed = Math.Max(curMaxDownloading - AssetBundles.AssetBundleManager.NumDownloading, 0);
					Singleton<LoadingScreenManager>.Instance.LoadingWin.SetProgressBar(0, curMaxDownloading, completed);
				}
			}
			yield return 0;
		}
		// The fallback becomes whatever LocalizationManager actually ended on.
		_lastLoadedLanguage = LocalizationManager.Instance.CurrentLanguage;
		Singleton<LoadingScreenManager>.Instance.SetLoadingWinActive(false, GetInstanceID(), false, false, false, 1f);
	}
}
