/*
 * Request and result shapes for the account service's sign-in calls. HTTPUtils.Post writes and
 * reads them with JsonUtility, so each public field's name is its JSON key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SparkleServices
{
	public class AuthBase : MonoBehaviour
	{
		/// <summary>
		/// BNETAuthUtilities.GetAuthType picks BNETiOSGameCenter on iPhone and
		/// BNETUsernameAndPassword elsewhere.
		/// </summary>
		public enum AuthType { Steam, BNETUsernameAndPassword, BNETiOSGameCenter }

		/// <summary>The kind of client that signs in: the platform it runs on.</summary>
		protected string ComponentType { get { return Application.platform.ToString(); } }

		[Serializable]
		public class AuthRequest
		{
			public AuthType authType;
			public string channel, changelist, componentType, majorVersion, fingerprint;
		}

		[Serializable]
		public class UpgradeAccountRequest : AuthRequest
		{
			public string deviceId, platformName, username, emailAddress, password, passwordConfirmation;
			public bool newsOffersOptIn;
			public string country, language;
			public int secret1Question;
			public string secret1Answer;
			public List<int> legalDocumentIds;
		}

		[Serializable]
		public class UsernameAndPasswordRequest : AuthRequest
		{
			public string username, password;
		}

		[Serializable]
		public class AuthBNETiOSGameCenterRequest : AuthRequest
		{
			public string bundleId, playerId, publicKeyUrl, signature, salt;
			public ulong timestamp;
			public bool createAccount;
			public string language;
		}

		/// <summary>
		/// This class does not derive from AuthRequest, so it carries only its own fields,
		/// fingerprint among them.
		/// </summary>
		[Serializable]
		public class iOSSessionLinkRequest
		{
			public string bundleId, playerId, publicKeyUrl, signature, salt;
			public ulong timestamp;
			public string fingerprint;
		}

		[Serializable]
		public class AuthSteamRequest : AuthRequest
		{
			public string ticket;
		}

		/// <summary>
		/// data is the AuthData that ServicesManager.SetAuthData takes; its token is the bearer
		/// token for later calls.
		/// </summary>
		[Serializable]
		public class AuthResult : HTTPUtils.BaseResult
		{
			public AuthData data;
		}
	}
}
