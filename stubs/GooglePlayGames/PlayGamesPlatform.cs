// Stand-in for Google Play Games' PlayGamesPlatform: the player's sign-in, answered on the next frame.
using System;
using UnityEngine;

namespace GooglePlayGames
{
    public partial class PlayGamesPlatform
    {
        public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();

        bool authenticated;

        public void Authenticate(Action<bool> callback)
        {
            Engine.NextFrame(() => { authenticated = true; callback(true); });
        }

        public bool IsAuthenticated() { return authenticated; }

        public void SignOut() { authenticated = false; }
    }
}
