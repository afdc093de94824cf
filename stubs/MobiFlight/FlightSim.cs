// Stand-in for the MobiFlight library's simulator detection: which simulator process runs now,
// found by its process name.
using System.Diagnostics;

namespace MobiFlight
{
    public enum FlightSimType
    {
        NONE,
        MSFS2020,
        MSFS2024,
        XPLANE
    }

    public static class FlightSim
    {
        public static FlightSimType FlightSimType { get; private set; } = FlightSimType.NONE;

        private static readonly (string ProcessName, FlightSimType Type)[] Simulators =
        {
            ("FlightSimulator2024", FlightSimType.MSFS2024),
            ("FlightSimulator", FlightSimType.MSFS2020),
            ("X-Plane", FlightSimType.XPLANE),
        };

        /// <summary>
        /// True while a known simulator runs; FlightSimType then names it, else NONE.
        /// </summary>
        public static bool IsAvailable()
        {
            foreach (var simulator in Simulators)
            {
                var processes = Process.GetProcessesByName(simulator.ProcessName);
                foreach (var process in processes) process.Dispose();
                if (processes.Length > 0)
                {
                    FlightSimType = simulator.Type;
                    return true;
                }
            }
            FlightSimType = FlightSimType.NONE;
            return false;
        }
    }
}
