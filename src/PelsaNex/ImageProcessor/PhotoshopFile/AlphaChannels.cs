/*
 * Holds the names of a PSD file's alpha channels as an "8BIM" image resource. StoreData serializes
 * the name list into Data as consecutive length-prefixed ASCII strings and then calls Resize; an
 * empty list gives empty Data.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace PelsaNex.ImageProcessor.PhotoshopFile
{
    public class AlphaChannels: ImageResource
    {
        private List<String> m_channelNames = new List<String>();

        #region Properties
        public List<string> ChannelNames
        {
            get { return this.m_channelNames; }
        }
        #endregion

        #region Construction and Disposal
        /// <summary>
        /// A new resource starts with no names; Resize runs on the still-empty data.
        /// </summary>
        public AlphaChannels()
        {
            Signature = "8BIM";
            Type = ImageResourceType.AlphaChlName;
            Resize();
        }
        public AlphaChannels(ImageResource imgRes)
            : base(imgRes)
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// This method writes the channel names to [Data[]].
        /// </summary>
        protected override void StoreData()
        {
            if (m_channelNames.Count == 0)
                Data = new byte[0];

            else
            {
                int ptr = 0;
                // The buffer reserves 256 bytes per name: each entry takes its length (up to 255) plus 1.
                byte[] tempData = new byte[256 * m_channelNames.Count];

                for (int i = 0; i < m_channelNames.Count; i++)
                {
                    // The length must fit in the one length byte. Debug.Assert checks this only in
                    // debug builds.
                    System.Diagnostics.Debug.Assert(m_channelNames[i].Length < 256);
                    tempData[ptr++] = (byte)m_channelNames[i].Length;
                    // ASCII encoding gives one byte per character, so the copied count equals the
                    // string length.
                    Array.Copy(System.Text.Encoding.ASCII.GetBytes(m_channelNames[i]), 0, tempData, ptr, m_channelNames[i].Length);
                    ptr += m_channelNames[i].Length;
                }

                // Trims the buffer to the bytes used: "Alpha 1" and "Mask" take 1+7+1+4 = 13
                // bytes.
                Array.Resize(ref tempData, ptr);

                Data = tempData;
            }

            // Runs in both branches, after Data has been replaced.
            Resize();
        }

        #endregion

    }
}
