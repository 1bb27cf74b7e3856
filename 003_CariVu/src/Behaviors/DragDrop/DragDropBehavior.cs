/*
 * Adds drag-and-drop to WPF elements through three attached properties. Giving an element a
 * DropSourceParameter hooks its PreviewMouseMove, so moving it with the left button held starts a
 * Move drag that carries the element itself as the data. Giving an element a DropCommand makes it
 * accept drops and hooks its Drop event. On a drop, the source, the target and both bound
 * parameters are packed into a DropCommandParameter, and the target's command runs with it if it
 * can execute.
 */
using System.Windows;
using System.Windows.Input;

namespace CariVu.Behaviors.DragDrop
{
    /// <summary>
    /// An element with a DropSourceParameter is dragged with the left mouse button; an element with
    /// a DropCommand takes the drop and runs the command with a DropCommandParameter naming both
    /// elements and their parameters.
    /// </summary>
    public static class DragDropBehavior
    {
        /// <summary>
        /// Only the change callback wires the target, so an element whose DropCommand is never set
        /// to a non-null value takes no drops.
        /// </summary>
        public static readonly DependencyProperty DropCommandProperty =
            DependencyProperty.RegisterAttached("DropCommand", typeof(ICommand), typeof(DragDropBehavior),
                new PropertyMetadata(null, OnDropCommandChanged));

        public static readonly DependencyProperty DropSourceParameterProperty =
            DependencyProperty.RegisterAttached("DropSourceParameter", typeof(object), typeof(DragDropBehavior),
                new PropertyMetadata(null, OnDropSourceParameterChanged));

        /// <summary>
        /// This property has no callback: it is only read when a drop arrives, so it can be set
        /// before or after DropCommand.
        /// </summary>
        public static readonly DependencyProperty DropTargetParameterProperty =
            DependencyProperty.RegisterAttached("DropTargetParameter", typeof(object), typeof(DragDropBehavior),
                new PropertyMetadata(null));

        public static ICommand GetDropCommand(UIElement obj)
        {
            return (ICommand)obj.GetValue(DropCommandProperty);
        }

        public static void SetDropCommand(UIElement obj, ICommand value)
        {
            obj.SetValue(DropCommandProperty, value);
        }

        public static object GetDropSourceParameter(UIElement obj)
        {
            return obj.GetValue(DropSourceParameterProperty);
        }

        public static void SetDropSourceParameter(UIElement obj, object value)
        {
            obj.SetValue(DropSourceParameterProperty, value);
        }

        public static object GetDropTargetParameter(UIElement obj)
        {
            return obj.GetValue(DropTargetParameterProperty);
        }

        public static void SetDropTargetParameter(UIElement obj, object value)
        {
            obj.SetValue(DropTargetParameterProperty, value);
        }

        private static void OnDropCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Throws InvalidCastException if the property is attached to a DependencyObject that
            // is not a UIElement.
            var element = (UIElement)d;
            element.AllowDrop = true;
            // Removing before adding keeps exactly one handler when the value changes more than
            // once; removing a handler that is not attached does nothing.
            element.Drop -= OnDrop;
            element.Drop += OnDrop;
        }

        private static void OnDropSourceParameterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (UIElement)d;
            element.PreviewMouseMove -= OnPreviewMouseMove;
            element.PreviewMouseMove += OnPreviewMouseMove;
        }

        private static void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Preview, so a list item or button that handles the press still starts the drag.
            if (e.LeftButton == MouseButtonState.Pressed)
                System.Windows.DragDrop.DoDragDrop((DependencyObject)sender,
                    new DataObject(typeof(UIElement), sender), DragDropEffects.Move);
        }

        private static void OnDrop(object sender, DragEventArgs e)
        {
            var target = (UIElement)sender;
            // Null when something from outside the application is dropped.
            var source = e.Data.GetData(typeof(UIElement)) as UIElement;
            // When the source is null, both DropSource and DropSourceParameter are null.
            var parameter = new DropCommandParameter
            {
                DropSource = source,
                DropSourceParameter = source?.GetValue(DropSourceParameterProperty),
                DropTarget = target,
                DropTargetParameter = GetDropTargetParameter(target)
            };
            var command = GetDropCommand(target);
            // The drop is marked handled before the command check, so it does not bubble to outer
            // elements even when no command runs.
            e.Handled = true;
            // A DropCommand that is later set back to null leaves the Drop handler attached, so
            // this check keeps such a drop from throwing.
            if (command != null && command.CanExecute(parameter))
                command.Execute(parameter);
        }
    }
}
