/*
 * Strings that name a music item's state, from pending through playing to non-playing.
 */
namespace MediaAssistant.DAL.Constants
{
	public class MusicStatus
	{
		public static string Pending = "Pending";
		public const string Failed = "Failed";
		public const string NowPlaying = "NowPlaying";
		public const string Playing = "Playing";
		public const string NonPlaying = "NonPlaying";
	}
}
