using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Navigation;

namespace CariVu.View
{
    /// <summary>
    /// A Frame subclass that adds animation support to having its content get replaced
    /// </summary>
    public partial class TransitionFrame
    {
        // The transition requested for the animation.
        public static readonly DependencyProperty TransitionTypeProperty = DependencyProperty.Register(
            "TransitionType",
            typeof(TransitionType),
            typeof(TransitionFrame),
            new PropertyMetadata(TransitionType.SlideAndFade));

        // Preserve navigation event state.
        private NavigatingCancelEventArgs _navigationArgs;

        // Indicates whether we're doing the transition (thus not "caching" the navigation target)
        // or moving to the target.
        private bool _preventAnimation;

        public TransitionFrame()
        {
            // The frame's back/forward bar is hidden; pages move only through code or commands.
            NavigationUIVisibility = NavigationUIVisibility.Hidden;
            // Must be hooked before any content loads, or the first navigation would skip the
            // closing animation.
            Navigating += OnNavigating;
            InitializeComponent();
        }

        #region dependency properties

        /// <summary>
        /// Indicates the animation transition to use.
        /// </summary>
        public TransitionType TransitionType
        {
            get { return (TransitionType)GetValue(TransitionTypeProperty); }
            set { SetValue(TransitionTypeProperty, value); }
        }

        #endregion

        #region event handling

        /// <summary>
        /// Handle navigation requests.
        /// </summary>
        /// <param name="sender">Object that initiated the event.</param>
        /// <param name="navigatingCancelEventArgs">Event data for the event.</param>
        private void OnNavigating(object sender, NavigatingCancelEventArgs navigatingCancelEventArgs)
        {
            // With no transition set, navigation runs straight through and no storyboards are
            // looked up.
            if (TransitionType == TransitionType.None)
            {
                return;
            }
            // The first page has no content to fade out, and the resumed navigation started from
            // HideControlCompleted must not animate again.
            if (Content != null && !_preventAnimation)
            {
                // We get this event again when navigation resumes.  
                // Store current args for use after transition animation finishes.
                _navigationArgs = navigatingCancelEventArgs;

                // Load closing storyboard from resource.
                var closingStoryboard =
                    Resources[string.Format("{0}Out", TransitionType)] as Storyboard;
                // Storyboards are found by name, e.g. SlideAndFade looks for "SlideAndFadeOut";
                // when it is absent the navigation goes ahead without cancelling.
                if (closingStoryboard == null)
                {
                    // Can't find storyboard. Abort.
                    return;
                }


                // Since animation is starting, suspend the navigation which will resume after transition completes.
                navigatingCancelEventArgs.Cancel = true;

                // A clone is started so each run gets its own Completed handler and the shared
                // resource never piles up handlers.
                var story = closingStoryboard.Clone();

                story.Completed += HideControlCompleted;
                BeginStoryboard(story);
            }

            // Reset on every call so only the single resumed navigation bypasses the animation.
            _preventAnimation = false;
        }


        /// <summary>
        /// Resume the navigation once the animation is complete.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HideControlCompleted(object sender, EventArgs e)
        {
            if (TransitionType == TransitionType.None)
            {
                return;
            }
            // Set before navigating again so the Navigating event raised by the calls below is let
            // through.
            _preventAnimation = true;

            // resume the previous navigation, which was interrupted to allow the animation
            switch (_navigationArgs.NavigationMode)
            {
                case NavigationMode.New:
                    // Content navigations carry no Uri, so the stored object is replayed instead.
                    if (_navigationArgs.Uri == null)
                    {
                        Navigate(_navigationArgs.Content);
                    }
                    else
                    {
                        Navigate(_navigationArgs.Uri);
                    }
                    break;

                case NavigationMode.Back:
                    GoBack();
                    break;

                case NavigationMode.Forward:
                    GoForward();
                    break;

                case NavigationMode.Refresh:
                    Refresh();
                    break;
            }

            // Having navigated to the new content, do the opening transition...
            var openingStoryboard = Resources[string.Format("{0}In", TransitionType)] as Storyboard;

            // Pages still switch when no matching "In" storyboard exists, only without the opening
            // animation.
            if (openingStoryboard == null)
            {
                return;
            }

            var openingStory = openingStoryboard.Clone();

            BeginStoryboard(openingStory);
        }

        #endregion
    }
}
