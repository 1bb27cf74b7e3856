/*
 * User control that holds a bindable StatusText string in the WPF property system. StatusText
 * defaults to null and has no change callback.
 */
using System.Windows;
using System.Windows.Controls;

namespace CariVu.View
{
    public partial class BlockingAsyncNotificationControl : UserControl
    {
        /// <summary>
        /// Setting StatusText only stores the value, which bindings can then read.
        /// </summary>
        public static readonly DependencyProperty StatusTextProperty = DependencyProperty.Register(
            "StatusText",
            typeof(string),
            typeof(BlockingAsyncNotificationControl),
            new PropertyMetadata((string)null));

        public BlockingAsyncNotificationControl()
        {
            InitializeComponent();
        }

        public string StatusText
        {
            get => (string)GetValue(StatusTextProperty);
            set => SetValue(StatusTextProperty, value);
        }
    }
}
