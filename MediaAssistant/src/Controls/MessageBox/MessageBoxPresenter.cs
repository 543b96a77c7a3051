/*
 * Wraps the WPF message box in an export, so presenters can resolve it through MEF.
 */
using System.ComponentModel.Composition;

namespace MediaAssistant.Controls.MessageBox
{
    [Export]
    public class MessageBoxPresenter
    {
        public void Show(string message, string caption)
        {
            System.Windows.MessageBox.Show(message, caption);
        }
    }
}
