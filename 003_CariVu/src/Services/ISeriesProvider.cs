/*
 * Stores acquisition series, which are looked up and renamed by name, and exposes them both as a
 * plain list and as a sorted list.
 */
using CariVu.Model;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace CariVu.Services
{
    public interface ISeriesProvider
    {
        List<IAcquisitionSeries> Series { get; }

        List<IAcquisitionSeries> SortedSeries { get; }

        IAcquisitionSeries GetSeries(string name);

        /// <summary>
        /// When no index is given, it defaults to -1.
        /// </summary>
        void SaveSeries(IAcquisitionSeries series, int index = -1);

        void RemoveSeries(IAcquisitionSeries series);

        void ChangeSeriesName(string oldName, string newName);
    }
}
