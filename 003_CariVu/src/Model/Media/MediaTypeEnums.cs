namespace CariVu.Model.Media
{
    /// <summary>
    /// None is 0, so an unset SydaviaMediaType reads as None.
    /// </summary>
    public enum SydaviaMediaType
    {
        None,
        XRay,
        Photo,
        CariVu,
        Video
    }

    public enum AcquisitionLocation
    {
        IntraOral,
        ExtraOral
    }

    public enum FolderState
    {
        Visible,
        Closed,
        Expanded,
        Open,
        RestoredExpansion,
        FinalExpansion,
        RestoredCollapse,
        FinalCollapse
    }
}
