using System;
using System.Text;
using System.IO;
using PelsaNex.Utils;

namespace PelsaNex.ImageProcessor.PhotoshopFile
{
    /// <summary>
    /// A simple binary writer that ensures that data is wrote as Big-Endian instead of LittleEndian.
    /// </summary>
    public class BinaryReverseWriter: BinaryWriter
    {
        /// <summary>
        /// When set, every big-endian integer write flushes the writer right away, so the bytes
        /// reach the base stream before the call returns.
        /// </summary>
        public bool            AutoFlush;

        public BinaryReverseWriter(Stream stream)
            : base(stream, Encoding.ASCII, true)
        {
        }

        /// <summary>
        /// Big-endian writes under the names PsdFile uses.
        /// </summary>
        public void WriteReverseInt16(Int16 val)
        {
            Write(val);
        }

        public void WriteReverseInt32(Int32 val)
        {
            Write(val);
        }

        public void WriteBytes(byte[] bytes)
        {
            Write(bytes);
        }

        /// <summary>
        /// A PSD rectangle: top, left, bottom, right.
        /// </summary>
        public void Write(System.Drawing.Rectangle rect)
        {
            Write(rect.Top);
            Write(rect.Left);
            Write(rect.Bottom);
            Write(rect.Right);
        }

        /// <summary>
        /// Stores a string as a Pascal-one (the first byte is the string length and the rest are the string characters).
        /// </summary>
        /// <param name="s"></param>
        public void WritePascalString(string s)
        {
            // A null or empty string is written as a single zero length byte with no characters
            // after it.
            if (s == null || s.Length == 0)
            {
                this.Write((byte)0);
                return;
            }

            // The length is cast to one byte, so a string longer than 255 characters gets a
            // wrapped length that no longer matches the bytes written after it. Non-ASCII
            // characters are encoded as one byte each, so the length still matches the byte count.
            this.Write((byte)s.Length);
            this.Write(Encoding.ASCII.GetBytes(s));
        }


        /// <summary>
        /// Overrides the original method to provide Big-Endian-based data writing.
        /// </summary>
        /// <param name="val"></param>
        public override void Write(Int16 val)
        {
            // The value is a by-value copy, so reversing its bytes in place leaves the caller's
            // variable unchanged. Then base.Write emits the reversed little-endian bytes, which
            // come out big-endian, e.g. 0x1234 is written as 12 34.
            unsafe
            {
                // Reverse it...
                SwapBytes((byte*)&val, 2);
            }

            // Write it.
            base.Write(val);

            if (AutoFlush)
                this.Flush();
        }
        /// <summary>
        /// Overrides the original method to provide Big-Endian-based data writing.
        /// </summary>
        /// <param name="val"></param>
        public override void Write(Int32 val)
        {
            // Same reversal over 4 bytes, e.g. 0x01020304 is written as 01 02 03 04.
            unsafe
            {
                // Reverse it...
                SwapBytes((byte*)&val, 4);
            }

            // Write it.
            base.Write(val);

            if (AutoFlush)
                this.Flush();
        }
        /// <summary>
        /// Overrides the original method to provide Big-Endian-based data writing.
        /// </summary>
        /// <param name="val"></param>
        public override void Write(Int64 val)
        {
            unsafe
            {
                // Reverse it...
                SwapBytes((byte*)&val, 8);
            }

            // Write it.
            base.Write(val);

            if (AutoFlush)
                this.Flush();
        }
        /// <summary>
        /// Overrides the original method to provide Big-Endian-based data writing.
        /// </summary>
        /// <param name="val"></param>
        public override void Write(UInt16 val)
        {
            unsafe
            {
                // Reverse it...
                SwapBytes((byte*)&val, 2);
            }

            // Write it.
            base.Write(val);

            if (AutoFlush)
                this.Flush();
        }
        /// <summary>
        /// Overrides the original method to provide Big-Endian-based data writing.
        /// </summary>
        /// <param name="val"></param>
        public override void Write(UInt32 val)
        {
            unsafe
            {
                // Reverse it...
                SwapBytes((byte*)&val, 4);
            }

            // Write it.
            base.Write(val);

            if (AutoFlush)
                this.Flush();
        }
        /// <summary>
        /// Overrides the original method to provide Big-Endian-based data writing.
        /// </summary>
        /// <param name="val"></param>
        public override void Write(UInt64 val)
        {
            unsafe
            {
                // Reverse it...
                SwapBytes((byte*)&val, 8);
            }

            // Write it.
            base.Write(val);

            if (AutoFlush)
                this.Flush();
        }

        /// <summary>
        /// Reverses nLength bytes in place by swapping mirrored pairs. With an odd length the
        /// middle byte stays where it is, and a length of 0 or 1 changes nothing.
        /// </summary>
        unsafe protected void SwapBytes(byte* ptr, Int32 nLength)
        {
            int  nHalfLength = nLength >> 1;
            for (int i = 0; i < nHalfLength; i++)
            {
                // For nLength 4, the pairs swapped are (0,3) and (1,2).
                int   j = nLength - i - 1;

                byte  tmp = *(ptr + i);
                *(ptr + i) = *(ptr + j);
                *(ptr + j) = tmp;
            }
        }
    }



    /// <summary>
    /// This is a class that has the length of the data being written attached to it.
    /// </summary>
    internal class LengthWriter: IDisposable
    {
        BinaryReverseWriter   m_writer = null;

        long   m_lengthPosition = 0;
        long   m_startPosition = 0;



        /// <summary>
        /// Reserves a 4-byte zero placeholder for the length at the current position, and marks
        /// where the measured data starts. The base stream must be seekable, because Write() goes
        /// back to patch the placeholder.
        /// </summary>
        public LengthWriter(BinaryReverseWriter writer)
        {
            m_writer = writer;

            m_lengthPosition = m_writer.BaseStream.Position;
            m_writer.Write((UInt32)0);

            m_startPosition = m_writer.BaseStream.Position;
        }

        /// <summary>
        /// Pads the data to an even size, patches the placeholder with that padded size, and leaves
        /// the position at the end of the data. For example, 7 data bytes get 1 zero pad byte and a
        /// stored length of 8.
        /// </summary>
        public void Write()
        {
            long  endPosition, delta;

            endPosition = m_writer.BaseStream.Position;

            // The length is truncated to 32 bits to match the 4-byte field it is stored in.
            delta = (uint)(endPosition - m_startPosition);


            if (delta % 2 > 0)
            {
                m_writer.Write((byte)0);
                delta ++;
                endPosition ++;
            }

            // Write the length.
            m_writer.BaseStream.Position = m_lengthPosition;

            m_writer.Write((uint)delta);
            // Goes back to the end, past any pad byte, so writing can carry on after the block.
            m_writer.BaseStream.Position = endPosition;
        }

        #region IDisposable Members

        /// <summary>
        /// Disposing finishes the block, so a using block around the data writes its length when
        /// the block ends.
        /// </summary>
        public void Dispose()
        {
            Write();
        }

        #endregion
    }

    
}
