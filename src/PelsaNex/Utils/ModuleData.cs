using System;
using System.Drawing;
using System.IO;
using System.Reflection;

namespace PelsaNex.Utils
{
    /// <summary>
    /// Name, assembly and version of a program module, as the logs and messages name it.
    /// </summary>
    public class ModuleData
    {
        public ModuleData()
        {
        }

        /// <summary>
        /// The module that holds the owner's type.
        /// </summary>
        public ModuleData(object owner)
        {
            Assembly owningAssembly = owner.GetType().Assembly;
            Module = owner.GetType().FullName;
            Assembly = owningAssembly.GetName().Name;
            Version = owningAssembly.GetName().Version.ToString();
            FullFilePath = owningAssembly.Location;
        }

        public ModuleData(string module, string assembly)
            : this(module, assembly, null)
        {
        }

        public ModuleData(string module, string assembly, string version)
        {
            Module = module;
            Assembly = assembly;
            Version = version;
        }

        public string Module { get; set; }
        public string Assembly { get; set; }
        public string Version { get; set; }
        public string FullFilePath { get; set; }
        public Icon Icon { get; set; }

        public override string ToString()
        {
            return Module + " " + Assembly + " " + Version;
        }

        /// <summary>
        /// Messages kept out of the code; each returns its own name.
        /// </summary>
        public static class FactorisedFieldStringValues
        {
            public static string PsdFileContainsUnsupportedFeatures_WarningMessage { get { return nameof(PsdFileContainsUnsupportedFeatures_WarningMessage); } }
            public static string Layer_NOT_NORMAL_Message { get { return nameof(Layer_NOT_NORMAL_Message); } }
            public static string Layer_Effect_Message { get { return nameof(Layer_Effect_Message); } }
            public static string LayerChannelInvalidCompression_ErrorMessage { get { return nameof(LayerChannelInvalidCompression_ErrorMessage); } }
            public static string LayerChannelInvalidID_ErrorMessage { get { return nameof(LayerChannelInvalidID_ErrorMessage); } }
            public static string MaskDefaultColorNotZero_WarningMessage { get { return nameof(MaskDefaultColorNotZero_WarningMessage); } }
            public static string CompValue_MFXS { get { return nameof(CompValue_MFXS); } }

            /// <summary>
            /// PSD blend-mode key of a normal layer (a format fact).
            /// </summary>
            public static string DefValue_BlendModeKey { get { return "norm"; } }
            public static string CompValue_Norm { get { return "norm"; } }

            public static string Global_GetInsufficientMemoryForBitmapCreate_ErrorMessage(ModuleData module, int width, int height)
            {
                return nameof(Global_GetInsufficientMemoryForBitmapCreate_ErrorMessage);
            }
        }

        /// <summary>
        /// Log texts kept out of the code; each returns its own name.
        /// </summary>
        public static class FactorisedLogStringValues
        {
            public static string pp_Layer_Name_DecodeImage { get { return nameof(pp_Layer_Name_DecodeImage); } }
        }
    }

    /// <summary>
    /// What a load found: unsupported features are listed, not thrown.
    /// </summary>
    public interface ILoadStatus
    {
        bool UnsupportedFeaturesPresent { get; }
        string UnsupportedFeaturesMainMessage { get; }
        System.Collections.Generic.List<string> UnsupportedFeaturesList { get; }
    }

    /// <summary>
    /// Stopwatch that starts when it is made.
    /// </summary>
    public class PerformanceTimer
    {
        private readonly System.Diagnostics.Stopwatch iStopwatch = System.Diagnostics.Stopwatch.StartNew();

        public double TotalMilliseconds
        {
            get { return iStopwatch.Elapsed.TotalMilliseconds; }
        }

        public void Restart()
        {
            iStopwatch.Reset();
            iStopwatch.Start();
        }
    }

    /// <summary>
    /// Folders and mode of the installed program.
    /// </summary>
    public static class MakerDirectories
    {
        /// <summary>
        /// True in a production build; this build is not one.
        /// </summary>
        public static bool ProductionMode { get; set; }
    }
}

namespace PelsaNex.Utils.CommonDelegates
{
    /// <summary>
    /// Progress of a long job: maximum, current value and an extra value of the caller's.
    /// </summary>
    public delegate void ProgressValueCallback(long max, long value, long extra);
}
