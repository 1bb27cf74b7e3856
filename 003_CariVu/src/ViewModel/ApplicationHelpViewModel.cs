/*
 * Backs the help page: a training-video hyperlink, the user manual and navigation to the lesion
 * examples. Hyperlinks and the manual path go to Process.Start, which hands them to the shell's
 * associated application. The manual path is fetched once, at construction.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using CariVu.Modules;
using CariVu.Services;
using GalaSoft.MvvmLight.CommandWpf;

namespace CariVu.ViewModel
{
	public class ApplicationHelpViewModel : CariVuViewModelBase
	{
		private readonly INavigationService _navigationService;

		private readonly string _userManualPath;
		private ICommand _lesionExamplesCommand;
		private ICommand _trainingVideoCommand;
		private ICommand _userManualCommand;

		public ApplicationHelpViewModel(INavigationService navigationService, IStoragePathProvider storagePathProvider)
		{
			_navigationService = navigationService;
			_userManualPath = storagePathProvider.GetUserManual();
		}

		/// <summary>
		/// Always Collapsed; nothing in this class changes it, so the training-video entry stays
		/// hidden.
		/// </summary>
		public Visibility TrainingVideoVisibility
		{
			get { return Visibility.Collapsed; }
		}

		/// <summary>
		/// Always Collapsed as well, so the manual entry is hidden whatever the path holds.
		/// </summary>
		public Visibility UserManualVisibility
		{
			get { return Visibility.Collapsed; }
		}

		/// <summary>
		/// Uses the non-WPF RelayCommand, which is not tied to CommandManager requery; the command
		/// parameter is the address to open.
		/// </summary>
		public ICommand TrainingVideoCommand => _trainingVideoCommand ?? (_trainingVideoCommand = new GalaSoft.MvvmLight.Command.RelayCommand<string>(OnHyperlinkClicked));

		public ICommand LesionExamplesCommand => _lesionExamplesCommand ?? (_lesionExamplesCommand = new RelayCommand(NavigateToLesions));

		public ICommand UserManualCommand => _userManualCommand ?? (_userManualCommand = new RelayCommand(OpenManualAction));

		private void OnHyperlinkClicked(string hyperlinkAddress)
		{
			Process.Start(hyperlinkAddress);
		}

		private void OpenManualAction()
		{
			// A null or empty manual path makes the command do nothing.
			if (string.IsNullOrEmpty(_userManualPath))
				return;

			Process.Start(_userManualPath);
		}

		private void NavigateToLesions()
		{
			_navigationService.NavigateTo(NavigationConstants.LesionExamples);
		}
	}
}
