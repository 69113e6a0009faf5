// Stand-in for Facepunch.Steamworks and the Steam client behind it. Steam is there when the environment variable
// STEAM_USER names the logged-in Steam user; a session ticket carries the app id and that user.
using System;
using System.Text;

namespace Facepunch.Steamworks;

public class Client
{
	public static Client Instance { get; private set; }
	public readonly uint AppId;
	public readonly bool IsValid;
	public readonly Auth Auth;

	public Client(uint appId)
	{
		AppId = appId;
		IsValid = !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("STEAM_USER"));
		Auth = new Auth(this);
		Instance = this;
	}
}

public class Auth
{
	public class Ticket
	{
		public byte[] Data;
	}

	readonly Client _client;

	internal Auth(Client client) { _client = client; }

	public Ticket GetAuthSessionTicket() => new Ticket { Data = Encoding.UTF8.GetBytes(_client.AppId + ":" + Environment.GetEnvironmentVariable("STEAM_USER")) };
}
