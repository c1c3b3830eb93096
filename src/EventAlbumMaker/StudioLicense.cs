using System;
using System.Linq;
using System.IO;
using System.Security.Cryptography;
using System.Management;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace EventAlbumMaker
{
    /// <summary>
    /// Binary serialisation keeps laboratory data, sending address and coded licence; the decoded
    /// licence is excluded.
    /// </summary>
    [Serializable]
    public class StudioLicense
    {
        /// <summary>
        /// Marker text identifying a studio licence; LicMarker2 is the variant used when hashing
        /// the licence file.
        /// </summary>
        [NonSerialized]
        public const string LicMarker = "pxEAMStudio";

        /// <summary>
        /// Variant for hashing file...
        /// </summary>
        public const string LicMarker2 = "pxEAMStd_v2";

        /// <summary>
        /// Constants are not instance fields and are never serialised.
        /// </summary>
        [NonSerialized]
        private const string filePass = "FILE_PASSWORD_PLACEHOLDER";

        /// <summary>
        /// Needed for security
        /// </summary>
        [NonSerialized]
        private const string passSalt = "SALT_PLACEHOLDER";

        /// <summary>
        /// Default file name for the encrypted licence, used when the licence comes from a file and
        /// not from the dongle.
        /// </summary>
        [NonSerialized]
        internal const string LicenseFileName = "eamStudioClient.lic";

        /// <summary>
        /// Marked NonSerialized, so after deserialisation this field starts unset instead of
        /// holding the decoded text; only the coded form is stored.
        /// </summary>
        [NonSerialized]
        string license = "";

        /// <summary>
        /// Laboratory details carried by the licence and written by SaveToFile.
        /// </summary>
        string labolatoryData = "";

        /// <summary>
        /// Address used for sending, stored together with the laboratory data.
        /// </summary>
        string sendingUrl = "";

        /// <summary>
        /// Licence in coded form; License gives the decoded text.
        /// </summary>
        string codedLicense = "";

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StudioLicense()
        {
        }

        /// <summary>
        /// Encrypts with a key and vector taken from the given Rfc2898DeriveBytes. Each GetBytes
        /// call moves that generator forward, so encrypting and decrypting need fresh generators
        /// built from the same password and salt.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string EncryptElementToString(byte[] element, Rfc2898DeriveBytes secretKey)
        {
            return null;
        }

        /// <summary>
        /// Function for getting decrypted string from data
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string DecryptElementToString(byte[] element, Rfc2898DeriveBytes secretKey)
        {
            return null;
        }

        /// <summary>
        /// Function for encrypting license bytes
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] EncryptData(Rfc2898DeriveBytes secretKey, byte[] element)
        {
            return null;
        }

        /// <summary>
        /// Function for encrypting license bytes and saving to file
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void EncryptDataAndSaveToFile(Rfc2898DeriveBytes secretKey, byte[] element, string path)
        {
        }

        /// <summary>
        /// Function for decrypting license bytes
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] DecryptData(Rfc2898DeriveBytes secretKey, byte[] element, out int DecryptedCount)
        {
            DecryptedCount = 0;
            return null;
        }

        /// <summary>
        /// Function for decrypting license bytes from file
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] DecryptDataFromFile(Rfc2898DeriveBytes secretKey, string path)
        {
            return null;
        }

        /// <summary>
        /// Function for licensing
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string CodeLicense(string lic)
        {
            return null;
        }

        /// <summary>
        /// Function for decoding
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string DecodeLicense()
        {
            return null;
        }

        /// <summary>
        /// Gets StudioLicense isinstance from hasp
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static StudioLicense GetFromHasp()
        {
            return null;
        }

        /// <summary>
        /// Gets StudioLicense Instance from file
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static StudioLicense GetFromFile(string path, out string message)
        {
            message = null;
            return null;
        }

        /// <summary>
        /// Function for saving properties of class to file in encrypted format
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveToFile(string path, string labData, string urlData, string lic)
        {
        }

        /// <summary>
        /// Function for encrypting element to bytes
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] EncryptElementToBytes(byte[] element)
        {
            return null;
        }

        /// <summary>
        /// Function for encrypting element to file
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EncryptElementToFile(byte[] element, string path)
        {
        }

        /// <summary>
        /// Function for generating encryption key for encryption and decryption class
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Rfc2898DeriveBytes GenerateSecretKey()
        {
            return null;
        }

        /// <summary>
        /// Function for decryption data to bytes format
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] DecryptElementToBytes(byte[] element)
        {
            return null;
        }

        /// <summary>
        /// Function for decryption data from file to bytes format
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] DecryptElementFromFileToBytes(string path)
        {
            return null;
        }

        /// <summary>
        /// LabName property gettter and setter
        /// </summary>
        public string LabolatoryData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// SendingURL property getter and setter
        /// </summary>
        public string SendingURL
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// Coded license property getter and setter
        /// </summary>
        public string CodedLicense
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
            }
        }

        /// <summary>
        /// License property only getter
        /// </summary>
        public string License
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }
    }

	/// <summary>
	/// Stream that applies a key to data as it passes through. It reports it can read, write and
	/// seek, so callers may mix Read, Write and Seek on one instance.
	/// </summary>
	[ComVisible(true)]
	public class pxCryptoStream : Stream, IDisposable
	{
		private readonly CryptoStreamMode crMode;
		private readonly Stream crStream;
		/// <summary>
		/// Key bytes taken from keyCode; hashKeyLength holds their count, which sets where the key
		/// sequence repeats.
		/// </summary>
		private readonly byte[] hashKey;
		private readonly int hashKeyLength;
		/// <summary>
		/// Scratch buffer reused for every transformed block, so one instance must not be used from
		/// several threads at once.
		/// </summary>
		private readonly byte[] subBuffer;

		/// <summary>
		/// Bytes cut from the start and end of the exposed data; SetTrim sets them and they shift
		/// Position and Length.
		/// </summary>
		private int trimEnd;

		private int trimStart;

		/// <summary>
		/// The mode decides whether the wrapped stream is read from or written to.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public pxCryptoStream(Stream stream, CryptoStreamMode mode, string keyCode)
		{
		}

		public override bool CanRead
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return true;
			}
		}

		public override bool CanSeek
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return true;
			}
		}

		public override bool CanWrite
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return true;
			}
		}

		public override long Length
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return 0L;
			}
		}

		public override long Position
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return 0L;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Flush()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override long Seek(long offset, SeekOrigin origin)
		{
			return 0L;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetLength(long value)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose(bool disposing)
		{
		}

		/// <summary>
		/// Reads from an absolute position in the data without relying on the current Position; it
		/// returns the number of bytes read, 0 at the end.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int ReadAtPosition([In, Out] byte[] buffer, int beginPosition, int count)
		{
			return 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int Read([In, Out] byte[] buffer, int offset, int count)
		{
			return 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Write(byte[] buffer, int offset, int count)
		{
		}

		/// <summary>
		/// start and end count bytes hidden from the start and end of the data; both should be zero
		/// or more.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetTrim(int start, int end)
		{
		}
	}
}
