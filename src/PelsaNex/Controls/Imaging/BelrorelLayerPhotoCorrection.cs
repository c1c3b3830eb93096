/*
 * Keeps one LayerEditParams in step with ten track bars stacked under a 256×80 histogram picture.
 * Moving any bar copies all ten values into the params and raises ParamsChanged. Reset, and
 * through it the Params setter, writes the bars from the params with iSuspend set, so nothing is
 * copied back and no event fires on the way. SetHistogram has no tie to the bars; it only redraws
 * the picture from a bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using PelsaNex.ImageProcessor.Bitmaps;

namespace PelsaNex.Controls.Imaging
{
    /// <summary>
    /// The photo corrections of a layer (colour, density, gamma, contrast, saturation and the
    /// histogram levels) as track bars over the layer's histogram; ParamsChanged follows each move.
    /// </summary>
    public class BelrorelLayerPhotoCorrection : UserControl
    {
        /// <summary>
        /// This order fixes what each bar index means in Reset and Track_ValueChanged: 0–6 are
        /// corrections, and 7–9 are the histogram black, gray and white points.
        /// </summary>
        private static readonly string[] iNames = { "Yellow", "Magenta", "Cyan", "Density", "Gamma", "Contrast", "Saturation", "Black", "Gray", "White" };
        private TrackBar[] iTracks = new TrackBar[iNames.Length];
        private PictureBox pbHisto;
        private LayerEditParams fParams = new LayerEditParams();
        /// <summary>
        /// True while Reset writes the bars, so the ValueChanged events those writes raise are
        /// ignored.
        /// </summary>
        private bool iSuspend;

        public event EventHandler ParamsChanged;

        public BelrorelLayerPhotoCorrection()
        {
            pbHisto = new PictureBox { Location = new Point(4, 4), Size = new Size(256, 80), BackColor = Color.White, BorderStyle = BorderStyle.FixedSingle };
            Controls.Add(pbHisto);
            for (int i = 0; i < iNames.Length; i++)
            {
                Controls.Add(new Label { Text = iNames[i], Location = new Point(4, 92 + i * 28), Size = new Size(70, 20) });
                // The first seven bars run -100..100 and the histogram bars 0..100. Rows are 28 px
                // apart, so bar 9 sits at y = 88 + 252 = 340, with its label 4 px lower.
                iTracks[i] = new TrackBar { AutoSize = false, Minimum = i < 7 ? -100 : 0, Maximum = 100, TickStyle = TickStyle.None, Location = new Point(74, 88 + i * 28), Size = new Size(186, 24) };
                iTracks[i].ValueChanged += Track_ValueChanged;
                Controls.Add(iTracks[i]);
            }
            // Tall enough for every row: 92 + 10 × 28 = 372 px.
            Size = new Size(264, 92 + iNames.Length * 28);
            Reset();
        }

        /// <summary>The corrections the track bars set (e.g. those an image box shows).</summary>
        public LayerEditParams Params { get { return fParams; } set { fParams = value; Reset(); } }

        /// <summary>Sets all corrections to none.</summary>
        public void Reset()
        {
            // Zeroes the held object itself, so after the Params setter it is the caller's object
            // that gets cleared.
            fParams.SetToZero();
            // Without this flag, each Value assignment would run the handler, which reads all ten
            // bars and would copy the not-yet-updated ones back over the zeroed params.
            iSuspend = true;
            int[] values = { 0, 0, 0, 0, 0, 0, 0, fParams.HistoBlackPos, fParams.HistoGrayPos, fParams.HistoWhitePos };
            for (int i = 0; i < iTracks.Length; i++) iTracks[i].Value = values[i];
            iSuspend = false;
        }

        /// <summary>Draws the brightness histogram of the bitmap.</summary>
        public void SetHistogram(DotNetBitmapWrapper bmp)
        {
            int[] histo = new int[256];
            Bitmap b = bmp.WorkingBitmap;
            // Locking as 32bpp ARGB converts whatever format the bitmap stores, so each int read
            // is one pixel laid out as 0xAARRGGBB.
            BitmapData data = b.LockBits(new Rectangle(0, 0, b.Width, b.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            int[] row = new int[b.Width];
            for (int y = 0; y < b.Height; y++)
            {
                // Rows start Stride bytes apart, which can be more than Width × 4, so each row is
                // copied from its own start into the reused buffer.
                System.Runtime.InteropServices.Marshal.Copy(data.Scan0 + y * data.Stride, row, 0, b.Width);
                // Pixels with alpha 0 are not counted. The weights sum to 100, so white lands on
                // 255 and every index stays within 0..255; for example, (R 200, G 100, B 50) gives
                // (6000 + 5900 + 550) / 100 = 124.
                foreach (int p in row)
                    if ((p >> 24 & 255) != 0) histo[((p >> 16 & 255) * 30 + (p >> 8 & 255) * 59 + (p & 255) * 11) / 100]++;
            }
            b.UnlockBits(data);
            Bitmap picture = new Bitmap(256, 80);
            // At least 1, so an empty or fully transparent bitmap draws flat bars instead of
            // dividing by zero.
            int max = Math.Max(1, histo[0]);
            foreach (int h in histo) max = Math.Max(max, h);
            // Columns are scaled to the fullest level: a count equal to max draws a line from row
            // 79 up to row 0.
            using (Graphics g = Graphics.FromImage(picture))
                for (int i = 0; i < 256; i++)
                    g.DrawLine(Pens.Black, i, 79, i, 79 - histo[i] * 79 / max);
            // The old picture is disposed before it is replaced, so repeated calls do not pile up
            // bitmaps.
            if (pbHisto.Image != null) pbHisto.Image.Dispose();
            pbHisto.Image = picture;
        }

        private void Track_ValueChanged(object sender, EventArgs e)
        {
            if (iSuspend) return;
            fParams.YellowCorrection = iTracks[0].Value;
            fParams.MagentaCorrection = iTracks[1].Value;
            fParams.CyanCorrection = iTracks[2].Value;
            fParams.DensityCorrection = iTracks[3].Value;
            fParams.GammaCorrection = iTracks[4].Value;
            fParams.ContrastCorrection = iTracks[5].Value;
            fParams.SaturationCorrection = iTracks[6].Value;
            fParams.HistoBlackPos = iTracks[7].Value;
            fParams.HistoGrayPos = iTracks[8].Value;
            fParams.HistoWhitePos = iTracks[9].Value;
            // Raised only after all ten fields are written, so handlers always see a complete set.
            if (ParamsChanged != null) ParamsChanged(this, EventArgs.Empty);
        }
    }
}
