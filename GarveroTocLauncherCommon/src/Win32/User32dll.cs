/*
 * Declares the user32 functions ReleaseCapture and SendMessage so that callers can send window
 * messages directly.
 */
using System;
using System.Runtime.InteropServices;

namespace Garvero.Toc.Launcher.Common.Win32
{
    public class User32dll
    {
        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);
    }
}
