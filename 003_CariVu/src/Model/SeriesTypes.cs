/*
 * Enums for series kind, mouth arch and icon state, and the contract for a named acquisition
 * series holding adult and primary tooth ranges.
 */
using System.Collections.ObjectModel;

namespace CariVu.Model
{
    /// <summary>
    /// Values are AdHoc 0, FullMouth 1 and Custom 2 by position, so inserting or reordering members
    /// changes their numbers.
    /// </summary>
    public enum SeriesTypes //must be number
    {
        AdHoc, FullMouth, Custom
    }

    public enum MouthArch
    {
        Upper, Lower
    }

    public enum IconState
    {
        Default,
        Pushed,
        On
    }

    public interface IAcquisitionSeries
    {
        string Name { get; set; }
        ObservableCollection<ToothRange> AdultTeeth { get; }
        ObservableCollection<ToothRange> PrimaryTeeth { get; }
        SeriesTypes Type { get; }
        string Description { get; set; }
    }
}
