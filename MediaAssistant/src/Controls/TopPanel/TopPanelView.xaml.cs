/*
 * Code-behind for a WPF user control exported by MEF under the ITopPanelView contract; besides
 * loading its XAML it only forwards the IView DataContext to its own.
 */
using System.ComponentModel.Composition;
using MefBasic;
using MediaAssistant.DAL;
using MediaAssistant.Data;
using MediaAssistant.Properties;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;

namespace MediaAssistant.Controls.TopPanel
{
    /// <summary>
    /// Interaction logic for TopPanelView.xaml
    /// </summary>
    [Export(typeof(ITopPanelView))]
    public partial class TopPanelView : UserControl, ITopPanelView
    {
        public TopPanelView()
        {
            InitializeComponent();
        }

        #region IView Members

        /// <summary>
        /// Write-only: the presenter's model set here drives the XAML bindings.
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
