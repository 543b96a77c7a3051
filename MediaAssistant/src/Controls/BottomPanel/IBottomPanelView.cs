/*
 * Marks the bottom panel view, which MainWindowPresenter imports through this interface.
 */
using MefBasic;

namespace MediaAssistant.Controls.BottomPanel
{
    public interface IBottomPanelView : IView
    {
    }
}
