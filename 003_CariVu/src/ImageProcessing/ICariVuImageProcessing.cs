/*
 * Each Apply step returns an ICariVuImageProcessing so calls chain, and GetResult ends the chain
 * with a BitmapSource.
 */
using System.Windows.Media.Imaging;

namespace CariVu.ImageProcessing
{
    public interface ICariVuImageProcessing
    {
        ICariVuImageProcessing ApplyBrightnessContrast();
        ICariVuImageProcessing ApplyClearVu(bool applyClearVu, bool useClassic);
        ICariVuImageProcessing ApplyClearVuSmall(bool applyClearVu);
        BitmapSource GetResult();
    }
}
