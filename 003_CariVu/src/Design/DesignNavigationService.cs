/*
 * Implements both the application's navigation interface and the MVVM Light one with inert
 * members. Navigation calls do nothing, the current page key is empty, there is no parameter, and
 * no locations are offered, so design-time views bind without a navigation stack.
 */
using System.Collections.Generic;
using System.Linq;
using CariVu.Model;
using CariVu.Services;

namespace CariVu.Design
{
    internal class DesignNavigationService : INavigationService, GalaSoft.MvvmLight.Views.INavigationService
    {
        public void GoBack ()
        {

        }

        public void NavigateTo ( string pageKey )
        {

        }

        public void NavigateTo ( string pageKey, object parameter )
        {

        }

        public string CurrentPageKey => string.Empty;
        public object Parameter => null;
        /// <summary>
        /// Returns an empty sequence rather than null, so bindings and LINQ over it still work.
        /// </summary>
        public IEnumerable<NavigationLocation> NavigableLocations => Enumerable.Empty<NavigationLocation> ();

        public void Refresh ()
        {
        }
    }
}
