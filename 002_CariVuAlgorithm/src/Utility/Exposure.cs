namespace CariVu.Algorithm.Utility
{
    /// <summary>
    /// Acquisition guidance direction; None is the default.
    /// </summary>
    public enum Exposure
    {
        None,
        Right,
        Left,
        Both
    }
}
