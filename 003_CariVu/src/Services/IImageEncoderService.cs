/*
 * Writes a BitmapSource out, either to a file path or to an open stream.
 */
using System.Windows;
using System.Windows.Media.Imaging;
using CariVu.Model;

namespace CariVu.Services
{
    public interface IImageEncoderService
    {
        void Save(BitmapSource source, string path);

        void Save(BitmapSource source, System.IO.Stream stream);
    }
}
