namespace Garvero.Toc.Launcher.Common.AutoUpdate
{
    partial class UpdatorForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdatorForm));
            this.progressLabel = new System.Windows.Forms.Label();
            this.refreshTimer = new System.Windows.Forms.Timer(this.components);
            this.pageSetupDialog1 = new System.Windows.Forms.PageSetupDialog();
            this.progressBar = new Garvero.Toc.Launcher.Common.UI.ProgressBarImage();
            this.SuspendLayout();
            // 
            // progressLabel
            // 
            this.progressLabel.AutoSize = true;
            this.progressLabel.BackColor = System.Drawing.Color.Transparent;
            this.progressLabel.ForeColor = System.Drawing.Color.Silver;
            this.progressLabel.Location = new System.Drawing.Point(41, 123);
            this.progressLabel.Name = "progressLabel";
            this.progressLabel.Size = new System.Drawing.Size(71, 12);
            this.progressLabel.TabIndex = 1;
            this.progressLabel.Text = "检查更新...";
            // 
            // progressBar
            // 
            this.progressBar.BackgroundImage = global::Garvero.Toc.Launcher.Common.Properties.Resources.jindutiao_1_2;
            this.progressBar.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.progressBar.ForegroundImage = global::Garvero.Toc.Launcher.Common.Properties.Resources.jindutiao_1_3;
            this.progressBar.Location = new System.Drawing.Point(43, 147);
            this.progressBar.MaxValue = 0;
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(398, 20);
            this.progressBar.TabIndex = 3;
            this.progressBar.Value = 0;
            // 
            // UpdatorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.ClientSize = new System.Drawing.Size(494, 192);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.progressLabel);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "UpdatorForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "登录器更新";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label progressLabel;
        private System.Windows.Forms.Timer refreshTimer;
        private System.Windows.Forms.PageSetupDialog pageSetupDialog1;
        private UI.ProgressBarImage progressBar;
    }
}
