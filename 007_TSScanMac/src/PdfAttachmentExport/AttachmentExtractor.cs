/*
 * Opens a PDF with PdfSharp and walks a nested dictionary on each page, keyed by strings from the
 * string table. For every indirect object there whose type field matches a given string, it writes
 * that object's stream bytes to a new file beside the source PDF. Extract stores the source path
 * in a static field that SaveAttachment reads, so the field must be set before any save. Every
 * written path is added to the static extractedFiles list, which all instances share and which
 * this code never clears.
 */
namespace PdfAttachmentExport
{
    using PdfSharp.Pdf;
    using PdfSharp.Pdf.Advanced;
    using PdfSharp.Pdf.IO;
    using System;
    using System.Collections.Generic;
    using System.IO;

    internal class AttachmentExtractor
    {
        public static List<string> extractedFiles;
        private static string sourcePath;

        // Methods
        static AttachmentExtractor()
        {
            sourcePath = "";
            extractedFiles = new List<string>();
        }

        public void Extract(string filePath)
        {
            sourcePath = filePath;
            PdfDocument document = PdfReader.Open(filePath);
            int count = 0;
            foreach (PdfPage page in document.Pages)
            {
                PdfDictionary entries = page.Elements.GetDictionary(StringResources.StringResources.GetString(3710));
                if (entries == null)
                {
                    continue;
                }
                PdfDictionary dictionary2 = entries.Elements.GetDictionary(StringResources.StringResources.GetString(3734));
                if (dictionary2 == null)
                {
                    continue;
                }
                // Only indirect references are followed; items stored directly in the dictionary
                // are skipped.
                foreach (PdfItem item in dictionary2.Elements.Values)
                {
                    PdfReference reference = item as PdfReference;
                    if (reference == null)
                    {
                        continue;
                    }
                    PdfDictionary dictionary3 = reference.Value as PdfDictionary;
                    if (dictionary3 == null)
                    {
                        continue;
                    }
                    string str = dictionary3.Elements.GetString(StringResources.StringResources.GetString(3754));
                    if (str != StringResources.StringResources.GetString(3774))
                    {
                        continue;
                    }
                    // The count is logged before SaveAttachment increments it, so the first match
                    // logs 0 and the second logs 1.
                    LogHub.GetInstance().Log(StringResources.StringResources.GetString(3790) + Convert.ToString(count), LogLevel.LogLevel.Info, true);
                    SaveAttachment(dictionary3, ref count);
                }
            }
        }

        private static void SaveAttachment(PdfDictionary embeddedFile, ref int count)
        {
            byte[] rawValue = embeddedFile.Stream.Value;
            string path = AppEnvironment.GetAvailablePath(Path.GetDirectoryName(sourcePath) + StringResources.StringResources.GetString(3826));
            // FileMode.Create overwrites any file already at the returned path.
            using (FileStream stream = new FileStream(path, FileMode.Create))
            {
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(rawValue);
                writer.Close();
                extractedFiles.Add(path);
                // The counter rises only after a write completes; if the write throws, the
                // exception leaves Extract and the remaining pages are not processed.
                count++;
            }
        }
    }
}
