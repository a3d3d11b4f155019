/*
 * Loads server settings from ./config/server.ini into static fields, one key=value pair per line.
 * Unknown keys and lines without '=' are ignored. A missing file leaves the defaults: empty URLs
 * and compass reporting on.
 */
using System;
using System.IO;

namespace Garvero.Toc.Launcher.Common.Config
{
    /// <summary>
    /// 服务器配置 
    /// </summary>
    public class ServerConfig
    {
        private const string SYSTEM_LAUNCHER_URL = "launcher.url";
        private const string SYSTEM_GAME_URL = "game.url";
        private const string SYSTEM_COMPASS_URL = "compass.url";
        private const string SYSTEM_COMPASS_ISOPEN = "compass.isopen";

        private static string m_TempFile = "./config/server.ini";

        public static string s_LauncherUrl = "";          //登陆器更新URL
        public static string s_GameUrl = "";              //强更URL
        public static string s_CompassUrl = "";           //罗盘URL
        public static bool s_CompassIsOpen = true;

        public static void Read()
        {
            if ( !File.Exists( m_TempFile ) )
                return;

            using ( StreamReader reader = new StreamReader(new FileStream(m_TempFile, FileMode.Open)) )
            {
                while ( !reader.EndOfStream )
                {
                    string line = reader.ReadLine();
                    if ( !string.IsNullOrEmpty(line) )
                    {
                        // The limit of 2 keeps any further '=' inside the value, so URLs with
                        // query parameters stay whole.
                        string[] strs = line.Split(new char[] { '=' }, 2);
                        if ( null == strs || strs.Length < 2 )
                            continue;

                        string keyChars = strs[0].Trim(new char[] { '\r', '\n', ' ' });
                        string valueChars = strs[1].Trim(new char[] { '\r', '\n', ' ' });
                        switch ( keyChars )
                        {
                            case SYSTEM_LAUNCHER_URL:
                                // A "?" and a time string from DateConvert.Short24PatternHour are
                                // appended, so a configured URL that already has a query ends up
                                // with a second "?"; the game URL below is built the same way.
                                s_LauncherUrl = valueChars + "?" + Common.DateConvert.Short24PatternHour(DateTime.Now);
                                break;
                            case SYSTEM_GAME_URL:
                                s_GameUrl = valueChars + "?" + Common.DateConvert.Short24PatternHour(DateTime.Now);
                                break;
                            case SYSTEM_COMPASS_URL:
                                s_CompassUrl = valueChars;
                                break;
                            case SYSTEM_COMPASS_ISOPEN:
                                // bool.Parse accepts "true" or "false" in any letter case; any
                                // other value throws a FormatException out of Read.
                                s_CompassIsOpen = bool.Parse(valueChars);
                                break;
                            default:
                                break;
                        }
                    }
                }

                reader.Close();
            }
        }
    }
}
