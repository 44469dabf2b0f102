/*
 * Plain pair of a numeric ID and a display name, with no logic.
 */
namespace Knx.Sdk.Demos.DcaApp.wpfRes
{
    public class DeviceAddr
    {
        public int ID
        {
            get; set;
        }
        public string Name
        {
            get; set;
        }
    }
}
