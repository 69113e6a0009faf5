// Stand-in for the game's backend: the account service and the asset bundle server, on this machine. Accounts live
// in memory. Each method the client posts to the account endpoint answers JSON in the client's shapes (resultCode,
// data, ...); bad input is refused with the matching result code and HTTP 400. Bundles are the files in bundles/.
// Run it with the game's settings file: dotnet run --project stubs/Backend -- src/Settings/services.json
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace Backend;

public class Server
{
	class Account
	{
		public string Token, Nickname, Username, Password, GameCenterPlayer, SteamUser;
		public readonly HashSet<int> AcceptedDocuments = new HashSet<int>();
		public readonly List<string> Packages = new List<string> { "starter" };
	}

	static readonly int[] LegalDocuments = { 1, 2 };
	readonly HttpListener _listener = new HttpListener();
	readonly List<Account> _accounts = new List<Account>();
	/// <summary>The path of every request, in order.</summary>
	public readonly ConcurrentQueue<string> Received = new ConcurrentQueue<string>();

	/// <summary>Serves on the host and port of the game's account endpoint.</summary>
	public Server(string accountEndpoint)
	{
		_listener.Prefixes.Add(new Uri(accountEndpoint).GetLeftPart(UriPartial.Authority) + "/");
		_listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public void Stop() => _listener.Close();

	static void Main(string[] args)
	{
		var endpoint = (string)JsonNode.Parse(File.ReadAllText(args[0]))["_endpoints"]["Account"];
		new Server(endpoint);
		Console.WriteLine("backend stand-in serving " + endpoint);
		Thread.Sleep(Timeout.Infinite);
	}

	void Serve()
	{
		while (true)
		{
			HttpListenerContext context;
			try { context = _listener.GetContext(); }
			catch (Exception) { return; }
			string path = context.Request.Url.AbsolutePath;
			Received.Enqueue(path);
			byte[] body = new byte[0];
			if (path.StartsWith("/bundles/"))
			{
				string file = Path.Combine(AppContext.BaseDirectory, "bundles", Path.GetFileName(path));
				if (File.Exists(file)) body = File.ReadAllBytes(file);
				else context.Response.StatusCode = 404;
			}
			else
			{
				JsonObject answer;
				try
				{
					string text = new StreamReader(context.Request.InputStream).ReadToEnd();
					string token = context.Request.Headers["Authorization"]?.Replace("Bearer ", "");
					answer = Call(path.Substring(path.LastIndexOf('/') + 1), JsonNode.Parse(text == "" ? "{}" : text).AsObject(),
						_accounts.Find(a => token != null && a.Token == token));
				}
				catch (Exception e) when (e is FormatException || e is InvalidOperationException || e is JsonException)
				{
					answer = Result("BadParameters");
				}
				context.Response.StatusCode = (string)answer["resultCode"] == "Ok" ? 200 : 400;
				body = Encoding.UTF8.GetBytes(answer.ToJsonString());
			}
			context.Response.OutputStream.Write(body);
			context.Response.Close();
		}
	}

	JsonObject Call(string method, JsonObject request, Account caller)
	{
		string Field(string name) => (string)request[name];
		bool Missing(params string[] names) => names.Any(n => string.IsNullOrEmpty(Field(n)));
		Account Full() => _accounts.Find(a => a.Username != null && a.Username == Field("username") && a.Password == Field("password"));
		Account account;
		switch (method)
		{
			case "": // Steam login: the session ticket is "appId:user" in hex
				string[] ticket = Encoding.UTF8.GetString(Convert.FromHexString(Field("ticket") ?? "")).Split(':');
				if (ticket.Length != 2 || ticket[1] == "") return Result("SteamAuthFailed");
				account = _accounts.Find(a => a.SteamUser == ticket[1]) ?? Add(new Account { SteamUser = ticket[1], Nickname = ticket[1] });
				return Login(account);
			case "bnetiOSGameCenterLogin":
				if (Missing("bundleId", "playerId", "signature")) return Result("BadParameters");
				account = _accounts.Find(a => a.GameCenterPlayer == Field("playerId"));
				if (account == null && !(bool)request["createAccount"]) return Result("Unauthorized");
				return Login(account ?? Add(new Account { GameCenterPlayer = Field("playerId"), Nickname = Field("playerId") }));
			case "bnetUsernameAndPasswordLogin":
				account = Full();
				return account == null ? Result("Unauthorized") : Login(account);
		}
		if (caller == null) return Result("Unauthorized");
		switch (method)
		{
			case "bnetiOSGameCenterLinkToSession":
				if (Missing("bundleId", "playerId", "signature")) return Result("BadParameters");
				caller.GameCenterPlayer = Field("playerId");
				return Result("Ok");
			case "bnetUpgradeAccount":
				return Upgrade(caller, Field("username"), Field("emailAddress"), Field("password"), Field("passwordConfirmation"), request["legalDocumentIds"]);
			case "upgradeAnonymousFull":
				return Upgrade(caller, Field("username"), Field("email_address"), Field("password"), Field("password_confirmation"), null);
			case "linkAccount": // the full account of the username and password takes the caller's Game Center player over
				account = Full();
				if (account == null) return Result("Unauthorized");
				(account.GameCenterPlayer, caller.GameCenterPlayer) = (caller.GameCenterPlayer, null);
				return Result("Ok");
			case "legalDocuments":
				return Result("Ok", ("documentIds", JsonSerializer.SerializeToNode(LegalDocuments.Except(caller.AcceptedDocuments))));
			case "acceptLegalDocuments":
				foreach (var id in request["documentIds"].AsArray()) caller.AcceptedDocuments.Add((int)id);
				return Result("Ok");
			case "profile":
				return Result("Ok", ("nickname", caller.Nickname), ("fullAccount", caller.Username != null));
			case "packages":
				return Result("Ok", ("owned", JsonSerializer.SerializeToNode(caller.Packages)));
		}
		return Result("BadParameters");
	}

	JsonObject Upgrade(Account account, string username, string email, string password, string confirmation, JsonNode legalDocumentIds)
	{
		if (new[] { username, email, password }.Any(string.IsNullOrEmpty) || password != confirmation || _accounts.Any(a => a.Username == username))
			return Result("BadParameters");
		account.Username = account.Nickname = username;
		account.Password = password;
		foreach (var id in legalDocumentIds?.AsArray() ?? new JsonArray()) account.AcceptedDocuments.Add((int)id);
		return Login(account);
	}

	Account Add(Account account)
	{
		_accounts.Add(account);
		return account;
	}

	static JsonObject Login(Account account)
	{
		account.Token = Guid.NewGuid().ToString("N");
		return Result("Ok", ("data", new JsonObject { ["token"] = account.Token, ["nickname"] = account.Nickname }));
	}

	static JsonObject Result(string resultCode, params (string name, JsonNode value)[] fields)
	{
		var result = new JsonObject { ["resultCode"] = resultCode };
		foreach (var (name, value) in fields) result[name] = value;
		return result;
	}
}
