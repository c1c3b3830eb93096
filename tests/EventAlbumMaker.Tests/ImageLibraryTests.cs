/*
 * Exercises the image library end to end against real files in a per-test temporary folder. PSD
 * bytes come either from HandMadePsd, which builds a small two-layer file by hand in either the
 * 4-byte or the 8-byte length layout, or from ImageMagick's convert, which Run starts as a
 * process. Tests load these through BelrorelBitmap, BelrorelThumbnail and PsdFile and check sizes,
 * layer names, rectangles and pixels with the shared helpers. Many tests then save the result and
 * load it again, or read it back through convert. Other tests cover JPG quality, thumbnail
 * fitting, CMYK, Lab and grey colour modes, rejected files, and the bitmap wrapper's locks, draws
 * and views.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using PelsaNex.ImageProcessor;
using PelsaNex.ImageProcessor.Bitmaps;
using PelsaNex.ImageProcessor.PhotoshopFile;
using PelsaNex.Utils;
using Xunit;

namespace EventAlbumMaker.Tests
{
    public class ImageLibraryTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own folder under the
        /// temp path; the GUID in "N" form keeps parallel runs apart.
        /// </summary>
        private readonly string iDir = Path.Combine(Path.GetTempPath(), "eam-img-" + Guid.NewGuid().ToString("N"));

        public ImageLibraryTests() { Directory.CreateDirectory(iDir); }
        /// <summary>
        /// Deletes recursively, because tests leave saved copies such as "ops-saved.psd" behind.
        /// </summary>
        public void Dispose() { Directory.Delete(iDir, true); }

        private string PathOf(string name) { return Path.Combine(iDir, name); }

        // A 4x2 RGB PSD written from the format's definition: "Bottom" (red, whole image) and
        // "Top" (blue, 2x1 at x=1), RLE channels and an RLE composite. Version 2 (PSB) has 8-byte section
        // and channel lengths, 4-byte row counts, and an "FEid" block (8-byte length) in each layer.
        private static byte[] HandMadePsd(string topBlendKey = "norm", int compositeCompression = 1, int version = 1)
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            Action<int> i16 = v => { w.Write((byte)(v >> 8)); w.Write((byte)v); };
            Action<int> i32 = v => { i16(v >> 16); i16(v & 0xffff); };
            Action<string> ascii = s => w.Write(Encoding.ASCII.GetBytes(s));
            // The PSB layout widens section and channel lengths to 8 bytes. The high 4 bytes are
            // always zero here, because every length fits in 32 bits.
            Action<int> length = v => { if (version == 2) i32(0); i32(v); };
            // Builds one channel plane of a single value as PackBits rows. It writes the per-row
            // byte counts first and the row data after them. The caller writes the compression
            // word separately.
            Func<int, int, byte, byte[]> rlePlane = (cols, rows, v) =>
            {
                var p = new MemoryStream();
                // A one-column row is a literal run: header 0 followed by one byte. Otherwise the
                // header 1 - cols repeats the value cols times; for 4 columns that is -3, stored
                // as 0xFD, followed by v. Either way a row is 2 bytes long.
                byte[] row = cols == 1 ? new byte[] { 0, v } : new byte[] { (byte)(1 - cols), v };
                // Each row count is big-endian: 1 zero byte plus the length byte for version 1 (2
                // bytes), or 3 zero bytes plus it for version 2 (4 bytes). This works because a
                // row is always 2 bytes.
                for (int r = 0; r < rows; r++) { p.Write(new byte[version * 2 - 1], 0, version * 2 - 1); p.WriteByte((byte)row.Length); }
                for (int r = 0; r < rows; r++) p.Write(row, 0, row.Length);
                return p.ToArray();
            };
            var layers = new[]
            {
                new { Name = "Bottom", L = 0, T = 0, R = 4, B = 2, Rgb = new byte[] { 255, 0, 0 }, Key = "norm" },
                new { Name = "Top", L = 1, T = 0, R = 3, B = 1, Rgb = new byte[] { 0, 0, 255 }, Key = topBlendKey },
            };
            var info = new MemoryStream();
            var saved = w; w = new BinaryWriter(info);
            i16(layers.Length);
            var data = new List<byte[]>();
            foreach (var l in layers)
            {
                // The PSD layer record order is top, left, bottom, right, not x, y, width, height.
                i32(l.T); i32(l.L); i32(l.B); i32(l.R);
                i16(4);
                // Channel id -1 is the transparency channel, filled with 255; ids 0 to 2 take the
                // red, green and blue values from Rgb.
                foreach (int id in new[] { -1, 0, 1, 2 })
                {
                    byte[] plane = rlePlane(l.R - l.L, l.B - l.T, id < 0 ? (byte)255 : l.Rgb[id]);
                    data.Add(plane);
                    i16(id); length(plane.Length + 2);
                }
                ascii("8BIM"); ascii(l.Key);
                // Opacity 255, clipping 0, flags 0 and a filler byte. A flags byte of 0 leaves the
                // layer visible, which AssertHandMadeLayers checks for "Top".
                w.Write((byte)255); w.Write((byte)0); w.Write((byte)0); w.Write((byte)0);
                // Pads the Pascal name, its length byte included, to a multiple of 4: "Bottom"
                // takes 7 bytes plus 1 of padding, and "Top" takes 4 plus none.
                int pad = (4 - (l.Name.Length + 1) % 4) % 4;
                // Extra data is the mask length (4), the blending-ranges length (4), then the
                // padded name. Version 2 adds 20 bytes for "8BIMFEid" (8), its 8-byte length, and
                // 4 bytes of data.
                i32(4 + 4 + 1 + l.Name.Length + pad + (version == 2 ? 20 : 0));
                // Zero-length layer mask and blending ranges, matching the 4 + 4 counted above.
                i32(0); i32(0);
                w.Write((byte)l.Name.Length); ascii(l.Name); w.Write(new byte[pad]);
                if (version == 2) { ascii("8BIMFEid"); length(4); i32(1); }
            }
            // Channel image data follows all the layer records, in the same order in which their
            // lengths were written.
            foreach (byte[] plane in data) { i16(1); w.Write(plane); }
            // Pads the layer info to an even length.
            if (info.Length % 2 == 1) w.Write((byte)0);
            byte[] infoBytes = info.ToArray();
            w = saved;
            // Header fields: signature, version, 6 reserved bytes, 3 channels, height 2, width 4,
            // depth 8 and colour mode 3 (RGB). The colour mode's low byte is offset 25, which the
            // Lab test overwrites.
            ascii("8BPS"); i16(version); w.Write(new byte[6]); i16(3); i32(2); i32(4); i16(8); i16(3);
            // Empty colour-mode data and empty image resources.
            i32(0); i32(0);
            // The outer section length covers the layer-info length field (4 bytes in PSD, 8 in
            // PSB), the info itself, and the trailing 4-byte global mask length written as 0. For
            // version 1 that is infoBytes.Length + 8.
            length(infoBytes.Length + 4 * version + 4); length(infoBytes.Length); w.Write(infoBytes); i32(0);
            // Callers pass 1 for RLE. The rows below are RLE-encoded whatever value is passed, so
            // passing 2 gives a file whose declared compression does not match its data.
            i16(compositeCompression);
            // Planes R, G, B with 4-pixel rows: row 0 is red, blue, blue, red and row 1 is all
            // red. This is the flattened result of "Top" over "Bottom".
            byte[][] composite = { new byte[] { 255, 0, 0, 255, 255, 255, 255, 255 }, new byte[8], new byte[] { 0, 255, 255, 0, 0, 0, 0, 0 } };
            // Encodes each 4-byte row on its own, giving 6 rows in channel order, so every row has
            // its own count.
            var rows = composite.SelectMany(c => new[] { ImageCompressionExtensions.EncodeRLE(c, 0, 4), ImageCompressionExtensions.EncodeRLE(c, 4, 4) }).ToList();
            // Row counts are 2 bytes in PSD and 4 in PSB, matching the per-row counts in the layer
            // planes.
            foreach (byte[] r in rows) (version == 2 ? i32 : i16)(r.Length);
            foreach (byte[] r in rows) w.Write(r);
            return ms.ToArray();
        }

        private string Write(string name, byte[] bytes)
        {
            File.WriteAllBytes(PathOf(name), bytes);
            return PathOf(name);
        }

        private static Color LayerPixel(BelrorelBitmap bmp, int layer, int x, int y)
        {
            return ((Layer)bmp.Layers[layer]).AsDotNetBitmapWrapper(false).GetPixel(x, y);
        }

        private static void AssertRgb(int r, int g, int b, Color c)
        {
            Assert.Equal(new[] { r, g, b }, new int[] { c.R, c.G, c.B });
        }

        /// <summary>
        /// Checks the hand-made file's contents after any load. "Top" covers x 1 to 2 of row 0
        /// only, so flattened (2,0) is blue, while (0,0) and (2,1) show the red "Bottom".
        /// </summary>
        private static void AssertHandMadeLayers(BelrorelBitmap bmp)
        {
            Assert.Equal(4, bmp.Width);
            Assert.Equal(2, bmp.Height);
            Assert.Equal(2, bmp.LayerCount);
            Assert.Equal("Bottom", bmp.BelrorelLayer[0].BelrorelName.Name);
            Assert.Equal("Top", bmp.BelrorelLayer[1].BelrorelName.Name);
            Assert.True(bmp.BelrorelLayer[1].IsVisible);
            Assert.Equal(new Rectangle(1, 0, 2, 1), bmp.Layers[1].Rect);
            AssertRgb(255, 0, 0, LayerPixel(bmp, 0, 3, 1));
            AssertRgb(0, 0, 255, LayerPixel(bmp, 1, 1, 0));
            using (DotNetBitmapWrapper flat = bmp.AsDotNetBitmapWrapper())
            {
                AssertRgb(0, 0, 255, flat.GetPixel(2, 0));
                AssertRgb(255, 0, 0, flat.GetPixel(0, 0));
                AssertRgb(255, 0, 0, flat.GetPixel(2, 1));
            }
        }

        [Fact]
        public void HandMadeTwoLayerRlePsdOpensAndRoundTripsThroughTheLibrary()
        {
            using (var bmp = new BelrorelBitmap())
            {
                // Loads the version-1 file and then saves it to memory. The copy must rebuild the
                // same layers, which proves the library's own writer matches what it reads.
                ILoadStatus status = bmp.LoadFromFile(Write("hand.psd", HandMadePsd()));
                Assert.False(status.UnsupportedFeaturesPresent);
                Assert.Equal(BelrorelPixelFormat.Format32bppArgb, bmp.PixelFormat);
                Assert.Equal(72, bmp.ResolutionInfo.DPI);
                AssertHandMadeLayers(bmp);

                var saved = new MemoryStream();
                bmp.Save(saved, SaveFormat.Psd, false, null);
                // Rewinds the stream, because Save leaves its position at the end.
                saved.Position = 0;
                using (var again = new BelrorelBitmap())
                {
                    again.LoadFromStream(saved, "again.psd", null);
                    AssertHandMadeLayers(again);
                }
            }
            using (var psb = new BelrorelBitmap())
            {
                psb.LoadFromFile(Write("psb.psd", HandMadePsd("norm", 1, 2)));
                AssertHandMadeLayers(psb);
                // The FEid block written by HandMadePsd carries i32(1), which is the big-endian
                // bytes 0,0,0,1, and is kept as adjustment info on the layer.
                Assert.Equal(new byte[] { 0, 0, 0, 1 }, ((Layer)psb.Layers[1]).AdjustmentInfo.Single(a => a.Key == "8BIMFEid").Data);
                // Saved with the lengths of version 1, it reads back as version 1.
                psb.SaveToFile(PathOf("psb-saved.psd"));
                using (var again = new BelrorelBitmap())
                {
                    again.LoadFromFile(PathOf("psb-saved.psd"));
                    AssertHandMadeLayers(again);
                }
            }
            int w, h;
            // The thumbnail read from the PSB file must show "Top"'s blue at (2,0), as in the
            // flattened composite.
            using (DotNetBitmapWrapper thumb = new PsdFile().LoadThumbnail(PathOf("psb.psd"), out w, out h))
                AssertRgb(0, 0, 255, thumb.GetPixel(2, 0));
            // Read without its composite, a file takes the flattened bitmap set on it.
            using (var preview = new PsdFile())
            {
                preview.LoadPreviewFromFile(PathOf("hand.psd"));
                var flat = new DotNetBitmapWrapper(4, 2);
                preview.FromDotNetBitmap(flat);
                Assert.Same(flat, preview.GetDirectFlattenedDotNetBitmapWrapperReference());
            }
        }

        [Fact]
        public void LayerDeleteMoveAndVisibilityRaiseChangesAndReachTheSavedFile()
        {
            using (var bmp = new BelrorelBitmap())
            {
                bmp.LoadFromFile(Write("ops.psd", HandMadePsd()));
                var states = new List<BelrorelImageChangeState>();
                bmp.Changed += (s, e) => states.AddRange(e.States);

                // Moves "Top" down to index 0, then back to 1. Each move raises one LayerMoved.
                bmp.BelrorelLayer.Move(1, -1);
                Assert.Equal("Top", bmp.BelrorelLayer[0].BelrorelName.Name);
                bmp.BelrorelLayer.Move(0, 1);
                Assert.Equal("Top", bmp.BelrorelLayer[1].BelrorelName.Name);
                bmp.BelrorelLayer[1].IsVisible = false;
                // With "Top" hidden, the flattened (2,0) shows "Bottom"'s red.
                using (DotNetBitmapWrapper flat = bmp.AsDotNetBitmapWrapper())
                    AssertRgb(255, 0, 0, flat.GetPixel(2, 0));
                // Deleting "Bottom" leaves only the hidden "Top". This is why the reloaded file
                // has one invisible layer and a white flattened pixel at (2,0).
                bmp.DeleteLayer(0);
                Assert.Equal(new[] { BelrorelImageChangeState.LayerMoved, BelrorelImageChangeState.LayerMoved,
                    BelrorelImageChangeState.LayerVisibilityChanged, BelrorelImageChangeState.LayerDeleted }, states.ToArray());
                Assert.True(bmp.IsChanged);

                bmp.SaveToFile(PathOf("ops-saved.psd"));
                using (var again = new BelrorelBitmap())
                {
                    again.LoadFromFile(PathOf("ops-saved.psd"));
                    Assert.Equal(1, again.LayerCount);
                    Assert.False(again.BelrorelLayer[0].IsVisible);
                    using (DotNetBitmapWrapper flat = again.AsDotNetBitmapWrapper())
                        AssertRgb(255, 255, 255, flat.GetPixel(2, 0));
                }
            }
        }

        /// <summary>
        /// Reads standard output to its end, then standard error, and returns both joined. The
        /// ImageMagick tests use the text both to check results and to ignore failures.
        /// </summary>
        private static string Run(string program, string args)
        {
            var psi = new ProcessStartInfo(program, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process p = Process.Start(psi))
            {
                string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }

        [Fact]
        public void ImageMagickPsdOpensWithItsLayersAndOpensInImageMagickAfterSaving()
        {
            // xc: images make the file 16 bits a sample, raw; the library keeps the high byte and writes 8.
            Run("/usr/bin/convert", string.Format("-size 8x6 xc:red ( -size 8x6 xc:red -set label Red ) ( -size 5x4 xc:#0000C8 -set label Blue -repage +2+1 ) -type TrueColorAlpha {0}",
                PathOf("im.psd")));

            using (var bmp = new BelrorelBitmap())
            {
                bmp.LoadFromFile(PathOf("im.psd"));
                Assert.Equal(2, bmp.LayerCount);
                Assert.Equal("Red", bmp.BelrorelLayer[0].BelrorelName.Name);
                Assert.Equal("Blue", bmp.BelrorelLayer[1].BelrorelName.Name);
                Assert.Equal(new Rectangle(2, 1, 5, 4), bmp.Layers[1].Rect);
                AssertRgb(0, 0, 200, LayerPixel(bmp, 1, 4, 3));
                AssertRgb(255, 0, 0, LayerPixel(bmp, 0, 7, 5));
                using (DotNetBitmapWrapper flat = bmp.AsDotNetBitmapWrapper())
                    AssertRgb(255, 0, 0, flat.GetPixel(7, 5));

                bmp.SaveToFile(PathOf("lib.psd"), SaveFormat.Psd);
            }
            // Prints each frame's label, size, offset and pixel (1,1). The "Contains" checks find
            // the two layer frames among the lines from the merged image.
            string info = Run("/usr/bin/convert", PathOf("lib.psd") + " -format \"%l %wx%h%X%Y %[pixel:p{1,1}];\" info:");
            Assert.Contains("Red 8x6+0+0 srgba(255,0,0,1);", info);
            Assert.Contains("Blue 5x4+2+1 srgba(0,0,200,1);", info);
        }

        [Fact]
        public void JpgSavesWithTheQualityAskedAndOpensAgain()
        {
            var noise = new DotNetBitmapWrapper(64, 48, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            // A fixed seed keeps the noise the same on every run. Noise compresses badly, so
            // quality 95 yields more than twice the bytes of quality 10.
            var random = new Random(3);
            for (int y = 0; y < 48; y++)
                for (int x = 0; x < 64; x++)
                    noise.SetPixel(x, y, Color.FromArgb(random.Next(256), random.Next(256), random.Next(256)));
            using (BelrorelBitmap bmp = BelrorelBitmap.CreateFromDotNetBitmapWrapper(noise, BelrorelPixelFormat.Format24bppRgb))
            {
                var sizes = new List<long>();
                foreach (int quality in new[] { 10, 95 })
                {
                    SaveFormat jpg = SaveFormat.Jpg;
                    jpg.ImageFormatSettings.JPGSaveQuality = quality;
                    var ms = new MemoryStream();
                    bmp.Save(ms, jpg, false, null);
                    sizes.Add(ms.Length);
                    File.WriteAllBytes(PathOf("q" + quality + ".jpg"), ms.ToArray());
                }
                Assert.True(sizes[1] > sizes[0] * 2, string.Join(",", sizes));
            }
            using (var jpgBmp = new BelrorelBitmap())
            {
                jpgBmp.LoadFromFile(PathOf("q95.jpg"));
                Assert.Equal(64, jpgBmp.Width);
                Assert.Equal(48, jpgBmp.Height);
                Assert.Equal(BelrorelPixelFormat.Format24bppRgb, jpgBmp.PixelFormat);
                // A JPG has no layers, so the loaded bitmap reports 0.
                Assert.Equal(0, jpgBmp.LayerCount);
                Assert.True(jpgBmp.ResolutionInfo.DPI > 0);

                // SaveToFile picks the format from the extension. Each copy must load again at
                // 64x48.
                foreach (string ext in new[] { ".png", ".bmp", ".gif", ".tif", ".psd" })
                {
                    jpgBmp.SaveToFile(PathOf("copy" + ext));
                    using (var copy = new BelrorelBitmap())
                    {
                        copy.LoadFromFile(PathOf("copy" + ext));
                        Assert.Equal(new Size(64, 48), new Size(copy.Width, copy.Height));
                    }
                }
            }
        }

        [Fact]
        public void ThumbnailsAndMaxDimensionFitTheBox()
        {
            string psd = Write("thumb.psd", HandMadePsd());
            using (var thumb = new BelrorelThumbnail())
            {
                // The 4x2 file fits a 2x2 box at 2x1, which keeps the 2:1 ratio.
                thumb.LoadFromFile(psd, 2, 2);
                Assert.Equal(new Size(2, 1), new Size(thumb.Width, thumb.Height));
                Assert.Equal(4, thumb.OriginalImageWidth);
                // Drawn out, the thumbnail gives its own pixels (not a corner of the full image).
                using (var drawn = new DotNetBitmapWrapper(2, 1))
                {
                    thumb.ToDotNetBitmapWrapper(drawn, 0, 0, 2, 1);
                    for (int x = 0; x < 2; x++)
                    {
                        Color d = drawn.GetPixel(x, 0), t = thumb.AsDotNetBitmapWrapper().GetPixel(x, 0);
                        Assert.True(Math.Abs(d.R - t.R) <= 8 && Math.Abs(d.B - t.B) <= 8, d + " / " + t);
                    }
                }
            }
            using (var square = new Bitmap(40, 40))
                square.Save(PathOf("square.png"), System.Drawing.Imaging.ImageFormat.Png);
            using (var thumb = new BelrorelThumbnail())
            {
                // A 40x40 image in a 20x10 box scales to 10x10, which is bound by the height.
                thumb.LoadFromFile(PathOf("square.png"), 20, 10);
                Assert.Equal(new Size(10, 10), new Size(thumb.Width, thumb.Height));
            }
            int w, h;
            using (DotNetBitmapWrapper small = new PsdFile().LoadThumbnail(psd, out w, out h))
                Assert.True(small.Width <= 160 && small.Height <= 160 && small.Width == 2 * small.Height && w == 4 && h == 2);

            using (var big = BelrorelBitmap.CreateFromDotNetBitmapWrapper(new DotNetBitmapWrapper(64, 32), BelrorelPixelFormat.Format32bppArgb))
            using (BelrorelBitmap fitted = new BelrorelBitmap().MaxDimension(big, 16, 16))
                Assert.Equal(new Size(16, 8), new Size(fitted.Width, fitted.Height));
        }

        [Fact]
        public void CmykPsdKeepsItsColoursInLayerFlattenedImageAndThumbnail()
        {
            // Two 2x1 images side by side give red at x 0 to 1 and blue at x 2 to 3, converted to
            // CMYK.
            Run("/usr/bin/convert", string.Format("-size 2x1 xc:red -size 2x1 xc:blue +append -colorspace CMYK {0}", PathOf("cmyk.psd")));
            using (var bmp = new BelrorelBitmap())
            {
                bmp.LoadFromFile(PathOf("cmyk.psd"));
                AssertRgb(255, 0, 0, LayerPixel(bmp, 0, 0, 0));
                using (DotNetBitmapWrapper flat = bmp.AsDotNetBitmapWrapper())
                    AssertRgb(0, 0, 255, flat.GetPixel(3, 0));
                // An edited layer is saved with all four inks; after a layer change the composite is made again, in CMYK.
                var green = new DotNetBitmapWrapper(4, 1);
                for (int x = 0; x < 4; x++) green.SetPixel(x, 0, Color.Lime);
                ((Layer)bmp.Layers[0]).FromDotNetBitmapWrapper(green);
                bmp.BelrorelLayer[0].IsVisible = false;
                bmp.BelrorelLayer[0].IsVisible = true;
                bmp.SaveToFile(PathOf("cmyk-edited.psd"), SaveFormat.Psd);
            }
            // Frame [1] in convert is the first layer. Its pixel (3,0) must come back as pure
            // green after conversion to sRGB.
            Assert.Equal("srgba(0,255,0,1)", Run("/usr/bin/convert", PathOf("cmyk-edited.psd") + "[1] -colorspace sRGB -format %[pixel:p{3,0}] info:"));
            using (var again = new BelrorelBitmap())
            {
                again.LoadFromFile(PathOf("cmyk-edited.psd"));
                using (DotNetBitmapWrapper flat = again.AsDotNetBitmapWrapper())
                    AssertRgb(0, 255, 0, flat.GetPixel(3, 0));
            }
            // Colour ink under black keeps 1 - k/255 of itself, in the layer as in the composite.
            Run("/usr/bin/convert", string.Format("-size 20x10 xc:cmyk(100,0,0,50) -size 20x10 xc:cmyk(0,150,60,100) +append -depth 8 {0}", PathOf("mix.psd")));
            using (var bmp = new BelrorelBitmap())
            {
                bmp.LoadFromFile(PathOf("mix.psd"));
                using (DotNetBitmapWrapper flat = bmp.AsDotNetBitmapWrapper())
                    foreach (int x in new[] { 5, 30 })
                    {
                        Color layer = LayerPixel(bmp, 0, x, 5), composite = flat.GetPixel(x, 5);
                        Assert.True(Math.Abs(layer.R - composite.R) <= 1 && Math.Abs(layer.G - composite.G) <= 1 && Math.Abs(layer.B - composite.B) <= 1, layer + " / " + composite);
                    }
            }
            int w, h;
            using (DotNetBitmapWrapper thumb = new PsdFile().LoadThumbnail(PathOf("cmyk.psd"), out w, out h))
                AssertRgb(255, 0, 0, thumb.GetPixel(0, 0));
            // The hand-made file as Lab (ImageMagick writes none): L 100, a b -128 and L 0, a -128, b 127, as ImageMagick reads them.
            byte[] lab = HandMadePsd();
            // Offset 25 is the low byte of the header's colour-mode field that HandMadePsd writes
            // as 3, so this file is read as mode 9, Lab.
            lab[25] = 9;
            using (var bmp = new BelrorelBitmap())
            {
                bmp.LoadFromFile(Write("lab.psd", lab));
                AssertRgb(0, 255, 255, LayerPixel(bmp, 0, 0, 0));
                AssertRgb(0, 45, 0, LayerPixel(bmp, 1, 1, 0));
            }
        }

        [Fact]
        public void ThumbnailsGiveTheOriginalSizeOfTheirFile()
        {
            Run("/usr/bin/convert", "-size 400x200 xc:red " + PathOf("big.psd"));
            Run("/usr/bin/convert", "-size 300x200 xc:red " + PathOf("big.jpg"));
            int w, h;
            // The returned wrapper is only disposed; the test needs just the w and h it reports.
            using (new PsdFile().LoadThumbnail(PathOf("big.psd"), out w, out h))
                Assert.Equal(new[] { 400, 200 }, new[] { w, h });
            using (var thumb = new BelrorelThumbnail())
            {
                thumb.LoadFromFile(PathOf("big.jpg"), 60, 60);
                // A 300x200 JPG in a 60x60 box is 60 wide, and the original size is kept
                // alongside.
                Assert.Equal(new[] { 60, 300, 200 }, new[] { thumb.Width, thumb.OriginalImageWidth, thumb.OriginalImageHeight });
            }
        }

        [Fact]
        public void CorruptOrTruncatedPsdGivesTheLibrarysExceptionAndUnsupportedFeaturesAreListed()
        {
            byte[] good = HandMadePsd();
            byte[] badSignature = (byte[])good.Clone();
            badSignature[0] = (byte)'X';
            Assert.Throws<PsdFileLoadException>(() => new BelrorelBitmap().LoadFromFile(Write("bad.psd", badSignature)));
            // Cutting 20 bytes removes part of the RLE composite rows, so the load has to fail
            // partway through reading.
            Assert.Throws<PsdFileLoadException>(() => new BelrorelBitmap().LoadFromFile(Write("cut.psd", good.Take(good.Length - 20).ToArray())));
            // Compression 2 with RLE data behind it must be refused, with a message that names
            // RGB.
            Assert.Contains("RGB", Assert.Throws<PsdFileLoadException>(() => new BelrorelBitmap().LoadFromFile(Write("zip.psd", HandMadePsd("norm", 2)))).Message);
            // An unknown extension is refused before any content is read, even though the bytes
            // are a valid PSD.
            Assert.Throws<BitmapFormatNotSupportedException>(() => new BelrorelBitmap().LoadFromFile(Write("x.xyz", good)));
            // The stream route shows its message box (closed here) and then refuses the cut file too.
            var closer = new System.Windows.Forms.Timer { Interval = 50 };
            closer.Tick += (s, e) => { foreach (System.Windows.Forms.Form box in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().ToList()) box.Close(); };
            closer.Start();
            using (closer)
                Assert.Throws<PsdFileLoadException>(() => new BelrorelBitmap().LoadFromStream(new MemoryStream(good.Take(good.Length - 20).ToArray()), "cut.psd", null));

            using (var bmp = new BelrorelBitmap())
            {
                // A layer with blend key "mul " loads normally, and the key is listed as exactly
                // one unsupported feature.
                ILoadStatus status = bmp.LoadFromFile(Write("mul.psd", HandMadePsd("mul ")));
                Assert.True(status.UnsupportedFeaturesPresent);
                Assert.Single(status.UnsupportedFeaturesList);
                Assert.Equal(2, bmp.LayerCount);
            }
        }

        [Fact]
        public void BitmapWrapperLocksAndUnscaledDrawsKeepThePixels()
        {
            Color r = Color.FromArgb(255, 0, 0), g = Color.FromArgb(0, 255, 0), b = Color.FromArgb(0, 0, 255);
            // Saves a 3x1 red, green, blue strip in the given file format and pixel format, and
            // returns the stream rewound for reading.
            Func<System.Drawing.Imaging.ImageFormat, System.Drawing.Imaging.PixelFormat, MemoryStream> saved = (format, pixelFormat) =>
            {
                var ms = new MemoryStream();
                using (var bmp = new Bitmap(3, 1, pixelFormat))
                {
                    for (int x = 0; x < 3; x++) bmp.SetPixel(x, 0, new[] { r, g, b }[x]);
                    bmp.Save(ms, format);
                }
                ms.Position = 0;
                return ms;
            };
            // A GIF is read as an indexed bitmap; a lock gives its pixels all the same.
            using (var indexed = new DotNetBitmapWrapper(saved(System.Drawing.Imaging.ImageFormat.Gif, System.Drawing.Imaging.PixelFormat.Format32bppArgb)))
            {
                indexed.LockBits();
                Color c = indexed.GetPixel(2, 0);
                // The check allows a margin, because GIF stores the colours through a palette.
                Assert.True(c.R < 16 && c.G < 16 && c.B > 230, c.ToString());
                indexed.UnlockBits();
            }
            // A 24 bpp picture drawn unscaled into a 32 bpp bitmap.
            using (var rgb = new DotNetBitmapWrapper(saved(System.Drawing.Imaging.ImageFormat.Png, System.Drawing.Imaging.PixelFormat.Format24bppRgb)))
            using (var target = new DotNetBitmapWrapper(4, 2, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
            {
                Assert.Equal(System.Drawing.Imaging.PixelFormat.Format24bppRgb, rgb.PixelFormat);
                // The 3x1 strip is drawn at (1,1), so its pixels land at x 1 to 3 of row 1.
                target.DrawToDotNetBitmapWrapperUnscaled(rgb, 1, 1);
                AssertRgb(255, 0, 0, target.GetPixel(1, 1));
                AssertRgb(0, 255, 0, target.GetPixel(2, 1));
                AssertRgb(0, 0, 255, target.GetPixel(3, 1));
            }
            // Drawn into a view, the pixels land inside the view.
            var page = new DotNetBitmapWrapper.SharedPinnedDotNetBitmapWrapper(4, 4, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            var dot = new DotNetBitmapWrapper.SharedPinnedDotNetBitmapWrapper(1, 1, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            dot.ClearGraphics(r);
            // The view's origin is page (2,1), so a draw at view (0,0) sets page (2,1) and leaves
            // (0,0) at its initial 0.
            page.CreateView(2, 1, 2, 2).DrawToSharedPinnedDotNetBitmapWrapperUnscaled(dot, 0, 0);
            Assert.Equal(r.ToArgb(), page.GetPixel(2, 1).ToArgb());
            Assert.Equal(0, page.GetPixel(0, 0).ToArgb());
        }

        [Fact]
        public void GrayscalePsdKeepsItsGreysInTheFlattenedImage()
        {
            // Grey values 77 and 153 each cover 2 pixels, so flattened (0,0) and (3,0) check one
            // of each.
            Run("/usr/bin/convert", string.Format("-size 2x1 xc:gray(77) -size 2x1 xc:gray(153) +append -colorspace Gray -depth 8 {0}", PathOf("grey.psd")));
            using (var bmp = new BelrorelBitmap())
            {
                bmp.LoadFromFile(PathOf("grey.psd"));
                using (DotNetBitmapWrapper flat = bmp.AsDotNetBitmapWrapper())
                {
                    AssertRgb(77, 77, 77, flat.GetPixel(0, 0));
                    AssertRgb(153, 153, 153, flat.GetPixel(3, 0));
                }
            }
        }

        [Fact]
        public void LayerRlePreviewMaskClipAndCopyKeepTheLayersData()
        {
            var psd = new PsdFile(4, 2, PsdFile.ColorModes.RGB);
            var layer = new Layer(psd, 4, 2);
            layer.FromDotNetBitmapWrapper(new DotNetBitmapWrapper(4, 2));

            // A linked mask stays linked; a mask hiding all but (1,0) of a clear layer clips to that pixel.
            var mask = new BelrorelSegmentedBitmap(4, 2);
            // Fills the 4x2 mask with 255 by row and column (i % 4, i / 4), then clears (1,0)
            // alone.
            for (int i = 0; i < 8; i++) mask.Data[i % 4, i / 4] = 255;
            mask.Data[1, 0] = 0;
            layer.AddMask(mask, 0, 0, true);
            Assert.True(layer.MaskData.IsLinked);
            layer.MaskData.DefaultColor = 255;
            int maskX = 0, maskY = 0;
            // AutoClipMask shrinks the mask to the pixels that differ from DefaultColor 255. Only
            // (1,0) differs, so the result is offset (1,0) with size 1x1.
            layer.AutoClipMask(ref mask, ref maskX, ref maskY);
            Assert.Equal(new[] { 1, 0, 1, 1 }, new[] { maskX, maskY, mask.Width, mask.Height });

            // RLE preview of the red channel: a run of four 200s, then the literals 10 20 30 40.
            Layer.Channel red = layer.SortedChannels[0];
            red.ImageCompression = ImageCompression.Rle;
            // Length 7 matches the 7 bytes below. Header 0xFD (-3) repeats 200 four times, and
            // header 3 copies the next four bytes as they stand.
            red.Length = 7;
            var reader = new BinaryReverseReader(new MemoryStream(new byte[] { 0xFD, 200, 3, 10, 20, 30, 40 }));
            red.LoadPixelData_PreviewOnly(reader);
            DotNetBitmapWrapper bmp = layer.GetDirectDotNetBitmapWrapperReference();
            // The 8 values fill row 0 with 200s and row 1 with 10, 20, 30, 40.
            Assert.Equal(new[] { 200, 200, 200, 200, 10, 20, 30, 40 }, Enumerable.Range(0, 8).Select(i => (int)bmp.GetPixel(i % 4, i / 4).R).ToArray());

            // A copy of the layer (no adjustment info, no blending ranges) saves with its pixels.
            layer.AssignNewDotNetBitmapWrapper(bmp);
            var copy = new Layer(psd);
            copy.Assign(layer);
            copy.Save(new BinaryReverseWriter(new MemoryStream()));
            // Pixel (1,1) is the sixth red value, 20. The copy keeps it even after Save.
            AssertRgb(20, 0, 0, copy.AsDotNetBitmapWrapper(false).GetPixel(1, 1));
        }
    }
}
