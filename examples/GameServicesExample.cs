/*
 * Signs in to Google Play Games through PluginsBinding's wrappers and prints the cloud save state
 * right after the sign-in step and again 0.1 s later. It then signs out, and finally makes the
 * sign-in fail to show what a failed attempt leaves. The PluginManager events are subscribed
 * first, so each outcome prints.
 */
using System;
using GooglePlayGames;
using UnityEngine;
using ValtaRo.SDK;

namespace Examples
{
    /// <summary>
    /// Google Play Games sign-in through PluginsBinding's wrappers; the cloud save fetches on sign-in.
    /// </summary>
    public static class GameServicesExample
    {
        public static void Run()
        {
            Console.WriteLine("-- game services");
            Engine.Reset();
            PluginManager.LoginInGCSuccessfullEvent += () => Console.WriteLine("signed in as " + PluginManager.GetGameCenterPlayerName());
            PluginManager.LoginInGCFailEvent += () => Console.WriteLine("sign-in failed");
            PluginManager.LoggedOutGC += () => Console.WriteLine("signed out");
            NativeDataStorage.GetInt("coins");

            // Inactive, as its Awake and Start need the game's scene.
            var go = new GameObject("PluginsBinding");
            go.SetActive(false);
            // AddComponent on an inactive object does not run Awake, and the object is never
            // activated, so only PluginsBinding's methods are used.
            var plugins = go.AddComponent<PluginsBinding>();

            PlayGamesPlatform.PlayerName = "Rally Ann";
            plugins.GameCenterLogIn();
            // One step lets the sign-in callback run before the state is read.
            Engine.Step();
            Console.WriteLine("signed in: " + plugins.GameCenterIsSignedIn() + "; cloud save " + NativeDataStorage.State);
            Engine.RunFor(0.1f);
            Console.WriteLine("cloud save " + NativeDataStorage.State);

            plugins.GameCenterLogOut();
            Console.WriteLine("signed in: " + plugins.GameCenterIsSignedIn() + "; cloud save " + NativeDataStorage.State);

            // The failure is set for this one attempt and set back afterwards, so later sign-ins
            // succeed again.
            PlayGamesPlatform.SignInSucceeds = false;
            plugins.GameCenterLogIn();
            Engine.Step();
            Console.WriteLine("signed in: " + plugins.GameCenterIsSignedIn() + ", name \"" + PluginManager.GetGameCenterPlayerName() + "\"");
            PlayGamesPlatform.SignInSucceeds = true;
        }
    }
}
