namespace CariVu.View
{
    /// <summary>
    /// The notices page of the about screen (AboutContainer); bound to NoticesViewModel.
    /// </summary>
    public partial class NoticesControl : System.Windows.Controls.UserControl
    {
        public NoticesControl()
        {
            InitializeComponent();
        }
    }
}
