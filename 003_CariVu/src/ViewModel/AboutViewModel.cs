using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using CariVu.Modules;
using CariVu.Properties;
using CariVu.Services;
using CariVu.View;
using GalaSoft.MvvmLight.CommandWpf;
using CariVu.Model;

namespace CariVu.ViewModel
{
    public class AboutViewModel : CariVuViewModelBase
    {
        /// <summary>
        /// Inner navigator that swaps pages within the About container; the outer one in
        /// _navigationService is used only to leave the screen.
        /// </summary>
        private readonly INavigationService _aboutNavigationService;
        private readonly INavigationService _navigationService;
        private ICommand _loadedCommand;

        private ICommand _navigateCommand;

        private ICommand _okCommand;

        private NavigationLocation _selectedLocation;

        public AboutViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            // Builds a navigator bound to the container named AboutContainer and registers the
            // three pages with their localized titles.
            var aboutNavigationService = new NavigationService("AboutContainer");

            aboutNavigationService.AddPage<ApplicationHelp>(Resources.AboutView_ui_Learn, "");
            aboutNavigationService.AddPage<ApplicationInformation>(Resources.AboutView_ui_AboutHeader, "");
            aboutNavigationService.AddPage<NoticesControl>(Resources.AboutView_ui_Notices, "");
            _aboutNavigationService = aboutNavigationService;
        }

        /// <summary>
        /// Assigning SelectedLocation, not just storing a value, is what performs the first inner
        /// navigation.
        /// </summary>
        public ICommand LoadedCommand => _loadedCommand
                                        ?? (_loadedCommand = new RelayCommand(() => SelectedLocation = NavigableLocations.First()));

        public ICommand NavigateCommand => _navigateCommand
                                           ?? (_navigateCommand = new RelayCommand<string>(Navigate));

        /// <summary>
        /// Leaves the About screen through the outer navigator, not the inner one.
        /// </summary>
        public ICommand OkCommand => _okCommand
                                     ?? (_okCommand = new RelayCommand(() => _navigationService.GoBack()));

        /// <summary>
        ///     Gets the copyright.
        /// </summary>
        /// <value>The copyright.</value>
        public string Copyright
        {
            get
            {
                // Get all Copyright attributes on this assembly
                var attributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                // If there arent any Copyright attributes, return an empty string
                if (attributes.Length == 0)
                {
                    return string.Empty;
                }
                // This assembly should only have one Copyright attiribute on it
                return ((AssemblyCopyrightAttribute) attributes[0]).Copyright;
            }
        }

        public IEnumerable<NavigationLocation> NavigableLocations
        {
            get { return _aboutNavigationService.NavigableLocations; }
        }

        public NavigationLocation SelectedLocation
        {
            get { return _selectedLocation; }
            // NavigateTo runs on every assignment, even when Set finds the value unchanged, so
            // re-selecting the same location navigates again.
            set
            {
                Set(ref _selectedLocation, value);
                _aboutNavigationService.NavigateTo(_selectedLocation.SourceKey);
            }
        }

        /// <summary>
        /// Target of NavigateCommand. The command parameter is passed straight through as the inner
        /// navigator's page key, bypassing SelectedLocation, so the selection is not updated.
        /// </summary>
        private void Navigate(string to)
        {
            _aboutNavigationService.NavigateTo(to);
        }
    }
}
