/*
 * Collects what a PSD load met but cannot handle: a flag, one main message and a list of feature
 * names. Loaders check the flag to stop reading layers early. Only its own two setters change the
 * flag; adding a message or a feature leaves it as it is, so callers must set it separately.
 */
using PelsaNex.Utils;
using System.Collections.Generic;
using PelsaNex.ImageProcessor.Bitmaps;

namespace PelsaNex.ImageProcessor.PhotoshopFile
{
    public class PsdFileLoadStatus : ILoadStatus
    {
        private bool fUnsupportedFeaturesPresent = false;
        private string fUnsupportedFeaturesMainMessage = string.Empty;
        /// <summary>
        /// Stays null until the first feature is added, so UnsupportedFeaturesList can return null.
        /// </summary>
        private List<string> fUnsupportedFeaturesList = null;

        public bool UnsupportedFeaturesPresent
        {
            get
            {
                return this.fUnsupportedFeaturesPresent;
            }
        }


        public string UnsupportedFeaturesMainMessage
        {
            get
            {
                return this.fUnsupportedFeaturesMainMessage;
            }
        }


        public List<string> UnsupportedFeaturesList
        {
            get
            {
                return this.fUnsupportedFeaturesList;
            }
        }

        public void SetUnsupportedFeaturesPresentToTrue()
        {
            this.fUnsupportedFeaturesPresent = true;
        }


        public void SetUnsupportedFeaturesPresentToFalse()
        {
            this.fUnsupportedFeaturesPresent = false;
        }


        public void SetUnsupportedFeaturesMainMessage(
            string msg
            )
        {
            // A null or empty message keeps the previous one.
            if (string.IsNullOrEmpty(msg))
            {
                return;
            }
            this.fUnsupportedFeaturesMainMessage = msg;
        }


        public void AddUnsupportedFeatureToTheList(
            string feature
            )
        {
            if (this.fUnsupportedFeaturesList == null)
            {
                this.fUnsupportedFeaturesList = new List<string>();
            }
            // Duplicates and empty names are dropped, but the list is still created on such a
            // call.
            if (string.IsNullOrEmpty(feature) || this.fUnsupportedFeaturesList.Contains(feature))
            {
                return;
            }
            this.fUnsupportedFeaturesList.Add(feature);
        }

        public PsdFileLoadStatus()
        {
        }
    } // PsdFileLoadStatus
} // PelsaNex.ImageProcessor.PhotoshopFile
