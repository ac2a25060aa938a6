// Stand-in for Google Play Games' PlayGamesPlatform: the player's sign-in, answered on the next frame. Tests set
// whether it goes through and the name the player signs in as.
using System;
using UnityEngine;

namespace GooglePlayGames
{
    public partial class PlayGamesPlatform
    {
        public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();

        public static bool SignInSucceeds = true;
        public static string PlayerName = "Player One";

        bool authenticated;

        public void Authenticate(Action<bool> callback)
        {
            Engine.NextFrame(() => { authenticated = SignInSucceeds; callback(authenticated); });
        }

        public string GetUserDisplayName() { return authenticated ? PlayerName : ""; }

        public bool IsAuthenticated() { return authenticated; }

        public void SignOut() { authenticated = false; }
    }
}
