/*
 * Offers two ways to get a MAC address as a string. GetMacBySendARP asks the system ARP service in
 * Iphlpapi for the hardware address of a fixed target and formats it as six dash-separated hex
 * pairs. GetMacByNetworkInterface returns the first non-zero adapter address reported by
 * System.Net.NetworkInformation.
 */
using System;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

namespace Garvero.Toc.Launcher.Common.Common
{
    public class MacUtils
    {
        [DllImport("Iphlpapi.dll", EntryPoint = "SendARP")]
        static extern int SendARP(int dest, int host, ref long mac, ref int length);

        [DllImport("Ws2_32.dll")]
        private static extern Int32 inet_addr(String ip);
        public static string GetMacBySendARP()
        {
            string macBuilder = "";
            try
            {
                Int32 ldest = inet_addr("gateway.example");  // inet_addr格式化ip字符串
                Int64 macinfo = new Int64();
                Int32 len = 6;
                // If macinfo is still 0 after the call, the formatted result is
                // "00-00-00-00-00-00".
                int res = SendARP(ldest, 0, ref macinfo, ref len);
                // SendARP fills the long with the address bytes in order, so on a little-endian
                // machine the first byte is the lowest. The pairs are therefore taken from the
                // right: 0x665544332211 gives "665544332211" and then "11-22-33-44-55-66".
                string mac_dest = Convert.ToString(macinfo, 16).PadLeft(12, '0').ToUpper();
                Int32 x = 12;
                for ( int i = 0; i < 6; i++ )
                {
                    if ( i == 5 )
                    {
                        macBuilder += mac_dest.Substring(x - 2, 2);
                        break;
                    }
                    macBuilder += mac_dest.Substring(x - 2, 2) + "-";
                    x -= 2;
                }
                return macBuilder;
            }
            catch ( Exception )
            {
                // An exception part-way through returns whatever pairs were already appended,
                // which may be an empty string.
                return macBuilder;
            }
        }

        public static string GetMacByNetworkInterface()
        {
            string mac = null;
            foreach ( NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces() )
            {
                string physicalAddress = ni.GetPhysicalAddress().ToString();
                // Interfaces are tried in the order the system returns them. The result is 12
                // uppercase hex digits with no separators, or null when no interface has a
                // non-zero address.
                if ( !string.IsNullOrEmpty(physicalAddress) && !"000000000000".Equals(physicalAddress) )
                {
                    mac = physicalAddress;
                    break;
                }
            }

            return mac;
        }
    }
}
