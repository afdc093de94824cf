// Stand-in for the MobiFlight library's X-Plane cache: one connection to X-Plane's UDP port,
// handed on to XPlaneConnector, that subscribes datarefs and sends commands.
using System;
using XPlaneConnector;

namespace MobiFlight.xplane
{
    public class XplaneCache : ISimCache
    {
        public event EventHandler Connected;

        /// <summary>
        /// X-Plane's UDP address; it runs on this machine.
        /// </summary>
        public string Address { get; set; } = "127.0.0.1";
        public int Port { get; set; } = 49000;

        private XPlaneConnector.XPlaneConnector connector;

        /// <summary>
        /// Opens the connection once; further calls while connected do nothing, so Connected is
        /// raised once a connection.
        /// </summary>
        public void Connect()
        {
            if (connector != null) return;

            connector = new XPlaneConnector.XPlaneConnector(Address, Port);
            Connected?.Invoke(this, EventArgs.Empty);
        }

        public bool IsConnected()
        {
            return connector != null;
        }

        public void Start()
        {
            connector?.Start();
        }

        public void Disconnect()
        {
            connector?.Stop(1000);
            connector = null;
        }

        public void subscribeDataRef(string dataRef, Action<float> callback)
        {
            connector?.Subscribe(new DataRefElement { DataRef = dataRef }, 5, (element, value) => callback(value));
        }

        public void SendCommand(string command)
        {
            connector?.SendCommand(command);
        }
    }
}
