namespace CariVu.View
{
    /// <summary>
    /// Licence page the tech preview navigation registers; plain Page like LicensingPageNorreDex, so
    /// its input bindings are not propagated to the window.
    /// </summary>
    public partial class LicensingPageTechPreview : System.Windows.Controls.Page
    {
        public LicensingPageTechPreview()
        {
            InitializeComponent();
        }
    }
}
