/*
 * Marks the top panel view, the menu TopPanelPresenter drives.
 */
using MefBasic;

namespace MediaAssistant.Controls.TopPanel
{
    public interface ITopPanelView : IView
    {
    }
}
