/*
 * Keeps the acquisition series in a dictionary keyed by series name. The built-in full-mouth
 * series is added first, then each custom series from the preferences service. Lookups by name
 * return null for unknown names. The save, remove and rename operations do nothing, so the set is
 * fixed after construction.
 */
using System.Collections.Generic;
using System.Linq;
using CariVu.Model;
using CariVu.Model.Series;
using CariVu.Services;

namespace CariVu.Design
{
    internal class DesignSeriesProvider : ISeriesProvider
    {
        private readonly Dictionary<string, IAcquisitionSeries> _series = new Dictionary<string, IAcquisitionSeries> ();

        public DesignSeriesProvider ( IPreferencesService preferencesService )
        {
            CarivuFullMouthSeries fullMouthSeries = new CarivuFullMouthSeries ();
            AddSeries ( fullMouthSeries );

            // This depends on the preferences service having its custom series ready when this
            // constructor runs. DesignPreferencesService adds them in its own constructor.
            foreach ( var series in preferencesService.ModulePreferences.CustomSeries )
            {
                AddSeries ( series );
            }
        }

        public IAcquisitionSeries GetSeries ( string name )
        {
            // Unknown names give null instead of throwing. A null name still throws inside
            // ContainsKey.
            if ( !_series.ContainsKey ( name ) )
            {
                return null;
            }

            return _series[name];
        }

        /// <summary>
        /// Each access copies the values into a new list, so callers cannot change the dictionary
        /// through it.
        /// </summary>
        public List<IAcquisitionSeries> Series => _series.Values.ToList ();

        /// <summary>
        /// Returns the dictionary values in their enumeration order, the same contents as Series.
        /// </summary>
        public List<IAcquisitionSeries> SortedSeries => _series.Values.ToList ();

        private void AddSeries ( IAcquisitionSeries series )
        {
            // Dictionary.Add throws on a duplicate name, so a custom series named like the
            // full-mouth series, or like another custom series, stops construction.
            _series.Add ( series.Name, series );
        }

        public void SaveSeries ( IAcquisitionSeries series, int index )
        {

        }

        public void RemoveSeries ( IAcquisitionSeries series )
        {

        }

        public void ChangeSeriesName ( string oldName, string newName )
        {

        }

        public void SaveSeries ( IAcquisitionSeries series )
        {

        }
    }
}
