/*
 * PMDownloadXml forwards the URL, timeout and id to a private method with an empty body, so
 * nothing downloads.
 */
using UnityEngine;

public class PMWWWBinding {

	private static void _PMDownloadXml(string urlString, float timeout, string id)
	{
	}

	public static void PMDownloadXml (string urlString, float timeout, string id)
	{
		_PMDownloadXml(urlString, timeout, id);
	}
}
