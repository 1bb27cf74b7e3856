namespace CariVu.Algorithm.Core
{
    /// <summary>
    /// Exposure rating of a frame. Ratings are averaged over frames and cast back, so the values
    /// stay small consecutive integers, with under below good below over.
    /// </summary>
    public enum Exposure
    {
        Undefined,
        UnderExposed,
        GoodExposure,
        OverExposed
    }
}
