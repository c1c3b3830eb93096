using System.IO;
using PelsaNex.Security.Permissions;

namespace PelsaNex.Security.Permissions
{
    /// <summary>The right asked for a file: Ref reads it (e.g. for a thumbnail), Write changes it.</summary>
    public enum FileRightLevel
    {
        Ref,
        Write
    }

    public enum _CcnReadContentResult
    {
        Allowed,
        Denied
    }
}

namespace PelsaNex.Security
{
    /// <summary>
    /// The program's file-access rule: a file may be used when it is there and can be opened for the
    /// right asked (read for Ref, read-write for Write), while other programs keep it open as well; a file of an
    /// encrypted album is its encrypted copy.
    /// </summary>
    public static class Ccn
    {
        public static _CcnReadContentResult AuthorizeAccessToFile(string filePath, FileRightLevel level)
        {
            if (!string.IsNullOrEmpty(filePath) && !File.Exists(filePath))
                filePath += PelsaNex.Utils.Design.Save.ENCRYPTED; //plik albumu zaszyfrowanego
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
                return _CcnReadContentResult.Denied;
            try
            {
                using (new FileStream(filePath, FileMode.Open, level == FileRightLevel.Ref ? FileAccess.Read : FileAccess.ReadWrite, FileShare.ReadWrite | FileShare.Delete))
                    return _CcnReadContentResult.Allowed;
            }
            catch (IOException)
            {
                return _CcnReadContentResult.Denied;
            }
            catch (System.UnauthorizedAccessException)
            {
                return _CcnReadContentResult.Denied;
            }
        }
    }
}
