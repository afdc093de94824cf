// Stand-in for the MobiFlight library's simulator cache: what the launcher's window calls on
// either simulator's connection.
namespace MobiFlight
{
    public interface ISimCache
    {
        bool IsConnected();
        void Disconnect();
        /// <summary>
        /// Sends an action to the simulator: an event in MSFS, a command in X-Plane.
        /// </summary>
        void SendCommand(string command);
    }
}
