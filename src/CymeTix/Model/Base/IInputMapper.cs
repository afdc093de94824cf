namespace CymeTix.Model.Base
{
    /// <summary>
    /// Reads the button mappings of the device configuration files and finds the action of one
    /// button.
    /// </summary>
    public interface IInputMapper
    {
        void LoadConfigurations(string pathToConfigurations);
        InputMapping GetInputMapping(string DeviceName, string Button);
    }
}
