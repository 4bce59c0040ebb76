// Stand-in for Plugin.Connectivity: the device network state, offline when MEMBERAPP_OFFLINE is "1", switched by SetConnected (no registry serves it here).
using System;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity.Abstractions
{
    public interface IConnectivity
    {
        bool IsConnected { get; }
    }
}

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        private static readonly NetworkState state = new NetworkState { IsConnected = Environment.GetEnvironmentVariable("MEMBERAPP_OFFLINE") != "1" };

        public static IConnectivity Current => state;

        public static void SetConnected(bool connected) => state.IsConnected = connected;

        private sealed class NetworkState : IConnectivity
        {
            public bool IsConnected { get; set; }
        }
    }
}
