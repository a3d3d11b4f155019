/*
 * Image-based progress bar that keeps a pristine copy of its background and, on each repaint,
 * restores it and draws the left fraction of ForegroundImage over it. The Value setter clamps to
 * MaxValue and repaints; changing MaxValue alone does not repaint.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Garvero.Toc.Launcher.Common.UI
{
    public class ProgressBarImage : UserControl
    {
        private Bitmap m_BackgroundImage;
        private int m_MaxValue;
        private int m_Value;
        private IContainer components;

        [Bindable(true)]
        [Localizable(true)]
        [System.IO.IODescription("Forground")]
        public Image ForegroundImage { get; set; }

        public ProgressBarImage()
        {
            InitializeComponent();
        }

        public void PaintProgressBar()
        {
            if (this.BackgroundImage == null || this.ForegroundImage == null || !this.IsHandleCreated)
            {
                return;
            }
            // The first call caches the original background; later calls rebuild from that cache,
            // so earlier foreground strokes do not pile up.
            if (m_BackgroundImage == null)
            {
                m_BackgroundImage = new Bitmap(this.BackgroundImage);
            }
            this.BackgroundImage.Dispose();
            this.BackgroundImage = new Bitmap(m_BackgroundImage);
            // With a zero maximum, only the plain background is shown and no division takes place.
            if (m_MaxValue == 0)
            {
                return;
            }
            using(Graphics g = Graphics.FromImage(this.BackgroundImage))
            {
                // Example: Value 30, MaxValue 120 and a 200 px wide foreground give 0.25, so the
                // leftmost 50 px are drawn.
                double tmp = m_Value / ((double)m_MaxValue);
                int tmpWidth = Convert.ToInt32(this.ForegroundImage.Width * tmp);
                Rectangle d = new Rectangle(0, 0, tmpWidth, this.ForegroundImage.Height);
                Rectangle s = new Rectangle(0, 0, tmpWidth, this.ForegroundImage.Height);
                g.DrawImage(this.ForegroundImage, d, s, GraphicsUnit.Pixel);
            }
        }

        public int MaxValue
        {
            get{return m_MaxValue;}
            set{m_MaxValue = value;}
        }

        public int Value
        {
            get{return m_Value;}
            set
            {
                // Only the upper bound is clamped; a negative value passes through unchanged.
                if (value > m_MaxValue)
                {
                    m_Value = m_MaxValue;
                }
                else
                {
                    m_Value = value;
                }
                this.PaintProgressBar();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            if (disposing && m_BackgroundImage != null)
            {
                m_BackgroundImage.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "ProgressBarImage";
            this.Size = new Size(164, 19);
            this.ResumeLayout(false);
        }
    }
}
