/*
 * Internal enum that tells image files apart from PDF files.
 */
namespace TWUIFramework.Controls
{
    internal enum FileType
    {
        Image,
        PDF
    }
}
