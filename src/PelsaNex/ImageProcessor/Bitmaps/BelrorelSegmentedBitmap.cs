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
        public void Assign(BelrorelImageResolutionInfo liri)
        {
            this.fDPI = liri.fDPI;
            this.fUnits = liri.fUnits;
        }

    }



}
