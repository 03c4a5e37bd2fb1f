using System.Drawing;

namespace TWUIFramework.Controls
{
    /// <summary>
    /// Source of an image; BitmapImageInfo is the default implementation.
    /// </summary>
    public abstract class IImageInfo
    {
        public abstract Image GetImage();
    }
}
