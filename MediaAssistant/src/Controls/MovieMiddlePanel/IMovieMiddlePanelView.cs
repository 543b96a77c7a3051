/*
 * Marks the movie middle panel view; it adds no members to IView.
 */
using MefBasic;

namespace MediaAssistant.Controls.MovieMiddlePanel
{
    public interface IMovieMiddlePanelView : IView
    {
    }
}
