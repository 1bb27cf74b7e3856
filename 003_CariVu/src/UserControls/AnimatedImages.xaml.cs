/*
 * Plays the bitmaps in Images as an endlessly repeating slideshow by swapping the Source of the
 * Animation element every 333 ms, using a storyboard built when the control has loaded. Frames
 * must be added to Images before Loaded fires; with an empty list no animation starts.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace CariVu.UserControls
{
    /// <summary>
    ///     Interaction logic for AnimatedImages.xaml
    /// </summary>
    public partial class AnimatedImages
    {
        public List<BitmapFrame> Images;

        public AnimatedImages()
        {
            InitializeComponent();
            Images = new List<BitmapFrame>();
        }


        private void AnimatedImages_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (Images.Count <= 0)
            {
                return;
            }

            // Duration is one third of a second per frame. For example, 6 frames give 2 s, so the
            // last frame shows about as long as the others before the loop restarts.
            var seconds = Images.Count / 3d;
            var storyboard = new Storyboard { RepeatBehavior = RepeatBehavior.Forever };
            var animation = new ObjectAnimationUsingKeyFrames { Duration = new Duration(TimeSpan.FromSeconds(seconds)), BeginTime = TimeSpan.FromSeconds(0) };
            
            Storyboard.SetTarget(animation, Animation);
            Storyboard.SetTargetProperty(animation, new PropertyPath("Source"));

            var count = 0d;
            foreach (var image in Images)
            {
                animation.KeyFrames.Add(new DiscreteObjectKeyFrame(image, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(count))));
                count += 333;
            }

            storyboard.Children.Add(animation);
            storyboard.Begin();
        }
    }
}
