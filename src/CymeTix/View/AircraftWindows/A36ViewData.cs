using System;
using System.Linq;

namespace CymeTix.View.AircraftWindows
{
    // This class is used for storing the translated data after reading the bytes and as much as posible
    // to avoid simvar name errors that might occur. 
    // Its the place where bytes are converted from SimConnect data structs 
    // to some .NET object we can use in our MVVM pattern. 
 

    public class A36ViewData
    {
        public String Title = "";  //  not a simvar yet, but has become important in all C172 work. 
        public double airspeed;
        public double RPM;
        /// <summary>
        /// The float literal widens to a double slightly above 29.92; CreateFromSimConnect always
        /// replaces it with the sim value.
        /// </summary>
        public double BARO = 29.92f;
        public double VS;
        public double ALT;
        public double NAV1SOURCE; // Autopilot Nav for NAV1 or GPS
        public double NAV1COURSE; // Autopilot OBS for GPS or NAV1. In any case, same value. 
        public double NAV1HDOT; // Nav1 or GPS vertical distance. Used in autopilot.
        public double NAV1VDOT;
        public double NAV2SOURCE; // Autopilot Nav for NAV1 or GPS
        public double NAV2COURSE; // Autopilot OBS for GPS or NAV1. In any case, same value. 
        public double NAV2HDOT; // Nav1 or GPS vertical distance. Used in autopilot.
        public double NAV2VDOT;
        public double VOR1State; // to / from
        public double VOR2State; // to / from
        public bool Crashed;
        public double RateOfTurn;
        public double SlipDeg;
        public double VACROLL; // G1000AI_ROLL - the roll of the vacuum powered gyro.
        public double VACPITCH; // G1000AI_PITCH - the pitch of the vacuum powered gyro.
        public double VACHDG; // G1000 Mag Heading - useful for converting git heading bug values to same plane in sim.
        public double HDGBUG; // Autopilot Heading Bug displayed on split HSI and gyro compass. 
        public bool ReceiveGS_NAV1; // Autopilot receiving glidelope
        public bool ReceiveGS_NAV2;
        public double VacPsi; // new G1000/350 needle values
        public double VacinHg; // The suction provided by the vacuum pump calcaulted the amount of fresh air through a D-size orifice 
                           // (see the vacuum pump unit error section for more details).
        public double AttitudePosition;
        public double NAV1HorizontalFlagIsVisible; // used to for antena icons in glass cockpit
        public double Nav1VerticalFlagIsVisible; // used to for antena icons in glass cockpit
        public double Nav2HorizontalFlagIsVisible; // used to for antena icons in glass cockpit
        public double IsRunningClock; // neeed for some simconnect messages to add variables are incremented
        public double NAV1_TF_FLAGS; // a field to indicate TO FROM from light. Not really working yet.
        public double NAV2_TF_FLAGS; // a field to indicate TO FROM from light. Not really working yet.
        // oil, fuel and engine gauges.
        /// <summary>
        /// Degrees Celsius Oil temperature setting on the gauge.
        /// </summary>
        public double oil_temp_c;
        public double oil_press_psi;
        public double fuel_psi;
        public double left_fuel_qty_Gallons;
          
        public double right_fuel_qty_Gallons;
         
        public double ManiFoldPressure_inHg;
        public double CHT1;
        public double EGT1;
        public double Volts;
        public double Alternator_Amps;
        /// <summary>
        /// CreateFromSimConnect never sets this, so instances it returns always keep true.
        /// </summary>
        public bool TurnCordHasPower = true;
        public double ADF1_Degs;
        public double ADF2_Degs;
        public double FuelFlow_Gph;
        public double radio_altimiter;
        public double DecisionHeight;
        /// <summary>
        /// The default of 15 only holds for instances built outside CreateFromSimConnect, which
        /// overwrites it.
        /// </summary>
        public double TasTemp = 15;
        public double HobbsTime;

        // returns the instance of A36ViewData that is ready for use in our WPF datacontext.
        public static A36ViewData CreateFromSimConnect(A36Data struct1, double navSource1, double navSource2)
        {
            A36ViewData viewData = new A36ViewData(); // initialize the return value
            viewData.Title = struct1.title;
            viewData.VOR1State = struct1.nav_tofrom1;
            viewData.VOR2State = struct1.nav_tofrom2;
            viewData.airspeed = struct1.airspeed;
            viewData.ALT = struct1.alt;
            viewData.BARO = struct1.baro;
            viewData.VACROLL = struct1.vac_adi_bank;
            viewData.VACPITCH = struct1.vac_adi_pitch;
            viewData.RPM = struct1.rpm;
            viewData.VACHDG = struct1.vac_hdg;
            viewData.HDGBUG = struct1.hdg_bug;
            viewData.VS = struct1.vs;
            // Negates and scales the sim slip so the ball moves the opposite way; a slip of 2
            // degrees becomes -11.
            viewData.SlipDeg = struct1.slip_deg * -5.5;
            // A turn rate of 0.05 becomes 20.
            viewData.RateOfTurn = struct1.turn_rate * 400.00;  // Multiplier to behave like the G1000
            viewData.NAV2COURSE = struct1.nav_obs2;
            // Fallback horizontal deviation; the source branches below replace it when NAV2SOURCE
            // is 0 or 1.
            viewData.NAV2HDOT = struct1.nav_cdi2;
            viewData.NAV1COURSE = struct1.nav_obs1;
            // Fallback vertical deviation; the source branches below replace it when the source is
            // 0 or 1.
            viewData.NAV1VDOT = struct1.nav_vdot1;
            // Must be assigned before the NAV1 source checks below, which test this field rather
            // than the struct.
            viewData.NAV1SOURCE = struct1.nav_source1;
            viewData.VacinHg = struct1.sucction_pressure_inHg;
            viewData.TasTemp = struct1.tas_calibration_temp_c;
            viewData.AttitudePosition = struct1.att_pos;
            viewData.IsRunningClock = struct1.time;
            viewData.NAV1_TF_FLAGS = struct1.nav_TF_FLAGS;


            // The deviation is taken from whichever NAV source is selected,
            // so the consumer gets NAV or GPS deviation alike.
            if (viewData.NAV1SOURCE == 0.0)
            {
                viewData.NAV1HDOT = struct1.nav_cdi1;
                viewData.NAV1VDOT = struct1.nav_vdot1;
            }

            // A source that is neither exactly 0 nor exactly 1 skips both branches, leaving
            // NAV1HDOT at 0 and NAV1VDOT at nav_vdot1.
            if (viewData.NAV1SOURCE == 1.0)
            {
                viewData.NAV1HDOT = struct1.nav_obsGPS1;
                viewData.NAV1VDOT = struct1.nav_GPS_VDOT;
            }

            // Must be assigned before the NAV2 source checks that test it.
            viewData.NAV2SOURCE = struct1.nav_source2;
            if (viewData.NAV2SOURCE == 0.0)
            {
                viewData.NAV2HDOT = struct1.nav_cdi2;
                viewData.NAV2VDOT = struct1.nav_vdot2;
            }

            // A source that is neither exactly 0 nor exactly 1 skips both branches, leaving
            // NAV2HDOT at nav_cdi2 and NAV2VDOT at 0.
            if (viewData.NAV2SOURCE == 1.0)
            {
                viewData.NAV2HDOT = struct1.nav_obsGPS1;
                viewData.NAV2VDOT = struct1.nav_GPS_VDOT2;
            }
            
            viewData.Nav1VerticalFlagIsVisible = struct1.nav1_glideslope_flag;
            viewData.NAV1HorizontalFlagIsVisible = struct1.nav1_cdi_flag;
            viewData.oil_temp_c = struct1.oilc_temp;
            viewData.oil_press_psi = struct1.oil_press_psi;
            viewData.fuel_psi = struct1.fuel_press_psi;
            viewData.left_fuel_qty_Gallons = struct1.left_fuel_quantity;
            viewData.right_fuel_qty_Gallons = struct1.right_fuel_quantity;
            viewData.ManiFoldPressure_inHg = struct1.ManiFoldPressure_inHgs;
            viewData.CHT1 = struct1.cht1;
            viewData.EGT1 = struct1.egt1;
            viewData.Volts = struct1.Main_Volts;
            viewData.Alternator_Amps = struct1.Alt_Amps;
            viewData.ADF1_Degs = struct1.ADF1_Degree_MSFS;
            viewData.ADF2_Degs = struct1.ADF2_Degree_MSFS;
            viewData.FuelFlow_Gph = struct1.FuelFlow_Gph_Msfs;
            viewData.radio_altimiter = struct1.RadioAltitude;
            viewData.DecisionHeight = struct1.DH;

            return viewData;
        }

    }
}
