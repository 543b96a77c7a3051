/*
 * Marks the left panel view as a view; it adds no members.
 */
using MefBasic;

namespace MediaAssistant.Controls.LeftPanel
{
    public interface ILeftPanelView : IView
    {
    }
}
