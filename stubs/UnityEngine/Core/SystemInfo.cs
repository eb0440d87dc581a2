// Stand-in for UnityEngine.SystemInfo: a fixed device id, derived from the machine name.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public sealed class SystemInfo
	{
		private static string s_deviceId;

		public static string deviceUniqueIdentifier
		{
			get
			{
				if (s_deviceId == null)
				{
					byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
					s_deviceId = Convert.ToHexString(hash).ToLowerInvariant();
				}
				return s_deviceId;
			}
		}
	}
}
