using System.Collections.Specialized;
using System.Reflection;
using System.Windows.Forms;
using PelsaNex.Utils;

namespace PelsaNex.ImageProcessor
{
  /// <summary>
  /// Class for controling of modules.
  /// </summary>
  public static class Modules
  {
    /// <summary>
    /// Assembly number.
    /// </summary>
    private const int assemblyNumber = 201;

    /// <summary>
    /// Name of module.
    /// </summary>
    private static readonly string assemblyName = $"PelsaNex.ImageProcessor.dll";

    /// <summary>
    /// Modules table.
    /// </summary>
    private static readonly NameValueCollection mods = new NameValueCollection();

    /// <summary>
    /// No dependencies required.
    /// </summary>
    private static bool iDependencyChecked = true;

    /// <summary>
    /// Static constructor fills the modules table once, before the first use of any member of
    /// Modules, so later readers always see the full list.
    /// </summary>
    static Modules()
    {
      // Keys are file names and values are version strings; NameValueCollection keeps insertion
      // order and would join a repeated key's values with a comma instead of replacing them.
      mods.Add($"PelsaNex.ImageProcessor.dll", $"2.0.4.17");
      mods.Add($"ExifLibrary.dll", $"3.7.1.42617");
      mods.Add($"PelsaNex.Ctrl.dll", $"2.0.1.177");
      mods.Add($"PelsaNex.ExceptionHandling.dll", $"1.0.0.52");
      mods.Add($"PelsaNex.ExceptionHandling.UI.dll", $"1.0.0.11");
      mods.Add($"PelsaNex.Lng.dll", $"2.0.0.111");
      mods.Add($"PelsaNex.UI.dll", $"2.0.2.99");
      mods.Add($"PelsaNex.UI.Controls.dll", $"2.0.7.237");
      mods.Add($"PelsaNex.UI.Forms.dll", $"2.0.2.56");
      mods.Add($"PelsaNex.UI.Resources.dll", $"2.0.0.13");
      mods.Add($"PelsaNex.Utils.dll", $"2.0.1.91");
      mods.Add($"Microsoft.Build.Framework.dll", $"11.0.61030.0");
      mods.Add($"Microsoft.Build.Utilities.v4.0.dll", $"11.0.61030.0");
      mods.Add($"Microsoft.CSharp.dll", $"4.0.30319.34003");
      mods.Add($"Microsoft.VisualBasic.dll", $"10.0.30319.34003");
      mods.Add($"Microsoft.VisualBasic.PowerPacks.10.0.dll", $"10.0.0.0");
      mods.Add($"Microsoft.VisualBasic.PowerPacks.Vs.dll", $"10.0.30319.1");
      mods.Add($"Microsoft.VisualC.STLCLR.dll", $"8.0.50727.6403");
      mods.Add($"mscorlib.dll", $"4.0.30319.35053");
      mods.Add($"System.Configuration.dll", $"4.0.30319.33440");
      mods.Add($"System.Core.dll", $"4.0.30319.34900");
      mods.Add($"System.Data.dll", $"4.0.30319.34003");
      mods.Add($"System.Data.DataSetExtensions.dll", $"4.0.30319.34003");
      mods.Add($"System.Design.dll", $"4.0.30319.34209");
      mods.Add($"System.Drawing.dll", $"4.0.30319.34209");
      mods.Add($"System.Drawing.Design.dll", $"4.0.30319.34209");
      mods.Add($"System.Management.dll", $"4.0.30319.1");
      mods.Add($"System.Runtime.Serialization.dll", $"4.0.30319.33440");
      mods.Add($"System.Runtime.Serialization.Formatters.Soap.dll", $"4.0.30319.33440");
      mods.Add($"System.Windows.Forms.dll", $"4.0.30319.34234");
      mods.Add($"System.Xml.dll", $"4.0.30319.33440");
      mods.Add($"System.Xml.Linq.dll", $"4.0.30319.33440");
      mods.Add($"WindowsFormsApplication1.exe", $"1.0.0.0");
      mods.Add($"WindowsFormsApplication1.vshost.exe", $"11.0.61030.0");
      mods.Add($"WindowsFormsApplication2.vshost.exe", $"11.0.61030.0");
      // These three entries carry an empty version string, so a lookup cannot tell them apart from
      // a present key by its value alone.
      mods.Add($"hasp_net_windows.dll", $"");
      mods.Add($"Interop.WIA.dll", $"");
      mods.Add($"ManagedWIA.dll", $"");
    }

    /// <summary>
    /// Assembly number.
    /// </summary>
    public static int AssemblyNumber
    {
      get
      {
        // Constant value 201; callers get the same number on every call.
        return assemblyNumber;
      }
    }

    /// <summary>
    /// Name of module.
    /// </summary>
    public static string AssemblyName
    {
      get
      {
        return assemblyName;
      }
    }

    /// <summary>
    /// Modules table.
    /// </summary>
    private static NameValueCollection Mods
    {
      get
      {
        return mods;
      }
    }

    /// <summary>
    /// Get informations about module.
    /// </summary>
    /// <param name="moduleName">Module name.</param>
    /// <returns></returns>
    public static ModuleData GetInfo(string moduleName)
    {
      // The module of this assembly, with the version the modules table lists for it.
      return new ModuleData(moduleName, assemblyName, Mods[assemblyName]);
    }

    /// <summary>
    /// Function, which return version of this module.
    /// </summary>
    /// <returns></returns>
    public static string GetVersion()
    {
      return Mods[assemblyName];
    }

    /// <summary>
    /// Returns true, if assembly is a release build.
    /// </summary>
    /// <returns></returns>
    public static bool IsReleaseBuild()
    {
      // Always reports a release build regardless of how the assembly was compiled.
      return true;
    }

    /// <summary>
    /// Check dependency on other modules.
    /// </summary>
    public static void CheckDependiences()
    {
      // The flag starts true and nothing shown clears it, so this method returns at once on every
      // call.
      if (iDependencyChecked)
        return;
    }
  }
}
