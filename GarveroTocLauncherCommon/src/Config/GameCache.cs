/*
 * Holds run-time values in static fields: the product ids, and a MAC address that is looked up on
 * first use.
 */
using Garvero.Toc.Launcher.Common.Common;

namespace Garvero.Toc.Launcher.Common.Config
{
    public class GameCache
    {
        private static string m_MacAddress = null;

        public static int m_Pid;
        public static int m_SubPid;
        public static string MacAddress
        {
            get
            {
                // A null lookup result is not cached, so each access tries again until an address
                // is found.
                if(null == m_MacAddress)
                    m_MacAddress = MacUtils.GetMacByNetworkInterface();
                return m_MacAddress;
            }
        }
    }
}
