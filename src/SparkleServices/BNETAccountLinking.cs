/*
 * Upgrades the signed-in account to a full account with the given credentials and profile details,
 * and reports Success or Failure through one callback. UpgradeAccount builds the request from the
 * caller's fields plus build and device details. DoUpgrade posts that request to the Account
 * endpoint with the current session token. On success the returned auth data replaces the
 * session's and legal documents are handled; if new documents were accepted, the player signs in
 * again with the new username and password. Each success path ends in HandleUpgradeSuccess, which
 * refreshes the profile and then the packages before reporting Success.
 */
using System;
using System.Collections.Generic;
using BestHTTP;
using SparkleServices;
using Services;
using UnityEngine;

namespace SparkleServices
{
    public static class BNETAccountLinking
    {
        /// <summary>
        /// Outcome passed to the UpgradeAccount callback. Failure is reported only when the manager
        /// is missing or the upgrade request itself fails.
        /// </summary>
        public enum AccountUpgradeResult
        {
            Success,
            Failure
        }

        public static void UpgradeAccount(string username,
            string emailAddress,
            string password,
            string passwordConfirmation,
            bool newsOffersOptIn,
            string country,
            string language,
            int secret1Question,
            string secret1Answer,
            List<int> legalDocumentIds,
            AuthDevSettings authDevSettings,
            ServicesSettings servicesSettings,
            Action<AccountUpgradeResult> callback)
        {
            Debug.Log("UpgradeAccount Entry Point");

            // DoUpgrade sends AuthData.token, so both the manager and its auth data are needed.
            // Without them the callback gets Failure at once and no request is made.
            if (ServicesManager.Instance == null ||
                ServicesManager.Instance.AuthData == null)
            {
                Debug.LogError("UpgradeAccount invalid ServicesManager");

                callback.Invoke(AccountUpgradeResult.Failure);
                return;
            }

            // With no services settings the channel defaults to "live"; otherwise the selected
            // channel index picks its name. A non-empty changelist override from the dev settings
            // takes precedence over the source-control changelist.
            var request = new AuthBase.UpgradeAccountRequest
            {
                authType = BNETAuthUtilities.GetAuthType(),
                channel = servicesSettings == null ? "live" : servicesSettings._channelNames[(int) servicesSettings._channel],
                changelist = authDevSettings != null && authDevSettings.ChangelistOverride.Length > 0
                    ? authDevSettings.ChangelistOverride
                    : SourceControlVersion.GetChangelist().ToString(),
                componentType = "android",
                majorVersion = "db-4080299064",
                fingerprint = BNETAuthUtilities.GetSourceFingerprint(),
                deviceId = BNETAuthUtilities.GetDeviceId(),
                platformName = BNETAuthUtilities.GetLoginPlatform(),
                username = username,
                emailAddress = emailAddress,
                password = password,
                passwordConfirmation = passwordConfirmation,
                newsOffersOptIn = newsOffersOptIn,
                country = country,
                language = language,
                secret1Question = secret1Question,
                secret1Answer = secret1Answer,
                legalDocumentIds = legalDocumentIds
            };

            DoUpgrade(request, (AuthBase.AuthResult result) =>
            {
                Debug.Log("UpgradeAccount DoUpgrade Result: " + result.resultCode);

                // The new auth data is stored first because HandleLegalDocuments is given
                // ServicesManager.Instance.AuthData, which is read after this call.
                if (result.resultCode == ResultCode.Ok)
                {
                    ServicesManager.Instance.SetAuthData(result.data);

                    var accountServiceEndpoint =
                        ServicesManager.Instance.Endpoints.Get(Endpoints.EndpointType.Account);

                    BNETLegalDocumentUtilities.HandleLegalDocuments(accountServiceEndpoint,
                        ServicesManager.Instance.AuthData, (legalResult) =>
                        {
                            Debug.Log("UpgradeAccount HandleLegalDocuments Result: " + legalResult);

                            // Accepting new documents leads to a fresh username-and-password login
                            // with the credentials just chosen. That login uses the manager's own
                            // settings, not the ones passed to UpgradeAccount.
                            if (legalResult == HandleLegalDocumentsResult.AcceptedNewDocuments)
                            {
                                var usernameAndPassword = new UsernameAndPassword()
                                {
                                    username = username,
                                    password = password
                                };

                                BNETUsernameAndPasswordAuth.DoAuth(
                                    usernameAndPassword,
                                    ServicesManager.Instance.AuthDevSettings,
                                    ServicesManager.Instance.ServicesSettings,
                                    accountServiceEndpoint,
                                    delegate(AuthBase.AuthResult authResult)
                                    {
                                        Debug.Log("UpgradeAccount UsernameAndPasswordAuth Result: " +
                                                  authResult.resultCode);

                                        if (authResult.resultCode == ResultCode.Ok)
                                        {
                                            ServicesManager.Instance.SetAuthData(authResult.data);
                                            HandleUpgradeSuccess(callback);
                                        }
                                        else
                                        {
                                            // If that login fails, the error handler's
                                            // continuation still reports Success, because the
                                            // account upgrade itself has already gone through.
                                            ServicesManager._errorHandler.Invoke(authResult.resultCode,
                                                authResult.endpoint, 0, false,
                                                delegate { HandleUpgradeSuccess(callback); });
                                        }
                                    });
                            }
                            else
                            {
                                // Any other legal-document result skips the re-login.
                                HandleUpgradeSuccess(callback);
                            }
                        });
                }
                else
                {
                    // A failed upgrade goes through the shared error handler, and Failure is
                    // reported only once that handler's continuation runs.
                    ServicesManager._errorHandler.Invoke(result.resultCode, result.endpoint, 0, false,
                        delegate { callback.Invoke(AccountUpgradeResult.Failure); });
                }
            });
        }

        /// <summary>
        /// The profile and package refreshes run one after another, and Success is reported only
        /// after both have called back.
        /// </summary>
        static void HandleUpgradeSuccess(Action<AccountUpgradeResult> upgradeAccountCompletionCallback)
        {
            //Refresh profile
            ServicesManager.Instance.Profile.Refresh(delegate
            {
                //Refresh packages
                ServicesManager.Instance.Packages.Refresh(delegate { upgradeAccountCompletionCallback.Invoke(AccountUpgradeResult.Success); });
            });
        }


        /// <summary>
        /// Posts to the Account endpoint under the bnetUpgradeAccount action, authorized with the
        /// current session token, and forwards the raw result unchanged.
        /// </summary>
        static void DoUpgrade(AuthBase.UpgradeAccountRequest request, Action<AuthBase.AuthResult> callback)
        {
            HTTPUtils.Post<AuthBase.UpgradeAccountRequest, AuthBase.AuthResult>(request,
                ServicesManager.Instance.Endpoints.Get(Endpoints.EndpointType.Account), "bnetUpgradeAccount",
                ServicesManager.Instance.AuthData.token,
                delegate(AuthBase.AuthResult result) { callback.Invoke(result); });
        }
    }
}
