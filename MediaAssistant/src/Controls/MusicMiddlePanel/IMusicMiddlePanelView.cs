/*
 * Marks the music middle panel view; it adds no members to IView.
 */
using MefBasic;

namespace MediaAssistant.Controls.MusicMiddlePanel
{
    public interface IMusicMiddlePanelView : IView
    {
    }
}
