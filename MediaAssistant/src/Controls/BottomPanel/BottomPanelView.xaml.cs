/*
 * Code-behind for a WPF user control exported by MEF under the IBottomPanelView contract, so
 * importers must ask for the interface rather than the concrete class.
 */
using System.ComponentModel.Composition;
using MefBasic;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;

namespace MediaAssistant.Controls.BottomPanel
{
    /// <summary>
    /// Interaction logic for BottomPanelView.xaml
    /// </summary>
    [Export(typeof(IBottomPanelView))]
    public partial class BottomPanelView : UserControl, IBottomPanelView
    {
        public BottomPanelView()
        {
            InitializeComponent();
        }

        #region IView Members

        /// <summary>
        /// Forwards the value given through IView to the control's own DataContext.
        /// </summary>
        object IView.DataContext
        {
            set
            {
                DataContext = value;
            }
        }

        #endregion
    }
}
