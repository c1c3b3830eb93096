/*
 * Static colour conversions to RGB. Lab bytes go through CIE XYZ with a D65 white and then into
 * sRGB; LabToRGB hands its last step to XYZToRGB. CMYK ink bytes are scaled by what black leaves.
 */
using System;
using System.Drawing;

namespace PelsaNex.ImageProcessor.PhotoshopFile
{
    public class ImageDecoder
    {
        public ImageDecoder()
        {
        }

        public static Color LabToRGB(
            byte lb,
            byte ab,
            byte bb
        )
        {
            // The L byte 0..255 maps to 0..100, and the a and b bytes map to -128..127, so 255
            // gives 127.
            double l = lb * 100.0 / 255.0;
            double a = ab - 128.0;
            double b = bb - 128.0;

            double fy = (l + 16.0) / 116.0;
            double fx = fy + a / 500.0;
            double fz = fy - b / 200.0;

            // Inverse of the Lab f curve: the cube above the 0.008856 threshold, the linear
            // segment below it.
            Func<double, double> inverse = t => (t * t * t > 0.008856) ? t * t * t : (t - 16.0 / 116.0) / 7.787;

            // D65 reference white.
            return XYZToRGB(95.047 * inverse(fx), 100.000 * inverse(fy), 108.883 * inverse(fz));
        }

        public static Color XYZToRGB(
            double X,
            double Y,
            double Z
        )
        {
            double x = X / 100.0;
            double y = Y / 100.0;
            double z = Z / 100.0;

            double r = x * 3.2406 + y * -1.5372 + z * -0.4986;
            double g = x * -0.9689 + y * 1.8758 + z * 0.0415;
            double b = x * 0.0557 + y * -0.2040 + z * 1.0570;

            Func<double, int> toByte = v =>
            {
                // sRGB gamma is applied, then out-of-gamut values are clamped to 0..1 before
                // scaling, so each channel lands in 0..255.
                v = (v > 0.0031308) ? 1.055 * Math.Pow(v, 1.0 / 2.4) - 0.055 : 12.92 * v;
                return (int)Math.Round(Math.Max(0.0, Math.Min(1.0, v)) * 255.0);
            };

            return Color.FromArgb(toByte(r), toByte(g), toByte(b));
        }

        public static Color CMYKToRGB(
            byte c,
            byte m,
            byte y,
            byte k
        )
        {
            // For example, c = 0 and k = 128 give r = 255 * 127 / 255 = 127; integer division
            // truncates.
            int r = (255 - c) * (255 - k) / 255;
            int g = (255 - m) * (255 - k) / 255;
            int b = (255 - y) * (255 - k) / 255;

            return Color.FromArgb(r, g, b);
        }
    } // ImageDecoder
}
