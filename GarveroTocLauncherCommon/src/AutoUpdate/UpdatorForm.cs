/*
 * Shows a borderless update window that fades in, starts the launcher self-update and closes
 * itself once the update succeeds. OnShown starts a 50 ms timer, reports the setup event and hands
 * OnUpdateLauncher to LauncherUpdator.Update. The callback never touches controls: it only writes
 * m_ProgressInfo, m_TipsMsg and m_NeedClose. OnTimerRefresh reads those fields on each tick to
 * update the label and bar, show an error box or close the form. Closing saves ClientConfig before
 * LauncherUpdator.Destroy is called.
 */
using System.Windows.Forms;
using Garvero.Toc.Launcher.Common.Common;
using Garvero.Toc.Launcher.Common.Compress;
using Garvero.Toc.Launcher.Common.Config;
using Garvero.Toc.Launcher.Common.Properties;

namespace Garvero.Toc.Launcher.Common.AutoUpdate
{
    /// <summary>
    /// 登陆程序更新界面
    /// </summary>
    public partial class UpdatorForm : Form
    {
        /// <summary>
        /// Filled by LauncherUpdator.CheckAndUpdate and read on every timer tick for the label text
        /// and the progress bar range and value.
        /// </summary>
        private ProgressInfo m_ProgressInfo = new ProgressInfo();
        private string m_TipsMsg;
        private bool m_NeedClose;

        public UpdatorForm()
        {
            InitializeComponent();
            // Starts fully transparent; OnTimerRefresh raises Opacity on each tick until it
            // reaches 1.
            Opacity = 0;
            Icon = Resources.icon;
        }

        protected override void OnShown(System.EventArgs e)
        {
            base.OnShown(e);

            refreshTimer.Interval = 50;
            refreshTimer.Tick += OnTimerRefresh;
            refreshTimer.Start();
            CompassApi.SendLauncher(LauncherType.Setup, OperateStatusType.Suc, null, null);//发送罗盘
            LauncherUpdator.Update(OnUpdateLauncher);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            ClientConfig.Save();
            LauncherUpdator.Destroy();
            base.OnFormClosed(e);
        }

        protected override System.Windows.Forms.CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // The designer gives the form no border, and this bit still lets the window be
                // minimized, for example from the taskbar.
                cp.Style |= 0x00020000; // Turn on WS_MINIMIZEBOX style bit
                return cp;
            }
        }

        private void OnUpdateLauncher()
        {
            ResObj res = LauncherUpdator.CheckAndUpdate(ClientConfig.s_LauncherVersion, ServerConfig.s_LauncherUrl, ref m_ProgressInfo);
            if (res.IsSuccess())
            {
                // On success a non-null Obj carries the new launcher version as an int, which is
                // stored and saved at once; with a null Obj only the close flag is set.
                if (res.Obj != null)
                {
                    ClientConfig.s_LauncherVersion = (int)res.Obj;
                    ClientConfig.Save();
                    System.Threading.Thread.Sleep(500);//等待写文件成功
                }
                m_NeedClose = true;            
            }
            else
            {
                // On failure the form stays open, and the message is shown by the next timer tick.
                m_TipsMsg = res.CodeMsg;
            }
        }

        private void OnTimerRefresh(object sender, System.EventArgs args)
        {
            progressLabel.Text = m_ProgressInfo.m_Txt;

            Application.DoEvents();
            progressBar.MaxValue = (int)m_ProgressInfo.m_MaxValue;
            progressBar.Value = (int)m_ProgressInfo.m_Value;

            if (!string.IsNullOrEmpty(m_TipsMsg))
            {
                // The field is cleared before MessageBox.Show, which blocks while timer ticks keep
                // arriving, so later ticks do not open the same message again.
                string tempMsg = m_TipsMsg;
                m_TipsMsg = null;

                MessageBox.Show(tempMsg);
            }

            if (Opacity < 1)
            {
                double opacity = Opacity + 0.2;
                if (opacity > 1)
                {
                    Opacity = 1;
                }
                else
                {
                    Opacity += opacity;
                }
            }

            if (m_NeedClose)
            {
                // Reset before Close so a tick that arrives while the form is closing does not
                // call Close a second time.
                m_NeedClose = false;
                Close();
            }
        }
    }
}
