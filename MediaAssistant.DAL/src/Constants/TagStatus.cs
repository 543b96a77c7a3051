/*
 * Status strings for tags: invalid file, invalid data, or synced.
 */
namespace MediaAssistant.DAL.Constants
{
	public class TagStatus
	{
		public const string InvalidFile = "InvalidFile";
		public const string InvalidData = "InvalidData";
		public const string Synced = "Synced";
	}
}
