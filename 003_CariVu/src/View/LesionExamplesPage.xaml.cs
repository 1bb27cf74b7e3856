namespace CariVu.View
{
    /// <summary>
    /// Slide show of lesion examples; a capture page, so its input bindings reach the window.
    /// </summary>
    public partial class LesionExamplesPage : DexCapturePage
    {
        public LesionExamplesPage()
        {
            InitializeComponent();
        }
    }
}
