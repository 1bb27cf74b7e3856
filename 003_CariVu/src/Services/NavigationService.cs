/*
 * Maps page keys to relative XAML addresses and navigates by finding a named Frame in the main
 * window's visual tree and setting its Source. A stack of visited keys gives the current page and
 * the target of GoBack. The optional parameter is stored before navigation and handed to the
 * page's view model when the frame reports that loading finished.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using CariVu.Model;
using CariVu.View;
using CariVu.ViewModel;
using GalaSoft.MvvmLight.Messaging;
using INavigationService = CariVu.Services.INavigationService;
using NavigationEventArgs = System.Windows.Navigation.NavigationEventArgs;
using Page = System.Windows.Controls.Page;

namespace CariVu.Services
{
    public class NavigationService : INavigationService, GalaSoft.MvvmLight.Views.INavigationService, IMutableNavigationService
    {
        public NavigationService(string contentPresenterName)
        {
            _pages = new Dictionary<string, NavigationLocation>();
            _history = new Stack<string>();

            _contentPresenterName = contentPresenterName;
        }

        #region Public members

        /// <summary>
        /// The key defaults to the type name, e.g. AddPage&lt;HomeView&gt;() registers key
        /// "HomeView" for HomeView.xaml.
        /// </summary>
        public void AddPage<T>(string localizedName = null, string icon = "") where T : class
        {
            var pageKey = typeof(T).Name;
            AddPage<T>(pageKey, localizedName, icon);
        }

        /// <summary>
        /// Only the view address comes from the type, so the key can differ from it; registering an
        /// existing key replaces its entry.
        /// </summary>
        public void AddPage<T>(string key, string localizedName, string icon) where T : class
        {
            var pageKey = typeof(T).Name;
            var viewPath = $"{pageKey}.xaml";
            AddPage(key, new Uri(viewPath, UriKind.Relative), localizedName, icon);
        }

        /// <summary>
        /// The first Pop drops the current page and the second takes the one before it, which
        /// NavigateTo pushes again. With history A, B, C this leaves A, B and shows B. With fewer
        /// than two entries, Pop throws InvalidOperationException.
        /// </summary>
        public void GoBack()
        {
            _history.Pop();
            NavigateTo(_history.Pop());
        }

        public void NavigateTo(string pageKey)
        {
            NavigateTo(pageKey, null);
        }

        public void NavigateTo(string pageKey, object parameter)
        {
            lock (_pages)
            {
                // Unregistered keys are ignored, leaving history and Parameter unchanged.
                if (!_pages.ContainsKey(pageKey))
                    return;

                try
                {
                    // Set before Source so that PageLoadComplete reads the parameter for this
                    // navigation.
                    Parameter = parameter;
                    System.Windows.Controls.Frame frame = GetDescendantFromName(Application.Current.MainWindow, _contentPresenterName) as System.Windows.Controls.Frame;

                    if (frame == null)
                        return;

                    var location = _pages[pageKey];
                    frame.Source = location.SourceUri;
                    // Removing before adding keeps a single subscription on the frame however
                    // often this runs.
                    frame.LoadCompleted -= PageLoadComplete;
                    frame.LoadCompleted += PageLoadComplete;

                    // Navigating to the current page reloads its source but pushes no second
                    // history entry.
                    if (pageKey.Equals(CurrentPageKey))
                        return;

                    _history.Push(pageKey);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Empty string when nothing has been navigated to yet.
        /// </summary>
        public string CurrentPageKey => _history.Any() ? _history.Peek() : string.Empty;

        public object Parameter { get; private set; }

        public IEnumerable<NavigationLocation> NavigableLocations
        {
            // A copy wrapped read-only, so later AddPage or ClearPages calls do not change an
            // enumeration in progress.
            get { return new ReadOnlyCollection<NavigationLocation>(_pages.Values.ToList()); }
        }

        public void Refresh()
        {
            // Does nothing unless the named element is a TransitionFrame. The transition is turned
            // off for the reload and the previous setting restored afterwards.
            var frame = GetDescendantFromName(Application.Current.MainWindow, _contentPresenterName) as TransitionFrame;

            if (frame == null)
            {
                return;
            }

            var transition = frame.TransitionType;
            frame.TransitionType = TransitionType.None;
            frame.NavigationService.Refresh();
            frame.TransitionType = transition;
        }

        #endregion

        #region Private members

        void PageLoadComplete(object sender, NavigationEventArgs e)
        {
            var page = e.Content as Page;
            // A page whose view model does not implement INavigationAwareViewModel receives no
            // parameter.
            var vm = page?.DataContext as INavigationAwareViewModel;
            vm?.SetNavigationParameter(Parameter);
        }

        /// <summary>
        /// Depth-first search that checks each child's name before descending into it and returns
        /// the first match. Children that are not FrameworkElement are skipped together with their
        /// subtrees.
        /// </summary>
        static FrameworkElement GetDescendantFromName(DependencyObject parent, string name)
        {
            var count = System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent);
            if (count < 1) return null;

            for (var i = 0; i < count; i++)
            {
                var frameworkElement = System.Windows.Media.VisualTreeHelper.GetChild(parent, i) as FrameworkElement;
                if (frameworkElement == null) continue;

                if (frameworkElement.Name == name)
                    return frameworkElement;
                frameworkElement = GetDescendantFromName(frameworkElement, name);
                if (frameworkElement != null) return frameworkElement;
            }

            return null;
        }

        void AddPage(string pageKey, Uri viewUri, string localizedName, string icon)
        {
            lock (_pages)
            {
                var navigationLocation = new NavigationLocation(pageKey, viewUri, localizedName, icon);
                _pages[pageKey] = navigationLocation;
            }
        }
        #endregion

        public void ClearPages()
        {
            lock (_pages)
            {
                // History is kept, so CurrentPageKey can still name a key that is no longer
                // registered.
                _pages.Clear();
            }
        }
        #region Fields
        readonly string _contentPresenterName;
        readonly Stack<string> _history;
        readonly Dictionary<string, NavigationLocation> _pages;
        #endregion
    }
}
