// Stand-in for the FFImageLoading.Forms package (Xamarin.FFImageLoading.Forms): only what the app uses.
namespace FFImageLoading.Cache
{
    /// <summary>
    /// Which caches an image operation touches. The app only imports this namespace
    /// (RegStudentsItemsPage.GradeCell.cs: using FFImageLoading.Cache;), which needs a type in it to compile.
    /// </summary>
    public enum CacheType
    {
        Memory,
        Disk,
        All,
        None
    }
}
