using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using PelsaNex.Utils;

namespace PelsaNex.ImageProcessor.PhotoshopFile
{
    /// <summary>
    /// A binary reader that reads Big-Endian data (the byte order of PSD files).
    /// </summary>
    public class BinaryReverseReader : BinaryReader
    {
        public BinaryReverseReader(Stream stream)
            : base(stream, Encoding.ASCII, true)
        {
        }

        /// <summary>
        /// Reader of an own stream; leaveOpen false closes it with the reader.
        /// </summary>
        public BinaryReverseReader(Stream stream, bool leaveOpen)
            : base(stream, Encoding.ASCII, leaveOpen)
        {
        }

        public override short ReadInt16()
        {
            byte[] b = ReadExactly(2);
            return (short)((b[0] << 8) | b[1]);
        }

        public override int ReadInt32()
        {
            byte[] b = ReadExactly(4);
            return (b[0] << 24) | (b[1] << 16) | (b[2] << 8) | b[3];
        }

        public override ushort ReadUInt16()
        {
            return (ushort)ReadInt16();
        }

        public override uint ReadUInt32()
        {
            return (uint)ReadInt32();
        }

        public short ReadReverseInt16()
        {
            return ReadInt16();
        }

        public int ReadReverseInt32()
        {
            return ReadInt32();
        }

        /// <summary>
        /// A PSD rectangle: top, left, bottom, right.
        /// </summary>
        public Rectangle ReadRectangle()
        {
            int top = ReadInt32();
            int left = ReadInt32();
            int bottom = ReadInt32();
            int right = ReadInt32();
            return new Rectangle(left, top, right - left, bottom - top);
        }

        /// <summary>
        /// A length field with its own 4 bytes added: the distance from the field to the section end.
        /// </summary>
        public int ReadLength4()
        {
            return ReadInt32() + 4;
        }

        /// <summary>
        /// The data that follows a length field.
        /// </summary>
        public byte[] ReadBytesExactly(int length)
        {
            return ReadExactly(length);
        }

        public string ReadAsciiChars(int count)
        {
            return Encoding.ASCII.GetString(ReadExactly(count));
        }

        public bool Completed
        {
            get { return BaseStream.Position >= BaseStream.Length; }
        }

        public bool NotReachedEnd
        {
            get { return !Completed; }
        }

        /// <summary>
        /// count bytes, or EndOfStreamException when the stream ends first.
        /// </summary>
        private byte[] ReadExactly(int count)
        {
            if (count < 0)
                throw new EndOfStreamException();
            byte[] b = ReadBytes(count);
            if (b.Length < count)
                throw new EndOfStreamException();
            return b;
        }
    }

    /// <summary>
    /// Compression of PSD channel data.
    /// </summary>
    public enum ImageCompression : short
    {
        Raw = 0,
        Rle = 1,
        Zip = 2,
        ZipPrediction = 3,
    }

    /// <summary>
    /// PackBits rows, as PSD keeps RLE channel data.
    /// </summary>
    public static class ImageCompressionExtensions
    {
        /// <summary>
        /// Unpacks one row of columns bytes.
        /// </summary>
        public static byte[] DecodeRLE(byte[] rowBytes, int columns)
        {
            byte[] row = new byte[columns];
            int pos = 0, i = 0;
            while (i < rowBytes.Length && pos < columns)
            {
                int n = (sbyte)rowBytes[i++];
                if (n >= 0)
                {
                    int len = Math.Min(Math.Min(n + 1, columns - pos), rowBytes.Length - i);
                    Array.Copy(rowBytes, i, row, pos, len);
                    i += n + 1;
                    pos += len;
                }
                else if (n != -128 && i < rowBytes.Length)
                {
                    byte value = rowBytes[i++];
                    for (int k = 0; k < 1 - n && pos < columns; k++)
                        row[pos++] = value;
                }
            }
            return row;
        }

        /// <summary>
        /// Packs one row: runs of 3 or more equal bytes as repeats, the rest as literals of up to 128.
        /// </summary>
        public static byte[] EncodeRLE(byte[] data, int offset, int count)
        {
            MemoryStream ms = new MemoryStream();
            int end = offset + count, i = offset;
            while (i < end)
            {
                int run = 1;
                while (i + run < end && run < 128 && data[i + run] == data[i])
                    run++;
                if (run >= 3)
                {
                    ms.WriteByte((byte)(257 - run));
                    ms.WriteByte(data[i]);
                    i += run;
                    continue;
                }
                int start = i;
                while (i < end && i - start < 128 && !(i + 2 < end && data[i] == data[i + 1] && data[i] == data[i + 2]))
                    i++;
                ms.WriteByte((byte)(i - start - 1));
                ms.Write(data, start, i - start);
            }
            return ms.ToArray();
        }

        /// <summary>
        /// A plane of rows x columns bytes as PSD RLE data: the row byte counts, then the rows.
        /// </summary>
        public static byte[] EncodeRLEPlane(byte[] plane, int columns, int rows)
        {
            byte[][] packed = new byte[rows][];
            MemoryStream ms = new MemoryStream();
            BinaryReverseWriter writer = new BinaryReverseWriter(ms);
            for (int y = 0; y < rows; y++)
            {
                packed[y] = EncodeRLE(plane, y * columns, columns);
                writer.Write((short)packed[y].Length);
            }
            for (int y = 0; y < rows; y++)
                writer.Write(packed[y]);
            writer.Flush();
            return ms.ToArray();
        }

        /// <summary>
        /// The high byte of each big-endian sample of bytesPerSample bytes.
        /// </summary>
        public static byte[] HighBytes(byte[] plane, int bytesPerSample)
        {
            return bytesPerSample == 1 ? plane : plane.Where((b, i) => i % bytesPerSample == 0).ToArray();
        }

        /// <summary>
        /// Inflates a zlib plane of rows x columns samples of bytesPerSample bytes, keeping their high
        /// bytes; with prediction each sample is the difference to the one before it in the row.
        /// </summary>
        public static byte[] DecodeZip(byte[] data, int columns, int rows, bool prediction, int bytesPerSample = 1)
        {
            columns *= bytesPerSample;
            byte[] plane = new byte[columns * rows];
            using (var inflater = new System.IO.Compression.DeflateStream(new MemoryStream(data, 2, data.Length - 2), System.IO.Compression.CompressionMode.Decompress))
            {
                int read, pos = 0;
                while (pos < plane.Length && (read = inflater.Read(plane, pos, plane.Length - pos)) > 0)
                    pos += read;
            }
            if (prediction)
                for (int y = 0; y < rows; y++)
                    for (int x = bytesPerSample; x < columns; x += bytesPerSample)
                        for (int k = bytesPerSample - 1, carry = 0; k >= 0; k--)
                        {
                            int i = y * columns + x + k, sum = plane[i] + plane[i - bytesPerSample] + carry;
                            plane[i] = (byte)sum;
                            carry = sum >> 8;
                        }
            return HighBytes(plane, bytesPerSample);
        }

        /// <summary>
        /// Reads a PSD RLE plane (row byte counts, then the rows) of rows x columns bytes; the row byte
        /// counts take 2 bytes each, 4 in the large document format (version 2).
        /// </summary>
        public static byte[] DecodeRLEPlane(BinaryReverseReader reader, int columns, int rows, short version = 1)
        {
            int[] counts = new int[rows];
            for (int y = 0; y < rows; y++)
                counts[y] = version == 2 ? reader.ReadInt32() : reader.ReadUInt16();
            byte[] plane = new byte[columns * rows];
            for (int y = 0; y < rows; y++)
                DecodeRLE(reader.ReadBytesExactly(counts[y]), columns).CopyTo(plane, y * columns);
            return plane;
        }
    }

    /// <summary>
    /// IDs of PSD image resources.
    /// </summary>
    public enum ImageResourceType : short
    {
        ResolutionInfo = 1005,
        AlphaChlName = 1006,
        ThumbnailRes = 1033,
        ThumbnailRes2 = 1036,
    }

    /// <summary>
    /// An image resource block: "8BIM", ID, Pascal name (padded to even), data (padded to even).
    /// </summary>
    public class ImageResource
    {
        public string Signature { get; set; }
        public string Name { get; set; }
        public byte[] Data { get; set; }
        private short fID;

        public ImageResource()
        {
            Signature = "8BIM";
            Name = string.Empty;
            Data = new byte[0];
        }

        public ImageResource(ImageResource imgRes)
        {
            Signature = imgRes.Signature;
            Name = imgRes.Name;
            Data = imgRes.Data;
            fID = imgRes.fID;
        }

        public ImageResource(BinaryReverseReader reader)
        {
            Signature = reader.ReadAsciiChars(4);
            fID = reader.ReadInt16();
            int nameLength = reader.ReadByte();
            Name = reader.ReadAsciiChars(nameLength);
            if (nameLength % 2 == 0)
                reader.ReadByte();
            int size = reader.ReadInt32();
            Data = reader.ReadBytesExactly(size);
            if (size % 2 == 1)
                reader.ReadByte();
        }

        public ImageResourceType Type
        {
            get { return (ImageResourceType)fID; }
            set { fID = (short)value; }
        }

        public short ResourceID
        {
            get { return fID; }
        }

        /// <summary>
        /// Bytes the block takes in the file.
        /// </summary>
        public int ResourceBlockSize
        {
            get { return 4 + 2 + ((Name.Length + 2) & ~1) + 4 + ((Data.Length + 1) & ~1); }
        }

        /// <summary>
        /// Brings Data up to date with the resource's fields.
        /// </summary>
        public void Resize()
        {
            if (Data == null)
                Data = new byte[0];
        }

        protected virtual void StoreData()
        {
        }

        public void Write(BinaryReverseWriter writer)
        {
            StoreData();
            writer.Write(Encoding.ASCII.GetBytes(Signature));
            writer.Write(fID);
            writer.Write((byte)Name.Length);
            writer.Write(Encoding.ASCII.GetBytes(Name));
            if (Name.Length % 2 == 0)
                writer.Write((byte)0);
            writer.Write(Data.Length);
            writer.Write(Data);
            if (Data.Length % 2 == 1)
                writer.Write((byte)0);
        }
    }

    /// <summary>
    /// Resource 1005: horizontal and vertical resolution (16.16 fixed, pixels per inch).
    /// </summary>
    public class ResolutionInfo : ImageResource
    {
        public int HDpi { get; set; }
        public int VDpi { get; set; }

        public ResolutionInfo(int dpi)
        {
            Type = ImageResourceType.ResolutionInfo;
            HDpi = VDpi = dpi;
        }

        public ResolutionInfo(ImageResource imgRes)
            : base(imgRes)
        {
            BinaryReverseReader reader = new BinaryReverseReader(new MemoryStream(Data), false);
            HDpi = reader.ReadInt32() >> 16;
            reader.ReadInt32();
            VDpi = reader.ReadInt32() >> 16;
        }

        protected override void StoreData()
        {
            MemoryStream ms = new MemoryStream();
            BinaryReverseWriter writer = new BinaryReverseWriter(ms);
            writer.Write(HDpi << 16);
            writer.Write((short)1);
            writer.Write((short)1);
            writer.Write(VDpi << 16);
            writer.Write((short)1);
            writer.Write((short)1);
            writer.Flush();
            Data = ms.ToArray();
        }

        public ImageResource AsImageResource()
        {
            StoreData();
            return new ImageResource(this);
        }
    }

    /// <summary>
    /// A PsdFile was used after Dispose.
    /// </summary>
    public class PsdFileDisposedException : PelsaNex.Utils.Debugging.BelrorelException
    {
        public PsdFileDisposedException(ModuleData module)
            : base(module.ToString())
        {
        }
    }

    /// <summary>
    /// A file is no PSD file this library reads (bad signature, version, size or truncated data).
    /// </summary>
    public class PsdFileLoadException : PelsaNex.Utils.Debugging.BelrorelException
    {
        public PsdFileLoadException(ModuleData module, string message)
            : base(message)
        {
        }
    }
}
