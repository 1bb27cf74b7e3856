/*
 * Moves a dragged guide control from one dock slot into another when it is dropped, using a
 * DropCommand that is created on first access.
 */
using System.Windows.Controls;
using System.Windows.Input;
using CariVu.Behaviors.DragDrop;

namespace CariVu.ViewModel
{
    internal class AcquireGuideDockViewModel : CariVuViewModelBase
    {
        private ICommand _dropGuideCommand;
        public ICommand DropGuideCommand
        {
            get
            {
                return _dropGuideCommand ??
                       (_dropGuideCommand = new DropCommand(OnGuideDropped));
            }
        }

		private void OnGuideDropped(object sender, DropCommandParameter parameter)
		{
			var dropTarget = parameter.DropTarget as ContentControl;
			var dragSource = parameter.DropSource as ContentControl;
			var dragParent = dragSource?.Parent as ContentControl;

			if (dragSource == null || dragParent == null || dropTarget == null)
				return;

			// The control must be removed from its old parent's Content before it can become the
			// target's Content, because a WPF element can have only one logical parent.
			dragParent.Content = null;
			dropTarget.Content = dragSource;
		}
	}
}
