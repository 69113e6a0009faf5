using System;
using System.Text;
using System.Text.Json;
using BestHTTP;
using Services;
using UnityEngine;

namespace SparkleServices
{
	public static class HTTPUtils
	{
		[Serializable]
		public class BaseResult
		{
			public ResultCode resultCode;
			public string endpoint;
		}

		/// <summary>Posts the request as JSON to endPoint + method, with the bearer token where one is given, and hands
		/// the answer to the callback; no answer, or one that can't be read, gives InternalError.</summary>
		public static void Post<TRequest, TResult>(TRequest request, string endPoint, string method, string token, Action<TResult> callback)
			where TResult : BaseResult, new()
		{
			var req = new HTTPRequest(new Uri(endPoint + method), HTTPMethods.Post, delegate(HTTPRequest sent, HTTPResponse response)
			{
				TResult result = null;
				try
				{
					if (response != null)
						result = JsonUtility.FromJson<TResult>(response.DataAsText);
				}
				catch (JsonException e)
				{
					Debug.LogError(e.Message);
				}
				if (result == null)
				{
					Debug.LogError(endPoint + method + ": no answer " + sent.Exception);
					result = new TResult { resultCode = ResultCode.InternalError };
				}
				result.endpoint = endPoint + method;
				callback(result);
			});
			req.SetHeader("Content-Type", "application/json; charset=UTF-8");
			if (token != null)
				req.AddHeader("Authorization", string.Format("Bearer {0}", token));
			req.RawData = Encoding.UTF8.GetBytes(JsonUtility.ToJson(request));
			req.Send();
		}
	}
}
