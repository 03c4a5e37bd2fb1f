using System.Drawing;

namespace TWUIFramework.Interface
{
    /// <summary>
    /// Interface is used to get bitmap, number of converted pages for the giver pdf
    /// This interface should be implemented inorder to use the PdfViewerControll's pdf printing functionality
    /// </summary>
    public interface IPdfPrint
    {
        /// <summary>
        /// Returns the number of pages in the pdf specified in the file path
        /// </summary>
        /// <param name="file">file path</param>
        /// <returns>number of pages</returns>
        int GetNumberOfPages(string file);
        /// <summary>
        /// Same as the file-path overload but takes the PDF already loaded as bytes; v is the page
        /// to render and the two resolutions are the best-fit sizes.
        /// </summary>
        Bitmap GetBitmapFromPdfPage(byte[] fileBytes, int v, int resolution1, int resolution2);

        /// <summary>
        /// Returns the bitmap object of a particular pdf page
        /// </summary>
        /// <param name="filePath">file path</param>
        /// <param name="v">pagenumber which has to be converted</param>
        /// <param name="resolution1">best fit int resolution1 size</param>
        /// <param name="resolution2">best fit int resolution2 size</param>
        /// <returns>bitmap of the page</returns>
        Bitmap GetBitmapFromPdfPage(string filePath, int v, int resolution1, int resolution2);
    }
}
