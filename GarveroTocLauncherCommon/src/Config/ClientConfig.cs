/*
 * Keeps the locally installed launcher and game version numbers in static fields and stores each
 * in its own key=value file under ./cache, relative to the working directory. Read loads both
 * files and leaves -1 when a file or key is missing. Save rewrites both files from the current
 * fields and creates the folder if it is missing. UpdatorForm updates s_LauncherVersion and calls
 * Save.
 */
using System;
using System.IO;
using Garvero.Toc.Launcher.Common.Common;

namespace Garvero.Toc.Launcher.Common.Config
{
    /// <summary>
    /// 客户端config
    /// </summary>
    public class ClientConfig
    {
        private static string m_TempGameFile = "./cache/game.conf";
        private static string m_TempLauncherFile = "./cache/launcher.conf";
        private const string LAUNCHER_VERSION = "version.launcher";
        private const string GAME_VERSION = "version.game";

        /// <summary>
        /// -1 means no version is known.
        /// </summary>
        public static int s_LauncherVersion = -1;
        public static int s_GameVersion = -1;

        public static void Read()
        {
            ParseGameFile();
            ParseLauncherFile();
        }

        private static void ParseGameFile()
        {
            if ( !File.Exists(m_TempGameFile) )
                return;

            using ( StreamReader reader = new StreamReader(new FileStream(m_TempGameFile, FileMode.Open)) )
            {
                while ( !reader.EndOfStream )
                {
                    string line = reader.ReadLine();
                    if ( !string.IsNullOrEmpty(line) )
                    {
                        // Splits on every '=' and uses only the first two parts, e.g.
                        // "version.game = 12" gives key "version.game" and value "12" after
                        // trimming.
                        string[] strs = line.Split(new char[] { '=' });
                        if ( null == strs || strs.Length < 2 )
                            continue;

                        string keyChars = strs[0].Trim(new char[] { '\r', '\n', ' ' });
                        string valueChars = strs[1].Trim(new char[] { '\r', '\n', ' ' });
                        // If the value cannot be parsed, int.TryParse sets the version to 0, not
                        // -1; a later line with the same key overrides an earlier one.
                        if ( keyChars == GAME_VERSION )
                              int.TryParse(valueChars, out s_GameVersion);
                    }
                }

                reader.Close();
            }
        }

        private static void ParseLauncherFile()
        {
            if ( !File.Exists(m_TempLauncherFile) )
                return;
            using ( StreamReader reader = new StreamReader(new FileStream(m_TempLauncherFile, FileMode.Open)) )
            {
                while ( !reader.EndOfStream )
                {
                    string line = reader.ReadLine();
                    if ( !string.IsNullOrEmpty(line) )
                    {
                        string[] strs = line.Split(new char[] { '=' });
                        if ( null == strs || strs.Length < 2 )
                            continue;

                        string keyChars = strs[0].Trim(new char[] { '\r', '\n', ' ' });
                        string valueChars = strs[1].Trim(new char[] { '\r', '\n', ' ' });
                        // Same rules as the game file: an unparsable value sets 0, and the last
                        // matching line wins.
                        if ( keyChars == LAUNCHER_VERSION )
                            int.TryParse(valueChars, out s_LauncherVersion);
                    }
                }

                reader.Close();
            }
        }

        public static void Save()
        {
            // GetParentPath gives "./cache/", which is created if it is missing.
            FileHelper.CreateFolder(FileHelper.GetParentPath(m_TempGameFile), false, false);
            // FileMode.Create truncates the file, so only the single version line remains and any
            // other lines in it are lost.
            using(StreamWriter writer = new StreamWriter(new FileStream(m_TempGameFile, FileMode.Create)) )
            {
                writer.WriteLine(GAME_VERSION + "=" + s_GameVersion);
                writer.Close();
            }

            FileHelper.CreateFolder(FileHelper.GetParentPath(m_TempLauncherFile), false, false);
            using(StreamWriter writer = new StreamWriter(new FileStream(m_TempLauncherFile, FileMode.Create)) )
            {
                writer.WriteLine(LAUNCHER_VERSION + "=" + s_LauncherVersion);
                writer.Close();
            }
        }
    }
}
