/*
 * File helpers that format sizes, classify files as music or movie by extension, and count large
 * movie files in a folder. The movie extension list drives the checks and the count, and the
 * dialog filter strings repeat the same extensions.
 */
namespace MediaAssistant.DAL
{
	using System;
	using System.Linq;
	using System.IO;
	
	public class Utility
	{
		/// <summary>
		/// 104857600 is 100 × 1024 × 1024.
		/// </summary>
		public const int HundredMB = 104857600;
		public const int MinMovieFileSize = HundredMB;

		/// <summary>
		/// If this list changes, the two filter strings below must be edited by hand to match.
		/// </summary>
		private static readonly string[] _supportedMovieFileExtension = 
			new[] { ".avi", ".mkv", ".flv", ".mp4", ".wmv", ".vob", ".rm", 
					".mpg", ".mov", ".asx", ".asf", ".3gp", ".3g2" };
		/// <summary>
		/// The filter uses "description|patterns" pairs, one for music files and one for movie
		/// files.
		/// </summary>
		public const string SupportedFileFilter =
			"Music Files (*.mp3, *.wma)|*.mp3;*.wma|" +
			"Movie Files (*.avi,*.mkv,*.flv,*.mp4,*.wmv,*.vob, *.rm, *.mpg, *.mov, *.asx, *.asf, *.3gp, *.3g2)|" +
			"*.avi;*.mkv;*.flv;*.mp4;*.wmv;*.vob; *.rm; *.mpg; *.mov; *.asx; *.asf; *.3gp; *.3g2";
		
		public const string SupportedMovieFileFilter =
			"Movie Files (*.avi,*.mkv,*.flv,*.mp4,*.wmv,*.vob, *.rm, *.mpg, *.mov, *.asx, *.asf, *.3gp, *.3g2)|" +
			"*.avi;*.mkv;*.flv;*.mp4;*.wmv;*.vob; *.rm; *.mpg; *.mov; *.asx; *.asf; *.3gp; *.3g2";

		/// <summary>
		/// Get file size in bytes, KB, MB or GB 
		/// as appropriate
		/// </summary>
		/// <param name="length">File length in bytes</param>
		/// <returns>Converted file length</returns>
		public static string GetFileSize( long length )
		{
			// Examples: 1023 gives "1023 Bytes", 1536 gives "1.5 KB", and 1048576 becomes "1,024
			// KB" and then "1 MB". The separators follow the current culture.
			string lengthString = length + " Bytes";
			double lengthDouble = (double) length;
			if( lengthDouble >= 1024 )
			{
				lengthDouble = lengthDouble / 1024;
				lengthString = String.Format( "{0:#,0.##} KB", lengthDouble );
			}
			if( lengthDouble >= 1024 )
			{
				lengthDouble = lengthDouble / 1024;
				lengthString = String.Format( "{0:#,0.##} MB", lengthDouble );
			}
			if( lengthDouble >= 1024 )
			{
				lengthDouble = lengthDouble / 1024;
				lengthString = String.Format( "{0:#,0.##} GB", lengthDouble );
			}
			return lengthString;
		}

		
		public static bool IsMusicFile(string fileName)
		{
			// Path.GetExtension includes the dot, and the comparison ignores case.
			var extension = Path.GetExtension(fileName);
			return string.Compare(extension, ".mp3", StringComparison.OrdinalIgnoreCase) == 0 ||
				   string.Compare(extension, ".wma", StringComparison.OrdinalIgnoreCase) == 0;
		}

		public static bool IsMovieFile(string fileName)
		{
			var extension = Path.GetExtension(fileName);
			// Returns the same result as IsSupportedMovieFile.
			return SupportedMovieFileExtension
				.Any(se => string.Compare(extension, se, StringComparison.OrdinalIgnoreCase) == 0);
		}

		public static bool IsSupportedMovieFile(string fileName)
		{
			var extension = Path.GetExtension(fileName);
			return SupportedMovieFileExtension.Any(e => string.Compare(e, extension, StringComparison.OrdinalIgnoreCase) == 0);
		}

		/// <summary>
		/// Gets the supported extensions of movie files
		/// </summary>
		public static string[] SupportedMovieFileExtension
		{
			get { return _supportedMovieFileExtension; }
		}

		public static int GetSupportedMovieCount(string fullPath)
		{
			// Adds up the counts for each extension. Only the top directory is searched.
			return SupportedMovieFileExtension.Sum(
						supportedExtension => GetFileCount(fullPath, supportedExtension, MinMovieFileSize));
		}

		private static int GetFileCount(string fullPath, string extension, int minFileSize)
		{
			return Directory.GetFiles(fullPath, string.Format("*{0}", extension))
				.Count(f => new FileInfo(f).Length > minFileSize);
		}
	}
}
