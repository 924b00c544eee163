// Stand-in for the game's receipt validation server (the server StoreReceiptValidator posts receipts
// to), not the real server, which is a game server outside this repository and is not rebuilt. It is a
// tiny HTTP listener on 127.0.0.1 that a test starts on a free port and points the validator's server
// URL at. It refuses every receipt: each request is answered 200 with the JSON the validator reads,
// {"status":80 (ValidationError), "validation_ts":..., "data":{"error_code":"6"} (InvalidReceipt)},
// signed as the validator checks it: the X-SALT header holds a random salt in base64 and X-DIGEST the
// base64 HMAC-SHA256, keyed with the shared secret, of salt + "$" + body + "$" + secret. It keeps the
// request bodies it was sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

public sealed class ReceiptServer : IDisposable
{
	private readonly HttpListener listener = new HttpListener();

	private readonly string secret;

	private readonly List<string> received = new List<string>();

	/// <summary>
	/// Starts answering at http://127.0.0.1:port, signing with the secret the validator shares.
	/// </summary>
	public ReceiptServer(string secret, int port)
	{
		this.secret = secret;
		BaseUrl = "http://127.0.0.1:" + port;
		listener.Prefixes.Add(BaseUrl + "/");
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public string BaseUrl { get; private set; }

	/// <summary>
	/// The request bodies received so far, in order.
	/// </summary>
	public string[] Received
	{
		get
		{
			lock (received)
			{
				return received.ToArray();
			}
		}
	}

	/// <summary>
	/// A port on 127.0.0.1 that nothing listens on now.
	/// </summary>
	public static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	private void Serve()
	{
		while (true)
		{
			HttpListenerContext context;
			try
			{
				context = listener.GetContext();
			}
			catch (Exception)
			{
				return;
			}
			Refuse(context);
		}
	}

	private void Refuse(HttpListenerContext context)
	{
		using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
		{
			string body = reader.ReadToEnd();
			lock (received)
			{
				received.Add(body);
			}
		}

		string answer = "{\"status\":80,\"validation_ts\":\"" + DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss") + "\",\"data\":{\"error_code\":\"6\"}}";
		string salt = Guid.NewGuid().ToString("N");
		byte[] bytes = Encoding.UTF8.GetBytes(answer);

		HttpListenerResponse response = context.Response;
		response.ContentType = "application/json";
		response.Headers["X-SALT"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(salt));
		response.Headers["X-DIGEST"] = Digest(salt + "$" + answer + "$" + secret);
		response.ContentLength64 = bytes.Length;
		response.OutputStream.Write(bytes, 0, bytes.Length);
		response.Close();
	}

	private string Digest(string message)
	{
		using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secret)))
		{
			return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(message)));
		}
	}

	public void Dispose()
	{
		listener.Close();
	}
}
