using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace SparkleServices
{
	[Serializable]
	public class ServicesSettings
	{
		public enum Channel { Live, Test }

		public Channel _channel;
		public string[] _channelNames;
		public Endpoints _endpoints;

		/// <summary>Reads the settings that ship with the game: Settings/services.json.</summary>
		public static ServicesSettings Load()
		{
			return JsonUtility.FromJson<ServicesSettings>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Settings", "services.json")));
		}
	}

	/// <summary>The services' addresses by the type of service.</summary>
	public class Endpoints : Dictionary<string, string>
	{
		public enum EndpointType { Account, AssetBundles }

		public string Get(EndpointType type)
		{
			return this[type.ToString()];
		}
	}

	public class AuthDevSettings
	{
		/// <summary>Sent in place of the build's changelist where it is set.</summary>
		public string ChangelistOverride = string.Empty;
	}
}
