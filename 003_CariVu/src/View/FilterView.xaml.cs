namespace CariVu.View
{
    /// <summary>
    /// Modality filter of the history film strip, named by CompareToolbarView; bound to FilterViewModel.
    /// </summary>
    public partial class FilterView : System.Windows.Controls.UserControl
    {
        public FilterView()
        {
            InitializeComponent();
        }
    }
}
