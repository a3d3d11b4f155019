/*
 * Borderless base form for the launcher that fades in and starts the game update in the
 * background. A 50 ms timer runs one-time initialization, shows any pending error message and
 * raises the opacity. OnInit loads the logger and configs, creates the thread pool and starts
 * GameUpdator with OnGameUpdate. That worker writes m_ProgressInfo, m_CanEnterGame and m_TipsMsg,
 * which the timer and subclasses read on the UI thread. Closing the form stops the update thread,
 * disposes the timer and saves the client config.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using Garvero.Toc.Launcher.Common.Common;
using Garvero.Toc.Launcher.Common.Config;
using Garvero.Toc.Launcher.Common.GameUpdate;
using Garvero.Toc.Launcher.Common.Win32;


namespace Garvero.Toc.Launcher.Common.UI
{
    /// <summary>
    /// ComVisible lets the form be WebBrowser.ObjectForScripting in BrowserNavigate, so page
    /// scripts can call its public members.
    /// </summary>
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust"), ComVisible(true)]
    public class LoginForm : Form
    {
        protected string m_TipsMsg;
        protected bool m_IsInited;
        protected bool m_CanEnterGame;
        private IContainer components;
        private System.Windows.Forms.Timer refreshTimer;
        protected ProgressInfo m_ProgressInfo = new ProgressInfo();

        public LoginForm()
        {
            this.InitializeComponent();
            // The form starts invisible. The timer adds 0.2 per tick, so it is fully opaque after
            // 5 ticks, about 250 ms.
            this.Opacity = 0;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (this.DesignMode)
            {
                return;
            }
            // The timer starts only once the form is shown, so OnInit runs after the first display
            // rather than in the constructor.
            refreshTimer.Interval = 50;
            refreshTimer.Tick += new EventHandler(OnTimerRefresh);
            refreshTimer.Start();
        }

        protected virtual void OnInit()
        {
            if (this.DesignMode)
            {
                return;
            }
            Logger.Init();
            ServerConfig.Read();
            ClientConfig.Read();
            // The pool must exist before the update thread queues patch downloads through
            // SimpleThreadPool.
            SimpleThreadPool.InitPool(5, 5);
            GameUpdator.Update(OnGameUpdate);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (!this.DesignMode)
            {
                GameUpdator.Destroy();
                refreshTimer.Dispose();
                ClientConfig.Save();
                Logger.Destroy();
            }
            base.OnFormClosed(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                return;// Mono没有user32.dll的ReleaseCapture，不能这样拖动窗口
            int SC_MOVE = 0xF010;
            int HTCAPTION = 0x02;
            User32dll.ReleaseCapture();
            // Releasing mouse capture and sending the window a system-command move request lets
            // the user drag this borderless window by clicking anywhere on it.
            User32dll.SendMessage(this.Handle, 0x0112, SC_MOVE + HTCAPTION, 0);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            // Styles are set before the base creates the handle, so the first paint already uses
            // double buffering and transparency support.
            InitializeStyles();
            base.OnHandleCreated(e);
        }

        private void InitializeStyles()
        {
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.Selectable, false);
            this.UpdateStyles();
        }

        protected virtual void OnTimerRefresh(Object sender, EventArgs args)
        {
            // Runs OnInit on the first tick only; subclasses that override this should still call
            // the base method.
            if (!m_IsInited)
            {
                m_IsInited = true;
                this.OnInit();
            }
            if (!String.IsNullOrEmpty(m_TipsMsg))
            {
                String msg = m_TipsMsg;
                // The message is cleared before MessageBox.Show, because the timer keeps ticking
                // while the modal box is open and would otherwise show the message again.
                m_TipsMsg = null;
                MessageBox.Show(msg);
            }
            if (this.Opacity < 1)
            {
                double tmp = this.Opacity + 0.2;
                if (tmp > 1)
                {
                    this.Opacity = 1;
                }
                else
                {
                    this.Opacity = tmp;
                }
            }
        }

        protected void BrowserNavigate(WebBrowser browser, String url)
        {
            browser.AllowWebBrowserDrop = false;
            browser.IsWebBrowserContextMenuEnabled = false;
            browser.WebBrowserShortcutsEnabled = false;
            browser.ScriptErrorsSuppressed = true;
            browser.Navigate(url);
            browser.ObjectForScripting = this;
        }

        /// <summary>
        /// Runs on the update thread. A non-null Obj means an update was applied, so only then is
        /// the new version saved.
        /// </summary>
        private void OnGameUpdate()
        {
            Logger.Debug("[game update]==========开始检查游戏版本.==========");
            ResObj res = GameUpdator.CheckAndUpdate(ClientConfig.s_GameVersion, ServerConfig.s_GameUrl, ref m_ProgressInfo);
            if (res.IsSuccess())
            {
                if (res.Obj != null)
                {
                    ClientConfig.s_GameVersion = (int)res.Obj;
                    ClientConfig.Save();
                }
                m_CanEnterGame = true;
            }
            else
            {
                m_TipsMsg = res.CodeMsg;
            }
            Logger.Debug("[game update]==========结束检查游戏版本.==========");
            GameUpdator.Destroy();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LoginForm));
            this.refreshTimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(76, 29);
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.None;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Name = "LoginForm";
            this.ResumeLayout(false);
        }
    }
}
