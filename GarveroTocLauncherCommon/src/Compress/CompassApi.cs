/*
 * Builds reporting URLs for launcher and game-update events and sends them as fire-and-forget GET
 * requests through HttpRequest.RequestGetAsync with a 15 second timeout. Both methods do nothing
 * when ServerConfig.s_CompassIsOpen is false. Both read the product ids and the MAC address from
 * GameCache and swallow any exception, so reporting never interrupts the caller.
 */
using System;
using System.Collections.Generic;
using Garvero.Toc.Launcher.Common.Common;
using Garvero.Toc.Launcher.Common.Config;
using System.Text;
using Garvero.Toc.Launcher.Common.Download;

namespace Garvero.Toc.Launcher.Common.Compress
{
    public class CompassApi
    {
        public static void SendLauncher(LauncherType typeId, OperateStatusType status, string puid, string errorMsg)
        {
            if(!ServerConfig.s_CompassIsOpen)
                return;

            try
            {
                // The path segment is appended straight after s_CompassUrl, so the configured base
                // must end with a slash; the result looks like
                // "launcher?pid=1&spid=2&operateid=...".
                StringBuilder builder = new StringBuilder(ServerConfig.s_CompassUrl);
                builder.Append("launcher");
                builder.Append("?");
                builder.Append("pid=").Append(GameCache.m_Pid);
                builder.Append("&spid=").Append(GameCache.m_SubPid);
                builder.Append("&operateid=").Append((int)typeId);
                builder.Append("&status=").Append((int)status);
                // If no MAC address was found the value is null and Append adds nothing, leaving
                // the macaddress parameter empty.
                builder.Append("&macaddress=").Append(GameCache.MacAddress);
                // puid is added as given, while errorMsg is escaped with Uri.EscapeDataString.
                if ( !string.IsNullOrEmpty(puid) )
                    builder.Append("&puid=").Append(puid);
                if ( !string.IsNullOrEmpty(errorMsg) )
                    builder.Append("&errormsg=" + Uri.EscapeDataString(errorMsg));

                HttpRequest.RequestGetAsync(builder.ToString(), 15000, null);
            }
            catch ( System.Exception )
            {
            }
        }

        public static void SendGameUpdate(GameUpdateType typeId, OperateStatusType status, List<DownloadInfo> zipList, string errorMsg)
        {
            if(!ServerConfig.s_CompassIsOpen)
                return;

            try
            {
                StringBuilder builder = new StringBuilder(ServerConfig.s_CompassUrl);
                builder.Append("gameupdate");
                builder.Append("?");
                builder.Append("pid=").Append(GameCache.m_Pid);
                builder.Append("&spid=").Append(GameCache.m_SubPid);
                builder.Append("&operateid=").Append((int)typeId);
                builder.Append("&status=").Append((int)status);
                builder.Append("&macaddress=").Append(GameCache.MacAddress);
                if ( null != zipList && zipList.Count > 0 )
                {
                    // Names are joined with underscores and not escaped, e.g. "a.zip" and "b.zip"
                    // give zipname=a.zip_b.zip.
                    StringBuilder zipBuilder = new StringBuilder(zipList[0].m_FileName);
                    for ( int i = 1; i < zipList.Count; i ++ )
                        zipBuilder.Append("_").Append(zipList[i].m_FileName);

                    builder.Append("&zipname=").Append(zipBuilder);
                }

                if ( !string.IsNullOrEmpty(errorMsg) )
                    builder.Append("&errormsg=" + Uri.EscapeDataString(errorMsg));

                HttpRequest.RequestGetAsync(builder.ToString(), 15000, null);
            }
            catch ( System.Exception )
            {
            }
        }
    }
}
