/*
 * The view PlayerControlPresenter is built with, imported through this interface.
 */
using MefBasic;

namespace MediaAssistant.Controls.PlayerControl
{
    public interface IPlayerControlView : IView
    {
    }
}
