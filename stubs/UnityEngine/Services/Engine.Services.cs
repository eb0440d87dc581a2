// Stand-in for Unity's host side of the services (no Unity API): host map for WWW, the open keyboard, social sign-out, reset.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms.Impl;

namespace UnityEngine
{
	public static partial class Engine
	{
		private static Dictionary<string, string> m_hostMap;

		/// <summary>
		/// Host name -> "127.0.0.1:port". Filled on first use from env GAME_HOSTS
		/// ("name=127.0.0.1:port;name2=..."); WWW sends a URL whose host is listed to http://that-address.
		/// </summary>
		public static Dictionary<string, string> HostMap
		{
			get
			{
				if (m_hostMap == null)
				{
					m_hostMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					string hosts = Environment.GetEnvironmentVariable("GAME_HOSTS");
					if (!string.IsNullOrEmpty(hosts))
					{
						foreach (string entry in hosts.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
						{
							int eq = entry.IndexOf('=');
							if (eq > 0)
							{
								m_hostMap[entry.Substring(0, eq).Trim()] = entry.Substring(eq + 1).Trim();
							}
						}
					}
				}
				return m_hostMap;
			}
		}

		/// <summary>
		/// The last keyboard opened by TouchScreenKeyboard.Open / iPhoneKeyboard.Open; the host sets its text and done.
		/// </summary>
		public static TouchScreenKeyboard Keyboard;

		/// <summary>
		/// Engine.Reset: no open keyboard; Social back to a fresh local platform (signed out, no scores, no progress).
		/// </summary>
		static partial void OnResetServices()
		{
			Keyboard = null;
			Social.Active = null;
		}
	}
}
