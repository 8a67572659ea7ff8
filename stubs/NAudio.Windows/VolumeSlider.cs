// Stand-in for NAudio's VolumeSlider (NAudio.WinForms, not on NuGet): a bar filled in ForeColor
// up to the volume, set by clicking or dragging with the left mouse button.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NAudio.Gui
{
    public class VolumeSlider : UserControl
    {
        private float mVolume = 1f;

        public event EventHandler VolumeChanged;

        public VolumeSlider()
        {
            this.DoubleBuffered = true;
            this.ResizeRedraw = true;
        }

        public float Volume
        {
            get => mVolume;
            set
            {
                value = Math.Max(0f, Math.Min(1f, value));
                if (value == mVolume)
                {
                    return;
                }
                mVolume = value;
                this.Invalidate();
                this.VolumeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (var brush = new SolidBrush(this.ForeColor))
            {
                // The bar here is filled linearly in Volume (0.5 fills half the width). NAudio's
                // VolumeSlider instead maps the volume to decibels for the bar and draws the dB
                // value as text.
                e.Graphics.FillRectangle(brush, 0, 0, (int)(this.Width * mVolume), this.Height);
            }
            ControlPaint.DrawBorder(e.Graphics, this.ClientRectangle, Color.DimGray, ButtonBorderStyle.Solid);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            SetVolumeFromMouse(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            SetVolumeFromMouse(e);
        }

        private void SetVolumeFromMouse(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && this.Width > 0)
            {
                this.Volume = (float)e.X / this.Width;
            }
        }
    }
}
