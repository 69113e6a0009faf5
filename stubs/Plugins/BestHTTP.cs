// Stand-in for BestHTTP: a request sent through System.Net.Http. Send waits for the answer, so a request is
// finished when Send returns; as a coroutine it is done at once.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace BestHTTP;

public enum HTTPMethods { Get, Post }

public delegate void OnRequestFinishedDelegate(HTTPRequest request, HTTPResponse response);

public class HTTPResponse
{
	public int StatusCode;
	public string DataAsText;
	public bool IsSuccess => StatusCode >= 200 && StatusCode < 300;
}

public class HTTPRequest : IEnumerator
{
	static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
	readonly Uri _uri;
	readonly HTTPMethods _method;
	readonly OnRequestFinishedDelegate _callback;
	readonly Dictionary<string, string> _headers = new Dictionary<string, string>();

	public byte[] RawData;
	public HTTPResponse Response;
	public Exception Exception;

	public HTTPRequest(Uri uri, HTTPMethods method, OnRequestFinishedDelegate callback = null)
	{
		_uri = uri;
		_method = method;
		_callback = callback;
	}

	public void AddHeader(string name, string value) => _headers[name] = _headers.TryGetValue(name, out var old) ? old + ", " + value : value;

	public void SetHeader(string name, string value) => _headers[name] = value;

	public HTTPRequest Send()
	{
		var message = new HttpRequestMessage(_method == HTTPMethods.Post ? HttpMethod.Post : HttpMethod.Get, _uri);
		if (RawData != null) message.Content = new ByteArrayContent(RawData);
		foreach (var header in _headers)
			if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value))
				message.Content?.Headers.TryAddWithoutValidation(header.Key, header.Value);
		try
		{
			using var answer = Client.Send(message);
			Response = new HTTPResponse { StatusCode = (int)answer.StatusCode, DataAsText = answer.Content.ReadAsStringAsync().Result };
		}
		catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
		{
			Exception = e;
		}
		// The callback runs inside Send, on the calling thread, before Send returns, with a null
		// response after an exception; BestHTTP queues the request and calls back later on Unity's
		// main thread.
		_callback?.Invoke(this, Response);
		return this;
	}

	public object Current => null;
	public bool MoveNext() => false;
	public void Reset() { }
}
