using System;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.Windows.Forms;
using PelsaNex.ImageProcessor.Bitmaps;
using PelsaNex.ImageProcessor.Transforms;
using PelsaNex.Utils;
using PelsaNex.Utils.CommonDelegates;
using PelsaNex.Utils.Constants.NameConstantsMessages;
using PelsaNex.Utils.Constants.RegularExpressionConstants;
using PelsaNex.Utils.ExceptionExtensions;


namespace PelsaNex.ImageProcessor.PhotoshopFile
{
    public class PsdFile : IDisposable, IBelrorelImageFormat
    {
        private bool iDisposed = false;

        private DotNetBitmapWrapper iFlattenedBitmap = null;
        private BelrorelImageChangeStateEventHandler iChangedHandlers;

        // Здесь выбран быстрый тип поставщика трансформаторов: 32-битовый
        private ITransformsProvider fTransforms = new TransformsProvider32();

#if !BELROREL_LIBR_PORTABLE
        private ModuleData iThisModule = new ModuleData("c16057b2d0b30d" + "P" + "s" + "d&ofD__" + "du", "Ul", PelsaNex.Utils.ExceptionExtensions.StringServicesHelper.P1Module + RegularExpressionConstants.ParameterFolderPartRegularExpression + "afT" + "b1b30&c21&Ef&6.");
#else
        private ModuleData iThisModule = new ModuleData("c16057b2d0b30d" + "P" + "s" + "d&ofD__" + "du" + "Ul", "");
#endif

        private short m_version;
        private short m_channels;
        private int m_rows;
        private int m_columns;
        private bool fAllLayersEffectHidden = false;
        private int m_depth;
        private ColorModes m_colorMode;
        public byte[] ColorModeData;
        private List<ImageResource> m_imageResources = new List<ImageResource>();
        private List<Layer> m_layers;
        private bool m_absoluteAlpha;
        private byte[] GlobalLayerMaskData;
        public byte[][] m_imageData;
        private ImageCompression m_imageCompression;
        private PsdFileLoadStatus iLoadStatus;
        private bool iLayersChanged;
        private Layer iBaseLayer;
        // The file's own size, read by LoadThumbnail before it keeps the thumbnail's size.
        private Size iOriginalSize;

        public enum ColorModes
        {
            Bitmap = 0,
            Grayscale = 1,
            Indexed = 2,
            RGB = 3,
            CMYK = 4,
            Multichannel = 7,
            Duotone = 8,
            Lab = 9
        }

        private struct PixelData
        {
            public byte Blue;
            public byte Green;
            public byte Red;
            public byte Alpha;
        }

        private struct PixelData_argb
        {
            public byte Blue;
            public byte Green;
            public byte Red;
            public byte Alpha;

            private PixelData_argb(
                byte blue,
                byte green,
                byte red,
                byte alpha
                )
            {
                Blue = blue;
                Green = green;
                Red = red;
                Alpha = alpha;
            }
        }

        public PsdFile()
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.iDisposed && disposing)
            {
                if (m_layers != null)
                {
                    for (int idx = m_layers.Count - 1; idx >= 0; --idx)
                    {
                        m_layers[idx].Dispose();
                        m_layers[idx] = null;
                        m_layers.RemoveAt(idx);
                    }
                    m_layers = null;
                }

                if (iFlattenedBitmap != null)
                {
                    iFlattenedBitmap.Dispose();
                    iFlattenedBitmap = null;
                }

                if (fTransforms != null)
                {
                    fTransforms.Dispose();
                    fTransforms = null;
                }
            }

            iDisposed = true;
        }

        public void Assign(PsdFile refPsdFile)
        {
            if (refPsdFile == null)
            {
                return;
            }

            BelrorelImageChangeStateEventHandler handlers = iChangedHandlers;
            iChangedHandlers = null;

            if (iFlattenedBitmap != null)
            {
                iFlattenedBitmap.Dispose();
            }

            iFlattenedBitmap = (refPsdFile.iFlattenedBitmap == null) ? null : new DotNetBitmapWrapper(refPsdFile.iFlattenedBitmap.WorkingBitmap);

            m_version = refPsdFile.m_version;
            m_channels = refPsdFile.m_channels;
            m_rows = refPsdFile.m_rows;
            m_columns = refPsdFile.m_columns;

            fAllLayersEffectHidden = refPsdFile.fAllLayersEffectHidden;

            m_depth = refPsdFile.m_depth;
            m_colorMode = refPsdFile.m_colorMode;

            ColorModeData = null;
            if (refPsdFile.ColorModeData != null)
            {
                ColorModeData = new byte[refPsdFile.ColorModeData.Length];
                for (int idx = 0; idx < refPsdFile.ColorModeData.Length; ++idx)
                {
                    ColorModeData[idx] = refPsdFile.ColorModeData[idx];

                }
            }

            for (int idx = m_imageResources.Count - 1; idx >= 0; --idx)
            {
                m_imageResources[idx] = null;
                m_imageResources.RemoveAt(idx);
            }


            for (int idx = 0; idx < refPsdFile.ImageResources.Count; ++idx)
            {
                m_imageResources.Add(refPsdFile.ImageResources[idx]);
            }

            m_absoluteAlpha = refPsdFile.m_absoluteAlpha;

            if (m_layers != null)
            {
                for (int idx = m_layers.Count - 1; idx >= 0; --idx)
                {
                    m_layers[idx].Dispose();
                    m_layers[idx] = null;
                    m_layers.RemoveAt(idx);
                }
            }
            m_layers = null;

            m_layers = new List<Layer>();

            for (int idx = 0; idx < refPsdFile.Layers.Count; idx++)
            {
                Layer layer = new Layer(null);
                layer.Assign(refPsdFile.Layers[idx]);

                layer.Changed += AnyLayer_Changed;
                layer.Parent = this;

                m_layers.Add(layer);
            }

            GlobalLayerMaskData = refPsdFile.GlobalLayerMaskData;

            m_imageData = null;
            if (refPsdFile.m_imageData != null)
            {
                m_imageData = new byte[refPsdFile.m_imageData.Length][];
                for (int idx = 0; idx < refPsdFile.m_imageData.Length; ++idx)
                {
                    m_imageData[idx] = refPsdFile.m_imageData[idx];
                }
            }

            iChangedHandlers = handlers;
        }

        // Get the internal flattened bitmap as a .NET bitmap that wraps the native data.
        public DotNetBitmapWrapper AsDotNetBitmapWrapper()
        {
            if (iDisposed)
            {
                throw new PsdFileDisposedException(iThisModule);
            }

            if (iFlattenedBitmap == null)
            {
                return null;
            }

            iFlattenedBitmap.Changed = null;

            DotNetBitmapWrapper bmp = new DotNetBitmapWrapper(m_columns, m_rows);
            bmp.TransparentBackground = false; // Prevent .NET memory allocation.
            bmp.WorkingBitmap = iFlattenedBitmap.WorkingBitmap;

            iFlattenedBitmap.Changed = AssignNewFlattenedDotNetBitmapWrapper;

            return bmp;
        }

        // Get the internal flattened bitmap as a .NET bitmap that wraps the native data.
        public DotNetBitmapWrapper GetDirectFlattenedDotNetBitmapWrapperReference()
        {
            if (iDisposed)
            {
                throw new PsdFileDisposedException(iThisModule);
            }

            return iFlattenedBitmap;
        }

        // Set an internal specific .NET wrapper to the native data.
        public void FromDotNetBitmap(DotNetBitmapWrapper bmp)
        {
            if (iDisposed)
            {
                throw new PsdFileDisposedException(iThisModule);
            }

            BelrorelImageChangeStateEventHandler handlers = iChangedHandlers;
            iChangedHandlers = null;

            // A file loaded without its composite has no flattened bitmap yet.
            if (iFlattenedBitmap != null)
            {
                iFlattenedBitmap.Changed = null;

                // Clear the old reference first.
                iFlattenedBitmap.Dispose();
            }
            ClearImageData();

            iFlattenedBitmap = bmp;

            m_rows = bmp.Height;
            m_columns = bmp.Width;
            CreateImageData();

            iFlattenedBitmap.Changed = AssignNewFlattenedDotNetBitmapWrapper;

            iChangedHandlers = handlers;
        }

        public void AssignNewFlattenedDotNetBitmapWrapper(DotNetBitmapWrapper newFlattenedBmp)
        {
            if (iDisposed)
            {
                throw new PsdFileDisposedException(iThisModule);
            }

            BelrorelImageChangeStateEventHandler handlers = iChangedHandlers;
            iChangedHandlers = null;

            ClearImageData();

            iFlattenedBitmap.Changed = null;

            iFlattenedBitmap.WorkingBitmap = newFlattenedBmp.WorkingBitmap;

            CreateImageData();

            iFlattenedBitmap.Changed = AssignNewFlattenedDotNetBitmapWrapper;

            iChangedHandlers = handlers;
        }

        private void ClearImageData()
        {
            if (iDisposed)
            {
                throw new PsdFileDisposedException(iThisModule);
            }

            if (m_imageData == null)
            {
                return;
            }

            m_imageData = null;
        }

        // Builds the image data planes of the flattened bitmap (RGB, Grayscale or CMYK, over white).
        private void CreateImageData()
        {
            if (iDisposed)
            {
                throw new PsdFileDisposedException(iThisModule);
            }

            if (iFlattenedBitmap == null || (m_colorMode != ColorModes.RGB && m_colorMode != ColorModes.Grayscale && m_colorMode != ColorModes.CMYK))
            {
                return;
            }

            m_channels = (short)(m_colorMode == ColorModes.Grayscale ? 1 : m_colorMode == ColorModes.CMYK ? 4 : 3);
            m_imageData = new byte[m_channels][];
            for (int c = 0; c < m_channels; ++c)
            {
                m_imageData[c] = new byte[m_columns * m_rows];
            }

            iFlattenedBitmap.LockBits();
            for (int y = 0; y < m_rows; ++y)
            {
                for (int x = 0; x < m_columns; ++x)
                {
                    Color clr = iFlattenedBitmap.GetPixelColor(x, y);
                    int[] rgb = { clr.R, clr.G, clr.B, 0 };
                    for (int c = 0; c < m_channels; ++c)
                    {
                        m_imageData[c][y * m_columns + x] = (byte)((rgb[c] * clr.A + 255 * (255 - clr.A)) / 255);
                    }
                    if (m_colorMode == ColorModes.CMYK)
                    {
                        // PSD keeps CMYK inverted (255 = no ink): the black plane holds the brightest of R, G, B, each colour plane its share of it.
                        int i = y * m_columns + x, max = Math.Max(m_imageData[0][i], Math.Max(m_imageData[1][i], m_imageData[2][i]));
                        for (int c = 0; c < 3; ++c)
                        {
                            m_imageData[c][i] = (byte)(max == 0 ? 255 : m_imageData[c][i] * 255 / max);
                        }
                        m_imageData[3][i] = (byte)max;
                    }
                }
            }
            iFlattenedBitmap.UnlockBits();
        }

        // Event

        public event BelrorelImageChangeStateEventHandler Changed
        {
            add
            {
                if (iDisposed)
                {
                    throw new PsdFileDisposedException(iThisModule);
                }

                iChangedHandlers = (BelrorelImageChangeStateEventHandler)Delegate.Combine(iChangedHandlers, value);
            }
            remove
            {
                if (iDisposed)
                {
                    throw new PsdFileDisposedException(iThisModule);
                }

                iChangedHandlers = (BelrorelImageChangeStateEventHandler)Delegate.Remove(iChangedHandlers, value);
            }
        }

        // Triggers event
        protected void OnChanged(
            BelrorelImageChangeStateEventArgs ea
            )
        {
            if (iDisposed)
            {
                throw new PsdFileDisposedException(iThisModule);
            }

            if (iChangedHandlers != null)
            {
                iChangedHandlers(this, ea);
            }
        }

        public PsdFile(
            int width,
            int height,
            ColorModes colorMode
            )
        {
            if (iDisposed)
            {
                throw new PsdFileDisposedException(iThisModule);
            }

            iFlattenedBitmap = new DotNetBitmapWrapper(width, height);
            iFlattenedBitmap.Changed = AssignNewFlattenedDotNetBitmapWrapper;

            m_version = 1;
            m_depth = 8;
            m_columns = width;
            m_rows = height;
            m_colorMode = colorMode;
            m_channels = (short)(colorMode == ColorModes.Grayscale ? 1 : 3);
            m_layers = new List<Layer>();

            // Так как свойство Transforms, описанное ниже, вызывается в конструкторе класса PsdFile
            // ДО использования данного конструктора -
            // справедлива установка 32-битового поставщика трансформаторов в качестве поставщика по умолчанию
            Transforms.BitmapTransform.MarkAsFlattenedImageChanged();
        }
        
        #region PsdFile Load/Save Methods

        public void LoadPreviewFromFile(
            string fileName
        )
        {
            if (fileName == null || fileName.Length == 0)
            {
                return;
            }

            using (var stream = File.OpenRead(fileName))
            {
                BinaryReverseReader reader = new BinaryReverseReader(stream);
                PsdFileLoadStatus psdFileLoadStatus = new PsdFileLoadStatus();

                LoadHeader(reader);
                LoadColorModeData(reader);
                LoadImageResources(reader);
                LoadLayerAndMaskInfo(reader, psdFileLoadStatus, null);

            }
        }

        public PsdFileLoadStatus Load(
            string fileName,
            ProgressValueCallback progressCallback
        )
        {
            fAllLayersEffectHidden = false;

            if (fileName == null || fileName.Length == 0)
            {
                return null;
            }

            FileName = fileName;
            try
            {
                using (var stream = File.OpenRead(fileName))
                {
                    BinaryReverseReader reader = new BinaryReverseReader(stream);
                    PsdFileLoadStatus psdFileLoadStatus = iLoadStatus = new PsdFileLoadStatus();

                    LoadHeader(reader);
                    LoadColorModeData(reader);
                    LoadImageResources(reader);
                    LoadLayerAndMaskInfo(reader, psdFileLoadStatus, progressCallback);
                    LoadImage(reader);

                    return psdFileLoadStatus;
                }
            }
            catch (EndOfStreamException)
            {
                return null;
            }
        }

        public PsdFileLoadStatus Load(
            string fileName,
            Graphics gr,
            int previewWidth,
            int previewHeight,
            ProgressValueCallback progressCallback
        )
        {
            fAllLayersEffectHidden = false;

            if (fileName == null || fileName.Length == 0)
            {
                return null;
            }

            try
            {
                using (var stream = File.OpenRead(fileName))
                {
                    BinaryReverseReader reader = new BinaryReverseReader(stream);
                    PsdFileLoadStatus psdFileLoadStatus = iLoadStatus = new PsdFileLoadStatus();

                    LoadHeader(reader);
                    LoadColorModeData(reader);
                    LoadImageResources(reader);
                    LoadLayerAndMaskInfo(reader, gr, previewWidth, previewHeight, psdFileLoadStatus, progressCallback);
                    LoadImage(reader);

                    return psdFileLoadStatus;
                }
            }
            catch (EndOfStreamException e)
            {
                System.Windows.Forms.MessageBox.Show(
                        "EndOfStreamException while reading file in PsdFile.Load()\n\n" + e.StackTrace + e.Message,
                        PelsaNex.Utils.Constants.NameConstantsMessages.ProductNames.EAPName,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
            }

            return null;
        }

        private static void CodeImage(
            PsdFile psdFile,
            Bitmap bmp_source
        )
        {
        }

        public PsdFileLoadStatus Load(
            Stream stream,
            ProgressValueCallback progressCallback
        )
        {
            PsdFileLoadStatus psdFileLoadStatus = iLoadStatus = new PsdFileLoadStatus();
            try
            {

                BinaryReverseReader reader = new BinaryReverseReader(stream);

                LoadHeader(reader);
                LoadColorModeData(reader);
                LoadImageResources(reader);
                LoadLayerAndMaskInfo(reader, psdFileLoadStatus, progressCallback);
                LoadImage(reader);
                return psdFileLoadStatus;
            }
            catch (EndOfStreamException e)
            {
                System.Windows.Forms.MessageBox.Show(
                        "EndOfStreamException while reading file in PsdFile.Load()\n\n" + e.StackTrace + e.Message,
                        PelsaNex.Utils.Constants.NameConstantsMessages.ProductNames.EAPName,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
            }

            return null;
        }

        public void LoadPreviewFromStream(
            Stream stream
        )
        {
            BinaryReverseReader reader = new BinaryReverseReader(stream);
            PsdFileLoadStatus psdFileLoadStatus = new PsdFileLoadStatus();

            LoadHeader(reader);
            LoadColorModeData(reader);
            LoadImageResources(reader);
            LoadLayerAndMaskInfo(reader, psdFileLoadStatus, null);

        }


        public PsdFileLoadStatus Load(
            Stream stream,
            Graphics gr,
            int previewWidth,
            int previewHeight,
            ProgressValueCallback progressCallback
        )
        {
            fAllLayersEffectHidden = false;

            if (stream == null)
            {
                return null;
            }

            try
            {
                BinaryReverseReader reader = new BinaryReverseReader(stream);
                PsdFileLoadStatus psdFileLoadStatus = new PsdFileLoadStatus();

                LoadHeader(reader);
                LoadColorModeData(reader);
                LoadImageResources(reader);
                LoadLayerAndMaskInfo(reader, gr, previewWidth, previewHeight, psdFileLoadStatus, progressCallback);
                LoadImage_PreviewOnly(reader);
                return psdFileLoadStatus;
            }
            catch (EndOfStreamException e)
            {
                System.Windows.Forms.MessageBox.Show(
                        "EndOfStreamException while reading file in PsdFile.Load()\n\n" + e.StackTrace + e.Message,
                        PelsaNex.Utils.Constants.NameConstantsMessages.ProductNames.EAPName,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
            }

            return null;
        }


        private void DecodeFromLAB(
            DotNetBitmapWrapper bitmap,
            int width,
            int height
            )
        {
            if (ColorMode != ColorModes.Lab)
            {
                return;
            }

            byte[] lBuffer = m_imageData[0];
            byte[] aBuffer = m_imageData[1];
            byte[] bBuffer = m_imageData[2];

            for (int ry = 0; ry < height; ++ry)
            {
                for (int cx = 0; cx < width; ++cx)
                {
                    Color clr = ImageDecoder.LabToRGB(lBuffer[ry * width + cx], aBuffer[ry * width + cx], bBuffer[ry * width + cx]);

                    bitmap.SetPixel(cx, ry, clr);
                }
            }
        }

        private void DecodeFromIndexed(
            DotNetBitmapWrapper bitmap,
            int width,
            int height
            )
        {
            if (ColorMode != ColorModes.Indexed)
            {
                return;
            }

            byte[] buffer = m_imageData[0];
            int colorCount = ColorModeData.Length / 3;

            for (int ry = 0; ry < height; ++ry)
            {
                for (int cx = 0; cx < width; ++cx)
                {
                    int index = buffer[ry * width + cx];
                    Color clr = Color.FromArgb(ColorModeData[index], ColorModeData[index + colorCount], ColorModeData[index + 2 * colorCount]);

                    bitmap.SetPixel(cx, ry, clr);
                }
            }
        }

        private void DecodeFromMultichannel(
            DotNetBitmapWrapper bitmap,
            int width,
            int height
            )
        {
            if (ColorMode != ColorModes.Multichannel)
            {
                return;
            }

            for (int ry = 0; ry < height; ++ry)
            {
                for (int cx = 0; cx < width; ++cx)
                {
                    int r = 255, g = 255, b = 255;
                    int idx = ry * width + cx;

                    switch (m_channels)
                    {

                        case 1: // R
                            r = m_imageData[0][idx];
                            break;

                        case 2: // R, G
                            r = m_imageData[0][idx];
                            g = m_imageData[1][idx];
                            break;

                        default: // R, G, B, A...
                            r = m_imageData[0][idx];
                            g = m_imageData[1][idx];
                            b = m_imageData[2][idx];
                            break;
                    }

                    Color clr = Color.FromArgb(r, g, b);

                    bitmap.SetPixel(cx, ry, clr);
                }
            }
        }

        private void DecodeFromCMYK(
            DotNetBitmapWrapper bitmap,
            int width,
            int height
            )
        {
            if (ColorMode != ColorModes.CMYK)
            {
                return;
            }

            byte[] cBuffer = m_imageData[0];
            byte[] mBuffer = m_imageData[1];
            byte[] yBuffer = m_imageData[2];
            byte[] kBuffer = m_imageData[3];

            for (int ry = 0; ry < height; ++ry)
            {
                for (int cx = 0; cx < width; ++cx)
                {
                    // PSD keeps CMYK inverted (255 = no ink); CMYKToRGB takes ink amounts.
                    Color clr = ImageDecoder.CMYKToRGB((byte)~cBuffer[ry * width + cx], (byte)~mBuffer[ry * width + cx],
                    (byte)~yBuffer[ry * width + cx], (byte)~kBuffer[ry * width + cx]);

                    bitmap.SetPixel(cx, ry, clr);
                }
            }
        }

        private void DecodeFromGrayscale(
            DotNetBitmapWrapper bitmap,
            int width,
            int height
            )
        {
            if (!(   ColorMode == ColorModes.Grayscale
                  || ColorMode == ColorModes.Bitmap
                  || ColorMode == ColorModes.Duotone))
            {
                return;
            }

            byte[] buffer = m_imageData[0];

            for (int ry = 0; ry < height; ++ry)
            {
                for (int cx = 0; cx < width; ++cx)
                {
                    int i = buffer[ry * width + cx]; // the sample is the grey level, as the layers take it

                    Color clr = Color.FromArgb(i, i, i);

                    bitmap.SetPixel(cx, ry, clr);
                }
            }
        }

        private void DecodeFromRGB(
            DotNetBitmapWrapper bitmap,
            int width,
            int height
            )
        {
            if (ColorMode != ColorModes.RGB)
            {
                return;
            }

            byte[] rbuffer = m_imageData[0];
            byte[] gbuffer = m_imageData[1];
            byte[] bbuffer = m_imageData[2];

            for (int ry = 0; ry < height; ++ry)
            {
                for (int cx = 0; cx < width; ++cx)
                {
                    int r = rbuffer[ry * width + cx];
                    int g = gbuffer[ry * width + cx];
                    int b = bbuffer[ry * width + cx];

                    Color clr = Color.FromArgb(r, g, b);

                    bitmap.SetPixel(cx, ry, clr);
                }
            }
        }

        public DotNetBitmapWrapper LoadThumbnail(
            string fileName,
            out int originalWidth,
            out int originalHeight
        )
        {
            DotNetBitmapWrapper bitmap = null;

            originalWidth = 0;
            originalHeight = 0;

            if (fileName == null || fileName.Length == 0)
            {
                return null;
            }

            try
            {
                using (var stream = File.OpenRead(fileName))
                {
                    bitmap = LoadThumbnail(stream);
                }
                originalWidth = iOriginalSize.Width;
                originalHeight = iOriginalSize.Height;
            }
            catch (EndOfStreamException e)
            {
                System.Windows.Forms.MessageBox.Show(
                        "EndOfStreamException while reading file in PsdFile.LoadThumbnail()\n\n" + e.StackTrace + e.Message,
                        PelsaNex.Utils.Constants.NameConstantsMessages.ProductNames.EAPName,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
            }

            return bitmap;
        } // LoadThumbnail(string fileName, out int originalWidth, out int originalHeight)

        public DotNetBitmapWrapper LoadThumbnail(
            Stream stream,
            out int originalWidth,
            out int originalHeight
        )
        {
            DotNetBitmapWrapper bitmap = null;

            originalWidth = 0;
            originalHeight = 0;

            if (stream == null)
            {
                return null;
            }

            try
            {

                bitmap = LoadThumbnail(stream);
                originalWidth = iOriginalSize.Width;
                originalHeight = iOriginalSize.Height;
            }
            catch (EndOfStreamException e)
            {
                System.Windows.Forms.MessageBox.Show(
                        "EndOfStreamException while reading file in PsdFile.LoadThumbnail()\n\n" + e.StackTrace + e.Message,
                        PelsaNex.Utils.Constants.NameConstantsMessages.ProductNames.EAPName,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
            }

            return bitmap;
        } // LoadThumbnail(Stream stream, out int originalWidth, out int originalHeight)

        private DotNetBitmapWrapper LoadThumbnail(
            Stream stream
        )
        {
            DotNetBitmapWrapper bitmap = null;

            BinaryReverseReader reader = new BinaryReverseReader(stream);
            LoadHeader(reader);
            iOriginalSize = new Size(m_columns, m_rows);
            LoadColorModeData(reader);
            LoadImageResources(reader);

            // Check that the Image Resources don't contain an error.

            foreach (ImageResource imgRes in ImageResources)
            {
                if (imgRes.Data.Length == 0)
                {
                    return null;
                }
            }

            // Without a thumbnail resource the thumbnail is made from the composite image.
            if (!ImageResources.Exists(PSDBitmapProvider.IsThumbnailResource))
            {
                reader.BaseStream.Seek(ReadSectionLength(reader), SeekOrigin.Current);
                LoadImage(reader);
            }

            using (
                DotNetBitmapWrapper thumbnailBitmap = ((PSDBitmapProvider)BitmapProviderFactory.CreateProvider("PSDBitmapProvider")).LoadThumbnail(this, true)
                  )
            {
                // Store of sizes of the thumbnail (and not of an upcoming output image)
                // because the output image will differ in size.
                m_columns = thumbnailBitmap.Width;
                m_rows = thumbnailBitmap.Height;

                bitmap = new DotNetBitmapWrapper(thumbnailBitmap.Width, thumbnailBitmap.Height);
                bitmap.TransparentBackground = true;
                bitmap.WorkingBitmap = new Bitmap(thumbnailBitmap.WorkingBitmap);
            }

            return bitmap;
        }

        internal void Save(
            string fileName,
            bool autoDispose,
            PSDBitmapProvider psdProvider,
            ProgressValueCallback progressCallback
        )
        {
            using (FileStream fs = new FileStream(fileName, FileMode.Create))
            {
                Save(fs, autoDispose, psdProvider, progressCallback);
            }
        }

        internal void Save(
            Stream stream,
            bool autoDispose,
            PSDBitmapProvider psdProvider,
            ProgressValueCallback progressCallback
        )
        {
            if (stream == null)
            {
                return;
            }

            Save(stream, ImageCompression, autoDispose, psdProvider, progressCallback);
        }

        internal void Save(
            Stream stream,
            ImageCompression layerCompression,
            bool autoDispose,
            PSDBitmapProvider psdProvider,
            ProgressValueCallback progressCallback,
            int progressLimit = 100
        )
        {
            if (stream == null)
            {
                return;
            }

            if (iLayersChanged || m_imageData == null)
            {
                MergeLayers();
                CreateImageData();
            }

            BinaryReverseWriter writer = new BinaryReverseWriter(stream);
            SaveHeader(writer);
            SaveColorModeData(writer);
            SaveImageResources(writer);
            SaveLayerAndMaskInfo(writer, layerCompression, autoDispose, progressCallback);
            SaveImage(writer);
            writer.Flush();
        }

        internal void AnyLayer_Changed(
            object sender,
            BelrorelImageChangeStateEventArgs ea
        )
        {
            iLayersChanged = true;
            OnChanged(ea);
        }

        // Layers were added, removed or moved: the composite is made again from them.
        internal void LayersChanged(BelrorelImageChangeState state)
        {
            AnyLayer_Changed(this, new BelrorelImageChangeStateEventArgs(state));
        }

        // Draws the visible layers (with their opacity) over a transparent bitmap of the image size
        // and takes it as the flattened bitmap; with an edited layer (its bitmap and opacity in place
        // of the layer's own) the result is only returned.
        internal DotNetBitmapWrapper MergeLayers(int editedIndex = -1, DotNetBitmapWrapper edited = null, byte editedOpacity = 0)
        {
            if (m_layers == null || (m_layers.Count == 0 && iFlattenedBitmap != null))
            {
                return iFlattenedBitmap;
            }

            DotNetBitmapWrapper merged = new DotNetBitmapWrapper(m_columns, m_rows, PixelFormat.Format32bppArgb);
            using (Graphics g = merged.AcquireGraphics())
            {
                foreach (Layer layer in m_layers)
                {
                    if (!layer.Visible || layer.Rect.Width <= 0 || layer.Rect.Height <= 0)
                    {
                        continue;
                    }

                    ImageAttributes attributes = new ImageAttributes();
                    bool isEdited = m_layers.IndexOf(layer) == editedIndex;
                    attributes.SetColorMatrix(new ColorMatrix { Matrix33 = (isEdited ? editedOpacity : layer.Opacity) / 255f });
                    g.DrawImage((isEdited ? edited : layer.AsDotNetBitmapWrapper(false)).WorkingBitmap, layer.Rect, 0, 0, layer.Rect.Width, layer.Rect.Height, GraphicsUnit.Pixel, attributes);
                }
            }
            if (editedIndex >= 0)
            {
                return merged;
            }

            iFlattenedBitmap = merged;
            iFlattenedBitmap.Changed = AssignNewFlattenedDotNetBitmapWrapper;
            iLayersChanged = false;
            // The saved composite is made again from the new flattened bitmap.
            m_imageData = null;
            return merged;
        }

        // Draws the flattened image at x, y with the size width x height into bmp (a new bitmap of
        // that size when bmp is null).
        public void GetFlattenedBitmap(ref DotNetBitmapWrapper bmp, float x, float y, int width, int height)
        {
            if (iDisposed)
            {
                throw new PsdFileDisposedException(iThisModule);
            }

            if (iLayersChanged || iFlattenedBitmap == null)
            {
                MergeLayers();
            }

            if (bmp == null)
            {
                bmp = new DotNetBitmapWrapper(width, height, PixelFormat.Format32bppArgb);
            }

            iFlattenedBitmap.CopyTo(bmp, (int)x, (int)y, width, height);
        }

        #endregion
        #region PsdFile Properties

        public ITransformsProvider Transforms
        {
            get
            {
                if (iDisposed)
                {
                    throw new PsdFileDisposedException(iThisModule);
                }

                return this.fTransforms;
            }
            set
            {
                if (iDisposed)
                {
                    throw new PsdFileDisposedException(iThisModule);
                }

                if (value == null)
                {
                    return;
                }

                if (this.fTransforms != null)
                {
                    this.fTransforms.Dispose();
                }

                fTransforms = value;
            }
        }

        public int Width => m_columns;

        public int Height => m_rows;

        // The whole image as a layer (its rectangle).
        public Layer BaseLayer
        {
            get
            {
                if (iBaseLayer == null || iBaseLayer.Rect.Width != m_columns || iBaseLayer.Rect.Height != m_rows)
                {
                    iBaseLayer = new Layer(this) { Rect = new Rectangle(0, 0, m_columns, m_rows) };
                }

                return iBaseLayer;
            }
        }

        // The provider that holds this file.
        internal PSDBitmapProvider Linker { get; set; }

        // The file last loaded from.
        public string FileName { get; private set; }

        public ILoadStatus LoadStatus => iLoadStatus;

        // A feature of the file that is not supported: listed in the load status.
        internal void AddAlert(string feature)
        {
            if (iLoadStatus != null)
            {
                iLoadStatus.SetUnsupportedFeaturesMainMessage(ModuleData.FactorisedFieldStringValues.PsdFileContainsUnsupportedFeatures_WarningMessage);
                iLoadStatus.AddUnsupportedFeatureToTheList(feature);
            }
        }

        internal void GlobalDispose(bool disposing)
        {
            Dispose(disposing);
        }

        internal DotNetBitmapWrapper GetLayerBitmap(Layer layer, bool masked)
        {
            return layer.AsDotNetBitmapWrapper(masked);
        }

        // Lab a and b values: byte 0..255 stands for -128..127.
        internal static sbyte[] Global_Get0Until255WithoutSign()
        {
            sbyte[] values = new sbyte[256];
            for (int idx = 0; idx < 256; ++idx)
            {
                values[idx] = (sbyte)(idx - 128);
            }

            return values;
        }

        internal string ReadAsciiChars(BinaryReverseReader reader, int count)
        {
            return reader.ReadAsciiChars(count);
        }

        internal void WriteAsciiChars(BinaryReverseWriter writer, string s)
        {
            writer.WriteBytes(System.Text.Encoding.ASCII.GetBytes(s));
        }

        // A section length: 4 bytes, 8 in the large document format (version 2).
        internal long ReadSectionLength(BinaryReverseReader reader)
        {
            return m_version == 2 ? ((long)reader.ReadReverseInt32() << 32) | (UInt32)reader.ReadReverseInt32() : reader.ReadReverseInt32();
        }

        // A Pascal string padded (with its length byte) to a multiple of padding.
        internal string ReadPascalString(BinaryReverseReader reader, int padding)
        {
            int length = reader.ReadByte();
            string s = reader.ReadAsciiChars(length);
            reader.ReadBytes((padding - (length + 1) % padding) % padding);
            return s;
        }

        internal void WritePascalString(BinaryReverseWriter writer, string s, int padding)
        {
            s = s ?? string.Empty;
            if (s.Length > 255)
            {
                s = s.Substring(0, 255);
            }

            writer.WritePascalString(s);
            writer.WriteBytes(new byte[(padding - (s.Length + 1) % padding) % padding]);
        }

        public short Version
        {
            get
            {
                if (iDisposed)
                {
                    throw new PsdFileDisposedException(iThisModule);
                }

                return m_version;
            }
        }

        public short Channels
        {
            get
            {
                if (iDisposed)
                {
                    throw new PsdFileDisposedException(iThisModule);
                }

                return m_channels;
            }
            set
            {
                if (iDisposed)
                {
                    throw new PsdFileDisposedException(iThisModule);
                }

                m_channels = value;
            }
        }

        public int Rows
        {
            get
            {
                if (iDisposed)
                {
                    throw new PsdFileDisposedException(iThisModule);
                }

                return m_rows;
            }
            set
            {
                if (iDisposed)
                {
                    throw new PsdFileDisposedException(iThisModule);
                }

                m_rows = value;
            }
        }

        public int Columns
        {
            get
            {
                if (iDisposed)
                {
                    throw new PsdFileDisposedException(iThisModule);
                }

                return m_columns;
            }
            set
            {
                if (iDisposed)
                {
                    throw new PsdFileDisposedException(iThisModule);
                }

                m_columns = value;
            }
        }

        public bool AllLayersEffectHidden
        {
            get
            {
                if (iDisposed)
                {
                    throw new PsdFileDisposedException(iThisModule);
                }

                return fAllLayersEffectHidden;
            }
            set
            {
                if (iDisposed)
                {
                    throw new PsdFileDisposedException(iThisModule);
                }

                fAllLayersEffectHidden = value;
            }
        }

        // Bytes of a channel sample in the file: 16-bit files keep the high byte of each.
        internal int BytesPerSample => m_depth == 16 ? 2 : 1;

        public int Depth
        {
            get
            {
                if (iDisposed)
                {
                    throw new PsdFileDisposedException(iThisModule);
                }

                return m_depth;
            }
            set
            {
                if (iDisposed)
                {
                    throw new PsdFileDisposedException(iThisModule);
                }

                m_depth = value;
            }
        }

        public ColorModes ColorMode
        {
            get
            {
                if (iDisposed)
                {
                    throw new PsdFileDisposedException(iThisModule);
                }

                return m_colorMode;
            }
            set
            {
                if (iDisposed)
                {
                    throw new PsdFileDisposedException(iThisModule);
                }

                m_colorMode = value;
            }
        }

        #endregion
        #region File Section Load/Save Methods

        private void LoadHeader(BinaryReverseReader reader)
        {
            UInt32 signature = (UInt32)reader.ReadReverseInt32();
            if (signature != 0x38425053)
            {
#if !BELROREL_LIBR_PORTABLE
                string message = string.Concat(StringServicesHelper.BadFileFormat, PelsaNex.Utils.ExceptionExtensions.StringServicesHelper.P1Spd);
                
                throw new PsdFileLoadException(iThisModule, message);
#else
                return;
#endif
            }

            short version = reader.ReadReverseInt16();
            if (version != 1 && version != 2)
            {
#if !BELROREL_LIBR_PORTABLE
                string message = string.Concat(StringServicesHelper.BadFileVersionForFormat, PelsaNex.Utils.ExceptionExtensions.StringServicesHelper.P1Spd);
                
                throw new PsdFileLoadException(iThisModule, message);
#else
                return;
#endif
            }

            reader.ReadBytes(6); // Reserved	

            short channels = reader.ReadReverseInt16();
            int rows = reader.ReadReverseInt32();
            int columns = reader.ReadReverseInt32();

            // Channel count and image dimensions allowed by the PSD/PSB format.
            const short maxChannels = 56;
            const int maxDimension = 300000;
            if (channels < 1 || channels > maxChannels
                || rows < 0 || rows > maxDimension
                || columns < 0 || columns > maxDimension)
            {
#if !BELROREL_LIBR_PORTABLE
                string message = string.Concat(StringServicesHelper.BadFileFormat, PelsaNex.Utils.ExceptionExtensions.StringServicesHelper.P1Spd);
                
                throw new PsdFileLoadException(iThisModule, message);
#else
                return;
#endif
            }

            m_version = version;
            m_channels = channels;
            m_rows = rows;
            m_columns = columns;
            m_depth = reader.ReadReverseInt16();
            m_colorMode = (ColorModes)reader.ReadReverseInt16();

        }

        private void SaveHeader(
            BinaryReverseWriter writer
            )
        {
            const UInt32 signature = 0x38425053;
            writer.WriteReverseInt32((Int32)signature);

            writer.WriteReverseInt16(1); // the sections are written with the lengths of version 1, whatever m_version the file had

            byte[] reserved = new byte[6] { 0, 0, 0, 0, 0, 0 };
            writer.WriteBytes(reserved);

            writer.WriteReverseInt16(m_channels);
            writer.WriteReverseInt32(m_rows);
            writer.WriteReverseInt32(m_columns);
            writer.WriteReverseInt16(8); // the planes are kept 8 bits a sample, whatever m_depth the file had
            writer.WriteReverseInt16((short)m_colorMode);
        }

        private void LoadColorModeData(BinaryReverseReader reader)
        {
            Int32 length = reader.ReadReverseInt32();

            if (ColorMode != ColorModes.Indexed && ColorMode != ColorModes.Duotone)
            {
                // Skip over ColorModeData since we don't know what's in it.
                reader.ReadBytes(length);
                return;
            }

            ColorModeData = reader.ReadBytes(length);
        }

        private void SaveColorModeData(
            BinaryReverseWriter writer
            )
        {
            if (ColorModeData == null)
            {
                writer.WriteReverseInt32(0);
                return;
            }

            writer.WriteReverseInt32(ColorModeData.Length);
            writer.WriteBytes(ColorModeData);
        }

        // Image resource data, including Image resource blocks.
        public List<ImageResource> ImageResources => m_imageResources;

        private static bool IsResolutionInfo(
            ImageResource res
            )
        {
            return res.ResourceID == (short)ImageResourceType.ResolutionInfo;
        }

        public ResolutionInfo Resolution
        {
            get
            {
                if (iDisposed)
                {
                    throw new PsdFileDisposedException(iThisModule);
                }

                IEnumerable<ImageResource> iter = m_imageResources.Where(IsResolutionInfo);
                System.Diagnostics.Debug.Assert(iter.Count() <= 1);

                using (IEnumerator<ImageResource> irEnum = iter.GetEnumerator())
                {
                    ImageResource res = null;

                    if (irEnum.MoveNext())
                    {
                        res = irEnum.Current;
                        if (res == null)
                        {
                            return BelrorelImageResolutionInfo.GetDefaultResolutionInfo();
                        }
                    }
                    else
                    {
                        return BelrorelImageResolutionInfo.GetDefaultResolutionInfo();
                    }

                    System.Diagnostics.Debug.Assert(res != null);
                    return BelrorelImageResolutionInfo.GetResolutionInfo(res);
                }
            }
            set
            {
                if (iDisposed)
                {
                    throw new PsdFileDisposedException(iThisModule);
                }

                IEnumerable<ImageResource> iter = m_imageResources.Where(IsResolutionInfo);
                System.Diagnostics.Debug.Assert(iter.Count() <= 1);

                using (IEnumerator<ImageResource> irEnum = iter.GetEnumerator())
                {
                    if (!irEnum.MoveNext())
                    {
                        return;
                    }
                }

                int idx = 0;
                for (; idx < m_imageResources.Count; ++idx)
                {
                    if (!IsResolutionInfo(m_imageResources[idx]))
                    {
                        continue;
                    }

                    break;
                }
                m_imageResources[idx] = value.AsImageResource();
            }
        }

        private void LoadImageResources(BinaryReverseReader reader)
        {
            Int32 length = reader.ReadReverseInt32();

            ImageResource res;
            while (length > 0)
            {
                res = new ImageResource(reader);
                length -= res.ResourceBlockSize;
                m_imageResources.Add(res);
            }
        }

        private void SaveImageResources(BinaryReverseWriter writer)
        {
            if (m_imageResources == null)
            {
                writer.WriteReverseInt32(0);
                return;
            }

            int length = 0;
            foreach (ImageResource res in m_imageResources)
            {
                length += res.ResourceBlockSize;
            }

            // Image resources automatically aligned (by 2).
            writer.WriteReverseInt32(length);

            foreach (ImageResource res in m_imageResources)
            {
                res.Write(writer);
            }
        }

        // Layers and layer masks of the Psd file
        public List<Layer> Layers => m_layers;

        // Psd absolute alpha indicator
        public bool AbsoluteAlpha
        {
            get
            {
                if (iDisposed)
                {
                    throw new PsdFileDisposedException(iThisModule);
                }

                return m_absoluteAlpha;
            }
            set
            {
                if (iDisposed)
                {
                    throw new PsdFileDisposedException(iThisModule);
                }

                m_absoluteAlpha = value;
            }
        }

        // Both Layers and Masks are stored here
        private void LoadLayerAndMaskInfo(BinaryReverseReader reader, PsdFileLoadStatus loadStatus, ProgressValueCallback progressCallback)
        {
            m_layers = new List<Layer>();
            GlobalLayerMaskData = null;

            Int64 length = ReadSectionLength(reader);
            if (length <= 0)
            {
                return;
            }
            long origPos = reader.BaseStream.Position;

            LoadLayers(reader, loadStatus, progressCallback);

            if (loadStatus.UnsupportedFeaturesPresent)
            {
                reader.BaseStream.Seek(origPos + length, SeekOrigin.Begin);
                return; // Layers and Masks may serve in this case as an excuse only.
            }

            LoadGlobalLayerMask(reader);

            origPos += length;
            if (reader.BaseStream.Position != origPos)
            {
                reader.BaseStream.Seek(origPos, SeekOrigin.Begin);
            }
        }

        private void LoadLayerAndMaskInfo_PreviewOnly(BinaryReverseReader reader)
        {
            m_layers = new List<Layer>();
            GlobalLayerMaskData = null;

            Int64 length = ReadSectionLength(reader);
            if (length <= 0)
            {
                return;
            }
            long origPos = reader.BaseStream.Position;

            LoadLayers(reader, null, 0, 0, new PsdFileLoadStatus(), null);

            GlobalLayerMaskData = null;

            origPos += length;
            if (reader.BaseStream.Position != origPos)
            {
                reader.BaseStream.Seek(origPos, SeekOrigin.Begin);
            }
        }

        // Both Layers and Masks are stored here
        private void LoadLayerAndMaskInfo(BinaryReverseReader reader, Graphics gr, int previewWidth, int previewHeight, PsdFileLoadStatus loadStatus, ProgressValueCallback progressCallback)
        {
            m_layers = new List<Layer>();
            GlobalLayerMaskData = null;

            Int64 length = ReadSectionLength(reader);
            if (length <= 0)
            {
                return;
            }
            long origPos = reader.BaseStream.Position;

            LoadLayers(reader, gr, previewWidth, previewHeight, loadStatus, progressCallback);
            if (loadStatus.UnsupportedFeaturesPresent)
            {
                reader.BaseStream.Seek(origPos + length, SeekOrigin.Begin);
                return; // Layers and Masks may serve in this case as an excuse only.
            }

            LoadGlobalLayerMask(reader);

            origPos += length;
            if (reader.BaseStream.Position != origPos)
            {
                reader.BaseStream.Seek(origPos, SeekOrigin.Begin);
            }
        }

        private void SaveLayerAndMaskInfo(BinaryReverseWriter writer, ImageCompression layerCompression, bool autoDispose, ProgressValueCallback progressCallback)
        {
            MemoryStream memstream = new MemoryStream();
            BinaryReverseWriter tempWriter = new BinaryReverseWriter(memstream);
            SaveLayers(tempWriter, layerCompression, autoDispose, progressCallback);
            SaveGlobalLayerMask(tempWriter);

            Int32 length = (int)memstream.Length; // 0 is okay

            writer.WriteReverseInt32(length);

            byte[] layerAndMaskData = memstream.ToArray();
            writer.WriteBytes(layerAndMaskData);
        }

        private void LoadLayers(BinaryReverseReader reader, PsdFileLoadStatus loadStatus, ProgressValueCallback progressCallback)
        {
            Int64 length = ReadSectionLength(reader);
            if (length <= 0)
            {
                return;
            }

            long origPos = reader.BaseStream.Position;

            Int16 numLayers = reader.ReadReverseInt16();
            bool firstAlphaIsTransparency = (numLayers < 0);
            numLayers = Math.Abs(numLayers);

            for (int idx = 0; idx < numLayers; idx++)
            {
                Layer layer = new Layer(reader, this, loadStatus);
                layer.Changed += AnyLayer_Changed;

                m_layers.Add(layer);
                if (loadStatus.UnsupportedFeaturesPresent)
                {
                    return; // Layers may serve in this case as an excuse only.
                }

                if (progressCallback != null)
                {
                    progressCallback(length, idx, 0);
                }
            }

            for (int idx = 0; idx < numLayers; idx++)
            {
                m_layers[idx].ReadPixelData(reader);
                if (loadStatus.UnsupportedFeaturesPresent)
                {
                    return; // Layers may serve in this case as an excuse only.
                }

                if (progressCallback != null)
                {
                    progressCallback(length, reader.BaseStream.Position - origPos, 0);
                }
            }

            origPos += length;
            if (reader.BaseStream.Position != origPos)
            {
                reader.BaseStream.Seek(origPos, SeekOrigin.Begin);
            }
        }

        private void LoadLayers(BinaryReverseReader reader, Graphics gr, int previewWidth, int previewHeight, PsdFileLoadStatus loadStatus, ProgressValueCallback progressCallback)
        {
            Int64 length = ReadSectionLength(reader);
            if (length <= 0)
            {
                return;
            }

            long origPos = reader.BaseStream.Position;

            Int16 numLayers = reader.ReadReverseInt16();
            bool firstAlphaIsTransparency = (numLayers < 0);
            numLayers = Math.Abs(numLayers);

            for (int idx = 0; idx < numLayers; idx++)
            {
                Layer layer = new Layer(reader, this, loadStatus);
                layer.Changed += AnyLayer_Changed;

                m_layers.Add(layer);
                if (loadStatus.UnsupportedFeaturesPresent)
                {
                    return; // Layers may serve in this case as an excuse only.
                }

                if (progressCallback != null)
                {
                    progressCallback(length, idx, 0);
                }
            }

            for (int idx = 0; idx < numLayers; idx++)
            {
                m_layers[idx].ReadPixelData(reader);
                if (loadStatus.UnsupportedFeaturesPresent)
                {
                    return; // Layers may serve in this case as an excuse only.
                }

                if (progressCallback != null)
                {
                    progressCallback(length, reader.BaseStream.Position - origPos, 0);
                }
            }

            origPos += length;
            if (reader.BaseStream.Position != origPos)
            {
                reader.BaseStream.Seek(origPos, SeekOrigin.Begin);
            }
        }

        private void SaveLayers(BinaryReverseWriter writer, ImageCompression layerCompression, bool autoDispose, ProgressValueCallback progressCallback)
        {
            MemoryStream memstream = new MemoryStream();
            BinaryReverseWriter tempWriter = new BinaryReverseWriter(memstream);

            // No transaparency.
            tempWriter.WriteReverseInt16((Int16)m_layers.Count);

            for (int idx = 0; idx < m_layers.Count; ++idx)
            {
                m_layers[idx].Save(tempWriter);
            }

            for (int idx = 0; idx < m_layers.Count; ++idx)
            {
                m_layers[idx].WritePixelData(tempWriter, layerCompression);
            }

            // The layer info length is rounded up to an even number of bytes.
            if (memstream.Length % 2 == 1)
            {
                tempWriter.Write((byte)0);
            }

            Int32 length = (int)memstream.Length; // 0 is okay

            writer.WriteReverseInt32(length);

            byte[] layerData = memstream.ToArray();
            writer.WriteBytes(layerData);
        }

        // Global Mask Info section

        private void LoadGlobalLayerMask(BinaryReverseReader reader)
        {
            Int32 length = reader.ReadReverseInt32();
            if (length <= 0)
            {
                return;
            }

            // For now we're gonna skip over this since we don't know what it is
            // But we need to read it or we won't end up at the right place!!
            GlobalLayerMaskData = reader.ReadBytes(length);
        }

        private void SaveGlobalLayerMask(BinaryReverseWriter writer)
        {
            if (GlobalLayerMaskData == null)
            {
                writer.WriteReverseInt32(0);
                return;
            }

            writer.WriteReverseInt32(GlobalLayerMaskData.Length);
            writer.WriteBytes(GlobalLayerMaskData);
        }

        public byte[][] ImageData
        {
            get
            {
                if (iDisposed)
                {
                    throw new PsdFileDisposedException(iThisModule);
                }

                return m_imageData;
            }
            set
            {
                if (iDisposed)
                {
                    throw new PsdFileDisposedException(iThisModule);
                }

                if (value == null)
                {
                    return;
                }

                m_imageData = value;
            }
        }

        public ImageCompression ImageCompression
        {
            get
            {
                if (iDisposed)
                {
                    throw new PsdFileDisposedException(iThisModule);
                }

                return m_imageCompression;
            }
            set
            {
                if (iDisposed)
                {
                    throw new PsdFileDisposedException(iThisModule);
                }

                m_imageCompression = value;
            }
        }

        private void LoadImage(BinaryReverseReader reader)
        {
            m_imageCompression = (ImageCompression)reader.ReadReverseInt16();

            switch (m_imageCompression)
            {
                case ImageCompression.Raw:
                    m_imageData = new byte[m_channels][];
                    for (int c = 0; c < m_channels; ++c)
                    {
                        m_imageData[c] = ImageCompressionExtensions.HighBytes(reader.ReadBytesExactly(m_columns * m_rows * BytesPerSample), BytesPerSample);
                    }
                    DecodeImageData();
                    break;


                case ImageCompression.Rle:
                    LoadImageDataRLE(reader);
                    DecodeImageData();
                    break;

                default:
                    // Only some optimal color images are supported.
#if !BELROREL_LIBR_PORTABLE
                    throw new PsdFileLoadException(iThisModule, PsdFileInvalidColorMode_ErrorMessage);
#else
                    return;
#endif
            }
        }

        private void LoadImage_PreviewOnly(BinaryReverseReader reader)
        {
            m_imageCompression = (ImageCompression)reader.ReadReverseInt16();
        }

        private void LoadImageDataRLE(BinaryReverseReader reader)
        {
            // Row byte counts take 2 bytes each, 4 in the large document format (version 2).
            long byteCountsLength = (long)m_channels * m_rows * (m_version == 2 ? sizeof(Int32) : sizeof(Int16));
            if (m_channels < 0 || m_rows < 0
                || (reader.BaseStream.CanSeek && byteCountsLength > reader.BaseStream.Length - reader.BaseStream.Position))
            {
                throw new EndOfStreamException();
            }

            Int32[] byteCounts = new Int32[m_channels * m_rows];
            for (int c = 0; c < m_channels; ++c)
            {
                for (int j = 0; j < m_rows; ++j)
                {
                    byteCounts[c * m_rows + j] = m_version == 2 ? reader.ReadReverseInt32() : (UInt16)reader.ReadReverseInt16();
                }
            }

            m_imageData = new byte[m_channels][];

            for (int c = 0; c < m_channels; ++c)
            {
                m_imageData[c] = new byte[m_columns * m_rows];
                for (int j = 0; j < m_rows; ++j)
                {
                    Int32 byteCount = byteCounts[c * m_rows + j];

                    byte[] packedRow = reader.ReadBytesExactly(byteCount);

                    byte[] row = ImageCompressionExtensions.HighBytes(ImageCompressionExtensions.DecodeRLE(packedRow, m_columns * BytesPerSample), BytesPerSample);

                    row.CopyTo(m_imageData[c], j * m_columns);
                }
            }
        }

        // The flattened bitmap of the image data planes, by colour mode.
        private void DecodeImageData()
        {
            iFlattenedBitmap = new DotNetBitmapWrapper(m_columns, m_rows);
            iFlattenedBitmap.LockBits();
            DecodeFromRGB(iFlattenedBitmap, m_columns, m_rows);
            DecodeFromGrayscale(iFlattenedBitmap, m_columns, m_rows);
            DecodeFromCMYK(iFlattenedBitmap, m_columns, m_rows);
            DecodeFromLAB(iFlattenedBitmap, m_columns, m_rows);
            DecodeFromIndexed(iFlattenedBitmap, m_columns, m_rows);
            DecodeFromMultichannel(iFlattenedBitmap, m_columns, m_rows);
            iFlattenedBitmap.UnlockBits();
            iFlattenedBitmap.Changed = AssignNewFlattenedDotNetBitmapWrapper;
        }

        private void SaveImage(BinaryReverseWriter writer)
        {
            m_imageCompression = ImageCompression.Rle;

            if (m_imageData == null)
            {
                writer.WriteReverseInt16((Int16)ImageCompression.Raw);

                byte[] dummyImageData = new byte[m_columns * m_rows];
                for (int idx = 0; idx < m_columns * m_rows; ++idx)
                {
                    dummyImageData[idx] = (((idx / m_columns) % 8 == 0) || ((idx % m_columns) % 8 == 0)) ? (byte)0 : (byte)255;
                }

                // One plane for each channel the header counts.
                for (int c = 0; c < m_channels; ++c)
                {
                    writer.WriteBytes(dummyImageData);
                }

                return;
            }

            switch (m_imageCompression)
            {
                case ImageCompression.Raw:
                    writer.WriteReverseInt16((Int16)ImageCompression.Raw);
                    foreach (byte[] plane in m_imageData)
                    {
                        writer.WriteBytes(plane);
                    }
                    break;

                case ImageCompression.Rle:
                    SaveImageRLE(writer);
                    break;
            }
        }

        // Row byte counts of all channels, then the PackBits rows of all channels.
        private void SaveImageRLE(BinaryReverseWriter writer)
        {
            writer.WriteReverseInt16((Int16)ImageCompression.Rle);

            byte[][] planes = new byte[m_channels][];
            for (int c = 0; c < m_channels; ++c)
            {
                planes[c] = ImageCompressionExtensions.EncodeRLEPlane(m_imageData[c], m_columns, m_rows);
                writer.Write(planes[c], 0, m_rows * 2);
            }

            for (int c = 0; c < m_channels; ++c)
            {
                writer.Write(planes[c], m_rows * 2, planes[c].Length - m_rows * 2);
            }
        }

        #endregion // PsdFile Methods
        #region Translation

        private string PsdFileInvalidColorMode_ErrorMessage
        {
            get
            {
                return Get_PsdFileUnsupportedColorMode_ErrorMessage(m_colorMode.ToString("G"));
            }
        }

        private string Get_PsdFileUnsupportedColorMode_ErrorMessage(
            string colorMode
            ) => string.Format(PelsaNex.ImageProcessor.Properties.Resources.ResourceManager.GetString("PsdFileUnsupportedColorMode_ErrorMessage", PelsaNex.ImageProcessor.Properties.Resources.Culture), colorMode);

        #endregion  // Translation
    } // PsdFile
} // PelsaNex.ImageProcessor.PhotoshopFile
