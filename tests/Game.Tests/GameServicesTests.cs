/*
 * Calls PluginsBinding's sign-in and sign-out wrappers and checks the PluginManager events they
 * raise and the signed-in flag they report. Binding resets the engine and PluginManager before
 * each test, so handlers from earlier tests are gone. Sign-in completes on the next engine step,
 * while sign-out takes effect at once.
 */
using GooglePlayGames;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// PluginsBinding's sign-in wrappers, on an inactive object as its Awake and Start need the game's scene.
    /// </summary>
    public class GameServicesTests
    {
        static PluginsBinding Binding()
        {
            Engine.Reset();
            PluginManager.Reset();
            var go = new GameObject("PluginsBinding");
            // The object is deactivated before AddComponent so that the component's Awake and
            // Start do not run.
            go.SetActive(false);
            return go.AddComponent<PluginsBinding>();
        }

        [Fact]
        public void SigningInGivesThePlayersNameAndSigningOutIsAnnounced()
        {
            var plugins = Binding();
            string name = null;
            bool signedOut = false;
            // The name is read inside the success handler, so it must already be set when the
            // event fires.
            PluginManager.LoginInGCSuccessfullEvent += () => name = PluginManager.GetGameCenterPlayerName();
            PluginManager.LoggedOutGC += () => signedOut = true;
            PlayGamesPlatform.PlayerName = "Rally Ann";
            plugins.GameCenterLogIn();
            Engine.Step();
            Assert.Equal("Rally Ann", name);
            Assert.True(plugins.GameCenterIsSignedIn());
            plugins.GameCenterLogOut();
            Assert.True(signedOut);
            Assert.False(plugins.GameCenterIsSignedIn());
        }

        [Fact]
        public void ARefusedSignInRaisesTheFailEvent()
        {
            var plugins = Binding();
            bool failed = false, succeeded = false;
            PluginManager.LoginInGCFailEvent += () => failed = true;
            PluginManager.LoginInGCSuccessfullEvent += () => succeeded = true;
            // Restored in finally, so an exception in the block cannot leave later tests with
            // refused sign-ins.
            PlayGamesPlatform.SignInSucceeds = false;
            try
            {
                plugins.GameCenterLogIn();
                Engine.Step();
            }
            finally { PlayGamesPlatform.SignInSucceeds = true; }
            Assert.True(failed);
            Assert.False(succeeded);
            Assert.False(plugins.GameCenterIsSignedIn());
        }
    }
}
