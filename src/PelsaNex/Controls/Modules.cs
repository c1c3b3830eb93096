using System;
using System.Collections.Specialized;
using System.Reflection;
using PelsaNex.Utils;

namespace PelsaNex.Controls {
    /// <summary>
    /// Statyczna składowa klasa zawierająca informacje o załadowanych modułach
    /// (bibliotekach) programu.
    /// </summary>
	public static class Modules {

	   #region Private

		private static int assemblyNumber;
		private static string assemblyName;
		private static NameValueCollection mods;
		private static bool iDependencyChecked;

		#endregion Private

        #region Construction

		static Modules() {
			assemblyNumber = 202;
			assemblyName = "PelsaNex.Controls";
			// The collection must exist before the Add calls below, because Mods only returns this
			// field and would otherwise yield null.
			mods = new NameValueCollection();

			iDependencyChecked = true;

			// NameValueCollection's default comparer matches keys case-insensitively. Adding a
			// name twice joins the versions with a comma instead of replacing the first.
			Mods.Add("DotNetZip", "1.9.8.23");
			Mods.Add("Glacial List", "1.6.2.0");
			Mods.Add("Glac6", "3.0.0.29");
			Mods.Add("GlacialTreeList", "2.5.2.0");
			Mods.Add("GTLCore", "2.3.2.0");
			Mods.Add("PelsaNex.Imaging", "3.0.5.5");
			Mods.Add("PelsaNex.Imaging.Filters", "3.0.0.5");
			Mods.Add("GMap.NET", "1.2.2.1");
			Mods.Add("GMap.NET.WindowsForms", "1.2.2.1");
			Mods.Add("PelsaNex.PChart.Base", "1.2.4.5");
			Mods.Add("PelsaNex.PChart.ColorMaps", "1.2.1.2");
			Mods.Add("PelsaNex.PChart.DAL", "1.3.15.8");
			Mods.Add("PelsaNex.PChart.Data", "1.4.7.12");
			Mods.Add("PelsaNex.PChart.Extras", "1.2.1.3");
			Mods.Add("PelsaNex.PChart.PChartDll", "1.11.6.20");
			Mods.Add("PelsaNex.PChart.PChartFontMetrics", "1.0.0.3");
			Mods.Add("PelsaNex.PChart.Utils", "1.0.0.3");
			// Its own version: that of the assembly these controls are built into.
			Mods.Add(assemblyName, typeof(Modules).Assembly.GetName().Version.ToString());
		}

		#endregion Construction

		#region Public

		/// <summary>
		/// Zwraca ustawiony w ramach assembly numer assembly.
		/// </summary>
		public static int AssemblyNumber {
			get { return assemblyNumber; }
		}

		/// <summary>
		/// Zwraca ustawioną w ramach assembly nazwę assembly.
		/// </summary>
		public static string AssemblyName {
			get { return assemblyName; }
		}

        #endregion Public

        #region Private

		/// <summary>
		/// Zwraca listę modułów z zawartymi jako atrybuty nazwami i wersjami.
		/// Listę tę należy aktualizować przy każdej zmianie kodu.
		/// </summary>
		private static NameValueCollection Mods {
			get { return mods; }
		}

		#endregion Private

		#region Methods

		/// <summary>
		/// Zwraca informacje o danej bibliotece (moduł, assembly) w postaci instancji klasy
		/// ModuleData.
		/// </summary>
		/// <param name="moduleName">Nazwa biblioteki</param>
		/// <returns></returns>
		public static ModuleData GetInfo(string moduleName) {
			ModuleData module = new ModuleData();
			module.Assembly = moduleName;
			// Get returns null when moduleName was never added, so Version may be null. A null
			// moduleName also yields null.
			module.Version = Mods.Get(module.Assembly);
			return module;
		}

		/// <summary>
		/// Zwraca wersję tego modułu.
		/// </summary>
		/// <returns>Wersja modułu</returns>
		public static string GetVersion() {
			return Mods.Get("PelsaNex.Controls");
		}

		/// <summary>
		/// Sprawdza, czy to jest wersja programu uzytkowa tzn. wszystkie moduły są skompilowane
		/// w wersji release.
		/// </summary>
		/// <returns>
		/// Wartość prawda, gdy wszystkie moduły są wersjami do release'u lub fałsz gdy chociaż jeden moduł
		/// jest wersją debug.
		/// </returns>
		public static bool IsReleaseBuild() {
			// Only the static constructor sets this flag, to true, so this returns true in the
			// code shown.
			return iDependencyChecked;
		}

		/// <summary>
		/// Checks every loaded assembly named in the list against the version listed for it;
		/// DependencyChecker reports an older one through Asserter.
		/// </summary>
		public static void CheckDependiences() {
			foreach (Assembly loaded in AppDomain.CurrentDomain.GetAssemblies()) {
				System.Reflection.AssemblyName name = loaded.GetName();
				if (name.Name != assemblyName && Mods.Get(name.Name) != null)
					DependencyChecker.Check(Mods.Get(name.Name), name.Version.ToString(), IsReleaseBuild(), IsReleaseBuild(),
						assemblyName, name.Name, GetInfo(name.Name));
			}
		}
		#endregion Methods
	}
}
