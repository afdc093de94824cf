/*
 * Keeps one SimConnect session to MSFS, a list of watched variables and a table of named events;
 * its callbacks only fire when the owner passes window messages on. The owner sets the window
 * handle, calls Connect, then Start. GetSimVar registers each new variable and returns its cached
 * value, while the data callback updates that value and raises SimVarChanged. SendCommand maps an
 * event name once and transmits it on every call. Disconnect, whether called directly, on quit or
 * on a lost connection, clears all of this state, so ids start again from 0.
 */
using Microsoft.FlightSimulator.SimConnect;
using MobiFlight;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace CymeTix.Model.SimConnectMSFS
{
    /// <summary>
    /// The MSFS connection of the launcher window: it watches simulator variables and raises
    /// SimVarChanged, with the changed SimVar as sender, and sends events by name. SimConnect's
    /// messages arrive as window message 1027, which the window hands on to
    /// ReceiveSimConnectMessage.
    /// </summary>
    public class SimConnectCache : ISimCache
    {
        public const int WM_USER_SIMCONNECT = 0x0403;

        public event EventHandler Connected;
        public event EventHandler Closed;
        public event EventHandler ConnectionLost;
        public event EventHandler SimVarChanged;

        /// <summary>
        /// These enums have no members; the uint ids of variables and events are cast to them
        /// because SimConnect takes enum-typed ids.
        /// </summary>
        private enum DEFINITION : uint { }
        private enum REQUEST : uint { }
        private enum CLIENT_EVENT : uint { }
        private enum GROUP : uint { }

        /// <summary>
        /// Passed to the SimConnect constructor, so SetHandle must come before Connect.
        /// </summary>
        private IntPtr handle = IntPtr.Zero;
        private SimConnect simConnect;
        /// <summary>
        /// Set only once OnRecvOpen arrives, which can be later than a successful Connect.
        /// </summary>
        private bool connected;
        private bool started;
        /// <summary>
        /// Each SimVar's ID equals its index here, since IDs are taken from Count before Add and
        /// entries are only removed by Clear; the data callback relies on this.
        /// </summary>
        private readonly List<SimVar> simVars = new List<SimVar>();
        private readonly Dictionary<string, uint> clientEvents = new Dictionary<string, uint>();

        public void SetHandle(IntPtr handle)
        {
            this.handle = handle;
        }

        /// <summary>
        /// Opens the connection; Connected follows once the simulator answers. False while no
        /// simulator runs.
        /// </summary>
        public bool Connect()
        {
            // Already open or still opening: returns true without attaching the handlers a second
            // time.
            if (simConnect != null) return true;

            try
            {
                simConnect = new SimConnect("LanvaDex", handle, WM_USER_SIMCONNECT, null, 0);
            }
            catch (COMException)
            {
                // simConnect stays null, so a later call tries again.
                return false;
            }

            simConnect.OnRecvOpen += (sender, data) =>
            {
                connected = true;
                Connected?.Invoke(this, EventArgs.Empty);
            };
            simConnect.OnRecvQuit += (sender, data) =>
            {
                // Disconnect runs before Closed, so handlers already see IsConnected false.
                Disconnect();
                Closed?.Invoke(this, EventArgs.Empty);
            };
            simConnect.OnRecvException += (sender, data) =>
            {
                Log.Instance.log($"SimConnect exception {data.dwException} for message {data.dwSendID}", LogSeverity.Error);
            };
            simConnect.OnRecvSimobjectData += SimConnect_OnRecvSimobjectData;
            return true;
        }

        public bool IsConnected()
        {
            return simConnect != null && connected;
        }

        public void Disconnect()
        {
            if (simConnect == null) return;

            simConnect.Dispose();
            simConnect = null;
            connected = false;
            started = false;
            simVars.Clear();
            clientEvents.Clear();
        }

        public void Start()
        {
            started = true;
        }

        /// <summary>
        /// Stops watching: the variables are forgotten and must be asked for again.
        /// </summary>
        public void Stop()
        {
            started = false;
            simVars.Clear();
        }

        public void ReceiveSimConnectMessage()
        {
            try
            {
                // SimConnect raises its On... callbacks from inside ReceiveMessage, on the thread
                // that calls this method.
                simConnect?.ReceiveMessage();
            }
            catch (COMException e)
            {
                Log.Instance.log("SimConnect connection lost: " + e.Message, LogSeverity.Error);
                Disconnect();
                ConnectionLost?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Watches a variable from now on and returns its last known value.
        /// </summary>
        public double GetSimVar(string simVarName)
        {
            var simVar = simVars.Find(v => v.Name == simVarName);
            if (simVar != null) return simVar.Data;
            // Before Start, or with no connection, nothing is registered and 0 is returned; a
            // later call registers the variable.
            if (simConnect == null || !started) return 0;

            // Example: with "A" and "B" watched, "C" gets ID 2, used as both definition and
            // request id.
            simVar = new SimVar() { ID = (uint)simVars.Count, Name = simVarName };
            simVars.Add(simVar);

            simConnect.AddToDataDefinition((DEFINITION)simVar.ID, simVarName, "number", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
            simConnect.RegisterDataDefineStruct<double>((DEFINITION)simVar.ID);
            // CHANGED with SIM_FRAME sends the value at most once a frame and only when it
            // changed; until the first callback fills Data, this returns the default 0.
            simConnect.RequestDataOnSimObject((REQUEST)simVar.ID, (DEFINITION)simVar.ID, SimConnect.SIMCONNECT_OBJECT_ID_USER,
                SIMCONNECT_PERIOD.SIM_FRAME, SIMCONNECT_DATA_REQUEST_FLAG.CHANGED, 0, 0, 0);
            return simVar.Data;
        }

        /// <summary>
        /// Sends a simulator event by name, such as AS1000_PFD_SOFTKEYS_1.
        /// </summary>
        public void SendCommand(string eventName)
        {
            if (simConnect == null) return;

            if (!clientEvents.TryGetValue(eventName, out var eventId))
            {
                // Event ids, like variable ids, follow the count, so each name is mapped only
                // once.
                eventId = (uint)clientEvents.Count;
                clientEvents[eventName] = eventId;
                simConnect.MapClientEventToSimEvent((CLIENT_EVENT)eventId, eventName);
            }
            simConnect.TransmitClientEvent(SimConnect.SIMCONNECT_OBJECT_ID_USER, (CLIENT_EVENT)eventId, 0,
                (GROUP)SimConnect.SIMCONNECT_GROUP_PRIORITY_HIGHEST, SIMCONNECT_EVENT_FLAG.GROUPID_IS_PRIORITY);
        }

        private void SimConnect_OnRecvSimobjectData(SimConnect sender, SIMCONNECT_RECV_SIMOBJECT_DATA data)
        {
            // Drops data whose request id has no entry, as after Stop or Disconnect cleared the
            // list.
            if (data.dwRequestID >= simVars.Count) return;

            var simVar = simVars[(int)data.dwRequestID];
            // One FLOAT64 per definition, registered as double, so the first element is the value.
            var value = (double)data.dwData[0];
            // Equal values raise no event.
            if (simVar.Data == value) return;

            simVar.Data = value;
            SimVarChanged?.Invoke(simVar, EventArgs.Empty);
        }
    }
}
