using System;
using System.Text.RegularExpressions;
using UnityEngine;

namespace PM.Utils
{
	/// <summary>
	/// Facts about the device: its OS version, whether it is a tablet, and its advertising id.
	/// </summary>
	public class PMNativeUtils
	{
		/// <summary>
		/// The OS's major version, as "Android OS 11 / API-30" gives 11; 0 when it can't be read.
		/// </summary>
		public static int GetOSVersion()
		{
			Match m = Regex.Match(SystemInfo.operatingSystem, @"(\d+)");
			return m.Success ? int.Parse(m.Groups[1].Value) : 0;
		}

		/// <summary>
		/// A screen of 7 inches or more across.
		/// </summary>
		public static bool IsTablet()
		{
			float inches = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / Screen.dpi;
			return inches >= 7f;
		}

		/// <summary>
		/// Made once for the install and kept in the prefs.
		/// </summary>
		public static string GetAdvertisingId()
		{
			string id = PlayerPrefs.GetString("PM_ADVERTISING_ID", "");
			if (id == "")
			{
				id = Guid.NewGuid().ToString();
				PlayerPrefs.SetString("PM_ADVERTISING_ID", id);
			}
			return id;
		}
	}
}

namespace BRANODEX.Utils
{
	public class PMNativeUtils : PM.Utils.PMNativeUtils
	{
	}
}
