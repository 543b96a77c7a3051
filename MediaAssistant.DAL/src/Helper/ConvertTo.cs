/*
 * Converts a TimeSpan into clock-style text and image bytes into a WPF BitmapImage. Bad image
 * input gives null instead of an exception.
 */
using System;
using System.IO;
using System.Windows.Media.Imaging;

namespace MediaAssistant.DAL.Helper
{
	public class ConvertTo
	{
		/// <summary>
		/// Examples: 75 seconds gives "01:15", minus 75 seconds gives "-01:15", and 3725 seconds
		/// gives "01:02:05". A zero span gives "00:00".
		/// </summary>
		public static string String(TimeSpan timeSpan)
		{
			var seconds = Math.Abs(timeSpan.TotalSeconds);            
			var minutes = Math.Abs(timeSpan.TotalMinutes);
			var hours = Math.Abs(timeSpan.TotalHours);
			if (seconds <= 0) return "00:00";

			var secs = Convert.ToInt16(Math.Floor(seconds % 60));
			var min = Convert.ToInt16(Math.Floor(minutes % 60));
			var hrs = Convert.ToInt32(Math.Floor(hours));
			var result = string.Empty;
			if (timeSpan.TotalMilliseconds < 0) result += "-";
			if (hrs > 0)
				result += string.Format("{0:00}:", hrs);
			result += string.Format("{0:00}:{1:00}", min, secs);
			return result;
		}

		public static BitmapImage BitmapImage(byte[] bytes)
		{
			try
			{
				// Null bytes, empty bytes and bytes that cannot be decoded all give null.
				if ((bytes == null) || (bytes.Length == 0)) return null;
				var image = new BitmapImage();
				image.BeginInit();
				image.StreamSource = new MemoryStream(bytes);
				image.EndInit();
				return image;
			}
			catch (Exception)
			{
				return null;
			}
		}
	}
}
