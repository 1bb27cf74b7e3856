namespace CariVu.View
{
    /// <summary>
    /// The Learn page of the about screen (AboutContainer); bound to ApplicationHelpViewModel.
    /// </summary>
    public partial class ApplicationHelp : System.Windows.Controls.UserControl
    {
        public ApplicationHelp()
        {
            InitializeComponent();
        }
    }
}
