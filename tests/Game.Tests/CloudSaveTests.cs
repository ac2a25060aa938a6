/*
 * Drives NativeDataStorage through sign-in, sign-out and reinitialisation. It checks which values
 * survive in player prefs, which come back from the cloud save, and when the conflict handler and
 * the error event fire. The constructor leaves every test signed out with cleared values, then
 * subscribes to errors so each test records only its own; Dispose removes that subscription. The
 * helpers run the engine for a tenth of a second after each storage call, so its callbacks have
 * finished before the next assertion.
 */
using System;
using System.Collections.Generic;
using GooglePlayGames;
using UnityEngine;
using ValtaRo.SDK;
using ValtaRo.SDK.NativeDataStorageUtils;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// NativeDataStorage on the engine stand-in and Google Play Games' stand-in; each test starts signed out,
    /// with empty prefs and no cloud save.
    /// </summary>
    public class CloudSaveTests : IDisposable
    {
        /// <summary>
        /// Every error the storage raises after setup, in arrival order, so a test can compare the
        /// whole sequence.
        /// </summary>
        readonly List<NativeDataStorage.ErrorType> errors = new List<NativeDataStorage.ErrorType>();

        /// <summary>
        /// Signs in before ResetValues so the reset also reaches the cloud copy, then signs out.
        /// The error handler is attached last, so errors raised during setup are not recorded.
        /// ResolveConflict is cleared so a handler left by an earlier test cannot run.
        /// </summary>
        public CloudSaveTests()
        {
            Engine.Reset();
            NativeDataStorage.ResolveConflict = null;
            SignIn();
            NativeDataStorage.ResetValues();
            Engine.RunFor(0.1f);
            PlayGamesPlatform.Instance.SignOut();
            NativeDataStorage.ErrorOccurred += errors.Add;
        }

        public void Dispose()
        {
            NativeDataStorage.ErrorOccurred -= errors.Add;
        }

        static void SignIn()
        {
            PlayGamesPlatform.Instance.Authenticate(ok => { });
            Engine.Step();
        }

        static void Reinitialize()
        {
            NativeDataStorage.Reinitialize();
            Engine.RunFor(0.1f);
        }

        static void SaveCoins(int coins)
        {
            // Synchronize pushes the value out, and the tenth of a second that follows lets a
            // cloud write finish or fail before anything is asserted.
            NativeDataStorage.SetInt("coins", coins);
            NativeDataStorage.Synchronize();
            Engine.RunFor(0.1f);
        }

        [Fact]
        public void OfflineValuesKeepInPrefsAndSignedInTheyGoToTheCloudSave()
        {
            Reinitialize();
            // Reinitializing while signed out falls back to offline mode and reports exactly one
            // authentication error.
            Assert.Equal(NativeDataStorage.SystemState.OfflineMode, NativeDataStorage.State);
            Assert.Equal(new[] { NativeDataStorage.ErrorType.AuthenticationError }, errors);
            NativeDataStorage.SetString("car", "red");
            NativeDataStorage.SetFloat("volume", 0.5f);
            SaveCoins(120);
            // Clearing the in-memory offline dictionary and reloading from prefs shows that all
            // three values were written to prefs, not only held in memory.
            AndroidNativeDataStorageData.OfflineDictionary.Clear();
            AndroidNativeDataStorageLoader.PrefsLoad();
            Assert.Equal(120, NativeDataStorage.GetInt("coins"));
            Assert.Equal("red", NativeDataStorage.GetString("car"));
            Assert.Equal(0.5f, NativeDataStorage.GetFloat("volume"));

            SignIn();
            Reinitialize();
            Assert.Equal(NativeDataStorage.SystemState.Ready, NativeDataStorage.State);
            Assert.Equal(120, NativeDataStorage.GetInt("coins"));
            SaveCoins(150);
            AndroidNativeDataStorageData.OfflineDictionary.Clear();
            Reinitialize();
            Assert.Equal(150, NativeDataStorage.GetInt("coins"));
            Assert.Equal("red", NativeDataStorage.GetString("car"));
        }

        [Fact]
        public void OfflineProgressAgainstTheCloudGoesToTheConflictHandler()
        {
            SignIn();
            Reinitialize();
            SaveCoins(150);
            PlayGamesPlatform.Instance.SignOut();
            Reinitialize();
            // The offline value 90 now differs from the cloud's 150, so the next signed-in
            // reinitialize passes both copies to ResolveConflict. The handler records the cloud's
            // coins and chooses the local copy, which keeps 90.
            NativeDataStorage.SetInt("coins", 90);
            object cloudCoins = null;
            NativeDataStorage.ResolveConflict = (local, cloud, choose) => { cloudCoins = cloud["coins"]; choose(local); };
            SignIn();
            Reinitialize();
            Assert.Equal(150, cloudCoins);
            Assert.Equal(90, NativeDataStorage.GetInt("coins"));
            Assert.Equal(NativeDataStorage.SystemState.Ready, NativeDataStorage.State);
        }

        [Fact]
        public void AfterASignOutTheNextSignInWeighsTheCloudCopy()
        {
            // A host boot in this process clears the sign-in events; the storage's start subscribes anew.
            PluginManager.Reset();
            // Init is private and static, so reflection invokes it after the host reset to
            // subscribe the storage to sign-in events again. From here on, sign-in events alone
            // drive loading, with no Reinitialize call.
            typeof(AndroidNativeDataStorage).GetMethod("Init", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null);
            PluginManager.GameCenterLogIn();
            Engine.RunFor(0.1f);
            NativeDataStorage.SetInt("level", 13);
            SaveCoins(505);
            // After sign-out the level drops to 2 locally. On the next sign-in the handler chooses
            // the cloud copy, so the level 13 saved before sign-out comes back.
            PluginManager.GameCenterLogOut();
            NativeDataStorage.SetInt("level", 2);
            NativeDataStorage.Synchronize();
            object cloudCoins = null;
            NativeDataStorage.ResolveConflict = (local, cloud, choose) => { cloudCoins = cloud["coins"]; choose(cloud); };
            PluginManager.GameCenterLogIn();
            Engine.RunFor(0.1f);
            Assert.Equal(505, cloudCoins);
            Assert.Equal(13, NativeDataStorage.GetInt("level"));
        }

        [Fact]
        public void ASaveTheCloudRefusesReportsSaveFailed()
        {
            SignIn();
            Reinitialize();
            // Signing out after a ready start makes the following cloud write fail, and the errors
            // list then holds SaveFailed alone.
            PlayGamesPlatform.Instance.SignOut();
            SaveCoins(5);
            Assert.Equal(new[] { NativeDataStorage.ErrorType.SaveFailed }, errors);
        }

        [Fact]
        public void ResetValuesDeletesTheCloudSave()
        {
            SignIn();
            Reinitialize();
            SaveCoins(5);
            AndroidNativeDataStorageData.OfflineDictionary.Clear();
            Reinitialize();
            Assert.Equal(5, NativeDataStorage.GetInt("coins"));
            // After the reset and a fresh load, the missing coins key reads back as the default 0
            // instead of 5.
            NativeDataStorage.ResetValues();
            Engine.RunFor(0.1f);
            Reinitialize();
            Assert.Equal(0, NativeDataStorage.GetInt("coins"));
        }
    }
}
