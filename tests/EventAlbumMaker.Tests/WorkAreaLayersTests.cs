/*
 * Tests the layer handling of the work area on a three-layer PSD that ImageMagick's convert builds
 * in a temporary directory for each test. The constructor points the configuration at that
 * directory before any form is created. One test drives FormLayers against a bare bitmap. The
 * other two go through FormMain, calling its private methods by reflection and reading private
 * fields through StartupTests.Field, so the layers window, blending window and page view can be
 * checked for staying in step.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using PelsaNex.Controls.Imaging;
using PelsaNex.ImageProcessor.Bitmaps;
using Xunit;
using static EventAlbumMaker.Tests.StartupTests;

namespace EventAlbumMaker.Tests
{
    public class WorkAreaLayersTests
    {
        /// <summary>
        /// Set once per test instance, and field initializers run before the constructor body, so
        /// UseConfigIn always receives a directory that already has a value.
        /// </summary>
        private readonly string iDir = TempDir();

        public WorkAreaLayersTests()
        {
            UseConfigIn(iDir);
        }

        // An 8x6 PSD made by ImageMagick: Red (whole page), Green (4x3 at 1,1), Blue (3x2 at 4,3).
        private string ThreeLayerPsd()
        {
            string psd = Path.Combine(iDir, "page.psd");
            // The flattened copy inserted at position 0 becomes the PSD's composite image, which
            // keeps the three labelled images as separate layers; WaitForExit makes sure the file
            // is complete before a test loads it.
            Process.Start(new ProcessStartInfo("/usr/bin/convert", string.Format(
                "( -size 8x6 xc:red -set label Red ) ( -size 4x3 xc:lime -set label Green -repage +1+1 ) " +
                "( -size 3x2 xc:blue -set label Blue -repage +4+3 ) ( -clone 0--1 -flatten ) -insert 0 -depth 8 -type TrueColorAlpha {0}", psd))
                { UseShellExecute = false }).WaitForExit();
            return psd;
        }

        [Fact]
        public void LayerMovedAndDeletedInTheLayersWindowChangesTheBitmap()
        {
            string psd = ThreeLayerPsd();
            using (BelrorelBitmap bmp = new BelrorelBitmap())
            using (FormLayers form = new FormLayers())
            {
                bmp.LoadFromFile(psd);
                form.BelrorelBitmap = bmp;
                form.CreateLayerPanels();
                form.Show();
                form.SelectLayer(0);
                ((Button)form.Controls["btnMoveLayerUp"]).PerformClick();
                // Moving layer 0 up swaps it with the layer above it, and the selection number
                // stays at 0.
                Assert.Equal("Green", bmp.BelrorelLayer[0].BelrorelName.Name);
                Assert.Equal("Red", bmp.BelrorelLayer[1].BelrorelName.Name);
                Assert.Equal(0, form.GetSelectedLayerNumber());

                // Removes Blue, the top layer, so only Green at index 0 and Red at index 1 remain.
                form.DeleteLayer(2);
                Assert.Equal(2, bmp.LayerCount);
                Assert.Equal("Red", bmp.BelrorelLayer[1].BelrorelName.Name);
                // The list shows the two layers left, the top one selected; hiding all but it hides Green.
                Assert.Equal(2, Field<BelrorelImageLayersPanel>(form, "layerspanelMain").PanelContainer.Count);
                Assert.Equal(1, form.GetSelectedLayerNumber());
                // The selection is 1 (Red), so Green at index 0 is the only layer that gets
                // hidden.
                form.HideAllLayersExceptSelected();
                Assert.False(bmp.BelrorelLayer[0].IsVisible);
                Assert.True(bmp.BelrorelLayer[1].IsVisible);

                // Deleting the last layers leaves an empty list and no selection.
                form.DeleteLayer(1);
                form.DeleteLayer(0);
                Assert.Equal(0, Field<BelrorelImageLayersPanel>(form, "layerspanelMain").PanelContainer.Count);
                Assert.Equal(-1, form.GetSelectedLayerNumber());
            }
        }

        [Fact]
        public void NoLayerBeneathTheBottomOneDeselectsAndADeleteLeavesWindowAndPageOnOneLayer()
        {
            string psd = ThreeLayerPsd();
            using (FormMain main = new FormMain())
            {
                main.LoadPageToWorkArea(psd);
                // ShowLayers is private, and calling it creates the iLayersForm read on the next
                // line.
                typeof(FormMain).GetMethod("ShowLayers", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, null);
                FormLayers layers = Field<FormLayers>(main, "iLayersForm");
                BelrorelImageBox box = Field<BelrorelImageBox>(main, "imageBoxMain");
                layers.SelectLayer(0);
                // Layer 0 is the bottom one, so moving beneath it clears the selection in both the
                // layers window and the image box, and Delete is disabled with it.
                layers.SelectNextLayerBeneath();
                Assert.Equal(-1, layers.GetSelectedLayerNumber());
                Assert.Equal(-1, box.SelectedLayerIndex);
                Assert.False(layers.Controls["btnLayerDelete"].Enabled);

                layers.SelectLayer(2);
                // Deleting the selected top layer moves the selection to the layer below, index 1,
                // in both the window and the page view.
                layers.DeleteLayer(2);
                Assert.Equal(1, layers.GetSelectedLayerNumber());
                Assert.Equal(1, box.SelectedLayerIndex);
            }
        }

        [Fact]
        public void BlendingChangesTheSelectedLayerInThePageViewAndDiscardRestoresIt()
        {
            string psd = ThreeLayerPsd();
            using (FormMain main = new FormMain())
            {
                main.LoadPageToWorkArea(psd);
                BelrorelImageBox box = Field<BelrorelImageBox>(main, "imageBoxMain");
                // Pixel (5, 4) lies inside Blue's 3x2 area at (4, 3), and Red covers the whole
                // page beneath it.
                box.SelectedLayerIndex = 2;
                Color blue = box.DisplayBitmap.GetPixel(5, 4);
                Assert.Equal(Color.Blue.ToArgb(), blue.ToArgb());
                // Passing true opens the blending window on the selected layer, stored in
                // iBlendingForm.
                typeof(FormMain).GetMethod("StartLayerEdit", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, new object[] { true });
                FormLayerBlending blending = Field<FormLayerBlending>(main, "iBlendingForm");
                // At opacity 0, Blue becomes fully transparent in the display, so the Red layer
                // beneath shows through.
                Field<TrackBar>(blending, "trackBarLayerOpacity").Value = 0;
                Assert.Equal(Color.Red.ToArgb(), box.DisplayBitmap.GetPixel(5, 4).ToArgb());

                blending.btnDiscardLayerEdit.PerformClick();
                // Discard must restore the layer in both the display bitmap and the underlying
                // layered bitmap, not just the view.
                Assert.Equal(blue, box.DisplayBitmap.GetPixel(5, 4));
                Assert.Equal(blue, box.BelrorelBitmap.AsDotNetBitmapWrapper().GetPixel(5, 4));
            }
        }
    }
}
