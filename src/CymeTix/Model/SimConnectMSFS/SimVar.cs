namespace CymeTix.Model.SimConnectMSFS
{
    /// <summary>
    /// One simulator variable the cache watches, with its last value.
    /// </summary>
    public class SimVar
    {
        public uint ID { get; set; }
        public string Name { get; set; }
        public double Data { get; set; }
    }
}
