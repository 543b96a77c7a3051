/*
 * Copies or reads a manifest resource. The resource is found in the assembly that calls the
 * method, so the name must belong to a resource embedded in the caller.
 */
using System.IO;
using System.Reflection;
using System.Text;

namespace MediaAssistant.DAL
{
	public class ResourceHelper
	{
		public static void CopyEmbededResource(string resource, string destinationFilename)
		{
			var fileStream = Assembly.GetCallingAssembly().GetManifestResourceStream(resource);
			// If the resource is not found, the method returns without creating a file.
			if (fileStream == null) return;
			
			var bytes = new byte[fileStream.Length];
			fileStream.Read(bytes, 0, bytes.Length);
			fileStream.Close();

			// File.Create overwrites any existing file at the destination.
			var newFileStream = File.Create(destinationFilename);
			newFileStream.Write(bytes, 0, bytes.Length);
			newFileStream.Close();
		}

		public static string ReadText(string resource)
		{
			var fileStream = Assembly.GetCallingAssembly().GetManifestResourceStream(resource);
			var bytes = new byte[fileStream.Length];
			fileStream.Read(bytes, 0, bytes.Length);
			fileStream.Close();
			// The text is decoded as UTF-8.
			var encoding = new UTF8Encoding();
			return encoding.GetString(bytes);
		}
	}
}
