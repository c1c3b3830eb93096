/*
 * Tests the work area's ruler and navigator controls. Private methods are called by reflection and
 * private fields are read through StartupTests.Field. The Ruler helper builds a RulerPanel whose
 * private SetData receives a zoom and a horizontal origin that vary per test, while all the other
 * arguments stay fixed. These checks cover unit conversion, reuse of the numbers font across
 * repaints, the mouse marker position, and how clicking the navigator preview pans the image box
 * and moves its outline rectangle.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using PelsaNex.Controls.Imaging;
using Xunit;
using static EventAlbumMaker.Tests.StartupTests;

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
            // The same half inch in metric units is 0.5 × 2.54 = 1.27 cm.
            Assert.Equal(1.27, Ruler(RulerUnits.Metric, 200, 0).CalcPositionInUnit(100), 6);
            // Scrolled by 100 image pixels: the ruler's start shows one inch.
            Assert.Equal(1.0, Ruler(RulerUnits.Inches, 100, 100).CalcPositionInUnit(0), 6);
        }

        [Fact]
        public void RulerRepaintKeepsItsNumbersFontAndTheMarkerFollowsTheMouseAlongTheWholeRuler()
        {
            RulerPanel ruler = Ruler(RulerUnits.Metric, 100, 0);
            // The ruler is made 1000 pixels wide so that x = 800 used below lies inside it, near
            // its far end.
            ruler.Width = 1000;
            MethodInfo paint = typeof(RulerPanel).GetMethod("OnPaintBackground", BindingFlags.NonPublic | BindingFlags.Instance);
            using (Bitmap b = new Bitmap(ruler.Width, ruler.Height))
            using (Graphics g = Graphics.FromImage(b))
            {
                paint.Invoke(ruler, new object[] { new PaintEventArgs(g, ruler.ClientRectangle) });
                Font font = Field<Font>(ruler, "iNumbersFont");
                // A second paint must reuse the font object created by the first rather than
                // replace it.
                paint.Invoke(ruler, new object[] { new PaintEventArgs(g, ruler.ClientRectangle) });
                Assert.Same(font, Field<Font>(ruler, "iNumbersFont"));
            }
            // The marker position is stored unchanged, even at 800 pixels along the ruler.
            typeof(RulerPanel).GetMethod("DrawMouseMarkers", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ruler, new object[] { 800, 0 });
            Assert.Equal(800, Field<int>(ruler, "iMouseX"));
        }

        [Fact]
        public void NavigatorPreviewPansThePageAndItsOutlineShowsTheVisiblePart()
        {
            BelrorelImageBox box = new BelrorelImageBox { Size = new Size(400, 300) };
            BelrorelImageBoxNavigator navigator = new BelrorelImageBoxNavigator();
            navigator.AssignBelrorelImageBox(box);
            MethodInfo press = navigator.GetType().GetMethod("pbPreview_MouseDown", BindingFlags.NonPublic | BindingFlags.Instance);
            // The sender is null; the handler only reads the mouse position.
            object[] pressAt80x60 = { null, new MouseEventArgs(MouseButtons.Left, 1, 80, 60, 0) };
            // Pressed before any state update: the view stays where it is.
            press.Invoke(navigator, pressAt80x60);
            Assert.Equal(0f, box.ViewOriginX);
            box.DisplayBitmap = new Bitmap(800, 600);
            // The page is 800 x 600 and the view is 400 x 300, so the view covers half the page in
            // each direction.
            navigator.UpdateState(800, 600, 400, 300, 0, 0);
            // At 100 % the box shows half the page: half the 160 x 120 preview, centred on the pointer.
            press.Invoke(navigator, pressAt80x60);
            Assert.Equal(-205.0, box.ViewOriginX, 3);
            // The outline starts at (40, 30) and measures 79 x 59, so it covers half of the 160 x
            // 120 preview and is centred on the pointer at (80, 60).
            Assert.Equal(new Rectangle(40, 30, 79, 59), Field<Rectangle>(navigator, "iPreviewRect"));
        }
    }
}
