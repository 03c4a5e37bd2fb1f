/*
 * Unpacks the file entries of a zip archive and, unless extractOnly is set, joins the unpacked
 * files into one LZW-compressed multi-page TIFF at a fixed path under the application data folder.
 * ExtractZip copies each entry into the working folder and records it in a list it shares with the
 * attachment extractor. Entries whose extension matches a resource value are handed to that
 * extractor before the join. Every entry whose resolved path falls outside its target folder is
 * skipped. ExtractFiles only unpacks, writing entries straight into the destination folder.
 */
using ns;
using PdfAttachmentExport;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace DocumentArchive
{
	internal static class ArchiveExtractor
	{
		/// <summary>
		/// Only stored and returned through GetImageEncoder and SetImageEncoder; nothing in this
		/// class reads it.
		/// </summary>
		private static Encoder imageEncoder;

		/// <summary>
		/// Null until ExtractZip first runs, so GetExtractedFiles returns null before then;
		/// afterwards it is the same list instance as the attachment extractor's.
		/// </summary>
		private static List<string> extractedFiles;

		public static Encoder GetImageEncoder()
		{
			return imageEncoder;
		}

		public static void SetImageEncoder(Encoder encoder)
		{
			imageEncoder = encoder;
		}

		public static List<string> GetExtractedFiles()
		{
			return extractedFiles;
		}

		private static void SetExtractedFiles(List<string> files)
		{
			extractedFiles = files;
		}

		public static void ExtractZip(string zipPath, string destinationFolder, bool extractOnly)
		{
			// Resets the list on every call, so files from an earlier archive are never joined
			// into this one. It is the attachment extractor's list too, so the attachments of a
			// PDF entry follow the entries before it.
			AttachmentExtractor.extractedFiles.Clear();
			SetExtractedFiles(AttachmentExtractor.extractedFiles);
			LogHub.GetInstance().Write(StringResources.StringResources.GetString(1918), LogLevel.LogLevel.Info, true);
			ICSharpCode.SharpZipLib.Zip.ZipFile zipFile = null;
			try
			{
				AttachmentExtractor attachmentExtractor = new AttachmentExtractor();
				zipFile = new ICSharpCode.SharpZipLib.Zip.ZipFile(File.OpenRead(zipPath));
				foreach (ICSharpCode.SharpZipLib.Zip.ZipEntry zipEntry in zipFile)
				{
					if (zipEntry.IsFile)
					{
						string entryName = zipEntry.Name;
						string path = Path.Combine(destinationFolder, entryName);
						string workingFolder = AppEnvironment.GetInstance().GetWorkingFolder();
						// Skips the entry when either the destination path or the working-folder
						// path resolves outside its folder, as an entry name with parent-directory
						// steps would. Both paths are tested even when extractOnly leaves the
						// working folder unused.
						if (!IsInsideFolder(destinationFolder, path) || !IsInsideFolder(workingFolder, workingFolder + StringResources.StringResources.GetString(6) + entryName))
						{
							continue;
						}
						byte[] buffer = new byte[4096];
						Stream inputStream = zipFile.GetInputStream(zipEntry);
						LogHub.GetInstance().Write(StringResources.StringResources.GetString(2042), LogLevel.LogLevel.Info, true);
						string directoryName = Path.GetDirectoryName(path);
						// GetDirectoryName gives an empty string when the path has no folder part,
						// and then there is nothing to create.
						if (directoryName.Length > 0)
						{
							Directory.CreateDirectory(directoryName);
						}
						path = AppEnvironment.SanitizePath(path);
						LogHub.GetInstance().Write(StringResources.StringResources.GetString(2084) + path, LogLevel.LogLevel.Info, true);
						// This is the same path the check above tested, so the copy goes where it
						// was verified to stay.
						string workingFile = AppEnvironment.GetInstance().GetWorkingFolder() + StringResources.StringResources.GetString(6) + entryName;
						LogHub.GetInstance().Write(StringResources.StringResources.GetString(2126) + workingFile, LogLevel.LogLevel.Info, true);
						if (!extractOnly)
						{
							Directory.CreateDirectory(AppEnvironment.GetInstance().GetWorkingFolder());
							using (FileStream fileStream = File.Create(workingFile))
							{
								GetExtractedFiles().Add(workingFile);
								ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(inputStream, fileStream, buffer);
							}
							// After the loop ends, the join below tests the extension of the last
							// entry written.
							AppEnvironment.SetFileExtension(Path.GetExtension(workingFile));
							// Matching entries are expanded by the attachment extractor and their
							// container file removed, from the folder and from the list.
							if (AppEnvironment.GetFileExtension() == StringResources.StringResources.GetString(908))
							{
								attachmentExtractor.Extract(workingFile);
								File.Delete(workingFile);
								GetExtractedFiles().Remove(workingFile);
							}
						}
						else
						{
							using (FileStream fileStream = File.Create(path))
							{
								ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(inputStream, fileStream, buffer);
							}
						}
					}
				}
				if (!extractOnly)
				{
					// Every call without extractOnly targets this one fixed path under the
					// application data folder.
					string outputPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StringResources.StringResources.GetString(2166));
					EncoderValue compression = EncoderValue.CompressionLZW;
					// Both names hold the one list of images and attachments in archive order; it
					// is cleared afterwards so the next call starts empty.
					if (AppEnvironment.GetFileExtension() == StringResources.StringResources.GetString(908))
					{
						TiffManager.TiffManagerMac.JoinTiffImages(AttachmentExtractor.extractedFiles.ToArray(), outputPath, compression);
						AttachmentExtractor.extractedFiles.Clear();
					}
					else
					{
						TiffManager.TiffManagerMac.JoinTiffImages(GetExtractedFiles().ToArray(), outputPath, compression);
						GetExtractedFiles().Clear();
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure, including a missing or corrupt archive, is logged at Info level and
				// swallowed, so the caller gets no sign that extraction stopped part way.
				LogHub.GetInstance().Write(StringResources.StringResources.GetString(2214) + ex, LogLevel.LogLevel.Info, true);
			}
			finally
			{
				if (zipFile != null)
				{
					// Setting IsStreamOwner makes Close also close the FileStream opened by
					// File.OpenRead, which releases the archive file.
					zipFile.IsStreamOwner = true;
					zipFile.Close();
				}
			}
		}

		private static bool IsInsideFolder(string folder, string path)
		{
			// An empty or null folder means the current directory. The trailing separator stops a
			// sibling such as /out2 from matching /out. For folder /out and path /out/../x, the
			// values are /out/ and /x, so the check fails. Case is ignored.
			string basePath = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
			if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
			{
				basePath += Path.DirectorySeparatorChar;
			}
			string fullPath = Path.GetFullPath(path);
			return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
		}

		private static string[] SortByCreationTime(string[] sortDirectoryList)
		{
			long[] list = new long[sortDirectoryList.Length];
			for (int i = 0; i < sortDirectoryList.Length; i++)
			{
				list[i] = new FileInfo(sortDirectoryList[i]).CreationTime.Ticks;
			}
			// Sorts the array in place by creation time, oldest first, and returns that same array
			// rather than a copy.
			Array.Sort<long, string>(list, sortDirectoryList);
			return sortDirectoryList;
		}

		public static void ExtractFiles(string zipPath, string destinationFolder)
		{
			LogHub.GetInstance().Write(StringResources.StringResources.GetString(2272), LogLevel.LogLevel.Info, true);
			ICSharpCode.SharpZipLib.Zip.ZipFile zipFile = null;
			try
			{
				zipFile = new ICSharpCode.SharpZipLib.Zip.ZipFile(File.OpenRead(zipPath));
				foreach (ICSharpCode.SharpZipLib.Zip.ZipEntry zipEntry in zipFile)
				{
					if (zipEntry.IsFile)
					{
						string name = zipEntry.Name;
						string path = Path.Combine(destinationFolder, name);
						// Only the destination folder is checked here, since nothing in this
						// method goes through the working folder.
						if (!IsInsideFolder(destinationFolder, path))
						{
							continue;
						}
						byte[] array = new byte[4096];
						Stream inputStream = zipFile.GetInputStream(zipEntry);
						string directoryName = Path.GetDirectoryName(path);
						if (directoryName.Length > 0)
						{
							Directory.CreateDirectory(directoryName);
						}
						using (FileStream fileStream = File.Create(AppEnvironment.SanitizePath(path)))
						{
							ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(inputStream, fileStream, array);
						}
					}
				}
			}
			finally
			{
				// With no catch in this method, exceptions reach the caller after this block
				// closes the archive and its file stream.
				if (zipFile != null)
				{
					zipFile.IsStreamOwner = true;
					zipFile.Close();
				}
			}
		}
	}
}
