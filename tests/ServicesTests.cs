using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Services;
using SparkleServices;
using UnityEngine;
using Xunit;

public class ServicesTests : SceneTest
{
	[DllImport("__Internal")]
	static extern void _SetGameCenterAnswer(string bundleId, string playerId, int authError, int identityError);

	/// <summary>
	/// xUnit makes a new instance for each test, so only a static counter keeps the player numbers
	/// unique across the class.
	/// </summary>
	static int _players;
	readonly ServicesManager _services;
	readonly string _account;

	public ServicesTests() : base(RuntimePlatform.IPhonePlayer)
	{
		_services = ServicesManager.Instance;
		_account = _services.Endpoints.Get(Endpoints.EndpointType.Account);
	}

	/// <summary>Signs a new Game Center player in with an anonymous linked account.</summary>
	AuthBase.AuthResult SignInAnonymously()
	{
		_SetGameCenterAnswer("com.cards", "player" + ++_players, 0, 0);
		GameCenterAuthUtilities.Authenticate();
		AuthBase.AuthResult result = null;
		// The next line reads result, so DoAuth must have called back before it returns.
		GameCenterPlatformAuth.DoAuth(true, "en", null, _services.ServicesSettings, _account, r => result = r);
		// Later calls read the session from the services manager; the upgrade test checks that
		// this token gets replaced.
		_services.SetAuthData(result.data);
		return result;
	}

	[Fact]
	public void GameCenterPluginAuthenticatesAndGivesIdentity()
	{
		_SetGameCenterAnswer("com.cards", "gc-player", 0, 0);
		GameCenterAuthUtilities.Authenticate();
		Assert.True(GameCenterAuthUtilities.IsAuthenticated());
		Assert.Equal(GameCenterAuthUtilities.ErrorCode.NoError, GameCenterAuthUtilities.GetErrorCode());
		// With both errors 0, the test expects the two codes joined by a comma and a space.
		Assert.Equal("0, 0", GameCenterAuthUtilities.GetErrorString());
		Assert.Equal("gc-player", GameCenterAuthUtilities.GetAuthData().PlayerId);
	}

	/// <summary>
	/// Each row gives the plugin's auth and identity errors and the result code that their error
	/// code must translate to.
	/// </summary>
	[Theory]
	[InlineData(2, 0, ResultCode.ClientiOSGameCenterLoginCancelled)]
	[InlineData(0, 666, ResultCode.ClientiOSGameCenterPluginInternalError)]
	[InlineData(0, 5, ResultCode.ClientiOSGameCenterIdentityFailure)]
	public void PluginErrorsBecomeResultCodes(int authError, int identityError, ResultCode expected)
	{
		_SetGameCenterAnswer("com.cards", "gc-player", authError, identityError);
		GameCenterAuthUtilities.Authenticate();
		Assert.Equal(expected, GameCenterPlatformAuth.TranslateErrorCodeToResultCode(GameCenterAuthUtilities.GetErrorCode()));
		AuthBase.AuthResult result = null;
		// Whatever the plugin error, a sign-in made after it is expected to fail with
		// InvalidIdentityData, not with the translated code.
		GameCenterPlatformAuth.DoAuth(true, "en", null, null, _account, r => result = r);
		Assert.Equal(ResultCode.ClientiOSGameCenterInvalidIdentityData, result.resultCode);
	}

	[Fact]
	public void GameCenterLoginAndLinkToSession()
	{
		AuthBase.AuthResult login = SignInAnonymously();
		Assert.Equal(ResultCode.Ok, login.resultCode);
		// The new account takes the Game Center player id as its nickname, so the counter's
		// current value names it.
		Assert.Equal("player" + _players, login.data.nickname);
		HTTPUtils.BaseResult link = null;
		GameCenterPlatformAuth.LinkToSession(login.data, _account, r => link = r);
		Assert.Equal(ResultCode.Ok, link.resultCode);
		// A token the backend never issued is refused with Unauthorized.
		GameCenterPlatformAuth.LinkToSession(new AuthData { token = "unknown" }, _account, r => link = r);
		Assert.Equal(ResultCode.Unauthorized, link.resultCode);
	}

	[Theory]
	[InlineData(new[] { 1, 2 }, false)]
	[InlineData(new[] { 1 }, true)]
	public void UpgradeAccountEndsInSuccess(int[] acceptedDocuments, bool logsInAgain)
	{
		string anonymousToken = SignInAnonymously().data.token;
		string name = "user" + _players;
		// Received lists the request paths the backend got. Slicing from this count keeps only the
		// upgrade's requests: with seven entries before, it checks entries 7 onward.
		int logins = Backend.Received.Count;
		BNETAccountLinking.AccountUpgradeResult? upgrade = null;
		BNETAccountLinking.UpgradeAccount(name, name + "@mail", "pw", "pw", false, "US", "en", 1, "answer",
			new List<int>(acceptedDocuments), null, null, r => upgrade = r);
		Assert.Equal(BNETAccountLinking.AccountUpgradeResult.Success, upgrade);
		Assert.NotEqual(anonymousToken, _services.AuthData.token);
		Assert.Equal(name, _services.Profile.nickname);
		Assert.True(_services.Profile.fullAccount);
		Assert.Equal(new[] { "starter" }, _services.Packages.owned);
		// The rows expect an upgrade that accepts documents 1 and 2 to need no new login, and one
		// that accepts only document 1 to log in again by username and password.
		Assert.Equal(logsInAgain, Backend.Received.ToArray()[logins..].Contains("/account/bnetUsernameAndPasswordLogin"));
	}

	[Fact]
	public void UpgradeWithADifferentConfirmationFailsThroughTheErrorPopup()
	{
		SignInAnonymously();
		BNETAccountLinking.AccountUpgradeResult? upgrade = null;
		BNETAccountLinking.UpgradeAccount("someone", "a@b", "pw", "other", false, "US", "en", 1, "answer",
			new List<int>(), null, null, r => upgrade = r);
		// The mismatched confirmation stops at the error popup. No result comes until the player
		// confirms the popup, and then the result is Failure.
		Assert.Null(upgrade);
		Assert.Contains("BadParameters", Popup.Message);
		Popup.Confirm();
		Assert.Equal(BNETAccountLinking.AccountUpgradeResult.Failure, upgrade);
	}

	/// <summary>Upgrades a new anonymous player to the full account of the name, with password "pw"; tells whether it worked.</summary>
	bool? UpgradeAnonymousFull(string name)
	{
		bool? upgraded = null;
		var data = new BNETUpgradeAnonymousFull.RequestData { username = name, email_address = "f@mail", password = "pw", password_confirmation = "pw" };
		// The component sends its request from a coroutine, so frames have to be stepped.
		// SignInAnonymously runs while the arguments are evaluated, so each call adds a new
		// anonymous player.
		new GameObject().AddComponent<BNETUpgradeAnonymousFull>().StartProcess(data, _account + "upgradeAnonymousFull", SignInAnonymously().data.token, ok => upgraded = ok);
		// upgraded stays null if the callback does not fire within RunUntil's frames.
		RunUntil(() => upgraded != null);
		return upgraded;
	}

	[Fact]
	public void LinkAccountSignsInWithTheFullAccountsPassword()
	{
		string name = "link" + _players;
		UpgradeAnonymousFull(name);
		bool? linked = null;
		// A second new anonymous player links to the full account made above, using its password
		// "pw".
		new GameObject().AddComponent<BNETLinkAccount>().StartProcess(name, "pw", _account + "linkAccount", SignInAnonymously().data.token, ok => linked = ok);
		RunUntil(() => linked != null);
		Assert.True(linked);
	}

	[Fact]
	public void UpgradeAnonymousFullCreatesTheAccountOnce()
	{
		string name = "full" + _players;
		Assert.True(UpgradeAnonymousFull(name));
		AuthBase.AuthResult login = null;
		BNETUsernameAndPasswordAuth.DoAuth(new UsernameAndPassword { username = name, password = "pw" }, null, null, _account, r => login = r);
		Assert.Equal(ResultCode.Ok, login.resultCode);
		// Upgrading to a name that already has a full account reports false.
		Assert.False(UpgradeAnonymousFull(name));
	}

	[Fact]
	public void SteamLoginRetriesUntilSteamIsThere()
	{
		Environment.SetEnvironmentVariable("STEAM_USER", null);
		AuthData authData = null;
		// The popup is asserted right after StartProcess, so the first failed attempt must show it
		// without any frame being run.
		new GameObject().AddComponent<SteamAuth>().StartProcess(null, null, new Steam(), 480, _account, d => authData = d);
		Assert.Contains("SteamNotAvailable", Popup.Message);
		Assert.Equal("Retry", Popup.ConfirmText);
		// The variable is process-wide and stays set after this test. Confirm retries the login,
		// which now finds the user gabe and hands back auth data with that nickname.
		Environment.SetEnvironmentVariable("STEAM_USER", "gabe");
		Popup.Confirm();
		Assert.Equal("gabe", authData.nickname);
	}
}
