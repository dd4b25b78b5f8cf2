// Stand-in for FFImageLoading.Forms: an Image with the caching properties that the XAML sets.
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public enum CacheType
    {
        Memory,
        Disk,
        All
    }

    public class CachedImage : Image
    {
        public bool DownsampleToViewSize { get; set; }

        public bool BitmapOptimizations { get; set; }

        public int CacheDuration { get; set; }

        public CacheType CacheType { get; set; }
    }
}
