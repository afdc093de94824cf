/*
 * Checks that Default4ByteReport skips byte 0 and maps bit b of byte n to button (n - 1) * 8 + b.
 * For example, byte 2 bit 7 gives button 15 and byte 4 bit 7 gives button 31.
 */
using CymeTix.Model.MobiFlight.Joysticks.LanvaDex;
using System.Linq;
using Xunit;

namespace CymeTix.Tests
{
    public class Default4ByteReportTests
    {
        [Fact]
        public void EachBitOfBytesOneToFourIsAButton()
        {
            var report = new byte[] { 0x01, 0b0000_0001, 0b1000_0000, 0x00, 0b1000_0000 };

            var state = new Default4ByteReport().Parse(report).ToJoystickState();

            Assert.Equal(32, state.Buttons.Length);
            Assert.Equal(new[] { 0, 15, 31 }, Enumerable.Range(0, 32).Where(i => state.Buttons[i]));
        }
    }
}
