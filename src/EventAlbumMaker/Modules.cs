/*
 * Supplies the program's module identity: a fixed assembly number and name, the version taken from
 * EventAlbumMakerApplication, and a table from each listed ModuleName member's text to its license
 * ID. CheckDependiences compares this assembly's version and build flag with the image-processing
 * library's through DependencyChecker, then asks that library and the controls library to run
 * their own checks. The static constructor sets all values before the first member access.
 */
using System.Security;

using PelsaNex.Utils.ModuleManagement;
using PelsaNex.Utils.License;
using System.Collections.Specialized;

namespace EventAlbumMaker
{
	public static class Modules
	{
		static Modules()
		{
			assemblyNumber = 1;
			assemblyName = "EAM.exe";

			mods = new NameValueCollection();
			// IsReleaseBuild returns this flag, and it is set only here, so it reports true.
			iDependencyChecked = true;

			// Keys are the enum members' names from ToString and values are their license IDs;
			// NameValueCollection.Add on a key already present appends the value to a
			// comma-separated list instead of replacing it.
			Mods.Add(ModuleName.MODULE_CORE.ToString(), LegalComponents.MODULE_CORELicenseID);
			Mods.Add(ModuleName.MODULE_MAIL_SENDER.ToString(), LegalComponents.MODULE_MAIL_SENDERLicenseID);
			Mods.Add(ModuleName.MODULE_NO_SOFTKEY.ToString(), LegalComponents.MODULE_NO_SOFTKEYLicenseID);
			Mods.Add(ModuleName.MODULE_OUTPUT_FORMAT.ToString(), LegalComponents.MODULE_OUTPUT_FORMATLicenseID);
			Mods.Add(ModuleName.MODULE_14D_SOLN.ToString(), LegalComponents.MODULE_14D_SOLNLicenseID);
			Mods.Add(ModuleName.MODULE_DVD_VIDEO.ToString(), LegalComponents.MODULE_DVD_VIDEOLicenseID);
			Mods.Add(ModuleName.MODULE_ALBUM_DOCTOR.ToString(), LegalComponents.MODULE_ALBUM_DOCTORLicenseID);
			Mods.Add(ModuleName.MODULE_GREETING_CARD.ToString(), LegalComponents.MODULE_GREETING_CARDLicenseID);
			Mods.Add(ModuleName.MODULE_POSTCARD_SET.ToString(), LegalComponents.MODULE_POSTCARD_SETLicenseID);
			Mods.Add(ModuleName.MODULE_OUPUT_FORMAT_2.ToString(), LegalComponents.MODULE_OUPUT_FORMAT_2LicenseID);
			Mods.Add(ModuleName.MODULE_VISUAL_EDITOR.ToString(), LegalComponents.MODULE_VISUAL_EDITORLicenseID);
			Mods.Add(ModuleName.MODULE_DCARD_POST.ToString(), LegalComponents.MODULE_DCARD_POSTLicenseID);
			Mods.Add(ModuleName.MODULE_ALBUM_PACKGE.ToString(), LegalComponents.MODULE_ALBUM_PACKGELicenseID);
			Mods.Add(ModuleName.MODULE_CROP_TO.ToString(), LegalComponents.MODULE_CROP_TOLicenseID);
			Mods.Add(ModuleName.MODULE_BOOK_ALBUM.ToString(), LegalComponents.MODULE_BOOK_ALBUMLicenseID);
			Mods.Add(ModuleName.MODULE_5R_KOREA.ToString(), LegalComponents.MODULE_5R_KOREALicenseID);
			Mods.Add(ModuleName.MODULE_COVER_SET.ToString(), LegalComponents.MODULE_COVER_SETLicenseID);
			Mods.Add(ModuleName.MODULE_PRT_APP_IT.ToString(), LegalComponents.MODULE_PRT_APP_ITLicenseID);
			Mods.Add(ModuleName.MODULE_JAPAN_L16.ToString(), LegalComponents.MODULE_JAPAN_L16LicenseID);
			Mods.Add(ModuleName.MODULE_FRAME.ToString(), LegalComponents.MODULE_FRAMELicenseID);
			Mods.Add(ModuleName.MODULE_OUT_LABEL_KR.ToString(), LegalComponents.MODULE_OUT_LABEL_KRLicenseID);
			Mods.Add(ModuleName.MODULE_KOREA_ORG_SM_2.ToString(), LegalComponents.MODULE_KOREA_ORG_SM_2LicenseID);
			Mods.Add(ModuleName.MODULE_ENLARGEMENT.ToString(), LegalComponents.MODULE_ENLARGEMENTLicenseID);
			Mods.Add(ModuleName.MODULE_SEAL.ToString(), LegalComponents.MODULE_SEALLicenseID);
			Mods.Add(ModuleName.MODULE_POSTER.ToString(), LegalComponents.MODULE_POSTERLicenseID);
			Mods.Add(ModuleName.MODULE_NHN_ORNAMENT.ToString(), LegalComponents.MODULE_NHN_ORNAMENTLicenseID);
			Mods.Add(ModuleName.MODULE_DPK_REG.ToString(), LegalComponents.MODULE_DPK_REGLicenseID);
			Mods.Add(ModuleName.MODULE_SM_REG.ToString(), LegalComponents.MODULE_SM_REGLicenseID);
			Mods.Add(ModuleName.MODULE_PRT_CHINA.ToString(), LegalComponents.MODULE_PRT_CHINALicenseID);
			Mods.Add(ModuleName.MODULE_CAREAN_IMG_PROC.ToString(), LegalComponents.MODULE_CARAN_IMG_PROCLicenseID);
			Mods.Add(ModuleName.MODULE_DVN_MAKER.ToString(), LegalComponents.MODULE_DVN_MAKERLicenseID);
			Mods.Add(ModuleName.MODULE_DOUBLE_SIDED_ALBUM.ToString(), LegalComponents.MODULE_DOUBLE_SIDED_ALBUMLicenseID);
			Mods.Add(ModuleName.MODULE_MAGIC_WAND.ToString(), LegalComponents.MODULE_MAGIC_WANDLicenseID);
			Mods.Add(ModuleName.MODULE_EXPORT_PSD_FILE.ToString(), LegalComponents.MODULE_EXPORT_PSD_FILELicenseID);
			Mods.Add(ModuleName.MODULE_MAKESHOP_MF.ToString(), LegalComponents.MODULE_MAKESHOP_MFLicenseID);
		}

        public static int AssemblyNumber => assemblyNumber;

        public static string AssemblyName => assemblyName;

        static private NameValueCollection Mods => mods;

        /// <summary>
        /// Builds a ModuleData from the given name plus this assembly's name and version;
        /// CheckDependiences passes one named "Modules".
        /// </summary>
        static public PelsaNex.Utils.ModuleData GetInfo(string moduleName)
        { return new PelsaNex.Utils.ModuleData(moduleName, AssemblyName, GetVersion()); }

        static public string GetVersion()
        { return EventAlbumMakerApplication.Version; }

        static public bool IsReleaseBuild()
        { return iDependencyChecked; }

        /// <summary>
        /// The program needs its image library at its own version; the libraries check theirs.
        /// </summary>
        static public void CheckDependiences()
        {
            // The arguments pair each value of this assembly with the library's counterpart:
            // versions, then release flags, then assembly names, followed by this module's info.
            PelsaNex.Utils.DependencyChecker.Check(GetVersion(), PelsaNex.ImageProcessor.Modules.GetVersion(), IsReleaseBuild(),
                PelsaNex.ImageProcessor.Modules.IsReleaseBuild(), AssemblyName, PelsaNex.ImageProcessor.Modules.AssemblyName, GetInfo("Modules"));
            // The libraries' own checks run only after Check returns normally; an exception from
            // it stops the chain here.
            PelsaNex.ImageProcessor.Modules.CheckDependiences();
            PelsaNex.Controls.Modules.CheckDependiences();
        }

        /// <summary>
        /// Fixed at type initialization; AssemblyName also feeds every ModuleData built by GetInfo.
        /// </summary>
        private static int assemblyNumber;
        private static string assemblyName;
        
        private static NameValueCollection	mods;
        private static bool					iDependencyChecked;
	}
}
