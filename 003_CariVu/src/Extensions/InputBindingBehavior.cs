/*
 * Two attached behaviors for keyboard bindings declared on inner elements.
 * PropagateInputBindingsToWindow copies an element's input bindings into its containing Window
 * while the element is visible and removes them when it is hidden, so the shortcuts apply anywhere
 * in the window; a Page that becomes visible first clears the bindings left by other pages.
 * TakesInputBindingPrecedence handles matching keys in the tunneling PreviewKeyDown, so the
 * element's own KeyBindings run before handlers on the elements inside it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CariVu.Extensions
{
    public class InputBindingBehavior
    {
        public static readonly DependencyProperty PropagateInputBindingsToWindowProperty =
            DependencyProperty.RegisterAttached("PropagateInputBindingsToWindow", typeof(bool),
            typeof(InputBindingBehavior),
            new PropertyMetadata(false, OnPropagateInputBindingsToWindowChanged));

        public static bool GetPropagateInputBindingsToWindow(FrameworkElement obj)
        {
            return (bool)obj.GetValue(PropagateInputBindingsToWindowProperty);
        }

        public static void SetPropagateInputBindingsToWindow(FrameworkElement obj, bool value)
        {
            obj.SetValue(PropagateInputBindingsToWindowProperty, value);
        }

        private static void OnPropagateInputBindingsToWindowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Subscribes on every change, including a change to false, and never unsubscribes, so
            // setting the property more than once makes the handler run several times per
            // visibility change.
            var frameworkElement = (FrameworkElement)d;
            frameworkElement.IsVisibleChanged += frameworkElement_VisibilityChanged;
        }

        private static void frameworkElement_VisibilityChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var element = (FrameworkElement)sender;

            // An element not yet inside a Window has nowhere to push its bindings, so the change
            // is skipped, and its bindings are copied only on a later visibility change.
            var window = Window.GetWindow(element);
            if (window == null)
                return;

            if ((bool)e.NewValue)
            {
                // remove Input Bindings of a previous page from the container Window
                if (element is Page)
                {
                    // The licensing page neither clears the window's bindings nor adds its own.
                    if (element is CariVu.View.LicensingPageDevice)
                        return;

                    // Gathered into a list first because removing from InputBindings while
                    // enumerating it would invalidate the enumerator. Bindings whose CommandTarget
                    // is the window itself count as the window's own and are kept.
                    var inputBindings = new List<InputBinding>();
                    inputBindings.AddRange(window.InputBindings
                        .Cast<object>().Select(x => x as InputBinding)
                        .Where(y => !Equals(y.CommandTarget, window)));

                    foreach (InputBinding inputBinding in inputBindings)
                    {
                        window.InputBindings.Remove(inputBinding);
                    }
                }

                // The same binding objects are shared with the window, not cloned, which lets the
                // hide branch remove them by reference.
                for (int i = element.InputBindings.Count - 1; i >= 0; i--)
                {
                    var iBinding = element.InputBindings[i];
                    window.InputBindings.Add(iBinding);
                }

            }
            else
            {
                // Removes only this element's bindings by reference; bindings from other sources
                // stay on the window.
                for (int i = element.InputBindings.Count - 1; i >= 0; i--)
                {
                    var iBinding = element.InputBindings[i];
                    window.InputBindings.Remove(iBinding);
                }
            }
        }

        public static readonly DependencyProperty TakesInputBindingPrecedenceProperty =
            DependencyProperty.RegisterAttached("TakesInputBindingPrecedence", typeof(bool),
            typeof(InputBindingBehavior),
            new UIPropertyMetadata(false,OnTakesInputBindingPrecedenceChanged));

        public static bool GetTakesInputBindingPrecedence(UIElement obj)
        {
            return (bool)obj.GetValue(TakesInputBindingPrecedenceProperty);
        }

        public static void SetTakesInputBindingPrecedence(UIElement obj, bool value)
        {
            obj.SetValue(TakesInputBindingPrecedenceProperty, value);
        }

        private static void OnTakesInputBindingPrecedenceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (UIElement)d;
            // Subscribed on each change, including a change to false, so precedence handling stays
            // active once the property has been set at all.
            element.PreviewKeyDown += InputBindingPrecedencePreviewKeyDown;
        }

        private static void InputBindingPrecedencePreviewKeyDown(object sender, KeyEventArgs e)
        {
            var element = (UIElement)sender;

            // Matches the key together with the exact current modifiers, so a Ctrl+S binding
            // matches Ctrl+S but not Ctrl+Shift+S; the first match in collection order wins.
            var kb = element.InputBindings.OfType<KeyBinding>().FirstOrDefault(x => x.Key == e.Key && x.Modifiers == e.KeyboardDevice.Modifiers);

            if (kb != null)
            {
                // Marked handled even when CanExecute is false, so a matching key is swallowed
                // rather than passed on to other handlers.
                e.Handled = true;
                if (kb.Command.CanExecute(kb.CommandParameter))
                    kb.Command.Execute(kb.CommandParameter);
            }
        }
    }
}
