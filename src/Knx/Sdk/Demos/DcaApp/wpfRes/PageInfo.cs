/*
 * Holds status text for the page. subformhost binds its shPageInfo element to the shared instance
 * in mainpageres.mPageInfo.
 */
namespace Knx.Sdk.Demos.DcaApp.wpfRes
{
    public class PageInfo
    {
        public string ConnectInfo
        {
            get; set;
        }
        public string DalibusInfo
        {
            get; set;
        }
        public string DaliCmdInfo
        {
            get; set;
        }
        public string DaliChannel
        {
            get; set;
        }
        public string DaliOpMsg
        {
            get; set;
        }
        public string DaliDeviceAddr
        {
            get;
        }
    }
}
