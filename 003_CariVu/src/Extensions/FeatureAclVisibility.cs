/*
 * Attached Feature property that shows or collapses a UI element according to whether the main
 * view model allows that feature. Setting the property runs VisibilityCallback, which reads the
 * value back through GetFeature, asks ViewModelLocator.Main.CanShowFeature and sets Visibility to
 * Visible or Collapsed. The check runs only when the value changes, so an element left at the
 * default ApplicationFeature.Any keeps its own Visibility, and a later change in what is allowed
 * is not reflected until the property is set again.
 */
using System.Windows;
using CariVu.Services;
using CariVu.ViewModel;

namespace CariVu.Extensions
{
    public class FeatureAclVisibility
    {
        #region FeatureNameProperty

        public static readonly DependencyProperty FeatureNameProperty =
            DependencyProperty.RegisterAttached(
                "Feature",
                typeof(ApplicationFeature),
                typeof(FeatureAclVisibility),
                new FrameworkPropertyMetadata(ApplicationFeature.Any,
                    FrameworkPropertyMetadataOptions.None,
                    VisibilityCallback));

        private static void VisibilityCallback(
                                DependencyObject source,
                                DependencyPropertyChangedEventArgs e)
        {
            // A direct cast, so attaching the property to anything that is not a UIElement throws
            // InvalidCastException.
            var element = (UIElement)source;
            SetControlVisibility(element, ViewModelLocator.Main.CanShowFeature(GetFeature(element)));
        }

        #endregion

        #region Static Methods (helpers)

        public static void SetFeature(UIElement element, ApplicationFeature value)
        {
            if (element == null)
            {
                throw new System.ArgumentNullException(nameof(element));
            }

            element.SetValue(FeatureNameProperty, value);
        }

        public static ApplicationFeature GetFeature(UIElement element)
        {
            if (element == null)
                throw new System.ArgumentNullException(nameof(element));

            return (ApplicationFeature)element.GetValue(FeatureNameProperty);
        }

        private static void SetControlVisibility(UIElement control, bool isVisible)
        {
            control.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        #endregion
    }
}
