/*
 * Base class for dialog prompts. It holds a key, a title and a description that are fixed at
 * construction. It also holds Remember, CanRemember and Acknowledged flags, each changed through
 * the base class Set. Subclasses expose commands that set Acknowledged once the user answers.
 */
using CariVu.ViewModel;

namespace CariVu.Model.Dialog
{
    public abstract class DialogMessage : CariVuViewModelBase, IDialogMessage
    {
        private bool _acknowledged;
        private bool _canRemember = true;
        private bool _remember;

        protected DialogMessage(string key, string title, string description)
        {
            Key = key;
            Title = title;
            Description = description;
        }

        public bool CanRemember
        {
            get => _canRemember;
            set => Set(ref _canRemember, value);
        }

        public string Key { get; }
        public string Title { get; }
        public string Description { get; }

        public bool Remember
        {
            get => _remember;
            set => Set(ref _remember, value);
        }

        public bool Acknowledged
        {
            get => _acknowledged;
            // Only subclasses can set this flag, and nothing here resets it to false.
            protected set => Set(ref _acknowledged, value);
        }
    }
}
