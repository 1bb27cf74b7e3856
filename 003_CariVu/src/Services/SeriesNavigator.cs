using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using CariVu.Annotations;
using CariVu.Model;
using CariVu.Model.Series;
using System.Collections.ObjectModel;

namespace CariVu.Services
{
    /// <summary>
    /// Moves through the tooth ranges of the current series, wrapping at the ends and skipping the
    /// indices listed in SkipList.
    /// </summary>
    public class SeriesNavigator : ISeriesNavigator, INotifyPropertyChanged
    {
        private readonly IAcquisitionSeries _adHocSeries = new AdHocSeries();
        private readonly ISeriesProvider _provider;
        private readonly ObservableCollection<IAcquisitionSeries> _popularSeries = new ObservableCollection<IAcquisitionSeries>();
        private int _currentRange;
        private string _currentSeriesName = string.Empty;
        private bool _isPrimary;

        public SeriesNavigator(ISeriesProvider provider)
        {
            _provider = provider;
            CurrentSeries = _adHocSeries;
        }

		/// <summary>
		/// The indices are into Teeth. The list is cleared whenever the dentition or the series
		/// changes, because the indices would no longer match.
		/// </summary>
		public List<int> SkipList { get; } = new List<int>();

		public SeriesTypes CurrentSeriesType => CurrentSeries.Type;

		public bool IsPrimary
        {
            get
            {
                return _isPrimary;
            }
            set
            {
                if (_isPrimary == value) return;
                _isPrimary = value;
                SkipList.Clear();
                OnPropertyChanged();
            }
        }

        public ToothRange CurrentToothRange
        {
            get
            {
                // Returns null when the series has no ranges. _currentRange is not reset when the
                // series changes.
                return Teeth.Count > 0 ? Teeth[_currentRange] : null;
            }
        }

        public ObservableCollection<ToothRange> Teeth
        {
            get
            {
                return IsPrimary ? CurrentSeries.PrimaryTeeth : CurrentSeries.AdultTeeth;
            }
        }

        /// <summary>
        /// Rebuilt from the provider on every get, so it holds up to the first four series.
        /// </summary>
        public ObservableCollection<IAcquisitionSeries> PopularSeries
        {
            get
            {
                PopulatePopularSeries();
                return _popularSeries;
            }
        }

        public string CurrentSeriesDescription
        {
            get
            {
                return CurrentSeries.Description;
            }
            set
            {
                CurrentSeries.Description = value;
                OnPropertyChanged();
            }
        }

        public IAcquisitionSeries CurrentSeries { get; private set; }

        public string CurrentSeriesName
        {
            get { return _currentSeriesName; }
            set
            {
                // The ad-hoc ranges are cleared even when the name is unchanged.
                _adHocSeries.AdultTeeth.Clear();
                _adHocSeries.PrimaryTeeth.Clear();
                if (_currentSeriesName.Equals(value)) return;

                SkipList.Clear();

                _currentSeriesName = value;

                // An unknown name falls back to the ad-hoc series.
                CurrentSeries = _provider.GetSeries(_currentSeriesName) ?? _adHocSeries;

                OnPropertyChanged();
            }
        }

        public void Advance()
        {
            // This wraps past the end to 0. If every index is in SkipList, it stops at the next one.
            do
            {
                _currentRange++;
                if (_currentRange >= Teeth.Count)
                {
                    _currentRange = 0;
                }
            } while (SkipList.Contains(_currentRange) && SkipList.Count < Teeth.Count);
            OnPropertyChanged("CurrentToothRange");
        }

        public void Reverse()
        {
            // Skips are checked before wrapping, so a skipped last range can still be landed on
            // after a wrap from -1.
            do
            {
                _currentRange--;
            } while (SkipList.Contains(_currentRange));

            if (_currentRange < 0)
            {
                _currentRange = Teeth.Count - 1;
            }
            OnPropertyChanged("CurrentToothRange");
        }

        public event EventHandler SeriesFinished;

        public event PropertyChangedEventHandler PropertyChanged;

        public void Reset()
        {
			SkipList.Clear();
            _currentRange = 0;
            OnPropertyChanged("CurrentToothRange");
        }

        public void SkipTo(ToothRange range)
        {
			// Compares by reference and leaves the position unchanged if the range is not in
			// Teeth.
			for (var i = 1; i <= Teeth.Count; i++)
            {
                if (Teeth[i - 1] != range) continue;
                _currentRange = i - 1;
                OnPropertyChanged("CurrentToothRange");
                break;
            }
        }

		public void Finish()
		{
			SeriesFinished?.Invoke(this, null);
		}

		private void PopulatePopularSeries()
        {
            _popularSeries.Clear();
            var count = 0;
            foreach (var series in _provider.SortedSeries.TakeWhile(series => count < 4))
            {
                _popularSeries.Add(series);
                count++;
            }
        }

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
