/*
 * Status text constants; the ones containing {0} are format strings that need one argument through
 * string.Format, and the rest are used as they stand.
 */
namespace MediaAssistant.Constants
{
    public class StatusMessages
    {
        public const string ProcessingMovie = "Processing movie {0}";
        public const string AddingMovie = "Adding movie {0}";
        public const string Ready = "Ready";
        public const string Busy = "Busy";
        public const string Scanning = "Scanning {0}";
        public const string AddingMusic = "Adding music {0}";
    }
}
