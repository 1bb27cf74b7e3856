/*
 * Extends the MvvmLight navigation service with a read-only Parameter declared with new, a list of
 * navigable locations, and a Refresh call.
 */
using CariVu.Model;
using GalaSoft.MvvmLight.Views;
using System.Collections.Generic;

namespace CariVu.Services
{
    public interface INavigationService : GalaSoft.MvvmLight.Views.INavigationService
    {
        new object Parameter { get; }

        IEnumerable<NavigationLocation> NavigableLocations { get; }

        void Refresh();
    }
}
