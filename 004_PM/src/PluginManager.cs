/*
 * Loads a JSON config once into three string maps and a review flag, then raises the ready event.
 * Lookups return null for unknown keys. Reset clears readiness and event subscribers and calls
 * Store.Reset and ResetAds, so StartPluginManager can run again. The game state is a plain stored
 * value, and two helpers delete a Play Games save and open a store page.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using Valtanix.Native;

/// <summary>
/// The game's entry to the plugins: readiness, the parameters from the PluginsConfig data file, the
/// game state, ads, store, notifications and game services.
/// </summary>
public static partial class PluginManager
{
	public static bool IsPluginManagerReady { get; private set; }
	public static event Action PluginManagerIsReadyEvent;

	static readonly Dictionary<string, string> remoteParameters = new Dictionary<string, string>();
	static readonly Dictionary<string, string> parameters = new Dictionary<string, string>();
	static readonly Dictionary<string, string> localParameters = new Dictionary<string, string>();
	static bool inReview;
	static PMGameState gameState = PMGameState.MainMenu;

	/// <summary>
	/// Reads PluginsConfig and turns ready; a second call does nothing.
	/// </summary>
	public static void StartPluginManager()
	{
		// The flag guards this method, so repeat calls neither reload the config nor raise the
		// event again.
		if (IsPluginManagerReady) return;
		var config = Resources.Load<TextAsset>(PM.Constants.pluginsConfigName);
		// Each section must exist with string values: GetProperty throws on a missing key and
		// GetString on a non-string value, so a bad config leaves the manager not ready.
		using (var doc = JsonDocument.Parse(config.text))
		{
			var root = doc.RootElement;
			inReview = root.GetProperty("review").GetBoolean();
			Read(root, "remote", remoteParameters);
			Read(root, "parameters", parameters);
			Read(root, "local", localParameters);
		}
		IsPluginManagerReady = true;
		if (PluginManagerIsReadyEvent != null) PluginManagerIsReadyEvent();
	}

	static void Read(JsonElement root, string section, Dictionary<string, string> into)
	{
		// Clearing first means a reload after Reset keeps no keys from the previous config; a key
		// repeated within a section keeps its last value.
		into.Clear();
		foreach (var p in root.GetProperty(section).EnumerateObject()) into[p.Name] = p.Value.GetString();
	}

	/// <summary>
	/// Clears what a run of the game left in the plugins, so the next start reads its config anew.
	/// </summary>
	public static void Reset()
	{
		IsPluginManagerReady = false;
		// Setting the event to null drops every subscriber, so code that subscribed before Reset
		// must subscribe again.
		PluginManagerIsReadyEvent = null;
		VideoWatchedWithSuccessEvent = null;
		FailWhileWathchingVideoEvent = null;
		VideoWatchingCancelledEvent = null;
		InterstitialDisplayedEvent = null;
		InterstitialClickedEvent = null;
		LoginInGCSuccessfullEvent = null;
		LoginInGCFailEvent = null;
		LoggedOutGC = null;
		Store.Reset();
		ResetAds();
		gameState = PMGameState.MainMenu;
	}

	static string Lookup(Dictionary<string, string> from, string key)
	{
		string value;
		return from.TryGetValue(key, out value) ? value : null;
	}

	public static string GetRemoteParameter(string key) { return Lookup(remoteParameters, key); }
	public static string GetParameter(string key) { return Lookup(parameters, key); }
	public static string GetLocalParameter(string key) { return Lookup(localParameters, key); }
	public static bool IsInReview() { return inReview; }

	public static void SetGameState(PMGameState state) { gameState = state; }
	public static PMGameState GetGameState() { return gameState; }


	public static void DeleteGame(string name)
	{
		ISavedGameClient savedGame = GooglePlayGames.PlayGamesPlatform.Instance.SavedGame;
		// ReadNetworkOnly opens the server copy. The save is deleted only when the open succeeds,
		// and a failed open is silently dropped.
		savedGame.OpenWithAutomaticConflictResolution(name, DataSource.ReadNetworkOnly, ConflictResolutionStrategy.UseOriginal, (status, game) =>
		{
			if (status == SavedGameRequestStatus.Success) savedGame.Delete(game);
		});
	}

	/// <summary>
	/// Does nothing on other platforms; the market scheme opens the store page for appId.
	/// </summary>
	public static void DisplayAppInStore(string appId) { if (Application.platform == RuntimePlatform.Android) Application.OpenURL("market://details?id=" + appId); }
}
