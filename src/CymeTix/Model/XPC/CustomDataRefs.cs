/*
 * Supplies X-Plane datarefs as DataRefElement values, each pairing a dataref path with its unit
 * string for the gauge windows. Each property is expression-bodied, so every read builds a new
 * element and a caller changing one leaves the others untouched.
 */
using XPlaneConnector;

namespace CymeTix.Model.XPC
{
    /// <summary>
    /// X-Plane datarefs the gauge windows read that the connector's list lacks; an array dataref
    /// names its element by index, the first engine or tank at 0.
    /// </summary>
    public static class CustomDataRefs
    {
        public static DataRefElement eng1Rpm => new DataRefElement { DataRef = "sim/cockpit2/engine/indicators/engine_speed_rpm[0]", Units = "rpm" };
        public static DataRefElement Egt_0 => new DataRefElement { DataRef = "sim/cockpit2/engine/indicators/EGT_deg_C[0]", Units = "degrees C" };
        public static DataRefElement Cylinder_0 => new DataRefElement { DataRef = "sim/cockpit2/engine/indicators/CHT_deg_C[0]", Units = "degrees C" };
        /// <summary>
        /// Bus, battery and generator readings also take element 0 of their arrays, so only the
        /// first of each is read.
        /// </summary>
        public static DataRefElement Bus1 => new DataRefElement { DataRef = "sim/cockpit2/electrical/bus_volts[0]", Units = "volts" };
        public static DataRefElement Batt_Volts => new DataRefElement { DataRef = "sim/cockpit2/electrical/battery_voltage_actual_volts[0]", Units = "volts" };
        public static DataRefElement Alt_Amps => new DataRefElement { DataRef = "sim/cockpit2/electrical/generator_amps[0]", Units = "amps" };
        /// <summary>
        /// The unit is kilograms per second, as the path ends in kg_sec; the element itself does no
        /// conversion.
        /// </summary>
        public static DataRefElement FuelFlow_EngineOne => new DataRefElement { DataRef = "sim/cockpit2/engine/indicators/fuel_flow_kg_sec[0]", Units = "kg/s" };
        /// <summary>
        /// Scalar datarefs like this one carry no index suffix.
        /// </summary>
        public static DataRefElement XP_DH_FEET => new DataRefElement { DataRef = "sim/cockpit/misc/radio_altimeter_minimum", Units = "feet" };
        public static DataRefElement XP_TAS => new DataRefElement { DataRef = "sim/cockpit2/temperature/outside_air_temp_degc", Units = "degrees C" };
        public static DataRefElement nav1_horizontal_flag => new DataRefElement { DataRef = "sim/cockpit2/radios/indicators/nav1_display_horizontal", Units = "boolean" };
        public static DataRefElement nav1_vertical_flag => new DataRefElement { DataRef = "sim/cockpit2/radios/indicators/nav1_display_vertical", Units = "boolean" };
        public static DataRefElement nav2_horizontal_flag => new DataRefElement { DataRef = "sim/cockpit2/radios/indicators/nav2_display_horizontal", Units = "boolean" };
        /// <summary>
        /// Element 0 of each engine indicator array; a second engine would be index 1.
        /// </summary>
        public static DataRefElement Cockpit2EngineIndicatorsMPRInHg_Eng1 => new DataRefElement { DataRef = "sim/cockpit2/engine/indicators/MPR_in_hg[0]", Units = "inHg" };
        public static DataRefElement EngineOilTempC_Eng1 => new DataRefElement { DataRef = "sim/cockpit2/engine/indicators/oil_temperature_deg_C[0]", Units = "degrees C" };
        public static DataRefElement EngineOilPressurePsi_Eng1 => new DataRefElement { DataRef = "sim/cockpit2/engine/indicators/oil_pressure_psi[0]", Units = "psi" };
        public static DataRefElement EngineFuelPressurePsi_Eng1 => new DataRefElement { DataRef = "sim/cockpit2/engine/indicators/fuel_pressure_psi[0]", Units = "psi" };
        /// <summary>
        /// Both tanks read the same fuel_quantity array, index 0 here and index 1 on the next line,
        /// in kilograms.
        /// </summary>
        public static DataRefElement LeftTank_Qty => new DataRefElement { DataRef = "sim/cockpit2/fuel/fuel_quantity[0]", Units = "kg" };
        public static DataRefElement RightTank_Qty => new DataRefElement { DataRef = "sim/cockpit2/fuel/fuel_quantity[1]", Units = "kg" };
    }
}
