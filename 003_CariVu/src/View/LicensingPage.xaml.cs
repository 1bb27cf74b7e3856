namespace CariVu.View
{
    /// <summary>
    /// Licence page the release navigation registers; plain Page like LicensingPageNorreDex, so
    /// its input bindings are not propagated to the window.
    /// </summary>
    public partial class LicensingPage : System.Windows.Controls.Page
    {
        public LicensingPage()
        {
            InitializeComponent();
        }
    }
}
