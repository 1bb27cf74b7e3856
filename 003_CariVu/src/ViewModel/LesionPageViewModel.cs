/*
 * Runs a slideshow of six lesion example images with localized titles and descriptions. It has
 * commands to step forward and back with wrap-around, and one to return to the capture page. The
 * items are generated once at construction and kept in a list. Navigation finds the selected
 * item's position in that list, and the first item is selected initially.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using CariVu.Model;
using CariVu.Modules;
using CariVu.Services;
using GalaSoft.MvvmLight.CommandWpf;

namespace CariVu.ViewModel
{
    public class LesionPageViewModel : CariVuViewModelBase
    {
        private readonly INavigationService _navigationService;
        /// <summary>
        /// Materialized copy of ImageSlideshowItems. IndexOf in MoveNext and MovePrevious relies on
        /// SelectedItem being one of these instances, because enumerating the property again would
        /// create new objects.
        /// </summary>
        private readonly List<ImageSlideshowItem> _slideshowItems;

        private ICommand _homeCommand;

        private ICommand _nextCommand;

        private ICommand _previousCommand;

        private ImageSlideshowItem _selectedItem;

        public LesionPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;

            _slideshowItems = ImageSlideshowItems.ToList();
            _selectedItem = _slideshowItems.First();
        }

        public ImageSlideshowItem SelectedItem
        {
            get { return _selectedItem; }
            set { Set(ref _selectedItem, value); }
        }

        public ICommand HomeCommand => _homeCommand ?? (_homeCommand = new RelayCommand(GoHome));

        public ICommand NextCommand => _nextCommand ?? (_nextCommand = new RelayCommand(MoveNext));

        public ICommand PreviousCommand => _previousCommand ?? (_previousCommand = new RelayCommand(MovePrevious));

        /// <summary>
        /// Lazy iterator yielding a new item for i = 1..6, formatted as two digits: i = 3 gives
        /// image 03.jpg, title key LesionPage_ui_lesion_title_03 and description key
        /// LesionPage_ui_Description_03. A key missing from the resources yields null text.
        /// </summary>
        private IEnumerable<ImageSlideshowItem> ImageSlideshowItems
        {
            get
            {
                const string baseUri = "pack://application:,,,/PeltaLor;component/Images/LesionExamples";
                const string baseTitleResource = "LesionPage_ui_lesion_title";
                const string baseDescriptionResource = "LesionPage_ui_Description";

                for (var i = 1; i < 7; i++)
                {
                    var resourceIndex = i.ToString("00");
                    var imageUri = $"{baseUri}/{resourceIndex}.jpg";
                    var title = $"{baseTitleResource}_{resourceIndex}";
                    var titleText = Properties.Resources.ResourceManager.GetString(title);
                    var description = $"{baseDescriptionResource}_{resourceIndex}";
                    var descriptionText = Properties.Resources.ResourceManager.GetString(description);

                    var slideshowItem = new ImageSlideshowItem(imageUri, titleText, descriptionText);
                    yield return slideshowItem;
                }
            }
        }

        private void GoHome()
        {
            _navigationService.NavigateTo(NavigationConstants.Capture);
        }

        private void MoveNext()
        {
            var index = _slideshowItems.IndexOf(_selectedItem);
            // The comparison uses the index before the increment. At the last position (5 of 6) it
            // wraps to 0; otherwise the incremented value is kept, so 2 becomes 3. An item not in
            // the list (-1) moves to 0.
            if (index++ >= _slideshowItems.Count - 1)
            {
                index = 0;
            }

            SelectedItem = _slideshowItems[index];
        }

        private void MovePrevious()
        {
            var index = _slideshowItems.IndexOf(_selectedItem);
            // Mirror of MoveNext: the old index is compared before the decrement, so 0 or -1 wraps
            // to the last position (5), while 3 becomes 2.
            if (index-- <= 0)
            {
                index = _slideshowItems.Count - 1;
            }

            SelectedItem = _slideshowItems[index];
        }
    }
}
