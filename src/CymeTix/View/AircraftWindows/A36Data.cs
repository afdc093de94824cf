using System.Runtime.InteropServices;

namespace CymeTix.View.AircraftWindows
{
    /// <summary>
    /// The SimConnect data of the A36 window, filled by position: the fields follow the
    /// AddToDataDefinition calls of A36.initDataRequest in their order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct A36Data
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string title;
        public double airspeed; // AIRSPEED INDICATED
        public double alt; // INDICATED ALTITUDE
        public double baro; // KOHLSMAN SETTING HG
        public double vac_adi_bank; // ATTITUDE INDICATOR BANK DEGREES
        public double vac_adi_pitch; // ATTITUDE INDICATOR PITCH DEGREES
        public double rpm; // GENERAL ENG RPM:1
        public double vac_hdg; // PLANE HEADING DEGREES GYRO:1
        public double hdg_bug; // AUTOPILOT HEADING LOCK DIR:1
        public double vs; // VERTICAL SPEED:1
        public double slip_deg; // TURN COORDINATOR BALL
        public double turn_rate; // TURN INDICATOR RATE
        public double nav_obs2; // NAV OBS:2
        public double nav_cdi2; // NAV CDI:2
        public double nav_obs1; // NAV OBS:1
        public double nav_cdi1; // NAV CDI:1
        public double nav_vdot1; // NAV GSI:1
        public double nav_vdot2; // NAV GSI:2
        public double nav_source1; // GPS DRIVES NAV1:1
        public double nav_obsGPS1; // GPS CDI NEEDLE:1
        public double nav_tofrom1; // NAV TOFROM:1
        public double nav_tofrom2; // NAV TOFROM:2
        public double sucction_pressure_inHg; // SUCTION PRESSURE
        public double att_pos; // ATTITUDE BARS POSITION
        public double tas_calibration_temp_c; // AIRSPEED TRUE CALIBRATE
        public double time; // ANIMATION DELTA TIME
        public double nav_GPS_VDOT; // GPS GSI NEEDLE
        public double nav_TF_FLAGS; // HSI TF FLAGS
        public double nav_GPS_VDOT2; // GPS GSI NEEDLE:1
        public double nav_GPS_VDOT2_unused; // GPS GSI NEEDLE:1 (requested twice; nothing reads this copy)
        public double nav_source2; // L:AS430_CDI_Source_1
        public double nav1_glideslope_flag; // HSI GSI NEEDLE VALID:1
        public double nav1_cdi_flag; // HSI CDI NEEDLE VALID:1
        public double oilc_temp; // ENG OIL TEMPERATURE:1
        public double oil_press_psi; // ENG OIL PRESSURE:1
        public double fuel_press_psi; // GENERAL ENG FUEL PRESSURE:1
        public double left_fuel_quantity; // FUEL LEFT QUANTITY:1
        public double right_fuel_quantity; // FUEL RIGHT QUANTITY:1
        public double ManiFoldPressure_inHgs; // ENG MANIFOLD PRESSURE:1
        public double cht1; // RECIP ENG CYLINDER HEAD TEMPERATURE:1
        public double egt1; // ENG EXHAUST GAS TEMPERATURE:1
        public double Main_Volts; // ELECTRICAL BATTERY BUS VOLTAGE:1
        public double Alt_Amps; // ELECTRICAL GENALT BUS AMPS:1
        public double ADF1_Degree_MSFS; // ADF RADIAL:1
        public double ADF2_Degree_MSFS; // ADF RADIAL:2
        public double FuelFlow_Gph_Msfs; // ENG FUEL FLOW GPH:1
        public double RadioAltitude; // RADIO HEIGHT
        public double DH; // DECISION HEIGHT
    }
}
