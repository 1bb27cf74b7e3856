/*
 * Holds tooth-selection contracts: a progress delegate, navigation directions, and an internal
 * pedal action enum. It also declares a service that exposes the active teeth and display text,
 * three events, and two update methods.
 */
using System;
using CariVu.ViewModel;

namespace CariVu.Services
{
    public delegate void PercentDoneDelagate(object sender, PercentCompleteArgs e);

    public enum NavigationDirection
    {
        Previous,
        Next,
        Up,
        Down
    }

    enum PedalActionEvent
    {
        Acquire
    }

    public interface IToothSelectionService 
    {
        int ActiveTeeth { get; set;  }

        string DisplayText { get; set; }

        event EventHandler<ToothChangeArgs> ActiveToothUpdated;

        event EventHandler<SeriesUpdateArgs> SeriesUpdated;

        event EventHandler<NavigationDirection> ToothMapNavigationEvent;

        /// <summary>
        /// Takes a tooth number and whether several teeth are being edited together.
        /// </summary>
        void UpdateSeriesSelection(int toothNumber, bool multiEdit);

        void NavigateToothMap(NavigationDirection direction);
    }
}
