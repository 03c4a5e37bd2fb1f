using System.Drawing;
using System.Drawing.Imaging;

namespace TWUIFramework.Utils
{
    public static class TwUtil
    {
        /// <summary>
        /// Opens the image file with the given page active; the caller owns the returned Image.
        /// </summary>
        public static Image GetFromMultiPage(string path, int page)
        {
            Image img = Image.FromFile(path);
            img.SelectActiveFrame(FrameDimension.Page, page);
            return img;
        }
    }
}
