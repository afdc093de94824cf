namespace CymeTix.Model.MobiFlight.Joysticks {

    /// <summary>
    /// One light of a panel: the bit Bit of byte Byte in the output report, on when State is 1.
    /// </summary>
    public class SwitchLight {
        public string Name { get; set; }
        public int Byte { get; set; }
        public int Bit { get; set; }
        public byte State { get; set; }
    }
}
