namespace CariVu.View
{
    /// <summary>
    /// The main capture page: live feed or device licence (VideoFeedLicenseContainer), acquisition settings (AcquireSettingsContainer), tooth map, film strips and controls.
    /// </summary>
    public partial class CapturePage : DexCapturePage
    {
        public CapturePage()
        {
            InitializeComponent();
        }
    }
}
