/*
 * Code-behind of a small wait-screen user control, exported to the MEF container under its own
 * type.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using MefBasic;

namespace MediaAssistant.Controls.WaitScreen
{
    [Export]
    public partial class SmallWaitScreenView : UserControl, IView
    {
        public SmallWaitScreenView()
        {
            InitializeComponent();
        }
    }
}
