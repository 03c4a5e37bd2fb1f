/*
 * Turns the scanned images in a temporary folder into output files. Process first orders the
 * files. When a script is running, it orders them by the page number carried in each name after a
 * separator; otherwise it uses a natural numeric sort from NumericComparer and then moves the last
 * file to the front. With DS set, it writes each file in the form picked by the type argument: a
 * PNG copy, a TIFF (one page, or all pages joined), a straight file copy, or one page of a PDF
 * saved after the last file. Before replacing an existing output it asks the user, and when the
 * answer is No it takes a free numbered name from newnamegenerator. With DS clear, it joins the
 * files into one TIFF under the application data folder.
 */
using ICSharpCode.SharpZipLib.Zip;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using TiffManager;
using System.Data;
using System.Windows.Forms;
using PdfAttachmentExport;
using DocumentArchive;
using ns;

namespace TSScanMac 
{
    /// <summary>
    /// for image handling 
    /// </summary>
    public class ImageProcessing
    {
		/// <summary>
		/// Set to Encoder.Compression only in the non-DS branch that joins several files.
		/// </summary>
		public Encoder myEncoder { get; set; }
        /// <summary>
        /// Holds the text after the separator, split at dots; as a field, it keeps the last parsed
        /// name after Process returns.
        /// </summary>
        private string[] findFileNumber;
        /// <summary>
        /// Base name for the joined multi-page TIFF, taken from the first file in sorted order.
        /// </summary>
        private string files;

        public void Process(string path, string type, string tmpFilesForConvert, bool DS)
        {
            LogHub.GetInstance().Write(StringResources.StringResources.GetString(2326), LogLevel.LogLevel.Info, true);
            string outputFolder = path;
            LogHub.GetInstance().Write(StringResources.StringResources.GetString(2372), LogLevel.LogLevel.Info, true);
            string baseName = "";
            // Directory.GetFiles gives no promised order, so both branches below sort the files
            // before any output is written.
            string[] tempFiles = Directory.GetFiles(tmpFilesForConvert);
            List<string> fileList = new List<string>();
            LogHub.GetInstance().Write(StringResources.StringResources.GetString(2414), LogLevel.LogLevel.Info, true);
            foreach (string tempFile in tempFiles)
            {
                fileList.Add(tempFile);
            }
            try
            {
                PdfDocument pdfDocument;
                if (ScriptRunner.IsRunning())
                {
                    // The page number of each file in tempFiles, in the same order.
                    int[] pageNumbers = new int[tempFiles.Length];
                    foreach (string tempFile in tempFiles)
                    {
                        LogHub.GetInstance().Write(StringResources.StringResources.GetString(2458), LogLevel.LogLevel.Info, true);
                        // When a script is running, the text after the separator carries the page
                        // number, which orders the files in fileList.
                        string[] nameParts = tempFile.Split(new string[] { StringResources.StringResources.GetString(288) }, StringSplitOptions.None);
                        // This runs for each file, so baseName ends as the prefix of the last file
                        // in tempFiles order, and that prefix later names the PDF.
                        baseName = Path.GetFileNameWithoutExtension(nameParts[0]);
                        // A name without the separator is not parsed and keeps the key 0.
                        if (nameParts.Length > 1)
                        {
                            LogHub.GetInstance().Write(StringResources.StringResources.GetString(2516), LogLevel.LogLevel.Info, true);
                            // Splitting at dots drops the extension. For text 3.tif after the
                            // separator, with neither resource string present, numberText is 3 and
                            // position becomes 3.
                            findFileNumber = nameParts[1].Split(new char[] { '.' });
                            string numberText = findFileNumber[0].Replace(StringResources.StringResources.GetString(2572), "").Replace(StringResources.StringResources.GetString(2578), "");
                            int position = 0;
                            // A failed parse leaves position at 0, so the file goes first.
                            int.TryParse(numberText, out position);
                            // Numbers order the pages whether they start at zero or one, or skip some.
                            pageNumbers[Array.IndexOf(tempFiles, tempFile)] = position;
                            LogHub.GetInstance().Write(StringResources.StringResources.GetString(2584), LogLevel.LogLevel.Info, true);
                        }
                    }
                    // Sorts tempFiles by the keys in pageNumbers, moving both arrays together. The
                    // sort is not stable, so files that share a key, such as several 0s, can come
                    // out in any order.
                    Array.Sort(pageNumbers, tempFiles);
                    fileList = new List<string>(tempFiles);
                }
                else
                {
                    LogHub.GetInstance().Write(StringResources.StringResources.GetString(2642), LogLevel.LogLevel.Info, true);
                    // An empty folder makes fileList[0] throw; the catch below logs it and nothing
                    // is written.
                    baseName = Path.GetFileNameWithoutExtension(fileList[0]);
                    LogHub.GetInstance().Write(StringResources.StringResources.GetString(2698), LogLevel.LogLevel.Info, true);
                    NumericComparer comparer = new NumericComparer();
                    // StringLogicalComparer orders digit runs by value, so page2 comes before
                    // page10, where an ordinal sort would put it after.
                    Array.Sort(tempFiles, comparer);
                    fileList = new List<string>(tempFiles);
                    LogHub.GetInstance().Write(StringResources.StringResources.GetString(2754), LogLevel.LogLevel.Info, true);
                    // Rotates the last file to the front: [a1, a2, a3] becomes [a3, a1, a2, a3]
                    // after the insert and [a3, a1, a2] after the removal. A single file is left
                    // where it was.
                    string lastFile = fileList[fileList.Count - 1];
                    fileList.Insert(0, lastFile);
                    fileList.RemoveAt(fileList.Count - 1);
                    LogHub.GetInstance().Write(StringResources.StringResources.GetString(2810), LogLevel.LogLevel.Info, true);
                }
                LogHub.GetInstance().Write(StringResources.StringResources.GetString(2866), LogLevel.LogLevel.Info, true);
                pdfDocument = new PdfDocument();
                // An empty path sends all DS output to the desktop.
                if (path == "")
                {
                    outputFolder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                }
                for (int index = 0; index < fileList.Count; index++)
                {
                    LogHub.GetInstance().Write(StringResources.StringResources.GetString(2924), LogLevel.LogLevel.Info, true);
                    // The separator is removed from the whole path before the name is taken, so
                    // each output name is the input file name without the separator or the
                    // extension.
                    string fileName = AppEnvironment.SanitizePath(Path.GetFileNameWithoutExtension(fileList[index].Replace(StringResources.StringResources.GetString(288), "")));
                    string documentName = baseName;
                    if (DS)
                    {
                        if (type.ToLower() == StringResources.StringResources.GetString(2982))
                        {
                            LogHub.GetInstance().Write(StringResources.StringResources.GetString(2992), LogLevel.LogLevel.Info, true);
                            // Drawing into a new bitmap lets the source be disposed at once; an
                            // image opened with Image.FromFile keeps its file locked until it is
                            // disposed.
                            Image sourceImage = Image.FromFile(fileList[index]);
                            Image imageCopy = new Bitmap(sourceImage.Width, sourceImage.Height);
                            Graphics graphics = Graphics.FromImage(imageCopy);
                            graphics.DrawImage(sourceImage, new Rectangle(0, 0, imageCopy.Width, imageCopy.Height), 0, 0, sourceImage.Width, sourceImage.Height, GraphicsUnit.Pixel);
                            graphics.Dispose();
                            sourceImage.Dispose();
                            string pngPath = outputFolder + StringResources.StringResources.GetString(6) + fileName + StringResources.StringResources.GetString(3040);
                            if (File.Exists(pngPath))
                            {
                                // Yes overwrites pngPath; No saves under the first free numbered
                                // name from newnamegenerator.
                                if (MessageBox.Show(string.Format(StringResources.StringResources.GetString(3052), pngPath), StringResources.StringResources.GetString(3154), MessageBoxButtons.YesNo) == DialogResult.Yes)
                                {
                                    imageCopy.Save(pngPath, ImageFormat.Png);
                                    imageCopy.Dispose();
                                }
                                else
                                {
                                    imageCopy.Save(newnamegenerator(pngPath), ImageFormat.Png);
                                    imageCopy.Dispose();
                                }
                            }
                            else
                            {
                                imageCopy.Save(pngPath, ImageFormat.Png);
                                imageCopy.Dispose();
                            }
                        }
                        if (type.ToLower() == StringResources.StringResources.GetString(3186))
                        {
                            LogHub.GetInstance().Write(StringResources.StringResources.GetString(3198), LogLevel.LogLevel.Info, true);
                            // Counts the folder afresh. A lone file is saved as its own TIFF, with
                            // the same overwrite prompt as the PNG case.
                            if (Directory.GetFiles(tmpFilesForConvert).Length == 1)
                            {
                                string tiffPath = outputFolder + StringResources.StringResources.GetString(6) + fileName + StringResources.StringResources.GetString(144);
                                if (File.Exists(tiffPath))
                                {
                                    if (MessageBox.Show(string.Format(StringResources.StringResources.GetString(3052), tiffPath), StringResources.StringResources.GetString(3154), MessageBoxButtons.YesNo) == DialogResult.Yes)
                                    {
                                        Image tiffImage = Image.FromFile(fileList[index]);
                                        tiffImage.Save(tiffPath, ImageFormat.Tiff);
                                        tiffImage.Dispose();
                                    }
                                    else
                                    {
                                        Image tiffImage = Image.FromFile(fileList[index]);
                                        tiffImage.Save(newnamegenerator(tiffPath), ImageFormat.Tiff);
                                        tiffImage.Dispose();
                                    }
                                }
                                else
                                {
                                    Image tiffImage = Image.FromFile(fileList[index]);
                                    tiffImage.Save(tiffPath, ImageFormat.Tiff);
                                    tiffImage.Dispose();
                                }
                            }
                            else
                            {
                                LogHub.GetInstance().Write(StringResources.StringResources.GetString(3246), LogLevel.LogLevel.Info, true);
                                EncoderValue compression = EncoderValue.CompressionLZW;
                                string multiPagePath;
                                for (int i = 0; i < fileList.Count; i++)
                                {
                                    files = Path.GetFileNameWithoutExtension(fileList[0].Replace(StringResources.StringResources.GetString(288), ""));
                                }
                                // Named after the first file in the list rather than the current
                                // one, and written without an overwrite prompt.
                                multiPagePath = outputFolder + StringResources.StringResources.GetString(6) + files + StringResources.StringResources.GetString(144);
                                TiffManager.TiffManagerMac.JoinTiffImages(fileList.ToArray(), multiPagePath, compression);
                            }
                        }
                        if (type.ToLower() == StringResources.StringResources.GetString(3302))
                        {
                            string copyPath = outputFolder + StringResources.StringResources.GetString(6) + fileName + StringResources.StringResources.GetString(1014);
                            LogHub.GetInstance().Write(StringResources.StringResources.GetString(3314), LogLevel.LogLevel.Info, true);
                            if (File.Exists(copyPath))
                            {
                                if (MessageBox.Show(string.Format(StringResources.StringResources.GetString(3362), copyPath), StringResources.StringResources.GetString(3154), MessageBoxButtons.YesNo) == DialogResult.Yes)
                                {
                                    // File.Copy without its overwrite flag throws when the target
                                    // exists, so the old file is deleted first.
                                    File.Delete(copyPath);
                                    File.Copy(fileList[index], copyPath);
                                }
                                else
                                {
                                    File.Copy(fileList[index], newnamegenerator(copyPath));
                                }
                            }
                            else
                            {
                                File.Copy(fileList[index], copyPath);
                            }
                            LogHub.GetInstance().Write(copyPath, LogLevel.LogLevel.Info, true);
                        }
                        LogHub.GetInstance().Write(StringResources.StringResources.GetString(3472), LogLevel.LogLevel.Info, true);
                        if (type.ToLower() == StringResources.StringResources.GetString(3532))
                        {
                            LogHub.GetInstance().Write(StringResources.StringResources.GetString(3542), LogLevel.LogLevel.Info, true);
                            // One page is added per file, so with a fixed type the page for this
                            // file sits at Pages[index]. The image is drawn at the top-left
                            // corner.
                            pdfDocument.Pages.Add(new PdfPage());
                            XGraphics pdfGraphics = XGraphics.FromPdfPage(pdfDocument.Pages[index]);
                            XImage pdfImage = XImage.FromFile(fileList[index]);
                            pdfGraphics.DrawImage(pdfImage, 0, 0);
                            pdfGraphics.Dispose();
                            pdfImage.Dispose();
                            // The document is saved and closed only after the last file's page is
                            // drawn, under the base name from the sort rather than a per-file
                            // name.
                            if (index == fileList.Count - 1)
                            {
                                string pdfPath = outputFolder + StringResources.StringResources.GetString(6) + documentName + StringResources.StringResources.GetString(908);
                                pdfDocument.Save(pdfPath);
                                pdfDocument.Close();
                                pdfDocument.Dispose();
                            }
                        }
                    }
                    if (!DS)
                    {
                        LogHub.GetInstance().Write(StringResources.StringResources.GetString(3592), LogLevel.LogLevel.Info, true);
                        // This is the same fixed application data path that
                        // ArchiveExtractor.ExtractZip joins its TIFF into.
                        string outputPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StringResources.StringResources.GetString(2166));
                        string[] convertFiles = Directory.GetFiles(tmpFilesForConvert);
                        LogHub.GetInstance().Write(StringResources.StringResources.GetString(3638) + outputPath, LogLevel.LogLevel.Info, true);
                        // With more than one file in the folder, the whole sorted list is joined
                        // into one multi-page TIFF; a single file is saved as a one-page TIFF.
                        if (convertFiles.Length != 1)
                        {
                            EncoderValue compression = EncoderValue.CompressionLZW;
                            myEncoder = Encoder.Compression;
                            TiffManager.TiffManagerMac.JoinTiffImages(fileList.ToArray(), outputPath, compression);
                        }
                        else
                        {
                            Image singleImage = Image.FromFile(fileList[index]);
                            singleImage.Save(outputPath, ImageFormat.Tiff);
                            singleImage.Dispose();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the message and stack trace at Info level and swallows the exception, so a
                // failure on one file stops the rest without telling the caller.
                LogHub.GetInstance().Write(ex.Message + StringResources.StringResources.GetString(3684) + ex.StackTrace, LogLevel.LogLevel.Info, true);
            }
        }

        /// <summary>
        /// Non-generic comparer passed to Array.Sort over the temp file paths.
        /// </summary>
        public class NumericComparer : IComparer
        {
            /// <summary>
            /// initialisation
            /// </summary>
            public NumericComparer() { }

            /// <summary>
            /// will compare the files with string logical comparer, which also supports integer
            /// </summary>
            /// <param name="x">first file</param>
            /// <param name="y">second file</param>
            /// <returns>comparison result, -1 when both are not strings</returns>
            public int Compare(object x, object y)
            {
                if (x is string && y is string)
                {
                    return StringLogicalComparer.Compare((string)x, (string)y);
                }
                else
                {
                    // Returns -1 whatever the order of the arguments, so a mix of strings and
                    // other objects has no consistent ordering.
                    return -1;
                }
            }
        }

        /// <summary>
        /// this is used for sorting the files wrt to time stamp, so that the files are inserted in right order
        /// </summary>
        private class FileTimeComparer : IComparer<FileInfo>
        {
            /// <summary>
            /// Orders by LastWriteTime, earliest first: a file written before the other gives -1,
            /// and the same time gives 0.
            /// </summary>
            public int Compare(FileInfo name, FileInfo infoFirst)
            {
                int sortedFiles;
                if (name.LastWriteTime == infoFirst.LastWriteTime)
                {
                    sortedFiles = 0;
                }
                else if (name.LastWriteTime > infoFirst.LastWriteTime)
                {
                    sortedFiles = 1;
                }
                else
                {
                    sortedFiles = -1;
                }
                return sortedFiles;
            }
        }

        /// <summary>
        /// this methis is used to check if already pdf or tiif file exist then append the file name wiht number to append tthat file
        /// </summary>
        /// <param name="filepath">file path that is already exist</param>
        /// <returns>return the highstrd number for tiff,pdf</returns>
        private string newnamegenerator(string filepath)
        {
            // Numbering starts at 1 and rises until a free path is found; a path that does not
            // exist comes back unchanged.
            int i = 1;
            string fileNameOnly = Path.GetFileNameWithoutExtension(filepath);
            string extension = Path.GetExtension(filepath);
            string path = Path.GetDirectoryName(filepath);
            string newFullPath = filepath;
            while (File.Exists(newFullPath))
            {
                // The resource format string combines the base name and the counter, while the
                // folder and extension of the original are kept.
                string tempFileName = string.Format(StringResources.StringResources.GetString(3690), fileNameOnly, i++);
                newFullPath = Path.Combine(path, tempFileName + extension);
            }
            return newFullPath;
        }
    }
}
