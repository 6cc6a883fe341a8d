// Stand-in for the FFImageLoading.Forms package (Xamarin.FFImageLoading.Forms): only what the app uses.
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    /// <summary>
    /// An image that the real package loads through its cache; the app sets only Source, so an ordinary Image does.
    /// </summary>
    public class CachedImage : Image
    {
    }
}
