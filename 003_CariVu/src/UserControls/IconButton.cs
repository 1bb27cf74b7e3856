/*
 * Button that shows a PNG picked from the application's resources by an icon name and a state, and
 * can flash itself to look pushed. Changing Icon or State rebuilds IconSource. The name is turned
 * into a pack URI and checked against the resource names read once from the assembly's
 * .g.resources. It is then loaded as a frozen BitmapImage, or IconSource is cleared when no file
 * matches. Setting AnimatePushed to true starts AnimatePush, which switches State to On and back
 * after 250 ms, so the image changes twice.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using CariVu.Model;

namespace CariVu.UserControls
{
    public class IconButton : System.Windows.Controls.Button
    {
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register("Icon", typeof(string), typeof(IconButton), new PropertyMetadata(null, IconChanged));
        public static readonly DependencyProperty AccessTextProperty = DependencyProperty.Register("AccessText", typeof(string), typeof(IconButton), new PropertyMetadata(null));
        public static readonly DependencyProperty StateProperty = DependencyProperty.Register("State", typeof(IconState), typeof(IconButton), new PropertyMetadata(IconState.Default, IconChanged));

        public static readonly DependencyProperty IconSourceProperty = DependencyProperty.Register("IconSource", typeof(BitmapImage), typeof(IconButton), new PropertyMetadata(null));
        public static readonly DependencyProperty IconAngleProperty = DependencyProperty.Register("IconAngle", typeof(int), typeof(IconButton), new PropertyMetadata(0));
        /// <summary>
        /// The coerce callback does the work, not the change callback: coercing true starts the
        /// push animation and keeps the value true, and anything else is coerced to false.
        /// </summary>
        public static readonly DependencyProperty AnimatePushedProperty = DependencyProperty.Register("AnimatePushed", typeof(bool), typeof(IconButton), new PropertyMetadata(false, OnAnimate, OnAnimate));

        static IconButton()
        {
            // Points the default style lookup at IconButton, so the control template must come
            // from a style keyed to this type.
            Button.DefaultStyleKeyProperty.OverrideMetadata(typeof(IconButton), new FrameworkPropertyMetadata(typeof(IconButton)));
        }

        public string Icon
        {
            get => (string) GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        public string AccessText
        {
            get => (string) GetValue(AccessTextProperty);
            set => SetValue(AccessTextProperty, value);
        }

        public IconState State
        {
            get => (IconState) GetValue(StateProperty);
            set => SetValue(StateProperty, value);
        }

        public ImageSource IconSource
        {
            get => (BitmapImage) GetValue(IconSourceProperty);
            set => SetValue(IconSourceProperty, value);
        }

        public int IconAngle
        {
            get => (int) GetValue(IconAngleProperty);
            set => SetValue(IconAngleProperty, value);
        }

        public bool AnimatePushed
        {
            get => (bool) GetValue(AnimatePushedProperty);
            set => SetValue(AnimatePushedProperty, value);
        }

        private static void IconChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as IconButton)?.GenerateImage();
        }

        /// <summary>
        /// Callers cannot await this method. After 250 ms it sets State to Default and the border
        /// to zero, whatever they were before the call.
        /// </summary>
        public virtual async void AnimatePush()
        {
            State = IconState.On;
            BorderThickness = new Thickness(2);
            await Task.Delay(TimeSpan.FromMilliseconds(250));
            State = IconState.Default;
            BorderThickness = new Thickness(0);
        }


        private static object OnAnimate(DependencyObject d, object basevalue)
        {
            var pushed = (bool) basevalue;
            if (!(d is IconButton button) || !pushed)
            {
                return false;
            }

            button.AnimatePush();
            return true;
        }

        private static void OnAnimate(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }


        /// <summary>
        /// Freeze makes the bitmap read-only so the same instance can be shared wherever IconSource
        /// is bound.
        /// </summary>
        protected void GenerateImage()
        {
            var iconUri = BuildIconStateString();
            if (iconUri == null)
            {
                IconSource = null;
                return;
            }
            var icon = new BitmapImage();
            icon.BeginInit();
            icon.UriSource = iconUri;
            icon.EndInit();
            icon.Freeze();
            IconSource = icon;
        }

        // Utility

        protected virtual Uri BuildIconStateString()
        {
            // Tries the state-specific file first, then the plain one. For Icon camera with State
            // On it checks Images/camera_On.png, then Images/camera.png, and returns null if
            // neither exists.
            const string baseStr = "pack://application:,,,/PeltaLor;component/";
            var icon = $"Images/{Icon}_{State}.png";

            if (ResourceExists(icon))
            {
                return new Uri($"{baseStr}{icon}");
            }

            icon = $"Images/{Icon}.png";
            return ResourceExists(icon) ? new Uri($"{baseStr}{icon}") : null;
        }

        /// <summary>
        /// Filled on first use and shared by every instance for the rest of the process.
        /// </summary>
        private static string[] _resourceNames;

        private bool ResourceExists(string resourceName)
        {
            _resourceNames = _resourceNames ?? GetResourceNames();
            // The requested name is lowercased before the lookup, so a match depends on the stored
            // keys being lowercase.
            return _resourceNames.Contains(resourceName.ToLower());
        }

        public static string[] GetResourceNames()
        {
            var assembly = Assembly.GetExecutingAssembly();
            var resourcesName = assembly.GetName().Name + ".g.resources";
            // The reader is built on the returned stream, so an assembly without a .g.resources
            // stream makes this throw.
            using (var stream = assembly.GetManifestResourceStream(resourcesName))
            {
                using (var reader = new ResourceReader(stream))
                {
                    return reader.Cast<DictionaryEntry>().Select(entry => (string) entry.Key).ToArray();
                }
            }
        }
    }
}
