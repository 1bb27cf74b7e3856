/*
 * Holds one dialog message key as a compile-time constant string.
 */
namespace CariVu.Services
{
    internal static class DialogMessageConstants
    {
        public const string MissingBangLibFeatureSaveVideo = "MissingBangLibFeature_SaveVideo";
    }
}
