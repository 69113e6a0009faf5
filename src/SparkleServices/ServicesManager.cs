/*
 * Connects the game to the account service. Awake loads the shipped settings, points asset bundle
 * downloads at the AssetBundles endpoint and installs the default handlers. FetchAccountData, used
 * by Profile and Packages, posts an empty body with the session token. On Ok it hands the result
 * to keep and then calls back; any other code goes to _errorHandler.
 */
using System;
using Pixelplacement;
using Services;
using UnityEngine;

namespace SparkleServices
{
	[Serializable]
	public class AuthData
	{
		public string token;
		public string nickname;
	}

	public enum ProgressCode { None, AuthSteam }

	public class ServicesManager : MonoBehaviour
	{
		public static ServicesManager Instance;
		/// <summary>Shows a failed call: its result, endpoint, a detail code, whether it may be retried, and what the button runs.</summary>
		public static Action<ResultCode, string, int, bool, Action> _errorHandler;
		public static Action<ProgressCode> _progressHandler;

		/// <summary>
		/// This is null until SetAuthData is called, and FetchAccountData reads its token, so a
		/// session must exist before any fetch.
		/// </summary>
		public AuthData AuthData { get; private set; }
		public ServicesSettings ServicesSettings;
		public AuthDevSettings AuthDevSettings = new AuthDevSettings();
		public Profile Profile = new Profile();
		public Packages Packages = new Packages();
		public Endpoints Endpoints { get { return ServicesSettings._endpoints; } }

		private void Awake()
		{
			Instance = this;
			// This must come before the next line, since Endpoints reads the loaded settings.
			ServicesSettings = ServicesSettings.Load();
			AssetBundles.AssetBundleManager.BaseDownloadingURL = Endpoints.Get(Endpoints.EndpointType.AssetBundles);
			_errorHandler = ShowError;
			_progressHandler = delegate(ProgressCode progress) { Debug.Log("Services progress: " + progress); };
		}

		public void SetAuthData(AuthData authData)
		{
			AuthData = authData;
		}

		/// <summary>Fetches the signed-in account's data by the method, keeps it and calls back; a failure goes to the
		/// error handler, whose Retry fetches again.</summary>
		public void FetchAccountData<T>(string method, Action<T> keep, Action callback) where T : HTTPUtils.BaseResult, new()
		{
			HTTPUtils.Post<object, T>(new object(), Endpoints.Get(Endpoints.EndpointType.Account), method, AuthData.token, delegate(T result)
			{
				if (result.resultCode != ResultCode.Ok)
				{
					// The retry closure carries the same keep and callback, so the callback runs
					// only once a fetch succeeds.
					_errorHandler(result.resultCode, result.endpoint, 0, true, delegate { FetchAccountData(method, keep, callback); });
					return;
				}
				keep(result);
				callback();
			});
		}

		private static void ShowError(ResultCode resultCode, string endpoint, int detail, bool canRetry, Action action)
		{
			LocalizationManager texts = LocalizationManager.Instance;
			// {0} is the result code and {1} the endpoint.
			string message = string.Format(texts.GetText("error.services.message"), resultCode, endpoint);
			string button = texts.GetText(canRetry ? LocalizationKeys.Common_Dialog_Retry : LocalizationKeys.Common_Dialog_Ok);
			Singleton<WinManager>.Instance.Popup.Show(texts.GetText("error.generic.title"), null, message, null, button, null, true, false, action, null, null);
		}
	}
}
