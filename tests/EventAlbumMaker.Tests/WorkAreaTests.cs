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
    }
}
