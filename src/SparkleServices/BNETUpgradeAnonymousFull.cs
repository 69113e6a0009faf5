/*
 * Upgrades an anonymous account to a full one by posting RequestData as JSON to the given endpoint
 * with a bearer token. StartProcess runs CreateAccount as a coroutine on this component. The
 * callback gets true only for a successful HTTP status, and only in that case does the component
 * destroy itself.
 */
using BestHTTP;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace SparkleServices
{
    public class BNETUpgradeAnonymousFull : MonoBehaviour
    {
        /// <summary>
        /// JsonUtility serializes public fields under their own names, so these field names are the
        /// JSON keys; renaming one changes the request body.
        /// </summary>
        [Serializable]
        public class RequestData
        {
            public bool coppa_compliant;
            public string country;
            public string email_address;
            public string language;
            public bool news_offers_opt_in;
            public string password;
            public string password_confirmation;
            public string secret_1_question;
            public string secret_1_answer;
            public string username;
        }

        public void StartProcess(RequestData data, string endPoint, string authToken, Action<bool> callback)
        {
            StartCoroutine(CreateAccount(data, endPoint, authToken, callback));
        }

        private IEnumerator CreateAccount(RequestData data, string endPoint, string authToken, Action<bool> callback)
        {
            var req = new HTTPRequest(new Uri(endPoint), HTTPMethods.Post);
            req.AddHeader("Authorization", string.Format("Bearer {0}", authToken));
            req.SetHeader("Content-Type", "application/json; charset=UTF-8");

            req.RawData = Encoding.UTF8.GetBytes(JsonUtility.ToJson(data));

            req.Send();
            yield return StartCoroutine(req);
            // A missing response logs the request's exception, and a non-success response logs its
            // status code. Both cases report false and leave the component in place.
            if (req.Response == null)
            {
                Debug.Log(req.Exception);
                callback(false);
                yield break;
            }
            if (!req.Response.IsSuccess)
            {
                Debug.Log(req.Response.StatusCode);
                callback(false);
                yield break;
            }

            callback(true);
            Destroy(this);
        }
    }
}
