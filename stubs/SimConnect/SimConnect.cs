// Plain stand-in for MSFS's managed SimConnect client (Microsoft.FlightSimulator.SimConnect).
// The simulator is a host program and is not rebuilt here: the constructor throws COMException,
// as the real client does when no simulator runs, so no instance ever exists and the members
// below only let the callers compile.
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace Microsoft.FlightSimulator.SimConnect
{
    /// <summary>
    /// Here FLOAT64 is 0 and STRING256 is 1; in the real client the list starts with INVALID and
    /// these two are 4 and 9, so only the names match, not the numbers.
    /// </summary>
    public enum SIMCONNECT_DATATYPE
    {
        FLOAT64,
        STRING256,
    }

    public enum SIMCONNECT_SIMOBJECT_TYPE
    {
        USER,
    }

    public enum SIMCONNECT_PERIOD
    {
        SIM_FRAME = 3,
    }

    [Flags]
    public enum SIMCONNECT_DATA_REQUEST_FLAG
    {
        CHANGED = 1,
    }

    [Flags]
    public enum SIMCONNECT_EVENT_FLAG
    {
        GROUPID_IS_PRIORITY = 16,
    }

    public class SIMCONNECT_RECV
    {
    }

    public class SIMCONNECT_RECV_OPEN : SIMCONNECT_RECV
    {
    }

    public class SIMCONNECT_RECV_EXCEPTION : SIMCONNECT_RECV
    {
        public uint dwException;
        public uint dwSendID;
    }

    public class SIMCONNECT_RECV_SIMOBJECT_DATA : SIMCONNECT_RECV
    {
        public uint dwRequestID;
        public object[] dwData;
    }

    public class SIMCONNECT_RECV_SIMOBJECT_DATA_BYTYPE : SIMCONNECT_RECV_SIMOBJECT_DATA
    {
    }

    public class SimConnect : IDisposable
    {
        public const uint SIMCONNECT_UNUSED = uint.MaxValue;
        public const uint SIMCONNECT_OBJECT_ID_USER = 0;
        public const uint SIMCONNECT_GROUP_PRIORITY_HIGHEST = 1;

        public delegate void RecvOpenEventHandler(SimConnect sender, SIMCONNECT_RECV_OPEN data);
        public delegate void RecvQuitEventHandler(SimConnect sender, SIMCONNECT_RECV data);
        public delegate void RecvExceptionEventHandler(SimConnect sender, SIMCONNECT_RECV_EXCEPTION data);
        public delegate void RecvSimobjectDataEventHandler(SimConnect sender, SIMCONNECT_RECV_SIMOBJECT_DATA data);
        public delegate void RecvSimobjectDataBytypeEventHandler(SimConnect sender, SIMCONNECT_RECV_SIMOBJECT_DATA_BYTYPE data);

        public event RecvOpenEventHandler OnRecvOpen;
        public event RecvQuitEventHandler OnRecvQuit;
        public event RecvExceptionEventHandler OnRecvException;
        public event RecvSimobjectDataEventHandler OnRecvSimobjectData;
        public event RecvSimobjectDataBytypeEventHandler OnRecvSimobjectDataBytype;

        /// <summary>
        /// Throws even while a simulator runs, unlike the real client, which then opens a
        /// connection.
        /// </summary>
        public SimConnect(string szName, IntPtr hWnd, uint UserEventWin32, WaitHandle hEventHandle, uint ConfigIndex)
        {
            throw new COMException("No simulator is running.", unchecked((int)0x80004005));
        }

        public void ReceiveMessage() { }

        public void AddToDataDefinition(Enum DefineID, string DatumName, string UnitsName, SIMCONNECT_DATATYPE DatumType, float fEpsilon, uint DatumID) { }

        public void RegisterDataDefineStruct<T>(Enum dwID) { }

        public void RequestDataOnSimObject(Enum RequestID, Enum DefineID, uint ObjectID, SIMCONNECT_PERIOD Period, SIMCONNECT_DATA_REQUEST_FLAG Flags, uint origin, uint interval, uint limit) { }

        public void RequestDataOnSimObjectType(Enum RequestID, Enum DefineID, uint dwRadiusMeters, SIMCONNECT_SIMOBJECT_TYPE type) { }

        public void MapClientEventToSimEvent(Enum EventID, string EventName) { }

        public void TransmitClientEvent(uint ObjectID, Enum EventID, uint dwData, Enum GroupID, SIMCONNECT_EVENT_FLAG Flags) { }

        public void Dispose() { }
    }
}
