/*
 * Authenticates with the account service using a Steam session ticket. StartProcess first connects
 * to Steam; DoAuth then gets a ticket from the Steamworks client, hex-encodes it and posts it with
 * build details to the endpoint. A failure at either step goes to the shared error handler, whose
 * continuation retries that same step. On success the auth data goes to the callback and this
 * component is destroyed.
 */
using Facepunch.Steamworks;
using System.Xml.Serialization;
using Services;
using UnityEngine;
using System;

namespace SparkleServices
{
    public class SteamAuth : AuthBase
    {
        ////////////////////////////////////////////////////////////////////////////////

        public void StartProcess(
            AuthDevSettings authDevSettings, 
            ServicesSettings servicesSettings, 
            Steam steam,
            uint steamAppId,
            string endPoint,
            System.Action<AuthData> callback)
        {
            ConnectToSteam(steam, steamAppId, delegate { DoAuth(authDevSettings, servicesSettings, endPoint, callback); });
        }

        ////////////////////////////////////////////////////////////////////////////////

        void ConnectToSteam(Steam steam, uint steamAppId, System.Action callback)
        {
            // Progress shows AuthSteam while connecting and is reset to None before the error is
            // reported, so each retry sets it again.
            ServicesManager._progressHandler(ProgressCode.AuthSteam);

            if (steam.ConnectToSteam(steamAppId))
            {
                callback();
            }
            else
            {
                ServicesManager._progressHandler(ProgressCode.None);

                ServicesManager._errorHandler(ResultCode.SteamNotAvailable, "ConnectToSteam", 0, true, delegate
                {
                    ConnectToSteam(steam, steamAppId, callback);
                });
            }
        }

        ////////////////////////////////////////////////////////////////////////////////

        void DoAuth(AuthDevSettings authDevSettings, ServicesSettings servicesSettings, string endPoint, System.Action<AuthData> callback)
        {
            ServicesManager._progressHandler(ProgressCode.AuthSteam);

            Facepunch.Steamworks.Auth.Ticket sessionTicket = Client.Instance.Auth.GetAuthSessionTicket();

            string authTicket = string.Empty;
            
            // Each byte becomes two uppercase hex digits, so the string is twice the ticket
            // length; bytes 0x0A and 0xFF give "0AFF".
            for (int i = 0; i < sessionTicket.Data.Length; i++)
            {
                authTicket += string.Format("{0:X2}", sessionTicket.Data[i]);
            }

            // Uses the same defaults as the other logins: "live" without services settings, and a
            // non-empty changelist override in place of the source-control changelist.
            AuthSteamRequest steamRequest = new AuthSteamRequest()
            {
                authType = AuthType.Steam,
                ticket = authTicket,
                channel = servicesSettings == null ? "live" : servicesSettings._channelNames[(int)servicesSettings._channel],
                changelist = authDevSettings != null && authDevSettings.ChangelistOverride.Length > 0 ? authDevSettings.ChangelistOverride : SourceControlVersion.GetChangelist().ToString(),
                componentType = ComponentType,
                majorVersion = "db-4080299064",
                fingerprint = BNETAuthUtilities.GetSourceFingerprint()
            };
                        
            // Posted with an empty action name and no token.
            HTTPUtils.Post<AuthSteamRequest, AuthResult>(steamRequest, endPoint, string.Empty, null, (authResult) => 
            {
                if (authResult.resultCode != ResultCode.Ok)
                {
                    ServicesManager._errorHandler(authResult.resultCode, authResult.endpoint, 3, true, delegate
                    {
                        DoAuth(authDevSettings, servicesSettings, endPoint, callback);
                    });
                }
                else
                {
                    // The callback runs before the component is destroyed, and the logged nickname
                    // comes from the same auth data.
                    callback(authResult.data);

                    Debug.LogFormat("Authenticated as {0}", authResult.data.nickname);

                    Destroy(this);
                }
            });
        }
    }
}
