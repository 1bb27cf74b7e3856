/*
 * Tooth selection service for design time. Its properties are plain settable values, and selection
 * and navigation calls neither change state nor raise any of the declared events.
 */
using System;
using CariVu.Services;
using CariVu.ViewModel;

namespace CariVu.Design
{
    public class DesignToothSelectionService : IToothSelectionService
    {
        public event EventHandler<ToothChangeArgs> ActiveToothUpdated;
        public event EventHandler<SeriesUpdateArgs> SeriesUpdated;
        public event EventHandler<NavigationDirection> ToothMapNavigationEvent;

        /// <summary>
        /// Setting this does not raise ActiveToothUpdated, so subscribers such as
        /// DesignMediaStorageService keep their last tooth number.
        /// </summary>
        public int ActiveTeeth { get; set; }
        public string DisplayText { get; set; }
        public void UpdateSeriesSelection ( int toothNumber, bool multiEdit )
        {

        }

        public void NavigateToothMap ( NavigationDirection direction )
        {

        }
    }
}
