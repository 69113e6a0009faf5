/*
 * Links a username-and-password login to an existing session. It posts the credentials as JSON
 * with a bearer token and runs the request as a coroutine on this component. The callback gets
 * false when no response arrives or the status is not a success, and true otherwise. The component
 * removes itself only on success.
 */
using BestHTTP;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace SparkleServices
{
    public class BNETLinkAccount : MonoBehaviour
    {
        public void StartProcess(string username, string password, string endPoint, string authToken, Action<bool> callback)
        {
            StartCoroutine(LinkAccount(username, password, endPoint, authToken, callback));
        }

        private IEnumerator LinkAccount(string username,string password, string endPoint, string authToken, Action<bool> callback)
        {
            var req = new HTTPRequest(new Uri(endPoint), HTTPMethods.Post);
            req.AddHeader("Authorization", string.Format("Bearer {0}", authToken));
            req.SetHeader("Content-Type", "application/json; charset=UTF-8");
            req.RawData = Encoding.UTF8.GetBytes(JsonUtility.ToJson(new UsernameAndPassword { username = username, password = password }));
            req.Send();
            // The coroutine waits here until the request finishes. A null response means there was
            // no reply at all, so the request's exception is logged.
            yield return StartCoroutine(req);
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
