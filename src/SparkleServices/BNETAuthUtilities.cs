using System;
using UnityEngine;

namespace SparkleServices
{
	public static class BNETAuthUtilities
	{
		public static AuthBase.AuthType GetAuthType()
		{
			return Application.platform == RuntimePlatform.IPhonePlayer ? AuthBase.AuthType.BNETiOSGameCenter : AuthBase.AuthType.BNETUsernameAndPassword;
		}

		/// <summary>Identifies the build of the client's code.</summary>
		public static string GetSourceFingerprint()
		{
			return typeof(BNETAuthUtilities).Assembly.ManifestModule.ModuleVersionId.ToString("N");
		}

		public static string GetDeviceId()
		{
			return Environment.MachineName;
		}

		public static string GetLoginPlatform()
		{
			return Application.platform.ToString();
		}
	}

	public static class SourceControlVersion
	{
		/// <summary>The changelist the build was made from, stamped into the assembly's version by the build.</summary>
		public static int GetChangelist()
		{
			return typeof(SourceControlVersion).Assembly.GetName().Version.Revision;
		}
	}
}
