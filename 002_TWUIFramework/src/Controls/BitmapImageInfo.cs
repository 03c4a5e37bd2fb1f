/*
 * Holds a Bitmap in a public field and returns it unchanged from GetImage.
 */
using System.Drawing;

namespace TWUIFramework.Controls
{
    //Default implementation of ImageInfo
    public class BitmapImageInfo : IImageInfo
    {
        public Bitmap Bmp;

        public override Image GetImage()
        {
            return Bmp;
        }
    }
}
