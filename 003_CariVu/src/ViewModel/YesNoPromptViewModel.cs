/*
 * Holds one YesNoPromptEnum value as a change-notifying property for binding.
 */
namespace CariVu.ViewModel
{
    public class YesNoPromptViewModel : CariVuViewModelBase
    {
        private YesNoPromptEnum _yesNoPromptEnum;

        public YesNoPromptEnum YesNoPromptEnum
        {
            get => _yesNoPromptEnum;
            set => Set("YesNoPromptEnum", ref _yesNoPromptEnum, value);
        }
    }
}
