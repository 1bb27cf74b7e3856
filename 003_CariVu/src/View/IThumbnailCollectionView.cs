namespace CariVu.View
{
    /// <summary>
    /// Marks a view that shows a collection of media thumbnails.
    /// </summary>
    public interface IThumbnailCollectionView
    {
    }
}
