/*
 * Attached properties that tie an ICommand to a framework element's Loaded, Unloaded or
 * IsVisibleChanged event or to a TextBox's TextChanged event, plus one that scrolls an element
 * into view when a string value reads True. Each command property works the same way: when XAML
 * sets it, its change callback subscribes a lambda to the element's event, and that lambda
 * executes the command captured from that change. Handlers are only added, never removed, so
 * assigning a second command leaves the first subscribed and both run. Setting null adds nothing
 * but does not detach earlier handlers, and targets of the wrong type are ignored silently.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CariVu.Extensions
{
    /// <summary>
    /// This class simplifies the command execution for the View or UserControl
    /// eliminating the need for code behind.
    /// </summary>
    /// <example>
    /// Use behaviors:AttachedBehaviors.LoadedCommand="{Binding WindowStarting}"
    ///  within Window element and declare 
    /// 
    ///   xmlns:behaviors="clr-namespace:CariVu.Extensions"
    /// </example>
    /// <remarks>
    /// Microsoft did not extend WP7 Command structure to the UserControl. What can be
    /// very helpful particularly for the Loaded/Unloaded events.
    /// http://msdn.microsoft.com/en-us/library/system.windows.controls.usercontrol.aspx
    /// </remarks>
    ///
    internal static class AttachedBehaviors
    {
        #region Loaded, Unloaded, VisibleChanged

        #region DependencyProperties definition - define one attached property for each event that we want to handle.  This will provide for the View consuming these events.

        /// <summary>
        /// Runs the bound command with a null parameter each time the element raises Loaded, which
        /// can happen more than once if the element leaves and re-enters the visual tree.
        /// </summary>
        public static DependencyProperty LoadedCommandProperty =
            DependencyProperty.RegisterAttached("LoadedCommand",
                typeof(ICommand), typeof(AttachedBehaviors),
                new PropertyMetadata(null, OnLoadedCommandChanged));

        public static DependencyProperty UnloadedCommandProperty =
            DependencyProperty.RegisterAttached("UnloadedCommand",
                typeof (ICommand), typeof(AttachedBehaviors),
                new PropertyMetadata(null, OnUnloadedCommandChanged));

        /// <summary>
        /// Runs the bound command on every IsVisibleChanged, passing the element's IsVisible as a
        /// boxed bool so the command can tell shown from hidden.
        /// </summary>
        public static DependencyProperty VisibleChangedCommandProperty =
            DependencyProperty.RegisterAttached("VisibleChangedCommand",
                typeof(ICommand), typeof(AttachedBehaviors),
                new PropertyMetadata(null, OnVisibleChangedCommandChanged));
        #endregion

        #region Command

        /// <summary>
        /// Non-FrameworkElement targets are skipped because Loaded is declared on FrameworkElement.
        /// The lambda reads e.NewValue from this change rather than the current property value, so
        /// it keeps running the command that was set at that moment.
        /// </summary>
        private static void OnLoadedCommandChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            var element = depObj as FrameworkElement;

            if (element == null)
                return;

            if (e.NewValue is ICommand)
            {
                element.Loaded += (o, args) =>
                {
                    (e.NewValue as ICommand)?.Execute(null);
                };
            }
        }

        /// <summary>
        /// XAML resolves the attached property through this Get/Set pair by name, so both must keep
        /// the LoadedCommand suffix that matches the registered name.
        /// </summary>
        public static ICommand GetLoadedCommand(DependencyObject depObj)
        {
            return (ICommand)depObj.GetValue(LoadedCommandProperty);
        }

        public static void SetLoadedCommand(DependencyObject depObj, ICommand value)
        {
            depObj.SetValue(LoadedCommandProperty, value);
        }


        /// <summary>
        /// Same scheme as the Loaded handler: only FrameworkElements are handled, and each
        /// assignment of a command adds another Unloaded subscription.
        /// </summary>
        private static void OnUnloadedCommandChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            var element = depObj as FrameworkElement;

            if (element == null)
                return;

            if (e.NewValue is ICommand)
            {
                element.Unloaded += (o, args) =>
                {
                    (e.NewValue as ICommand)?.Execute(null);
                };
            }
        }

        public static ICommand GetUnloadedCommand(DependencyObject depObj)
        {
            return (ICommand)depObj.GetValue(UnloadedCommandProperty);
        }

        public static void SetUnloadedCommand(DependencyObject depObj, ICommand value)
        {
            depObj.SetValue(UnloadedCommandProperty, value);
        }

        private static void OnVisibleChangedCommandChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            var element = depObj as FrameworkElement;

            if (element == null)
                return;

            if (e.NewValue is ICommand)
            {
                // IsVisible is read when the event fires, so the parameter is true when the
                // element has just been shown and false when it has just been hidden.
                element.IsVisibleChanged += (o, args) =>
                {
                    (e.NewValue as ICommand)?.Execute(element.IsVisible);
                };
            }
        }

        public static ICommand GetVisibleChangedCommand(DependencyObject depObj)
        {
            return (ICommand)depObj.GetValue(VisibleChangedCommandProperty);
        }

        public static void SetVisibleChangedCommand(DependencyObject depObj, ICommand value)
        {
            depObj.SetValue(VisibleChangedCommandProperty, value);
        }

        #endregion

        #endregion Loaded, Unloaded, VisibleChanged

        #region SelectedValue

        /// <summary>
        /// Typed as string: only a value whose text is exactly "True" triggers BringIntoView, while
        /// "False", other text or null do nothing, and nothing ever scrolls the element back out of
        /// view.
        /// </summary>
        public static readonly DependencyProperty SelectedValueProperty =
            DependencyProperty.RegisterAttached("SelectedValue",
                typeof(string), typeof(AttachedBehaviors),
                new PropertyMetadata(null, OnSelectedValueChange));

        public static void SetSelectedValue(DependencyObject source, string value)
        {
            source.SetValue(SelectedValueProperty, value);
        }

        public static string GetSelectedValue(DependencyObject source)
        {
            return (string)source.GetValue(SelectedValueProperty);
        }

        private static void OnSelectedValueChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as FrameworkElement;

            if (element == null)
                return;

            if (e.NewValue == null)
                return;

            // The comparison is ordinal and case-sensitive, so "true" does not match. The callback
            // runs only when the value changes, so setting "True" twice in a row scrolls once.
            if (e.NewValue.ToString().Equals("True"))                
            {
                element.BringIntoView();                
            }
        }

        #endregion SelectedValue

        #region TextChangedCommand

        /// <summary>
        /// Only TextBox targets are supported; any other element is ignored.
        /// </summary>
        public static DependencyProperty TextChangedCommandProperty =
            DependencyProperty.RegisterAttached("TextChangedCommand",
                typeof(ICommand), typeof(AttachedBehaviors),
                new PropertyMetadata(null, OnTextChanged));

        private static void OnTextChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            var element = depObj as TextBox;

            if (element == null)
                return;

            if (e.NewValue is ICommand)
            {
                // Fires on every edit, passing the text as it stands after the change; typing "ab"
                // executes the command with "a" and then with "ab".
                element.TextChanged += (o, args) =>
                {
                    (e.NewValue as ICommand)?.Execute(element.Text);
                };
            }
        }

        public static ICommand GetTextChangedCommand(DependencyObject depObj)
        {
            return (ICommand)depObj.GetValue(TextChangedCommandProperty);
        }

        public static void SetTextChangedCommand(DependencyObject depObj, ICommand value)
        {
            depObj.SetValue(TextChangedCommandProperty, value);
        }

        #endregion TextChangedCommand
    }
}
