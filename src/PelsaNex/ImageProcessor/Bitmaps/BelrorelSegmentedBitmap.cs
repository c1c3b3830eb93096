/*
 * Supports the imaging code with small data types. BelrorelImageChangeStateEventArgs carries a
 * list of change states, plus one optional parameter per state. FormatProperties clamps a JPEG
 * save quality into 0..100. BelrorelImageResolutionInfo keeps a non-negative DPI and a unit, and
 * builds PSD resolution resources. BelrorelSegmentedBitmap is a byte-per-pixel plane indexed
 * Data[x, y]: reads outside it give 0, crops and clones copy pixel by pixel through GetPixel, and
 * the same layout is written to and read back from the signed ".lcf" stream format.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Imaging;
using PelsaNex.Utils;

namespace PelsaNex.ImageProcessor.Bitmaps
{
	public class BelrorelImageChangeStateEventArgs: EventArgs
	{
		/// <summary>
		/// Handlers read and may add to this list through States, because the getter returns the
		/// list itself.
		/// </summary>
		private List<BelrorelImageChangeState>  fStates = new List<BelrorelImageChangeState>();
		/// <summary>
		/// Maps a change state to its parameter, with at most one entry per state. A state with no
		/// entry reads back as null, which is the same as an entry stored as null.
		/// </summary>
		private Hashtable  iParams = new Hashtable();	

		/// <summary>
		/// Arguments with no change state.
		/// </summary>
		public static new readonly BelrorelImageChangeStateEventArgs Empty = new BelrorelImageChangeStateEventArgs();

		public BelrorelImageChangeStateEventArgs()
		{
		}

		public BelrorelImageChangeStateEventArgs(BelrorelImageChangeState state)
		{
			fStates.Add(state);
		}

		public List<BelrorelImageChangeState>  States
		{
			get  {  return fStates;  }
		}


		/// <summary>
		/// Hashtable.Add throws on a duplicate key, so any earlier entry is removed first: a second
		/// call for the same state replaces the parameter.
		/// </summary>
		public void SetParamFor(BelrorelImageChangeState state, object param)
		{
			if (iParams.ContainsKey(state))
				iParams.Remove(state);

			iParams.Add(state, param);
		}

		public object GetParamFrom(BelrorelImageChangeState state)
		{
			if (!iParams.ContainsKey(state))
				return null;

			return iParams[state];
		}
	}

    public class FormatProperties
    {
        /// <summary>
        /// Starts at 100 and is kept inside 0..100 by the setter: -5 is stored as 0 and 150 as 100.
        /// </summary>
        private int fJPGSaveQuality  = 100;


        public int JPGSaveQuality
        {
            get
            {
                return fJPGSaveQuality;
            }
            set
            {
                if (value < 0)
                    fJPGSaveQuality = 0;
                else if (value > 100)
                    fJPGSaveQuality = 100;
                else
                    fJPGSaveQuality = value;
            }
        }


        /// <summary>
        /// Copies the field directly, so the value keeps the range the setter already enforced on
        /// fp.
        /// </summary>
        public void  Assign(FormatProperties  fp)
        {
            this.fJPGSaveQuality = fp.fJPGSaveQuality;
        }

    }


    public class BelrorelImageResolutionInfo
    {
        public enum ResolutionUnit { Centimeters, Inches }


        /// <summary>
        /// Never negative after a set: the setter stores -72 as 72. A value of 0 is kept until
        /// ChooseBestDpi turns it into 300.
        /// </summary>
        private int  fDPI = 300;
        private ResolutionUnit  fUnits = ResolutionUnit.Inches;


        public int DPI
        {
            get
            {
                return fDPI;
            }
            set
            {
                if (value < 0)
                    fDPI = -value;
                else
                    fDPI = value;
            }
        }

        public ResolutionUnit Units
        {
            get
            {
                return fUnits;
            }
            set
            {
                fUnits = value;
            }
        }


        /// <summary>
        /// Creates a new instance of this with all properties initialized to their default values.
        /// </summary>
        public BelrorelImageResolutionInfo()
        {
        }

        /// <summary>
        /// Copies the fields directly, with no further checks on the values.
        /// </summary>
        /// <summary>
        /// A usable resolution: 300 dpi when none is known.
        /// </summary>
        public void ChooseBestDpi()
        {
            // Only 0 counts as unknown here. Any other value, however small, is left as it is.
            if (fDPI == 0)
                fDPI = 300;
        }

        /// <summary>
        /// The PSD resolution resource when a file has none: 72 dpi.
        /// </summary>
        public static PelsaNex.ImageProcessor.PhotoshopFile.ResolutionInfo GetDefaultResolutionInfo()
        {
            // Unlike ChooseBestDpi's 300, the PSD default built here is 72.
            return new PelsaNex.ImageProcessor.PhotoshopFile.ResolutionInfo(72);
        }

        public static PelsaNex.ImageProcessor.PhotoshopFile.ResolutionInfo GetResolutionInfo(PelsaNex.ImageProcessor.PhotoshopFile.ImageResource res)
        {
            return new PelsaNex.ImageProcessor.PhotoshopFile.ResolutionInfo(res);
        }

        /// <summary>
        /// Copies both fields without going through the DPI setter. The copy therefore keeps
        /// exactly what the source holds, including a DPI of 0.
        /// </summary>
        public void Assign(BelrorelImageResolutionInfo resolutionInfo)
        {
            this.fDPI = resolutionInfo.fDPI;
            this.fUnits = resolutionInfo.fUnits;
        }

    }

    /// <summary>
    /// An 8-bit single-plane bitmap (masks, selections), kept as one byte per pixel in
    /// Data[x, y]. Saved and loaded in its own ".lcf" format: the signature "LCF1", the width and
    /// the height as Int32, then the rows top to bottom.
    /// </summary>
    public class BelrorelSegmentedBitmap : IDisposable, ICloneable
    {
        /// <summary>
        /// The four ASCII bytes that open every ".lcf" stream, checked one by one on load.
        /// </summary>
        private static readonly byte[] iSignature = { (byte)'L', (byte)'C', (byte)'F', (byte)'1' };

        /// <summary>
        /// First index is x (column), second is y (row). Width and Height are read from the array's
        /// dimensions, so replacing Data resizes the bitmap.
        /// </summary>
        public byte[,] Data;

        public BelrorelSegmentedBitmap() : this(0, 0) { }

        public BelrorelSegmentedBitmap(int width, int height)
        {
            Data = new byte[width, height];
        }

        public int Width { get { return Data.GetLength(0); } }

        public int Height { get { return Data.GetLength(1); } }

        public BelrorelPixelFormat PixelFormat { get { return BelrorelPixelFormat.Format8bppIndexed; } }

        /// <summary>
        /// Outside the bitmap the value is 0.
        /// </summary>
        public int GetPixel(int x, int y)
        {
            // Any coordinate off the bitmap reads as 0, which lets Clone and rotation sample past
            // the edges without bounds checks.
            return (x < 0 || y < 0 || x >= Width || y >= Height) ? 0 : Data[x, y];
        }

        public object Clone()
        {
            return Clone(new System.Drawing.Rectangle(0, 0, Width, Height));
        }

        /// <summary>
        /// The rectangle may reach outside the bitmap: on a 3x1 bitmap, Rectangle(-2, 0, 4, 1)
        /// yields 0, 0, Data[0,0], Data[1,0].
        /// </summary>
        public BelrorelSegmentedBitmap Clone(System.Drawing.Rectangle rect)
        {
            BelrorelSegmentedBitmap res = new BelrorelSegmentedBitmap(rect.Width, rect.Height);
            for (int y = 0; y < rect.Height; y++)
                for (int x = 0; x < rect.Width; x++)
                    res.Data[x, y] = (byte)GetPixel(rect.X + x, rect.Y + y);
            return res;
        }

        public BelrorelSegmentedBitmap Clone(System.Drawing.Rectangle rect, BelrorelPixelFormat pixelFormat)
        {
            return Clone(rect);
        }

        /// <summary>
        /// Writes the signature, the width, the height, then one Width-byte row per y. The integers
        /// use BinaryWriter's little-endian layout, which LoadFromStream reads back with
        /// BitConverter.
        /// </summary>
        public void SaveToStream(System.IO.Stream stream)
        {
            System.IO.BinaryWriter w = new System.IO.BinaryWriter(stream);
            w.Write(iSignature);
            w.Write(Width);
            w.Write(Height);
            // Data is column-major (x first), so each row is gathered into a buffer before it is
            // written out as contiguous bytes.
            byte[] row = new byte[Width];
            for (int y = 0; y < Height; y++)
            {
                for (int x = 0; x < Width; x++) row[x] = Data[x, y];
                w.Write(row);
            }
            w.Flush();
        }

        public void LoadFromStream(System.IO.Stream stream)
        {
            System.IO.BinaryReader r = new System.IO.BinaryReader(stream);
            // Reads the 4 signature bytes and the two Int32 sizes in one 12-byte block.
            byte[] head = r.ReadBytes(12);
            // A header shorter than 12 bytes yields -1 sizes, so the check below fails on width <
            // 0 before indexing head.
            int width = head.Length == 12 ? BitConverter.ToInt32(head, 4) : -1, height = head.Length == 12 ? BitConverter.ToInt32(head, 8) : -1;
            // Rejects a wrong signature, negative sizes, and sizes whose pixel count exceeds the
            // bytes left. Reading Length and Position requires a seekable stream. The product is
            // taken as long so that large sizes cannot overflow.
            if (width < 0 || height < 0 || head[0] != iSignature[0] || head[1] != iSignature[1] || head[2] != iSignature[2] || head[3] != iSignature[3]
                || (long)width * height > stream.Length - stream.Position)
                throw new System.IO.InvalidDataException("Not a segmented bitmap (.lcf) file.");
            // Data is replaced only after the header passes, so a rejected stream leaves the
            // previous pixels in place.
            Data = new byte[width, height];
            for (int y = 0; y < height; y++)
            {
                byte[] row = r.ReadBytes(width);
                for (int x = 0; x < width; x++) Data[x, y] = row[x];
            }
        }

        public void SaveToFile(string fullFilePath)
        {
            using (System.IO.FileStream fs = System.IO.File.Create(fullFilePath)) SaveToStream(fs);
        }

        public void LoadFromFile(string fullFilePath)
        {
            using (System.IO.FileStream fs = System.IO.File.OpenRead(fullFilePath)) LoadFromStream(fs);
        }

        public void Dispose()
        {
            // Leaves a 0 x 0 array instead of null, so Width, Height and GetPixel keep working (as
            // empty) after disposal.
            Data = new byte[0, 0];
        }
    }
}
