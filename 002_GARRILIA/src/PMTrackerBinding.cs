/*
 * PMTryOpenUrl forwards to a private method with an empty body, so no URL is opened.
 */
using UnityEngine;

public class PMTrackerBinding {

	private static void _PMTryOpenUrl(string urlString)
	{
	}

	public static void PMTryOpenUrl (string urlString)
	{
		_PMTryOpenUrl(urlString);
	}
}
