using GalaSoft.MvvmLight;

namespace CariVu.Model
{
    /// <summary>
    /// The foot pedal chosen in the preferences; every change is raised, so the pedal service can
    /// reopen its port and the preferences page can commit.
    /// </summary>
    public class PedalSettings : ObservableObject
    {
        private ComSignalType _comSignalType;
        private string _selectedPedal = string.Empty;
        private PedalType _selectedPedalType;

        public ComSignalType ComSignalType
        {
            get => _comSignalType;
            set => Set(ref _comSignalType, value);
        }

        /// <summary>
        /// A serial port name such as "COM1", or a game port such as "GAME0"; empty when none.
        /// </summary>
        public string SelectedPedal
        {
            get => _selectedPedal;
            set => Set(ref _selectedPedal, value);
        }

        public PedalType SelectedPedalType
        {
            get => _selectedPedalType;
            set => Set(ref _selectedPedalType, value);
        }
    }
}
