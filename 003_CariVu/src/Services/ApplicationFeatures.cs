/*
 * Feature names, with Any as the value 0, and a single query reporting whether a given feature is
 * supported.
 */
namespace CariVu.Services
{
    public enum ApplicationFeature
    {
        Any,
        VideoAcquisition,
        ComparisonMode,
        AlignmentAid,
        ClearVu,
        CustomSeries,
        ImageFiltering,
    }

    public interface IApplicationFeatureAcl
    {
        bool SupportsFeature(ApplicationFeature ApplicationFeature);
    }
}
