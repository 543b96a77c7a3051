/*
 * Marks the view showing the playing music's details; it adds no members.
 */
using MefBasic;

namespace MediaAssistant.Controls.PlayingMusicInfo
{
    public interface IPlayingMusicInfoView : IView
    {
    }
}
