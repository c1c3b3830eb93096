namespace PelsaNex.Utils.ModuleManagement
{
    /// <summary>
    /// The program's licensed modules.
    /// </summary>
    public enum ModuleName
    {
        MODULE_CORE,
        MODULE_MAIL_SENDER,
        MODULE_NO_SOFTKEY,
        MODULE_OUTPUT_FORMAT,
        MODULE_14D_SOLN,
        MODULE_DVD_VIDEO,
        MODULE_ALBUM_DOCTOR,
        MODULE_GREETING_CARD,
        MODULE_POSTCARD_SET,
        MODULE_OUPUT_FORMAT_2,
        MODULE_VISUAL_EDITOR,
        MODULE_DCARD_POST,
        MODULE_ALBUM_PACKGE,
        MODULE_CROP_TO,
        MODULE_BOOK_ALBUM,
        MODULE_5R_KOREA,
        MODULE_COVER_SET,
        MODULE_PRT_APP_IT,
        MODULE_JAPAN_L16,
        MODULE_FRAME,
        MODULE_OUT_LABEL_KR,
        MODULE_KOREA_ORG_SM_2,
        MODULE_ENLARGEMENT,
        MODULE_SEAL,
        MODULE_POSTER,
        MODULE_NHN_ORNAMENT,
        MODULE_DPK_REG,
        MODULE_SM_REG,
        MODULE_PRT_CHINA,
        MODULE_CAREAN_IMG_PROC,
        MODULE_DVN_MAKER,
        MODULE_DOUBLE_SIDED_ALBUM,
        MODULE_MAGIC_WAND,
        MODULE_EXPORT_PSD_FILE,
        MODULE_MAKESHOP_MF,
    }
}

namespace PelsaNex.Utils.License
{
    /// <summary>
    /// Licence ID of each module; the IDs are kept out of the code and each returns its own name.
    /// </summary>
    public static class LegalComponents
    {
        public const string MODULE_CORELicenseID = nameof(MODULE_CORELicenseID);
        public const string MODULE_MAIL_SENDERLicenseID = nameof(MODULE_MAIL_SENDERLicenseID);
        public const string MODULE_NO_SOFTKEYLicenseID = nameof(MODULE_NO_SOFTKEYLicenseID);
        public const string MODULE_OUTPUT_FORMATLicenseID = nameof(MODULE_OUTPUT_FORMATLicenseID);
        public const string MODULE_14D_SOLNLicenseID = nameof(MODULE_14D_SOLNLicenseID);
        public const string MODULE_DVD_VIDEOLicenseID = nameof(MODULE_DVD_VIDEOLicenseID);
        public const string MODULE_ALBUM_DOCTORLicenseID = nameof(MODULE_ALBUM_DOCTORLicenseID);
        public const string MODULE_GREETING_CARDLicenseID = nameof(MODULE_GREETING_CARDLicenseID);
        public const string MODULE_POSTCARD_SETLicenseID = nameof(MODULE_POSTCARD_SETLicenseID);
        public const string MODULE_OUPUT_FORMAT_2LicenseID = nameof(MODULE_OUPUT_FORMAT_2LicenseID);
        public const string MODULE_VISUAL_EDITORLicenseID = nameof(MODULE_VISUAL_EDITORLicenseID);
        public const string MODULE_DCARD_POSTLicenseID = nameof(MODULE_DCARD_POSTLicenseID);
        public const string MODULE_ALBUM_PACKGELicenseID = nameof(MODULE_ALBUM_PACKGELicenseID);
        public const string MODULE_CROP_TOLicenseID = nameof(MODULE_CROP_TOLicenseID);
        public const string MODULE_BOOK_ALBUMLicenseID = nameof(MODULE_BOOK_ALBUMLicenseID);
        public const string MODULE_5R_KOREALicenseID = nameof(MODULE_5R_KOREALicenseID);
        public const string MODULE_COVER_SETLicenseID = nameof(MODULE_COVER_SETLicenseID);
        public const string MODULE_PRT_APP_ITLicenseID = nameof(MODULE_PRT_APP_ITLicenseID);
        public const string MODULE_JAPAN_L16LicenseID = nameof(MODULE_JAPAN_L16LicenseID);
        public const string MODULE_FRAMELicenseID = nameof(MODULE_FRAMELicenseID);
        public const string MODULE_OUT_LABEL_KRLicenseID = nameof(MODULE_OUT_LABEL_KRLicenseID);
        public const string MODULE_KOREA_ORG_SM_2LicenseID = nameof(MODULE_KOREA_ORG_SM_2LicenseID);
        public const string MODULE_ENLARGEMENTLicenseID = nameof(MODULE_ENLARGEMENTLicenseID);
        public const string MODULE_SEALLicenseID = nameof(MODULE_SEALLicenseID);
        public const string MODULE_POSTERLicenseID = nameof(MODULE_POSTERLicenseID);
        public const string MODULE_NHN_ORNAMENTLicenseID = nameof(MODULE_NHN_ORNAMENTLicenseID);
        public const string MODULE_DPK_REGLicenseID = nameof(MODULE_DPK_REGLicenseID);
        public const string MODULE_SM_REGLicenseID = nameof(MODULE_SM_REGLicenseID);
        public const string MODULE_PRT_CHINALicenseID = nameof(MODULE_PRT_CHINALicenseID);
        public const string MODULE_CARAN_IMG_PROCLicenseID = nameof(MODULE_CARAN_IMG_PROCLicenseID);
        public const string MODULE_DVN_MAKERLicenseID = nameof(MODULE_DVN_MAKERLicenseID);
        public const string MODULE_DOUBLE_SIDED_ALBUMLicenseID = nameof(MODULE_DOUBLE_SIDED_ALBUMLicenseID);
        public const string MODULE_MAGIC_WANDLicenseID = nameof(MODULE_MAGIC_WANDLicenseID);
        public const string MODULE_EXPORT_PSD_FILELicenseID = nameof(MODULE_EXPORT_PSD_FILELicenseID);
        public const string MODULE_MAKESHOP_MFLicenseID = nameof(MODULE_MAKESHOP_MFLicenseID);
    }
}
