/*
 * WPF view for the status message bar, exported for MEF. Its IView DataContext setter forwards to
 * the control's own DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using MefBasic;

namespace MediaAssistant.Controls.StatusMessageBar 
{
    [Export]
    public partial class StatusMessageBarView : IView
    {
        public StatusMessageBarView()
        {
            InitializeComponent();
        }
        #region IView members
        object IView.DataContext
        {
            set { this.DataContext = value; }
        }
        #endregion
    }
}
