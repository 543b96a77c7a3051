/*
 * A UserControl exported to MEF under its own type and marked as an IView; the constructor only
 * loads its XAML.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using MefBasic;

namespace MediaAssistant.Controls.MusicSearchControl
{
    /// <summary>
    /// Interaction logic for MusicSearchControlView.xaml
    /// </summary>
    [Export]
    public partial class MusicSearchControlView : UserControl, IView
    {
        public MusicSearchControlView()
        {
            this.InitializeComponent();
        }
    }
}
