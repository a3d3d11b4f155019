/*
 * Hosts the launcher window: a login web page, a progress bar and label, and skinned buttons that
 * open web pages. It also starts the game and exits when fnEnterGame receives a parameter string.
 * A timer override copies the base class's shared progress state into the label and bar. A second
 * BgSkinForm is created on load and kept in step with this window. OnMove copies the position to
 * it, minBtn_Click minimizes it, and CreateParams restores it. Each button's Tag holds an
 * image-name prefix, and the mouse handlers add a state suffix to pick the image.
 */
namespace Garvero.Toc.Launcher.My7k7k
{
    using Garvero.Toc.Launcher.Common.Common;
    using Garvero.Toc.Launcher.Common.Compress;
    using Garvero.Toc.Launcher.Common.Config;
    using Garvero.Toc.Launcher.Common.UI;
    using Garvero.Toc.Launcher.My7k7k.Properties;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;
    using System.Text;
    using System.Windows.Forms;

    /// <summary>
    /// ComVisible exposes the public members, such as fnEnterGame and GameUpdateComplete, to COM
    /// callers.
    /// </summary>
    [ComVisible(true), PermissionSet(SecurityAction.Demand, Name="FullTrust")]
    public class MainForm7k7k : LoginForm
    {
        /// <summary>
        /// Stays null until OnLoad runs, so OnMove, minBtn_Click and CreateParams each check it
        /// first.
        /// </summary>
        private BgSkinForm m_BgForm;
        private IContainer components = null;
        private Label progressLabel;
        private Label versionLabel;
        private PictureBox pictureBox2;
        private PictureBox pictureBox4;
        private PictureBox pictureBox1;
        private PictureBox pictureBox3;
        private WebBrowser loginwebBrowser;
        private PictureBox pictureBox8;
        private Button serviceBtn;
        private Button forumBtn;
        private Button payBtn;
        private Button officialBtn;
        private Button closeBtn;
        private Button minBtn;
        private ProgressBarImage progressBar;
        /// <summary>
        /// Last text written to progressLabel. Starting empty means the first non-empty progress
        /// text always triggers an update.
        /// </summary>
        private string m_TempProgressTxt = "";

        public MainForm7k7k()
        {
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        public void fnEnterGame(string content)
        {
            // Empty input is logged and reported, and the method returns without starting anything
            // or closing the window.
            if (string.IsNullOrEmpty(content))
            {
                MessageBox.Show("登陆失败，验证账户失败！");
                Logger.Error("登陆失败，验证账户失败，参数为空");
                CompassApi.SendLauncher(LauncherType.CLIENT_ENTER, OperateStatusType.Fail, null, ErrorCode.GAME_ENTER_PARAM_EMPTY.ToString());
            }
            else
            {
                // Stays null unless a pair's key is exactly "userid", and it is used only in the
                // failure report. For "userid=42&sign=x" it becomes "42". For "userid=a=b" only
                // "a" is kept, and if several pairs match, the last one wins.
                string userid = null;
                string[] pairs = content.Split(new char[] { '&' });
                if ((pairs != null) && (pairs.Length != 0))
                {
                    for (int i = 0; i < pairs.Length; i++)
                    {
                        string pair = pairs[i];
                        if (!string.IsNullOrEmpty(pair))
                        {
                            string[] keyValue = pair.Split(new char[] { '=' });
                            if ((keyValue != null) && (keyValue.Length >= 2))
                            {
                                if ("userid".Equals(keyValue[0]))
                                {
                                    userid = keyValue[1];
                                }
                            }
                        }
                    }
                }
                try
                {
                    Process process = new Process();
                    // The whole content, not the parsed fields, goes to the game as one argument.
                    // QuoteArgument keeps any spaces or quotes in it intact through command-line
                    // splitting.
                    ProcessStartInfo info = new ProcessStartInfo {
                        Arguments = QuoteArgument("Params=" + content),
                        FileName = Application.StartupPath + "/bin/Launcher.exe"
                    };
                    process.StartInfo = info;
                    process.Start();
                    // Close only releases this Process object; the started game keeps running.
                    process.Close();
                }
                catch (Exception exception)
                {
                    Logger.Error("启动游戏失败，" + exception);
                    CompassApi.SendLauncher(LauncherType.CLIENT_ENTER, OperateStatusType.Fail, userid, ErrorCode.GAME_ENTER_FAILED.ToString());
                }
                // This runs whether the start succeeded or failed, so the launcher always exits
                // here.
                this.closeBtn_Click(null, null);
            }
        }

        private static string QuoteArgument(string argument)
        {
            // A non-empty argument with no whitespace or quote is returned unchanged. An empty one
            // falls through and becomes "".
            if ((argument.Length != 0) && (argument.IndexOfAny(new char[] { ' ', '\t', '\n', '\v', '"' }) < 0))
            {
                return argument;
            }
            StringBuilder builder = new StringBuilder();
            builder.Append('"');
            int i = 0;
            while (i < argument.Length)
            {
                // Counts a run of backslashes, because their output depends on what follows them.
                int backslashes = 0;
                while ((i < argument.Length) && (argument[i] == '\\'))
                {
                    backslashes++;
                    i++;
                }
                // Trailing backslashes are doubled so they don't escape the closing quote. For
                // example, a\ becomes "a\\".
                if (i == argument.Length)
                {
                    builder.Append('\\', backslashes * 2);
                    break;
                }
                // Before a quote, n backslashes become 2n+1, and the last of them escapes the
                // quote. For example, say "x becomes "say \"x".
                if (argument[i] == '"')
                {
                    builder.Append('\\', (backslashes * 2) + 1);
                    builder.Append('"');
                }
                else
                {
                    // Backslashes that are not followed by a quote are copied literally.
                    builder.Append('\\', backslashes);
                    builder.Append(argument[i]);
                }
                i++;
            }
            builder.Append('"');
            return builder.ToString();
        }

        /// <summary>
        /// Returns the base class flag that marks the game as ready to enter.
        /// </summary>
        public bool GameUpdateComplete()
        {
            return base.m_CanEnterGame;
        }

        /// <summary>
        /// The background areas become see-through because TransparencyKey equals BackColor
        /// (DimGray).
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager manager = new ComponentResourceManager(typeof(MainForm7k7k));
            this.progressLabel = new Label();
            this.versionLabel = new Label();
            this.loginwebBrowser = new WebBrowser();
            this.minBtn = new Button();
            this.progressBar = new ProgressBarImage();
            this.pictureBox8 = new PictureBox();
            this.serviceBtn = new Button();
            this.forumBtn = new Button();
            this.payBtn = new Button();
            this.officialBtn = new Button();
            this.pictureBox4 = new PictureBox();
            this.pictureBox2 = new PictureBox();
            this.pictureBox3 = new PictureBox();
            this.pictureBox1 = new PictureBox();
            this.closeBtn = new Button();
            ((ISupportInitialize) this.pictureBox8).BeginInit();
            ((ISupportInitialize) this.pictureBox4).BeginInit();
            ((ISupportInitialize) this.pictureBox2).BeginInit();
            ((ISupportInitialize) this.pictureBox3).BeginInit();
            ((ISupportInitialize) this.pictureBox1).BeginInit();
            base.SuspendLayout();
            this.progressLabel.AutoSize = true;
            this.progressLabel.BackColor = Color.Transparent;
            this.progressLabel.Font = new Font("宋体", 9f);
            this.progressLabel.ForeColor = Color.Gainsboro;
            this.progressLabel.Location = new Point(0x75, 0x256);
            this.progressLabel.Name = "progressLabel";
            this.progressLabel.Size = new Size(0x47, 12);
            this.progressLabel.TabIndex = 2;
            this.progressLabel.Text = "检查版本...";
            this.progressLabel.TextAlign = ContentAlignment.MiddleCenter;
            this.versionLabel.AutoSize = true;
            this.versionLabel.BackColor = Color.Transparent;
            this.versionLabel.Font = new Font("宋体", 9f, FontStyle.Regular, GraphicsUnit.Point, 0x86);
            this.versionLabel.ForeColor = Color.Gainsboro;
            this.versionLabel.Location = new Point(760, 0x256);
            this.versionLabel.Name = "versionLabel";
            this.versionLabel.Size = new Size(0x4d, 12);
            this.versionLabel.TabIndex = 3;
            this.versionLabel.Text = "当前版本号：";
            this.loginwebBrowser.Location = new Point(0xb1, 0xaf);
            this.loginwebBrowser.MinimumSize = new Size(20, 20);
            this.loginwebBrowser.Name = "loginwebBrowser";
            this.loginwebBrowser.Size = new Size(0x27f, 0x158);
            this.loginwebBrowser.TabIndex = 0;
            this.minBtn.BackColor = Color.Transparent;
            this.minBtn.BackgroundImage = Resources.suoxiao1_1;
            this.minBtn.BackgroundImageLayout = ImageLayout.Center;
            this.minBtn.FlatAppearance.BorderColor = Color.FromArgb(0, 0, 0, 0);
            this.minBtn.FlatAppearance.BorderSize = 0;
            this.minBtn.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this.minBtn.FlatAppearance.MouseOverBackColor = Color.Transparent;
            this.minBtn.FlatStyle = FlatStyle.Flat;
            this.minBtn.Location = new Point(0x2b3, 0x31);
            this.minBtn.Name = "minBtn";
            this.minBtn.Size = new Size(0x2c, 0x2d);
            this.minBtn.TabIndex = 8;
            this.minBtn.UseCompatibleTextRendering = true;
            this.minBtn.UseVisualStyleBackColor = false;
            this.minBtn.Click += new EventHandler(this.minBtn_Click);
            this.progressBar.BackColor = Color.Transparent;
            this.progressBar.BackgroundImage = Resources.jindutiao1;
            this.progressBar.BackgroundImageLayout = ImageLayout.Center;
            this.progressBar.ForegroundImage = Resources.jindutiao2;
            this.progressBar.Location = new Point(0x5b, 0x264);
            this.progressBar.MaxValue = 0;
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new Size(0x336, 0x15);
            this.progressBar.TabIndex = 13;
            this.progressBar.Value = 0;
            this.pictureBox8.BackColor = Color.Transparent;
            this.pictureBox8.Image = Resources.zhu;
            this.pictureBox8.Location = new Point(0x13c, 0x204);
            this.pictureBox8.Name = "pictureBox8";
            this.pictureBox8.Size = new Size(0x74, 0x53);
            this.pictureBox8.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pictureBox8.TabIndex = 12;
            this.pictureBox8.TabStop = false;
            this.serviceBtn.BackColor = Color.Transparent;
            this.serviceBtn.BackgroundImage = Resources.an5_1;
            this.serviceBtn.BackgroundImageLayout = ImageLayout.Center;
            this.serviceBtn.FlatAppearance.BorderColor = Color.FromArgb(0, 0, 0, 0);
            this.serviceBtn.FlatAppearance.BorderSize = 0;
            this.serviceBtn.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this.serviceBtn.FlatAppearance.MouseOverBackColor = Color.Transparent;
            this.serviceBtn.FlatStyle = FlatStyle.Flat;
            this.serviceBtn.Location = new Point(0x2a7, 0x6f);
            this.serviceBtn.Name = "serviceBtn";
            this.serviceBtn.Size = new Size(0x79, 0x38);
            this.serviceBtn.TabIndex = 8;
            this.serviceBtn.UseCompatibleTextRendering = true;
            this.serviceBtn.UseVisualStyleBackColor = false;
            this.serviceBtn.Click += new EventHandler(this.serviceBtn_Click);
            this.forumBtn.BackColor = Color.Transparent;
            this.forumBtn.BackgroundImage = Resources.an4_1;
            this.forumBtn.BackgroundImageLayout = ImageLayout.Center;
            this.forumBtn.FlatAppearance.BorderColor = Color.FromArgb(0, 0, 0, 0);
            this.forumBtn.FlatAppearance.BorderSize = 0;
            this.forumBtn.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this.forumBtn.FlatAppearance.MouseOverBackColor = Color.Transparent;
            this.forumBtn.FlatStyle = FlatStyle.Flat;
            this.forumBtn.Location = new Point(0x206, 0x6f);
            this.forumBtn.Name = "forumBtn";
            this.forumBtn.Size = new Size(0x79, 0x38);
            this.forumBtn.TabIndex = 8;
            this.forumBtn.UseCompatibleTextRendering = true;
            this.forumBtn.UseVisualStyleBackColor = false;
            this.forumBtn.Click += new EventHandler(this.forumBtn_Click);
            this.payBtn.BackColor = Color.Transparent;
            this.payBtn.BackgroundImage = Resources.an2_1;
            this.payBtn.BackgroundImageLayout = ImageLayout.Center;
            this.payBtn.FlatAppearance.BorderColor = Color.FromArgb(0, 0, 0, 0);
            this.payBtn.FlatAppearance.BorderSize = 0;
            this.payBtn.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this.payBtn.FlatAppearance.MouseOverBackColor = Color.Transparent;
            this.payBtn.FlatStyle = FlatStyle.Flat;
            this.payBtn.Location = new Point(0x165, 0x6f);
            this.payBtn.Name = "payBtn";
            this.payBtn.Size = new Size(0x79, 0x38);
            this.payBtn.TabIndex = 8;
            this.payBtn.UseCompatibleTextRendering = true;
            this.payBtn.UseVisualStyleBackColor = false;
            this.payBtn.Click += new EventHandler(this.payBtn_Click);
            this.officialBtn.BackColor = Color.Transparent;
            this.officialBtn.BackgroundImage = Resources.an1_1;
            this.officialBtn.BackgroundImageLayout = ImageLayout.Center;
            this.officialBtn.FlatAppearance.BorderColor = Color.FromArgb(0, 0, 0, 0);
            this.officialBtn.FlatAppearance.BorderSize = 0;
            this.officialBtn.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this.officialBtn.FlatAppearance.MouseOverBackColor = Color.Transparent;
            this.officialBtn.FlatStyle = FlatStyle.Flat;
            this.officialBtn.Location = new Point(0xc4, 0x6f);
            this.officialBtn.Name = "officialBtn";
            this.officialBtn.Size = new Size(0x79, 0x38);
            this.officialBtn.TabIndex = 8;
            this.officialBtn.UseCompatibleTextRendering = true;
            this.officialBtn.UseVisualStyleBackColor = false;
            this.officialBtn.Click += new EventHandler(this.officialBtn_Click);
            this.pictureBox4.Image = Resources.d1_4;
            this.pictureBox4.Location = new Point(0x328, 0xa9);
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new Size(0x11, 0x16e);
            this.pictureBox4.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pictureBox4.TabIndex = 7;
            this.pictureBox4.TabStop = false;
            this.pictureBox2.Image = Resources.d1_2;
            this.pictureBox2.Location = new Point(0xbf, 0x206);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new Size(0x269, 0x11);
            this.pictureBox2.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pictureBox2.TabIndex = 5;
            this.pictureBox2.TabStop = false;
            this.pictureBox3.Image = Resources.d1_3;
            this.pictureBox3.Location = new Point(0xae, 0xa9);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new Size(0x11, 0x16e);
            this.pictureBox3.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pictureBox3.TabIndex = 6;
            this.pictureBox3.TabStop = false;
            this.pictureBox1.BackgroundImageLayout = ImageLayout.None;
            this.pictureBox1.Image = Resources.d1_1;
            this.pictureBox1.Location = new Point(0xbf, 0xa9);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(0x269, 0x11);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 4;
            this.pictureBox1.TabStop = false;
            this.closeBtn.BackColor = Color.Transparent;
            this.closeBtn.BackgroundImage = Resources.guanbi1_1;
            this.closeBtn.BackgroundImageLayout = ImageLayout.Center;
            this.closeBtn.FlatAppearance.BorderColor = Color.FromArgb(0, 0, 0, 0);
            this.closeBtn.FlatAppearance.BorderSize = 0;
            this.closeBtn.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this.closeBtn.FlatAppearance.MouseOverBackColor = Color.Transparent;
            this.closeBtn.FlatStyle = FlatStyle.Flat;
            this.closeBtn.Location = new Point(0x2df, 0x16);
            this.closeBtn.Name = "closeBtn";
            this.closeBtn.Size = new Size(0x43, 0x43);
            this.closeBtn.TabIndex = 8;
            this.closeBtn.UseCompatibleTextRendering = true;
            this.closeBtn.UseVisualStyleBackColor = false;
            this.closeBtn.Click += new EventHandler(this.closeBtn_Click);
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.DimGray;
            this.BackgroundImage = Resources.d2;
            this.BackgroundImageLayout = ImageLayout.None;
            base.ClientSize = new Size(0x451, 0x2a4);
            base.Controls.Add(this.minBtn);
            base.Controls.Add(this.progressBar);
            base.Controls.Add(this.pictureBox8);
            base.Controls.Add(this.serviceBtn);
            base.Controls.Add(this.forumBtn);
            base.Controls.Add(this.payBtn);
            base.Controls.Add(this.officialBtn);
            base.Controls.Add(this.pictureBox4);
            base.Controls.Add(this.pictureBox2);
            base.Controls.Add(this.pictureBox3);
            base.Controls.Add(this.pictureBox1);
            base.Controls.Add(this.versionLabel);
            base.Controls.Add(this.progressLabel);
            base.Controls.Add(this.closeBtn);
            base.Controls.Add(this.loginwebBrowser);
            base.Icon = (Icon) manager.GetObject("$this.Icon");
            base.Name = "MainForm7k7k";
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "妖不怪城 Microsoft 基础类应用程序";
            base.TransparencyKey = Color.DimGray;
            ((ISupportInitialize) this.pictureBox8).EndInit();
            ((ISupportInitialize) this.pictureBox4).EndInit();
            ((ISupportInitialize) this.pictureBox2).EndInit();
            ((ISupportInitialize) this.pictureBox3).EndInit();
            ((ISupportInitialize) this.pictureBox1).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        protected override void OnInit()
        {
            base.OnInit();
            // Needs base.OnInit to have run first, since it shows the launcher version from
            // configuration.
            this.versionLabel.Text = "当前版本号：" + ClientConfig.s_LauncherVersion;
            base.BrowserNavigate(this.loginwebBrowser, "http://web.gameportal.example/games/ybgc/dlq/");
            // Each prefix plus "1", "2" or "3" must name a resource image. For example, "an1_"
            // plus "2" gives an1_2 for the hover state. InitializeComponent already set the "1"
            // images.
            this.SetButtonStatus(this.officialBtn, "an1_");
            this.SetButtonStatus(this.payBtn, "an2_");
            this.SetButtonStatus(this.forumBtn, "an4_");
            this.SetButtonStatus(this.serviceBtn, "an5_");
            this.SetButtonStatus(this.closeBtn, "guanbi1_");
            this.SetButtonStatus(this.minBtn, "suoxiao1_");
            base.BringToFront();
            base.Focus();
            this.loginwebBrowser.Focus();
        }

        private void OnBtnImage_Down(object sender, EventArgs e)
        {
            Button button = (Button) sender;
            // The suffix "3" image is the pressed state. If the name is missing, GetObject returns
            // null and the button shows no image.
            button.BackgroundImage = (Bitmap) Resources.ResourceManager.GetObject(((string) button.Tag) + "3");
        }

        private void OnBtnImage_Hover(object sender, EventArgs e)
        {
            Button button = (Button) sender;
            button.BackgroundImage = (Bitmap) Resources.ResourceManager.GetObject(((string) button.Tag) + "2");
        }

        private void OnBtnImage_Leave(object sender, EventArgs e)
        {
            Button button = (Button) sender;
            button.BackgroundImage = (Bitmap) Resources.ResourceManager.GetObject(((string) button.Tag) + "1");
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Created after the base load, and given this form and the d1 image.
            this.m_BgForm = new BgSkinForm(this, Resources.d1);
            this.m_BgForm.Show();
        }

        protected override void OnMove(EventArgs e)
        {
            base.OnMove(e);
            if (this.m_BgForm != null)
            {
                // Keeps the background form aligned under this window whenever it moves.
                this.m_BgForm.Location = base.Location;
            }
        }

        /// <summary>
        /// The base timer fills m_ProgressInfo, and this copies it to the controls. The label
        /// changes only when the text differs, and DoEvents lets it repaint at once. The bar is set
        /// on every tick, and the casts drop any fraction.
        /// </summary>
        protected override void OnTimerRefresh(object sender, EventArgs args)
        {
            base.OnTimerRefresh(sender, args);
            if (!this.m_TempProgressTxt.Equals(base.m_ProgressInfo.m_Txt))
            {
                this.m_TempProgressTxt = base.m_ProgressInfo.m_Txt;
                this.progressLabel.Text = base.m_ProgressInfo.m_Txt;
                Application.DoEvents();
            }
            this.progressBar.MaxValue = (int) base.m_ProgressInfo.m_MaxValue;
            this.progressBar.Value = (int) base.m_ProgressInfo.m_Value;
        }

        private void SetButtonStatus(Button button, string imageTag)
        {
            button.Tag = imageTag;
            // Hover, Enter and MouseUp all show the hover image, so a button returns to its hover
            // look after a click.
            button.MouseHover += new EventHandler(this.OnBtnImage_Hover);
            button.MouseEnter += new EventHandler(this.OnBtnImage_Hover);
            button.MouseUp += new MouseEventHandler(this.OnBtnImage_Hover);
            button.MouseDown += new MouseEventHandler(this.OnBtnImage_Down);
            button.MouseLeave += new EventHandler(this.OnBtnImage_Leave);
        }

        private void closeBtn_Click(object sender, EventArgs e)
        {
            base.Close();// Mono的Application.Exit不触发FormClosed，先关闭本窗口以保存配置
            Application.Exit();
        }

        private void forumBtn_Click(object sender, EventArgs e)
        {
            OpenUrl("https://jq.qq.com/?_wv=1027&k=5jin7Df");
        }

        private void minBtn_Click(object sender, EventArgs e)
        {
            // Minimizes both windows, so the background form does not stay on screen alone.
            base.WindowState = FormWindowState.Minimized;
            if (this.m_BgForm != null)
            {
                this.m_BgForm.OnVisibleChanged(false);
                this.m_BgForm.WindowState = FormWindowState.Minimized;
            }
        }

        private void officialBtn_Click(object sender, EventArgs e)
        {
            OpenUrl("http://news.gameportal.example/ybgc");
        }

        private static void OpenUrl(string url)
        {
            // Mono reports Unix here, so on Unix the URL goes through xdg-open; otherwise the
            // shell opens it directly.
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                Process.Start("xdg-open", url);// Mono的Process.Start(url)不会调用系统的打开程序
            }
            else
            {
                Process.Start(url);
            }
        }

        private void payBtn_Click(object sender, EventArgs e)
        {
            OpenUrl("http://pay.web.gameportal.example/ybgc");
        }

        private void serviceBtn_Click(object sender, EventArgs e)
        {
            OpenUrl("http://web.gameportal.example/kf/");
        }

        /// <summary>
        /// Runs whenever the window handle is created or recreated. When this window is Normal and
        /// the background form is missing or hidden, it sets this form's Opacity to 0. If the
        /// background form exists, it also returns it to Normal and marks it visible.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams;
                if ((base.WindowState == FormWindowState.Normal) && ((this.m_BgForm == null) || !this.m_BgForm.Visible))
                {
                    if (base.Opacity != 0.0)// Mono的Opacity会再次读取CreateParams
                        base.Opacity = 0.0;
                    if (this.m_BgForm != null)
                    {
                        this.m_BgForm.WindowState = FormWindowState.Normal;
                        this.m_BgForm.OnVisibleChanged(true);
                    }
                }
                // This extended-style bit is added on every call, whatever the branch above did.
                createParams.ExStyle |= 0x2000000;
                return createParams;
            }
        }
    }
}
