// Stand-in for the XPlaneConnector library's dataref description.
namespace XPlaneConnector
{
    public class DataRefElement
    {
        public string DataRef { get; set; }
        public int Frequency { get; set; } = 1;
        public string Units { get; set; }
        public float Value { get; set; }
    }
}
