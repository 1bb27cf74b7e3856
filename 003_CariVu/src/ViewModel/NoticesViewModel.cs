/*
 * Shows notice text fetched once from the notice provider when the view model is built; it is not
 * refreshed afterwards. OK jumps to the capture page, while Back returns to the previous page in
 * the navigation history.
 */
using System.Media;
using System.Windows.Input;
using CariVu.Modules;
using CariVu.Properties;
using CariVu.Services;
using GalaSoft.MvvmLight.CommandWpf;

namespace CariVu.ViewModel
{
    public class NoticesViewModel : CariVuViewModelBase
    {
        private readonly INavigationService _navigationService;

        public NoticesViewModel(INoticeProvider noticeProvider, INavigationService navigationService)
        {
            _navigationService = navigationService;
            NoticeData = noticeProvider.GetNotices();
            OkCommand = new RelayCommand(Ok);
            BackCommand = new RelayCommand(Back);
        }

        public string NoticeData { get; }

        public ICommand OkCommand { get; }

        public ICommand BackCommand { get; }

        private void Ok()
        {
            _navigationService.NavigateTo(NavigationConstants.Capture);
        }

        private void Back()
        {
            _navigationService.GoBack();
        }
    }
}
