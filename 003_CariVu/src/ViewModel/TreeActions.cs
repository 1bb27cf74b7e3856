/*
 * Event data types: one carries a tooth number and a multi-edit flag, the other carries a series
 * selection.
 */
using System;
using CariVu.BangLib;
using CariVu.Model.Series;

namespace CariVu.ViewModel
{
    public class SeriesSelectionArgs : EventArgs
    {
        public int ToothNumber { get; set; }

        public bool MultiEdit { get; set; }
    }

    public class SeriesUpdateArgs : EventArgs
    {
        public SeriesSelection Selection { get; set; }
    }
}
