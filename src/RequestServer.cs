using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using LitJson;

/// <summary>
/// Posts in-app receipts to the receipt-check server (address from GAME_RECEIPT_URL) and raises
/// OnHttpRequestVerification(requestID, body) on the frame loop. A connection error gives an empty
/// body. Game time waits for an answer on its way for up to ANSWER_WAIT_TIME of real time, so an
/// answer from a near server arrives on the next frame.
/// </summary>
public class RequestServer : Singleton<RequestServer>
{
	private const string DEFAULT_RECEIPT_URL = "http://127.0.0.1:47700/";
	private static readonly TimeSpan ANSWER_WAIT_TIME = TimeSpan.FromSeconds(2);
	private static readonly HttpClient _httpClient = new HttpClient() { Timeout = TimeSpan.FromSeconds(30) };

	public event Action<int, string> OnHttpRequestVerification;

	// The ID the next request gets, so the last request sent is verificationRequestID - 1.
	public int verificationRequestID = 0;
	// true once a request's item was given or the request was given up.
	public Dictionary<int, bool> isProvideDic = new Dictionary<int, bool>();

	private ConcurrentQueue<KeyValuePair<int, string>> _responseQueue = new ConcurrentQueue<KeyValuePair<int, string>>();
	private List<Task> _postTaskList = new List<Task>();
	private DateTime _answerWaitEnd;

	#region base methods.
	private void Update()
	{
		_postTaskList.RemoveAll((Task postTask) => postTask.IsCompleted);
		TimeSpan waitTime = _answerWaitEnd - DateTime.UtcNow;
		if(_postTaskList.Count > 0 && waitTime > TimeSpan.Zero)	Task.WaitAll(_postTaskList.ToArray(), waitTime);

		KeyValuePair<int, string> response;
		while(_responseQueue.TryDequeue(out response))
		{
			if(OnHttpRequestVerification != null)	OnHttpRequestVerification(response.Key, response.Value);
		}
	}
	#endregion

	#region public methods.
	public int requestInappReceipt(int itemIndex, string receipt1, string receipt2)
	{
		int requestID = verificationRequestID;
		verificationRequestID++;
		isProvideDic[requestID] = false;

		JsonData requestData = new JsonData();
		requestData["requestID"] = requestID;
		requestData["itemIndex"] = itemIndex;
		requestData["receipt1"] = receipt1;
		requestData["receipt2"] = receipt2;

		string url = getReceiptUrl();
		Debug.Log("REQUEST SERVER RECEIPT " + requestID + " ITEM " + itemIndex + " -> " + url);
		_answerWaitEnd = DateTime.UtcNow + ANSWER_WAIT_TIME;
		_postTaskList.Add(_postReceipt(requestID, url, requestData.ToJson()));

		return requestID;
	}

	public static string getReceiptUrl()
	{
		string url = Environment.GetEnvironmentVariable("GAME_RECEIPT_URL");
		if(string.IsNullOrEmpty(url))	url = DEFAULT_RECEIPT_URL;
		if(!url.EndsWith("/"))	url += "/";
		return url;
	}
	#endregion

	#region private methods.
	private async Task _postReceipt(int requestID, string url, string body)
	{
		string resData = string.Empty;
		try
		{
			using(HttpResponseMessage response = await _httpClient.PostAsync(url, new StringContent(body, Encoding.UTF8, "application/json")).ConfigureAwait(false))
			{
				if(response.IsSuccessStatusCode)	resData = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
			}
		}
		catch(Exception)
		{
			resData = string.Empty;
		}

		_responseQueue.Enqueue(new KeyValuePair<int, string>(requestID, resData));
	}
	#endregion
}
