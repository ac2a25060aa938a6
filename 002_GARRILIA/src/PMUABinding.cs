/*
 * Static entry points for a video ad SDK. Each public method forwards to a private method with the
 * same purpose, and in this file those bodies are empty, so the calls have no effect and
 * IsVideoReady always returns false.
 */
using UnityEngine;
using UnityEngine.iOS;

//------------------

public class PMUABinding
{
  private static void _UAInit(string gameId, bool consent)
	{ }
	private static bool _UAIsVideoReady(string placement)
	{
		return false;
	}
	private static void _UAShowVideo(string placement)
	{ }
	private static void _UAChangeConsent(bool consent)
	{ }

	private static void _showSdkVersionPMUA()
	{ }

	public static void Init(string gameId, bool consent)
	{
		_UAInit(gameId, consent);
	}

	public static bool IsVideoReady(string placement)
	{
		return _UAIsVideoReady(placement);
	}

	public static void ShowVideo(string placement)
	{
		_UAShowVideo(placement);
	}

	public static void ChangeConsent(bool consent)
	{
		_UAChangeConsent(consent);
	}

	public static void showSdkVersion()
	{
		_showSdkVersionPMUA();
	}
}
