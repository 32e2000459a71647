// Stand-in for the game's receipt-check server (the in-app billing backend that RequestServer posts
// receipts to). A tiny HTTP server on loopback at GAME_RECEIPT_URL, started inside the host's own
// process. It answers every receipt as unpaid ({"error":1,"itemIndex":N}); only a test's own call
// may set AnswerPaidForTests to make it answer paid ({"error":-1,"itemIndex":N}).
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using LitJson;

public static class ReceiptServer
{
	public const int ERROR_UNPAID = 1;
	public const int ERROR_NONE = -1;

	public static volatile bool AnswerPaidForTests;

	private static HttpListener _listener;

	public static void Start()
	{
		if(_listener != null)	return;

		HttpListener listener = new HttpListener();
		listener.Prefixes.Add(RequestServer.getReceiptUrl());
		try
		{
			listener.Start();
		}
		catch(HttpListenerException)
		{
			// Another copy of the game on this machine already serves this address the same way.
			UnityEngine.Debug.Log("RECEIPT SERVER ALREADY RUNNING AT " + RequestServer.getReceiptUrl());
			return;
		}
		_listener = listener;
		Task.Run(() => _serve(listener));
	}

	private static async Task _serve(HttpListener listener)
	{
		while(listener.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = await listener.GetContextAsync().ConfigureAwait(false);
			}
			catch(Exception)
			{
				return;
			}

			try
			{
				_answer(context);
			}
			catch(Exception)
			{
				context.Response.Abort();
			}
		}
	}

	private static void _answer(HttpListenerContext context)
	{
		string body;
		using(StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))	body = reader.ReadToEnd();

		int itemIndex = -1;
		try
		{
			JsonData requestData = JsonMapper.ToObject(body);
			if(requestData.IsObject && requestData.ContainsKey("itemIndex"))	itemIndex = Convert.ToInt32(requestData["itemIndex"].ToString());
		}
		catch(Exception)
		{
			itemIndex = -1;
		}

		JsonData answer = new JsonData();
		answer["error"] = AnswerPaidForTests ? ERROR_NONE : ERROR_UNPAID;
		answer["itemIndex"] = itemIndex;

		byte[] bytes = Encoding.UTF8.GetBytes(answer.ToJson());
		context.Response.ContentType = "application/json";
		context.Response.ContentLength64 = bytes.Length;
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}
}
