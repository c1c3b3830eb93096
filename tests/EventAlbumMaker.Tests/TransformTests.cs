/*
 * Tests the image library's transforms and providers on tiny bitmaps: resize, turns and flips,
 * photo correction, blur, flood fill, the segmented format, and PolyImagePro load errors and
 * sessions. Bmp, Seg, DotNet and Psd build inputs of 1 to 6 pixels, so exact colours can be
 * checked at named pixels. Psd makes a 2x2 background with one masked white layer, so layer and
 * mask positions can be followed through a transform. Transforms are reached either through the
 * provider's own Transforms property or through TransformsProviderFactory with the provider's
 * name, and most run on a single thread at normal priority.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using PelsaNex.ImageProcessor;
using PelsaNex.ImageProcessor.Algorithms;
using PelsaNex.ImageProcessor.Bitmaps;
using PelsaNex.ImageProcessor.PolyImagePro;
using PelsaNex.ImageProcessor.Transforms;
using Xunit;

namespace EventAlbumMaker.Tests
{
    public class TransformTests
    {
        /// <summary>
        /// Short names for the execution modes and the priority passed to every Apply.
        /// </summary>
        const MultithreadedExecution ST = MultithreadedExecution.SingleThread, MT = MultithreadedExecution.MultiThread;
        const ThreadPriority NP = ThreadPriority.Normal;
        static readonly Color R = Color.FromArgb(255, 0, 0), G = Color.FromArgb(0, 255, 0), B = Color.FromArgb(0, 0, 255), W = Color.FromArgb(255, 255, 255);

        /// <summary>A bitmap of w x h opaque pixels given row by row.</summary>
        static DotNetBitmapWrapper Bmp(int w, int h, params Color[] px)
        {
            Bitmap b = new Bitmap(w, h, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            // Pixels fill each row left to right, so pixel i goes to (i % w, i / w); any pixel
            // left unset stays fully transparent black.
            for (int i = 0; i < px.Length; i++) b.SetPixel(i % w, i / w, px[i]);
            return new DotNetBitmapWrapper(b);
        }

        static int Px(DotNetBitmapWrapper b, int x, int y) { return b.WrappedDotNetBitmap.GetPixel(x, y).ToArgb(); }

        static DotNetBitmapProvider DotNet(DotNetBitmapWrapper bmp)
        {
            DotNetBitmapProvider p = new DotNetBitmapProvider(".NET Bitmap");
            // Loading keeps 32 bits per pixel with alpha.
            p.FromDotNetBitmapWrapper(bmp, BelrorelPixelFormat.Format32bppArgb);
            return p;
        }

        /// <summary>A PSD of the 2x2 R G / B W image with a 1x1 white layer at (1, 1) masked by 200.</summary>
        static PSDBitmapProvider Psd()
        {
            PSDBitmapProvider p = new PSDBitmapProvider("Photoshop File");
            p.FromDotNetBitmapWrapper(Bmp(2, 2, R, G, B, W), BelrorelPixelFormat.Format32bppArgb);
            // The layer is one white pixel placed at (1, 1), over the background's W pixel.
            p.Add(Bmp(1, 1, W), "top", new Point(1, 1));
            BelrorelSegmentedBitmap mask = new BelrorelSegmentedBitmap(1, 1);
            mask.Data[0, 0] = 200;
            // Layers[1] is the layer just added, while Layers[0] holds the background.
            p.GetInternalPSDFileWrapper().Layers[1].AddMask(mask, 0, 0, true);
            return p;
        }

        static BelrorelSegmentedBitmap Seg(int w, int h, params byte[] v)
        {
            BelrorelSegmentedBitmap s = new BelrorelSegmentedBitmap(w, h);
            // Data is indexed [x, y] and filled row by row, as in Bmp.
            for (int i = 0; i < v.Length; i++) s.Data[i % w, i / w] = v[i];
            return s;
        }

        [Fact]
        public void ResizeToDoubleKeepsTheCornerColoursAndInterpolatesBetween()
        {
            DotNetBitmapProvider p = DotNet(Bmp(2, 2, R, G, B, W));
            // Every resize here goes from 2x2 to 4x4.
            p.Transforms.Resize.Apply(4, 4, ST, NP);
            DotNetBitmapWrapper r = p.GetDirectDotNetBitmapWrapperReference();
            Assert.Equal(new[] { 4, 4 }, new[] { r.Width, r.Height });
            // Corners of the result keep the original corner colours exactly.
            Assert.Equal(new[] { R.ToArgb(), G.ToArgb(), B.ToArgb(), W.ToArgb() }, new[] { Px(r, 0, 0), Px(r, 3, 0), Px(r, 0, 3), Px(r, 3, 3) });
            // (1, 0) lies a quarter of the way from R to G: 255 × 0.75 = 191.25 rounds to 191, and
            // 255 × 0.25 = 63.75 rounds to 64.
            Assert.Equal(Color.FromArgb(191, 64, 0).ToArgb(), Px(r, 1, 0));
        }

        [Fact]
        public void PsdResizeScalesEveryLayerAndMaskOrOnlyTheBackgroundOfAFlatFile()
        {
            PSDBitmapProvider p = Psd();
            TransformsProviderFactory.CreateTransformsProvider("Photoshop File", p).Resize.Apply(4, 4, ST, NP);
            var psd = p.GetInternalPSDFileWrapper();
            var top = psd.Layers[1];
            // Doubling moves the layer from (1, 1) to (2, 2) and doubles its 1x1 size.
            Assert.Equal(new Rectangle(2, 2, 2, 2), top.Rect);
            Assert.Equal(W.ToArgb(), Px(top.GetDirectDotNetBitmapWrapperReference(), 1, 1));
            // The mask follows its layer's rectangle and keeps the value 200.
            Assert.Equal(new Rectangle(2, 2, 2, 2), top.MaskData.Rect);
            Assert.Equal(200, top.MaskData.GetDirectBelrorelSegmentedBitmapReference().Data[1, 1]);
            Assert.Equal(G.ToArgb(), Px(psd.GetDirectFlattenedDotNetBitmapWrapperReference(), 3, 0));

            p = Psd();
            psd = p.GetInternalPSDFileWrapper();
            // With no layers left, only the flat background has to scale, and Columns and Rows
            // change with it.
            psd.Layers.Clear();
            p.Transforms.Resize.Apply(4, 4, ST, NP);
            Assert.Equal(new[] { 4, 4, B.ToArgb() }, new[] { psd.Columns, psd.Rows, Px(psd.GetDirectFlattenedDotNetBitmapWrapperReference(), 0, 3) });
        }

        [Fact]
        public void SimpleRotateTurnsAndMirrorsTheBitmap()
        {
            DotNetBitmapProvider p = DotNet(Bmp(2, 1, R, G));
            ITransformsProvider t = TransformsProviderFactory.CreateTransformsProvider(".NET Bitmap", p);
            t.SimpleRotate.Apply(SimpleRotateMode.Rotate90, ST, NP);
            DotNetBitmapWrapper r = p.GetDirectDotNetBitmapWrapperReference();
            // A 90° turn of the 1x2 row R G puts R on top and G below.
            Assert.Equal(new[] { 1, 2, R.ToArgb(), G.ToArgb() }, new[] { r.Width, r.Height, Px(r, 0, 0), Px(r, 0, 1) });
            // A vertical flip then swaps the two, bringing G to the top.
            t.SimpleRotate.Apply(SimpleRotateMode.FlipVertical, ST, NP);
            Assert.Equal(G.ToArgb(), Px(p.GetDirectDotNetBitmapWrapperReference(), 0, 0));
        }

        [Fact]
        public void FlipsOfA24BitPictureMirrorItsPixels()
        {
            string file = Path.Combine(StartupTests.TempDir(), "flip.png");
            using (Bitmap b = new Bitmap(3, 2, System.Drawing.Imaging.PixelFormat.Format24bppRgb))
            {
                // The picture is R G B on the top row and white on the bottom row, saved with no
                // alpha.
                for (int i = 0; i < 6; i++) b.SetPixel(i % 3, i / 3, new[] { R, G, B, W, W, W }[i]);
                b.Save(file, System.Drawing.Imaging.ImageFormat.Png);
            }
            using (BelrorelBitmap bmp = new BelrorelBitmap())
            {
                bmp.LoadFromFile(file);
                // The format is checked before flipping, so the flips run on 24-bit data.
                Assert.Equal(BelrorelPixelFormat.Format24bppRgb, bmp.PixelFormat);
                bmp.Transforms.SimpleRotate.Apply(SimpleRotateMode.FlipHorizontal, ST, NP);
                DotNetBitmapWrapper r = bmp.AsDotNetBitmapWrapper();
                // A horizontal flip swaps the ends of each row: B moves to x = 0 and R to x = 2.
                Assert.Equal(new[] { B.ToArgb(), R.ToArgb() }, new[] { Px(r, 0, 0), Px(r, 2, 0) });
                bmp.Transforms.SimpleRotate.Apply(SimpleRotateMode.FlipVertical, ST, NP);
                // The vertical flip moves the top row down, so B is now at (0, 1).
                Assert.Equal(B.ToArgb(), Px(bmp.AsDotNetBitmapWrapper(), 0, 1));
            }
        }

        [Fact]
        public void PsdRotateMovesTheLayersToTheirTurnedPlace()
        {
            PSDBitmapProvider p = Psd();
            p.Transforms.SimpleRotate.Apply(SimpleRotateMode.Rotate270, ST, NP);
            var psd = p.GetInternalPSDFileWrapper();
            // The bottom-right pixel goes to the top right when turned counter-clockwise.
            Assert.Equal(new Rectangle(1, 0, 1, 1), psd.Layers[1].Rect);
            Assert.Equal(new Rectangle(1, 0, 1, 1), psd.Layers[1].MaskData.Rect);
            // A counter-clockwise turn of R G / B W gives G W / R B, so the top row reads G then
            // W.
            Assert.Equal(new[] { G.ToArgb(), W.ToArgb() }, new[] { Px(psd.GetDirectFlattenedDotNetBitmapWrapperReference(), 0, 0), Px(psd.GetDirectFlattenedDotNetBitmapWrapperReference(), 1, 0) });
        }

        [Fact]
        public void PhotoCorrectionLeavesNeutralPixelsAndClipsAStrongContrast()
        {
            Color c = Color.FromArgb(10, 128, 250);
            DotNetBitmapProvider p = DotNet(Bmp(1, 1, c));
            PhotoCorrectionTransform t = TransformsProviderFactory.CreateTransformsProvider(".NET Bitmap", p).PhotoCorrection;
            LayerEditParams lep = new LayerEditParams();
            t.Apply(lep, MT, NP);
            // Default parameters leave the pixel unchanged, and this holds on the multithreaded
            // path too.
            Assert.Equal(c.ToArgb(), Px(p.GetDirectDotNetBitmapWrapperReference(), 0, 0));
            lep.ContrastCorrection = 100;
            t.Apply(lep, ST, NP);
            // Full contrast pushes 10 down to 0 and 250 up to 255, and leaves the middle value 128
            // as it is.
            Assert.Equal(Color.FromArgb(0, 128, 255).ToArgb(), Px(p.GetDirectDotNetBitmapWrapperReference(), 0, 0));
        }

        [Fact]
        public void PsdLayerCorrectionChangesOnlyThatLayer()
        {
            PSDBitmapProvider p = Psd();
            var t = (PhotoshopFilePhotoCorrection)p.Transforms.PhotoCorrection;
            // LayerIndex 1 makes the correction work on the masked top layer only.
            t.LayerIndex = 1;
            t.Apply(new LayerEditParams { CyanCorrection = 100, HistoWhitePos = 50 }, ST, NP);
            var psd = p.GetInternalPSDFileWrapper();
            // White level 50 % makes 128 and up white; more cyan then squares the red level (still 255).
            Assert.Equal(W.ToArgb(), Px(psd.Layers[1].GetDirectDotNetBitmapWrapperReference(), 0, 0));
            // This second correction starts from the now white layer, not from the original.
            t.Apply(new LayerEditParams { CyanCorrection = 100, DensityCorrection = -50 }, ST, NP);
            Assert.Equal(Color.FromArgb(64, 128, 128).ToArgb(), Px(psd.Layers[1].GetDirectDotNetBitmapWrapperReference(), 0, 0));
            // The background layer keeps its red corner.
            Assert.Equal(R.ToArgb(), Px(psd.Layers[0].GetDirectDotNetBitmapWrapperReference(), 0, 0));
            // The page view shows a correction alike with virtual mode on or off.
            DotNetBitmapWrapper shown = new DotNetBitmapWrapper(2, 2), virtualShown = new DotNetBitmapWrapper(2, 2);
            p.MergeToDotNetBitmapWrapper(true, shown, 0, 0, 2, 2, 1, new LayerEditParams { DensityCorrection = -50 }, true, MaskOversize.None);
            p.MergeToDotNetBitmapWrapper(true, virtualShown, 0, 0, 2, 2, 1, new LayerEditParams { DensityCorrection = -50 }, false, MaskOversize.None);
            // Position (1, 1) lies under the masked layer, and the merged pixel there must not
            // come out zero.
            Assert.NotEqual(0, Px(shown, 1, 1));
            Assert.Equal(Px(shown, 1, 1), Px(virtualShown, 1, 1));
        }

        [Fact]
        public void BlurResizeAndRotateAlgorithms()
        {
            DotNetBitmapWrapper b = Bmp(3, 1, Color.Black, Color.FromArgb(90, 90, 90), Color.Black);
            // With radius 1 each pixel averages its neighbours that exist: the edge (0 + 90) / 2 =
            // 45 and the middle (0 + 90 + 0) / 3 = 30.
            SimpleBlur.Apply(1, b);
            Assert.Equal(new[] { 45, 30 }, new[] { (int)b.WrappedDotNetBitmap.GetPixel(0, 0).R, (int)b.WrappedDotNetBitmap.GetPixel(1, 0).G });
            BelrorelSegmentedBitmap s = Seg(2, 1, 10, 20);
            BelrorelSegmentedBitmap big = new BelrorelSegmentedBitmap(4, 1);
            SimpleResize.Apply(big, s);
            // Scaling 2 to 4 keeps 10 and 20 at the ends and puts interpolated values between
            // them.
            Assert.Equal(new byte[] { 10, 12, 18, 20 }, new[] { big.Data[0, 0], big.Data[1, 0], big.Data[2, 0], big.Data[3, 0] });
            BelrorelSegmentedBitmap r = SimpleRotate.Apply(s, 90);
            // Turning by 90° makes the 2x1 strip 1x2 with the first value at the top.
            Assert.Equal(new[] { 1, 2, 10, 20 }, new[] { r.Width, r.Height, r.Data[0, 0], r.Data[0, 1] });
        }

        [Fact]
        public void FloodFillStopsAtTheToleranceEdgeAndAtTheMaskEdge()
        {
            Color near = Color.FromArgb(250, 0, 0);
            DotNetBitmapWrapper b = Bmp(4, 1, R, near, B, R);
            var outlines = new List<List<Point>>();
            // R and the near red differ by 5 in red, within tolerance 10, so both turn white; B
            // stops the fill and cuts off the last R.
            new FloodFill().Fill(b.WrappedDotNetBitmap, null, new Point(10, 5), W, outlines, 10, false, 10, 5);
            Assert.Equal(new[] { W.ToArgb(), W.ToArgb(), B.ToArgb(), R.ToArgb() }, new[] { Px(b, 0, 0), Px(b, 1, 0), Px(b, 2, 0), Px(b, 3, 0) });
            // The outline lists the filled pixels moved by the (10, 5) offset passed in.
            Assert.Equal(new[] { new Point(10, 5), new Point(11, 5) }, outlines[0]);

            b = Bmp(4, 1, R, near, R, R);
            // The mask value 0 at x = 2 ends the region even though that pixel is R and within
            // tolerance.
            new FloodFill().Fill(b.WrappedDotNetBitmap, Seg(4, 1, 255, 255, 0, 255), new Point(0, 0), G, null, 10, true, 0, 0);
            // Blending keeps a little of the farther colour; the mask's 0 ends the region.
            Assert.Equal(new[] { G.ToArgb(), Color.FromArgb(114, 139, 0).ToArgb(), R.ToArgb(), R.ToArgb() }, new[] { Px(b, 0, 0), Px(b, 1, 0), Px(b, 2, 0), Px(b, 3, 0) });
        }

        [Fact]
        public void SegmentedBitmapIsSavedInItsOwnFormatAndLoadedBack()
        {
            string file = Path.Combine(StartupTests.TempDir(), "mask.lcf");
            var p = new BelrorelSegmentedBitmapProvider("Segmented");
            p.AssignNewBelrorelSegmentedBitmap(Seg(3, 2, 0, 50, 100, 150, 200, 250));
            // Automatic picks the format from the target file, here the library's own segmented
            // format.
            p.SaveToFile(file, SaveFormat.Automatic, false, null);
            var q = new BelrorelSegmentedBitmapProvider("Segmented");
            q.LoadFromFile(file, null);
            Assert.Equal(p.GetDirectBelrorelSegmentedBitmapReference().Data, q.GetDirectBelrorelSegmentedBitmapReference().Data);
            // A segmented value is shown as grey: index 3 is (0, 1) with value 150, so it appears
            // as (150, 150, 150).
            Assert.Equal(Color.FromArgb(150, 150, 150).ToArgb(), Px(q.GetFlattenedDotNetBitmapWrapper(), 0, 1));
            File.WriteAllText(file, "not a mask");
            // A file that does not hold a segmented bitmap is rejected with InvalidDataException.
            Assert.Throws<InvalidDataException>(() => q.LoadFromFile(file, null));
        }

        [Fact]
        public void PolyImageProReportsTheLibrarysLoadError()
        {
            var p = new PolyImageProBitmapProvider("PolyImagePro");
            string file = Path.Combine(StartupTests.TempDir(), "photo.nef");
            // The file has a raw-photo extension but only three bytes of text, so the library load
            // fails.
            File.WriteAllText(file, "raw");
            var e = Assert.Throws<PolyImageProException>(() => p.LoadFromFile(file, null));
            // The message names both the library call that failed and the file.
            Assert.Contains("cLoadImage", e.Message);
            Assert.Contains("photo.nef", e.Message);
        }

        [Fact]
        public void PolyImageProProviderFreesItsSessionWhenAssignedOverAndDisposed()
        {
            var p = new PolyImageProBitmapProvider("PolyImagePro");
            p.FromDotNetBitmapWrapper(Bmp(2, 1, R, G), BelrorelPixelFormat.Format32bppArgb);
            // The session number identifies the library image behind the provider.
            uint first = p.GetInternalPolyImageProSession();
            // The session assigned over is freed, so the new image takes its number again.
            p.Assign(DotNet(Bmp(1, 1, B)));
            Assert.Equal(first, p.GetInternalPolyImageProSession());
            // The reused session now holds the new 1x1 image.
            Assert.Equal(1, BelrorelEngine.PolyImageProEngine.GetWidth(first));
            p.Dispose();
            // After Dispose the session reports a width of 0.
            Assert.Equal(0, BelrorelEngine.PolyImageProEngine.GetWidth(first));
        }
    }
}
