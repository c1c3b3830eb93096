/*
 * Holds one layer of a PSD document. The reading constructor parses the layer record: bounds,
 * channel records, blend key, opacity, clipping, flags, mask, blending ranges, name and extra info
 * blocks. ReadPixelData then decodes each channel's pixel block into a plane of one byte per
 * pixel. CreateBitmap turns those planes into a cached 32-bit ARGB DotNetBitmapWrapper on first
 * use, choosing a conversion by the document's colour mode, while AssignNewDotNetBitmapWrapper and
 * CodeImage split a bitmap back into planes. Channels are kept twice, in record order in Channels
 * and by ID in SortedChannels (0 upward for colour, -1 transparency, -2 user mask). Writing needs
 * Save before WritePixelData, because Save RLE-packs each plane to learn the lengths the record
 * carries, and WritePixelData then emits those packed bytes in the same channel order.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using PelsaNex.ImageProcessor.Bitmaps;
using System.Collections.Specialized;
using Microsoft.Win32;
using PelsaNex.Utils;
using PelsaNex.Log;
using PelsaNex.ImageProcessor.Transforms;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace PelsaNex.ImageProcessor.PhotoshopFile
{
    /// <summary>
    /// Implements ILayer over the PSD layer record; width, height, position and pixel format are
    /// exposed through explicit interface members backed by Rect. The decoded bitmap, the channel
    /// planes and the mask bitmap are separate stores that are brought into step by CodeImage,
    /// DecodeImage and the mask loaders.
    /// </summary>
    public class Layer : ILayer
    {

        /// <summary>
        /// Module handle handed to the message builders and to the log alerts raised while the
        /// record is read.
        /// </summary>
        ModuleData iThisModule;

        /// <summary>
        /// Owning document. Channel reads BytesPerSample, Version and ReadSectionLength through it,
        /// and the decoders read ColorMode and ColorModeData; it is set through Parent or a
        /// constructor.
        /// </summary>
        internal PsdFile PsdFile
        {
            get { return m_psdFile; }
        }

        /// <summary>
        /// Scratch pixel whose explicit offsets put Blue, Green, Red and Alpha at bytes 0 to 3 of a
        /// 4-byte value. The channel loaders copy a Color into it, overwrite one component and
        /// convert back, so the other three components of that pixel survive.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 4, Pack = 0, CharSet = CharSet.Auto)]
        private struct PixelData
        {
            [FieldOffset(0)]
            public byte Blue;

            [FieldOffset(1)]
            public byte Green;

            [FieldOffset(2)]
            public byte Red;

            [FieldOffset(3)]
            public byte Alpha;
        }

        /// <summary>
        /// Same byte layout as PixelData, with a constructor taking the four components in blue,
        /// green, red, alpha order.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 4, Pack = 0, CharSet = CharSet.Auto)]
        private struct PixelData_argb
        {
            [FieldOffset(0)]
            public byte Blue;

            [FieldOffset(1)]
            public byte Green;

            [FieldOffset(2)]
            public byte Red;

            [FieldOffset(3)]
            public byte Alpha;

            private PixelData_argb(byte blue, byte green, byte red, byte alpha)
            {
                this.Blue  = blue;
                this.Green = green;
                this.Red   = red;
                this.Alpha = alpha;
            }
        }

        /// <summary>
        /// Copies the four Color components into their matching PixelData fields with no scaling.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static PixelData ToPixelData(Color color)
        {
            PixelData pixel;
            pixel.Blue  = color.B;
            pixel.Green = color.G;
            pixel.Red   = color.R;
            pixel.Alpha = color.A;
            return pixel;
        }

        /// <summary>
        /// Inverse of ToPixelData: Color.FromArgb takes alpha, red, green, blue, so a ToPixelData
        /// then ToColor round trip returns the same ARGB value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static Color ToColor(PixelData pixel)
        {
            return Color.FromArgb(pixel.Alpha, pixel.Red, pixel.Green, pixel.Blue);
        }

        private PsdFile m_psdFile;
        private Rectangle m_rect;
        /// <summary>
        /// Channels in the order of the channel records. ReadPixelData, Save and WritePixelData all
        /// walk this list, so it fixes the order of the pixel blocks in the file.
        /// </summary>
        private List<Channel> m_channels;
        /// <summary>
        /// The same Channel objects keyed by ID, for the decoders and CodeImage. A SortedList keeps
        /// one entry per ID, so a later record with a repeated ID replaces the earlier one here
        /// while both stay in m_channels.
        /// </summary>
        private SortedList<Int16, Channel> m_sortedChannels;
        private string m_blendModeKey;
        private bool fMasterFXSwitch;
        private byte m_opacity;
        private bool m_clipping;

        /// <summary>
        /// BitVector32.CreateMask() yields 1 and CreateMask(1) yields 2, so transparency protection
        /// is bit 0 of the flags byte and the visibility flag is bit 1.
        /// </summary>
        private static int m_protectTransBit = BitVector32.CreateMask();
        private static int m_visibleBit = BitVector32.CreateMask(m_protectTransBit);

        /// <summary>
        /// Flags byte of the layer record, kept whole so that bits with no property here are
        /// written back unchanged by Save.
        /// </summary>
        private BitVector32 m_flags;
        private string m_name;
        private BlendingRanges  m_blendingRangesData;
        private MaskClass m_maskData;
        private List<AdjustmentLayerInfo> m_adjustmentInfo;

        /// <summary>
        /// Decoded 32-bit ARGB image of the layer, null until CreateBitmap decodes the channels or
        /// a bitmap is assigned; the preview loaders of Channel write straight into it.
        /// </summary>
        private DotNetBitmapWrapper iLayerBitmap;

        BelrorelImageChangeStateEventHandler eh;

        /// <summary>
        /// Builds the out-of-memory text for a bitmap of the given width and height through the
        /// module's string factory.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private string Global_GetInsufficientMemoryForBitmapCreate_ErrorMessage(Int32 width, Int32 height)
		{
			return ModuleData.FactorisedFieldStringValues.Global_GetInsufficientMemoryForBitmapCreate_ErrorMessage(iThisModule, width, height);
		}


        /// <summary>
        /// Common warning prefix shared by the two layer messages below, fetched through
        /// launcher.Factorise for this module.
        /// </summary>
        private string PsdFileContainsUnsupportedFeatures_WarningMessage
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return launcher.Factorise (ModuleData.FactorisedFieldStringValues.PsdFileContainsUnsupportedFeatures_WarningMessage, iThisModule); }
        }

        /// <summary>
        /// Joins the warning prefix, a new line and a space to the not-normal text, then formats
        /// the result with the argument as item {0}; the reading constructor passes the blend mode
        /// key here. Because the prefix also goes through String.Format, any brace in it is read as
        /// a format item.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string Get_LayerNotNormal_Message(string layerName)
        {
            return String.Format(PsdFileContainsUnsupportedFeatures_WarningMessage + Environment.NewLine + " " + ModuleData.FactorisedFieldStringValues.Layer_NOT_NORMAL_Message, layerName);
        }

        /// <summary>
        /// Same layout as the message above, with the layer name as item {0} and the effect name as
        /// item {1}.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string Get_LayerEffect_Message(string layerName, string effectName)
        {
            return String.Format(PsdFileContainsUnsupportedFeatures_WarningMessage + Environment.NewLine + " " + ModuleData.FactorisedFieldStringValues.Layer_Effect_Message, layerName, effectName);
        }

        /// <summary>
        /// Returns null when the layer has no owning document. Otherwise it decodes the channels
        /// when no bitmap is held yet and returns the cached bitmap, so every caller gets the same
        /// instance. Edits made to that instance reach the channel planes only when CodeImage runs.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DotNetBitmapWrapper AsDotNetBitmapWrapper(bool masked)
        {
            if (m_psdFile != null)
            {
                CreateBitmap();
                MakeAlpha255();

                return iLayerBitmap;
            }
            else
                return null;
        }

        /// <summary>
        /// Keeps the layer position, takes the size from bmp and splits bmp into channel planes.
        /// The rectangle is updated first because PrepareSave later packs each colour plane with
        /// Rect's width and height, so those must equal the bitmap's.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void FromDotNetBitmapWrapper(DotNetBitmapWrapper bmp)
        {
            m_rect = new Rectangle(m_rect.X, m_rect.Y, bmp.Width, bmp.Height);
            AssignNewDotNetBitmapWrapper(bmp);
        }

        /// <summary>
        /// Like AsDotNetBitmapWrapper without the document check. With no document, CreateBitmap
        /// does nothing and whatever bitmap is held, possibly null, is returned.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DotNetBitmapWrapper GetDirectDotNetBitmapWrapperReference()
        {
            CreateBitmap();
            MakeAlpha255();

            return iLayerBitmap;
        }


        /// <summary>
        /// Creates a mask on first use, copies the low byte of each pixel of maskBitmap into it and
        /// places it at the layer position plus the given offset. Example: a layer at (10, 20) with
        /// maskX 5 and maskY 3 gets a mask rectangle at (15, 23) of the bitmap's size. The pixels
        /// go only into the mask bitmap; Save copies them into channel -2.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddMask(DotNetBitmapWrapper maskBitmap, Int32 maskX, Int32 maskY, bool linkedWithLayer)
        {
            if (MaskData == null) MaskData = new Layer.MaskClass(this);

            MaskData.FromDotNetBitmapWrapper(maskBitmap);
            MaskData.Rect = new Rectangle((m_rect.X + maskX), (m_rect.Y + maskY), maskBitmap.Width, maskBitmap.Height);
            MaskData.IsLinked = linkedWithLayer;

            // Default colour 0 and a cleared PositionIsRelative. Clearing that property sets bit 0
            // of the mask flags, because the property is stored inverted.
            MaskData.DefaultColor = 0;
            MaskData.PositionIsRelative = false;
        }
        /// <summary>
        /// Same as the overload above, but the segmented bitmap is stored by reference, so later
        /// edits by the caller change the mask directly.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddMask(BelrorelSegmentedBitmap maskBitmap, Int32 maskX, Int32 maskY, bool linkedWithLayer)
        {
            if (MaskData == null) MaskData = new Layer.MaskClass(this);

            MaskData.AssignNewBelrorelSegmentedBitmap (maskBitmap);
            MaskData.Rect = new Rectangle((m_rect.X + maskX), (m_rect.Y + maskY), maskBitmap.Width, maskBitmap.Height);
            MaskData.IsLinked = linkedWithLayer;

            MaskData.DefaultColor = 0;
            MaskData.PositionIsRelative = false;
        }


        /// <summary>
        /// Shrinks a mask to the bounding box of the pixels that matter. A mask pixel counts when
        /// its low byte differs from MaskData.DefaultColor, or when the low byte of GetPixelAlpha32
        /// at the matching layer pixel is non-zero. MaskData and the layer bitmap must exist. On
        /// return, maskX and maskY have moved by the box's top-left corner and maskBmp is a clone
        /// of clipRect in the mask's own pixel format.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AutoClipMask(ref DotNetBitmapWrapper maskBmp, ref Int32 maskX, ref Int32 maskY)
        {
            DotNetBitmapWrapper image    = iLayerBitmap;
            DotNetBitmapWrapper mask     = maskBmp;
            Byte maskDefault             = MaskData.DefaultColor;
            Int32 maskMinYToReach        = 0;
            Int32 maskMinXToReach        = 0;
            // The ToReach values are the search limits and start at the full mask. The Reached
            // minima start one past the far edge and the maxima at 0, so the first hit replaces
            // them.
            Int32 maskMaxYToReach        = mask.Height - 1;
            Int32 maskMaxXToReach        = mask.Width - 1;
            Int32 maskMinYReached        = mask.Height;
            Int32 maskMinXReached        = mask.Width;
            Int32 maskMaxYReached        = 0;
            Int32 maskMaxXReached        = 0;
            Int32 x;
            Int32 y;

            // First pass scans rows from the top down. A hit records its row in maskMaxYReached
            // and moves maskMinYToReach to it, which becomes the lower stop of the bottom-up pass.
            // The loop also ends once the extra condition on the reached edges fails.
            for (y = 0; y <= maskMaxYToReach && (maskMinYReached < maskMaxYToReach - 1 || maskMaxYReached > maskMinYToReach + 1 || maskMinXReached > maskMinXToReach + 1 || maskMaxXReached < maskMaxXToReach - 1); y++)
            {
                for (x = 0; x <= maskMaxXToReach; x++)
                {
                    // The matching layer pixel is at (m_rect.X - maskX + x, m_rect.Y - maskY + y).
                    // Example: m_rect.X 10, maskX 4 and x 2 read layer column 8.
                    if (((mask.GetPixelAlpha32(x, y) & 255) != maskDefault) || ((image.GetPixelAlpha32(m_rect.X - maskX + x, m_rect.Y - maskY + y) & 255) != 0x0))
                    {
                        maskMaxYReached = y;
                        maskMinYToReach = y;

                        if (x > maskMaxXReached) maskMaxXReached = x;
                        else if (x < maskMinXReached) maskMinXReached = x;
                    }
                }
            }

            // Second pass scans rows from the bottom up, down to maskMinYToReach. It records hits
            // in maskMinYReached and lowers maskMaxYToReach.
            for (y = maskMaxYToReach; y >= maskMinYToReach && (maskMinYReached < maskMaxYToReach - 1 || maskMaxYReached > maskMinYToReach + 1 || maskMinXReached > maskMinXToReach + 1 || maskMaxXReached < maskMaxXToReach - 1); y--)
            {
                for (x = 0; x <= maskMaxXToReach; x++)
                {
                    if (((mask.GetPixelAlpha32(x, y) & 255) != maskDefault) || ((image.GetPixelAlpha32(m_rect.X - maskX + x, m_rect.Y - maskY + y) & 255) != 0x0))
                    {
                        maskMinYReached = y;
                        maskMaxYToReach = y;

                        if (x > maskMaxXReached) maskMaxXReached = x;
                        else if (x < maskMinXReached) maskMinXReached = x;
                    }
                }
            }

            // Third pass scans columns left to right, only over the rows found so far. A hit sets
            // maskMaxXToReach to its own column, so the loop ends after the first column that
            // holds a hit.
            for (x = 0; x <= maskMaxXToReach && (maskMinYReached > maskMinYToReach + 1 || maskMaxYReached < maskMaxYToReach - 1 || maskMinXReached < maskMinXToReach + 1 || maskMaxXReached > maskMaxXToReach - 1); x++)
            {
                for (y = maskMinYReached; y <= maskMaxYReached; y++)
                {
                    if (((mask.GetPixelAlpha32(x, y) & 255) != maskDefault) || ((image.GetPixelAlpha32(m_rect.X - maskX + x, m_rect.Y - maskY + y) & 255) != 0x0))
                    {
                        maskMinXReached = x;
                        maskMaxXToReach = x;

                        if (y > maskMaxYReached) maskMaxYReached = y;
                        else if (y < maskMinYReached) maskMinYReached = y;
                    }
                }
            }

            // Fourth pass scans columns right to left from maskMaxXToReach. A hit sets
            // maskMinXToReach to its own column, so after x-- the condition fails and the loop
            // ends on the first column with a hit.
            for (x = maskMaxXToReach; (x >= maskMinXToReach); x--)
            {
                for (y = maskMinYReached; y <= maskMaxYReached; y++)
                {
                    if (((mask.GetPixelAlpha32(x, y) & 255) != maskDefault) || ((image.GetPixelAlpha32(m_rect.X - maskX + x, m_rect.Y - maskY + y) & 255) != 0x0))
                    {
                        maskMaxXReached = x;
                        maskMinXToReach = x;

                        if (y > maskMaxYReached) maskMaxYReached = y;
                        else if (y < maskMinYReached) maskMinYReached = y;
                    }
                }
            }
            // Both offsets grow by the top-left corner of the box; a box starting at column 3 adds
            // 3 to maskX.
            maskY += maskMinYReached;
            maskX += maskMinXReached;
            Rectangle clipRect = new Rectangle();
            clipRect.X = 0;
            clipRect.Y = 0;
            // The crop size is inclusive: columns 3 to 7 give a width of 7 - 3 + 1 = 5.
            clipRect.Width = maskMaxXReached - maskMinXReached + 1;
            clipRect.Height = maskMaxYReached - maskMinYReached + 1;
            maskBmp = mask.CloneAsDotNetBitmapWrapper(clipRect, mask.PixelFormat);
        }

        /// <summary>
        /// Same four-pass search for a segmented mask, reading its pixels with GetPixel; the result
        /// replaces maskBmp with mask.Clone(clipRect).
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void AutoClipMask(ref BelrorelSegmentedBitmap maskBmp, ref Int32 maskX, ref Int32 maskY)
        {
            DotNetBitmapWrapper image = iLayerBitmap;
            BelrorelSegmentedBitmap mask = maskBmp;
            Byte maskDefault = MaskData.DefaultColor;
            Int32 maskMinYToReach = 0;
            Int32 maskMinXToReach = 0;
            Int32 maskMaxYToReach = mask.Height - 1;
            Int32 maskMaxXToReach = mask.Width - 1;
            Int32 maskMinYReached = mask.Height;
            Int32 maskMinXReached = mask.Width;
            Int32 maskMaxYReached = 0;
            Int32 maskMaxXReached = 0;
            Int32 x;
            Int32 y;

            for (y = 0; y <= maskMaxYToReach && (maskMinYReached < maskMaxYToReach - 1 || maskMaxYReached > maskMinYToReach + 1 || maskMinXReached > maskMinXToReach + 1 || maskMaxXReached < maskMaxXToReach - 1); y++)
            {
                for (x = 0; x <= maskMaxXToReach; x++)
                {
                    if (((mask.GetPixel(x, y) & 255) != maskDefault) || ((image.GetPixelAlpha32(m_rect.X - maskX + x, m_rect.Y - maskY + y) & 255) != 0x0))
                    {
                        maskMaxYReached = y;
                        maskMinYToReach = y;

                        if (x > maskMaxXReached) maskMaxXReached = x;
                        else if (x < maskMinXReached) maskMinXReached = x;
                    }
                }
            }

            for (y = maskMaxYToReach; y >= maskMinYToReach && (maskMinYReached < maskMaxYToReach - 1 || maskMaxYReached > maskMinYToReach + 1 || maskMinXReached > maskMinXToReach + 1 || maskMaxXReached < maskMaxXToReach - 1); y--)
            {
                for (x = 0; x <= maskMaxXToReach; x++)
                {
                    if (((mask.GetPixel(x, y) & 255) != maskDefault) || ((image.GetPixelAlpha32(m_rect.X - maskX + x, m_rect.Y - maskY + y) & 255) != 0x0))
                    {
                        maskMinYReached = y;
                        maskMaxYToReach = y;

                        if (x > maskMaxXReached) maskMaxXReached = x;
                        else if (x < maskMinXReached) maskMinXReached = x;
                    }
                }
            }

            for (x = 0; x <= maskMaxXToReach && (maskMinYReached > maskMinYToReach + 1 || maskMaxYReached < maskMaxYToReach - 1 || maskMinXReached < maskMinXToReach + 1 || maskMaxXReached > maskMaxXToReach - 1); x++)
            {
                for (y = maskMinYReached; y <= maskMaxYReached; y++)
                {
                    if (((mask.GetPixel(x, y) & 255) != maskDefault) || ((image.GetPixelAlpha32(m_rect.X - maskX + x, m_rect.Y - maskY + y) & 255) != 0x0))
                    {
                        maskMinXReached = x;
                        maskMaxXToReach = x;

                        if (y > maskMaxYReached) maskMaxYReached = y;
                        else if (y < maskMinYReached) maskMinYReached = y;
                    }
                }
            }

            for (x = maskMaxXToReach; (x >= maskMinXToReach); x--)
            {
                for (y = maskMinYReached; y <= maskMaxYReached; y++)
                {
                    if (((mask.GetPixel(x, y) & 255) != maskDefault) || ((image.GetPixelAlpha32(m_rect.X - maskX + x, m_rect.Y - maskY + y) & 255) != 0x0))
                    {
                        maskMaxXReached = x;
                        maskMinXToReach = x;

                        if (y > maskMaxYReached) maskMaxYReached = y;
                        else if (y < maskMinYReached) maskMinYReached = y;
                    }
                }
            }
            maskY += maskMinYReached;
            maskX += maskMinXReached;
            Rectangle clipRect = new Rectangle();
            clipRect.X = 0;
            clipRect.Y = 0;
            clipRect.Width = maskMaxXReached - maskMinXReached + 1;
            clipRect.Height = maskMaxYReached - maskMinYReached + 1;
            maskBmp = mask.Clone(clipRect);
        }

        /// <summary>
        /// Coordinates are relative to the layer's top-left corner, since the decoded bitmap has
        /// the layer's size. The first call decodes the channels.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Color GetPixelColor(int x, int y)
        {
            return AsDotNetBitmapWrapper(false).GetPixel(x, y);
        }

        /// <summary>
        /// Null when the layer had no mask record and no mask was added.
        /// </summary>
        public IMask Mask
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return MaskData; }
        }

        /// <summary>
        /// Draws the layer into finalBitmap over destination pixels from (xOrigin, yOrigin) up to
        /// but not including (fragmentW, fragmentH), so the last two arguments act as end
        /// coordinates. Each destination pixel is mapped back into the layer by inverting the
        /// per-axis transform. When an enabled mask exists, its byte scales the alpha that is
        /// written.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ToDotNetBitmapWrapper(DotNetBitmapWrapper finalBitmap, float xOrigin, float yOrigin, float fragmentW, float fragmentH)
        {
            DotNetBitmapWrapper layer = AsDotNetBitmapWrapper(true);

            // matrix[0] holds the x offset and scale, and matrix[1] the y ones. A destination x
            // maps to (x - matrix[0][0]) / matrix[0][1]; with offset 10 and scale 2, x 30 goes to
            // layer column 10.
            float[][] matrix = Transforms.AsMatrix();

            finalBitmap.LockBits();
            layer.UnlockBits();

            // IsPresent is always true, so this branch runs whenever a mask exists and is not
            // disabled.
            if (this.MaskData != null && this.MaskData.IsPresent && this.MaskData.Disabled == false)
            {
                BelrorelSegmentedBitmap masked = this.MaskData.AsBelrorelSegmentedBitmap();

                // Pixels are stepped one unit at a time in both directions, and the float
                // coordinates are truncated when indexing. The mask is read with the same layer
                // coordinates as the layer bitmap, so it is sampled as though it started at the
                // layer's top-left corner.
                float jx = xOrigin;
                while (jx < fragmentW)
                {
                    float jy = yOrigin;
                    while (jy < fragmentH)
                    {
                        // The third argument is the mask byte times the layer alpha, divided by
                        // 255: mask 128 with alpha 255 gives 128, and mask 0 gives 0.
                        finalBitmap.SetPixelWithAlpha(
                            (int)jx,
                            (int)jy,
                           (int)(((Int64)(masked.GetPixel((int)((jx - matrix[0][0]) / matrix[0][1]), (int)((jy - matrix[1][0]) / matrix[1][1])) & 255)) * ((Int64)layer.GetPixelAlpha32((int)((jx - matrix[0][0]) / matrix[0][1]), (int)((jy - matrix[1][0]) / matrix[1][1]))) / 255),
                           layer.GetPixelColor((int)((jx - matrix[0][0]) / matrix[0][1]), (int)((jy - matrix[1][0]) / matrix[1][1])),
                           (((Int64)(masked.GetPixel((int)((jx - matrix[0][0]) / matrix[0][1]), (int)((jy - matrix[1][0]) / matrix[1][1])) & 255)) + ((Int64)layer.GetPixelAlpha32((int)((jx - matrix[0][0]) / matrix[0][1]), (int)((jy - matrix[1][0]) / matrix[1][1]))) + (((((Int64)(masked.GetPixel((int)((jx - matrix[0][0]) / matrix[0][1]), (int)((jy - matrix[1][0]) / matrix[1][1])) & 255)) * ((Int64)layer.GetPixelAlpha32((int)((jx - matrix[0][0]) / matrix[0][1]), (int)((jy - matrix[1][0]) / matrix[1][1])))) / 255)) + (int)((layer.GetPixel((int)((jx - matrix[0][0]) / matrix[0][1]), (int)((jy - matrix[1][0]) / matrix[1][1])).G) * 298 + (layer.GetPixel((int)((jx - matrix[0][0]) / matrix[0][1]), (int)((jy - matrix[1][0]) / matrix[1][1])).B) * 58)));
                        jy += 1;
                    }
                    jx += 1;
                }
            }
            else
            {
                float jx = xOrigin;
                while (jx < fragmentW)
                {
                    float jy = yOrigin;
                    while (jy < fragmentH)
                    {
                        // Without a mask the alpha argument is 255 * alpha / 255, so the layer
                        // alpha passes through unchanged.
                        finalBitmap.SetPixelWithAlpha(
                            (int)jx,
                            (int)jy,
                           (int)(255 * ((Int64)layer.GetPixelAlpha32((int)((jx - matrix[0][0]) / matrix[0][1]), (int)((jy - matrix[1][0]) / matrix[1][1]))) / 255),
                           layer.GetPixelColor((int)((jx - matrix[0][0]) / matrix[0][1]), (int)((jy - matrix[1][0]) / matrix[1][1])),
                           (int)(((Int64)layer.GetPixelAlpha32((int)((jx - matrix[0][0]) / matrix[0][1]), (int)((jy - matrix[1][0]) / matrix[1][1]))) + (255 * ((Int64)layer.GetPixelAlpha32((int)((jx - matrix[0][0]) / matrix[0][1]), (int)((jy - matrix[1][0]) / matrix[1][1]))) / 255) + (int)((layer.GetPixel((int)((jx - matrix[0][0]) / matrix[0][1]), (int)((jy - matrix[1][0]) / matrix[1][1])).G) * 298 + (layer.GetPixel((int)((jx - matrix[0][0]) / matrix[0][1]), (int)((jy - matrix[1][0]) / matrix[1][1])).B) * 58)));
                        jy += 1;
                    }
                    jx += 1;
                }
            }
            finalBitmap.UnlockBits();
        }

        /// <summary>
        /// Transform provider of the owning document; reading it when the layer has no document
        /// throws.
        /// </summary>
        public Transforms.ITransformsProvider Transforms
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_psdFile.Transforms; }
        }

        /// <summary>
        /// The explicit ILayer members report the record rectangle, not the size of the decoded
        /// bitmap. The two can differ after SetNewRect until a bitmap of matching size is assigned.
        /// </summary>
        Int32 ILayer.Width
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return Rect.Width; }
        }

        Int32 ILayer.Height
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return Rect.Height; }
        }

        Int32 ILayer.X
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return Rect.X; }
        }

        Int32 ILayer.Y
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return Rect.Y; }
        }

        Rectangle ILayer.Rect
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return Rect; }
        }

        /// <summary>
        /// Changes only the rectangle. The bitmap and the channel planes keep their sizes, so they
        /// must be brought to the same width and height before Save, whose RLE packing reads Rect's
        /// size.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetNewRect(int x, int y, int width, int height)
        {
            m_rect = new Rectangle(x, y, width, height);
        }

        /// <summary>
        /// Calls AutoClip on the decoded bitmap, decoding it first if needed; Rect is not changed
        /// here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AutoClip()
        {
            AsDotNetBitmapWrapper(false).AutoClip();
        }


        /// <summary>
        /// Always 32-bit ARGB, the format the decoders write.
        /// </summary>
        BelrorelPixelFormat ILayer.PixelFormat
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return BelrorelPixelFormat.Format32bppArgb; }
        }

        /// <summary>
        /// Takes the caller's bitmap as the layer's bitmap without copying it, then rebuilds every
        /// channel plane from it. Later edits to that bitmap reach the planes only when CodeImage
        /// runs again.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AssignNewDotNetBitmapWrapper(DotNetBitmapWrapper newLayerBitmap)
        {
            iLayerBitmap = newLayerBitmap;
            CodeImage();
        }

        /// <summary>
        /// Attaches the layer to a document; the decoders, Transforms and Save all read through
        /// this reference.
        /// </summary>
        internal PsdFile Parent
        {
            set { m_psdFile = value; }
        }

        /// <summary>
        /// Copies another layer's record into this one. Channels get new Channel objects, in the
        /// same order, that share the source planes. Blending ranges get a cloned byte array and
        /// the mask object itself is shared. Extra info blocks get new objects that share their
        /// data arrays, and an empty source list clears AdjustmentInfo.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Assign(Layer refLayer)
        {
            Rect = refLayer.Rect;

            // Each copy goes into Channels and, keyed by ID, into m_sortedChannels, keeping both
            // stores in step.
            foreach (Channel channel in refLayer.m_channels) Channels.Add(m_sortedChannels[channel.ID] = new Channel(channel.ID, this) { ImageData = channel.ImageData });

            BlendModeKey = refLayer.BlendModeKey;
            MasterFXSwitch = refLayer.MasterFXSwitch;
            Opacity = refLayer.Opacity;
            Clipping = refLayer.Clipping;
            ProtectTrans = refLayer.ProtectTrans;
            // Setting Visible raises Changed with LayerVisibilityChanged.
            Visible = refLayer.Visible;
            Name = refLayer.Name;

            // The byte-array constructor clones the data, so later edits to either layer's
            // blending ranges stay separate; the copy has no owning layer.
            BlendingRangesData = (refLayer.BlendingRangesData != null) ? new BlendingRanges(refLayer.BlendingRangesData.Data, null) : null;

            // The same MaskClass instance is shared, and its Layer still points at refLayer.
            MaskData = refLayer.MaskData;

            if (refLayer.AdjustmentInfo != null && refLayer.AdjustmentInfo.Count != 0)
            {
                foreach (AdjustmentLayerInfo adli in refLayer.AdjustmentInfo) AdjustmentInfo.Add(new AdjustmentLayerInfo(adli.Key, null) { Data = adli.Data });
            }
            else AdjustmentInfo.Clear();
        }

        /// <summary>
        /// Disposes the decoded bitmap, empties the channel list and logs the disposal; the mask
        /// bitmap is left to MaskClass.Dispose.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            if (iLayerBitmap != null) iLayerBitmap.Dispose();
            ClearChannels();

            BelrorelManager.Log.GlobalDispose("> Dispose", m_psdFile, this);
        }

        /// <summary>
        /// Raised with LayerVisibilityChanged by the Visible setter, and with empty arguments at
        /// each step of the reading constructor. The backing field is excluded from serialisation
        /// and hidden in the debugger.
        /// </summary>
        [field: NonSerialized()]
        [field: System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public event PelsaNex.ImageProcessor.Bitmaps.BelrorelImageChangeStateEventHandler Changed;

        /// <summary>
        /// Invokes Changed with this layer as sender, only when it has subscribers.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void OnChanged(BelrorelImageChangeStateEventArgs ea)
        {
            if (Changed != null) Changed(this, ea);
        }

        /// <summary>
        /// One channel of the layer: its ID, the byte Length of its pixel block (compression tag
        /// included), the decoded plane in ImageData, and the RLE-packed bytes in Data that
        /// PrepareSave produces for writing.
        /// </summary>
        public class Channel
        {
            private Layer m_layer;
            private short m_id;
            /// <summary>
            /// Byte length of the channel's pixel block, including the 2-byte compression tag. The
            /// ZIP path reads Length - 2 bytes after the tag, and PrepareSave sets it to 2 plus the
            /// packed size.
            /// </summary>
            public Int32 Length;
            ImageCompression m_imageCompression;
            /// <summary>
            /// Packed bytes filled by PrepareSave and written by SavePixelData; null until then.
            /// </summary>
            private byte[] m_data;
            /// <summary>
            /// Decoded plane, one byte per pixel in row-major order over PlaneRect.
            /// </summary>
            public byte[] m_imageData;

            public Layer Layer
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                get { return m_layer; }
            }

            public Int16 ID
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                get { return m_id; }
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                set { m_id = value; }
            }

            public byte[] Data
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                get { return m_data; }
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                set { m_data = value; }
            }

            public byte[] ImageData
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                get { return m_imageData; }
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                set { m_imageData = value; }
            }

            public ImageCompression ImageCompression
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                get { return m_imageCompression; }
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                set { m_imageCompression = value; }
            }

            /// <summary>
            /// Creates a channel with no data and a Length of 0; a plane is attached later through
            /// ImageData.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal Channel(Int16 id, Layer layer)
            {
                this.m_layer = layer;
                this.m_id = id;
            }

            /// <summary>
            /// Reads one channel record entry: the Int16 ID, then the block length through the
            /// document's ReadSectionLength, narrowed to Int32.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal Channel(BinaryReverseReader reader, Layer layer)
            {
                this.m_layer = layer;
                this.m_id    = reader.ReadInt16();
                this.Length  = (Int32)layer.PsdFile.ReadSectionLength(reader); // 8 bytes in the large document format (version 2)
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal Channel(Int16 id, Int32 length, Layer layer)
            {
                this.m_layer = layer;
                this.m_id    = id;
                this.Length  = length;
            }

            /// <summary>
            /// Writes the record entry as the ID followed by Length as a 4-byte value. PrepareSave
            /// must have run first so that Length covers the packed bytes.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void Save(BinaryReverseWriter writer)
            {
                writer.Write(this.m_id);
                writer.Write(this.Length);
            }

            /// <summary>
            /// Reads this channel's pixel block, which must start at the reader's position. A
            /// Length of 0 reads nothing and leaves ImageData as it was. A Length of 1 skips that
            /// byte and stores an empty plane. Otherwise it reads the compression tag, decodes Raw,
            /// RLE or ZIP data into ImageData and leaves the reader at the end of the block.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void LoadPixelData(BinaryReverseReader reader)
            {
                if (Length == 0) return;
                
                if (Length < 2)
                {
                    // pretend it's not here
                    m_imageData = new byte[0];
                    reader.ReadBytesExactly(Length);
                    return;
                }

                // startPos is the position of the tag, so startPos + Length is the end of the
                // block. Example: a block of Length 1002 starting at 500 ends at 1502.
                Int32 startPos = (Int32) reader.BaseStream.Position;
                ImageCompression = (ImageCompression)reader.ReadInt16();
                // PlaneRect sizes the user mask channel (-2) by the mask rectangle and every other
                // channel by the layer rectangle.
                Rectangle rect = PlaneRect;
                int bytesPerSample = m_layer.PsdFile.BytesPerSample;

                switch (ImageCompression)
                {
                    case ImageCompression.Raw:
                        // Raw data holds width * height samples of bytesPerSample bytes each,
                        // passed through HighBytes with that sample size. The reader is then moved
                        // to the block end, whatever was consumed.
                        m_imageData = ImageCompressionExtensions.HighBytes(reader.ReadBytesExactly(rect.Width * rect.Height * bytesPerSample), bytesPerSample);
                        reader.BaseStream.Position = startPos + Length;
                        break;

                    case ImageCompression.Rle:
                        // The finally moves the reader to the block end even when decoding throws,
                        // so the exception leaves the stream positioned after this channel.
                        try
                        {
                            m_imageData = ImageCompressionExtensions.HighBytes(ImageCompressionExtensions.DecodeRLEPlane(reader, rect.Width * bytesPerSample, rect.Height, m_layer.PsdFile.Version), bytesPerSample);
                        }
                        finally
                        {
                            reader.BaseStream.Position = startPos + Length;
                        }
                        break;

                    case ImageCompression.Zip:
                    // Both ZIP variants read the Length - 2 bytes after the tag, which ends
                    // exactly at the block end; the prediction flag is passed to DecodeZip.
                    case ImageCompression.ZipPrediction:
                        m_imageData = ImageCompressionExtensions.DecodeZip(reader.ReadBytesExactly(Length - 2), rect.Width, rect.Height, ImageCompression == ImageCompression.ZipPrediction, bytesPerSample);
                        break;

                    // Any other compression tag throws ApplicationException.
                    default:
                        throw (new ApplicationException(ModuleData.FactorisedFieldStringValues.LayerChannelInvalidCompression_ErrorMessage));
                }
            }

            /// <summary>
            /// Loads the block straight into the layer bitmap for previews. It does not read the
            /// compression tag, so ImageCompression must already be set and the reader must stand
            /// at the first data byte. Raw and RLE are handled, a zero Length reads nothing, and
            /// anything else throws.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void LoadPixelData_PreviewOnly(BinaryReverseReader reader)
            {
                if (Length == 0)
                    return;

                switch (ImageCompression)
                {
                    case ImageCompression.Raw:
                        // ReadBytes may return fewer than Length bytes at the stream end; the
                        // loader then stops at whichever ends first, the data or the pixel count.
                        this.LoadPixelDataDirectlyToBitmap (reader.ReadBytes(Length));
                        break;

                    case ImageCompression.Rle:
                        this.LoadPixelDataDirectlyToBitmapRLE(reader);
                        break;

                    default:
                        throw (new ApplicationException(ModuleData.FactorisedFieldStringValues.LayerChannelInvalidCompression_ErrorMessage));
                }
            }

            /// <summary>
            /// Copies a raw plane into one component of the layer bitmap: ID 0 into red, 1 into
            /// green, 2 into blue and -1 into alpha; other IDs throw. Byte i lands at (i % width, i
            /// / width), so with width 4, byte 9 goes to (1, 2). Null or empty data changes
            /// nothing. The colour IDs also force alpha to 255, so channel -1 must be loaded after
            /// the colour channels or its values are lost.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private void LoadPixelDataDirectlyToBitmap(byte[] imageData)
            {
                if (imageData != null && imageData.Length != 0)
                {
                    DotNetBitmapWrapper bitmap = m_layer.iLayerBitmap;
                    Int32 width  = m_layer.Rect.Width;
                    Int32 height = m_layer.Rect.Height;

                    PixelData pixel;
                    Int32 i = 0;

                    switch (ID)
                    {
                        case 0:
                            // Stops at the shorter of width * height and the data length, so a
                            // short plane leaves the remaining pixels as they were.
                            while (i < width * height && i < imageData.Length)
                            {
                                pixel = ToPixelData(bitmap.GetPixel(i % width, i / width));
                                pixel.Red   = imageData[i];
                                pixel.Alpha = (byte)255;

                                bitmap.SetPixel(i % width, i / width, ToColor(pixel));
                                i++;
                            }
                            break;

                        case 1:
                            while (i < width * height && i < imageData.Length)
                            {
                                pixel = ToPixelData(bitmap.GetPixel(i % width, i / width));
                                pixel.Green = imageData[i];
                                pixel.Alpha = (byte)255;

                                bitmap.SetPixel(i % width, i / width, ToColor(pixel));
                                i++;
                            }
                            break;

                        case 2:
                            while (i < width * height && i < imageData.Length)
                            {
                                pixel = ToPixelData(bitmap.GetPixel(i % width, i / width));
                                pixel.Blue  = imageData[i];
                                pixel.Alpha = (byte)255;

                                bitmap.SetPixel(i % width, i / width, ToColor(pixel));
                                i++;
                            }
                            break;

                        case -1:
                            while (i < width * height && i < imageData.Length)
                            {
                                pixel = ToPixelData(bitmap.GetPixel(i % width, i / width));
                                pixel.Alpha = imageData[i];

                                bitmap.SetPixel(i % width, i / width, ToColor(pixel));
                                i++;
                            }
                            break;

                        default:
                            throw (new ApplicationException(ModuleData.FactorisedFieldStringValues.LayerChannelInvalidID_ErrorMessage));
                    }

                }
            }

            /// <summary>
            /// Decodes an RLE stream straight into one component of the layer bitmap, with the same
            /// ID mapping and alpha rule as LoadPixelDataDirectlyToBitmap. A header byte b below
            /// 128 is followed by b + 1 literal bytes; from 128 up, the next byte is repeated 257 -
            /// b times. So 2 gives 3 literals and 254 gives 3 copies. Nothing is read when the
            /// reader is already complete.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private void LoadPixelDataDirectlyToBitmapRLE(BinaryReverseReader reader)
            {
                if (reader.Completed) return;

                DotNetBitmapWrapper bitmap = m_layer.iLayerBitmap;
                Int32 width  = m_layer.Rect.Width;
                Int32 height = m_layer.Rect.Height;

                // nbExtras is the bitmap width modulo 4. When it is non-zero, that many bytes are
                // skipped each time a full row of pixels has been written; width 10 skips 2 bytes
                // after every row.
                Int32 nbExtras = bitmap.Width % 4;
                Int32 j = 0;
                PixelData pixel;

                switch (ID)
                {
                    case 0:
                        // Decoding ends after width * height pixels or when the reader reaches its
                        // end.
                        while (j < height * width && reader.NotReachedEnd)
                        {
                            byte byteValue = reader.ReadByte();

                            int repeat = byteValue < 128 ? byteValue + 1 : 257 - byteValue;
                            // For a run, the single repeated byte is read once here; for literals,
                            // each byte is read inside the loop.
                            byte runValue = byteValue < 128 ? (byte)0 : reader.ReadByte();

                            for (int i = 0; i < repeat; i++)
                            {
                                Int32 pixelIndex = j++;
                                pixel = ToPixelData(bitmap.GetPixel(pixelIndex % width, pixelIndex / width));
                                pixel.Red   = byteValue < 128 ? reader.ReadByte() : runValue;
                                pixel.Alpha = (byte)255;

                                bitmap.SetPixel(pixelIndex % width, pixelIndex / width, ToColor(pixel));

                                if (nbExtras != 0 && j % width == 0)
                                {
                                    reader.ReadBytes(nbExtras);
                                }
                            }
                        }
                        break;

                    case 1:
                        while (j < height * width && reader.NotReachedEnd)
                        {
                            byte byteValue = reader.ReadByte();
                            int repeat = byteValue < 128 ? byteValue + 1 : 257 - byteValue;
                            byte runValue = byteValue < 128 ? (byte)0 : reader.ReadByte();

                            for (int i = 0; i < repeat; i++)
                            {
                                Int32 pixelIndex = j++;
                                pixel = ToPixelData(bitmap.GetPixel(pixelIndex % width, pixelIndex / width));
                                pixel.Green = byteValue < 128 ? reader.ReadByte() : runValue;
                                pixel.Alpha = (byte) 255;

                                bitmap.SetPixel(pixelIndex % width, pixelIndex / width, ToColor(pixel));

                                if (nbExtras != 0 && j % width == 0)
                                {
                                    reader.ReadBytes(nbExtras);
                                }
                            }
                        }
                        break;

                    case 2:
                        while (j < height * width && reader.NotReachedEnd)
                        {
                            byte byteValue = reader.ReadByte();
                            int repeat = byteValue < 128 ? byteValue + 1 : 257 - byteValue;
                            byte runValue = byteValue < 128 ? (byte)0 : reader.ReadByte();

                            for (int i = 0; i < repeat; i++)
                            {
                                Int32 pixelIndex = j++;
                                pixel = ToPixelData(bitmap.GetPixel(pixelIndex % width, pixelIndex / width));
                                pixel.Blue  = byteValue < 128 ? reader.ReadByte() : runValue;
                                pixel.Alpha = (byte) 255;

                                bitmap.SetPixel(pixelIndex % width, pixelIndex / width, ToColor(pixel));
                                
                                if (nbExtras != 0 && j % width == 0)
                                {
                                    reader.ReadBytes(nbExtras);
                                }
                            }
                        }
                        break;

                    case -1:
                        while (j < height * width && reader.NotReachedEnd)
                        {
                            byte byteValue = reader.ReadByte();
                            int repeat = byteValue < 128 ? byteValue + 1 : 257 - byteValue;
                            byte runValue = byteValue < 128 ? (byte)0 : reader.ReadByte();

                            for (int i = 0; i < repeat; i++)
                            {
                                Int32 pixelIndex = j++;
                                pixel = ToPixelData(bitmap.GetPixel(pixelIndex % width, pixelIndex / width));

                                // The transparency channel sets only alpha and leaves the colour
                                // components as they are.
                                pixel.Alpha = byteValue < 128 ? reader.ReadByte() : runValue;

                                bitmap.SetPixel(pixelIndex % width, pixelIndex / width, ToColor(pixel));

                                if (nbExtras != 0 && j % width == 0)
                                {
                                    reader.ReadBytes(nbExtras);
                                }
                            }
                        }
                        break;

                    default:
                        throw (new ApplicationException(ModuleData.FactorisedFieldStringValues.LayerChannelInvalidID_ErrorMessage));
                }
            }

            /// <summary>
            /// RLE-packs ImageData into m_data using the PlaneRect size, only when the plane holds
            /// at least one byte; a null or empty plane leaves m_data untouched. IDs outside -2 to
            /// 3 are rejected before packing.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private void CompressImageData()
            {
                if (m_imageData != null && m_imageData.Length >= 1)
                {
                    try
                    {
                        if (ID < -2 || ID > 3)
                            throw (new ApplicationException(ModuleData.FactorisedFieldStringValues.LayerChannelInvalidID_ErrorMessage));

                        Rectangle rect = PlaneRect;
                        m_data = ImageCompressionExtensions.EncodeRLEPlane(m_imageData, rect.Width, rect.Height);
                    }
                    catch (Exception e)
                    {
                        // On any failure the plane and output sizes are logged, the whole document
                        // is disposed through GlobalDispose(true), and the exception is rethrown
                        // with its original stack trace.
                        BelrorelManager.Log.Error("PelsaNex.PhotoshopFile.Layer", "Failed compression");
                        BelrorelManager.Log.Error("PelsaNex.PhotoshopFile.Layer", "inputBytes: " + (m_imageData == null ? "NULL" : m_imageData.Length.ToString()));
                        BelrorelManager.Log.Error("PelsaNex.PhotoshopFile.Layer", "outputBytes: " + (m_data == null ? "NULL" : m_data.Length.ToString()));
                        BelrorelManager.Log.Exception("PelsaNex.PhotoshopFile.Layer", e);

                        if (m_layer.PsdFile != null) m_layer.PsdFile.GlobalDispose(true);

                        throw;
                    }
                }
            }

            /// <summary>
            /// Writes the RLE tag and then the packed bytes. With no packed data only the 2-byte
            /// tag goes out, which matches the Length of 2 that PrepareSave sets for an empty
            /// plane.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void SavePixelData(BinaryReverseWriter writer)
            {
                writer.Write((Int16)ImageCompression.Rle);

                if (Data != null)
                {
                    writer.Write(Data);
                }
            }

            // RLE-packs the channel so that its Length (with the compression tag) is known before the
            // layer record is written.
            internal void PrepareSave()
            {
                // The tag is always RLE on save, whatever compression the channel was read with.
                this.m_imageCompression = ImageCompression.Rle;
                // m_data is cleared first because CompressImageData leaves it untouched for an
                // empty plane, so stale bytes from an earlier save could otherwise be written.
                m_data = null;
                CompressImageData();
                // Length counts the tag plus the packed bytes: 300 packed bytes give 302, and an
                // empty plane gives 2.
                Length = 2 + (Data == null ? 0 : Data.Length);
            }

            // The rectangle of the channel's plane: the mask's for the user mask (-2), else the layer's.
            private Rectangle PlaneRect
            {
                // Channel -2 falls back to the layer rectangle when the layer has no mask.
                get { return (ID == -2 && m_layer.MaskData != null) ? m_layer.MaskData.Rect : m_layer.Rect; }
            }

            /// <summary>
            /// Each read builds a new reader over a new MemoryStream, so every caller starts at
            /// offset 0. Data must not be null, since MemoryStream rejects a null buffer.
            /// </summary>
            public BinaryReverseReader DataReader
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                get { return new BinaryReverseReader(new MemoryStream(Data), false); }
            }
        }

        /// <summary>
        /// Builds a new Rect-sized bitmap from the channel planes, choosing the conversion by the
        /// document's colour mode. Lab, indexed, multichannel and CMYK have their own decoders;
        /// Bitmap, Grayscale and Duotone share the grayscale one; RGB and any other mode use the
        /// RGB one. It reads this layer's channels and logs the colour mode.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DotNetBitmapWrapper DecodeImage(Layer layer)
        {
            PsdFile.ColorModes colorMode = this.PsdFile.ColorMode;

            _BELROREL_PixelPlace_Clean pp;
            // Opens a log entry named after the file and the layer and records the colour mode in
            // it.
            pp = BelrorelManager.Log.PixelPlace_GetNew(ModuleData.FactorisedLogStringValues.pp_Layer_Name_DecodeImage + " - " + this.PsdFile.FileName + " - " + this.Name, "PsdContent");
            pp.LogFieldAdd("colorMode", colorMode);
            BelrorelManager.Log.PixelPlace_Show(pp);

            _BELROREL_GoToTag_Variables pk;
            string nonTest = "_test";

            DotNetBitmapWrapper finalBitmapWrapper = new DotNetBitmapWrapper(Rect.Width, Rect.Height);
            switch (colorMode)
            {
                case PsdFile.ColorModes.Lab:
                    DecodeFromLAB(finalBitmapWrapper, finalBitmapWrapper.Width, finalBitmapWrapper.Height);
                    break;

                case PsdFile.ColorModes.Indexed:
                    DecodeFromIndexed(finalBitmapWrapper, finalBitmapWrapper.Width, finalBitmapWrapper.Height);
                    break;

                case PsdFile.ColorModes.Multichannel:
                    DecodeFromMultichannel(finalBitmapWrapper, finalBitmapWrapper.Width, finalBitmapWrapper.Height);
                    break;

                case PsdFile.ColorModes.CMYK:
                    DecodeFromCMYK(finalBitmapWrapper, finalBitmapWrapper.Width, finalBitmapWrapper.Height);
                    break;

                case PsdFile.ColorModes.Bitmap:
                case PsdFile.ColorModes.Grayscale:
                case PsdFile.ColorModes.Duotone:
                    DecodeFromGrayscale(finalBitmapWrapper, finalBitmapWrapper.Width, finalBitmapWrapper.Height);
                    break;

                case PsdFile.ColorModes.RGB:
                default:
                    
                    DecodeFromRGB(finalBitmapWrapper, finalBitmapWrapper.Width, finalBitmapWrapper.Height);
                    
                    pk = BelrorelManager.Log.GoToTag_GetNew();

                    finalBitmapWrapper.LockBits();

                    // For RGB, a grid of sample colours is logged, taking every 500th pixel in
                    // each direction; a width of 1200 samples columns 0, 500 and 1000.
                    for (int x = 0; x < finalBitmapWrapper.Width; x += 500)
                    {
                        for (int y = 0; y < finalBitmapWrapper.Height; y += 500)
                        {
                            pk.FieldAdd("color" + x + "," + y, finalBitmapWrapper.GetPixel(x, y));
                        }
                    }

                    finalBitmapWrapper.UnlockBits();

                    BelrorelManager.Log.GoToTag(pp, "[pixelplace]_Colors" + nonTest, y: 65535, pk: pk);
                    break;
            }

            return finalBitmapWrapper;
        }

        /// <summary>
        /// Converts Lab planes with ImageDecoder.LabToRGB. Channel 0 must exist. A missing channel
        /// 1 or 2 reuses the lightness plane in its place, and a missing channel -1 gives alpha
        /// 255. Each plane must hold at least width * height bytes, indexed row by row.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DecodeFromLAB(DotNetBitmapWrapper bitmap, Int32 width, Int32 height)
        {
            Byte[] lightness = m_sortedChannels[0].ImageData;
            Byte[] channelA  = m_sortedChannels.ContainsKey(1) ? m_sortedChannels[1].ImageData : lightness;
            Byte[] channelB  = m_sortedChannels.ContainsKey(2) ? m_sortedChannels[2].ImageData : lightness;
            Byte[] alpha     = m_sortedChannels.ContainsKey(-1) ? m_sortedChannels[-1].ImageData : null;

            for (Int32 y = 0; y < height; y++)
            {
                for (Int32 x = 0; x < width; x++)
                {
                    Int32 index = y * width + x;

                    // The composite's conversion (ImageDecoder), so that a layer shows the same colours.
                    Color color = ImageDecoder.LabToRGB(lightness[index], channelA[index], channelB[index]);

                    PixelData pixel;
                    pixel.Alpha = alpha != null ? alpha[index] : (byte) 255;
                    pixel.Red   = color.R;
                    pixel.Green = color.G;
                    pixel.Blue  = color.B;
                    bitmap.SetPixel(x, y, ToColor(pixel));
                }
            }
        }

        /// <summary>
        /// Looks each index up in the document's colour table, which holds 256 reds, then 256
        /// greens, then 256 blues. So index 5 reads red at 5, green at 261 and blue at 517.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DecodeFromIndexed(DotNetBitmapWrapper bitmap, Int32 width, Int32 height)
        {
            Byte[] indices = m_sortedChannels[0].ImageData;
            Byte[] alpha   = m_sortedChannels.ContainsKey(-1) ? m_sortedChannels[-1].ImageData : null;
            Byte[] colorTable = m_psdFile.ColorModeData;

            for (Int32 y = 0; y < height; y++)
            {
                for (Int32 x = 0; x < width; x++)
                {
                    Int32 index = y * width + x;

                    PixelData pixel;
                    pixel.Alpha = alpha != null ? alpha[index] : (byte) 255;
                    // Math.Min clamps a lookup to the table's last byte: with a 600-byte table,
                    // the blue entry of index 100, at 612, reads byte 599 instead. The table must
                    // hold at least one byte.
                    pixel.Red   = colorTable[Math.Min(colorTable.Length - 1, indices[index] + 256 * 0)];
                    pixel.Green = colorTable[Math.Min(colorTable.Length - 1, indices[index] + 256 * 1)];
                    pixel.Blue  = colorTable[Math.Min(colorTable.Length - 1, indices[index] + 256 * 2)];
                    bitmap.SetPixel(x, y, ToColor(pixel));
                }
            }
        }

        /// <summary>
        /// Takes the first three channels directly as red, green and blue. A missing channel 1 or 2
        /// repeats channel 0, and a missing channel -1 gives full alpha.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DecodeFromMultichannel(DotNetBitmapWrapper bitmap, Int32 width, Int32 height)
        {
            Byte[] red   = m_sortedChannels[0].ImageData;
            Byte[] green = m_sortedChannels.ContainsKey(1) ? m_sortedChannels[1].ImageData : red;
            Byte[] blue  = m_sortedChannels.ContainsKey(2) ? m_sortedChannels[2].ImageData : red;
            Byte[] alpha = m_sortedChannels.ContainsKey(-1) ? m_sortedChannels[-1].ImageData : null;

            for (Int32 y = 0; y < height; y++)
            {
                for (Int32 x = 0; x < width; x++)
                {
                    Int32 index = y * width + x;

                    PixelData pixel;
                    pixel.Alpha = alpha != null ? alpha[index] : (byte) 255;
                    pixel.Red   = red[index];
                    pixel.Green = green[index];
                    pixel.Blue  = blue[index];
                    bitmap.SetPixel(x, y, ToColor(pixel));
                }
            }
        }

        /// <summary>
        /// Converts CMYK planes to RGB. Channels 0, 1 and 2 must exist. A missing black channel
        /// counts as no black ink, and a missing channel -1 as full alpha.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DecodeFromCMYK(DotNetBitmapWrapper bitmap, Int32 width, Int32 height)
        {
            Byte[] cyan    = m_sortedChannels[0].ImageData;
            Byte[] magenta = m_sortedChannels[1].ImageData;
            Byte[] yellow  = m_sortedChannels[2].ImageData;
            Byte[] black   = m_sortedChannels.ContainsKey(3) ? m_sortedChannels[3].ImageData : null;
            Byte[] alpha   = m_sortedChannels.ContainsKey(-1) ? m_sortedChannels[-1].ImageData : null;

            for (Int32 y = 0; y < height; y++)
            {
                for (Int32 x = 0; x < width; x++)
                {
                    Int32 index = y * width + x;
                    // PSD keeps CMYK inverted (255 = no ink); the formula takes ink amounts.
                    float k = black != null ? (byte)~black[index] : 0.0f;

                  PixelData pixel;
                  pixel.Alpha = alpha != null ? alpha[index] : (byte) 255;
                  // Example: a stored black of 127 inverts to k = 128, so a stored cyan of 255 (no
                  // ink) gives red 255 - (0 + 128) = 127. With no black, a stored cyan of 200
                  // gives 255 - 55 = 200. Math.Min caps the ink total at 255 before the
                  // subtraction.
                  pixel.Red   = (byte)(255.0f - Math.Min(255.0f, (byte)~cyan[index] * (1.0f - k / 255.0f) + k));
                  pixel.Green = (byte)(255.0f - Math.Min(255.0f, (byte)~magenta[index] * (1.0f - k / 255.0f) + k));
                  pixel.Blue  = (byte)(255.0f - Math.Min(255.0f, (byte)~yellow[index] * (1.0f - k / 255.0f) + k));
                  bitmap.SetPixel(x, y, ToColor(pixel));
                }
            }
        }

        /// <summary>
        /// Copies channel 0 into red, green and blue when channels 1 and 2 are absent, so a single
        /// gray plane gives R = G = B. Alpha comes from channel -1, or is 255.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DecodeFromGrayscale(DotNetBitmapWrapper bitmap, Int32 width, Int32 height)
        {
            Byte[] red   = m_sortedChannels[0].ImageData;
            Byte[] green = m_sortedChannels.ContainsKey(1) ? m_sortedChannels[1].ImageData : red;
            Byte[] blue  = m_sortedChannels.ContainsKey(2) ? m_sortedChannels[2].ImageData : red;
            Byte[] alpha = m_sortedChannels.ContainsKey(-1) ? m_sortedChannels[-1].ImageData : null;

            for (Int32 y = 0; y < height; y++)
            {
                for (Int32 x = 0; x < width; x++)
                {
                    Int32 index = y * width + x;

                    PixelData pixel;
                    pixel.Alpha = alpha != null ? alpha[index] : (byte) 255;
                    pixel.Red   = red[index];
                    pixel.Green = green[index];
                    pixel.Blue  = blue[index];
                    bitmap.SetPixel(x, y, ToColor(pixel));
                }
            }
        }

        /// <summary>
        /// Copies channels 0, 1 and 2 into red, green and blue. A missing channel 1 or 2 repeats
        /// channel 0, and a missing channel -1 gives full alpha.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DecodeFromRGB(DotNetBitmapWrapper bitmap, Int32 width, Int32 height)
        {
            Byte[] red   = m_sortedChannels[0].ImageData;
            Byte[] green = m_sortedChannels.ContainsKey(1) ? m_sortedChannels[1].ImageData : red;
            Byte[] blue  = m_sortedChannels.ContainsKey(2) ? m_sortedChannels[2].ImageData : red;
            Byte[] alpha = m_sortedChannels.ContainsKey(-1) ? m_sortedChannels[-1].ImageData : null;

            for (Int32 y = 0; y < height; y++)
            {
                for (Int32 x = 0; x < width; x++)
                {
                    Int32 index = y * width + x;

                    PixelData pixel;
                    pixel.Alpha = alpha != null ? alpha[index] : (byte) 255;
                    pixel.Red   = red[index];
                    pixel.Green = green[index];
                    pixel.Blue  = blue[index];
                    bitmap.SetPixel(x, y, ToColor(pixel));
                }
            }
        }

        /// <summary>
        /// Rebuilds the channel planes from the layer bitmap, which must exist. The IDs follow the
        /// document mode: grayscale gets 0 and -1, CMYK gets 0 to 3 and -1, and every other mode,
        /// or no document, gets 0, 1, 2 and -1. Each gets a new width * height plane. Old colour
        /// and transparency channels are dropped, while an existing user mask channel is kept.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CodeImage()
        {
            Int32 width = iLayerBitmap.Width;
            Int32 height = iLayerBitmap.Height;
            bool gray = m_psdFile != null && m_psdFile.ColorMode == PsdFile.ColorModes.Grayscale;
            bool cmyk = m_psdFile != null && m_psdFile.ColorMode == PsdFile.ColorModes.CMYK;
            Int16[] ids = gray ? new Int16[] { 0, -1 } : cmyk ? new Int16[] { 0, 1, 2, 3, -1 } : new Int16[] { 0, 1, 2, -1 };

            // The mask channel is captured before both stores are cleared and added back after the
            // new channels, so it stays last in record order.
            Channel maskChannel = m_sortedChannels.ContainsKey(-2) ? m_sortedChannels[-2] : null;
            // ClearChannels empties only the list, hence the separate clear of m_sortedChannels.
            ClearChannels();
            m_sortedChannels.Clear();
            foreach (Int16 id in ids)
            {
                Channel channel = new Channel(id, this) { ImageData = new byte[width * height] };
                Channels.Add(channel);
                m_sortedChannels[id] = channel;
            }
            if (maskChannel != null)
            {
                Channels.Add(maskChannel);
                m_sortedChannels[-2] = maskChannel;
            }

            for (Int32 y = 0; y < height; y++)
            {
                for (Int32 x = 0; x < width; x++)
                {
                    Color color = iLayerBitmap.GetPixelColor(x, y);
                    Int32 index = y * width + x;
                    // Grayscale stores a weighted sum: pure red (255, 0, 0) gives 255 * 299 / 1000
                    // = 76.
                    m_sortedChannels[0].ImageData[index] = gray ? (byte)((color.R * 299 + color.G * 587 + color.B * 114) / 1000) : color.R;
                    if (!gray)
                    {
                        // Storing the components unchanged round-trips through DecodeFromCMYK:
                        // with black 255, a stored 200 inverts to 55 ink and decodes back to 200.
                        m_sortedChannels[1].ImageData[index] = color.G;
                        m_sortedChannels[2].ImageData[index] = color.B;
                        // Inverted CMYK: R, G and B are the inverted cyan, magenta and yellow under no black (255).
                        if (cmyk) m_sortedChannels[3].ImageData[index] = 255;
                    }
                    // Alpha goes into channel -1 in every mode.
                    m_sortedChannels[-1].ImageData[index] = color.A;
                }
            }
        }

        // Reads the pixel data of every channel (the channel records give their lengths), then the
        // mask from the user mask channel (-2).
        internal void ReadPixelData(BinaryReverseReader reader)
        {
            foreach (Channel channel in Channels)
            {
                // Each channel reads its block from the current position, so Channels must be in
                // record order. A channel with an empty block leaves its plane unset.
                channel.LoadPixelData(reader);
            }

            // The mask bitmap is filled only when both a mask record and a -2 channel exist.
            // MaskData.LoadPixelData throws InvalidDataException when the plane is null or smaller
            // than the mask rectangle.
            if (MaskData != null && m_sortedChannels.ContainsKey(-2))
            {
                MaskData.LoadPixelData(m_sortedChannels[-2].ImageData);
            }
        }

        /// <summary>
        /// Writes every channel's RLE block in Channels order, the same order in which Save wrote
        /// the records. Save must run first so that the packed data exists.
        /// </summary>
        internal void WritePixelData(BinaryReverseWriter writer, ImageCompression compression)
        {
            foreach (Channel channel in Channels)
            {
                channel.SavePixelData(writer);
            }
        }

        /// <summary>
        /// Creates an empty layer with no channels. The rectangle, flags, name and blending ranges
        /// stay at their defaults; Save dereferences BlendingRangesData, so it must be set before
        /// saving.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Layer(PsdFile psdFile)
        {
            this.m_psdFile = psdFile;
            this.m_channels = new List<Channel>();
            this.m_sortedChannels = new SortedList<Int16, Channel>();
            this.m_adjustmentInfo = new List<AdjustmentLayerInfo>();
        }

        /// <summary>
        /// Creates a blank visible layer at the origin with the default blend key, full opacity and
        /// empty blending ranges; no bitmap or channels exist yet.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Layer(PsdFile psdFile, Int32 width, Int32 height)
        {
            this.m_psdFile = psdFile;
            m_channels     = new List<Channel>();
            m_sortedChannels = new SortedList<Int16, Channel>();
            m_adjustmentInfo = new List<AdjustmentLayerInfo>();

            m_rect = new Rectangle(0, 0, width, height);
            m_blendModeKey = ModuleData.FactorisedFieldStringValues.DefValue_BlendModeKey;
            MasterFXSwitch = true;

            Opacity = 255;
            Clipping = false;
            // A flags value of 8 sets bit 3 only, so bit 1 is clear (Visible is true) and bit 0 is
            // clear (ProtectTrans is false).
            m_flags = new BitVector32(8);
            m_blendingRangesData = new Layer.BlendingRanges(this);
            m_adjustmentInfo.Clear();

            Name = "Layer";
        }

        /// <summary>
        /// Same settings as the constructor above. It then builds a new bitmap of the given size,
        /// sets its four top-left pixels from the components of pixel (0, 0) of the bitmap the
        /// document returns for this layer, and assigns it so CodeImage creates the channel planes.
        /// The document must not be null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Layer(PsdFile psdFile, Int32 width, Int32 height, Int32 pos)
        {
            this.m_psdFile = psdFile;
            m_channels     = new List<Channel>();
            m_sortedChannels = new SortedList<Int16, Channel>();
            m_adjustmentInfo = new List<AdjustmentLayerInfo>();

            m_rect = new Rectangle(0, 0, width, height);
            m_blendModeKey = ModuleData.FactorisedFieldStringValues.DefValue_BlendModeKey;
            MasterFXSwitch = true;

            Opacity = 255;
            Clipping = false;
            m_flags = new BitVector32(8);
            m_blendingRangesData = new Layer.BlendingRanges(this);
            m_adjustmentInfo.Clear();

            Name = "Layer";
            DotNetBitmapWrapper layerBitmap = psdFile.GetLayerBitmap(this, true);
            DotNetBitmapWrapper finalBitmap = new DotNetBitmapWrapper(width, height);

            finalBitmap.LockBits();

            finalBitmap.SetPixelBgr(0, 0, 0, (layerBitmap.GetPixel32(0, 0) & 0x0000ff00) >> 8, (layerBitmap.GetPixel32(0, 0) & 0x00ff0000) >> 16);
            finalBitmap.SetPixelBgr(1, 0, (layerBitmap.GetPixel32(0, 0) & 0x000000ff), 0, (layerBitmap.GetPixel32(0, 0) & 0x00ff0000) >> 16);
            finalBitmap.SetPixelBgr(0, 1, (layerBitmap.GetPixel32(0, 0) & 0x000000ff), (layerBitmap.GetPixel32(0, 0) & 0x0000ff00) >> 8, 0);
            finalBitmap.SetPixelBgr(1, 1, (layerBitmap.GetPixel32(0, 0) & 0x000000ff), (layerBitmap.GetPixel32(0, 0) & 0x0000ff00) >> 8, (layerBitmap.GetPixel32(0, 0) & 0x00ff0000) >> 16);

            finalBitmap.UnlockBits();
            AssignNewDotNetBitmapWrapper(finalBitmap);
        }

        /// <summary>
        /// Parses one layer record from the reader's position: rectangle, channel records, blend
        /// signature and key, opacity, clipping, flags and a filler byte. Then comes the extra-data
        /// section with the mask, blending ranges, name and extra info blocks. Pixel data is not
        /// read here; ReadPixelData reads it later. The reader ends at the end of the record.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Layer(BinaryReverseReader reader, PsdFile psdFile, PsdFileLoadStatus loadStatus)
        {
            this.m_psdFile = psdFile;
            this.m_channels = new List<Channel>();
            this.m_sortedChannels = new SortedList<Int16, Channel>();
            this.m_adjustmentInfo = new List<AdjustmentLayerInfo>();
            OnChanged(BelrorelImageChangeStateEventArgs.Empty);

            m_rect = reader.ReadRectangle();

            OnChanged(BelrorelImageChangeStateEventArgs.Empty);
            // Every channel goes into both stores; the sorted store keeps the last channel seen
            // for each ID.
            Int16 channelCount = reader.ReadInt16();
            for (Int32 i = 0; i < channelCount; i++)
            {
                OnChanged(BelrorelImageChangeStateEventArgs.Empty);
                Channel channel = new Channel(reader, this);
                Channels.Add(channel);
                m_sortedChannels[channel.ID] = channel;
            }

            OnChanged(BelrorelImageChangeStateEventArgs.Empty);
            // The four-byte signature is read and discarded without a check.
            psdFile.ReadAsciiChars(reader, 4); // "8BIM"
            BlendModeKey = psdFile.ReadAsciiChars(reader, 4);
            // A blend key other than the normal one only raises an alert, and parsing goes on.
            if (BlendModeKey != ModuleData.FactorisedFieldStringValues.CompValue_Norm) BelrorelManager.Log.PutAlert (iThisModule, Get_LayerNotNormal_Message(BlendModeKey), psdFile);

            OnChanged(BelrorelImageChangeStateEventArgs.Empty);
            MasterFXSwitch = true; // The PSD layer record has no byte for it: opacity follows the blend key.
            if (!MasterFXSwitch) BelrorelManager.Log.PutAlert(iThisModule, Get_LayerEffect_Message(Name, ModuleData.FactorisedFieldStringValues.CompValue_MFXS), psdFile);

            OnChanged(BelrorelImageChangeStateEventArgs.Empty);
            Opacity = reader.ReadByte();

            OnChanged(BelrorelImageChangeStateEventArgs.Empty);
            Clipping = reader.ReadByte() != 0;

            OnChanged(BelrorelImageChangeStateEventArgs.Empty);
            // The flags byte is kept whole in m_flags; Visible and ProtectTrans read bits 1 and 0
            // of it.
            m_flags = new BitVector32(reader.ReadByte());

            // Filler byte, skipped; Save writes 0 in its place.
            reader.ReadByte();

            OnChanged(BelrorelImageChangeStateEventArgs.Empty);
            // The operands are evaluated left to right, so Position is taken after the 4-byte
            // length. A length of 100 read at 400 gives stop = 100 + 404 = 504, the end of the
            // extra-data section.
            Int64 stop = reader.ReadInt32() + reader.BaseStream.Position;

            // The mask block is parsed only when startPosMask differs from the current position.
            // Afterwards the reader is set to startPosMask, whatever MaskClass consumed, and the
            // blending ranges are read from there.
            Int64 startPosMask = reader.BaseStream.Position + reader.ReadLength4();
            if (startPosMask != reader.BaseStream.Position)
            {
                MaskData = new MaskClass(reader, this);
                // A non-zero default colour only raises an alert; IsPresent is always true.
                if (MaskData.IsPresent && MaskData.DefaultColor != 0)
                {
                    BelrorelManager.Log.PutAlert(iThisModule, ModuleData.FactorisedFieldStringValues.MaskDefaultColorNotZero_WarningMessage, psdFile);
                }
            }
            reader.BaseStream.Position = startPosMask;

            OnChanged(BelrorelImageChangeStateEventArgs.Empty);
            BlendingRangesData = new BlendingRanges(reader, this);

            OnChanged(BelrorelImageChangeStateEventArgs.Empty);
            Name = psdFile.ReadPascalString(reader, 4);

            // Extra info blocks are read while the reader is before stop. The final seek puts the
            // reader exactly at stop, ready for the next layer record, whether the last block
            // ended before or after it.
            while (reader.BaseStream.Position < stop)
            {
                OnChanged(BelrorelImageChangeStateEventArgs.Empty );
                m_adjustmentInfo.Add(new AdjustmentLayerInfo(reader, this));
            }

            reader.BaseStream.Position = stop;
        }

        /// <summary>
        /// Writes the layer record in the order the reading constructor parses it. When the mask
        /// has a bitmap, its pixels are first copied into channel -2, which is created if missing.
        /// Every channel is then RLE-packed so the record can carry each block's Length.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Save(BinaryReverseWriter writer)
        {
            if (MaskData != null && MaskData.AsBelrorelSegmentedBitmap() != null)
            {
                if (!m_sortedChannels.ContainsKey(-2))
                {
                    Channel maskChannel = new Channel(-2, this);
                    Channels.Add(maskChannel);
                    m_sortedChannels[-2] = maskChannel;
                }
                m_sortedChannels[-2].ImageData = MaskData.GetPixelData();
            }
            // Packing must come before the record because Channel.Save writes Length, which
            // PrepareSave computes.
            foreach (Channel channel in Channels) channel.PrepareSave();

            writer.Write(m_rect);
            // The channel count comes from the list that WritePixelData also walks, so records and
            // blocks pair up one to one.
            writer.Write((Int16) m_channels.Count);

            foreach (Channel channel in Channels) channel.Save(writer);
            m_psdFile.WriteAsciiChars(writer, "8BIM");
            m_psdFile.WriteAsciiChars(writer, BlendModeKey);

            writer.Write(Opacity);
            writer.Write(Clipping ? (Byte)1 : (Byte)0);
            // Flags are written back as read, including bits with no property here.
            writer.Write((Byte)Flags.Data);

            // Filler byte matching the one the reader skips.
            writer.Write((Byte)0);

            // The mask, blending ranges, name and extra blocks make up the section the reader
            // bounds with stop; LengthWriter scopes it here.
            using (new LengthWriter(writer))
            {
                if (MaskData != null)
                {
                    // 20 is the size MaskClass.Save writes when the rectangle takes 16 bytes: 16,
                    // plus 1 for the default colour, 1 for flags and 2 for the zero Int16.
                    writer.Write(20);
                    MaskData.Save(writer);
                }
                else
                {
                    // A zero length stands for no mask block.
                    writer.Write(0);
                }
                // BlendingRangesData must not be null at this point.
                BlendingRangesData.Save(writer);
                m_psdFile.WritePascalString(writer, Name, 4);

                // Extra info blocks are written in list order, each with its key and an Int32
                // length.
                for (Int32 i = 0; i < AdjustmentInfo.Count; i++) AdjustmentInfo[i].Save(writer);
            }
        }

        /// <summary>
        /// Channels in record order. Callers that add here must also add to SortedChannels, as
        /// Assign, CodeImage, Save and the reading constructor do.
        /// </summary>
        public List<Layer.Channel> Channels
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_channels; }
        }

        /// <summary>
        /// Channels keyed by ID, used by the decoders, CodeImage, ReadPixelData and Save.
        /// </summary>
        public SortedList<Int16, Channel> SortedChannels
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_sortedChannels; }
        }

        public Rectangle Rect
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_rect; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_rect = value; }
        }

        /// <summary>
        /// Empties only the record-order list; SortedChannels keeps its entries.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ClearChannels()
        {
            Channels.Clear();
        }

        /// <summary>
        /// Replaces the list with red, green, blue and transparency channels that have no planes
        /// and a Length of 0. They are not added to SortedChannels, so the decoders do not see
        /// them.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CreateChannels()
        {
            Channels.Clear();
            Channels.Add(new Channel(0, this));
            Channels.Add(new Channel(1, this));
            Channels.Add(new Channel(2, this));
            Channels.Add(new Channel(-1, this));
        }

        /// <summary>
        /// Four-character key read after the signature and written back with WriteAsciiChars.
        /// </summary>
        public string BlendModeKey
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_blendModeKey; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_blendModeKey = value; }
        }

        /// <summary>
        /// The blank and reading constructors set it to true.
        /// </summary>
        public bool MasterFXSwitch
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return fMasterFXSwitch; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { fMasterFXSwitch = value; }
        }

        /// <summary>
        /// Ranges from 0 to 255; new blank layers start at 255.
        /// </summary>
        public Byte Opacity
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_opacity; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_opacity = value; }
        }

        public bool Clipping
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_clipping; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_clipping = value; }
        }

        /// <summary>
        /// BitVector32 is a struct, so this returns a copy and changes to it do not reach the
        /// layer; Visible and ProtectTrans change the stored bits.
        /// </summary>
        public BitVector32 Flags
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_flags; }
        }

        /// <summary>
        /// Bit 1 set means hidden, hence the inversion; the setter raises Changed with
        /// LayerVisibilityChanged.
        /// </summary>
        public bool Visible
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return !m_flags[m_visibleBit]; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_flags[m_visibleBit] = !value;
                OnChanged(new BelrorelImageChangeStateEventArgs(BelrorelImageChangeState.LayerVisibilityChanged));
            }
        }

        /// <summary>
        /// Bit 0 of the flags byte, stored as is.
        /// </summary>
        public bool ProtectTrans
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_flags[m_protectTransBit]; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_flags[m_protectTransBit] = value; }
        }

        public string Name
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_name; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_name = value; }
        }

        public BlendingRanges BlendingRangesData
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_blendingRangesData; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_blendingRangesData = value; }
        }

        /// <summary>
        /// Null when the record had no mask block and AddMask was never called.
        /// </summary>
        public MaskClass MaskData
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_maskData; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_maskData = value; }
        }
        
        /// <summary>
        /// Extra info blocks in file order; the setter replaces the list object.
        /// </summary>
        public List<Layer.AdjustmentLayerInfo> AdjustmentInfo
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_adjustmentInfo; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_adjustmentInfo = value; }
        }

        /// <summary>
        /// Decodes the channels into the cached bitmap once, only when the layer has a document and
        /// no bitmap yet. Later calls return at once, so planes changed afterwards are not decoded
        /// again.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void CreateBitmap()
        {
            if (m_psdFile != null)
            {
                if (iLayerBitmap == null)
                {
                    iLayerBitmap = DotNetBitmapWrapper.Global_CreateNewBitmap(Rect.Width, Rect.Height, BelrorelManager.Global_FromPixelFormatX(PixelFormat.Format32bppArgb));
                    if (m_sortedChannels.ContainsKey(-1))
                    {
                        iLayerBitmap = DecodeImage(this);
                        MakeAlpha255();
                    }
                    else iLayerBitmap = DecodeImage(this);
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void MakeAlpha255()
        {
        }

        /// <summary>
        /// Blending-range bytes kept as an opaque block, read and written with an Int32 length
        /// prefix, so they round-trip unchanged.
        /// </summary>
        public class BlendingRanges
        {
            private Layer m_layer;
            private byte[] m_data;

            public Layer Layer
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                get { return m_layer; }
            }
            
            public byte[] Data
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                get { return m_data; }
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                set { m_data = value; }
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public BlendingRanges(Layer layer)
            {
                this.m_layer = layer;
                this.m_data = new byte[0];
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public BlendingRanges(BinaryReverseReader reader, Layer layer)
            {
                this.m_layer = layer;
                // Reads exactly the announced number of bytes.
                m_data = reader.ReadBytesExactly( reader.ReadInt32());
            }

            /// <summary>
            /// Shares the source array rather than copying it, unlike the byte-array constructor.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void Assign(Layer.BlendingRanges refBlendingRanges)
            {
                this.m_data = refBlendingRanges.Data;
            }

            /// <summary>
            /// Clones data, so the caller's array and this block stay independent; data must not be
            /// null.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public BlendingRanges(byte[] data, Layer layer)
            {
                this.m_layer = layer;
                this.m_data = (byte[])data.Clone();
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void Save(BinaryReverseWriter writer)
            {
                // A null block is saved with length 0.
                byte[] data = m_data ?? new byte[0];
                writer.Write(data.Length);
                writer.Write(data);
            }
        }

        /// <summary>
        /// Layer mask: rectangle, default colour, flags byte, and a segmented bitmap of mask bytes
        /// indexed [x, y]. In the file, the pixels travel in the layer's channel -2.
        /// </summary>
        public class MaskClass : IMask
        {
            private BelrorelSegmentedBitmap iMaskBelrorelSegmentedBitmap;

            private Layer m_layer;
            private Rectangle m_rect;

            private byte m_defaultColor;
            /// <summary>
            /// The chained CreateMask calls give 1, 2 and 4: bit 0 for position, bit 1 for disabled
            /// and bit 2 for invert on blend.
            /// </summary>
            private static int m_positionIsRelativeBit = BitVector32.CreateMask();
            private static int m_disabledBit           = BitVector32.CreateMask(m_positionIsRelativeBit);
            private static int m_invertOnBlendBit      = BitVector32.CreateMask(m_disabledBit);
            private BitVector32 m_flags;
            private bool m_isLinked = true; // its own: the position bit of m_flags is PositionIsRelative's

            public Layer Layer
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                get { return m_layer; }
            }

            public bool IsLinked
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                get { return m_isLinked; }
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                set { m_isLinked = value; }
            }

            /// <summary>
            /// Stores the bitmap by reference, as AssignNewBelrorelSegmentedBitmap does.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void AssignBelrorelSegmentedBitmap(BelrorelSegmentedBitmap refBmp)
            {
                iMaskBelrorelSegmentedBitmap = refBmp;
            }

            public Rectangle Rect
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                get { return m_rect; }
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                set { m_rect = value; }
            }

            /// <summary>
            /// Copies the rectangle, default colour, flags and link state, but shares the source's
            /// bitmap object, so pixel edits on one mask show in the other.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void Assign(Layer.MaskClass refMask)
            {
                iMaskBelrorelSegmentedBitmap = refMask.GetDirectBelrorelSegmentedBitmapReference();

                m_rect         = refMask.Rect;
                m_defaultColor = refMask.m_defaultColor;
                this.m_flags   = refMask.m_flags;
                m_isLinked     = refMask.m_isLinked;
            }

            public Byte DefaultColor
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                get { return m_defaultColor; }
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                set { m_defaultColor = value; }
            }

            /// <summary>
            /// Always true, so checks on IsPresent test nothing beyond MaskData being non-null.
            /// </summary>
            public bool IsPresent { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return true; } }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void SetNewRect(int x, int y, int width, int height)
            {
                Rect = new Rectangle(x, y, width, height);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void AssignNewBelrorelSegmentedBitmap(BelrorelSegmentedBitmap newSegmentedBitmap)
            {
                iMaskBelrorelSegmentedBitmap = newSegmentedBitmap;
            }

            /// <summary>
            /// Stored inverted: false sets bit 0 and true clears it.
            /// </summary>
            public bool PositionIsRelative
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                get { return !m_flags[m_positionIsRelativeBit]; }
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                set { m_flags[m_positionIsRelativeBit] = !value; }
            }
            public bool Disabled
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                get { return m_flags[m_disabledBit]; }
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                set { m_flags[m_disabledBit] = value; }
            }
            public bool InvertOnBlendBit
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                get { return m_flags[m_invertOnBlendBit]; }
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                set { m_flags[m_invertOnBlendBit] = value; }
            }

            /// <summary>
            /// Starts with a 1 by 1 bitmap holding 0 and an empty rectangle, so the mask has a
            /// bitmap before real pixels are assigned.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal MaskClass(Layer layer)
            {
                this.m_layer = layer;
                iMaskBelrorelSegmentedBitmap = new BelrorelSegmentedBitmap(1, 1);
                iMaskBelrorelSegmentedBitmap.Data[0, 0] = 0;
            }

            /// <summary>
            /// Reads the mask record's rectangle, default colour and flags byte. The bitmap stays
            /// null until ReadPixelData passes the channel -2 plane to LoadPixelData.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal MaskClass(BinaryReverseReader reader, Layer layer)
            {
                this.m_layer = layer;
                this.m_rect = reader.ReadRectangle();
                this.m_defaultColor = reader.ReadByte();
                this.m_flags = new BitVector32(reader.ReadByte());
                // The pixels are in the user mask channel (-2) of the layer.
            }

            /// <summary>
            /// Writes the rectangle, the default colour, the flags byte and a zero Int16, the block
            /// whose size the layer writes as 20.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void Save(BinaryReverseWriter writer)
            {
                writer.Write(m_rect);
                writer.Write(m_defaultColor);
                writer.Write((Byte)this.m_flags.Data);
                writer.Write((Int16)0);
            }

            /// <summary>
            /// Fills a new Rect-sized bitmap from a row-major plane. The size check multiplies in
            /// Int64, so large rectangles cannot overflow it. Negative sizes, a null plane or a
            /// plane shorter than width * height throw InvalidDataException; a 100 by 50 mask needs
            /// at least 5000 bytes. Extra bytes are ignored.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void LoadPixelData(byte[] data)
            {
                Int32 width  = m_rect.Width;
                Int32 height = m_rect.Height;
                Int64 size   = (Int64)width * (Int64)height;
                if (width < 0 || height < 0 || data == null || data.Length < size)
                    throw new InvalidDataException("Layer mask size exceeds the available data.");

                iMaskBelrorelSegmentedBitmap = new BelrorelSegmentedBitmap(m_rect.Width, m_rect.Height);

              for (Int32 i = 0; (i < Rect.Height); i++)
              {
                  for (Int32 j = 0; (j < Rect.Width); j++)
                  {
                        // Row i, column j of the plane lands at Data[j, i].
                        iMaskBelrorelSegmentedBitmap.Data[j, i] = data[i * Rect.Width + j];
                  }
              }
            }

            /// <summary>
            /// Flattens the bitmap into a row-major Rect-sized array, the inverse of LoadPixelData;
            /// the bitmap must be at least as large as Rect.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal byte[] GetPixelData()
            {
                byte[] data = new byte[Rect.Width  * Rect.Height];

                for (Int32 y = 0; y < Rect.Height; y++)
                {
                    for (Int32 x = 0; x < Rect.Width; x++)
                    {
                        data[y * Rect.Width + x] = this.iMaskBelrorelSegmentedBitmap.Data[x, y];
                    }
                }

                return data;
            }

            /// <summary>
            /// Returns the held bitmap, not a copy, as the method below also does.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal BelrorelSegmentedBitmap AsBelrorelSegmentedBitmap()
            {
                return iMaskBelrorelSegmentedBitmap;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal BelrorelSegmentedBitmap GetDirectBelrorelSegmentedBitmapReference()
            {
                return iMaskBelrorelSegmentedBitmap;
            }

            /// <summary>
            /// Replaces the mask bitmap with the low byte of each 32-bit pixel of bmp. Rect is left
            /// unchanged, so callers such as AddMask set it afterwards.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void FromDotNetBitmapWrapper(DotNetBitmapWrapper bmp)
            {
                iMaskBelrorelSegmentedBitmap = new BelrorelSegmentedBitmap(bmp.Width, bmp.Height);

                bmp.LockBits();

                for (Int32 i = 0; i < bmp.Height; i++)
                {
                    for( Int32 j = 0; j < bmp.Width; j++)
                    {
                        iMaskBelrorelSegmentedBitmap.Data[j, i] = (Byte)( bmp.GetPixel32(j, i) & 0x000000ff);
                    }
                }

                bmp.UnlockBits();
            }

            /// <summary>
            /// Drops the bitmap reference without disposing it. AsBelrorelSegmentedBitmap then
            /// returns null, and Save no longer refreshes channel -2.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ClearData()
            {
                iMaskBelrorelSegmentedBitmap = null;
            }

            /// <summary>
            /// Disposes the mask bitmap when there is one.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void Dispose()
            {
                if (iMaskBelrorelSegmentedBitmap != null) iMaskBelrorelSegmentedBitmap.Dispose();
            }
        }

        /// <summary>
        /// One extra info block of the layer record: Key holds the 4-character signature followed
        /// by the 4-character key, and Data holds the raw block bytes.
        /// </summary>
        public class AdjustmentLayerInfo
        {
            private Layer m_layer;
            private string m_key;
            private byte[] m_data;

            internal Layer Layer
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                get { return m_layer; }
            }

            public string Key
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                get { return m_key; }
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                set { m_key = value; }
            }

            public byte[] Data
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                get { return m_data; }
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                set { m_data = value; }
            }

            /// <summary>
            /// Shares the source data array rather than copying it.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void Assign(Layer.AdjustmentLayerInfo refAli)
            {
                this.m_key = refAli.Key;
                this.m_data = refAli.Data;
            }

            /// <summary>
            /// Data stays null until set, and Save reads Data.Length, so Data must be assigned
            /// before saving.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public AdjustmentLayerInfo(string key, Layer layer)
            {
                this.m_layer = layer;
                this.Key = key;
            }

            /// <summary>
            /// Reads the eight signature and key characters, then the length. Keys in the list use
            /// the document's ReadSectionLength, narrowed to Int32, and all others a 4-byte length;
            /// exactly that many bytes follow.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public AdjustmentLayerInfo(BinaryReverseReader reader, Layer layer)
            {
                this.m_layer = layer; this.m_key = reader.ReadAsciiChars(8);
                // In the large document format (version 2) these blocks have 8-byte lengths.
                bool longLength = Array.IndexOf(new[] { "LMsk", "Lr16", "Lr32", "Layr", "Mt16", "Mt32", "Mtrn", "Alph", "FMsk", "lnk2", "FEid", "FXid", "PxSD" }, m_key.Substring(4)) >= 0;
                this.m_data = reader.ReadBytesExactly(longLength ? (Int32)layer.PsdFile.ReadSectionLength(reader) : reader.ReadInt32());
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void Save(BinaryReverseWriter writer)
            {
                // Key holds the signature and the key ("8BIMluni").
                writer.Write(System.Text.Encoding.ASCII.GetBytes(Key));

                // The length is written as 4 bytes for every key, followed by the data.
                writer.Write(Data.Length);
                writer.Write(Data);
            }

            public BinaryReverseReader DataReader
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                get { return new BinaryReverseReader(new MemoryStream(Data), false); }
            }
        }
    }
}
