/*
 * Checks that A36ViewData.CreateFromSimConnect picks each NAV needle's deviations from the field
 * its nav source selects, and scales slip and turn rate for the gauges. Every sample field holds a
 * different number, so each assertion shows which field was read.
 */
using CymeTix.View.AircraftWindows;
using Xunit;

namespace CymeTix.Tests
{
    public class A36ViewDataTests
    {
        private static A36Data Sample(double nav1Source, double nav2Source)
        {
            return new A36Data
            {
                title = "Beechcraft Bonanza G36",
                nav_source1 = nav1Source,
                nav_source2 = nav2Source,
                nav_cdi1 = 1.1,
                nav_vdot1 = 1.2,
                nav_obsGPS1 = 2.1,
                nav_GPS_VDOT = 2.2,
                nav_cdi2 = 3.1,
                nav_vdot2 = 3.2,
                nav_GPS_VDOT2 = 4.2,
                slip_deg = 2,
                turn_rate = 0.05,
            };
        }

        /// <summary>
        /// Source 0 reads nav_cdi1 and nav_vdot1, and source 1 reads the GPS fields. For 0.5 the
        /// needle is expected at 0.0, while the vertical value stays nav_vdot1's 1.2.
        /// </summary>
        [Theory]
        [InlineData(0.0, 1.1, 1.2)]
        [InlineData(1.0, 2.1, 2.2)]
        [InlineData(0.5, 0.0, 1.2)]
        public void Nav1DeviationFollowsTheSelectedSource(double source, double hdot, double vdot)
        {
            var view = A36ViewData.CreateFromSimConnect(Sample(source, 0), 0, 0);

            Assert.Equal(hdot, view.NAV1HDOT);
            Assert.Equal(vdot, view.NAV1VDOT);
        }

        /// <summary>
        /// For NAV2, source 1 takes nav_obsGPS1 with nav_GPS_VDOT2. Source 2 keeps nav_cdi2 but
        /// expects a vertical value of 0.0.
        /// </summary>
        [Theory]
        [InlineData(0.0, 3.1, 3.2)]
        [InlineData(1.0, 2.1, 4.2)]
        [InlineData(2.0, 3.1, 0.0)]
        public void Nav2DeviationFollowsTheSelectedSource(double source, double hdot, double vdot)
        {
            var view = A36ViewData.CreateFromSimConnect(Sample(0, source), 0, 0);

            Assert.Equal(hdot, view.NAV2HDOT);
            Assert.Equal(vdot, view.NAV2VDOT);
        }

        [Fact]
        public void SlipAndTurnRateAreScaledForTheGauges()
        {
            var view = A36ViewData.CreateFromSimConnect(Sample(0, 0), 0, 0);

            Assert.Equal("Beechcraft Bonanza G36", view.Title);
            // A slip of 2 is expected as -11, and a turn rate of 0.05 as 20, compared to six
            // decimal places.
            Assert.Equal(-11, view.SlipDeg);
            Assert.Equal(20, view.RateOfTurn, 6);
        }
    }
}
