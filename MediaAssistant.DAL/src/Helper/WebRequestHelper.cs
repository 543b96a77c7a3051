using System;
using System.IO;
using System.Net;
using MefBasic.Data;
using MefBasic.Threading;

namespace MediaAssistant.DAL.Helper
{
	public class WebRequestHelper
	{
		public static bool Download(string url, string fileName)
		{
			// The file is created or truncated before the download starts, so a failed request
			// still leaves an empty file; it is closed either way.
			return Download(url, new FileStream(fileName, FileMode.Create));
		}

		public static bool Download(string url, Stream stream)
		{
			try
			{
				// "N/A" is treated as having no URL and returns false without making a request.
				if (url.Equals("N/A", StringComparison.OrdinalIgnoreCase)) return false;
				var webRequest = (HttpWebRequest)WebRequest.Create(url);
				var webResponse = webRequest.GetResponse();
				
				var responseStream = webResponse.GetResponseStream(); 
				if (responseStream == null) return false;

				byte[] data;
				// At most 500000 bytes are read, so a larger response is cut short and still
				// reported as success.
				using (var binaryReader = new BinaryReader(responseStream)) data = binaryReader.ReadBytes(500000);
				webResponse.Close();

				var writer = new BinaryWriter(stream);
				try
				{
					writer.Write(data);
				}
				finally
				{
					// The caller's stream is closed here, as on every other way out below, so it
					// cannot be written to after this returns.
					stream.Close();
					writer.Close();
				}
				return true;
			}
			catch (Exception)
			{
				// Every error, including a bad URL or a network failure, is reported as false.
				return false;
			}
			finally
			{
				stream.Close();
			}
		}

		public static string GetContent(string url)
		{
			// Unlike Download, errors from the request are not caught here and reach the caller.
			if (url.Equals("N/A", StringComparison.OrdinalIgnoreCase))
				return string.Empty;

			var webRequest = (HttpWebRequest)WebRequest.Create(url);
			var webResponse = webRequest.GetResponse();
			var stream = webResponse.GetResponseStream(); 
			if (stream == null) return string.Empty;
			
			var reader = new StreamReader(stream);
			var result = reader.ReadToEnd();
			reader.Close();
			return result;
		}

		public static byte[] DownloadBytesInBlockedThread(string url)
		{
			var job = new Job(DownloadBytesInBackground);
			job.Store.Add(url, "URL");

			// Blocks the calling thread until the job finishes; null means the job stored no
			// bytes.
			job.StartBlocked();

			if (job.Store.ContainsKey("Bytes"))
				return (byte[])job.Store.GetObject("Bytes");
			return null;
		}

		private static void DownloadBytesInBackground(Job obj)
		{
			try
			{
				var url = (string)obj.Store.GetObject("URL");
				var bytes = DownloadInCurrentThread(url);
				obj.Store.Add(bytes, "Bytes");
			}
			catch (Exception) { }
		}

		public static byte[] DownloadInCurrentThread(string url)
		{
			var memoryStream = new MemoryStream();
			Download(url, memoryStream);
			// Only the bytes written; an empty download gives an empty array.
			var buffer = memoryStream.ToArray();
			memoryStream.Close();
			return buffer;
		}

		public static void UpdateImageInBackground(Movie movie)
		{
			var job = new Job(UpdateImageInBackground);
			job.Store.Add(movie, "Movie");
			job.Start();
		}

		private static void UpdateImageInBackground(Job obj)
		{
			try
			{
				var movie = (Movie)obj.Store.GetObject("Movie");
				// Errors are swallowed, so a failed poster download leaves the movie unchanged.
				DatabaseManager.Instance.UpdatePosterImage(movie, DownloadInCurrentThread(movie.Poster));
			}
			catch (Exception) { }
		}
	}
}
