/*
 * Holds one captured image with its processing parameters and FDI tooth number, and can move its
 * pixels from memory to a temporary PNG file. While in memory it keeps a GDI+ copy and a frozen
 * BitmapSource; after CacheToDisk both are dropped and each read loads the file again. Source
 * passes through the virtual PostProcess hook, and ApplyOrientation is left to subclasses. Dispose
 * and the finalizer delete the temporary file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media.Imaging;

namespace Dental.Acquisition.Camera
{
    public abstract class Frame : IFrame, IDisposable
    {
        private Image _originalBitmap;
        private string _originalBitmapPath;

        private Image _processedBitmap;
        private string _processedBitmapPath;
        private BitmapSource _source;
        
        /// <summary>
        /// Takes ownership of bitmap: a copy is kept, a BitmapSource is built from it, and the
        /// argument is disposed, so callers must not use it afterwards.
        /// </summary>
        protected Frame(Bitmap bitmap, Dictionary<string, object> frameParams, int fdiToothNo)
        {
            OriginalBitmap = new Bitmap(bitmap);
            Parameters = frameParams;
            FdiToothNumber = fdiToothNo;
            _source = ConvertFromBitmap(bitmap);
            bitmap.Dispose();
        }

        protected Image OriginalBitmap
        {
            // After caching, each read opens a new Image from the temporary file.
            get => _originalBitmap ?? Image.FromFile(_originalBitmapPath);
            set => _originalBitmap = value;
        }

        protected Image ProcessedBitmap
        {
            // With no explicit processed image, falls back to the original only when a cache path
            // exists; in memory it gives null, and Source then uses _source.
            get => _processedBitmap ?? (string.IsNullOrEmpty(_processedBitmapPath) ? null : OriginalBitmap);
            set => _processedBitmap = value;
        }

        public BitmapSource Source
        {
            get
            {
                var image = ProcessedBitmap;
                // True only when the image was loaded from the file, since both in-memory fields
                // are empty; that freshly loaded Image is disposed after conversion.
                var fromFile = _processedBitmap == null && _originalBitmap == null && image != null;
                try
                {
                    // When conversion gives null, the base PostProcess returns null as well, so
                    // the stored _source is used instead.
                    return PostProcess(ConvertFromBitmap(image)) ?? PostProcess(_source);
                }
                finally
                {
                    if (fromFile)
                    {
                        image.Dispose();
                    }
                }
            }
        }

        public Dictionary<string, object> Parameters { get; }

        public int FdiToothNumber { get; set; }

        public abstract void ApplyOrientation(int fdiToothNumber);

        public virtual void CacheToDisk()
        {
            _originalBitmapPath = Path.GetTempFileName();
            // Both paths name the same file, so ProcessedBitmap reads it too.
            _processedBitmapPath = _originalBitmapPath;
            using (var stream = new FileStream(_originalBitmapPath, FileMode.Create))
            {
                // The file receives Source, meaning the image as returned after PostProcess.
                var encoder = new PngBitmapEncoder { Frames = { BitmapFrame.Create(Source) } };
                encoder.Save(stream);
            }
            OriginalBitmap.Dispose();
            OriginalBitmap = null;
            _source = null;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private BitmapSource ConvertFromBitmap(Image image)
        {
            if (image == null)
            {
                return null;
            }

            using (var memory = new MemoryStream())
            {
                image.Save(memory, ImageFormat.Png);
                memory.Position = 0;
                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = memory;
                // OnLoad reads the PNG fully before the stream is disposed, and freezing lets
                // other threads use the result.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
                bitmapImage.Freeze();
                return bitmapImage;
            }
        }

        protected virtual BitmapSource PostProcess(BitmapSource source)
        {
            return source;
        }

        protected virtual void Dispose(bool isDisposing)
        {
            if (!isDisposing)
            {
                return;
            }

            _originalBitmap?.Dispose();
            _processedBitmap?.Dispose();

            if (!string.IsNullOrEmpty(_originalBitmapPath))
            {
                File.Delete(_originalBitmapPath);
            }

            if (!string.IsNullOrEmpty(_processedBitmapPath))
            {
                File.Delete(_processedBitmapPath);
            }
        }

        /// <summary>
        /// Only the files are deleted here; the Image objects are left alone.
        /// </summary>
        ~Frame()
        {
            if (!string.IsNullOrEmpty(_originalBitmapPath))
            {
                File.Delete(_originalBitmapPath);
            }

            if (!string.IsNullOrEmpty(_processedBitmapPath))
            {
                File.Delete(_processedBitmapPath);
            }
        }
    }
}
