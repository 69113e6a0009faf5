/*
 * Builds the username-and-password sign-in request, posts it to the account service and hands the
 * answer to the caller's callback.
 */
using System;

namespace SparkleServices
{
	[Serializable]
	public class UsernameAndPassword
	{
		public string username;
		public string password;
	}

	public static class BNETUsernameAndPasswordAuth
	{
		public static void DoAuth(
			UsernameAndPassword usernameAndPassword,
			AuthDevSettings authDevSettings,
			ServicesSettings servicesSettings,
			string accountEndPoint,
			Action<AuthBase.AuthResult> completionCallback)
		{
			// The channel is the settings' name at the index of its Channel value, so Test (1)
			// picks _channelNames[1]; without settings it is "live". A non-empty
			// ChangelistOverride replaces the assembly version's revision.
			var request = new AuthBase.UsernameAndPasswordRequest()
			{
				authType = AuthBase.AuthType.BNETUsernameAndPassword,
				channel = servicesSettings == null ? "live" : servicesSettings._channelNames[(int)servicesSettings._channel],
				changelist = authDevSettings != null && authDevSettings.ChangelistOverride.Length > 0 ? authDevSettings.ChangelistOverride : SourceControlVersion.GetChangelist().ToString(),
				componentType = "android",
				majorVersion = "db-4080299064",
				fingerprint = BNETAuthUtilities.GetSourceFingerprint(),
				username = usernameAndPassword.username,
				password = usernameAndPassword.password
			};

			// No token is sent, since no session exists yet. An unreachable service or an
			// unreadable answer reaches the callback as InternalError.
			HTTPUtils.Post<AuthBase.UsernameAndPasswordRequest, AuthBase.AuthResult>(request, accountEndPoint, "bnetUsernameAndPasswordLogin", null, completionCallback);
		}
	}
}
