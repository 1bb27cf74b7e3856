/*
 * Wraps a native image handle from the BangLib library as a still image model. The preview and
 * full-size getters each ask the library for a fresh pixel buffer, copy it into a frozen WPF
 * bitmap through ImageSource, and free that buffer in a finally block. The image handle itself
 * stays open for the object's lifetime and is closed at most once, by Dispose or by the finalizer.
 * After that, Exists reports false.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CariVu.BangLib.Model
{
    internal class BangLibImage : CariVu.Model.Media.StillImage, IDisposable
    {
        /// <summary>
        /// Grayscale palette shared by all instances, built once by the static constructor: entry n
        /// is RGB(n, n, n), so an 8-bit pixel value of 128 shows as mid gray. ImageSource passes it
        /// only for Indexed8 images.
        /// </summary>
        private static readonly BitmapPalette Palette;
        private readonly IBangLib _bangLib;
        private nint _ximg;

        static BangLibImage()
        {
            var colorArray = new Color[256];
            // The loop runs from 0 to 255 inclusive, which fills all 256 palette slots.
            for (var grayValue = 0; grayValue <= byte.MaxValue; grayValue++)
            {
                colorArray[grayValue] = Color.FromRgb((byte)grayValue, (byte)grayValue, (byte)grayValue);
            }
            Palette = new BitmapPalette(colorArray);
        }

        public BangLibImage(IBangLib bangLib, nint ximg, string refId)
        {
            _bangLib = bangLib;
            _ximg = ximg;
            ReferenceId = refId;
        }

        public override int ToothNumber { get; set; }

        public override ImageSource PreviewImageSource
        {
            get
            {
                // The library is asked for a thumbnail with 100 as its size argument. A zero
                // pointer returns null with nothing to free. The width and height outputs are not
                // read; the bitmap's size comes from the IMG header instead.
                if (_bangLib.XimgLoadThumbnailEx(_ximg, 100, out var width, out var height) is var thumb && thumb == IntPtr.Zero)
                    return null;

                try
                {
                    return ImageSource(thumb);
                }
                finally
                {
                    // The buffer is released whether or not bitmap creation throws, and only after
                    // the bitmap has been built and frozen.
                    _bangLib.XimgFreeImg(thumb);
                }
            }
        }

        public override BitmapSource FullImageSource
        {
            get
            {
                // Every read of this property loads the full image from the library again. Nothing
                // is cached, so repeated reads repeat the native load and release.
                if (_bangLib.XimgLoad(_ximg) is var image && image == IntPtr.Zero)
                    return null;

                try
                {
                    return ImageSource(image);
                }
                finally
                {
                    _bangLib.XimgFreeImg(image);
                }
            }
        }

        public override string CaptureDeviceName { get; set; }

        public override bool Exists
        {
            get { return _ximg != IntPtr.Zero; }
        }

        public override CariVu.Model.Media.ImageProperties Properties { get; set; }

        public override bool SupportsClearVu { get; set; }

        public override bool SupportsHorizontalFlip { get; set; }
        public override bool SupportsFlippedView { get; set; }
        public override bool IsMirrored { get; set; }
        public override bool SupportsMirror { get; set; }

        public override double RotationAngle { get; set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~BangLibImage()
        {
            Dispose(false);
        }

        /// <summary>
        /// Both the Dispose and finalizer paths do the same work. The handle is zeroed after
        /// XimgClose, so a second call closes nothing and Exists turns false.
        /// </summary>
        public void Dispose(bool isDisposing)
        {
            if (_ximg != IntPtr.Zero)
            {
                _bangLib.XimgClose(_ximg);
                _ximg = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Reads the IMG header at the native pointer and uses its Data pointer as the pixel
        /// source, with WBys as the row stride. For a 640x480 8-bit image with WBys 640, the buffer
        /// is 480 * 640 = 307200 bytes. 8 bits map to Indexed8 with the gray palette, 16 to Gray16,
        /// 24 to Bgr24, and any other depth to Bgr32.
        /// </summary>
        private static BitmapSource ImageSource(nint imgIntPtr)
        {
            var img = Marshal.PtrToStructure<IMG>(imgIntPtr);
            var byteLength = img.Height * img.WBys;
            var isSingleChannel = false;
            PixelFormat pf;
            switch (img.BitsPerPixel)
            {
                case 8:
                    pf = PixelFormats.Indexed8;
                    isSingleChannel = true;
                    break;
                case 16:
                    pf = PixelFormats.Gray16;
                    break;
                case 24:
                    pf = PixelFormats.Bgr24;
                    break;
                default:
                    pf = PixelFormats.Bgr32;
                    break;
            }
            var palette = isSingleChannel ? Palette : null;
            var bitmapSource = BitmapSource.Create(img.Width, img.Height, 96d, 96d, pf, palette, img.Data, byteLength, img.WBys);
            // Freezing makes the bitmap immutable, so it can be handed to other threads.
            bitmapSource.Freeze();
            return bitmapSource;
        }
    }
}
