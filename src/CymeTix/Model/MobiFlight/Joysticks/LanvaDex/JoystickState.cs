namespace CymeTix.Model.MobiFlight.Joysticks.LanvaDex {

    /// <summary>
    /// The buttons of one input report, pressed or not, by button index.
    /// </summary>
    public class JoystickState {
        public bool[] Buttons { get; set; }
    }
}
