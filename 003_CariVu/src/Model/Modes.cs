namespace CariVu.Model
{
    public enum Modes
    {
        Still,
        Video
    }

    /// <summary>
    /// Default is value 0, which is what an unset AcquisitionModality holds.
    /// </summary>
    public enum AcquisitionModality
    {
        /// <summary>
        /// The system will run as normal. (both Still and video acquisition)
        /// </summary>
        Default,
        CariVu,
        Photo
    }
}
