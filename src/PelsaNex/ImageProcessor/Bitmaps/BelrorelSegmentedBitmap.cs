using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Imaging;
using PelsaNex.Utils;

namespace PelsaNex.ImageProcessor.Bitmaps
{
	/// <summary>
	/// Carries the list of change states for one change notification. It can also hold at most one
	/// parameter per state.
	/// </summary>
	public class BelrorelImageChangeStateEventArgs: EventArgs
	{
		private List<BelrorelImageChangeState>  fStates = new List<BelrorelImageChangeState>();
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
		/// Replaces any parameter already stored for the state. Without removing it first,
		/// Hashtable.Add would throw on a duplicate key.
		/// </summary>
		public void SetParamFor(BelrorelImageChangeState state, object param)
		{
			if (iParams.ContainsKey(state))
				iParams.Remove(state);

			iParams.Add(state, param);
		}

		/// <summary>
		/// Returns null when no parameter was set for the state, so null can also mean the stored
		/// parameter was null.
		/// </summary>
		public object GetParamFrom(BelrorelImageChangeState state)
		{
			if (!iParams.ContainsKey(state))
				return null;

			return iParams[state];
		}
	}

    public class FormatProperties
    {
        private int fJPGSaveQuality  = 100;


        /// <summary>
        /// Clamps the value to 0..100, e.g. 150 becomes 100 and -5 becomes 0.
        /// </summary>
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
        /// Copies the backing field directly. Its value was already clamped when it was set.
        /// </summary>
        public void  Assign(FormatProperties  fp)
        {
            this.fJPGSaveQuality = fp.fJPGSaveQuality;
        }

    }


    public class BelrorelImageResolutionInfo
    {
        public enum ResolutionUnit { Centimeters, Inches }


        private int  fDPI = 300;
        private ResolutionUnit  fUnits = ResolutionUnit.Inches;


        /// <summary>
        /// A negative value is stored as its absolute value, e.g. -72 becomes 72. Zero is stored as
        /// it is.
        /// </summary>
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
            if (fDPI == 0)
                fDPI = 300;
        }

        /// <summary>
        /// The PSD resolution resource when a file has none: 72 dpi.
        /// </summary>
        public static PelsaNex.ImageProcessor.PhotoshopFile.ResolutionInfo GetDefaultResolutionInfo()
        {
            return new PelsaNex.ImageProcessor.PhotoshopFile.ResolutionInfo(72);
        }

        public static PelsaNex.ImageProcessor.PhotoshopFile.ResolutionInfo GetResolutionInfo(PelsaNex.ImageProcessor.PhotoshopFile.ImageResource res)
        {
            return new PelsaNex.ImageProcessor.PhotoshopFile.ResolutionInfo(res);
        }

        public void Assign(BelrorelImageResolutionInfo liri)
        {
            this.fDPI = liri.fDPI;
            this.fUnits = liri.fUnits;
        }

    }



    /// <summary>
    /// An 8-bit single-plane bitmap (masks), read and written as Data[x, y].
    /// </summary>
    public class BelrorelSegmentedBitmap : IDisposable
    {
        private byte[,] fData;

        public BelrorelSegmentedBitmap() : this(0, 0)
        {
        }

        public BelrorelSegmentedBitmap(int width, int height)
        {
            fData = new byte[width, height];
        }

        public byte[,] Data
        {
            get { return fData; }
        }

        public int Width
        {
            get { return fData.GetLength(0); }
        }

        public int Height
        {
            get { return fData.GetLength(1); }
        }

        public PelsaNex.ImageProcessor.BelrorelPixelFormat PixelFormat
        {
            get { return PelsaNex.ImageProcessor.BelrorelPixelFormat.Format8bppIndexed; }
        }

        /// <summary>
        /// The value at x, y; 0 outside the bitmap.
        /// </summary>
        public byte GetPixel(int x, int y)
        {
            return (x < 0 || y < 0 || x >= Width || y >= Height) ? (byte)0 : fData[x, y];
        }

        public BelrorelSegmentedBitmap Clone(System.Drawing.Rectangle rect)
        {
            BelrorelSegmentedBitmap clone = new BelrorelSegmentedBitmap(rect.Width, rect.Height);
            for (int y = 0; y < rect.Height; y++)
                for (int x = 0; x < rect.Width; x++)
                    clone.fData[x, y] = GetPixel(rect.X + x, rect.Y + y);
            return clone;
        }

        public void Dispose()
        {
            fData = new byte[0, 0];
        }
    }
}
