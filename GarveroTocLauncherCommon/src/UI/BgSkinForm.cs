/*
 * A borderless window with no taskbar button, sized to a bitmap and placed at its owner's
 * position. Activating it hands focus back to the owner, which keeps it behind the owner.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Garvero.Toc.Launcher.Common.UI
{
    /// <summary>
    /// 主窗口背后的皮肤窗口：无边框，画背景图，跟随主窗口移动、隐藏、最小化
    /// </summary>
    public class BgSkinForm : Form
    {
        private Form m_Owner;

        public BgSkinForm(Form owner, Bitmap skin)
        {
            m_Owner = owner;
            this.FormBorderStyle = FormBorderStyle.None;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            // ImageLayout.None draws the bitmap unscaled at the top-left, which matches the client
            // size set next.
            this.BackgroundImage = skin;
            this.BackgroundImageLayout = ImageLayout.None;
            this.ClientSize = skin.Size;
            this.Location = owner.Location;
            this.Text = owner.Text;
            // Every owner resize calls OnVisibleChanged(false), which hides this window only once
            // the owner is minimized.
            owner.Resize += delegate { this.OnVisibleChanged(false); };
        }

        // X11下主窗口的最小化稍后才到，那时由主窗口的Resize隐藏
        public void OnVisibleChanged(bool visible)
        {
            // Showing always applies; hiding is ignored unless the owner is minimized.
            if (visible || m_Owner.WindowState == FormWindowState.Minimized)
                this.Visible = visible;
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            m_Owner.Activate();// 皮肤窗口始终在主窗口之后
        }
    }
}
