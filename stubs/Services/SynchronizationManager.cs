// Stand-in for the server synchronisation of the local database: there is no server here, so nothing is ever queued to sync.
namespace Data
{
    public static class SynchronizationManager
    {
        /// <summary>Stops and clears the server sync (on log-out); with no server there is nothing to stop.</summary>
        public static void Reset()
        {
        }
    }
}
