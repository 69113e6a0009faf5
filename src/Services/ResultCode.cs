/*
 * Result codes of the account service. HTTPUtils puts InternalError where no readable answer came,
 * and FetchAccountData and HandleLegalDocuments treat any code but Ok as a failure.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Profiling;
using Services;
using Pixelplacement;

namespace Services {
/** A set of error codes for the authentication service.
 */
public enum ResultCode {
  Ok,
  InternalError,
  Unauthorized,
  BadParameters,
  FailedConfigFetch,
  MissingConfigData,
  SteamNotAvailable,
  DevAuthFailed,
  SteamAuthFailed,
  BNETAuthFailed,
  ClientiOSGameCenterUnknownError,
  ClientiOSGameCenterAuthFailure,
  ClientiOSGameCenterLoginCancelled,
  ClientiOSGameCenterPluginInternalError,
  ClientiOSGameCenterIdentityFailure,
  ClientiOSGameCenterInvalidIdentityData,
}

} // namespace Services
