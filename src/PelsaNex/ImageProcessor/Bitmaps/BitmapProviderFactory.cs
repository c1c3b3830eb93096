/*
 * Maps a provider name to a new bitmap provider, passing that name on to the provider's
 * constructor.
 */
namespace PelsaNex.ImageProcessor.Bitmaps
{
    internal static class BitmapProviderFactory
    {
        public static IBitmapProvider CreateProvider(
            string providerName
            )
        {   
            switch (providerName)
            {
                case "PSDBitmapProvider":
                    return new PSDBitmapProvider(providerName);

                // Any other name, null included, gives null rather than an exception, so callers
                // must check the result.
                default:
                    return null;
            }
        }
    }
}
