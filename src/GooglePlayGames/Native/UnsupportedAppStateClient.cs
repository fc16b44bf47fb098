/*
 * Gives platforms without App State an app state client whose load and update calls each throw
 * NotImplementedException, so the supplied listener is never called.
 */
using System;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.Native
{
    internal class UnsupportedAppStateClient : AppStateClient
    {
        public UnsupportedAppStateClient()
        {
        }

        public void LoadState(int slot, OnStateLoadedListener listener)
        {
            throw new NotImplementedException("App State is not supported on this platform.");
        }

        public void UpdateState(int slot, byte[] data, OnStateLoadedListener listener)
        {
            throw new NotImplementedException("App State is not supported on this platform.");
        }
    }
}
