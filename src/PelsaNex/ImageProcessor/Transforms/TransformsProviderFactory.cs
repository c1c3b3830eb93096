/*
 * Creates the transforms provider that matches a provider name and binds it to the given bitmap
 * provider. Any name other than the two listed throws.
 */
using System;
using PelsaNex.ImageProcessor.Bitmaps;

namespace PelsaNex.ImageProcessor.Transforms
{
    /// <summary>
    /// This is a factory class to access one of the available ITransformProvider providers.
    /// </summary>
    internal static class TransformsProviderFactory
    {
        public static ITransformsProvider   CreateTransformsProvider(string providerName, IBitmapProvider bitmapProvider)
        {
            switch (providerName)
            {
                case ".NET Bitmap":
                    return new DotNetBitmapTransformsProvider(bitmapProvider);

                case "Photoshop File":
                    return new PhotoshopFileTransformsProvider(bitmapProvider);
            }

            // Reached only for names that no case matched, including null.
            throw new Exception("An unknown/unimplemented transforms provider's name was requested!!");
        }
    }
}
