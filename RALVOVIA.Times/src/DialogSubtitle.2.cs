/*
 * Draws a dialog subtitle bar. The control stretches a shared background image across its whole
 * area and writes its Text on top, centred horizontally in bold sans serif, all inside the
 * background-painting step.
 */
using System.Drawing;
using System.Windows.Forms;

namespace RALVOVIA.Times
{
    class DialogSubtitle : Control
    {
        public DialogSubtitle()
        {
            // The control is taken out of tab order and disabled, so it never takes focus or input
            // and acts only as a label.
            this.TabStop = false;
            this.Enabled = false;
        }

        new public string Text
        {
            get { return base.Text; }
            set { base.Text = value; }
        }

        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
        {
            // The source rectangle spans the whole image, so DrawImage scales the full image to
            // the client size.
            Rectangle sourceImageRectangle = new Rectangle(0, 0, Medias.DialogSubtitleBackground.Width, Medias.DialogSubtitleBackground.Height);
            e.Graphics.DrawImage(Medias.DialogSubtitleBackground, this.ClientRectangle, sourceImageRectangle, System.Drawing.GraphicsUnit.Pixel);
            // Calculate mid point for the text
            System.Drawing.Font drawFont = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 8, System.Drawing.FontStyle.Bold);
            // The cast applies to the difference before the integer halving. For example, a width
            // of 200 and text measuring 120.4 gives 79 / 2 = 39; text wider than the control gives
            // a negative x.
            int x = (int)(this.ClientRectangle.Width - e.Graphics.MeasureString(this.Text, drawFont).Width) / 2;
            int y = 3;
            using (System.Drawing.SolidBrush drawBrush = new System.Drawing.SolidBrush(System.Drawing.SystemColors.ActiveCaptionText))
                e.Graphics.DrawString(this.Text, drawFont, drawBrush, x, y);
        }

    }
}
