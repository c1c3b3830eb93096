using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using PelsaNex.Controls.Containers;

namespace PelsaNex.Utils.Design
{
    public delegate bool IsEncryptionNeededDelegate(string projectDir);
    public delegate void EncryptAndSaveDelegate(string sourcePath, string destPath);

    /// <summary>
    /// Where an album keeps its files, and the one scheme its content is encrypted with:
    /// "EAMENC01", a 16-byte IV, then AES-256-CBC of (SHA-256 of the plain bytes + the plain bytes).
    /// </summary>
    public static class Save
    {
        public const string DIR = "_Album";
        public const string BACKUP = "Backup";
        public const string ENCRYPTED = ".enc";
        public const int NOT_FOUND = -1;
        private const string EncryptionMarker = "Encrypted";
        private static readonly byte[] iMagic = Encoding.ASCII.GetBytes("EAMENC01");
        private static readonly byte[] iKey = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("EventAlbumMaker album content"));

        /// <summary>True when the album in projectDir keeps its files encrypted.</summary>
        public static bool EncryptionOn(string projectDir)
        {
            return !string.IsNullOrEmpty(projectDir) && File.Exists(projectDir + @"\" + DIR + @"\" + EncryptionMarker);
        }

        public static void SetEncryption(string projectDir, bool on)
        {
            Directory.CreateDirectory(projectDir + @"\" + DIR);
            if (on) File.WriteAllText(projectDir + @"\" + DIR + @"\" + EncryptionMarker, "");
            else File.Delete(projectDir + @"\" + DIR + @"\" + EncryptionMarker);
        }

        /// <summary>
        /// Copies src into a directory (keeping its name) or to a file path; with encrypt the copy is
        /// encrypted and gets the ENCRYPTED suffix.
        /// </summary>
        public static void Copy2Directory(string src, string destDirOrFilePath, bool encrypt)
        {
            string dest = Directory.Exists(destDirOrFilePath) || Path.GetExtension(destDirOrFilePath).Length == 0
                ? destDirOrFilePath + @"\" + Path.GetFileName(src) : destDirOrFilePath;
            if (encrypt)
                File.WriteAllBytes(CreateDirFor(dest + ENCRYPTED), Encrypt(File.ReadAllBytes(src)));
            else
                File.Copy(src, CreateDirFor(dest), true);
        }

        public static void CopyFile(string src, string dest)
        {
            File.Copy(src, CreateDirFor(dest), true);
        }

        private static string CreateDirFor(string file)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            return file;
        }

        /// <summary>Path of the backup copy of fileName (of its last backup when it was replaced).</summary>
        public static string GetBackupPath(List<CoreControl.cSingleElement> list, CoreControl.cElementsInfo info, string fileName)
        {
            string name = Path.GetFileName(fileName);
            CoreControl.cSingleElement item = list.Find(x => x.File_Name == name);
            if (item != null && item.IsFile_Backup && !string.IsNullOrEmpty(item.File_Backup_Name))
                name = Path.GetFileName(item.File_Backup_Name);
            return info.ProjectDir + @"\" + DIR + @"\" + BACKUP + @"\" + info.CatName + @"\" + name;
        }

        public static string XML_encode(string text)
        {
            return text ?? "";
        }

        public static byte[] Encrypt(byte[] plain)
        {
            using (Aes aes = Aes.Create())
            using (MemoryStream ms = new MemoryStream())
            {
                aes.Key = iKey;
                aes.GenerateIV();
                ms.Write(iMagic, 0, iMagic.Length);
                ms.Write(aes.IV, 0, aes.IV.Length);
                using (CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] hash = SHA256.Create().ComputeHash(plain);
                    cs.Write(hash, 0, hash.Length);
                    cs.Write(plain, 0, plain.Length);
                }
                return ms.ToArray();
            }
        }

        /// <summary>Gives the plain bytes; InvalidDataException when data is not encrypted or is damaged.</summary>
        public static byte[] Decrypt(byte[] data)
        {
            if (data.Length < iMagic.Length + 16 || !data.Take(iMagic.Length).SequenceEqual(iMagic))
                throw new InvalidDataException("The file is not an encrypted album file.");
            byte[] result;
            try
            {
                using (Aes aes = Aes.Create())
                {
                    aes.Key = iKey;
                    aes.IV = data.Skip(iMagic.Length).Take(16).ToArray();
                    using (ICryptoTransform t = aes.CreateDecryptor())
                        result = t.TransformFinalBlock(data, iMagic.Length + 16, data.Length - iMagic.Length - 16);
                }
            }
            catch (CryptographicException ex)
            {
                throw new InvalidDataException("The encrypted album file is damaged.", ex);
            }
            byte[] plain = result.Skip(32).ToArray();
            if (result.Length < 32 || !SHA256.Create().ComputeHash(plain).SequenceEqual(result.Take(32)))
                throw new InvalidDataException("The encrypted album file is damaged.");
            return plain;
        }
    }

    public static class Validation
    {
        public static FileInfo[] GetFileList(string dir, List<string> extensions)
        {
            return new DirectoryInfo(dir).GetFiles().Where(f => extensions.Contains(f.Extension.ToLower())).ToArray();
        }
    }

    public static class Validation_Main
    {
        /// <summary>A blank picture shown for a file that is gone (made on first use).</summary>
        public static string PlaceholderPicture
        {
            get
            {
                string path = Path.Combine(Path.GetTempPath(), "EventAlbumMakerPlaceholder.png");
                if (!File.Exists(path))
                    using (Bitmap bmp = new Bitmap(64, 64))
                    {
                        using (Graphics g = Graphics.FromImage(bmp)) g.Clear(Color.White);
                        bmp.Save(path, System.Drawing.Imaging.ImageFormat.Png);
                    }
                return path;
            }
        }
    }

    public static class Const
    {
        public static class File
        {
            public const string TimePrecisionExtension = "yyyyMMdd_HHmmss_fff";
            public const string VCSUniqueFileNameAppender = "_v";
            public const string XMLTimePrecision = "yyyy-MM-ddTHH:mm:ss.fff";
        }
    }

    /// <summary>The main window's busy indicator, switched by the core from any thread.</summary>
    public static class PersistentCore
    {
        public static event Action<bool> ThrobberChanged;

        public static void StartStopThrobber(bool on)
        {
            Action<bool> handler = ThrobberChanged;
            if (handler != null) handler(on);
        }
    }

    public static class ListExtensions
    {
        public static void Move<T>(this List<T> list, int from, int to)
        {
            T item = list[from];
            list.RemoveAt(from);
            list.Insert(Math.Min(to, list.Count), item);
        }
    }
}

namespace PelsaNex.Utils
{
    /// <summary>Trace lines of the libraries, written to the program log.</summary>
    public static partial class Debug
    {
        public static void ger(string message)
        {
            PelsaNex.Utils.Debugging.Logger.AddString(message);
        }

        public static void enter()
        {
            ger("enter " + new System.Diagnostics.StackFrame(1).GetMethod().Name);
        }

        public static void exit()
        {
            ger("exit " + new System.Diagnostics.StackFrame(1).GetMethod().Name);
        }
    }
}
