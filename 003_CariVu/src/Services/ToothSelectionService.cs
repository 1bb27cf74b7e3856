/*
 * Relays tooth-map selection through events. Setting ActiveTeeth raises ActiveToothUpdated only on
 * a real change. UpdateSeriesSelection wraps its arguments for SeriesUpdated, and NavigateToothMap
 * forwards a direction.
 */
using System;
using CariVu.Model.Series;
using CariVu.ViewModel;

namespace CariVu.Services
{
    public class ToothSelectionService : IToothSelectionService
	{
		private int _activeTeeth;

        public event EventHandler<ToothChangeArgs> ActiveToothUpdated;
        public event EventHandler<SeriesUpdateArgs> SeriesUpdated;
        public event EventHandler<NavigationDirection> ToothMapNavigationEvent;
		
		public int ActiveTeeth
        {
			get { return _activeTeeth; }
			set
            {
				// Setting the same number again raises no event.
				if (_activeTeeth == value) return;

                _activeTeeth = value;

                // Zero clears DisplayText before notifying. For other numbers, set DisplayText
                // first, since the event carries its current value.
                if (value == 0)
                    DisplayText = string.Empty;

                ActiveToothUpdated?.Invoke(this, new ToothChangeArgs { DisplayText = DisplayText, ToothNumber = value });
            }
        }

		public string DisplayText { get; set; }

        public void UpdateSeriesSelection(int toothNumber, bool multiEdit)
		{
			var selection = new SeriesSelection { ToothNumber = toothNumber, MultiEdit = multiEdit };
            SeriesUpdated?.Invoke(this, new SeriesUpdateArgs { Selection = selection });
		}

		public void NavigateToothMap(NavigationDirection direction)
        {
		    ToothMapNavigationEvent?.Invoke(this, direction);
        }
	}
}
