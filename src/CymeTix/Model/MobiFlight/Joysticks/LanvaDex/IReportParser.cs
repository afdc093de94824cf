namespace CymeTix.Model.MobiFlight.Joysticks.LanvaDex {

    /// <summary>
    /// Reads a panel's input report.
    /// </summary>
    public interface IReportParser {
        IReportParser Parse(byte[] inputBuffer);
        JoystickState ToJoystickState();
    }
}
