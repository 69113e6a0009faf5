/*
 * Exposes native Game Center calls to C#: starting authentication, checking its state, reading
 * error codes and collecting the identity-verification data sent to the server. The extern
 * functions are bound through the statically linked __Internal library. GetErrorCode folds the
 * native authentication and identity error integers into one ErrorCode. GetAuthData reads each
 * identity field into a GameCenterAuthData.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace SparkleServices
{

    public static class GameCenterAuthUtilities
    {
        /// <summary>
        /// Authentication errors take precedence: identity-verification codes are consulted only
        /// when authentication reported none.
        /// </summary>
        public enum ErrorCode
        {
            NoError = 0,

            AuthenticationError_Unknown = 1,
            AuthenticationError_DeclinedByUser = 2,

            PluginError_BadCallToIdentityVerification = 3,
            IdentityVerificationError_Unknown = 4,
        }

        /// <summary>
        /// Identity fields gathered from the native side for verification. GetAuthData fills every
        /// field, and the callers in GameCenterPlatformAuth treat an empty BundleId as missing
        /// data.
        /// </summary>
        public struct GameCenterAuthData
        {
            public string BundleId;
            public string PlayerId;
            public string PublicKeyUrl;
            public string Signature;
            public string Salt;
            public ulong Timestamp;
        }

        /* Definitions of external native call entry point. */
        [DllImport("__Internal")]
        static extern void _AuthenticateGameCenter();

        [DllImport("__Internal")]
        static extern bool _IsAuthenticated();

        [DllImport("__Internal")]
        static extern int _GetAuthErrorCode();

        [DllImport("__Internal")]
        static extern int _GetIdentityErrorCode();

        [DllImport("__Internal")]
        static extern string _GetGameCenterBundleId();

        [DllImport("__Internal")]
        static extern string _GetGameCenterPlayerId();

        [DllImport("__Internal")]
        static extern string _GetGameCenterPublicKeyUrl();

        [DllImport("__Internal")]
        static extern string _GetGameCenterSignature();

        [DllImport("__Internal")]
        static extern string _GetGameCenterSalt();

        [DllImport("__Internal")]
        static extern ulong _GetGameCenterTimestamp();

        /* Definitions of module calls for C#. */

        static public void Authenticate()
        {
            // Starts native authentication without returning a result; its state is read through
            // IsAuthenticated and GetErrorCode.
            _AuthenticateGameCenter();
        }

        static public bool IsAuthenticated()
        {
            return _IsAuthenticated();
        }

        static public ErrorCode GetErrorCode()
        {
            ErrorCode code = ErrorCode.NoError;

            int authErrorCode = _GetAuthErrorCode();
            
            // Auth code 0 means no authentication error, so the identity code decides; 2 becomes
            // DeclinedByUser and any other value becomes Unknown. For example, auth 0 with
            // identity 666 gives PluginError_BadCallToIdentityVerification, and auth 5 gives
            // AuthenticationError_Unknown without reading the identity code.
            switch (authErrorCode)
            {
                case 0:
                    {
                        int identityErrorCode = _GetIdentityErrorCode();
                        
                        switch (identityErrorCode)
                        {
                            case 0:
                                {
                                    code = ErrorCode.NoError;
                                    break;
                                }
                            case 666:
                                {
                                    code = ErrorCode.PluginError_BadCallToIdentityVerification;
                                    break;
                                }
                            default:
                                {
                                    code = ErrorCode.IdentityVerificationError_Unknown;
                                    break;
                                }
                        }

                        break;
                    }
                case 2:
                    {
                        code = ErrorCode.AuthenticationError_DeclinedByUser;
                        break;
                    }
                default:
                    {
                        code = ErrorCode.AuthenticationError_Unknown;
                        break;
                    }
            }

            return code;
        }

        static public string GetErrorString()
        {
            // Returns the raw codes for logging, auth code first; auth 2 with identity 0 gives "2,
            // 0". Unlike GetErrorCode, this always reads both codes.
            int authErrorCode = _GetAuthErrorCode();
            int identityErrorCode = _GetIdentityErrorCode();
            return authErrorCode + ", " + identityErrorCode;
        }

        static public GameCenterAuthData GetAuthData()
        {
            GameCenterAuthData authData;

            // Each field comes from its own native call, made every time GetAuthData runs.
            authData.BundleId = _GetGameCenterBundleId();
            authData.PlayerId = _GetGameCenterPlayerId();
            authData.PublicKeyUrl = _GetGameCenterPublicKeyUrl();
            authData.Signature = _GetGameCenterSignature();
            authData.Salt = _GetGameCenterSalt();
            authData.Timestamp = _GetGameCenterTimestamp();

            return authData;
        }
    }
}
