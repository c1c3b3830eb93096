using System;
using System.Drawing.Drawing2D;
using System.IO;
using PelsaNex.Controls.Containers;
using PelsaNex.ImageProcessor;
using PelsaNex.ImageProcessor.Bitmaps;
using PelsaNex.Utils.Design;

namespace EventAlbumMaker
{
    /// <summary>
    /// Names of the files the export and unlock forms write.
    /// </summary>
    public static class Exporter
    {
        /// <summary>The page's file name, without the encryption suffix, in the destination directory.</summary>
        public static string ConstExportedFileName(string sourceFile, string destinationDirectory)
        {
            string name = Path.GetFileName(sourceFile);
            if (name.EndsWith(Save.ENCRYPTED, StringComparison.OrdinalIgnoreCase))
                name = name.Substring(0, name.Length - Save.ENCRYPTED.Length);
            return Path.Combine(destinationDirectory, name);
        }
    }

    /// <summary>
    /// Loading of album pages, whether the album keeps them encrypted or not.
    /// </summary>
    public static class ImageProcess
    {
        /// <summary>
        /// Loads a page file; an encrypted one (with the encryption suffix) is decrypted in memory
        /// when decrypt is set.
        /// </summary>
        public static BelrorelBitmap LoadPage(string sourceFile, CoreControl coreControl, bool decrypt)
        {
            var bmp = new BelrorelBitmap();
            if (decrypt && sourceFile.EndsWith(Save.ENCRYPTED, StringComparison.OrdinalIgnoreCase))
                using (Stream plain = Decryptor.LoadAndDecrypt(sourceFile))
                    bmp.LoadFromStream(plain, sourceFile.Substring(0, sourceFile.Length - Save.ENCRYPTED.Length), null);
            else
                bmp.LoadFromFile(sourceFile);
            return bmp;
        }
    }
}

namespace PelsaNex.ImageProcessor.Bitmaps
{
    /// <summary>
    /// Resampling settings of the image code.
    /// </summary>
    public static class ColorFormatHelper
    {
        public const InterpolationMode MaxResizeQuality = InterpolationMode.HighQualityBicubic;
    }
}
