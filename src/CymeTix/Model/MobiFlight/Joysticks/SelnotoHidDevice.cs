/*
 * Wraps one HID device chosen by vendor id, product id and Index, keeps a stream open to it, and
 * turns incoming input reports into button events. Connect picks the device among all matching
 * devices sorted by path, takes its serial from the braced GUID in that path, and starts an input
 * receiver whose callbacks are marshalled onto the WPF dispatcher before parsing. Each parsed
 * report is compared with the stored State so that only changed buttons raise OnButtonPressed.
 * Light states are staged in SwitchLights through SetState and sent as one 64-byte report by
 * Update, which first reconnects if no stream is open.
 */
using CymeTix.Model.MobiFlight.Joysticks;
using CymeTix.Model.MobiFlight.Joysticks.LanvaDex;
using HidSharp;
using MobiFlight;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace CymeTix.Model.MobiFlight.Joysticks {

    public class SelnotoHidDevice {
        public event ButtonEventHandler OnButtonPressed;
        public event EventHandler OnDisconnected;

        public int VendorId;
        public int ProductId;
        /// <summary>
        /// Set to Default4ByteReport by the constructor; derived classes can swap in another parser
        /// before reports arrive.
        /// </summary>
        protected IReportParser ReportParser { get; set; }

        public string Name {
            get; protected set;
        }
        public string InstanceName {
            get {
                return device?.GetProductName();
            }
        }
        public System.Version FirmwareVersion {
            get {
                return device?.ReleaseNumber;
            }
        }

        public Version FirmwareVersionLatest { get; protected set; } = new Version(0, 0, 0);

        /// <summary>
        /// With no device the null-conditional makes the comparison null &gt;= 2, which is false;
        /// this is the same major-version rule SetBoostMode checks.
        /// </summary>
        public virtual bool SupportsBoostMode {
            get {
                return device?.ReleaseNumber.Major >= 2;
            }
        }

        /// <summary>
        /// Null means not connected; Update and SetBoostMode test it, and Update uses it to trigger
        /// a reconnect.
        /// </summary>
        private HidStream stream;

        protected HidDevice device;
        protected HidSharp.Reports.Input.HidDeviceInputReceiver inputReceiver;
        /// <summary>
        /// Last parsed state, null until the first report, which UpdateButtons treats as the
        /// initial snapshot.
        /// </summary>
        protected JoystickState State;

        public Guid Serial { get; protected set; }

        /// <summary>
        /// Index is the position among the connected devices with matching VID and PID, ordered by device path
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Keyed by light name; each entry's Byte and Bit give where its State is ORed into the
        /// output report built by Update.
        /// </summary>
        public Dictionary<string, SwitchLight> SwitchLights = new Dictionary<string, SwitchLight>();

        public SelnotoHidDevice() {
            ReportParser = new Default4ByteReport();
        }

        public bool HasLatestFirmware {
            get {
                return FirmwareVersion >= FirmwareVersionLatest;
            }
        }

        /// <summary>
        /// When fewer than Index + 1 devices match, the list indexer throws and the catch below
        /// logs it and returns false.
        /// </summary>
        public bool Connect() {
            try {
                var foundDevice = DeviceList.Local.GetHidDevices()
                    .ToList()
                    .FindAll(d =>
                        d.VendorID == VendorId &&
                        d.ProductID == ProductId)
                    .OrderBy(d => d.DevicePath)
                    .ToList()[Index];

                // A different device than the one held means the old stream is closed and cleared
                // before the new one is opened.
                if (foundDevice != device) {
                    Log.Instance.log($"SELNOTO HID found with VID:{VendorId:X4} and PID:{ProductId:X4}", LogSeverity.Info);
                    if (stream != null) {
                        stream.Close();
                        stream = null;
                        device = null;
                    }
                }

                if (foundDevice == null) {
                    Log.Instance.log($"no SELNOTO HID found with VID:{VendorId:X4} and PID:{ProductId:X4}", LogSeverity.Info);
                    return false;
                }

                // The device is stored before the serial is parsed, so a FormatException leaves
                // device set with no stream opened, and Connect returns false through the catch.
                device = foundDevice;

                // Extract serial from device path
                Serial = ExtractSerialFromDevicePath(device.DevicePath);

                stream = foundDevice.Open();

                var reportDescriptor = foundDevice.GetReportDescriptor();
                inputReceiver = reportDescriptor.CreateHidDeviceInputReceiver();
                inputReceiver.Received += InputReceiver_Received;
                inputReceiver.Start(stream);

                return true;
            }
            catch (Exception e) {
                Log.Instance.log(e.Message, LogSeverity.Error);
            }

            return false;
        }

        /// <summary>
        /// Takes the text between the first '{' and the next '}'. For a path ending in
        /// #{ba4ef7e2-bb8b-46e1-ba83-02e4cd48e3f3}, that GUID is returned. With no '{', startIndex
        /// is -1 and the startIndex &gt;= 0 test rejects the result even if a '}' exists.
        /// </summary>
        private Guid ExtractSerialFromDevicePath(string devicePath) {
            // Device path format: \\?\hid#{vid}_{pid}#...#{serial}#{guid}#
            // Example: \\?\hid#vid_2020&pid_0800#6&1050bade&0&0000#{ba4ef7e2-bb8b-46e1-ba83-02e4cd48e3f3}
            // The GUID in braces {} is the serial number
            
            int startIndex = devicePath.IndexOf('{');
            int endIndex = devicePath.IndexOf('}', startIndex + 1);
            
            if (startIndex >= 0 && endIndex > startIndex) {
                string guidString = devicePath.Substring(startIndex + 1, endIndex - startIndex - 1);
                if (Guid.TryParse(guidString, out Guid serial)) {
                    return serial;
                }
            }
            
            // If we can't extract a valid GUID, throw an exception
            // This will prevent the device from being connected with an invalid serial
            throw new FormatException("Device path does not contain a valid GUID serial number.");
        }

        /// <summary>
        /// Unsubscribes before closing so no further reports reach this object; device is kept, so
        /// the next Connect compares against it.
        /// </summary>
        public void Disconnect() {
            try {
                if (inputReceiver != null) {
                    inputReceiver.Received -= InputReceiver_Received;
                    inputReceiver = null;
                }
                if (stream != null) {
                    stream.Close();
                    stream = null;
                }
            }
            catch (Exception e) {
                Log.Instance.log(e.Message, LogSeverity.Error);
            }

        }

        /// <summary>
        /// Invoke is synchronous, so the receiver's thread waits until the UI thread has parsed the
        /// reports; with no current WPF application nothing is read here.
        /// </summary>
        private void InputReceiver_Received(object sender, EventArgs e) {
            try {
                var dispatcher = System.Windows.Application.Current?.Dispatcher;
                if (dispatcher != null) {
                    dispatcher.Invoke(() => OnInputReceiverReceived(sender, e));
                }
            } catch (TaskCanceledException) {
                Log.Instance.log($"Input receiver dispatch canceled for device {this.Name} - application may be shutting down", LogSeverity.Debug);
            } catch (Exception ex) {
                // Log but don't rethrow to prevent cascade failures
                Log.Instance.log($"Error dispatching input receiver event for device {this.Name}: {ex.Message}", LogSeverity.Error);
            }
        }

        /// <summary>
        /// TryRead fills the 5-byte buffer one report at a time, and the loop drains every queued
        /// report, diffing each against the previous State before storing it.
        /// </summary>
        protected virtual void OnInputReceiverReceived(object sender, EventArgs e) {
            var receiver = sender as HidSharp.Reports.Input.HidDeviceInputReceiver;

            byte[] data = new byte[5];

            try {
                while (receiver.TryRead(data, 0, out var report)) {

                    var newState = ReportParser.Parse(data).ToJoystickState();

                    UpdateButtons(newState);

                    State = newState;
                }
            } catch (Exception e2) {
                Log.Instance.log(e2.Message, LogSeverity.Error);
            }
        }

        private bool StateExists() {
            return (State != null);
        }

        /// <summary>
        /// A button raises an event when there is no previous state or its value differs. On the
        /// first report only pressed buttons fire, since State is still null. Value is inverted: 0
        /// when pressed, 1 when released. Example: Buttons[3] false before and true now gives
        /// DeviceId Button3 with Value 0.
        /// </summary>
        protected void UpdateButtons(JoystickState newState) {
            for (int bIndex = 0; bIndex < newState.Buttons.Length; bIndex++) {
                if (!StateExists() ||
                    (State.Buttons.Length < bIndex) ||
                    (State.Buttons[bIndex] != newState.Buttons[bIndex])) {
                    // only store the changed buttons to find out, which 
                    // button has been pressed
                    bool pressed = newState.Buttons[bIndex];

                    // special for creation when we have an empty 
                    // State object
                    if (pressed || State != null) {
                        OnButtonPressed?.Invoke(this,
                          new InputEventArgs() {
                              Name = Name,
                              DeviceId = $"Button{bIndex}",
                              DeviceLabel = $"Button{bIndex}",
                              ControllerIndex = Index,
                              Type = DeviceType.Button,
                              Value = pressed ? 0 : 1,
                          });
                    }
                }
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown name. Any nonzero value becomes 1, so the
        /// shift in Update sets a single bit. Nothing is sent until Update runs.
        /// </summary>
        public void SetState(string name, byte value) {
            SwitchLights[name].State = (byte)(value > 0 ? 1 : 0);
        }

        /// <summary>
        /// The buffer is rebuilt on every call, so lights whose State is 0 leave their bit cleared.
        /// Example: a light with Byte 2, Bit 3 and State 1 gives buf[2] |= 0x08. A Byte of 64 or
        /// more throws outside the try block.
        /// </summary>
        public void Update() {
            // If stream is null, try to reconnect first
            if (stream == null) {
                Connect();
            }
            
            // Connect may have failed, so the stream is checked again before writing.
            if (stream == null)
                return;

            byte[] buf = new byte[64];
            buf[0] = 0x1; // required

            foreach (KeyValuePair<string, SwitchLight> entry in SwitchLights) {
                buf[entry.Value.Byte] |= (byte)(entry.Value.State << entry.Value.Bit);
            }

            try {
                stream.Write(buf);
            } catch (Exception e) {
                Log.Instance.log(e.Message, LogSeverity.Error);
            }
        }

        /// <summary>
        /// Being async void, callers cannot await it or see its exceptions, so every failure is
        /// caught and logged inside. A non-null stream implies device is set, because Connect
        /// assigns device before opening the stream.
        /// </summary>
        internal async void SetBoostMode(bool boostModeEnabled) {
            if (stream == null)
                return;

            if (device.ReleaseNumber.Major < 2) {
                Log.Instance.log($"Device {this.Name} does not support boost mode", LogSeverity.Warn);
                return;
            }

            try {
                byte[] buf = new byte[64];
                buf[0] = 0x2; // required
                buf[1] = boostModeEnabled ? (byte)0x0A : (byte)0x07;

                // Add timeout to prevent indefinite blocking
                using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                // The token cancels after five seconds. After ConfigureAwait(false) the code that
                // follows, including clearing stream below, may run off the UI thread. A cleared
                // stream makes the next Update reconnect.
                await stream.WriteAsync(buf, cts.Token).ConfigureAwait(false);
            } catch (TaskCanceledException ex) {
                Log.Instance.log($"Boost mode operation timed out or was canceled for device {this.Name}: {ex.Message}", LogSeverity.Warn);
            } catch (ObjectDisposedException ex) {
                Log.Instance.log($"Stream was disposed for device {this.Name}: {ex.Message}", LogSeverity.Warn);
                // Null out stream so it can be reconnected
                stream = null;
            } catch (Exception e) {
                Log.Instance.log($"Error setting boost mode for device {this.Name}: {e.Message}", LogSeverity.Error);
            }
        }

        /// <summary>
        /// Returns 0.0.0 as the base value for derived classes to override.
        /// </summary>
        protected virtual Version DetermineLatestFirmwareVersion() {
            return new Version(0, 0, 0);
        }
    }
}
