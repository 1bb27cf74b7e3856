/*
 * Wraps one acquisition series, or a named click action, as a bindable list entry with selection
 * state and display text.
 */
using System;
using System.Windows.Input;
using CariVu.Model;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace CariVu.ViewModel
{
	public class SeriesViewModel : ViewModelBase
	{
		private IAcquisitionSeries _acquisitionSeries;
		private string _description;
		private string _displayText;
		private bool _isSelected;

		public SeriesViewModel(IAcquisitionSeries series)
		{
			_acquisitionSeries = series;
			DisplayText = series.Name;
			Description = series.Description;
		}
		/// <summary>
		/// An entry built from a name and an action carries no series, so AcquisitionSeries stays
		/// null, and ClickCommand runs the action.
		/// </summary>
		public SeriesViewModel(string name, Action click)
		{
			DisplayText = name;
			ClickCommand = new RelayCommand(click);
		}

		public string DisplayText
		{
			get { return _displayText; }
			set { Set(ref _displayText, value); }
		}

		public ICommand ClickCommand { get; set; }

		public bool IsSelected
		{
			get { return _isSelected; }
			set { Set(ref _isSelected, value); }
		}

		public string Description
		{
			get { return _description; }
			set { Set(ref _description, value); }
		}

		public IAcquisitionSeries AcquisitionSeries
		{
			get { return _acquisitionSeries; }
			set { Set(ref _acquisitionSeries, value); }
		}

		/// <summary>
		/// Names longer than 32 characters are cut to their first 32 and get "..." appended. A
		/// 40-character name therefore shows as 35 characters, while a 32-character name is shown
		/// whole.
		/// </summary>
		public string DisplayName
		{
			get { return _acquisitionSeries.Name.Length > 32 ? _acquisitionSeries.Name.Substring(0, Math.Min(_acquisitionSeries.Name.Length, 32)) + "..." : _acquisitionSeries.Name; }
		}
	}
}
