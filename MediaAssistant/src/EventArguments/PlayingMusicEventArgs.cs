/*
 * Event payload that carries the Music item being played on top of BaseEventArgs.
 */
using MediaAssistant.DAL;
using MefBasic.Commans;

namespace MediaAssistant.EventArguments
{
    public class PlayingMusicEventArgs : BaseEventArgs
    {
        public Music Music { get; set; }
    }
}
