/*
 * Appends timestamped, leveled lines to log/launcher.log under the program's base directory. Init
 * opens the file for appending with auto-flush, Destroy closes it, and Debug and Error both go
 * through Write. One lock guards the shared writer, so calls from any thread are serialized, and
 * messages written before Init or after Destroy are dropped without error.
 */
using System;
using System.IO;

namespace Garvero.Toc.Launcher.Common.Common
{
    /// <summary>
    /// 日志类，写入程序目录下的 log/launcher.log，可多线程调用
    /// </summary>
    public class Logger
    {
        private static readonly object s_Lock = new object();
        private static StreamWriter s_Writer;

        public static void Init()
        {
            lock ( s_Lock )
            {
                // A second Init keeps the writer that is already open instead of opening the file
                // again.
                if ( s_Writer != null )
                    return;

                string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log");
                FileHelper.CreateFolder(dir, false, false);
                s_Writer = new StreamWriter(Path.Combine(dir, "launcher.log"), true);
                s_Writer.AutoFlush = true;
            }
        }

        public static void Destroy()
        {
            lock ( s_Lock )
            {
                if ( s_Writer != null )
                    s_Writer.Close();
                s_Writer = null;
            }
        }

        public static void Debug(string msg)
        {
            Write(LogType.DEBUG, msg);
        }

        public static void Error(string msg)
        {
            Write(LogType.ERROR, msg);
        }

        private static void Write(LogType type, string msg)
        {
            lock ( s_Lock )
            {
                if ( s_Writer != null )
                    s_Writer.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + type + "] " + msg);
            }
        }
    }
}
