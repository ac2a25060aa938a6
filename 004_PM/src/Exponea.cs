using System.Collections.Generic;

namespace PM
{
	/// <summary>
	/// Hands the game's analytics on to the Exponea service.
	/// </summary>
	public static class Exponea
	{
		public static void UpdateExponeaParemeter(string key, string value)
		{
			ExponeaSDK.ExponeaService.UpdateCustomerProperties(new Dictionary<string, object> { { key, value } });
		}

		public static void TrackEvent(string eventName, Dictionary<string, object> data)
		{
			ExponeaSDK.ExponeaService.Track(eventName, data);
		}
	}
}
