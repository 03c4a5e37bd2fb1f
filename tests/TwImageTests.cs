using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using TWUIFramework.Controls;
using TWUIFramework.Data;
using Xunit;

namespace Tests
{
    public class TwImageTests
    {
        private static readonly string TwoPages = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "two-pages.tif");

        [Fact]
        public void GettersDecodeFreshBitmapsOfTheImageAndThumbnail()
        {
            using (var original = new Bitmap(40, 30))
            using (var thumbnail = new Bitmap(8, 6))
            {
                var image = new TwImage(original, thumbnail, TwoPages, 0);

                Assert.Equal(new Size(40, 30), image.GetBitmap().Size);
                Assert.Equal(new Size(8, 6), image.GetPreviewImage().Size);
                Assert.NotSame(image.GetBitmap(), image.GetBitmap());
            }
        }

        [Fact]
        public void BytesWinOverTheFile()
        {
            byte[] bytes;
            using (var original = new Bitmap(7, 3))
            using (var stream = new MemoryStream())
            {
                original.Save(stream, ImageFormat.Png);
                bytes = stream.ToArray();
            }

            Assert.Equal(new Size(7, 3), new TwImage(bytes, new Bitmap(1, 1), TwoPages, 0).GetBitmap().Size);
        }

        [Fact]
        public void WithoutBytesTheFirstPageOfTheFileIsReturnedOrNullWhenMissing()
        {
            Assert.Equal(new Size(30, 20), new TwImage((byte[])null, new Bitmap(1, 1), TwoPages, 0).GetBitmap().Size);
            Assert.Null(new TwImage((byte[])null, new Bitmap(1, 1), TwoPages + ".missing", 0).GetBitmap());
        }

        [Fact]
        public void BitmapImageInfoGivesItsBitmap()
        {
            var bitmap = new Bitmap(2, 2);
            IImageInfo info = new BitmapImageInfo { Bmp = bitmap };

            Assert.Same(bitmap, info.GetImage());
        }
    }
}
