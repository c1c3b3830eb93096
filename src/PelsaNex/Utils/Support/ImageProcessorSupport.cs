using System;
using System.Drawing.Imaging;
using System.IO;

namespace PelsaNex.Utils
{
    /// <summary>
    /// Debug messages of the libraries, written to the program log.
    /// </summary>
    public static partial class Debug
    {
        public static void Message(string message)
        {
            PelsaNex.Utils.Debugging.Logger.AddString(message);
        }

        public static void NotImplementedYet(Type type)
        {
            throw new NotImplementedException(type.FullName);
        }
    }

    /// <summary>
    /// Unsafe helpers.
    /// </summary>
    public static class CSUtil
    {
        public static class MiscUnsafe
        {
            public static unsafe void MemCopy(byte* dst, byte* src, int count)
            {
                Buffer.MemoryCopy(src, dst, count, count);
            }
        }
    }
}

namespace PelsaNex.Utils.IO
{
    /// <summary>
    /// A file that is about to be written: its folder is made when missing.
    /// </summary>
    public class NeedFile
    {
        public NeedFile(string fullPath)
        {
            FullPath = Path.GetFullPath(fullPath);
            Directory.CreateDirectory(Path.GetDirectoryName(FullPath));
        }

        public string FullPath { get; private set; }
    }
}

namespace PelsaNex.Utils.Constants.NameConstantsMessages
{
    public static class ProductNames
    {
        public static string EAPName { get { return nameof(EAPName); } }
    }
}

namespace PelsaNex.Utils.Constants.RegularExpressionConstants
{
    public static class RegularExpressionConstants
    {
        public static string ParameterFolderPartRegularExpression { get { return nameof(ParameterFolderPartRegularExpression); } }
    }
}

namespace PelsaNex.Utils.ExceptionExtensions
{
    public static class StringServicesHelper
    {
        public static string P1Module { get { return nameof(P1Module); } }
        public static string P1Spd { get { return nameof(P1Spd); } }
        public static string BadFileFormat { get { return nameof(BadFileFormat); } }
        public static string BadFileVersionForFormat { get { return nameof(BadFileVersionForFormat); } }
    }
}

namespace PelsaNex.Log
{
    /// <summary>
    /// Log and pixel-trace hooks of the image library; they write to the program log.
    /// </summary>
    public static class BelrorelManager
    {
        public static PelsaNex.ImageProcessor.BelrorelPixelFormat Global_FromPixelFormatX(PixelFormat pf)
        {
            return PelsaNex.ImageProcessor.Bitmaps.DotNetBitmapWrapper.FromPixelFormat(pf);
        }

        public static class Log
        {
            public static void GlobalDispose(string text, object owner, object disposed)
            {
            }

            public static void Error(string source, string text)
            {
                PelsaNex.Utils.Debugging.Logger.AddString(source + ": " + text);
            }

            public static void Exception(string source, Exception e)
            {
                Error(source, e.ToString());
            }

            /// <summary>
            /// An alert about a file: written to the log and listed in the load status of the PSD file.
            /// </summary>
            public static void PutAlert(PelsaNex.Utils.ModuleData module, string text, object file)
            {
                PelsaNex.Utils.Debugging.Logger.AddString(module, text);
                PelsaNex.ImageProcessor.PhotoshopFile.PsdFile psdFile = file as PelsaNex.ImageProcessor.PhotoshopFile.PsdFile;
                if (psdFile != null)
                    psdFile.AddAlert(text);
            }

            public static _BELROREL_PixelPlace_Clean PixelPlace_GetNew(string name, string group)
            {
                return new _BELROREL_PixelPlace_Clean();
            }

            public static void PixelPlace_Show(_BELROREL_PixelPlace_Clean pp)
            {
            }

            public static _BELROREL_GoToTag_Variables GoToTag_GetNew()
            {
                return new _BELROREL_GoToTag_Variables();
            }

            public static void GoToTag(_BELROREL_PixelPlace_Clean pp, string tag, int y, _BELROREL_GoToTag_Variables pk)
            {
            }
        }
    }

    /// <summary>
    /// Trace hooks: the fields are not kept.
    /// </summary>
    public class _BELROREL_PixelPlace_Clean
    {
        public void LogFieldAdd(string name, object value)
        {
        }
    }

    public class _BELROREL_GoToTag_Variables
    {
        public void FieldAdd(string name, object value)
        {
        }
    }

    /// <summary>
    /// Texts kept out of the code pass through unchanged.
    /// </summary>
    public static class launcher
    {
        public static string Factorise(string text, PelsaNex.Utils.ModuleData module)
        {
            return text;
        }
    }
}
