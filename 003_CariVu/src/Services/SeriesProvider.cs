/*
 * Keeps Series as a cache built from three fixed series followed by those stored in preferences.
 * Save, remove and rename edit only the preferences' custom collection and commit. The change
 * handler then rebuilds the cache rather than callers editing it. Sorting reads usage counts from
 * the preferences' usage table.
 */
using CariVu.Model;
using CariVu.Model.Series;
using Castle.Core.Internal;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace CariVu.Services
{
    /// <summary>
    /// Holds the three built-in series plus every custom series from preferences, rebuilt whenever
    /// the custom collection changes; dispose it to drop that subscription.
    /// </summary>
    internal class SeriesProvider : ISeriesProvider, IDisposable
    {
        /// <summary>
        /// After Initialize it starts with the three built-in series. A custom series sharing a
        /// built-in's name replaces it and moves to the end.
        /// </summary>
        public List<IAcquisitionSeries> Series { get; } = new List<IAcquisitionSeries>();

        private readonly IPreferencesService _preferencesService;

        public SeriesProvider(
            IPreferencesService preferencesService)
        {
            _preferencesService = preferencesService;
            // Subscribed before Initialize, so changes made from then on rebuild Series.
            _preferencesService.ModulePreferences.CustomSeries.CollectionChanged += CustomSeriesOnCollectionChanged;

            Initialize();
        }

        public void Dispose()
        {
            _preferencesService.ModulePreferences.CustomSeries.CollectionChanged -= CustomSeriesOnCollectionChanged;
        }

        public IAcquisitionSeries GetSeries(string name)
        {
            // Exact, case-sensitive match; null when no series has that name.
            return Series.FirstOrDefault(series => series.Name.Equals(name));
        }

        public List<IAcquisitionSeries> SortedSeries
        {
            get
            {
                // Sorts a copy so Series keeps its build order. List.Sort is unstable, so series
                // with equal usage may come out in any order.
                var sorted = new List<IAcquisitionSeries>(Series);
                sorted.Sort(Compare);
                return sorted;
            }
        }

        public void SaveSeries(IAcquisitionSeries modifiedSeries, int atIndex)
        {
            // A custom series of the same name is removed first, so saving replaces it rather than
            // duplicating it. atIndex then counts positions in the shortened list, and a negative
            // index appends.
            var existingSeriesWithSameName = _preferencesService.ModulePreferences.CustomSeries.FirstOrDefault(
                s => s.Name.Equals(modifiedSeries.Name));
            if (existingSeriesWithSameName != null)
            {
                _preferencesService.ModulePreferences.CustomSeries.Remove(existingSeriesWithSameName);
            }

            if (atIndex < 0)
            {
                _preferencesService.ModulePreferences.CustomSeries.Add(modifiedSeries);
            }
            else
            {
                _preferencesService.ModulePreferences.CustomSeries.Insert(atIndex, modifiedSeries);
            }

            _preferencesService.CommitChanges();
        }

        public void RemoveSeries(IAcquisitionSeries series)
        {
            _preferencesService.ModulePreferences.CustomSeries.Remove(series);

            // The usage entry is removed under the name exactly as written.
            if (_preferencesService.ModulePreferences.SeriesUsage.ContainsKey(series.Name))
            {
                _preferencesService.ModulePreferences.SeriesUsage.Remove(series.Name);
            }

            _preferencesService.CommitChanges();
        }

        public void ChangeSeriesName(string oldName, string newName)
        {
            var series = Series.FirstOrDefault(s => s.Name.Equals(oldName));
            if (series == null)
            {
                return;
            }

            // Works on a copy carrying the new name, so the renamed series is always saved as a
            // custom one.
            var customSeries = new CustomSeries(series) { Name = newName };
            
            // Read before RemoveSeries, which deletes this usage entry.
            var oldSeriesUsage =
                _preferencesService.ModulePreferences.SeriesUsage.ContainsKey(series.Name) 
                ? _preferencesService.ModulePreferences.SeriesUsage[series.Name] 
                : 0;

            // For a built-in series this is -1, so SaveSeries appends the copy while the built-in
            // stays in Series. A custom series at index 2 is removed and its copy inserted back at
            // 2.
            var oldSeriesIndex = _preferencesService.ModulePreferences.CustomSeries.IndexOf(series);

            RemoveSeries(series);
            SaveSeries(customSeries, oldSeriesIndex); // maintain the position of the series in the list
            
            // Moves the old count to the new name: 5 uses of "A" become 5 uses of "B".
            _preferencesService.ModulePreferences.SeriesUsage[newName] = oldSeriesUsage;
        }

        private void CustomSeriesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            Initialize();
        }

        private void Initialize()
        {
            // Cleared first so a rebuild does not duplicate the built-ins.
            Series.Clear();
            Series.AddRange(new List<IAcquisitionSeries> { new FullMouthSeries(), new CarivuFullMouthSeries(), new IOPFullMouthSeries() });

            foreach (var customSeries in _preferencesService.ModulePreferences.CustomSeries)
            {
                AddSeries(customSeries);
            }
        }

        /// <summary>
        /// Orders by usage descending, looked up by lowercased name; missing entries count as 0,
        /// and equal usage compares equal.
        /// </summary>
        private int Compare(IAcquisitionSeries x, IAcquisitionSeries y)
        {
            var xName = x.Name.ToLower();
            var yName = y.Name.ToLower();

            var xUsage = _preferencesService.ModulePreferences.SeriesUsage.ContainsKey(xName) ? _preferencesService.ModulePreferences.SeriesUsage[xName] : 0;
            var yUsage = _preferencesService.ModulePreferences.SeriesUsage.ContainsKey(yName) ? _preferencesService.ModulePreferences.SeriesUsage[yName] : 0;

            return yUsage.CompareTo(xUsage);
        }

        private void AddSeries(IAcquisitionSeries series)
        {
            // Null or nameless entries from preferences are not cached.
            if (series == null || series.Name.IsNullOrEmpty())
            {
                return;
            }

            // The later series wins: an entry with the same name is removed and the new one
            // appended at the end.
            var existingSeriesWithSameName = Series.FirstOrDefault(s => s.Name.Equals(series.Name));

            if (existingSeriesWithSameName != null)
            {
                Series.Remove(existingSeriesWithSameName);
            }
            
            Series.Add(series);
        }
    }
}
