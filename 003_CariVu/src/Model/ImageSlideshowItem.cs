/*
 * Slideshow entry with a title, a description and an image that is decoded from its path on first
 * access and then reused.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CariVu.Model
{
    public class ImageSlideshowItem
    {
        private readonly string _imagePath;
        private ImageSource _image;

        public ImageSlideshowItem(string imagePath, string title, string description)
        {
            _imagePath = imagePath;
            Description = description;
            Title = title;
        }

        public string Description { get; }

        public string Title { get; }

        public ImageSource Image
        {
            get
            {
                // The image is cached after the first successful load. The path must form an
                // absolute Uri; otherwise the Uri constructor throws, and since nothing was cached
                // it throws again on every read.
                if (_image != null)
                {
                    return _image;
                }

                var img = new BitmapImage();
                img.BeginInit();
                img.UriSource = new Uri(_imagePath);
                img.EndInit();
                // Freezing makes the bitmap read-only so it can be shared across threads.
                img.Freeze();
                _image = img;

                return _image;
            }
        }
    }
}
