/*
 * Starts logging and loads server then client settings before any window opens; the updater
 * window's message loop must end before the main window's loop starts.
 */
using System;
using System.Windows.Forms;
using Garvero.Toc.Launcher.Common.AutoUpdate;
using Garvero.Toc.Launcher.Common.Common;
using Garvero.Toc.Launcher.Common.Config;

namespace Garvero.Toc.Launcher.My7k7k
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Logger.Init();
            ServerConfig.Read();
            ClientConfig.Read();
            Application.Run(new UpdatorForm());
            Application.Run(new MainForm7k7k());
        }
    }
}
