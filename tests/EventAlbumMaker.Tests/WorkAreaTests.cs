using System.Reflection;
using Xunit;

namespace EventAlbumMaker.Tests
{
    public class WorkAreaTests
    {
        private static RulerPanel Ruler(RulerUnits units, int zoom, float originX)
        {
            RulerPanel ruler = new RulerPanel();
            ruler.RulerUnits = units;
            typeof(RulerPanel).GetMethod("SetData", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(ruler, new object[] { zoom, originX, 0f, 500, 500, 1000, 1000, 100 });
            return ruler;
        }

        [Fact]
        public void RulerConvertsScreenPixelsToTheChosenUnitsThroughZoomAndOrigin()
        {
            // 100 dpi, zoom 200 %: 100 ruler pixels are 50 image pixels, half an inch.
            Assert.Equal(0.5, Ruler(RulerUnits.Inches, 200, 0).CalcPositionInUnit(100), 6);
            Assert.Equal(1.27, Ruler(RulerUnits.Metric, 200, 0).CalcPositionInUnit(100), 6);
            // Scrolled by 100 image pixels: the ruler's start shows one inch.
            Assert.Equal(1.0, Ruler(RulerUnits.Inches, 100, 100).CalcPositionInUnit(0), 6);
        }

        [Fact]
        public void NavigatorPreviewPansThePageAndItsOutlineShowsTheVisiblePart()
        {
            PelsaNex.Controls.Imaging.BelrorelImageBox box = new PelsaNex.Controls.Imaging.BelrorelImageBox { Size = new System.Drawing.Size(400, 300) };
            PelsaNex.Controls.Imaging.BelrorelImageBoxNavigator navigator = new PelsaNex.Controls.Imaging.BelrorelImageBoxNavigator();
            navigator.AssignBelrorelImageBox(box);
            MethodInfo press = navigator.GetType().GetMethod("pbPreview_MouseDown", BindingFlags.NonPublic | BindingFlags.Instance);
            object[] pressAt80x60 = { null, new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, 80, 60, 0) };
            // Pressed before any state update: the view stays where it is.
            press.Invoke(navigator, pressAt80x60);
            Assert.Equal(0f, box.ViewOriginX);
            box.DisplayBitmap = new System.Drawing.Bitmap(800, 600);
            navigator.UpdateState(800, 600, 400, 300, 0, 0);
            // At 100 % the box shows half the page: half the 160 x 120 preview, centred on the pointer.
            press.Invoke(navigator, pressAt80x60);
            Assert.Equal(-205.0, box.ViewOriginX, 3);
            Assert.Equal(new System.Drawing.Rectangle(40, 30, 79, 59), StartupTests.Field<System.Drawing.Rectangle>(navigator, "iPreviewRect"));
        }
    }
}
