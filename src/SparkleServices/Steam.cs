using Facepunch.Steamworks;

namespace SparkleServices
{
	public class Steam
	{
		/// <summary>Starts the Steam client for the app unless it runs already; whether Steam is there.</summary>
		public bool ConnectToSteam(uint appId)
		{
			if (Client.Instance == null || !Client.Instance.IsValid)
				new Client(appId);
			return Client.Instance.IsValid;
		}
	}
}
