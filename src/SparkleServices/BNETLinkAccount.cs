using BestHTTP;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SparkleServices
{
    public class BNETLinkAccount : MonoBehaviour
    {
        public void StartProcess(string username, string password, string endPoint, string authToken, Action callback)
        {
            StartCoroutine(LinkAccount(username, password, endPoint, authToken, callback));
        }

        private IEnumerator LinkAccount(string username,string password, string endPoint, string authToken, Action callback)
        {
            var req = new HTTPRequest(new Uri(endPoint), HTTPMethods.Post);
            req.SetHeader("Content-Type", "application/json; charset=UTF-8");
            req.Send();
            yield return StartCoroutine(req);
            if (req.Response == null)
            {
                Debug.Log(req.Exception);
                callback();
                yield break;
            }
            if (!req.Response.IsSuccess)
            {
                Debug.Log(req.Response.StatusCode);
                callback();
                yield break;
            }

            callback();
            Destroy(this);
        }
    }
}
