using CariVu.Services;
using GalaSoft.MvvmLight.Views;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace CariVu.View
{
    /// <summary>
    /// Animation styles for page changes.
    /// </summary>
    public enum TransitionType
    {
        /// <summary>
        /// Fade transition. The old page fades out, and then the
        /// new page fades in.
        /// </summary>
        Fade,
        /// <summary>
        /// Fade in/out transition. The old page fades out while
        /// the new page fades in.
        /// </summary>
        FadeInOut,
        /// <summary>
        /// Slide transition. The new page slides over the old one.
        /// </summary>
        Slide,
        /// <summary>
        /// Slide and fade transition. The old page fades out while
        /// the new page slides over the old one.
        /// </summary>
        SlideAndFade,
        /// <summary>
        /// Grow transition. The old page is resized to 0,
        /// then the new page is resized from 0 to 100% in both directions.
        /// </summary>
        Grow,
        /// <summary>
        /// Grow and fade transition. The old page is resized to 0,
        /// then the new page is resized from 0 to 100% in both directions and fades in.
        /// </summary>
        GrowAndFade,
        /// <summary>
        /// Flip transition - the old page flips over and disappears, and the new one shows.
        /// </summary>
        Flip,
        /// <summary>
        /// Flip transition - the old page flips over and until it disappears, and the new one shows.
        /// </summary>
        FlipAndFade,
        /// <summary>
        /// Spin transition - the page flips around till it disappears, and the new one flips around till it's visible.
        /// </summary>
        Spin,
        /// <summary>
        /// Spin and fade transition - the page flips around till it disappears, and the new one flips around till it's visible.
        /// </summary>
        SpinAndFade,
        /// <summary>
        /// No transition - the pages are shown and hidden immediately.
        /// </summary>
        None
    }
}
