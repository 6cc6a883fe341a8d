// Stand-in for the Plugin.Connectivity package (Xam.Plugin.Connectivity): only what the app calls.
namespace Plugin.Connectivity
{
    /// <summary>
    /// The phone's connection state. The app reads IsConnected; the phone stand-in switches it.
    /// </summary>
    public class ConnectivityState
    {
        public bool IsConnected { get; set; } = true;
    }

    public static class CrossConnectivity
    {
        public static ConnectivityState Current { get; } = new ConnectivityState();
    }
}
