/*
 * Represents one tooth on the map: its FDI number, display text, arch column and the flags the
 * view binds to. IsSelected follows the selection service's active teeth through
 * ActiveToothUpdated. HasImages follows the current patient's images. Both are decided by
 * Teeth.IsToothInRange against this tooth's number. Cleanup detaches both event handlers.
 */
using System.Linq;
using CariVu.Services;
using Dental.Teeth.Utility;

namespace CariVu.ViewModel
{
	public class ToothViewModel : CariVuViewModelBase
	{
		private readonly IPatientService _patientService;
		private readonly IToothSelectionService _toothSelectionService;
		private bool _activeForCapture;
		private string _displayText;
		private bool _hasImages;
		private bool _isSelected;
		private bool _selectedForCapture;
		private bool _showToothNumber;
		private int _toothNumber;

		public ToothViewModel(IToothSelectionService toothSelectionService, IPatientService patientService)
		{
			_patientService = patientService;
			_patientService.PropertyChanged += OnPatientChanged;

			_toothSelectionService = toothSelectionService;
			_toothSelectionService.ActiveToothUpdated += OnSelectedToothChanged;
		}

		public bool ShowToothNumber
		{
			get { return _showToothNumber; }
			set { Set(ref _showToothNumber, value); }
		}

		public string DisplayText
		{
			get { return _displayText; }
			set { Set(ref _displayText, value); }
		}

		public int ToothNumber
		{
			get { return _toothNumber; }
			set
			{
				Set(ref _toothNumber, value);
				// Setting the number recomputes selection against the service's current active
				// teeth; a number of 0 is never selected.
				IsSelected = ToothNumber != 0 && _toothSelectionService.ActiveTeeth != 0 && Teeth.IsToothInRange(ToothNumber, _toothSelectionService.ActiveTeeth);

				// The loop stops at the first image whose tooth number covers this tooth, so
				// HasImages ends true if any image matches.
				if (_patientService.CurrentPatient.Images != null)
				foreach (bool hasImage in _patientService.CurrentPatient.Images.Select(image => Teeth.IsToothInRange(ToothNumber, image.ToothNumber)))
				{
					HasImages = hasImage;
					if (HasImages)
						break;
				}
			}
		}

		public bool HasImages
		{
			get { return _hasImages; }
			set { Set(ref _hasImages, value); }
		}

		public bool IsSelected
		{
			get { return _isSelected; }
			set { Set(ref _isSelected, value); }
		}

		public bool SelectedForCapture
		{
			get { return _selectedForCapture; }
			set { Set(ref _selectedForCapture, value); }
		}
		public bool ActiveForCapture
		{
			get { return _activeForCapture; }
			set { Set(ref _activeForCapture, value); }
		}

		/// <summary>
		/// Position on the arch supplied by the navigation provider.
		/// </summary>
		public int Column { get; set; }

		public override void Cleanup()
		{
			_toothSelectionService.ActiveToothUpdated -= OnSelectedToothChanged;
			_patientService.PropertyChanged -= OnPatientChanged;
			base.Cleanup();
		}

		private void OnSelectedToothChanged(object sender, ToothChangeArgs args)
		{
			// An active number of 0 means nothing is selected, so the tooth is deselected.
			IsSelected = args.ToothNumber != 0 && Teeth.IsToothInRange(ToothNumber, args.ToothNumber);
		}

		private void OnPatientChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// With no image list, HasImages keeps its previous value. Otherwise it is reset and
			// set true again only if an image covers this tooth.
			if (_patientService.CurrentPatient.Images == null)
				return;
			HasImages = false;
			foreach (bool hasImage in _patientService.CurrentPatient.Images.Select(image => Teeth.IsToothInRange(ToothNumber, image.ToothNumber)))
			{
				HasImages = hasImage;
				if (HasImages)
					break;
			}
		}
	}
}
