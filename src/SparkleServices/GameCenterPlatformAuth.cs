/*
 * Signs in to the account service with Game Center identity data, or links that identity to an
 * existing session, and maps Game Center error codes to service result codes. DoAuth and
 * LinkToSession both read GameCenterAuthUtilities.GetAuthData first. When no bundle id is present,
 * they answer at once with ClientiOSGameCenterInvalidIdentityData and do not contact the server.
 * Otherwise they post the identity fields to the given account endpoint and pass the server's
 * result straight to the completion callback. DoAuth posts without a session token, while
 * LinkToSession sends the session's token.
 */
using Services;
using UnityEngine;

namespace SparkleServices
{
	public static class GameCenterPlatformAuth
	{
        /// <summary>
        /// Maps each known ErrorCode to its ResultCode. The starting value
        /// ClientiOSGameCenterUnknownError is returned for any value outside the enum, such as an
        /// arbitrary int cast to ErrorCode.
        /// </summary>
        public static ResultCode TranslateErrorCodeToResultCode(GameCenterAuthUtilities.ErrorCode errorCode)
        {
            ResultCode result = ResultCode.ClientiOSGameCenterUnknownError;

            switch (errorCode)
            {
                case GameCenterAuthUtilities.ErrorCode.NoError:
                    {
                        result = ResultCode.Ok;
                        break;
                    }
                case GameCenterAuthUtilities.ErrorCode.AuthenticationError_Unknown:
                    {
                        result = ResultCode.ClientiOSGameCenterAuthFailure;
                        break;
                    }
                case GameCenterAuthUtilities.ErrorCode.AuthenticationError_DeclinedByUser:
                    {
                        result = ResultCode.ClientiOSGameCenterLoginCancelled;
                        break;
                    }
                case GameCenterAuthUtilities.ErrorCode.PluginError_BadCallToIdentityVerification:
                    {
                        result = ResultCode.ClientiOSGameCenterPluginInternalError;
                        break;
                    }
                case GameCenterAuthUtilities.ErrorCode.IdentityVerificationError_Unknown:
                    {
                        result = ResultCode.ClientiOSGameCenterIdentityFailure;
                        break;
                    }
                default:
                    break;
            }
                   
            return result;
        }

        public static void DoAuth(
            bool createAnonymousLinkedAccount, 
            string languageCode,
            AuthDevSettings authDevSettings,
            ServicesSettings servicesSettings,
            string accountEndPoint, 
            System.Action<AuthBase.AuthResult> completionCallback)
        {
            // Fetch the authentication info
            var gameCenterData = GameCenterAuthUtilities.GetAuthData();

            // A null or empty bundle id means there is no usable identity data, so the callback
            // gets a new AuthResult carrying only this result code.
            if (string.IsNullOrEmpty(gameCenterData.BundleId))
            {
                var authResult = new AuthBase.AuthResult();
                authResult.resultCode = ResultCode.ClientiOSGameCenterInvalidIdentityData;
                completionCallback(authResult);
                return;
            }

            // The channel defaults to "live" without services settings, and a non-empty changelist
            // override takes precedence over the source-control changelist.
            // createAnonymousLinkedAccount is passed through as createAccount.
            var request = new AuthBase.AuthBNETiOSGameCenterRequest()
            {
                authType = AuthBase.AuthType.BNETiOSGameCenter,
                channel = servicesSettings == null ? "live" : servicesSettings._channelNames[(int)servicesSettings._channel],
                changelist = authDevSettings != null && authDevSettings.ChangelistOverride.Length > 0 ? authDevSettings.ChangelistOverride : SourceControlVersion.GetChangelist().ToString(),
                componentType = "android",
                majorVersion = "db-4080299064",
                fingerprint = BNETAuthUtilities.GetSourceFingerprint(),
                bundleId = gameCenterData.BundleId,
                playerId = gameCenterData.PlayerId,
                publicKeyUrl = gameCenterData.PublicKeyUrl,
                signature = gameCenterData.Signature,
                salt = gameCenterData.Salt,
                timestamp = gameCenterData.Timestamp,
                createAccount = createAnonymousLinkedAccount,
                language = languageCode
            };

            // Sent without a session token, under the bnetiOSGameCenterLogin action.
            HTTPUtils.Post<AuthBase.AuthBNETiOSGameCenterRequest, AuthBase.AuthResult>(request, accountEndPoint, "bnetiOSGameCenterLogin", null,
                delegate(AuthBase.AuthResult authResult) { completionCallback(authResult); });
        }

        public static void LinkToSession(
            AuthData sessionAuthData,
            string accountEndPoint, 
            System.Action<HTTPUtils.BaseResult> completionCallback)
        {
            // Fetch the authentication info
            var gameCenterData = GameCenterAuthUtilities.GetAuthData();

            // The early failure passes an AuthResult where the callback expects an
            // HTTPUtils.BaseResult, which the callback accepts as that type.
            if (string.IsNullOrEmpty(gameCenterData.BundleId))
            {
                AuthBase.AuthResult authResult = new AuthBase.AuthResult();
                authResult.resultCode = ResultCode.ClientiOSGameCenterInvalidIdentityData;
                completionCallback(authResult);
                return;
            }

            // Carries only the identity fields and the fingerprint; the session is identified by
            // the bearer token given to the post.
            AuthBase.iOSSessionLinkRequest request = new AuthBase.iOSSessionLinkRequest()
            {
                bundleId = gameCenterData.BundleId,
                playerId = gameCenterData.PlayerId,
                publicKeyUrl = gameCenterData.PublicKeyUrl,
                signature = gameCenterData.Signature,
                salt = gameCenterData.Salt,
                timestamp = gameCenterData.Timestamp,
                fingerprint = BNETAuthUtilities.GetSourceFingerprint()
            };

            // Posted under bnetiOSGameCenterLinkToSession with sessionAuthData.token, so
            // sessionAuthData must not be null.
            HTTPUtils.Post<AuthBase.iOSSessionLinkRequest, HTTPUtils.BaseResult>(request, accountEndPoint, "bnetiOSGameCenterLinkToSession", sessionAuthData.token,
                delegate(HTTPUtils.BaseResult linkResult) { completionCallback(linkResult); });
        }
    }
}
