/*
 * Keeps an image as encoded bytes: the full original plus a preview, with a source path and an
 * index. The constructors encode Image objects through ImageConverter, or take the original bytes
 * as given. Each read decodes a new Bitmap. When no original bytes are held, GetBitmap reads
 * frames from the file on disk instead.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using TWUIFramework.Utils;

namespace TWUIFramework.Data
{
    public class TwImage
    {
        public byte[] OriginalImage;
        /// <summary>
        /// Encoded thumbnail bytes, decoded again by GetPreviewImage on every call.
        /// </summary>
        private byte[] PreviewImage;
        public int Index;
        public string FileFullPath = "";

        public TwImage(Image originalImage, Image thumbnailImage, string imageFullFilePath, int index)
        {
            OriginalImage = ImageToByte(originalImage);
            PreviewImage = ImageToByte(thumbnailImage);
            FileFullPath = imageFullFilePath;
            Index = index;
        }

        public TwImage(byte[] originalImageBytes, Image thumbnailImage, string imageFullFilePath, int index)
        {
            // Bytes are stored as passed, without re-encoding; null here makes GetBitmap load from
            // FileFullPath instead.
            OriginalImage = originalImageBytes;
            PreviewImage = ImageToByte(thumbnailImage);
            FileFullPath = imageFullFilePath; 
            Index = index;
        }

        private byte[] ImageToByte(Image img)
        {
            ImageConverter converter = new ImageConverter();
            // Serialises the image into a byte array that Bitmap.FromStream can decode later.
            return (byte[])converter.ConvertTo(img, typeof(byte[]));
        }

        public Bitmap GetPreviewImage()
        {
            // The MemoryStream stays open, since a GDI+ bitmap loaded from a stream needs that
            // stream for its lifetime.
            Bitmap image = (Bitmap)Bitmap.FromStream(new MemoryStream(PreviewImage));
            return image;
        }

        /// <summary>
        /// Returns the original image, or the first readable page of the file
        /// </summary>
        public Bitmap GetBitmap()
        {
            if (OriginalImage != null)
                return (Bitmap)Bitmap.FromStream(new MemoryStream(OriginalImage));

            else if (File.Exists(FileFullPath))
            {
                // Frames are tried in order, and the first one that saves and decodes without an
                // exception is returned.
                var img = TwUtil.GetFromMultiPage(FileFullPath, 0);
                Int32 dimension = img.GetFrameCount(System.Drawing.Imaging.FrameDimension.Page);
                for (Int32 f = 0; f < dimension; f++)
                {
                    MemoryStream ms;
                    Bitmap bmp;
                    try
                    {
                        img.SelectActiveFrame(FrameDimension.Page, f);
                        ms = new MemoryStream();
                        // Re-encoding to PNG isolates the chosen frame, so the returned bitmap no
                        // longer depends on the multi-page source, which is disposed.
                        img.Save(ms, ImageFormat.Png);
                        bmp = (Bitmap)Bitmap.FromStream(ms);
                        img.Dispose();

                        return bmp;
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("AddImage excpetion: " + e.Message);
                        continue;
                    }

                }
                // Reached when every frame failed or the file has no pages, so the method falls
                // through to null.
                img.Dispose();
            }

            return null;
        }
    }
}
