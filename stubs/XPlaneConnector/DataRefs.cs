// Stand-in for the XPlaneConnector library's dataref list: only the datarefs the callers here
// name, each with its X-Plane path.
namespace XPlaneConnector.DataRefs
{
    public static class DataRefs
    {
        public static DataRefElement Cockpit2GaugesIndicatorsAirspeedKtsPilot => new DataRefElement { DataRef = "sim/cockpit2/gauges/indicators/airspeed_kts_pilot", Units = "knots" };
        public static DataRefElement Cockpit2GaugesIndicatorsAltitudeFtPilot => new DataRefElement { DataRef = "sim/cockpit2/gauges/indicators/altitude_ft_pilot", Units = "feet" };
        public static DataRefElement Cockpit2GaugesIndicatorsPitchVacuumDegPilot => new DataRefElement { DataRef = "sim/cockpit2/gauges/indicators/pitch_vacuum_deg_pilot", Units = "degrees" };
        public static DataRefElement Cockpit2GaugesIndicatorsRadioAltimeterHeightFtPilot => new DataRefElement { DataRef = "sim/cockpit2/gauges/indicators/radio_altimeter_height_ft_pilot", Units = "feet" };
        public static DataRefElement Cockpit2GaugesIndicatorsRollVacuumDegPilot => new DataRefElement { DataRef = "sim/cockpit2/gauges/indicators/roll_vacuum_deg_pilot", Units = "degrees" };
        public static DataRefElement Cockpit2GaugesIndicatorsSlipDeg => new DataRefElement { DataRef = "sim/cockpit2/gauges/indicators/slip_deg", Units = "degrees" };
        public static DataRefElement Cockpit2GaugesIndicatorsVviFpmPilot => new DataRefElement { DataRef = "sim/cockpit2/gauges/indicators/vvi_fpm_pilot", Units = "feet/minute" };
        public static DataRefElement Cockpit2RadiosIndicatorsNav1FlagFromToPilot => new DataRefElement { DataRef = "sim/cockpit2/radios/indicators/nav1_flag_from_to_pilot", Units = "enum" };
        public static DataRefElement Cockpit2RadiosIndicatorsNav1FlagGlideslopeMech => new DataRefElement { DataRef = "sim/cockpit2/radios/indicators/nav1_flag_glideslope_mech", Units = "boolean" };
        public static DataRefElement Cockpit2RadiosIndicatorsNav2FlagGlideslopeMech => new DataRefElement { DataRef = "sim/cockpit2/radios/indicators/nav2_flag_glideslope_mech", Units = "boolean" };
        public static DataRefElement CockpitAutopilotHeadingMag => new DataRefElement { DataRef = "sim/cockpit/autopilot/heading_mag", Units = "degm" };
        public static DataRefElement CockpitGyrosPsiVacIndDegm => new DataRefElement { DataRef = "sim/cockpit/gyros/psi_vac_ind_degm", Units = "degm" };
        public static DataRefElement CockpitMiscAhAdjust => new DataRefElement { DataRef = "sim/cockpit/misc/ah_adjust", Units = "degrees" };
        public static DataRefElement CockpitMiscBarometerSetting => new DataRefElement { DataRef = "sim/cockpit/misc/barometer_setting", Units = "inHg" };
        public static DataRefElement CockpitMiscVacuum => new DataRefElement { DataRef = "sim/cockpit/misc/vacuum", Units = "psi" };
        public static DataRefElement CockpitRadiosAdf1DirDegt => new DataRefElement { DataRef = "sim/cockpit/radios/adf1_dir_degt", Units = "degt" };
        public static DataRefElement CockpitRadiosAdf2DirDegt => new DataRefElement { DataRef = "sim/cockpit/radios/adf2_dir_degt", Units = "degt" };
        public static DataRefElement CockpitRadiosNav1Fromto2 => new DataRefElement { DataRef = "sim/cockpit/radios/nav1_fromto2", Units = "enum" };
        public static DataRefElement CockpitRadiosNav1HdefDot => new DataRefElement { DataRef = "sim/cockpit/radios/nav1_hdef_dot", Units = "dots" };
        public static DataRefElement CockpitRadiosNav1ObsDegm => new DataRefElement { DataRef = "sim/cockpit/radios/nav1_obs_degm", Units = "degm" };
        public static DataRefElement CockpitRadiosNav1VdefDot => new DataRefElement { DataRef = "sim/cockpit/radios/nav1_vdef_dot", Units = "dots" };
        public static DataRefElement CockpitRadiosNav2Fromto2 => new DataRefElement { DataRef = "sim/cockpit/radios/nav2_fromto2", Units = "enum" };
        public static DataRefElement CockpitRadiosNav2HdefDot2 => new DataRefElement { DataRef = "sim/cockpit/radios/nav2_hdef_dot2", Units = "dots" };
        public static DataRefElement CockpitRadiosNav2ObsDegm2 => new DataRefElement { DataRef = "sim/cockpit/radios/nav2_obs_degm2", Units = "degm" };
        public static DataRefElement CockpitSwitchesHSISelector => new DataRefElement { DataRef = "sim/cockpit/switches/HSI_selector", Units = "enum" };
        public static DataRefElement Flightmodel2MiscHasCrashed => new DataRefElement { DataRef = "sim/flightmodel2/misc/has_crashed", Units = "boolean" };
        public static DataRefElement FlightmodelMiscTurnrateRoll => new DataRefElement { DataRef = "sim/flightmodel/misc/turnrate_roll", Units = "deg/sec" };
        public static DataRefElement TimeHobbsTime => new DataRefElement { DataRef = "sim/time/hobbs_time", Units = "seconds" };
        public static DataRefElement TimeTotalRunningTimeSec => new DataRefElement { DataRef = "sim/time/total_running_time_sec", Units = "seconds" };
    }
}
