/*
 * Holds the instrument values a C172 view reads and builds them from one C172Data sample. The
 * static factory copies most fields straight across, rescales slip and turn rate, and uses the
 * navSource1 and navSource2 arguments to choose between VOR/ILS and GPS deviation for each NAV
 * channel. Fields the factory never assigns keep their initializer or default values.
 */
namespace CymeTix.View.AircraftWindows
{
    public class C172ViewData
    {

        public string Title = "";
        public double airspeed;
        /// <summary>
        /// A float literal widened to double; the factory always overwrites it with struct1.baro.
        /// </summary>
        public double BARO = 29.92f;

        public bool TurnCordHasPower = true;
        public double TasTemp = 15;
        public double RPM, VS;
        public double ALT;
        public double NAV1SOURCE, NAV1COURSE;
        public double NAV1HDOT, NAV1VDOT;
        public double NAV2SOURCE, NAV2COURSE;
        public double NAV2HDOT, NAV2VDOT;

        public double VOR1State;
        public double VOR2State;
        public double RateOfTurn;
        public double SlipDeg;
        public double VACROLL, VACPITCH, VACHDG;

        public double HDGBUG;
        public bool ReceiveGS_NAV1 = false;
        public bool ReceiveGS_NAV2 = false;
        public double VacPsi;
        public double VacinHg;
        public double AttitudePosition;
        public double NAV1HorizontalFlagIsVisible;
        public double Nav1VerticalFlagIsVisible;
        public double Nav2HorizontalFlagIsVisible;
        public double NAV1_TF_FLAGS;
        public double NAV2_TF_FLAGS;
        public double HobbsTime;

        public C172ViewData() { }


        /// <summary>
        /// Deviation selection depends on the navSource1 and navSource2 parameters, not on
        /// struct1.nav_source1 or nav_source2, which are only copied into NAV1SOURCE and
        /// NAV2SOURCE.
        /// </summary>
        public static C172ViewData CreateFromSimConnect(C172Data struct1, double navSource1, double navSource2)
        {
	
            C172ViewData viewData = new C172ViewData();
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
            // Negated and scaled for display, for example a slip_deg of 2 gives -11.
            viewData.SlipDeg = struct1.slip_deg * -5.5;
            // For example, a turn_rate of 0.05 gives a RateOfTurn of 20.
            viewData.RateOfTurn = ((double)struct1.turn_rate * 400);
            viewData.NAV2COURSE = struct1.nav_obs2;
            viewData.NAV2HDOT = struct1.nav_cdi2;
            viewData.NAV1COURSE = struct1.nav_obs1;
            viewData.NAV1VDOT = struct1.nav_vdot1;
            viewData.NAV1SOURCE = struct1.nav_source1;
            viewData.VacinHg = struct1.sucction_pressure_inHg;
            viewData.TasTemp = struct1.tas_calibration_temp_c;
            viewData.AttitudePosition = struct1.att_pos;
            viewData.NAV1_TF_FLAGS = struct1.nav_TF_FLAGS;

            // A navSource1 other than 0 or 1 leaves NAV1HDOT at 0 and NAV1VDOT at the nav_vdot1
            // value set above.
            if (navSource1 == 0)
            {
                viewData.NAV1HDOT = struct1.nav_cdi1;
                viewData.NAV1VDOT = struct1.nav_vdot1;
            }
            if (navSource1 == 1)
            {
                viewData.NAV1HDOT = struct1.nav_obsGPS1;
                viewData.NAV1VDOT = struct1.nav_GPS_VDOT;
            }
            viewData.NAV2SOURCE = struct1.nav_source2;
            // A navSource2 other than 0 or 1 keeps NAV2HDOT from nav_cdi2 and leaves NAV2VDOT at
            // 0.
            if (navSource2 == 0)
            {
                viewData.NAV2HDOT = struct1.nav_cdi2;
                viewData.NAV2VDOT = struct1.nav_vdot2;
            }
            if (navSource2 == 1)
            {
                viewData.NAV2HDOT = struct1.nav_obsGPS1;
                viewData.NAV2VDOT = struct1.nav_GPS_VDOT2;
            }

            // Only the NAV1 flags are filled here, so Nav2HorizontalFlagIsVisible and
            // NAV2_TF_FLAGS remain 0.
            viewData.Nav1VerticalFlagIsVisible = struct1.nav1_glideslope_flag;
            viewData.NAV1HorizontalFlagIsVisible= struct1.nav1_cdi_flag;
            return viewData;
        }
    }
}
