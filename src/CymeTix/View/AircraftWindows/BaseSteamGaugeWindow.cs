/*
 * Base WPF window for steam-gauge displays that connects to either MSFS through SimConnect or
 * X-Plane through a UDP connector, chosen from FlightSim.FlightSimType. Start picks the path: for
 * X-Plane it restarts a one-second detection timer that creates the connector until IsRunningClock
 * becomes positive; for MSFS it hooks the window's message loop and opens SimConnect, which posts
 * WM_USER_SIMCONNECT messages that WndProc turns into ReceiveMessage calls. A timer near 30 Hz
 * requests user-aircraft data on each tick, and replies reach subclasses through the virtual
 * OnRecvSimobjectDataBytype hook. A crash flag fed by X-Plane starts a reset timer that clears it,
 * and Stop tears down whichever connection matches ActiveSimType.
 */
using Microsoft.FlightSimulator.SimConnect;
using Microsoft.Win32;
using MobiFlight;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using WpfScreenHelper;

namespace CymeTix.View.AircraftWindows
{
    public class BaseSteamGaugeWindow : Window, ISteamGaugeWindow
    {
        /// <summary>
        /// WM_USER (0x0400) plus 2; passed to the SimConnect constructor and matched in WndProc, so
        /// both places must use the same value.
        /// </summary>
        private const int WM_USER_SIMCONNECT = 0x0402;
        private DispatcherTimer Detection_timer = new DispatcherTimer();
        /// <summary>
        /// Drives onTimerTick; it is stopped when a SimConnect request or receive throws.
        /// </summary>
        private DispatcherTimer timer = new DispatcherTimer();
        /// <summary>
        /// Only started while Crashed is set; its tick clears Crashed and then stops itself.
        /// </summary>
        private DispatcherTimer resetTimer = new DispatcherTimer();
        public WpfScreenHelper.Enum.WindowPositions WindowPosition { get; set; } = WpfScreenHelper.Enum.WindowPositions.Left;
        public Screen CurrentScreen
        {
            get
            {
                // Uses the window centre, truncated to whole pixels: Left 100 and Width 301 give
                // 100 + 150.5 = 250.5, which becomes 250.
                return Screen.FromPoint(new System.Windows.Point((int)(Left + (Width / 2)), (int)(Top + (Height / 2))));
            }
        }

        public event EventHandler DisplaySettingsChanged;

        /// <summary>
        /// Zero means X-Plane is not yet confirmed running; while it stays zero, every detection
        /// tick replaces the connector.
        /// </summary>
        protected double IsRunningClock = 0;
        protected FlightSimType ActiveSimType;

        private XPlaneConnector.XPlaneConnector connector = null;

        protected SimConnect my_simconnect = null;

        /// <summary>
        /// These IDs are passed to RequestDataOnSimObjectType; a data definition for Struct1 must
        /// be registered with SimConnect before the request returns data.
        /// </summary>
        protected enum DATA_REQUESTS
        {
            REQUEST_1 = 0
        };
        protected enum DEFINITIONS
        {
            Struct1 = 0
        };
        protected enum REQUEST
        {
            Dummy = 0
        };

        private IntPtr hWnd = new IntPtr(0);
        private HwndSource handleSource;

        protected bool IsMSFSRunning = false;

        protected bool Crashed = false;

        /// <summary>
        /// Both timers start at once; the data timer does nothing until my_simconnect exists, and
        /// the detection tick acts only when X-Plane is detected.
        /// </summary>
        public BaseSteamGaugeWindow() : base()
        {
            SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
            Closed += Window_Closed;

            Detection_timer.Interval = TimeSpan.FromSeconds(1);
            Detection_timer.Tick += Detection_timer_Tick;

            Detection_timer.Start();
            timer.Interval = TimeSpan.FromMilliseconds(33.33); // 30 Hz
            timer.Tick += timer_Tick;
            timer.Start();

            LocationChanged += (s, e) =>
            {
                //https://stackoverflow.com/questions/3813763/c-sharp-wpf-window-zorder-how-to-bring-a-window-to-front
                // It's needed to prevent the window to be TopMost through the other windows
                Topmost = false;
                Topmost = true;
                Topmost = false;
            };
            Loaded += (s, e) =>
            {
                // It's needed to prevent the window to be resized
                ResizeMode = ResizeMode.NoResize;
            };
        }


        void Detection_timer_Tick(object sender, EventArgs e)
        {
            if (FlightSim.IsAvailable())
            {
                var newSim = FlightSim.FlightSimType;

                if (newSim == FlightSimType.XPLANE)
                {
                    // The connector is only started while IsRunningClock is 0; each start replaces
                    // the earlier connector.
                    if (IsRunningClock == 0) StartXplaneStuff();
                    if (IsRunningClock > 0)
                    {
                        // Stopping detection here keeps the working connector from being replaced;
                        // Start restarts the timer.
                        Detection_timer.Stop();
                        ActiveSimType = newSim;
                    }
                }
            }
        }

        private void ResetValues()
        {
            if (Crashed)
            {
                resetTimer.Interval = TimeSpan.FromSeconds(1);
                resetTimer.Interval = TimeSpan.FromMilliseconds(33.33);
                // ResetValues runs on every data tick while Crashed is set, so removing the
                // handler before adding it keeps exactly one subscription.
                resetTimer.Tick -= resettimer_Tick;
                resetTimer.Tick += resettimer_Tick;
                resetTimer.Start();
            }
            else if (!Crashed && !timer.IsEnabled)
            {
                timer.Start();
            }
        }

        void timer_Tick(object sender, EventArgs e)
        {
            onTimerTick();
        }

        void resettimer_Tick(object sender, EventArgs e)
        {
            OnResetTimerTick();
        }

        protected virtual void OnResetTimerTick()
        {
            if (Crashed)
            {
                Crashed = false;
                resetTimer.Stop();
            }
        }

        /// <summary>
        /// Returns early without a SimConnect instance; after any exception from the request, the
        /// timer is stopped so it does not throw on every tick.
        /// </summary>
        protected virtual void onTimerTick()
        {
            if (my_simconnect == null) return;
            ResetValues();
            try
            {
                // A radius of 0 asks only for the user aircraft; the reply arrives later through
                // ReceiveMessage in WndProc, not as a return value.
                my_simconnect.RequestDataOnSimObjectType(DATA_REQUESTS.REQUEST_1, DEFINITIONS.Struct1, 0, SIMCONNECT_SIMOBJECT_TYPE.USER);
            }
            catch { timer.Stop(); }
        }

        /// <summary>
        /// handled is never set and IntPtr.Zero is returned, so WPF still processes every message,
        /// including the SimConnect one.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_USER_SIMCONNECT)
            {
                if (my_simconnect != null)
                {
                    try
                    {
                        my_simconnect.ReceiveMessage();
                    }
                    catch { timer.Stop(); }
                }
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// These explicit interface members forward to the Window's own members, so code holding
        /// only ISteamGaugeWindow can show, move and hook the window; Width and Height are
        /// read-only through it.
        /// </summary>
        void ISteamGaugeWindow.Show()
        {
            this.Show();
        }

        void ISteamGaugeWindow.Hide()
        {
            this.Hide();
        }

        double ISteamGaugeWindow.Left { get => Left; set => Left = value; }
        double ISteamGaugeWindow.Top { get => Top; set => Top = value; }
        double ISteamGaugeWindow.Width { get => Width; }
        double ISteamGaugeWindow.Height { get => Height; }
        ResizeMode ISteamGaugeWindow.ResizeMode { get => ResizeMode; set => ResizeMode = value; }

        event EventHandler ISteamGaugeWindow.LocationChanged
        {
            add => LocationChanged += value;
            remove => LocationChanged -= value;
        }

        /// <summary>
        /// EnsureHandle creates the Win32 handle even before the window is shown, so SimConnect has
        /// a window to post its messages to.
        /// </summary>
        private void GetHandle()
        {
            WindowInteropHelper wih = new WindowInteropHelper(this);
            hWnd = wih.EnsureHandle();
            handleSource = HwndSource.FromHwnd(hWnd);
            // The handle stays the same across starts, so a hook from an earlier start is removed.
            handleSource.RemoveHook(WndProc);
            handleSource.AddHook(WndProc);
        }

        /// <summary>
        /// The X-Plane path resets IsRunningClock so detection builds a new connector; MSFS
        /// connects at once, and any other sim type does nothing.
        /// </summary>
        public virtual void Start()
        {
            ActiveSimType = FlightSim.FlightSimType;

            if (ActiveSimType == FlightSimType.XPLANE)
            {
                IsRunningClock = 0;
                Detection_timer.Start();
                return;
            }

            if (SimIsMsfs())
            {
                StartMsfsConnect();
            }
        }

        protected bool SimIsMsfs()
        {
            return ActiveSimType == FlightSimType.MSFS2020 || ActiveSimType == FlightSimType.MSFS2024;
        }

        /// <summary>
        /// Acts on the sim type saved by Start; 5000 is passed to the connector's own Stop.
        /// </summary>
        public virtual void Stop()
        {
            if (ActiveSimType == FlightSimType.XPLANE)
            {
                connector?.Stop(5000);
                connector = null;
                return;
            }

            if (SimIsMsfs()) StopMsfsConnect();
        }

        protected void StopMsfsConnect()
        {
            IsMSFSRunning = false;
            CloseConnection();
        }

        protected void StartMsfsConnect()
        {
            // Start calls are serialised, and an existing connection is closed first, so only one
            // SimConnect instance is live at a time.
            lock (this)
            {
                if (my_simconnect != null) StopMsfsConnect();

                GetHandle();
                try
                {
                    IsMSFSRunning = true;
                    my_simconnect = new SimConnect("Simconnect - SELNOTO Launcher SteamGauges", hWnd, WM_USER_SIMCONNECT, null, 0);
                    initDataRequest();
                }
                catch (COMException e)
                {
                    IsMSFSRunning = false;
                    Log.Instance.log("Sim refused the connection. Exception: " + e.Message, LogSeverity.Warn);
                    return;
                }
                catch (Exception e)
                {
                    IsMSFSRunning = false;
                    Log.Instance.log("Unable to connect to sim. Exception: " + e.Message, LogSeverity.Error);
                }
            }
        }

        /// <summary>
        /// Runs right after the SimConnect object is built; an override that skips the base call
        /// leaves OnRecvSimobjectDataBytype unsubscribed, so it would never fire.
        /// </summary>
        protected virtual void initDataRequest()
        {
            my_simconnect.OnRecvOpen += new SimConnect.RecvOpenEventHandler(SimConnect_OnRecvOpen);
            my_simconnect.OnRecvQuit += new SimConnect.RecvQuitEventHandler(Simconnect_OnRecvQuit);
            my_simconnect.OnRecvException += new SimConnect.RecvExceptionEventHandler(Simconnect_OnRecvException);
            my_simconnect.OnRecvSimobjectDataBytype += simconnect_OnRecvSimobjectDataBytype;
        }

        protected virtual void Simconnect_OnRecvException(SimConnect sender, SIMCONNECT_RECV_EXCEPTION data)
        {

        }

        protected virtual void SimConnect_OnRecvOpen(SimConnect sender, SIMCONNECT_RECV_OPEN data)
        {
        }

        protected virtual void Simconnect_OnRecvQuit(SimConnect sender, SIMCONNECT_RECV data)
        {
        }

        /// <summary>
        /// The private handler forwards to the virtual method, so subclasses can override it
        /// without touching the event subscription.
        /// </summary>
        private void simconnect_OnRecvSimobjectDataBytype(SimConnect sender, SIMCONNECT_RECV_SIMOBJECT_DATA_BYTYPE data)
        {
            OnRecvSimobjectDataBytype(sender, data);
        }

        protected virtual void OnRecvSimobjectDataBytype(SimConnect sender, SIMCONNECT_RECV_SIMOBJECT_DATA_BYTYPE data)
        {
        }

        /// <summary>
        /// Clearing the field after Dispose makes later ticks and WndProc skip the closed
        /// connection.
        /// </summary>
        private void CloseConnection()
        {
            if (my_simconnect != null)
            {
                my_simconnect.Dispose();
                my_simconnect = null;
            }

        }

        /// <summary>
        /// Any earlier connector is stopped first; the new one talks to port 49000 on the local
        /// machine, and subscriptions are added after Start.
        /// </summary>
        protected virtual void StartXplaneStuff()
        {
            connector?.Stop(5000);
            connector = new XPlaneConnector.XPlaneConnector("127.0.0.1", 49000);
            connector.Start();
            DataSource(connector);
        }

        protected virtual void DataSource(XPlaneConnector.XPlaneConnector connector)
        {
            // Convert.ToBoolean maps zero to false and any nonzero value to true, and a true value
            // makes ResetValues start the reset timer.
            connector.Subscribe(XPlaneConnector.DataRefs.DataRefs.Flightmodel2MiscHasCrashed, 60, (element, value) => { Crashed = Convert.ToBoolean(value); });
        }

        protected Screen[] GetScreens()
        {
            return Screen.AllScreens.ToArray();
        }

        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            // Re-raises the event with this window as sender, so listeners can tell which window's
            // screens to recheck.
            DisplaySettingsChanged?.Invoke(this, EventArgs.Empty);
        }
        private void Window_Closed(object sender, EventArgs e)
        {
            // SystemEvents.DisplaySettingsChanged is a static event, so without this
            // unsubscription it would keep the closed window alive.
            SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
        }
    }
}
