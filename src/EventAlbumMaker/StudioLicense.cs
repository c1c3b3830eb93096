using System;
using System.Linq;
using System.IO;
using System.Security.Cryptography;
using System.Management;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using PelsaNex.Lng;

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
            return Convert.ToBase64String(EncryptData(secretKey, element));
        }

        /// <summary>
        /// Function for getting decrypted string from data
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string DecryptElementToString(byte[] element, Rfc2898DeriveBytes secretKey)
        {
            int count;
            byte[] data = DecryptData(secretKey, element, out count);
            return Encoding.UTF8.GetString(data, 0, count);
        }

        /// <summary>
        /// Function for encrypting license bytes
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] EncryptData(Rfc2898DeriveBytes secretKey, byte[] element)
        {
            using (Rijndael cipher = Rijndael.Create())
            using (MemoryStream output = new MemoryStream())
            {
                using (CryptoStream stream = new CryptoStream(output, cipher.CreateEncryptor(secretKey.GetBytes(32), secretKey.GetBytes(16)), CryptoStreamMode.Write))
                    stream.Write(element, 0, element.Length);
                return output.ToArray();
            }
        }

        /// <summary>
        /// Function for encrypting license bytes and saving to file
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void EncryptDataAndSaveToFile(Rfc2898DeriveBytes secretKey, byte[] element, string path)
        {
            File.WriteAllBytes(path, EncryptData(secretKey, element));
        }

        /// <summary>
        /// Function for decrypting license bytes
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] DecryptData(Rfc2898DeriveBytes secretKey, byte[] element, out int DecryptedCount)
        {
            byte[] data = new byte[element.Length];
            using (Rijndael cipher = Rijndael.Create())
            using (CryptoStream stream = new CryptoStream(new MemoryStream(element), cipher.CreateDecryptor(secretKey.GetBytes(32), secretKey.GetBytes(16)), CryptoStreamMode.Read))
            {
                int read;
                DecryptedCount = 0;
                while ((read = stream.Read(data, DecryptedCount, data.Length - DecryptedCount)) > 0)
                    DecryptedCount += read;
            }
            return data;
        }

        /// <summary>
        /// Function for decrypting license bytes from file
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] DecryptDataFromFile(Rfc2898DeriveBytes secretKey, string path)
        {
            int count;
            byte[] data = DecryptData(secretKey, File.ReadAllBytes(path), out count);
            Array.Resize(ref data, count);
            return data;
        }

        /// <summary>
        /// Function for licensing
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string CodeLicense(string lic)
        {
            return EncryptElementToString(Encoding.UTF8.GetBytes(LicMarker + lic), new StudioLicense().GenerateSecretKey());
        }

        /// <summary>
        /// Function for decoding
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string DecodeLicense()
        {
            string lic = DecryptElementToString(Convert.FromBase64String(codedLicense), GenerateSecretKey());
            return lic.StartsWith(LicMarker) ? lic.Substring(LicMarker.Length) : "";
        }

        /// <summary>
        /// Gets StudioLicense isinstance from hasp
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static StudioLicense GetFromHasp()
        {
            HaspEx hasp = new HaspEx();
            using ((IDisposable)hasp)
            {
                // The licence lies in the dongle: without a valid key there is nothing to read.
                byte[] data = hasp.IsValid() ? hasp.ReadMemory() : null;
                return data == null ? null : FromBytes(new StudioLicense().DecryptElementToBytes(data));
            }
        }

        /// <summary>
        /// Gets StudioLicense Instance from file
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static StudioLicense GetFromFile(string path, out string message)
        {
            message = null;
            try
            {
                return FromBytes(new StudioLicense().DecryptElementFromFileToBytes(path));
            }
            catch (Exception ex)
            {
                message = Lng.GetGlobalString("StudioLicenseUnreadable", "The studio licence file cannot be read: ") + ex.Message;
                return null;
            }
        }

        /// <summary>
        /// The decrypted licence: LicMarker2, then the serialised StudioLicense.
        /// </summary>
        private static StudioLicense FromBytes(byte[] data)
        {
            byte[] marker = Encoding.UTF8.GetBytes(LicMarker2);
            if (data.Length < marker.Length || !data.Take(marker.Length).SequenceEqual(marker))
                throw new InvalidDataException(Lng.GetGlobalString("StudioLicenseNoMarker", "not a studio licence"));
            using (MemoryStream stream = new MemoryStream(data, marker.Length, data.Length - marker.Length))
                return (StudioLicense)new BinaryFormatter().Deserialize(stream);
        }

        /// <summary>
        /// Function for saving properties of class to file in encrypted format
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveToFile(string path, string labData, string urlData, string lic)
        {
            StudioLicense studio = new StudioLicense();
            studio.LabolatoryData = labData;
            studio.SendingURL = urlData;
            studio.CodedLicense = CodeLicense(lic);
            using (MemoryStream stream = new MemoryStream())
            {
                byte[] marker = Encoding.UTF8.GetBytes(LicMarker2);
                stream.Write(marker, 0, marker.Length);
                new BinaryFormatter().Serialize(stream, studio);
                studio.EncryptElementToFile(stream.ToArray(), path);
            }
        }

        /// <summary>
        /// Function for encrypting element to bytes
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] EncryptElementToBytes(byte[] element)
        {
            return EncryptData(GenerateSecretKey(), element);
        }

        /// <summary>
        /// Function for encrypting element to file
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EncryptElementToFile(byte[] element, string path)
        {
            EncryptDataAndSaveToFile(GenerateSecretKey(), element, path);
        }

        /// <summary>
        /// Function for generating encryption key for encryption and decryption class
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Rfc2898DeriveBytes GenerateSecretKey()
        {
            return new Rfc2898DeriveBytes(filePass, Encoding.UTF8.GetBytes(passSalt));
        }

        /// <summary>
        /// Function for decryption data to bytes format
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] DecryptElementToBytes(byte[] element)
        {
            int count;
            byte[] data = DecryptData(GenerateSecretKey(), element, out count);
            Array.Resize(ref data, count);
            return data;
        }

        /// <summary>
        /// Function for decryption data from file to bytes format
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] DecryptElementFromFileToBytes(string path)
        {
            return DecryptDataFromFile(GenerateSecretKey(), path);
        }

        /// <summary>
        /// LabName property gettter and setter
        /// </summary>
        public string LabolatoryData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return labolatoryData;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                labolatoryData = value;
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
                return sendingUrl;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                sendingUrl = value;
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
                return codedLicense;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                codedLicense = value;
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
                return license ?? (license = DecodeLicense());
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
			crStream = stream;
			crMode = mode;
			hashKey = Encoding.UTF8.GetBytes(keyCode);
			hashKeyLength = hashKey.Length;
			subBuffer = new byte[4096];
		}

		/// <summary>
		/// Each byte is XOR-ed with the key byte of its place in the wrapped stream, so the same call
		/// both codes and decodes.
		/// </summary>
		private void ApplyKey(byte[] buffer, int offset, int count, long streamPosition)
		{
			for (int i = 0; i < count; i++)
				buffer[offset + i] ^= hashKey[(int)((streamPosition + i) % hashKeyLength)];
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
				return crStream.Length - trimStart - trimEnd;
			}
		}

		public override long Position
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return crStream.Position - trimStart;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				crStream.Position = value + trimStart;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Flush()
		{
			crStream.Flush();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override long Seek(long offset, SeekOrigin origin)
		{
			Position = offset + (origin == SeekOrigin.Begin ? 0 : origin == SeekOrigin.Current ? Position : Length);
			return Position;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetLength(long value)
		{
			crStream.SetLength(value + trimStart + trimEnd);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				crStream.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Reads from an absolute position in the data without relying on the current Position; it
		/// returns the number of bytes read, 0 at the end.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int ReadAtPosition([In, Out] byte[] buffer, int beginPosition, int count)
		{
			long position = Position;
			Position = beginPosition;
			int read = Read(buffer, 0, count);
			Position = position;
			return read;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int Read([In, Out] byte[] buffer, int offset, int count)
		{
			long streamPosition = crStream.Position;
			int read = crStream.Read(buffer, offset, (int)Math.Max(0, Math.Min(count, Length - Position)));
			ApplyKey(buffer, offset, read, streamPosition);
			return read;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Write(byte[] buffer, int offset, int count)
		{
			while (count > 0)
			{
				int part = Math.Min(count, subBuffer.Length);
				Buffer.BlockCopy(buffer, offset, subBuffer, 0, part);
				ApplyKey(subBuffer, 0, part, crStream.Position);
				crStream.Write(subBuffer, 0, part);
				offset += part;
				count -= part;
			}
		}

		/// <summary>
		/// start and end count bytes hidden from the start and end of the data; both should be zero
		/// or more.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetTrim(int start, int end)
		{
			trimStart = start;
			trimEnd = end;
		}
	}
}
