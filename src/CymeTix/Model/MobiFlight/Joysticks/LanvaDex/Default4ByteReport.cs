namespace CymeTix.Model.MobiFlight.Joysticks.LanvaDex {

    /// <summary>
    /// The 5-byte input report: byte 0 is the report id, bytes 1 to 4 hold one bit a button, button
    /// 0 the lowest bit of byte 1.
    /// </summary>
    public class Default4ByteReport : IReportParser {
        public const int ButtonCount = 32;

        private readonly byte[] buttonBytes = new byte[4];

        public IReportParser Parse(byte[] inputBuffer) {
            for (int i = 0; i < buttonBytes.Length; i++) {
                buttonBytes[i] = inputBuffer[i + 1];
            }
            return this;
        }

        public JoystickState ToJoystickState() {
            var buttons = new bool[ButtonCount];
            for (int i = 0; i < ButtonCount; i++) {
                buttons[i] = (buttonBytes[i / 8] & (1 << (i % 8))) != 0;
            }
            return new JoystickState() { Buttons = buttons };
        }
    }
}
