using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Mitator.OutlookClient.Common
{
	public static class FileUtil
	{
		/// <summary>
		/// Returns an empty string when the text is not a whole number, so callers can show nothing
		/// instead of failing.
		/// </summary>
		public static string FileLengthToText(string strLength)
		{
			long lengthNumber;
			if (long.TryParse(strLength, out lengthNumber))
			{
				return FileLengthToText(lengthNumber);
			}
			return string.Empty;
		}

		public static string FileLengthToText(long length)
		{
			// Zero and negative lengths both yield the approximate-size text with only the bytes
			// unit, no number.
			if (length <= 0) return string.Format(Localization.Resources.FileUtil_ApproxSizeFormat, Localization.Resources.FileUtil_Bytes);
			string suffix = Localization.Resources.FileUtil_Bytes;
			double val = length;
			// Values under 1024 stay in bytes; from 1024 up the value is divided once for kB and
			// again for MB, e.g. 3,145,728 becomes 3 MB. There is no unit above MB.
			if (val >= 1024)
			{
				val /= 1024;
				// After one division the value is at least 1, so 1024 bytes is shown as 1 kB.
				if (val >= 1)
				{
					if (val < 1024)
						suffix = Localization.Resources.FileUtil_kB;
					else
					{
						val /= 1024;
						suffix = Localization.Resources.FileUtil_MB;
					}
				}
			}
			// The value is always positive here, so the whole-number fallback is never used.
			var valueStr = val > 0 ? val.ToString(Localization.Resources.DecimalNumber) : Localization.Resources.WholeNumber;
			return string.Format(Localization.Resources.FileUtil_ApproxSizeFormatWithUnits, valueStr, suffix);
		}

		/// <summary>
		/// Get files with emails extensions from given list
		/// </summary>
		public static List<string> GetEmailsFromFiles(this string[] fileArray)
		{
			var files = new List<string>();
			foreach (var file in fileArray)
			{
				// The comparison ignores case, so ".EML" and ".Msg" are picked up as well.
				if (string.Equals(Path.GetExtension(file), Localization.Resources.FileUtil_Extension_Eml, StringComparison.OrdinalIgnoreCase) ||
					string.Equals(Path.GetExtension(file), Localization.Resources.FileUtil_Extension_MSG, StringComparison.OrdinalIgnoreCase))
				{
					files.Add(file);
				}
			}

			return files;
		}

		/// <summary>
		/// Filter and returns directories from file array
		/// </summary>
		public static List<string> GetFoldersFromFileArray(string[] filePathArr)
		{
			var directories = new List<string>();
			// A null or empty array gives an empty list rather than an exception.
			if (filePathArr == null || !filePathArr.Any())
				return directories;

			foreach (var path in filePathArr)
			{
				try
				{
					// A path that cannot be read is logged and skipped, so one bad entry does not
					// stop the rest.
					var attr = File.GetAttributes(path);
					if (attr.HasFlag(FileAttributes.Directory))
						directories.Add(path);
				}
				catch (Exception ex)
				{
					Logger.Write(ex, Localization.Resources.FileUtil_FolderReadError);
				}
			}

			return directories;
		}

		/// <summary>
		/// Returns new name for file, if file already exist with a suffix
		/// </summary>
		public static string GetNextFileName(string fileName)
		{
			//Get the extension from the file
			var extension = Path.GetExtension(fileName);
			var iterator = 0;

			//search file name  with the extension(.docx, .exe)
			if (!string.IsNullOrEmpty(extension))
			{
				// The counter goes in before the extension at the end of the path, so the same text
				// elsewhere in it (a folder name, a doubled extension) is kept.
				while (File.Exists(fileName))
				{
					// The first hit appends a counter before the extension; later hits bump that
					// counter, e.g. a.txt, then a(1).txt, then a(2).txt if the resources give "("
					// and ")".
					if (iterator == 0)
					{
						fileName = fileName.Insert(fileName.Length - extension.Length, $"{Localization.Resources.FileUtil_SuffixSeparator}{++iterator}{Localization.Resources.FileUtil_SuffixEnd}");
					}
					else //if already exist then just change the iteration
					{
						fileName = fileName.Replace($"{Localization.Resources.FileUtil_SuffixSeparator}{iterator}{Localization.Resources.FileUtil_SuffixEnd}{extension}", $"{Localization.Resources.FileUtil_SuffixSeparator}{++iterator}{Localization.Resources.FileUtil_SuffixEnd}{extension}");
					}
				}
				return fileName;
			}

			//if there is no extension and the file exist (in case of the folder)
			while (File.Exists(fileName) || Directory.Exists(fileName))
			{
				//if the folder already exist with the same name, then append the iteration
				if (iterator == 0)
				{
					fileName = fileName.Insert(fileName.Length, $"{Localization.Resources.FileUtil_SuffixSeparator}{++iterator}{Localization.Resources.FileUtil_SuffixEnd}");
				}
				//if the folder name already contain the (1), (2)..
				else
				{
					fileName = fileName.Replace($"{Localization.Resources.FileUtil_SuffixSeparator}{iterator}{Localization.Resources.FileUtil_SuffixEnd}", $"{Localization.Resources.FileUtil_SuffixSeparator}{++iterator}{Localization.Resources.FileUtil_SuffixEnd}");
				}
			}

			return fileName;
		}

		public static string NormalizeFileName(string fileName, params char[] invalidChars)
		{
			// Null or empty input returns null, not an empty string.
			if (string.IsNullOrEmpty(fileName)) return null;
			if (invalidChars == null || invalidChars.Length == 0) return fileName;
			var str = new StringBuilder(fileName.Length);
			for (var i = 0; i < fileName.Length; i++)
			{
				var c = fileName[i];
				// Each listed character becomes an underscore, so the length is unchanged.
				str.Append(Array.IndexOf(invalidChars, c) < 0 ? c : '_');
			}
			return str.ToString();
		}

		public static void SafeDeleteFile(string path)
		{
			if (string.IsNullOrEmpty(path) || !File.Exists(path)) return;

			try
			{
				// The read-only flag is cleared first because File.Delete fails on read-only
				// files.
				var attributes = File.GetAttributes(path);
				File.SetAttributes(path, attributes & ~FileAttributes.ReadOnly);
				File.Delete(path);
			}
			catch (Exception ex)
			{
				Logger.Write(ex, Localization.Resources.FileUtil_DeleteFileError);
			}
		}
	}
}
