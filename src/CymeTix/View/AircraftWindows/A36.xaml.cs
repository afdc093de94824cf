/*
 * Builds a WPF steam-gauge instrument panel that reads flight-simulator values into one shared
 * view-data object and redraws every needle, card, bar, label and flag from that object on each
 * timer tick. Data arrives along one of two paths. For X-Plane, DataSource subscribes to datarefs
 * whose callbacks each write a single field of viewData. For MSFS, initDataRequest defines a
 * SimConnect structure, and each received packet replaces viewData through
 * A36ViewData.CreateFromSimConnect. onTimerTick then calls the per-instrument methods, which
 * assign fresh RenderTransforms to named XAML elements, using lookup tables with linear
 * interpolation for the airspeed and radio-altimeter needles and linear formulas for the rest.
 */
using System;
using System.Windows.Media;
using System.Collections.Generic;
using MobiFlight;
using System.Windows;
using System.Runtime.InteropServices;
using System.Linq;
using CymeTix.Model.XPC;
using Microsoft.FlightSimulator.SimConnect;

namespace CymeTix.View.AircraftWindows
{
    public partial class A36 : BaseSteamGaugeWindow
    {
        /// <summary>
        /// Request identifiers matched in OnRecvSimobjectDataBytype; REQUEST_1 is the only case
        /// that does any work there.
        /// </summary>
        private enum DATA_REQUESTS
        {
            REQUEST_1
        }
        /// <summary>
        /// State shared between the data callbacks, which write it, and onTimerTick, which reads
        /// it. On MSFS the field is reassigned to a new object for every packet rather than updated
        /// in place.
        /// </summary>
        protected A36ViewData viewData = new A36ViewData();

        /// <summary>
        /// One generator shared by all windows of this type, used only for the jitter added to the
        /// EGT and CHT bars.
        /// </summary>
        private static Random random = new Random();


        // Define a dictionary that maps the airspeed to the angle
        Dictionary<double, double> airspeedToAngle = new Dictionary<double, double>
        {
            {0.0, 0},
            {40, 39.5},
            {60, 58},
            {80, 86.5},
            {100, 115},
            {120, 143.5},
            {140, 172},
            {160, 201},
            {180, 230},
            {200, 259},
            {220, 288},
            {240, 314},
            {260, 321}
        };

        // Define a dictionary that maps the radio altitude to the angle
        Dictionary<double, double> RadioAltimiterToAngle = new Dictionary<double, double>
        {
            {0.0, 3.361},
            {100, 32},
            {200, 67},
            {300, 102},
            {400, 137},
            {500, 171},
            {1000, 187},
            {1500, 204},
            {2000, 220},
            {2500, 237}
        };

        /// <summary>
        /// InitializeComponent creates the named XAML elements that every update method below
        /// writes to, so no gauge method can run before it.
        /// </summary>
        public A36()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns a value in the range -0.181 up to, but not including, 1.819. For example,
        /// NextDouble() = 0.5 gives 1 - 0.181 = 0.819. Each bar gets its own draw, so bars fed from
        /// one reading sit at slightly different heights and shift a little on every tick.
        /// </summary>
        public static double GetRandomBarOffset()
        {
            return random.NextDouble() * 2 - 0.181;
        }

        /// <summary>
        /// Finds the tightest table key at or below the airspeed and the tightest key at or above
        /// it, then interpolates linearly between their angles. Because it keeps the tightest bound
        /// seen, the dictionary's iteration order does not matter. Worked case: 90 kt gives lower
        /// 80 (86.5°) and upper 100 (115°), a fraction of 0.5, and an angle of 100.75°.
        /// </summary>
        private double InterpolateAngle(double airspeed)
        {
            // These defaults act as bounds when no key qualifies. Key 0 can never replace the
            // starting lower bound of 0, which is harmless because both map to 0°. Above the last
            // key, the 280 kt / 340° upper default stays in place: 270 kt gives 321 + 0.5 × 19 =
            // 330.5°.
            double lowerBound = 0.0, upperBound = 280.0;
            double lowerBoundAngle = 0.0, upperBoundAngle = 340.0;

            // For speeds above 280, no key is at or above the speed, so the upper bound stays at
            // 280 and the fraction exceeds 1. For 290 kt the fraction is (290 - 260) / 20 = 1.5,
            // giving 321 + 1.5 × 19 = 349.5°.
            foreach (double speed in airspeedToAngle.Keys)
            {
                if (speed <= airspeed && speed > lowerBound)
                {
                    lowerBound = speed;
                    lowerBoundAngle = airspeedToAngle[speed];
                }
                if (speed >= airspeed && speed < upperBound)
                {
                    upperBound = speed;
                    upperBoundAngle = airspeedToAngle[speed];
                }
            }

            // The bounds are equal only when the input equals a key, or when it is zero or
            // negative, where key 0 becomes the upper bound. This early return also prevents the
            // division below from dividing by zero.
            if (lowerBound == upperBound)
                return lowerBoundAngle; // The airspeed is exactly on one of the boundaries.

            double fraction = (airspeed - lowerBound) / (upperBound - lowerBound);
            return lowerBoundAngle + fraction * (upperBoundAngle - lowerBoundAngle);
        }
        /// <summary>
        /// Uses the same bounding and interpolation scheme as InterpolateAngle, over the
        /// radio-altimeter table. The scale is non-linear: about 0.34° per foot up to 500 ft, then
        /// about 0.033° per foot. Worked case: 750 ft lies between 500 (171°) and 1000 (187°) with
        /// a fraction of 0.5, giving 179°.
        /// </summary>
        private double InterpolateAngle_RadioAltim(double height)
        {
            // Heights of 0 or below end with both bounds at 0 and return 3.361°. Heights of 2500
            // or above end with both bounds at 2500 and return 237°, so the needle never leaves
            // the table's range.
            double lowerBound = 0.0, upperBound = 2500.0;
            double lowerBoundAngle = 3.361, upperBoundAngle = 237.0;

            foreach (double key in RadioAltimiterToAngle.Keys)
            {
                if (key <= height && key > lowerBound)
                {
                    lowerBound = key;
                    lowerBoundAngle = RadioAltimiterToAngle[key];
                }
                if (key >= height && key < upperBound)
                {
                    upperBound = key;
                    upperBoundAngle = RadioAltimiterToAngle[key];
                }
            }

            if (lowerBound == upperBound)
                return lowerBoundAngle; // The value is exactly on one of the boundaries.

            double fraction = (height - lowerBound) / (upperBound - lowerBound);
            return lowerBoundAngle + fraction * (upperBoundAngle - lowerBoundAngle);
        }


        // This is just a helper function that tries to get the angle from the dictionary first.
        // If it's not available, it falls back on interpolation.
        private double GetAngleForAirspeed(double airspeed)
        {
            // Exact double equality matches only values that are precisely a table key, such as
            // 100.0. Since interpolation returns the same angle at a key, this branch is a
            // shortcut and does not change the result.
            if (airspeedToAngle.TryGetValue(airspeed, out double angle))
            {
                return angle;
            }
            else
            {
                // If it's not an exact match in the dictionary, interpolate.
                return InterpolateAngle(airspeed);
            }
        }
        /// <summary>
        /// Same exact-key shortcut as for airspeed. Capped inputs of 0 and 2500 land here and
        /// return 3.361° and 237° directly.
        /// </summary>
        private double GetAngleForRadioAltim(double ra)
        {
            if (RadioAltimiterToAngle.TryGetValue(ra, out double angle))
            {
                return angle;
            }
            else
            {
                // If it's not an exact match in the dictionary, interpolate.
                return InterpolateAngle_RadioAltim(ra);
            }
        }

        /// <summary>
        /// Runs the base tick first, then redraws every gauge from the current viewData. Each
        /// method replaces its element's RenderTransform, so when two calls target the same element
        /// in one tick, the later call wins.
        /// </summary>
        protected override void onTimerTick()
        {

            base.onTimerTick();
            // airspeed needle
            // Capping at 0–290 keeps negative airspeeds on the zero stop. The interpolation still
            // runs past the last key up to 290 kt.
            var clampedSpeed = var_cap_double(viewData.airspeed, 0, 290);
            // A capped value of 290 kt goes past the last key and ends at 349.5°, per the trace in
            // InterpolateAngle.
            double angle = GetAngleForAirspeed(clampedSpeed);
            RotateElement(Needle_Image, angle, 0.5, 0.5);

            RotateRPM(viewData.RPM);
            RotateImageVSNeedle(viewData.VS);
            RotateAltimiterNeedles(viewData.ALT, viewData.BARO);
            // RotateVORILS2 further down this tick assigns a new transform to the same card, so
            // the value it sets is the one that stays.
            RotateVOR2Card(viewData.NAV2COURSE);
            ShowVOR1State(viewData.VOR1State);
            ShowVOR2State(viewData.VOR2State);
            RotateTurnSlipPlane(viewData.RateOfTurn);
            BallDeflection(viewData.SlipDeg);
            TurnCordPowerLossFlag(viewData.TurnCordHasPower);
            // The attitude indicator, vacuum flags and heading card all read the same
            // vacuum-driven roll, pitch and heading fields.
            RotateADI(viewData.VACROLL, viewData.VACPITCH);
            RotateVORILS(viewData.NAV1VDOT, viewData.NAV1HDOT, viewData.NAV1COURSE, viewData.VACHDG);
            RotateVORILS2(viewData.NAV2VDOT, viewData.NAV2HDOT, viewData.NAV2COURSE);
            RotateHeading(viewData.VACHDG);
            RotateHeadingBug(viewData.HDGBUG);
            ShowNAV1Flags();
            ShowNAV2Flags();
            // AttitudePosition moves the miniature airplane vertically; how far per unit depends
            // on which simulator is active.
            TranslateATT_PLANE_Element(ATT_Plane_Image, viewData.AttitudePosition);
            RotateVacFlags();
            RotateTasCard(viewData.TasTemp);
            ShowNav1Source();
            RotateAltimiterCard(viewData.BARO);
            UpdateHobbs(viewData.HobbsTime);
            UpdateOilTemp(viewData.oil_temp_c);
            UpdateOilPress(viewData.oil_press_psi);
            UpdateFuelPress(viewData.fuel_psi);
            // Fuel, engine and electrical readouts are drawn from values already converted to
            // gallons, psi, inHg and °F, except oil temperature, which is converted inside its own
            // method.
            UpdateFuelQty(viewData.left_fuel_qty_Gallons, viewData.right_fuel_qty_Gallons);
            UpdateManifoldPress(viewData.ManiFoldPressure_inHg);
            UpdateCht(viewData.CHT1);
            UpdateEgt(viewData.EGT1);
            UpdateRpm(viewData.RPM);
            UpdateVolts(viewData.Volts);
            UpdateAlternatorAmps();
            UpdateFuelFlowGallonsPerHour(viewData.FuelFlow_Gph);
            // Drawn last, after all other gauges, from the radio height and the decision height.
            UpdateRadioAltimiter(viewData.radio_altimiter, viewData.DecisionHeight);
        }

        /// <summary>
        /// Caps both the radio height and the decision height to 0–2500 ft and maps each through
        /// the same table, so the height needle and the decision-height bug share one scale. For
        /// example, a decision height of 200 ft puts the bug at 67°.
        /// </summary>
        private void UpdateRadioAltimiter(double ra, double DH)
        {
            var rv = var_cap_double(ra, 0, 2500);
            double angle = GetAngleForRadioAltim(rv);
            RotateElement(PathRadioAltimNeedle, angle, 0.5, 0.5);
            var dh = var_cap_double(DH, 0, 2500);
            double Hangle = GetAngleForRadioAltim(dh);
            RotateElement(GridDhNeedle, Hangle, 0.5, 0.5);
            // Compares the capped values. A radio height of 3000 ft with a decision height of 2600
            // ft caps both to 2500, the test is false, and the light stays DarkOrange.
            if (rv < dh)
            {
                EllispeDh.Fill = Brushes.Yellow;
            }
            else
            {
                EllispeDh.Fill = Brushes.DarkOrange;
            }

        }
        /// <summary>
        /// Moves a pointer along a bar scaled so that 30 gph spans the measured width of
        /// FuelFlowFullLength. For example, 15 gph on a 200 px bar gives 100 px. The value is not
        /// capped, so 45 gph moves the pointer 1.5 bar widths.
        /// </summary>
        private void UpdateFuelFlowGallonsPerHour(double ff)
        {
            double maxGph = 30;
            // ActualWidth is 0 until WPF has laid the element out, so until then the pointer stays
            // at 0 whatever the flow.
            double fullLength = FuelFlowFullLength.ActualWidth;
            double xOffset = (ff / maxGph) * fullLength;
            TranslateElement_X(PolyFuelFlow, xOffset);
            // The label reads viewData directly rather than the parameter. At the only call site
            // both hold the same value.
            LabelFuelFlow.Content = viewData.FuelFlow_Gph.ToString("0.0");
        }

        private void UpdateAdfNeedles(double adf1, double adf2)
        {


        }
        /// <summary>
        /// Reads viewData itself instead of taking a parameter, and shows one decimal place.
        /// </summary>
        private void UpdateAlternatorAmps()
        {
            LabelAmps.Content = viewData.Alternator_Amps.ToString("0.0");
        }
        private void UpdateVolts(double voltage)
        {
            LabelVolts.Content = voltage.ToString("0.0");

        }
        /// <summary>
        /// Linear needle of 1/20.96 degrees per rpm, offset by -45.263°. For example, 2700 rpm
        /// gives 128.82 - 45.263 = 83.55°. The label uses Convert.ToInt32, which rounds halves to
        /// even, so 2450.5 shows 2450.
        /// </summary>
        private void UpdateRpm(double rpm)
        {
            var angle = rpm / 20.96 - 45.263;
            RotateTransform Needle = new RotateTransform(angle, 0.533, 0.819);
            GridRpmNeedle.RenderTransform = Needle;
            LabelRpm.Content = Convert.ToInt32(rpm);
        }
        /// <summary>
        /// A hotter exhaust moves the bars toward smaller Y offsets, and in WPF a smaller Y is
        /// higher on screen. For example, 1400 °F gives 56 - 56 = 0 px and 1000 °F gives 16 px. All
        /// six bars are driven by the single EGT1 value plus their own random jitter.
        /// </summary>
        private void UpdateEgt(double egt_f)
        {
            double angle = 56.0 - egt_f / 25.0;
            LabelEgtTemp.Content = Convert.ToInt32(egt_f);
            TranslateElement_Y(RectEgtOne, angle + GetRandomBarOffset());
            TranslateElement_Y(RectEgtTwo, angle + GetRandomBarOffset());
            TranslateElement_Y(RectEgtThree, angle + GetRandomBarOffset());
            TranslateElement_Y(RectEgtFour, angle + GetRandomBarOffset());
            TranslateElement_Y(RectEgtFive, angle + GetRandomBarOffset());
            TranslateElement_Y(RectEgtSix, angle + GetRandomBarOffset());

        }
        /// <summary>
        /// Same bar scheme as EGT, with 9.2 °F per pixel from a base of 50. For example, 460 °F
        /// gives 0 px and 368 °F gives 10 px. The six bars show the one CHT1 value, each with its
        /// own jitter.
        /// </summary>
        private void UpdateCht(double cht_f)
        {
            double angle = 50 - cht_f / 9.2;
            LabelChtTemp.Content = Convert.ToInt32(cht_f);
            TranslateElement_Y(RectChtOne, angle + GetRandomBarOffset());
            TranslateElement_Y(RectChtTwo, angle + GetRandomBarOffset());
            TranslateElement_Y(RectChtThree, angle + GetRandomBarOffset());
            TranslateElement_Y(RectChtFour, angle + GetRandomBarOffset());
            TranslateElement_Y(RectChtFive, angle + GetRandomBarOffset());
            TranslateElement_Y(RectChtSix, angle + GetRandomBarOffset());
        }
        /// <summary>
        /// Uses the same pivot and the same -45.263° offset as the RPM needle, at 4.4° per inHg.
        /// For example, 25 inHg gives 110 - 45.263 = 64.74°.
        /// </summary>
        private void UpdateManifoldPress(double inhg)
        {
            var angle = inhg * 4.4 - 45.263;
            RotateTransform Needle = new RotateTransform(angle, 0.533, 0.819);
            GridMainfoldNeedle.RenderTransform = Needle;
            LabelManifoldPress.Content = inhg.ToString("0.0");
        }
        /// <summary>
        /// Each tank slider moves 0.675 px per gallon, so 40 gallons gives 27 px. The labels round
        /// to whole gallons, with halves going to the even neighbour.
        /// </summary>
        private void UpdateFuelQty(double left_fuel_gallons, double right_fuel_gallons)
        {
            LabelLeftFuelQty.Content = Convert.ToInt32(left_fuel_gallons).ToString();
            LabelRightFuelQty.Content = Convert.ToInt32(right_fuel_gallons).ToString();
            TranslateElement_Y(RectangleLeftFuelSlider, left_fuel_gallons * 0.675);
            TranslateElement_Y(RectangleRightFuelSlider, right_fuel_gallons * 0.675);

        }
        private void UpdateFuelPress(double fuel_press_psi)
        {
            // Dividing by 1.81818182 is the same as multiplying by about 0.55, so 20 psi moves the
            // pointer 11 px. Oil pressure uses the same scale.
            TranslateElement_X(PolyFuelPress, fuel_press_psi / 1.81818182);
            LabelFuelPress.Content = Convert.ToInt32(fuel_press_psi).ToString();
        }
        private void UpdateOilPress(double oil_press_psi)
        {
            // Same 0.55 px per psi scale as fuel pressure. For example, 60 psi gives 33 px.
            TranslateElement_X(PolyOilPress, oil_press_psi / 1.81818182);
            LabelOilPress.Content = Convert.ToInt32(oil_press_psi).ToString();
        }
        /// <summary>
        /// Converts to Fahrenheit with the same formula as CelsiusToFahrenheit, then moves 0.23 px
        /// per °F. For example, 100 °C gives 212 °F and 48.76 px. The label shows the Fahrenheit
        /// value.
        /// </summary>
        private void UpdateOilTemp(double oil_temp_c)
        {
            var oil_temp_f = oil_temp_c * 9.0 / 5.0 + 32.0;
            TranslateElement_X(PolyOilTemp, oil_temp_f * 0.23);
            LabelOilTemp.Content = Convert.ToInt32(oil_temp_f).ToString();
        }
        private void UpdateHobbs(double seconds)
        {
            double hours = seconds / 3600.0;
            hours.ToString("#####.#");
        }



        /// <summary>
        /// A value of 0 highlights the VLOC label and 1 highlights the GPS label. Any other value
        /// leaves both colours as they were. On X-Plane, NAV1SOURCE is set only by the HSI-selector
        /// subscription in DataSource.
        /// </summary>
        private void ShowNav1Source()
        {
            if (viewData.NAV1SOURCE == 0)
            {

                VLocLabel.Foreground = Brushes.Orange;
                GpsLabel.Foreground = Brushes.DarkGray;
            }
            if (viewData.NAV1SOURCE == 1)
            {
                GpsLabel.Foreground = Brushes.Orange;
                VLocLabel.Foreground = Brushes.DarkGray;
            }
        }
        private void ShowNav2Source()
        {
            if (viewData.NAV2SOURCE == 0)
            {

                VLocLabel.Foreground = Brushes.Orange;
                GpsLabel.Foreground = Brushes.DarkGray;
            }
            if (viewData.NAV1SOURCE == 1)
            {
                GpsLabel.Foreground = Brushes.Orange;
                VLocLabel.Foreground = Brushes.DarkGray;
            }
        }

        /// <summary>
        /// The card's scale and sign depend on the simulator: MSFS turns -2.3° per unit (10 gives
        /// -23°), while X-Plane turns -100° per unit. When neither simulator is active, the card
        /// keeps its last transform.
        /// </summary>
        private void RotateTasCard(double degree_c)
        {
            if (SimIsMsfs())
            {
                RotateTransform Needle = new RotateTransform(degree_c * -2.3, 0.5, 0.5);
                Aircard_Image.RenderTransform = Needle;
            }
            if (ActiveSimType == FlightSimType.XPLANE)
            {
                RotateTransform Needle = new RotateTransform(degree_c * 100 * -1, 0.5, 0.5);
                Aircard_Image.RenderTransform = Needle;
            }
        }
        private void RotateRPM(double rpm)
        {
            if (rpm > 0)
            {
                var rotationAngle = rpm * 0.0716332346200943 - 125;
            }

        }
        /// <summary>
        /// Both IsMSFSRunning branches hide HDG_Fail_Image, so it is hidden on every tick before
        /// being rotated below.
        /// </summary>
        private void RotateVacFlags()
        {
            if (IsMSFSRunning)
            {
                HDG_Fail_Image.Visibility = Visibility.Hidden;
            }
            if (!IsMSFSRunning)
            {
                HDG_Fail_Image.Visibility = Visibility.Hidden;
            }
            // The threshold reads VacinHg, while both angles are computed from VacPsi. The two
            // branches differ by 60°: VacPsi 5 gives 20° below the threshold and 80° at or above
            // it.
            if (viewData.VacinHg < 2)
            {
                RotateElement(ADI_Fail_Image, viewData.VacPsi * 10 - 30, 0.5, 0.5);
                RotateElement(HDG_Fail_Image, viewData.VacPsi * 10 - 30, 0.5, 0.5);
            }
            else
            {
                RotateElement(ADI_Fail_Image, viewData.VacPsi * 10 + 30, 0.5, 0.5);
                RotateElement(HDG_Fail_Image, viewData.VacPsi * 10 + 30, 0.5, 0.5);

            }
        }


        /// <summary>
        /// For either simulator, a flag value of 0.0 shows the flag and 1.0 hides it. Any other
        /// value, or neither simulator being active, leaves the flag's visibility unchanged.
        /// </summary>
        private void ShowNAV1Flags()
        {
            if (SimIsMsfs())
            {
                if (viewData.NAV1HorizontalFlagIsVisible == 0.0)
                {
                    Nav1_HorizontalErrorFlag.Visibility = Visibility.Visible;
                }
                if (viewData.NAV1HorizontalFlagIsVisible == 1.0)
                {
                    Nav1_HorizontalErrorFlag.Visibility = Visibility.Hidden;
                }
                if (viewData.Nav1VerticalFlagIsVisible == 0.0)
                {
                    Nav1_VerticalErrorFlag.Visibility = Visibility.Visible;
                }
                if (viewData.Nav1VerticalFlagIsVisible == 1.0)
                {
                    Nav1_VerticalErrorFlag.Visibility = Visibility.Hidden;
                }

            }
            if (ActiveSimType == FlightSimType.XPLANE)
            {
                if (viewData.NAV1HorizontalFlagIsVisible == 0.0)
                {
                    Nav1_HorizontalErrorFlag.Visibility = Visibility.Visible;
                }
                if (viewData.NAV1HorizontalFlagIsVisible == 1.0)
                {
                    Nav1_HorizontalErrorFlag.Visibility = Visibility.Hidden;
                }
                if (viewData.Nav1VerticalFlagIsVisible == 0.0)
                {
                    Nav1_VerticalErrorFlag.Visibility = Visibility.Visible;
                }
                if (viewData.Nav1VerticalFlagIsVisible == 1.0)
                {
                    Nav1_VerticalErrorFlag.Visibility = Visibility.Hidden;
                }

            }
        }
        /// <summary>
        /// On MSFS, the vertical flag shows while ReceiveGS_NAV2 is true, and the horizontal flag
        /// shows only while NAV2HDOT is exactly 0. X-Plane drives a separate horizontal-flag
        /// element from its own flag field, using the same 0 = show, 1 = hide rule.
        /// </summary>
        private void ShowNAV2Flags()
        {
            if (SimIsMsfs())
            {
                if (viewData.ReceiveGS_NAV2)
                {
                    VerticalErrorFlag_NAV2.Visibility = Visibility.Visible;
                }
                if (!viewData.ReceiveGS_NAV2)
                {
                    VerticalErrorFlag_NAV2.Visibility = Visibility.Hidden;
                }
                if (viewData.NAV2HDOT == 0)
                {
                    HorizontalErrorFlag_NAV2.Visibility = Visibility.Visible;
                }
                if (viewData.NAV2HDOT != 0)
                {
                    HorizontalErrorFlag_NAV2.Visibility = Visibility.Hidden;
                }
            }
            if (ActiveSimType == FlightSimType.XPLANE)
            {
                if (viewData.Nav2HorizontalFlagIsVisible == 0.0)
                {
                    HorizontalErrorFlag_NAV2_Xplane.Visibility = Visibility.Visible;
                }
                if (viewData.Nav2HorizontalFlagIsVisible == 1.0)
                {
                    HorizontalErrorFlag_NAV2_Xplane.Visibility = Visibility.Hidden;
                }

            }
        }
        /// <summary>
        /// Rotates the bug by the bug heading minus the vacuum heading, so it stays fixed relative
        /// to the card. For example, a bug at 90 with a heading of 30 turns it 60°. The method
        /// reads viewData rather than its parameter.
        /// </summary>
        private void RotateHeadingBug(double bug)
        {
            var pos = viewData.HDGBUG - viewData.VACHDG;
            RotateElement(GridHeadingBug, pos, 0.5, 0.5);

        }
        /// <summary>
        /// Turns the card opposite to the heading: a heading of 30 rotates it -30°.
        /// </summary>
        private void RotateHeading(double heading)
        {
            RotateElement(Heading_Image, viewData.VACHDG * -1, 0.5, 0.5);

        }
        /// <summary>
        /// On MSFS, hdot × 0.031496063 equals hdot × 4/127. That is capped to ±4 and multiplied by
        /// 12.5, so the needle travels at most ±50 px, reached at 127. Likewise vdot × 24/119 is
        /// capped to ±24 and multiplied by 2.1, reaching at most ±50.4 px at 119. Otherwise the
        /// X-Plane dot values move different needle elements, uncapped.
        /// </summary>
        private void RotateVORILS(double vdot, double hdot, double course, double heading)
        {
            if (IsMSFSRunning)
            {
                float hD = Convert.ToSingle(hdot);
                hD = hD * 0.031496063f;
                var hD_offset = var_cap(hD, -4, 4) * 12.5;
                TranslateElement(RectangleCdiNeedle, hD_offset);
                // The card turns by course minus heading here, but by -course alone in the
                // non-MSFS branch.
                RotateElement(GridCdi, course - heading, 0.5, 0.5);

                float vD = Convert.ToSingle(vdot);
                vD = vD * 0.20168068f;
                var vD_offset = var_cap(vD, -24, 24) * 2.1;
                TranslateElement_Y(ImageHsiGlideslope, vD_offset);
            }
            if (!IsMSFSRunning)
            {
                // unify "scale" for xplane and msfs for same feeling in VOR tracking and selection
                TranslateElement(OBS_VOR_Needle, hdot * 20);
                TranslateElement_Y(OBS_GS_Needle, vdot * 22.5);
                RotateElement(GridCdi, course * -1, 0.5, 0.5);
            }

        }
        /// <summary>
        /// The MSFS branch uses the same ±50 px and ±50.4 px scaling as NAV1, applied to the NAV2
        /// elements. The other branch rotates the NAV2 needle by -10° per dot. Both branches rotate
        /// the NAV2 card by -course about (0.5, 0.5), which replaces the transform RotateVOR2Card
        /// set earlier in the tick.
        /// </summary>
        private void RotateVORILS2(double vdot, double hdot, double course)
        {
            if (IsMSFSRunning)
            {
                float hD = Convert.ToSingle(hdot);
                hD = hD * 0.031496063f;
                var hD_offset = var_cap(hD, -4, 4) * 12.5;
                TranslateElement(OBS_VOR_Needle_NAV2_MSFS, hD_offset);
                RotateElement(OBSCard1_Image_NAV2, course * -1, 0.5, 0.5);

                float vD = Convert.ToSingle(vdot);
                vD = vD * 0.20168068f;
                var vD_offset = var_cap(vD, -24, 24) * 2.1;
                TranslateElement_Y(OBS_GS_Needle_NAV2, vD_offset);
            }
            else
            {
                RotateElement(OBS_VOR_Needle_NAV2_XP, hdot * -10, 0.5, 0.5);
                RotateElement(OBSCard1_Image_NAV2, course * -1, 0.5, 0.5);
            }


        }
        /// <summary>
        /// MSFS supplies roll with the sign the images need and negates pitch, while X-Plane
        /// negates roll and keeps pitch. The roll ring and the background turn together, and the
        /// horizon is shifted for pitch and then turned for roll.
        /// </summary>
        private void RotateADI(double vacroll, double vacpitch)
        {
            if (IsMSFSRunning)
            {

                RotateElement(RollRing_Image, vacroll, 0.5, 0.5);
                RotateElement(ADI_BG_Image, vacroll, 0.5, 0.5);
                TranslateADIElement(ADI_Horizon_Image, vacpitch * -1, vacroll);
            }
            if (!IsMSFSRunning)
            {
                RotateElement(RollRing_Image, vacroll * -1, 0.5, 0.5);
                RotateElement(ADI_BG_Image, vacroll * -1, 0.5, 0.5);
                TranslateADIElement(ADI_Horizon_Image, vacpitch, vacroll * -1);
            }
        }

        /// <summary>
        /// When the window's Crashed flag is set, returns the shown gauges to their resting values,
        /// with the barometer at 29.92, and clears viewData.Crashed. The turn flag is redrawn at
        /// once. Every other gauge updates on the next tick, and new simulator data overwrites
        /// these values as soon as it arrives.
        /// </summary>
        protected override void OnResetTimerTick()
        {
            base.OnResetTimerTick();

            // Reset values after X seconds
            if (Crashed)
            {
                viewData.airspeed = 0;
                viewData.RPM = 0;
                viewData.VS = 0;
                viewData.ALT = 0;
                viewData.BARO = 29.920000076293945;
                viewData.NAV2HDOT = 0;
                viewData.NAV2COURSE = 0;
                viewData.VOR2State = 0;
                viewData.TurnCordHasPower = true;
                viewData.Crashed = false;
                viewData.RateOfTurn = 0;
                viewData.SlipDeg = 0;
                TurnCordPowerLossFlag(viewData.TurnCordHasPower);
            }
        }

        /// <summary>
        /// The flag is visible exactly when the turn coordinator has no power.
        /// </summary>
        private void TurnCordPowerLossFlag(bool TurnCordHasPower)
        {

            if (TurnCordHasPower)
            {
                TC_Flag_Image.Visibility = System.Windows.Visibility.Hidden;
            }
            if (!TurnCordHasPower)
            {
                TC_Flag_Image.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Runs only while powered; otherwise the ball keeps its last transform. Slip is capped to
        /// ±8.1 and moved -7 px per unit sideways and one twelfth of that vertically. For example,
        /// a slip of 2 gives (-14, -1.17) and the cap gives (-56.7, -4.725).
        /// </summary>
        public void BallDeflection(double slip)
        {
            if (viewData.TurnCordHasPower)
            {
                slip = var_cap_double(slip, -8.1f, 8.1f);
                double xDeflection = slip * -7.0;
                double yDeflection = slip * -7.0 / 12.0;
                // Create a TransformGroup to apply transformations
                var transformGroup = new TransformGroup();

                // Apply horizontal deflection and vertical tilt
                transformGroup.Children.Add(new TranslateTransform(xDeflection, yDeflection));

                // Apply the transformations to the ball image
                ball_Image.RenderTransform = transformGroup;
            }
        }
        /// <summary>
        /// The rate is capped to ±45 and used directly as degrees. A RotateTransform built without
        /// a center turns about the element's own origin. While unpowered, the last transform
        /// stays.
        /// </summary>
        private void RotateTurnSlipPlane(double rateOfTurn)
        {
            if (viewData.TurnCordHasPower)
            {
                rateOfTurn = var_cap_double(rateOfTurn, -45, 45);
                RotateTransform Needle = new RotateTransform(rateOfTurn);
                TurnSlipPlane_Image.RenderTransform = Needle;
            }
        }
        /// <summary>
        /// State 0 hides both indicators, 1 shows TO and 2 shows FROM. Any other value leaves both
        /// as they were.
        /// </summary>
        private void ShowVOR1State(double state)
        {
            if (state == 0)
            {
                NAV1From_Image.Visibility = System.Windows.Visibility.Hidden;
                NAV1To_Image.Visibility = System.Windows.Visibility.Hidden;

            }
            if (state == 1)
            {
                NAV1From_Image.Visibility = System.Windows.Visibility.Hidden;
                NAV1To_Image.Visibility = System.Windows.Visibility.Visible;
            }
            if (state == 2)
            {
                NAV1From_Image.Visibility = System.Windows.Visibility.Visible;
                NAV1To_Image.Visibility = System.Windows.Visibility.Hidden;
            }
        }
        /// <summary>
        /// Applies the same 0/1/2 rule as NAV1, but to separate MSFS and X-Plane element pairs, so
        /// only the active simulator's pair changes.
        /// </summary>
        private void ShowVOR2State(double state)
        {
            if (SimIsMsfs())
            {
                if (state == 0)
                {
                    From_Image_NAV2_MSFS.Visibility = System.Windows.Visibility.Hidden;
                    To_Image_NAV2_MSFS.Visibility = System.Windows.Visibility.Hidden;

                }
                if (state == 1)
                {
                    From_Image_NAV2_MSFS.Visibility = System.Windows.Visibility.Hidden;
                    To_Image_NAV2_MSFS.Visibility = System.Windows.Visibility.Visible;
                }
                if (state == 2)
                {
                    From_Image_NAV2_MSFS.Visibility = System.Windows.Visibility.Visible;
                    To_Image_NAV2_MSFS.Visibility = System.Windows.Visibility.Hidden;
                }
            }
            if (ActiveSimType == FlightSimType.XPLANE)
            {
                if (state == 0)
                {
                    From_Image_NAV2_XP.Visibility = System.Windows.Visibility.Hidden;
                    To_Image_NAV2_XP.Visibility = System.Windows.Visibility.Hidden;

                }
                if (state == 1)
                {
                    From_Image_NAV2_XP.Visibility = System.Windows.Visibility.Hidden;
                    To_Image_NAV2_XP.Visibility = System.Windows.Visibility.Visible;
                }
                if (state == 2)
                {
                    From_Image_NAV2_XP.Visibility = System.Windows.Visibility.Visible;
                    To_Image_NAV2_XP.Visibility = System.Windows.Visibility.Hidden;
                }
            }
        }
        /// <summary>
        /// This rotation turns about the card's origin; RotateVORILS2 replaces it later in the same
        /// tick.
        /// </summary>
        private void RotateVOR2Card(double course)
        {
            RotateTransform Needle = new RotateTransform(course * -1);
            OBSCard1_Image_NAV2.RenderTransform = Needle;
        }
        /// <summary>
        /// The ten-thousands needle turns 36° per 10,000 ft. The thousands needle turns 36° per
        /// 1000 ft of the remainder within the current 10,000. The hundreds needle turns 0.36° per
        /// foot. For 12,345 ft the angles are 44.44°, 84.42° and 844.2°, which draws the same as
        /// 124.2°. Below zero, Math.Floor returns -1, so -500 ft gives a remainder of 9500, the
        /// thousands needle sits at 342°, and the hundreds needle at 3420° (drawn as 180°).
        /// </summary>
        private void RotateAltimiterNeedles(double alt, double baro)
        {
            var angle_10000 = alt / 10000.0 * 36;
            double angle_1000 = (alt - Math.Floor(alt / 10000) * 10000) / 1000 * 36.0;
            double angle_100 = (alt - Math.Floor(alt / 10000) * 10000) * 0.36;
            RotateElement(_10000Needle_Image, angle_10000, 0.5, 0.5);
            RotateElement(_1000Needle_Image, angle_1000, 0.5, 0.5);
            RotateElement(_100Needle_Image, angle_100, 0.5, 0.5);

        }
        /// <summary>
        /// Caps the setting to 28.1–30.7 inHg. 160 / 1.6 is 100° per inHg, measured from 29.1 and
        /// negated, plus 0.6. For example, 29.92 gives -82 + 0.6 = -81.4°; the caps give 100.6° and
        /// -159.4°.
        /// </summary>
        private void RotateAltimiterCard(double baro)
        {
            var angle = var_cap_double(baro, 28.1f, 30.7f);
            RotateElement(AltimCard_Image, (angle - 29.1) * 160 / 1.6 * -1 + 0.6, 0.5, 0.5);
        }
        /// <summary>
        /// After the cap to ±2000 the range check is always true. Within ±500 fpm the needle moves
        /// 0.07° per fpm, reaching 35° at 500. Beyond that it adds 0.092° per fpm, so the two
        /// pieces meet at 35°. For example, 1000 fpm gives 81°, 2000 gives 173°, and -1000 gives
        /// -81°.
        /// </summary>
        private void RotateImageVSNeedle(double fpm)
        {
            fpm = var_cap_double(fpm, -2000, 2000);
            if (fpm >= -2000 && fpm <= 2000)
            {
                if (fpm >= 500)
                {
                    RotateTransform Needle = new RotateTransform(0.092 * (fpm - 500) + 35);
                    VS_Needle_Image.RenderTransform = Needle;
                }
                if (fpm >= 0 && fpm < 500)
                {
                    RotateTransform Needle = new RotateTransform(0.07 * fpm);
                    VS_Needle_Image.RenderTransform = Needle;
                }

                if (fpm < 0 && fpm > -500)
                {
                    RotateTransform Needle = new RotateTransform(0.07 * fpm);
                    VS_Needle_Image.RenderTransform = Needle;
                }
                if (fpm <= -500)
                {
                    RotateTransform Needle = new RotateTransform(0.092 * (fpm + 500) - 35);
                    VS_Needle_Image.RenderTransform = Needle;
                }
            }
        }

        /// <summary>
        /// Returns the minimum when the minimum is larger than the maximum. A NaN value passes
        /// straight through, because Math.Min and Math.Max return NaN.
        /// </summary>
        public float var_cap(float value, float minValue, float maxValue)
        {
            return Math.Max(minValue, Math.Min(maxValue, value));
        }
        /// <summary>
        /// Double version of var_cap; callers pass float literals such as 8.1f, which widen to
        /// slightly different double values.
        /// </summary>
        public double var_cap_double(double value, double minValue, double maxValue)
        {
            return Math.Max(minValue, Math.Min(maxValue, value));
        }


        /// <summary>
        /// Changes the angle of the element's existing RotateTransform. If the element has any
        /// other kind of transform or none, nothing happens.
        /// </summary>
        public void Rotate_Airspeed(UIElement element, double speed)
        {
            if (airspeedToAngle.TryGetValue(speed, out double angle))
            {
                if (element.RenderTransform is RotateTransform rotateTransform)
                {
                    rotateTransform.Angle = angle;
                }
            }
            else
            {
                // If speed is not in the lookup table, interpolate
                double interpolatedAngle = InterpolateAngle(speed);
                if (element.RenderTransform is RotateTransform rotateTransform)
                {
                    rotateTransform.Angle = interpolatedAngle;
                }
            }

        }

        /// <summary>
        /// Each call replaces whatever transform the element had. A render transform does not
        /// affect layout, so neighbouring elements do not move.
        /// </summary>
        public void RotateElement(UIElement element, double angle, double centerX = 0.5, double centerY = 0.5)
        {
            RotateTransform rotateTransform = new RotateTransform(angle, centerX, centerY);
            element.RenderTransform = rotateTransform;
        }
        /// <summary>
        /// Horizontal shift only, identical to TranslateElement_X; any previous rotation on the
        /// element is discarded.
        /// </summary>
        public void TranslateElement(UIElement element, double offset)
        {
            TranslateTransform translateTransform = new TranslateTransform(offset, 0);
            element.RenderTransform = translateTransform;
        }
        public void TranslateElement_Y(UIElement element, double offset)
        {
            TranslateTransform translateTransform = new TranslateTransform(0, offset);
            element.RenderTransform = translateTransform;
        }
        public void TranslateElement_X(UIElement element, double offset)
        {
            TranslateTransform translateTransform = new TranslateTransform(offset, 0);
            element.RenderTransform = translateTransform;
        }
        /// <summary>
        /// Caps pitch to ±25 units at 2.65 px each, so the horizon moves at most ±66.25 px; -10
        /// gives -26.5 px. A TransformGroup applies its children in order, so the horizon is
        /// shifted first and then turned by roll about its origin.
        /// </summary>
        public void TranslateADIElement(UIElement element, double pixel, double roll)
        {
            float tmpadipixel = var_cap(Convert.ToSingle(pixel), -25, 25);
            var pitchtransform = new TransformGroup();
            pitchtransform.Children.Add(new TranslateTransform
                (0, tmpadipixel * 2.65));

            pitchtransform.Children.Add(new RotateTransform(roll));
            element.RenderTransform = pitchtransform;
        }

        /// <summary>
        /// Only MSFS 2020 and X-Plane move the element; any other type leaves it untouched. The
        /// MSFS value is in percent over 100 and moves 50 px per unit; the X-Plane value moves 2 px
        /// per unit.
        /// </summary>
        public void TranslateATT_PLANE_Element(UIElement element, double pixel)
        {

            // This branch tests MSFS2020 directly, where other methods call SimIsMsfs(). For
            // example, an MSFS value of 0.2 gives -10 px, and an X-Plane value of 5 also gives -10
            // px.
            if (ActiveSimType == FlightSimType.MSFS2020)
            {
                var pitchtransform = new TransformGroup();
                pitchtransform.Children.Add(new TranslateTransform(0, pixel * -50));
                element.RenderTransform = pitchtransform;
            }
            if (ActiveSimType == FlightSimType.XPLANE)
            {
                var pitchtransform = new TransformGroup();
                pitchtransform.Children.Add(new TranslateTransform(0, pixel * -2));
                element.RenderTransform = pitchtransform;
            }
        }
        /// <summary>
        /// Converts kilograms to pounds, then pounds to gallons at 0.14925 gallons per pound (about
        /// 6.7 pounds per gallon), then seconds to hours. For example, 0.01 kg/s gives 0.01 ×
        /// 2.20462 × 0.14925 × 3600 ≈ 11.85 gph.
        /// </summary>
        public static double KgPerSecondToGallonsPerHour(double fuelFlowKgPerSec)
        {
            double poundsPerKg = 2.20462;
            double gallonsPerPound = 0.14925;
            double secondsPerHour = 3600;
            return fuelFlowKgPerSec * poundsPerKg * gallonsPerPound * secondsPerHour;
        }

        /// <summary>
        /// After the base setup, hides the NAV2 background, labels and needles that only the MSFS
        /// branches draw.
        /// </summary>
        protected override void StartXplaneStuff()
        {
            base.StartXplaneStuff();
            Nav2Background_MSFS.Visibility = Visibility.Hidden;
            NavLabel_NAV2.Visibility = Visibility.Hidden;
            VLocLabel_NAV2.Visibility = Visibility.Hidden;
            GpsLabel_NAV2.Visibility = Visibility.Hidden;
            OBS_GS_Needle_NAV2.Visibility = Visibility.Hidden;
            OBS_VOR_Needle_NAV2_MSFS.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// Each Subscribe registers a dataref with a rate argument and a callback that only stores
        /// the value. Drawing waits for the next timer tick. Most rates are 60, the electrical and
        /// ADF ones are 30, and the Hobbs time is 1.
        /// </summary>
        protected override void DataSource(XPlaneConnector.XPlaneConnector connector)
        {
            base.DataSource(connector);
            connector.Subscribe(CustomDataRefs.FuelFlow_EngineOne, 60, (element, value) =>
            {
                // X-Plane reports flow in kilograms per second, so it is converted here; MSFS
                // requests gallons per hour directly.
                viewData.FuelFlow_Gph = KgPerSecondToGallonsPerHour(value);
            });
            connector.Subscribe(CustomDataRefs.XP_DH_FEET, 60, (element, value) =>
            {
                viewData.DecisionHeight = value;
            });

            connector.Subscribe(XPlaneConnector.DataRefs.DataRefs.Cockpit2GaugesIndicatorsRadioAltimeterHeightFtPilot, 60, (element, value) =>
            {
                viewData.radio_altimiter = value;
            });

            // Selector value 0 selects VLOC (0) and 2 selects GPS (1). Any other value, such as 1,
            // leaves NAV1SOURCE unchanged.
            connector.Subscribe(XPlaneConnector.DataRefs.DataRefs.CockpitSwitchesHSISelector, 60, (element, value) =>
            {
                if (value == 0.0)
                {
                    viewData.NAV1SOURCE = 0;
                }
                if (value == 2.0)
                {
                    viewData.NAV1SOURCE = 1;
                }
            });
            connector.Subscribe(CustomDataRefs.nav2_horizontal_flag, 60, (element, value) =>
            {
                viewData.Nav2HorizontalFlagIsVisible = value;
            });
            connector.Subscribe(CustomDataRefs.nav1_vertical_flag, 60, (element, value) =>
            {
                viewData.Nav1VerticalFlagIsVisible = value;
            });
            connector.Subscribe(CustomDataRefs.nav1_horizontal_flag, 60, (element, value) =>
            {
                viewData.NAV1HorizontalFlagIsVisible = value;
            });

            connector.Subscribe(CustomDataRefs.XP_TAS, 60, (element, value) =>
            {
                viewData.TasTemp = value;
            });
            connector.Subscribe(CustomDataRefs.XP_TAS, 60, (element, value) =>
            {
                viewData.TasTemp = value;
            });
            connector.Subscribe(XPlaneConnector.DataRefs.DataRefs.CockpitMiscAhAdjust, 60, (element, value) =>
            {
                viewData.AttitudePosition = value;
            });
            connector.Subscribe(XPlaneConnector.DataRefs.DataRefs.TimeTotalRunningTimeSec, 60, (element, value) =>
            {
                IsRunningClock = value;
            });
            connector.Subscribe(XPlaneConnector.DataRefs.DataRefs.Cockpit2GaugesIndicatorsAirspeedKtsPilot, 60, (element, value) =>
            {
                viewData.airspeed = value;
            });
            connector.Subscribe(CustomDataRefs.eng1Rpm, 60, (element, value) =>
            {
                viewData.RPM = value;
            });
            connector.Subscribe(XPlaneConnector.DataRefs.DataRefs.Cockpit2GaugesIndicatorsVviFpmPilot, 60, (element, value) =>
            {
                viewData.VS = value;
            });
            connector.Subscribe(XPlaneConnector.DataRefs.DataRefs.CockpitMiscBarometerSetting, 60, (element, value) =>
            {
                viewData.BARO = value;
            });
            connector.Subscribe(XPlaneConnector.DataRefs.DataRefs.Cockpit2GaugesIndicatorsAltitudeFtPilot, 60, (element, value) =>
            {
                viewData.ALT = value;
            });
            connector.Subscribe(XPlaneConnector.DataRefs.DataRefs.CockpitRadiosNav2HdefDot2, 60, (element, value) =>
            {
                viewData.NAV2HDOT = value;
            });
            connector.Subscribe(XPlaneConnector.DataRefs.DataRefs.CockpitRadiosNav2ObsDegm2, 60, (element, value) =>
            {
                viewData.NAV2COURSE = value;
            });
            connector.Subscribe(XPlaneConnector.DataRefs.DataRefs.CockpitRadiosNav1Fromto2, 60, (element, value) =>
            {
                // VOR1State is also written by the Nav1FlagFromToPilot subscription further down;
                // whichever callback runs last sets the value.
                viewData.VOR1State = value;
            });
            connector.Subscribe(XPlaneConnector.DataRefs.DataRefs.CockpitRadiosNav2Fromto2, 60, (element, value) =>
            {
                viewData.VOR2State = value;
            });
            connector.Subscribe(XPlaneConnector.DataRefs.DataRefs.FlightmodelMiscTurnrateRoll, 60, (element, value) =>
            {
                viewData.RateOfTurn = value;
            });
            connector.Subscribe(XPlaneConnector.DataRefs.DataRefs.Cockpit2GaugesIndicatorsSlipDeg, 60, (element, value) =>
            {
                viewData.SlipDeg = value;
            });
            connector.Subscribe(XPlaneConnector.DataRefs.DataRefs.TimeHobbsTime, 1, (element, value) =>
            {
                viewData.HobbsTime = value;
            });
            // Any positive bus value powers the turn coordinator and exactly 0 removes power.
            // Negative values leave the previous state.
            connector.Subscribe(CustomDataRefs.Bus1, 60, (element, value) =>
            {
                if (value > 0)
                {
                    viewData.TurnCordHasPower = true;
                }
                if (value == 0)
                {
                    viewData.TurnCordHasPower = false;
                }
            });
            connector.Subscribe(XPlaneConnector.DataRefs.DataRefs.Flightmodel2MiscHasCrashed, 60, (element, value) =>
            {
                // Convert.ToBoolean on a number is true for any non-zero value. This sets the
                // window's Crashed flag, which OnResetTimerTick checks.
                Crashed = Convert.ToBoolean(value);
            });
            connector.Subscribe(XPlaneConnector.DataRefs.DataRefs.Cockpit2GaugesIndicatorsRollVacuumDegPilot, 60, (element, value) =>
            {
                viewData.VACROLL = value;
            });
            connector.Subscribe(XPlaneConnector.DataRefs.DataRefs.Cockpit2GaugesIndicatorsPitchVacuumDegPilot, 60, (element, value) =>
            {
                viewData.VACPITCH = value;
            });
            connector.Subscribe(XPlaneConnector.DataRefs.DataRefs.CockpitRadiosNav1VdefDot, 60, (element, value) =>
            {
                viewData.NAV1VDOT = value;
            });
            connector.Subscribe(XPlaneConnector.DataRefs.DataRefs.CockpitRadiosNav1HdefDot, 60, (element, value) =>
            {
                viewData.NAV1HDOT = value;
            });
            connector.Subscribe(XPlaneConnector.DataRefs.DataRefs.CockpitGyrosPsiVacIndDegm, 60, (element, value) =>
            {
                viewData.VACHDG = value;
            });
            connector.Subscribe(XPlaneConnector.DataRefs.DataRefs.CockpitAutopilotHeadingMag, 60, (element, value) =>
            {
                viewData.HDGBUG = value;
            });
            connector.Subscribe(XPlaneConnector.DataRefs.DataRefs.Cockpit2RadiosIndicatorsNav1FlagGlideslopeMech, 60, (element, value) =>
            {
                viewData.ReceiveGS_NAV1 = Convert.ToBoolean(value);
            });
            connector.Subscribe(XPlaneConnector.DataRefs.DataRefs.Cockpit2RadiosIndicatorsNav2FlagGlideslopeMech, 60, (element, value) =>
            {
                viewData.ReceiveGS_NAV2 = Convert.ToBoolean(value);
            });
            connector.Subscribe(XPlaneConnector.DataRefs.DataRefs.CockpitMiscVacuum, 60, (element, value) =>
            {
                viewData.VacPsi = value;
            });
            connector.Subscribe(XPlaneConnector.DataRefs.DataRefs.CockpitRadiosNav1ObsDegm, 60, (element, value) =>
            {
                viewData.NAV1COURSE = value;
            });
            connector.Subscribe(XPlaneConnector.DataRefs.DataRefs.Cockpit2RadiosIndicatorsNav1FlagFromToPilot, 60, (element, value) =>
            {
                viewData.VOR1State = value;
            });
            connector.Subscribe(CustomDataRefs.Cockpit2EngineIndicatorsMPRInHg_Eng1, 60, (element, value) =>
            {
                viewData.ManiFoldPressure_inHg = value;
            });
            connector.Subscribe(CustomDataRefs.EngineOilTempC_Eng1, 60, (element, value) =>
            {
                viewData.oil_temp_c = value;
            });
            connector.Subscribe(CustomDataRefs.EngineOilPressurePsi_Eng1, 60, (element, value) =>
            {
                viewData.oil_press_psi = value;
            });
            connector.Subscribe(CustomDataRefs.EngineFuelPressurePsi_Eng1, 60, (element, value) =>
            {
                viewData.fuel_psi = value;
            });
            connector.Subscribe(CustomDataRefs.LeftTank_Qty, 60, (element, value) =>
            {
                viewData.left_fuel_qty_Gallons = value;
            });
            connector.Subscribe(CustomDataRefs.RightTank_Qty, 60, (element, value) =>
            {
                viewData.right_fuel_qty_Gallons = value;
            });
            connector.Subscribe(CustomDataRefs.Cylinder_0, 60, (element, value) =>
            {
                // Converted to Fahrenheit as it arrives, so UpdateCht and UpdateEgt work in °F for
                // both simulators; MSFS requests these in Fahrenheit.
                viewData.CHT1 = CelsiusToFahrenheit(value);
            });
            connector.Subscribe(CustomDataRefs.Egt_0, 60, (element, value) =>
            {
                viewData.EGT1 = CelsiusToFahrenheit(value);
            });
            connector.Subscribe(CustomDataRefs.Batt_Volts, 30, (element, value) =>
            {
                viewData.Volts = value;
            });
            connector.Subscribe(CustomDataRefs.Alt_Amps, 30, (element, value) =>
            {
                viewData.Alternator_Amps = value;
            });
            connector.Subscribe(XPlaneConnector.DataRefs.DataRefs.CockpitRadiosAdf1DirDegt, 30, (element, value) =>
            {
                viewData.ADF1_Degs = value;
            });
            connector.Subscribe(XPlaneConnector.DataRefs.DataRefs.CockpitRadiosAdf2DirDegt, 30, (element, value) =>
            {
                viewData.ADF2_Degs = value;
            });
        }
        /// <summary>
        /// For example, 100 °C gives 212 °F.
        /// </summary>
        public static double CelsiusToFahrenheit(double celsius)
        {
            return celsius * 9.0 / 5.0 + 32.0;
        }
        /// <summary>
        /// With SimConnect's managed marshaller, the order of these AddToDataDefinition calls fixes
        /// the layout of each packet. A36Data must therefore declare matching fields in the same
        /// order, and adding, removing or moving a line here needs the same change there.
        /// </summary>
        protected override void initDataRequest()
        {
            base.initDataRequest();
            try
            {
                // define the outbound structure
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "Title", null, SIMCONNECT_DATATYPE.STRING256, 0, SimConnect.SIMCONNECT_UNUSED);
                // Unit strings choose the conversion SimConnect applies: knots to match the
                // airspeed table, feet for altitude, inHg for the barometer card.
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "AIRSPEED INDICATED", "Knots", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "INDICATED ALTITUDE", "feet", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "KOHLSMAN SETTING HG", "inHg", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "ATTITUDE INDICATOR BANK DEGREES", "degree", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "ATTITUDE INDICATOR PITCH DEGREES", "degree", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "GENERAL ENG RPM:1", "rpm", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "PLANE HEADING DEGREES GYRO:1", "degree", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "AUTOPILOT HEADING LOCK DIR:1", "degree", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "VERTICAL SPEED:1", "feet/minute", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "TURN COORDINATOR BALL", "Position", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "TURN INDICATOR RATE", "radians per second", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "NAV OBS:2", "degree", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "NAV CDI:2", "number", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "NAV OBS:1", "degree", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "NAV CDI:1", "number", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "NAV GSI:1", "number", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "NAV GSI:2", "number", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "GPS DRIVES NAV1:1", "bool", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "GPS CDI NEEDLE:1", "number", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "NAV TOFROM:1", "Enum", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "NAV TOFROM:2", "Enum", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "SUCTION PRESSURE", "inHg", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "ATTITUDE BARS POSITION", "percent over 100", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "AIRSPEED TRUE CALIBRATE", "degree", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "ANIMATION DELTA TIME", "seconds", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "GPS GSI NEEDLE", "number", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "HSI TF FLAGS", "bool", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "GPS GSI NEEDLE:1", "number", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "GPS GSI NEEDLE:1", "number", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "L:AS430_CDI_Source_1", "bool", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "HSI GSI NEEDLE VALID:1", "bool", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "HSI CDI NEEDLE VALID:1", "bool", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "ENG OIL TEMPERATURE:1", "celsius", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "ENG OIL PRESSURE:1", "psi", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "GENERAL ENG FUEL PRESSURE:1", "psi", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "FUEL LEFT QUANTITY:1", "gallons", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "FUEL RIGHT QUANTITY:1", "gallons", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "ENG MANIFOLD PRESSURE:1", "inHg", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                // Requested in Fahrenheit so the MSFS readings reach the same °F bar scales as the
                // converted X-Plane values.
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "RECIP ENG CYLINDER HEAD TEMPERATURE:1", "fahrenheit", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "ENG EXHAUST GAS TEMPERATURE:1", "fahrenheit", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "ELECTRICAL BATTERY BUS VOLTAGE:1", "volts", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "ELECTRICAL GENALT BUS AMPS:1", "amp", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "ADF RADIAL:1", "degrees", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "ADF RADIAL:2", "degrees", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "ENG FUEL FLOW GPH:1", "gallons per hour", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                // Radio height and decision height come in feet, the unit of the radio-altimeter
                // table keys.
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "RADIO HEIGHT", "feet", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);
                this.my_simconnect.AddToDataDefinition(DEFINITIONS.Struct1, "DECISION HEIGHT", "feet", SIMCONNECT_DATATYPE.FLOAT64, 0, SimConnect.SIMCONNECT_UNUSED);

                // IMPORTANT: register it with the simconnect managed wrapper marshaller
                // if you skip this step, you will only receive a uint in the .dwData field.
                this.my_simconnect.RegisterDataDefineStruct<A36Data>(DEFINITIONS.Struct1);
            }
            catch (COMException)
            {
                // If any registration throws a COMException, the window closes and no structure is
                // registered.
                this.Close();
                return;
            }
        }


        /// <summary>
        /// Handles only REQUEST_1. The first element of dwData is cast to A36Data, which works only
        /// because the structure was registered in initDataRequest.
        /// </summary>
        protected override void OnRecvSimobjectDataBytype(SimConnect sender, SIMCONNECT_RECV_SIMOBJECT_DATA_BYTYPE data)
        {

            switch ((DATA_REQUESTS)data.dwRequestID)
            {

                case DATA_REQUESTS.REQUEST_1:
                    A36Data datastruc = (A36Data)data.dwData[0];
                    IsRunningClock = datastruc.time;
                    // The NAV2 label colours are taken from the previous viewData, because the new
                    // object is created only afterwards. A NAV2SOURCE other than 0 or 1 leaves
                    // both colours unchanged.
                    if (viewData.NAV2SOURCE == 0)
                    {

                        VLocLabel_NAV2.Foreground = Brushes.Orange;
                        GpsLabel_NAV2.Foreground = Brushes.DarkGray;
                    }
                    if (viewData.NAV2SOURCE == 1)
                    {
                        GpsLabel_NAV2.Foreground = Brushes.Orange;
                        VLocLabel_NAV2.Foreground = Brushes.DarkGray;
                    }
                    // viewData becomes the object the factory returns. The two source selections
                    // are carried over from the current object, so a packet does not change them.
                    viewData = A36ViewData.CreateFromSimConnect(datastruc, viewData.NAV1SOURCE, viewData.NAV2SOURCE);
                    break;
                default:
                    break;
            }

        }

    }
}
