using System;
using System.Collections.Generic;

namespace SparkleServices
{
	/// <summary>The player's profile as the account service last gave it.</summary>
	[Serializable]
	public class Profile : HTTPUtils.BaseResult
	{
		public string nickname;
		public bool fullAccount;

		public void Refresh(Action callback)
		{
			ServicesManager.Instance.FetchAccountData<Profile>("profile", delegate(Profile fetched)
			{
				nickname = fetched.nickname;
				fullAccount = fetched.fullAccount;
			}, callback);
		}
	}

	/// <summary>The packages the player owns, as the account service last gave them.</summary>
	[Serializable]
	public class Packages : HTTPUtils.BaseResult
	{
		public List<string> owned = new List<string>();

		public void Refresh(Action callback)
		{
			ServicesManager.Instance.FetchAccountData<Packages>("packages", delegate(Packages fetched) { owned = fetched.owned; }, callback);
		}
	}
}
