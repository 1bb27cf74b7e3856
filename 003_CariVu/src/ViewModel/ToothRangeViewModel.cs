/*
 * Wraps one ToothRange with change-notifying flags for whether it is current, captured or skipped.
 * DisplayValue reads through to Teeth, so Teeth must be set first.
 */
using CariVu.Model;
using GalaSoft.MvvmLight;

namespace CariVu.ViewModel
{
    public class ToothRangeViewModel : ViewModelBase
    {
        private bool _captured;
        private bool _isCurrent;
        private bool _skipped;

        public ToothRange Teeth { get; set; }

        public bool IsCurrent
        {
            get => _isCurrent;
            set => Set("IsCurrent", ref _isCurrent, value);
        }

        public bool Captured
        {
            get => _captured;
            set => Set("Captured", ref _captured, value);
        }

        public bool Skipped
        {
            get => _skipped;
            set => Set("Skipped", ref _skipped, value);
        }

        public string DisplayValue => Teeth.DisplayValue;
    }
}
